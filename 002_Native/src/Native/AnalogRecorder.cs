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

        private unsafe bool AttachHardTSEncoder(IBaseFilter* pCaptureFilter, out string message)
        {
            // Always reports success with a null message, so callers cannot rely on the message
            // being set.
            message = null;
            return true;
        }
    }
}
