using System;

namespace Native
{
    /// <summary>
    /// The window the renderer draws into (the DirectShow stand-in's VideoSurface over the window
    /// AddRendererToGraph was given).
    /// </summary>
    internal partial class VideoRenderer
    {
        private VideoSurface surface;

        protected unsafe VideoSurface Surface
        {
            get
            {
                if (surface == null && hwnd != null)
                {
                    surface = new VideoSurface((IntPtr)hwnd);
                }
                return surface;
            }
        }

        /// <summary>
        /// Fits the video to the whole window; the renderers that keep the source aspect correct it
        /// afterwards.
        /// </summary>
        public virtual void UpdateVideoWindowPosition()
        {
            if (Surface != null)
            {
                Surface.SetVideoArea(Surface.ClientArea);
            }
        }

        public void HideVideo()
        {
            if (Surface != null)
            {
                Surface.HideVideo();
            }
        }

        public virtual void Stop()
        {
            if (surface != null)
            {
                surface.Close();
                surface = null;
            }
        }
    }
}
