/*
 * A borderless overlay that shows a Skia bitmap stretched over its child drawing surface without
 * taking focus, and forwards mouse input to the main form. SetImage stores a private copy under a
 * lock and forces a repaint. The paint handler clears the surface and draws that copy under the
 * same lock. Hiding the form drops the stored image.
 */
using System;
using System.Windows.Forms;
using SkiaSharp;
using SkiaSharp.Views.Desktop;

namespace NLite
{
    public partial class OSDForm : Form
    {
        /// <summary>
        /// Owned copy made by SetImage, which disposes the previous one before replacing it.
        /// </summary>
        public SKBitmap osdImage;
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int MA_NOACTIVATE = 3;
        private const int WM_MOUSEHWHEEL = 526;
        private int screenCount;

        public OSDForm()
        {
            InitializeComponent();
        }

        private void OSDForm_Load(object sender, EventArgs e)
        {
            // The paint handler is attached only once the form loads, so nothing is drawn before
            // then.
            skControl.PaintSurface += this.SkControl_PaintSurface; ;

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            
            if (!this.Visible)
            {
                osdImage = null;
            }
        }


        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                int WS_EX_NOACTIVATE = 0x08000000;
                cp.ExStyle |= WS_EX_NOACTIVATE;
                return cp;
            }
        }



        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSEACTIVATE)
            { // MouseActive
                // Answering MA_NOACTIVATE keeps a click from activating this overlay; the main
                // form is activated instead.
                m.Result = (IntPtr)MA_NOACTIVATE;  // MouseActive and Activate is Control
                MainForm.GetInstance().Activate();
                return;
            }

            if (m.Msg == WM_MOUSEHWHEEL)
            {
                // The high word of WParam is a signed delta, and the arithmetic shift keeps the
                // sign: WParam 0xFF880000 gives -120.
                int xDelta = (int)(long)m.WParam >> 16;
                MainForm.GetInstance().OnMouseHorizontalWheel(xDelta);
                return;
            }

            base.WndProc(ref m);
        }

        public void SetImage(SKBitmap bitmap)
        {
            lock (this)
            {
                // The old copy is disposed even when the new bitmap is null, so passing null
                // clears the overlay.
                if (osdImage != null)
                {
                    osdImage.Dispose();
                }

                if (bitmap == null)
                {
                    osdImage = null;
                    skControl.Invalidate();
                    return;
                }

                // must copy, otherwise exception still thrown ("object currently in use elsewhere" in SKControl)
                osdImage = bitmap.Copy();
                skControl.Invalidate();
                // Refresh repaints at once rather than waiting for the queued paint.
                skControl.Refresh();
            }
        }

        private void SkControl_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            if (osdImage ==  null)
            {
                e.Surface.Canvas.Clear();
                return;
            }

            e.Surface.Canvas.Clear();
            lock (this)
            {
                // The image is stretched to the control's current size, so its aspect ratio is not
                // kept.
                e.Surface.Canvas.DrawBitmap(osdImage, new SKRect(0, 0, skControl.Width, skControl.Height));
            }
        }

        private void OSDForm_MouseMove(object sender, MouseEventArgs e)
        {
            MainForm.GetInstance().TriggerMouseMove(e);
        }


        private void Form_MouseClick(object sender, MouseEventArgs e)
        {
            MainForm.GetInstance().TriggerMouseClick(e);

        }

        private void Form_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            MainForm.GetInstance().TriggerMouseDoubleClick(e);
        }
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }
    }
}
