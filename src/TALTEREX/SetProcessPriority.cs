/*
 * Wraps kernel32 calls that set and read the priority class of the running process. The static
 * fields match the Windows priority-class constants passed to SetPriority. GetCurrentProcess gives
 * a pseudo-handle for this process, so there is nothing to close.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TALTEREX {
    public class SetProcessPriority {
        public static uint REALTIME = 0x00000100;
        public static uint ABOVE_NORMAL = 0x00008000;
        public static uint HIGH_PRIORITY = 0x00000080;
        public static uint NORMAL_PRIORITY = 0x00000020;

        [DllImport("kernel32.dll")]
        private static extern bool SetPriorityClass(IntPtr hProcess, uint dwPriorityClass);
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        public void SetPriority(uint priority) {
            SetPriorityClass(GetCurrentProcess(), priority);
        }

        public uint GetPriority() {
            // GetPriorityClass returns zero on failure, and the cast passes that through as 0.
            return (uint)GetPriorityClass(GetCurrentProcess());
        }

        [DllImport("kernel32.dll")]
        public static extern int GetPriorityClass(IntPtr handle);

    }
}
