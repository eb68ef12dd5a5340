namespace Native
{
    /// <summary>
    /// Only the graph pointer field is shown for this type.
    /// </summary>
    public class BroadcastHelper
    {
        private unsafe IGraphBuilder* pGB;
    }
}
