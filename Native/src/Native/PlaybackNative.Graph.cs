using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NUtility;

namespace Native
{
    /// <summary>
    /// Building and driving the playback graph (the DirectShow stand-in FilterGraph behind pGB).
    /// </summary>
    public partial class PlaybackNative : IDVBSubtitleData, ICCSubtitleData
    {
        private unsafe FilterGraph Graph
        {
            get { return (FilterGraph)Module1.Target(pGB); }
        }

        /// <summary>
        /// Transport streams go through PlayVideoFileTS; reason tells why a file cannot be played.
        /// </summary>
        public bool PlayVideoFile(IntPtr hwndIntPtr, string file, out string reason)
        {
            if (file.EndsWith(".ts", StringComparison.OrdinalIgnoreCase))
            {
                return PlayVideoFileTS(hwndIntPtr, file, out reason);
            }
            inProgressRecording = false;
            return BuildGraph(hwndIntPtr, file, false, out reason);
        }

        /// <summary>
        /// uri is "LIVE&amp;" and a file a capture is still writing, or a finished file or http URL.
        /// </summary>
        public bool PlayLiveStream(IntPtr hwndIntPtr, string uri, int serviceType, out string reason)
        {
            bool live = uri.StartsWith("LIVE&");
            if (live)
            {
                inProgressRecording = true;
            }
            return BuildGraph(hwndIntPtr, uri.Replace("LIVE&", ""), live, out reason);
        }

        private unsafe bool BuildGraph(IntPtr hwndIntPtr, string source, bool live, out string reason)
        {
            ReleaseGraph();
            currentFileName = source;
            hwnd = (HWND__*)hwndIntPtr.ToPointer();
            FilterGraph graph = new FilterGraph();
            if (!graph.Open(source, live, out reason))
            {
                renderDemuxFailureMessage = reason;
                Logger.Debug("Unable to play " + source + ": " + reason);
                return false;
            }
            pGB = (IGraphBuilder*)Module1.Pin(graph);
            LoadSkipMap(source);
            graph.SetNotifyWindow(hwndIntPtr);
            AddVideoRenderer();
            graph.Run();
            videoRenderer.PostRun();
            GetCurrentMetadata();
            return true;
        }

        /// <summary>
        /// The "file:timing.info" lines "ms,byteOffset" of a recording: the byte offset of each
        /// whole second, used by SetPosition.
        /// </summary>
        private void LoadSkipMap(string source)
        {
            skipmap = new SortedDictionary<int, ulong>();
            timingInfoDuration = 0;
            timingInfoLength = 0;
            if (!File.Exists(source + ":timing.info"))
            {
                return;
            }
            using (StreamReader reader = new StreamReader(new FileStream(source + ":timing.info", FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] entry = line.Split(',');
                    if (entry.Length != 2)
                    {
                        continue;
                    }
                    timingInfoDuration = uint.Parse(entry[0]);
                    timingInfoLength = ulong.Parse(entry[1]);
                    if (!skipmap.ContainsKey((int)(timingInfoDuration / 1000)))
                    {
                        skipmap[(int)(timingInfoDuration / 1000)] = timingInfoLength;
                    }
                }
            }
        }

        /// <summary>
        /// The video codec and picture size found so far, e.g. "MPEG2 720x576".
        /// </summary>
        public string GetCurrentMetadata()
        {
            FilterGraph graph = Graph;
            if (graph == null)
            {
                return "";
            }
            TransportStreamInfo info = graph.Info;
            lastVideoPID = info.VideoPid;
            isH264 = info.StreamType == 0x1B;
            isHEVC = info.StreamType == 0x24;
            videoCodec = info.VideoPid < 0 ? null : isH264 ? "H264" : isHEVC ? "HEVC" : "MPEG2";
            return videoCodec == null ? "" : videoCodec + " " + info.Width + "x" + info.Height;
        }

        public void SwitchToStream(string path)
        {
            FilterGraph graph = Graph;
            if (graph != null)
            {
                currentFileName = path;
                graph.SwitchSource(path);
            }
        }

