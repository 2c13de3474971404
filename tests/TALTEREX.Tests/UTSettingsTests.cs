using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRITRA;
using Xunit;
using static TALTEREX.Tests.GateTests;

namespace TALTEREX.Tests
{
    /// <summary>
    /// The UT settings window: settings reaching the UT device and the analysis, the TCG command,
    /// the FFT window, and UT settings files with their gates.
    /// </summary>
    public class UTSettingsTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        internal static UT_Settings Panel
        {
            get { var main = App.Main; return App.Run(() => main.ChildForm_UTSettingsForm.uT_Settings1); }
        }

        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        /// <summary>The text box of one of the panel's scroll controls.</summary>
        static TextBox Box(UT_Settings panel, string scrollControl)
        {
            return Field<TextBox>(Field<ScrollControl>(panel, scrollControl), "textBoxApply1");
        }

        /// <summary>Types into a text box and presses Enter (on the UI thread).</summary>
        static void Type(TextBox box, string text)
        {
            box.Text = text;
            Call(box, "OnKeyUp", new KeyEventArgs(Keys.Enter));
        }

        static UT.UT Device
        {
            get { return CommonDevices.UTDevice; }
        }

        /// <summary>The starting gates, at the front and back wall.</summary>
        static void WallGates()
        {
            UseGates(AScanWindow, Gate(GateType.Peak, 0, 0, 200), BackWallGate(GateType.Peak, 1800));
        }

        /// <summary>Puts the device's starting settings back and shows them in the panel.</summary>
        internal static void Defaults(UT_Settings panel)
        {
            var device = Device;
            device.setGain = 41.4f;
            device.setBufferSizeTEMP = 2000;
            device.setSamplingRate = 0;
            device.setTriggerDelay = 2;
            device.setPulseWidth = 2;
            device.setPulseVoltage = 100.3f;
            device.setPulseRepetitiveFrequency = 100;
            device.setAveraging = 1;
            device.setRectifier = 0;
            device.setSmoothingType = SmoothingType.Peak_Average;
            device.setMaterialVelocity = 5.96;
            device.UTCrystalType = 0;
            App.Run(() => panel.ResetSettings());
        }

        [Fact]
        public void SettingsReachTheDeviceAndTheAnalysis()
        {
            var panel = Panel;
            Defaults(panel);
            WallGates();
            Capture();
            byte frontWall = SOLRITRA.AnalyseData.DrawBuffer[100];
            try
            {
                // Gain 36 dB, 1000 samples at 25 MHz, a material of 3.2 mm/us, a trigger delay of
                // 50 samples; the pulser at 150 ns, 200 V, 500 Hz, averaging 4.
                App.Run(() =>
                {
                    Type(Box(panel, "scrollControl_Gain"), "36.0");
                    Type(Box(panel, "scrollControl_BufferLength"), "1000");
                    Field<ComboBox>(panel, "comboBox2").SelectedIndex = 1;
                    Type(Field<TextBox>(panel, "textBoxApply1"), "3.2");
                    Type(Box(panel, "scrollControl_TriggerDelay"), "50");
                    Type(Box(panel, "scrollControl_PulseWidth"), "150");
                    Type(Box(panel, "scrollControl_PulseVoltage"), "200");
                    Type(Box(panel, "scrollControl_PRF"), "500");
                    Type(Box(panel, "scrollControl_averaging"), "4");
                });
                Assert.Equal(36f, Device.setGain);
                Assert.Equal(1000, Device.setBufferSize);
                Assert.Equal(1, Device.setSamplingRate);
                Assert.Equal(3.2, Device.setMaterialVelocity, 5);
                Assert.Equal(50, Device.setTriggerDelay);
                Assert.Equal(150, Device.calcIndextoPulseWidth(Device.setPulseWidth));
                Assert.Equal(200f, Device.setPulseVoltage);
                Assert.Equal(500, Device.setPulseRepetitiveFrequency);
                Assert.Equal(4, Device.setAveraging);
                // In force: the gain, the record length, and the A-scan's time and distance scales
                // (2 us of delay, then 40 us of a 3.2 mm/us material, pulse-echo).
                Assert.Equal(36f, UT.UT.CurrentGain);
                Assert.Equal(1000u, UT.UT.Resolution);
                Assert.Equal(2, UT.UT.delayTimePeriod, 3);
                Assert.Equal(42, UT.UT.bufferTimePeriod, 3);
                Assert.Equal(64, UT.UT.bufferDistance, 3);
                Assert.Equal("1000", App.Run(() => Box(panel, "scrollControl_BufferLength").Text));

                // Captured and analysed with them: 1000-sample traces, a lower echo, and the
                // 240 samples between the echoes now twice as long in time.
                Capture();
                Assert.Equal(1000, SOLRITRA.AnalyseData.DrawBuffer.Length);
                Assert.True(SOLRITRA.AnalyseData.DrawBuffer[100] < frontWall);
                Assert.Equal(2 * WallThickness, Common.GateList[1].CurrentMeasurment, 3);
            }
            finally
            {
                Defaults(panel);
            }
        }

