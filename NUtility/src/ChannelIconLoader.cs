/*
 * Declares two operations that each take a file name: Load, which returns an object, and SVG2PNG.
 */
namespace NUtility
{
  public interface ChannelIconLoader
  {
    object Load(string filename);

    void SVG2PNG(string filename);
  }
}
