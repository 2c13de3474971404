/*
 * Handles the view side of the C-scan form: drawing options, layout, the 3D rotation animation,
 * and calibration and new-scan setup. Check boxes, colour buttons and the extrude control write
 * flags and values into the static Common settings, then ask the 2D control drawCscan1 or the 3D
 * control drawCscan3D1 to redraw. A draggable Splitter control divides the two views, and three
 * methods switch between 2D only, 3D only and split layouts. Both maximise methods and the restore
 * method stop the animation first, and the 3D and restore paths finish by calling
 * splitContainer2_SplitterMoved to restart and re-render the views. Calibration runs from
 * button9_Click through PerformCalibration, and CreateNewScan drives ResetForNewScan to reset scan
 * state behind a progress window.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using SOLRITRA;
using static TALTEREX.CommonDevices;
using Microsoft.Win32;

namespace TALTEREX
{
    public partial class CScanForm : BaseChildForm
    {
        /// <summary>
        /// Only Y is set in this part, from textBoxApply3 when Return is pressed; the converted
        /// value passes through Convert.ToInt32, so it is stored as a whole number in the float
        /// field.
        /// </summary>
        public PointF GoToPositionByUser;
        /// <summary>
        /// Last value that parsed on each axis, used to restore GoToPositionByUser after bad input.
        /// </summary>
        PointF GoToPositionByUserPrevious;
        /// <summary>
        /// Takes its first value from Common.Show_BScan when the form is built;
        /// splitContainer2_SplitterMoved uses it to save and restore Show_BScan around a view
        /// restart.
        /// </summary>
        bool PrevShowBScan = Common.Show_BScan;
        /// <summary>
        /// True from a mouse press on the splitter, allowed only when no scan is running, until the
        /// mouse is released; Splitter_MouseMove moves the splitter only while it is set.
        /// </summary>
        bool SplitterMove = false;
        /// <summary>
        /// Where the press landed inside the splitter, in splitter coordinates. It is subtracted
        /// while dragging so the splitter keeps the same grab point under the cursor.
        /// </summary>
        Point TempPoint = new Point();
        Point MousePositionOnForm = new Point();
        /// <summary>
        /// When true, Visual_2D_Maximise skips its check for a critical data capture in progress.
        /// </summary>
        bool OverrideGetDataFlagCheck = false;

        /// <summary>
        /// Created from the splitter's window handle and disposed inside each Splitter_Paint call;
        /// it holds nothing between paints.
        /// </summary>
        Graphics SplitterGraphics;
        LinearGradientBrush SplitterGradientBrush;
        Font SplitterFont = new Font("Calibri", 15);
        Rectangle SplitterRect = new Rectangle();
        /// <summary>
        /// Drawn rotated down the right edge of the splitter; SplitterString2 is drawn rotated up
        /// the left edge.
        /// </summary>
        string SplitterString1 = "Draw CScan";
        string SplitterString2 = "Draw 3D in real time";
        SolidBrush SplitterBrush = new SolidBrush(Color.White);

        /// <summary>
        /// Animation timer for the 3D view; button8_Click_1 starts it with a 1 ms interval and each
        /// tick rotates the view.
        /// </summary>
        Timer T = new Timer();
        bool AnimationButtonState = false;

        /// <summary>
        /// Win32 high-resolution counter and frequency, used only to time the setup stages in
        /// ResetForNewScan.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceCounter(ref Int64 cycles);

        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceFrequency(ref Int64 cycles);

        /// <summary>
        /// Counts per second from QueryPerformanceFrequency. Elapsed seconds are (CPU_Cycle2 -
        /// CPU_Cycle1) / CPU_Frequency; for example, 2,500,000 counts at 10,000,000 per second
        /// gives 0.25.
        /// </summary>
        Int64 CPU_Frequency;
        Int64 CPU_Cycle1;
        Int64 CPU_Cycle2;
        double CPU_Time_Calculation;

        /// <summary>
        /// Reacts only to Return. The typed measurement is converted to millimetres and stored as
        /// the Y target. It is then recorded as the last good value, and button4_Click is invoked
        /// directly with null event arguments.
        /// </summary>
        private void textBoxApply3_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    GoToPositionByUser.Y = Convert.ToInt32(Utilities.ConvertMesurmentToMM(textBoxApply3.Text, true));
                    GoToPositionByUserPrevious.Y = GoToPositionByUser.Y;
                    this.button4_Click(this, null);
                }
                catch (Exception)
                {
                    // Any failure in the conversion or in button4_Click puts Y back to the last
                    // value recorded as good.
                    GoToPositionByUser.Y = GoToPositionByUserPrevious.Y;
                }
            }
        }

        private void tabPage2_Click(object sender, EventArgs e)
        {
        }

        private void button5_Click(object sender, EventArgs e)
        {
            // NewScan is raised only for the duration of the parent's LoadCScan call and cleared
            // straight after.
            Common.NewScan = true;
            Program.ParentForm.LoadCScan();
            Common.NewScan = false;
        }

        private void drawCscan1_Load(object sender, EventArgs e)
        {

        }

        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            // The guide-line setting is stored before the redraw, so it persists even if
            // ReDraw_Only throws; such errors are ignored.
            Common.DrawCScanGuideLines = checkBox4.Checked;

            try
            {
                drawCscan1.ReDraw_Only(true);
            }
            catch (Exception)
            {
                ;
            }
        }

        private void drawCscan3D1_Load(object sender, EventArgs e)
        {

        }

        private void checkBox5_CheckedChanged(object sender, EventArgs e)
        {
            // checkBox5 and checkBox6 mirror one shared setting. Setting the other box raises its
            // CheckedChanged only if the value differs, and that handler then writes back an
            // unchanged value, so the pair settles after one round.
            Common.Link2DAnd3DMovment = checkBox5.Checked;
            checkBox6.Checked = checkBox5.Checked;
        }

        private void checkBox6_CheckedChanged(object sender, EventArgs e)
        {
            Common.Link2DAnd3DMovment = checkBox6.Checked;
            checkBox5.Checked = checkBox6.Checked;
        }

        private void checkBox7_CheckedChanged(object sender, EventArgs e)
        {
            // The axis flag is stored first; RenderOnly then redraws the 3D scene, and any failure
            // is ignored.
            Common.Draw3DAxis = checkBox7.Checked;
            try
            {
                drawCscan3D1.d3d.RenderOnly();
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Also called directly with null arguments by Visual_3D_Maximise and Visual_2D_3D_Restore.
        /// The B-scan is hidden while the 2D grid coordinates are recomputed from the scroll
        /// offset. The 2D DirectX device is restarted, and the 3D scene, when present, is reset and
        /// rebuilt. The B-scan setting is restored at the end.
        /// </summary>
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            PrevShowBScan = Common.Show_BScan;
            // Show_BScan is forced off only for the restart below and set back from PrevShowBScan
            // on the last line.
            Common.Show_BScan = false;
            drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
            Common.RefreshCScan = true;
            Common.RainbowAxis_Trigger = true;
            drawCscan1.d3devCScan.RestartDirectX(false);

            if (drawCscan3D1 != null)
            {
                drawCscan3D1.d3d.ResetDrawing(true);
                drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                drawCscan3D1.d3d.RenderOnly();
            }

            this.Cursor = Cursors.Default;
            Common.Show_BScan = PrevShowBScan;
        }

        private void checkBox8_CheckedChanged(object sender, EventArgs e)
        {
            // Reset3DPosition is cleared while the surrounding objects are rebuilt and rendered,
            // then set back to true, so this rebuild runs with that flag off.
            Common.Draw3DSurroundingGrid = checkBox8.Checked;

            if (drawCscan3D1 != null)
            {
                Common.Reset3DPosition = false;
                drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                drawCscan3D1.d3d.RenderOnly();
                Common.Reset3DPosition = true;
            }
        }


        private void checkBox9_CheckedChanged(object sender, EventArgs e)
        {
            // Same sequence as the grid option: store the flag, then rebuild the surrounding
            // objects with Reset3DPosition held false.
            Common.Draw3DTopOfPlate = checkBox9.Checked;
            if (drawCscan3D1 != null)
            {
                Common.Reset3DPosition = false;
                drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                drawCscan3D1.d3d.RenderOnly();
                Common.Reset3DPosition = true;
            }
        }

        private void scrollControl1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Track bar value 10 maps to an extrude factor of 1.0 in Scroll_Extrude.
        /// </summary>
        private void ExtrudeReset()
        {
            scrollControl_ExtrudeFactor.trackBar1.Value = 10;
            Scroll_Extrude();
        }

        private void Scroll_Extrude()
        {
            // The track bar holds tenths: a value of 25 gives 2.5. The text box then shows the
            // same factor, so the two controls agree.
            Common.ExtrudeFactor = ((float)scrollControl_ExtrudeFactor.trackBar1.Value) / 10.0f;
            scrollControl_ExtrudeFactor.textBoxApply1.Text = Common.ExtrudeFactor.ToString();
            try
            {
                if (drawCscan3D1 != null)
                {
                    // ResetDrawing(false) rebuilds the 3D drawing with the new factor; errors are
                    // ignored, as is a missing 3D control.
                    drawCscan3D1.d3d.ResetDrawing(false);
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        private void scrollControl_ExtrudeFactor_OnLeftClickEvent(object sender, EventArgs e)
        {
            Scroll_Extrude();
        }

        private void scrollControl_ExtrudeFactor_OnRightClickEvent(object sender, EventArgs e)
        {
            Scroll_Extrude();
        }

        /// <summary>
        /// Does nothing, so dragging the track bar applies the factor only on mouse-up or on a left
        /// or right click.
        /// </summary>
        private void scrollControl_ExtrudeFactor_OnScrollEvent(object sender, EventArgs e)
        {
        }

        private void scrollControl_ExtrudeFactor_OnScrollMouseUpEvent(object sender, EventArgs e)
        {
            Scroll_Extrude();
        }

        /// <summary>
        /// Reacts only to Return. The typed factor is parsed and stored, and the track bar is moved
        /// to the nearest lower tenth; for example, 1.37 gives 13, since the cast truncates 13.7.
        /// </summary>
        private void scrollControl_ExtrudeFactor_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    Common.ExtrudeFactor = Convert.ToSingle(scrollControl_ExtrudeFactor.textBoxApply1.Text);
                    // Text that does not parse, or a factor the track bar's range cannot hold,
                    // throws and ends in the "Invalid factor" message.
                    scrollControl_ExtrudeFactor.trackBar1.Value = (int)(Common.ExtrudeFactor * 10.0f);
                    try
                    {
                        if (drawCscan3D1 != null)
                        {
                            drawCscan3D1.d3d.ResetDrawing(false);
                        }
                    }
                    catch (Exception)
                    {
                        ;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid factor");
                }
            }
        }

        private void checkBox10_CheckedChanged(object sender, EventArgs e)
        {

        }

        public void ListMaximumValuesAndCoordinates(bool Clear)
        {
        }

        private void textBoxApply4_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void button6_Click(object sender, EventArgs e)
        {
            try
            {
                // The chosen colour replaces the stored minimum colour before the 3D view is
                // refreshed; failures are ignored.
                Common.Minimum3DColour = ColourSelect(Common.Minimum3DColour);
                if (drawCscan3D1 != null)
                {
                    ListMaximumValuesAndCoordinates(false);
                    drawCscan3D1.RefreshDraw();
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        private void button7_Click(object sender, EventArgs e)
        {
            try
            {
                // Same as the minimum colour button, but sets the maximum end of the 3D colour
                // range.
                Common.Maximum3DColour = ColourSelect(Common.Maximum3DColour);
                if (drawCscan3D1 != null)
                {
                    ListMaximumValuesAndCoordinates(false);
                    drawCscan3D1.RefreshDraw();
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Opens a modal colour dialog owned by the form's parent, with the custom-colour area
        /// expanded and InitialColour preselected.
        /// </summary>
        private Color ColourSelect(Color InitialColour)
        {
            ColorDialog myDialog = new ColorDialog();

            myDialog.AllowFullOpen = true;
            // Sets the initial color select to the current text color.
            myDialog.Color = InitialColour;

            myDialog.AnyColor = true;
            myDialog.FullOpen = true;

            // The dialog result is not checked. ColorDialog changes Color only when the user
            // confirms, so Cancel returns InitialColour.
            myDialog.ShowDialog(this.Parent);
            return myDialog.Color;
        }

        private void splitContainer2_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {

        }

        private void splitContainer2_SplitterMoved_1(object sender, SplitterEventArgs e)
        {

        }

        private void splitContainer1_Panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void drawCscan3D1_Load_1(object sender, EventArgs e)
        {

        }

        private void button8_Click(object sender, EventArgs e)
        {

        }


        private void customSplitContainer1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Dragging can begin only when no scan is running. Both drawing controls are sent to the
        /// back so the splitter stays on top while it moves.
        /// </summary>
        private void Splitter_MouseDown(object sender, MouseEventArgs e)
        {
            if (!Common.DoScan)
            {
                try
                {
                    SplitterMove = true;
                    drawCscan3D1.SendToBack();
                    drawCscan1.SendToBack();

                    TempPoint.X = e.X;
                    TempPoint.Y = e.Y;
                }
                catch (Exception)
                {
                    ;
                }
            }
        }

        /// <summary>
        /// Runs on every release, even when no drag began. The 2D view is fitted left of the
        /// splitter and the 3D view to its right, then the layout is adjusted for the current view
        /// mode.
        /// </summary>
        private void Splitter_MouseUp(object sender, MouseEventArgs e)
        {
            SplitterMove = false;

            // The 2D view is laid out only when the splitter is not at the left edge; its height
            // is 2 pixels less than the splitter's, while the 3D view uses the full height.
            if (Splitter.Left > 0 && drawCscan1.Visible)
            {
                drawCscan1.Left = 2;
                drawCscan1.Width = Splitter.Left;
                drawCscan1.Top = Splitter.Top;
                drawCscan1.Height = Splitter.Height - 2;
            }

            if (drawCscan3D1.Width > 0 && drawCscan3D1.Visible)
            {
                drawCscan3D1.Left = Splitter.Right;
                // The 3D view spans from the splitter's right edge to 2 pixels short of the form's
                // width.
                drawCscan3D1.Width = this.Width - Splitter.Right - 2;
                drawCscan3D1.Top = Splitter.Top;
                drawCscan3D1.Height = Splitter.Height;
            }

            //Check the current viewmode
            switch (Common.CscanViewModeCurrent)
            {
                case Common.CScanViewMode._2D:   //The CScan form is maximised in 2D mode
                    if (Splitter.Left > 0)
                    {
                        drawCscan1.Left = 2;
                        drawCscan1.Width = this.Width - 3;
                        drawCscan1.Top = Splitter.Top;
                        drawCscan1.Height = Splitter.Height - 2;
                        Common.DrawCscan = true;
                        Common.RainbowAxis_Trigger = true;
                        drawCscan1.ReDraw_Only(true);
                    }
                    break;
                case Common.CScanViewMode._3D:   //The CScan form is maximised in 3D mode
                    if (drawCscan3D1.Width > 0)
                    {
                        drawCscan3D1.Left = 2;
                        drawCscan3D1.Width = this.Width - 4;
                        drawCscan3D1.Top = Splitter.Top;
                        drawCscan3D1.Height = Splitter.Height;
                        drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                        drawCscan3D1.d3d.RenderOnly();
                    }
                    break;
                default:   //drawCscan1 and drawCscan3D1 exist - there is a splitter bar
                    Common.DrawCscan = true;
                    Common.RainbowAxis_Trigger = true;
                    // In split mode both views are redrawn: a full 2D refresh and zoom, then a
                    // rebuild and render of the 3D scene.
                    this.Refresh_Full(false, true, false);
                    this.Zoom(true, false);
                    drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                    drawCscan3D1.d3d.RenderOnly();
                    break;
            }

            // The cursor is reset through the parent form's delegate, not on this form.
            Program.ParentForm.CursorDelegateParent(Cursors.Default);
        }

        /// <summary>
        /// The splitter is clamped only when the cursor leaves the form. With form width 1000 and
        /// splitter width 40, cursor X 1200 gives Left 960 and cursor X -5 gives Left 0.
        /// </summary>
        private void Splitter_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (SplitterMove == true)
                {
                    MousePositionOnForm = this.PointToClient(Control.MousePosition);
                    if (MousePositionOnForm.X > this.Width)
                    {
                        Splitter.Left = this.Width - Splitter.Width;
                    }
                    else if (MousePositionOnForm.X < 0)
                    {
                        Splitter.Left = 0;
                    }
                    else
                    {
                        // Inside the form, Left is the cursor X minus the grab offset; grabbed 10
                        // pixels in, with the cursor at 500, gives 490. This case is not clamped,
                        // and Visual_2D_3D_Restore recentres a splitter that ends up partly off
                        // the form.
                        Splitter.Left = MousePositionOnForm.X - TempPoint.X;
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Shows only the 2D view across the form. The animation is stopped first, and nothing
        /// changes while a critical data capture runs unless OverrideGetDataFlagCheck is set.
        /// </summary>
        public void Visual_2D_Maximise()
        {
            try
            {
                this.StopAnimation();
                if (!OverrideGetDataFlagCheck)
                {
                    if (Common.CriticalDataCaptureInProgress) return;
                }

                Splitter.Visible = false;
                drawCscan3D1.Visible = false; //This will cause the drawCscan3D1 to re draw itself
                Common.CscanViewModeCurrent = Common.CScanViewMode._2D;
                // Both StopResetingDirectX flags are held true while the 2D view is resized and
                // cleared again before Zoom runs.
                Common.StopResetingDirectXDuringInitialisation = true;
                Common.StopResetingDirectXDuringInitialisation3D = true;

                drawCscan1.Width = this.Width - 3;
                drawCscan1.Height = Splitter.Height - 2;

                drawCscan1.Visible = true;

                // Sending the splitter and the 3D view to the back leaves the 2D view in front.
                Splitter.SendToBack();
                drawCscan3D1.SendToBack();
                Common.RainbowAxis_Trigger = true;
                Common.StopResetingDirectXDuringInitialisation = false;
                Common.StopResetingDirectXDuringInitialisation3D = false;
                this.Zoom(true, false);
                Cursor.Current = Cursors.Default;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Shows only the 3D view across the form. Unlike the 2D path, the capture check here has
        /// no override.
        /// </summary>
        public void Visual_3D_Maximise()
        {
            try
            {
                StopAnimation();
                if (Common.CriticalDataCaptureInProgress) return;

                Splitter.Visible = false;
                drawCscan1.Visible = false; //This will cause the drawCscan1 to re draw itself
                Common.CscanViewModeCurrent = Common.CScanViewMode._3D;
                Common.StopResetingDirectXDuringInitialisation3D = true;

                drawCscan3D1.Visible = true;
                drawCscan3D1.Left = 0;
                drawCscan3D1.Width = this.Width - 1;
                drawCscan3D1.Top = Splitter.Top;
                drawCscan3D1.Height = Splitter.Height;

                Common.StopResetingDirectXDuringInitialisation3D = false;

                //Have to call splitContainer2_SplitterMoved manually because the splitter moved event does not fire when switching from Max 2D to 3D
                this.splitContainer2_SplitterMoved(this, null);
                // Pending window messages are processed so the resized 3D control can repaint
                // before the cursor is reset.
                Application.DoEvents();

                Cursor.Current = Cursors.Default;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Returns to the split layout, but only when no critical data capture is running. The
        /// splitter is placed first, the two views are sized around it, and then they are made
        /// visible and restarted.
        /// </summary>
        public void Visual_2D_3D_Restore()
        {
            try
            {
                StopAnimation();
                if (!Common.CriticalDataCaptureInProgress)
                {
                    Common.StopResetingDirectXDuringInitialisation = true;
                    Common.StopResetingDirectXDuringInitialisation3D = true;
                    Common.CscanViewModeCurrent = Common.CScanViewMode._2D_and_3D;
                    Splitter.SendToBack();

                    if (Splitter.Left < 0 || Splitter.Right > this.Width)
                    {
                        // Recentres a splitter that lies off the form: with form width 1000 and
                        // splitter width 40, Left becomes 500 - 20 = 480.
                        Splitter.Left = (this.Width / 2) - (Splitter.Width / 2);
                    }
                    drawCscan3D1.Left = Splitter.Right;
                    drawCscan3D1.Width = this.Width - Splitter.Right;
                    drawCscan3D1.Top = Splitter.Top;
                    drawCscan3D1.Height = Splitter.Height;

                    // The 2D view fills the space left of the splitter, and the 3D view fills the
                    // space from its right edge to the form's edge.
                    drawCscan1.Width = Splitter.Left;
                    drawCscan1.Height = Splitter.Height - 2;

                    // Both views go behind the splitter so the bar stays visible and can be
                    // grabbed.
                    drawCscan1.SendToBack();
                    drawCscan3D1.SendToBack();

                    Splitter.Visible = true;
                    Common.RefreshCScan = true;
                    Common.RainbowAxis_Trigger = true;
                    drawCscan1.Visible = true;
                    drawCscan3D1.Visible = true;
                    Common.StopResetingDirectXDuringInitialisation = false;
                    Common.StopResetingDirectXDuringInitialisation3D = false;
                    this.splitContainer2_SplitterMoved(this, null);
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        private void drawCscan1_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }

        private void drawCscan3D1_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Paints through its own Graphics created from the splitter's handle rather than
        /// e.Graphics. The gradient runs left to right from the highlight colour to gray, and the
        /// two labels are drawn rotated, each hanging in from one edge.
        /// </summary>
        private void Splitter_Paint(object sender, PaintEventArgs e)
        {
            SplitterRect.Width = Splitter.Width;
            SplitterRect.Height = Splitter.Height;
            SplitterGraphics = Graphics.FromHwnd(Splitter.Handle);
            SplitterGradientBrush = new LinearGradientBrush(SplitterRect, Color.FromKnownColor(KnownColor.Highlight), Color.Gray, (float)0.000);
            SplitterGraphics.FillRectangle(SplitterGradientBrush, 0, 0, Splitter.Width, Splitter.Height);


            SplitterGraphics.ResetTransform();
            // SplitterString1 is turned 90 degrees at the right edge and runs downward, ending 20
            // pixels above the middle. On a 600-pixel splitter with text 90 pixels long, it spans
            // 190 to 280.
            SplitterGraphics.TranslateTransform(Splitter.Width,
                (Splitter.Height / 2) - SplitterGraphics.MeasureString(SplitterString1, SplitterFont).Width - 20);
            SplitterGraphics.RotateTransform(90);


            SplitterGraphics.DrawString(SplitterString1, SplitterFont, SplitterBrush, 0, 0, StringFormat.GenericDefault);

            SplitterGraphics.ResetTransform();
            // SplitterString2 is turned 270 degrees at the left edge and starts below the middle
            // by its own length, so it reads upward and ends at the middle.
            SplitterGraphics.TranslateTransform(0,
                (Splitter.Height / 2) + SplitterGraphics.MeasureString(SplitterString2, SplitterFont).Width);
            SplitterGraphics.RotateTransform(270);

            SplitterGraphics.DrawString(SplitterString2, SplitterFont, SplitterBrush, 0, 0, StringFormat.GenericDefault);

            // The brush and Graphics are created fresh on each paint, so both are disposed here;
            // the font and text brush fields are reused.
            SplitterGradientBrush.Dispose();
            SplitterGraphics.Dispose();
        }

        private void CScanForm_SizeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Toggles the animation. Removing T_Tick before adding it keeps exactly one handler
        /// attached, however many times the animation is started.
        /// </summary>
        private void button8_Click_1(object sender, EventArgs e)
        {
            if (AnimationButtonState == false)
            {
                //Start animation...
                button8.Text = "Stop animation";
                Common.CScan_AnimationInProgress = true;
                AnimationButtonState = true;
                this.T.Interval = 1;
                T.Tick -= new EventHandler(T_Tick);
                T.Tick += new EventHandler(T_Tick);
                T.Start();
            }
            else
            {
                this.StopAnimation();
            }
        }

        /// <summary>
        /// Called before layout changes and calibration, so the animation never runs across them.
        /// It also clears the two 3D movement flags that T_Tick sets.
        /// </summary>
        public void StopAnimation()
        {
            try
            {
                T.Stop();
                AnimationButtonState = false;
                Common.CScan_AnimationInProgress = false;
                Common.MouseDownFor3DMovment_Move = false;
                Common.MouseDownFor3DMovment_Zoom = false;
                button8.Text = "Start animation";
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Each tick adds Animation3Dspeed to the 3D view's phi angle and renders, so one frame is
        /// drawn even on the tick that stops the animation.
        /// </summary>
        private void T_Tick(object sender, EventArgs e)
        {
            drawCscan3D1.d3d.phi = drawCscan3D1.d3d.phi + Common.Animation3Dspeed;
            drawCscan3D1.d3d.RenderOnly();
            
            Common.MouseDownFor3DMovment_Move = true;
            Common.MouseDownFor3DMovment_Zoom = true;
            // Stops itself when the application is exiting or data is being fetched. Unlike
            // StopAnimation, this path does not clear the two movement flags.
            if (Common.ApplicationExiting || Common.GetDataFlag)
            {
                AnimationButtonState = false;
                Common.CScan_AnimationInProgress = false;
                button8.Text = "Start animation";
                T.Stop();
            }
        }

        private void textBoxApply4_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The radio handlers call this to hide all four option panels, then show only the panel
        /// their colour type uses.
        /// </summary>
        private void HideBScanOptions()
        {
            this.panel8.Visible = false;
            this.panel2.Visible = false;
            this.panel10.Visible = false;
            this.panel17.Visible = false;
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires on the button being unchecked; only the newly checked
            // button applies its colour type.
            if (radioButton1.Checked)
            {
                Common.Show_BScan_Rainbow = false;
                Common.BScan_ColourType = Common.BScanType.ColourMap;
                this.RefreshRainbowBScan();
                this.HideBScanOptions();
            }
        }

        /// <summary>
        /// A return of 0 from SOLRITRA_ScanDataValid_SetToTrue is taken as the original firmware, and
        /// any other value as the newer firmware. The diagnostic label is updated only when that
        /// form is open, and errors there are ignored.
        /// </summary>
        public void CheckSOLRITRAFirmwareVersion()
        {
            if (SOLRITRAProcedures.SOLRITRA_ScanDataValid_SetToTrue() == 0)
            {
                Common.SOLRITRAVersion = Common.SOLRITRAVersionType.Original;
            }
            else
            {
                Common.SOLRITRAVersion = Common.SOLRITRAVersionType.AfterSingleCommandStartScan;
            }

            try
            {
                if (Program.ParentForm.ChildForm_DiagnosticForm != null)
                {
                    // The label shows the enum name, for example "SOLRITRA firmware version =
                    // Original".
                    Program.ParentForm.ChildForm_DiagnosticForm.label2.Text = "SOLRITRA firmware version = " + Common.SOLRITRAVersion.ToString();
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton2.Checked)
            {
                Common.Show_BScan_Rainbow = false;
                Common.BScan_ColourType = Common.BScanType.SolidColour;
                this.RefreshRainbowBScan();
                this.HideBScanOptions();
                panel8.Visible = true;
            }
        }

        /// <summary>
        /// Calibration entry point. NewScanSetupFlag blocks a second entry while this one runs,
        /// including re-entry from messages pumped by Application.DoEvents inside the calibration.
        /// A new scan is started only when PerformCalibration returns 1.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)
        {
            StopAnimation();
            if (Common.NewScanSetupFlag) return;
            Common.NewScanSetupFlag = true;

            try
            {
                // The current scan is marked invalid and paused before calibration; errors here
                // are ignored so calibration is still attempted.
                Common.isScanValid = SOLRITRAProcedures.SOLRITRA_ScanDataValid_SetToFalse();
                Common.PauseScan = true;
            }
            catch (Exception)
            {
                ;
            }

            if (PerformCalibration() == 1)
            {
                this.NewScan(false);
            }
            Common.Pause_AScan = false;
            Common.NewScanSetupFlag = false;
        }

        /// <summary>
        /// Returns 0 only when the SOLRITRA is unavailable or the user declines re-calibration. Every
        /// other path returns 1, including the one taken when DoCalibration was already set. In
        /// that path the calibration is marked as not loaded.
        /// </summary>
        public int PerformCalibration()
        {
            // Both device queries run before the availability check, so they are made even when
            // the device turns out to be unavailable.
            if (!Common.DoCalibration)
            {
                this.CheckSOLRITRAFirmwareVersion();
                Common.FirmwareVersion = SOLRITRAProcedures.SOLRITRA_GetFirmwareVersionNumber();

                if (!Common.SOLRITRA_Available)
                {
                    MessageBox.Show("SOLRITRA unavailable, please check connections", Common.ApplicationName + ": ");
                    Common.AlreadyCalibrated = false;
                    return 0;
                }
                else if ((Cal.CheckIfSameSOLRITRA() == true) && (MessageBox.Show("SOLRITRA is already calibrated.  Re-calibrating SOLRITRA will clear recent scan." + Common.CrLf + Common.CrLf + "Do you want to re-calibrate?", Common.ApplicationName + ": Re-calibration", MessageBoxButtons.YesNo) == DialogResult.No))
                {
                    return 0;
                }
                while (Common.CheckingDeviceExistence) Application.DoEvents();

                // DoCalibration stays true while the device calibrates; when it is already true on
                // entry, the else branch below runs instead.
                Common.DoCalibration = true;
                if (!Common.DEBUG)
                {
                    Cal.CalibrateDevice();
                    Common.DoCalibration = false;
                    if (Common.LengthOfScanHeadScanable != Common.ScanHeadLength.ScanHead_NOTFOUND)
                    {
                        // A scan width wider than the detected head is cut down to the head
                        // length, and arc compensation is recalculated. For example, 800 becomes
                        // 600 for a 600 head.
                        if (Common.CScanWidth > (int)Common.LengthOfScanHeadScanable)
                        {
                            Common.CScanWidth = (int)Common.LengthOfScanHeadScanable;
                            Utilities.CalculateArcCompensation(Common.CScanWidth, Common.PipeDiameter);
                            try
                            {
                                // Errors while refreshing the settings text boxes, such as the
                                // settings form not being open, are ignored.
                                Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ResetTextBoxValues();
                            }
                            catch (Exception)
                            {
                                ;
                            }
                        }
                    }
                }
                else
                {
                    // DEBUG skips the device and loads a fixed configuration: 6000 pulses, 8 per
                    // mm, a 600 scan head, left-to-right direction and a scan width equal to the
                    // head length.
                    Common.NumberOfPulses = 6000;
                    Common.NumberOfPulsesPerMM = 8;
                    Common.LengthOfScanHeadScanable = Common.ScanHeadLength.SOLRITRA_600;
                    Common.LengthOfScanHeadTotal = (int)Common.LengthOfScanHeadScanable;
                    Common.Direction = Common.ScanDirection.LeftToRight;
                    Common.CScanWidth = (int)Common.LengthOfScanHeadScanable;
                    Utilities.CalculateArcCompensation(Common.CScanWidth, Common.PipeDiameter);
                    Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ApplyALLSettings();
                }

                Common.StartScanButtonEnabled = true;
                // The enum name becomes the label, with underscores turned into spaces, so SOLRITRA_600
                // shows as "SOLRITRA 600".
                button9.Text = "Calibration of " + Common.LengthOfScanHeadScanable.ToString().Replace('_', ' ') + Common.CrLf + "(F8)";
                // Produces, for example, "Calibration Loaded, SOLRITRA 600 found" in the first
                // status strip item.
                Program.ParentForm.statusStrip.Items[0].Text = "Calibration Loaded, " + Common.LengthOfScanHeadScanable.ToString().Replace('_', ' ') + " found";
                try
                {
                    Common.ApplyTheseSettings(true, true, true, true);
                }
                catch (Exception)
                {
                    ;
                }

                try
                {
                 Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.AscanFileSize();
                }
                catch (Exception)
                { 
                    ;
                }

                Application.DoEvents();
                this.Cursor = Cursors.Default;
                // In DEBUG mode this is the first point where DoCalibration is cleared; the device
                // branch has already cleared it after CalibrateDevice.
                Common.DoCalibration = false;
                Common.AlreadyCalibrated = true;
            }
            else

            {
                // The device is not touched on this path; the flag is cleared so the next call
                // runs a calibration.
                Common.AlreadyCalibrated = false;
                Common.DoCalibration = false;
                Application.DoEvents();
                Program.ParentForm.statusStrip.Items[0].Text = "Calibration not Loaded!";
            }
            return 1;
        }

        /// <summary>
        /// The warning is always shown. The head only moves when the SOLRITRA is available and DEBUG is
        /// off.
        /// </summary>
        private void ResetToZeroForNewScan()
        {
            MessageBox.Show("Scan head will now reset to zero, keep away from scan head", Common.ApplicationName + ": Scan head Movment", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            if ((Common.SOLRITRA_Available == true) & (!Common.DEBUG))
            {
                RMScrawler.DoZeroReset();
            }
        }

        /// <summary>
        /// Stops the SOLRITRA through the joystick form's thread first, then runs setup behind a
        /// progress window that steps 0, 20, 40, 60, 80, 100.
        /// </summary>
        private void ResetForNewScan(bool ResetAllCScanSettings)
        {
            // Control.Invoke runs the stop delegate on the joystick form's thread and waits for it
            // to finish.
            if (Program.ParentForm.ChildForm_Joystick_Control_Form != null)
            {
                Program.ParentForm.ChildForm_Joystick_Control_Form.Invoke(Program.ParentForm.ChildForm_Joystick_Control_Form.stopSOLRITRA);
            }

            QueryPerformanceFrequency(ref CPU_Frequency);
            // Cycle1 is the baseline for every timing below. Each checkpoint records the total
            // seconds since this point, not the time of a single step.
            QueryPerformanceCounter(ref CPU_Cycle1);
            QueryPerformanceCounter(ref CPU_Cycle2);
            CPU_Time_Calculation = (CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;

            Common.NewScan = true;

            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                // Clears the change flags on this form's 2D device, reached through the parent's
                // reference to the C-scan form.
                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.uT_Settings1_has_Changed = false;
                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.Gate_Settings1_has_Changed = false;
            }

            if (Common.LengthOfScanHeadScanable != Common.ScanHeadLength.ScanHead_NOTFOUND)
            {
                // A scan width larger than the head is reduced to the head length, with a message,
                // and the settings text box shows the new width.
                if (Common.CScanWidth > (int)Common.LengthOfScanHeadScanable)
                {
                    MessageBox.Show("Width of scan entered is greater than device scan width.  Scan width has been set to maximum of scan head", Common.ApplicationName + ": ", MessageBoxButtons.OK);
                    Common.CScanWidth = (int)Common.LengthOfScanHeadScanable;
                    Utilities.CalculateArcCompensation(Common.CScanWidth, Common.PipeDiameter);
                    Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.textBoxApply2.Text = Common.CScanWidth.ToString();
                }
            }
            string ProceedsTimings = "";

            ScanDetailsForm form = new ScanDetailsForm();
            form.TopMost = true;
            form.ShowCloseButton = false;
            form.ShowMaximizeButton = false;
            form.label_Title.Text = "Setup";
            form.StartPosition = FormStartPosition.CenterScreen;
            form.progressBar1.MarqueeAnimationSpeed = 500;
            form.progressBar1.Step = 1;
            form.button1.Visible = false;
            form.RefreshForm();
            form.progressBar1.Maximum = 100;
            form.progressBar1.Minimum = 0;
            form.progressBar1.Value = 0;
            form.label1.Text = "Please wait.... setting up new scan ";
            // Messages are pumped here only while no scan is running.
            if (!Common.DoScan) Application.DoEvents();
            // Removes any text selection in label1 and moves focus to the progress bar before the
            // window is shown.
            form.label1.Select(0, 0);
            form.progressBar1.Select();
            form.Show();

            if (Common.LockOnThisAScan)
            {
                // A locked A-scan is released for the new scan, and the menu check mark and the
                // drawing control are set to match.
                Common.LockOnThisAScan = false;
                drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = Common.LockOnThisAScan;
                drawCscan1.ChangeAScanLockSetting(Common.LockOnThisAScan, false);
            }

            QueryPerformanceCounter(ref CPU_Cycle2);
            CPU_Time_Calculation = (CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
            // Each checkpoint adds one line of elapsed seconds to ProceedsTimings, which is
            // written to the debug log at the end.
            ProceedsTimings += CPU_Time_Calculation.ToString() + Common.CrLf;

            form.progressBar1.Value = 20;

            // BeginInvoke queues the parent's text update with an empty string and does not wait
            // for it.
            Program.ParentForm.BeginInvoke(Program.ParentForm.ParentText1, "");

            form.progressBar1.Value = 40;
            if (!Common.DoScan) Application.DoEvents();

            QueryPerformanceCounter(ref CPU_Cycle2);
            CPU_Time_Calculation = (CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
            ProceedsTimings += CPU_Time_Calculation.ToString() + Common.CrLf;

            Common.ApplyTheseSettings(true, true, true, true);

            // The UT settings form, when open, has all of its options for capture enabled.
            if (Program.ParentForm.ChildForm_UTSettingsForm != null)
                Program.ParentForm.ChildForm_UTSettingsForm.uT_Settings1.EnableAllOptions(UT_Settings.VisibleSettingsOptions.ForCapture);

            form.progressBar1.Value = 60;

            QueryPerformanceCounter(ref CPU_Cycle2);
            CPU_Time_Calculation = (CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
            ProceedsTimings += CPU_Time_Calculation.ToString() + Common.CrLf;

            try
            {
                Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ApplyAllSettingsAndRefreshCScan();
            }
            catch (Exception)
            { ;}

            form.progressBar1.Value = 80;
            Application.DoEvents();

            QueryPerformanceCounter(ref CPU_Cycle2);
            CPU_Time_Calculation = (CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
            ProceedsTimings += CPU_Time_Calculation.ToString() + Common.CrLf;

            // The head position and the buffer X position restart at the origin, and the current
            // file takes the current save version.
            Common.CScanHeadPositionX = 0;
            Common.CScanHeadPositionY = 0;
            Common.CScanBufferXPos = 0;
            Common.SaveVersion_Of_CurrentFile = Common.SaveVersion;

            QueryPerformanceCounter(ref CPU_Cycle2);
            CPU_Time_Calculation = (CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
            form.progressBar1.Value = 100;
            drawCscan1.moveRMSandScanHeadToThisPosition_Enable(true);

            QueryPerformanceCounter(ref CPU_Cycle2);
            CPU_Time_Calculation = (CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
            ProceedsTimings += CPU_Time_Calculation.ToString() + Common.CrLf;


            // The progress window is closed and disposed before the timings are logged and the 2D
            // view is redrawn at position (0, 0).
            form.Close();
            form.Dispose();
            Program.LogDebugLine(ProceedsTimings);
            drawCscan1.RefreshDraw(false,new PointF(0.0f,0.0f));
        }

        /// <summary>
        /// Returns false without changing anything when the open settings form rejects its
        /// settings; otherwise it resets for a new scan, enables the start button and returns true.
        /// </summary>
        public bool CreateNewScan(bool ShowNewScanMessage)
        {
            if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
            {
                if (!Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ApplySettings(ShowNewScanMessage))
                {
                    return false;
                }
            }
            Common.NewScan = true;

            Cursor.Current = Cursors.WaitCursor;
            this.ResetForNewScan(false);
            Common.StartScanButtonEnabled = true;
            Cursor.Current = Cursors.Default;
            return true;
        }

        /// <summary>
        /// Resets all five area selections, the 3D, draw and 2D rectangles, to empty rectangles at
        /// the origin.
        /// </summary>
        public void ClearAreaSelections()
        {
            Common.Selected3DAreaRectangle = new Rectangle();
            Common.SelectedAreaRectangle_Draw = new RectangleF();

            Common.Selected3DAreaRectangleSurroundingObjects = new Rectangle();
            Common.Selected3DRectangle_Draw = new RectangleF();

            Common.SelectedAreaRectangle = new Rectangle();
        }
    }
}
