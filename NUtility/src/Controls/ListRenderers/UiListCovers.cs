/*
 * Draws the list as a horizontal strip of covers with the selection in the centre, fading the
 * neighbours by their distance from it. Key and click handlers only set nextSelectedItemIndex.
 * GetRenderList commits that index, either at once or after a 150 ms slide. It then lays out the
 * items using cached visuals kept in most-recently-used order, rebuilds the click areas and
 * replays any key pressed during the slide. The handlers and the renderer share the selection
 * indices, the animation flags and the base class's cache collections.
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
	/// <summary>
	/// Shows the selection in the middle with neighbours on either side; positions are in a 0..100
	/// horizontal range centred on 50.
	/// </summary>
	public class UiListCovers : UiListBase
	{
		enum AnimationDirection
		{
			LEFT,
			NONE,
			RIGHT
		};

		/// <summary>
		/// The background is added first to each frame's render list and the metadata element last,
		/// with the items between them.
		/// </summary>
		UiStatic backgroundElement;
		UiStatic metadataElement;

		string itemElementName;
		string backgroundElementName;
		string metadataElementName;

		/// <summary>
		/// Holds 7 unless the background skin element has a visibleItems attribute, which overrides
		/// it in the constructor.
		/// </summary>
		int visibleItems = 7;
		/// <summary>
		/// Fixed cache size of 20 item visuals, reused least recently used first.
		/// </summary>
		const int VISIBLE_CACHE_MAXITEMS = 20;

		/// <summary>
		/// Maps each rectangle drawn in the last frame to its list index, and is replaced at the
		/// start of every GetRenderList. Two items drawn at an identical rectangle would share one
		/// key, and the later index would win.
		/// </summary>
		Dictionary<RectangleF, int> clickableItems = new Dictionary<RectangleF, int>();
		UiStatic positionInfoElement;

		int animationDurationMS = 150;
		bool animationEnabled;
		AnimationDirection animationDirection = AnimationDirection.NONE;
		DateTime animationStartTime = DateTime.Now;
		bool animating = false;
		/// <summary>
		/// Holds only the most recent key pressed while a slide runs, so earlier presses during the
		/// same slide are dropped.
		/// </summary>
		KeyEventArgs queuedKey = null;

		/// <summary>
		/// The skin names get a "Covers" prefix. The animation setting is read once here, so
		/// changing it later has no effect on this instance. int.Parse throws if visibleItems is
		/// not a number.
		/// </summary>
		public UiListCovers(UiList.IUiListCallback callback, string backgroundName, string itemName, SkinHelper skinHelper, Hashtable args): base(callback, skinHelper)
		{
			backgroundElementName = ("Covers" + backgroundName);
			itemElementName = ("Covers" + itemName);
			metadataElementName = "CoversSelectionMetaData";
			backgroundElement = new UiStatic(backgroundElementName, args, skinHelper);
			metadataElement = new UiStatic(metadataElementName, args, skinHelper);

			animationEnabled = SettingsHelper.GetInstance().GetSetting("/Settings/General/EnableAnimation", true);
			
			XmlNode element = skinHelper.GetElementNode(backgroundElementName);
			if (element != null)
			{
				if (element.Attributes.GetNamedItem("visibleItems") != null)
				{
					visibleItems = int.Parse(element.Attributes.GetNamedItem("visibleItems").InnerText);
				}
			}

			// The position readout is optional; with no CoversPosition element it stays null and
			// GetRenderList skips it.
			if (skinHelper.ElementIsDefined("CoversPosition"))
			{
				positionInfoElement = new UiStatic("CoversPosition", args, skinHelper);
			}
		}

		public override void SetSelectionIndex(int index)
		{
			base.SetSelectionIndex(index);
			selectedItemIndex = index;
		}


		public override int GetVisibleIndex()
		{
			// Half of visibleItems are shown before the selection, clamped at 0 near the start of
			// the list; with 7 items and selection 5 the first visible index is 2.
			int visibleStartIndex = selectedItemIndex - visibleItems / 2;
			if (visibleStartIndex < 0)
			{
				visibleStartIndex = 0;
			}
			return visibleStartIndex;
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

		public override bool OnKeyDown(KeyEventArgs e)
		{
			bool handled = true;
			// Control-modified keys are reported as unhandled so that other handlers can use them.
			if (e.Control == true)
			{
				handled = false;
			}
			else
			{
				switch (e.KeyCode)
				{
					case Keys.Up:
						// Up and Down leave the list through the callback and do not change the
						// selection.
						callback.ExitUp();
						break;
					case Keys.Down:
						callback.ExitDown();
						break;
					case Keys.PageUp:
						nextSelectedItemIndex = selectedItemIndex;
						// Page keys jump five items and clamp to the list bounds, without
						// animation.
						nextSelectedItemIndex -= 5;
						if (nextSelectedItemIndex < 0)
						{
							nextSelectedItemIndex = 0;
						}
						break;
					case Keys.PageDown:
						nextSelectedItemIndex = selectedItemIndex;
						nextSelectedItemIndex += 5;
						if (nextSelectedItemIndex > listObjects.Count - 1)
						{
							nextSelectedItemIndex = listObjects.Count - 1;
						}

						break;
					case Keys.Right:
						// A press during a slide is stored and replayed from GetRenderList when
						// the slide ends.
						if (!animating)
						{
							// Right is ignored on the last item, just as Left is ignored on the
							// first.
							if (selectedItemIndex < listObjects.Count - 1)
							{
								nextSelectedItemIndex = selectedItemIndex;
								nextSelectedItemIndex++;

								// The selection itself changes only when the animation finishes in
								// GetRenderList; with animation off it changes on the next frame.
								if (animationEnabled)
								{
									animationDirection = AnimationDirection.RIGHT;
									animationStartTime = DateTime.Now;
									animating = true;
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
							if (selectedItemIndex > 0)
							{
								nextSelectedItemIndex = selectedItemIndex;
								nextSelectedItemIndex--;

								if (animationEnabled)
								{
									animationDirection = AnimationDirection.LEFT;
									animationStartTime = DateTime.Now;
									animating = true;
								}
							}
						}
						else
						{
							queuedKey = e;
						}
						break;
					case Keys.Enter:
						// Enter does nothing on an empty list.
						if (listObjects.Count > 0)
						{
							callback.ActivateItem(listObjects[selectedItemIndex]);
						}
						break;

					default:
						handled = false;
						break;
				}
				// Called after every key that is not Control-modified.
				CheckForSelectionChanged();
			}
			return handled;
		}


		public override bool OnClick(PointF point)
		{
			// Uses the rectangles from the last frame, and the first one containing the point
			// wins. The selection itself is applied on the next GetRenderList.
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
					// A double click writes selectedItemIndex directly and activates the item at
					// once, without going through nextSelectedItemIndex or an animation.
					selectedItemIndex = clickableItems[area];
					callback.ActivateItem(listObjects[selectedItemIndex]);
					return true;
				}
			}
			return false;
		}

		public override bool NeedsRendering()
		{
			// Frames keep being requested during a slide so the offset advances and the end of the
			// slide is detected.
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
			TimeSpan timeSinceAnimationStart = new TimeSpan(DateTime.Now.Ticks - animationStartTime.Ticks);
			if (animationEnabled && animating)
			{
				// Once more than 150 ms have passed, the pending selection is committed and this
				// frame is drawn at rest.
				if (timeSinceAnimationStart.TotalMilliseconds > this.animationDurationMS)
				{
					selectedItemIndex = nextSelectedItemIndex;
					CheckForSelectionChanged();
					animating = false;
				}
				else
				{
					// During a slide the window is 9 items wide with the default of 7, and it is
					// still centred on the old selection.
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
				// For example, index 0 in a list of 12 shows "1/12".
				positionArgs["@positionInfo"] = (selectedItemIndex + 1) + "/" + listObjects.Count;
				positionInfoElement.Args = positionArgs;
				elements.AddRange(positionInfoElement.GetRenderList());
			}

			// Centres the window on the selection; negative indices are skipped in the loop,
			// leaving blank slots on the left near the start.
			int visibleStartIndex = selectedItemIndex - (numberOfItems / 2);
			int itemIndex = visibleStartIndex;
			for (int i = 0; i < numberOfItems; i++)
			{
				// Slots before the start of the list are skipped while itemIndex still advances.
				// The loop breaks after the last item, so slots on the right stay empty near the
				// end.
				if (itemIndex >= 0 && itemIndex < listObjects.Count)
				{
					bool listItemSelected = false;
					if (itemIndex == selectedItemIndex)
					{
						listItemSelected = true;
					}

					// The selected flag is passed into the hash, so the selected and unselected
					// looks of an item are cached as separate visuals.
					string itemHash = GetArgHash(listObjects[itemIndex].properties, listItemSelected);

					UiStatic itemElement = null;
					// A cache hit moves the visual to the front of the aging list, which keeps the
					// least recently used visual at the end.
					if (itemUiCache.ContainsKey(itemHash))
					{
						itemElement = itemUiCache[itemHash];
						itemUiCacheAging.Remove(itemElement);
						itemUiCacheAging.Insert(0, itemElement);
					}
					else
					{
						// Eviction starts only once more than 20 visuals are held, so the list
						// stays at 21 entries after that. The evicted visual is reused rather than
						// a new one being built.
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
						// Adding one unit to the width leaves a one-unit gap between neighbouring
						// covers.
						float size = itemLocation.Width + 1;
						// Puts the centre slot at x = 50, then shifts left by half the drawn
						// items, e.g. width 10 and 7 items gives newX = 45 - 11 * 3 = 12.
						float newX = 50 - (itemElement.Location.Width / 2);
						newX = newX - (size * (numberOfItems / 2));
						
						itemElement.Location = new RectangleF(newX + i * size, itemElement.Location.Y, itemElement.Location.Width, itemElement.Location.Height);
						// The slide offset grows from 0 to one slot width over 150 ms; with a size
						// of 11, after 75 ms every item has moved 5.5 units.
						if (animationEnabled && animating)
						{
								if (animationDirection == AnimationDirection.RIGHT)
								{
									// The strip slides by one full slot over the animation's
									// duration, leftwards when moving right and the reverse.
									itemElement.Location = new RectangleF(newX + i * size - (float) ((size / animationDurationMS) * timeSinceAnimationStart.TotalMilliseconds), itemElement.Location.Y, itemElement.Location.Width, itemElement.Location.Height);
								}
								else if (animationDirection == AnimationDirection.LEFT)
								{
									itemElement.Location = new RectangleF(newX + i * size + (float) ((size / animationDurationMS) * timeSinceAnimationStart.TotalMilliseconds),  itemElement.Location.Y, itemElement.Location.Width, itemElement.Location.Height);
								}

								// The fade uses each cover's shifted centre, so alpha changes
								// smoothly as it slides. A centre at 50 gives 255 and a centre at
								// 61 gives 200.
								float locationX = itemElement.Location.X +  (itemElement.Location.Width / 2);
								// Fades with distance from the centre, losing 5 alpha per unit;
								// beyond 51 units the value goes negative and wraps as uint, so
								// the large result is forced to 0.
								itemElement.Alpha = (uint)(255 - Math.Abs(locationX - 50f) * 5f);
								if ((itemElement.Alpha > 1000))
								    itemElement.Alpha = 0;
							
						}
						// At rest, each cover goes back to its slot and its alpha is worked out
						// again from that slot. The pending selection is also committed here, once
						// for each drawn item.
						if ((animating == false || animationEnabled == false))
						{
							selectedItemIndex = nextSelectedItemIndex;
							CheckForSelectionChanged();
							itemElement.Location = new RectangleF(newX + i * size, itemElement.Location.Y, itemElement.Location.Width, itemElement.Location.Height);
							float locationX = itemElement.Location.X + (itemElement.Location.Width / 2);
							itemElement.Alpha = (uint)(255 - Math.Abs(locationX - 50f) * 5f);
							if ((itemElement.Alpha > 1000))
								itemElement.Alpha = 0;
						}
						// Tagging the element with its hash gives each cached visual a distinct
						// name.
						itemElement.ElementName = "ui-list-item:" + itemHash;
					

						elements.AddRange(itemElement.GetRenderList());

						// The key is the final on-screen rectangle, so clicks match what was drawn
						// in this frame.
						clickableItems[itemElement.Location] = itemIndex;
						visibleListItems.Add(itemIndex);
					}
				}
				itemIndex++;
				if (itemIndex >= listObjects.Count)
				{
					break;
				}
			}

			elements.AddRange(metadataElement.GetRenderList());

			// The replayed key may start a new slide. The queue is cleared after the replay, so
			// each stored key runs only once.
			if ((animating == false && queuedKey != null) || (animationEnabled == false && queuedKey != null))
			{
				OnKeyDown(queuedKey);
				queuedKey = null;
			}

			return elements;
		}
	}
}
