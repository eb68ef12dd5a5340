/*
 * Pairs a named SkiaSharp bitmap with a relative rectangle, an alpha value and a forceRefresh
 * flag. It owns the bitmap and any disposable internals, and releases both in Dispose.
 */
using SkiaSharp;
using System;
using System.Drawing;

namespace NUtility
{
    public class UiElement : System.IDisposable
    {
        public RectangleF relativeRect;
        public string name;
        public SKBitmap image;
        public uint alpha;
        /// <summary>
        /// The subtitle renderers set this after drawing into image.
        /// </summary>
        public bool forceRefresh = false;
        public object internals;
        public object overrides;
        public UiElement(string name, RectangleF rect, SKBitmap image, uint alpha)
        {
            this.name = name;
            relativeRect = rect;
            this.image = image;
            this.alpha = alpha;
            forceRefresh = false;
        }
        public UiElement(string name, RectangleF rect, SKBitmap image)
        {
            this.name = name;
            relativeRect = rect;
            this.image = image;
            // Without an explicit alpha the element is fully opaque (255).
            this.alpha = 255;
            forceRefresh = false;
        }

        public void SetRect(RectangleF rect)
        {
            relativeRect = rect;
        }

        public RectangleF rect
        {
            get
            {
                return relativeRect;
            }
        }
        /// <summary>
        /// Nulling image makes a second Dispose call skip it. Internals that are not IDisposable
        /// are left in place.
        /// </summary>
        public void Dispose()
        {
            if (this.image != null)
            {
                this.image.Dispose();
                this.image = null;
            }

            if (this.internals != null)
            {
                if (this.internals is System.IDisposable)
                {
                    ((System.IDisposable)this.internals).Dispose();
                    this.internals = null;
                }
            }
        }
    }
}
