/*
 * Declares the three cut positions and a callback reporting cut progress.
 */
namespace TelbeNor
{
    public enum CutType
    {
        CUT_BEFORE,
        CUT_AFTER,
        CUT_SPLIT_AB
                
    }

    public interface IVideoCutterProgress {
        bool CutterProgress(double percentage, bool complete);
    }
}
