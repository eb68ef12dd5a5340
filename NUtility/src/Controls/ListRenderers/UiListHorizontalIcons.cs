/*
 * Lays out list items as a grid of skinned icons that fills column by column, and handles keyboard
 * and mouse navigation over it. The grid size comes from the skin's IconView node. Key and click
 * handlers only set nextSelectedItemIndex and move the visible window. GetRenderList commits that
 * index to selectedItemIndex, rebuilds the click map, and reuses item elements from a cache shared
 * with the base class. Clicks are hit-tested against the rectangles from the last render, so
 * GetRenderList must run before OnClick or OnDblClick can match anything.
 */
using NUtility.Controls;
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using NUtility.Controls.ListRenderers;
using System.Xml;
using NUtility;
namespace NUtility.Controls.ListRenderers
{
	public class UiListHorizontalIcons : UiListBase
	{
		enum AnimationDirection
		{
			LEFT,
			NONE,
			RIGHT
		};

		UiStatic backgroundElement;
		UiStatic metadataElement;

		string itemElementName;
		string backgroundElementName;
		string metadataElementName;

		/// <summary>
		/// Number of grid slots drawn per render; it defaults to rows * columns, but the background
		/// element's visibleItems attribute can override it.
		/// </summary>
		int visibleItems = 7;
		/// <summary>
		/// Index of the first item in the visible window; it is kept a multiple of rows by most
		/// setters, so the window starts at the top of a column.
		/// </summary>
		int visibleStartIndex;
		/// <summary>
		/// Once the cache's aging list grows past this size, the least recently used element is
		/// recycled; the constructor sets it to rows * columns * 2, which is 42 for the default 3
		/// by 7 grid.
		/// </summary>
		int VISIBLE_CACHE_MAXITEMS = 50;

		int rows = 3;
		int columns = 7;

		/// <summary>
		/// Screen rectangle to list index for every item drawn in the last render; GetRenderList
		/// replaces it on each call.
		/// </summary>
		Dictionary<RectangleF, int> clickableItems = new Dictionary<RectangleF, int>();
		UiStatic positionInfoElement;

		/// <summary>
		/// Grid origin, taken from the skin's IconItem location; item positions are offsets from
		/// this point.
		/// </summary>
		float originalY;
		float originalX;
		int animationDurationMS = 150;
		bool animationEnabled;
		AnimationDirection animationDirection = AnimationDirection.NONE;
		DateTime animationStartTime = DateTime.Now;
		bool animating = false;
		/// <summary>
		/// A navigation key pressed while animating is stored here and replayed by GetRenderList
		/// once the animation is no longer running.
		/// </summary>
		KeyEventArgs queuedKey = null;

		public UiListHorizontalIcons(UiList.IUiListCallback callback, string backgroundName, string itemName, SkinHelper skinHelper, Hashtable args): base(callback, skinHelper)
		{
			backgroundElementName = ("Icon" + backgroundName);
			itemElementName = ("Icon" + itemName);
			metadataElementName = "IconSelectionMetaData";
			backgroundElement = new UiStatic(backgroundElementName, args, skinHelper);
			metadataElement = new UiStatic(metadataElementName, args, skinHelper);

			animationEnabled = SettingsHelper.GetInstance().GetSetting("/Settings/General/EnableAnimation", true);
			
			XmlNode xmlNode = skinHelper.GetElementNode("IconView");
			// Both rows and columns attributes are optional, so the 3 by 7 defaults apply when the
			// skin omits them.
			if (xmlNode.Attributes.GetNamedItem("rows") != null)
			{
				rows = int.Parse(xmlNode.Attributes.GetNamedItem("rows").InnerText);
			}
			if (xmlNode.Attributes.GetNamedItem("columns") != null)
			{
				columns = int.Parse(xmlNode.Attributes.GetNamedItem("columns").InnerText);
			}
			VISIBLE_CACHE_MAXITEMS = rows * columns * 2;
			visibleItems = rows * columns;
			originalY = skinHelper.GetElementLocation("IconItem").Y;
			originalX = skinHelper.GetElementLocation("IconItem").X;

			XmlNode xmlElementNode = skinHelper.GetElementNode(backgroundElementName);
			if (xmlElementNode != null)
			{
				if (xmlElementNode.Attributes.GetNamedItem("visibleItems") != null)
				{
					visibleItems = int.Parse(xmlElementNode.Attributes.GetNamedItem("visibleItems").InnerText);
				}
			}

			if (skinHelper.ElementIsDefined("IconPosition"))
			{
				positionInfoElement = new UiStatic("IconPosition", args, skinHelper);
			}
		}

