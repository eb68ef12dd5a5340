using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NUtility;

namespace NLite
{
    /// <summary>
    /// Adds commands to the window's system menu and runs them when chosen. Only Windows has that
    /// menu: elsewhere the commands are kept but nothing shows them.
    /// </summary>
    public class SystemMenu
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool AppendMenu(IntPtr hMenu, uint flags, uint id, string text);

        private const int WM_SYSCOMMAND = 0x112;
        private const uint MF_STRING = 0x0;
        private const uint MF_SEPARATOR = 0x800;
        // The system keeps the low four bits of a command id, so ids go in steps of 16, below
        // 0xF000 where the system's own commands start.
        private const uint FirstCommandId = 0x100;

        private Form form;
        private List<Action> commands = new List<Action>();

        public SystemMenu(Form form)
        {
            this.form = form;
        }

        /// <summary>
        /// With separator set, a separator line comes before the command.
        /// </summary>
        public void AddCommand(string text, Action action, bool separator)
        {
            uint id = FirstCommandId + 16 * (uint)commands.Count;
            commands.Add(action);
            if (!RuntimePlatform.IsWindows())
            {
                return;
            }
            IntPtr menu = GetSystemMenu(form.Handle, false);
            if (separator)
            {
                AppendMenu(menu, MF_SEPARATOR, 0, null);
            }
            AppendMenu(menu, MF_STRING, id, text);
        }

        public void HandleMessage(ref Message m)
        {
            if (m.Msg != WM_SYSCOMMAND)
            {
                return;
            }
            long index = (((long)m.WParam & 0xFFF0) - FirstCommandId) / 16;
            if (index >= 0 && index < commands.Count)
            {
                commands[(int)index]();
            }
        }
    }
}
