using System.Windows.Forms;

namespace TelbeNor
{
    /// <summary>
    /// A panel painted through a back buffer, so the recordings list does not flicker when it is
    /// repainted.
    /// </summary>
    public class DoubleBufferPanel : Panel
    {
        public DoubleBufferPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}
