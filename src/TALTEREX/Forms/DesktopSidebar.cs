using System;
using System.Drawing;
using System.Windows.Forms;

namespace TALTEREX.Forms
{
    /// <summary>
    /// Main window of the Control_Only ("Drive") mode: a side bar at the right edge of the desktop
    /// that holds only the crawler controls. Program.ParentForm stays null in this mode.
    /// </summary>
    public partial class DesktopSidebar : Form
    {
        public DesktopSidebar()
        {
            InitializeComponent();
        }

        private void DesktopSidebar_Load(object sender, EventArgs e)
        {
            // Docks itself to the right edge of the working area, over its full height.
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            Height = workingArea.Height;
            Location = new Point(workingArea.Right - Width, workingArea.Top);

            // Program.AutomaticSave does nothing until the application reports itself initialised.
            Common.ApplicationInitialised = true;
        }

        private void DesktopSidebar_FormClosing(object sender, FormClosingEventArgs e)
        {
            Common.ApplicationExiting = true;
            // Centring the joystick sends the stop command before the window goes.
            SOLRITRAControlForm.joystickPanel1.ResetJoystickToCentre();
        }
    }
}
