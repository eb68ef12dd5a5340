using SkiaSharp;

namespace NLite.Subtitles
{
    /// <summary>
    /// Live closed-caption graphics for CCSubtitleRenderer.
    /// </summary>
    public interface ICCSubtitleData
    {
        /// <summary>
        /// Draws the current captions into the bitmap; true when they changed.
        /// </summary>
        bool UpdateCCBitmap(SKBitmap bitmap);
    }
}
