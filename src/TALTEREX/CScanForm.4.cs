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

        public void ReEnableButtonsAtEndOfScan()
        {
            EnableScanButtons(true);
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
