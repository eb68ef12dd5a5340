/*
 * Base for the video renderers: it keeps the aspect mode, paused flag, zoom, OSD alpha and window
 * handle that subclasses read. Two factories pick a subclass from a settings string, one for
 * normal playback and one for DVD. Aspect changes go through the virtual
 * UpdateVideoWindowPosition, so a subclass override can follow each reposition with
 * CorrectVideoAspectRatio using the ratio saved by StoreAspect. OSD images are pushed to Surface
 * with a clear color built from GetClearColor and the configured alpha.
 */
using System;
using System.Drawing;
using System.Globalization;
using NUtility;

namespace Native
{
    internal partial class VideoRenderer
    {
        protected int aspectX;
        protected int aspectY;
        protected float alpha;
        protected string aspectRatioMode;
        protected unsafe IGraphBuilder* pGB;
        protected bool paused;
        protected bool lockedAspectRatio;
        protected float zoomPercentage;
        protected unsafe HWND__* hwnd;

        protected unsafe VideoRenderer(IGraphBuilder* pGB)
        {
            this.pGB = pGB;
            paused = false;
            aspectRatioMode = "Auto";
            aspectX = 1;
            aspectY = 1;
            zoomPercentage = 0f;
            lockedAspectRatio = false;
            // Parsed with the invariant culture, so "0.75" reads the same under any locale; a
            // non-numeric setting makes Convert.ToSingle throw.
            alpha = Convert.ToSingle(SettingsHelper.GetInstance().GetSetting("/Settings/Renderers/OSDTransparency", "0.75"), NumberFormatInfo.InvariantInfo);
        }

        protected unsafe bool Convert24Image(byte* p32Img, byte* p24Img, uint dwSize32)
        {
            if (p32Img == null || p24Img == null || dwSize32 == 0)
            {
                return false;
            }

            byte* source = p32Img;
            // The target starts at the last byte of a buffer of dwSize32 * 3 / 4 bytes and moves
            // backwards. Each 4-byte pixel keeps its first three bytes in their order but lands in
            // reverse pixel order: with dwSize32 = 8, pixel 0 fills bytes 3 to 5 and pixel 1 fills
            // bytes 0 to 2.
            byte* target = p24Img + (dwSize32 * 3 / 4) - 1;
            // Any trailing bytes past a multiple of 4 are ignored. For example, dwSize32 = 10
            // converts 2 pixels into bytes 1 to 6 and leaves byte 0 unwritten.
            for (uint remaining = dwSize32 / 4; remaining > 0; remaining--)
            {
                byte first = source[0];
                byte second = source[1];
                byte third = source[2];
                source += 4;

                *target-- = third;
                *target-- = second;
                *target-- = first;
            }
            return true;
        }

        public static unsafe VideoRenderer CreateVideoRendererHelper(IGraphBuilder* pGB)
        {
            // The match is exact: "VMR9 Custom" and "VMR9 FSE" both give the custom VMR9 class,
            // and any unmatched value falls back to EVR.
            string renderer = SettingsHelper.GetInstance().GetSetting("/Settings/Renderers/VideoRenderer", "EVR");
            if (renderer == "VMR9")
            {
                return new VideoRendererVMR9(pGB);
            }
            if (renderer == "VMR9 Custom")
            {
                return new VideoRendererVMR9Custom(pGB);
            }
            if (renderer == "VMR9 FSE")
            {
                return new VideoRendererVMR9Custom(pGB);
            }
            if (renderer == "VMR7")
            {
                return new VideoRendererVMR7(pGB);
            }
            if (renderer == "Overlay")
            {
                return new VideoRendererOverlay(pGB);
            }
            if (renderer == "madVR")
            {
                return new VideoRendererMadVR(pGB);
            }
            return new VideoRendererEVR(pGB);
        }

