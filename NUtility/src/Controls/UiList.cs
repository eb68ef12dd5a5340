/*
 * A list control that hands layout, input, selection and drawing to a helper for the current
 * ViewMode: covers, list, horizontal icons or vertical icons. The wrapper checks visibility before
 * keyboard, click and drawing calls, and it writes position text and control-focus flags into each
 * item's property table. SetViewMode disposes the current helper and builds a new one with the
 * same callback, elements and args. Horizontal icon view falls back to list view when the skin has
 * no "IconView" element.
 */
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using NUtility.Controls.ListRenderers;

namespace NUtility.Controls
{
  public class UiList : UiControl
  {
    public enum ViewMode
    {
      LIST=0,
      COVERS,
      HORIZONTAL_ICON,
      VERTICAL_ICON,
    }

    /// <summary>
    /// A property bag read by the skin; the indexer goes straight to the Hashtable, so a missing
    /// key reads as null.
    /// </summary>
    public class ListObject
    {
        public Hashtable properties=new Hashtable();

      public object this[string key]
      {
        get
        {
            return this.properties[key];
        }
        set
        {
            this.properties[key] = value;
        }
      }
    }

    public class ListItem : ListObject
    {
    }

    public class ListContainer : ListObject
    {
    }

    /// <summary>
    /// The callback object is passed on to every view helper that SetViewMode creates.
    /// </summary>
    public interface IUiListCallback
    {
      void ActivateItem(ListObject selectedObject);
      void SelectedItem(ListObject selectedObject);
      void ExitLeft();
      void ExitRight();
      void ExitUp();
      void ExitDown();
    }


    /// <summary>
    /// Both constructors call SetViewMode with their initialView while renderHelper is still null,
    /// so this default is replaced right away.
    /// </summary>
    ViewMode viewMode = ViewMode.COVERS;
    UiListBase renderHelper; 

    List<ListObject> listObjects;
    IUiListCallback callback;

    string backgroundElement;
    string itemElement;
    /// <summary>
    /// Set only by the constructor with a prefix and passed only to the list-view helper; it stays
    /// null with the other constructor.
    /// </summary>
    string prefixName;

    public UiList(IUiListCallback callback, string backgroundElement, string itemElement, Hashtable args, SkinHelper skinHelper, ViewMode initialView)
      : base(backgroundElement, args, skinHelper)
    {
      this.backgroundElement=backgroundElement;
      this.itemElement	=itemElement;
      this.callback		=callback;		
      
      alpha = skinHelper.GetElementAlpha(backgroundElement);

      SetViewMode(initialView);
    }

    public UiList(IUiListCallback callback, string namePrefix, string backgroundElement, string itemElement, Hashtable args, SkinHelper skinHelper, ViewMode initialView)
      : base(backgroundElement, args, skinHelper)
    {
      this.backgroundElement = backgroundElement;
      this.itemElement = itemElement;
      this.callback = callback;
      this.prefixName = namePrefix;
      alpha = skinHelper.GetElementAlpha(backgroundElement);

      SetViewMode(initialView);
    }

    public ViewMode GetViewMode()
    {
      return viewMode;
    }

    public void UseLazyMetaData(bool useLazyMetadata)
    {
      if (renderHelper != null)
      {
        renderHelper.UseLazyMetaData(useLazyMetadata);
      }
    }

    public ListObject GetSelectedObject()
    {
      return renderHelper.GetSelectedObject();
    }

    /// <summary>
    /// Requesting the current mode while a helper exists does nothing. The disposal check compares
    /// against the requested mode, so asking for HORIZONTAL_ICON from LIST with no "IconView" in
    /// the skin disposes the LIST helper and builds a new LIST helper. A new helper is built
    /// without the current objects.
    /// </summary>
    public void SetViewMode(ViewMode viewMode)
    {
      if (this.viewMode == viewMode && renderHelper != null)
      {
        return;
      }

      if (this.viewMode != viewMode && renderHelper != null)
      {
        renderHelper.Dispose();
      }

      if (viewMode == ViewMode.HORIZONTAL_ICON && !skinHelper.ElementIsDefined("IconView"))
      {
        viewMode = ViewMode.LIST;
      }

      this.viewMode = viewMode;

      if (viewMode == ViewMode.COVERS)
      {
        renderHelper=new UiListCovers(callback,backgroundElement, itemElement, skinHelper, skinArgs);
      }
      else if (viewMode == ViewMode.LIST)
      {
        renderHelper = new UiListList(prefixName, callback, backgroundElement, itemElement, skinHelper, skinArgs);
      }
      else if (viewMode == ViewMode.HORIZONTAL_ICON)
      {
        renderHelper=new UiListHorizontalIcons(callback,backgroundElement, itemElement, skinHelper, skinArgs);
      }
      else if (viewMode == ViewMode.VERTICAL_ICON)
      {
        renderHelper = new UiListVerticallIcons(callback, backgroundElement, itemElement, skinHelper, skinArgs);
      }
    }

