/*
 * Label that sets a chosen text rendering hint on the paint Graphics before the base Label draws
 * its text. The hint defaults to SingleBitPerPixel, and changing the property takes effect from
 * the next paint.
 */
using System.Windows.Forms;

namespace TelbeNor
{
  public class CustomLabel : Label
  {
    private System.ComponentModel.IContainer components;

    private System.Drawing.Text.TextRenderingHint _hint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
    public CustomLabel() : base()
    {
      this.InitializeComponent();
    }
    public System.Drawing.Text.TextRenderingHint TextRenderingHint{
      get { return _hint; }
      set { _hint = value; }
    }
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
    {
      // The hint must be set before base.OnPaint, because the base method is what draws the text
      // with this Graphics.
      pe.Graphics.TextRenderingHint = this.TextRenderingHint;
      base.OnPaint(pe);
    }

    protected override void Dispose( bool disposing )
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    #endregion
  }
}