        public static unsafe VideoRenderer CreateDVDVideoRendererHelper(IGraphBuilder* pGB)
        {
            // Uses a separate setting key and matches "MadVR" with a capital M.
            string renderer = SettingsHelper.GetInstance().GetSetting("/Settings/Renderers/DVDVideoRenderer", "EVR");
            if (renderer == "VMR9")
            {
                return new VideoRendererVMR9(pGB);
            }
            if (renderer == "VMR9 Custom")
            {
                return new VideoRendererVMR9Custom(pGB);
            }
            if (renderer == "VMR9 FSE")
            {
                return new VideoRendererVMR9Custom(pGB);
            }
            if (renderer == "VMR7")
            {
                return new VideoRendererVMR7(pGB);
            }
            if (renderer == "Overlay")
            {
                return new VideoRendererOverlay(pGB);
            }
            if (renderer == "MadVR")
            {
                return new VideoRendererMadVR(pGB);
            }
            return new VideoRendererEVR(pGB);
        }

        public virtual void PostRun()
        {
        }

        public virtual unsafe void AddRendererToGraph(HWND__* hwnd, int pins)
        {
            this.hwnd = hwnd;
        }

        public virtual unsafe void ShowOSD(HBITMAP__* hbitmap)
        {
            if (Surface != null)
            {
                // A copy of the image is kept, as the caller deletes the bitmap handle.
                uint clear = GetClearColor();
                // Only the low three bytes of the clear color are used and alpha is forced to 255:
                // 0xFF030201 gives ARGB (255, 3, 2, 1).
                Surface.SetOSD(Image.FromHbitmap((IntPtr)hbitmap), Color.FromArgb(255, (int)(clear >> 16) & 0xFF, (int)(clear >> 8) & 0xFF, (int)clear & 0xFF), alpha);
            }
        }

        public virtual void HideOSD()
        {
            if (Surface != null)
            {
                Surface.SetOSD(null, Color.Empty, alpha);
            }
        }

        public virtual uint GetClearColor()
        {
            return 0xFF030201u;
        }

        public virtual void ToggleAspectRatio()
        {
        }

        public virtual void SetAspectRatio(string aspectRatioName)
        {
            aspectRatioMode = aspectRatioName;
            // The virtual call lets subclasses that override it re-apply aspect correction after
            // the mode changes.
            UpdateVideoWindowPosition();
        }

        public virtual string GetAspectRatioName()
        {
            return aspectRatioMode;
        }

        public virtual void Pause()
        {
            paused = true;
        }

        public virtual void Play()
        {
            paused = false;
        }

        /// <summary>
        /// In "Auto" mode the video takes the largest rectangle of the source ratio centred in the
        /// window; e.g. 16:9 in a 400x400 window gives 400x225 at y = 87.
        /// </summary>
        public virtual void CorrectVideoAspectRatio(int sourceRatioX, int sourceRatioY)
        {
            // Non-positive ratios return early, which also keeps the divisions below from dividing
            // by zero.
            if (Surface == null || aspectRatioMode != "Auto" || sourceRatioX <= 0 || sourceRatioY <= 0)
            {
                return;
            }
            Rectangle window = Surface.ClientArea;
            int width = window.Width;
            // The width is fitted first and the height is clamped if it overflows. For 4:3 in a
            // 400x225 window: 300 exceeds 225, so height is 225, width is 300 and x is 50. Integer
            // division truncates.
            int height = window.Width * sourceRatioY / sourceRatioX;
            if (height > window.Height)
            {
                height = window.Height;
                width = window.Height * sourceRatioX / sourceRatioY;
            }
            Surface.SetVideoArea(new Rectangle(window.X + (window.Width - width) / 2, window.Y + (window.Height - height) / 2, width, height));
        }

        public virtual unsafe void CaptureFrame(char* pszFilename)
        {
        }

        /// <summary>
        /// Defaults are 1:1; subclasses pass these values to CorrectVideoAspectRatio when
        /// repositioning.
        /// </summary>
        public void StoreAspect(int x, int y)
        {
            aspectX = x;
            aspectY = y;
        }
    }
}
