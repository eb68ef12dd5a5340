/*
 * Declares only a protected graph-builder pointer for derived types.
 */
namespace Native
{
    public class ScreenRecorder
    {
        protected unsafe IGraphBuilder* pGB;
    }
}
