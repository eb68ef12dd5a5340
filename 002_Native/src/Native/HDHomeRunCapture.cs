namespace Native
{
    public class HDHomeRunCapture
    {
        protected unsafe IGraphBuilder* pGB;
        protected string currentTuning;

        public bool Tune(string tuning)
        {
            // Always reports success without storing the tuning string.
            return true;
        }
    }
}
