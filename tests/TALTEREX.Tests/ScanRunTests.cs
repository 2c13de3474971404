using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// A new scan and a C-scan run on the crawler and UT box stand-ins: the live A-scan it rides
    /// on, pause, resume, abort, the results dialog, the temporary A-scan files and the C-scan
    /// buffers AnalyseData fills.
    /// </summary>
    public class ScanRunTests : IDisposable
    {
        readonly CommonEnums.Gate[] savedGates;

        public ScanRunTests()
        {
            // The gates as the started program has them.
            _ = App.Main;
            savedGates = Gates.DeepClone(Common.GateList);
        }

        public void Dispose()
        {
            // A failed test may leave a dialog, a scan or the live A-scan behind.
            var watch = Stopwatch.StartNew();
            bool stopped = false;
            while (watch.ElapsedMilliseconds < 20000 && !(Common.CaptureComplete && !Common.GetDataFlag && Dialog() == null))
            {
                var dialog = Dialog();
                if (dialog != null)
                    App.Run(() => Click(dialog, dialog.button_cancel.Visible ? "button_cancel_Click" : "button_ok_Click"));
                else if (!stopped && Common.GetDataFlag)
                {
                    Post(App.Main.ChildForm_CScanForm, Common.DoScan ? "button1_Click" : "button17_Click");
                    stopped = true;
                }
                Thread.Sleep(100);
            }
            Common.GateList = savedGates;
        }

        #region Driving the windows

        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        }

        static void Click(object owner, string handler)
        {
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(owner, new object[] { null, EventArgs.Empty });
        }

        /// <summary>Queues a click on the UI thread without waiting: the handler stays in a dialog or a capture loop.</summary>
        static void Post(object owner, string handler)
        {
            Program.ParentForm.BeginInvoke((MethodInvoker)(() => Click(owner, handler)));
        }

        internal static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>The scan information dialog (set-up or results) open now, or null.</summary>
        static Forms.ScanInformationForm Dialog()
        {
            return App.Run(() => Application.OpenForms.OfType<Forms.ScanInformationForm>().FirstOrDefault(f => f.Visible));
        }

        /// <summary>Waits for the scan information dialog, returns its title and text and closes it with OK (or Cancel).</summary>
        static string AnswerDialog(int milliseconds, bool ok = true, Action withAnswer = null)
        {
            Forms.ScanInformationForm dialog = null;
            Assert.True(WaitFor(() => (dialog = Dialog()) != null, milliseconds), "no scan information dialog");
            return App.Run(() =>
            {
                string text = dialog.label_Title.Text + Common.CrLf + dialog.label1.Text;
                Click(dialog, ok ? "button_ok_Click" : "button_cancel_Click");
                if (withAnswer != null) withAnswer();
                return text;
            });
        }

        /// <summary>
        /// Sets a peak gate on the A-scan (sample indexes, at Y 200: a threshold level of 27.5), as
        /// the gate settings hold it after it was dragged there: gate 1 follows gate 0's peak.
        /// </summary>
        static void SetGate(int index, int start, int end, int referencePeak)
        {
            Common.GateList[index].GateCoordinates = new[] { new Vector2(start, 200), new Vector2(end, 200) };
            Common.GateList[index].Width = end - start;
            Common.GateList[index].GateType = GateType.Peak;
            Common.GateList[index].IndexofGateToMeasureFrom = 0;
            Common.GateList[index].OffsetForPeak = referencePeak - start;
            Common.GateList[index].Velocity = 5.96;
            Common.GateList[index].DynamicPeakSelection = 1;
            Common.GateList[index].UseGate = true;
        }

        /// <summary>
        /// A-scans of the UT box's default 2000 samples, long enough for both of the stand-in's
        /// echoes (another test may have left a short record length); in force at the next capture.
        /// </summary>
        static void UseDefaultRecordLength()
        {
            CommonDevices.UTDevice.setBufferSize = CommonDevices.UTDevice.setBufferSizeTEMP = 2000;
        }

        /// <summary>
        /// Calibrates if needed, uses A-scans of 2000 samples, types a 20 x 20 mm scan at 2 mm
        /// steps into the C-scan settings, presses New scan and sets gate 0 on the stand-in's
        /// front-wall echo and gate 1 on its back-wall echo.
        /// </summary>
        internal static void PrepareSmallScan()
        {
            var main = App.Main;
            var cscan = main.ChildForm_CScanForm;
            var settings = main.ChildForm_CScanSettings_Form.cScanControls1;
            App.Run(() => main.StatusDel());
            UseDefaultRecordLength();
            if (Common.LengthOfScanHeadScanable == Common.ScanHeadLength.ScanHead_NOTFOUND)
                App.Run(() => Click(cscan, "button9_Click"));
            App.Run(() =>
            {
                ((TextBox)Field(settings, "textBoxApply1")).Text = "20";
                ((TextBox)Field(settings, "textBoxApply2")).Text = "20";
                ((TextBox)Field(settings, "textBoxApply3")).Text = "2";
                ((TextBox)Field(settings, "textBoxApply4")).Text = "2";
                cscan.button10_Click(null, EventArgs.Empty);
            });
            int front = USBUT.UTBox.FrontWallSample, back = USBUT.UTBox.BackWallSample;
            SetGate(0, front - 50, front + 50, front);
            SetGate(1, back - 90, back + 110, front);
        }

        /// <summary>
        /// Starts the live A-scan (the scan runs inside it) and presses Start Scan; returns the
        /// set-up summary, answered with OK (withAnswer runs on the UI thread right after it).
        /// </summary>
        internal static string StartScan(Action withAnswer = null)
        {
            var cscan = App.Main.ChildForm_CScanForm;
            Post(cscan, "button17_Click");
            Assert.True(WaitFor(() => Common.GetDataFlag, 10000), "the live A-scan did not start");
            Post(cscan, "button1_Click");
            return AnswerDialog(10000, true, withAnswer);
        }

        /// <summary>Waits for the end of the scan; returns the results dialog's text, closed with OK.</summary>
        internal static string FinishScan(int milliseconds = 30000)
        {
            string results = AnswerDialog(milliseconds);
            Assert.True(WaitFor(() => Common.CaptureComplete && !Common.GetDataFlag, 10000), "the capture did not end");
            App.Pump(100);
            return results;
        }

        /// <summary>
        /// Runs a small scan (20 x 20 mm at 2 mm steps, 10 x 10 cells) through the program's own
        /// path on the stand-ins: New scan, Start A-Scan, Start Scan, OK, and the results dialog
        /// closed. AnalyseData.cScanBuffer[0] then holds the thickness between the stand-in's two
        /// echoes in every cell, Common.SaveAScanData_TempFile and
        /// Common.SaveAScanReProcessedData_TempFile the A-scans. Returns the results text.
        /// </summary>
        internal static string RunSmallScan()
        {
            PrepareSmallScan();
            StartScan();
            return FinishScan();
        }

        #endregion

        /// <summary>True when every control StartScan disables for a scan is enabled again.</summary>
        static bool ScanLockedControlsEnabled(CScanForm cscan)
        {
            string[] names = { "groupBox1", "groupBox5", "groupBox6", "groupBox7", "trackBar1", "trackBar6", "button6", "button12", "button14",
                "tableLayoutPanel6", "tableLayoutPanel7", "scrollControl_ExtrudeFactor", "minMaxThresholdControl1",
                "radioButton3", "radioButton4", "checkBox11", "tabControl2", "tabControl3" };
            return App.Run(() => names.All(name => ((Control)Field(cscan, name)).Enabled));
        }

        static int[] ReadHeader(string file, out long length)
        {
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new BinaryReader(stream))
            {
                length = stream.Length;
                return new[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() };
            }
        }

        [Fact]
        public void SmallScanFillsTheCScanWithTheThicknessBetweenTheEchoes()
        {
            PrepareSmallScan();
            var main = App.Main;
            var cscan = main.ChildForm_CScanForm;
            int messages = App.Messages.Count;

            string setup = StartScan();
            string results = FinishScan();

            Assert.Contains("Scan Setup", setup);
            Assert.Contains("Scan Width:\t\t20 mm", setup);
            Assert.Contains("ETA:", setup);
            Assert.Contains("Scan Results", results);
            Assert.Contains("SOLRITRA travelled:\t\t20 mm", results);
            Assert.DoesNotContain("PREMATURE", results);
            Assert.DoesNotContain("WARNING", results);
            Assert.Equal(messages, App.Messages.Count);

            // Every cell of the 10 x 10 map holds the thickness between the stand-in's front-wall
            // and back-wall echoes, as gate 1 measures it from gate 0.
            double thickness = CommonDevices.UTDevice.calcBufferIndexToDistance(USBUT.UTBox.BackWallSample - USBUT.UTBox.FrontWallSample, 5.96);
            float[] layer = SOLRITRA.AnalyseData.cScanBuffer[0];
            Assert.Equal(100, layer.Length);
            Assert.All(layer, cell => Assert.Equal(thickness, cell, 3));

            // The temporary A-scan files: the header (version 8, record length, display
            // resolution), then a raw record a cell, each the stand-in's A-scan.
            int recordLength = CommonDevices.UTDevice.setBufferSize;
            long length;
            Assert.Equal(new[] { 8, recordLength, (int)UT.UT.Resolution_Display }, ReadHeader(Common.SaveAScanData_TempFile, out length));
            Assert.True((length - 12) / recordLength >= layer.Length);
            byte[] first = new byte[recordLength];
            using (var stream = new FileStream(Common.SaveAScanData_TempFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(12, SeekOrigin.Begin);
                stream.Read(first, 0, recordLength);
            }
            Assert.Equal(USBUT.UTBox.FrontWallSample, Array.IndexOf(first, first.Max()));
            Assert.Equal(128, first[recordLength - 1]);
            Assert.Equal(new[] { 8, recordLength, (int)UT.UT.Resolution_Display }, ReadHeader(Common.SaveAScanReProcessedData_TempFile, out length));

            // The controls locked for the scan are back, the scan buttons too.
            Assert.True(ScanLockedControlsEnabled(cscan));
            Assert.True(App.Run(() => ((Control)Field(cscan, "button10")).Enabled && cscan.button1.Text == "Start Scan (F11)"));
            Assert.True(App.Run(() => main.toolStrip.Enabled && main.panel1.Enabled && main.ChildForm_AScanForm.Enabled && main.ChildForm_UTSettingsForm.Enabled));
            Assert.False(Common.DoScan);
        }

        [Fact]
        public void PauseHoldsTheScanAndResumeFinishesIt()
        {
            PrepareSmallScan();
            var cscan = App.Main.ChildForm_CScanForm;

            StartScan(() => Click(cscan, "button19_Click"));
            Thread.Sleep(300);
            long captures = Common.NumberOfCapturesTotal;
            Thread.Sleep(300);

            Assert.True(Common.DoScan && Common.PauseScan);
            Assert.Equal(captures, Common.NumberOfCapturesTotal);
            Assert.Equal(0, Common.CScanVirtualMotorYPos);
            Assert.Equal("Resume Scan", App.Run(() => cscan.button19.Text));
            Assert.True(App.Run(() => !((Control)Field(cscan, "button10")).Enabled && !((Control)Field(cscan, "tabControl2")).Enabled && !App.Main.toolStrip.Enabled));
            Assert.Null(Dialog());

            App.Run(() => Click(cscan, "button19_Click"));
            string results = FinishScan();

            Assert.Contains("SOLRITRA travelled:\t\t20 mm", results);
            Assert.All(SOLRITRA.AnalyseData.cScanBuffer[0], cell => Assert.NotEqual(0f, cell));
            Assert.False(Common.PauseScan);
            Assert.Equal("Pause Scan", App.Run(() => cscan.button19.Text));
        }

        [Fact]
        public void AbortEndsTheScanAtOnceWithAWarning()
        {
            PrepareSmallScan();
            var cscan = App.Main.ChildForm_CScanForm;
            StartScan(() => Click(cscan, "button19_Click"));

            // Abort while paused, then resume: the row under way is the last.
            var watch = Stopwatch.StartNew();
            App.Run(() => { Click(cscan, "button13_Click"); Click(cscan, "button19_Click"); });
            string results = FinishScan(10000);

            Assert.True(watch.ElapsedMilliseconds < 5000, "the abort waited for the stall timeout");
            Assert.Contains("Scan has stopped before end of required scan", results);
            Assert.DoesNotContain("PREMATURE", results);
            Assert.Contains(0f, SOLRITRA.AnalyseData.cScanBuffer[0]);
            Assert.True(Common.CScanVirtualMotorYPos < 10);
            Assert.True(ScanLockedControlsEnabled(cscan));
            Assert.Equal("Start Scan (F11)", App.Run(() => cscan.button1.Text));

            // The next new scan fills its map from the first cell again, though the aborted one
            // stopped in a right-to-left row.
            RunSmallScan();
            Assert.All(SOLRITRA.AnalyseData.cScanBuffer[0], cell => Assert.NotEqual(0f, cell));
        }

        [Fact]
        public void DecliningTheSetupKeepsTheLiveAScanAndStartsNoScan()
        {
            PrepareSmallScan();
            var cscan = App.Main.ChildForm_CScanForm;
            Post(cscan, "button17_Click");
            Assert.True(WaitFor(() => Common.GetDataFlag, 10000));
            Post(cscan, "button1_Click");

            string setup = AnswerDialog(10000, false);
            App.Pump(300);

            Assert.Contains("Scan Setup", setup);
            Assert.False(Common.DoScan);
            Assert.True(Common.GetDataFlag);
            Assert.True(App.Run(() => ((Control)Field(cscan, "button10")).Enabled && ((Control)Field(cscan, "button17")).Enabled));
            Assert.All(SOLRITRA.AnalyseData.cScanBuffer[0], cell => Assert.Equal(0f, cell));
            Assert.Null(Dialog());

            // Declining to clear the scan for a new one leaves the live A-scan running too.
            App.Answer = m => m.StartsWith("A new scan will clear") ? DialogResult.No : DialogResult.Yes;
            try { App.Run(() => cscan.button10_Click(null, EventArgs.Empty)); }
            finally { App.Answer = null; }
            long captures = Common.NumberOfCapturesTotal;
            Assert.True(WaitFor(() => Common.NumberOfCapturesTotal > captures + 5, 5000), "the live A-scan stayed paused");
        }

        [Fact]
        public void LiveAScanShowsTheEchoesUntilStopped()
        {
            var main = App.Main;
            var cscan = main.ChildForm_CScanForm;
            var ascan = main.ChildForm_AScanForm;
            App.Run(() => main.StatusDel());
            UseDefaultRecordLength();

            Post(cscan, "button17_Click");
            Assert.True(WaitFor(() => Common.GetDataFlag, 10000), "the live A-scan did not start");
            Thread.Sleep(200);
            long captures = Common.NumberOfCapturesTotal;
            int analysed = Common.NumberOfAnalysisTotal;
            Assert.True(WaitFor(() => Common.NumberOfCapturesTotal > captures + 20 && Common.NumberOfAnalysisTotal > analysed + 20, 10000), "no captures analysed");
            Assert.Equal("Stop A-Scan", App.Run(() => ((Button)Field(ascan, "button_StartAScan")).Text));

            // The drawn trace is the processed A-scan, its highest point the front-wall echo.
            byte[] trace = null;
            Assert.True(WaitFor(() => (trace = App.Run(() => ascan.DrawAscan1.Data)) != null && trace.Length > USBUT.UTBox.BackWallSample, 5000), "no A-scan drawn");
            Assert.InRange(Array.IndexOf(trace, trace.Max()), USBUT.UTBox.FrontWallSample - 2, USBUT.UTBox.FrontWallSample + 2);
            Assert.False(Common.DoScan);

            App.Run(() => Click(ascan, "button_StartAScan_Click"));
            Assert.True(WaitFor(() => Common.CaptureComplete && !Common.GetDataFlag, 10000), "the live A-scan did not stop");
            App.Pump(100);
            captures = Common.NumberOfCapturesTotal;
            Thread.Sleep(200);

            Assert.Equal(captures, Common.NumberOfCapturesTotal);
            Assert.Equal("Start A-Scan", App.Run(() => ((Button)Field(ascan, "button_StartAScan")).Text));
            Assert.False(ascan.getdataFlagTemp);
        }

        [Fact]
        public void ScanNeedsTheDevicesAndACalibration()
        {
            var main = App.Main;
            var cscan = main.ChildForm_CScanForm;
            var head = Common.LengthOfScanHeadScanable;
            bool disengaged = Common.DisengageSensors;
            try
            {
                // New scan refuses without the crawler.
                App.Run(() => main.StatusDel());
                Common.SOLRITRA_Available = false;
                int messages = App.Messages.Count;
                App.Run(() => cscan.button10_Click(null, EventArgs.Empty));
                App.Pump(200);
                Assert.StartsWith("SOLRITRA device not found", App.Messages.Skip(messages).Single());

                // Start Scan without a calibrated head offers calibration instead of scanning.
                App.Run(() => main.StatusDel());
                Common.LengthOfScanHeadScanable = Common.ScanHeadLength.ScanHead_NOTFOUND;
                Common.DisengageSensors = false;
                messages = App.Messages.Count;
                App.Run(() => Click(cscan, "button1_Click"));
                App.Pump(200);
                Assert.StartsWith("No Calibration.", App.Messages.Skip(messages).Single());
                Assert.False(Common.DoScan || Common.DoScanHasBegun);
                Assert.Null(Dialog());
                Assert.True(App.Run(() => ((Control)Field(cscan, "button10")).Enabled && main.ChildForm_AScanForm.Enabled));
            }
            finally
            {
                Common.LengthOfScanHeadScanable = head;
                Common.DisengageSensors = disengaged;
                App.Run(() => main.StatusDel());
            }
        }
    }
}
