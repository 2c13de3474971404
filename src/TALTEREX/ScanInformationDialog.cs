namespace TALTEREX {
    class ScanInformationDialog {

        /// <summary>
        /// Show a scan information thingy.
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="text">Message</param>
        /// <param name="ShowCancel">Whether it has a cancel button, as opposed to just an OK.</param>
        /// <returns></returns>
        static System.Windows.Forms.DialogResult result;
        /// <summary>
        /// Shows a modal dialog and blocks until it closes. The result is read before the form is
        /// disposed, and it is also kept in a static field shared across calls.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowMessage(string title, string text, bool ShowCancel) {
            TALTEREX.Forms.ScanInformationForm Display = new TALTEREX.Forms.ScanInformationForm();

            if (ShowCancel) {
                Display.button_cancel.Visible = true;
            } else {
                Display.button_cancel.Visible = false;
            }
            Display.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Display.label_Title.Text = title;
            Display.label1.Text = text;
            Display.BringToFront();
            Display.TopMost = true;
            Display.button_maximize.Visible = false;
            Display.Button_Close_Form.Visible = false;
            Display.ShowBorders();
            Display.ShowDialog();
            result = Display.DialogResult;

            Display.Dispose();
            return result;
        }
    }
}
