// Stand-in for the DirectShow playback graph that PlaybackNative builds (source filter,
// demultiplexer, reference clock and media event queue). A finished file or an http URL is opened
// when Debian's ffprobe can read it, with the duration, first timestamp and video stream ffprobe
// reports, and refused with ffprobe's reason otherwise. A file a capture is still writing ("LIVE&"
// sources) is read as the transport stream it is, its duration growing with its timestamps. The
// graph keeps its state and a position clock and queues EC_COMPLETE at the end of a finished
// source and the video size once it is known (from the demultiplexer, 0x8101, and the video
// renderer, 0x8201), posting WM_GRAPH_NOTIFYEVENT to the window it was given for each. Of a
// transport stream it hands on the PES packets of a subtitle PID that is selected, as playback
// reaches them (the DVB subtitle renderer decodes them). Nothing is decoded or rendered: the video
// stays black and no closed captions are drawn.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NUtility;

namespace Native
{
    internal class FilterGraph
    {
        public const int EC_COMPLETE = 1;
        public const int EC_VIDEO_SIZE = 0x8101;
        public const int EC_RENDERER_SIZE = 0x8201;
        public const int WM_GRAPH_NOTIFYEVENT = 0x81FF;
        private const int ScanSize = 256 * 1024;

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        private readonly object sync = new object();
        private readonly Queue<uint[]> events = new Queue<uint[]>();
        private readonly Stopwatch clock = new Stopwatch();
        private string file;
        private bool growing;
        private double probedDuration = -1;
        private IntPtr notifyWindow;
        private System.Threading.Timer timer;
        private double startPosition;
        private long firstTimestamp;
        private long lastTimestamp;
        private long scannedLength;
        private bool sizeQueued;
        private bool completeQueued;
        private PesReader subtitles;

        public TransportStreamInfo Info = new TransportStreamInfo();
        public double Volume = 100;

