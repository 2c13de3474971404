/*
 * Drives the C-scan settings window, the scan-head calibration and the tractor calibration through
 * their own handlers, and checks what each leaves in the shared Common state. A typed value
 * reaches the window when a TextBoxApply box's text is set and its Enter key-up is raised, the way
 * a user confirms an entry. Combo boxes are set through their selected item. Every scan test runs
 * inside Keeping, which saves the Common values these tests touch and, whatever the outcome,
 * writes them back and refills the boxes from them. The tractor test has its own finally block,
 * because Keeping does not save the motor calibration.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRITRA;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>Scan set-up in the C-scan settings window, head calibration and tractor calibration.</summary>
    public class ScanSetupTests
    {
        /// <summary>
        /// The settings control inside the main window's C-scan settings child form. It is looked
        /// up again on every use, so after the main window restarts the tests reach the new
        /// control.
        /// </summary>
        static CScanControls Settings
        {
            get { return App.Main.ChildForm_CScanSettings_Form.cScanControls1; }
        }

        /// <summary>
        /// Fetches the private box named textBoxApply plus its number, so Box(2) reads
        /// textBoxApply2. As the assertions show, 1 is length, 2 width, 3 and 4 the two increments,
        /// 5 pipe diameter and 6 start angle.
        /// </summary>
        static TextBoxApply Box(int n)
        {
            return Rig.Field<TextBoxApply>(Settings, "textBoxApply" + n);
        }

        /// <summary>Types into a settings box and presses Enter.</summary>
        static void Type(int n, string text)
        {
            TextBoxApply box = Box(n);
            App.Run(() =>
            {
                box.Text = text;
                // OnKeyUp is protected on Control, so it is reached by reflection. The text is set
                // first, in the same UI call, so the Enter key-up finds the new value, just as
                // typing then Enter would.
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
            });
        }

        /// <summary>Keeps the scan set-up and calibration the tests change, and puts them back.</summary>
        static void Keeping(Action test)
        {
            var main = App.Main;
            // Everything the tests below change is captured before the test body runs. Common is
            // static and shared by every test, so a value left behind would change what the next
            // test sees.
            int length = Common.CScanLength, width = Common.CScanWidth;
            float y = Common.CScan_VerticalIncrement, x = Common.CScan_SaveEveryPosition;
            var direction = Common.DirectionOfTravelCScan_DuringScan;
            var type = Common.SOLRITRACurrentScanConfigToUse;
            double pipe = Common.PipeDiameter, angle = Common.PipeStartScanAngle;
            var head = Common.LengthOfScanHeadScanable;
            try
            {
                test();
            }
            finally
            {
                // The test's rule for answering message boxes is cleared first, so a leftover rule
                // does not answer a later test's dialogs.
                App.Answer = null;
                Common.CScanLength = length;
                Common.CScanWidth = width;
                Common.CScan_VerticalIncrement = y;
                Common.CScan_SaveEveryPosition = x;
                // Both directions are restored from the one saved value, because choosing a
                // direction in the combo box sets both, as the first test checks.
                Common.DirectionOfTravelCScan_DuringScan = Common.DirectionOfTravelCScan_Initial = direction;
                Common.SOLRITRACurrentScanConfigToUse = type;
                Common.PipeDiameter = pipe;
                Common.PipeStartScanAngle = angle;
                Common.LengthOfScanHeadScanable = head;
                // These two flags are not saved but set back to their normal values, since the
                // calibration tests mark the device unavailable and the sensors disengaged.
                Common.SOLRITRA_Available = true;
                Common.DisengageSensors = false;
                // The boxes are refilled last, once Common holds the restored values, so the
                // window shows those values and not what a test typed.
                App.Run(() => Settings.ResetTextBoxValues());
            }
        }

        [Fact]
        public void ScanSettingsTypedInTheSettingsWindowReachCommon()
        {
            Keeping(() =>
            {
                // A straight 600 head is chosen so the width needs no arc compensation, and the
                // boxes are refilled to match that head before anything is typed.
                Common.LengthOfScanHeadScanable = Common.ScanHeadLength.SOLRITRA_600;
                App.Run(() => Settings.ResetTextBoxValues());

                // Each Type applies one box at once, so Common changes box by box. The two combo
                // boxes are then set together in one UI call.
                Type(1, "400");
                Type(2, "250");
                Type(3, "1");
                Type(4, "0.5");
                App.Run(() =>
                {
                    Rig.Field<ComboBox>(Settings, "comboBox_Direction").SelectedItem = Common.ScanTravelDirection.Backwards;
                    Rig.Field<ComboBox>(Settings, "comboBox_ScanType").SelectedItem = Common.SOLRITRAScanType.HighResolution_LowSpeed;
                });

                Assert.Equal(400, Common.CScanLength);
                Assert.Equal(250, Common.CScanWidth);
                Assert.Equal(1f, Common.CScan_VerticalIncrement);
                Assert.Equal(0.5f, Common.CScan_SaveEveryPosition);
                Assert.Equal(Common.ScanTravelDirection.Backwards, Common.DirectionOfTravelCScan_DuringScan);
                Assert.Equal(Common.ScanTravelDirection.Backwards, Common.DirectionOfTravelCScan_Initial);
                Assert.Equal(Common.SOLRITRAScanType.HighResolution_LowSpeed, Common.SOLRITRACurrentScanConfigToUse);
                // A straight head scans its own width.
                Assert.Equal(250, Common.CScanWidth_ARC_compensation);
                // With a ratio of 1, the compensated width equals the 250 typed.
                Assert.Equal(1, Common.CScanWidth_ARC_distanceRatio);
                Assert.True(Common.ApplyNewSettings_CscanDrawing);

                // 500 positions across, 400 rows, a raw and a processed record each, two headers.
                long record = CommonDevices.UTDevice.setBufferSize + (long)UT.UT.Resolution_Display;
                // Worked: 250 mm wide every 0.5 mm gives 500 positions, and 400 mm every 1 mm
                // gives 400 rows. The size is therefore 24 header bytes plus 200,000 records of
                // record bytes each.
                long size = 2 * 3 * 4 + 500L * 400 * record;
                Assert.Equal(size, App.Run(() => Settings.AscanFileSize()));
                // The label shows the same size in millions of bytes with one decimal. It is
                // formatted with n1 in the current culture, so the expected text uses the same
                // separators.
                Assert.Equal("A-scan data: " + (size / 1000000.0).ToString("n1") + " MB", App.Run(() => Rig.Field<Label>(Settings, "label_FileSize").Text));
                // The width box still reads 250 after applying, so nothing rewrote it with a
                // compensated value.
                Assert.Equal("250", App.Run(() => Box(2).Text));
            });
        }

        [Fact]
        public void ArcHeadKeepsThePipeInItsRangeAndCompensatesTheWidth()
        {
            Keeping(() =>
            {
                Common.LengthOfScanHeadScanable = Common.ScanHeadLength.SOLRITRA_ARC_36_48;
                // The arc head's picture is set before the boxes are refilled, and after these two
                // calls the arc panel with the diameter and angle boxes is visible.
                App.Run(() => Settings.ChangeSOLRITRAPicture(Common.LengthOfScanHeadScanable));
                App.Run(() => Settings.ResetTextBoxValues());
                Assert.True(App.Run(() => Rig.Field<Panel>(Settings, "panel_Arc").Visible));

                // 800 mm is under the head's 36 inch smallest pipe.
                Type(5, "800");
                // Width and start angle are typed after the diameter, so they are worked out
                // against the already raised diameter.
                Type(2, "300");
                Type(6, "-30");

                // 36 inches is 914.4 mm, the value the too-small 800 is raised to. A start angle
                // of -30 degrees is kept as 330.
                Assert.Equal(914.4, Common.PipeDiameter, 6);
                Assert.Equal(330, Common.PipeStartScanAngle, 6);
                // The head's track stands 75 mm off the pipe: 300 mm of travel sweeps 300 / 532.2 rad.
                double sweep = 300 / (457.2 + 75);
                // Worked: the pipe radius is 914.4 / 2 = 457.2 mm, so the sweep is about 0.5637
                // rad. That gives a compensated width of about 257.7 mm, a ratio of about 0.859
                // and a scan angle of about 32.3 degrees.
                Assert.Equal(sweep * 457.2, Common.CScanWidth_ARC_compensation, 6);
                Assert.Equal(sweep * 457.2 / 300, Common.CScanWidth_ARC_distanceRatio, 6);
                Assert.Equal(sweep * 180 / Math.PI, Common.PipeScanAngle, 6);
            });
        }

        [Fact]
        public void WrongOrOutOfRangeEntriesAreRefusedOrKeptInRange()
        {
            Keeping(() =>
            {
                Common.LengthOfScanHeadScanable = Common.ScanHeadLength.SOLRITRA_600;
                Common.CScanLength = 500;
                App.Run(() => Settings.ResetTextBoxValues());

                Type(1, "abc");
                Type(1, "-5");
                // Text that is not a number and a negative number are both refused. The length
                // keeps 500, and the box is put back to show it.
                Assert.Equal(500, Common.CScanLength);
                Assert.Equal("500", App.Run(() => Box(1).Text));

                Type(3, "0.1");
                Type(4, "500");
                // An increment below the least allowed and one above the most allowed are not
                // refused; each is set to its limit instead.
                Assert.Equal(Common.CScan_MinimumIncrementVertical, Common.CScan_VerticalIncrement);
                Assert.Equal(Common.CScan_MaximumIncrement, Common.CScan_SaveEveryPosition);

                // A new scan checks every box first.
                int messages = App.Messages.Count;
                // Emptying the width box without pressing Enter leaves Common untouched. Only
                // ApplySettings, which checks every box, finds the gap, returns false and shows a
                // message.
                App.Run(() => Box(2).Text = "");
                Assert.False(App.Run(() => Settings.ApplySettings(false)));
                Assert.Contains(App.MessagesSince(messages), m => m.StartsWith("Please enter a positive number"));
            });
        }

        [Fact]
        public void SettingsTypedInInchesAreKeptInMillimetres()
        {
            var main = App.Main;
            Keeping(() =>
            {
                try
                {
                    // Inch display is switched on inside its own try, so the finally returns to
                    // millimetres before Keeping refills the boxes, even if an assertion fails.
                    App.Run(() => main.ToggleImperial());
                    App.Run(() => Settings.ResetTextBoxValues());
                    Type(1, "10");
                    Type(2, "5");
                    // Worked: 10 in × 25.4 is 254 mm and 5 in is 127 mm; Common stays in
                    // millimetres whatever the display unit.
                    Assert.Equal(254, Common.CScanLength);
                    Assert.Equal(127, Common.CScanWidth);
                    Assert.Equal("in", App.Run(() => Rig.Field<Label>(Settings, "label_Unit1").Text));
                }
                finally
                {
                    App.Run(() => main.ToggleMetric());
                }
            });
        }

        [Fact]
        public void CalibrationFindsTheScanHeadAndCapsTheScanWidth()
        {
            var main = App.Main;
            Keeping(() =>
            {
                Rig.CrawlerAtZero();
                CommonDevices.RMScrawler.Scanline(300, 300, 10, 0, true, false, 0);
                Common.LengthOfScanHeadScanable = Common.ScanHeadLength.ScanHead_NOTFOUND;
                // The head is marked as not found and the width set wider than any head, so both
                // the detection and the width cap show after the calibration button.
                Common.CScanWidth = 900;

                Rig.Click(main.ChildForm_CScanForm, "button9_Click");

                // The crawler ran its calibration sweep and ended at home.
                Assert.Equal(0, Rig.Crawler<int>("headPosition"));
                // Worked: 6000 pulses at 10 pulses a millimetre give a 600 mm head, which is
                // matched to the 600 head. The 900 mm width is then cut down to 600.
                Assert.Equal(6000, Common.NumberOfPulses);
                Assert.Equal(10, Common.NumberOfPulsesPerMM);
                Assert.Equal(600, Common.LengthOfScanHeadTotal);
                Assert.Equal(Common.ScanHeadLength.SOLRITRA_600, Common.LengthOfScanHeadScanable);
                Assert.True(Common.AlreadyCalibrated);
                Assert.Equal(600, Common.CScanWidth);
                Assert.Equal("600", App.Run(() => Box(2).Text));
                Assert.Equal("Calibration Loaded, SOLRITRA 600 found", App.Run(() => main.statusStrip.Items[0].Text));
                Assert.StartsWith("Calibration of SOLRITRA 600", App.Run(() => main.ChildForm_CScanForm.button9.Text));
                // The busy flags are all cleared when calibration ends, so the crawler is free for
                // the next command.
                Assert.False(Common.RMSinUSE || Common.StillCalibrating || Common.NewScanSetupFlag);
            });
        }

        [Fact]
        public void CalibrationDeclinedWithSensorsOffOrWithoutCrawler()
        {
            var main = App.Main;
            Keeping(() =>
            {
                Rig.CrawlerAtZero();
                // Each call starts the crawler afresh and sets a 450 head so any change of head is
                // visible. It answers No only to the message containing the given text and Yes to
                // every other, and returns PerformCalibration's result.
                Func<string, int> calibrate = answerNoTo =>
                {
                    CommonDevices.RMScrawler.DoZeroReset();
                    CommonDevices.RMScrawler.Scanline(300, 300, 10, 0, true, false, 0);
                    Common.LengthOfScanHeadScanable = Common.ScanHeadLength.SOLRITRA_450;
                    App.Answer = m => answerNoTo != null && m.Contains(answerNoTo) ? DialogResult.No : DialogResult.Yes;
                    return App.Run(() => main.ChildForm_CScanForm.PerformCalibration());
                };

                // Not again: no sweep; the head the crawler keeps its calibration for is taken.
                Common.NumberOfPulses = 0;
                // The 0 returned and the untouched pulse count show that no sweep ran, and the
                // head still stands at 100.
                Assert.Equal(0, calibrate("Do you want to re-calibrate?"));
                Assert.Equal(100, Rig.Crawler<int>("headPosition"));
                Assert.Equal(0, Common.NumberOfPulses);
                Assert.Equal(Common.ScanHeadLength.SOLRITRA_600, Common.LengthOfScanHeadScanable);

                // The sweep runs, but its result is not taken: no head is known.
                Assert.Equal(1, calibrate("Would you like to apply this SOLRITRA head calibration?"));
                // Refusing to apply returns 1; the sweep has brought the head home, yet no head is
                // set.
                Assert.Equal(0, Rig.Crawler<int>("headPosition"));
                Assert.Equal(Common.ScanHeadLength.ScanHead_NOTFOUND, Common.LengthOfScanHeadScanable);

                // With the sensors disengaged the head does not sweep; the crawler's stored calibration is offered.
                Common.DisengageSensors = true;
                // Messages are counted before the call, so only what this call shows is searched.
                int messages = App.Messages.Count;
                Assert.Equal(1, calibrate(null));
                Assert.Equal(100, Rig.Crawler<int>("headPosition"));
                Assert.Equal(Common.ScanHeadLength.SOLRITRA_600, Common.LengthOfScanHeadScanable);
                Assert.Contains(App.MessagesSince(messages), m => m.StartsWith("Sensors are disengaged, Re-engage"));
                Common.DisengageSensors = false;

                // With the device marked unavailable, calibration stops at once, returns 0 and
                // shows a message, and AlreadyCalibrated stays false.
                Common.SOLRITRA_Available = false;
                messages = App.Messages.Count;
                Assert.Equal(0, App.Run(() => main.ChildForm_CScanForm.PerformCalibration()));
                Assert.Contains("SOLRITRA unavailable, please check connections", App.MessagesSince(messages));
                Assert.False(Common.AlreadyCalibrated);
            });
        }

        [Fact]
        public void TractorCalibrationSetsTheMotorRatioAndReturnsTheCrawler()
        {
            // This test does not use Keeping; its finally puts the motor calibration back to 100,
            // 100 and 1.
            Rig.CrawlerAtZero();
            try
            {
                Rig.WithWindow(CommonWindows.Diagnostic_Attributes, form =>
                {
                    // The tractor position is read in the crawler's own units before driving. The
                    // 200 mm drive moves it by 2000, that is 10 units a millimetre here.
                    int tractor = Rig.Crawler<int>("tractorPosition");
                    App.Run(() => Rig.Field<NumericUpDown>(form, "numericUpDown_DistanceToTravel").Value = 200);
                    Rig.Click(form, "button_TractorDrive_Click");
                    Assert.Equal(tractor + 2000, Rig.Crawler<int>("tractorPosition"));

                    // The crawler was measured to have gone 160 mm.
                    App.Run(() => Rig.Field<NumericUpDown>(form, "numericUpDown_DistanceTravelled").Value = 160);
                    // Worked: asked for 200 mm and measured at 160 mm, the ratio is 200 / 160 =
                    // 1.25. Applying also drives the crawler back to where it started.
                    Rig.Click(form, "button_TractorApply_Click");
                    Assert.Equal(tractor, Rig.Crawler<int>("tractorPosition"));
                    Assert.Equal(200, Common.MotorCalibration_DistanceToTravel);
                    Assert.Equal(160, Common.MotorCalibration_DistanceTravelled);
                    Assert.Equal(1.25, Common.MotorCalibration_MotorRatio);
                    Assert.False(Common.RMSinUSE || Common.StillCalibrating);
                });
            }
            finally
            {
                // Put back whatever happened, because Keeping does not cover the motor
                // calibration.
                Common.MotorCalibration_DistanceToTravel = 100;
                Common.MotorCalibration_DistanceTravelled = 100;
                Common.MotorCalibration_MotorRatio = 1;
            }
        }
    }
}
