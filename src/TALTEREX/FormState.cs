/*
 * Saves a form's window state, border style, topmost flag and bounds, switches the form to a
 * maximized, borderless, topmost window, and later puts the saved values back. The IsMaximized
 * flag makes repeated Maximize calls do nothing until Restore clears it, so the first saved state
 * is kept.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TALTEREX {
    public class FormState {
        private FormWindowState winState;
        private FormBorderStyle brdStyle;
        private bool topMost;
        private Rectangle bounds;
        bool IsMaximized = false;

        public void Maximize(Form targetForm) {
            if (IsMaximized != true) {
                IsMaximized = true;
                // Save must run before the properties below change, or Restore would bring back
                // the maximized values.
                Save(targetForm);
                targetForm.WindowState = FormWindowState.Maximized;
                targetForm.FormBorderStyle = FormBorderStyle.None;
                targetForm.TopMost = true;
                WinApi.SetWinFullScreen(targetForm.Handle);
            }
        }

        public void Save(Form targetForm) {
            winState = targetForm.WindowState;
            brdStyle = targetForm.FormBorderStyle;
            topMost = targetForm.TopMost;
            bounds = targetForm.Bounds;
        }

        public void Restore(Form targetForm) {
            targetForm.WindowState = winState;
            targetForm.FormBorderStyle = brdStyle;
            targetForm.TopMost = topMost;
            targetForm.Bounds = bounds;
            IsMaximized = false;
        }
    }
}
