using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Native;
using NUtility;
using TelbeNor;
using Xunit;

namespace Tests
{
    public class NativePlaybackTests
    {
        private readonly string data = TestData.Directory;
        private static string recording;

        /// <summary>
        /// A recording of the HD PVR as DeviceSettingsHDPVRControl makes one: live stream first,
        /// then Record2 into the recording's file while the live stream goes on.
        /// </summary>
        private string Recording()
        {
            if (recording == null)
            {
                string message;
                AnalogHDRecorder recorder = new AnalogHDRecorder();
                Assert.True(recorder.BuildGraph("Stand-in HD PVR Crossbar", 0, 0, out message), message);
                Assert.True(recorder.Tune("<tuning><type>HDPVR</type></tuning>"));
                Assert.True(recorder.Record("LIVE&" + Path.Combine(data, "live-hdpvr-1.ts")));
                Assert.True(recorder.Record2(Path.Combine(data, "recording.ts")));
                Thread.Sleep(1600);
                recorder.StopRecord2();
                recorder.Stop();
                recording = Path.Combine(data, "recording.ts");
            }
            return recording;
        }

        private class AppControl : IAppControl
        {
            public VideoPlayer Player;
            public int Events;
            public bool Ended;
            public void HandleEvent() { Events++; Player.HandleDirectshowEvent(); }
            public void PlaybackEnded() { Ended = true; }
            public void SetStreamInfo(string streamInfo) { }
            public void SetStatusInfo(string status) { }
            public void PlayScheduledRecording(ScheduledRecording scheduledRecording) { }
            public void StartPreview() { }
            public void StopPreview() { }
            public bool PreviewRunning() { return false; }
            public void NotifyUserOfNewVersion() { }
        }

        [Fact]
        public void VideoPlayerPlaysARecordingToItsEndInAVideoWindow()
        {
            AppControl app = new AppControl();
            app.Player = new VideoPlayer(app);
            using (Form form = new Form())
            {
                VideoWindow window = new VideoWindow { appControl = app, Dock = DockStyle.Fill };
                form.Controls.Add(window);
                form.Show();
                string reason;
                Assert.True(app.Player.PlayFile(window.Handle, new ScheduledRecording { Filename = Recording() }, out reason));
                Assert.InRange(app.Player.GetDuration(), 1.3, 1.8);

                Stopwatch clock = Stopwatch.StartNew();
                while (!app.Ended && clock.Elapsed.TotalSeconds < 10)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.True(app.Ended);
                Assert.InRange(clock.Elapsed.TotalSeconds, 1.2, 5);
                // Besides the end, the picture size was reported.
                Assert.Equal(2, app.Events);
                app.Player.Stop();
            }
        }

        [Fact]
        public void PlaybackSeeksPausesAndTellsWhyAFileCannotPlay()
        {
            string reason;
            PlaybackNative missing = new PlaybackNative();
            Assert.False(missing.PlayVideoFile(IntPtr.Zero, Path.Combine(data, "missing.ts"), out reason));
            Assert.Contains("missing.ts", reason);
            File.WriteAllText(Path.Combine(data, "notes.mpg"), "not a transport stream");
            Assert.False(missing.PlayVideoFile(IntPtr.Zero, Path.Combine(data, "notes.mpg"), out reason));
            Assert.Contains("Not an MPEG transport stream", reason);

            using (Form form = new Form { ClientSize = new Size(320, 180) })
            {
                PictureBox window = new PictureBox { Dock = DockStyle.Fill };
                form.Controls.Add(window);
                form.Show();
                PlaybackNative playback = new PlaybackNative();
                Assert.True(playback.PlayVideoFile(window.Handle, Recording(), out reason));
                Assert.Equal("MPEG2 1920x1080", playback.GetCurrentMetadata());
                playback.Pause();
                double paused = playback.GetPosition();
                Thread.Sleep(200);
                Assert.Equal(paused, playback.GetPosition());

                // Seeks go through the timing info's byte offset of that second.
                playback.SetPosition(1.2);
                Assert.Equal(1.0, playback.GetPosition(), 2);
                playback.Play();
                Thread.Sleep(200);
                Assert.InRange(playback.GetPosition(), 1.1, 1.6);
                playback.SetMute(true);
                Assert.True(playback.IsMuted());

                // The OSD shows over the video, but not where it has the renderer's clear colour.
                Bitmap osd = new Bitmap(320, 180);
                using (Graphics graphics = Graphics.FromImage(osd))
                {
                    graphics.Clear(Color.FromArgb((int)playback.GetTransparentColor()));
                    graphics.FillRectangle(Brushes.White, 0, 0, 100, 100);
                }
                playback.SetOSD(osd);
                Bitmap shown = new Bitmap(320, 180);
                window.DrawToBitmap(shown, window.ClientRectangle);
                Assert.Equal(Color.FromArgb(191, 191, 191).ToArgb(), shown.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), shown.GetPixel(200, 150).ToArgb());
                playback.Stop();
            }
        }

        /// <summary>
        /// As DeviceSettingsAnalogControl drives it: a live stream the preview follows, a retune to a
        /// new live file the player switches to, and a recording beside the live stream.
        /// </summary>
        [Fact]
        public void CaptureWritesAGrowingStreamThatPlayLiveStreamFollows()
        {
            string message;
            string live = Path.Combine(data, "live-analog-1.ts");
            AnalogRecorder recorder = new AnalogRecorder();
            Assert.False(recorder.BuildGraph("No Such Device", 0, out message));
            Assert.True(recorder.BuildGraph("Stand-in Analog Capture", 0, out message), message);
            Assert.True(recorder.Tune("<tuning><type>Analog</type></tuning>"));
            Assert.True(recorder.Record("LIVE&" + live));

            PlaybackNative playback = new PlaybackNative();
            Assert.True(playback.PlayLiveStream(IntPtr.Zero, "LIVE&" + live, 1, out message), message);
            Assert.True(recorder.Record2(Path.Combine(data, "analog.ts")));
            Thread.Sleep(600);
            double duration = playback.GetDuration();
            Thread.Sleep(600);
            Assert.True(playback.GetDuration() > duration + 0.4);
            Assert.InRange(playback.GetPosition(), 0.6, playback.GetDuration());
            Assert.Equal("MPEG2 720x576", playback.GetCurrentMetadata());

            string next = Path.Combine(data, "live-analog-2.ts");
            Assert.True(recorder.Record("LIVE&" + next));
            playback.SwitchToStream(next);
            Thread.Sleep(400);
            Assert.InRange(playback.GetPosition(), 0.1, 1.0);
            recorder.StopRecord2();
            recorder.Stop();
            playback.Stop();

            byte[] analog = File.ReadAllBytes(Path.Combine(data, "analog.ts"));
            Assert.Equal(0, analog.Length % 188);
            Assert.Equal(new byte[] { 0x47, 0x40, 0x00 }, new[] { analog[0], analog[1], analog[2] });
            string[] timing = File.ReadAllLines(Path.Combine(data, "analog.ts") + ":timing.info");
            Assert.Equal("0,0", timing[0]);
            Assert.StartsWith("1000,", timing[1]);
            Assert.Equal(0, long.Parse(timing[1].Split(',')[1]) % 188);
        }
    }
}
