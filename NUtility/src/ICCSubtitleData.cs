namespace NUtility {
    /*
     * Interface that can be implemented to provice live CC graphics data via bitmap
     */
    public interface ICCSubtitleData {
        /// <summary>
        /// Takes the bitmap holding the current CC graphics.
        /// </summary>
        bool UpdateCCBitmap(System.Drawing.Bitmap bitmap);
    }
}
