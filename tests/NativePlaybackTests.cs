using System;
using System.Diagnostics;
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
                Assert.True(recorder.BuildGraph("Stand-in Colossus Crossbar", 0, 0, out message), message);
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

        /// <summary>
        /// A recording exported as CustomRecordingList's export does it: ffmpeg writes an MP4.
        /// </summary>
        private string Exported()
        {
            string file = Path.Combine(data, "exported.mp4");
            Process ffmpeg = Process.Start("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=2:size=320x240:rate=25 -c:v libx264 -pix_fmt yuv420p \"" + file + "\"");
            ffmpeg.WaitForExit();
            Assert.Equal(0, ffmpeg.ExitCode);
            return file;
        }

        /// <summary>
        /// Runs the window messages until the position (or the duration) reaches seconds, or a
        /// minute has gone by.
        /// </summary>
        private static void WaitFor(PlaybackNative playback, bool duration, double seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while ((duration ? playback.GetDuration() : playback.GetPosition()) < seconds && clock.Elapsed.TotalSeconds < 60)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        internal class AppControl : IAppControl
        {
            public VideoPlayer Player;
            public int Events;
            public bool Ended;
            public bool NewVersion;
            public void HandleEvent() { Events++; Player.HandleDirectshowEvent(); }
            public void PlaybackEnded() { Ended = true; }
            public void SetStreamInfo(string streamInfo) { }
            public void SetStatusInfo(string status) { }
            public void PlayScheduledRecording(ScheduledRecording scheduledRecording) { }
            public void StartPreview() { }
            public void StopPreview() { }
            public bool PreviewRunning() { return false; }
            public void NotifyUserOfNewVersion() { NewVersion = true; }
        }

        [Fact]
        public void VideoPlayerPlaysAnExportedRecordingToItsEndInAVideoWindow()
        {
            AppControl app = new AppControl();
            app.Player = new VideoPlayer(app);
            ScheduledRecording exported = new ScheduledRecording();
            exported.Filename = Exported();
            using (Form form = new Form())
            {
                VideoWindow window = new VideoWindow();
                window.appControl = app;
                window.Dock = DockStyle.Fill;
                form.Controls.Add(window);
                form.Show();
                string reason;
                Assert.True(app.Player.PlayFile(window.Handle, exported, out reason));
                Assert.Null(reason);
                Assert.Equal(2.0, app.Player.GetDuration(), 1);

                Stopwatch clock = Stopwatch.StartNew();
                while (!app.Ended && clock.Elapsed.TotalSeconds < 60)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.True(app.Ended);
                Assert.True(clock.Elapsed.TotalSeconds >= 1.8);
                // Besides the end, the picture size was reported by the demultiplexer and the
                // renderer.
                Assert.Equal(3, app.Events);
                app.Player.Stop();
            }
        }

        [Fact]
        public void PlaybackSeeksPausesAndTellsWhyASourceCannotPlay()
        {
            string reason;
            PlaybackNative missing = new PlaybackNative();
            Assert.False(missing.PlayVideoFile(IntPtr.Zero, Path.Combine(data, "missing.ts"), out reason));
            Assert.Contains("missing.ts: No such file or directory", reason);
            File.WriteAllText(Path.Combine(data, "notes.mpg"), "not a video");
            Assert.False(missing.PlayVideoFile(IntPtr.Zero, Path.Combine(data, "notes.mpg"), out reason));
            Assert.Contains("Invalid data found when processing input", reason);

            // A recording served over http plays; a path the server does not have does not.
            FileServer server = new FileServer(Recording());
            try
            {
                PlaybackNative served = new PlaybackNative();
                Assert.True(served.PlayLiveStream(IntPtr.Zero, server.Url + "recording.ts", 0, out reason), reason);
                Assert.Equal("MPEG2 1920x1080", served.GetCurrentMetadata());
                served.Stop();
                Assert.False(served.PlayLiveStream(IntPtr.Zero, server.Url + "gone.ts", 0, out reason));
                Assert.Contains("404", reason);
            }
            finally
            {
                server.Stop();
            }

            using (Form form = new Form())
            {
                PictureBox window = new PictureBox();
                window.Dock = DockStyle.Fill;
                form.Controls.Add(window);
                form.Show();
                PlaybackNative playback = new PlaybackNative();
                Assert.True(playback.PlayVideoFile(window.Handle, Recording(), out reason));
                Assert.Equal("MPEG2 1920x1080", playback.GetCurrentMetadata());
                Assert.True(playback.GetDuration() >= 1.5);
                playback.Pause();
                double paused = playback.GetPosition();
                Thread.Sleep(200);
                Assert.Equal(paused, playback.GetPosition());

                // Seeks go through the timing info's byte offset of that second.
                playback.SetPosition(1.2);
                Assert.Equal(1.0, playback.GetPosition(), 2);
                playback.Play();
                WaitFor(playback, false, 1.1);
                Assert.InRange(playback.GetPosition(), 1.1, playback.GetDuration());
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
            WaitFor(playback, true, 0.2);
            double duration = playback.GetDuration();
            WaitFor(playback, true, duration + 0.5);
            Assert.True(playback.GetDuration() >= duration + 0.5);
            WaitFor(playback, false, 0.6);
            Assert.InRange(playback.GetPosition(), 0.6, playback.GetDuration());
            Assert.Equal("MPEG2 720x576", playback.GetCurrentMetadata());

            string next = Path.Combine(data, "live-analog-2.ts");
            double before = playback.GetPosition();
            Assert.True(recorder.Record("LIVE&" + next));
            playback.SwitchToStream(next);
            WaitFor(playback, false, 0.1);
            Assert.InRange(playback.GetPosition(), 0.1, before);
            recorder.StopRecord2();
            recorder.Stop();
            playback.Stop();

            PlaybackNative recorded = new PlaybackNative();
            Assert.True(recorded.PlayVideoFile(IntPtr.Zero, Path.Combine(data, "analog.ts"), out message), message);
            Assert.True(recorded.GetDuration() >= 0.5);
            recorded.Stop();
        }
    }
}
