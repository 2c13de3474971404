/*
 * Exercises the C-scan window's 2D view, 3D view and layouts by calling the forms' own event
 * handlers through reflection and reading back private fields, textures and shared Common
 * settings. SmallScan sets up a synthetic scan as loading one would: it replaces the gates,
 * geometry, colour range and both layer buffers, lays the view out afresh and, on Dispose,
 * restores the settings it captured when created, so each test wraps it in using. Every touch of a
 * control runs on the UI thread through App.Run, and dialogs are answered by a timer that must be
 * armed before the handler that opens them. Tests that change other global options put them back
 * in finally blocks so a failed assertion does not carry them into later tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using SOLRITRA;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// A small C-scan shown in the C-scan window, set up as loading a scan sets it up: its gates (one
    /// layer per gate after the first), its geometry, the layer buffers of the analysis, the layer
    /// lists and a fresh layout of the view. Disposing it puts back the global settings it changed.
    /// </summary>
    sealed class SmallScan : IDisposable
    {
        /// <summary>
        /// Reflection flags that reach private and static members as well as public ones, used by
        /// Get, Raise and the dialog helpers.
        /// </summary>
        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Width and Length count cells, which at the 1 mm step the constructor sets are also
        /// millimetres.
        /// </summary>
        public readonly int Width, Length;
        /// <summary>
        /// The value functions are kept so Value can recompute what the constructor wrote,
        /// independent of filters or drawing.
        /// </summary>
        public readonly Func<int, int, float>[] Layers;
        public readonly CScanForm Form;
        public readonly DirectXCscan View;

        /// <summary>
        /// Field initialisers run before the constructor body, so these capture the global settings
        /// as they were before this scan overwrote them; Dispose writes them back. gates holds the
        /// array reference that was current, not a copy of it.
        /// </summary>
        readonly CommonEnums.Gate[] gates = Common.GateList;
        readonly int width = Common.CScanWidth, length = Common.CScanLength;
        readonly float saveEvery = Common.CScan_SaveEveryPosition, increment = Common.CScan_VerticalIncrement;
        readonly double colourMax = Common.MeasurmentColourMax, colourMin = Common.MeasurmentColourMin;
        readonly Common.ScanTravelDirection direction = Common.DirectionOfTravelCScan_DuringScan;
        readonly string aScanFile = Common.SaveAScanData_TempFile, aScanLoaded = Common.SaveAScanData_Loaded;

        /// <summary>Scan of width x length mm at 1 mm steps; layer n holds values[n](column, row).</summary>
        public SmallScan(int width, int length, params Func<int, int, float>[] values)
        {
            Width = width;
            Length = length;
            Layers = values;
            Form = App.Main.ChildForm_CScanForm;
            View = Form.drawCscan1.d3devCScan;
            App.Run(() =>
            {
                // One gate more than there are layers: gate 0 is the interface and gate i + 1
                // feeds layer i, which is why the layer selector lists only Gate 1..n.
                Gates gate = new Gates();
                gate.ClearAllGates();
                for (int i = 0; i <= values.Length; i++)
                {
                    gate.AddGate(i == 0 ? "Interface" : "Gate " + i, GateType.Peak, 0, 0, Color.Red,
                        new[] { new Vector2(10, 128), new Vector2(1500, 128) }, TrackingGate.No, 1490);
                }
                // 1 mm steps both ways and forward travel put cell (x, y) at x, y mm, which the
                // tests' expected positions rely on.
                Common.CScanWidth = width;
                Common.CScanLength = length;
                Common.CScan_SaveEveryPosition = 1;
                Common.CScan_VerticalIncrement = 1;
                Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                // A colour range of 0..15 makes a drawn texel value / 15; Ramp(4, 25) = 1.65 is
                // drawn as 0.11.
                Common.MeasurmentColourMax = 15;
                Common.MeasurmentColourMin = 0;
                Common.CurrentCScanLayer_2D = 0;
                // The buffers are filled after ClearAllData, raw and filtered copies equal and
                // row-major (index y * width + x), so filters start from the measured data.
                CommonDevices.Analyse.ClearAllData();
                for (int layer = 0; layer < values.Length; layer++)
                    for (int y = 0; y < length; y++)
                        for (int x = 0; x < width; x++)
                            AnalyseData.cScanBuffer[layer][y * width + x] = AnalyseData.cScanBufferFiltered[layer][y * width + x] = values[layer](x, y);
                Common.CScanVirtualMotorYPos = length - 1;
                // An A-scan lock left set is released before the layer list and grid are rebuilt.
                if (Common.LockOnThisAScan) Form.drawCscan1.ChangeAScanLockSetting(false, false);
                Form.FillComboBoxLayerSelector(true);
                Form.drawCscan1.ResetGridSize();
                ((RadioButton)Get(Form, "Visual2DMaximize_radioButton")).Checked = true;
                Common.ResetSurfacesAndGrid = true;
                Common.RefreshCScan = true;
                Form.Refresh_Size();
                // The statistics' threshold control takes the colour range, as on a change of range.
                App.Main.ChildForm_ColourForm.colourPanel1.UpdateCScanStatistics();
            });
            // App.Pump runs before the constructor returns, so a test's first step comes after the
            // UI thread has had a turn with the new scan.
            App.Pump(50);
        }

        public void Dispose()
        {
            App.Run(() =>
            {
                // A locked A-scan is released first; then every captured setting is restored,
                // while selection modes, filters and the layer are reset to fixed defaults rather
                // than to earlier values.
                if (Common.LockOnThisAScan) Form.drawCscan1.ChangeAScanLockSetting(false, false);
                Common.GateList = gates;
                Common.CScanWidth = width;
                Common.CScanLength = length;
                Common.CScan_SaveEveryPosition = saveEvery;
                Common.CScan_VerticalIncrement = increment;
                Common.MeasurmentColourMax = colourMax;
                Common.MeasurmentColourMin = colourMin;
                Common.DirectionOfTravelCScan_DuringScan = direction;
                Common.SaveAScanData_TempFile = aScanFile;
                Common.SaveAScanData_Loaded = aScanLoaded;
                Common.CurrentCScanLayer_2D = 0;
                Common.SelectArea = Common.SelectLine = false;
                Common.FilterData = Common.FilterDataLowPass = 0;
                App.Main.ChildForm_ColourForm.colourPanel1.UpdateCScanStatistics();
            });
        }

        public float Value(int x, int y, int layer = 0)
        {
            // Recomputes a cell from its layer function, independent of what the view or the
            // filters did with it.
            return Layers[layer](x, y);
        }

        /// <summary>
        /// What the 2D view drew for a data cell: the value its texture holds (0..1 of the colour
        /// range). Forwards scans fill the textures from the bottom, the first texture last.
        /// </summary>
        public float Drawn(int x, int y)
        {
            return App.Run(() =>
            {
                // With forward travel the last texture holds rows 0..height - 1, and rows run
                // upward inside each texture: with a TextureHeight of 16 and two textures, y = 25
                // reads texture 2 - 1 - 1 = 0 at texel row 16 - (9 + 1) = 6.
                Texture[] textures = (Texture[])Get(View, "gridTex");
                int height = View.TextureHeight;
                Texture texture = textures[View.NumberOfRectangles - y / height - 1];
                SurfaceDescription size = texture.GetLevelDescription(0);
                // The texels come back as float[Height, Width], indexed [row, column], and the
                // texture is unlocked before the lookup.
                float[,] texels = (float[,])texture.LockRectangle(typeof(float), 0, LockFlags.None, size.Height, size.Width);
                texture.UnlockRectangle(0);
                return texels[height - (y % height + 1), x];
            });
        }

        /// <summary>The scan position (mm) at the middle of the 2D view.</summary>
        public PointF Centre()
        {
            // XandYfromControlCentre is refreshed by the call before it, so the result matches the
            // current zoom and scroll.
            return App.Run(() => { View.GetXandYCoordinatesFromGridOffsetScroll(); return View.XandYfromControlCentre; });
        }

        public static object Get(object owner, string name)
        {
            // Walks up the base types because reflection on a derived type does not return private
            // fields or properties declared in a base class; on each type a field is tried before
            // a property.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Any);
                if (field != null) return field.GetValue(owner);
                PropertyInfo property = t.GetProperty(name, Any);
                if (property != null) return property.GetValue(owner);
            }
            // A misspelt or renamed member fails here with MissingMemberException naming the
            // runtime type.
            throw new MissingMemberException(owner.GetType().Name, name);
        }

        /// <summary>Runs an event handler of a control on the UI thread, as its event does.</summary>
        public static void Raise(object owner, string handler, EventArgs e = null)
        {
            // The handler is looked up on the owner's runtime type only, and the sender passed is
            // the owner itself; if no method is found, method is null and the call fails with a
            // NullReferenceException. Exceptions from the handler arrive wrapped in
            // TargetInvocationException.
            MethodInfo method = owner.GetType().GetMethod(handler, Any);
            App.Run(() => method.Invoke(owner, new object[] { owner, e ?? EventArgs.Empty }));
        }

        public static void Mouse(object owner, string handler, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            // One click and a wheel delta of 0, at (x, y) relative to the control.
            Raise(owner, handler, new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>A mouse drag on a control with the left button, through its own handlers.</summary>
        public static void Drag(Control control, Point from, Point to)
        {
            // One MouseDown at from, a single MouseMove straight to the end and MouseUp there, so
            // the handlers see no positions in between; DrawCscan controls use the DrawCscan_
            // handlers, any other control the panel1_ ones.
            Mouse(control, control is DrawCscan ? "DrawCscan_MouseDown" : "panel1_MouseDown", from.X, from.Y);
            Mouse(control, control is DrawCscan ? "DrawCscan_MouseMove" : "panel1_MouseMove", to.X, to.Y);
            Mouse(control, control is DrawCscan ? "DrawCscan_MouseUp" : "panel1_MouseUp", to.X, to.Y);
        }

        /// <summary>Opens a tab page of a window, and the pages it lies in, as a user clicks them.</summary>
        public static void ShowTab(object owner, string page)
        {
            App.Run(() =>
            {
                // Walks from the control outward and selects every TabPage it passes in its parent
                // TabControl, so nested tab pages all end up showing it.
                for (Control c = (Control)Get(owner, page); c != null; c = c.Parent)
                    if (c is TabPage) ((TabControl)c.Parent).SelectedTab = (TabPage)c;
            });
        }

        public static void Enter(object owner, string handler)
        {
            // Return is the key the apply boxes are sent on KeyUp throughout these tests.
            Raise(owner, handler, new KeyEventArgs(Keys.Return));
        }

        /// <summary>Answers the next common dialog of type T (file or colour) the code opens.</summary>
        public static void AnswerDialog<T>(Action<T> answer) where T : CommonDialog
        {
            App.Run(() =>
            {
                // Must be called before the handler that opens the dialog: the modal dialog blocks
                // that handler, but its message loop still runs this WinForms timer on the UI
                // thread every 50 ms.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    foreach (System.Windows.Forms.Form form in Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                    {
                        // A dialog's window is recognised by a private field named owner that
                        // holds a T, which depends on the private layout of the WinForms dialog
                        // implementation in use.
                        FieldInfo owner = form.GetType().GetField("owner", Any);
                        T dialog = owner == null ? null : owner.GetValue(form) as T;
                        if (dialog == null) continue;
                        // The timer is stopped and disposed before answering, so at most one
                        // dialog is answered; until a matching one appears it keeps ticking.
                        timer.Stop();
                        timer.Dispose();
                        answer(dialog);
                        return;
                    }
                };
                timer.Start();
            });
        }

        /// <summary>Types a file name into the next file dialog and presses Save/Open; null cancels.</summary>
        public static void AnswerFileDialog(string path)
        {
            AnswerDialog<FileDialog>(dialog =>
            {
                // A null path skips typing and presses Cancel; otherwise the name goes into the
                // file-name box and the Open/Save button is pressed.
                if (path != null)
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dialog)).Text = path;
                ((Button)typeof(FileDialog).GetField(path != null ? "openSaveButton" : "cancelButton", Any).GetValue(dialog)).PerformClick();
            });
        }

        /// <summary>Picks a colour in the next colour dialog and presses OK.</summary>
        public static void AnswerColourDialog(Color colour)
        {
            AnswerDialog<ColorDialog>(dialog =>
            {
                ((Panel)Get(dialog, "selectedColorPanel")).BackColor = colour;
                // dialog.Color is the colour the opening code reads once OK closes the dialog.
                dialog.Color = colour;
                ((Button)Get(dialog, "okButton")).PerformClick();
            });
        }
    }

    /// <summary>The 2D C-scan view, the 3D view and their layouts.</summary>
    public class CScanViewTests
    {
        /// <summary>
        /// Every cell gets its own value, so a read-back value identifies the cell: Ramp(4, 25) = 1
        /// + 0.4 + 0.25 = 1.65. Over 20 x 30 it stays between 1 and 3.19, inside the 0..15 colour
        /// range.
        /// </summary>
        static float Ramp(int x, int y) { return 1 + 0.1f * x + 0.01f * y; }

        [Fact]
        public void ZoomScrollAndFitMoveTheDrawnScan()
        {
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                CScanForm form = scan.Form;
                // The loaded scan is drawn: each cell as its share of the colour range.
                Assert.Equal(Ramp(4, 25) / 15, scan.Drawn(4, 25), 4);
                // Column 19 is the right edge, so the last texel column is checked too.
                Assert.Equal(Ramp(19, 0) / 15, scan.Drawn(19, 0), 4);

                // Setting TrackBar.Value does not raise Scroll, so the handler is called by hand;
                // a value of 200 is expected to give zoom factor 4.
                App.Run(() => form.trackBar1.Value = 200);
                SmallScan.Raise(form, "trackBar1_Scroll");
                Assert.Equal(4, scan.View.zoomFactor);
                Assert.Equal("Zoom factor : 4", App.Run(() => ((Label)SmallScan.Get(form, "label25")).Text));

                // A drag to the right and up moves the scan with the mouse.
                PointF before = scan.Centre();
                int x = scan.View.XGridOffsetScroll, y = scan.View.YGridOffsetScroll;
                // The test takes GridRect's width as the scan's 20 mm at the current zoom: at 800
                // pixels that is 40 per mm, and the 40-pixel drag moves the centre by 1 mm.
                float pixelsPerMM = ((Rectangle)SmallScan.Get(scan.View, "GridRect")).Width / 20f;
                SmallScan.Drag(form.drawCscan1, new Point(100, 100), new Point(140, 80));
                // The scroll follows the pointer, +40 across and -20 down, while the centre in
                // millimetres moves the opposite way across.
                Assert.Equal(x + 40, scan.View.XGridOffsetScroll);
                Assert.Equal(y - 20, scan.View.YGridOffsetScroll);
                Assert.Equal(before.X - 40 / pixelsPerMM, scan.Centre().X, 2);

                // Fit drops the zoom, the vertical compression and the scroll: the view is centred
                // across the scan again.
                App.Run(() => ((TrackBar)SmallScan.Get(form, "trackBar6")).Value = 2);
                SmallScan.Raise(form, "trackBar6_Scroll");
                Assert.Equal(2, scan.View.YCompressionFactor);
                SmallScan.Raise(form, "button25_Click");
                // After Fit the zoom is below the 4 set earlier, the zoom trackbar shows it times
                // 100, and the centre X is half the 20 mm width.
                Assert.True(scan.View.zoomFactor < 4);
                Assert.Equal(1, scan.View.YCompressionFactor);
                Assert.Equal((int)(scan.View.zoomFactor * 100), App.Run(() => form.trackBar1.Value));
                Assert.Equal(10, scan.Centre().X, 1);

                // Reset: zoom 1 and the scan's left edge at the grid's.
                SmallScan.Raise(form, "button2_Click");
                Assert.Equal(1, scan.View.zoomFactor);
                Assert.Equal(((Rectangle)SmallScan.Get(scan.View, "GridRect")).X, scan.View.XGridOffsetScroll);
                // Zoom and scroll changes leave the drawn texels as they were.
                Assert.Equal(Ramp(4, 25) / 15, scan.Drawn(4, 25), 4);
            }
        }

        [Fact]
        public void ZoomIsLeftAloneDuringAScan()
        {
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                App.Run(() => scan.Form.trackBar1.Value = 200);
                // DoScan is shared state; the finally clears it even if the handler throws, so
                // later tests do not run as if scanning.
                Common.DoScan = true;
                try { SmallScan.Raise(scan.Form, "trackBar1_Scroll"); }
                finally { Common.DoScan = false; }
                // The zoom stays at 1 although the trackbar reads 200.
                Assert.Equal(1, scan.View.zoomFactor);
            }
        }

        [Fact]
        public void GoToAPositionCentresTheViewAndLocksTheAScanThere()
        {
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                CScanForm form = scan.Form;
                // X goes into textBoxApply2 and Y into textBoxApply3; Enter on the Y box applies
                // both.
                App.Run(() => { ((TextBox)SmallScan.Get(form, "textBoxApply2")).Text = "5"; ((TextBox)SmallScan.Get(form, "textBoxApply3")).Text = "12"; });
                SmallScan.Enter(form, "textBoxApply3_KeyUp");

                Assert.True(Common.LockOnThisAScan);
                Assert.Equal("UNLOCK A-Scan", App.Run(() => form.button23.Text));
                Assert.Equal(new PointF(5, 12), scan.View.tempCScanMouseOverPosition);
                // The view centre is the middle of that cell.
                PointF centre = scan.Centre();
                Assert.Equal(5.5, centre.X, 1);
                Assert.Equal(12.5, centre.Y, 1);
                // The reading is the ramp at cell (5, 12): 1 + 0.5 + 0.12 = 1.62.
                Assert.Equal(Ramp(5, 12), Common.CScanMeasurmentFromPosition, 4);

                // Unlocking gives the view back to the mouse.
                SmallScan.Raise(form, "button23_Click");
                Assert.False(Common.LockOnThisAScan);
                Assert.Equal("Lock A-Scan on these co-ordinates", App.Run(() => form.button23.Text));

                // Fully zoomed out, the move to a position still ends there.
                App.Run(() => form.trackBar1.Value = form.trackBar1.Minimum);
                SmallScan.Raise(form, "trackBar1_Scroll");
                App.Run(() => ((TextBox)SmallScan.Get(form, "textBoxApply2")).Text = "15");
                // Enter is sent from a worker thread, with Raise still handing the handler to the
                // UI thread, and waited on for 10 s, so a move that never finishes fails the test
                // instead of hanging it.
                bool ended = Task.Run(() => SmallScan.Enter(form, "textBoxApply3_KeyUp")).Wait(10000);
                Common.CScan_AnimationInProgress = false;   // frees the window if the move never ends
                Assert.True(ended);
                Assert.Equal(new PointF(15, 12), scan.View.tempCScanMouseOverPosition);
                SmallScan.Raise(form, "button2_Click");
            }
        }

        [Fact]
        public void GoToAPositionTakesTheShownUnit()
        {
            using (var scan = new SmallScan(40, 60, Ramp))
            {
                // Imperial units are switched on inside try/finally so a failure cannot leave the
                // window in inches.
                MDIParent1 main = App.Main;
                App.Run(() => main.ToggleImperial());
                try
                {
                    // 0.5 and 1 are read as inches: 0.5 * 25.4 = 12.7 mm and 1 * 25.4 = 25.4 mm,
                    // both inside the 40 x 60 scan.
                    App.Run(() => { ((TextBox)SmallScan.Get(scan.Form, "textBoxApply2")).Text = "0.5"; ((TextBox)SmallScan.Get(scan.Form, "textBoxApply3")).Text = "1"; });
                    SmallScan.Raise(scan.Form, "button4_Click");
                }
                finally { App.Run(() => main.ToggleMetric()); }
                Assert.Equal(new PointF(12.7f, 25.4f), scan.View.tempCScanMouseOverPosition);
            }
        }

        [Fact]
        public void DisplayOptionsFlipTheScanAndRecolourTheBackground()
        {
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                CScanForm form = scan.Form;
                // Flipping rewrites cScanBuffer itself, so column x moves to 19 - x: cell (0, 7)
                // then holds Ramp(19, 7) = 1 + 1.9 + 0.07 = 2.97.
                CheckBox flip = (CheckBox)SmallScan.Get(form, "checkBox12");
                App.Run(() => flip.Checked = true);
                try
                {
                    Assert.True(Common.FlipCScan);
                    Assert.Equal(Ramp(19, 7), AnalyseData.cScanBuffer[0][7 * 20], 4);
                    Assert.Equal(Ramp(19, 7) / 15, scan.Drawn(0, 7), 4);
                }
                finally { App.Run(() => flip.Checked = false); }
                // Unchecking restores the order: (0, 7) is back to Ramp(0, 7) = 1.07.
                Assert.Equal(Ramp(0, 7) / 15, scan.Drawn(0, 7), 4);

                Color background = Common.colorBackground_2D;
                Label label = (Label)SmallScan.Get(form, "label18");
                // The colour answer is armed before label18_Click opens the dialog, which blocks
                // until the timer presses OK.
                SmallScan.AnswerColourDialog(Color.FromArgb(255, 10, 20, 30));
                SmallScan.Raise(form, "label18_Click");
                try
                {
                    Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), Common.colorBackground_2D.ToArgb());
                    Assert.Equal(Common.colorBackground_2D.ToArgb(), App.Run(() => label.BackColor.ToArgb()));
                    Assert.Equal((uint)Common.colorBackground_2D.ToArgb(), (uint)SmallScan.Get(scan.View, "colorBackground_uint"));
                }
                finally
                {
                    // The old colour is put back and SetupColours brings the view's own copy,
                    // colorBackground_uint, into line with it.
                    Common.colorBackground_2D = background;
                    App.Run(() => scan.View.SetupColours());
                }

                CheckBox scale = (CheckBox)SmallScan.Get(form, "checkBox3");
                // The scale option is toggled from whatever it was and back, so the test holds for
                // either saved setting.
                bool shown = App.Run(() => scale.Checked);
                App.Run(() => scale.Checked = !shown);
                Assert.Equal(!shown, Common.CScan_Show_Scale);
                App.Run(() => scale.Checked = shown);
            }
        }

        [Fact]
        public void ChoosingALayerShowsThatGatesMeasurements()
        {
            // Two layers, Ramp and 10 + 0.1x, so layer 1 at (3, 4) is 10.3 and is drawn as 10.3 /
            // 15, about 0.687.
            using (var scan = new SmallScan(20, 30, Ramp, (x, y) => 10 + 0.1f * x))
            {
                CScanForm form = scan.Form;
                ComboBox layers = (ComboBox)SmallScan.Get(form, "comboBoxLayerSelector");
                // Only the gates after the interface are offered as layers.
                Assert.Equal(new object[] { "Gate 1", "Gate 2" }, App.Run(() => layers.Items.Cast<object>().ToArray()));
                App.Run(() => layers.SelectedIndex = 1);

                Assert.Equal(1, Common.CurrentCScanLayer_2D);
                // The selector used during a scan follows the same choice.
                Assert.Equal(1, App.Run(() => ((ComboBox)SmallScan.Get(form, "comboBox_LayerSelectorDuringScan")).SelectedIndex));
                Assert.Equal(10.3f / 15, scan.Drawn(3, 4), 4);

                App.Run(() => layers.SelectedIndex = 0);
                Assert.Equal(Ramp(3, 4) / 15, scan.Drawn(3, 4), 4);
            }
        }

        [Fact]
        public void FiltersFillMissingCellsAndSmoothTheScan()
        {
            // Cell (5, 5) was never measured; (12, 12) stands out by 9.
            using (var scan = new SmallScan(20, 30, (x, y) => x == 5 && y == 5 ? 0 : Ramp(x, y) + (x == 12 && y == 12 ? 9 : 0)))
            {
                // comboBox2 chooses how the unmeasured 0 at (5, 5) is filled: index 1 gives
                // Ramp(4, 4) = 1.44 and index 2 Ramp(6, 6) = 1.66, the values of its two diagonal
                // neighbours.
                ComboBox fill = (ComboBox)SmallScan.Get(scan.Form, "comboBox2");
                App.Run(() => fill.SelectedIndex = 1);
                Assert.Equal(Ramp(4, 4) / 15, scan.Drawn(5, 5), 4);
                App.Run(() => fill.SelectedIndex = 2);
                Assert.Equal(Ramp(6, 6) / 15, scan.Drawn(5, 5), 4);
                // The fill is written to cScanBufferFiltered, which is what gets drawn.
                Assert.Equal(Ramp(6, 6), AnalyseData.cScanBufferFiltered[0][5 * 20 + 5], 4);
                // The measured data itself stays as it was.
                Assert.Equal(0, AnalyseData.cScanBuffer[0][5 * 20 + 5]);
                App.Run(() => fill.SelectedIndex = 0);
                // Index 0 turns filling off, and the cell is drawn as 0 again.
                Assert.Equal(0, scan.Drawn(5, 5));

                // The mean of each cell's neighbourhood: the ramp keeps its values, the outlier
                // is spread over its neighbours.
                App.Run(() => ((ComboBox)SmallScan.Get(scan.Form, "comboBox3")).SelectedIndex = 3);
                // The +1 on both cells means the 9 is spread evenly over nine cells, a 3 x 3 mean:
                // 9 / 9 = 1 for (12, 12) and its neighbour (11, 12). The ramp is linear, so a
                // symmetric mean leaves it unchanged, and (15, 3) lies away from both the outlier
                // and the 0 at (5, 5).
                Assert.Equal((Ramp(12, 12) + 1) / 15, scan.Drawn(12, 12), 4);
                Assert.Equal((Ramp(11, 12) + 1) / 15, scan.Drawn(11, 12), 4);
                Assert.Equal(Ramp(15, 3) / 15, scan.Drawn(15, 3), 4);
                App.Run(() => ((ComboBox)SmallScan.Get(scan.Form, "comboBox3")).SelectedIndex = 0);
                // With smoothing off the outlier is drawn at full height again, Ramp(12, 12) + 9 =
                // 11.32.
                Assert.Equal((Ramp(12, 12) + 9) / 15, scan.Drawn(12, 12), 4);
            }
        }

        /// <summary>
        /// A saved A-scan file: header (version 8, record length, display length), then one record
        /// per cell in the order the crawler scanned them (every other row right to left). Record r
        /// has its echo at sample 100 + r.
        /// </summary>
        static string WriteAScanFile(int cells)
        {
            // Each record is setBufferSize bytes and record r marks sample 100 + r, so
            // setBufferSize must exceed 100 + cells - 1 (699 for the 600 cells used below) or the
            // write throws IndexOutOfRangeException.
            int samples = CommonDevices.UTDevice.setBufferSize;
            // The path is fixed, so each call overwrites the file the last one wrote.
            string file = Path.Combine(Path.GetTempPath(), "TALTEREX.Tests-view.AScan");
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                // BinaryWriter writes each header value as a 4-byte little-endian int.
                writer.Write(8);
                writer.Write(samples);
                writer.Write((int)UT.UT.Resolution_Display);
                for (int r = 0; r < cells; r++)
                {
                    // All other samples are 128 and only sample 100 + r is 250, so the index of
                    // the single 250 tells which record was read.
                    byte[] record = Enumerable.Repeat((byte)128, samples).ToArray();
                    record[100 + r] = 250;
                    writer.Write(record);
                }
            }
            return file;
        }

        [Fact]
        public void TheAScanUnderTheMouseIsShownAndCanBeLocked()
        {
            // As on any start after the first, the default settings have been saved once.
            App.Run(() => { new SaveDefaultSettings().SaveSettings(); new SaveDefaultSettings().LoadSettings(); });
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                DrawCscan view = scan.Form.drawCscan1;
                // One record per cell: 20 * 30 = 600.
                Common.SaveAScanData_TempFile = WriteAScanFile(20 * 30);
                // MouseEnter is raised first, as a real pointer would, before the moves.
                SmallScan.Raise(view, "DrawCscan_MouseEnter");
                foreach (Point pointer in new[] { new Point(200, 150), new Point(260, 120) })
                {
                    SmallScan.Mouse(view, "DrawCscan_MouseMove", pointer.X, pointer.Y, MouseButtons.None);
                    PointF position = scan.View.tempCScanMouseOverPosition;
                    // The hover position is rounded to the nearest cell and must fall inside the
                    // 20 x 30 grid.
                    int x = (int)Math.Round(position.X), y = (int)Math.Round(position.Y);
                    Assert.InRange(x, 0, 19);
                    Assert.InRange(y, 0, 29);
                    Assert.True(Common.CScanMeasurmentFromPosition_ISVALID);
                    Assert.Equal(Ramp(x, y), Common.CScanMeasurmentFromPosition, 4);
                    // Records follow the scan's serpentine order: for (5, 3) the record is 3 * 20
                    // + 19 - 5 = 74, so the 250 sits at sample 174.
                    int record = y % 2 == 0 ? y * 20 + x : y * 20 + 19 - x;
                    Assert.Equal(100 + record, Array.IndexOf(Common.tempAscanData, (byte)250));
                    // The A-scan form is given UT.UT.Resolution_Display samples, the display
                    // length written in the header.
                    Assert.Equal((int)UT.UT.Resolution_Display, App.Run(() => App.Main.ChildForm_AScanForm.DrawAscan1.Data.Length));
                }

                // Locked, the A-scan no longer follows the mouse.
                SmallScan.Raise(view, "lockOnThisAScanToolStripMenuItem_Click");
                Assert.True(Common.LockOnThisAScan);
                Assert.Equal("UNLOCK A-Scan", App.Run(() => view.lockOnThisAScanToolStripMenuItem.Text));
                // Assert.Equal on byte arrays compares their contents, so the A-scan shown must
                // stay unchanged, not just remain the same array.
                PointF locked = scan.View.tempCScanMouseOverPosition;
                byte[] shown = Common.tempAscanData;
                SmallScan.Mouse(view, "DrawCscan_MouseMove", 120, 60, MouseButtons.None);
                Assert.Equal(locked, scan.View.tempCScanMouseOverPosition);
                Assert.Equal(shown, Common.tempAscanData);

                SmallScan.Raise(view, "lockOnThisAScanToolStripMenuItem_Click");
                Assert.False(Common.LockOnThisAScan);
                SmallScan.Mouse(view, "DrawCscan_MouseMove", 120, 60, MouseButtons.None);
                // Once unlocked, the move to (120, 60) takes the hover position with it again.
                Assert.NotEqual(locked, scan.View.tempCScanMouseOverPosition);
                File.Delete(Common.SaveAScanData_TempFile);
            }
        }

        [Fact]
        public void OutsideTheScanThereIsNoReading()
        {
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                SmallScan.Raise(scan.Form.drawCscan1, "DrawCscan_MouseEnter");
                // Pixel (5, 5) lies outside the scan: the position's X is negative and no reading
                // is valid.
                SmallScan.Mouse(scan.Form.drawCscan1, "DrawCscan_MouseMove", 5, 5, MouseButtons.None);
                Assert.True(scan.View.tempCScanMouseOverPosition.X < 0);
                Assert.False(Common.CScanMeasurmentFromPosition_ISVALID);
                Assert.Equal(0, Common.CScanMeasurmentFromPosition);
            }
        }

        [Fact]
        public void TheBScanShowsTheRowUnderTheMouse()
        {
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                CScanForm form = scan.Form;
                CheckBox show = (CheckBox)SmallScan.Get(form, "checkBox1");
                // The B-scan is shown only for this test; the finally below hides it whatever the
                // asserts do.
                App.Run(() => show.Checked = true);
                try
                {
                    Assert.True(Common.Show_BScan);
                    SmallScan.Raise(form.drawCscan1, "DrawCscan_MouseEnter");
                    // The B-scan of a frame is drawn before the frame reads the pointer, so it shows
                    // the row from the next frame on.
                    SmallScan.Mouse(form.drawCscan1, "DrawCscan_MouseMove", 200, 150, MouseButtons.None);
                    SmallScan.Mouse(form.drawCscan1, "DrawCscan_MouseMove", 200, 150, MouseButtons.None);
                    // The row is taken from the pointer position the view recorded, not worked out
                    // from the pixel.
                    int row = (int)Common.CScanMousePosition_Y;

                    // Across the scan: one column per cell, filled up to the cell's share of the
                    // colour range.
                    Texture profile = (Texture)SmallScan.Get(scan.View, "xBScanTex");
                    // xBScanTex is read as float[height, 20], one column per scan cell.
                    float[,] texels = App.Run(() =>
                    {
                        SurfaceDescription size = profile.GetLevelDescription(0);
                        var data = (float[,])profile.LockRectangle(typeof(float), 0, LockFlags.None, size.Height, size.Width);
                        profile.UnlockRectangle(0);
                        return data;
                    });
                    int height = texels.GetLength(0);
                    Assert.Equal(20, texels.GetLength(1));
                    for (int x = 0; x < 20; x++)
                    {
                        int filled = Enumerable.Range(0, height).Count(r => texels[r, x] != 0);
                        // A column holds value / 15 of the height, truncated, plus one texel, and
                        // its first row holds value / 15 * 256. For Ramp(0, 10) = 1.1 and a height
                        // of 100: 1.1 / 15 * 100 = 7.33, so 8 texels are non-zero and texel [0, 0]
                        // is 18.77.
                        Assert.Equal((int)(Ramp(x, row) / 15 * height) + 1, filled);
                        Assert.Equal(Ramp(x, row) / 15 * 256, texels[0, x], 2);
                    }

                    // The depth (rainbow) B-scan needs the loaded scan's A-scan file: without one
                    // its note is shown instead.
                    Common.SaveAScanData_Loaded = Path.Combine(Path.GetTempPath(), "TALTEREX.Tests-none.AScan");
                    // radioButton5 lies on a tab page that is opened first, as a user would.
                    SmallScan.ShowTab(form, "_2D_BScan_Tab");
                    App.Run(() => ((RadioButton)SmallScan.Get(form, "radioButton5")).Checked = true);
                    Assert.False(Common.Show_BScan_Rainbow);
                    Assert.True(App.Run(() => ((Panel)SmallScan.Get(form, "panel10")).Visible));
                }
                finally
                {
                    // Back to radioButton1 with the B-scan hidden, so later tests start from the
                    // plain 2D view.
                    App.Run(() => { ((RadioButton)SmallScan.Get(form, "radioButton1")).Checked = true; show.Checked = false; });
                }
            }
        }

        [Fact]
        public void TheAreaChosenFor3DIsBuiltFromTheData()
        {
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                CScanForm form = scan.Form;
                App.Run(() => ((ComboBox)SmallScan.Get(form, "comboBox1")).SelectedIndex = 0);
                // button6_Click_1 starts the 3D area selection; the drag's mouse-up ends it and
                // sets Selected3DAreaRectangle.
                SmallScan.Raise(form, "button6_Click_1");
                Assert.Equal("Cancel area selection", App.Run(() => ((Button)SmallScan.Get(form, "button6")).Text));
                SmallScan.Drag(form.drawCscan1, new Point(100, 250), new Point(300, 100));

                Rectangle area = Common.Selected3DAreaRectangle;
                Assert.True(area.Width > 2 && area.Height > 2);
                Assert.False(Common.SelectArea);
                Assert.Equal("Select area for 3D", App.Run(() => ((Button)SmallScan.Get(form, "button6")).Text));

                // A corner of the surface stands at the average of the four cells around it.
                Func<float> corner = () =>
                {
                    // The test takes 2 * Width + 1 vertices per row, so index (2 * Width + 1) + 1
                    // is the second vertex of the second row, the corner shared by cells (X, Y),
                    // (X + 1, Y), (X, Y + 1) and (X + 1, Y + 1).
                    var vertices = (CustomVertex.PositionColored[])SmallScan.Get(form.drawCscan3D1.d3d, "Surface_verts");
                    return vertices[(2 * area.Width + 1) + 1].Z;
                };
                // For an area at (5, 10): (1.6 + 1.7 + 1.61 + 1.71) / 4 = 1.655.
                float average = (Ramp(area.X, area.Y) + Ramp(area.X + 1, area.Y) + Ramp(area.X, area.Y + 1) + Ramp(area.X + 1, area.Y + 1)) / 4;
                Assert.Equal(average, corner(), 4);

                // Extruded twice as high.
                var extrude = (ScrollControl)SmallScan.Get(form, "scrollControl_ExtrudeFactor");
                // Typing 2 and pressing Enter sets the extrusion; the trackbar shows it times 10,
                // so 20, and every height doubles.
                App.Run(() => extrude.textBoxApply1.Text = "2");
                try
                {
                    SmallScan.Enter(form, "scrollControl_ExtrudeFactor_OnTextBoxKeyUp");
                    Assert.Equal(20, App.Run(() => extrude.trackBar1.Value));
                    Assert.Equal(2 * average, corner(), 4);
                }
                finally { SmallScan.Raise(form, "button18_Click"); }
                // button18 resets the extrusion in finally, so the factor is back to 1 even after
                // a failed assertion.
                Assert.Equal(1, Common.ExtrudeFactor);

                // A right drag turns the view (50 pixels a radian), a left drag moves it.
                DrawCscan3D view3D = form.drawCscan3D1;
                // theta, phi and d3d.X are saved so the drags below can be measured against them.
                float theta = view3D.d3d.theta, phi = view3D.d3d.phi, across = view3D.d3d.X;
                SmallScan.Mouse(view3D, "DrawCscan_MouseDown", 100, 100, MouseButtons.Right);
                SmallScan.Mouse(view3D, "DrawCscan_MouseMove", 125, 110, MouseButtons.Right);
                SmallScan.Mouse(view3D, "DrawCscan_MouseUp", 125, 110, MouseButtons.Right);
                // The right drag of 25 across and 10 down subtracts 25 / 50 = 0.5 from phi and 10
                // / 50 = 0.2 from theta.
                Assert.Equal(theta - 0.2f, view3D.d3d.theta, 4);
                Assert.Equal(phi - 0.5f, view3D.d3d.phi, 4);
                SmallScan.Mouse(view3D, "DrawCscan_MouseDown", 100, 100);
                SmallScan.Mouse(view3D, "DrawCscan_MouseMove", 140, 100);
                SmallScan.Mouse(view3D, "DrawCscan_MouseUp", 140, 100);
                Assert.NotEqual(across, view3D.d3d.X);

                // The animation keeps turning it until stopped.
                SmallScan.Raise(form, "button8_Click_1");
                phi = view3D.d3d.phi;
                App.Pump(100);
                SmallScan.Raise(form, "button8_Click_1");
                Assert.NotEqual(phi, view3D.d3d.phi);
                Assert.False(Common.CScan_AnimationInProgress);

                // The camera goes back to its start.
                form.drawCscan3D1.d3d.radius = 123;
                SmallScan.Raise(form, "button15_Click");
                Assert.Equal(400, form.drawCscan3D1.d3d.radius);
                Assert.Equal(400, App.Run(() => form.trackBar3.Value));
            }
        }

        [Fact]
        public void LayoutsShow2D3DOrBoth()
        {
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                CScanForm form = scan.Form;
                // The layout is set back to 2D alone in finally, so later tests start from it.
                Control splitter = (Control)SmallScan.Get(form, "Splitter");
                try
                {
                    App.Run(() => ((RadioButton)SmallScan.Get(form, "Visual3DMaximize_radioButton")).Checked = true);
                    // App.Pump gives the layout a turn before the sizes are read.
                    App.Pump(100);
                    Assert.Equal(Common.CScanViewMode._3D, Common.CscanViewModeCurrent);
                    Assert.False(App.Run(() => form.drawCscan1.Visible));
                    // Alone, the 3D view takes the form's width less 1.
                    Assert.True(App.Run(() => form.drawCscan3D1.Visible && form.drawCscan3D1.Width == form.Width - 1));

                    App.Run(() => ((RadioButton)SmallScan.Get(form, "Visual2D_3D_Maximize_radioButton")).Checked = true);
                    App.Pump(100);
                    Assert.Equal(Common.CScanViewMode._2D_and_3D, Common.CscanViewModeCurrent);
                    Assert.True(App.Run(() => form.drawCscan1.Visible && form.drawCscan3D1.Visible && splitter.Visible));
                    // Side by side, the 2D view ends where the splitter starts and the 3D view
                    // starts where the splitter ends.
                    Assert.Equal(App.Run(() => splitter.Left), App.Run(() => form.drawCscan1.Width));
                    Assert.Equal(App.Run(() => splitter.Right), App.Run(() => form.drawCscan3D1.Left));

                    // The splitter dragged to the left gives the 3D view the room.
                    SmallScan.Mouse(form, "Splitter_MouseDown", 5, 100);
                    // The splitter is moved between its MouseDown and MouseUp, as a drag would
                    // move it; after MouseUp both views are laid out around it.
                    App.Run(() => splitter.Left = 200);
                    SmallScan.Mouse(form, "Splitter_MouseUp", 5, 100);
                    App.Pump(100);
                    Assert.Equal(200, App.Run(() => form.drawCscan1.Width));
                    Assert.Equal(200 + App.Run(() => splitter.Width), App.Run(() => form.drawCscan3D1.Left));
                    // The 3D view fills from the splitter's right edge to the form's width less 2.
                    Assert.Equal(App.Run(() => form.Width - splitter.Right - 2), App.Run(() => form.drawCscan3D1.Width));

                    App.Run(() => ((RadioButton)SmallScan.Get(form, "Visual2DMaximize_radioButton")).Checked = true);
                    App.Pump(100);
                    Assert.Equal(Common.CScanViewMode._2D, Common.CscanViewModeCurrent);
                    Assert.False(App.Run(() => form.drawCscan3D1.Visible || splitter.Visible));
                    // The 2D view alone takes the form's width less 3.
                    Assert.Equal(App.Run(() => form.Width - 3), App.Run(() => form.drawCscan1.Width));
                }
                finally
                {
                    App.Run(() => ((RadioButton)SmallScan.Get(form, "Visual2DMaximize_radioButton")).Checked = true);
                }
            }
        }

        [Fact]
        public void MeasureLinesAreAddedAndCleared()
        {
            using (var scan = new SmallScan(20, 30, Ramp))
            {
                CScanForm form = scan.Form;
                Button add = (Button)SmallScan.Get(form, "button26");
                // button26 starts a line selection; the drag's mouse-up ends it and adds the line.
                SmallScan.Raise(form, "button26_Click");
                Assert.True(Common.SelectLine);
                Assert.Equal("Cancel selection", App.Run(() => add.Text));

                // The expected ends are converted from the same pixels before the drag, then
                // truncated to whole millimetres as the stored Points are.
                PointF start = App.Run(() => scan.View.XYPositionFromMouse(new PointF(100, 200), false));
                PointF end = App.Run(() => scan.View.XYPositionFromMouse(new PointF(250, 120), false));
                SmallScan.Drag(form.drawCscan1, new Point(100, 200), new Point(250, 120));

                Assert.False(Common.SelectLine);
                Assert.Equal("Add Line", App.Run(() => add.Text));
                Assert.Equal(new Point((int)start.X, (int)start.Y), Common.LineStart_List.Last());
                Assert.Equal(new Point((int)end.X, (int)end.Y), Common.LineEnd_List.Last());

                // button27 clears the start and end lists together.
                SmallScan.Raise(form, "button27_Click");
                Assert.Empty(Common.LineStart_List);
                Assert.Empty(Common.LineEnd_List);
            }
        }
    }
}
