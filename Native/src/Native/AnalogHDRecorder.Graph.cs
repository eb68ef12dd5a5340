using System;
using NUtility;

namespace Native
{
    /// <summary>
    /// The HD capture graph (the DirectShow stand-in's CaptureGraph behind pGB).
    /// </summary>
    public partial class AnalogHDRecorder
    {
        /// <summary>
        /// Builds the graph over the deviceInstance-th device whose crossbar filter has that name.
        /// </summary>
        public unsafe bool BuildGraph(string crossbarFilter, int deviceInstance, int inputSource, int audioSource, IntPtr previewWindow, out string message)
        {
            this.crossbarFilter = crossbarFilter;
            pGB = CaptureGraph.Build("HDPVR", crossbarFilter, deviceInstance, out message);
            if (pGB == null)
            {
                return false;
            }
            m_isHDPVR60 = crossbarFilter.Contains("HD PVR 60");
            ConfigureH264Pin(null);
            return true;
        }

        /// <summary>
        /// Zero values take the bitrate the HD PVR settings hold and the device's frame rate.
        /// </summary>
        private unsafe void ConfigureH264Pin(IBaseFilter* pEncoderFilter, int bitrate, int peakBitrate, double frameRate)
        {
            if (bitrate == 0)
            {
                bitrate = SettingsHelper.GetInstance().GetSetting("/Settings/HDPVR/Mode1080i/Bitrate", 6500000);
            }
            fps = frameRate > 0 ? (int)frameRate : m_isHDPVR60 ? 60 : 30;
            CaptureGraph.Configure(pGB, bitrate, fps);
        }

        /// <summary>
        /// The stand-in device has one picture for every input, so there is nothing to route.
        /// </summary>
        public unsafe bool Tune(string tuningXml)
        {
            return pGB != null;
        }

        /// <summary>
        /// Starts the live stream into the file of liveUri ("LIVE&amp;" and a path), or moves it to
        /// that file.
        /// </summary>
        public unsafe bool Record(string liveUri)
        {
            string reason;
            return CaptureGraph.Record(pGB, "live", liveUri, out reason);
        }

        public unsafe bool Record2(string file)
        {
            string reason;
            return CaptureGraph.Record(pGB, "record2", file, out reason);
        }

        public unsafe void StopRecord2()
        {
            CaptureGraph.StopRecord(pGB, "record2");
        }

        public unsafe void Stop()
        {
            CaptureGraph.Release(pGB);
            pGB = null;
        }

        /// <summary>
        /// No event on the bus concerns the capture graph.
        /// </summary>
        public void Notify(string eventName, object eventArg)
        {
        }
    }
}
