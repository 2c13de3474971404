using System;
using System.Windows.Forms;
using SOLRITRA;

namespace TALTEREX
{
    /// <summary>
    /// The joystick window: the on-screen joystick (joystickPanel1), or an external one when
    /// checkBox1 is ticked, drives the crawler. Works without the main window (Multichannel mode).
    /// </summary>
    public partial class Joystick_Control_Form : BaseChildForm
    {
        /// <summary>
        /// Stops the crawler: centres the joystick. Invoked on this form's thread before a new
        /// scan is set up.
        /// </summary>
        public MethodInvoker stopSOLRITRA;

        public Joystick_Control_Form()
        {
            InitializeComponent();
            stopSOLRITRA = new MethodInvoker(StopSOLRITRA);
        }

        /// <summary>
        /// DirectInput wants the application's top window.
        /// </summary>
        private IntPtr InputWindowHandle()
        {
            return Program.ParentForm != null ? Program.ParentForm.Handle : Handle;
        }

        private void Drive(int x, int y)
        {
            if (!Common.SOLRITRA_Available)
            {
                return;
            }
            CommonDevices.SOLRITRAProcedures.SOLRITRA_JoystickDrive(x, y,
                joystickPanel1.JoystickMode == joystickPanel.JoystickModeType.DualAxis,
                joystickPanel1.inVerticalDeadRegion, joystickPanel1.inHorizontalDeadRegion);
        }

        private void StopSOLRITRA()
        {
            // Centring sends the stop through JoystickMovedEvent once the panel has a window.
            joystickPanel1.ResetJoystickToCentre();
            if (!joystickPanel1.IsHandleCreated)
            {
                Drive(100, 100);
            }
        }

        /// <summary>
        /// Every move of the on-screen or external joystick (0..200 per axis, centre 100) drives
        /// the crawler, unless the joystick is disabled.
        /// </summary>
        private void joystickPanel1_JoystickMovedEvent(object source, Common.MoveEventArgs e)
        {
            if (!joystickPanel1.Enabled)
            {
                return;
            }
            Drive(e.x, e.y);
        }

        /// <summary>
        /// Ticking by the user takes the external joystick; callers that set Checked also set the
        /// flags and take the device themselves.
        /// </summary>
        private void checkBox1_Click(object sender, EventArgs e)
        {
            Common.UseExternalJoystick = checkBox1.Checked;
            Common.GetJoystickState = checkBox1.Checked;
            if (!checkBox1.Checked)
            {
                joystickPanel1.CloseInputDevice();
            }
            else if (!joystickPanel1.InitializeInput(InputWindowHandle()))
            {
                checkBox1.Checked = false;
                Common.UseExternalJoystick = false;
                Common.GetJoystickState = false;
                MessageBox.Show("No external joystick found.", Common.ApplicationName + ": Joystick", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Moves are ignored until EnableJoystick (used around a save).
        /// </summary>
        public void DisableJoystick()
        {
            Common.GetJoystickState = false;
            joystickPanel1.Enabled = false;
        }

        public void EnableJoystick()
        {
            joystickPanel1.Enabled = true;
            Common.GetJoystickState = true;
        }

        /// <summary>
        /// Releases the external joystick until StartJoystick (used around a load).
        /// </summary>
        public void StopJoystick()
        {
            joystickPanel1.CloseInputDevice();
        }

        public void StartJoystick()
        {
            joystickPanel1.InitializeInput(InputWindowHandle());
        }
    }
}
