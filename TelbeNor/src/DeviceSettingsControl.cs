using System;
using System.Windows.Forms;

namespace TelbeNor
{
    /// <summary>
    /// The base of the device controls: the settings of one capture source, its live preview into
    /// the video window and its recording. The form hands it the IAppControl, forwards the graph
    /// events and ticks to the active control.
    /// </summary>
    public abstract class DeviceSettingsControl : UserControl
    {
        protected IntPtr window;
        /// <summary>
        /// Number of live streams started so far; each new one goes to the next numbered file.
        /// </summary>
        protected int streamCount;
        protected IAppControl appControl;

        public void SetAppControl(IAppControl appControl)
        {
            this.appControl = appControl;
        }

        /// <summary>
        /// Whether the running player can go on with SwitchToStream from a service of oldType to
        /// one of newType: only for the same service type, since the player's decoders are built
        /// for it.
        /// </summary>
        protected bool IsCompatibleServiceType(int oldType, int newType)
        {
            return oldType == newType;
        }

        public abstract void HandleDirectshowEvent();

        /// <summary>
        /// Called before StartPreviewStream, to take the control's current selection.
        /// </summary>
        public abstract void AboutToStartPreviewStream();

        public abstract bool StartPreviewStream(IntPtr window, out string reason);

        public abstract void Tick();

        public abstract void StopPreview();

        public abstract bool StartRecording(string filename, out string reason);

        public abstract void StopRecording();
    }
}