    /// <summary>
    /// A negative selectedItemIndex is clamped to 0. Each item gets its 1-based position, for
    /// example "3/10" and "(3/10)" for the third of ten, plus focus flags taken from the current
    /// Selected state. An empty list only reaches the helper.
    /// </summary>
    public void SetListObjects(List<ListObject> listObjects, int selectedItemIndex)
    {
      this.listObjects=listObjects;
      if (selectedItemIndex<0) selectedItemIndex=0;

      int position=1;
      foreach (ListObject o in listObjects)
      {
        o.properties["@positionInfo"]=position+"/"+listObjects.Count;
        o.properties["@positionInfoBrackets"]="("+position+"/"+listObjects.Count+")";
        position++;

        if (Selected)
        {
        	o.properties["@controlSelected"]=true;
        	o.properties["@controlNotSelected"]=false;
        }
        else
        {
        	o.properties["@controlSelected"]=false;
        	o.properties["@controlNotSelected"]=true;
        }
      }

      renderHelper.SetListObjects(listObjects, selectedItemIndex);
    }

    public bool ObjectIsVisible(ListObject listObject)
    {
      return renderHelper.ObjectIsVisible(listObject);
    }

    public Dictionary<int, ListObject> GetVisibleObjects()
    {
       return renderHelper.GetVisibleObjects();
    }

    public override bool NeedsRendering()
    {
      return renderHelper.NeedsRendering();
    }
    
    /// <summary>
    /// Returns false while hidden; otherwise the helper decides first, and the fallback is a plain
    /// test against the background rectangle.
    /// </summary>
    public override bool OnClick(PointF point)
		{
      if (!visible)
      {
        return false;
      }

      if (renderHelper.OnClick(point))
      {
        return true;
      }

			return base.OnClick (point);
    }

		/// <summary>
		/// Unlike OnClick, a point inside the rectangle that the helper does not use returns false.
		/// </summary>
		public override bool OnDblClick(PointF point)
		{
      if (!visible)
      {
        return false;
      }

      if (renderHelper.OnDblClick(point))
      {
        return true;
      }

			return false;
    }

    /// <summary>
    /// The mouse down, up and move calls reach the helper whether or not the list is visible.
    /// </summary>
    public bool OnMouseDown(PointF location)
		{
			return renderHelper.OnMouseDown(location);
    }

    public bool OnMouseUp(PointF location)
		{
			return renderHelper.OnMouseUp (location);
    }
 
		public  bool OnMouseMove(PointF location)
		{
			return renderHelper.OnMouseMove(location);
    }


    public List<ListObject> GetListObjects()
    {
      return listObjects;
    }

    public bool OnKeyDown(KeyEventArgs e)
    {
      if (!visible)
      {
        return false;
      }

      return renderHelper.OnKeyDown(e);
    }

    public int  GetSelectionIndex()
    {
      return renderHelper.GetSelectionIndex();
    }

    public void SetSelectionIndex(int index)
    {
      renderHelper.SetSelectionIndex(index);
    }

    public virtual int GetVisibleIndex()
    {
      return renderHelper.GetVisibleIndex();
    }

    public virtual void SetVisibleIndex(int index)
    {
      renderHelper.SetVisibleIndex(index);
    }

		/// <summary>
		/// Declared with new, so a call through a UiControl reference gets the base empty list
		/// instead of the helper's elements.
		/// </summary>
		public new virtual System.Collections.Generic.List<UiElement> GetRenderList()
		{
      System.Collections.Generic.List<UiElement> renderList=new System.Collections.Generic.List<UiElement>();

		  if (visible)
      {
        renderList.AddRange(renderHelper.GetRenderList());
      }

		  return renderList;      
    }

    public override void Dispose()
    {
      base.Dispose();
      if (renderHelper != null)
      {
        renderHelper.Dispose();
      }
    }

    public override bool Selected
    {
      get { return base.Selected; }
      set 
      {
        base.Selected = value;
        if (listObjects != null)
        {
          foreach (ListObject o in listObjects)
          {
            if (Selected)
            {
              o.properties["@controlSelected"] = true;
              o.properties["@controlNotSelected"] = false;
            }
            else
            {
              o.properties["@controlSelected"] = false;
              o.properties["@controlNotSelected"] = true;
            }
          }
        }
      }
    }
	}
}
