// Stands in for SKControl and SKPaintSurfaceEventArgs of SkiaSharp.Views.WindowsForms, which the
// package registry does not serve: a control that hands its owner an SKSurface of its own size in
// PaintSurface and then shows what was drawn. Pixels left transparent show the control's BackColor.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SkiaSharp.Views.Desktop
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        private readonly SKSurface surface;

        public SKPaintSurfaceEventArgs(SKSurface surface)
        {
            this.surface = surface;
        }

        public SKSurface Surface
        {
            get { return surface; }
        }
    }

    public class SKControl : Control
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public SKControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Width <= 0 || Height <= 0)
            {
                return;
            }
            using (Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb))
            {
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                SKImageInfo info = new SKImageInfo(Width, Height, SKColorType.Bgra8888, SKAlphaType.Premul);
                using (SKSurface surface = SKSurface.Create(info, data.Scan0, data.Stride))
                {
                    if (PaintSurface != null)
                    {
                        PaintSurface(this, new SKPaintSurfaceEventArgs(surface));
                    }
                    surface.Canvas.Flush();
                }
                bitmap.UnlockBits(data);
                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }
    }
}
