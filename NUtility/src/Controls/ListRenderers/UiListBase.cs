/*
 * Serves as the base for list renderers. It holds the list objects, the selected index and the
 * indices drawn by the last render, and turns selection moves into callbacks and metadata updates.
 * Subclasses move the selection, fill visibleListItems while rendering, and override the metadata
 * hooks and input handlers; the defaults here do nothing and report events as unhandled.
 * CheckForSelectionChanged is the shared point where a changed index reaches
 * callback.SelectedItem. In lazy mode, the metadata update waits until NeedsRendering sees the
 * selection unchanged for a delay.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using System.Windows.Forms;
using System.Drawing;


namespace NUtility.Controls.ListRenderers
{
  public class UiListBase
  {
    protected SkinHelper skinHelper;
    protected int selectedItemIndex;
    /// <summary>
    /// -1 never matches a real index, so the next CheckForSelectionChanged treats the current
    /// selection as new and fires the callback.
    /// </summary>
    protected int lastSelectedItemIndex = -1;
    /// <summary>
    /// Pending index that subclasses move toward before committing it to selectedItemIndex.
    /// </summary>
    protected int nextSelectedItemIndex;
    protected UiList.IUiListCallback callback;
    protected string selectedMetadataHash = "";
    /// <summary>
    /// MinValue means no selection change is waiting for a lazy metadata update.
    /// </summary>
    protected DateTime lastSelectionChangeTimeStamp = DateTime.MinValue;
    protected bool useLazyMetadata = false;
    /// <summary>
    /// Element cache keyed by argument hash. The next two collections hold its most-recent-first
    /// order and the reverse map from element to hash, which is used when an element is recycled.
    /// </summary>
    protected Dictionary<string, UiStatic> itemUiCache = new Dictionary<string, UiStatic>();
    protected List<UiStatic> itemUiCacheAging = new List<UiStatic>();
    protected Dictionary<UiStatic, string> itemUiElementHashMap = new Dictionary<UiStatic, string>();

    protected List<UiList.ListObject> listObjects = new List<UiList.ListObject>();
    /// <summary>
    /// Indices into listObjects drawn by the last render; ObjectIsVisible and GetVisibleObjects
    /// answer from it.
    /// </summary>
    protected List<int> visibleListItems = new List<int>();

    public UiListBase(UiList.IUiListCallback callback, SkinHelper skinHelper)
    {
      this.skinHelper = skinHelper;
      this.callback = callback;
    }

    public void UseLazyMetaData(bool useLazyMetadata)
    {
      this.useLazyMetadata = useLazyMetadata;
    }

    /// <summary>
    /// Disposes only the elements held in the item cache; the subclass's own elements are not
    /// touched here.
    /// </summary>
    public virtual void Dispose()
    {
      // remove all allocated resources
      foreach (UiStatic element in itemUiCache.Values)
      {
        element.Dispose();
      }
    }

    public virtual bool ObjectIsVisible(UiList.ListObject listObject)
    {
      // If its a visible object, return it
      int index = listObjects.IndexOf(listObject);

      if (index != -1 && visibleListItems.Contains(index))
      {
        return true;
      }
      return false;
    }

    public Dictionary<int, UiList.ListObject> GetVisibleObjects()
    {
      Dictionary<int, UiList.ListObject> result = new Dictionary<int, UiList.ListObject>();

      foreach (int index in visibleListItems)
      {
        result.Add(index, listObjects[index]);
      }
      return result;
    }

    #region IGUILIstControl Members
    /// <summary>
    /// An index equal to Count is kept and later clamped to the last item by GetSelectedObject;
    /// only larger values reset to 0. Resetting lastSelectedItemIndex fires the callback for the
    /// new list even if the index is unchanged. The metadata is then updated directly, in lazy mode
    /// as well.
    /// </summary>
    public virtual void SetListObjects(List<UiList.ListObject> listObjects, int selectedItemIndex)
    {
      visibleListItems = new List<int>();

      if (selectedItemIndex > listObjects.Count)
      {
        selectedItemIndex = 0;
      }

      this.listObjects = listObjects;
      this.selectedItemIndex = selectedItemIndex;
      this.nextSelectedItemIndex = selectedItemIndex;
      this.lastSelectionChangeTimeStamp = DateTime.MinValue;
      this.lastSelectedItemIndex = -1; // to force an update of the selected item
      this.CheckForSelectionChanged();

      // Make sure we update the metadata on arrival
      if (listObjects != null && listObjects.Count > selectedItemIndex)
      {
        UpdateSelectedMetadata(listObjects[selectedItemIndex]);
      }

    }

    /// <summary>
    /// Clamps only from above; on an empty list the index becomes -1, and GetSelectedObject then
    /// returns null.
    /// </summary>
    public virtual void SetSelectionIndex(int index)
    {
      if (index >= listObjects.Count) index = listObjects.Count - 1;
      this.selectedItemIndex = index;
      this.nextSelectedItemIndex = index;
      this.CheckForSelectionChanged();
    }

    /// <summary>
    /// Returns null for a null or empty list. Otherwise it clamps the stored selectedItemIndex into
    /// 0..Count-1 as a side effect, so later reads of the field see the corrected value.
    /// </summary>
    public UiList.ListObject GetSelectedObject()
    {
      if (listObjects != null && listObjects.Count > 0)
      {
        if (selectedItemIndex < 0)
          selectedItemIndex = 0;
        if (selectedItemIndex >= listObjects.Count)
          selectedItemIndex = listObjects.Count - 1;
        return listObjects[selectedItemIndex];
      }
      return null;
    }

    #endregion

    #region IGUIControl Members

    public virtual List<UiElement> GetRenderList()
    {
      // Return if nothing to do
      return new List<UiElement>();
    }
    #endregion

    public virtual bool OnKeyDown(KeyEventArgs e)
    {
      return false;
    }

    #region IGUIListControl Members

    public int GetSelectionIndex()
    {
      return selectedItemIndex;
    }

    public virtual int GetVisibleIndex()
    {
      return 0;
    }

    public virtual void SetVisibleIndex(int index) { }

    #endregion

    public virtual bool OnClick(PointF point)
    {
      return false;
    }


    public virtual bool OnDblClick(PointF point)
    {
      return false;
    }

    protected virtual void UpdateSelectedMetadata(UiList.ListObject selectedObject) { }

    protected virtual void ClearSelectedMetadata() { }

    protected void CheckForSelectionChanged()
    {
      // Handle background metadata changes
      UiList.ListObject selectedObject = GetSelectedObject();
      if (selectedObject != null)
      {
        // The hash always ends in "True", so it never equals an empty selectedMetadataHash. While
        // that field stays empty, non-lazy mode refreshes the metadata on every call, which picks
        // up property changes on the selected object.
        string selectedHash = GetArgHash(selectedObject.properties, true);
        if (selectedHash != this.selectedMetadataHash
            && this.useLazyMetadata == false
           )
        {
          UpdateSelectedMetadata(selectedObject);
        }
      }

      // Handle new selections
      if (lastSelectedItemIndex != selectedItemIndex
          && listObjects != null
          && listObjects.Count > 0
         )
      {
        // Exceptions from the callback or the metadata hook are swallowed. lastSelectedItemIndex
        // is updated only after both succeed, so a failed change is tried again on the next call.
        try
        {
          if (this.selectedItemIndex >= listObjects.Count)
          {
            this.selectedItemIndex = listObjects.Count - 1;
          }

          if (this.callback != null)
          {
            this.callback.SelectedItem(listObjects[this.selectedItemIndex]);
          }
          // This timestamp starts the lazy metadata delay that NeedsRendering checks.
          lastSelectionChangeTimeStamp = DateTime.Now;

          if (!this.useLazyMetadata)
          {
            UpdateSelectedMetadata(listObjects[selectedItemIndex]);
          }
          lastSelectedItemIndex = selectedItemIndex;
        }
        catch (Exception)
        {
        }
      }
      else if (listObjects == null || listObjects.Count == 0)
      {
        ClearSelectedMetadata();
      }
    }

    /// <summary>
    /// In lazy mode, updates the metadata once the selection has stayed put for 600 ms, or 850 ms
    /// when the /MVPMode setting is on. For example, if the selection changes at 0 ms, a call at
    /// 400 ms returns false. A call at 700 ms updates the metadata, clears the timestamp and
    /// returns true, and later calls return false until the selection moves again.
    /// </summary>
    public virtual bool NeedsRendering()
    {
      int delayms = 600;
      if (SettingsHelper.GetInstance().GetSetting("/MVPMode", false))
        delayms = 850;

      if (this.lastSelectionChangeTimeStamp != DateTime.MinValue &&
          this.lastSelectionChangeTimeStamp.AddMilliseconds(delayms) < DateTime.Now &&
          this.useLazyMetadata
          )
      {
        if (this.listObjects != null && this.listObjects.Count > 0)
        {
          UpdateSelectedMetadata(this.listObjects[this.selectedItemIndex]);
        }
        this.lastSelectionChangeTimeStamp = DateTime.MinValue;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Concatenates key_value| for each entry and appends "True" for a selected item. Properties
    /// {title: "A"} give "title_A|True" when selected and "title_A|" otherwise. Keys must be
    /// strings, or the foreach cast throws. Two hashes match only when both content and enumeration
    /// order match.
    /// </summary>
    protected string GetArgHash(Hashtable args, bool selected)
    {
      string result = "";

      // build key from args
      foreach (string key in args.Keys)
      {
        result += key + "_" + args[key] + "|";

      }

      if (selected)
      {
        result += selected;
      }

      return result;
    }

    #region IGUIControl Members

    public virtual bool OnMouseMove(PointF location)
    {
      return false;
    }

    public virtual bool OnMouseDown(PointF location) { return false; }

    public virtual bool OnMouseUp(PointF location) { return false; }


    #endregion
  }
}