        /// <summary>
        /// Opens the source; a live source is a file that may still grow.
        /// </summary>
        public bool Open(string source, bool live, out string reason)
        {
            reason = null;
            file = source;
            growing = live;
            if (!live)
            {
                return Probe(source, out reason);
            }
            if (!File.Exists(source))
            {
                reason = "File not found: " + source;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads with ffprobe the duration and start of the source and the codec, size and aspect
        /// of its first video stream; false, with ffprobe's reason, when ffprobe cannot read it.
        /// A duration ffprobe cannot tell (a live http stream) leaves the source without an end.
        /// </summary>
        private bool Probe(string source, out string reason)
        {
            Process ffprobe = new Process();
            ffprobe.StartInfo.FileName = "ffprobe";
            ffprobe.StartInfo.Arguments = "-v error -select_streams v:0 -show_entries format=start_time,duration:stream=codec_name,width,height,display_aspect_ratio -of default=noprint_wrappers=1 \"" + source + "\"";
            ffprobe.StartInfo.UseShellExecute = false;
            ffprobe.StartInfo.CreateNoWindow = true;
            ffprobe.StartInfo.RedirectStandardOutput = true;
            ffprobe.StartInfo.RedirectStandardError = true;
            string output;
            try
            {
                ffprobe.Start();
                output = ffprobe.StandardOutput.ReadToEnd();
                reason = ffprobe.StandardError.ReadToEnd().Trim();
                ffprobe.WaitForExit();
            }
            catch (Exception e)
            {
                reason = "ffprobe: " + e.Message;
                return false;
            }
            if (ffprobe.ExitCode != 0)
            {
                return false;
            }
            reason = null;
            foreach (string line in output.Split('\n'))
            {
                string[] entry = line.Trim().Split('=');
                double number;
                if (entry.Length != 2 || !double.TryParse(entry[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    number = -1;
                }
                if (entry[0] == "codec_name")
                {
                    // A file has no PIDs: 0 marks that it holds video.
                    Info.VideoPid = 0;
                    Info.StreamType = entry[1] == "h264" ? 0x1B : entry[1] == "hevc" ? 0x24 : entry[1] == "mpeg1video" ? 0x01 : 0x02;
                }
                else if (entry[0] == "width")
                {
                    Info.Width = (int)number;
                }
                else if (entry[0] == "height")
                {
                    Info.Height = (int)number;
                }
                else if (entry[0] == "display_aspect_ratio" && entry[1].Contains(":") && !entry[1].StartsWith("0"))
                {
                    Info.AspectX = int.Parse(entry[1].Split(':')[0]);
                    Info.AspectY = int.Parse(entry[1].Split(':')[1]);
                }
                else if (entry[0] == "start_time" && number >= 0)
                {
                    firstTimestamp = (long)(number * 90000);
                }
                else if (entry[0] == "duration")
                {
                    probedDuration = number;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the tables and first timestamp from the start of the live file (once) and the
        /// last timestamp from its end (again whenever the file has grown). False while it holds
        /// none.
        /// </summary>
        private bool Scan()
        {
            if (!File.Exists(file))
            {
                return scannedLength > 0;
            }
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                long length = stream.Length;
                if (length == scannedLength)
                {
                    return scannedLength > 0;
                }
                byte[] buffer = new byte[ScanSize];
                if (scannedLength == 0)
                {
                    int count = stream.Read(buffer, 0, buffer.Length);
                    if (!TransportStreamInfo.IsTransportStream(buffer, count))
                    {
                        return false;
                    }
                    firstTimestamp = TransportStreamInfo.Timestamp(buffer, count, false);
                    if (firstTimestamp < 0)
                    {
                        return false;
                    }
                    Info.Read(buffer, count);
                }
                stream.Seek(Math.Max(0, (length - ScanSize) / TransportStreamWriter.PacketSize * TransportStreamWriter.PacketSize), SeekOrigin.Begin);
                long last = TransportStreamInfo.Timestamp(buffer, stream.Read(buffer, 0, buffer.Length), true);
                lastTimestamp = Math.Max(lastTimestamp, last);
                scannedLength = length;
                return true;
            }
        }

        public void SetNotifyWindow(IntPtr hwnd)
        {
            notifyWindow = hwnd;
        }

        public void Run()
        {
            lock (sync)
            {
                clock.Start();
                if (timer == null)
                {
                    timer = new System.Threading.Timer(Tick, null, 0, 100);
                }
            }
        }

        public void Pause()
        {
            lock (sync)
            {
                clock.Stop();
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                clock.Stop();
                if (timer != null)
                {
                    timer.Dispose();
                }
                timer = null;
                if (subtitles != null)
                {
                    subtitles.Close();
                }
            }
        }

        /// <summary>
        /// Seconds of the source: ffprobe's duration for a finished source, from the first
        /// timestamp to the last one read so far for a live file; 0 while it is not known.
        /// </summary>
        public double Duration
        {
            get
            {
                lock (sync)
                {
                    if (!growing)
                    {
                        return Math.Max(0, probedDuration);
                    }
                    if (scannedLength == 0 && !Scan())
                    {
                        return 0;
                    }
                    return Math.Max(0, (lastTimestamp - firstTimestamp) / 90000.0);
                }
            }
        }

        /// <summary>
        /// Where the clock stops: the end of the data the source holds so far, or nowhere for a
        /// stream whose length is not known.
        /// </summary>
        private double End
        {
            get { return !growing && probedDuration < 0 ? double.MaxValue : Duration; }
        }

        /// <summary>
        /// The clock, which does not run past the end of the data.
        /// </summary>
        public double Position
        {
            get
            {
                lock (sync)
                {
                    return Math.Min(startPosition + clock.Elapsed.TotalSeconds, End);
                }
            }
            set
            {
                lock (sync)
                {
                    startPosition = Math.Max(0, Math.Min(value, End));
                    completeQueued = false;
                    if (subtitles != null)
                    {
                        subtitles.Seek(firstTimestamp + (long)(startPosition * 90000));
                    }
                    if (clock.IsRunning)
                    {
                        clock.Restart();
                    }
                    else
                    {
                        clock.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Seeks to the timestamp of the first packet at or after the byte offset of a transport
        /// stream.
        /// </summary>
        public void SeekToOffset(long offset)
        {
            byte[] buffer = new byte[ScanSize];
            int count;
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                stream.Seek(offset, SeekOrigin.Begin);
                count = stream.Read(buffer, 0, buffer.Length);
            }
            long timestamp = TransportStreamInfo.Timestamp(buffer, count, false);
            if (timestamp >= 0)
            {
                Position = (timestamp - firstTimestamp) / 90000.0;
            }
        }

        /// <summary>
        /// Goes on with a new live file from its start (a channel or input switch).
        /// </summary>
        public void SwitchSource(string path)
        {
            lock (sync)
            {
                file = path;
                growing = true;
                Info = new TransportStreamInfo();
                scannedLength = lastTimestamp = 0;
                sizeQueued = completeQueued = false;
                startPosition = 0;
                if (clock.IsRunning)
                {
                    clock.Restart();
                }
                if (subtitles != null)
                {
                    subtitles.Close();
                    subtitles = new PesReader(path, subtitles.Pid);
                }
            }
        }

        /// <summary>
        /// Selects a PID the PMT at the start of the source lists: its PES packets are read from
        /// where playback is.
        /// </summary>
        public bool SelectSubtitlePid(int pid)
        {
            PesReader reader = new PesReader(file, pid);
            byte[] buffer = new byte[ScanSize];
            TransportStreamInfo info = new TransportStreamInfo();
            try
            {
                long length;
                info.Read(buffer, reader.ReadAt(0, buffer, out length));
            }
            catch (Exception e)
            {
                Logger.Debug("Unable to read the tables of " + file + ": " + e.Message);
            }
            if (!info.Pids.Contains(pid))
            {
                return false;
            }
            lock (sync)
            {
                if (subtitles != null)
                {
                    subtitles.Close();
                }
                subtitles = reader;
                reader.Seek(firstTimestamp + (long)(Position * 90000));
            }
            return true;
        }

        /// <summary>
        /// The next PES packet of the subtitle PID that playback has reached, or null.
        /// </summary>
        public byte[] TakeSubtitlePES()
        {
            PesReader reader = subtitles;
            return reader == null ? null : reader.Take();
        }

        /// <summary>
        /// Closed captions come from the video decoder, and nothing is decoded here.
        /// </summary>
        public bool DrawCaptions(System.Drawing.Bitmap bitmap)
        {
            return false;
        }

        /// <summary>
        /// Takes the oldest queued event; 0 when there is none.
        /// </summary>
        public int GetEvent(out uint param1, out uint param2)
        {
            lock (sync)
            {
                param1 = param2 = 0;
                if (events.Count == 0)
                {
                    return 0;
                }
                uint[] e = events.Dequeue();
                param1 = e[1];
                param2 = e[2];
                return (int)e[0];
            }
        }

        private void Tick(object state)
        {
            int notify = 0;
            long reached;
            PesReader reader;
            lock (sync)
            {
                if (timer == null)
                {
                    return;
                }
                if (growing)
                {
                    Scan();
                }
                if (startPosition + clock.Elapsed.TotalSeconds > End)
                {
                    // The clock waits at the end of the data a live source holds so far.
                    startPosition = Duration;
                    clock.Restart();
                    if (!growing && !completeQueued)
                    {
                        events.Enqueue(new uint[] { EC_COMPLETE, 0, 0 });
                        completeQueued = true;
                        notify++;
                    }
                }
                if (!sizeQueued && Info.Width > 0)
                {
                    events.Enqueue(new uint[] { EC_VIDEO_SIZE, 0, (uint)((Info.Width << 16) | Info.Height) });
                    events.Enqueue(new uint[] { EC_RENDERER_SIZE, 0, (uint)((Info.Width << 16) | Info.Height) });
                    sizeQueued = true;
                    notify += 2;
                }
                reached = firstTimestamp + (long)(Position * 90000);
                reader = subtitles;
            }
            for (; notify > 0; notify--)
            {
                PostNotify();
            }
            if (reader != null)
            {
                reader.ReadTo(reached);
            }
        }

        /// <summary>
        /// Posts WM_GRAPH_NOTIFYEVENT to the window: PostMessage on Windows; under Mono the message
        /// is handed to the control's window procedure on its own thread.
        /// </summary>
        private void PostNotify()
        {
            if (notifyWindow == IntPtr.Zero)
            {
                return;
            }
            if (RuntimePlatform.IsWindows())
            {
                PostMessage(notifyWindow, WM_GRAPH_NOTIFYEVENT, IntPtr.Zero, IntPtr.Zero);
                return;
            }
            Control control = Control.FromHandle(notifyWindow);
            if (control == null || !control.IsHandleCreated || control.IsDisposed)
            {
                return;
            }
            control.BeginInvoke(new MethodInvoker(DeliverNotify));
        }

        private void DeliverNotify()
        {
            Control control = Control.FromHandle(notifyWindow);
            if (control != null)
            {
                Message message = Message.Create(notifyWindow, WM_GRAPH_NOTIFYEVENT, IntPtr.Zero, IntPtr.Zero);
                control.WindowTarget.OnMessage(ref message);
            }
        }
    }
}
