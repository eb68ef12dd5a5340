using System.Drawing;

namespace Native
{
    public class AnalogRecorder
    {
        protected unsafe IGraphBuilder* pGB;
        protected string muxFilter;
        protected string tvTunerFilter;
        protected string crossbarFilter;
        protected string captureFilter;
        protected string encoderFilter;
        protected string currentTuning;
        protected int deviceInstance;
        protected bool radioMode;
        protected unsafe AnalogFrameGrab* m_pAnalogFrameGrab;

        /// <summary>
        /// Both pointers start null so later null checks can tell that no graph or frame grabber
        /// exists yet.
        /// </summary>
        public unsafe AnalogRecorder()
        {
            pGB = null;
            m_pAnalogFrameGrab = null;
        }

        public unsafe Bitmap GetWebcamFrame()
        {
            AnalogFrameGrab* frameGrab = m_pAnalogFrameGrab;
            if (frameGrab != null)
            {
                return Module1.GetAnalogFrame(frameGrab);
            }
            // Null means no frame grabber is attached, not an error.
            return null;
        }

        /// <summary>
        /// Builds the capture graph over the deviceInstance-th capture device of that name.
        /// </summary>
        public unsafe bool BuildGraph(string captureFilter, int deviceInstance, out string message)
        {
            this.captureFilter = captureFilter;
            this.deviceInstance = deviceInstance;
            pGB = CaptureGraph.Build("Analog", captureFilter, deviceInstance, out message);
            if (pGB == null)
            {
                return false;
            }
            // The device hands over a transport stream, like a card with a hardware TS encoder.
            return AttachHardTSEncoder(null, out message);
        }

        public unsafe bool Tune(string tuning)
        {
            currentTuning = tuning;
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

        /// <summary>
        /// Records to a second file while the live stream goes on.
        /// </summary>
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

        private unsafe bool AttachHardTSEncoder(IBaseFilter* pCaptureFilter, out string message)
        {
            // Always reports success with a null message, so callers cannot rely on the message
            // being set.
            message = null;
            return true;
        }
    }
}
