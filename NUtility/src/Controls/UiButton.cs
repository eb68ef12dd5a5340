/*
 * Draws a button as one of two UiStatic elements, chosen by whether it is selected. Both elements
 * are created from the same args, which carry the button name as @buttonText. The button's
 * location and alpha start from the normal element and are pushed onto whichever element is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace NUtility.Controls
{
  /// <summary>
  /// A button drawn from a normal and a selected skin element; its name is the command it sends
  /// and the label it shows (@buttonText).
  /// </summary>
  public class UiButton : UiControl
  {
    private UiStatic normal;
    private UiStatic selectedStatic;
    private bool rendered;
    private bool shownSelected;

    public UiButton(string normalElement, string selectedElement, string buttonName, Hashtable args, SkinHelper skin)
      : base(buttonName, args, skin)
    {
      // Writes into the caller's Hashtable before both elements are built, so both show the label.
      args["@buttonText"] = buttonName;
      normal = new UiStatic(normalElement, args, skin);
      selectedStatic = new UiStatic(selectedElement, args, skin);
      location = normal.Location;
      alpha = normal.Alpha;
    }

    public override bool NeedsRendering()
    {
      // Renders again if it was never rendered, if the selection differs from what was last drawn,
      // or if the element on show needs it.
      return !rendered || selected != shownSelected || (selected ? selectedStatic : normal).NeedsRendering();
    }

    public override List<UiElement> GetRenderList()
    {
      // Set even when hidden, so a hidden button stops asking to render until its selection
      // changes.
      rendered = true;
      shownSelected = selected;
      if (!visible)
      {
        return new List<UiElement>();
      }
      UiStatic current = selected ? selectedStatic : normal;
      // The button's location overrides the selected element's own skin rectangle.
      current.Location = location;
      current.Alpha = alpha;
      return current.GetRenderList();
    }

    public override void Dispose()
    {
      normal.Dispose();
      selectedStatic.Dispose();
    }
  }
}
