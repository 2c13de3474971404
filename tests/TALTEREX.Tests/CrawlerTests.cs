/*
 * Drives the crawler through the program's own windows and checks the result in the crawler
 * object's private fields. Rig holds the shared reflection helpers: Click runs a private event
 * handler on the UI thread, Field and Crawler read private fields, and WithWindow keeps a child
 * window open for one action. CrawlerAtZero resets the shared static Common flags and homes the
 * head. Every test calls it first, because all tests share one program instance and its static
 * state. Tractor moves are therefore compared with values read at the start, not with absolute
 * positions.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRITRA;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>Ways into the windows and the crawler stand-in shared by the crawler and set-up tests.</summary>
    static class Rig
    {
        /// <summary>
        /// Both visibilities are needed because most of the handlers and fields the tests reach are
        /// private.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Runs a control's event handler on the UI thread, as its click does.</summary>
        public static void Click(object owner, string handler)
        {
            MethodInfo m = owner.GetType().GetMethod(handler, Any);
            // The sender is null and the arguments empty, so a handler that reads its sender gets
            // null; App.Pump(50) then gives queued UI work a turn before the caller asserts.
            App.Run(() => m.Invoke(owner, new object[] { null, EventArgs.Empty }));
            App.Pump(50);
        }

        public static T Field<T>(object owner, string name)
        {
            // Reads an instance field by name and casts it; a wrong type argument throws
            // InvalidCastException, and an unknown name makes GetField return null, so GetValue
            // throws NullReferenceException.
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        /// <summary>What the crawler stand-in keeps (position in pulses, direction, speeds, flags).</summary>
        public static T Crawler<T>(string name)
        {
            return Field<T>(CommonDevices.RMScrawler, name);
        }

        /// <summary>Opens a child window the way the Window menu does and runs the action; a window that was hidden is hidden again.</summary>
        public static void WithWindow(CommonWindows.WindowAttributes window, Action<BaseChildForm> action)
        {
            MDIParent1 main = App.Main;
            BaseChildForm form = null;
            // OpenForm2 runs on the UI thread and hands back the opened child through its out
            // parameter, which the action then receives.
            App.Run(() => main.OpenForm2(window, true, out form));
            App.Pump(50);
            try
            {
                action(form);
            }
            finally
            {
                // The attributes' Visible flag is read after the action, and in a finally, so a
                // failed assertion inside the action still puts the window away; when the flag is
                // set the window stays open.
                if (!window.Visible)
                {
                    App.Run(() =>
                    {
                        form.Visible = false;
                        // The form is hidden first and then reported closed to the main window by
                        // its ID through the main window's private handler.
                        main.GetType().GetMethod("ChildForm_CloseFormEvent", Any).Invoke(main, new object[] { form, window.ID });
                    });
                }
            }
        }

        /// <summary>Starts the program, gives it the crawler and puts the head at zero.</summary>
        public static void CrawlerAtZero()
        {
            MDIParent1 main = App.Main;
            // These statics outlive each test, so each is set back: crawler present, limit sensors
            // engaged and RMSinUSE clear, the state the drive tests expect again after every move.
            Common.SOLRITRA_Available = true;
            Common.DisengageSensors = false;
            Common.RMSinUSE = false;
            // The reset leaves headPosition at 0, so head counts such as 20 after two nudges are
            // measured from here.
            App.Run(() => CommonDevices.SOLRITRAProcedures.SOLRITRA_ResetToZero());
        }
    }

    /// <summary>Driving the crawler: joystick, nudges and tractor drives, moves to a C-scan point, service.</summary>
    public class CrawlerTests
    {
        /// <summary>Presses the mouse on the on-screen joystick, which drives only outside a scan and without an external stick.</summary>
        static void Mouse(joystickPanel panel, string handler, int x, int y)
        {
            Common.UseExternalJoystick = false;
            // Both flags are cleared on every press so the press reaches the drive code whatever
            // an earlier test left behind.
            Common.DoScan = false;
            MethodInfo m = typeof(joystickPanel).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
            // Called with the panel as sender and one left click at (x, y) in client coordinates;
            // no pump follows, so the test reads the crawler straight after.
            App.Run(() => m.Invoke(panel, new object[] { panel, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) }));
        }

        [Fact]
        public void OnScreenJoystickDrivesTheCrawlerAndStopsIt()
        {
            Rig.CrawlerAtZero();
            Rig.WithWindow(CommonWindows.Joystick_Attributes, form =>
            {
                var joystick = (Joystick_Control_Form)form;
                joystickPanel panel = joystick.joystickPanel1;
                int tractor = Rig.Crawler<int>("tractorPosition");
                Size size = App.Run(() => panel.ClientSize);

                // Stick pushed full forward.
                Mouse(panel, "joystickPanel_MouseDown", size.Width / 2, 1);

                // Top-centre of the panel is full forward: Y reads 199 against the centre value of
                // 100, so the tractors advance 199 − 100 = 99 pulses, and the busy flag is clear
                // again once the drive ends.
                Assert.Equal(199, Rig.Crawler<int>("joystickY"));
                Assert.Equal(tractor + 99, Rig.Crawler<int>("tractorPosition"));
                Assert.False(Common.RMSinUSE);

                // A new scan stops the crawler through the window first.
                App.Run(() => joystick.Invoke(joystick.stopSOLRITRA));
                // stopSOLRITRA, invoked through the form, returns both axes to their centre value
                // of 100.
                Assert.Equal(100, Rig.Crawler<int>("joystickX"));
                Assert.Equal(100, Rig.Crawler<int>("joystickY"));
            });
        }

        [Fact]
        public void DualAxisJoystickSweepsTheHeadAndDrivesTheTractors()
        {
            Rig.CrawlerAtZero();
            var joystick = App.Main.ChildForm_Joystick_Control_Form;
            int tractor = Rig.Crawler<int>("tractorPosition");
            try
            {
                // This joystick form belongs to the main window and is shared by all tests, so the
                // finally restores SingleAxis even if the invoke throws.
                joystick.joystickPanel1.JoystickMode = joystickPanel.JoystickModeType.DualAxis;
                // What an external joystick sends: head to the right, tractors backwards.
                App.Run(() => typeof(Joystick_Control_Form).GetMethod("joystickPanel1_JoystickMovedEvent", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(joystick, new object[] { joystick.joystickPanel1, new Common.MoveEventArgs(150, 80, 100, 100) }));
            }
            finally
            {
                joystick.joystickPanel1.JoystickMode = joystickPanel.JoystickModeType.SingleAxis;
            }
            // Each axis counts from a centre of 100: X 150 gives 150 − 100 = 50 head pulses, and Y
            // 80 gives 80 − 100 = −20, so the tractors back off 20 pulses.
            Assert.Equal(50, Rig.Crawler<int>("headPosition"));
            Assert.Equal(tractor - 20, Rig.Crawler<int>("tractorPosition"));
        }

        [Fact]
        public void JoystickDoesNothingWhileDisabledOrWithoutCrawlerOrExternalStick()
        {
            Rig.CrawlerAtZero();
            Rig.WithWindow(CommonWindows.Joystick_Attributes, form =>
            {
                var joystick = (Joystick_Control_Form)form;
                joystickPanel panel = joystick.joystickPanel1;
                int tractor = Rig.Crawler<int>("tractorPosition");
                Size size = App.Run(() => panel.ClientSize);

                // Around a save the joystick is disabled.
                App.Run(() => joystick.DisableJoystick());
                Mouse(panel, "joystickPanel_MouseDown", size.Width / 2, 1);
                App.Run(() => joystick.EnableJoystick());
                // No crawler answers.
                Common.SOLRITRA_Available = false;
                // The earlier press was made while the joystick was disabled and this one with the
                // crawler marked absent; the check below covers both against the unchanged tractor
                // position.
                Mouse(panel, "joystickPanel_MouseDown", size.Width / 2, 1);
                Common.SOLRITRA_Available = true;
                Assert.Equal(tractor, Rig.Crawler<int>("tractorPosition"));

                // No external joystick is attached: the tick is taken back.
                int messages = App.Messages.Count;
                // The box is ticked first, as a user's click would, so the handler sees it ticked;
                // with no stick found it clears the tick again and reports a message. Only
                // messages after the count taken above are searched.
                App.Run(() => joystick.checkBox1.Checked = true);
                Rig.Click(joystick, "checkBox1_Click");
                Assert.False(App.Run(() => joystick.checkBox1.Checked));
                Assert.False(Common.UseExternalJoystick);
                Assert.Contains("No external joystick found.", App.MessagesSince(messages));
            });
        }

        [Fact]
        public void DriveSidebarNudgesTheHeadDrivesTheTractorsAndZeroes()
        {
            Rig.CrawlerAtZero();
            // The motor ratio is a shared calibration value, saved here and restored in the
            // finally.
            double ratio = Common.MotorCalibration_MotorRatio;
            Forms.DesktopSidebar sidebar = null;
            try
            {
                App.Run(() =>
                {
                    // Control_Only start-up mode must be set before the sidebar is built; the
                    // finally puts the mode back to Full.
                    SoftwareMode.SOLRITRA_StartupMode = SOLRITRA_Mode.Control_Only;
                    sidebar = new Forms.DesktopSidebar();
                    sidebar.Show();
                });
                App.Pump(50);
                Forms.SOLRITRA_Drive_Controller drive = sidebar.SOLRITRAControlForm;

                // Each right nudge moves the head 10 pulses: two nudges give 20, one left nudge
                // brings it back to 10, and each nudge sets the scan direction to match.
                Rig.Click(drive, "button_NudgeRight_Click");
                Rig.Click(drive, "button_NudgeRight_Click");
                Assert.Equal(20, Rig.Crawler<int>("headPosition"));
                Assert.Equal(Common.ScanDirection.LeftToRight, Common.Direction);
                Rig.Click(drive, "button_NudgeLeft_Click");
                Assert.Equal(10, Rig.Crawler<int>("headPosition"));
                Assert.Equal(Common.ScanDirection.RightToLeft, Common.Direction);

                // Tractor drives are scaled by the tractor calibration and run at the set speed.
                Common.MotorCalibration_MotorRatio = 1.5;
                int tractor = Rig.Crawler<int>("tractorPosition");
                App.Run(() => Rig.Field<NumericUpDown>(drive, "numericUpDown_Distance").Value = 40);
                // A distance of 40 with ratio 1.5 moves the tractors 600 pulses (10 × 40 × 1.5) at
                // a step period of 350 µs; Backwards with the same distance returns them exactly
                // to the start.
                Rig.Click(drive, "button_Forwards_Click");
                Assert.Equal(tractor + 600, Rig.Crawler<int>("tractorPosition"));
                Assert.Equal(350, Rig.Crawler<int>("tractorPeriodUs"));
                Rig.Click(drive, "button_Backwards_Click");
                Assert.Equal(tractor, Rig.Crawler<int>("tractorPosition"));
                Assert.False(Common.RMSinUSE);

                // Zero clears both the crawler's head count and the C-scan head X, and keeps the
                // direction set by the last nudge.
                Rig.Click(drive, "button_Zero_Click");
                Assert.Equal(0, Rig.Crawler<int>("headPosition"));
                Assert.Equal(0, Common.CScanHeadPositionX);
                Assert.Equal(Common.ScanDirection.RightToLeft, Common.Direction);
            }
            finally
            {
                Common.MotorCalibration_MotorRatio = ratio;
                App.Run(() =>
                {
                    // The sidebar is still null if its constructor threw; ApplicationExiting is
                    // cleared after the close so later tests do not see the program as shutting
                    // down.
                    sidebar?.Close();
                    SoftwareMode.SOLRITRA_StartupMode = SOLRITRA_Mode.Full;
                    Common.ApplicationExiting = false;
                });
            }
        }

        /// <summary>Picks a point on the 2D C-scan and chooses the context menu's move.</summary>
        static void MoveToPoint(PointF point)
        {
            DrawCscan view = App.Main.ChildForm_CScanForm.drawCscan1;
            App.Run(() =>
            {
                // The menu entry is enabled first, and the point is written to the view's
                // mouse-over position, which the move takes as its target.
                view.moveRMSandScanHeadToThisPosition_Enable(true);
                view.d3devCScan.tempCScanMouseOverPosition = point;
                Rig.Field<ToolStripMenuItem>(view, "moveRMSandScanHeadToThisPositionToolStripMenuItem").PerformClick();
            });
            App.Pump(50);
        }

        [Fact]
        public void MoveToAPointOnTheCScanDrivesTractorsAndHeadThere()
        {
            Rig.CrawlerAtZero();
            Common.CScanVirtualMotorYPos = 0;
            Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
            int tractor = Rig.Crawler<int>("tractorPosition");
            // The open-form count is taken before the move so that the progress window it shows
            // can be checked as closed afterwards.
            int forms = App.Run(() => Application.OpenForms.Count);

            // For point (120, 30), 30 becomes 300 tractor pulses and 120 becomes 1200 head pulses.
            MoveToPoint(new PointF(120, 30));

            Assert.Equal(tractor + 300, Rig.Crawler<int>("tractorPosition"));
            Assert.Equal(1200, Rig.Crawler<int>("headPosition"));
            Assert.False(Common.RMSinUSE);
            // The progress box is gone again.
            Assert.Equal(forms, App.Run(() => Application.OpenForms.Count));
        }

        [Fact]
        public void MoveToAPointBehindTheHeadOrWithoutCrawlerStaysPut()
        {
            Rig.CrawlerAtZero();
            // With the virtual Y at 20, a target at Y 10 lies behind and must not move the
            // crawler; the second target is reached with the crawler marked absent.
            Common.CScanVirtualMotorYPos = 20;
            Common.CScan_VerticalIncrement = 2;
            int tractor = Rig.Crawler<int>("tractorPosition");
            try
            {
                MoveToPoint(new PointF(0, 10));
                Common.SOLRITRA_Available = false;
                MoveToPoint(new PointF(120, 300));
            }
            finally
            {
                Common.SOLRITRA_Available = true;
                Common.CScanVirtualMotorYPos = 0;
            }
            Assert.Equal(tractor, Rig.Crawler<int>("tractorPosition"));
            Assert.Equal(0, Rig.Crawler<int>("headPosition"));
        }

        [Fact]
        public void ServiceButtonsTestTheHeadSwitchSensorsAndScanDataValid()
        {
            Rig.CrawlerAtZero();
            Rig.WithWindow(CommonWindows.Diagnostic_Attributes, form =>
            {
                // From 0, the head test ends at 6000 if leftToRight was set and at 0 otherwise,
                // and the flag flips for the next sweep.
                bool leftToRight = Rig.Crawler<bool>("leftToRight");
                Rig.Click(form, "button11_Click");
                Assert.Equal(leftToRight ? 6000 : 0, Rig.Crawler<int>("headPosition"));
                Assert.NotEqual(leftToRight, Rig.Crawler<bool>("leftToRight"));

                // The box is ticked first, then the handler copies the tick into DisengageSensors
                // and sets the crawler's limit switches the opposite way; the second pass engages
                // them again.
                CheckBox sensors = Rig.Field<CheckBox>(form, "checkBox_DisengageSensors");
                App.Run(() => sensors.Checked = true);
                Rig.Click(form, "checkBox_DisengageSensors_Click");
                Assert.True(Common.DisengageSensors);
                Assert.False(Rig.Crawler<bool>("useLimitSwitches"));
                App.Run(() => sensors.Checked = false);
                Rig.Click(form, "checkBox_DisengageSensors_Click");
                Assert.False(Common.DisengageSensors);
                Assert.True(Rig.Crawler<bool>("useLimitSwitches"));
                Assert.False(Common.RMSinUSE);
            });

            CScanForm cscan = App.Main.ChildForm_CScanForm;
            // button21 and button22 on the C-scan window set and clear the crawler's scanDataValid
            // flag.
            Rig.Click(cscan, "button21_Click");
            Assert.True(Rig.Crawler<bool>("scanDataValid"));
            Rig.Click(cscan, "button22_Click");
            Assert.False(Rig.Crawler<bool>("scanDataValid"));
        }

        [Fact]
        public void PowerCycleBringsBackAControlBoxThatDroppedOut()
        {
            var main = App.Main;
            // The static timer handler on Program is the status poll; calling it by reflection
            // runs one poll at once instead of waiting for the timer.
            MethodInfo poll = typeof(Program).GetMethod("BackgroundTimer_Tick", BindingFlags.NonPublic | BindingFlags.Static);
            Func<string[]> status = () =>
            {
                App.Run(() => poll.Invoke(null, new object[] { null, EventArgs.Empty }));
                App.Pump(50);
                return App.Run(() => main.statusStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
            };
            var box = CommonDevices.RMSbox;
            // Marking the control box disconnected through its private field makes the next poll
            // report that no control box is present.
            box.GetType().GetField("connected", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(box, false);
            Assert.Contains(Common.Check_NoControlBox, status());

            // The power-cycle button must reconnect the box, so the following poll finds it and
            // marks the crawler available again.
            Rig.WithWindow(CommonWindows.Diagnostic_Attributes, form => Rig.Click(form, "button_PowerCycle_Click"));

            Assert.Contains(Common.Check_FoundControlBox, status());
            Assert.True(Common.SOLRITRA_Available);
        }
    }
}
