/*
 * Tests for the plugin base classes and skinned controls. Each test drives a control with key
 * events and inspects the render list it returns: element names, the count of list items, the one
 * selected item, and pixels of a composed screen. TestHost is put in place through
 * PluginHelperFactory for each test instance and records every host call as text, so tests check
 * the last call. Recorder stands in for plugin and list callbacks and logs the commands in the
 * order they arrive. The selected item is read back from the element name that each list item
 * carries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using NUtility;
using NUtility.Base;
using NUtility.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The plugin bases and skinned controls, drawn with the shipped skin (NUtility/skin/Default).
    /// ChannelMenu below is the smallest hosted plugin.
    /// </summary>
    public class SkinTests
    {
        private readonly string data = TestData.Directory;
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test installs a fresh TestHost
        /// with an empty call list.
        /// </summary>
        private readonly TestHost host = TestHost.Install();

        /// <summary>A screen with the buttons "Main Menu" and "Refresh" beside a list of three channels.</summary>
        private class ChannelMenu : SimpleButtonListPlugin
        {
            public readonly List<string> Activated = new List<string>();

            /// <summary>
            /// The skin path is relative to the skin folder the helper resolves.
            /// </summary>
            protected override SkinHelper GetSkinHelper() { return new SkinHelper(Path.Combine("Demo2", "skin.xml")); }
            protected override string[] GetButtonList() { return new[] { "Main Menu", "Refresh" }; }
            /// <summary>
            /// The list starts with index 0, "One", selected.
            /// </summary>
            protected override void PopulateList() { uiList.SetListObjects(Items("One", "Two", "Three"), 0); }
            public override void ActivateItem(UiList.ListObject item) { Activated.Add((string)item["@name"]); }
            /// <summary>
            /// Exposes the protected button list so the test can read which button is selected.
            /// </summary>
            public UiButtonList Buttons { get { return uiButtonList; } }
        }

        /// <summary>A list screen with the pop-up button bar; ListAlpha is its list's alpha.</summary>
        private class StripMenu : NewStyleButtonListPlugin
        {
            /// <summary>
            /// Exposes the protected list's alpha.
            /// </summary>
            public uint ListAlpha { get { return uiList.Alpha; } }
        }

        [Fact]
        public void ButtonListPluginMovesItsListSelectionAndActivatesOnEnter()
        {
            ChannelMenu menu = new ChannelMenu();
            menu.Activate();
            List<UiElement> elements = menu.GetRenderList();
            // The list's own two elements come first.
            Assert.Equal(new[] { "ListView", "ListPosition" }, Names(elements).Take(2));
            Assert.Equal(3, ListItems(elements));
            // Exactly three names follow index 5, so the list holds eight elements, and the three
            // items sit at indices 2 to 4.
            Assert.Equal(new[] { "ListSelectionMetaData", "ScreenButtonSelected", "ScreenButtonNormal" }, Names(elements).Skip(5));
            Assert.Equal("One", Selected(elements));

            // Right gives the list focus; the third Down is at the end of the list.
            Press(menu.OnKeyDown, Keys.Right, Keys.Down, Keys.Down, Keys.Down, Keys.Up, Keys.Enter);
            // Traced: two Downs reach "Three", the third Down stays there, Up returns to "Two",
            // and Enter activates "Two" once.
            Assert.True(menu.NeedsRendering());
            Assert.Equal("Two", Selected(menu.GetRenderList()));
            Assert.Equal(new[] { "Two" }, menu.Activated);

            // Left hands focus back to the buttons, so Up no longer moves the list.
            Press(menu.OnKeyDown, Keys.Left, Keys.Up);
            // The button moves on the next render poll; until then none is selected.
            Assert.Equal(-1, menu.Buttons.GetSelectedButtonIndex());
            // Fetching the render list is the poll after which a button is selected again. The
            // list selection stays on "Two".
            elements = menu.GetRenderList();
            Assert.Equal("Two", Selected(elements));

            using (Bitmap screen = Compose(elements))
            {
                // The PNG goes into the data folder, where it can be looked at after a run.
                screen.Save(Path.Combine(data, "ChannelMenu.png"), ImageFormat.Png);
                // Left edge of the second list row, lit with the skin's Highlight colour.
                Assert.Equal(Color.FromArgb(0x2F, 0x7F, 0xD0).ToArgb(), screen.GetPixel(600, 336).ToArgb());
            }

            // Escape on the screen leaves it through the host, which the proxy records.
            Press(menu.OnKeyDown, Keys.Escape);
            Assert.Equal("ActivateScreen(null)", host.Calls.Last());
        }

        [Fact]
        public void MessageBoxReportsThePressedButtonAndCloses()
        {
            Recorder log = new Recorder();
            Hashtable args = new Hashtable();
            args["@title"] = "Delete";
            args["@message"] = "Delete the recording?";
            SimpleMessageBox box = new SimpleMessageBox(args, "Yes", "No", log);
            box.Activate();
            // The first of the two buttons starts selected.
            Assert.Equal(new[] { "MessageBox", "PopupCenterButtonSelected", "PopupCenterButtonNormal" }, Names(box.GetRenderList()));

            Press(box.OnKeyDown, Keys.Right);
            // Right swaps the selection to the second button, "No".
            Assert.Equal(new[] { "MessageBox", "PopupCenterButtonNormal", "PopupCenterButtonSelected" }, Names(box.GetRenderList()));
            Press(box.OnKeyDown, Keys.Return);
            // Recorder logs a command without "=" when its argument is not a string. "No" comes
            // first, then "Closing", and then the host closes the popup.
            Assert.Equal(new[] { "No", "Closing" }, log.Log);
            Assert.Equal("ActivatePopup(null)", host.Calls.Last());
        }

        [Fact]
        public void ListPopupReturnsTheChosenOption()
        {
            Recorder log = new Recorder();
            SimpleListPopup popup = new SimpleListPopup(new List<string>(new string[] { "Red", "Green", "Blue" }));
            // The callback is set after construction, before Activate.
            popup.SetPluginCallback(log);
            popup.Activate();
            List<UiElement> elements = popup.GetRenderList();
            Assert.Equal(new[] { "SelectListPopup", "ListView" }, Names(elements).Take(2));
            Assert.Equal(3, ListItems(elements));

            Press(popup.OnKeyDown, Keys.Down, Keys.Down, Keys.Up, Keys.Enter);
            // Traced: Down reaches Green, Down reaches Blue, Up returns to Green, and Enter
            // reports it as a string argument.
            Assert.Equal(new[] { "SelectListItem=Green" }, log.Log);
        }

        [Fact]
        public void EachListViewModeRendersItsItems()
        {
            SkinHelper skin = new SkinHelper(Path.Combine("Demo2", "skin.xml"));
            // This array is indexed by each mode's integer value, so it must cover every value of
            // UiList.ViewMode. Two modes draw the IconView background.
            string[] backgrounds = { "ListView", "CoversView", "IconView", "IconView" };
            foreach (UiList.ViewMode mode in Enum.GetValues(typeof(UiList.ViewMode)))
            {
                UiList list = new UiList(new Recorder(), "View", "Item", new Hashtable(), skin, mode);
                list.SetListObjects(Items("A", "B", "C", "D"), 2);
                List<UiElement> elements = list.GetRenderList();
                Assert.Equal(mode, list.GetViewMode());
                Assert.Equal(backgrounds[(int)mode], elements[0].name);
                Assert.Equal(4, ListItems(elements));
                // SetListObjects was given index 2, so "C" is selected.
                Assert.Equal("C", Selected(elements));

                // Enter on an emptied list does nothing.
                list.SetListObjects(Items(), 0);
                // The check is that Enter on no items throws nothing.
                Press(list.OnKeyDown, Keys.Enter);
            }
        }

        [Fact]
        public void ListViewPagesScrollsAndExitsAtItsEnds()
        {
            Recorder log = new Recorder();
            // The Recorder serves as the list's callback, so exits and activations land in its
            // log.
            UiList list = new UiList(log, "View", "Item", new Hashtable(), new SkinHelper(Path.Combine("Demo2", "skin.xml")), UiList.ViewMode.LIST);
            list.SetListObjects(Items("0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11"), 0);
            // visibleItems="8" on ListView
            Assert.Equal(8, ListItems(list.GetRenderList()));
            // The first render clears the flag, and it is set again only by a key.
            Assert.False(list.NeedsRendering());

            Press(list.OnKeyDown, Keys.PageDown);
            Assert.True(list.NeedsRendering());
            Assert.Equal("8", Selected(list.GetRenderList()));
            // Selecting "8" with eight rows visible moves the window to start at item 1.
            Assert.Equal(1, list.GetVisibleIndex());

            Press(list.OnKeyDown, Keys.PageDown, Keys.Down, Keys.PageUp, Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Left, Keys.Right, Keys.Enter);
            // Down at the last item gives ExitDown. Only one of the four Ups exits, and the list
            // ends on "0". Left, Right and Enter then report in turn.
            Assert.Equal(new[] { "ExitDown", "ExitUp", "ExitLeft", "ExitRight", "Activate=0" }, log.Log);
            Assert.Equal("0", Selected(list.GetRenderList()));
            Assert.Equal(0, list.GetVisibleIndex());
        }

        [Fact]
        public void ButtonStripShowsAndHides()
        {
            NewStyleButtonPlugin screen = new NewStyleButtonPlugin();
            screen.Activate();
            List<UiElement> elements = screen.GetRenderList();
            Assert.Equal(new[] { "ButtonListHidden" }, Names(elements));
            // The hidden strip is drawn at alpha 64 of 255.
            Assert.Equal(64u, elements[0].alpha);

            // Home opens the strip.
            Press(screen.OnKeyDown, Keys.Home);
            Assert.Equal(new[] { "ButtonList" }, Names(screen.GetRenderList()));

            // Escape first closes the open strip, then leaves the screen.
            Press(screen.OnKeyDown, Keys.Escape);
            Assert.Equal(new[] { "ButtonListHidden" }, Names(screen.GetRenderList()));
            Press(screen.OnKeyDown, Keys.Escape);
            Assert.Equal("ActivateScreen(null)", host.Calls.Last());

            // The list dims while the strip is open and is bright again once Escape closes it.
            StripMenu menu = new StripMenu();
            menu.Activate();
            // The strip is opened and closed at once. The list must end at full alpha 255, not
            // stay dimmed.
            Press(menu.OnKeyDown, Keys.Home, Keys.Escape);
            Assert.Equal(255u, menu.ListAlpha);
        }

        private static List<UiList.ListObject> Items(params string[] names)
        {
            List<UiList.ListObject> items = new List<UiList.ListObject>();
            foreach (string name in names)
            {
                UiList.ListItem item = new UiList.ListItem();
                // Each item carries only @name, which Selected reads back.
                item["@name"] = name;
                items.Add(item);
            }
            return items;
        }

        private static void Press(Func<KeyEventArgs, bool> onKeyDown, params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                // The handled flag that onKeyDown returns is not used.
                onKeyDown(new KeyEventArgs(key));
            }
        }

        private static List<string> Names(List<UiElement> elements)
        {
            List<string> names = new List<string>();
            foreach (UiElement element in elements)
            {
                names.Add(element.name);
            }
            return names;
        }

        private static int ListItems(List<UiElement> elements)
        {
            int count = 0;
            foreach (UiElement element in elements)
            {
                // List items are told apart from the other elements by this name prefix.
                if (element.name.StartsWith("ui-list-item:"))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>The @name of the one list item drawn as selected: its name holds the item's arguments, then "True".</summary>
        private static string Selected(List<UiElement> elements)
        {
            List<string> selected = new List<string>();
            foreach (UiElement element in elements)
            {
                // A selected item's name ends in "True".
                if (element.name.StartsWith("ui-list-item:") && element.name.EndsWith("True"))
                {
                    selected.Add(element.name);
                }
            }
            // Assert.Single fails when no item, or more than one, is drawn as selected.
            string name = Assert.Single(selected);
            int start = name.IndexOf("@name_") + "@name_".Length;
            // The text between "@name_" and the next "|" is returned. For "…@name_Two|…True" that
            // is "Two".
            return name.Substring(start, name.IndexOf('|', start) - start);
        }

        /// <summary>Draws a render list onto one screen-sized bitmap, each element at its place and alpha.</summary>
        private static Bitmap Compose(List<UiElement> elements)
        {
            // The skin's screen size, rounded to whole pixels.
            Size size = Size.Round(SkinHelper.GetScreenSize());
            Bitmap screen = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(screen))
            {
                graphics.Clear(Color.Black);
                foreach (UiElement element in elements)
                {
                    ImageAttributes attributes = new ImageAttributes();
                    ColorMatrix matrix = new ColorMatrix();
                    // Matrix33 scales each pixel's alpha. An element alpha of 255 gives 1, and 64
                    // gives about 0.25.
                    matrix.Matrix33 = element.alpha / 255f;
                    attributes.SetColorMatrix(matrix);
                    // The element's relative rectangle is mapped to screen pixels, and the whole
                    // image is stretched into it.
                    graphics.DrawImage(element.image, SkinHelper.GetDisplayRect(element.relativeRect), 0, 0, element.image.Width, element.image.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            return screen;
        }

        private class Recorder : IPluginCallback, UiList.IUiListCallback
        {
            public readonly List<string> Log = new List<string>();

            /// <summary>
            /// A string argument is logged as "command=argument", for example
            /// "SelectListItem=Green". Any other argument is left out.
            /// </summary>
            public void PluginCallback(object source, string command, object args) { Log.Add(args is string ? command + "=" + args : command); }
            public void ActivateItem(UiList.ListObject item) { Log.Add("Activate=" + item["@name"]); }
            public void SelectedItem(UiList.ListObject item) { }
            public void ExitLeft() { Log.Add("ExitLeft"); }
            public void ExitRight() { Log.Add("ExitRight"); }
            public void ExitUp() { Log.Add("ExitUp"); }
            public void ExitDown() { Log.Add("ExitDown"); }
        }

        /// <summary>
        /// The host plugins reach through PluginHelperFactory: a proxy for IPluginHelper that
        /// records each call as "Name(args)" and returns default values.
        /// </summary>
        private class TestHost : RealProxy
        {
            public readonly List<string> Calls = new List<string>();

            /// <summary>
            /// The proxy takes the shape of IPluginHelper, so every call on that interface reaches
            /// Invoke.
            /// </summary>
            private TestHost() : base(typeof(IPluginHelper)) { }

            public static TestHost Install()
            {
                TestHost host = new TestHost();
                // The transparent proxy is what plugins get back from the factory.
                PluginHelperFactory.SetPluginHelper((IPluginHelper)host.GetTransparentProxy());
                return host;
            }

            public override IMessage Invoke(IMessage message)
            {
                IMethodCallMessage call = (IMethodCallMessage)message;
                List<string> args = new List<string>();
                foreach (object arg in call.Args)
                {
                    // A null argument is written as "null", so ActivateScreen(null) reads as
                    // "ActivateScreen(null)".
                    args.Add(arg == null ? "null" : arg.ToString());
                }
                Calls.Add(call.MethodName + "(" + string.Join(",", args) + ")");
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                // Value-type results get their default, such as 0 or false. Reference and void
                // results get null.
                object result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                // No out arguments are returned, only the result.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
