/*
 * Drives the child windows through the handlers their frame and the main window's menus call,
 * reached by reflection with the form as sender. It checks bounds, the ratios each window keeps
 * against its parent, and the saved layout files. The inspection details window serves as the
 * sample: it is opened at a known rectangle and hidden again in every finally, as on a first
 * start. Positions go out as ratios of the parent and come back, so AssertNear allows one pixel
 * either way. Flags in Common block closing, resizing or maximising while a scan runs or data is
 * fetched, and the lock entry stops all frame changes.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// The child windows: shown and hidden, moved, resized, maximised and closed with their own
    /// title bar, grip and buttons; their layout saved and chosen again; mm and inch.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// Covers public and private instance members alike, so private fields and handlers are
        /// found by name.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Index of the inspection details entry in the Windows drop-down.
        /// </summary>
        const int InspectionDetails = 8;

        static T Field<T>(object owner, string name)
        {
            // A wrong name gives a null field and so a NullReferenceException; a wrong T gives an
            // invalid cast.
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        /// <summary>Runs a handler of the main window, as its toolbar entry does.</summary>
        static void Click(MDIParent1 main, string handler, object sender = null, EventArgs e = null)
        {
            // The handler gets the given sender and arguments, or empty arguments when none are
            // passed. Pumping for 100 ms afterwards lets any work it posts finish.
            MethodInfo m = typeof(MDIParent1).GetMethod(handler, Any);
            App.Run(() => m.Invoke(main, new[] { sender, e ?? EventArgs.Empty }));
            App.Pump(100);
        }

        /// <summary>A mouse event on a part of the child window's frame (title bar, grip, maximise button).</summary>
        static void Mouse(BaseChildForm form, string handler, int x, int y)
        {
            MethodInfo m = typeof(BaseChildForm).GetMethod(handler, Any);
            // Every frame handler gets the form as sender and a single left click at x, y.
            App.Run(() => m.Invoke(form, new object[] { form, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) }));
        }

        static void DragTitle(BaseChildForm form, int dx, int dy)
        {
            // Worked: a drag of 20, 15 presses at 10, 10 and then moves and releases at 30, 25;
            // the window moves by the difference.
            Mouse(form, "panel1_MouseDown", 10, 10);
            Mouse(form, "panel1_MouseMove", 10 + dx, 10 + dy);
            Mouse(form, "panel1_MouseUp", 10 + dx, 10 + dy);
        }

        static void DragGrip(BaseChildForm form, int dx, int dy)
        {
            // The grip is pressed at 0, 0, so the move's x and y are the size change itself.
            Mouse(form, "BorderBottomRight_MouseDown", 0, 0);
            Mouse(form, "BorderBottomRight_MouseMove", dx, dy);
            Mouse(form, "BorderBottomRight_MouseUp", dx, dy);
        }

        static void Maximise(BaseChildForm form)
        {
            // Press and release both go to the maximise button; calling this a second time puts
            // the window back, as the first test shows.
            Mouse(form, "button_maximize_MouseDown", 5, 5);
            Mouse(form, "button_maximize_MouseUp", 5, 5);
        }

        static ToolStripMenuItem WindowsMenuItem(MDIParent1 main, int id)
        {
            return App.Run(() => (ToolStripMenuItem)Field<ToolStripDropDownButton>(main, "toolStripWindows").DropDownItems[id]);
        }

        /// <summary>Shows the inspection details window from the Windows menu, at a known place.</summary>
        static BaseChildForm ShowInspectionDetails(MDIParent1 main, Rectangle bounds)
        {
            BaseChildForm form = main.ChildForm_InspectionDetails;
            // The menu entry is clicked only while the window is hidden, so an open window is not
            // clicked again. The bounds are then set directly.
            if (!App.Run(() => form.Visible)) Click(main, "WindowToolStripMenuItem_Click", WindowsMenuItem(main, InspectionDetails));
            App.Run(() => form.Bounds = bounds);
            return form;
        }

        /// <summary>Hides it again with its close button, as it is on a first start.</summary>
        static void CloseInspectionDetails(MDIParent1 main)
        {
            App.Run(() => main.ChildForm_InspectionDetails.Button_Close_Form_Click(null, EventArgs.Empty));
        }

        /// <summary>
        /// Each side of the rectangle may differ by up to one pixel.
        /// </summary>
        static void AssertNear(Rectangle expected, Rectangle actual)
        {
            // Places go through ratios of the parent and back, truncated: a pixel may be lost.
            Assert.True(Math.Abs(expected.X - actual.X) <= 1 && Math.Abs(expected.Y - actual.Y) <= 1
                && Math.Abs(expected.Width - actual.Width) <= 1 && Math.Abs(expected.Height - actual.Height) <= 1,
                "expected " + expected + ", was " + actual);
        }

        static DataRow SavedRow(string file, string window)
        {
            // Reads a saved layout file as a DataSet and returns the one Window_States row for the
            // window. Single fails if there is none or more than one.
            var states = new DataSet();
            states.ReadXml(file);
            return states.Tables["Window_States"].Rows.Cast<DataRow>().Single(r => (string)r["WindowID"] == window);
        }

        [Fact]
        public void ChildWindowShowsMovesResizesMaximisesAndCloses()
        {
            var main = App.Main;
            BaseChildForm form = ShowInspectionDetails(main, new Rectangle(100, 80, 300, 300));
            try
            {
                Assert.True(App.Run(() => form.Visible));
                Assert.True(CommonWindows.InspectionDetails_Attributes.Visible);
                // The Windows menu sets its ticks when it opens, so the opening handler runs
                // before Checked is read.
                Click(main, "toolStripWindows_DropDownOpening");
                Assert.True(WindowsMenuItem(main, InspectionDetails).Checked);
                // The parent's size is read once; every ratio below is a position or size divided
                // by it.
                Size parent = App.Run(() => form.Parent.Size);

                DragTitle(form, 20, 15);
                Assert.Equal(new Rectangle(120, 95, 300, 300), App.Run(() => form.Bounds));
                // Worked: after the move to 120, 95, the left ratio is 120 over the parent's width
                // and the top ratio is 95 over its height.
                Assert.Equal(120.0 / parent.Width, form.WindowRatio_LeftRatio, 9);
                Assert.Equal(95.0 / parent.Height, form.WindowRatio_TopRatio, 9);

                DragGrip(form, -30, -20);
                // The grip changes only the size, taking 30 and 20 off the 300 by 300, while the
                // top-left stays at 120, 95.
                Assert.Equal(new Rectangle(120, 95, 270, 280), App.Run(() => form.Bounds));
                Assert.Equal(270.0 / parent.Width, form.WindowRatio_WidthRatio, 9);
                Assert.Equal(280.0 / parent.Height, form.WindowRatio_HeightRatio, 9);

                Maximise(form);
                // Maximised, the window fills the parent less 5 pixels each way. Maximising again
                // restores it from the ratios, hence the one-pixel tolerance.
                Assert.Equal(new Rectangle(0, 0, parent.Width - 5, parent.Height - 5), App.Run(() => form.Bounds));
                Maximise(form);
                AssertNear(new Rectangle(120, 95, 270, 280), App.Run(() => form.Bounds));

                // Dragged past the parent's edge it stops inside it.
                DragTitle(form, 5000, 5000);
                // The window stops one pixel plus the parent's right margin inside both the right
                // edge and the bottom edge.
                int margin = App.Run(() => form.Parent.Margin.Right);
                Rectangle bounds = App.Run(() => form.Bounds);
                Assert.Equal(parent.Width - bounds.Width - margin - 1, bounds.Left);
                Assert.Equal(parent.Height - bounds.Height - margin - 1, bounds.Top);

                App.Run(() => form.Button_Close_Form_Click(null, EventArgs.Empty));
                Assert.False(App.Run(() => form.Visible));
                Assert.False(CommonWindows.InspectionDetails_Attributes.Visible);
                Click(main, "toolStripWindows_DropDownOpening");
                Assert.False(WindowsMenuItem(main, InspectionDetails).Checked);
                // The closed window is kept hidden, where it was, for the next start.
                DataRow saved = SavedRow(Path.Combine(App.Dir, "ApplicationState.config"), "InspectionDetails");
                // Closing writes the layout at once: the row keeps Visible as False along with the
                // ratios the window had.
                Assert.Equal("False", saved["Visible"]);
                Assert.Equal(form.WindowRatio_LeftRatio, Convert.ToDouble(saved["LeftPosition_Ratio"]), 9);
                Assert.Equal(form.WindowRatio_WidthRatio, Convert.ToDouble(saved["Width_Ratio"]), 9);
            }
            finally
            {
                // Hidden again even when an assertion fails, so later tests find the window as on
                // a first start.
                CloseInspectionDetails(main);
            }
        }

        [Fact]
        public void LayoutComesBackAfterARestart()
        {
            var main = App.Main;
            BaseChildForm form = ShowInspectionDetails(main, new Rectangle(60, 40, 300, 250));
            DragTitle(form, 10, 10);

            // Closing the main window saves the layout; the next start places the windows by it.
            App.Run(() => main.Close());
            // App.Main gives a new main window once the old one has closed, as the first assertion
            // checks.
            App.Pump(200);
            var again = App.Main;
            try
            {
                Assert.NotSame(main, again);
                Assert.True(App.Run(() => again.ChildForm_InspectionDetails.Visible));
                // Worked: dragged by 10, 10 from 60, 40, the window comes back at 70, 50 with the
                // same size.
                AssertNear(new Rectangle(70, 50, 300, 250), App.Run(() => again.ChildForm_InspectionDetails.Bounds));
            }
            finally
            {
                CloseInspectionDetails(again);
            }
        }

        [Fact]
        public void SavedLayoutIsChosenFromTheLayoutsMenu()
        {
            var main = App.Main;
            // The path is the layouts folder with backslashes turned to forward slashes, then the
            // test name and the layout file extension. A file left by an earlier run is removed
            // first.
            string file = Path.Combine(Common.DefaultDirectory_WindowLayouts.Replace('\\', '/'), "test layout" + Common.ApplicationStatePreference);
            File.Delete(file);
            BaseChildForm form = ShowInspectionDetails(main, new Rectangle(50, 60, 280, 260));
            try
            {
                // The file path is handed over before the save click, so the save writes to this
                // file.
                SmallScan.AnswerFileDialog(file);
                Click(main, "toolStripSavePreferences_Click");
                // One row for each of the nine windows.
                var layout = new DataSet();
                layout.ReadXml(file);
                Assert.Equal(9, layout.Tables["Window_States"].Rows.Count);
                Assert.Equal("True", SavedRow(file, "InspectionDetails")["Visible"]);

                // The window is moved and closed, so choosing the layout has to both show it and
                // put it back in place.
                App.Run(() => form.Bounds = new Rectangle(200, 10, 300, 300));
                App.Run(() => form.Button_Close_Form_Click(null, EventArgs.Empty));

                var layouts = Field<ToolStripDropDownButton>(main, "toolStripSelectApplicationState");
                // The layouts menu is filled when it opens, so the entry named after the file
                // exists only once the opening handler has run.
                Click(main, "toolStripSelectApplicationState_DropDownOpening", layouts);
                ToolStripItem entry = App.Run(() => layouts.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "test layout"));
                // Choosing the entry applies the saved layout to the open windows.
                Click(main, "toolStripSelectApplicationState_DropDownItemClicked", layouts, new ToolStripItemClickedEventArgs(entry));

                Assert.True(App.Run(() => form.Visible));
                AssertNear(new Rectangle(50, 60, 280, 260), App.Run(() => form.Bounds));
            }
            finally
            {
                File.Delete(file);
                CloseInspectionDetails(main);
            }
        }

        [Fact]
        public void WindowsStayWhileScanningOrLocked()
        {
            var main = App.Main;
            var bounds = new Rectangle(100, 80, 300, 300);
            BaseChildForm form = ShowInspectionDetails(main, bounds);
            try
            {
                // A scan running: neither close nor maximise.
                Common.DoScan = true;
                // Close and maximise are both tried while the scan flag is set; the window stays
                // visible at its first bounds.
                App.Run(() => form.Button_Close_Form_Click(null, EventArgs.Empty));
                Maximise(form);
                Assert.True(App.Run(() => form.Visible));
                Assert.Equal(bounds, App.Run(() => form.Bounds));
                Common.DoScan = false;

                // Data being fetched: neither close nor resize.
                Common.GetDataFlag = true;
                // Close and the grip are tried while data is being fetched; again nothing changes.
                App.Run(() => form.Button_Close_Form_Click(null, EventArgs.Empty));
                DragGrip(form, -30, -20);
                Assert.True(App.Run(() => form.Visible));
                Assert.Equal(bounds, App.Run(() => form.Bounds));
                Common.GetDataFlag = false;

                // Windows locked from the Windows menu: no close button, no resize, no drag.
                Click(main, "lockWindowsToolStripMenuItem_Click");
                // The lock entry toggles: the first click locks and hides the close button. The
                // grip drag and the title label drag below then leave the bounds unchanged.
                Assert.True(CommonWindows.LockWindows);
                Assert.False(App.Run(() => form.ShowCloseButton));
                DragGrip(form, -30, -20);
                Mouse(form, "label_Title_MouseDown", 10, 10);
                Mouse(form, "label_Title_MouseMove", 40, 40);
                Mouse(form, "label_Title_MouseUp", 40, 40);
                Assert.Equal(bounds, App.Run(() => form.Bounds));

                // A second click unlocks the windows and brings the close button back.
                Click(main, "lockWindowsToolStripMenuItem_Click");
                Assert.False(CommonWindows.LockWindows);
                Assert.True(App.Run(() => form.ShowCloseButton));
            }
            finally
            {
                // Flags and the lock are reset here, so a failing assertion does not leave later
                // tests locked or blocked.
                Common.DoScan = false;
                Common.GetDataFlag = false;
                if (CommonWindows.LockWindows) Click(main, "lockWindowsToolStripMenuItem_Click");
                CloseInspectionDetails(main);
            }
        }

        [Fact]
        public void InchesChangeWhatTheWindowsShow()
        {
            var main = App.Main;
            var scanSettings = main.ChildForm_CScanSettings_Form.cScanControls1;
            var utSettings = main.ChildForm_UTSettingsForm.uT_Settings1;
            // Readers for what the windows show; each one runs on the UI thread when it is called.
            Func<string> length = () => App.Run(() => Field<TextBoxApply>(scanSettings, "textBoxApply1").Text);
            Func<string> lengthUnit = () => App.Run(() => Field<Label>(scanSettings, "label_Unit1").Text);
            Func<string> cscanUnit = () => App.Run(() => Field<Label>(main.ChildForm_CScanForm, "label13").Text);
            Func<string> samplingStep = () => App.Run(() => (string)Field<ComboBox>(utSettings, "comboBox2").Items[0]);
            try
            {
                Click(main, "toolStripImperial_Click");
                Assert.Equal(Common.Measurment.Inches, Common.MeasurmentDisplayType);
                Assert.True(App.Run(() => Field<ToolStripButton>(main, "toolStripImperial").Checked && !Field<ToolStripButton>(main, "toolStripMetric").Checked));
                // Worked: the length box shows CScanLength divided by 25.4, rounded to three
                // places in decimal so the text matches exactly; for 500 mm that is 19.685.
                Assert.Equal(Math.Round(Common.CScanLength / 25.4m, 3).ToString(), length());
                Assert.Equal(Common.InchString, lengthUnit());
                Assert.Equal(Common.InchString, cscanUnit());
                // 120 mm a sample at 50 MHz.
                Assert.StartsWith(Math.Round(120 / 25.4m, 3) + " " + Common.InchString + " ", samplingStep());

                Click(main, "toolStripMetric_Click");
                Assert.Equal(Common.Measurment.Millimeters, Common.MeasurmentDisplayType);
                Assert.True(App.Run(() => Field<ToolStripButton>(main, "toolStripMetric").Checked && !Field<ToolStripButton>(main, "toolStripImperial").Checked));
                Assert.Equal(Common.CScanLength.ToString(), length());
                Assert.Equal(Common.MMString, lengthUnit());
                Assert.Equal(Common.MMString, cscanUnit());
                // Back in millimetres, the first sampling step entry reads 120 mm again.
                Assert.StartsWith("120 " + Common.MMString + " ", samplingStep());
            }
            finally
            {
                // Metric is forced back even if the toolbar click failed, so later tests read
                // millimetres.
                App.Run(() => main.ToggleMetric());
            }
        }
    }
}
