/*
 * Wraps an HD analog capture graph and its frame grabber. The shorter BuildGraph and
 * ConfigureH264Pin overloads only fill fixed defaults and forward to fuller overloads: -1 with
 * IntPtr.Zero, and zeros.
 */
using System;
using System.Drawing;

namespace Native
{
    public partial class AnalogHDRecorder : NUtility.IEventNotification
    {
        protected unsafe IGraphBuilder* pGB;
        protected string crossbarFilter;
        protected string captureFilterName;
        protected string encoderFilterName;
        protected unsafe AnalogFrameGrab* m_pAnalogFrameGrab;
        protected bool m_needToReleaseEventListener;
        protected bool m_isHDPVR60;
        protected int fps;

        public bool BuildGraph(string crossbarFilter, int deviceInstance, int inputSource, out string message)
        {
            return BuildGraph(crossbarFilter, deviceInstance, inputSource, -1, IntPtr.Zero, out message);
        }

        public unsafe Bitmap GetWebcamFrame()
        {
            // The field is copied once, so the null test and the call see the same pointer; frames
            // are null until a grabber exists.
            AnalogFrameGrab* frameGrab = m_pAnalogFrameGrab;
            if (frameGrab != null)
            {
                return Module1.GetAnalogFrame(frameGrab);
            }
            return null;
        }

        private unsafe void ConfigureH264Pin(IBaseFilter* pEncoderFilter)
        {
            ConfigureH264Pin(pEncoderFilter, 0, 0, 0d);
        }
    }
}
