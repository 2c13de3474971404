using System;
using System.Windows.Forms;

namespace TALTEREX
{
    /// <summary>
    /// Modal list of the video capture devices (filled by VideoControl.InitializeVideo). After
    /// ShowDialog, listBox1.SelectedIndex is the chosen device, or -1 when cancelled.
    /// </summary>
    public partial class VideoSelectionForm : Form
    {
        public VideoSelectionForm()
        {
            InitializeComponent();
        }

        private void VideoSelectionForm_Shown(object sender, EventArgs e)
        {
            // The first device is offered by default.
            if (listBox1.Items.Count > 0 && listBox1.SelectedIndex < 0)
            {
                listBox1.SelectedIndex = 0;
            }
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // No selection tells the caller that no video input was chosen.
            listBox1.SelectedIndex = -1;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void VideoSelectionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the window any other way than OK counts as cancel.
            if (DialogResult != DialogResult.OK)
            {
                listBox1.SelectedIndex = -1;
            }
        }
    }
}
