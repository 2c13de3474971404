/*
 * Shows the scan settings control in a child window, adjusting it for the desktop edition and
 * applying its settings once the window is built.
 */
using System;
using System.Windows.Forms;
using SOLRITRA;

namespace TALTEREX
{
    public partial class CScanSettings_Form : BaseChildForm
    {
        public CScanSettings_Form()
        {
            // InitializeComponent creates cScanControls1, so it must run before the calls below.
            InitializeComponent();

            // Adjust controls for Desktop Edition.
            if (SoftwareMode.SOLRITRA_StartupMode == SOLRITRA_Mode.Desktop_Edition)
            {
                cScanControls1.DesktopEdition_Controls(false);                
            }

            cScanControls1.ApplyAllSettingsAndRefreshCScan();
            
        }        

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void CScanSettings_Form_Load(object sender, EventArgs e)
        {
            
        }

        private void cScanControls1_Load_1(object sender, EventArgs e)
        {
            
        }

        private void Button_Close_Form_Click_1(object sender, EventArgs e)
        {
            // Closing only hides the window, so this instance and its control state remain for
            // reuse.
            this.Visible = false;
        }
    }
}
