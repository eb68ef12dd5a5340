/*
 * Internal image kind with three values: Unknown, Bitmap and Metafile, numbered 0 to 2.
 */
namespace NUtility {
    internal enum GdipImageTypeEnum { Unknown, Bitmap, Metafile };
}
