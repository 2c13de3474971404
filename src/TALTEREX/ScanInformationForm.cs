using System;
using System.Windows.Forms;

namespace TALTEREX.Forms
{
    /// <summary>
    /// Modal scan information dialog used by ScanInformationDialog.ShowMessage for the
    /// "Scan Setup" (OK/Cancel) and "Scan Results" (OK only) summaries. The caller fills
    /// label_Title and label1 and reads DialogResult after ShowDialog.
    /// </summary>
    public partial class ScanInformationForm : BaseChildForm
    {
        public ScanInformationForm()
        {
            InitializeComponent();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