        /// <summary>
        /// Takes the next graph event: 1 when the source has played to its end, 0x8101 (from the
        /// demultiplexer) and 0x8201 (from the video renderer) with p2 = (width &lt;&lt; 16) | height
        /// when the picture size is known, 0 when there is none.
        /// </summary>
        public int GetEventCode(out uint p1, out uint p2)
        {
            p1 = 0;
            p2 = 0;
            FilterGraph graph = Graph;
            if (graph == null)
            {
                return 0;
            }
            int code = graph.GetEvent(out p1, out p2);
            if (code == FilterGraph.EC_VIDEO_SIZE && videoRenderer != null)
            {
                GetCurrentMetadata();
                videoRenderer.StoreAspect(graph.Info.AspectX, graph.Info.AspectY);
                videoRenderer.UpdateVideoWindowPosition();
            }
            return code;
        }

        public void Stop()
        {
            EventBus.GetInstance().RemoveListener(this);
            ReleaseGraph();
        }

        private unsafe void ReleaseGraph()
        {
            if (videoRenderer != null)
            {
                videoRenderer.Stop();
                videoRenderer = null;
            }
            if (pGB != null)
            {
                Graph.Stop();
                Module1.Free(pGB);
                pGB = null;
            }
        }

        public void Play()
        {
            FilterGraph graph = Graph;
            if (graph != null)
            {
                graph.Run();
                videoRenderer.Play();
                paused = false;
            }
        }

        public void Pause()
        {
            FilterGraph graph = Graph;
            if (graph != null)
            {
                graph.Pause();
                videoRenderer.Pause();
                paused = true;
            }
        }

        public double GetPosition()
        {
            FilterGraph graph = Graph;
            return graph == null ? 0 : graph.Position;
        }

        /// <summary>
        /// Seeks to the byte offset the skip map gives for that second, else to the time itself.
        /// </summary>
        public void SetPosition(double position)
        {
            FilterGraph graph = Graph;
            if (graph == null)
            {
                return;
            }
            ulong offset;
            if (skipmap != null && skipmap.TryGetValue((int)position, out offset))
            {
                graph.SeekToOffset((long)offset);
            }
            else
            {
                graph.Position = position;
            }
        }

        /// <summary>
        /// From the stream's timestamps; the timing info's last second when they give none.
        /// </summary>
        public double GetDuration()
        {
            FilterGraph graph = Graph;
            double duration = graph == null ? 0 : graph.Duration;
            if (duration <= 0 && timingInfoDuration > 0)
            {
                duration = timingInfoDuration / 1000.0;
            }
            return duration;
        }

        public void SetMute(bool mute)
        {
            FilterGraph graph = Graph;
            if (graph != null && mute != isMuted)
            {
                if (mute)
                {
                    lastVolumePercentage = graph.Volume;
                    graph.Volume = 0;
                }
                else
                {
                    graph.Volume = lastVolumePercentage;
                }
            }
            isMuted = mute;
        }

        public bool EnableDVBSubtitles(int pid)
        {
            FilterGraph graph = Graph;
            return graph != null && graph.SelectSubtitlePid(pid);
        }

        /// <summary>
        /// The next PES packet of the subtitle PID the demultiplexer collected, or null.
        /// </summary>
        public byte[] GetDVBSubtitlePES()
        {
            FilterGraph graph = Graph;
            return graph == null ? null : graph.TakeSubtitlePES();
        }

        /// <summary>
        /// Draws the decoder's closed captions into the bitmap; true when they changed.
        /// </summary>
        public bool UpdateCCBitmap(Bitmap bitmap)
        {
            FilterGraph graph = Graph;
            return graph != null && graph.DrawCaptions(bitmap);
        }

        /// <summary>
        /// "VIDEO_WINDOW_RESIZED" on the event bus fits the video to its window again.
        /// </summary>
        public void Notify(string eventName, object eventArg)
        {
            if (eventName == "VIDEO_WINDOW_RESIZED")
            {
                HandleWindowResize();
            }
        }
    }
}
