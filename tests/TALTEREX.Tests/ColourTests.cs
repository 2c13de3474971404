/*
 * Tests the colour window against the shared palette in CommonDevices.ColourClass. Each test
 * drives the panel's controls through SmallScan: it sets values on the UI thread with App.Run,
 * raises the private handlers by name, and reads back the zones, the ColourScale bitmap and the
 * Common settings. xUnit builds a fresh instance per test, so the fields capture the palette, the
 * panel's colours and the threshold flag before each test, and Dispose writes them back so one
 * test's changes don't carry into the next. Zones and Divisions are the shared helpers, and two
 * tests also write and remove files in the colours folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>The colour window: the palette's zones, range and threshold, saved palettes.</summary>
    public class ColourTests : IDisposable
    {
        readonly ColourForm window = App.Main.ChildForm_ColourForm;
        readonly ColourPanel panel;
        /// <summary>
        /// A deep clone, so the test's edits to the live palette cannot reach this copy; Dispose
        /// assigns it back as the live palette.
        /// </summary>
        readonly ColourGradient palette = Gates.DeepClone<ColourGradient>(CommonDevices.ColourClass);
        readonly Color[] colours;
        readonly bool threshold = Common.MeasurmentShowThreshold_Enabled;

        public ColourTests()
        {
            panel = window.colourPanel1;
            // The panel's array is edited in place, so a cloned copy is kept; Dispose copies it
            // back into the same array instance rather than replacing it.
            colours = (Color[])panel.abstractColors.Clone();
        }

        /// <summary>Puts the palette back as it was before the test.</summary>
        public void Dispose()
        {
            // The flag is also written directly, so it holds the saved value whatever the checkbox
            // handler does; the two refresh calls come last so they rebuild from the restored
            // palette.
            App.Run(() =>
            {
                panel.checkBox1.Checked = threshold;
                Common.MeasurmentShowThreshold_Enabled = threshold;
                colours.CopyTo(panel.abstractColors, 0);
                CommonDevices.ColourClass = palette;
                panel.RefreshDrawing();
                panel.ColourScaleBitmapRefresh(false);
            });
        }

        /// <summary>
        /// Cast turns the palette's zone collection into typed zones so their ratios and colours
        /// can be compared.
        /// </summary>
        static ColourGradient.ColorZone[] Zones()
        {
            return CommonDevices.ColourClass.ColourZones.Cast<ColourGradient.ColorZone>().ToArray();
        }

        /// <summary>
        /// Setting TrackBar.Value from code does not fire Scroll, so the scroll handler is raised
        /// explicitly to make the panel rebuild the zones.
        /// </summary>
        void Divisions(int divisions)
        {
            App.Run(() => panel.trackBar1.Value = divisions);
            SmallScan.Raise(panel, "trackBar1_Scroll");
        }

        [Fact]
        public void DivisionsAndInvertRebuildTheZones()
        {
            Divisions(4);
            ColourGradient.ColorZone[] zones = Zones();
            Assert.Equal(4, CommonDevices.ColourClass.NumberOfColourDivisions);
            // With 4 divisions each zone spans 0.25 of the scale.
            Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f }, zones.Select(z => z.startRatio));
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, zones.Select(z => z.endRatio));
            // Zone i runs from abstractColors[i] to abstractColors[i+1], so 4 zones use the first
            // 5 colours.
            Assert.Equal(panel.abstractColors.Take(4).Select(c => c.ToArgb()), zones.Select(z => z.ColourStart.ToArgb()));
            Assert.Equal(panel.abstractColors.Skip(1).Take(4).Select(c => c.ToArgb()), zones.Select(z => z.ColourEnd.ToArgb()));
            Assert.Equal("Default", App.Run(() => window.comboBox_colourSelect.Text));
            // Halfway through the first zone, halfway between its colours.
            Color first = zones[0].ColourStart, second = zones[0].ColourEnd;
            // 0.125 is the middle of the 0 to 0.25 zone; each channel is averaged with integer
            // division, so R values of 255 and 0 give 127.
            Assert.Equal(Color.FromArgb(255, (first.R + second.R) / 2, (first.G + second.G) / 2, (first.B + second.B) / 2).ToArgb(),
                CommonDevices.ColourClass.getColourValue(0.125).ToArgb());

            // A snapshot taken before the invert handler, for the reversed-scale check below.
            ColourGradient before = Gates.DeepClone<ColourGradient>(CommonDevices.ColourClass);
            SmallScan.Raise(panel, "button1_Click");
            ColourGradient.ColorZone[] inverted = Zones();
            for (int i = 0; i < 4; i++)
            {
                // Inverted zone i mirrors zone 3 - i; for i = 0, zones[3] ends at 1, so the new
                // first zone starts at 0. The tolerance of 5 digits covers the float subtraction.
                Assert.Equal(1 - zones[3 - i].endRatio, inverted[i].startRatio, 5);
                Assert.Equal(zones[3 - i].ColourEnd.ToArgb(), inverted[i].ColourStart.ToArgb());
                Assert.Equal(zones[3 - i].ColourStart.ToArgb(), inverted[i].ColourEnd.ToArgb());
            }
            // The scale runs the other way round.
            Assert.Equal(before.getColourValue(0.7).ToArgb(), CommonDevices.ColourClass.getColourValue(0.3).ToArgb());
        }

        [Fact]
        public void AnEdgeIsDraggedAndRecoloured()
        {
            Divisions(3);
            // With 3 divisions the first boundary sits at height / 3 pixels down the bar.
            Panel bar = (Panel)SmallScan.Get(panel, "panel1");
            int height = App.Run(() => bar.Height);
            int edge = (int)(height / 3f);
            // The pointer over the edge between the first two zones, then dragged 20 pixels down.
            SmallScan.Mouse(panel, "panel1_MouseMove", 40, edge, MouseButtons.None);
            SmallScan.Drag(panel, new Point(40, edge), new Point(40, edge + 20));
            ColourGradient.ColorZone[] zones = Zones();
            // The new ratio is the pixel row over the bar height; with a height of 300, for
            // example, 120 / 300 gives 0.4. Zones 0 and 1 share the moved boundary, and zone 2
            // still starts at 2/3.
            Assert.Equal((edge + 20) / (float)height, zones[1].startRatio, 4);
            Assert.Equal(zones[1].startRatio, zones[0].endRatio);
            Assert.Equal(2 / 3f, zones[2].startRatio, 2);

            // Right click on the edge, "Change Colour", a colour picked: both zones meet in it.
            SmallScan.Mouse(panel, "panel1_MouseMove", 40, edge + 20, MouseButtons.None);
            SmallScan.Mouse(panel, "panel1_MouseDown", 40, edge + 20, MouseButtons.Right);
            SmallScan.Mouse(panel, "panel1_MouseUp", 40, edge + 20, MouseButtons.Right);
            // The menu shown by the right click is closed, and its item's handler is raised
            // directly below.
            App.Run(() => ((ContextMenuStrip)SmallScan.Get(panel, "contextColourMenu")).Close());
            // The dialog's answer is queued before the handler that shows the dialog.
            SmallScan.AnswerColourDialog(Color.FromArgb(255, 0, 128, 255));
            SmallScan.Raise(panel, "changeColourToolStripMenuItem_Click");
            zones = Zones();
            Assert.Equal(Color.FromArgb(255, 0, 128, 255).ToArgb(), zones[0].ColourEnd.ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 128, 255).ToArgb(), zones[1].ColourStart.ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 128, 255).ToArgb(), CommonDevices.ColourClass.getColourValue(zones[1].startRatio).ToArgb());
            // The scale the C-scan is coloured with starts the second zone in the new colour.
            Color scale = App.Run(() => Common.ColourScale.GetPixel(0, (int)(zones[1].startRatio * 1024) + 4));
            Assert.InRange(scale.R, 0, 8);
            Assert.InRange(scale.G, 120, 136);
            Assert.InRange(scale.B, 240, 255);
        }

        [Fact]
        public void TheRangeRecoloursTheCScan()
        {
            // Readings of 2 + 0.5x over a 20 by 30 grid, so column 10 reads 7.
            using (var scan = new SmallScan(20, 30, (x, y) => 2 + 0.5f * x))
            {
                NumericUpDown maximum = (NumericUpDown)SmallScan.Get(panel, "numericUpDown2");
                NumericUpDown minimum = (NumericUpDown)SmallScan.Get(panel, "numericUpDown3");
                App.Run(() => maximum.Value = 20);
                Assert.Equal(20, Common.MeasurmentColourMax);
                Assert.Equal(20, App.Run(() => scan.Form.minMaxThresholdControl1.SetRangeMax));
                // 7 on a 0 to 20 range draws at 7 / 20 = 0.35.
                Assert.Equal(7f / 20, scan.Drawn(10, 3), 4);

                App.Run(() => minimum.Value = 2);
                Assert.Equal(2, Common.MeasurmentColourMin);
                // With minimum 2, (7 - 2) / (20 - 2) = 5/18.
                Assert.Equal(5f / 18, scan.Drawn(10, 3), 4);

                // The maximum stays at least 1 above the minimum.
                App.Run(() => maximum.Value = 2.5m);
                // 2.5 is below minimum + 1, so the maximum is raised to 3.
                Assert.Equal(3, Common.MeasurmentColourMax);
            }
        }

        [Fact]
        public void AThresholdHidesReadingsAboveIt()
        {
            Divisions(3);
            App.Run(() => panel.checkBox1.Checked = true);
            // A threshold at half the maximum should give a ratio of 0.5.
            App.Run(() => ((TextBox)SmallScan.Get(panel, "textBoxApply2")).Text = (Common.MeasurmentColourMax / 2).ToString());
            // The handler acts on Enter in KeyUp.
            SmallScan.Enter(panel, "textBoxApply2_KeyUp");

            Assert.True(Common.MeasurmentShowThreshold_Enabled);
            Assert.Equal(0.5f, Common.MeasurmentShowThresholdRatio, 3);
            // Ratios above the threshold give the background colour; ratios below it keep the
            // palette colour.
            Assert.Equal(Common.colorBackground_2D, CommonDevices.ColourClass.getColourValue(0.6));
            Assert.NotEqual(Common.colorBackground_2D, CommonDevices.ColourClass.getColourValue(0.4));
            // The colour scale the views draw with is white beyond the threshold.
            Bitmap scale = Common.ColourScale;
            // Row 600 of 1024 lies above the 0.5 threshold, and row 400 lies below it.
            Assert.Equal(Color.White.ToArgb(), App.Run(() => scale.GetPixel(0, 600).ToArgb()));
            Assert.NotEqual(Color.White.ToArgb(), App.Run(() => scale.GetPixel(0, 400).ToArgb()));

            App.Run(() => panel.checkBox1.Checked = false);
            Assert.False(Common.MeasurmentShowThreshold_Enabled);
            Assert.NotEqual(Common.colorBackground_2D, CommonDevices.ColourClass.getColourValue(0.6));
        }

        [Fact]
        public void APaletteIsSavedLoadedAndChosenFromTheColoursFolder()
        {
            Directory.CreateDirectory(Common.DefaultDirectory_Colours);
            string file = Path.Combine(Common.DefaultDirectory_Colours, "test palette" + Common.ColourSettingsState);
            // File.Delete does nothing when the file is absent; this removes a file left behind by
            // an earlier run that stopped before the delete at the end.
            File.Delete(file);
            Divisions(3);
            ColourGradient.ColorZone[] saved = Zones();
            SmallScan.AnswerFileDialog(file);
            SmallScan.Raise(App.Main, "saveColourPaletteToolStripMenuItem_Click");
            Assert.True(File.Exists(file));

            // Loaded from the File menu.
            Divisions(5);
            // The palette was changed to 5 divisions, so a successful load visibly brings back 3.
            SmallScan.AnswerFileDialog(file);
            SmallScan.Raise(App.Main, "loadColourPaletteToolStripMenuItem_Click");
            Assert.Equal(3, CommonDevices.ColourClass.NumberOfColourDivisions);
            Assert.Equal(saved.Select(z => z.ColourEnd.ToArgb()), Zones().Select(z => z.ColourEnd.ToArgb()));

            Divisions(5);
            ComboBox choice = window.comboBox_colourSelect;
            // The DropDown handler fills the list from the colours folder, naming each palette
            // without its extension.
            SmallScan.Raise(window, "comboBox_colourSelect_DropDown");
            Assert.Contains("test palette", App.Run(() => choice.Items.Cast<string>().ToArray()));
            App.Run(() => choice.SelectedItem = "test palette");
            SmallScan.Raise(window, "comboBox_colourSelect_SelectionChangeCommitted");

            Assert.Equal(3, CommonDevices.ColourClass.NumberOfColourDivisions);
            Assert.Equal(3, App.Run(() => panel.trackBar1.Value));
            // Rounded to 5 places because the ratios go through the saved file.
            Assert.Equal(saved.Select(z => Math.Round(z.startRatio, 5)), Zones().Select(z => Math.Round(z.startRatio, 5)));
            Assert.Equal(saved.Select(z => z.ColourEnd.ToArgb()), Zones().Select(z => z.ColourEnd.ToArgb()));
            Assert.Equal("test palette", App.Run(() => choice.Text));
            File.Delete(file);
        }

        [Fact]
        public void ACancelledSaveOrAVanishedPaletteChangesNothing()
        {
            Directory.CreateDirectory(Common.DefaultDirectory_Colours);
            string[] before = Directory.GetFiles(Common.DefaultDirectory_Colours);
            // A null answer cancels the dialog, so no file may appear in the folder.
            SmallScan.AnswerFileDialog(null);
            SmallScan.Raise(App.Main, "saveColourPaletteToolStripMenuItem_Click");
            Assert.Equal(before, Directory.GetFiles(Common.DefaultDirectory_Colours));

            Divisions(2);
            ColourGradient.ColorZone[] zones = Zones();
            // The name is listed but has no file behind it; committing it must leave the zones
            // unchanged.
            App.Run(() => { window.comboBox_colourSelect.Items.Add("missing palette"); window.comboBox_colourSelect.SelectedItem = "missing palette"; });
            SmallScan.Raise(window, "comboBox_colourSelect_SelectionChangeCommitted");
            Assert.Equal(zones, Zones());
        }
    }
}
