/*
 * Holds only a graph-builder pointer, which the constructor sets to null.
 */
namespace Native
{
    public class ExtendRecorder
    {
        protected unsafe IGraphBuilder* pGB;

        public unsafe ExtendRecorder()
        {
            pGB = null;
        }
    }
}
