using System;
using System.Runtime.InteropServices;

namespace TALTEREX {
    /// <summary>
    ///  Use Windows kernal to convince it not to sleep, so that the tablet monitor will stay awake.
    /// </summary>
    public class PowerManagement {

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/aa373208(VS.85).aspx
        /// </summary>
        [FlagsAttribute]
        public enum EXECUTION_STATE : uint {
            /// <summary>ES_AWAYMODE_REQUIRED (0x00000040) Enables away mode. This value must be specified with ES_CONTINUOUS. Away mode should be used only by media-recording and media-distribution applications that must perform critical background processing on desktop computers while the computer appears to be sleeping. See Remarks.</summary>
            ES_AWAYMODE_REQUIRED = 0x00000040,

            /// <summary>ES_CONTINUOUS 0x80000000 Informs the system that the state being set should remain in effect until the next call that uses ES_CONTINUOUS and one of the other state flags is cleared.</summary>
            ES_CONTINUOUS = 0x80000000,

            /// <summary>ES_DISPLAY_REQUIRED (0x00000002) Forces the display to be on by resetting the display idle timer.</summary>
            ES_DISPLAY_REQUIRED = 0x00000002,

            /// <summary>ES_SYSTEM_REQUIRED (0x00000001) Forces the system to be in the working state by resetting the system idle timer.</summary>
            ES_SYSTEM_REQUIRED = 0x00000001
        }

        /// <summary>
        /// Returns the previous state, which no method here reads. Calls that include ES_CONTINUOUS
        /// replace the standing state of this thread. KeepSystemAwake omits it, so it only resets
        /// the idle timer once and leaves any standing state in place. Away mode is valid only
        /// together with ES_CONTINUOUS, as PreventSleep passes it.
        /// </summary>
        [DllImport("kernel32.dll")]
        //http://msdn.microsoft.com/en-us/library/aa373208(VS.85).aspx
        static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

        /// <summary>
        /// Call this to make keep monitor alive.
        /// </summary>
        public void PreventMonitorPowerDown() {
            // Stays in force until the next ES_CONTINUOUS call; AllowMonitorPowerDown passes
            // ES_CONTINUOUS alone to clear it.
            SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS | EXECUTION_STATE.ES_DISPLAY_REQUIRED);
        }

        /// <summary>
        /// Call this to allow PC and monitor go to sleep.
        /// </summary>
        public void AllowMonitorPowerDown() {
            // Re-enable Idle-to-Sleep (monitor off is acceptable)
            SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS);
        }

        /// <summary>
        /// Common thinking is that this is better to call than PreventMonitorPowerDown, but apparently not.
        /// </summary>
        public void PreventSleep() {
            // "Required to fool Away Mode into effect (on tablets)"
            SetThreadExecutionState(EXECUTION_STATE.ES_AWAYMODE_REQUIRED | EXECUTION_STATE.ES_CONTINUOUS);
        }

        /// <summary>
        /// Marginally better than PowerManagement.PreventMonitorPowerDown() at keeping the monitor alive.
        /// </summary>
        public void KeepSystemAwake() {
            // Prevent Idle-to-Sleep (monitor off is acceptable)
              SetThreadExecutionState(EXECUTION_STATE.ES_SYSTEM_REQUIRED);
        }
    }
}
