extern alias nlite;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SkiaSharp;
using Xunit;
using MainForm = nlite::NLite.MainForm;
using Session = nlite::NLite.Utility.Session;

namespace Tests
{
    /// <summary>
    /// NLite's MainForm against the server stand-in on loopback. Form1_Load also broadcasts for
    /// servers, so it does not run here: the form is joined to the server as Form1_Load joins it
    /// (Session.Login, then the res and sid extras and the first redraw key), and its own key and
    /// mouse handlers are driven.
    /// </summary>
    public class NLiteTests : IDisposable
    {
        private readonly ServerTests standIn = new ServerTests();

        public void Dispose()
        {
            standIn.Dispose();
        }

        /// <summary>A session of its own: Session.GetInstance() keeps the first sid it gets.</summary>
        private static Session NewSession()
        {
            return (Session)Activator.CreateInstance(typeof(Session), true);
        }

        private static object Call(MainForm form, string method, params object[] args)
        {
            return typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }

        private static FieldInfo Field(string name)
        {
            return typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        private MainForm Connect()
        {
            MainForm form = new MainForm(new string[0]);
            Field("server").SetValue(form, standIn.server);
            Field("extras").SetValue(form, "res=1920x1200&sid=" + NewSession().Login(standIn.server, ServerTests.Pin));
            Call(form, "ProcessKey", 0x1F, false);
            return form;
        }

        private static byte[] Screen(MainForm form)
        {
            return ((SKBitmap)Field("compositeRendering").GetValue(form)).Bytes;
        }

        [Fact]
        public void LoginTakesTheServersPinAndRefusesAnother()
        {
            Assert.Null(NewSession().Login(standIn.server, "1111"));
            Assert.NotNull(NewSession().Login(standIn.server, ServerTests.Pin));
        }

        [Fact]
        public void AKeyPressChangesTheScreen()
        {
            using (MainForm form = Connect())
            {
                byte[] before = Screen(form);
                Call(form, "Form_KeyDown", form, new KeyEventArgs(Keys.Down));
                Assert.NotEqual(before, Screen(form));
            }
        }

        [Fact]
        public void ADoubleClickOnAVideoStartsItsPlayer()
        {
            using (MainForm form = Connect())
            {
                // The first list item ("A clip.ts") spans 31-95% across and 16-23% down.
                Point item = new Point(form.ClientSize.Width * 60 / 100, form.ClientSize.Height * 20 / 100);
                Call(form, "Form_MouseDoubleClick", form, new MouseEventArgs(MouseButtons.Left, 2, item.X, item.Y, 0));
                Assert.True(form.PlaybackActive());
            }
        }
    }
}
