using System;
using System.Windows.Forms;

namespace TALTEREX.Forms
{
    /// <summary>
    /// Main window of the Multichannel Probe Edition: the multichannel probe's sweep controller on
    /// its own, without the MDI main window (Program.ParentForm stays null in this mode).
    /// </summary>
    public partial class PaintBrushProbeScanning : Form
    {
        public PaintBrushProbeScanning()
        {
            InitializeComponent();
        }

        private void PaintBrushProbeScanning_Load(object sender, EventArgs e)
        {
            Common.ApplicationInitialised = true;
        }

        private void PaintBrushProbeScanning_FormClosing(object sender, FormClosingEventArgs e)
        {
            Common.ApplicationExiting = true;
            solriTra_Sweep_Controller1.StopSweep();
        }
    }
}