        [Fact]
        public void EntriesAreCheckedAndLimited()
        {
            var panel = Panel;
            int messages = App.MessageCount();
            try
            {
                // A gain is taken to the tenth of a dB the box shows, at most 80 dB; text that is no
                // number is refused with a message and changes nothing.
                App.Run(() => Type(Box(panel, "scrollControl_Gain"), "38.7"));
                Assert.Equal(38.7f, Device.setGain);
                Assert.Equal(387, App.Run(() => Field<ScrollControl>(panel, "scrollControl_Gain").trackBar1.Value));
                App.Run(() => Type(Box(panel, "scrollControl_Gain"), "95"));
                Assert.Equal(80f, Device.setGain);
                Assert.Equal("80.0", App.Run(() => Box(panel, "scrollControl_Gain").Text));
                App.Run(() => Type(Box(panel, "scrollControl_Gain"), "loud"));
                Assert.Equal(80f, Device.setGain);
                Assert.Equal(new[] { "Invalid gain value" }, App.MessagesSince(messages));

                // A velocity of 0 is not taken: the box shows the last one again.
                App.Run(() => Type(Field<TextBox>(panel, "textBoxApply1"), "0"));
                Assert.Equal(5.96, Device.setMaterialVelocity, 5);
                Assert.Equal(5.96, Convert.ToDouble(App.Run(() => Field<TextBox>(panel, "textBoxApply1").Text)), 5);

                // A buffer length beyond the control's range is held at its end (2000 samples).
                App.Run(() => Type(Box(panel, "scrollControl_BufferLength"), "5000"));
                Assert.Equal("2000", App.Run(() => Box(panel, "scrollControl_BufferLength").Text));
                Assert.Equal(2000, Device.setBufferSize);
            }
            finally
            {
                Defaults(panel);
            }
        }

        [Fact]
        public void SignalSettingsShapeTheAnalysedTrace()
        {
            var panel = Panel;
            var rectifier = App.Run(() => Field<ComboBox>(panel, "comboBox1"));
            var smoothing = App.Run(() => Field<ComboBox>(panel, "comboBox_SmoothType"));
            var probe = App.Run(() => Field<ComboBox>(panel, "comboBox3"));
            var disable = App.Run(() => Field<CheckBox>(panel, "checkBox1"));
            try
            {
                // Full-wave rectified: the silence is 0 and the echo above it; RF: the silence is
                // the mid level and the echo swings both ways.
                byte[] full = StandInTrace();
                Assert.True(full[500] <= 1 && full[100] > 60);
                App.Run(() => rectifier.SelectedIndex = 3);
                Assert.Equal(3, Device.setRectifier);
                byte[] rf = StandInTrace();
                Assert.InRange(rf[500], 126, 128);
                Assert.True(rf[100] > 200 && rf.Skip(90).Take(20).Min() < 80);
                App.Run(() => rectifier.SelectedIndex = 0);

                // No smoothing leaves the rectified RF as it is.
                App.Run(() => smoothing.SelectedIndex = (int)SmoothingType.None);
                Assert.Equal(SmoothingType.None, Device.setSmoothingType);
                Assert.NotEqual(full, StandInTrace());
                App.Run(() => smoothing.SelectedIndex = (int)SmoothingType.Peak_Average);

                // A 10 MHz probe brings its filter band; the filters are off until "disable" is
                // unchecked, and a typed cut-off is kept for the probe.
                App.Run(() => probe.SelectedIndex = 4);
                Assert.Equal(UT.UT.ProbeFrequencEnum.Probe5, Device.ProbeFrequencyIndex);
                Assert.Equal(0, Device.setSoftwareFilterOn);
                App.Run(() => disable.Checked = false);
                Assert.Equal(1, Device.setSoftwareFilterOn);
                Assert.Equal(20000, Device.set_f_H);
                Assert.Equal(5000, Device.set_f_L);
                App.Run(() => Type(Field<TextBox>(panel, "textBoxApply2"), "15000"));
                Assert.Equal(15000, Device.set_f_H);
                Assert.Equal(15000, UT.UT.LowPassFreq[4]);
                Assert.NotEqual(full, StandInTrace());
                App.Run(() => disable.Checked = true);
                Assert.Equal(25000, Device.set_f_H);
                Assert.Equal(0, Device.set_f_L);
                Assert.Equal(full, StandInTrace());
                App.Run(() => disable.Checked = false);
                Assert.Equal(15000, Device.set_f_H);
            }
            finally
            {
                App.Run(() =>
                {
                    Type(Field<TextBox>(panel, "textBoxApply2"), "20000");
                    probe.SelectedIndex = 1;
                    disable.Checked = true;
                });
                Defaults(panel);
            }
            Assert.Equal(20000, UT.UT.LowPassFreq[4]);
        }

        /// <summary>The stand-in's A-scan through the analysis with the settings in force.</summary>
        static unsafe byte[] StandInTrace()
        {
            var box = new USBUT.UTBox { GainDb = 40 };
            box.Open();
            byte[] raw = new byte[Device.setBufferSize];
            fixed (byte* p = raw) box.Capture(p, raw.Length);
            return App.Run(() =>
            {
                CommonDevices.Analyse.FormatCaptureBuffer(ref raw, false);
                return (byte[])CommonDevices.Analyse.ProcessAScanSignal_Get().Clone();
            });
        }

