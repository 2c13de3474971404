using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// What a start with no settings files beside the program shows, in a test host of its own so
    /// that nothing was set before: the two starting gates, measured on live A-scans and on the
    /// last A-scan again after the capture has stopped; the diagnostic window at its first size.
    /// </summary>
    public class FreshStartTests : IDisposable
    {
        /// <summary>Closing the main window saves the settings files again for the next start.</summary>
        public void Dispose()
        {
            if (Program.ParentForm != null && !Program.ParentForm.IsDisposed)
                App.Run(() => Program.ParentForm.Close());
        }

        /// <summary>The main window, opened anew with no settings files beside the program.</summary>
        MDIParent1 FreshStart()
        {
            Dispose();
            foreach (string file in Directory.GetFiles(App.Dir, "Autosave*")) File.Delete(file);
            File.Delete(Path.Combine(App.Dir, "ApplicationState.config"));
            return App.Main;
        }

        [Fact]
        public void StartingGatesMeasureTheWallOnLiveAScansAndAfterTheyStop()
        {
            var form = FreshStart().ChildForm_AScanForm;
            var type = App.Run(() => (ComboBox)SmallScan.Get(form, "comboBox_GateType"));
            var velocity = App.Run(() => (NumericUpDown)SmallScan.Get(form, "numericUpDown_Velocity"));
            int messages = App.MessageCount();

            Assert.Equal(new[] { "Gate 0", "Gate 1" }, App.Run(() => form.listBox1.Items.Cast<string>().ToArray()));
            GateTests.Capture();

            Assert.Equal(USBUT.UTBox.FrontWallSample, Common.GateList[0].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(USBUT.UTBox.BackWallSample, Common.GateList[1].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(GateTests.WallThickness, Common.GateList[1].CurrentMeasurment, 3);

            // Stopped: gate 1 as a flank gate finds the rise of the back-wall echo in the same
            // A-scan, and at half the velocity reads half the wall.
            App.Run(() => { form.listBox1.SelectedIndex = 1; type.SelectedItem = GateType.Flank; });
            Assert.Equal(USBUT.UTBox.FrontWallSample, Common.GateList[0].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(335, Common.GateList[1].CurrentIndexPositionOnAScanScreen);
            App.Run(() => { type.SelectedItem = GateType.Peak; velocity.Value = 2.98m; });
            Assert.Equal(USBUT.UTBox.BackWallSample, Common.GateList[1].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(GateTests.WallThickness / 2, Common.GateList[1].CurrentMeasurment, 3);
            Assert.Empty(App.MessagesSince(messages));
        }

        [Fact]
        public void DiagnosticWindowOpensWithAllItsControlsInView()
        {
            FreshStart();
            // Opened from the Windows menu, and hidden again after, so that the layout saved at the
            // close is the first one.
            DeviceWindowTests.WithWindow(m => m.ChildForm_DiagnosticForm, "diagnosticWindowToolStripMenuItem", (main, diagnostics) =>
            {
                foreach (string name in new[] { "button_PowerCycle", "button_TractorApply", "label_Accelerometer", "button11" })
                    Assert.True(App.Run(() => diagnostics.ClientRectangle.Contains(((Control)SmallScan.Get(diagnostics, name)).Bounds)), name);
            });
        }
    }
}
