// Stand-in for what the video renderers (EVR, VMR7/9, overlay, madVR) draw into the window they are
// given. No video is decoded: the video rectangle is painted black while the video shows, and the
// OSD image is drawn over the window with the renderer's clear colour transparent and its alpha.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Native
{
    internal class VideoSurface
    {
        private readonly Control control;
        private Rectangle videoArea;
        private bool videoVisible = true;
        private Bitmap osd;
        private ImageAttributes osdAttributes;

        public VideoSurface(IntPtr hwnd)
        {
            control = hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
            if (control != null)
            {
                videoArea = control.ClientRectangle;
                control.Paint += Paint;
            }
        }

        public Rectangle ClientArea
        {
            get { return control == null ? Rectangle.Empty : control.ClientRectangle; }
        }

        public void SetVideoArea(Rectangle area)
        {
            lock (this)
            {
                videoArea = area;
                videoVisible = true;
            }
            Invalidate();
        }

        public void HideVideo()
        {
            lock (this)
            {
                videoVisible = false;
            }
            Invalidate();
        }

        /// <summary>
        /// Shows the image (null removes it); pixels of clearColor are left out.
        /// </summary>
        public void SetOSD(Bitmap image, Color clearColor, float alpha)
        {
            lock (this)
            {
                if (osd != null)
                {
                    osd.Dispose();
                }
                osd = image;
                osdAttributes = new ImageAttributes();
                osdAttributes.SetColorKey(clearColor, clearColor);
                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix33 = alpha;
                osdAttributes.SetColorMatrix(matrix);
            }
            Invalidate();
        }

        public void Close()
        {
            SetOSD(null, Color.Empty, 1f);
            HideVideo();
            if (control != null)
            {
                control.Paint -= Paint;
            }
        }

        private void Paint(object sender, PaintEventArgs e)
        {
            lock (this)
            {
                if (videoVisible)
                {
                    e.Graphics.FillRectangle(Brushes.Black, videoArea);
                }
                if (osd != null)
                {
                    Rectangle area = control.ClientRectangle;
                    e.Graphics.DrawImage(osd, area, 0, 0, osd.Width, osd.Height, GraphicsUnit.Pixel, osdAttributes);
                }
            }
        }

        private void Invalidate()
        {
            if (control == null || !control.IsHandleCreated || control.IsDisposed)
            {
                return;
            }
            if (control.InvokeRequired)
            {
                control.BeginInvoke((MethodInvoker)control.Invalidate);
            }
            else
            {
                control.Invalidate();
            }
        }
    }
}
