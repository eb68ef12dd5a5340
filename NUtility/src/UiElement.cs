/*
 * Holds one named bitmap with its relative rectangle, alpha, refresh flag and two untyped slots,
 * and on Dispose releases the bitmap and any disposable internals.
 */
using System;
using System.Drawing;

namespace NUtility
{
    public class UiElement : IDisposable
    {
        public RectangleF relativeRect;
        public String name;
        public Bitmap image;
        public UInt32 alpha;
        public Boolean forceRefresh;
        public Object internals;
        public Object overrides;

        public UiElement(String name, RectangleF rect, Bitmap image, UInt32 alpha)
        {
            this.name = name;
            this.relativeRect = rect;
            this.image = image;
            this.alpha = alpha;
            this.forceRefresh = false;
        }

        public UiElement(String name, RectangleF rect, Bitmap image)
        {
            this.name = name;
            this.relativeRect = rect;
            this.image = image;
            // This constructor gives the same result as the four-argument one called with alpha
            // 255.
            this.alpha = 255;
            this.forceRefresh = false;
        }

        /// <summary>
        /// Allows the relative rect to be changed for live df
        /// </summary>
        public void SetRect(RectangleF rect)
        {
            // SetRect, the rect property and the public relativeRect field all read or write the
            // same value.
            this.relativeRect = rect;
        }

        /// <summary>
        /// Gets the relative rect as live df
        /// </summary>
        public RectangleF rect
        {
            get
            {
                return this.relativeRect;
            }
        }

        #region IDisposable Members
        public void Dispose()
        {
            if (this.image != null)
            {
                this.image.Dispose();
                // Each released object is set to null, so a second Dispose call skips it rather
                // than disposing it again.
                this.image = null;
            }

            // Only internals is released here, and only when it implements IDisposable; overrides
            // is left untouched.
            if (this.internals != null && this.internals is IDisposable)
            {
                ((IDisposable)this.internals).Dispose();
                this.internals = null;
            }
        }
        #endregion
    }
}
