/*
 * Runs the analysis side of the C-Scan form: preparing a new scan, selecting areas for statistics
 * or 3D, jumping to listed minimum and maximum defects, choosing layers, turning threshold changes
 * into limits, and switching the 2D/3D display options. Nearly every handler writes a value into
 * the shared static Common state and then asks drawCscan1 (2D) or drawCscan3D1 (3D) to repaint or
 * rebuild. Whether it redraws right away usually depends on Common.GetDataFlag, Common.DoScan and
 * Common.MouseDownForCscanZooming. The 2D and 3D area selections share Common.SelectArea and
 * TempShowSelectedArea, so a selection started by one kind can be ended by the other. NewScan sets
 * the pause flags before its work, and each of its returns after that point calls
 * ResumeAfterNewScanSetup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using static TALTEREX.CommonDevices;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.Win32;



namespace TALTEREX
{
    public partial class CScanForm : BaseChildForm
    {

        #region C-Scan tool strip events and functions  ==========================================================================================================

        /// <summary>
        /// Lets capture, analysis and the A-Scan run again after NewScan paused them, and clears
        /// the setup flag.
        /// </summary>
        private void ResumeAfterNewScanSetup()
        {
            Common.Pause_Capture = false;
            Common.NewScanSetupFlag = false;
            Common.Pause_Analyse = false;
            Common.Pause_AScan = false;
        }

        /// <summary>
        /// Prepares a fresh scan. It pauses capture, A-Scan and analysis, offers calibration when
        /// none is found, creates the scan configuration, resets display state and then resumes the
        /// paused work. On the rejected paths it re-enables tableLayoutPanel4, resumes the paused
        /// work and returns.
        /// </summary>
        public void NewScan(bool UseResetDataMessageBox)
        {
            // Both the control box and the UT clock must be reported available. This check runs
            // before any pause flag or panel state changes, so returning here leaves capture,
            // analysis and tableLayoutPanel4 as they were.
            if (Common.SOLRITRA_Available == false || Common.UT_Clock_Available == false)
            {
                MessageBox.Show("SOLRITRA device not found or connected.  Please ensure both USB cables from the SOLRITRA control box is connected.", Common.ApplicationName + ": Not Connected", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // The firmware version is read from the device again on every new scan and kept in
            // Common.FirmwareVersion.
            Common.FirmwareVersion = SOLRITRAProcedures.SOLRITRA_GetFirmwareVersionNumber();
            ClearAreaSelections();
            // CheckIf_SOLRITRA_HasChanged's result is used as "a calibration file exists" for the
            // prompt below.
            bool CalFileFound = CheckIf_SOLRITRA_HasChanged();
            // Disabling tableLayoutPanel4 disables its child controls while setup runs. Every
            // return below that abandons the scan turns it back on first.
            tableLayoutPanel4.Enabled = false;
            // button10_Click sets NewScanSetupFlag before calling, and setting it here as well
            // covers other callers. The three pause flags hold capture, A-Scan and analysis until
            // ResumeAfterNewScanSetup clears them.
            Common.NewScanSetupFlag = true;
            Common.Pause_Capture = true;
            Common.Pause_AScan = true;
            Common.Pause_Analyse = true;
            Common.Pause_AScan = true;
            StopAnimation();
            // Tempflag records whether data was being gathered when setup began. The end of this
            // method reads it to clear Pause_AScan again.
            bool Tempflag = Common.GetDataFlag;

            if (Tempflag == true)
            {
                Common.Pause_AScan = true;
                System.Threading.Thread.Sleep(1);
            }

            Common.Pause_Analyse = true;
            Common.Pause_AScan = true;
            System.Threading.Thread.Sleep(10);
            Common.AnalysisInProgress = false;

            // Any exception inside this block is swallowed. A failure in the message boxes or in
            // calibration therefore still falls through to the scan creation below.
            try
            {
                if (Common.DisengageSensors == true)
                {
                    MessageBox.Show("Sensors are disengaged!!!, Please set SOLRITRA scan head to Zero manually", Common.ApplicationName + ": ");
                }
                if (Common.UT_Clock_Available == true && Common.SOLRITRA_Available == false)
                {
                    this.ParentForm.Invoke(Program.ParentForm.StatusDel);
                }
                
                // Checking radioButton10 runs radioButton10_CheckedChanged. That turns the
                // top/bottom 3D layer options off and refreshes the 3D view when no data is being
                // gathered.
                radioButton10.Checked = true;

                // No calibration found
                if (Common.SOLRITRA_Available == true && Common.DisengageSensors == false && (Common.LengthOfScanHeadScanable != Common.ScanHeadLength.ScanHead_NOTFOUND) && (CalFileFound == false))
                {
                    // Answering No abandons the new scan. The panel is re-enabled and the paused
                    // work resumes.
                    if (MessageBox.Show("No Calibration.  Do you want to Calibrate now?", Common.ApplicationName + ": Calibration", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        // After calibration CalFileFound becomes true. Execution then continues to
                        // the scan creation below instead of returning.
                        PerformCalibration();
                        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                        Common.StartScanButtonEnabled = true;
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        CalFileFound = true;
                    }
                    else
                    {
                        tableLayoutPanel4.Enabled = true;
                        ResumeAfterNewScanSetup();
                        System.Windows.Forms.Application.DoEvents();
                        return;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            // Three cases are tried in order. A known scan head length, or disengaged sensors,
            // creates the scan directly. No USB and no device also creates it. Otherwise the user
            // is asked to calibrate; answering No here falls through, so the display reset below
            // still runs without a new scan being created.
            if (Common.LengthOfScanHeadScanable != Common.ScanHeadLength.ScanHead_NOTFOUND || Common.DisengageSensors == true)
            {
                // A false result from CreateNewScan abandons the rest of the reset. The panel is
                // re-enabled and the paused work resumes before returning, so the display state
                // below is left unchanged.
                if (CreateNewScan(true) == false)
                {
                    tableLayoutPanel4.Enabled = true;
                    ResumeAfterNewScanSetup();
                    return;
                }
            }
            else if (Common.USB_Available == false && Common.SOLRITRA_Available == false)
            {
                if (CreateNewScan(true) == false)
                {
                    tableLayoutPanel4.Enabled = true;
                    ResumeAfterNewScanSetup();
                    return;
                }
            }
            else if (MessageBox.Show("No Calibration.  Do you want to Calibrate now?", Common.ApplicationName + ": Calibration", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                PerformCalibration();
                // The scan head length is checked again after calibrating. If it is still not
                // found, no scan is created and button1 is disabled, but the reset below
                // continues.
                if (Common.LengthOfScanHeadScanable != Common.ScanHeadLength.ScanHead_NOTFOUND || Common.DisengageSensors == true)
                {
                    if (CreateNewScan(true) == false)
                    {
                        tableLayoutPanel4.Enabled = true;
                        ResumeAfterNewScanSetup();
                        return;
                    }
                }
                else
                {
                    button1.Enabled = false;
                }
            }
            // The colour scale bitmap is refreshed only while the colour form exists.
            if (Program.ParentForm.ChildForm_ColourForm != null)
            {
                Program.ParentForm.ChildForm_ColourForm.colourPanel1.ColourScaleBitmapRefresh(true);
            }
            Common.Show_BScan_Rainbow = false;
            // The loaded flag and the two temp file settings go back to their _Original values.
            // Each new scan therefore starts from the same save settings.
            Common.SaveAScanData_Loaded = Common.SaveAScanData_Loaded_Original;
            Common.SaveAScanData_TempFile = Common.SaveAScanData_TempFile_Original;
            Common.SaveAScanReProcessedData_TempFile = Common.SaveAScanReProcessedData_TempFile_Original;
            // This goes through the parent's ChildForm_CScanForm reference rather than this
            // instance. It resets the statistics radio button and the minimum list, and selects
            // single-layer 3D again.
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                Program.ParentForm.ChildForm_CScanForm.radioButton1.Checked = true;
                Program.ParentForm.ChildForm_CScanForm.listBoxMinimum.Items.Clear();
                Program.ParentForm.ChildForm_CScanForm.radioButton10.Checked = true;
            }
            try
            {
                // Selecting this radio button runs radioButton5_CheckedChanged, which maximises
                // the 2D view unless Common.InitialisingCScan is set. Any exception from the
                // layout change is ignored.
                Visual2DMaximize_radioButton.Checked = true;
            }
            catch (Exception)
            {
            }
            // Analyse can be null before any data has been analysed, so its data is cleared only
            // when it exists.
            if (Analyse != null)
            {
                Analyse.ClearAllData();
            }
            // ResumeAfterNewScanSetup already sets Pause_AScan to false. The Tempflag branch after
            // it writes the same value.
            ResumeAfterNewScanSetup();
            if (Tempflag == true)
            {
                Common.Pause_AScan = false;
            }
            tableLayoutPanel4.Enabled = true;
            // The current scan configuration is pushed to the parent and saved automatically once
            // the panel is usable again. The disk space check runs last, after the button text is
            // reset.
            Program.ParentForm.SOLRITRAScanConfiguration_Update(Common.SOLRITRACurrentScanConfigToUse, true);
            Program.ParentForm.AutomaticSave();
            button17.Enabled = true;
            button1.Text = "Start Scan (F11)";
            Utilities Utilities = new Utilities();
            Utilities.CheckAvailableDiskSpaceForScan();
        }


        #endregion



        /// <summary>
        /// Clears the maximum, minimum and other statistics lists through the parent's C-Scan form
        /// reference, not through this instance.
        /// </summary>
        public void ClearStatisticsInformation()
        {
            Program.ParentForm.ChildForm_CScanForm.listBoxMaximum.Items.Clear();
            Program.ParentForm.ChildForm_CScanForm.listBoxMinimum.Items.Clear();
            Program.ParentForm.ChildForm_CScanForm.listBoxOtherStatistics.Items.Clear();
        }

        /// <summary>
        /// NewScanSetupFlag guards against re-entry. A second click while NewScan is still running,
        /// for example while one of its message boxes or DoEvents is pumping messages, is ignored.
        /// The flag is cleared again even when NewScan returns at its first device check.
        /// </summary>
        public void button10_Click(object sender, EventArgs e)
        {
            if(Common.NewScanSetupFlag == false)
            {
                Common.NewScanSetupFlag = true;
                NewScan(true);
                Common.NewScanSetupFlag = false;
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The selected index is cast straight to VertexFanType, so the combo items must be
                // in the same order as the enum values. The DirectX drawing is not reset while 3D
                // initialisation is running. The cursor is reset through the parent's delegate
                // even when the cast or the reset throws.
                Common._3DDrawingMode = (Common.VertexFanType)comboBox1.SelectedIndex;
                if (drawCscan3D1 != null && Common.StopResetingDirectXDuringInitialisation3D == false)
                {
                    drawCscan3D1.d3d.ResetDrawing(false);
                }
            }
            catch (Exception)
            {
            }
            Program.ParentForm.CursorDelegateParent.Invoke(Cursors.Default);
        }

        //============================================================================================
        #region Area Selection functions  =================================================
        
        public void FinishAreaSelection()
        {
            try
            {
                // Restores ShowAreaSelection to the value that StartAreaSelection or
                // SelectAreaFor3D saved, and leaves selection mode. Both the 2D and the 3D
                // controls are reset to their normal text and colour, whichever kind of selection
                // was active. ShowAreaSelection3D is set back to true.
                Common.ShowAreaSelection = TempShowSelectedArea;
                checkBox11.Checked = Common.ShowAreaSelection;

                Common.SelectArea = false;
                button11.Text = "Select area for analysis";
                button11.ForeColor = SystemColors.ControlText;

                Common.ShowAreaSelection3D = true;
                button6.Text = "Select area for 3D";
                button6.ForeColor = SystemColors.ControlText;
                button7.Text = "Select area for 3D";
                button7.ForeColor = SystemColors.ControlText;
                drawCscan1.selectAreaFor3DToolStripMenuItem.Text = "Select area for 3D";
                drawCscan1.selectAreaFor3DToolStripMenuItem.ForeColor = SystemColors.ControlText;
            }
            catch (Exception)
            {
            }
        }
        private void button11_Click(object sender, EventArgs e)
        {
            // The toggle reads the shared Common.SelectArea. Clicking this while a 3D selection is
            // active therefore finishes that selection instead of starting a 2D one.
            if (Common.SelectArea == false)
            {
                StartAreaSelection();
            }
            else
            {
                FinishAreaSelection();
            }
            
        }
        
        private void StartAreaSelection()
        {
            // ShowAreaSelection3D set to false marks this as an analysis selection. The current
            // ShowAreaSelection is saved in TempShowSelectedArea so FinishAreaSelection can
            // restore it. It is then forced on so the rectangle is visible while selecting.
            Common.ShowAreaSelection3D = false;
            TempShowSelectedArea = Common.ShowAreaSelection;
            Common.ShowAreaSelection = true;
            
            Common.SelectArea = true;
            button11.Text = "Cancel selection";
            button11.ForeColor = Color.Red;
        }

        private void TimerDrawing_Tick(object sender, EventArgs e)
        {
            // The timer repaints the 2D C-Scan only while no zoom drag is in progress.
            if (Common.MouseDownForCscanZooming == false)
            {
                drawCscan1.InvokePaint();
            }
        }

        #endregion

        private void checkBox11_CheckedChanged(object sender, EventArgs e)
        {
            // The repaint is skipped during a zoom drag or a running scan. The new flag is used on
            // the next paint.
            Common.ShowAreaSelection = checkBox11.Checked;
            if ((Common.MouseDownForCscanZooming == false) && (Common.DoScan == false))
            {
                drawCscan1.InvokePaint();
            }
        }
        private void listBox2_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void listBoxMinimum_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                    // Clicking in the minimum list clears the selection in the maximum list, so
                    // only one defect row is selected at a time.
                    listBoxMaximum.ClearSelected();
                    listBoxMaximum.Refresh();
            }
            catch (Exception)
            {
            }
        }

        private void listBoxMinimum_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Row 0 has no entry in AreaStatistics.Minimum. Row n reads Minimum[n - 1]; for
                // example, selecting row 3 reads Minimum[2].
                if (listBoxMinimum.SelectedIndex > 0)
                {
                    Common.defect point = (Common.defect)Common.AreaStatistics.Minimum[listBoxMinimum.SelectedIndex - 1];
                    CurrentAnalysisDefect = point;
                    PointF Pt = new PointF(point.X, point.Y);
                    GoToPosition_Animate(Pt.X, Pt.Y);

                    // This loop pumps messages until the animation ends or a scan starts. Other UI
                    // events, including this handler, can run during the wait.
                    while (Common.CScan_AnimationInProgress == true && Common.DoScan == false)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // LockOnThisAScan is cleared so the position update and showAScan can draw the
                    // A-Scan at the defect. It is set again at the end and stays set after this
                    // handler returns.
                    Common.LockOnThisAScan = false;
                    this.drawCscan1.d3devCScan.DrawPositionText = true;
                    this.drawCscan1.UpdateCScanPosition(new PointF(Pt.X, Pt.Y));
                    GoToPositionByUser = Pt;
                    this.button23_Click(this, new EventArgs());
                    Common.LockOnThisAScan = false;
                    this.drawCscan1.d3devCScan.showAScan(new PointF(Pt.X, Pt.Y), false);
                    Common.LockOnThisAScan = true;

                }
            }
            catch (Exception)
            {
            }
            // This runs even when the selection code throws. In area statistics mode it makes sure
            // the area selection button is usable again.
            if(Common.AreaStatisticsMode == StatisticsMode.Area)
            {
                button11.Enabled = true;
            }
        }

        /// <summary>
        /// The mirror of listBoxMinimum_MouseDown: clicking the maximum list clears the minimum
        /// list's selection.
        /// </summary>
        private void listBoxMaximum_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                listBoxMinimum.ClearSelected();
                listBoxMinimum.Refresh();
            }
            catch (Exception)
            {
            }
        }

        private void listBoxMinimum_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void listBoxMaximum_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void listBoxMaximum_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Works like listBoxMinimum_SelectedIndexChanged but reads AreaStatistics.Maximum.
                // Row n maps to Maximum[n - 1], and row 0 does nothing.
                if (listBoxMaximum.SelectedIndex > 0)
                {
                    Common.defect point = (Common.defect)Common.AreaStatistics.Maximum[listBoxMaximum.SelectedIndex - 1];
                    CurrentAnalysisDefect = point;
                    PointF Pt = new PointF(point.X, point.Y);
                    GoToPosition_Animate(Pt.X, Pt.Y);

                    while (Common.CScan_AnimationInProgress == true && Common.DoScan == false)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }

                    Common.LockOnThisAScan = false;
                    this.drawCscan1.d3devCScan.DrawPositionText = true;
                    this.drawCscan1.UpdateCScanPosition(new PointF(Pt.X, Pt.Y));
                    GoToPositionByUser = Pt;
                    this.button23_Click(this, new EventArgs());
                    Common.LockOnThisAScan = false;
                    this.drawCscan1.d3devCScan.showAScan(new PointF(Pt.X, Pt.Y), false);
                    Common.LockOnThisAScan = true;

                }
            }

            catch (Exception)
            {
            }

            if (Common.AreaStatisticsMode == StatisticsMode.Area)
            {
                button11.Enabled = true;
            }
        }

        public void SetTextForPosition(PointF Pt)
        {
            // The point is written into the shared tempCScanMouseOverPosition field, overwriting
            // the last mouse-over position. The thickness reading is then taken there for the
            // current 2D layer.
            drawCscan1.d3devCScan.tempCScanMouseOverPosition.X = Pt.X;
            drawCscan1.d3devCScan.tempCScanMouseOverPosition.Y = Pt.Y;
            drawCscan1.d3devCScan.GetThicknessReading(drawCscan1.d3devCScan.tempCScanMouseOverPosition, Common.CurrentCScanLayer_2D);
        }

        public void CalculateRasterPosition(PointF Pt)
        {
            // Converts a C-Scan position into an index in the raster buffer. X is divided by the
            // save interval and Y by the vertical increment to get column and row. For example,
            // with CScan_SaveEveryPosition = 2, CScan_VerticalIncrement = 1 and CScanLinearWidth =
            // 100, Pt = (10, 2) gives column 5, row 2 and index 2*100 + 5 = 205.
            PointF CalculatedPt = new PointF(Pt.X / (float)Common.CScan_SaveEveryPosition, Pt.Y / (float)Common.CScan_VerticalIncrement);

            // The test uses the raw Pt.Y, not the scaled row. IEEERemainder gives 1 or -1 for an
            // odd row and 0 for an even one, so every odd row takes the reversed branch.
            if (Math.IEEERemainder(Pt.Y, 2) != 0)
            {
                // This is the reversed row branch. With the same numbers as above, Pt = (10, 1)
                // gives column 5, row 1 and index 1*100 + (100 - 5) - 1 = 194. The int cast
                // truncates the whole sum, not each part.
                Common.CScanMousePosition_Raster = (int)(CalculatedPt.Y * Common.CScanLinearWidth + (Common.CScanLinearWidth - CalculatedPt.X) - 1);
            }
            else
            {
                Common.CScanMousePosition_Raster = (int)(CalculatedPt.Y * Common.CScanLinearWidth + CalculatedPt.X);
            }
        }

        private void listBoxOtherStatistics_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            // Global statistics need no area, so the area selection button is disabled before the
            // statistics are recalculated.
            if (radioButton3.Checked == true)
            {
                button11.Enabled = false;
                drawCscan1.CalculateGlobalStatistics();
                if (Common.MouseDownForCscanZooming == false)
                {
                    drawCscan1.InvokePaint();
                }
                this.Cursor = Cursors.Default;
            }
        }

        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton4.Checked == true)
            {
                // The previous rectangle is restored first, so switching back from global mode
                // recalculates the last chosen area.
                Common.AreaRectangle_Start = Common.AreaRectangle_Start_Previous;
                Common.AreaRectangle_End = Common.AreaRectangle_End_Previous;
                button11.Enabled = true;
                drawCscan1.CalculateAreaStatistics(true);
                if (Common.MouseDownForCscanZooming == false)
                {
                    drawCscan1.InvokePaint();
                }
            }
        }

        private void button12_Click(object sender, EventArgs e)
        {
            // Copies the statistics text last prepared in Common.ClipboardText_Statistics. Nothing
            // is recalculated here.
            Clipboard.SetText(Common.ClipboardText_Statistics);
        }

        //============================================================================
        private void minMaxThresholdControl1_OnValueChangeEvent(object sender, EventArgs e)
        {
            // Layer n of the 2D C-Scan uses gate GateList[n + 1]. Amplitude gates scale the
            // percentages against 200; other gates scale them against MeasurmentColourMax. For
            // example, a MaximumPercentage of 0.5 gives a higher threshold of 100 on an amplitude
            // layer.
            if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
            {
                Common.CScan_Maximum_Higher_Threshold = (float)(200 * minMaxThresholdControl1.MaximumPercentage);
                Common.CScan_Minimum_Lower_Threshold = (float)(200 * minMaxThresholdControl1.MinimumPercentage);
            }
            else
            {
                Common.CScan_Maximum_Higher_Threshold = (float)(Common.MeasurmentColourMax * minMaxThresholdControl1.MaximumPercentage);
                Common.CScan_Minimum_Lower_Threshold = (float)(Common.MeasurmentColourMax * minMaxThresholdControl1.MinimumPercentage);
            }
        }

        private void minMaxThresholdControl1_OnValueChangeCompleted(object sender, EventArgs e)
        {
            // The same thresholds as while dragging: amplitude layers in percent.
            minMaxThresholdControl1_OnValueChangeEvent(sender, e);
            // Statistics are recalculated only when the change completes, not on every value
            // change while dragging. radioButton4 picks area statistics when checked, and global
            // statistics otherwise.
            if (radioButton4.Checked)
            {
                drawCscan1.CalculateAreaStatistics(true);
            }
            else
            {
                drawCscan1.CalculateGlobalStatistics();
            }
        }
        //============================================================================

        #region C-Scan Layer Selection  .................................................................

        private void comboBoxLayerSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // comboBoxLayerSelectorStopDraw lets code change the combo items or index without
            // starting a redraw.
            if (Common.comboBoxLayerSelectorStopDraw == true)
            {
                return;
            }
            Common.CurrentCScanLayer_2D = comboBoxLayerSelector.SelectedIndex;
            // When the index differs, this fires
            // comboBox_LayerSelectorDuringScan_SelectedIndexChanged, which does its own redraw or
            // sets RefreshCScan before Refresh_Full below. Its write back to this combo carries
            // the same index, so no further event is raised.
            comboBox_LayerSelectorDuringScan.SelectedIndex = Common.CurrentCScanLayer_2D;

            if ((Common.GetDataFlag == false) && (Common.comboBoxLayerSelectorStopDraw == false))
            {
                bool cancel = false;
                Refresh_Full(true, cancel, false);
            }
            else
            {
                // While data is being gathered, only RefreshCScan is set, and the redraw is left
                // to whatever reads that flag.
                Common.RefreshCScan = true;
            }
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        private void comboBox_LayerSelectorDuringScan_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Common.comboBoxLayerSelectorStopDraw == true)
            {
                return;
            }
            // The in-scan selector keeps comboBoxLayerSelector in step. When idle it redraws with
            // RefreshDraw and ReDraw_Only instead of a full refresh.
            Common.CurrentCScanLayer_2D = comboBox_LayerSelectorDuringScan.SelectedIndex;
            comboBoxLayerSelector.SelectedIndex = Common.CurrentCScanLayer_2D;
            if (Common.GetDataFlag == false)
            {
                drawCscan1.RefreshDraw(true, new PointF());
                drawCscan1.ReDraw_Only(true);
            }
            else
            {
                Common.RefreshCScan = true;
            }
        }

        #endregion
        //======================================================================================================

        #region  Flip Left to Right Events   ------------   and  Abort Scan
        private void button13_Click(object sender, EventArgs e)
        {
            // Only the abort flag is set here. The scan stops wherever Common.ErrorAbortScan is
            // read.
            Common.ErrorAbortScan = true;
        }

        private void checkBox12_CheckedChanged(object sender, EventArgs e)
        {
            // The 2D and 3D flip flags follow this box. Setting checkBox13 runs its handler, which
            // writes the same value again. FlipDataHorizontally runs on each change, so checking
            // and then unchecking restores the original orientation.
            Common.FlipCScan = checkBox12.Checked;
            Common.FlipCScan3D = checkBox12.Checked;
            checkBox13.Checked = Common.FlipCScan3D;
            Analyse.FlipDataHorizontally();
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                Program.ParentForm.ChildForm_CScanForm.Refresh_Full(true, true, false);
                Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.Refresh_Full(false);
            }
        }

        private void checkBox13_CheckedChanged(object sender, EventArgs e)
        {
            Common.FlipCScan3D = checkBox13.Checked;
        }
        #endregion
        //======================================================================================

        private void textBox_AnaysisInformation_TextChanged(object sender, EventArgs e)
        {
        }

        private void button14_Click(object sender, EventArgs e)
        {
            // Ignored during a scan. When the 2D view is narrower than the form it is maximised;
            // otherwise the split 2D/3D layout is chosen.
            if (Common.DoScan == false)
            {
                try
                {
                    if (drawCscan1.Width < (this.Width - 1))
                    {
                        Visual2DMaximize_radioButton.Checked = true;
                    }
                    else
                    {
                        Visual2D_3D_Maximize_radioButton.Checked = true;
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        #region  TAB Page 4 Events  -------------------------------------

        #region  DirectX 2D display and 3D display   -------------------------   New
        
        private void radioButton5_CheckedChanged(object sender, EventArgs e)
        {
            // InitialisingCScan blocks layout changes while the C-Scan is being set up.
            // Splitter_MouseUp is called with null event arguments after maximising 2D.
            if ((Visual2DMaximize_radioButton.Checked == true) && (Common.InitialisingCScan == false))
            {
                Visual_2D_Maximise();
                Splitter_MouseUp(this, null);
            }
        }

        private void radioButton6_CheckedChanged(object sender, EventArgs e)
        {
            // Maximises the 3D view, with the same InitialisingCScan guard as the 2D option.
            if ((Visual3DMaximize_radioButton.Checked == true) && (Common.InitialisingCScan == false))
            {
                Visual_3D_Maximise();
            }
        }

        private void radioButton7_CheckedChanged(object sender, EventArgs e)
        {
            if ((Visual2D_3D_Maximize_radioButton.Checked == true) && (Common.InitialisingCScan == false))
            {
                // Split 2D and 3D C-Scan
                Visual_2D_3D_Restore();
            }
        }
                
        #endregion

        #region  Animation  ------------------------------------------
        
        private void trackBar2_Scroll(object sender, EventArgs e)
        {
            // The track bar value is divided by 1000; for example, 250 gives an animation speed of
            // 0.25.
            Common.Animation3Dspeed = ((float)trackBar2.Value) / 1000f;
        }
                
        #endregion

        #region Set 3D Area Selection -------------------------
        public void Update3DAndReDraw(bool ResetCamera, bool CloneCScanBufferIsFull)
        {
            // Each row of cScanBuffer is cloned into both the filtered and the temp filtered
            // buffers. Because the rows are float arrays, the copies hold their own values, and
            // changes to them leave cScanBuffer unchanged. Both filtered buffers must have at
            // least as many rows as cScanBuffer.
            if (SOLRITRA.AnalyseData.cScanBuffer != null && SOLRITRA.AnalyseData.cScanBuffer.Length > 0)
            {
                for (int i = 0; i < SOLRITRA.AnalyseData.cScanBuffer.Length; i++)
                {
                    SOLRITRA.AnalyseData.cScanBufferFiltered[i] = (float[])SOLRITRA.AnalyseData.cScanBuffer[i].Clone();
                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[i] = (float[])SOLRITRA.AnalyseData.cScanBuffer[i].Clone();
                }
            }
            if (ResetCamera == true)
            {
                Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.ResetCamera();
            }
            // SelectAreaFor3D toggles the selection. If no selection is active this starts a 3D
            // selection, and if one is active it finishes it, so each call to this method flips
            // that state.
            Program.ParentForm.ChildForm_CScanForm.SelectAreaFor3D();
            Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
            Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
            Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.RenderOnly();
        }
        
        public void SelectAreaFor3D()
        {
            // Starting a 3D selection saves ShowAreaSelection, sets ShowAreaSelection3D to true to
            // mark it as a 3D selection, and turns the three 3D selection controls red. When a
            // selection of either kind is already active, FinishAreaSelection ends it instead.
            if (Common.SelectArea == false)
            {
                TempShowSelectedArea = Common.ShowAreaSelection;
                Common.ShowAreaSelection3D = true;
                Common.SelectArea = true;
                button6.Text = "Cancel area selection";
                button6.ForeColor = Color.Red;
                button7.Text = "Cancel area selection";
                button7.ForeColor = Color.Red;
                drawCscan1.selectAreaFor3DToolStripMenuItem.Text = "Cancel 3D area selection";
                drawCscan1.selectAreaFor3DToolStripMenuItem.ForeColor = Color.Red;
            }
            else
            {
                FinishAreaSelection();
            }
        }
        private void button6_Click_1(object sender, EventArgs e)
        {
            SelectAreaFor3D();
        }
        #endregion

        #region  Draw Sides Check Box  ----------------------------
        private void checkBox2_CheckedChanged_1(object sender, EventArgs e)
        {
            // Unlike the edge options below, the sides are rebuilt and rendered even while data is
            // being gathered.
            Common.DrawSides3D = checkBox2.Checked;
            drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
            drawCscan3D1.d3d.RenderOnly();
        }
        #endregion

        #region Edge Checkbox and Colour Options ------  3D
        private void radioButton8_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton8.Checked == true)
            {
                // The solid colour option shows panel11. The 3D objects are rebuilt only when no
                // data is being gathered.
                panel11.Visible = true;
                Common.ColourTypeEdge_3D = Common.BScanType.SolidColour;

                if (Common.GetDataFlag == false)
                {
                    drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                    drawCscan3D1.d3d.RenderOnly();
                }
            }
        }

        private void radioButton9_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton9.Checked == true)
            {
                // The colour map option hides panel11 and rebuilds the 3D objects under the same
                // GetDataFlag condition.
                panel11.Visible = false;
                Common.ColourTypeEdge_3D = Common.BScanType.ColourMap;

                if (Common.GetDataFlag == false)
                {
                    drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                    drawCscan3D1.d3d.RenderOnly();
                }
            }
        }

        private void checkBox10_CheckedChanged_1(object sender, EventArgs e)
        {
            // Checked draws edges across the scan width; unchecked draws them across the selected
            // area width.
            if (checkBox10.Checked == true)
            {
                Common.EdgeDrawType = Common.EdgeType.ScanWidth;
            }
            else
            {
                Common.EdgeDrawType = Common.EdgeType.SelectedAreaWidth;
            }
            if (Common.GetDataFlag == false)
            {
                drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                drawCscan3D1.d3d.RenderOnly();
            }
        }
        #endregion

        private void button7_Click_1(object sender, EventArgs e)
        {
            // Behaves the same as button6_Click_1: it toggles 3D area selection.
            SelectAreaFor3D();
        }

        private void tabPage7_Click(object sender, EventArgs e)
        {
        }

        private void button14_Click_1(object sender, EventArgs e)
        {
            // The selection rectangle is normalised from its two corners. For example, Start (50,
            // 20) and End (10, 40) give width 40, height 20, X 10 and Y 20. Width and height are
            // truncated to int.
            MessageBox.Show("This save method does not save the Ascan data", Common.ApplicationName + ": ", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            SaveCScan SaveCScanMethod = new SaveCScan();
            AreaToCSV.Width = (int)Math.Abs(Common.AreaRectangle_End.X - Common.AreaRectangle_Start.X);
            AreaToCSV.Height = (int)Math.Abs(Common.AreaRectangle_End.Y - Common.AreaRectangle_Start.Y);
            if (Common.AreaRectangle_Start.X < Common.AreaRectangle_End.X)
            {
                AreaToCSV.X = Common.AreaRectangle_Start.X;
            }
            else
            {
                AreaToCSV.X = Common.AreaRectangle_End.X;
            }
            if (Common.AreaRectangle_Start.Y < Common.AreaRectangle_End.Y)
            {
                AreaToCSV.Y = (int)Common.AreaRectangle_Start.Y;
            }
            else
            {
                AreaToCSV.Y = (int)Common.AreaRectangle_End.Y;
            }
            SaveCScanMethod.SaveAreaToCSV(AreaToCSV, Common.DirectionOfTravelCScan_DuringScan);
        }

        
        private void checkBox15_CheckedChanged(object sender, EventArgs e)
        {
            // checkBox14 and checkBox15 mirror each other. Setting the other box fires its
            // handler, which sets this one to the state it already has, so no further event is
            // raised.
            if (checkBox15.Checked == true)
            {
                checkBox14.CheckState = CheckState.Checked;
                Common.Show3DAreaSelection = true;
            }
            else
            {
                checkBox14.CheckState = CheckState.Unchecked;
                Common.Show3DAreaSelection = false;
            }
            if ((Common.MouseDownForCscanZooming == false) && (Common.DoScan == false))
            {
                drawCscan1.InvokePaint();
            }
        }
        

        #region  Other Draw Checkboxes  ------------------------------------
        private void checkBox14_CheckedChanged(object sender, EventArgs e)
        {
            // The mirror of checkBox15_CheckedChanged, with the same repaint conditions.
            if (checkBox14.Checked == true)
            {
                checkBox15.CheckState = CheckState.Checked;
                Common.Show3DAreaSelection = true;
            }
            else
            {
                checkBox15.CheckState = CheckState.Unchecked;
                Common.Show3DAreaSelection = false;
            }
            if ((Common.MouseDownForCscanZooming == false) && (Common.DoScan == false))
            {
                drawCscan1.InvokePaint();
            }
        }

        private void checkBox16_CheckedChanged(object sender, EventArgs e)
        {
            // The 3D datum redraw is skipped during a zoom drag or a running scan.
            Common.Draw3DDatum = checkBox16.Checked;
            if ((Common.MouseDownForCscanZooming == false) && (Common.DoScan == false))
            {
                drawCscan3D1.RefreshDraw();
            }
        }

        
        private void checkBox17_CheckedChanged(object sender, EventArgs e)
        {
            // The 2D datum redraw uses the same conditions as the 3D datum.
            Common.DrawDatum = checkBox17.Checked;
            if ((Common.MouseDownForCscanZooming == false) && (Common.DoScan == false))
            {
                drawCscan1.InvokePaint();
            }
        }
        #endregion
        //===================================================
        #region 3D Layer Selection  -------------------------
        private void comboBox3DLayer_Bottom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Common.comboBoxLayerSelectorStopDraw == true)
            {
                return;
            }
            // Changing the bottom layer goes through Update3DAndReDraw, which reloads the filtered
            // buffers and also toggles the area selection.
            Common.CurrentCScanLayer_3D_Bottom = comboBox3DLayer_Bottom.SelectedIndex;

            if ((Common.GetDataFlag == false) && (Common.comboBoxLayerSelectorStopDraw == false))
            {
                this.Update3DAndReDraw(false, false);
            }
        }

        private void comboBox3DLayer_Top_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Common.comboBoxLayerSelectorStopDraw == true)
            {
                return;
            }
            // Changing the top layer only does a full 3D refresh with true.
            Common.CurrentCScanLayer_3D_Top = comboBox3DLayer_Top.SelectedIndex;

            if ((Common.GetDataFlag == false) && (Common.comboBoxLayerSelectorStopDraw == false))
            {
                drawCscan3D1.Refresh_Full(true);
            }
        }

        private void radioButton10_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton10.Checked == true)
            {
                // radioButton10 selects single-layer 3D, so the top layer controls are disabled.
                SetLayerOptionsEnabled(false);
                if (Common.GetDataFlag == false)
                {
                    drawCscan3D1.Refresh_Full(false);
                }
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        public void SetLayerOptionsEnabled(bool Enable)
        {
            // The flag and the three controls are set together, keeping the top/bottom option and
            // its controls in step.
            Common.CurrentCScanLayer_3D_ShowTopAndBottom = Enable;
            comboBox3DLayer_Top.Enabled = Enable;
            checkBox18.Enabled = Enable;
            label2.Enabled = Enable;
        }

        private void radioButton11_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton11.Checked == true)
            {
                // radioButton11 selects top and bottom layer 3D and enables the matching controls.
                SetLayerOptionsEnabled(true);
                if (Common.GetDataFlag == false)
                {
                    drawCscan3D1.Refresh_Full(false);
                }
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }
        private void checkBox18_CheckedChanged(object sender, EventArgs e)
        {
            // Checked gives normal polarity for the bottom layer, and unchecked gives inverse.
            if (checkBox18.Checked == true)
            {
                Common.CurrentCScanLayer_3D_Bottom_inverse_data = Common.DataPolarity.Normal;
            }
            else
            {
                Common.CurrentCScanLayer_3D_Bottom_inverse_data = Common.DataPolarity.Inverse;
            }
            if (Common.GetDataFlag == false)
            {
                drawCscan3D1.Refresh_Full(false);
            }
        }
        #endregion
        //=================================================================

        private void panel8_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ChangeBscanSolidColour();
        }

        private void panel7_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ChangeBscanSolidColour();
        }

        public void ChangeBscanSolidColour()
        {
            // The dialog opens with panel7's current colour. The ARGB value is kept as a uint and
            // cast back to int for Color.FromArgb; in the default unchecked context the cast keeps
            // the same 32 bits.
            ColorDialog ColourDialog = new ColorDialog();
            ColourDialog.Color = panel7.BackColor;
            if (ColourDialog.ShowDialog() == DialogResult.OK)
            {
                Common.BScan_SolidColour = (uint)ColourDialog.Color.ToArgb();
                panel7.BackColor = Color.FromArgb((int)Common.BScan_SolidColour);
                label8.BackColor = Color.FromArgb((int)Common.BScan_SolidColour);
                if (Common.DoScan == false)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                // The 3D view is refreshed unless data is being gathered and critical capture is
                // also in progress.
                if ((Common.GetDataFlag == false) || (Common.CriticalDataCaptureInProgress == false))
                {

                    drawCscan3D1.Refresh_Full(false);
                }
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }


        private void button15_Click_1(object sender, EventArgs e)
        {
        }


        //=================================================================================

        #region  Datum Z Offset and  Reset  -----------------


        public void SetImperialLabel()
        {
            // The top offset is shown again in inches, and the threshold control is told about the
            // unit change. SetMetricLabel does the same in millimetres.
            label13.Text = Common.InchString;
            textBoxApply1.Text = ((float)Utilities.DisplayMesurment((decimal)Common.CurrentCScanLayer_Top_Offset, true, true)).ToString();
            mesurmentString = Common.InchString;
            minMaxThresholdControl1.ChangeMeasurmentMetric();
        }
        public void SetMetricLabel()
        {
            label13.Text = Common.MMString;
            textBoxApply1.Text = ((float)Utilities.DisplayMesurment((decimal)Common.CurrentCScanLayer_Top_Offset, true, true)).ToString();
            mesurmentString = Common.MMString;
            minMaxThresholdControl1.ChangeMeasurmentMetric();
        }
        private void textBoxApply1_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                try
                {
                    // On Enter the text is parsed and the offset is stored in millimetres. When
                    // parsing fails, the box shows tempTextBoxApply1Text again, which is the value
                    // from the last successful parse.
                    tempTextBoxApply1Text = Convert.ToSingle(textBoxApply1.Text);


                    Common.CurrentCScanLayer_Top_Offset = (double)Utilities.ConvertMesurmentToMM(tempTextBoxApply1Text, false);
                    if ((Common.GetDataFlag == false) || (Common.CriticalDataCaptureInProgress == false))
                    {
                        drawCscan3D1.Refresh_Full(false);
                    }
                }
                catch (Exception)
                {
                    textBoxApply1.Text = tempTextBoxApply1Text.ToString();
                }
            }
        }

        
        private void groupBox7_Enter(object sender, EventArgs e)
        {
        }
        
        private void button15_Click(object sender, EventArgs e)
        {
            // Resets the 3D camera and redraws, but only while the parent holds a C-Scan form.
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.ResetCamera();
                Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.RefreshDraw();
            }
        }

        #endregion
        //=====================================================================

        #region  Save and Change Scan Directory button events    -----------------
        private void button16_Click(object sender, EventArgs e)
        {
            // Saving is handled by the parent form.
            Program.ParentForm.SaveCScan();
        }

        public void StartAScan()
        {
            try
            {
                // Does nothing when there is no A-Scan form. A hidden form is opened first and
                // then its StartAScan delegate is invoked. Exceptions are swallowed.
                if (Program.ParentForm.ChildForm_AScanForm != null)
                {
                    if (Program.ParentForm.ChildForm_AScanForm.Visible == false)
                    {
                        Program.ParentForm.OpenAScanWindow();
                    }
                    Program.ParentForm.ChildForm_AScanForm.StartAScan.Invoke();
                }
            }
            catch (Exception)
            {
            }
        }
        private void button17_Click(object sender, EventArgs e)
        {
            StartAScan();
        }
        #endregion
        //===================================================
        #region Other  -----------------------

        private void trackBar3_Scroll(object sender, EventArgs e)
        {
            // The radius comes from the track bar and has a floor of 5; for example, a value of 3
            // gives 5.
            drawCscan3D1.d3d.radius = trackBar3.Value;
            if (drawCscan3D1.d3d.radius <= (float)5)
            {
                drawCscan3D1.d3d.radius = 5;
            }
            if (Common.GetDataFlag == false)
            {
                drawCscan3D1.RefreshDraw();
            }
        }

        private void button18_Click(object sender, EventArgs e)
        {
            ExtrudeReset();
        }
        #endregion
        //=================================================

        #region Tracking Routines -----------------------
        private void checkBox19_CheckedChanged(object sender, EventArgs e)
        {
            // Sets the flag that controls whether the 2D C-Scan tracks the scan while it runs.
            Common.TrackingCScan2DDuringScan = checkBox19.Checked;
        }
        #endregion


        private void label3_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }

        private void label8_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }

        private void label17_DoubleClick(object sender, EventArgs e)
        {

        }

        #endregion
        //======================================================================

    }
}
