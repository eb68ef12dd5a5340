/*
 * Renders named skin elements from an XML description into bitmaps and answers layout queries
 * about them. Element geometry in the XML is given in percent, which each method multiplies by
 * either the target image size or the shared static screen size to get pixels. RenderElement walks
 * an element's child nodes, drops those whose visible attribute fails against the caller's
 * parameter table, and hands each remaining node to a renderer for its shape; those renderers
 * resolve '@'-prefixed values from the parameter table and colour names through the skin's Colors
 * section. Many lookups that miss in this skin are retried on a shared static helper for
 * Global.xml, which the first constructor call for any other file creates. Fonts, font brushes and
 * file images are cached per instance and released by Dispose.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace NUtility
{
	/// <summary>
	/// SkinHelper - encapsulates the required functionality to generate OSD
	/// menu snapshots using the skin description files. An instance of this
	/// class handles a single skin description file. From where the path to
	/// this file is passed to the constructor.
	/// </summary>
	public class SkinHelper
	{
        /// <summary>
        /// Divides the screen height to give the scale factor for OSD fonts in GetNamedFont. With
        /// the default 1200-pixel height, a font size of 12 becomes 1200 / 400 * 12 = 36 pixels.
        /// </summary>
        private const float fontDivisor = 400.0f;

	    /// <summary>
	    /// Shared by every instance and by the static GetDisplayRect. Percent coordinates are
	    /// scaled against this size when no target image is involved, and its height drives font
	    /// scaling and the corner radius of rounded rectangles. SetScreenSize changes it for all
	    /// helpers at once, but fonts already in a font cache keep the size they were built with.
	    /// </summary>
	    private static SizeF screenSize = new SizeF(1920.0f, 1200.0f);
        /// <summary>
        /// Shared fallback helper loaded from Global.xml. Lookups that miss in this skin are
        /// retried on it, and the this != globalSkinHelper checks stop the global instance from
        /// recursing into itself.
        /// </summary>
        private static SkinHelper globalSkinHelper = null;
        /// <summary>
        /// Fetched on the first construction or ReloadLanguage call and shared by all instances.
        /// While it is null, text is drawn and returned untranslated.
        /// </summary>
        private static LanguageServices languageServices = null;
        /// <summary>
        /// Filled once from the .ttf files directly inside the skin directory and shared by all
        /// instances. GetNamedFont searches it when a typeface is not installed on the system.
        /// </summary>
        private static PrivateFontCollection privateFontCollection = null;
        /// <summary>
        /// Stays null when the skin file does not exist or fails to parse.
        /// </summary>
        private XmlDocument skinDocument = null;
        /// <summary>
        /// Maps a font name to the Font built for it. Entries are created on the first request and
        /// disposed in Dispose.
        /// </summary>
        private Hashtable fontCache = new Hashtable();
        /// <summary>
        /// Maps a font name to its text brush. A gradient brush is built against the rectangle of
        /// the first text drawn with that font, and the same brush is then reused for later text in
        /// other rectangles.
        /// </summary>
        private Hashtable fontBrushCache = new Hashtable();
        /// <summary>
        /// Directory of the loaded skin file, ending with a separator. It stays empty until a skin
        /// file is found.
        /// </summary>
        private string resourceDirectory = "";
        private Dictionary<string, Image> imageCache = new Dictionary<string, Image>();

        /// <summary>
        /// This interface provides a mechanism to retrieve images dynamically,
        /// on demand when rendering a skin element. See the LogoCache for an
        /// example implementation.
        /// </summary>
        public interface IGetImageCallback
        {
	        Image GetImage(Hashtable parameters, string name, int width, int height);
        };

        public interface IUpdateOnRenderElement
        {
            /// <summary>
            /// RenderElement ignores the returned table, so any changes must be made to the table
            /// that is passed in.
            /// </summary>
            Hashtable UpdateOnRenderElement(Hashtable parameters);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="relativePath">The relative path to the skin description XML file</param>
        public SkinHelper(string relativePath)
        {
            // Language services are fetched only once and are shared by all instances.
            if (languageServices == null)
            {
                SkinHelper.languageServices = LanguageServices.GetInstance();
            }

            // The relative path is appended without adding a separator, so the skin directory
            // value must already end with one.
            string path = SettingsHelper.GetInstance().GetSkinDirectory();
            string skinPath = path + relativePath;

            // Looks for an aspect-specific variant of the skin file and uses it only if it exists.
            // For example, Menu.xml with TV shape 16:9 becomes Menu-16x9.xml. Any settings error
            // is swallowed and leaves the plain path in place.
            try
            {
                string tvShape = SettingsHelper.GetInstance().GetSetting("/Settings/AspectRatio/TVShape", "16:9").Replace(':', 'x');
                string suffix = "-" + tvShape + ".xml";

                string clientId = SettingsHelper.GetInstance().GetSetting("/ClientIdentifier", "unknown");
                // Clients whose identifier starts with MVP- or PCH- may have a per-device aspect
                // setting, keyed by the text after that four-character prefix. Only the values
                // 16x9, 16x10 and 4x3 replace the TV-shape suffix; anything else keeps it.
                if ((clientId.IndexOf("MVP-") == 0) || (clientId.IndexOf("PCH-") == 0))
                {
                    //
                    // If we're dealing with a MVP or PCH, see if there's MVP
                    // specific MCE element overrides to handle its aspect ratio.
                    //
                    string macAddress = clientId.Substring(4);
                    string setting = SettingsHelper.GetInstance().GetSetting("/Settings/MVP/MVPSpecificSettings/MAC-" + macAddress + "/MVPAspectRatio", "default");
                    if (setting != "default")
                    {
                        setting = setting.Replace(':', 'x');

                        if (setting == "16x9" || setting == "16x10" || setting == "4x3")
                        {
                            suffix = "-" + setting + ".xml";
                        }
                    }
                }

                // For example, a skin path ending in Menu.xml with suffix -4x3.xml becomes one
                // ending in Menu-4x3.xml.
                string aspectPath = skinPath.Replace(".xml", suffix);
                if (File.Exists(aspectPath))
                {
                    skinPath = aspectPath;
                }
            }
            catch(Exception) {}

            // A missing file leaves skinDocument null and resourceDirectory empty, and nothing is
            // logged.
            if(File.Exists(skinPath))
            {
                try
                {
                    // Keeps the trailing separator, so image names can be appended directly.
                    resourceDirectory = skinPath.Substring(0, skinPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);

                    skinDocument = new XmlDocument();
                    skinDocument.Load(skinPath);
                }
                catch(Exception exception)
                {
                    // A parse failure leaves skinDocument null, but resourceDirectory stays set to
                    // the file's folder.
                    Logger.Error("Unexpected error loading " + skinPath + ": " + exception);
                    skinDocument = null;
                }
            }

            // The font collection is filled only once, by whichever instance is constructed first,
            // so fonts added to the directory later are not seen. Any failure here is swallowed,
            // which can leave the collection partly filled.
            try
            {
                if (privateFontCollection == null)
                {
                    privateFontCollection = new PrivateFontCollection();
                    string[] ttfFiles = Directory.GetFiles(SettingsHelper.GetInstance().GetSkinDirectory(), "*.ttf");
                    foreach (string ttfFile in ttfFiles)
                    {
                        privateFontCollection.AddFontFile(ttfFile);
                    }
                }
            }
            catch (Exception) { }

            // Creating the global helper runs this constructor again for Global.xml, and the name
            // check stops that inner run from repeating this step. The static field is assigned
            // only after the inner construction returns.
            if (globalSkinHelper == null && relativePath != "Global.xml")
            {
                globalSkinHelper = new SkinHelper("Global.xml");
            }
        }

        /// <summary>
        /// Fetches language services only if none are held yet. An existing instance is kept as it
        /// is.
        /// </summary>
        public static void ReloadLanguage()
        {
            if (languageServices == null)
            {
                SkinHelper.languageServices = LanguageServices.GetInstance();
            }
        }

        /// <summary>
        /// Takes effect at once in every helper's layout and render arithmetic, but not in fonts
        /// already held in a font cache.
        /// </summary>
        public static void SetScreenSize(SizeF size)
        {
            screenSize = size;
        }

        public static SizeF GetScreenSize()
        {
            return screenSize;
        }

        /// <summary>
        /// Disposes and empties the three caches of this instance only; the skin document, the
        /// global helper and the shared private fonts stay. Brushes returned earlier by
        /// GetNamedFontBrush and fonts returned by GetNamedFont become unusable, and later requests
        /// rebuild them.
        /// </summary>
        public void Dispose()
        {
            foreach (Font font in fontCache.Values)
            {
                font.Dispose();
            }
            fontCache.Clear();

            foreach (Brush brush in fontBrushCache.Values)
            {
                brush.Dispose();
            }
            fontBrushCache.Clear();

            foreach (Image image in imageCache.Values)
            {
                // Null entries mark images that failed to load.
                if (image != null)
                {
                    image.Dispose();
                }
            }
            imageCache.Clear();
        }

        /// <summary>
        /// Check whether an element is defined
        /// </summary>
        /// <param name="name">Element name</param>
        /// <returns>True if element is defined in skin document, else false</returns>
        public bool ElementIsDefined(string name)
        {
            // Matches the first Element child of the root Skin node whose name attribute equals
            // the given name. The global skin is not consulted here.
            string path = "/Skin/Element[@name=\"" + name + "\"]";
            XmlNode node = skinDocument.SelectSingleNode(path);
            if (node == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Retrieve the XmlNode description of an element
        /// 
        /// This is useful for clients of this class that need more control over
        /// element rendering. Use with caution.
        /// </summary>
        /// <param name="name">Element name</param>
        /// <returns>The element descriptor as an XmlNode</returns>
        public XmlNode GetElementNode(string name)
        {
            // Returns null when the element is missing, after a debug log. Only this skin is
            // searched, with no global fallback.
            string path = "/Skin/Element[@name=\"" + name + "\"]";
            XmlNode node = skinDocument.SelectSingleNode(path);
            if (node == null)
            {
                Logger.Debug("Element not found: " + path);
            }
            return node;
        }

        /// <summary>
        /// Returns the location attribute as percent of the screen, or (0,0) when the element is
        /// absent. Only this skin is searched.
        /// </summary>
        public PointF GetElementLocation(string name)
        {
            string path = "/Skin/Element[@name=\"" + name + "\"]";
            XmlNode node = skinDocument.SelectSingleNode(path);
            if (node == null)
            {
                Logger.Error("Failed to find element: " + path);
                return new PointF(0, 0);
            }
            return ParseLocation(node);
        }

        /// <summary>
        /// Same as the overload above, but reads the named attribute instead, such as location1 or
        /// location2 on a Line node.
        /// </summary>
        public PointF GetElementLocation(string name, string attributeName)
        {
            string path = "/Skin/Element[@name=\"" + name + "\"]";
            XmlNode node = skinDocument.SelectSingleNode(path);
            if(node == null)
            {
                Logger.Error("Failed to find element: " + path);
                return new PointF(0, 0);
            }
            return ParseLocation(node, attributeName);
        }

        /// <summary>
        /// Returns the size attribute in percent. A missing element gives 10 by 10 percent rather
        /// than an error, and there is no global fallback.
        /// </summary>
        public SizeF GetElementSize(string name)
        {
            string path = "/Skin/Element[@name=\"" + name + "\"]";
            XmlNode node = skinDocument.SelectSingleNode(path);
            if(node == null)
            {
                Logger.Error("Failed to find element: " + path);
                return new SizeF(10, 10);
            }
            return ParseSize(node);
        }

        /// <summary>
        /// Falls back to the global skin when the element is missing. If the global skin lacks it
        /// too, the full-screen default of (0,0,100,100) percent is returned.
        /// </summary>
        public RectangleF GetRelativeElementRectangle(string name)
        {
            RectangleF rect = new RectangleF(0, 0, 100, 100);

            string path = "/Skin/Element[@name=\"" + name + "\"]";

            XmlNode node = skinDocument.SelectSingleNode(path);
            if (node != null)
            {
                PointF p = ParseLocation(node);
                SizeF s = ParseSize(node);
                rect = new RectangleF(p, s);
            }
            else
            {
                if (this != globalSkinHelper)
                {
                    rect = globalSkinHelper.GetRelativeElementRectangle(name);
                }
            }

            return rect;
        }

        /// <summary>
        /// The sub-element is any child of the element, whatever its tag, that has a matching name
        /// attribute. Only this skin is searched, and a miss gives the full-screen default.
        /// </summary>
        public RectangleF GetRelativeSubElementRectangle(string element, string subelement)
        {
            RectangleF rect = new RectangleF(0, 0, 100, 100);

            string path = "/Skin/Element[@name=\"" + element + "\"]/*[@name=\"" + subelement + "\"]";

            XmlNode node = skinDocument.SelectSingleNode(path);
            if (node != null)
            {
                PointF p = ParseLocation(node);
                SizeF s = ParseSize(node);
                rect = new RectangleF(p, s);
            }

            return rect;
        }

        /// <summary>
        /// Reads the alpha attribute as an unsigned integer with the current culture, or gives 255
        /// when the element or the attribute is absent. The value is not limited to the 0-255 range
        /// here.
        /// </summary>
        public uint GetElementAlpha(string name)
        {
            uint alpha = 255;

            string path = "/Skin/Element[@name=\"" + name + "\"]";

            XmlNode node = skinDocument.SelectSingleNode(path);
            if (node != null)
            {
                if (node.Attributes.GetNamedItem("alpha") != null)
                {
                    alpha = uint.Parse(node.Attributes.GetNamedItem("alpha").InnerText);
                }
            }

            return alpha;
        }

        /// <summary>
        /// Converts percent to pixels against the shared screen size, truncating each value. For
        /// example, location 10,20 and size 50,25 on a 1920x1200 screen give (192, 240, 960, 300).
        /// A missing element gives a 1 by 1 rectangle at the origin.
        /// </summary>
        public Rectangle GetActualElementRectangle(string name)
        {
            Rectangle rect = new Rectangle(0, 0, 1, 1);

            string path = "/Skin/Element[@name=\"" + name + "\"]";

            XmlNode node = skinDocument.SelectSingleNode(path);
            if (node != null)
            {
                PointF p = ParseLocation(node);
                SizeF s = ParseSize(node);

                int x = (int)(screenSize.Width / 100.0f * p.X);
                int y = (int)(screenSize.Height / 100.0f * p.Y);

                int width = (int)(screenSize.Width / 100.0f * s.Width);
                int height = (int)(screenSize.Height / 100.0f * s.Height);

                rect = new Rectangle(x, y, width, height);
            }

            return rect;
        }

        /// <summary>
        /// RenderElement uses this to size a new bitmap. It splits the size attribute at the comma
        /// and parses both halves directly, so '@' parameter references are not resolved here. A
        /// missing element falls back to the global skin, and then to 10 by 10 pixels.
        /// </summary>
        public Size GetElementSizeActual(string name)
        {
            string path = "/Skin/Element[@name=\"" + name + "\"]";
            XmlNode node = skinDocument.SelectSingleNode(path);
            if (node == null)
            {
                if (this != globalSkinHelper)
                {
                    return globalSkinHelper.GetElementSizeActual(name);
                }

                Logger.Error("Failed to find element: " + path);
                return new Size(10, 10);
            }
            string sizeAttr = node.Attributes.GetNamedItem("size").InnerText;
            int width = (int)(screenSize.Width / 100.0f * float.Parse(sizeAttr.Substring(0, sizeAttr.IndexOf(",")).Trim(), NumberFormatInfo.InvariantInfo));
            int height = (int)(screenSize.Height / 100.0f * float.Parse(sizeAttr.Substring(sizeAttr.IndexOf(",") + 1).Trim(), NumberFormatInfo.InvariantInfo));
            return new Size(width, height);
        }

        /// <summary>
        /// Static form of the percent-to-pixel conversion, for a percent rectangle the caller
        /// already has; values are truncated the same way.
        /// </summary>
        public static Rectangle GetDisplayRect(RectangleF relativeRect)
        {
            int x = (int)(screenSize.Width / 100.0f * relativeRect.X);
            int y = (int)(screenSize.Height / 100.0f * relativeRect.Y);

            int width = (int)(screenSize.Width / 100.0f * relativeRect.Width);
            int height = (int)(screenSize.Height / 100.0f * relativeRect.Height);

            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Builds one closed path of four straight edges joined by quarter arcs of diameter 2 *
        /// radius, going clockwise from the top edge with arcs starting at 270, 0, 90 and 180
        /// degrees. GraphicsPath joins consecutive segments into a single figure. The path is
        /// filled first, when a brush is given, and then stroked, so the border is drawn over the
        /// edge of the fill.
        /// </summary>
        private void DrawRoundRect(Graphics g, Pen p, Brush brush, float X, float Y, float width, float height, float radius)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(X + radius, Y, X + width - (radius * 2), Y);
            gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);
            gp.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));
            gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            gp.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);
            gp.AddArc(X, Y + height - (radius * 2), (radius * 2), radius * 2, 90, 90);
            gp.AddLine(X, Y + height - (radius * 2), X, Y + radius);
            gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
            gp.CloseFigure();

            if (brush != null)
            {
                g.FillPath(brush, gp);
            }
            g.DrawPath(p, gp);

            // Only the path is disposed here; the pen and brush stay with the caller.
            gp.Dispose();
        }

        private float GetNamedFloat(string text, Hashtable parameters)
        {
            if (text[0] == '@')
            {
                // It's a pointer, lets resolve that
                if (parameters.ContainsKey(text) && parameters[text] is int)
                {
                    return (int)parameters[text];
                }

                string path = "/Skin/NamedValues/NamedValue[@name=\"" + text.Substring(1) + "\"]";

                XmlNode node = skinDocument.SelectSingleNode(path);
                if (node == null)
                {
                    Logger.Error("Unable to find named value: " + path);
                }
                else
                {
                    return float.Parse(node.Attributes.GetNamedItem("value").InnerText, System.Globalization.NumberFormatInfo.InvariantInfo);
                }
            }

            return float.Parse(text.Trim(), System.Globalization.NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Draws one Text node. Position and size are percent of the target image, so location 10,5
        /// on a 640x480 image places the box at (64, 24).
        /// </summary>
        private void RenderText(Image image, Graphics graphics, XmlNode node, Hashtable parameters)
        {
            #region Parse Generic Parameters

            PointF location = ParseLocation(node, parameters);
            float x = image.Width / 100.0f * location.X;
            float y = image.Height / 100.0f * location.Y;

            SizeF size = ParseSize(node, parameters);
            float width = image.Width / 100.0f * size.Width;
            float height = image.Height / 100.0f * size.Height;

            string align = "left";
            if (node.Attributes.GetNamedItem("align") != null)
            {
                align = node.Attributes.GetNamedItem("align").InnerText;
            }

            string text = node.Attributes.GetNamedItem("text").InnerText;

            StringFormat format = StringFormat.GenericDefault;

            format.Alignment = StringAlignment.Near;

            if (align.ToUpper() == "RIGHT")
            {
                format.Alignment = StringAlignment.Far;
            }
            else if(align.ToUpper() == "CENTER")
            {
                format.Alignment = StringAlignment.Center;
            }

            // Without a valign attribute text sits at the top. With one, any value other than top
            // or bottom, in any case, centres it vertically.
            format.LineAlignment = StringAlignment.Near;

            if (node.Attributes.GetNamedItem("valign") != null)
            {
                string valign = node.Attributes.GetNamedItem("valign").InnerText;
                format.LineAlignment = StringAlignment.Center;

                if(valign.ToUpper() == "TOP")
                {
                    format.LineAlignment = StringAlignment.Near;
                }
                else if(valign.ToUpper() == "BOTTOM")
                {
                    format.LineAlignment = StringAlignment.Far;
                }
            }

            // An '@' text found in the parameters is replaced by its value, and int, float and
            // double values are formatted with the current culture. An '@' text that is absent, or
            // holds another type, is drawn as written.
            if(text[0] == '@' && parameters.ContainsKey(text))
            {
                if(parameters[text] is int)
                {
                   text = ((int)parameters[text]).ToString();
                }
                else if(parameters[text] is float)
                {
                    text = ((float)parameters[text]).ToString();
                }
                else if(parameters[text] is double)
                {
                    text = ((double)parameters[text]).ToString();
                }
                else if(parameters[text] is string)
                {
                    text = (string)parameters[text];
                }
            }

            string font = node.Attributes.GetNamedItem("font").InnerText;
            // An '@' font found in the parameters is cast to a string and used as the font name.
            // When the key is absent, the reference itself is looked up as the font name.
            if (font[0] == '@' && parameters.ContainsKey(font))
            {
                font = (string)parameters[font];
            }

            // Translation runs after parameter substitution, so substituted values are passed
            // through GetTranslation as well.
            if (languageServices != null)
            {
                text = languageServices.GetTranslation(text);
            }

            // We like to display long lines on one line not in multiple lines
            format.FormatFlags |= StringFormatFlags.NoWrap;

            // If the node and graphics line with wrap="true", we allow multiline display
            if (node.Attributes.GetNamedItem("wrap") != null)
            {
                if (node.Attributes.GetNamedItem("wrap").InnerText == "true")
                {
                    format.FormatFlags &= ~StringFormatFlags.NoWrap;
                }
            }
            #endregion
            #region Draw Contour (optional)
            //
            // TEXT OUTLINE
            //
            Font namedFont = GetNamedFont(font);

            // The outline is made by drawing the text eight times, shifted by outlineWidth pixels
            // in each compass direction, before the main text is drawn on top. Whenever
            // borderColor is present, outlineWidth must also be present and be a whole number.
            if (node.Attributes.GetNamedItem("borderColor") != null)
            {
                // This node has optional border attribute
                string borderColorName = node.Attributes.GetNamedItem("borderColor").InnerText;
                borderColorName = CheckForCustomColor(borderColorName);
                Brush borderBrush = new SolidBrush(GetColor(borderColorName));
                int outlineWidth = int.Parse(node.Attributes.GetNamedItem("outlineWidth").InnerText);
                graphics.DrawString(text, namedFont, borderBrush, new RectangleF(x - outlineWidth, y - outlineWidth, width, height), format);
                graphics.DrawString(text, namedFont, borderBrush, new RectangleF(x, y - outlineWidth, width, height), format);
                graphics.DrawString(text, namedFont, borderBrush, new RectangleF(x + outlineWidth, y - outlineWidth, width, height), format);
                graphics.DrawString(text, namedFont, borderBrush, new RectangleF(x + outlineWidth, y, width, height), format);
                graphics.DrawString(text, namedFont, borderBrush, new RectangleF(x + outlineWidth, y + outlineWidth, width, height), format);
                graphics.DrawString(text, namedFont, borderBrush, new RectangleF(x, y + outlineWidth, width, height), format);
                graphics.DrawString(text, namedFont, borderBrush, new RectangleF(x - outlineWidth, y + outlineWidth, width, height), format);
                graphics.DrawString(text, namedFont, borderBrush, new RectangleF(x - outlineWidth, y, width, height), format);
            }
            #endregion

            // The rectangle passed here matters only the first time a gradient font is used,
            // because the brush is then cached under the font name.
            RectangleF textRect = new RectangleF(x, y, width, height);
            graphics.DrawString(text, namedFont, GetNamedFontBrush(font, textRect), textRect, format);
        }

        private Brush GetDescribedBrush(string description)
        {
            return null;
        }

        /// <summary>
        /// Draws a line between location1 and location2, both in percent of the image, without
        /// resolving '@' references. An optional border is drawn first with a pen 2 * (borderWidth
        /// + width) pixels wide. For example, width 2 and borderWidth 1 give a 6-pixel stroke under
        /// the 2-pixel main line.
        /// </summary>
        private void RenderLine(Image image, Graphics graphics, XmlNode node, Hashtable parameters)
        {
            PointF location1 = ParseLocation(node, "location1");
            float x1 = image.Width / 100.0f * location1.X;
            float y1 = image.Height / 100.0f * location1.Y;

            PointF location2 = ParseLocation(node, "location2");
            float x2 = image.Width / 100.0f * location2.X;
            float y2 = image.Height / 100.0f * location2.Y;

            string color = node.Attributes.GetNamedItem("color").InnerText;
            color = CheckForCustomColor(color);

            if (node.Attributes.GetNamedItem("borderColor") != null && node.Attributes.GetNamedItem("borderWidth") != null)
            {
                // This node has optional border attribute
                string borderColorName = node.Attributes.GetNamedItem("borderColor").InnerText;
                borderColorName = CheckForCustomColor(borderColorName);
                float borderWidth = float.Parse(node.Attributes.GetNamedItem("borderWidth").InnerText, NumberFormatInfo.InvariantInfo);
                borderWidth += float.Parse(node.Attributes.GetNamedItem("width").InnerText, NumberFormatInfo.InvariantInfo);
                graphics.DrawLine(new Pen(GetColor(borderColorName), borderWidth * 2), x1, y1, x2, y2);
            }

            // A Transparent colour skips the main line and leaves only the border, if one was
            // drawn. The test compares the colour text after custom-colour resolution.
            if (color != "Transparent")
            {
                graphics.DrawLine(new Pen(GetColor(color), float.Parse(node.Attributes.GetNamedItem("width").InnerText, NumberFormatInfo.InvariantInfo)), x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Fills and then outlines a rectangle given in percent of the image. fillColor is either
        /// one colour or a gradient written as Mode:Start-End. A mode starting with Vertical,
        /// Forward or Backward selects that direction, and any other mode is horizontal.
        /// Transparent skips the fill.
        /// </summary>
        private void RenderRect(Image image, Graphics graphics, XmlNode node, Hashtable parameters)
        {
            PointF location = ParseLocation(node, parameters);
            float x = image.Width / 100.0f * location.X;
            float y = image.Height / 100.0f * location.Y;

            SizeF size = ParseSize(node, parameters);
            float w = image.Width / 100.0f * size.Width;
            float h = image.Height / 100.0f * size.Height;

            string fillColor = node.Attributes.GetNamedItem("fillColor").InnerText;
            fillColor = CheckForCustomColor(fillColor);

            if (fillColor != "Transparent")
            {
                if (fillColor.IndexOf(':') != -1)
                {
                    LinearGradientMode mode = LinearGradientMode.Horizontal;

                    if (fillColor.StartsWith("Vertical"))
                    {
                        mode = LinearGradientMode.Vertical;
                    }
                    else if (fillColor.StartsWith("Forward"))
                    {
                        mode = LinearGradientMode.ForwardDiagonal;
                    }
                    else if (fillColor.StartsWith("Backward"))
                    {
                        mode = LinearGradientMode.BackwardDiagonal;
                    }

                    // For example, Vertical:#000000-#FFFFFF gives start #000000 and end #FFFFFF.
                    // The two halves go straight to GetColor, so named skin colours are not
                    // resolved inside a gradient.
                    string startColorName = fillColor.Substring(fillColor.IndexOf(':') + 1);
                    Color startColor = GetColor(startColorName.Substring(0, startColorName.IndexOf('-')));
                    Color endColor = GetColor(fillColor.Substring(fillColor.IndexOf('-') + 1));

                    Brush brush = new LinearGradientBrush(new RectangleF(x, y, w, h), startColor, endColor, mode);
                    graphics.FillRectangle(brush, x, y, w, h);
                }
                else
                {
                    Brush brush = new SolidBrush(GetColor(fillColor));
                    graphics.FillRectangle(brush, x, y, w, h);
                }
            }

            // borderWidth is a percent of the image width, truncated to whole pixels; 0.5 on a
            // 640-pixel image gives a 3-pixel pen. The outline is drawn after the fill, so it lies
            // on top of it.
            if (node.Attributes.GetNamedItem("borderColor") != null)
            {
                string borderColorName = node.Attributes.GetNamedItem("borderColor").InnerText;
                borderColorName = CheckForCustomColor(borderColorName);
                int borderWidth = (int)(image.Width / 100.0f * float.Parse(node.Attributes.GetNamedItem("borderWidth").InnerText, NumberFormatInfo.InvariantInfo));
                graphics.DrawRectangle(new Pen(GetColor(borderColorName), borderWidth), x, y, w, h);
            }
        }

        /// <summary>
        /// Uses the same colour rules as RenderRect, but fills a full 360-degree pie and strokes a
        /// full arc within the box, which gives an ellipse inscribed in it.
        /// </summary>
        private void RenderEllipse(Image image, Graphics graphics, XmlNode node, Hashtable parameters)
        {
            PointF location = ParseLocation(node, parameters);
            float x = image.Width / 100.0f * location.X;
            float y = image.Height / 100.0f * location.Y;

            SizeF size = ParseSize(node, parameters);
            float w = image.Width / 100.0f * size.Width;
            float h = image.Height / 100.0f * size.Height;

            string fillColor = node.Attributes.GetNamedItem("fillColor").InnerText;
            fillColor = CheckForCustomColor(fillColor);

            if (fillColor != "Transparent")
            {
                if (fillColor.IndexOf(':') != -1)
                {
                    LinearGradientMode mode = LinearGradientMode.Horizontal;

                    if (fillColor.StartsWith("Vertical"))
                    {
                        mode = LinearGradientMode.Vertical;
                    }
                    else if (fillColor.StartsWith("Forward"))
                    {
                        mode = LinearGradientMode.ForwardDiagonal;
                    }
                    else if (fillColor.StartsWith("Backward"))
                    {
                        mode = LinearGradientMode.BackwardDiagonal;
                    }

                    string startColorName = fillColor.Substring(fillColor.IndexOf(':') + 1);
                    Color startColor = GetColor(startColorName.Substring(0, startColorName.IndexOf('-')));
                    Color endColor = GetColor(fillColor.Substring(fillColor.IndexOf('-') + 1));

                    Brush brush = new LinearGradientBrush(new RectangleF(x, y, w, h), startColor, endColor, mode);
                    graphics.FillPie(brush, x, y, w, h, 0.0f, 360.0f);
                }
                else
                {
                    Brush brush = new SolidBrush(GetColor(fillColor));
                    graphics.FillPie(brush, x, y, w, h, 0.0f, 360.0f);
                }
            }

            if (node.Attributes.GetNamedItem("borderColor") != null)
            {
                string borderColorName = node.Attributes.GetNamedItem("borderColor").InnerText;
                borderColorName = CheckForCustomColor(borderColorName);
                int borderWidth = (int)(image.Width / 100.0f * float.Parse(node.Attributes.GetNamedItem("borderWidth").InnerText, NumberFormatInfo.InvariantInfo));
                graphics.DrawArc(new Pen(GetColor(borderColorName), borderWidth), x, y, w, h, 0.0f, 360.0f);
            }
        }

        /// <summary>
        /// Empty when no skin file was found.
        /// </summary>
        public string GetResourceDirectory()
        {
            return resourceDirectory;
        }

        /// <summary>
        /// The caller owns the returned image. RenderImage keeps file images in imageCache, so
        /// Dispose releases them.
        /// </summary>
        public Image LoadImage(string filename)
        {
            Image image = null;
            try
            {
                // A name that exists under the skin directory is taken from there first; otherwise
                // it is treated as an absolute or working-directory path. A missing file or a
                // decode error returns null rather than throwing. The image reads a copy of the
                // file, which stays open for as long as the image needs it.
                if (File.Exists(resourceDirectory + filename))
                {
                    filename = resourceDirectory + filename;
                }

                if (File.Exists(filename))
                {
                    image = Image.FromStream(new MemoryStream(File.ReadAllBytes(filename)), false);
                }
            }
            catch (Exception exception)
            {
                Logger.Debug("Unexpected error in LoadImage (" + filename + "): " + exception);
            }

            return image;
        }

        /// <summary>
        /// Draws one Image node. A source starting with '@' names a parameter that holds either an
        /// Image or an IGetImageCallback. Any other source is a file under the skin directory,
        /// loaded once and then cached. With fixedAspectRatio set to true, the picture is scaled to
        /// fit inside the box and centred.
        /// </summary>
        private void RenderImage(Image image, Graphics graphics, XmlNode node, Hashtable parameters)
        {
            PointF location = ParseLocation(node, parameters);
            float x = image.Width / 100.0f * location.X;
            float y = image.Height / 100.0f * location.Y;

            SizeF size = ParseSize(node, parameters);
            float width = image.Width / 100.0f * size.Width;
            float height = image.Height / 100.0f * size.Height;
            bool maintainAspect = false;

            if (node.Attributes.GetNamedItem("fixedAspectRatio") != null && node.Attributes.GetNamedItem("fixedAspectRatio").InnerText == "true")
            {
                maintainAspect = true;
            }

            string src = node.Attributes.GetNamedItem("source").InnerText;

            // A parameter image is drawn but not cached or disposed here, so it stays with the
            // caller. An '@' source that is absent from the parameters draws nothing.
            if (src[0] == '@')
            {
                if(parameters.ContainsKey(src))
                {
                    Image img = null;

                    if (parameters.ContainsKey(src) && parameters[src] is Image)
                    {
                        img = (Image)parameters[src];
                    }
                    else 
                    {
                        try
                        {
                            if (parameters[src] != null && parameters[src] is IGetImageCallback)
                            {
                                if (maintainAspect)
                                {
                                    // The flag is written into the caller's table and stays there
                                    // for later nodes and later calls.
                                    parameters["@fixedAspectRatioBool"] = true;
                                }

                                img = ((IGetImageCallback)parameters[src]).GetImage(parameters, src, (int)width, (int)height);
                                if (img != null)
                                {
                                    // When the callback's image is smaller than the box in either
                                    // direction, the box is first filled with the transparent
                                    // brush.
                                    if ((img.Width < width) || (img.Height < height))
                                    {
                                        graphics.FillRectangle(Brushes.Transparent, new Rectangle((int)x, (int)y, (int)width, (int) height));
                                    }
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            Logger.Debug("Unexpected error in GetImage() callback (" + src + "): " + exception);
                        }
                    }

                    if (img != null)
                    {
                        try
                        {
                            // Fit-inside scaling example: a 400x300 image in a 200x200 box has
                            // aspect 0.75, giving 200x150 drawn with a 25-pixel vertical offset. A
                            // 300x400 image would first be 266 pixels tall, so its height becomes
                            // 200 and its width 150, with a 25-pixel horizontal offset.
                            if (maintainAspect)
                            {
                                float trueAspect = (float)img.Height / (float)img.Width;
                                int renderWidth = (int)width;
                                int renderHeight = (int)(width * trueAspect);

                                if (renderHeight > height)
                                {
                                    renderHeight = (int)height;
                                    renderWidth = (int)(renderHeight / trueAspect);
                                }

                                int horizontalOffset = 0;
                                if (renderWidth < width)
                                {
                                    horizontalOffset = (int)((width - renderWidth) / 2);
                                }

                                int verticalOffset = 0;
                                if (renderHeight < height)
                                {
                                    verticalOffset = (int)((height - renderHeight) / 2);
                                }

                                // A valign of top or bottom overrides the vertical centring. This
                                // applies only to images from parameters, not to file images
                                // below.
                                if (node.Attributes.GetNamedItem("valign") != null)
                                {
                                    if (node.Attributes.GetNamedItem("valign").InnerText.ToLower() == "top")
                                    {
                                        verticalOffset = 0;
                                    }
                                    else if (node.Attributes.GetNamedItem("valign").InnerText.ToLower() == "bottom")
                                    {
                                        verticalOffset = (int)(height - renderHeight);
                                    }
                                }

                                x = x + horizontalOffset;
                                y = y + verticalOffset;
                                width = renderWidth;
                                height = renderHeight;
                            }

                            if(img != null)
                            {
                                graphics.DrawImage(img, x, y, width, height);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Unexpected error in DrawImage: " + e.Message);
                        }
                    }
                }
            }
            else
            {
                // The key holds the source exactly as written, so the same file named two
                // different ways gets two cache entries.
                string fileKey = "FILE://" + src;

                Image img = null;

                if (imageCache.ContainsKey(fileKey))
                {
                    img = imageCache[fileKey];

                    if (img == null)
                    {
                        return;
                    }
                }
                else
                {
                    string filePath = resourceDirectory + src;
                    // Missing files are cached as null, so later renders return at once without
                    // touching the disk. The file is not checked again until Dispose clears the
                    // cache.
                    if (!File.Exists(filePath))
                    {
                        Logger.Debug("Unable to RenderImage(): " + filePath);
                        imageCache[fileKey] = null;
                        return;
                    }

                    // The image is stored even when null, so a file that fails to decode is also
                    // not read again.
                    img = LoadImage(filePath);

                    imageCache[fileKey] = img;

                    if (img == null)
                    {
                        Logger.Debug("Unable to RenderImage(@2): " + filePath);
                        imageCache[fileKey] = null;
                        return;
                    }
                }

                // Same fit-and-centre calculation as for parameter images, but without valign
                // handling.
                if (maintainAspect)
                {
                    float trueAspect = (float)img.Height / (float)img.Width;
                    int renderWidth = (int)width;
                    int renderHeight = (int)(width * trueAspect);

                    if (renderHeight > height)
                    {
                        renderHeight = (int)height;
                        renderWidth = (int)(renderHeight / trueAspect);
                    }

                    int horizontalOffset = 0;
                    if (renderWidth < width)
                    {
                        horizontalOffset = (int)((width - renderWidth) / 2);
                    }

                    int verticalOffset = 0;
                    if (renderHeight < height)
                    {
                        verticalOffset = (int)((height - renderHeight) / 2);
                    }

                    x = x + horizontalOffset;
                    y = y + verticalOffset;
                    width = renderWidth;
                    height = renderHeight;
                }

                if (img != null)
                {
                    graphics.DrawImage(img, x, y, width, height);
                }
            }
        }

        /// <summary>
        /// Draws a filled, bordered rounded rectangle. The corner radius is a percent of the screen
        /// height, not of the image, and may come from a named value or an int parameter through
        /// GetNamedFloat; radius 2 with a 1200-pixel screen gives 24 pixels.
        /// </summary>
        private void RenderRoundedRect(Image image, Graphics graphics, XmlNode node, Hashtable parameters)
        {
            PointF location = ParseLocation(node, parameters);
            float x = image.Width / 100.0f * location.X;
            float y = image.Height / 100.0f * location.Y;

            SizeF size = ParseSize(node, parameters);
            float width = image.Width / 100.0f * size.Width;
            float height = image.Height / 100.0f * size.Height;

            float radius = SkinHelper.screenSize.Height / 100.0f * GetNamedFloat(node.Attributes.GetNamedItem("radius").InnerText, parameters);

            // borderWidth is either a literal 1px to 5px, or a percent of the image width resolved
            // through GetNamedFloat and truncated. Without the attribute the pen gets width 0.
            int borderWidth = 0;

            if (node.Attributes.GetNamedItem("borderWidth") != null)
            {
                string borderWidthText = node.Attributes.GetNamedItem("borderWidth").InnerText;
                if (borderWidthText == "1px")
                {
                    borderWidth = 1;
                }
                else if (borderWidthText == "2px")
                {
                    borderWidth = 2;
                }
                else if (borderWidthText == "3px")
                {
                    borderWidth = 3;
                }
                else if (borderWidthText == "4px")
                {
                    borderWidth = 4;
                }
                else if (borderWidthText == "5px")
                {
                    borderWidth = 5;
                }
                else
                {
                    borderWidth = (int)(image.Width / 100.0f * GetNamedFloat(borderWidthText, parameters));
                }
            }

            Brush borderBrush = null;
            // Both borderColor and fillColor must be present on this node. A Transparent value is
            // passed to GetColor like any other name.
            string borderColorName = node.Attributes.GetNamedItem("borderColor").InnerText;
            borderColorName = CheckForCustomColor(borderColorName);
            if (borderColorName.IndexOf(':') != -1)
            {
                LinearGradientMode mode = LinearGradientMode.Horizontal;

                if (borderColorName.StartsWith("Vertical"))
                {
                    mode = LinearGradientMode.Vertical;
                }
                else if (borderColorName.StartsWith("Forward"))
                {
                    mode = LinearGradientMode.ForwardDiagonal;
                }
                else if (borderColorName.StartsWith("Backward"))
                {
                    mode = LinearGradientMode.BackwardDiagonal;
                }

                string startColorName = borderColorName.Substring(borderColorName.IndexOf(':') + 1);
                Color startColor = GetColor(startColorName.Substring(0, startColorName.IndexOf('-')));
                Color endColor = GetColor(borderColorName.Substring(borderColorName.IndexOf('-') + 1));

                // The gradient is laid over the box grown by borderWidth on every side, so the
                // colour ramp reaches the outer edge of the border.
                RectangleF borderRect = new Rectangle((int)(x - borderWidth), (int)(y - borderWidth), (int)(width + (borderWidth * 2)), (int)(height + (borderWidth * 2)));

                borderBrush = new LinearGradientBrush(borderRect, startColor, endColor, mode);
            }
            else
            {
                borderBrush = new SolidBrush(GetColor(borderColorName));
            }

            Brush fillBrush = null;
            string fillColor = node.Attributes.GetNamedItem("fillColor").InnerText;
            fillColor = CheckForCustomColor(fillColor);
            if (fillColor.IndexOf(':') != -1)
            {
                LinearGradientMode mode = LinearGradientMode.Horizontal;

                if (fillColor.StartsWith("Vertical"))
                {
                    mode = LinearGradientMode.Vertical;
                }
                else if (fillColor.StartsWith("Forward"))
                {
                    mode = LinearGradientMode.ForwardDiagonal;
                }
                else if (fillColor.StartsWith("Backward"))
                {
                    mode = LinearGradientMode.BackwardDiagonal;
                }

                string startColorName = fillColor.Substring(fillColor.IndexOf(':') + 1);
                Color startColor = GetColor(startColorName.Substring(0, startColorName.IndexOf('-')));
                Color endColor = GetColor(fillColor.Substring(fillColor.IndexOf('-') + 1));

                // The fill gradient uses the same enlarged box as the border, so both ramps line
                // up.
                RectangleF fillRect = new Rectangle((int)(x - borderWidth), (int)(y - borderWidth), (int)(width + (borderWidth * 2)), (int)(height + (borderWidth * 2)));

                fillBrush = new LinearGradientBrush(fillRect, startColor, endColor, mode);
            }
            else
            {
                fillBrush = new SolidBrush(GetColor(fillColor));
            }

            DrawRoundRect(graphics, new Pen(borderBrush, borderWidth), fillBrush, x, y, width, height, radius);
        }

        /// <summary>
        /// Renders every visible child of the named element into image and returns the bitmap that
        /// was drawn on. When image is null, a new bitmap is sized by GetElementSizeActual.
        /// Children are drawn in document order, so later ones paint over earlier ones. When this
        /// skin lacks the element, the same bitmap goes to the global skin, so a null image is
        /// sized before that fallback.
        /// </summary>
        public Bitmap RenderElement(Bitmap image, string name, Hashtable parameters)
        {
            if (image == null)
            {
                Size size = GetElementSizeActual(name);
                image = new Bitmap(size.Width, size.Height);
            }

            Graphics graphics = Graphics.FromImage(image);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            // Allow UI to dynamically adjust element parameters before rendering current element.
            if (parameters.ContainsKey("@callbackOnRender"))
            {
                // The callback runs once, before any drawing, and its key is then removed, so a
                // global fallback or a later render with the same table does not call it again.
                if (parameters["@callbackOnRender"] is IUpdateOnRenderElement)
                {
                    ((IUpdateOnRenderElement)(parameters["@callbackOnRender"])).UpdateOnRenderElement(parameters);
                }
                parameters.Remove("@callbackOnRender");
            }

            XmlNode renderNode = GetElementNode(name);
                
            // The bitmap is cleared only when asked; otherwise drawing goes over whatever it
            // already holds.
            if (renderNode != null && renderNode.Attributes.GetNamedItem("clearBeforeRender") != null && renderNode.Attributes.GetNamedItem("clearBeforeRender").InnerText == "true")
            {
                graphics.Clear(Color.Transparent);
            }

            if (renderNode != null)
            {
                for(int i = 0; i < renderNode.ChildNodes.Count; i++)
                {
                    XmlNode childNode = renderNode.ChildNodes[i];

                    bool render = true;

                    // Visibility rules. "false" hides the node. A value starting with '@' or '!@'
                    // is a list of conditions joined by '+', and every one must pass. '@key' needs
                    // a true bool, '!@key' a false bool, '@key=value' a string equal to value, and
                    // '!@key=value' a string that differs. A key that is absent, or holds another
                    // type, leaves the node visible.
                    if (childNode.Attributes != null && childNode.Attributes.GetNamedItem("visible") != null)
                    {
                        string visibleFlag = childNode.Attributes.GetNamedItem("visible").InnerText;
                        if (visibleFlag == "false")
                        {
                            render = false;
                        }

                        if (visibleFlag[0] == '@' || (visibleFlag[0] == '!' && visibleFlag[1] == '@'))
                        {
                            string[] flags = visibleFlag.Split('+');
                            foreach(string flag in flags)
                            {
                                visibleFlag = flag;
                                bool isInverted = false;
                                if (visibleFlag[0] == '!')
                                {
                                    isInverted = true;
                                    visibleFlag = visibleFlag.Substring(1);
                                }

                                string checkValue = null;
                                if (visibleFlag.Contains("="))
                                {
                                    // Only the first two pieces of the split are used, so a value
                                    // containing another '=' is cut off at it.
                                    string[] parts = visibleFlag.Split('=');
                                    visibleFlag = parts[0];
                                    checkValue = parts[1];
                                }

                                if (parameters.ContainsKey(visibleFlag))
                                {
                                    if (checkValue != null)
                                    {
                                        if (parameters[visibleFlag] is string)
                                        {
                                            if ((!isInverted && ((string)parameters[visibleFlag]) != checkValue) ||
                                                 (isInverted && ((string)parameters[visibleFlag]) == checkValue))
                                            {
                                                render = false;
                                            }
                                        }
                                    }
                                    else if (parameters[visibleFlag] is bool)
                                    {
                                        if ((!isInverted && !((bool)parameters[visibleFlag])) ||
                                             (isInverted && ((bool)parameters[visibleFlag])))
                                        {
                                            render = false;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (render)
                    {
                        // Dispatch is on the XML tag name, compared case-sensitively. Tags other
                        // than these six are skipped without a message.
                        switch (childNode.Name)
                        {
                            case "Rect":
                            {
                                RenderRect(image, graphics, childNode, parameters);
                                break;
                            }
                            case "Image":
                            {
                                RenderImage(image, graphics, childNode, parameters);
                                break;
                            }
                            case "Text":
                            {
                                RenderText(image, graphics, childNode, parameters);
                                break;
                            }
                            case "Line":
                            {
                                RenderLine(image, graphics, childNode, parameters);
                                break;
                            }
                            case "Ellipse":
                            {
                                RenderEllipse(image, graphics, childNode, parameters);
                                break;
                            }
                            case "RoundedRect":
                            {
                                RenderRoundedRect(image, graphics, childNode, parameters);
                                break;
                            }
                        }
                    }
                }
            }

            // The Graphics is released before any global fallback, which opens its own Graphics on
            // the same bitmap.
            graphics.Dispose();

            // The fallback runs only when this skin has no such element at all. The global skin
            // gets the same parameters, with the render callback already removed.
            if (renderNode == null && this != globalSkinHelper)
            {
                image = globalSkinHelper.RenderElement(image, name, parameters);
            }

            return image;
        }

        /// <summary>
        /// Accepts #RRGGBB, #AARRGGBB, or the name of a static Color property such as Red or
        /// Transparent, matched case-sensitively by reflection. Unknown names give White. Any '#'
        /// value that is not 7 characters long is read as alpha, red, green, blue, so #80FF0000 is
        /// red with alpha 128.
        /// </summary>
        public Color GetColor(string colorName)
        {
            if (colorName[0] == '#')
            {
                if (colorName.Length == 7)
                {
                    int red = int.Parse(colorName.Substring(1, 2), NumberStyles.HexNumber);
                    int green = int.Parse(colorName.Substring(3, 2), NumberStyles.HexNumber);
                    int blue = int.Parse(colorName.Substring(5, 2), NumberStyles.HexNumber);

                    return Color.FromArgb(red, green, blue);
                }
                else
                {
                    int alpha = int.Parse(colorName.Substring(1, 2), NumberStyles.HexNumber);
                    int red = int.Parse(colorName.Substring(3, 2), NumberStyles.HexNumber);
                    int green = int.Parse(colorName.Substring(5, 2), NumberStyles.HexNumber);
                    int blue = int.Parse(colorName.Substring(7, 2), NumberStyles.HexNumber);

                    return Color.FromArgb(alpha, red, green, blue);
                }
            }
            else
            {
                Color c = Color.White;
                PropertyInfo p = c.GetType().GetProperty(colorName);

                if (p == null)
                {
                    return Color.White;
                }

                return (Color)p.GetValue(null, null);
            }
        }

        /// <summary>
        /// Reads an "x, y" attribute by splitting at the first comma and parsing each half with the
        /// invariant culture, so a decimal point works in any locale; "12.5, 40" gives (12.5, 40).
        /// No '@' references are resolved.
        /// </summary>
        private PointF ParseLocation(XmlNode node, string attributeName)
        {
            string locationAttr = node.Attributes.GetNamedItem(attributeName).InnerText;
            string xString = locationAttr.Substring(0, locationAttr.IndexOf(",")).Trim();
            string yString = locationAttr.Substring(locationAttr.IndexOf(",") + 1).Trim();
            float x = float.Parse(xString, NumberFormatInfo.InvariantInfo);
            float y = float.Parse(yString, NumberFormatInfo.InvariantInfo);
            return new PointF(x, y);
        }

        /// <summary>
        /// Same parsing, always from the location attribute.
        /// </summary>
        private PointF ParseLocation(XmlNode node)
        {
            string locationAttr = node.Attributes.GetNamedItem("location").InnerText;
            string xString = locationAttr.Substring(0, locationAttr.IndexOf(",")).Trim();
            string yString = locationAttr.Substring(locationAttr.IndexOf(",") + 1).Trim();
            float x = float.Parse(xString, NumberFormatInfo.InvariantInfo);
            float y = float.Parse(yString, NumberFormatInfo.InvariantInfo);
            return new PointF(x, y);
        }

        /// <summary>
        /// Like ParseLocation, but each half may be an '@' key into args holding a float, double or
        /// int. A key that is absent, or holds another type, gives 0 for that axis instead of an
        /// error.
        /// </summary>
        private PointF ParseLocation(XmlNode node, Hashtable args)
        {
            string locationAttr = node.Attributes.GetNamedItem("location").InnerText;
            string xString = locationAttr.Substring(0, locationAttr.IndexOf(",")).Trim();
            string yString = locationAttr.Substring(locationAttr.IndexOf(",") + 1).Trim();
            
            float x = 0;
            if (xString[0] == '@')
            {
                if (args.ContainsKey(xString) && args[xString] is float)
                {
                    x = (float)args[xString];
                }
                else if (args.ContainsKey(xString) && args[xString] is double)
                {
                    x = (float)(double)args[xString];
                }
                else if (args.ContainsKey(xString) && args[xString] is int)
                {
                    x = (int)args[xString];
                }
            }
            else
            {
                x = float.Parse(xString, NumberFormatInfo.InvariantInfo);
            }

            float y = 0;
            if (yString[0] == '@')
            {
                if (args.ContainsKey(yString) && args[yString] is float)
                {
                    y = (float)args[yString];
                }
                else if (args.ContainsKey(yString) && args[yString] is double)
                {
                    y = (float)(double)args[yString];
                }
                else if (args.ContainsKey(yString) && args[yString] is int)
                {
                    y = (int)args[yString];
                }
            }
            else
            {
                y = float.Parse(yString, NumberFormatInfo.InvariantInfo);
            }

            return new PointF(x, y);
        }

        /// <summary>
        /// Parses "width, height" from the size attribute with the invariant culture, without
        /// resolving references.
        /// </summary>
        private SizeF ParseSize(XmlNode node)
        {
            string sizeAttr = node.Attributes.GetNamedItem("size").InnerText;
            float width = float.Parse(sizeAttr.Substring(0, sizeAttr.IndexOf(",")).Trim(), NumberFormatInfo.InvariantInfo);
            float height = float.Parse(sizeAttr.Substring(sizeAttr.IndexOf(",") + 1).Trim(), NumberFormatInfo.InvariantInfo);
            return new SizeF(width, height);
        }

        /// <summary>
        /// Width and height may each be an '@' key into args, resolved the same way as in
        /// ParseLocation. An unresolved key gives 0.
        /// </summary>
        private SizeF ParseSize(XmlNode node, Hashtable args)
        {
            string sizeAttr = node.Attributes.GetNamedItem("size").InnerText;
            string widthString = sizeAttr.Substring(0, sizeAttr.IndexOf(",")).Trim();
            string heightString = sizeAttr.Substring(sizeAttr.IndexOf(",") + 1).Trim();

            float width = 0;
            if (widthString[0] == '@')
            {
                if (args.ContainsKey(widthString) && args[widthString] is float)
                {
                    width = (float)args[widthString];
                }
                else if (args.ContainsKey(widthString) && args[widthString] is double)
                {
                    width = (float)(double)args[widthString];
                }
                else if (args.ContainsKey(widthString) && args[widthString] is int)
                {
                    width = (int)args[widthString];
                }
            }
            else
            {
                width = float.Parse(widthString, NumberFormatInfo.InvariantInfo);
            }
            
            float height = 0;
            if (heightString[0] == '@')
            {
                if (args.ContainsKey(heightString) && args[heightString] is float)
                {
                    height = (float)args[heightString];
                }
                else if (args.ContainsKey(heightString) && args[heightString] is double)
                {
                    height = (float)(double)args[heightString];
                }
                else if (args.ContainsKey(heightString) && args[heightString] is int)
                {
                    height = (int)args[heightString];
                }
            }
            else
            {
                height = float.Parse(heightString, NumberFormatInfo.InvariantInfo);
            }

            return new SizeF(width, height);
        }

        /// <summary>
        /// Public access to colour-name resolution; it returns the colour text rather than a Color.
        /// </summary>
        public string GetNamedColorText(string color)
        {
            return CheckForCustomColor(color);
        }

        /// <summary>
        /// Maps a name from the skin's Colors section to its color attribute text, trying this skin
        /// first and then the global one. A name found in neither comes back unchanged, so literal
        /// colours and gradient strings pass through. The result is not looked up again, so one
        /// custom colour cannot refer to another.
        /// </summary>
        private string CheckForCustomColor(string color)
        {
            string path = "/Skin/Colors/Color[@name=\"" + color + "\"]";

            XmlNode node = skinDocument.SelectSingleNode(path);
            if (node == null && this != globalSkinHelper)
            {
                return globalSkinHelper.CheckForCustomColor(color);
            }

            if (node != null)
            {
                return node.Attributes["color"].InnerText;
            }

            return color;
        }

        /// <summary>
        /// Builds the brush from the font's color attribute, White by default, after custom-colour
        /// resolution. A gradient colour needs a rectangle; a zero-width rectangle instead caches a
        /// transparent brush for that font, and that brush is then returned on every later call
        /// whatever the rectangle.
        /// </summary>
        public Brush GetNamedFontBrush(string name, RectangleF rect)
        {
            if (!fontBrushCache.ContainsKey(name))
            {
                string path = "/Skin/Fonts/Font[@name=\"" + name + "\"]";
                XmlNode node = skinDocument.SelectSingleNode(path);
                if (node == null)
                {
                    if (this != globalSkinHelper)
                    {
                        return globalSkinHelper.GetNamedFontBrush(name, rect);
                    }
                    Logger.Error("Unable to find brush node: " + path);
                    // Brushes.White is a shared system brush and is not cached, so Dispose does
                    // not touch it.
                    return Brushes.White;
                }

                string color = "White";
                if (node.Attributes.GetNamedItem("color") != null)
                {
                    color = node.Attributes.GetNamedItem("color").InnerText;
                }

                color = CheckForCustomColor(color);

                if (color.Contains(":"))
                {
                    if (rect.Width == 0)
                    {
                        fontBrushCache[name] = new SolidBrush(Color.Transparent);
                    }
                    else
                    {
                        LinearGradientMode mode = LinearGradientMode.Horizontal;

                        if (color.StartsWith("Vertical"))
                        {
                            mode = LinearGradientMode.Vertical;
                        }
                        else if (color.StartsWith("Forward"))
                        {
                            mode = LinearGradientMode.ForwardDiagonal;
                        }
                        else if (color.StartsWith("Backward"))
                        {
                            mode = LinearGradientMode.BackwardDiagonal;
                        }

                        string startColorName = color.Substring(color.IndexOf(':') + 1);
                        Color startColor = GetColor(startColorName.Substring(0, startColorName.IndexOf('-')));
                        Color endColor = GetColor(color.Substring(color.IndexOf('-') + 1));

                        LinearGradientBrush brush = new LinearGradientBrush(rect, startColor, endColor, mode);
                        fontBrushCache[name] = brush;
                    }
                }
                else
                {
                    Color brushColor = GetColor(color);
                    Brush brush = new SolidBrush(brushColor);
                    fontBrushCache[name] = brush;
                }
            }

            return (Brush)fontBrushCache[name];
        }

        public Font GetNamedFont(string name)
        {
            return GetNamedFont(name, true);
        }

        /// <summary>
        /// Creates the font from the typeFace, size and style attributes, defaulting to Arial, 12
        /// and regular. Style accepts bold, italic or italics in any case; anything else is
        /// regular. With scaleForOSD, the size is multiplied by screen height / fontDivisor. The
        /// cache key is the name alone, so the first call's scaleForOSD choice sticks for that
        /// name.
        /// </summary>
        public Font GetNamedFont(string name, bool scaleForOSD)
        {
            if (!fontCache.ContainsKey(name))
            {
                string path = "/Skin/Fonts/Font[@name=\"" + name + "\"]";
                XmlNode node = skinDocument.SelectSingleNode(path);
                if (node == null)
                {
                    if (this != globalSkinHelper)
                    {
                        return globalSkinHelper.GetNamedFont(name);
                    }
                    Logger.Error("Unable to find font: " + path);
                    // The fallback Courier font is created anew on each call and is not cached.
                    return new Font("Courier", 8.0f);
                }

                string typeFace = "Arial";
                if (node.Attributes.GetNamedItem("typeFace") != null)
                {
                    typeFace = node.Attributes.GetNamedItem("typeFace").InnerText;
                }

                float fontSize = 12.0f;
                if (node.Attributes.GetNamedItem("size") != null)
                {
                    fontSize = float.Parse(node.Attributes.GetNamedItem("size").InnerText, NumberFormatInfo.InvariantInfo);
                }

                string style = "regular";
                if (node.Attributes.GetNamedItem("style") != null)
                {
                    style = node.Attributes.GetNamedItem("style").InnerText;
                }

                FontStyle fontStyle = FontStyle.Regular;
                if (style.ToLower().Equals("bold"))
                {
                    fontStyle = FontStyle.Bold;
                }
                else if (style.ToLower().Equals("italics") || style.ToLower().Equals("italic"))
                {
                    fontStyle = FontStyle.Italic;
                }

                float newFontSize = fontSize;

                if (scaleForOSD)
                {
                    newFontSize = (SkinHelper.screenSize.Height / SkinHelper.fontDivisor) * fontSize; //UI
                }

                // The size is in pixels, so the result does not depend on the display's DPI.
                Font fontToUse = new Font(typeFace, newFontSize, fontStyle, GraphicsUnit.Pixel);

                // GDI+ substitutes another family when the typeface is not installed, which shows
                // up here as a Name mismatch. The private skin fonts are then searched, comparing
                // names with and without spaces, and two named faces fall back to Arial Narrow.
                if (fontToUse.Name != typeFace)
                {
                    foreach (FontFamily family in privateFontCollection.Families)
                    {
                        if (family.Name == typeFace || family.Name.Replace(" ", "") == typeFace.Replace(" ", ""))
                        {
                            fontToUse = new Font(family, newFontSize, fontStyle, GraphicsUnit.Pixel);
                            break;
                        }
                    }

                    if (fontToUse.Name != typeFace)
                    {
                        if (typeFace == "Segoe Condensed" || typeFace == "Calibri")
                        {
                            fontToUse = new Font("Arial Narrow", newFontSize, fontStyle, GraphicsUnit.Pixel);
                        }
                    }
                }

                // Whatever font resulted, even a substitute, is cached under the requested name.
                fontCache[name] = fontToUse;
            }

            return (Font)fontCache[name];
        }

        /// <summary>
        /// Hit-tests a point in percent against the children of the element that have name,
        /// location and size attributes, in document order, and returns the name of the first child
        /// that contains it, or null. RectangleF.Contains includes the left and top edges but not
        /// the right and bottom ones.
        /// </summary>
        public string GetNamedSubElementAtPoint(string elementName, PointF location)
        {
            XmlNode node = GetElementNode(elementName);
            if (node != null)
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode childNode = node.ChildNodes[i];
                    if (childNode.Attributes != null && childNode.Attributes.GetNamedItem("name") != null && childNode.Attributes.GetNamedItem("location") != null && childNode.Attributes.GetNamedItem("size") != null)
                    {
                        RectangleF relativeRect = new RectangleF(ParseLocation(childNode), ParseSize(childNode));
                        if (relativeRect.Contains(location))
                        {
                            return childNode.Attributes.GetNamedItem("name").InnerText;
                        }
                    }
                }
            }
            else if (this != globalSkinHelper)
            {
                return globalSkinHelper.GetNamedSubElementAtPoint(elementName, location);
            }

            return null;
        }

        /// <summary>
        /// Returns the percent rectangle of the first child with the given name that also has
        /// location and size. When the element exists but no child matches, the full-screen default
        /// is returned; the global skin is tried only when the element itself is missing.
        /// </summary>
        public RectangleF GetNamedSubElementRect(string elementName, string subelement)
        {
            RectangleF relativeRect = new RectangleF(0, 0, 100, 100);

            XmlNode node = GetElementNode(elementName);
            if (node != null)
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode childNode = node.ChildNodes[i];
                    if (childNode.Attributes != null && childNode.Attributes.GetNamedItem("name") != null && childNode.Attributes.GetNamedItem("name").InnerText == subelement && childNode.Attributes.GetNamedItem("location") != null && childNode.Attributes.GetNamedItem("size") != null)
                    {
                        relativeRect = new RectangleF(ParseLocation(childNode), ParseSize(childNode));
                        break;
                    }
                }
            }
            else if (this != globalSkinHelper)
            {
                return globalSkinHelper.GetNamedSubElementRect(elementName, subelement);
            }

            return relativeRect;
        }

        /// <summary>
        /// Passes text through the shared language services, or returns it unchanged while none are
        /// held.
        /// </summary>
        public string GetTranslation(string originalString)
        {
            if (languageServices != null)
            {
                return SkinHelper.languageServices.GetTranslation(originalString);
            }
            else
            {
                return originalString;
            }
        }

        /// <summary>
        /// Exposes the loaded document, which is null when no skin file was loaded.
        /// </summary>
        public XmlDocument GetBackingDocument()
        {
            return skinDocument;
        }
    }
}
