/*
 * Declares a class whose only state is a private graph builder pointer.
 */
namespace Native
{
    public class BroadcastHelper
    {
        private unsafe IGraphBuilder* pGB;
    }
}