		/// <summary>
		/// If index falls outside the window [visibleStartIndex, visibleStartIndex + rows *
		/// columns), the window snaps to the column holding it: with rows = 3, index 10 gives a
		/// start of 9.
		/// </summary>
		public override void SetSelectionIndex(int index)
		{
			base.SetSelectionIndex(index);

			selectedItemIndex = index;
			if (index < visibleStartIndex)
			{
				visibleStartIndex = selectedItemIndex / rows * rows;
			}
			else if (index >= visibleStartIndex + rows * columns)
			{
				visibleStartIndex = (selectedItemIndex / rows) * rows;
				if (visibleStartIndex < 0)
				{
					visibleStartIndex = 0;
				}
			}
		}

		public override int GetVisibleIndex()
		{
			return visibleStartIndex;
		}

		public override void SetVisibleIndex(int index)
		{
			// Index 0 is kept as is, and any other index is rounded down to a column start, so
			// with rows = 3 an index of 5 becomes 3.
			visibleStartIndex = index;
			if (index != 0)
			{
				visibleStartIndex = (index / rows) * rows;
			}
			if (visibleStartIndex < 0)
			{
				visibleStartIndex = 0;
			}
		}

		public override void SetListObjects(List<UiList.ListObject> listObjects, int selectedItemIndex)
		{
			// The window is reset before the base call, so the range check below tests the new
			// selection against a window starting at 0.
			visibleStartIndex = 0;
			base.SetListObjects(listObjects, selectedItemIndex);
			if (selectedItemIndex >= visibleStartIndex + rows * columns)
			{
				visibleStartIndex = (selectedItemIndex / rows) * rows;
			}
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
		/// Ctrl combinations return false so the caller can handle them. Other keys only update
		/// nextSelectedItemIndex or visibleStartIndex, and GetRenderList commits the selection
		/// later.
		/// </summary>
		public override bool OnKeyDown(KeyEventArgs e)
		{
			bool handled = true;
			if (e.Control == true)
			{
				handled = false;
			}
			else
			{
				switch (e.KeyCode)
				{
					case Keys.Up:
						{
							// Items fill columns top to bottom, so index % rows is the item's row
							// within its column: with rows = 3, index 4 sits in row 1 and Up moves
							// to 3, while index 3 sits in row 0 and leaves the list through
							// ExitUp.
							int itemColumn =  (selectedItemIndex % rows);
							if (itemColumn > 0)
							{
								if (!animating)
								{
									if (selectedItemIndex > 0)
									{
										nextSelectedItemIndex = selectedItemIndex;
										nextSelectedItemIndex--;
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
						}
						break;
					case Keys.Down:
						{
							int itemColumn = (selectedItemIndex % rows);
							// Down moves within the column unless the item is in the bottom row;
							// the list-length check stops it at the last item when the final
							// column is only partly filled.
							if (itemColumn < rows - 1)
							{
								if (!animating)
								{
									if (selectedItemIndex < listObjects.Count - 1)
									{
										nextSelectedItemIndex = selectedItemIndex;
										nextSelectedItemIndex++;
									}
								}
								else
								{
									queuedKey = e;
								}
							}
							else
							{
								callback.ExitDown();
							}
						}
						break;
					case Keys.PageUp:
						nextSelectedItemIndex = selectedItemIndex;
						// Moves the selection and the window back by one whole page, clamping both
						// at 0.
						nextSelectedItemIndex -= rows * columns;
						if (nextSelectedItemIndex < 0)
						{
							nextSelectedItemIndex = 0;
						}
						visibleStartIndex -= rows * columns;
						if (visibleStartIndex < 0)
						{
							visibleStartIndex = 0;
						}

						break;
					case Keys.PageDown:
						nextSelectedItemIndex = selectedItemIndex;
						nextSelectedItemIndex += rows * columns;
						if (nextSelectedItemIndex > listObjects.Count - 1)
						{
							nextSelectedItemIndex = listObjects.Count - 1;
						}
						// If the window would start past the last item, it is pulled back to the
						// start of the column holding the last item.
						visibleStartIndex += rows * columns;
						if (visibleStartIndex > listObjects.Count - 1)
						{
							visibleStartIndex = listObjects.Count - 1;
							visibleStartIndex = visibleStartIndex / rows * rows;
						}
						break;
					case Keys.Right:
						if (!animating)
						{
							// Right jumps one column, which is rows items. It is refused when
							// fewer than rows items remain after the selection, and it scrolls the
							// window by one column when the target passes the window's end.
							if (selectedItemIndex < listObjects.Count - rows)
							{
								nextSelectedItemIndex = selectedItemIndex;
								nextSelectedItemIndex += rows;

								if (nextSelectedItemIndex >= visibleStartIndex + rows * columns)
								{
									visibleStartIndex += rows;
								}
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
							// Left is refused in the first column, where the index is below rows,
							// and it scrolls the window back one column when the target falls
							// before the window's start.
							if (selectedItemIndex > rows - 1)
							{
								nextSelectedItemIndex = selectedItemIndex;
								nextSelectedItemIndex -= rows;

								if (nextSelectedItemIndex < visibleStartIndex)
								{
									visibleStartIndex -= rows;
								}
							}
						}
						else
						{ 
							queuedKey = e;
						}
						break;
					case Keys.Enter:
						// On an empty list, Enter is still reported as handled but activates
						// nothing.
						if (listObjects.Count > 0)
						{
							callback.ActivateItem(listObjects[selectedItemIndex]);
						}
						break;

					default:
						handled = false;
						break;
				}
				CheckForSelectionChanged();
			}
			return handled;
		}


		public override bool OnClick(PointF point)
		{
			// Takes the first stored rectangle that contains the point; the selection then takes
			// effect on the next render.
			foreach (RectangleF area in clickableItems.Keys)
			{
				if (area.Contains(point))
				{
					nextSelectedItemIndex = clickableItems[area];
					CheckForSelectionChanged();
					return true;
				}
			}
			return false;
		}


		public override bool OnDblClick(PointF point)
		{
			foreach (RectangleF area in clickableItems.Keys)
			{
				if (area.Contains(point))
				{
					// Unlike a single click, this sets selectedItemIndex at once, so the activated
					// item is the one clicked even before the next render.
					selectedItemIndex = clickableItems[area];
					callback.ActivateItem(listObjects[selectedItemIndex]);
					return true;
				}
			}
			return false;
		}

		public override bool NeedsRendering()
		{
			// Asks for frames continuously while an animation is running, regardless of the base
			// class's own check.
			if (animating == true)
			{
				return true;
			}
			else if (base.NeedsRendering() == true)
			{
				return true;
			}
			return false;
		}

		public override List<UiElement> GetRenderList()
		{
			List<UiElement> elements = new List<UiElement>();

			elements.AddRange(backgroundElement.GetRenderList());
			clickableItems = new Dictionary<RectangleF, int>();
			visibleListItems = new List<int>();
			int numberOfItems = visibleItems;
			// Elapsed time since the animation started; it drives both the end check and the
			// sliding offset below.
			TimeSpan timeSinceAnimationStart = new TimeSpan(DateTime.Now.Ticks - animationStartTime.Ticks);
			if (animationEnabled && animating)
			{
				if (timeSinceAnimationStart.TotalMilliseconds > this.animationDurationMS)
				{
					selectedItemIndex = nextSelectedItemIndex;
					CheckForSelectionChanged();
					animating = false;
				}
				else
				{
					// While sliding, two extra slots are drawn so items entering from the edge are
					// visible.
					numberOfItems = numberOfItems + 2;
				}
					
			}
			else
			{
				selectedItemIndex = nextSelectedItemIndex;
				CheckForSelectionChanged();
			}

			if (positionInfoElement != null)
			{
				Hashtable positionArgs = new Hashtable();
				// Shows a 1-based position, for example "1/20" when the first of 20 items is
				// selected.
				positionArgs["@positionInfo"] = (selectedItemIndex + 1) + "/" + listObjects.Count;
				positionInfoElement.Args = positionArgs;
				elements.AddRange(positionInfoElement.GetRenderList());
			}

			int itemIndex = visibleStartIndex;
			for (int i = 0; i < numberOfItems; i++)
			{
				if (itemIndex >= 0 && itemIndex < listObjects.Count)
				{
					bool listItemSelected = false;
					if (itemIndex == selectedItemIndex)
					{
						listItemSelected = true;
					}
					// The selected flag is written into the item's properties before hashing, so
					// the selected and unselected forms of an item get separate cache entries.
					listObjects[itemIndex].properties["@selected"] = listItemSelected;

					string itemHash = GetArgHash(listObjects[itemIndex].properties, listItemSelected);

					UiStatic itemElement = null;
					if (itemUiCache.ContainsKey(itemHash))
					{
						itemElement = itemUiCache[itemHash];
						// On a cache hit, the element moves to the front of the aging list, which
						// keeps the list in most-recently-used order.
						itemUiCacheAging.Remove(itemElement);
						itemUiCacheAging.Insert(0, itemElement);
					}
					else
					{
						// When the cache is full, the element at the tail of the aging list, which
						// was used least recently, is unlinked from both maps and given this
						// item's properties instead of building a new UiStatic.
						if (itemUiCacheAging.Count > VISIBLE_CACHE_MAXITEMS)
						{
							itemElement = itemUiCacheAging[itemUiCacheAging.Count - 1];
							string oldHash = itemUiElementHashMap[itemElement];
							itemUiCache.Remove(oldHash);
							itemUiElementHashMap.Remove(itemElement);
							itemUiCacheAging.RemoveAt(itemUiCacheAging.Count - 1);
							itemElement.Args = listObjects[itemIndex].properties;
						}
						else
						{
							itemElement = new UiStatic(itemElementName, listObjects[itemIndex].properties, skinHelper);
						}
						itemUiCache[itemHash] = itemElement;
						itemUiCacheAging.Remove(itemElement);
						itemUiCacheAging.Insert(0, itemElement);
						itemUiElementHashMap[itemElement] = itemHash;
					}

					if (itemElement != null)
					{
						RectangleF itemLocation = itemElement.Location;
						float size = itemLocation.Width + 0.1f;
						float newX = this.originalX;
						// Placement is relative to the window start, in column-major order: with
						// rows = 3, an offset of 7 gives row 1 and column 2. Cells are spaced by
						// width + 0.1 across and height + 0.3 down.
						int itemRow = ((itemIndex - visibleStartIndex) % rows);
						int itemColumn = ((itemIndex - visibleStartIndex) / rows);
						itemElement.Location = new RectangleF(newX + itemColumn * size, this.originalY + (itemElement.Location.Height + 0.3f) * itemRow, itemElement.Location.Width, itemElement.Location.Height);
						if (animationEnabled && animating)
						{
								if (animationDirection == AnimationDirection.RIGHT)
								{
									// While sliding, x is offset by the slot number times the cell
									// width and shifted by one cell width in proportion to the
									// elapsed time.
									itemElement.Location = new RectangleF(newX + i * size - (float) ((size / animationDurationMS) * timeSinceAnimationStart.TotalMilliseconds), itemElement.Location.Y, itemElement.Location.Width, itemElement.Location.Height);
								}
								else if (animationDirection == AnimationDirection.LEFT)
								{
									itemElement.Location = new RectangleF(newX + i * size + (float) ((size / animationDurationMS) * timeSinceAnimationStart.TotalMilliseconds),  itemElement.Location.Y, itemElement.Location.Width, itemElement.Location.Height);
								}
						}
						if ((animating == false || animationEnabled == false))
						{
							selectedItemIndex = nextSelectedItemIndex;
							CheckForSelectionChanged();
							itemElement.Location = new RectangleF(newX + itemColumn * size, this.originalY + (itemElement.Location.Height + 0.3f) * itemRow, itemElement.Location.Width, itemElement.Location.Height);
						}
						itemElement.ElementName = "ui-list-item:" + itemHash;
					

						elements.AddRange(itemElement.GetRenderList());

						// Recorded after the final position is set, so clicks hit-test against
						// where the item was actually placed.
						clickableItems[itemElement.Location] = itemIndex;
						visibleListItems.Add(itemIndex);
					}
				}
				itemIndex++;
				// Stops at the list's end, so a partly filled last page draws fewer slots.
				if (itemIndex >= listObjects.Count)
				{
					break;
				}
			}

			// The selection metadata element is added after all items.
			elements.AddRange(metadataElement.GetRenderList());

			// The queued key is replayed only after the animation has ended or when animation is
			// disabled, and it is cleared so it runs once.
			if ((animating == false && queuedKey != null) || (animationEnabled == false && queuedKey != null))
			{
				OnKeyDown(queuedKey);
				queuedKey = null;
			}

			return elements;
		}
	}
}
