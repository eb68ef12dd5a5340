/*
 * A screen plugin that puts a list next to a pop-up button strip and moves focus between the two.
 * Activate calls Initialise the first time, which builds the strip from GetButtonList, builds the
 * list in LIST view and then calls PopulateList. The strip counts as open while its VisibleUntil
 * lies in the future, which is 35 seconds after it is opened. While the strip is open the list is
 * dimmed to alpha 30 and deselected, and keys go to the strip; otherwise keys go to the list.
 * Closing the strip sets VisibleUntil to MinValue, and Escape with the strip closed switches to
 * returnPlugin through the plugin helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NUtility.Base
{
  public class NewStyleButtonListPlugin : IScreenPlugin, NUtility.Controls.UiButtonStrip.IUiButtonStripCallback, NUtility.Controls.UiList.IUiListCallback
  {
    protected SkinHelper skinHelper;
    protected Controls.UiList uiList;
    protected Controls.UiButtonStrip uiButtonStrip;
    /// <summary>
    /// Set by Initialise so that later Activate calls keep the existing controls and list contents.
    /// </summary>
    protected bool initialised;
    /// <summary>
    /// Set by Activate and cleared by GetRenderList; NeedsRendering overwrites it with the list's
    /// own answer.
    /// </summary>
    protected bool needsRendering = true;
    /// <summary>
    /// Screen passed to ActivateScreen when Escape arrives while the strip is closed.
    /// </summary>
    protected IScreenPlugin returnPlugin;
    /// <summary>
    /// Hook run at the end of Initialise, once uiList exists, so an override can fill the list.
    /// </summary>
    protected virtual void PopulateList() { }
    /// <summary>
    /// Default skin file is skin.xml under Demo2, joined with the platform's path separator by
    /// Path.Combine.
    /// </summary>
    protected virtual SkinHelper GetSkinHelper() {
      return new SkinHelper(System.IO.Path.Combine("Demo2", "skin.xml")); 
    }
    /// <summary>
    /// Default strip has a single button; UiButtonStrip shows "Back" with the label "Menu".
    /// </summary>
    protected virtual string[] GetButtonList() {
      return new string[] { "Back" }; 
    }

    /// <summary>
    /// The order matters: both controls take skinHelper in their constructors, so it is fetched
    /// first, and PopulateList runs last because it needs the list.
    /// </summary>
    protected virtual void Initialise()
    {
      initialised = true;
      skinHelper = GetSkinHelper();
      uiButtonStrip = new Controls.UiButtonStrip("ButtonList", GetButtonList(), this, new Hashtable(), skinHelper);
      // With the flag false, the strip shows its full form only while VisibleUntil is in the
      // future; otherwise its dimmed hidden form is drawn.
      uiButtonStrip.Visible = false;
      uiList = new Controls.UiList(this, "View", "Item", new Hashtable(), skinHelper, Controls.UiList.ViewMode.LIST);
      // The list starts with focus, which also stamps the control-selected flags on its items.
      uiList.Selected = true;
      PopulateList();
    }

    /// <summary>
    /// Returns false for any command it does not know, so an override can handle its own commands
    /// and pass the rest to this method.
    /// </summary>
    protected virtual bool HandleCommand(string command)
    {
      bool handled = true;
      switch (command)
      {
        case "Main Menu":
        case "Back":
          uiButtonStrip.Selected = false;
          uiList.Alpha = 255;
          uiList.Selected = true;
          // Closing the strip first means the Escape sent next finds it closed and takes the
          // ActivateScreen branch, so "Back" and "Main Menu" leave the screen.
          uiButtonStrip.VisibleUntil = System.DateTime.MinValue;
          OnKeyDown(new KeyEventArgs(Keys.Escape));
          break;
        // "Exit" only closes the strip and gives focus back to the list; the screen stays active.
        case "Exit":
          uiButtonStrip.Selected = false;
          uiList.Selected = true;
          uiList.Alpha = 255;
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
    /// Only the list is asked; an open or closed strip by itself does not make this return true.
    /// </summary>
    public virtual bool NeedsRendering()
    {
      needsRendering = uiList.NeedsRendering();
      return needsRendering;
    }

    /// <summary>
    /// List elements go into the result first and strip elements after them.
    /// </summary>
    public virtual List<UiElement> GetRenderList()
    {
      needsRendering = false;
      List<UiElement> elementsToRender = new List<UiElement>();
      elementsToRender.AddRange(uiList.GetRenderList());
      elementsToRender.AddRange(uiButtonStrip.GetRenderList());
      return elementsToRender;
    }

    public virtual  bool OnClick(System.Drawing.PointF location)
    {

      // A click outside the strip while it is open closes it. Inflate grows the rectangle by 5 on
      // the left and right and by 3 on the top and bottom, so a 100x20 strip gives a 110x26
      // target.
      if (uiButtonStrip.VisibleUntil > System.DateTime.Now)
      {
        System.Drawing.RectangleF rectangle = uiButtonStrip.Location;
        rectangle.Inflate(5, 3);
        if (!rectangle.Contains(location))
        {
          uiButtonStrip.VisibleUntil = System.DateTime.MinValue;
        }
      }

      // The exact, uninflated rectangle decides who gets the click; any point outside it goes to
      // the list, and a list hit gives the list focus.
      if (uiButtonStrip.Location.Contains(location))
      {
        uiButtonStrip.OnClick(location);
      }
      else if (uiList.OnClick(location))
      {
        uiList.Selected = true;
      }
      return false;
    }

    public virtual bool OnDblClick(System.Drawing.PointF location)
    {
      if (uiList.OnDblClick(location))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Escape and Home are handled here; any other key goes to the strip while it is open and to
    /// the list otherwise.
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
            uiList.Selected = true;
            uiList.Alpha = 255;
          }
          else
          {
            PluginHelperFactory.GetPluginHelper().ActivateScreen(returnPlugin);
          }
          break;
        case Keys.Home:
          // Home opens the strip for 35 seconds and dims and deselects the list, the same steps
          // that ExitLeft and ExitUp take.
          uiButtonStrip.VisibleUntil = System.DateTime.Now.AddSeconds(35);
          uiList.Alpha = 30;
          uiList.Selected = false;
          break;
        default:
          handled = false;
          break;
      }

      if (!handled)
      {
        if (uiButtonStrip.VisibleUntil > DateTime.Now)
        {
          handled = uiButtonStrip.OnKeyDown(e);
        }
        else
        {
          handled = uiList.OnKeyDown(e);
        }
      }

      return handled;
    }

    /// <summary>
    /// Turns the wheel into arrow keys: up gives Left and down gives Right when the focused list is
    /// in COVERS view, and up gives Up and down gives Down otherwise. A zero delta does nothing,
    /// and the keys go through OnKeyDown, so they reach the strip while it is open.
    /// </summary>
    public virtual void OnMouseWheel(MouseEventArgs e)
    {

      if (uiList.Selected && uiList.GetViewMode() == NUtility.Controls.UiList.ViewMode.COVERS)
      {
        if (e.Delta > 0)
        {

          OnKeyDown(new KeyEventArgs(Keys.Left));
        }
        else if (e.Delta < 0)
        {
          OnKeyDown(new KeyEventArgs(Keys.Right));

        }
      }
      else
      {
        if (e.Delta > 0)
        {

          OnKeyDown(new KeyEventArgs(Keys.Up));
        }
        else if (e.Delta < 0)
        {
          OnKeyDown(new KeyEventArgs(Keys.Down));
        }
      }
    }

    /// <summary>
    /// Hovering near the strip opens it, and leaving the inflated area closes it; the method
    /// returns true only when one of these changes happens.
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
        // The same 5 by 3 inflation as in the open case, so the area that opens the strip matches
        // the area that keeps it open.
        System.Drawing.RectangleF rectangle = uiButtonStrip.Location;
        rectangle.Inflate(5, 3);
        if (rectangle.Contains(location))
        {
          uiButtonStrip.VisibleUntil = System.DateTime.Now.AddSeconds(35);
          uiList.Alpha = 30;
          uiList.Selected = false;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The callback is ignored.
    /// </summary>
    public void SetPluginCallback(IPluginCallback callback)
    {
    }

    /// <summary>
    /// Needs Initialise to have run first, since all three fields are null until then.
    /// </summary>
    public virtual void Dispose()
    {
      uiList.Dispose();
      uiButtonStrip.Dispose();
      skinHelper.Dispose();
    }
    #endregion

    #region UiButtonStrip.IUiButtonStripCallback Members

    /// <summary>
    /// Strip button presses go through HandleCommand, so overrides of HandleCommand also see them.
    /// </summary>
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
    /// Moving off the list's left edge opens the strip, the same as pressing Home; ExitUp does the
    /// same at the top edge.
    /// </summary>
    public virtual void ExitLeft()
    {
      uiButtonStrip.VisibleUntil = System.DateTime.Now.AddSeconds(35);
      uiList.Alpha = 30;
      uiList.Selected = false;
    }

    public virtual void ExitRight()
    {
    }

    public virtual void ExitUp()
    {
      uiButtonStrip.VisibleUntil = System.DateTime.Now.AddSeconds(35);
      uiList.Alpha = 30;
      uiList.Selected = false;
    }

    public virtual void ExitDown()
    {
    }

    #endregion
  }
}
