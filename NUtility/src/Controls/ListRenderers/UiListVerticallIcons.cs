/*
 * Lays the list out as a grid of icons, with rows and columns read from the skin's IconView
 * element, and scrolls a whole row at a time. Key and click handlers move nextSelectedItemIndex
 * and the first visible index. GetRenderList then commits the pending index into
 * selectedItemIndex, runs the base selection check, and adds the background, the optional position
 * text, the visible items and the metadata element in that order. Item elements are cached by
 * argument hash in a most-recent-first aging list bounded by twice the grid size. Scrolling back
 * therefore reuses existing elements. Clickable rectangles and visible indices are rebuilt on
 * every render and feed OnClick, OnDblClick and the base visibility queries.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace NUtility.Controls.ListRenderers
{
  public class UiListVerticallIcons : UiListBase
  {
    enum AnimationDirection
    {
      LEFT = 0, NONE, RIGHT
    }
    private UiStatic backgroundElement = null;
    private UiStatic metadataElement = null;
    private string itemElementName;
    private string backgroundElementName;
    private string metadataElementName;

    /// <summary>
    /// The constructor replaces this with twice the grid size.
    /// </summary>
    private int VISIBLE_CACHE_MAXITEMS = 50;
    /// <summary>
    /// Number of items drawn per render. The constructor sets it to rows times columns unless the
    /// background element overrides it.
    /// </summary>
    private int visibleItems = 7;
    /// <summary>
    /// Index of the first drawn item. The scrolling code moves it in whole rows, so item positions
    /// stay aligned to columns.
    /// </summary>
    private int visibleStartIndex = 0;
    private int rows = 3;
    private int columns = 7;

    /// <summary>
    /// Created only when the skin defines IconPosition; rendering skips it while it is null.
    /// </summary>
    private UiStatic positionInfoElement;

    // Items that are clickable in the cache
    private Dictionary<RectangleF, int> clickableItems = new Dictionary<RectangleF, int>();

    /// <summary>
    /// Top-left of the IconItem skin element; every grid cell is offset from this point.
    /// </summary>
    private float originalY;
    private float originalX;

    // animation stuff
    private AnimationDirection animationDirection = AnimationDirection.NONE;
    private int animationDurationMS = 150;
    private bool animationEnabled;
    private bool animating = false;
    private DateTime animationStartTime = DateTime.Now;
    private KeyEventArgs queuedKey = null;

    /// <summary>
    /// Skin element names get an "Icon" prefix, so backgroundName "Background" looks up
    /// "IconBackground". With the default 3 rows of 7 columns, the cache limit is 42 and 21 items
    /// are drawn. A non-numeric rows or columns attribute makes Int32.Parse throw.
    /// </summary>
    public UiListVerticallIcons(UiList.IUiListCallback callback, string backgroundName, string itemName, SkinHelper skinHelper, Hashtable args)
      : base(callback, skinHelper)
    {

      backgroundElementName = "Icon" + backgroundName;
      itemElementName = "Icon" + itemName;
      metadataElementName = "IconSelectionMetaData";

      this.backgroundElement = new UiStatic(backgroundElementName, args, skinHelper);

      this.metadataElement = new UiStatic(metadataElementName, args, skinHelper);

      animationEnabled = (SettingsHelper.GetInstance().GetSetting("/Settings/General/EnableAnimation", true));

      // Get the number of items to display (only allow specific ratios
      XmlNode iconview = skinHelper.GetElementNode("IconView");
      if (iconview.Attributes.GetNamedItem("rows") != null)
      {
        rows = Int32.Parse(iconview.Attributes.GetNamedItem("rows").InnerText);
      }
      if (iconview.Attributes.GetNamedItem("columns") != null)
      {
        columns = Int32.Parse(iconview.Attributes.GetNamedItem("columns").InnerText);
      }

      VISIBLE_CACHE_MAXITEMS = rows * columns * 2;
      visibleItems = rows * columns;

      // Get the original item locations
      this.originalY = this.skinHelper.GetElementLocation("IconItem").Y;
      this.originalX = this.skinHelper.GetElementLocation("IconItem").X;

      // Get the number of items to display (only allow specific ratios
      XmlNode background = skinHelper.GetElementNode(backgroundElementName);

      // A visibleItems attribute on the background element overrides only the count drawn; the
      // layout still uses rows and columns.
      if (background != null && background.Attributes.GetNamedItem("visibleItems") != null)
      {
        visibleItems = Int32.Parse(background.Attributes.GetNamedItem("visibleItems").InnerText);
      }

      if (skinHelper.ElementIsDefined("IconPosition"))
      {
        positionInfoElement = new UiStatic("IconPosition", args, this.skinHelper);
      }
    }

    /// <summary>
    /// The base call runs the selection check. The window then moves to the start of the selected
    /// row whenever that row falls outside the current grid.
    /// </summary>
    public override void SetSelectionIndex(int index)
    {
      base.SetSelectionIndex(index);

      selectedItemIndex = index;

      if (index < visibleStartIndex)
      {
        // With 7 columns and a window starting at 21, index 10 moves the start to 7.
        visibleStartIndex = (selectedItemIndex / columns) * columns;
      }
      else if (index >= visibleStartIndex + (rows * columns))
      {
        // With 3 rows of 7 and a start of 0, index 40 is past cell 20, so the start becomes 35 and
        // the selected row is placed at the top.
        visibleStartIndex = (selectedItemIndex / columns) * columns;
        if (visibleStartIndex < 0)
          visibleStartIndex = 0;
      }
    }

    public override int GetVisibleIndex()
    {
      return visibleStartIndex;
    }

    /// <summary>
    /// Rounds down to a row start: 10 with 7 columns gives 7. -10 gives -7 through C#'s truncating
    /// division and is then clamped to 0.
    /// </summary>
    public override void SetVisibleIndex(int index)
    {
      visibleStartIndex = index;

      if (index != 0)
      {
        visibleStartIndex = (index / columns) * columns;
      }

      if (visibleStartIndex < 0)
        visibleStartIndex = 0;
    }

    public override void SetListObjects(List<UiList.ListObject> listObjects, int selectedItemIndex)
    {
      // reset the visible start index to allow me to set it correctly within the base call
      visibleStartIndex = 0;

      // call the base version
      base.SetListObjects(listObjects, selectedItemIndex);

      // Set the last visible item,so that we get must have scrolled up and we want to remain on the selected item
      if (selectedItemIndex >= visibleStartIndex + (rows * columns))
      {
        // Uses the requested index rather than the one the base call may have reset. With 3 rows
        // of 7, an index of 30 starts the window at 28, so that row is drawn first.
        visibleStartIndex = (selectedItemIndex / columns) * columns;
      }
    }

    /// <summary>
    /// Shows the selected object's properties in the metadata element, which GetRenderList adds
    /// after the items.
    /// </summary>
    protected override void UpdateSelectedMetadata(UiList.ListObject selectedObject)
    {
      // Lets initialise the background item
      this.metadataElement.Args = selectedObject.properties;
      this.metadataElement.Visible = true;
    }

    protected override void ClearSelectedMetadata()
    {
      // Lets initialise the background item
      this.metadataElement.Visible = false;
    }

    #region IGUIListControl Members

    /// <summary>
    /// Keys only set the pending index and scroll the window; the move is committed in
    /// GetRenderList. Keys pressed with Control are left to the caller. Any handled key returns
    /// true, even when it causes no move.
    /// </summary>
    public override bool OnKeyDown(KeyEventArgs e)
    {
      bool result = true;
      if (e.Control)
      {
        return false;
      }

      switch (e.KeyCode)
      {
        case Keys.Up:
          // From the first row, Up leaves the list through ExitUp instead of moving.
          if (selectedItemIndex >= columns)
          {
            if (!animating)
            {
              if (selectedItemIndex >= columns)
              {
                nextSelectedItemIndex = selectedItemIndex;
                nextSelectedItemIndex -= columns;
              }
              if (nextSelectedItemIndex < visibleStartIndex)
              {
                visibleStartIndex -= columns;
              }
            }
            else
            {
              queuedKey = e;
            }
          }
          else
          {
            callback.ExitUp();
          }
          break;
        case Keys.Down:
          if (!animating)
          {
            // Down needs an item a full row below. With 20 items and 7 columns, index 12 moves to
            // 19, but index 13 stays because index 20 does not exist.
            if (selectedItemIndex < listObjects.Count - columns)
            {
              nextSelectedItemIndex = selectedItemIndex;
              nextSelectedItemIndex += columns;
              if (nextSelectedItemIndex >= visibleStartIndex + (rows * columns))
              {
                visibleStartIndex += columns;
              }
            }
          }
          else
          {
            queuedKey = e;
          }

          break;
        // PageUp moves both the pending index and the window back by one grid, each clamped at 0.
        case Keys.PageUp:
          nextSelectedItemIndex = selectedItemIndex;
          nextSelectedItemIndex -= (rows * columns);
          if (nextSelectedItemIndex < 0)
          {
            nextSelectedItemIndex = 0;
          }
          visibleStartIndex -= (rows * columns);
          if (visibleStartIndex < 0)
          {
            visibleStartIndex = 0;
          }
          break;
        case Keys.PageDown:
          // With 30 items in a 3 by 7 grid, the first PageDown moves the start from 0 to 21 and
          // index 5 to 26. A second one moves the start to 42, which is clamped to 29 and rounded
          // down to row start 28, and the pending index of 47 is clamped to 29.
          nextSelectedItemIndex = selectedItemIndex + (rows * columns);
          if (nextSelectedItemIndex > listObjects.Count - 1)
          {
            nextSelectedItemIndex = listObjects.Count - 1;
          }
          visibleStartIndex += (rows * columns);
          if (visibleStartIndex > listObjects.Count - 1)
          {
            visibleStartIndex = listObjects.Count - 1;
            visibleStartIndex = (visibleStartIndex / columns) * columns;
          }
          break;
        case Keys.Right:

          if (!animating)
          {
            // Right stops at the last column or the last item and does not wrap.
            if (selectedItemIndex % columns < columns - 1 && selectedItemIndex < listObjects.Count - 1)
            {
              nextSelectedItemIndex = selectedItemIndex;
              nextSelectedItemIndex++;
            }
          }
          else
          {
            queuedKey = e;
          }
          break;
        case Keys.Left:

          if (!animating)
          {
            // From the first column, Left leaves the list through ExitLeft.
            if (selectedItemIndex % columns > 0)
            {
              nextSelectedItemIndex = selectedItemIndex;
              nextSelectedItemIndex--;
            }
            else
            {
              callback.ExitLeft();
            }
          }
          else
          {
            queuedKey = e;
          }
          break;
        case Keys.Enter:
          // Enter activates the committed selection, not the pending one.
          if (listObjects.Count > 0)
          {
            callback.ActivateItem(listObjects[selectedItemIndex]);
          }
          break;
        default:
          result = false;
          break;
      }

      // Handle metadata update
      CheckForSelectionChanged();

      return result;
    }

    #endregion

    /// <summary>
    /// Tests against the rectangles from the most recent render. The clicked item becomes pending
    /// and is committed on the next render.
    /// </summary>
    public override bool OnClick(PointF point)
    {
      foreach (RectangleF rect in clickableItems.Keys)
      {
        if (rect.Contains(point))
        {
          nextSelectedItemIndex = clickableItems[rect];

          // Handle metadata update
          CheckForSelectionChanged();
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// A double click commits the clicked index directly and activates it without waiting for a
    /// render.
    /// </summary>
    public override bool OnDblClick(PointF point)
    {
      foreach (RectangleF rect in clickableItems.Keys)
      {
        if (rect.Contains(point))
        {
          selectedItemIndex = clickableItems[rect];
          callback.ActivateItem(listObjects[selectedItemIndex]);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Also requests a render when the base class's lazy metadata delay has elapsed.
    /// </summary>
    public override bool NeedsRendering()
    {
      // Check animation
      if (animating)
      {
        return true;
      }
      // Handle background metadata changes

      if (base.NeedsRendering())
      {
        return true;
      }

      return false;
    }

    #region IGUIControl Members

    public override List<UiElement> GetRenderList()
    {
      List<UiElement> renderList = new List<UiElement>();

      // Tell us to render the background
      renderList.AddRange(this.backgroundElement.GetRenderList());

      // Both collections are rebuilt for this frame, so clicks and visibility queries describe
      // what was last drawn.
      clickableItems = new Dictionary<RectangleF, int>();
      visibleListItems = new List<int>();
      int itemsToRender = visibleItems;


      TimeSpan span = new TimeSpan(DateTime.Now.Ticks - animationStartTime.Ticks);

      // if an animation is running, then update just before we render
      if (animationEnabled && animating)
      {
        if (span.TotalMilliseconds > animationDurationMS)
        {
          selectedItemIndex = nextSelectedItemIndex;

          CheckForSelectionChanged();

          animating = false;
        }
        else
        {
          // if animating, need and extra item
          itemsToRender = itemsToRender + 2;
        }
      }
      else
      {
        // if we are not animating, update straight away
        selectedItemIndex = nextSelectedItemIndex;

        // Committing here fires the selection callback for moves made by keys or clicks since the
        // last render.
        CheckForSelectionChanged();
      }

      if (positionInfoElement != null)
      {
        Hashtable positionArgs = new Hashtable();
        // Shows a one-based position, so index 4 in a list of 30 reads "5/30".
        positionArgs["@positionInfo"] = (selectedItemIndex + 1) + "/" + this.listObjects.Count;
        positionInfoElement.Args = positionArgs;
        renderList.AddRange(positionInfoElement.GetRenderList());
      }

      // Tell me to render each instance
      int currentItem = visibleStartIndex;
      // The loop starts at the window start and ends early at the end of the list.
      for (int i = 0; i < itemsToRender; i++)
      {
        if (currentItem >= 0 && currentItem < listObjects.Count)
        {
          bool selected = false;
          if (currentItem == selectedItemIndex)
          {
            selected = true;
          }
          // Writing @selected into the item's own properties makes the selected state part of the
          // hash, so the selected and unselected versions of an item are cached as separate
          // elements.
          listObjects[currentItem].properties["@selected"] = selected;
          string argHash = GetArgHash(listObjects[currentItem].properties, selected);
          UiStatic element = null;
          if (itemUiCache.ContainsKey(argHash))
          {
            element = itemUiCache[argHash];
            // force it to get reordered
            itemUiCacheAging.Remove(element);
            // A cache hit moves the element to the front of the aging list, marking it most
            // recently used.
            itemUiCacheAging.Insert(0, element);
          }
          else
          {
            // out of space !, reuse the oldest
            if (itemUiCacheAging.Count > VISIBLE_CACHE_MAXITEMS)
            {
              // Reuse an element from the collection
              element = itemUiCacheAging[itemUiCacheAging.Count - 1];
              // Remove it from the cache
              string oldHash = itemUiElementHashMap[element];
              // The test is greater-than, so the cache grows to one more than the limit (43
              // elements for a 3 by 7 grid) before the oldest element at the end of the aging list
              // is recycled. Its old hash entries are dropped so later lookups for that hash miss.
              itemUiCache.Remove(oldHash);
              itemUiElementHashMap.Remove(element);
              itemUiCacheAging.RemoveAt(itemUiCacheAging.Count - 1);
              // Re-use the element;
              element.Args = listObjects[currentItem].properties;
            }
            else
            {
              // create a new control
              element = new UiStatic(itemElementName, listObjects[currentItem].properties, skinHelper);
            }
            // Add it as a new element
            itemUiCache[argHash] = element;
            itemUiCacheAging.Remove(element);
            itemUiCacheAging.Insert(0, element);
            itemUiElementHashMap[element] = argHash;
          }
          if (element != null)
          {
            RectangleF rect = element.Location;
            float originalWidth = rect.Width + 0.1f;
            float xPos = originalX;

            // Position is relative to the window. With 7 columns and a start of 21, item 30 is at
            // row 1, column 2. A 100 by 150 element then sits at originalX + 200.2 and originalY +
            // 150.3.
            int row = (currentItem - visibleStartIndex) / columns;
            int col = (currentItem - visibleStartIndex) % columns;

            element.Location = new RectangleF(xPos + (col * (originalWidth)), originalY + ((element.Location.Height + (0.3f)) * row), element.Location.Width, element.Location.Height);

            if (animationEnabled && animating)
            {
              if (animationDirection == AnimationDirection.RIGHT)
              {
                element.Location = new RectangleF(xPos + (i * originalWidth) - (float)((originalWidth / animationDurationMS) * span.TotalMilliseconds), element.Location.Y, element.Location.Width, element.Location.Height);
              }
              else
                if (animationDirection == AnimationDirection.LEFT)
                {
                  element.Location = new RectangleF(xPos + (i * originalWidth) + (float)((originalWidth / animationDurationMS) * span.TotalMilliseconds), element.Location.Y, element.Location.Width, element.Location.Height);
                }
            }
            if (!animating || !animationEnabled)
            {
              selectedItemIndex = nextSelectedItemIndex;

              CheckForSelectionChanged();

              // if not animating, make sure the element for this media item is not animated
              element.Location = new RectangleF(xPos + (col * (originalWidth)), originalY + ((element.Location.Height + (0.3f)) * row), element.Location.Width, element.Location.Height);
            }
            // Force rendering to take place

            element.ElementName = "ui-list-item:" + argHash;
            // The element is named from its argument hash, so each distinct item state gets its
            // own name in the render list.
            renderList.AddRange(element.GetRenderList());

            // Track it as clickable
            clickableItems[(element.Location)] = (currentItem);
            // Each drawn item is recorded for click hit testing and for the base visibility
            // queries.
            visibleListItems.Add(currentItem);
          }
        }
        // Prepare for the next cycle
        currentItem++;
        if (currentItem >= listObjects.Count)
        {
          break;
        }
      }

      // Render the metadata last
      renderList.AddRange(this.metadataElement.GetRenderList());



      // handle queued keys
      if ((!animating && queuedKey != null) ||
           (!animationEnabled && queuedKey != null))
      {
        // A key stored during an animation is replayed once the animation has finished, and then
        // cleared.
        OnKeyDown(queuedKey);
        queuedKey = null;
      }

      return renderList;
    }

    #endregion
  }
}
