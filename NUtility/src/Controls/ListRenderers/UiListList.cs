/*
 * Draws a list as a window of visibleItems rows, starting at visibleStartIndex, and moves the
 * selection with keys and clicks. Every change to the selection goes through ScrollToSelection,
 * which moves the window so the selected row stays in it and sets changed. GetRenderList then
 * builds one row element per visible item, reuses cached elements by argument hash, and records
 * each row's rectangle, so OnClick and OnDblClick can turn a point back into a list index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace NUtility.Controls.ListRenderers
{
  /// <summary>
  /// Vertical scrolling list: the item element's rectangle is the first row and each further row
  /// sits one item height lower. Items are cached by argument hash like the other renderers.
  /// </summary>
  public class UiListList : UiListBase
  {
    private UiStatic backgroundElement;
    private UiStatic metadataElement;
    private UiStatic positionInfoElement;
    private string itemElementName;

    /// <summary>
    /// Rows shown at once; 7 unless the background element has a visibleItems attribute.
    /// </summary>
    private int visibleItems = 7;
    private int visibleStartIndex = 0;
    /// <summary>
    /// Eviction limit for the row element cache; the constructor resets it to twice visibleItems.
    /// </summary>
    private int VISIBLE_CACHE_MAXITEMS = 14;

    /// <summary>
    /// Row rectangle to list index, rebuilt on every GetRenderList; before the first render, clicks
    /// match nothing.
    /// </summary>
    private Dictionary<RectangleF, int> clickableItems = new Dictionary<RectangleF, int>();
    private bool changed = true;

    public UiListList(string namePrefix, UiList.IUiListCallback callback, string backgroundName, string itemName, SkinHelper skinHelper, Hashtable args)
      : base(callback, skinHelper)
    {
      string prefix = namePrefix + "List";
      string backgroundElementName = prefix + backgroundName;
      itemElementName = prefix + itemName;

      backgroundElement = new UiStatic(backgroundElementName, args, skinHelper);
      metadataElement = new UiStatic(prefix + "SelectionMetaData", args, skinHelper);

      XmlNode background = skinHelper.GetElementNode(backgroundElementName);
      if (background != null && background.Attributes.GetNamedItem("visibleItems") != null)
      {
        // Int32.Parse throws on a value that is not a whole number.
        visibleItems = Int32.Parse(background.Attributes.GetNamedItem("visibleItems").InnerText);
      }
      // Computed after the skin value is read, e.g. visibleItems 7 gives a limit of 14.
      VISIBLE_CACHE_MAXITEMS = visibleItems * 2;

      if (skinHelper.ElementIsDefined(prefix + "Position"))
      {
        positionInfoElement = new UiStatic(prefix + "Position", args, skinHelper);
      }
    }

    public override void SetListObjects(List<UiList.ListObject> listObjects, int selectedItemIndex)
    {
      // The window is reset before the new list is stored, so ScrollToSelection places it from the
      // top of the new list.
      visibleStartIndex = 0;
      base.SetListObjects(listObjects, selectedItemIndex);
      ScrollToSelection();
    }

    public override void SetSelectionIndex(int index)
    {
      base.SetSelectionIndex(index);
      ScrollToSelection();
    }

    public override bool NeedsRendering()
    {
      // The base call runs first: it loads lazy metadata once the selection settles.
      return base.NeedsRendering() | changed | backgroundElement.NeedsRendering() | metadataElement.NeedsRendering();
    }

    public override int GetVisibleIndex()
    {
      return visibleStartIndex;
    }

    public override void SetVisibleIndex(int index)
    {
      // Only negative starts are clamped; a start past the end of the list renders no rows.
      visibleStartIndex = Math.Max(0, index);
      changed = true;
    }

    protected override void UpdateSelectedMetadata(UiList.ListObject selectedObject)
    {
      metadataElement.Args = selectedObject.properties;
      metadataElement.Visible = true;
    }

    protected override void ClearSelectedMetadata()
    {
      metadataElement.Visible = false;
    }

    /// <summary>
    /// Keeps the selection inside the visible window.
    /// </summary>
    private void ScrollToSelection()
    {
      changed = true;
      // Example with visibleItems 7 and start 0: selecting 9 moves the start to 3, showing rows 3
      // to 9 with the selection at the bottom; selecting 2 from start 3 moves the start to 2.
      if (selectedItemIndex < visibleStartIndex)
      {
        visibleStartIndex = selectedItemIndex;
      }
      else if (selectedItemIndex >= visibleStartIndex + visibleItems)
      {
        visibleStartIndex = selectedItemIndex - visibleItems + 1;
      }
      // A negative selection index would otherwise give a negative start.
      if (visibleStartIndex < 0)
      {
        visibleStartIndex = 0;
      }
    }

    private void MoveTo(int index)
    {
      // Clamps to the list; e.g. PageDown from 5 in an 8-item list with 7 visible gives Min(12, 7)
      // = 7. On an empty list, Count - 1 is -1 and Max lifts it to 0.
      selectedItemIndex = Math.Max(0, Math.Min(index, listObjects.Count - 1));
      nextSelectedItemIndex = selectedItemIndex;
      ScrollToSelection();
    }

    public override bool OnKeyDown(KeyEventArgs e)
    {
      if (e.Control)
      {
        // Keys with Control held are left unhandled for the caller.
        return false;
      }

      switch (e.KeyCode)
      {
        // At the first item, Up leaves the list through ExitUp instead of wrapping; Down does the
        // same at the last item.
        case Keys.Up:
          if (selectedItemIndex > 0)
          {
            MoveTo(selectedItemIndex - 1);
          }
          else
          {
            callback.ExitUp();
          }
          break;
        case Keys.Down:
          if (selectedItemIndex < listObjects.Count - 1)
          {
            MoveTo(selectedItemIndex + 1);
          }
          else
          {
            callback.ExitDown();
          }
          break;
        // Page keys jump one window and are clamped by MoveTo, so they stop at the ends and never
        // exit.
        case Keys.PageUp:
          MoveTo(selectedItemIndex - visibleItems);
          break;
        case Keys.PageDown:
          MoveTo(selectedItemIndex + visibleItems);
          break;
        case Keys.Left:
          callback.ExitLeft();
          break;
        case Keys.Right:
          callback.ExitRight();
          break;
        case Keys.Enter:
          // Guards an empty list, where selectedItemIndex 0 has no item.
          if (listObjects.Count > 0)
          {
            callback.ActivateItem(listObjects[selectedItemIndex]);
          }
          break;
        default:
          return false;
      }

      // Reached only for handled keys.
      CheckForSelectionChanged();
      return true;
    }

    public override bool OnClick(PointF point)
    {
      // The first rectangle containing the point wins.
      foreach (RectangleF rect in clickableItems.Keys)
      {
        if (rect.Contains(point))
        {
          MoveTo(clickableItems[rect]);
          CheckForSelectionChanged();
          return true;
        }
      }
      return false;
    }

    public override bool OnDblClick(PointF point)
    {
      foreach (RectangleF rect in clickableItems.Keys)
      {
        if (rect.Contains(point))
        {
          MoveTo(clickableItems[rect]);
          // Activates at once, without CheckForSelectionChanged.
          callback.ActivateItem(listObjects[selectedItemIndex]);
          return true;
        }
      }
      return false;
    }

    public override List<UiElement> GetRenderList()
    {
      // Cleared before building, so later moves set it again.
      changed = false;
      List<UiElement> renderList = new List<UiElement>();
      renderList.AddRange(backgroundElement.GetRenderList());

      clickableItems = new Dictionary<RectangleF, int>();
      visibleListItems = new List<int>();

      if (positionInfoElement != null)
      {
        Hashtable positionArgs = new Hashtable();
        // One-based, e.g. "3/10" for the third of ten items.
        positionArgs["@positionInfo"] = (selectedItemIndex + 1) + "/" + listObjects.Count;
        positionInfoElement.Args = positionArgs;
        renderList.AddRange(positionInfoElement.GetRenderList());
      }

      // Stops after visibleItems rows or at the end of the list.
      for (int row = 0; row < visibleItems && visibleStartIndex + row < listObjects.Count; row++)
      {
        int current = visibleStartIndex + row;
        bool selected = current == selectedItemIndex;
        // The selected flag goes into the item's arguments and its hash, so the selected and
        // unselected forms of one item are cached as separate elements.
        listObjects[current].properties["@selected"] = selected;
        string argHash = GetArgHash(listObjects[current].properties, selected);

        UiStatic element;
        // A hit is taken out of the aging list and put back at its front below, so the list runs
        // from most to least recently used.
        if (itemUiCache.ContainsKey(argHash))
        {
          element = itemUiCache[argHash];
          itemUiCacheAging.Remove(element);
        }
        else
        {
          // Evicts only past the limit: the last entry, the least recently used, is dropped from
          // both maps and reused with the new arguments.
          if (itemUiCacheAging.Count > VISIBLE_CACHE_MAXITEMS)
          {
            // Reuse the least recently used element
            element = itemUiCacheAging[itemUiCacheAging.Count - 1];
            itemUiCache.Remove(itemUiElementHashMap[element]);
            itemUiElementHashMap.Remove(element);
            itemUiCacheAging.RemoveAt(itemUiCacheAging.Count - 1);
            element.Args = listObjects[current].properties;
          }
          else
          {
            element = new UiStatic(itemElementName, listObjects[current].properties, skinHelper);
          }
          itemUiCache[argHash] = element;
          itemUiElementHashMap[element] = argHash;
        }
        itemUiCacheAging.Insert(0, element);

        // Rows stack under the item element's rectangle; e.g. with Y 100 and height 40, row 2 sits
        // at Y 180.
        RectangleF first = skinHelper.GetRelativeElementRectangle(itemElementName);
        element.Location = new RectangleF(first.X, first.Y + row * first.Height, first.Width, first.Height);
        // The name carries the hash, so each distinct item renders under its own name.
        element.ElementName = "ui-list-item:" + argHash;
        renderList.AddRange(element.GetRenderList());

        // Each row has a different Y, so no rectangle key repeats.
        clickableItems[element.Location] = current;
        visibleListItems.Add(current);
      }

      // Added after the rows, as the last element of the list.
      renderList.AddRange(metadataElement.GetRenderList());
      return renderList;
    }
  }
}
