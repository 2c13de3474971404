/*
 * Drives the statistics panel of the C-scan window through its own handlers and checks the
 * minimum, maximum and other-statistics lists, the area mode and the clipboard text. Each test
 * builds a SmallScan, sets the thresholds by typing and pressing Enter, and switches between
 * radioButton4 (area statistics) and radioButton3 (global) to make the panel recalculate. All
 * control access runs on the UI thread through App.Run, and results are read both from the list
 * boxes and from the shared Common fields. The expected texts and averages are worked out from the
 * values the tests themselves lay down.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SOLRITRA;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>Statistics of the C-scan: area selection, thresholds, minimum/maximum lists.</summary>
    public class AnalysisTests
    {
        /// <summary>A 20 x 30 plate of 5 mm with a thin spot of 1 mm at (2, 20), 2 mm at (4, 3) and
        /// 9 mm at (12, 10); row 25 was never measured.</summary>
        static float Plate(int x, int y)
        {
            if (y == 25) return 0;
            // Every other cell is 5, so with thresholds 0..15 the global minimum is the 1 at (2,
            // 20) and the maximum the 9 at (12, 10), while 20 * 29 - 3 = 577 cells read exactly 5.
            if (x == 2 && y == 20) return 1;
            if (x == 4 && y == 3) return 2;
            if (x == 12 && y == 10) return 9;
            return 5;
        }

        /// <summary>Types both thresholds into the C-scan window's range control (each Enter
        /// recalculates the statistics).</summary>
        static void Thresholds(CScanForm form, string minimum, string maximum)
        {
            // The minimum is typed and applied before the maximum, each through its KeyUp handler
            // with Return, so both limits are in force once the second Enter returns.
            MinMaxThresholdControl range = form.minMaxThresholdControl1;
            App.Run(() => ((TextBox)SmallScan.Get(range, "textBoxMinimum")).Text = minimum);
            SmallScan.Enter(range, "textBoxMinimum_KeyUp");
            App.Run(() => ((TextBox)SmallScan.Get(range, "textBoxMaximum")).Text = maximum);
            SmallScan.Enter(range, "textBoxMaximum_KeyUp");
        }

        static string[] Items(ListBox list)
        {
            // The items are turned into strings on the UI thread, so the caller gets an array that
            // later recalculations do not change.
            return App.Run(() => list.Items.Cast<object>().Select(i => i.ToString()).ToArray());
        }

        static SmallScan Global()
        {
            // Checking radioButton4 first makes the later check of radioButton3 a real change, so
            // the global statistics are recalculated even if global mode was already selected.
            var scan = new SmallScan(20, 30, Plate);
            Thresholds(scan.Form, "0", "15");
            App.Run(() => { scan.Form.radioButton4.Checked = true; scan.Form.radioButton3.Checked = true; });
            return scan;
        }

        [Fact]
        public void AnAreaDraggedOnTheScanListsItsMinimumMaximumAndAverage()
        {
            // A uniform 5 mm plate, so any area holds only 5s until the test writes its own cells
            // into it.
            using (var scan = new SmallScan(20, 30, (x, y) => 5))
            {
                CScanForm form = scan.Form;
                Thresholds(form, "0", "15");
                Button select = (Button)SmallScan.Get(form, "button11");
                App.Run(() => form.radioButton4.Checked = true);
                // The first click of button11 sets Common.SelectArea and relabels the button; the
                // mouse-up of the drag below ends the selection.
                SmallScan.Raise(form, "button11_Click");
                Assert.True(Common.SelectArea);
                Assert.Equal("Cancel selection", App.Run(() => select.Text));
                // The drag is given in control pixels; the area it produced is read back from
                // AreaRectangle_Start and AreaRectangle_End in cells rather than converted here.
                SmallScan.Drag(form.drawCscan1, new Point(100, 250), new Point(300, 100));
                Assert.False(Common.SelectArea);
                Assert.Equal("Select area for analysis", App.Run(() => select.Text));

                // The cells under the drag; inside them a thin spot, a thick spot and a reading
                // above the maximum threshold. Switching to global and back recalculates.
                Point start = Common.AreaRectangle_Start, end = Common.AreaRectangle_End;
                // The corners are sorted because the drag's start and end may lie either way
                // round.
                int left = Math.Min(start.X, end.X), right = Math.Max(start.X, end.X);
                int bottom = Math.Min(start.Y, end.Y), top = Math.Max(start.Y, end.Y);
                // At least three cells between the edges keeps the three written cells apart: with
                // right - left = 2, left + 1 and right - 1 would be the same column.
                Assert.True(right - left >= 3 && top - bottom >= 3);
                foreach (float[] layer in new[] { AnalyseData.cScanBuffer[0], AnalyseData.cScanBufferFiltered[0] })
                {
                    // The buffers are row-major with 20 cells to a row, so cell (x, y) is index y
                    // * 20 + x; both copies are written so they stay identical, as SmallScan set
                    // them.
                    layer[(bottom + 1) * 20 + left + 1] = 1.5f;
                    layer[(top - 1) * 20 + right - 1] = 8;
                    // 20 lies above the maximum threshold of 15, so this cell is left out of the
                    // lists and the average.
                    layer[(top - 1) * 20 + left + 1] = 20;
                }
                App.Run(() => { form.radioButton3.Checked = true; form.radioButton4.Checked = true; });

                Assert.Equal(new[] { "Minimum (1)", "1.5 mm\tX: " + (left + 1) + ", Y: " + (bottom + 1) + " mm" }, Items(form.listBoxMinimum));
                Assert.Equal(new[] { "Maximum (1)", "8 mm\tX: " + (right - 1) + ", Y: " + (top - 1) + " mm" }, Items(form.listBoxMaximum));
                // Example: a 5 x 4 area holds 20 cells, less the excluded reading gives 19, and
                // the average is (5 * 17 + 1.5 + 8) / 19 = 94.5 / 19, about 4.974.
                int cells = (right - left + 1) * (top - bottom + 1) - 1;
                float average = (5f * (cells - 2) + 1.5f + 8) / cells;
                Assert.Equal(average, Common.AreaStatistics.Average.Value, 4);
                // Area size counts both edge cells, so it is right - left + 1 by top - bottom + 1
                // at the 1 mm step.
                Assert.Equal(new[]
                {
                    "Average\t" + Utilities.DisplayMesurment((decimal)average, true, false) + " mm",
                    "Area from\tX: " + left + ", Y: " + bottom + " mm",
                    "Area size\tX: " + (right - left + 1) + ", Y: " + (top - bottom + 1) + " mm"
                }, Items(form.listBoxOtherStatistics));
            }
        }

        [Fact]
        public void CancellingASelectionKeepsTheAreaAndGlobalStatisticsNeedNone()
        {
            using (var scan = Global())
            {
                CScanForm form = scan.Form;
                App.Run(() => form.radioButton4.Checked = true);
                Point start = Common.AreaRectangle_Start;
                // Two clicks start and then cancel a selection; the area chosen earlier must
                // survive the cancel.
                SmallScan.Raise(form, "button11_Click");
                SmallScan.Raise(form, "button11_Click");
                Assert.False(Common.SelectArea);
                Assert.Equal(start, Common.AreaRectangle_Start);

                // In global mode the select button is disabled and the area covers the whole 20 x
                // 30 scan.
                App.Run(() => form.radioButton3.Checked = true);
                Assert.Equal(StatisticsMode.Global, Common.AreaStatisticsMode);
                Assert.False(App.Run(() => ((Button)SmallScan.Get(form, "button11")).Enabled));
                Assert.Equal("Area size\tX: 20, Y: 30 mm", Items(form.listBoxOtherStatistics)[2]);
            }
        }

        [Fact]
        public void ThresholdsLeaveOutReadingsOutsideTheRange()
        {
            using (var scan = Global())
            {
                CScanForm form = scan.Form;
                Assert.Equal("1 mm\tX: 2, Y: 20 mm", Items(form.listBoxMinimum)[1]);
                Assert.Equal("9 mm\tX: 12, Y: 10 mm", Items(form.listBoxMaximum)[1]);

                // Between 3 and 8 mm only the plate's 5 mm is left, everywhere.
                Thresholds(form, "3", "8");
                Assert.InRange(Common.CScan_Minimum_Lower_Threshold, 2.9f, 3.2f);
                Assert.InRange(Common.CScan_Maximum_Higher_Threshold, 7.9f, 8.2f);
                // 1, 2 and 9 fall outside 3..8 and row 25 holds no readings, so 20 * 29 - 3 = 577
                // cells share the minimum and maximum of 5, and the first listed is (0, 0).
                Assert.Equal("Minimum (" + (20 * 29 - 3) + ")", Items(form.listBoxMinimum)[0]);
                Assert.Equal("5 mm\tX: 0, Y: 0 mm", Items(form.listBoxMinimum)[1]);
                Assert.Equal("Maximum (" + (20 * 29 - 3) + ")", Items(form.listBoxMaximum)[0]);
            }
        }

        [Fact]
        public void RowsWithoutReadingsAreLeftOut()
        {
            // Row 25 holds no readings: with a lower threshold of 0 it would be the minimum.
            using (var scan = Global())
            {
                Assert.Equal("Minimum (1)", Items(scan.Form.listBoxMinimum)[0]);
                Assert.Equal("1 mm\tX: 2, Y: 20 mm", Items(scan.Form.listBoxMinimum)[1]);
                // Average over the 580 measured cells: (577 * 5 + 1 + 2 + 9) / 580 = 2897 / 580,
                // about 4.995.
                Assert.Equal(((20 * 29 - 3) * 5 + 1 + 2 + 9) / (20f * 29), Common.AreaStatistics.Average.Value, 4);
            }
        }

        [Fact]
        public void ChoosingADefectCentresTheViewAndLocksItsAScan()
        {
            using (var scan = Global())
            {
                CScanForm form = scan.Form;
                // Index 0 of each list is its "Minimum (n)" or "Maximum (n)" header; index 1 is
                // the first reading.
                App.Run(() => form.listBoxMaximum.SelectedIndex = 1);
                // Choosing in one list clears the other.
                SmallScan.Mouse(form, "listBoxMinimum_MouseDown", 5, 5);
                Assert.Equal(-1, App.Run(() => form.listBoxMaximum.SelectedIndex));
                App.Run(() => form.listBoxMinimum.SelectedIndex = 1);

                Assert.True(Common.LockOnThisAScan);
                // The lock sits at the cell's corner (2, 20), while the view centres on the middle
                // of that cell.
                Assert.Equal(new PointF(2, 20), scan.View.tempCScanMouseOverPosition);
                PointF centre = scan.Centre();
                Assert.Equal(2.5, centre.X, 1);
                Assert.Equal(20.5, centre.Y, 1);
                // The measurement shown is that cell's 1 mm reading.
                Assert.Equal(1, Common.CScanMeasurmentFromPosition);
                Assert.Equal("UNLOCK A-Scan", App.Run(() => form.button24.Text));
            }
        }

        [Fact]
        public void StatisticsAreCopiedToTheClipboard()
        {
            using (var scan = Global())
            {
                // button12 copies the statistics; the text put on the clipboard must equal
                // Common.ClipboardText_Statistics.
                SmallScan.Raise(scan.Form, "button12_Click");
                string text = App.Run(() => Clipboard.GetText());
                Assert.Equal(Common.ClipboardText_Statistics, text);
                // Lines are tab-separated fields joined by Common.CrLf: the mode heading, then
                // minimum and maximum with their positions.
                Assert.StartsWith("Global statistics" + Common.CrLf + "Minimum\t1 mm\tX: 2, Y: 20 mm" + Common.CrLf + "Maximum\t9 mm\tX: 12, Y: 10 mm" + Common.CrLf, text);
                Assert.Contains("Area size\tX: 20, Y: 30 mm", text);
            }
        }

        [Fact]
        public void AmplitudeLayersAreListedInPercent()
        {
            using (var scan = new SmallScan(20, 30, (x, y) => x == 3 && y == 4 ? 40 : 20))
            {
                // Gate 0 is the interface, so GateList[1] is the gate behind layer 0; making it an
                // amplitude gate switches the lists to percent.
                Common.GateList[1].GateType = GateType.Amplitude;
                // Thresholds 0..200 leave both the 20 and the 40 in range, whether compared as
                // stored or as shown doubled.
                Thresholds(scan.Form, "0", "200");
                // Toggling 4 then 3 recalculates in global mode, as Global() does.
                App.Run(() => { scan.Form.radioButton4.Checked = true; scan.Form.radioButton3.Checked = true; });
                // Amplitudes are kept as half the percentage shown.
                Assert.Equal("80 %\tX: 3, Y: 4 mm", Items(scan.Form.listBoxMaximum)[1]);
                Assert.Equal("40 %\tX: 0, Y: 0 mm", Items(scan.Form.listBoxMinimum)[1]);
            }
        }
    }
}
