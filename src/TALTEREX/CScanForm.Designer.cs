using System;
using System.Drawing;
using System.Windows.Forms;

namespace TALTEREX
{
    partial class CScanForm
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        #endregion
        public System.Drawing.Color ChangeColour3D(ref System.Windows.Forms.Label label, ref System.Drawing.Color ColourToChange)
        {
            System.Drawing.Color LabelForeColour = ColourToChange;
            System.Windows.Forms.ColorDialog MyDialog = new System.Windows.Forms.ColorDialog();
            MyDialog.Color = LabelForeColour;

            if (MyDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ColourToChange = MyDialog.Color;
                ChangeLabelColour(ref label, ref ColourToChange);
                System.Windows.Forms.Application.DoEvents();
                drawCscan3D1.d3d.SetupColours();
                if (Common.GetDataFlag == false)
                {
                    drawCscan3D1.RefreshDraw();
                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return (ColourToChange);
            }
            else
            {
                return LabelForeColour;
            }
        }


        /// <summary>
        /// Change the text colour on the label in the selected colour
        /// </summary>
        /// <param name="label"> Label to change the colour on</param>
        /// <param name="ColourToChange"> Colour to set the label to</param>
        private void ChangeLabelColour(ref System.Windows.Forms.Label label, ref System.Drawing.Color ColourToChange)
        {
            label.BackColor = ColourToChange;
            label.ForeColor = Utilities.ColorInvert(ColourToChange);
        }

        public System.Drawing.Color ChangeColour2D(ref System.Windows.Forms.Label label, ref System.Drawing.Color ColourToChange)
        {
            System.Drawing.Color LabelForeColour = ColourToChange;

            System.Windows.Forms.ColorDialog MyDialog = new System.Windows.Forms.ColorDialog();
            MyDialog.Color = LabelForeColour;

            if (MyDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ColourToChange = MyDialog.Color;
                ChangeLabelColour(ref label, ref ColourToChange);
                System.Windows.Forms.Application.DoEvents();
                drawCscan1.d3devCScan.SetupColours();
                if (Common.GetDataFlag == false)
                {
                    Common.RefreshCScan = true;
                    drawCscan1.ResetDrawing();

                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return (ColourToChange);
            }
            else
            {
                return (LabelForeColour);
            }
        }

        #region Label Actions
        private void label18_Click(object sender, EventArgs e)
        {
            Common.colorBackground_2D = ChangeColour2D(ref label18, ref Common.colorBackground_2D);
        }

        private void label19_Click(object sender, EventArgs e)
        {
            Common.colorText = ChangeColour2D(ref label19, ref Common.colorText);
        }

        private void label20_Click(object sender, EventArgs e)
        {
            Common.colorLine = ChangeColour2D(ref label20, ref Common.colorLine);
        }

        private void label17_Click(object sender, EventArgs e)
        {
            Common.BackgroundColour3D = ChangeColour3D(ref label17, ref Common.BackgroundColour3D);
        }
        #endregion
        #region Resize CScan Window Actions
        private void BorderBottomRight_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            CScanForm_ResizeEnd(this, null);
        }
        #endregion

        private void button19_Click(object sender, EventArgs e)
        {

            if (Common.PauseScan)
            {
                Common.TrackingCScan2DDuringScan = true;
                ResumeScan();
            }
            else
            {

                PauseScan();
            }
        }

        private void ResumeScan()
        {
            Common.PauseScan = false;
            button19.Text = "Pause Scan";
            Program.ParentForm.DisableFormsDuringScan();
            Program.ParentForm.toolStrip.Enabled = false;
            Program.ParentForm.panel1.Enabled = false;
            button1.Enabled = true;
        }

        private void PauseScan()
        {
            Common.PauseScan = true;
            button19.Text = "Resume Scan";
        }

        private void checkBox20_CheckedChanged(object sender, EventArgs e)
        {
            Common.DrawCScanGuideLines = checkBox20.Checked;
            Common.DrawCScanCentreGuideLine = checkBox20.Checked;
            if (Common.DrawCScanCentreGuideLine == true)
            {
                checkBox21.CheckState = CheckState.Checked;
            }
            else
            {
                checkBox21.CheckState = CheckState.Unchecked;
            }
            try
            {
                drawCscan1.ReDraw_Only(true);
            }
            catch (Exception)
            {
            }
        }

        private void checkBox21_CheckedChanged(object sender, EventArgs e)
        {
            Common.DrawCScanCentreGuideLine = checkBox21.Checked;

            if (Common.DrawCScanCentreGuideLine == true)
            {
                checkBox20.CheckState = CheckState.Checked;
            }
            else
            {
                checkBox20.CheckState = CheckState.Unchecked;
            }
            try
            {
                drawCscan1.ReDraw_Only(true);
            }
            catch (Exception)
            {
            }
        }

        #region PLC controls
        #region Refresh settings
        #endregion
        #region Dataflag Override
        private void button20_Click(object sender, EventArgs e)
        {
        }

        private void button21_Click(object sender, EventArgs e)
        {
            CommonDevices.SOLRITRAProcedures.SOLRITRA_ScanDataValid_SetToTrue().ToString();

        }

        private void button22_Click(object sender, EventArgs e)
        {
            CommonDevices.SOLRITRAProcedures.SOLRITRA_ScanDataValid_SetToFalse().ToString();
        }
        #endregion
        #endregion
        #region Filtering and colouring
        #region Filtering
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                switch (comboBox2.SelectedIndex)
                {
                    case 0:
                        {
                            Common.FilterData = Common.HighPassFilterOption.NoFilter;
                            break;
                        }
                    case 1:
                        {
                            Common.FilterData = Common.HighPassFilterOption.Gaussian3x3;
                            break;
                        }

                    case 2:
                        {
                            Common.FilterData = Common.HighPassFilterOption.Gaussian5x5;
                            break;
                        }
                    case 3:
                        {
                            Common.FilterData = Common.HighPassFilterOption.Laplace;
                            break;
                        }
                    default:
                        {
                            Common.FilterData = Common.HighPassFilterOption.NoFilter;
                            break;
                        }
                }

                if (!Visual2DMaximize_radioButton.Checked)
                {
                    Common.StopResetingDirectXDuringInitialisation3D = false;
                    Refresh_Full(true, true, false);
                    drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                    drawCscan3D1.d3d.RenderOnly();
                }

                RefreshDraw();
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region Colouring
        private void trackBar4_Scroll(object sender, EventArgs e)
        {

            drawCscan3D1.d3d.CentreOffset = trackBar4.Value;
            drawCscan3D1.d3d.ResetDrawing(false);
        }
        #endregion
        #endregion
        #region Filtering
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                switch (comboBox3.SelectedIndex)
                {
                    case 0:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.LessThan;
                            break;
                        }
                    case 1:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.LessThanEqualTo;
                            break;
                        }

