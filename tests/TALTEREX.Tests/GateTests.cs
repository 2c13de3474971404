using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// The gates: the gate engine on A-scans like the UT box stand-in's, setting gates with the
    /// mouse, the gate list, gate files and the re-analysis of a C-scan from its stored A-scans.
    /// </summary>
    public class GateTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>Thickness between the stand-in's echoes (samples 100 and 340) at 50 MHz and 5.96 mm/us.</summary>
        internal const double WallThickness = (USBUT.UTBox.BackWallSample - USBUT.UTBox.FrontWallSample) / 50.0 * 5.96 / 2;

        internal static AScanForm AScanWindow
        {
            get { var main = App.Main; return App.Run(() => main.ChildForm_AScanForm); }
        }

        /// <summary>Runs a private handler or method the way its control does.</summary>
        internal static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethods(Any).First(x => x.Name == name && x.GetParameters().Length == args.Length);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        internal static Action Menu(string handler)
        {
            var main = App.Main;
            return () => Call(main, handler, main, EventArgs.Empty);
        }

        internal static string NewFolder(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "TALTEREX.Tests-gates-" + name);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Runs live A-scan capture from the A-scan window's start button; each step runs on the UI
        /// thread (inside the capture's message pump) a few hundred ms after the one before, and the
        /// capture is stopped after the last.
        /// </summary>
        internal static void Capture(params Action[] steps)
        {
            var form = AScanWindow;
            App.Run(() =>
            {
                var queue = new Queue<Action>(steps);
                var timer = new System.Windows.Forms.Timer { Interval = 400 };
                timer.Tick += (s, e) =>
                {
                    if (queue.Count > 0) { queue.Dequeue()(); return; }
                    timer.Stop();
                    Common.GetDataFlag = false;
                };
                timer.Start();
                // Should a step never come back, the capture still ends.
                var watchdog = new System.Threading.Timer(_ => Common.GetDataFlag = false, null, 3000 + 1000 * steps.Length, -1);
                try { Call(form, "button_StartAScan_Click", form, EventArgs.Empty); }
                finally { timer.Dispose(); watchdog.Dispose(); }
            });
            App.Pump(100);
        }

        /// <summary>A gate as AScanForm adds one (Gates.AddGate's defaults) with these coordinates.</summary>
        internal static CommonEnums.Gate Gate(GateType type, int from, float x0, float x1, float y = 204)
        {
            return new CommonEnums.Gate
            {
                GateType = type, IndexofGateToMeasureFrom = from, UseGate = true, Velocity = 5.96f,
                DynamicPeakSelection = 1, FlankToSelect = 1, Width = (int)(x1 - x0),
                GateCoordinates = new[] { new Vector2(x0, y), new Vector2(x1, y) }
            };
        }

        /// <summary>
        /// One A-scan as the UT box stand-in captures it (moved later by shift samples), through
        /// the analysis' signal chain as a live capture goes: the trace the gates measure.
        /// </summary>
        static unsafe byte[] StandInAScan(int shift = 0)
        {
            var box = new USBUT.UTBox { GainDb = 40 };
            box.Open();
            byte[] raw = new byte[2000];
            fixed (byte* p = raw) box.Capture(p, raw.Length);
            byte[] moved = Enumerable.Repeat((byte)128, raw.Length).ToArray();
            Array.Copy(raw, 0, moved, shift, raw.Length - shift);
            _ = App.Main;
            return App.Run(() =>
            {
                CommonDevices.Analyse.FormatCaptureBuffer(ref moved, false);
                return (byte[])CommonDevices.Analyse.ProcessAScanSignal_Get().Clone();
            });
        }

        /// <summary>Puts these gates in use, as loading a gate file does, and lists them.</summary>
        internal static void UseGates(AScanForm form, params CommonEnums.Gate[] gates)
        {
            for (int i = 0; i < gates.Length; i++) gates[i].Name = "Gate " + i;
            Common.GateList = gates;
            Common.CurrentGate = 0;
            App.Run(() => form.ResetGateAttributes());
        }

        static CommonEnums.Gate[] Measure(byte[] ascan, params CommonEnums.Gate[] gates)
        {
            return App.Run(() => new Gates().CalculateGates(ascan, gates));
        }

        /// <summary>Gate 1 after gate 0 at the front wall, its window 150 samples past gate 0's peak.</summary>
        internal static CommonEnums.Gate BackWallGate(GateType type, float width = 350, float y = 204)
        {
            var gate = Gate(type, 0, 250, 250 + width, y);
            gate.OffsetForPeak = -150;
            return gate;
        }

        [Fact]
        public void PeakFlankFixedAndAmplitudeGatesMeasureTheEchoes()
        {
            byte[] ascan = StandInAScan();
            var gate0 = Gate(GateType.Peak, 0, 50, 200);

            // Peak: gate 0 finds the front wall, gate 1 the back wall; the thickness is their distance.
            var peak = Measure(ascan, gate0, BackWallGate(GateType.Peak));
            Assert.Equal(USBUT.UTBox.FrontWallSample, peak[0].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(USBUT.UTBox.BackWallSample, peak[1].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(WallThickness, peak[1].CurrentMeasurment, 3);
            // The gate's own velocity converts the distance.
            var slow = BackWallGate(GateType.Peak);
            slow.Velocity = 2.98;
            Assert.Equal(WallThickness / 2, Measure(ascan, gate0, slow)[1].CurrentMeasurment, 3);
            // A threshold above the back-wall echo (Y 20 is a level of 117.5: the trace is drawn
            // twice its height) finds nothing, and the gate reads 0.
            Assert.Equal(0, Measure(ascan, gate0, BackWallGate(GateType.Peak, 350, 20))[1].CurrentMeasurment);

            // Flank: the first rise through the threshold (Y 205 = level 25) in the back-wall
            // echo, at sample 335; FlankToSelect 2 takes the second rise, at 339; FlankOffset moves it.
            var flank = BackWallGate(GateType.Flank, 350, 205);
            Assert.Equal(335, Measure(ascan, gate0, flank)[1].CurrentIndexPositionOnAScanScreen);
            flank.FlankToSelect = 2;
            Assert.Equal(339, Measure(ascan, gate0, flank)[1].CurrentIndexPositionOnAScanScreen);
            flank.FlankOffset = 4;
            var flankResult = Measure(ascan, gate0, flank)[1];
            Assert.Equal(343, flankResult.CurrentIndexPositionOnAScanScreen);
            Assert.Equal(243 / 50.0 * 5.96 / 2, flankResult.CurrentMeasurment, 3);

            // Fixed: the gate's end is the point measured to, before or after the reference.
            Assert.Equal(WallThickness, Measure(ascan, gate0, Gate(GateType.Fixed, 0, 0, 340))[1].CurrentMeasurment, 3);
            Assert.Equal(60 / 50.0 * 5.96 / 2, Measure(ascan, gate0, Gate(GateType.Fixed, 0, 0, 40))[1].CurrentMeasurment, 3);

            // Amplitude: the back-wall peak as a percentage of full scale (255).
            var amplitude = Measure(ascan, gate0, BackWallGate(GateType.Amplitude))[1];
            Assert.Equal(USBUT.UTBox.BackWallSample, amplitude.CurrentIndexPositionOnAScanScreen);
            Assert.Equal(ascan[USBUT.UTBox.BackWallSample] / 255.0 * 100, amplitude.CurrentMeasurment, 3);
        }

        [Fact]
        public void TrackingGateFollowsTheFrontWall()
        {
            int version = Common.SaveVersion_Of_CurrentFile;
            bool track = Common.TrackGate;
            try
            {
                Common.SaveVersion_Of_CurrentFile = Common.SaveVersion;
                Common.TrackGate = true;
                // A narrow back-wall gate, 200 to 300 samples past the front wall.
                var narrow = Gate(GateType.Peak, 0, 300, 400);
                narrow.OffsetForPeak = -200;

                // The part moves 80 samples further away: the gate moves with the front wall.
                var moved = Measure(StandInAScan(80), Gate(GateType.Peak, 0, 50, 200), narrow);
                Assert.Equal(180, moved[0].CurrentIndexPositionOnAScanScreen);
                Assert.Equal(380, moved[1].GateCoordinates[0].X);
                Assert.Equal(480, moved[1].GateCoordinates[1].X);
                Assert.Equal(WallThickness, moved[1].CurrentMeasurment, 3);

                // Without tracking it stays where it was set and misses the echo.
                Common.TrackGate = false;
                narrow.GateCoordinates = new[] { new Vector2(300, 204), new Vector2(400, 204) };
                var still = Measure(StandInAScan(80), Gate(GateType.Peak, 0, 50, 200), narrow);
                Assert.Equal(300, still[1].GateCoordinates[0].X);
                Assert.Equal(0, still[1].CurrentMeasurment);
            }
            finally
            {
                Common.SaveVersion_Of_CurrentFile = version;
                Common.TrackGate = track;
            }
        }

        [Fact]
        public void GateMathsCombinesTheMeasurements()
        {
            byte[] ascan = StandInAScan();
            double near = 100 / 50.0 * 5.96 / 2;
            Func<Action<CommonEnums.Gate[]>, double> third = setup =>
            {
                // Gate 2 is fixed 100 samples past the front wall; the maths runs on it.
                var gates = new[] { Gate(GateType.Peak, 0, 50, 200), BackWallGate(GateType.Peak), Gate(GateType.Fixed, 0, 0, 200) };
                setup(gates);
                return Measure(ascan, gates)[2].CurrentMeasurment;
            };

            Assert.Equal(near, third(g => { }), 3);
            Assert.Equal(near - WallThickness, third(g => g[2].IndexofGateToSubtract = 1), 3);
            Assert.Equal(near + WallThickness, third(g => g[2].IndexofGateToAdd = 1), 3);
            Assert.Equal(near + 1.5, third(g => g[2].MathOperationOffset = 1.5f), 3);
            Assert.Equal(near, third(g => g[2].IndexOfGateToCompareMin = 1), 3);
            Assert.Equal(WallThickness, third(g => g[2].IndexOfGateToCompareMax = 1), 3);
            Assert.Equal(near / WallThickness * 50, third(g => g[2].IndexOfGateToRatio = 1), 3);
            // An index past the list is taken as the last gate.
            Assert.Equal(0, third(g => g[2].IndexofGateToSubtract = 7), 3);
            // Compare-min ignores a gate that read nothing (0): the back-wall gate misses here.
            Assert.Equal(near, third(g => { g[1] = BackWallGate(GateType.Peak, 350, 20); g[2].IndexOfGateToCompareMin = 1; }), 3);
            // A gate measuring from a gate that read nothing reads nothing.
            Assert.Equal(0, third(g => { g[1] = BackWallGate(GateType.Peak, 350, 20); g[2].IndexofGateToMeasureFrom = 1; }), 3);
        }

        /// <summary>Where on the A-scan control a sample and a fraction of the height are drawn.</summary>
        static MouseEventArgs At(int sample, float height, MouseButtons button = MouseButtons.Left)
        {
            Rectangle grid = Common.AScanGridRect;
            return new MouseEventArgs(button, 1, grid.Left + (int)Math.Ceiling(sample * grid.Width / (double)UT.UT.Resolution_Display),
                grid.Top + (int)(grid.Height * (1 - height)), 0);
        }

        /// <summary>Presses on the A-scan at one sample, drags to another at that height and lets go.</summary>
        static Action[] Drag(SOLRITRA.DrawAscan ascan, int from, int to, float height)
        {
            return new Action[]
            {
                () => { Call(ascan, "DrawAscan_MouseDown", ascan, At(from, height)); Call(ascan, "DrawAscan_MouseMove", ascan, At(to, height)); },
                () => Call(ascan, "DrawAscan_MouseUp", ascan, At(to, height)),
            };
        }

        [Fact]
        public void GateIsSetByDraggingOnTheAScan()
        {
            var form = AScanWindow;
            UseGates(form, Gate(GateType.Peak, 0, 0, 200), BackWallGate(GateType.Peak));
            var ascan = form.DrawAscan1;
            var cscan = App.Run(() => App.Main.ChildForm_CScanForm.drawCscan1.d3devCScan);
            var seen = new List<CommonEnums.Gate>();
            bool flagged = false;
            Action look = () => seen.Add(Common.GateList[1]);

            // Gate 1 is chosen in the list, then dragged off the back wall (350 to 500), then
            // back over it (250 to 450), at a fifth of the height; while capturing live.
            var steps = new List<Action> { () => form.listBox1.SelectedIndex = 1 };
            steps.AddRange(Drag(ascan, 350, 500, 0.2f));
            steps.Add(() => { flagged = cscan.Gate_Settings1_has_Changed; look(); });
            steps.AddRange(Drag(ascan, 250, 450, 0.2f));
            steps.Add(look);
            cscan.Gate_Settings1_has_Changed = false;
            Capture(steps.ToArray());

            // Within a pixel's worth of samples (and of height) of where the mouse was.
            Rectangle grid = Common.AScanGridRect;
            double pixel = UT.UT.Resolution_Display / (double)grid.Width, step = 256.0 / grid.Height;
            Assert.Equal(1, Common.CurrentGate);
            Assert.True(flagged);
            Assert.InRange(seen[0].GateCoordinates[0].X, 350 - pixel, 350 + pixel);
            Assert.InRange(seen[0].GateCoordinates[1].X, 500 - pixel, 500 + pixel);
            Assert.InRange(seen[0].GateCoordinates[0].Y, 204 - step, 204 + step);
            Assert.Equal(0, seen[0].CurrentMeasurment);
            Assert.InRange(seen[1].GateCoordinates[0].X, 250 - pixel, 250 + pixel);
            Assert.InRange(seen[1].GateCoordinates[1].X, 450 - pixel, 450 + pixel);
            Assert.Equal(WallThickness, seen[1].CurrentMeasurment, 3);
        }

        [Fact]
        public void GatesAreAddedSelectedAndRemovedInTheList()
        {
            var form = AScanWindow;
            UseGates(form, Gate(GateType.Peak, 0, 0, 200), BackWallGate(GateType.Peak));
            Func<string[]> listed = () => App.Run(() => form.listBox1.Items.Cast<string>().ToArray());

            // A gate added from gate 1 starts where it is (as wide) and measures from it.
            App.Run(() => { form.listBox1.SelectedIndex = 1; Call(form, "button_AddGate_Click", form, EventArgs.Empty); });
            Assert.Equal(new[] { "Gate 0", "Gate 1", "Gate 2" }, listed());
            Assert.Equal(2, Common.CurrentGate);
            Assert.Equal(2, App.Run(() => form.listBox1.SelectedIndex));
            Assert.Equal(1, Common.GateList[2].IndexofGateToMeasureFrom);
            Assert.Equal(350, Common.GateList[2].Width);

            // The mouse wheel moves through the list: one notch up selects gate 1.
            App.Run(() => Call(form.DrawAscan1, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120)));
            Assert.Equal(1, Common.CurrentGate);
            Assert.Equal(1, App.Run(() => form.listBox1.SelectedIndex));

            // Gates 0 and 1 stay; a later gate is removed and the one before it becomes current.
            App.Run(() => Call(form, "button_RemoveGate_Click", form, EventArgs.Empty));
            Assert.Equal(3, Common.GateList.Length);
            Assert.False(new Gates().RemoveGate(0));
            App.Run(() => { form.listBox1.SelectedIndex = 2; Call(form, "button_RemoveGate_Click", form, EventArgs.Empty); });
            Assert.Equal(new[] { "Gate 0", "Gate 1" }, listed());
            Assert.Equal(1, Common.CurrentGate);
            Assert.Equal(2, Common.GateList.Length);
        }

        [Fact]
        public void GateSettingsAreSavedAndLoadedFromTheMenu()
        {
            var form = AScanWindow;
            string dir = NewFolder("gates"), file = Path.Combine(dir, "wall.SettingsGate");
            int version = Common.SaveVersion_Of_CurrentFile;
            int messages = App.MessageCount();
            var flank = BackWallGate(GateType.Flank, 350, 205);
            flank.FlankToSelect = 2;
            flank.Velocity = 3.2;
            flank.Colour = Color.Yellow;
            flank.ColourARGB = Color.Yellow.ToArgb();
            var fixedGate = Gate(GateType.Fixed, 1, 0, 420);
            fixedGate.IndexOfGateToCompareMax = 1;
            try
            {
                Common.SaveVersion_Of_CurrentFile = Common.SaveVersion;
                UseGates(form, Gate(GateType.Peak, 0, 0, 200), flank, fixedGate);
                Assert.True(App.WithFileDialog(file, Menu("saveGateSettingsToolStripMenuItem_Click")));
                Assert.Contains("<GateType>Flank</GateType>", File.ReadAllText(file));

                // Other gates in use; loading the file brings the saved ones back and lists them.
                UseGates(form, Gate(GateType.Peak, 0, 10, 20), Gate(GateType.Peak, 0, 30, 40));
                Assert.True(App.WithFileDialog(file, Menu("loadGateSettingsToolStripMenuItem_Click")));
                Assert.Equal(3, Common.GateList.Length);
                Assert.Equal(GateType.Flank, Common.GateList[1].GateType);
                Assert.Equal(2, Common.GateList[1].FlankToSelect);
                Assert.Equal(3.2, Common.GateList[1].Velocity, 3);
                Assert.Equal(Color.Yellow.ToArgb(), Common.GateList[1].Colour.ToArgb());
                Assert.Equal(-150, Common.GateList[1].OffsetForPeak);
                Assert.Equal(420, Common.GateList[2].GateCoordinates[1].X);
                Assert.Equal(1, Common.GateList[2].IndexOfGateToCompareMax);
                Assert.Equal(new[] { "Gate 0", "Gate 1", "Gate 2" }, App.Run(() => form.listBox1.Items.Cast<string>().ToArray()));
                Assert.Equal(2, App.Run(() => form.listBox1.SelectedIndex));

                // Cancelling the save writes nothing, cancelling the load changes nothing.
                File.Delete(file);
                Assert.True(App.WithFileDialog(null, Menu("saveGateSettingsToolStripMenuItem_Click")));
                Assert.False(File.Exists(file));
                Assert.True(App.WithFileDialog(null, Menu("loadGateSettingsToolStripMenuItem_Click")));
                Assert.Equal(3, Common.GateList.Length);

                // A file of fewer than two gates is ignored.
                string single = Path.Combine(dir, "single.SettingsGate");
                UseGates(form, Gate(GateType.Peak, 0, 0, 200));
                Assert.True(App.WithFileDialog(single, Menu("saveGateSettingsToolStripMenuItem_Click")));
                UseGates(form, Gate(GateType.Peak, 0, 10, 20), Gate(GateType.Peak, 0, 30, 40));
                Assert.True(App.WithFileDialog(single, Menu("loadGateSettingsToolStripMenuItem_Click")));
                Assert.Equal(2, Common.GateList.Length);
                Assert.Equal(20, Common.GateList[0].GateCoordinates[1].X);

                // A gate without a velocity gets 5.96 mm/us; a file of a scan before version 5 (its
                // A-scan stretched to the screen) has gate 0's end doubled.
                var still = Gate(GateType.Peak, 0, 30, 40);
                still.Velocity = 0;
                UseGates(form, Gate(GateType.Peak, 0, 10, 20), still);
                Assert.True(App.WithFileDialog(file, Menu("saveGateSettingsToolStripMenuItem_Click")));
                Common.SaveVersion_Of_CurrentFile = 4;
                Assert.True(App.WithFileDialog(file, Menu("loadGateSettingsToolStripMenuItem_Click")));
                Assert.Equal(5.96, Common.GateList[1].Velocity, 3);
                Assert.Equal(40, Common.GateList[0].GateCoordinates[1].X);
                Assert.Equal(40, Common.GateList[1].GateCoordinates[1].X);
                Assert.Empty(App.MessagesSince(messages));
            }
            finally
            {
                Common.SaveVersion_Of_CurrentFile = version;
            }
        }

        /// <summary>Sample 500 (silence) of the first processed A-scan stored for the C-scan.</summary>
        static byte StoredProcessedSilence()
        {
            using (var stream = new FileStream(Common.SaveAScanReProcessedData_TempFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(12 + 500, SeekOrigin.Begin);
                return (byte)stream.ReadByte();
            }
        }

        [Fact]
        public void CScanIsReanalysedFromItsStoredAScans()
        {
            var main = App.Main;
            var form = AScanWindow;
            var cscan = App.Run(() => main.ChildForm_CScanForm.drawCscan1.d3devCScan);
            var rectifier = App.Run(() => (ComboBox)typeof(SOLRITRA.UT_Settings).GetField("comboBox1", Any).GetValue(main.ChildForm_UTSettingsForm.uT_Settings1));
            var gates = Gates.DeepClone(Common.GateList);
            var reanalyse = App.Run(() => (Button)typeof(AScanForm).GetField("button_Reanalyse", Any).GetValue(form));
            var velocity = App.Run(() => (NumericUpDown)typeof(AScanForm).GetField("numericUpDown_Velocity", Any).GetValue(form));
            Func<bool> offered = () => App.Run(() => reanalyse.Enabled);
            try
            {
                ScanRunTests.RunSmallScan();
                int messages = App.MessageCount();
                Assert.All(SOLRITRA.AnalyseData.cScanBuffer[0], cell => Assert.Equal(WallThickness, cell, 3));
                Assert.False(offered());

                // Gate 1 measures at half the velocity: the C-scan is measured again from its
                // stored processed A-scans.
                App.Run(() => { form.listBox1.SelectedIndex = 1; velocity.Value = 2.98m; });
                Assert.True(cscan.Gate_Settings1_has_Changed);
                Assert.True(offered());
                App.Run(() => Call(form, "button_Reanalyse_Click", form, EventArgs.Empty));
                Assert.All(SOLRITRA.AnalyseData.cScanBuffer[0], cell => Assert.Equal(WallThickness / 2, cell, 3));
                Assert.False(cscan.Gate_Settings1_has_Changed);
                Assert.False(offered());

                // An RF A-scan instead of a rectified one: the stored raw A-scans are processed
                // again (the processed ones are now RF, silent at mid level) and measured.
                Assert.InRange(StoredProcessedSilence(), 0, 1);
                App.Run(() => rectifier.SelectedIndex = 3);
                Assert.True(cscan.uT_Settings1_has_Changed);
                Assert.True(offered());
                App.Run(() => Call(form, "button_Reanalyse_Click", form, EventArgs.Empty));
                Assert.InRange(StoredProcessedSilence(), 126, 128);
                Assert.All(SOLRITRA.AnalyseData.cScanBuffer[0], cell => Assert.Equal(WallThickness / 2, cell, 3));
                Assert.False(cscan.uT_Settings1_has_Changed);
                Assert.Empty(App.MessagesSince(messages));
            }
            finally
            {
                App.Run(() => rectifier.SelectedIndex = 0);
                Common.GateList = gates;
                App.Run(() => { main.ChildForm_CScanForm.drawCscan1.ChangeAScanLockSetting(false, false); form.ResetGateAttributes(); });
            }
        }
    }
}
