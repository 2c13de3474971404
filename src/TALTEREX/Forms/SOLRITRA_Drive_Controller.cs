using System;
using System.Windows.Forms;
using SOLRITRA;

namespace TALTEREX.Forms
{
    /// <summary>
    /// Crawler controls of the "Drive" side bar: the on-screen joystick, nudges of the scan head,
    /// a tractor drive by a set distance and the reset procedures, with the device status above
    /// them. Program polls StatusDel every second and calls AutomaticSaveDel every 10 s.
    /// </summary>
    public partial class SOLRITRA_Drive_Controller : UserControl
    {
        /// <summary>
        /// Polls the control box and the crawler and shows their state.
        /// </summary>
        public MethodInvoker StatusDel;
        /// <summary>
        /// Saves the default settings.
        /// </summary>
        public MethodInvoker AutomaticSaveDel;

        /// <summary>
        /// Box state seen at the previous poll. The crawler's firmware is only asked for when the
        /// box has just been found, because each ask blocks for at least 100 ms.
        /// </summary>
        private bool controlBoxFound = false;

        public SOLRITRA_Drive_Controller()
        {
            InitializeComponent();
            StatusDel = new MethodInvoker(CheckStatus);
            AutomaticSaveDel = new MethodInvoker(AutomaticSave);
        }

        private void SOLRITRA_Drive_Controller_Load(object sender, EventArgs e)
        {
            // The settings (and with them the display units) are loaded after construction.
            label_DistanceUnit.Text = Common.MeasurmentCurrentString;
        }

        /// <summary>
        /// Body of StatusDel. Skipped while the crawler or the capture is busy.
        /// </summary>
        private void CheckStatus()
        {
            if (Common.RMSinUSE || Common.GetDataFlag || Common.CheckingDeviceExistence)
            {
                return;
            }
            Common.CheckingDeviceExistence = true;
            try
            {
                bool boxFound = Common.CommsOpen == 1;
                if (!boxFound)
                {
                    Common.SOLRITRA_Available = false;
                }
                else if (!controlBoxFound)
                {
                    int version = CommonDevices.SOLRITRAProcedures.SOLRITRA_GetFirmwareVersionNumber();
                    Common.SOLRITRA_Available = version >= 0;
                    if (Common.SOLRITRA_Available)
                    {
                        Common.FirmwareVersion = version;
                    }
                }
                controlBoxFound = boxFound;

                Common.Check_ControlBox_CurrentStatus = boxFound ? Common.Check_FoundControlBox : Common.Check_NoControlBox;
                Common.Check_SOLRITRA_CurrentStatus = Common.SOLRITRA_Available
                    ? Common.Check_FoundSOLRITRA + " (firmware " + Common.FirmwareVersion + ")"
                    : Common.Check_NoSOLRITRA;
                label_ControlBox.Text = Common.Check_ControlBox_CurrentStatus;
                label_SOLRITRA.Text = Common.Check_SOLRITRA_CurrentStatus;

                joystickPanel1.Enabled = Common.SOLRITRA_Available;
                groupBox_Nudge.Enabled = Common.SOLRITRA_Available;
                groupBox_Drive.Enabled = Common.SOLRITRA_Available;
                button_Zero.Enabled = Common.SOLRITRA_Available;
            }
            catch (Exception)
            {
            }
            finally
            {
                Common.CheckingDeviceExistence = false;
            }
        }

        /// <summary>
        /// Body of AutomaticSaveDel. Errors go to the caller, Program.AutomaticSave, which swallows
        /// them.
        /// </summary>
        private void AutomaticSave()
        {
            new SaveDefaultSettings().SaveSettings();
        }

        private void joystickPanel1_JoystickMovedEvent(object source, Common.MoveEventArgs e)
        {
            if (!Common.SOLRITRA_Available)
            {
                return;
            }
            CommonDevices.SOLRITRAProcedures.SOLRITRA_JoystickDrive(e.x, e.y,
                joystickPanel1.JoystickMode == joystickPanel.JoystickModeType.DualAxis,
                joystickPanel1.inVerticalDeadRegion, joystickPanel1.inHorizontalDeadRegion);
        }

        private void button_NudgeLeft_Click(object sender, EventArgs e)
        {
            // A move of 1 is a single nudge; the nudge does not use the speed argument.
            CommonDevices.SOLRITRAProcedures.SOLRITRA_NudgeScanHead(Common.Motor_Low_speed_value, 1, Common.ScanDirection.RightToLeft, false);
        }

        private void button_NudgeRight_Click(object sender, EventArgs e)
        {
            CommonDevices.SOLRITRAProcedures.SOLRITRA_NudgeScanHead(Common.Motor_Low_speed_value, 1, Common.ScanDirection.LeftToRight, false);
        }

        private void button_Forwards_Click(object sender, EventArgs e)
        {
            DriveTractor(Common.ScanTravelDirection.Forwards);
        }

        private void button_Backwards_Click(object sender, EventArgs e)
        {
            DriveTractor(Common.ScanTravelDirection.Backwards);
        }

        /// <summary>
        /// Drives the tractors by the entered distance (display units) and waits until they stop.
        /// </summary>
        private void DriveTractor(Common.ScanTravelDirection direction)
        {
            float distance = (float)Utilities.ConvertMesurmentToMM(numericUpDown_Distance.Value, true);
            Cursor = Cursors.WaitCursor;
            try
            {
                CommonDevices.SOLRITRAProcedures.SOLRITRA_Drive_Tractor(distance, direction, true);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void button_Zero_Click(object sender, EventArgs e)
        {
            CommonDevices.SOLRITRAProcedures.SOLRITRA_ResetToZero();
        }

        private void button_ResetDevice_Click(object sender, EventArgs e)
        {
            CommonDevices.SOLRITRAProcedures.SOLRITRA_ResetDevice();
            // The next poll asks the crawler for its firmware again.
            controlBoxFound = false;
            CheckStatus();
        }
    }
}
