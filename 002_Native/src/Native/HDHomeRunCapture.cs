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

        public bool Tune(string tuning)
        {
            // Always reports success without storing the tuning string.
            return true;
        }
    }
}
