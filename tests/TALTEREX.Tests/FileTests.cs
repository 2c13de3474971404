/*
 * Tests of saving and loading scans, CSV export, screenshots, inspection details and default
 * settings, each driven through the program's own click handlers. Handler finds a private handler
 * by reflection and returns it unrun, so App.WithFileDialog can run it on the UI thread while its
 * timer types a path into the file dialog the handler opens. The checks then read the files on
 * disk and the global Common state. Each test takes a Saved snapshot of the globals it changes
 * before it calls SetUpKnownScan, and restores them when it disposes the snapshot.
 * TakeMessagesSince removes the message-box texts a test expects from App.Messages.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// Saving a scan with its companion files and loading it back, CSV export, screenshots,
    /// inspection details and default settings.
    /// </summary>
    public class FileTests
    {
        /// <summary>
        /// Public and non-public instance members, so private handlers such as button16_Click and
        /// private fields such as panel1 can be reached.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Runs a handler of a window as its button or menu item does.</summary>
        static Action Handler(object window, string name)
        {
            // GetMethod by name alone: if the name is missing, m is null and the failure only
            // shows when the returned action runs.
            MethodInfo m = window.GetType().GetMethod(name, Any);
            // Invoked with a null sender and EventArgs.Empty, which fit the (object, EventArgs)
            // handler signature.
            return () => m.Invoke(window, new object[] { null, EventArgs.Empty });
        }

        /// <summary>A handler run with the culture set to one that writes a decimal comma.</summary>
        static Action WithDecimalComma(Action handler)
        {
            return () =>
            {
                // The culture is kept and put back in finally, so a handler that throws still
                // leaves the UI thread's culture as it was. Under de-DE a number formatted with
                // the current culture gets a decimal comma, which would clash with the commas
                // between CSV values.
                CultureInfo culture = CultureInfo.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try { handler(); }
                finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            };
        }

        static string NewFolder(string name)
        {
            // A fixed name per test under the temp folder, emptied first, so files from an earlier
            // run can't make File.Exists pass or Directory.GetFiles come back non-empty.
            string dir = Path.Combine(Path.GetTempPath(), "TALTEREX.Tests-files-" + name);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The messages shown since then, taken out of the list: they are what the test expects,
        /// not the unexpected ones other tests look for.
        /// </summary>
        static string[] TakeMessagesSince(int count)
        {
            // Locks the list that App's message-box timer adds to from the UI thread, so reading
            // and removing can't interleave with an add.
            lock (App.Messages)
            {
                string[] shown = App.Messages.Skip(count).ToArray();
                // Removes exactly the texts taken, from index count on; the messages shown before
                // count stay in the list.
                App.Messages.RemoveRange(count, shown.Length);
                return shown;
            }
        }

        static float Known(int layer, int cell)
        {
            // Layers differ by 100 and cells by 0.5, so every value is unique and some have a
            // fraction: Known(1, 7) = 103.5, Known(0, 1) = 0.5.
            return layer * 100 + cell * 0.5f;
        }

        /// <summary>
        /// A small scan as a new scan sets it up: three gates (two C-scan layers), 10 mm by 20 mm
        /// at 1 mm steps, each cell holding a known value.
        /// </summary>
        static void SetUpKnownScan()
        {
            // The globals and buffers are set on the UI thread, the thread that runs the program's
            // windows.
            App.Run(() =>
            {
                var gates = new Gates();
                // Three gates give two C-scan layers (one per gate after gate 0). Their X
                // coordinates 20–60, 70–120 and 130–160 are the values the load test expects back.
                gates.ClearAllGates();
                gates.AddGate("Interface", GateType.Peak, 0, 0, Color.Red, new[] { new Vector2(20, 100), new Vector2(60, 100) }, TrackingGate.No, 40);
                gates.AddGate("Backwall", GateType.Peak, 0, 0, Color.Lime, new[] { new Vector2(70, 100), new Vector2(120, 100) }, TrackingGate.No, 50);
                gates.AddGate("Second", GateType.Peak, 0, 0, Color.Yellow, new[] { new Vector2(130, 100), new Vector2(160, 100) }, TrackingGate.No, 30);
                // The tests below expect 200 cells from a 10 by 20 scan at 1 mm in both
                // directions.
                Common.CScanWidth = 10;
                Common.CScanLength = 20;
                Common.CScan_SaveEveryPosition = 1;
                Common.CScan_VerticalIncrement = 1;
                Common.CurrentCScanLayer_2D = 0;
                // The buffers are filled after ClearAllData, so the known values are what they
                // hold when the test begins.
                CommonDevices.Analyse.ClearAllData();
                // Raw and filtered buffers get the same value, so whichever one a save or export
                // reads, cell i of layer L holds Known(L, i).
                for (int layer = 0; layer < SOLRITRA.AnalyseData.cScanBuffer.Length; layer++)
                    for (int i = 0; i < Common.CScanSize; i++)
                        SOLRITRA.AnalyseData.cScanBuffer[layer][i] = SOLRITRA.AnalyseData.cScanBufferFiltered[layer][i] = Known(layer, i);
            });
        }

        /// <summary>The global settings these tests change, put back afterwards.</summary>
        sealed class Saved : IDisposable
        {
            /// <summary>
            /// Field initialisers run when the object is built, so the snapshot is taken as using
            /// (new Saved()) begins, before SetUpKnownScan changes anything.
            /// </summary>
            readonly CommonEnums.Gate[] gates = Common.GateList;
            readonly int width = Common.CScanWidth, length = Common.CScanLength;
            readonly float every = Common.CScan_SaveEveryPosition, vertical = Common.CScan_VerticalIncrement;
            readonly Common.ScanTravelDirection direction = Common.DirectionOfTravelCScan_DuringScan;
            readonly string project = Common.CScanProjectName, results = Common.DefaultDirectory_ScanResults, colours = Common.DefaultDirectory_Colours;
            readonly string ascan = Common.SaveAScanData_TempFile, processed = Common.SaveAScanReProcessedData_TempFile;
            readonly string gateFile = Common.SaveAScanData_TempFile_Gates, colourFile = Common.SaveAScanData_TempFile_Colour;
            readonly string utFile = Common.SaveAScanData_TempFile_UT, detailsFile = Common.SaveAScanData_TempFile_InspectionDetails;
            readonly CommonEnums.InspectionDetails details = Common.InspectionDetails;
            readonly float gain = CommonDevices.UTDevice.setGain;

            public void Dispose()
            {
                // Puts the values back on the UI thread. It also returns to layer 0 and clears the
                // scan data, so the next test doesn't see this test's buffers.
                App.Run(() =>
                {
                    Common.GateList = gates;
                    Common.CScanWidth = width;
                    Common.CScanLength = length;
                    Common.CScan_SaveEveryPosition = every;
                    Common.CScan_VerticalIncrement = vertical;
                    Common.DirectionOfTravelCScan_DuringScan = direction;
                    Common.CScanProjectName = project;
                    Common.DefaultDirectory_ScanResults = results;
                    Common.DefaultDirectory_Colours = colours;
                    Common.SaveAScanData_TempFile = ascan;
                    Common.SaveAScanReProcessedData_TempFile = processed;
                    Common.SaveAScanData_TempFile_Gates = gateFile;
                    Common.SaveAScanData_TempFile_Colour = colourFile;
                    Common.SaveAScanData_TempFile_UT = utFile;
                    Common.SaveAScanData_TempFile_InspectionDetails = detailsFile;
                    Common.InspectionDetails = details;
                    CommonDevices.UTDevice.setGain = gain;
                    Common.CurrentCScanLayer_2D = 0;
                    CommonDevices.Analyse.ClearAllData();
                });
            }
        }

        /// <summary>An A-scan temp file as a scan writes it: version, record length, resolution, records.</summary>
        static byte[] WriteAScanFile(string path, byte seed)
        {
            // BinaryWriter writes each int as four little-endian bytes, so the three header ints
            // take 12 bytes. Then come 200 records of 16 bytes, one per C-scan cell. This layout
            // is why record r starts at byte 12 + 16 * r.
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(8);
                writer.Write(16);
                writer.Write(16);
                // The byte cast wraps: with seed 1, i = 255 gives 0. The seeds 1 and 7 make the
                // raw and processed files differ.
                for (int i = 0; i < 200 * 16; i++) writer.Write((byte)(seed + i));
            }
            return File.ReadAllBytes(path);
        }

        static int[] Zones()
        {
            // ColourZones is a non-generic list, so it is cast first. Each zone becomes its start
            // and end ARGB ints, which Assert.Equal can compare as one array.
            return CommonDevices.ColourClass.ColourZones.Cast<ColourGradient.ColorZone>().SelectMany(z => new[] { z.ColourStart.ToArgb(), z.ColourEnd.ToArgb() }).ToArray();
        }

        [Fact]
        public void SavedScanLoadsBackWithItsCompanionFiles()
        {
            var main = App.Main;
            var cscan = main.ChildForm_CScanForm;
            string dir = NewFolder("scan");
            string work = NewFolder("scan-work");
            using (new Saved())
            {
                SetUpKnownScan();
                Common.CScanProjectName = "";
                Common.InspectionDetails.User = "Inspector A";
                CommonDevices.UTDevice.setGain = 33.5f;
                int[] colours = Zones();
                // The temp A-scan files point into a work folder, so the save has known bytes to
                // copy beside the scan.
                Common.SaveAScanData_TempFile = Path.Combine(work, "AScanData.tmp");
                Common.SaveAScanReProcessedData_TempFile = Path.Combine(work, "AScanReProcessedData.tmp");
                byte[] raw = WriteAScanFile(Common.SaveAScanData_TempFile, 1);
                byte[] processed = WriteAScanFile(Common.SaveAScanReProcessedData_TempFile, 7);
                int messages = App.MessageCount();
                string scan = Path.Combine(dir, "plate.CScan");

                // The save handler writes plate.CScan plus six companion files named from it, as
                // the loop below checks.
                Assert.True(App.WithFileDialog(scan, Handler(cscan, "button16_Click")));

                foreach (string ext in new[] { ".CScan", ".AScan", ".AScan.Processed", ".colour", ".gates", ".UT", ".details" })
                    Assert.True(File.Exists(Path.Combine(dir, "plate" + ext)), ext);
                // The companion A-scan files must be byte-for-byte copies of the temp files.
                Assert.Equal(raw, File.ReadAllBytes(Path.Combine(dir, "plate.AScan")));
                Assert.Equal(processed, File.ReadAllBytes(Path.Combine(dir, "plate.AScan.Processed")));

                // Another scan in memory before the load.
                App.Run(() =>
                {
                    // Everything the load should restore is overwritten with other values (default
                    // gates, 30 by 5, another user, gain 10, one blue-green zone), so each check
                    // after the load shows that the files supplied that value.
                    new Gates().InitialiseGates();
                    Common.CScanWidth = 30;
                    Common.CScanLength = 5;
                    CommonDevices.Analyse.ClearAllData();
                    Common.InspectionDetails.User = "someone else";
                    CommonDevices.UTDevice.setGain = 10;
                    CommonDevices.ColourClass.ColourZones = new System.Collections.ArrayList { new ColourGradient.ColorZone { ColourStart = Color.Blue, ColourEnd = Color.Green, endRatio = 1 } };
                });

                Assert.True(App.WithFileDialog(scan, Handler(cscan, "button5_Click")));

                // Neither the save nor the load may show any message.
                Assert.Empty(TakeMessagesSince(messages));
                Assert.Equal(10, Common.CScanWidth);
                Assert.Equal(20, Common.CScanLength);
                Assert.Equal(new[] { "Interface", "Backwall", "Second" }, Common.GateList.Select(g => g.Name).ToArray());
                // Where they were saved: nothing captured since the start is measured again.
                Assert.Equal(new[] { 20f, 60f, 70f, 120f, 130f, 160f }, Common.GateList.SelectMany(g => g.GateCoordinates).Select(c => c.X).ToArray());
                Assert.Equal("Inspector A", Common.InspectionDetails.User);
                Assert.Equal(33.5f, CommonDevices.UTDevice.setGain);
                Assert.Equal(colours, Zones());
                // One layer per gate after gate 0, as the scan had.
                Assert.Equal(2, SOLRITRA.AnalyseData.cScanBuffer.Length);
                for (int layer = 0; layer < 2; layer++)
                    Assert.Equal(Enumerable.Range(0, 200).Select(i => Known(layer, i)).ToArray(), SOLRITRA.AnalyseData.cScanBuffer[layer]);
                // The A-scan review reads the saved A-scans beside the scan: the mouse over the
                // loaded scan shows the A-scan saved for that point.
                Assert.Equal(Path.Combine(dir, "plate.AScan"), Common.SaveAScanData_TempFile);
                Assert.Equal(Path.Combine(dir, "plate.AScan.Processed"), Common.SaveAScanReProcessedData_TempFile);
                SOLRITRA.DrawCscan view = cscan.drawCscan1;
                // The enter event is raised before the move, as a real pointer would raise them.
                SmallScan.Raise(view, "DrawCscan_MouseEnter");
                SmallScan.Mouse(view, "DrawCscan_MouseMove", 200, 150, MouseButtons.None);
                Assert.InRange(Common.CScanMousePosition_Raster, 0, 199);
                // Raster cell r selects record r: bytes 12 + 16 * r to 12 + 16 * r + 15. For r = 0
                // that is bytes 12–27, starting with (byte)(1 + 0) = 1.
                Assert.Equal(raw.Skip(12 + 16 * Common.CScanMousePosition_Raster).Take(16).ToArray(), Common.tempAscanData);
                // After the window is resized, moving over another point shows that point's A-scan.
                int first = Common.CScanMousePosition_Raster;
                // The resize changes which cell a pixel falls on. The next move must hit another
                // cell and still get that cell's record, so the lookup uses the view's current
                // size.
                App.Run(() => cscan.Size = new Size(cscan.Width - 40, cscan.Height - 30));
                SmallScan.Mouse(view, "DrawCscan_MouseMove", 120, 90, MouseButtons.None);
                Assert.NotEqual(first, Common.CScanMousePosition_Raster);
                Assert.Equal(raw.Skip(12 + 16 * Common.CScanMousePosition_Raster).Take(16).ToArray(), Common.tempAscanData);
            }
        }

        [Fact]
        public void LoadRefusesAMissingOrCorruptScanAndSaveCanBeCancelled()
        {
            var main = App.Main;
            string dir = NewFolder("bad");
            using (new Saved())
            {
                SetUpKnownScan();
                int messages = App.MessageCount();

                // Cancelling the save dialog (it opens in the results folder) writes nothing.
                Common.DefaultDirectory_ScanResults = dir;
                // A null path presses Cancel. The dialog still counts as answered, so true is
                // returned and the folder stays empty.
                Assert.True(App.WithFileDialog(null, Handler(main.ChildForm_CScanForm, "button16_Click")));
                Assert.Empty(Directory.GetFiles(dir));

                // A companion file that cannot be written (here, on a full disk) is reported, not passed over.
                Common.SaveAScanData_TempFile = Path.Combine(NewFolder("bad-work"), "AScanData.tmp");
                WriteAScanFile(Common.SaveAScanData_TempFile, 1);
                // Writes to /dev/full fail with "no space left on device". A symlink under the
                // companion name makes copying the A-scan file fail with an IOException. This
                // needs a Unix system with ln on its path.
                System.Diagnostics.Process.Start("ln", "-s /dev/full " + Path.Combine(dir, "full.AScan")).WaitForExit();
                Assert.True(App.WithFileDialog(Path.Combine(dir, "full.CScan"), Handler(main.ChildForm_CScanForm, "button16_Click")));
                // Single: the failure must be reported exactly once.
                Assert.Contains("IOException", TakeMessagesSince(messages).Single());

                // A companion file whose scan is gone: the scan is looked for under the same name.
                File.WriteAllText(Path.Combine(dir, "gone.details"), "");
                Assert.True(App.WithFileDialog(Path.Combine(dir, "gone.details"), Handler(main.ChildForm_CScanForm, "button5_Click")));
                Assert.Equal(new[] { "C-Scan file is invalid or does not exist" }, TakeMessagesSince(messages));
                // The refused load lets the views draw again.
                Assert.False(Common.StopResetingDirectXDuringInitialisation || Common.StopResetingDirectXDuringInitialisation3D);
                // Known(1, 7) = 103.5 is still there, so the refused load left the scan in memory
                // alone.
                Assert.Equal(Known(1, 7), SOLRITRA.AnalyseData.cScanBuffer[1][7]);

                // Well-formed XML with a version, but Scan_data can't be decoded as base64, so the
                // load reports a corrupt file. Last() allows for earlier messages from the same
                // load.
                File.WriteAllText(Path.Combine(dir, "broken.CScan"), "<CScan_Information_To_save><CScan_Data><SaveVersion>8</SaveVersion><Scan_data>not base64</Scan_data></CScan_Data></CScan_Information_To_save>");
                Assert.True(App.WithFileDialog(Path.Combine(dir, "broken.CScan"), Handler(main.ChildForm_CScanForm, "button5_Click")));
                Assert.Equal("Unable to load C-Scan, file is likely to be corrupt.", TakeMessagesSince(messages).Last());
            }
        }

        [Fact]
        public void LayerExportsToCSV()
        {
            var main = App.Main;
            string file = Path.Combine(NewFolder("csv"), "layer.csv");
            using (new Saved())
            {
                SetUpKnownScan();

                Assert.True(App.WithFileDialog(file, Handler(main, "exportCScanToCSVToolStripMenuItem_Click")));

                string[] lines = File.ReadAllLines(file);
                // One line per mm of length (20), each with 10 values. Row r, column x holds
                // Known(0, r * 10 + x).
                Assert.Equal(20, lines.Length);
                for (int row = 0; row < 20; row++)
                    Assert.Equal(Enumerable.Range(0, 10).Select(x => Known(0, row * 10 + x)).ToArray(),
                        lines[row].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray());
                // The first value of a line is written without fixed decimals (0 stays "0"). The
                // rest carry three decimals ("0.500").
                Assert.Equal("0,0.500,1.000", string.Join(",", lines[0].Split(',').Take(3)));

                // Under a decimal-comma culture a fraction in the first column keeps its point.
                App.Run(() => SOLRITRA.AnalyseData.cScanBuffer[0][10] = 5.25f);
                file = Path.Combine(Path.GetDirectoryName(file), "comma.csv");
                Assert.True(App.WithFileDialog(file, WithDecimalComma(Handler(main, "exportCScanToCSVToolStripMenuItem_Click"))));
                // Under de-DE the first column keeps "5.25" with a point, and the others keep
                // "5.500" and "6.000".
                Assert.Equal("5.25,5.500,6.000", string.Join(",", File.ReadAllLines(file)[1].Split(',').Take(3)));
            }
        }

        [Fact]
        public void SelectedAreaExportsToCSVWithItsAxes()
        {
            var main = App.Main;
            var cscan = main.ChildForm_CScanForm;
            string dir = NewFolder("area");
            using (new Saved())
            {
                SetUpKnownScan();
                // The area dragged on the 2D view, from its lower right corner to the origin.
                Common.AreaRectangle_Start = new Point(3, 2);
                Common.AreaRectangle_End = new Point(0, 0);
                int messages = App.MessageCount();

                Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                Assert.True(App.WithFileDialog(Path.Combine(dir, "forwards.csv"), Handler(cscan, "button14_Click_1")));
                Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Backwards;
                Assert.True(App.WithFileDialog(Path.Combine(dir, "backwards.csv"), Handler(cscan, "button14_Click_1")));

                // Header: the increments, the units, a blank line, then the X axis with three
                // decimals.
                string[] head = { "X inc:,1", "Y inc:,1", "Units:,mm", "", "Axes,0.000,1.000,2.000" };
                // Forwards: the highest row first.
                Assert.Equal(head.Concat(new[] { "2.000,10,10.5,11", "1.000,5,5.5,6", "0.000,0,0.5,1" }),
                    File.ReadAllLines(Path.Combine(dir, "forwards.csv")));
                // Backwards: the lowest row first, and a zero leaves its cell empty.
                Assert.Equal(head.Concat(new[] { "0.000,,0.5,1", "1.000,5,5.5,6", "2.000,10,10.5,11" }),
                    File.ReadAllLines(Path.Combine(dir, "backwards.csv")));

                // A decimal-comma culture writes the same file.
                Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                Assert.True(App.WithFileDialog(Path.Combine(dir, "comma.csv"), WithDecimalComma(Handler(cscan, "button14_Click_1"))));
                // The de-DE export must match the forwards file line for line.
                Assert.Equal(File.ReadAllLines(Path.Combine(dir, "forwards.csv")), File.ReadAllLines(Path.Combine(dir, "comma.csv")));
                // Each of the three area exports warns once that A-scan data isn't saved.
                Assert.Equal(Enumerable.Repeat("This save method does not save the Ascan data", 3), TakeMessagesSince(messages));
            }
        }

        [Fact]
        public void ScreenshotsWriteImagesOfTheirViews()
        {
            var main = App.Main;
            string shots = NewFolder("shots");
            using (new Saved())
            {
                SetUpKnownScan();
                // The dialogs open in a folder without pictures (Mono's dialog would make thumbnails).
                Common.DefaultDirectory_ScanResults = Common.DefaultDirectory_Colours = NewFolder("shots-dialog");
                // Lets the windows repaint with the new scan before they are captured.
                App.Pump(300);

                // The handler name is built from the shot name, for example
                // screenShotCScanToolStripMenuItem_Click.
                foreach (string shot in new[] { "CScan", "CScanTexture", "CScan3D", "AScan", "CScanAndAScan", "ColourPalette" })
                    Assert.True(App.WithFileDialog(Path.Combine(shots, shot + ".bmp"), Handler(main, "screenShot" + shot + "ToolStripMenuItem_Click")), shot);

                // The Bitmap is disposed inside the lambda, so the image file isn't left open.
                Func<string, Size> size = name => { using (var b = new Bitmap(Path.Combine(shots, name + ".bmp"))) return b.Size; };
                Assert.Equal(App.Run(() => main.ChildForm_CScanForm.drawCscan1.ClientSize), size("CScan"));
                // The whole map, one pixel per mm.
                Assert.Equal(new Size(10, 20), size("CScanTexture"));
                Assert.Equal(App.Run(() => main.ChildForm_CScanForm.drawCscan3D1.ClientSize), size("CScan3D"));
                Assert.Equal(App.Run(() => main.ChildForm_AScanForm.DrawAscan1.ClientSize), size("AScan"));
                Assert.Equal(size("CScan"), size("CScanAndAScan"));
                // The combined shot writes two files: the C-scan image under the chosen name and
                // the A-scan image with " (AScan)" added.
                Assert.Equal(size("AScan"), size("CScanAndAScan (AScan)"));
                // panel1 is a private field of the colour panel, so it is read by reflection.
                var panel = (Control)typeof(ColourPanel).GetField("panel1", Any).GetValue(main.ChildForm_ColourForm.colourPanel1);
                Assert.Equal(App.Run(() => panel.Size), size("ColourPalette"));

                // An upper-case extension names the same format.
                foreach (string shot in new[] { "CScanTexture", "AScan", "ColourPalette" })
                {
                    Assert.True(App.WithFileDialog(Path.Combine(shots, shot + ".JPG"), Handler(main, "screenShot" + shot + "ToolStripMenuItem_Click")), shot);
                    // Every JPEG file begins with the start-of-image marker 0xFF 0xD8, so an
                    // upper-case .JPG must still give a JPEG, not a bitmap.
                    Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(Path.Combine(shots, shot + ".JPG")).Take(2).ToArray());
                }
            }
        }

        /// <summary>The text box of a field of the inspection details window, found by its caption.</summary>
        static Control DetailBox(InspectionDetailsForm form, string caption)
        {
            // Each row of the table has a caption label, with its text box in column 1 of the same
            // row.
            var table = (TableLayoutPanel)typeof(InspectionDetailsForm).GetField("tableLayoutPanel1", Any).GetValue(form);
            Control label = table.Controls.Cast<Control>().First(c => c is Label && c.Text == caption);
            return table.GetControlFromPosition(1, table.GetRow(label));
        }

        [Fact]
        public void InspectionDetailsAreEditedSavedAndLoaded()
        {
            var main = App.Main;
            var form = main.ChildForm_InspectionDetails;
            string file = Path.Combine(NewFolder("details"), "job.InspectionDetails");
            using (new Saved())
            {
                App.Run(() =>
                {
                    // Setting Text updates Common.InspectionDetails straight away, as the next
                    // checks show. "219.1" is read as the double 219.1.
                    DetailBox(form, "User").Text = "Inspector B";
                    DetailBox(form, "Client").Text = "Refinery";
                    DetailBox(form, "Pipe diameter (mm)").Text = "219.1";
                });
                Assert.Equal("Inspector B", Common.InspectionDetails.User);
                Assert.Equal(219.1, Common.InspectionDetails.PipeDiameter_mm);

                Assert.True(App.WithFileDialog(file, Handler(main, "saveInspectionDetailsToolStripMenuItem_Click")));
                // The fields are changed after the save, so the load has to restore both the
                // globals and the text boxes.
                App.Run(() => { DetailBox(form, "User").Text = "changed"; DetailBox(form, "Client").Text = ""; });
                Assert.True(App.WithFileDialog(file, Handler(main, "loadInspectionDetailsToolStripMenuItem_Click")));

                Assert.Equal("Inspector B", Common.InspectionDetails.User);
                Assert.Equal("Refinery", Common.InspectionDetails.Client);
                Assert.Equal(219.1, Common.InspectionDetails.PipeDiameter_mm);
                Assert.Equal("Inspector B", App.Run(() => DetailBox(form, "User").Text));
            }
        }

        [Fact]
        public void DefaultSettingsAreSavedAndLoadedAtStart()
        {
            var main = App.Main;
            // The real settings file in the program folder is changed here, so the originals are
            // kept and written back in finally.
            double ratio = Common.MotorCalibration_MotorRatio;
            bool axis = Common.Draw3DAxis;
            int offset = Common.SOLRITRAScanConfig[0].TimingOffset;
            string file = Path.Combine(App.Dir, Common.DefaultSettings);
            try
            {
                Common.MotorCalibration_MotorRatio = 1.25;
                Common.Draw3DAxis = !axis;
                Common.SOLRITRAScanConfig[0].TimingOffset = offset + 3;
                // The automatic save (every 10 s) writes them.
                App.Run(() => Program.AutomaticSave());
                Common.MotorCalibration_MotorRatio = 9;
                Common.Draw3DAxis = axis;
                Common.SOLRITRAScanConfig[0].TimingOffset = offset;
                int messages = App.MessageCount();

                App.Run(() => new SaveDefaultSettings().LoadSettings());

                Assert.Empty(TakeMessagesSince(messages));
                Assert.Equal(1.25, Common.MotorCalibration_MotorRatio);
                Assert.Equal(!axis, Common.Draw3DAxis);
                Assert.Equal(offset + 3, Common.SOLRITRAScanConfig[0].TimingOffset);

                // Without the file the start says so and keeps the values it has.
                File.Delete(file);
                App.Run(() => new SaveDefaultSettings().LoadSettings());
                App.Pump(200);
                Assert.Equal(new[] { "Application settings not found, tractor calibration values have been set to default" }, TakeMessagesSince(messages));
                // The missing file leaves the value the program already had, 1.25, in place.
                Assert.Equal(1.25, Common.MotorCalibration_MotorRatio);
            }
            finally
            {
                Common.MotorCalibration_MotorRatio = ratio;
                Common.Draw3DAxis = axis;
                Common.SOLRITRAScanConfig[0].TimingOffset = offset;
                // Writes the settings file again with the original values, since this test deleted
                // it.
                App.Run(() => Program.AutomaticSave());
            }
        }
    }
}
