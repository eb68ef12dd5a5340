using System.Collections.Generic;

namespace Native
{
    public class HDHomeRunCapture
    {
        protected unsafe IGraphBuilder* pGB;
        protected string currentTuning;

        /// <summary>
        /// Builds the graph over the HDHomeRun tuner of that name.
        /// </summary>
        public unsafe bool BuildGraph(string deviceName, out string message)
        {
            pGB = CaptureGraph.Build("HDHomeRun", deviceName, 0, out message);
            return pGB != null;
        }

        /// <summary>
        /// Streams into target (a file, or "LIVE&amp;" and a file), or moves the stream to it.
        /// </summary>
        public unsafe bool Record(string target, out string reason)
        {
            return CaptureGraph.Record(pGB, "stream", target, out reason);
        }

        public unsafe void Stop()
        {
            CaptureGraph.Release(pGB);
            pGB = null;
        }

        /// <summary>
        /// Tunes to the tuning's channel and service; false when the tuner has no such service.
        /// </summary>
        public unsafe bool Tune(string tuning)
        {
            currentTuning = tuning;
            return CaptureGraph.Tune(pGB, tuning);
        }

        /// <summary>
        /// The services found on the tuned channel.
        /// </summary>
        public unsafe List<TunerService> GetServices()
        {
            return CaptureGraph.Services(pGB);
        }

        /// <summary>
        /// The tunings of the channels of the device's channel map.
        /// </summary>
        public List<string> GetChannels()
        {
            return CaptureGraph.Channels();
        }
    }
}