                    case 2:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.Neither;
                            break;
                        }
                    case 3:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.GreaterThan;
                            break;
                        }
                    case 4:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.GreaterThanEqualTo;
                            break;
                        }
                    default:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.LessThan;
                            break;
                        }
                }

                if (!Visual2DMaximize_radioButton.Checked)
                {
                    Common.StopResetingDirectXDuringInitialisation3D = false;
                    Refresh_Full(true, true, false);
                    drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                    drawCscan3D1.d3d.RenderOnly();
                }

                RefreshDraw();
            }
            catch (Exception)
            {
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
        #endregion

        #region CSCAN tab
        private void _2D_Render_Tab_Click(object sender, EventArgs e)
        {

        }
        #endregion


        private void trackBar5_Scroll(object sender, EventArgs e)
        {
            try
            {
                label24.Text = trackBar5.Value.ToString();
            }
            catch (Exception)
            {
            }
        }

        private void trackBar5_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ApplyFilterMagnitude();
        }

        private void trackBar5_KeyUp(object sender, KeyEventArgs e)
        {
            ApplyFilterMagnitude();
        }

        private void ApplyFilterMagnitude()
        {
            Common.NumberOfFilterLoops = trackBar5.Value;
            if (!Visual2DMaximize_radioButton.Checked)
            {
                Common.StopResetingDirectXDuringInitialisation3D = false;
                Refresh_Full(true, true, false);
                drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                drawCscan3D1.d3d.RenderOnly();
            }

            RefreshDraw();
        }

        private void label8_MouseDoubleClick_1(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

        private void label8_MouseClick(object sender, EventArgs e)
        {
            ChangeBscanSolidColour();
        }

        private void trackBar6_Scroll(object sender, EventArgs e)
        {
            drawCscan1.d3devCScan.YCompressionFactor = this.trackBar6.Value;
            Common.MouseDownForCscanScolling = true;
            drawCscan1.d3devCScan.ResetDrawing();
            drawCscan1.d3devCScan.setupGraphElements();
            RefreshDraw();
            Common.MouseDownForCscanScolling = false;
            Label_YCompressionUpdate();
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Common.DoScan)
            {
                tabControl1.SelectedIndex = 0;
            }

            if (tabControl1.SelectedIndex == 4)
            {
                this.label40.Text = "Selected Layer = '" + this.comboBoxLayerSelector.Items[Common.CurrentCScanLayer_2D].ToString() + "'";
                minMaxThresholdControl1_OnValueChangeEvent(this, new EventArgs());
                minMaxThresholdControl1_OnValueChangeCompleted(this, new EventArgs());
                Program.ParentForm.ChildForm_ColourForm.colourPanel1.SetNewScale();
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void radioButton5_CheckedChanged_1(object sender, EventArgs e)
        {
            try
            {
                Common.Show_BScan = checkBox1.Checked;

                if (radioButton5.Checked)
                {
                    if (System.IO.File.Exists(Common.SaveAScanData_Loaded) == true)
                    {
                        Common.RainbowAxis_Trigger = true;
                        Common.Show_BScan_Rainbow = true;
                        drawCscan1.d3devCScan.BScanWindowScalar = this.trackBar8.Value;
                        Common.ResetSurfacesAndGrid = true;
                        drawCscan1.ResetCScanGrid(false);
                        Common.ResetSurfacesAndGrid = false;
                        if (Common.LockOnThisAScan)
                        {
                            Common.RainbowAxis_UpdateMouse = true;
                        }
                        RefreshRainbowBScan();
                        HideBScanOptions();
                        panel2.Visible = true;
                    }
                    else
                    {
                        HideBScanOptions();
                        panel10.Visible = true;
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        private void radioButton6_CheckedChanged_1(object sender, EventArgs e)
        {
            if (radioButton6.Checked)
            {
                Common.RainbowAxis = Common.RainbowBScan_Axis.Y_Axis;
                Common.Show_BScan_Rainbow = true;
                try
                {
                    Common.RainbowAxis_Trigger = true;
                    if (Common.LockOnThisAScan == true)
                    {
                        Common.RainbowAxis_UpdateMouse = true;
                        drawCscan1.UpdateCScanPosition(drawCscan1.d3devCScan.tempCScanMouseOverPosition);
                    }
                    else
                    {
                        RefreshRainbowBScan();
                    }
                }
                catch (Exception)
                {
                }
                Common.RainbowAxis_Trigger = false;
                Common.RainbowAxis_UpdateMouse = false;
            }
        }

        private void radioButton7_CheckedChanged_1(object sender, EventArgs e)
        {
            if (radioButton7.Checked)
            {
                Common.Show_BScan_Rainbow = true;
                Common.RainbowAxis = Common.RainbowBScan_Axis.X_Axis;
                try
                {
                    Common.RainbowAxis_Trigger = true;
                    if (Common.LockOnThisAScan == true)
                    {
                        Common.RainbowAxis_UpdateMouse = true;
                        drawCscan1.UpdateCScanPosition(drawCscan1.d3devCScan.tempCScanMouseOverPosition);
                    }
                    else
                    {
                        RefreshRainbowBScan();
                    }
                }
                catch (Exception)
                {
                }
                Common.RainbowAxis_Trigger = false;
                Common.RainbowAxis_UpdateMouse = false;
            }
        }

        private void checkBox22_CheckedChanged(object sender, EventArgs e)
        {
            Common.Show_BScan_Rainbow = true;
            Common.RainbowAxis_Trigger = true;
            Common.RainbowAxis_LogScale = checkBox22.Checked;
            RefreshRainbowBScan();
        }

        public void RefreshRainbowBScan()
        {
            if (Common.GetDataFlag == false)
            {
                try
                {
                    try
                    {
                        drawCscan1.d3devCScan.ResetBScanSurfaces();
                        Program.ParentForm.ChildForm_CScanForm.Refresh_Full(true, false, false);
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void trackBar1_KeyUp(object sender, KeyEventArgs e)
        {
            if ((Program.ParentForm.ChildForm_CScanForm != null))
            {
                Common.Show_BScan = checkBox1.Checked;

                if (Common.Show_BScan_Rainbow)
                {
                    Program.ParentForm.ChildForm_CScanForm.RefreshRainbowBScan();
                    if (Common.MouseOver2DControl == true && !Common.DoScan)
                    {
                        System.Windows.Forms.Cursor.Current = null;
                    }
                    else
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }
                }
                else
                {
                    Program.ParentForm.ChildForm_CScanForm.Refresh_Full(false, false, false);
                }
            }
        }

        private void groupBox5_Enter(object sender, EventArgs e)
        {

        }



        private void button23_Click(object sender, EventArgs e)
        {
            if (Common.LockOnThisAScan == false)
            {
                drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = true;
                CalculateRasterPosition(new PointF(GoToPositionByUser.X, GoToPositionByUser.Y));
                drawCscan1.lockOnThisAScanToolStripMenuItem.Text = "UNLOCK A-Scan";
                button23.Text = "UNLOCK A-Scan";
                button24.Text = "UNLOCK A-Scan";
                drawCscan1.zoomToFitToolStripMenuItem.Enabled = false;
                button25.Enabled = false;
                drawCscan1.resetScrollPositionToolStripMenuItem.Enabled = false;
                Common.LockOnThisAScan = true;
                drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = true;
                drawCscan1.d3devCScan.tempCScanMouseOverPosition.X = (float)GoToPositionByUser.X;
                drawCscan1.d3devCScan.tempCScanMouseOverPosition.Y = (float)GoToPositionByUser.Y;

                if ((Program.ParentForm.ChildForm_CScanForm != null))
                {
                    Program.ParentForm.ChildForm_CScanForm.button25.Enabled = false;
                }

                Common.LockOnThisAScan = true;
                Common.CScanMousePosition.X = this.Width / 2;
                Common.CScanMousePosition.Y = this.Height / 2;
                Common.RainbowAxis_Trigger = true;
                Common.RainbowAxis_UpdateMouse = true;
                drawCscan1.d3devCScan.ResetBScanSurfaces();
                Common.Rainbow_CScanMousePosition.X = this.drawCscan1.d3devCScan.tempCScanMouseOverPosition.X;
                Common.Rainbow_CScanMousePosition.Y = this.drawCscan1.d3devCScan.tempCScanMouseOverPosition.Y;
                Common.CScanMousePosition.X = Common.Rainbow_CScanMousePosition.X;
                Common.CScanMousePosition.Y = Common.Rainbow_CScanMousePosition.Y;
                Common.Rainbow_PositionInMM = this.drawCscan1.d3devCScan.tempCScanMouseOverPosition;
                Common.RainbowAxis_Trigger = true;
                Common.RainbowAxis_UpdateMouse = true;
                drawCscan1.LockAScan(drawCscan1.d3devCScan.tempCScanMouseOverPosition.X, drawCscan1.d3devCScan.tempCScanMouseOverPosition.Y, true, true);
                Common.Rainbow_CScanMousePosition = drawCscan1.d3devCScan.tempCScanMouseOverPosition;
                Common.LockOnThisAScan = true;
            }
            else
            {
                Common.DrawCScanCentreGuideLine = false;
                Common.LockOnThisAScan = false;
                drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = false;
                Common.MouseDownForCscanScolling = false;
                drawCscan1.lockOnThisAScanToolStripMenuItem.Text = "LOCK on this A-Scan";
                button23.Text = "Lock A-Scan on these co-ordinates";
                button24.Text = "Lock current A-Scan position";
                button11.Enabled = true;
                drawCscan1.zoomToFitToolStripMenuItem.Enabled = true;
                button25.Enabled = true;
                drawCscan1.resetScrollPositionToolStripMenuItem.Enabled = true;
            }
        }

        private void tableLayoutPanel6_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button24_Click(object sender, EventArgs e)
        {
            try
            {

                if (Common.LockOnThisAScan == false)
                {
                    Common.LockOnThisAScan = true;
                    Program.ParentForm.ChildForm_CScanForm.button23.Text = "UNLOCK A-Scan";
                    drawCscan1.lockOnThisAScanToolStripMenuItem.Text = "UNLOCK A-Scan";
                    button24.Text = "UNLOCK A-Scan";
                    drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = true;
                    drawCscan1.LockAScan((int)this.CurrentAnalysisDefect.X, (int)this.CurrentAnalysisDefect.Y, true, true);
                    Common.LockOnThisAScan = true;
                }
                else
                {
                    drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = false;
                    Common.DrawCScanCentreGuideLine = false;
                    Common.LockOnThisAScan = false;
                    Common.MouseDownForCscanScolling = false;
                    Program.ParentForm.ChildForm_CScanForm.button23.Text = "Lock A-Scan on these co-ordinates";
                    drawCscan1.lockOnThisAScanToolStripMenuItem.Text = "LOCK on this A-Scan";
                    button24.Text = "Lock current A-Scan position";
                    listBoxMaximum.Enabled = true;
                    listBoxMinimum.Enabled = true;
                    listBoxOtherStatistics.Enabled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }



        private void panel7_Click(object sender, EventArgs e)
        {
            ChangeBscanSolidColour();
        }

        private void label35_Click(object sender, EventArgs e)
        {

        }

        private void label3_Click_1(object sender, EventArgs e)
        {
        }

        private void button25_Click(object sender, EventArgs e)
        {
            ZoomToFit_Reset();
        }

        public void ZoomToFit_Reset()
        {
            if (Common.LockOnThisAScan == false)
            {
                drawCscan1.d3devCScan.YCompressionFactor = 1;

                this.trackBar6.Value = 1;
                Label_YCompressionUpdate();

                ZoomToFit();
                Common.ZoomToFit = false;
            }
        }
        public void ZoomToFit()
        {
            if ((int)((drawCscan1.d3devCScan.zoomFactor + 0.1) * 100) < trackBar1.Minimum)
            {
                trackBar1.Value = trackBar1.Minimum;
            }
            else
            {
                int newValue = (int)Math.Round((drawCscan1.d3devCScan.zoomFactor * 100), 2);

                if (newValue > trackBar1.Maximum)
                {
                    newValue = trackBar1.Maximum;
                }

                if (newValue < trackBar1.Minimum)
                {
                    newValue = trackBar1.Minimum;
                }

                trackBar1.Value = newValue;

            }
            Common.ZoomToFit = true;
            Common.MouseOver2DControl = true;
            Common.Show_BScan = checkBox1.Checked;
            Zoom(false, false);
            Label_ZoomUpdate();
            Common.ZoomChangePosition = false;
            Common.MouseDownForCscanScolling = false;
            Common.ZoomToFit = false;

        }
        public void ZoomToFitWidth()
        {
            int newValue = (int)Math.Truncate((drawCscan1.Width - 50) / (float)drawCscan1.Width * 100f);

            if (newValue > trackBar1.Maximum)
            {
                newValue = trackBar1.Maximum;
            }

            if (newValue < trackBar1.Minimum)
            {
                newValue = trackBar1.Minimum;
            }
            trackBar1.Value = newValue;
            Common.ZoomToFit = true;
            Common.MouseOver2DControl = true;
            Common.Show_BScan = checkBox1.Checked;
            Zoom(false, true);
            Label_ZoomUpdate();
            Common.ZoomChangePosition = false;
            Common.MouseDownForCscanScolling = false;
            Common.ZoomToFit = false;
        }

        private void minMaxThresholdControl1_Load(object sender, EventArgs e)
        {

        }

        private void button26_Click(object sender, EventArgs e)
        {
            if (Common.SelectLine == false)
            {
                StartLineSelection();
            }
            else
            {
                FinishLineSelection();
            }
        }


        private void StartLineSelection()
        {
            FinishAreaSelection();
            FinishLineSelection();
            Common.ShowLineSelection = true;
            TempShowSelectedArea = Common.ShowLineSelection;
            Common.SelectLine = true;
            this.button26.Text = "Cancel selection";
            this.button26.ForeColor = Color.Red;
        }

        public void FinishLineSelection()
        {
            try
            {
                Common.SelectLine = false;
                this.button26.Text = "Add Line";
                this.button26.ForeColor = System.Drawing.SystemColors.ControlText;
                Common.LineStart_List.Add(Common.Line_Start);
                Common.LineEnd_List.Add(Common.Line_End);
            }
            catch (Exception)
            {
            }

        }

        private void checkBox23_CheckedChanged(object sender, EventArgs e)
        {
            Common.ShowLineSelection = checkBox23.Checked;
            RefreshDraw();
        }

        private void button27_Click(object sender, EventArgs e)
        {
            Common.LineEnd_List.Clear();
            Common.LineStart_List.Clear();
            Common.Line_Start = new Point();
            Common.Line_End = new Point();
            RefreshDraw();
        }

        private void textBoxApply1_TextChanged_1(object sender, EventArgs e)
        {

        }

        private void panel16_Paint(object sender, PaintEventArgs e)
        {

        }

        private void Button_Close_Form_Click(object sender, EventArgs e)
        {

        }

        private void button28_Click(object sender, EventArgs e)
        {
            if (isRefreshingPicture == true)
            {
                T_Refresh.Stop();
                isRefreshingPicture = false;
                CountRefresh = 0;
            }
            else
            {
                button28.Text = "RUNNING";
                isRefreshingPicture = true;
                this.T_Refresh.Tick -= new System.EventHandler(T_Refresh_Tick);
                this.T_Refresh.Tick += new System.EventHandler(T_Refresh_Tick);
                this.T_Refresh.Interval = 10;
                this.T_Refresh.Start();
            }
        }

        private void T_Refresh_Tick(object sender, EventArgs e)
        {
            int offset = Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.GetGridOffsetScrollFromXandYCoordinates(Common.CScanWidth / 2, (float)0.0);
            if (Program.ParentForm.ChildForm_CScanForm != null && Program.ParentForm.ChildForm_CScanForm.Visible)
            {
                Common.Currently_DrawCscan = true;
                if (Common.DrawCscan)
                {

                    if (Common.ResetSurfacesAndGrid == true)
                    {
                        Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.setupTextures(false);
                        Common.ResetSurfacesAndGrid = false;
                    }

                    Program.ParentForm.ChildForm_CScanForm.drawCscan1.Invoke_Redraw(false, new PointF());
                    button28.Text = "RUNNING " + CountRefresh.ToString();
                    CountRefresh = CountRefresh + 1;
                    Program.LogDebugLine(this.button28.Text);
                }
                Common.Currently_DrawCscan = false;
            }
            else
            {
                System.Threading.Thread.Sleep(100);
            }

        }


        private void tableLayoutPanel4_Paint(object sender, PaintEventArgs e)
        {

        }

        private void checkBox24_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox24.Checked)
            {
                Common.TransparentCursor = Common.XYCursorType.Transparent;
            }
            else
            {
                Common.TransparentCursor = Common.XYCursorType.Box;
            }

            RefreshDraw();
        }

        private void radioButton12_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton12.Checked)
            {
                drawCscan1.d3devCScan.BScanWindowScalar = 4;
                Common.ResetSurfacesAndGrid = true;
                drawCscan1.ResetCScanGrid(false);
                Common.ResetSurfacesAndGrid = false;
                Common.Show_BScan_Rainbow = false;
                Common.BScan_ColourType = Common.BScanType.ColourLine;

                RefreshRainbowBScan();
                HideBScanOptions();
                panel17.Visible = true;
            }

        }

        private void trackBar7_Scroll(object sender, EventArgs e)
        {
            label43.Text = (trackBar7.Value * 2).ToString();
            Common.Number_NScan_Lines = trackBar7.Value * 2;
            RefreshDraw();
        }

        private void CScanForm_ResizeEndEvent(object sender, EventArgs e)
        {
            Common.StopResetingDirectXDuringInitialisation = true;
            Common.StopResetingDirectXDuringInitialisation3D = true;
            Splitter_MouseUp(sender, null);
            Common.StopResetingDirectXDuringInitialisation = false;
            Common.StopResetingDirectXDuringInitialisation3D = false;
            Common.ResetSurfacesAndGrid = true;
            Common.RefreshCScan = true;
            Common.MouseDownForCscanScolling = true;
        }

        private void trackBar6_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Common.Show_BScan_Rainbow)
            {
                Program.ParentForm.ChildForm_CScanForm.RefreshRainbowBScan();
                if (Common.MouseOver2DControl == true && !Common.DoScan)
                {
                    System.Windows.Forms.Cursor.Current = null;
                }
                else
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
            else
            {
                Program.ParentForm.ChildForm_CScanForm.Refresh_Full(true, false, false);
            }
        }

        private void panel6_Paint(object sender, PaintEventArgs e)
        {

        }

        private void _2D_BScan_Tab_Click(object sender, EventArgs e)
        {

        }

        private void tabPage4_Click(object sender, EventArgs e)
        {

        }
        #region Refresh.
        #endregion

        private void drawCscan1_MouseEnter(object sender, EventArgs e)
        {
            drawCscan1.Focus();
        }

        private void drawCscan3D1_MouseEnter(object sender, EventArgs e)
        {
            drawCscan3D1.Focus();
        }

        private void radioButton13_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton13.Checked)
            {
                Common.BScan_Rainbow_Default_Colours = true;
                try
                {
                    drawCscan1.RefreshDraw(true, new PointF());
                }
                catch (Exception)
                {

                }
            }
        }

        private void radioButton14_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton14.Checked)
            {
                Common.BScan_Rainbow_Default_Colours = false;
                try
                {
                    drawCscan1.RefreshDraw(true, new PointF());
                }
                catch (Exception)
                {

                }
            }
        }

        private void trackBar8_Scroll(object sender, EventArgs e)
        {
            drawCscan1.d3devCScan.BScanWindowScalar = trackBar8.Value;
            Common.RainbowAxis_Trigger = true;
            Common.RainbowAxis_UpdateMouse = true;
            Common.ResetSurfacesAndGrid = true;
            drawCscan1.ResetCScanGrid(false);
            Common.ResetSurfacesAndGrid = false;
            if (Common.LockOnThisAScan)
            {

                Common.CScanMousePosition = Common.Rainbow_CScanMousePosition;
                CalculateRasterPosition(Common.Rainbow_CScanMousePosition);
                Common.RefreshCScan = true;
                SetTextForPosition(Common.Rainbow_CScanMousePosition);
                GotoPosition(Common.Rainbow_CScanMousePosition.X, Common.Rainbow_CScanMousePosition.Y);
                CalculateRasterPosition(Common.Rainbow_CScanMousePosition);
                SetTextForPosition(Common.Rainbow_CScanMousePosition);
                GotoPosition(Common.Rainbow_CScanMousePosition.X, Common.Rainbow_CScanMousePosition.Y);
                drawCscan1.RefreshDraw(false, Common.Rainbow_CScanMousePosition);
            }
            else
            {
                Common.RainbowAxis_Trigger = true;
                Common.Show_BScan_Rainbow = true;
                Common.MouseDownForCscanScolling = true;
                Common.RainbowAxis_UpdateMouse = false;
                RefreshRainbowBScan();
            }

        }

        private void panel5_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
