using System;
using System.Windows.Forms;

namespace TALTEREX
{
    /// <summary>
    /// Service window: firmware version, scan-head test, limit sensors and the accelerometer.
    /// Works without the main window (Multichannel mode).
    /// </summary>
    public partial class DiagnosticForm : BaseChildForm
    {
        public DiagnosticForm()
        {
            InitializeComponent();
        }

        private void DiagnosticForm_VisibleChanged(object sender, EventArgs e)
        {
            // The settings are loaded after the form is built.
            checkBox_DisengageSensors.Checked = Common.DisengageSensors;
            numericUpDown_DistanceToTravel.Value = (decimal)Common.MotorCalibration_DistanceToTravel;
            numericUpDown_DistanceTravelled.Value = (decimal)Common.MotorCalibration_DistanceTravelled;
        }

        /// <summary>
        /// Runs the scan head over its full length. Disabled while UT data is captured.
        /// </summary>
        private void button11_Click(object sender, EventArgs e)
        {
            CommonDevices.SOLRITRAProcedures.SOLRITRA_Diagnostic_Move_ScanHead_Test();
        }

        private void checkBox_DisengageSensors_Click(object sender, EventArgs e)
        {
            Common.DisengageSensors = checkBox_DisengageSensors.Checked;
            CommonDevices.SOLRITRAProcedures.SOLRITRA_Use_Limit_Sensors(!checkBox_DisengageSensors.Checked);
        }

        /// <summary>
        /// Tractor calibration, first step: drives the tractors the distance to travel, so the user
        /// can measure how far the crawler really went.
        /// </summary>
        private void button_TractorDrive_Click(object sender, EventArgs e)
        {
            Common.MotorCalibration_DistanceToTravel = (double)numericUpDown_DistanceToTravel.Value;
            CommonDevices.SOLRITRAProcedures.SOLRITRA_CalibrateTractors((int)numericUpDown_DistanceToTravel.Value);
        }

        /// <summary>
        /// Second step: the measured distance gives the ratio every tractor drive is scaled by, and
        /// the tractors go back to where the calibration started.
        /// </summary>
        private void button_TractorApply_Click(object sender, EventArgs e)
        {
            Common.MotorCalibration_DistanceTravelled = (double)numericUpDown_DistanceTravelled.Value;
            Common.MotorCalibration_MotorRatio = Common.MotorCalibration_DistanceToTravel / Common.MotorCalibration_DistanceTravelled;
            CommonDevices.SOLRITRAProcedures.SOLRITRA_ReturnTractorsAfterCalibration(Common.MotorCalibration_DistanceToTravel);
        }

        /// <summary>
        /// Restarts the control box, then the link to the crawler it powers.
        /// </summary>
        private void button_PowerCycle_Click(object sender, EventArgs e)
        {
            CommonDevices.CBProcedures.PowerCycle();
            CommonDevices.SOLRITRAProcedures.SOLRITRA_ResetDevice();
        }

        private void button_ReadAccelerometer_Click(object sender, EventArgs e)
        {
            if (CommonDevices.SOLRITRAProcedures.SOLRITRA_Accelerometer_GetValues(Common.FilterData))
            {
                label_Accelerometer.Text = "Roll = " + Common.Accelerometer_Angle_Degree_Roll.ToString("0.0") + Common.CrLf +
                                           "Pitch = " + Common.Accelerometer_Angle_Degree_Pitch.ToString("0.0") + Common.CrLf +
                                           "Yaw = " + Common.Accelerometer_Angle_Degree_Yaw.ToString("0.0");
                drawAccelerometer1.RefreshDraw();
            }
            else
            {
                label_Accelerometer.Text = "No accelerometer reading.";
            }
        }

        private void button_ReadCalibration_Click(object sender, EventArgs e)
        {
            label_Accelerometer.Text = CommonDevices.SOLRITRAProcedures.SOLRITRA_Accelerometer_GetCalibrationValues()
                ? "Accelerometer calibration read." : "No accelerometer calibration read.";
        }

        private void button_WriteCalibration_Click(object sender, EventArgs e)
        {
            label_Accelerometer.Text = CommonDevices.SOLRITRAProcedures.SOLRITRA_Accelerometer_WriteValuesToSOLRITRA()
                ? "Accelerometer calibration written." : "Accelerometer calibration not written.";
        }
    }
}
