// Stand-in for the DirectShow playback graph that PlaybackNative builds (source filter, transport
// stream demultiplexer, reference clock and media event queue). Its source is a file, a file a
// capture is still writing ("LIVE&" sources), or an http URL downloaded to a temporary file. It
// keeps the graph state and a position clock, reads the duration from the stream's timestamps and
// queues EC_COMPLETE at the end of a finished source and the video size once it is known, posting
// WM_GRAPH_NOTIFYEVENT to the window it was given for each. Nothing is decoded or rendered.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using NUtility;

namespace Native
{
    internal class FilterGraph
    {
        public const int EC_COMPLETE = 1;
        public const int EC_VIDEO_SIZE = 0x8101;
        public const int WM_GRAPH_NOTIFYEVENT = 0x81FF;
        private const int ScanSize = 256 * 1024;

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        private readonly object sync = new object();
        private readonly Queue<uint[]> events = new Queue<uint[]>();
        private readonly Stopwatch clock = new Stopwatch();
        private string file;
        private string downloadFile;
        private bool growing;
        private IntPtr notifyWindow;
        private System.Threading.Timer timer;
        private double startPosition;
        private long firstTimestamp;
        private long lastTimestamp;
        private long scannedLength;
        private bool sizeQueued;
        private bool completeQueued;

        public TransportStreamInfo Info = new TransportStreamInfo();
        public double Volume = 100;

        /// <summary>
        /// Opens the source; a live source is a file that may still grow.
        /// </summary>
        public bool Open(string source, bool live, out string reason)
        {
            reason = null;
            if (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || source.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return Download(source, out reason);
            if (!File.Exists(source))
            {
                reason = "File not found: " + source;
                return false;
            }
            file = source;
            growing = live;
            if (!Scan() && !live)
            {
                reason = "Not an MPEG transport stream with timestamps: " + source;
                return false;
            }
            return true;
        }

        private bool Download(string url, out string reason)
        {
            reason = null;
            WebResponse response;
            try
            {
                response = WebRequest.Create(url).GetResponse();
            }
            catch (WebException e)
            {
                reason = url + ": " + e.Message;
                return false;
            }
            file = downloadFile = Path.GetTempFileName();
            growing = true;
            Stream target = new FileStream(downloadFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
            new Thread(() =>
            {
                try
                {
                    using (response)
                    using (target)
                    {
                        Stream body = response.GetResponseStream();
                        byte[] buffer = new byte[64 * 1024];
                        int read;
                        while ((read = body.Read(buffer, 0, buffer.Length)) > 0 && downloadFile != null)
                        {
                            target.Write(buffer, 0, read);
                            target.Flush();
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Debug("Download of " + url + " ended: " + e.Message);
                }
                growing = false;
            }) { IsBackground = true }.Start();
            return true;
        }

        /// <summary>
        /// Reads the tables and first timestamp from the start of the file (once) and the last
        /// timestamp from its end (again whenever the file has grown). False while it holds none.
        /// </summary>
        private bool Scan()
        {
            if (!File.Exists(file))
                return scannedLength > 0;
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                long length = stream.Length;
                if (length == scannedLength)
                    return scannedLength > 0;
                byte[] buffer = new byte[ScanSize];
                if (scannedLength == 0)
                {
                    int count = stream.Read(buffer, 0, buffer.Length);
                    if (!TransportStreamInfo.IsTransportStream(buffer, count))
                        return false;
                    firstTimestamp = TransportStreamInfo.Timestamp(buffer, count, false);
                    if (firstTimestamp < 0)
                        return false;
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
                    timer = new System.Threading.Timer(Tick, null, 0, 100);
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
                    timer.Dispose();
                timer = null;
            }
            if (downloadFile != null)
            {
                string temp = downloadFile;
                downloadFile = null;
                try
                {
                    File.Delete(temp);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Seconds from the first timestamp to the last one read, or 0 before there are two.
        /// </summary>
        public double Duration
        {
            get
            {
                lock (sync)
                {
                    if (scannedLength == 0 && !Scan())
                        return 0;
                    return Math.Max(0, (lastTimestamp - firstTimestamp) / 90000.0);
                }
            }
        }

        /// <summary>
        /// The clock, which does not run past the data the source holds so far.
        /// </summary>
        public double Position
        {
            get
            {
                lock (sync)
                {
                    return Math.Min(startPosition + clock.Elapsed.TotalSeconds, Duration);
                }
            }
            set
            {
                lock (sync)
                {
                    startPosition = Math.Max(0, Math.Min(value, Duration));
                    completeQueued = false;
                    if (clock.IsRunning)
                        clock.Restart();
                    else
                        clock.Reset();
                }
            }
        }

        /// <summary>
        /// Seeks to the timestamp of the first packet at or after the byte offset.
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
                Position = (timestamp - firstTimestamp) / 90000.0;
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
                    clock.Restart();
            }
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
                    return 0;
                uint[] e = events.Dequeue();
                param1 = e[1];
                param2 = e[2];
                return (int)e[0];
            }
        }

        private void Tick(object state)
        {
            bool notify = false;
            lock (sync)
            {
                if (timer == null)
                    return;
                if (growing || scannedLength == 0)
                    Scan();
                if (startPosition + clock.Elapsed.TotalSeconds > Duration)
                {
                    // The clock waits at the end of the data a live source holds so far.
                    startPosition = Duration;
                    clock.Restart();
                    if (!growing && !completeQueued)
                    {
                        events.Enqueue(new uint[] { EC_COMPLETE, 0, 0 });
                        completeQueued = notify = true;
                    }
                }
                if (!sizeQueued && Info.Width > 0)
                {
                    events.Enqueue(new uint[] { EC_VIDEO_SIZE, 0, (uint)((Info.Width << 16) | Info.Height) });
                    sizeQueued = notify = true;
                }
            }
            if (notify)
                PostNotify();
        }

        /// <summary>
        /// Posts WM_GRAPH_NOTIFYEVENT to the window: PostMessage on Windows; under Mono the message
        /// is handed to the control's window procedure on its own thread.
        /// </summary>
        private void PostNotify()
        {
            if (notifyWindow == IntPtr.Zero)
                return;
            if (RuntimePlatform.IsWindows())
            {
                PostMessage(notifyWindow, WM_GRAPH_NOTIFYEVENT, IntPtr.Zero, IntPtr.Zero);
                return;
            }
            Control control = Control.FromHandle(notifyWindow);
            if (control == null || !control.IsHandleCreated || control.IsDisposed)
                return;
            IntPtr hwnd = notifyWindow;
            control.BeginInvoke((MethodInvoker)delegate
            {
                Message message = Message.Create(hwnd, WM_GRAPH_NOTIFYEVENT, IntPtr.Zero, IntPtr.Zero);
                control.WindowTarget.OnMessage(ref message);
            });
        }
    }
}
