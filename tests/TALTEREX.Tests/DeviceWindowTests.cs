/*
 * Drives the video, diagnostic and multichannel-probe windows through their real buttons, menu
 * handlers and mouse events. It checks both the controls and the shared Common and device state
 * behind them. WithWindow opens a child window from the Windows menu around one test and hides it
 * again. AnswerDialog arms a timer before an action that opens a modal dialog, because that action
 * does not return until the dialog closes. Probe-window tests run inside ModeTests.InMode, dispose
 * the forms OpenProbeWindow hands back, and restore the shared settings they change.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using UT400;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// The device windows: the video window on the camera, the diagnostic window with its
    /// accelerometer 3D view, and the multichannel probe window's sweep and configuration files.
    /// </summary>
    public class DeviceWindowTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static T Field<T>(object owner, string name)
        {
            return ModeTests.Field<T>(owner, name);
        }

        /// <summary>Runs a private handler of a window or control, as its button or menu item does.</summary>
        static void Click(object owner, string handler, object sender = null)
        {
            MethodInfo m = owner.GetType().GetMethod(handler, Any);
            // The sender lets one shared handler such as WindowToolStripMenuItem_Click receive the
            // menu item that was chosen; the pump gives the window time to show or hide before the
            // caller asserts.
            App.Run(() => m.Invoke(owner, new object[] { sender, EventArgs.Empty }));
            App.Pump(100);
        }

        /// <summary>
        /// Runs a test on a child window of the main window, opened through its Windows menu item
        /// and hidden again after it (the Full edition's other tests expect it hidden).
        /// </summary>
        internal static void WithWindow<T>(Func<MDIParent1, T> child, string menuItem, Action<MDIParent1, T> test) where T : Form
        {
            var main = App.Main;
            T window = child(main);
            ToolStripMenuItem item = Field<ToolStripMenuItem>(main, menuItem);
            // Opened only while hidden, because the same menu handler also hides a showing window;
            // the assert then proves the window is open.
            if (!App.Run(() => window.Visible)) Click(main, "WindowToolStripMenuItem_Click", item);
            Assert.True(App.Run(() => window.Visible));
            try
            {
                test(main, window);
            }
            finally
            {
                // Hidden through the same menu handler, and only while it still shows, so a window
                // a test has already closed (as the video close button does) is not reopened.
                if (App.Run(() => window.Visible)) Click(main, "WindowToolStripMenuItem_Click", item);
            }
        }

        /// <summary>
        /// Answers the next modal window of type T the code opens by pressing the named button;
        /// <paramref name="seen"/> gets what the window showed.
        /// </summary>
        static void AnswerDialog<T>(string button, Action<T> seen = null) where T : Form
        {
            App.Run(() =>
            {
                // Created inside App.Run so the timer belongs to the UI thread and keeps ticking
                // inside the modal loop that the next call starts; it must therefore be armed
                // before that call.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (dialog == null) return;
                    // Stopped and disposed before the click so it answers exactly one dialog; seen
                    // runs first, while the dialog's controls still hold what it showed.
                    timer.Stop();
                    timer.Dispose();
                    if (seen != null) seen(dialog);
                    Field<Button>(dialog, button).PerformClick();
                };
                timer.Start();
            });
        }

        #region Video window

        [Fact]
        public void VideoWindowPicksTheCameraStartsAndStops()
        {
            WithWindow(m => m.ChildForm_VideoForm, "videoWindowToolStripMenuItem", (main, video) =>
            {
                VideoControl control = video.videoControl1;
                Button startStop = Field<Button>(control, "button1");
                int messages = App.Messages.Count;

                string[] offered = null;
                // The list is captured when the selection dialog appears; exactly one entry,
                // Camera, is expected, and OK starts the feed.
                AnswerDialog<VideoSelectionForm>("button_OK", f => offered = f.listBox1.Items.Cast<string>().ToArray());
                App.Run(() => startStop.PerformClick());
                App.Pump(100);

                Assert.Equal(new[] { "Camera" }, offered);
                Assert.True(control.videoRunning);
                // A running feed shows Stop Video on the start button and enables button2; closing
                // the window must undo both and stop the feed.
                Assert.Equal("Stop Video", App.Run(() => startStop.Text));
                Assert.True(App.Run(() => Field<Button>(control, "button2").Enabled));

                // The window's close button stops the feed and hides the window.
                App.Run(() => video.Button_Close_Form.PerformClick());
                Assert.False(control.videoRunning);
                Assert.Equal("Start Video", App.Run(() => startStop.Text));
                Assert.False(App.Run(() => video.Visible || Field<Button>(control, "button2").Enabled));
                Assert.Empty(App.MessagesSince(messages));
            });
        }

        [Fact]
        public void CancellingTheDeviceChoiceLeavesTheVideoOff()
        {
            WithWindow(m => m.ChildForm_VideoForm, "videoWindowToolStripMenuItem", (main, video) =>
            {
                VideoControl control = video.videoControl1;
                Button startStop = Field<Button>(control, "button1");
                int messages = App.Messages.Count;

                // Cancel must leave the feed off, keep the button label and raise no message.
                AnswerDialog<VideoSelectionForm>("button_Cancel");
                App.Run(() => startStop.PerformClick());
                App.Pump(100);

                Assert.False(control.videoRunning);
                Assert.Equal("Start Video", App.Run(() => startStop.Text));
                Assert.Empty(App.MessagesSince(messages));
            });
        }

        #endregion

        #region Diagnostic window

        static object Crawler(string field)
        {
            var crawler = CommonDevices.RMScrawler;
            // Returned as object; each caller casts it to the type it expects.
            return crawler.GetType().GetField(field, Any).GetValue(crawler);
        }

        [Fact]
        public void DiagnosticButtonsDriveTheCrawlerAndAskForTheAccelerometer()
        {
            WithWindow(m => m.ChildForm_DiagnosticForm, "diagnosticWindowToolStripMenuItem", (main, diagnostics) =>
            {
                // The status poll finds the crawler, which the limit-sensor switch needs.
                ModeTests.Tick("BackgroundTimer_Tick");
                Assert.True(Common.SOLRITRA_Available);
                int messages = App.Messages.Count;

                // Scan head test: one sweep over the head's full length, the next one back.
                bool outwards = (bool)Crawler("leftToRight");
                App.Run(() => diagnostics.button11.PerformClick());
                // From 0, an outward sweep ends at the crawler's full calibrated pulse count and
                // an inward sweep ends at 0; the direction flag flips either way.
                Assert.Equal(outwards ? CommonDevices.RMScrawler.GetNumberOfPulses_Calibration() : 0, (int)Crawler("headPosition"));
                Assert.Equal(!outwards, (bool)Crawler("leftToRight"));

                // Disengaging the limit sensors, and engaging them again.
                CheckBox sensors = Field<CheckBox>(diagnostics, "checkBox_DisengageSensors");
                // The finally engages the sensors again even if an assert fails, so later tests
                // keep their limit switches.
                try
                {
                    App.Run(() => { sensors.Checked = true; });
                    Click(diagnostics, "checkBox_DisengageSensors_Click");
                    Assert.True(Common.DisengageSensors);
                    Assert.False((bool)Crawler("useLimitSwitches"));
                }
                finally
                {
                    App.Run(() => { sensors.Checked = false; });
                    Click(diagnostics, "checkBox_DisengageSensors_Click");
                }
                Assert.False(Common.DisengageSensors);
                Assert.True((bool)Crawler("useLimitSwitches"));

                // The crawler gives no accelerometer readings or calibration: each button says so.
                Label result = Field<Label>(diagnostics, "label_Accelerometer");
                // All three buttons write to the one label, so it is read straight after each
                // click.
                App.Run(() => Field<Button>(diagnostics, "button_ReadAccelerometer").PerformClick());
                Assert.Equal("No accelerometer reading.", App.Run(() => result.Text));
                App.Run(() => Field<Button>(diagnostics, "button_ReadCalibration").PerformClick());
                Assert.Equal("No accelerometer calibration read.", App.Run(() => result.Text));
                App.Run(() => Field<Button>(diagnostics, "button_WriteCalibration").PerformClick());
                Assert.Equal("Accelerometer calibration not written.", App.Run(() => result.Text));
                Assert.Empty(App.MessagesSince(messages));
            });
        }

        [Fact]
        public void AccelerometerViewTurnsItsCameraWithARightDrag()
        {
            WithWindow(m => m.ChildForm_DiagnosticForm, "diagnosticWindowToolStripMenuItem", (main, diagnostics) =>
            {
                var view = Field<SOLRITRA.DrawAccelerometer>(diagnostics, "drawAccelerometer1");
                var d3d = view.d3d;
                Device device = Field<Device>(d3d, "d3dDevice");
                // The angles are kept so the turn can be measured and the view put back at the
                // end.
                float phi = d3d.phi, theta = d3d.theta;

                Action<string, MouseButtons, int, int> mouse = (handler, button, x, y) =>
                    typeof(Control).GetMethod(handler, Any).Invoke(view, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
                App.Run(() =>
                {
                    // Right drag from (100, 100) to (150, 80): dx = 50 turns phi by −50/50 = −1
                    // rad, and dy = −20 turns theta by +20/50 = +0.4 rad.
                    mouse("OnMouseDown", MouseButtons.Right, 100, 100);
                    mouse("OnMouseMove", MouseButtons.Right, 150, 80);
                    mouse("OnMouseUp", MouseButtons.Right, 150, 80);
            });
            App.Pump(100);

            // 50 px of drag turns the camera by one radian.
            Assert.Equal(phi - 1f, d3d.phi, 4);
            Assert.Equal(theta + 0.4f, d3d.theta, 4);
            // The next frame's camera sits at the turned place on its orbit, looking at the origin.
            App.Run(() => view.RefreshDraw());
            // The inverse of the view matrix maps camera space to world space, so its fourth row
            // M41–M43 is the camera position, which must equal x = r·sinθ·cosφ, y = r·cosθ, z =
            // r·sinθ·sinφ.
            Matrix eye = App.Run(() => Matrix.Invert(device.Transform.View));
            Assert.Equal(d3d.radius * Math.Sin(d3d.theta) * Math.Cos(d3d.phi), eye.M41, 2);
            Assert.Equal(d3d.radius * Math.Cos(d3d.theta), eye.M42, 2);
            Assert.Equal(d3d.radius * Math.Sin(d3d.theta) * Math.Sin(d3d.phi), eye.M43, 2);
            App.Run(() => { d3d.phi = phi; d3d.theta = theta; });
            });
        }

        #endregion

        #region Multichannel probe window

        [Fact]
        public void ProbeSweepDrawsEachChannelsProcessedAScan()
        {
            ModeTests.InMode(SOLRITRA_Mode.Multichannel_Probe_Edition, () =>
            {
                // The probe window's forms are disposed in the finally so they do not outlive this
                // test.
                Form[] hidden = ModeTests.OpenProbeWindow();
                try
                {
                    var sweep = Program.SOLRITRAPaintBrushProbeWindow.solriTra_Sweep_Controller1;
                    Button button = Field<Button>(sweep, "button_Sweep");
                    PictureBox plot = Field<PictureBox>(sweep, "pictureBox_AScan");
                    ModeTests.Tick("BackgroundTimer_Tick");
                    Assert.True(Common.UT_Available);

                    App.Run(() => button.PerformClick());
                    App.Pump(300);

                    // After the pump at least one timed sweep has run and filled the receivers
                    // checked below.
                    Assert.Equal("Stop sweep", App.Run(() => button.Text));
                    // One receiver per channel the multiplexer reports (the stand-in's reads channel 0 only).
                    Assert.Equal(SectorScanControl.MaxChannels + 1, SectorScanControl.receiverList.Count);
                    Receiver first = SectorScanControl.receiverList[0];
                    // Each A-scan holds 2048 samples, and a silent channel reads 128 on every one.
                    Assert.Equal(2048, first.Ascan.Length);
                    Assert.All(first.Ascan, s => Assert.Equal(128, s));
                    Assert.StartsWith("Drive encoder: 0", App.Run(() => Field<Label>(sweep, "label_Encoders").Text));
                    // The silent A-scan is drawn in the channel's colour across the plot at mid height.
                    Func<int, Color> traceAt = x => App.Run(() =>
                    {
                        var image = (Bitmap)plot.Image;
                        // Sample 128 maps to row round((H − 1)·(1 − 128/255)); for a 256-pixel
                        // plot that is round(255 · 127/255) = 127, the middle row.
                        return image.GetPixel(x, (int)Math.Round((image.Height - 1) * (1 - 128 / 255f)));
                    });
                    // Pixels near both ends, at x = 1 and width − 2, must have the channel colour,
                    // so the trace spans the plot.
                    Assert.Equal(Color.Yellow.ToArgb(), traceAt(1).ToArgb());
                    Assert.Equal(Color.Yellow.ToArgb(), traceAt(App.Run(() => plot.Image.Width) - 2).ToArgb());

                    // The receiver's chain works on the next sweeps: rectified, the silence lies on the floor.
                    App.Run(() => { first.RectifyOption = Rectifier.RecifyType.PositiveHalf; first.Rectify = true; });
                    App.Pump(300);
                    Assert.All(first.Ascan, s => Assert.Equal(0, s));
                    Assert.Equal(Color.Yellow.ToArgb(), App.Run(() => ((Bitmap)plot.Image).GetPixel(1, plot.Image.Height - 1)).ToArgb());

                    // Stopping restores the label, raises SectorScanControl's abort flag and
                    // disables the sweep timer.
                    App.Run(() => button.PerformClick());
                    Assert.Equal("Start sweep", App.Run(() => button.Text));
                    Assert.True(SectorScanControl.Abort_Current_Operation);
                    Assert.False(App.Run(() => Field<Timer>(sweep, "timer_Sweep").Enabled));
                }
                finally
                {
                    App.Run(() => { foreach (Form f in hidden) f.Dispose(); });
                }
            });
        }

        [Fact]
        public void ProbeWindowEditsSavesAndShowsALoadedMultichannelConfiguration()
        {
            string dir = Path.Combine(Path.GetTempPath(), "TALTEREX.Tests-mcconfig");
            Directory.CreateDirectory(dir);
            // The old file is deleted so the content check reads only this save; the current
            // settings are kept to be restored after the test.
            string file = Path.Combine(dir, "probe" + Common.MultiChannelState);
            File.Delete(file);
            var saved = Common.MultiChannelConfig_Current_Settings;
            ModeTests.InMode(SOLRITRA_Mode.Multichannel_Probe_Edition, () =>
            {
                Form[] hidden = ModeTests.OpenProbeWindow();
                try
                {
                    var sweep = Program.SOLRITRAPaintBrushProbeWindow.solriTra_Sweep_Controller1;
                    NumericUpDown width = Field<NumericUpDown>(sweep, "numericUpDown_ProbeWidth");
                    ComboBox style = Field<ComboBox>(sweep, "comboBox_ScanStyle");
                    App.Run(() =>
                    {
                        width.Value = 64;
                        style.SelectedItem = Common.ScanStyle.Raster_PaintBrush_Reverse;
                    });
                    // Setting the controls updates the shared settings at once, without any save.
                    Assert.Equal(64f, Common.MultiChannelConfig_Current_Settings.SOLRITRA_Probe_width_in_mm);

                    // The dialog answer is queued before each button press, because the press
                    // opens the file dialog and waits on it.
                    SmallScan.AnswerFileDialog(file);
                    App.Run(() => Field<Button>(sweep, "button_SaveConfig").PerformClick());
                    App.Pump(100);
                    Assert.Contains("<SOLRITRA_Probe_width_in_mm>64</SOLRITRA_Probe_width_in_mm>", File.ReadAllText(file));

                    // Both controls are changed away from the saved values, so the load must put
                    // 64 and the reverse raster style back in the controls and in the shared
                    // settings.
                    App.Run(() => { width.Value = 10; style.SelectedItem = Common.ScanStyle.Normal_Forward; });
                    SmallScan.AnswerFileDialog(file);
                    App.Run(() => Field<Button>(sweep, "button_LoadConfig").PerformClick());
                    App.Pump(100);
                    Assert.Equal(64m, App.Run(() => width.Value));
                    Assert.Equal(Common.ScanStyle.Raster_PaintBrush_Reverse, App.Run(() => style.SelectedItem));
                    Assert.Equal(Common.ScanStyle.Raster_PaintBrush_Reverse, Common.MultiChannelConfig_Current_Settings.SOLRITRA_ScanStyle);

                    // A file that does not read as a configuration leaves the current one in place.
                    string broken = Path.Combine(dir, "broken" + Common.MultiChannelState);
                    // Text that is not XML must fail to load and leave the current settings, still
                    // at width 64, in place.
                    File.WriteAllText(broken, "not xml");
                    SmallScan.AnswerFileDialog(broken);
                    App.Run(() => Field<Button>(sweep, "button_LoadConfig").PerformClick());
                    App.Pump(100);
                    Assert.Equal(64f, Common.MultiChannelConfig_Current_Settings.SOLRITRA_Probe_width_in_mm);
                }
                finally
                {
                    App.Run(() => { foreach (Form f in hidden) f.Dispose(); });
                    // The saved settings object is put back after the forms are disposed.
                    Common.MultiChannelConfig_Current_Settings = saved;
                }
            });
        }

        #endregion
    }
}
