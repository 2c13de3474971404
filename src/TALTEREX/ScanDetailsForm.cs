using System;
using System.Windows.Forms;

namespace TALTEREX
{
    /// <summary>
    /// Small top-level progress pop-up shown while a scan is set up, saved, loaded or replayed.
    /// The callers set the title, the message in label1, the progress bar and the optional
    /// cancel button, then Show, refresh and finally Close and Dispose it.
    /// </summary>
    public partial class ScanDetailsForm : BaseChildForm
    {
        public ScanDetailsForm()
        {
            InitializeComponent();
        }
    }
}
