using System;
using System.Runtime.InteropServices;

using NUtility;

namespace NShared
{
    /// <summary>
    /// Native graph and renderer code may leave the FPU in another rounding, precision or
    /// exception mode; the players call FixFPU after native calls to put back the default. Off
    /// Windows nothing native touches the control word, so there is nothing to restore.
    /// </summary>
    public static class FloatingPointControl
    {
        private const uint CW_DEFAULT_X64 = 0x0008001F;
        private const uint PC_53 = 0x00010000;
        private const uint MCW_EM = 0x0008001F;
        private const uint MCW_RC = 0x00000300;
        private const uint MCW_PC = 0x00030000;

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint _controlfp(uint newControl, uint mask);

        public static void FixFPU()
        {
            if (!RuntimePlatform.IsWindows())
            {
                return;
            }
            // Precision control exists on x86 only; on x64 the CRT refuses its mask.
            if (IntPtr.Size == 4)
            {
                _controlfp(CW_DEFAULT_X64 | PC_53, MCW_EM | MCW_RC | MCW_PC);
            }
            else
            {
                _controlfp(CW_DEFAULT_X64, MCW_EM | MCW_RC);
            }
        }
    }
}
