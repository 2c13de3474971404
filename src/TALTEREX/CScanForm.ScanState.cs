using static TALTEREX.CommonDevices;
using System.Drawing;

namespace TALTEREX
{
    public partial class CScanForm : BaseChildForm
    {
        /// <summary>
        /// Unit label of the scan summaries, set by SetMetricLabel and SetImperialLabel.
        /// </summary>
        private string mesurmentString;
        /// <summary>
        /// Selected area saved to CSV by button14.
        /// </summary>
        private Rectangle AreaToCSV;
        /// <summary>
        /// State of the animated scroll of GoToPosition_Animate: the step per tick and whether each
        /// axis has arrived.
        /// </summary>
        private bool XPosReached, YPosReached;
        private int incrementX, incrementY;
        private System.Windows.Forms.Timer AnimationTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Continuous redraw started and stopped by button28.
        /// </summary>
        private System.Windows.Forms.Timer T_Refresh = new System.Windows.Forms.Timer();
        private bool isRefreshingPicture;
        private int CountRefresh;
        /// <summary>
        /// Area-selection visibility saved while a selection is made.
        /// </summary>
        private bool TempShowSelectedArea;
        /// <summary>
        /// Last valid value of textBoxApply1.
        /// </summary>
        private float tempTextBoxApply1Text;
        /// <summary>
        /// The minimum or maximum point selected last.
        /// </summary>
        private Common.defect CurrentAnalysisDefect;
        private bool PrevShow_BScan;

        /// <summary>
        /// Ends the scan on the form side: shows the scan results when asked, and marks no scan as
        /// started, so a later FinishScan does nothing.
        /// </summary>
        public void StopScan(bool displayStopInformation)
        {
            Common.ScanningHasStarted = false;
            if (displayStopInformation)
            {
                StopInformation();
            }
        }

        /// <summary>
        /// Gives back the scan buttons and the controls StartScan disabled for the scan.
        /// </summary>
        public void ReEnableButtonsAtEndOfScan()
        {
            EnableScanButtons(true);
            button1.Text = "Start Scan (F11)";
            groupBox1.Enabled = groupBox5.Enabled = groupBox6.Enabled = groupBox7.Enabled = true;
            label25.Enabled = label26.Enabled = trackBar1.Enabled = trackBar6.Enabled = true;
            button6.Enabled = button12.Enabled = button14.Enabled = true;
            tableLayoutPanel6.Enabled = tableLayoutPanel7.Enabled = true;
            scrollControl_ExtrudeFactor.Enabled = minMaxThresholdControl1.Enabled = true;
            radioButton3.Enabled = radioButton4.Enabled = checkBox11.Enabled = true;
            tabControl2.Enabled = tabControl3.Enabled = true;
            // Area selection is offered only for area statistics.
            button11.Enabled = radioButton4.Checked;
        }

        /// <summary>
        /// True when the attached SOLRITRA is calibrated (its calibration file exists).
        /// </summary>
        public bool CheckIf_SOLRITRA_HasChanged()
        {
            return Cal.CheckIfSameSOLRITRA();
        }
    }
}
