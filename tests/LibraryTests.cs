/*
 * Exercises NUtility's shared services through their public calls. It builds inputs under
 * TestData.Directory: a JPEG with an inserted EXIF block, a language file, a key-map file, and
 * plugin assemblies compiled at run time. The tests then check what ImageCache, LanguageServices,
 * KeyCommandHelper, Remembered, PluginRegistry and EventBus return. Settings overrides and
 * environment variables are set for one test and reset in finally blocks, so later tests see the
 * usual state.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Microsoft.CSharp;
using NUtility;
using Xunit;

namespace Tests
{
    /// <summary>NUtility's library jobs: thumbnails, translations, key mapping, preferences, plugins, events.</summary>
    public class LibraryTests
    {
        private readonly string data = TestData.Directory;

        /// <summary>
        /// A 40x20 JPEG, red on the left and blue on the right, tagged with EXIF orientation 6:
        /// turned clockwise the red half is on top.
        /// </summary>
        [Fact]
        public void ThumbnailOfJpegWithExifOrientation6ComesBackRotated()
        {
            string file = Path.Combine(data, "rotated.jpg");
            using (Bitmap bitmap = new Bitmap(40, 20))
            using (MemoryStream jpeg = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // The image is blue, and then its left 20x20 half is painted red.
                    g.Clear(Color.Blue);
                    g.FillRectangle(Brushes.Red, 0, 0, 20, 20);
                }
                bitmap.Save(jpeg, ImageFormat.Jpeg);
                byte[] j = jpeg.ToArray();
                // APP1 "Exif": a little-endian TIFF header and IFD0 with one SHORT entry, Orientation (0x0112) = 6.
                byte[] app1 = { 0xFF, 0xE1, 0, 34, 0x45, 0x78, 0x69, 0x66, 0, 0, 0x49, 0x49, 42, 0, 8, 0, 0, 0,
                                1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0 };
                using (FileStream output = File.Create(file))
                {
                    // The APP1 block goes after the JPEG's two-byte start-of-image marker, before
                    // the rest of the encoder's output.
                    output.Write(j, 0, 2);
                    output.Write(app1, 0, app1.Length);
                    output.Write(j, 2, j.Length - 2);
                }
            }

            ImageCache cache = ImageCache.GetInstance();
            // The requested size is 20 by 40, matching the image once it is turned upright.
            Assert.True(cache.PreloadImage(file, 20, 40, false, true));
            Bitmap thumbnail = (Bitmap)cache.GetImage(file, 20, 40, false, true);
            // Pixel (15,5) near the top must be red, and pixel (5,35) near the bottom must be
            // blue. This shows the orientation tag was applied.
            Assert.True(thumbnail.GetPixel(15, 5).R > 200 && thumbnail.GetPixel(15, 5).B < 100);
            Assert.True(thumbnail.GetPixel(5, 35).B > 200 && thumbnail.GetPixel(5, 35).R < 100);
            string[] thumbs = Directory.GetFiles(Path.Combine(data, "Thumbs"), "*.jpg");
            Assert.NotEmpty(thumbs);

            // Held in memory: a preload has nothing to load even without the file on disk.
            foreach (string thumb in thumbs)
                File.Delete(thumb);
            // The preload returns false because the thumbnail is still cached in memory, even
            // though every file in Thumbs was deleted.
            Assert.False(cache.PreloadImage(file, 20, 40, false, true));

            // 200 later thumbnails push one out of memory, so it is loaded again from disk.
            Image first = cache.GetImage(file, 1, 1, false, false);
            // Each width from 2 to 202 is a separate cache entry. NotSame shows that the 1x1 image
            // was built again.
            for (int width = 2; width <= 202; width++)
                cache.GetImage(file, width, 1, false, false);
            Assert.NotSame(first, cache.GetImage(file, 1, 1, false, false));

            // "source;name" preloads the source under the name.
            Assert.True(cache.PreloadImage(file + ";copy", 20, 40, false, true));

            // Names that differ only in non-ASCII letters keep their own thumbnails.
            File.Copy(file, Path.Combine(data, "\u00C4.jpg"));
            File.Copy(file, Path.Combine(data, "\u00D6.jpg"));
            // Two copies of the same picture under names that differ in one non-ASCII letter must
            // not share a cached image.
            Assert.NotSame(cache.GetImage(Path.Combine(data, "\u00C4.jpg"), 20, 40, false, true), cache.GetImage(Path.Combine(data, "\u00D6.jpg"), 20, 40, false, true));
        }

        [Fact]
        public void TranslationIsLookedUpFromTheLanguageFile()
        {
            Directory.CreateDirectory(Path.Combine(data, "languages"));
            File.WriteAllText(Path.Combine(data, "languages", "Testish.xml"),
                "<Translations><Translation original=\"Record\" translated=\"Opnemen\"/></Translations>");
            SettingsHelper settings = SettingsHelper.GetInstance();
            // Overrides live in the cache, which a reload of a config.xml saved since drops.
            settings.Reload();
            // With LogTranslations on, each lookup is written to languages/translations.txt, which
            // is read below.
            settings.SetOverride("/Settings/General/LogTranslations", "true");
            settings.SetOverride("/Settings/General/Language", "Testish");
            try
            {
                LanguageServices language = LanguageServices.GetInstance();
                Assert.Equal("Opnemen", language.GetTranslation("Record"));
                // A word with no entry in the language file comes back unchanged.
                Assert.Equal("Stop", language.GetTranslation("Stop"));
                // ReadWrite sharing lets the log be read while it may still be open for writing.
                using (FileStream stream = new FileStream(Path.Combine(data, "languages", "translations.txt"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    Assert.Contains("original=\"Record\" translated=\"Opnemen\"", new StreamReader(stream).ReadToEnd());
            }
            finally
            {
                // The overrides are removed even if an assertion fails, so other tests get the
                // usual language.
                settings.RemoveOverride("/Settings/General/LogTranslations");
                settings.RemoveOverride("/Settings/General/Language");
            }
        }

        [Fact]
        public void KeyMapsToItsCommand()
        {
            string file = Path.Combine(data, "keys-test.xml");
            File.WriteAllText(file, "<Mapping><Subsystem name=\"TV\"><Key code=\"{CTRL}R\" command=\"RECORD\"/></Subsystem>" +
                "<Subsystem name=\"General\"><Key code=\"Escape\" command=\"BACK\"/></Subsystem></Mapping>");
            KeyCommandHelper keys = new KeyCommandHelper(file);
            // {CTRL}R in the file matches Control plus R. Plain R has no mapping and gives null.
            Assert.Equal("RECORD", keys.GetCommand("TV", new KeyEventArgs(Keys.Control | Keys.R)));
            Assert.Null(keys.GetCommand("TV", new KeyEventArgs(Keys.R)));
            // Escape is mapped only under General, yet asking under TV still finds BACK.
            Assert.Equal("BACK", keys.GetCommand("TV", new KeyEventArgs(Keys.Escape)));
        }

        [Fact]
        public void RememberedPreferenceSurvivesAReloadPerClient()
        {
            string userData = Path.Combine(data, "userdata");
            // The variable points the client store at a folder under the test data for this test
            // only.
            Environment.SetEnvironmentVariable("LANDARIA_DATADIR_USERDATA", userData);
            try
            {
                Remembered.SetClient("client-a", "LivingRoom");
                Remembered.SetValue("Volume", "7");
                Remembered.SetValue("Zoom", "2");
                Remembered.SetClient("client-b");
                // client-b has stored nothing, so the default 5 comes back.
                Assert.Equal("5", Remembered.GetValue("Volume", "5"));
                Remembered.SetClient("client-a");
                Assert.Equal("7", Remembered.GetValue("Volume", "5"));
                Assert.Equal("2", Remembered.GetValue("Zoom", "1"));
                // Values are kept in a file named after the name given to client-a, LivingRoom.
                Assert.True(File.Exists(Path.Combine(userData, "clientstore-LivingRoom.xml")));
            }
            finally
            {
                // Returns to the local client and clears the variable, even if an assertion fails.
                Remembered.SetClient("local");
                Environment.SetEnvironmentVariable("LANDARIA_DATADIR_USERDATA", null);
            }
        }

        /// <summary>
        /// A screen plugin in Plugins/Sample whose name comes from a helper in Plugins/common, and an
        /// event-only plugin in Plugins/Listener that hears the event bus.
        /// </summary>
        [Fact]
        public void PluginsInThePluginFolderAreFound()
        {
            string plugins = Path.Combine(data, "Plugins");
            string nutility = typeof(IScreenPlugin).Assembly.Location;
            // The helper is compiled first because the Sample plugin references its output.
            string helper = Compile(Path.Combine(plugins, "common", "SampleHelper.dll"),
                "public class SampleHelper { public static string Name() { return \"Sample\"; } }");
            Compile(Path.Combine(plugins, "Sample", "Sample.dll"),
                "using System.Collections.Generic; using System.Drawing; using System.Windows.Forms; using NUtility;\n" +
                "public class SamplePlugin : IScreenPlugin {\n" +
                " public string GetName() { return SampleHelper.Name(); } public string GetDescription() { return \"\"; }\n" +
                " public void Activate() {} public void Deactivate() {} public bool NeedsRendering() { return false; }\n" +
                " public List<UiElement> GetRenderList() { return new List<UiElement>(); }\n" +
                " public bool OnClick(PointF p) { return false; } public bool OnDblClick(PointF p) { return false; }\n" +
                " public bool OnKeyDown(KeyEventArgs e) { return false; } public void OnMouseWheel(MouseEventArgs e) {}\n" +
                " public bool OnMouseMove(PointF p) { return false; } public void SetPluginCallback(IPluginCallback c) {}\n" +
                " public void Dispose() {} }", nutility, helper, "System.Drawing.dll", "System.Windows.Forms.dll");
            // The event plugin stores the event name in AppDomain data, so the test can read what
            // it heard without referencing its type.
            Compile(Path.Combine(plugins, "Listener", "Listener.dll"),
                "public class Listener : NUtility.IEventNotification { public void Notify(string name, object arg) {" +
                " System.AppDomain.CurrentDomain.SetData(\"plugin-event\", name); } }", nutility);

            PluginRegistry.GetInstance().LoadPlugins();
            // The plugin is asked for as "sample". Its name, "Sample", comes from the helper in
            // Plugins/common.
            Assert.Equal("Sample", PluginRegistry.GetInstance().GetScreenPlugin("sample").GetName());
            // A dependency asked for by its simple name is found in Plugins/common too.
            Compile(Path.Combine(plugins, "common", "SampleExtra.dll"), "public class SampleExtra { }");
            // SampleExtra is compiled after the plugins were loaded, and is still found by its
            // simple name.
            Assert.Equal("SampleExtra", System.Reflection.Assembly.Load("SampleExtra").GetName().Name);
            EventBus.GetInstance().Notify("PLUGIN_TEST");
            Assert.Equal("PLUGIN_TEST", AppDomain.CurrentDomain.GetData("plugin-event"));
        }

        private static string Compile(string output, string source, params string[] references)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(output));
            // References are file names or paths handed to the compiler, and output is where the
            // DLL is written.
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(references, output), source);
            // Fails on any compile error and shows the first one in the message.
            Assert.False(results.Errors.HasErrors, results.Errors.Count > 0 ? results.Errors[0].ToString() : "");
            return output;
        }

        private class Listener : IEventNotification
        {
            public List<string> Heard = new List<string>();

            public void Notify(string eventName, object eventArg)
            {
                // Records each event as name=arg, for example "RECORDING_STARTED=12".
                Heard.Add(eventName + "=" + eventArg);
            }
        }

        [Fact]
        public void EventBusListenerReceivesNotification()
        {
            Listener listener = new Listener();
            EventBus.GetInstance().AddListener(listener);
            EventBus.GetInstance().Notify("RECORDING_STARTED", 12);
            EventBus.GetInstance().RemoveListener(listener);
            // The listener was removed before this second notification, so it must not hear it.
            EventBus.GetInstance().Notify("RECORDING_STOPPED", 12);
            Assert.Equal(new[] { "RECORDING_STARTED=12" }, listener.Heard);
        }
    }
}
