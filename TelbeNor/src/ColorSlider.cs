/*
 * A custom-painted slider whose state is the minimum, maximum and value integers plus a rounding
 * step. Painting maps the value to the thumb's left edge with ThumbLeft, and mouse input maps an x
 * position back to a value with ValueAt; both use the same track, the client width less
 * ThumbWidth. Every user action goes through ScrollTo, which rounds to the step, clamps through
 * the Value setter and then raises Scroll with the stored value. The colour, corner and change
 * properties are plain fields read at paint or input time, so setting them does not repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TelbeNor
{
    /// <summary>
    /// A horizontal slider drawn in the given colours: a bar, its elapsed part up to the thumb,
    /// and the thumb. The mouse, wheel and keys move it and raise Scroll; setting Value does not.
    /// </summary>
    public class ColorSlider : Control
    {
        /// <summary>
        /// Thumb width in pixels; half of it insets the bar at each end, so the thumb's centre
        /// reaches both ends of the bar.
        /// </summary>
        private const int ThumbWidth = 11;
        private int minimum = 0;
        private int maximum = 100;
        private int value = 0;
        /// <summary>
        /// Rounding unit applied by ScrollTo; 1 until Set100Step.
        /// </summary>
        private int step = 1;
        private Color barInnerColor;
        private Color barOuterColor;
        private Color barPenColor;
        private Color elapsedInnerColor;
        private Color elapsedOuterColor;
        private Color thumbPenColor;
        private Size borderRoundRectSize;
        private Size thumbRoundRectSize;
        private bool drawSemitransparentThumb;
        private uint smallChange;
        private uint largeChange;

        public event ScrollEventHandler Scroll;

        public ColorSlider()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer makes OnPaint draw
            // everything off-screen, ResizeRedraw repaints on resize, and Selectable lets Focus in
            // OnMouseDown take focus so keys reach OnKeyDown.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            SmallChange = 1;
            LargeChange = 5;
            BarInnerColor = BarOuterColor = SystemColors.ControlDark;
            BarPenColor = ThumbPenColor = SystemColors.ControlText;
            ElapsedInnerColor = ElapsedOuterColor = SystemColors.Highlight;
            DrawSemitransparentThumb = true;
        }

        public Color BarInnerColor
        {
            get { return barInnerColor; }
            set { barInnerColor = value; }
        }

        public Color BarOuterColor
        {
            get { return barOuterColor; }
            set { barOuterColor = value; }
        }

        public Color BarPenColor
        {
            get { return barPenColor; }
            set { barPenColor = value; }
        }

        public Color ElapsedInnerColor
        {
            get { return elapsedInnerColor; }
            set { elapsedInnerColor = value; }
        }

        public Color ElapsedOuterColor
        {
            get { return elapsedOuterColor; }
            set { elapsedOuterColor = value; }
        }

        public Color ThumbPenColor
        {
            get { return thumbPenColor; }
            set { thumbPenColor = value; }
        }

        public Size BorderRoundRectSize
        {
            get { return borderRoundRectSize; }
            set { borderRoundRectSize = value; }
        }

        public Size ThumbRoundRectSize
        {
            get { return thumbRoundRectSize; }
            set { thumbRoundRectSize = value; }
        }

        public bool DrawSemitransparentThumb
        {
            get { return drawSemitransparentThumb; }
            set { drawSemitransparentThumb = value; }
        }

        public uint SmallChange
        {
            get { return smallChange; }
            set { smallChange = value; }
        }

        public uint LargeChange
        {
            get { return largeChange; }
            set { largeChange = value; }
        }

        /// <summary>
        /// Kept within Minimum and Maximum.
        /// </summary>
        public int Value
        {
            get { return value; }
            set
            {
                // With a range of 0..100, setting 130 stores 100 and -5 stores 0; Invalidate
                // repaints even when the value is unchanged.
                this.value = Math.Max(minimum, Math.Min(maximum, value));
                Invalidate();
            }
        }

        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                // Raising maximum when it falls below keeps minimum <= maximum, and assigning
                // Value again re-clamps into the new range: min 0, max 100, value 50, then Minimum
                // = 200 gives maximum 200 and value 200.
                maximum = Math.Max(minimum, maximum);
                Value = this.value;
            }
        }

        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                // Lowering maximum below minimum drags minimum down with it before the value is
                // re-clamped.
                minimum = Math.Min(minimum, maximum);
                Value = this.value;
            }
        }

        /// <summary>
        /// From now on the user moves the slider in whole hundreds.
        /// </summary>
        public void Set100Step()
        {
            step = 100;
        }

        private void ScrollTo(int newValue, ScrollEventType type)
        {
            // Rounding happens before clamping, so with step 100 a drag to 149 gives 100 and 151
            // gives 200, but with Maximum 1050 a drag to 1060 rounds to 1100 and is clamped to
            // 1050, off the step.
            Value = (int)Math.Round(newValue / (double)step) * step;
            if (Scroll != null)
            {
                // Raised even when the value did not change, e.g. a wheel turn at the maximum; the
                // event carries the clamped value, not newValue.
                Scroll(this, new ScrollEventArgs(type, Value));
            }
        }

        private int ThumbLeft()
        {
            // At least 1 so ValueAt never divides by zero on a control narrower than the thumb.
            int track = Math.Max(1, ClientSize.Width - ThumbWidth);
            // Linear map with a long product so large ranges times pixels do not overflow: width
            // 211 gives track 200, and with range 0..100 a value of 25 puts the thumb at x 50;
            // equal minimum and maximum put it at the left.
            return maximum == minimum ? 0 : (int)((long)(value - minimum) * track / (maximum - minimum));
        }

        private int ValueAt(int x)
        {
            int track = Math.Max(1, ClientSize.Width - ThumbWidth);
            // Inverse of ThumbLeft measured from the thumb's centre, so a click puts the centre
            // under the cursor: width 211, range 0..100, x 105 gives (105 - 5) * 100 / 200 = 50;
            // positions past either end fall outside the range and the Value setter clamps them.
            return minimum + (int)((long)(x - ThumbWidth / 2) * (maximum - minimum) / track);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int thumb = ThumbLeft();
            // A 4-pixel bar centred vertically; the elapsed part starts at the bar's left and ends
            // under the thumb's centre.
            Rectangle bar = new Rectangle(ThumbWidth / 2, ClientSize.Height / 2 - 2, ClientSize.Width - ThumbWidth, 4);
            Rectangle elapsed = new Rectangle(bar.X, bar.Y, thumb, bar.Height);
            // With a width of ThumbWidth or less, nothing is drawn, not even the thumb.
            if (bar.Width <= 0)
            {
                return;
            }
            using (GraphicsPath barPath = RoundRect(bar, BorderRoundRectSize))
            using (Brush barBrush = new LinearGradientBrush(bar, BarOuterColor, BarInnerColor, LinearGradientMode.Vertical))
            using (Pen barPen = new Pen(BarPenColor))
            {
                e.Graphics.FillPath(barBrush, barPath);
                // The elapsed fill is skipped at the minimum, where its width is zero; the outline
                // is drawn after both fills so it stays on top.
                if (elapsed.Width > 0)
                {
                    using (Brush elapsedBrush = new LinearGradientBrush(elapsed, ElapsedOuterColor, ElapsedInnerColor, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillRectangle(elapsedBrush, elapsed);
                    }
                }
                e.Graphics.DrawPath(barPen, barPath);
            }
            // One pixel in from the top and three shorter than the client height, so the pen
            // outline stays inside the control.
            Rectangle thumbRect = new Rectangle(thumb, 1, ThumbWidth - 1, ClientSize.Height - 3);
            using (GraphicsPath thumbPath = RoundRect(thumbRect, ThumbRoundRectSize))
            using (Brush thumbBrush = new SolidBrush(Color.FromArgb(DrawSemitransparentThumb ? 160 : 255, Focused ? SystemColors.ControlLightLight : SystemColors.Control)))
            using (Pen thumbPen = new Pen(ThumbPenColor))
            {
                e.Graphics.FillPath(thumbBrush, thumbPath);
                e.Graphics.DrawPath(thumbPen, thumbPath);
            }
        }

        private static GraphicsPath RoundRect(Rectangle rect, Size corner)
        {
            GraphicsPath path = new GraphicsPath();
            // Corner sizes are halves of the arc diameters, capped by the rectangle; the default
            // empty sizes give a plain rectangle.
            int w = Math.Min(corner.Width * 2, rect.Width), h = Math.Min(corner.Height * 2, rect.Height);
            if (w <= 0 || h <= 0)
            {
                path.AddRectangle(rect);
                return path;
            }
            // Four quarter arcs clockwise from the top-left; AddArc joins consecutive arcs with
            // straight edges.
            path.AddArc(rect.Left, rect.Top, w, h, 180, 90);
            path.AddArc(rect.Right - w, rect.Top, w, h, 270, 90);
            path.AddArc(rect.Right - w, rect.Bottom - h, w, h, 0, 90);
            path.AddArc(rect.Left, rect.Bottom - h, w, h, 90, 90);
            path.CloseFigure();
            return path;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                Focus();
                // Capture keeps moves arriving while dragging outside the control and marks a drag
                // for OnMouseMove and OnMouseUp.
                Capture = true;
                ScrollTo(ValueAt(e.X), ScrollEventType.ThumbTrack);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Capture && e.Button == MouseButtons.Left)
            {
                ScrollTo(ValueAt(e.X), ScrollEventType.ThumbTrack);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (Capture)
            {
                Capture = false;
                // Release reports EndScroll at the current value after rounding it again.
                ScrollTo(value, ScrollEventType.EndScroll);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each wheel event moves by SmallChange whatever its delta size; a zero delta reports
            // SmallDecrement without moving.
            ScrollTo(value + Math.Sign(e.Delta) * (int)SmallChange, e.Delta > 0 ? ScrollEventType.SmallIncrement : ScrollEventType.SmallDecrement);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys would otherwise move focus between controls instead of reaching
            // OnKeyDown.
            return keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Right:
                case Keys.Up:
                    // Up acts like Right and Down like Left.
                    ScrollTo(value + (int)SmallChange, ScrollEventType.SmallIncrement);
                    break;
                case Keys.Left:
                case Keys.Down:
                    ScrollTo(value - (int)SmallChange, ScrollEventType.SmallDecrement);
                    break;
                case Keys.PageUp:
                    ScrollTo(value + (int)LargeChange, ScrollEventType.LargeIncrement);
                    break;
                case Keys.PageDown:
                    ScrollTo(value - (int)LargeChange, ScrollEventType.LargeDecrement);
                    break;
                case Keys.Home:
                    // Home and End jump to the ends of the range.
                    ScrollTo(minimum, ScrollEventType.First);
                    break;
                case Keys.End:
                    ScrollTo(maximum, ScrollEventType.Last);
                    break;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Repaints so the thumb switches between its focused and unfocused colours.
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
    }
}
