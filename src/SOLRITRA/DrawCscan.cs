/*
 * Hosts the 2D C-scan: paints and resizes are passed to the DirectXCscan renderer, and left-button
 * drags become a line selection, an area selection or a scroll of the view. The action is chosen
 * at mouse-down, followed in MouseMove and finished at MouseUp. State is shared with the renderer
 * and the C-scan form through Common flags such as RefreshCScan, ResetSurfacesAndGrid,
 * LockOnThisAScan and the MouseDownFor… flags. A finished area selection either becomes the 3D
 * area or yields min/max/average statistics, which go to the form's list boxes and the clipboard
 * text. The right-click menu locks the A-scan, zooms, resets the scroll or moves the hardware to
 * the clicked point.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TALTEREX;


namespace SOLRITRA
{
    /// <summary>
    /// The 2D C-scan view. Drawing, the position read-out under the cursor and the A-scan shown for
    /// it are done by d3devCScan (DirectXCscan); this control hands it the paints, resizes and mouse
    /// input, and does the selections, scrolling and zooming the mouse asks for.
    /// </summary>
    public class DrawCscan : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Created in the constructor only after InitializeComponent, so handlers that can fire
        /// earlier test it for null before use.
        /// </summary>
        public DirectXCscan d3devCScan;
        public ReDrawDelegate Invoke_Redraw;
        /// <summary>
        /// True between a left mouse-down that starts a drag scroll and its mouse-up.
        /// </summary>
        private bool ScrollDrag;
        /// <summary>
        /// Control-space point of the last drag step; each MouseMove adds the difference to the
        /// scroll offsets and then replaces it.
        /// </summary>
        private Point PrevMousePosition;
        /// <summary>
        /// Scan position (mm) where the current area selection began.
        /// </summary>
        private PointF AreaSelectionStart;

        /// <summary>
        /// The order matters: Common.DrawCscan is set last, and the Paint handler returns while it
        /// is false, so no frame is rendered before the renderer has been initialised on this
        /// control.
        /// </summary>
        public DrawCscan()
        {
            // With UserPaint, skipping the background erase keeps WinForms from clearing the
            // surface the renderer draws on.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Resizing does not repaint on its own; the resize handler restarts the device instead.
            SetStyle(ControlStyles.ResizeRedraw, false);
            SetStyle(ControlStyles.UserPaint, true);
            InitializeComponent();

            // Kept as a delegate so the scan thread can ask for a redraw.
            Invoke_Redraw = new ReDrawDelegate(RefreshDraw);
            d3devCScan = new DirectXCscan();
            d3devCScan.InitializeCScanDirectX(this);
            Common.DrawCscan = true;
        }

        #region Drawing
        /// <summary>
        /// Control.InvokePaint raises Paint at once, not queued like Invalidate, and passes null
        /// arguments; DrawCscan_Paint never reads its PaintEventArgs, so the null is harmless.
        /// </summary>
        public void InvokePaint()
        {
            base.InvokePaint(this, null);
        }

        /// <summary>
        /// Draws again without rebuilding the surfaces; FullRefresh recolours the whole C-scan.
        /// </summary>
        public void ReDraw_Only(bool FullRefresh)
        {
            // Without FullRefresh the frame reuses the textures already coloured.
            if (FullRefresh)
            {
                Common.RefreshCScan = true;
            }
            InvokePaint();
        }

        /// <summary>
        /// Rebuilds the surfaces first when ResetSurfacesAndGrid asks for it (zoom, new layout), then
        /// draws. A non-empty LockedPosition is kept as the point of a locked A-scan.
        /// </summary>
        public void RefreshDraw(bool TextureOnlyRefresh, PointF LockedPosition)
        {
            // The flag is cleared after the rebuild so the next call does not rebuild again. A
            // LockedPosition of exactly (0, 0) counts as IsEmpty and is not reapplied.
            ResetCScanGrid(TextureOnlyRefresh);
            Common.ResetSurfacesAndGrid = false;
            if (Common.LockOnThisAScan && !LockedPosition.IsEmpty)
            {
                d3devCScan.tempCScanMouseOverPosition = LockedPosition;
            }
            InvokePaint();
        }

        /// <summary>
        /// Rebuilds the grid, scale and B-scan surfaces for the current size and zoom, when
        /// ResetSurfacesAndGrid is set.
        /// </summary>
        public void ResetCScanGrid(bool TextureOnlyRefresh)
        {
            // Does nothing unless ResetSurfacesAndGrid is set; Common.ZoomChangePosition is passed
            // so the rebuild can keep that point in place.
            if (Common.ResetSurfacesAndGrid)
            {
                // New textures are blank, so they are coloured again unless a drag keeps the old ones.
                if (!Common.MouseDownForCscanScolling)
                {
                    Common.RefreshCScan = true;
                }
                d3devCScan.resetSurfaces(this, Common.ZoomChangePosition, TextureOnlyRefresh);
            }
        }

        /// <summary>
        /// Marks the whole C-scan for recolouring before the renderer resets, then paints at once.
        /// </summary>
        public void ResetDrawing()
        {
            Common.RefreshCScan = true;
            d3devCScan.ResetDrawing();
            InvokePaint();
        }

        /// <summary>
        /// Recomputes the coordinates from the reset offsets, the same call a drag makes after each
        /// step. It does not repaint; the menu handler redraws afterwards.
        /// </summary>
        public void ResetScrollPosition()
        {
            d3devCScan.ResetScrollPosition();
            d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
        }

        /// <summary>
        /// Back to zoom 1 and no vertical compression, e.g. for a newly loaded scan.
        /// </summary>
        public void ResetGridSize()
        {
            // zoomFactor and YCompressionFactor are set before setupGraphElements so the elements
            // are laid out with the new values. The form's zoom track bar is put to 100 to match,
            // and its labels refreshed. No repaint happens here.
            d3devCScan.zoomFactor = 1;
            d3devCScan.YCompressionFactor = 1;
            d3devCScan.setupGraphElements();
            CScanForm form = Program.ParentForm.ChildForm_CScanForm;
            if (form != null)
            {
                form.trackBar1.Value = 100;
                form.Label_ZoomUpdate();
                form.Label_YCompressionUpdate();
            }
        }

        /// <summary>
        /// Takes up new scan settings: the drawing starts again from the first line.
        /// </summary>
        public void ApplySettings()
        {
            d3devCScan.PrevYPosition = 0;
            Common.RefreshCScan = true;
            d3devCScan.ResetDrawing();
        }

        /// <summary>
        /// Returns in the designer, before the renderer exists, and while Common.DrawCscan is
        /// false.
        /// </summary>
        private void DrawCscan_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (DesignMode || d3devCScan == null || !Common.DrawCscan)
                return;
            try
            {
                d3devCScan.Render();
            }
            catch (Exception) { }
        }

        private void DrawCscan_Resize(object sender, EventArgs e)
        {
            // During initialisation, window resizes and captures the owner lays the view out itself.
            if (d3devCScan == null || Common.GetDataFlag)
                return;
            d3devCScan.RestartDirectX(false);
        }
        #endregion

        #region Position and A-scan lock
        /// <summary>
        /// Shows the read-out and the A-scan at a scan position (mm).
        /// </summary>
        public void UpdateCScanPosition(PointF PositionInMM)
        {
            // Both the renderer's cursor position and Common.Rainbow_PositionInMM take the point.
            // The 3D view follows only when linked movement is on and the form is open. The A-scan
            // is shown before the synchronous paint, so the frame already has it.
            d3devCScan.tempCScanMouseOverPosition = PositionInMM;
            Common.Rainbow_PositionInMM = PositionInMM;
            if (Common.Link2DAnd3DMovment && Program.ParentForm.ChildForm_CScanForm != null)
            {
                Program.ParentForm.ChildForm_CScanForm.MoveToPositionIn3D(PositionInMM.X, PositionInMM.Y);
            }
            d3devCScan.showAScan(PositionInMM, true);
            InvokePaint();
        }

        /// <summary>
        /// Locks the A-scan on a scan position (mm) and centres the view on it, where the locked
        /// cross-hair is drawn.
        /// </summary>
        public void LockAScan(float X, float Y, bool ShowAScan, bool ReDraw)
        {
            // Only the flag is set here; the menu and button texts are changed by
            // ChangeAScanLockSetting, which the menu handler calls first.
            PointF Position = new PointF(X, Y);
            Common.LockOnThisAScan = true;
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                Program.ParentForm.ChildForm_CScanForm.GotoPosition(X, Y);
            }
            d3devCScan.tempCScanMouseOverPosition = Position;
            Common.Rainbow_PositionInMM = Position;
            if (ShowAScan)
            {
                d3devCScan.showAScan(Position, true);
            }
            if (ReDraw)
            {
                ReDraw_Only(false);
            }
        }

        /// <summary>
        /// Sets the A-scan lock and everything that shows it: this menu and the lock buttons of the
        /// C-scan form.
        /// </summary>
        public void ChangeAScanLockSetting(bool LockOn, bool ReDraw)
        {
            // While locked, zoom-to-fit and reset-scroll are disabled and MouseDown starts no drag
            // scroll. Unlocking also drops the centre guide line and any scroll state left over.
            Common.LockOnThisAScan = LockOn;
            lockOnThisAScanToolStripMenuItem.Checked = LockOn;
            lockOnThisAScanToolStripMenuItem.Text = LockOn ? "UNLOCK A-Scan" : "LOCK on this A-Scan";
            zoomToFitToolStripMenuItem.Enabled = !LockOn;
            resetScrollPositionToolStripMenuItem.Enabled = !LockOn;
            if (!LockOn)
            {
                Common.DrawCScanCentreGuideLine = false;
                Common.MouseDownForCscanScolling = false;
            }
            CScanForm form = Program.ParentForm.ChildForm_CScanForm;
            if (form != null)
            {
                form.button23.Text = LockOn ? "UNLOCK A-Scan" : "Lock A-Scan on these co-ordinates";
                form.button24.Text = LockOn ? "UNLOCK A-Scan" : "Lock current A-Scan position";
                form.button25.Enabled = !LockOn;
            }
            if (ReDraw)
            {
                ReDraw_Only(false);
            }
        }

        public void moveRMSandScanHeadToThisPosition_Enable(bool Enable)
        {
            // The item starts disabled in InitializeComponent and stays so until this is called
            // with true.
            moveRMSandScanHeadToThisPositionToolStripMenuItem.Enabled = Enable;
        }
        #endregion

        #region Statistics
        public void CalculateGlobalStatistics()
        {
            Common.AreaStatisticsMode = StatisticsMode.Global;
            // End cell is the last column and row, counts truncated. Example: CScanWidth 1000 and
            // CScan_SaveEveryPosition 2 give 500 columns, so X 499; CScanLength 300 with increment
            // 1 gives Y 299.
            Point End = new Point((int)(Common.CScanWidth / Common.CScan_SaveEveryPosition) - 1, (int)(Common.CScanLength / Common.CScan_VerticalIncrement) - 1);
            GenerateStatistics(new Point(0, 0), End, true);
        }

        public void CalculateAreaStatistics(bool ShowResults)
        {
            Common.AreaStatisticsMode = StatisticsMode.Area;
            GenerateStatistics(Common.AreaRectangle_Start, Common.AreaRectangle_End, ShowResults);
        }

        /// <summary>
        /// Width and height (mm) of the area the statistics were taken from.
        /// </summary>
        public void GetAreaHeightWidth(ref float AreaWidth, ref float AreaHeight)
        {
            // Math.Abs makes the result the same whichever corner holds the larger value.
            AreaWidth = Math.Abs(Common.AreaStatistics.AreaCoordinates_BR.X - Common.AreaStatistics.AreaCoordinates_TL.X);
            AreaHeight = Math.Abs(Common.AreaStatistics.AreaCoordinates_TL.Y - Common.AreaStatistics.AreaCoordinates_BR.Y);
        }

        /// <summary>
        /// Takes the statistics of the shown layer between two cells (column, row), keeps them in
        /// Common.AreaStatistics, and, when asked, lists them on the C-scan form and in the
        /// clipboard text.
        /// </summary>
        private void GenerateStatistics(Point Start, Point End, bool ShowResults)
        {
            // The filtered buffer is used when present. When there is no buffer or the layer index
            // is past its end, nothing changes: Common.AreaStatistics keeps the previous results
            // and nothing is shown.
            float[][] Buffer = AnalyseData.cScanBufferFiltered ?? AnalyseData.cScanBuffer;
            if (Buffer == null || Common.CurrentCScanLayer_2D >= Buffer.Length)
                return;
            float[] Layer = Buffer[Common.CurrentCScanLayer_2D];
            AreaStatistics Stats = new AreaStatistics();
            Stats.GenerateStatistics(ref Layer, Start, End, Common.CScanWidth / Common.CScan_SaveEveryPosition, Common.CScanLength / Common.CScan_VerticalIncrement);

            // The results are copied into Common.AreaStatistics, which ShowStatistics and
            // GetAreaHeightWidth read back.
            Common.AreaStatistics.Minimum = Stats.MinimumValues;
            Common.AreaStatistics.Maximum = Stats.MaximumValues;
            Common.AreaStatistics.Average = Stats.AverageValue;
            Common.AreaStatistics.AreaCoordinates_TL = Stats.AreaCoordinates_TL;
            Common.AreaStatistics.AreaCoordinates_BR = Stats.AreaCoordinates_BR;

            if (ShowResults)
            {
                ShowStatistics();
            }
        }

        private void ShowStatistics()
        {
            CScanForm form = Program.ParentForm.ChildForm_CScanForm;
            // The text is built even with the form closed, so the clipboard text gets the results
            // either way.
            string Text = (Common.AreaStatisticsMode == StatisticsMode.Area ? "Area" : "Global") + " statistics" + Common.CrLf;
            if (form != null)
            {
                form.ClearStatisticsInformation();
                // Each list box header shows how many points follow it.
                form.listBoxMinimum.Items.Add("Minimum (" + Common.AreaStatistics.Minimum.Count + ")");
                form.listBoxMaximum.Items.Add("Maximum (" + Common.AreaStatistics.Maximum.Count + ")");
            }
            foreach (Common.defect Point in Common.AreaStatistics.Minimum)
            {
                Text += "Minimum\t" + StatisticsLine(Point) + Common.CrLf;
                if (form != null) form.listBoxMinimum.Items.Add(StatisticsLine(Point));
            }
            foreach (Common.defect Point in Common.AreaStatistics.Maximum)
            {
                Text += "Maximum\t" + StatisticsLine(Point) + Common.CrLf;
                if (form != null) form.listBoxMaximum.Items.Add(StatisticsLine(Point));
            }
            float AreaWidth = 0, AreaHeight = 0;
            GetAreaHeightWidth(ref AreaWidth, ref AreaHeight);
            // "Area from" pairs the top-left X with the bottom-right Y; the size comes from
            // GetAreaHeightWidth.
            string[] Other = new string[]
            {
                "Average\t" + ValueText(Common.AreaStatistics.Average.Value),
                "Area from\t" + PositionText(Common.AreaStatistics.AreaCoordinates_TL.X, Common.AreaStatistics.AreaCoordinates_BR.Y),
                "Area size\t" + PositionText(AreaWidth, AreaHeight)
            };
            foreach (string Line in Other)
            {
                Text += Line + Common.CrLf;
                if (form != null) form.listBoxOtherStatistics.Items.Add(Line);
            }
            // Holds the same lines as the list boxes, tab-separated and ending each line with
            // Common.CrLf.
            Common.ClipboardText_Statistics = Text;
        }

        private string StatisticsLine(Common.defect Point)
        {
            // One line per point: the value, a tab, then the position.
            return ValueText(Point.Value) + "\t" + PositionText(Point.X, Point.Y);
        }

        /// <summary>
        /// Amplitude layers hold percentages, the others a measurement in the display unit.
        /// </summary>
        private string ValueText(float Value)
        {
            // GateList is read one place past the layer index, so layer 2 is judged by
            // GateList[3]. Math.Round rounds midpoints to even: 47.6 gives "48 %", 46.5 gives "46
            // %".
            if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
            {
                return Math.Round(Value, 0).ToString() + " %";
            }
            return Utilities.DisplayMesurment((decimal)Value, true, false).ToString() + " " + Common.MeasurmentCurrentString;
        }

        private string PositionText(float X, float Y)
        {
            // Both coordinates go through the same display conversion, with a single unit suffix
            // at the end.
            return "X: " + Utilities.DisplayMesurment((decimal)X, true, false).ToString() + ", Y: " + Utilities.DisplayMesurment((decimal)Y, true, false).ToString() + " " + Common.MeasurmentCurrentString;
        }
        #endregion

        #region Mouse
        /// <summary>
        /// Scan position (mm) under a point of the control.
        /// </summary>
        private PointF PositionFromMouse(Point pt)
        {
            // The point is passed as a PointF in control pixels; the renderer turns it into mm.
            return d3devCScan.XYPositionFromMouse(new PointF(pt.X, pt.Y), false);
        }

        /// <summary>
        /// Data cell (column, row) of a scan position, kept inside the scan.
        /// </summary>
        private Point CellFromPosition(PointF PositionInMM)
        {
            // Positions are divided by the cell size, truncated, and clamped to the grid. Example:
            // cell size 2 × 1 on a 500 × 300 grid: (123.7, 400) gives X 61 and Y 400, clamped to
            // 299; a negative position clamps to 0.
            int Columns = (int)(Common.CScanWidth / Common.CScan_SaveEveryPosition);
            int Rows = (int)(Common.CScanLength / Common.CScan_VerticalIncrement);
            int X = (int)(PositionInMM.X / Common.CScan_SaveEveryPosition);
            int Y = (int)(PositionInMM.Y / Common.CScan_VerticalIncrement);
            return new Point(Math.Max(0, Math.Min(Columns - 1, X)), Math.Max(0, Math.Min(Rows - 1, Y)));
        }

        /// <summary>
        /// Left-button priority is line selection, then area selection, then drag scroll.
        /// Selections need no scan running; scrolling needs no A-scan lock. The right button only
        /// records its state, since the menu opens in MouseClick; other buttons are ignored.
        /// </summary>
        private void DrawCscan_MouseDown(object sender, MouseEventArgs e)
        {
            if (Common.LoadingWindowStates || d3devCScan == null)
                return;
            if (e.Button == MouseButtons.Right)
            {
                Common.MouseDownRightButton = true;
                return;
            }
            if (e.Button != MouseButtons.Left)
                return;

            if (Common.SelectLine && !Common.DoScan)
            {
                Common.MouseDownForLineSelection = true;
                PointF Position = PositionFromMouse(e.Location);
                // The start point keeps whole mm only; the fractions are truncated.
                Common.Line_Start = new Point((int)Position.X, (int)Position.Y);
                Common.Line_End = Common.Line_Start;
            }
            else if (Common.SelectArea && !Common.DoScan)
            {
                Common.MouseDownForAreaSelection = true;
                // The pixel rectangle is only for drawing the rubber band; the mm start kept below
                // is what MouseUp turns into cells.
                Common.MouseDownAreaRectangle_Draw = e.Location;
                Common.SelectedAreaRectangle_Draw = new RectangleF(e.X, e.Y, 0, 0);
                AreaSelectionStart = PositionFromMouse(e.Location);
            }
            else if (!Common.LockOnThisAScan)
            {
                // A drag moves the C-scan; its textures are kept until the drag ends.
                ScrollDrag = true;
                Common.MouseDownForCscanScolling = true;
                PrevMousePosition = e.Location;
                // Cursor.Current shows the move cursor during the drag; MouseUp sets it back to
                // the default.
                Cursor.Current = Cursors.NoMove2D;
            }
        }

        private void DrawCscan_MouseMove(object sender, MouseEventArgs e)
        {
            if (Common.StopResetingDirectXDuringInitialisation || Common.LoadingWindowStates || d3devCScan == null)
                return;

            // Recorded on every move, with or without a button, for the renderer's read-out under
            // the cursor.
            Common.CScanMousePosition = new PointF(e.X, e.Y);
            Common.MouseOver2DControl = true;

            if (ScrollDrag)
            {
                // Offsets grow by the pointer movement. Example: moving from (100, 50) to (110,
                // 45) adds 10 to X and -5 to Y. They are then turned back into scan coordinates.
                d3devCScan.XGridOffsetScroll += e.X - PrevMousePosition.X;
                d3devCScan.YGridOffsetScroll += e.Y - PrevMousePosition.Y;
                d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
                PrevMousePosition = e.Location;
            }
            else if (Common.MouseDownForAreaSelection)
            {
                // Normalised so the width and height are never negative. Example: press at (200,
                // 100), move to (150, 130) gives X 150, Y 100, width 50, height 30.
                Common.SelectedAreaRectangle_Draw = new RectangleF(Math.Min(e.X, Common.MouseDownAreaRectangle_Draw.X), Math.Min(e.Y, Common.MouseDownAreaRectangle_Draw.Y),
                    Math.Abs(e.X - Common.MouseDownAreaRectangle_Draw.X), Math.Abs(e.Y - Common.MouseDownAreaRectangle_Draw.Y));
            }
            else if (Common.MouseDownForLineSelection)
            {
                PointF Position = PositionFromMouse(e.Location);
                // Updated on each move so the frame can draw the line as it grows.
                Common.Line_End = new Point((int)Position.X, (int)Position.Y);
            }
            else
            {
                // No drag under way: a resize or another caller's scroll state has ended.
                Common.MouseDownForCscanScolling = false;
            }

            // The frame works out the position under the cursor and shows its A-scan.
            if (!Common.GetDataFlag)
                InvokePaint();
        }

        private void DrawCscan_MouseUp(object sender, MouseEventArgs e)
        {
            // Cleared before the null check so the right-button state never stays set.
            Common.MouseDownRightButton = false;
            if (d3devCScan == null)
                return;
            CScanForm form = Program.ParentForm.ChildForm_CScanForm;

            // Branches are tested in the same order MouseDown set them, so only the action begun
            // there is ended.
            if (ScrollDrag)
            {
                ScrollDrag = false;
                Common.MouseDownForCscanScolling = false;
                // Coordinates are recomputed from the final offsets. The 3D view then moves to the
                // point now at the control centre, and the rainbow axis is asked to update.
                d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
                if (Common.Link2DAnd3DMovment && form != null)
                {
                    form.MoveToPositionIn3D(d3devCScan.XandYfromControlCentre.X, d3devCScan.XandYfromControlCentre.Y);
                }
                Common.RainbowAxis_Trigger = true;
            }
            else if (Common.MouseDownForLineSelection)
            {
                Common.MouseDownForLineSelection = false;
                // The end point comes from the release location, not the last move.
                PointF Position = PositionFromMouse(e.Location);
                Common.Line_End = new Point((int)Position.X, (int)Position.Y);
                if (form != null)
                {
                    form.FinishLineSelection();
                }
            }
            else if (Common.MouseDownForAreaSelection)
            {
                Common.MouseDownForAreaSelection = false;
                // The start cell comes from the mm point kept at press, the end from the release
                // point; CellFromPosition clamps both to the grid.
                Point Start = CellFromPosition(AreaSelectionStart);
                Point End = CellFromPosition(PositionFromMouse(e.Location));
                if (Common.ShowAreaSelection3D)
                {
                    // Area for the 3D view: cells, and the same area in mm for its surroundings.
                    Rectangle Area = new Rectangle(Math.Min(Start.X, End.X), Math.Min(Start.Y, End.Y), Math.Abs(End.X - Start.X) + 1, Math.Abs(End.Y - Start.Y) + 1);
                    // Cells are inclusive, hence the +1. Example: start (10, 20), end (4, 25)
                    // gives X 4, Y 20, width 7, height 6. Only the height is capped at
                    // SelectArea3D_MaxLength.
                    Area.Height = Math.Min(Area.Height, Common.SelectArea3D_MaxLength);
                    Common.Selected3DAreaRectangle = Area;
                    // The same area scaled by the cell sizes and truncated. Example: with
                    // CScan_SaveEveryPosition 2, X 4 and width 7 become 8 and 14.
                    Common.Selected3DAreaRectangleSurroundingObjects = new Rectangle((int)(Area.X * Common.CScan_SaveEveryPosition), (int)(Area.Y * Common.CScan_VerticalIncrement),
                        (int)(Area.Width * Common.CScan_SaveEveryPosition), (int)(Area.Height * Common.CScan_VerticalIncrement));
                    if (form != null)
                    {
                        // This also ends the selection.
                        form.Update3DAndReDraw(true, false);
                    }
                }
                else
                {
                    // The _Previous copies keep this selection alongside the current one.
                    Common.AreaRectangle_Start = Start;
                    Common.AreaRectangle_End = End;
                    Common.AreaRectangle_Start_Previous = Start;
                    Common.AreaRectangle_End_Previous = End;
                    if (form != null)
                    {
                        // Choosing area statistics calculates them; if already chosen they are
                        // calculated here.
                        if (form.radioButton4.Checked)
                            CalculateAreaStatistics(true);
                        else
                            form.radioButton4.Checked = true;
                        // Called whichever radio branch ran, once the statistics are taken.
                        form.FinishAreaSelection();
                    }
                    else
                    {
                        // Without the form the statistics are still computed and the clipboard
                        // text built; only the list boxes are skipped.
                        CalculateAreaStatistics(true);
                    }
                }
            }
            // Repaints to drop the rubber band or show the finished result, except while data is
            // being captured.
            Cursor.Current = Cursors.Default;
            if (!Common.GetDataFlag)
                InvokePaint();
        }

        private void DrawCscan_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Opens at the click point in control coordinates, the same point the menu actions
                // read back from tempCScanMouseOverPosition.
                contextMenuStrip1.Show(this, e.Location);
            }
        }

        private void DrawCscan_MouseEnter(object sender, EventArgs e)
        {
            // No paint here; the next MouseMove paints with the read-out turned on.
            Common.MouseOver2DControl = true;
            if (d3devCScan != null)
                d3devCScan.DrawPositionText = true;
        }

        private void DrawCscan_MouseLeave(object sender, EventArgs e)
        {
            // The repaint clears the read-out at once, as no MouseMove follows a leave.
            Common.MouseOver2DControl = false;
            if (d3devCScan == null)
                return;
            d3devCScan.DrawPositionText = false;
            if (!Common.GetDataFlag)
                InvokePaint();
        }

        /// <summary>
        /// One wheel notch moves the zoom track bar of the C-scan form by 10 and zooms.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Only the sign of Delta counts, so each wheel event moves 10 whatever its size. The
            // value is clamped to the bar's range: 195 + 10 with a maximum of 200 gives 200.
            // Nothing happens while scanning or with no form.
            base.OnMouseWheel(e);
            CScanForm form = Program.ParentForm.ChildForm_CScanForm;
            if (form == null || Common.DoScan || e.Delta == 0)
                return;
            int Value = form.trackBar1.Value + (e.Delta > 0 ? 10 : -10);
            form.trackBar1.Value = Math.Max(form.trackBar1.Minimum, Math.Min(form.trackBar1.Maximum, Value));
            form.Zoom(true, false);
        }
        #endregion

        #region Context menu
        private void lockOnThisAScanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlocking redraws at once. When locking, the position under the cursor is read
            // first. The texts are then changed without a redraw, and LockAScan shows the A-scan
            // and redraws once.
            if (Common.LockOnThisAScan)
            {
                ChangeAScanLockSetting(false, true);
            }
            else
            {
                PointF Position = d3devCScan.tempCScanMouseOverPosition;
                ChangeAScanLockSetting(true, false);
                LockAScan(Position.X, Position.Y, true, true);
            }
        }

        private void selectAreaFor3DToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Without the C-scan form open there is nothing to forward to, and the click does
            // nothing.
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                Program.ParentForm.ChildForm_CScanForm.SelectAreaFor3D();
            }
        }

        private void zoomToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                // Does nothing when the C-scan form is closed; while locked, the item is disabled
                // anyway.
                Program.ParentForm.ChildForm_CScanForm.ZoomToFit_Reset();
            }
        }

        private void resetScrollPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Redraws without recolouring, since only the offset changed.
            ResetScrollPosition();
            ReDraw_Only(false);
        }

        /// <summary>
        /// Drives the crawler and the scan head to the point the menu was opened on.
        /// </summary>
        private void moveRMSandScanHeadToThisPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Target and current positions are truncated to whole units before the move. The
            // current Y is the virtual motor position scaled by CScan_VerticalIncrement. Example:
            // target (300, 120), current (250, 100) sends the offset (50, 20) with the target.
            PointF Position = d3devCScan.tempCScanMouseOverPosition;
            Point Target = new Point((int)Position.X, (int)Position.Y);
            Point Current = new Point((int)Common.CScanHeadPositionX, (int)(Common.CScanVirtualMotorYPos * Common.CScan_VerticalIncrement));
            CommonDevices.SOLRITRAProcedures.SOLRITRA_Move_To_This_Position(Common.DirectionOfTravelCScan_DuringScan,
                new Point(Target.X - Current.X, Target.Y - Current.Y), Target, true);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every mouse, paint and resize handler is wired here, and the move item starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lockOnThisAScanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAreaFor3DToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomToFitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetScrollPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveRMSandScanHeadToThisPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lockOnThisAScanToolStripMenuItem,
            this.selectAreaFor3DToolStripMenuItem,
            this.zoomToFitToolStripMenuItem,
            this.resetScrollPositionToolStripMenuItem,
            this.moveRMSandScanHeadToThisPositionToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(301, 114);
            // 
            // lockOnThisAScanToolStripMenuItem
            // 
            this.lockOnThisAScanToolStripMenuItem.Name = "lockOnThisAScanToolStripMenuItem";
            this.lockOnThisAScanToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.lockOnThisAScanToolStripMenuItem.Text = "LOCK on this A-Scan";
            this.lockOnThisAScanToolStripMenuItem.Click += new System.EventHandler(this.lockOnThisAScanToolStripMenuItem_Click);
            // 
            // selectAreaFor3DToolStripMenuItem
            // 
            this.selectAreaFor3DToolStripMenuItem.Name = "selectAreaFor3DToolStripMenuItem";
            this.selectAreaFor3DToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.selectAreaFor3DToolStripMenuItem.Text = "Select area for 3D";
            this.selectAreaFor3DToolStripMenuItem.Click += new System.EventHandler(this.selectAreaFor3DToolStripMenuItem_Click);
            // 
            // zoomToFitToolStripMenuItem
            // 
            this.zoomToFitToolStripMenuItem.Name = "zoomToFitToolStripMenuItem";
            this.zoomToFitToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.zoomToFitToolStripMenuItem.Text = "Zoom to fit";
            this.zoomToFitToolStripMenuItem.Click += new System.EventHandler(this.zoomToFitToolStripMenuItem_Click);
            // 
            // resetScrollPositionToolStripMenuItem
            // 
            this.resetScrollPositionToolStripMenuItem.Name = "resetScrollPositionToolStripMenuItem";
            this.resetScrollPositionToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.resetScrollPositionToolStripMenuItem.Text = "Reset scroll position";
            this.resetScrollPositionToolStripMenuItem.Click += new System.EventHandler(this.resetScrollPositionToolStripMenuItem_Click);
            // 
            // moveRMSandScanHeadToThisPositionToolStripMenuItem
            // 
            this.moveRMSandScanHeadToThisPositionToolStripMenuItem.Enabled = false;
            this.moveRMSandScanHeadToThisPositionToolStripMenuItem.Name = "moveRMSandScanHeadToThisPositionToolStripMenuItem";
            this.moveRMSandScanHeadToThisPositionToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
            this.moveRMSandScanHeadToThisPositionToolStripMenuItem.Text = "Move SOLRITRA and scan head to this position";
            this.moveRMSandScanHeadToThisPositionToolStripMenuItem.Click += new System.EventHandler(this.moveRMSandScanHeadToThisPositionToolStripMenuItem_Click);
            // 
            // DrawCscan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.BackColor = System.Drawing.Color.White;
            this.CausesValidation = false;
            this.Cursor = System.Windows.Forms.Cursors.Cross;
            this.MinimumSize = new System.Drawing.Size(10, 10);
            this.Name = "DrawCscan";
            this.Size = new System.Drawing.Size(422, 278);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawCscan_Paint);
            this.Resize += new System.EventHandler(this.DrawCscan_Resize);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseDown);
            this.MouseEnter += new System.EventHandler(this.DrawCscan_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.DrawCscan_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseUp);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Nested Data Types
        /// <summary>
        /// Matches RefreshDraw, which Invoke_Redraw wraps.
        /// </summary>
        public delegate void ReDrawDelegate(bool TextureOnlyRefresh, PointF LockedPosition);
        #endregion

        private System.ComponentModel.IContainer components;
        public ContextMenuStrip contextMenuStrip1;
        public ToolStripMenuItem lockOnThisAScanToolStripMenuItem;
        public ToolStripMenuItem selectAreaFor3DToolStripMenuItem;
        public ToolStripMenuItem zoomToFitToolStripMenuItem;
        public ToolStripMenuItem resetScrollPositionToolStripMenuItem;
        public ToolStripMenuItem moveRMSandScanHeadToThisPositionToolStripMenuItem;
    }
}
