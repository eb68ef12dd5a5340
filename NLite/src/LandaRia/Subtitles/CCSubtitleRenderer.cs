/*
 * Shows closed captions by letting ccDataSource draw into a 640x480 bitmap held in a single
 * UiElement. SetStreamPosition polls the source at most once every 100 ms. A successful update
 * marks the element for refresh and records the time. When nothing new arrives for more than 2900
 * ms after the last update, the bitmap is cleared.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

namespace LandaRia.Subtitles
{
    public class CCSubtitleRenderer : SubtitleRenderer
    {
	    private DateTime updated = DateTime.MinValue;
	    NLite.Subtitles.ICCSubtitleData ccDataSource = null;
        private DateTime lastCheck = DateTime.Now;
        NUtility.UiElement uiElement = null;
        SKColor transparentColor;

        public CCSubtitleRenderer(NLite.Subtitles.ICCSubtitleData ccDataSource, SKColor transparentColor)
        {
            this.ccDataSource = ccDataSource;
            this.transparentColor = transparentColor;
            this.uiElement = new NUtility.UiElement("CC", new System.Drawing.RectangleF(0, 0, 100, 100), new SKBitmap(640, 480, false));
        }
        public override void Dispose()
        {
            base.Dispose();
            if (this.uiElement != null)
            {
                this.uiElement.Dispose();
            }
            this.uiElement = null;
        }
        public override string SetStreamPosition(double position)
        {
            if ((DateTime.Now - this.lastCheck).TotalMilliseconds > 100)
            {
                this.lastCheck = DateTime.Now;
                if (this.ccDataSource.UpdateCCBitmap(this.uiElement.image))
                {
                    this.uiElement.forceRefresh = true;
                    this.updated = DateTime.Now;
                }
                else if (this.updated != DateTime.MinValue && this.updated.AddMilliseconds(2900) < DateTime.Now)
                {
                    this.Clear();
                    // Clear stamps updated with the current time. Setting MinValue afterwards
                    // stops the 2900 ms check from clearing again until a new bitmap arrives.
                    this.updated = DateTime.MinValue;
                }
		    }
            // Returns the time of the last redraw or clear as text, or the text of
            // DateTime.MinValue after a timed clear.
            return Convert.ToString(this.updated);
        }
        public override List<NUtility.UiElement> GetRenderList()
        {
            return new List<NUtility.UiElement>(new NUtility.UiElement[] { this.uiElement });
        }
        public override void Clear()
        {
            using (SKCanvas canvas = new SKCanvas(this.uiElement.image))
            {
                canvas.Clear(SKColors.Transparent);
            }
            this.uiElement.forceRefresh = true;
            this.updated = DateTime.Now;
        }
    }
}
