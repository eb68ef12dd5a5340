using System.Windows.Forms;

using NUtility;

namespace TelbeNor
{
    public class VideoWindow : PictureBox
    {
        /// <summary>
        /// ID for the DirectShow events notification
        /// </summary>
        public const int WM_GRAPH_NOTIFYEVENT = 0x81FF;

        public IAppControl appControl;
        public VideoWindow() {}

        /// <summary>
        /// The graph-notify message is handled here and never passed to the base window procedure.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            //If this message is not supported it calls the default WndProc
            if (m.Msg == WM_GRAPH_NOTIFYEVENT)
            {
                if (appControl != null)
                    appControl.HandleEvent();
                return;
            }

            base.WndProc(ref m);
        }

    }
}
