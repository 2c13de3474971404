using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// The two starting gates of a fresh start (no settings files beside the program), in a test
    /// host of its own so that nothing set the gates before: measured on live A-scans, and on the
    /// last A-scan again when their settings change after the capture has stopped.
    /// </summary>
    public class StartingGateTests
    {
        [Fact]
        public void StartingGatesMeasureTheWallOnLiveAScansAndAfterTheyStop()
        {
            foreach (string file in Directory.GetFiles(App.Dir, "Autosave*")) File.Delete(file);
            var form = GateTests.AScanWindow;
            var type = App.Run(() => (ComboBox)SmallScan.Get(form, "comboBox_GateType"));
            var velocity = App.Run(() => (NumericUpDown)SmallScan.Get(form, "numericUpDown_Velocity"));
            int messages = App.MessageCount();

            Assert.Equal(new[] { "Gate 0", "Gate 1" }, App.Run(() => form.listBox1.Items.Cast<string>().ToArray()));
            GateTests.Capture();

            Assert.Equal(100, Common.GateList[0].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(340, Common.GateList[1].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(GateTests.WallThickness, Common.GateList[1].CurrentMeasurment, 3);

            // Stopped: gate 1 as a flank gate finds the rise of the back-wall echo in the same
            // A-scan, and at half the velocity reads half the wall.
            App.Run(() => { form.listBox1.SelectedIndex = 1; type.SelectedItem = GateType.Flank; });
            Assert.Equal(100, Common.GateList[0].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(335, Common.GateList[1].CurrentIndexPositionOnAScanScreen);
            App.Run(() => { type.SelectedItem = GateType.Peak; velocity.Value = 2.98m; });
            Assert.Equal(340, Common.GateList[1].CurrentIndexPositionOnAScanScreen);
            Assert.Equal(GateTests.WallThickness / 2, Common.GateList[1].CurrentMeasurment, 3);
            Assert.Empty(App.MessagesSince(messages));
        }
    }
}
