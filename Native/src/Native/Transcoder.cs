/*
 * Holds only a private graph-builder pointer; no members use it.
 */
namespace Native
{
    public class Transcoder
    {
        private unsafe IGraphBuilder* pGB;
    }
}
