using System.Runtime.InteropServices;

namespace TALTEREX {
    /// <summary>
    ///  Class that wraps some winmm.dll functions so we can make more precise timing loops.
    /// </summary>
    public class WinMM {
        /// <summary>
        /// Sets the system timer resolution in milliseconds; Main asks for 1 ms.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
        public static extern uint MM_BeginPeriod(uint uMilliseconds);

    }
}
