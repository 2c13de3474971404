using System;
using System.Windows.Forms;

namespace TALTEREX {
    public class WinApi {
        /// <summary>
        /// The window of the handle takes the whole bounds of the screen it is on.
        /// </summary>
        public static void SetWinFullScreen(IntPtr hwnd) {
            Control window = Control.FromHandle(hwnd);
            if (window != null) {
                window.Bounds = Screen.FromHandle(hwnd).Bounds;
            }
        }
    }
}
