using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NUtility;

namespace NLite.Utility
{
    /// <summary>
    /// Turns the buttons of a media remote into key presses. Most buttons arrive as WM_APPCOMMAND;
    /// the remote's own buttons (Guide, Live TV, ...) arrive as raw input once Init registers for
    /// them, which only Windows offers.
    /// </summary>
    public class MCERemoteHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct RAWINPUTDEVICE
        {
            public ushort usUsagePage;
            public ushort usUsage;
            public uint dwFlags;
            public IntPtr hwndTarget;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterRawInputDevices(RAWINPUTDEVICE[] devices, uint count, uint size);

        [DllImport("user32.dll")]
        private static extern uint GetRawInputData(IntPtr rawInput, uint command, byte[] data, ref uint size, uint headerSize);

        private const uint RID_INPUT = 0x10000003;
        private const uint RIM_TYPEHID = 2;

        public static void Init(MainForm form)
        {
            if (!RuntimePlatform.IsWindows())
            {
                return;
            }
            // The remote's vendor-defined usage page, which carries the buttons WM_APPCOMMAND lacks.
            RAWINPUTDEVICE[] devices = new RAWINPUTDEVICE[1];
            devices[0].usUsagePage = 0xFFBC;
            devices[0].usUsage = 0x88;
            devices[0].hwndTarget = form.Handle;
            RegisterRawInputDevices(devices, 1, (uint)Marshal.SizeOf(typeof(RAWINPUTDEVICE)));
        }

        /// <summary>
        /// Stop, pause and play take NLite's own music keys (Ctrl+S, Ctrl+Q, Ctrl+P); the others
        /// the key of the same meaning. Null for a command with no key.
        /// </summary>
        public static KeyEventArgs GetKeyEquivalent(uint lParam, uint wParam)
        {
            uint command = (lParam >> 16) & 0x0FFF;
            switch (command)
            {
                case 1: return new KeyEventArgs(Keys.BrowserBack);
                case 8: return new KeyEventArgs(Keys.VolumeMute);
                case 9: return new KeyEventArgs(Keys.VolumeDown);
                case 10: return new KeyEventArgs(Keys.VolumeUp);
                case 11: return new KeyEventArgs(Keys.MediaNextTrack);
                case 12: return new KeyEventArgs(Keys.MediaPreviousTrack);
                case 13: return new KeyEventArgs(Keys.Control | Keys.S);
                case 14: return new KeyEventArgs(Keys.MediaPlayPause);
                case 46: return new KeyEventArgs(Keys.Control | Keys.P);
                case 47: return new KeyEventArgs(Keys.Control | Keys.Q);
                case 51: return new KeyEventArgs(Keys.PageUp);
                case 52: return new KeyEventArgs(Keys.PageDown);
            }
            return null;
        }

        /// <summary>
        /// The remote's own buttons, as the keyboard shortcuts of the same buttons: Guide Ctrl+G,
        /// Live TV Ctrl+T, Recorded TV Ctrl+O, DVD menu Ctrl+Shift+M. Null for anything else.
        /// </summary>
        public static KeyEventArgs GetKeyEquivalentFromWMINPUT(uint lParam, uint wParam)
        {
            if (!RuntimePlatform.IsWindows())
            {
                return null;
            }
            uint headerSize = (uint)(8 + 2 * IntPtr.Size);
            uint size = 0;
            GetRawInputData((IntPtr)lParam, RID_INPUT, null, ref size, headerSize);
            byte[] data = new byte[size];
            // The HID part follows the header: its size and count, then the report (id, button).
            if (size < headerSize + 10 || GetRawInputData((IntPtr)lParam, RID_INPUT, data, ref size, headerSize) != size || BitConverter.ToUInt32(data, 0) != RIM_TYPEHID)
            {
                return null;
            }
            switch (data[headerSize + 9])
            {
                case 0x24: return new KeyEventArgs(Keys.Control | Keys.Shift | Keys.M);
                case 0x25: return new KeyEventArgs(Keys.Control | Keys.T);
                case 0x26: return new KeyEventArgs(Keys.Control | Keys.G);
                case 0x48: return new KeyEventArgs(Keys.Control | Keys.O);
            }
            return null;
        }
    }
}
