using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace NUtility.Controls
{
  /// <summary>
  /// One skin element drawn with its arguments. The image is rendered again only when the
  /// argument hash changes; location and alpha may change between renders.
  /// </summary>
  public class UiStatic : UiControl
  {
    private string elementName;
    private Bitmap image;
    private string renderedHash;
    private bool changed = true;

    public UiStatic(string skinElementName, Hashtable args, SkinHelper skin)
      : base(skinElementName, args, skin)
    {
      location = skin.GetRelativeElementRectangle(skinElementName);
      alpha = skin.GetElementAlpha(skinElementName);
    }

    /// <summary>
    /// Name given to the emitted element; the element name of the skin is used when unset.
    /// </summary>
    public string ElementName
    {
      get { return elementName; }
      set { elementName = value; }
    }

    public override bool NeedsRendering()
    {
      return changed || (visible && GetArgHash(skinArgs) != renderedHash);
    }

    public override List<UiElement> GetRenderList()
    {
      List<UiElement> renderList = new List<UiElement>();
      changed = false;
      if (!visible)
      {
        return renderList;
      }

      if (image == null || GetArgHash(skinArgs) != renderedHash)
      {
        if (image != null)
        {
          image.Dispose();
        }
        image = skinHelper.RenderElement(null, name, skinArgs);
        // Taken after rendering, as a render callback may change the arguments.
        renderedHash = GetArgHash(skinArgs);
      }
      renderList.Add(new UiElement(elementName ?? name, location, image, alpha));
      return renderList;
    }

    public override bool Visible
    {
      get { return visible; }
      set { changed |= visible != value; visible = value; }
    }

    public override void Dispose()
    {
      if (image != null)
      {
        image.Dispose();
        image = null;
      }
    }
  }
}
