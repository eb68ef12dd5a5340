extern alias nlite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Native;
using NShared.Visible;
using NUtility;
using NUtility.Base;
using SkiaSharp;
using Xunit;
using MainForm = nlite::NLite.MainForm;
using PlayerBase = nlite::NLite.Players.PlayerBase;
using PlayerLiveTV = nlite::NLite.Players.PlayerLiveTV;
using Session = nlite::NLite.Utility.Session;
using SubtitleRenderer = nlite::LandaRia.Subtitles.SubtitleRenderer;

namespace Tests
{
    /// <summary>
    /// NLite's MainForm against the server stand-in on loopback. Form1_Load also broadcasts for
    /// servers, so it does not run here: the form is joined to the server as Form1_Load joins it
    /// (Session.Login, then the res and sid extras and the first redraw key), and its own key and
    /// mouse handlers are driven; what the stand-in's menu asks to play is fetched as NLite fetches
    /// it (ProcessActivity) and played while the window's messages run.
    /// </summary>
    public class NLiteTests : IDisposable
    {
        private readonly StandInServer standIn = new StandInServer();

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

        /// <summary>
        /// The players name the session of Session.GetInstance(): it gets the sid of this server.
        /// </summary>
        private MainForm Connect()
        {
            MainForm form = new MainForm(new string[0]);
            string sid = NewSession().Login(standIn.server, StandInServer.Pin);
            typeof(Session).GetField("sid", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Session.GetInstance(), sid);
            Field("server").SetValue(form, standIn.server);
            Field("extras").SetValue(form, "res=1920x1200&sid=" + sid);
            Call(form, "ProcessKey", 0x1F, false);
            return form;
        }

        private static PlayerBase Player(MainForm form, string name)
        {
            return (PlayerBase)Field(name).GetValue(form);
        }

        /// <summary>What a test waits for in the form's players.</summary>
        private class Watch
        {
            private readonly MainForm form;
            private readonly PlayerBase first;

            public Watch(MainForm form)
            {
                this.form = form;
                first = Player(form, "musicPlayer");
            }

            public bool Playing()
            {
                return Player(form, "player").Position > 0;
            }

            public bool Stopped()
            {
                return !form.PlaybackActive();
            }

            public bool NextSong()
            {
                return Player(form, "musicPlayer") != first;
            }

            public bool MusicEnded()
            {
                return Player(form, "musicPlayer") == null;
            }

            /// <summary>The form's fast timer has run and subtitles show.</summary>
            public bool Subtitled()
            {
                Call(form, "timerFast_Tick", form, EventArgs.Empty);
                return Drawn(Player(form, "player")) > 0;
            }

            public bool Unsubtitled()
            {
                return !Subtitled();
            }

