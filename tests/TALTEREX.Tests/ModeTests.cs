using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// The start modes without the main window, behind the licence: "Drive" (Control_Only) opens the
    /// crawler side bar, the Multichannel Probe Edition opens the probe window with the diagnostic
    /// and joystick windows built hidden beside it.
    /// </summary>
    public class ModeTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        /// <summary>Runs one of Program's timer handlers on the UI thread, as its timer tick does.</summary>
        internal static void Tick(string handler)
        {
            MethodInfo tick = typeof(Program).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Static);
            App.Run(() => tick.Invoke(null, new object[] { null, EventArgs.Empty }));
            App.Pump(200);
        }

        /// <summary>
        /// Runs a test in one start mode and puts back what the Full edition's tests rely on: the
        /// mode, Program's window fields and the flags a close leaves.
        /// </summary>
        internal static void InMode(SOLRITRA_Mode mode, Action test)
        {
            MDIParent1 parent = Program.ParentForm;
            bool usb = Common.USB_Available, ut = Common.UT_Available;
            try
            {
                App.Run(() =>
                {
                    Common.ApplicationExiting = false;
                    // Main assigns only the field of its mode.
                    Program.ParentForm = null;
                    SoftwareMode.SOLRITRA_StartupMode = mode;
                });
                test();
            }
            finally
            {
                App.Run(() =>
                {
                    if (Program.SOLRITRADeskTopSideBar != null) Program.SOLRITRADeskTopSideBar.Dispose();
                    if (Program.SOLRITRAPaintBrushProbeWindow != null) Program.SOLRITRAPaintBrushProbeWindow.Dispose();
                    Program.SOLRITRADeskTopSideBar = null;
                    Program.SOLRITRAPaintBrushProbeWindow = null;
                    Program.ParentForm = parent;
                    SoftwareMode.SOLRITRA_StartupMode = SOLRITRA_Mode.Full;
                    Common.ApplicationExiting = false;
                    Common.USB_Available = usb;
                    Common.UT_Available = ut;
                });
            }
        }

        /// <summary>
        /// The Multichannel Probe Edition's start as Main does it; returns the hidden diagnostic and
        /// joystick windows it builds beside the probe window.
        /// </summary>
        internal static Form[] OpenProbeWindow()
        {
            return App.Run(() =>
            {
                Program.SOLRITRAPaintBrushProbeWindow = new Forms.PaintBrushProbeScanning();
                new SavePreferences();
                DiagnosticForm diagnostics = new DiagnosticForm();
                diagnostics.Attributes = CommonWindows.Diagnostic_Attributes;
                diagnostics.Visible = false;
                Joystick_Control_Form joystick = new Joystick_Control_Form();
                joystick.Attributes = CommonWindows.Joystick_Attributes;
                joystick.Visible = false;
                new SaveDefaultSettings().LoadSettings();
                Program.SOLRITRAPaintBrushProbeWindow.Show();
                return new Form[] { diagnostics, joystick };
            });
        }

        static string[] NewMessages(int from)
        {
            lock (App.Messages)
                return App.Messages.Skip(from).Where(m => !m.StartsWith("Application settings not found")).ToArray();
        }

        [Fact]
        public void DriveSideBarOpensPollsSavesAndCloses()
        {
            int messages = App.Messages.Count;
            InMode(SOLRITRA_Mode.Control_Only, () =>
            {
                App.Run(() =>
                {
                    Program.SOLRITRADeskTopSideBar = new Forms.DesktopSidebar();
                    new SaveDefaultSettings().LoadSettings();
                    Program.SOLRITRADeskTopSideBar.Show();
                });
                App.Pump(200);
                var bar = Program.SOLRITRADeskTopSideBar;
                var controls = bar.SOLRITRAControlForm;
                Assert.True(App.Run(() => bar.Visible));
                // Docked at the right edge of the working area, over its full height.
                Assert.Equal(Screen.PrimaryScreen.WorkingArea.Right, App.Run(() => bar.Right));
                Assert.True(Common.ApplicationInitialised);

                App.Run(() => { Field<Label>(controls, "label_ControlBox").Text = ""; Field<Label>(controls, "label_SOLRITRA").Text = ""; });
                Tick("BackgroundTimer_Tick");
                Assert.Equal(Common.Check_FoundControlBox, App.Run(() => Field<Label>(controls, "label_ControlBox").Text));
                Assert.StartsWith(Common.Check_FoundSOLRITRA, App.Run(() => Field<Label>(controls, "label_SOLRITRA").Text));
                Assert.True(App.Run(() => controls.joystickPanel1.Enabled && Field<GroupBox>(controls, "groupBox_Drive").Enabled));
                Assert.False(Common.CheckingDeviceExistence);

                string settings = Path.Combine(App.Dir, Common.DefaultSettings);
                File.Delete(settings);
                Tick("AutomaticSaveTimer_Tick");
                Assert.True(new FileInfo(settings).Length > 0);

                App.Run(() => bar.Close());
                App.Pump(200);
                Assert.True(bar.IsDisposed);
                Assert.True(Common.ApplicationExiting);
            });
            Assert.Empty(NewMessages(messages));
        }

        [Fact]
        public void ProbeWindowOpensWithHiddenDiagnosticsPollsAndCloses()
        {
            int messages = App.Messages.Count;
            InMode(SOLRITRA_Mode.Multichannel_Probe_Edition, () =>
            {
                Form[] hidden = OpenProbeWindow();
                try
                {
                    App.Pump(200);
                    var window = Program.SOLRITRAPaintBrushProbeWindow;
                    var sweep = window.solriTra_Sweep_Controller1;
                    Assert.True(App.Run(() => window.Visible));
                    Assert.False(App.Run(() => hidden[0].Visible || hidden[1].Visible));
                    // Built without the main window, the diagnostic window's 3D view still gets its device.
                    Assert.NotNull(App.Run(() => Field<SOLRITRA.DrawAccelerometer>(hidden[0], "drawAccelerometer1").d3d));
                    Assert.True(Common.ApplicationInitialised);

                    App.Run(() => { Field<Label>(sweep, "label_USB").Text = ""; Field<Label>(sweep, "label_UT").Text = ""; });
                    Tick("BackgroundTimer_Tick");
                    Assert.Equal(Common.Check_FoundUSB, App.Run(() => Field<Label>(sweep, "label_USB").Text));
                    Assert.Equal(Common.Check_FoundUT, App.Run(() => Field<Label>(sweep, "label_UT").Text));
                    Assert.True(App.Run(() => Field<Button>(sweep, "button_Sweep").Enabled));

                    // This edition has no automatic save.
                    string settings = Path.Combine(App.Dir, Common.DefaultSettings);
                    File.Delete(settings);
                    Tick("AutomaticSaveTimer_Tick");
                    Assert.False(File.Exists(settings));

                    App.Run(() => window.Close());
                    App.Pump(200);
                    Assert.True(window.IsDisposed);
                    Assert.True(Common.ApplicationExiting);
                }
                finally
                {
                    App.Run(() => { foreach (Form f in hidden) f.Dispose(); });
                }
            });
            Assert.Empty(NewMessages(messages));
        }
    }
}