        [Fact]
        public void TcgCommandShowsTheModulesAnswer()
        {
            var panel = Panel;
            TextBox log = App.Run(() => Field<TextBox>(panel, "textBoxApply8"));
            App.Run(() => Call(panel, "button2_Click", panel, EventArgs.Empty));
            Assert.Equal("", App.Run(() => log.Text));
            // Each press sends the TCG parameters and adds the return code (0: accepted).
            App.Run(() => { Call(panel, "button1_Click", panel, EventArgs.Empty); Call(panel, "button1_Click", panel, EventArgs.Empty); });
            Assert.Equal("00", App.Run(() => log.Text));
        }

        [Fact]
        public void FftWindowShowsTheProbeFrequency()
        {
            var panel = Panel;
            var rectifier = App.Run(() => Field<ComboBox>(panel, "comboBox1"));
            Form fft = null;
            try
            {
                // The RF A-scan of the stand-in's 5 MHz echoes on the A-scan window.
                App.Run(() => rectifier.SelectedIndex = 3);
                Capture();
                fft = App.Run(() =>
                {
                    var before = Application.OpenForms.Cast<Form>().ToList();
                    Call(panel, "button4_Click", panel, EventArgs.Empty);
                    return Application.OpenForms.Cast<Form>().Except(before).Single();
                });
                Assert.IsType<FFT_Form>(fft);
                App.Run(() => Call(fft, "timer1_Tick", fft, EventArgs.Empty));
                float[] spectrum = Field<float[]>(fft, "spectrum");
                float bin = Field<float>(fft, "binWidthMHz");
                int peak = Array.IndexOf(spectrum, spectrum.Skip(1).Max());
                Assert.InRange(peak * bin, 4.5, 5.5);
            }
            finally
            {
                if (fft != null) App.Run(() => fft.Close());
                Defaults(panel);
            }
        }

        [Fact]
        public void UTSettingsAreSavedAndLoadedWithTheirGates()
        {
            var panel = Panel;
            var form = AScanWindow;
            string dir = NewFolder("ut"), file = Path.Combine(dir, "steel.SettingsAScan");
            var rectifier = App.Run(() => Field<ComboBox>(panel, "comboBox1"));
            var smoothing = App.Run(() => Field<ComboBox>(panel, "comboBox_SmoothType"));
            int messages = App.MessageCount();
            try
            {
                WallGates();
                App.Run(() =>
                {
                    Type(Box(panel, "scrollControl_Gain"), "36.5");
                    Type(Box(panel, "scrollControl_BufferLength"), "1000");
                    rectifier.SelectedIndex = 1;
                    smoothing.SelectedIndex = (int)SmoothingType.None;
                    Type(Field<TextBox>(panel, "textBoxApply1"), "3.2");
                    Field<RadioButton>(panel, "radioButton3").Checked = true;
                });
                Assert.Equal(1, Device.UTCrystalType);
                Assert.True(App.WithFileDialog(file, Menu("saveUTSettingsToolStripMenuItem_Click")));
                Assert.True(File.Exists(Path.Combine(dir, "steel.gates")));

                // Everything back to the defaults and other gates; the file brings the settings
                // back into the device and the window, and its gates with them.
                Defaults(panel);
                UseGates(form, Gate(GateType.Peak, 0, 10, 20), Gate(GateType.Peak, 0, 30, 40));
                Assert.True(App.WithFileDialog(file, Menu("loadUTSettingsToolStripMenuItem_Click")));
                Assert.Equal(36.5f, Device.setGain);
                Assert.Equal(1000, Device.setBufferSize);
                Assert.Equal(1000u, UT.UT.Resolution);
                Assert.Equal(1, Device.setRectifier);
                Assert.Equal(SmoothingType.None, Device.setSmoothingType);
                Assert.Equal(3.2, Device.setMaterialVelocity, 5);
                Assert.Equal(1, Device.UTCrystalType);
                App.Run(() =>
                {
                    Assert.Equal("36.5", Box(panel, "scrollControl_Gain").Text);
                    Assert.Equal("1000", Box(panel, "scrollControl_BufferLength").Text);
                    Assert.Equal(1, rectifier.SelectedIndex);
                    Assert.Equal("None", smoothing.Text);
                    Assert.Equal(3.2, Convert.ToDouble(Field<TextBox>(panel, "textBoxApply1").Text), 5);
                    Assert.True(Field<RadioButton>(panel, "radioButton3").Checked);
                });
                Assert.Equal(1800, Common.GateList[1].Width);
                Assert.Empty(App.MessagesSince(messages));

                // A file that holds no UT settings is reported and changes nothing.
                Assert.True(App.WithFileDialog(Path.Combine(dir, "steel.gates"), Menu("loadUTSettingsToolStripMenuItem_Click")));
                Assert.Single(App.MessagesSince(messages));
                Assert.Equal(36.5f, Device.setGain);
            }
            finally
            {
                Defaults(panel);
            }
        }
    }
}