            /// <summary>The form's fast timer has run and the DVB renderer holds a packet back.</summary>
            public bool Held()
            {
                Call(form, "timerFast_Tick", form, EventArgs.Empty);
                object renderer = typeof(PlayerBase).GetField("subtitleRenderer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Player(form, "player"));
                return ((System.Collections.ICollection)renderer.GetType().GetField("pesDelayQueue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(renderer)).Count > 0;
            }

            private int pixels;

            /// <summary>The form's fast timer has run and this many subtitle pixels show.</summary>
            public Func<bool> Showing(int count)
            {
                pixels = count;
                return Shows;
            }

            private bool Shows()
            {
                Call(form, "timerFast_Tick", form, EventArgs.Empty);
                return Drawn(Player(form, "player")) == pixels;
            }
        }

        /// <summary>A short MPEG-2 transport stream, as a capture writes one.</summary>
        internal static string Video(string name, int seconds)
        {
            string file = Path.Combine(TestData.Directory, name);
            Process ffmpeg = Process.Start("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=" + seconds + ":size=320x240:rate=25 -c:v mpeg2video \"" + file + "\"");
            ffmpeg.WaitForExit();
            Assert.Equal(0, ffmpeg.ExitCode);
            return file;
        }

        private static byte[] Screen(MainForm form)
        {
            return ((SKBitmap)Field("compositeRendering").GetValue(form)).Bytes;
        }

        [Fact]
        public void LoginTakesTheServersPinAndRefusesAnother()
        {
            Assert.Null(NewSession().Login(standIn.server, "1111"));
            Assert.NotNull(NewSession().Login(standIn.server, StandInServer.Pin));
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
                Assert.True(TelbeNorFormTests.Pump(new Watch(form).Playing, 60));
                form.StopPlayback();
            }
        }

        [Fact]
        public void ARecordingPlaysReportsItsPositionAndStopsAtItsEnd()
        {
            ScheduledRecording recording = new ScheduledRecording();
            recording.Name = "Played show";
            recording.Filename = Video("played-show.ts", 2);
            recording.Status = RecordingStatus.STATUS_COMPLETED;
            recording.StartTime = DateTime.UtcNow.AddMinutes(-10);
            recording.EndTime = recording.StartTime.AddSeconds(2);
            recording.Save();
            using (MainForm form = Connect())
            {
                standIn.host.PlayVideoFile(recording.Filename);
                Call(form, "ProcessActivity");
                Assert.True(TelbeNorFormTests.Pump(new Watch(form).Playing, 60));
                // Thirty seconds on, the power management call comes first (kernel32 on Windows only).
                Field("lastPowerManagement").SetValue(form, DateTime.MinValue);
                Call(form, "timer1_Tick", form, EventArgs.Empty);
                Assert.True(standIn.host.GetPosition() > 0);

                Assert.True(TelbeNorFormTests.Pump(new Watch(form).Stopped, 60));
            }
        }

        [Fact]
        public void AMusicPlaylistPlaysItsSongsInTurnThenEnds()
        {
            List<string> songs = new List<string>();
            foreach (string name in new string[] { "first", "second" })
            {
                string file = Path.Combine(TestData.Directory, name + ".mp3");
                Process.Start("ffmpeg", "-v error -y -f lavfi -i sine=duration=1 -c:a libmp3lame \"" + file + "\"").WaitForExit();
                songs.Add(file);
            }
            using (MainForm form = Connect())
            {
                // Chosen while a video plays: the video's player goes.
                standIn.host.PlayVideoFile(Video("before-music.ts", 10));
                Call(form, "ProcessActivity");
                Assert.True(TelbeNorFormTests.Pump(new Watch(form).Playing, 60));
                standIn.host.PlayMusicFiles(songs);
                Call(form, "ProcessActivity");
                Watch watch = new Watch(form);
                Assert.NotNull(Player(form, "musicPlayer"));
                Assert.False(form.PlaybackActive());
                Assert.True(TelbeNorFormTests.Pump(watch.NextSong, 60));
                Assert.NotNull(Player(form, "musicPlayer"));
                // After the last song no music player is left to take a later video's end.
                Assert.True(TelbeNorFormTests.Pump(watch.MusicEnded, 60));
            }
        }

        [Fact]
        public void AChannelStartsLiveTVAndOneNoSourceCarriesGivesTheReason()
        {
            Channel carried = new Channel();
            carried.Name = "Carried";
            foreach (CaptureSource source in CaptureSource.LoadAll())
            {
                if (source.SourceType == "DVB-T")
                {
                    carried.SetChannelMapping(source.OID, new ChannelMapping(source.OID, 1, "<tuning><type>DVB-T</type><locator><frequency>506000</frequency></locator><service_id>4164</service_id></tuning>", 1));
                }
            }
            carried.Save();
            Channel missing = new Channel();
            missing.Name = "Nowhere";
            missing.Save();
            try
            {
                using (MainForm form = Connect())
                {
                    standIn.host.PlayLiveTV(carried);
                    Call(form, "ProcessActivity");
                    Assert.IsType<PlayerLiveTV>(Player(form, "player"));
                    Assert.True(TelbeNorFormTests.Pump(new Watch(form).Playing, 60));

                    standIn.host.PlayLiveTV(missing);
                    Call(form, "ProcessActivity");
                    Assert.False(form.PlaybackActive());
                    // The server shows the reason the graph gives for that stream.
                    string reason;
                    PlaybackNative graph = new PlaybackNative();
                    graph.PlayLiveStream(IntPtr.Zero, standIn.server + "/live?channel_id=" + missing.OID + "&sid=" + Session.GetInstance().GetSid(), 0, out reason);
                    graph.Stop();
                    Assert.Equal(reason, ((SimplePopup)standIn.host.GetActivePopup()).Args["@message"]);
                }
            }
            finally
            {
                // The device tests scan these sources: they find only the channels they make.
                carried.Delete();
                missing.Delete();
            }
        }

        [Fact]
        public void AltEnterTogglesFullscreen()
        {
            using (MainForm form = Connect())
            {
                Rectangle windowed = form.Bounds;
                Call(form, "Form_KeyDown", form, new KeyEventArgs(Keys.Alt | Keys.Enter));
                Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
                Assert.Equal(System.Windows.Forms.Screen.AllScreens[0].Bounds, form.Bounds);
                Call(form, "Form_KeyDown", form, new KeyEventArgs(Keys.Alt | Keys.Enter));
                Assert.Equal(FormBorderStyle.Sizable, form.FormBorderStyle);
                Assert.Equal(windowed, form.Bounds);
            }
        }

        [Fact]
        public void WithImagesEachScreenTheServerSendsIsSaved()
        {
            using (MainForm form = Connect())
            {
                // As Form1_Load sets it for -images.
                Field("saveScreens").SetValue(form, true);
                for (int i = 1; i <= 2; i++)
                {
                    string saved = Path.Combine(Path.GetTempPath(), "screen-" + i + ".png");
                    File.Delete(saved);
                    Call(form, "Form_KeyDown", form, new KeyEventArgs(Keys.Down));
                    SKBitmap shown = (SKBitmap)Field("compositeRendering").GetValue(form);
                    Assert.Equal(shown.Bytes, SKBitmap.Decode(saved, shown.Info).Bytes);
                    File.Delete(saved);
                }
            }
        }

        private static PlaybackNative Graph(MainForm form)
        {
            return (PlaybackNative)typeof(PlayerBase).GetField("playbackNative", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Player(form, "player"));
        }

        [Fact]
        public void TheServersPlaybackActionsReachThePlayer()
        {
            string video = Video("actions.ts", 10);
            using (MainForm form = Connect())
            {
                standIn.host.PlayVideoFile(video);
                Call(form, "ProcessActivity");
                PlaybackNative graph = Graph(form);
                standIn.host.Pause();
                Call(form, "ProcessActivity");
                double paused = graph.GetPosition();
                Thread.Sleep(300);
                Assert.Equal(paused, graph.GetPosition());
                standIn.host.Play();
                Call(form, "ProcessActivity");
                Thread.Sleep(300);
                Assert.True(graph.GetPosition() > paused);
                standIn.host.Mute();
                Call(form, "ProcessActivity");
                Assert.True(graph.IsMuted());
                standIn.host.Unmute();
                Call(form, "ProcessActivity");
                Assert.False(graph.IsMuted());
                standIn.host.SetPosition(5);
                Call(form, "ProcessActivity");
                Assert.InRange(graph.GetPosition(), 5, 6);
                standIn.host.Stop();
                Call(form, "ProcessActivity");
                Assert.False(form.PlaybackActive());

                // A recording still being written, given a range with the seek, is opened again.
                ScheduledRecording recording = new ScheduledRecording();
                recording.Name = "Actions";
                recording.Filename = video;
                recording.Status = RecordingStatus.STATUS_IN_PROGRESS;
                recording.StartTime = DateTime.UtcNow.AddSeconds(-10);
                recording.EndTime = recording.StartTime.AddHours(1);
                recording.Save();
                standIn.host.PlayVideoFile(video);
                Call(form, "ProcessActivity");
                graph = Graph(form);
                standIn.host.SetPosition(5);
                Call(form, "ProcessActivity");
                Assert.NotSame(graph, Graph(form));
                Assert.InRange(Graph(form).GetPosition(), 5, 6);
                recording.Delete();

                standIn.host.ActivateScreen(null);
                Call(form, "ProcessActivity");
                Assert.Null(Graph(form));
                Assert.True(form.IsDisposed);
            }
        }

        private static SKBitmap Shown(PlayerBase player)
        {
            SubtitleRenderer renderer = (SubtitleRenderer)typeof(PlayerBase).GetField("subtitleRenderer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player);
            return renderer.GetRenderList()[0].image;
        }

        /// <summary>The subtitle pixels drawn, in the top rows only when given.</summary>
        private static int Drawn(PlayerBase player, int rows = 576)
        {
            int drawn = 0;
            SKColor[] pixels = Shown(player).Pixels;
            for (int i = 0; i < pixels.Length && i < rows * 720; i++)
            {
                if (pixels[i].Alpha != 0)
                {
                    drawn++;
                }
            }
            return drawn;
        }

        [Fact]
        public void AnSrtCueIsDrawnOverTheVideoAtItsTimeAndGoneAfterIt()
        {
            string video = Video("subtitled.ts", 4);
            string subtitles = Path.Combine(TestData.Directory, "subtitled.srt");
            // Five lines, then a cue after it.
            File.WriteAllText(subtitles, "1\r\n00:00:00,500 --> 00:00:01,500\r\nA cue\r\nB\r\nC\r\nD\r\nE\r\n\r\n2\r\n00:00:02,500 --> 00:00:03,500\r\nNext\r\n");
            using (MainForm form = Connect())
            {
                standIn.host.PlayVideoFile(video);
                Call(form, "ProcessActivity");
                standIn.host.SetSubtitleStream(subtitles);
                Call(form, "ProcessActivity");
                PlayerBase player = Player(form, "player");
                player.Pause();

                player.Seek(1);
                Call(form, "timerFast_Tick", form, EventArgs.Empty);
                Assert.True(Drawn(player) > 100);
                // The top one of five lines is drawn higher than the third line from the foot.
                Assert.True(Drawn(player, 400) > 0);
                player.Seek(2);
                Call(form, "timerFast_Tick", form, EventArgs.Empty);
                Assert.Equal(0, Drawn(player));
                player.Seek(3);
                Call(form, "timerFast_Tick", form, EventArgs.Empty);
                Assert.True(Drawn(player) > 100);
                form.StopPlayback();
            }
        }

        [Fact]
        public void ADvbSubtitleIsDrawnOverTheVideoAtItsTimeAndGoneAfterIt()
        {
            byte[] displaySet = {
                0x20, 0x00,
                // Page composition, page 1: time-out 10 s, mode change; region 1 at (100, 100), 2 at (100, 150).
                0x0F, 0x10, 0x00, 0x01, 0x00, 0x0E, 10, 0x08, 1, 0, 0, 100, 0, 100, 2, 0, 0, 100, 0, 150,
                // Region composition: region 1, 64x16, 4 bits a pixel, CLUT 1; object 0 at (0, 0).
                0x0F, 0x11, 0x00, 0x01, 0x00, 0x10, 1, 0x00, 0, 64, 0, 16, 0x48, 1, 0, 0, 0, 0, 0, 0, 0, 0,
                // Region 2, 64x2, 2 bits a pixel, CLUT 1; object 1 at (0, 0).
                0x0F, 0x11, 0x00, 0x01, 0x00, 0x10, 2, 0x00, 0, 64, 0, 2, 0x24, 1, 0, 0, 0, 1, 0, 0, 0, 0,
                // CLUT definition: CLUT 1, 2-bit entry 2 grey and a quarter transparent (Y, Cr, Cb, T
                // reduced range: 32, 8, 8, 1), 4-bit entry 1 white (Y, Cr, Cb full range) and opaque.
                0x0F, 0x12, 0x00, 0x01, 0x00, 0x0C, 1, 0, 2, 0x9E, 0x82, 0x21, 1, 0x5F, 235, 128, 128, 0,
                // Object 0: in the top field a 2-to-4-bit map table and a run of 40 pixels of entry 1,
                // a blank line, the run again; in the bottom field a run of 20.
                0x0F, 0x13, 0x00, 0x01, 0x00, 0x1C, 0, 0, 0x00, 0, 16, 0, 5,
                0x20, 0x07, 0x8F, 0x11, 0x0F, 0x0F, 0x10, 0x00, 0xF0, 0xF0, 0x11, 0x0F, 0x0F, 0x10, 0x00, 0xF0,
                0x11, 0x0E, 0xB1, 0x00, 0xF0,
                // Object 1, 2-bit codes in both fields: entry 2 10 times, once, 0, once, 0 twice, 2 12 and 29 times.
                0x0F, 0x13, 0x00, 0x01, 0x00, 0x10, 0, 1, 0x00, 0, 9, 0, 0, 0x10, 0x3E, 0x86, 0x04, 0x20, 0x83, 0x00, 0x80, 0xF0,
                // End of display set.
                0x0F, 0x80, 0x00, 0x01, 0x00, 0x00, 0xFF };
            // A page update with region 3 alone: 64x2, 8 bits a pixel, 8-bit entry 1 white, object 2
            // at (40, 0) in both fields: entry 1 once, 0 five times, 1 ten times.
            byte[] update = { 0x20, 0x00, 0x0F, 0x10, 0x00, 0x01, 0x00, 0x08, 10, 0x10, 3, 0, 0, 100, 0, 200,
                0x0F, 0x11, 0x00, 0x01, 0x00, 0x10, 3, 0x00, 0, 64, 0, 2, 0x6C, 1, 0, 0, 0, 2, 0, 40, 0, 0,
                0x0F, 0x12, 0x00, 0x01, 0x00, 0x08, 1, 0x10, 1, 0x3F, 235, 128, 128, 0,
                0x0F, 0x13, 0x00, 0x01, 0x00, 0x11, 0, 2, 0x00, 0, 10, 0, 0, 0x12, 0x01, 0x00, 0x05, 0x00, 0x8A, 0x01, 0x00, 0x00, 0xF0,
                0x0F, 0x80, 0x00, 0x01, 0x00, 0x00, 0xFF };
            // The next display set is empty: a page composition without regions and its end.
            byte[] emptySet = { 0x20, 0x00, 0x0F, 0x10, 0x00, 0x01, 0x00, 0x02, 10, 0x00, 0x0F, 0x80, 0x00, 0x01, 0x00, 0x00, 0xFF };
            // A subtitle-only transport stream: PAT, PMT (a DVB subtitle stream on PID 0x102) and
            // each display set in a PES, 1.5 seconds apart, padded to a packet.
            byte[][] units = {
                new byte[] { 0, 0x00, 0xB0, 0x0D, 0x00, 0x01, 0xC1, 0x00, 0x00, 0x00, 0x01, 0xE1, 0x00, 0xE8, 0xF9, 0x5E, 0x7D },
                new byte[] { 0, 0x02, 0xB0, 0x1C, 0x00, 0x01, 0xC1, 0x00, 0x00, 0xE1, 0x02, 0xF0, 0x00, 0x06, 0xE1, 0x02, 0xF0, 0x0A,
                    0x59, 0x08, 0x65, 0x6E, 0x67, 0x10, 0x00, 0x01, 0x00, 0x01, 0x46, 0x61, 0x81, 0x3D },
                displaySet, update, emptySet };
            string subtitlesOnly = Path.Combine(TestData.Directory, "subtitles-only.ts");
            using (FileStream ts = File.Create(subtitlesOnly))
            {
                for (int i = 0; i < units.Length; i++)
                {
                    byte[] packet = new byte[188];
                    for (int b = 0; b < packet.Length; b++)
                    {
                        packet[b] = 0xFF;
                    }
                    int pid = new int[] { 0, 0x100, 0x102, 0x102, 0x102 }[i];
                    new byte[] { 0x47, (byte)(0x40 | (pid >> 8)), (byte)pid, (byte)(0x10 | i) }.CopyTo(packet, 0);
                    int at = 4;
                    if (i >= 2)
                    {
                        long pts = 90000 + 135000 * (i - 2);
                        new byte[] { 0, 0, 1, 0xBD, 0, (byte)(8 + units[i].Length), 0x80, 0x80, 5, (byte)(0x21 | ((pts >> 29) & 0x0E)),
                            (byte)(pts >> 22), (byte)((pts >> 14) | 1), (byte)(pts >> 7), (byte)((pts << 1) | 1) }.CopyTo(packet, at);
                        at += 14;
                    }
                    units[i].CopyTo(packet, at);
                    ts.Write(packet, 0, packet.Length);
                }
            }
            // Beside a video, from two seconds in.
            string video = Path.Combine(TestData.Directory, "dvb-subtitled.ts");
            Process ffmpeg = Process.Start("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=8:size=320x240:rate=25 -itsoffset 2 -f mpegts -i \"" + subtitlesOnly
                + "\" -map 0 -map 1 -c:v mpeg2video -c:s copy \"" + video + "\"");
            ffmpeg.WaitForExit();
            Assert.Equal(0, ffmpeg.ExitCode);
            using (MainForm form = Connect())
            {
                standIn.host.PlayVideoFile(video);
                Call(form, "ProcessActivity");
                PlayerBase player = Player(form, "player");
                player.Seek(2);
                // Playback, then Subtitles: the first subtitle stream the stand-in lists.
                standIn.host.SetSubtitleStream(standIn.host.GetSubtitleStreamList()[0]);
                Call(form, "ProcessActivity");
                Watch watch = new Watch(form);

                // From two seconds in, the update comes first; back to one second before it shows, it
                // shows at once: its 8-bit lines of 11 pixels.
                Assert.True(TelbeNorFormTests.Pump(watch.Held, 60));
                player.Seek(1);
                Assert.True(TelbeNorFormTests.Pump(watch.Showing(22), 60));
                // Then the display set, its timestamp earlier than the update's: region 1's three
                // lines of 40 and 20 pixels and region 2's two of 53.
                Assert.True(TelbeNorFormTests.Pump(watch.Showing(206), 60));
                Assert.InRange(player.Position, 2, 3);
                Assert.Equal(new SKColor(128, 128, 128, 191), Shown(player).GetPixel(100, 150));
                // The update shows region 3 alone.
                Assert.True(TelbeNorFormTests.Pump(watch.Showing(22), 60));
                Assert.True(TelbeNorFormTests.Pump(watch.Unsubtitled, 60));
                Assert.InRange(player.Position, 5, 6);
                form.StopPlayback();
            }
        }
    }
}
