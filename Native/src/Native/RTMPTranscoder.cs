/*
 * Holds only a private graph-builder pointer; no members use it.
 */
namespace Native
{
    public class RTMPTranscoder
    {
        private unsafe IGraphBuilder* pGB;
    }
}
