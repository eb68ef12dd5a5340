/*
 * A screen plugin that has only the pop-up button strip, with the same open and closed model as
 * the list version: the strip is open while its VisibleUntil lies in the future. Activate calls
 * Initialise the first time, which builds the strip from GetButtonList and then calls
 * PopulateList. With no list, keys reach the strip only while it is open, and Escape with the
 * strip closed switches to returnPlugin. The class implements IUiListCallback, and its ExitLeft
 * and ExitUp open the strip for 35 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NUtility.Base
{
  public class NewStyleButtonPlugin : IScreenPlugin, NUtility.Controls.UiButtonStrip.IUiButtonStripCallback, NUtility.Controls.UiList.IUiListCallback
  {
    protected SkinHelper skinHelper;
    protected Controls.UiButtonStrip uiButtonStrip;
    protected bool initialised;
    /// <summary>
    /// Set only by Activate and cleared by GetRenderList, so opening or closing the strip does not
    /// ask for a new render.
    /// </summary>
    protected bool needsRendering = true;
    protected IScreenPlugin returnPlugin;
    /// <summary>
    /// Hook called at the end of Initialise; the base version does nothing.
    /// </summary>
    protected virtual void PopulateList() { }
    protected virtual SkinHelper GetSkinHelper() { 
      return new SkinHelper(System.IO.Path.Combine("Demo2", "skin.xml")); 
    }
    protected virtual string[] GetButtonList() { 
      return new string[]{"Back"}; 
    }

    /// <summary>
    /// skinHelper has to exist before the strip is built, because the strip reads its alpha and
    /// rectangle from the skin.
    /// </summary>
    protected virtual void Initialise()
    {
      initialised = true;
      skinHelper = GetSkinHelper();
      uiButtonStrip = new Controls.UiButtonStrip("ButtonList", GetButtonList(), this, new Hashtable(), skinHelper);
      uiButtonStrip.Visible = false;
      PopulateList();
    }

   /// <summary>
   /// Unknown commands, including the "Home" sent by OnKeyDown, return false unless an override
   /// handles them.
   /// </summary>
   protected virtual bool HandleCommand(string command)
    {
      bool handled = true;
      switch (command)
      {
        case "Main Menu":
        // Clearing VisibleUntil first makes the Escape sent next take the ActivateScreen branch,
        // so "Back" leaves the screen.
        case "Back":
          uiButtonStrip.Selected = false;
          uiButtonStrip.VisibleUntil = System.DateTime.MinValue;
          OnKeyDown(new KeyEventArgs(Keys.Escape));
          break;
        case "Exit":
          uiButtonStrip.Selected = false;
          uiButtonStrip.VisibleUntil = System.DateTime.MinValue;
          break;
        default:
          handled = false;
          break;
      }
      return handled;
    }

    #region IScreenPlugin Members

    public virtual string GetName()
    {
      return "Plugin Name";
    }

    public virtual string GetDescription()
    {
      return "Plugin Description";
    }

    public virtual void Activate()
    {
      if (!initialised)
      {
        Initialise();
      }
      needsRendering = true;
    }

    public virtual void Deactivate()
    {
    }

    /// <summary>
    /// True after Activate until the next GetRenderList, and false from then until Activate is
    /// called again.
    /// </summary>
    public virtual bool NeedsRendering()
    {
      return needsRendering;
    }

    public virtual List<UiElement> GetRenderList()
    {
      needsRendering = false;
      List<UiElement> elementsToRender = new List<UiElement>();
      elementsToRender.AddRange(uiButtonStrip.GetRenderList());
      return elementsToRender;
    }

    public virtual bool OnClick(System.Drawing.PointF location)
    {
      // A click outside the strip, inflated by 5 horizontally and 3 vertically, closes the strip;
      // only the exact rectangle passes the click on. The method returns false whether or not the
      // strip used the click.
      if (uiButtonStrip.VisibleUntil > System.DateTime.Now)
      {
        System.Drawing.RectangleF rectangle = uiButtonStrip.Location;
        rectangle.Inflate(5, 3);
        if (!rectangle.Contains(location))
        {
          uiButtonStrip.VisibleUntil = System.DateTime.MinValue;
        }
      }

      if (uiButtonStrip.Location.Contains(location))
      {
        uiButtonStrip.OnClick(location);
      }

      return false;
    }

    /// <summary>
    /// No double-click handling without a list.
    /// </summary>
    public virtual bool OnDblClick(System.Drawing.PointF location)
    {
      return false;
    }

    public virtual void LeavingTopMenu()
    {
    }

    /// <summary>
    /// Escape and Home are handled here; other keys reach the strip only while it is open, and
    /// otherwise the method returns false.
    /// </summary>
    public virtual bool OnKeyDown(KeyEventArgs e)
    {
      bool handled = true;

      switch (e.KeyCode)
      {
        case Keys.Escape:
          if (uiButtonStrip.VisibleUntil > System.DateTime.Now)
          {
            uiButtonStrip.Selected = false;
            uiButtonStrip.VisibleUntil = System.DateTime.MinValue;
            // The strip is already closed at this point; "Exit" gives an override a chance to
            // react.
            HandleCommand("Exit");
          }
          else
          {
            PluginHelperFactory.GetPluginHelper().ActivateScreen(returnPlugin);
          }
          break;
        case Keys.Home:
          // An override gets "Home" before the strip opens for 35 seconds.
          HandleCommand("Home");
          uiButtonStrip.VisibleUntil = System.DateTime.Now.AddSeconds(35);
          break;
        default:
          handled = false;
          break;
      }

      if (!handled && uiButtonStrip.VisibleUntil > DateTime.Now)
      {
        handled = uiButtonStrip.OnKeyDown(e);
      }

      return handled;
    }

    /// <summary>
    /// The wheel is ignored.
    /// </summary>
    public virtual void OnMouseWheel(MouseEventArgs e)
    {
    }

    /// <summary>
    /// Hovering inside the strip area, inflated by 5 by 3, opens the strip for 35 seconds, and
    /// leaving that area closes it; the method returns true only on such a change.
    /// </summary>
    public virtual bool OnMouseMove(System.Drawing.PointF location)
    {
      if (uiButtonStrip.VisibleUntil > System.DateTime.Now)
      {
        System.Drawing.RectangleF rectangle = uiButtonStrip.Location;
        rectangle.Inflate(5, 3);
        if (!rectangle.Contains(location))
        {
          uiButtonStrip.VisibleUntil = System.DateTime.MinValue;
          uiButtonStrip.Selected = false;
          return true;
        }
      }
      else
      {
        System.Drawing.RectangleF rectangle = uiButtonStrip.Location;
        rectangle.Inflate(5, 3);
        if (rectangle.Contains(location))
        {
          uiButtonStrip.VisibleUntil = System.DateTime.Now.AddSeconds(35);
          return true;
        }
      }

      return false;
    }

    public void SetPluginCallback(IPluginCallback callback)
    {
    }

    /// <summary>
    /// Needs Initialise to have run, since both fields are null before the first Activate.
    /// </summary>
    public virtual void Dispose()
    {
      uiButtonStrip.Dispose();
      skinHelper.Dispose();
    }
    #endregion

    #region UiButtonStrip.IUiButtonStripCallback Members

    public virtual void ButtonStripCallback(string button)
    {
      HandleCommand(button);
    }

    #endregion

    #region UiList.IUiListCallback Members

    public virtual void ActivateItem(NUtility.Controls.UiList.ListObject selectedObject)
    {
    }

    public virtual void SelectedItem(NUtility.Controls.UiList.ListObject selectedObject)
    {
    }

    /// <summary>
    /// ExitLeft and ExitUp open the strip; ExitRight and ExitDown do nothing.
    /// </summary>
    public virtual void ExitLeft()
    {
      uiButtonStrip.VisibleUntil = System.DateTime.Now.AddSeconds(35);
    }

    public virtual void ExitRight()
    {
    }

    public virtual void ExitUp()
    {
      uiButtonStrip.VisibleUntil = System.DateTime.Now.AddSeconds(35);
    }

    public virtual void ExitDown()
    {
    }

    #endregion
  }
}
