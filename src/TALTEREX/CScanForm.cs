/*
 * Runs a scan session and drives the 2D view on this form. StartScan checks calibration, shows a
 * setup dialog through StartInformation, zeroes the shared capture counters, locks most controls
 * and sets Common.DoScan. FinishScan later asks capture to stop, waits briefly for analysis to
 * catch up, unlocks the parent form and calls StopScan. Most state lives in static fields on
 * Common (DoScan, GetDataFlag, RefreshCScan, MouseDownForCscanScolling), which the redraw paths
 * read to choose between redrawing now and flagging a refresh. The zoom, resize and go-to-position
 * handlers move the view by setting grid scroll offsets on drawCscan1.d3devCScan and converting
 * them back to coordinates, and GoToPosition_Animate steps those offsets on a timer until both
 * axes reach their target.
 */
using static TALTEREX.CommonDevices;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;



namespace TALTEREX
{
    public partial class CScanForm : BaseChildForm
    {


        /// <summary>
        /// Ends a running scan, or only pumps pending window messages and returns when no scan has
        /// started. The order matters: stop is requested, analysis gets a bounded chance to catch
        /// up, flags are cleared and the parent controls re-enabled, and only then do StopScan and
        /// the button restore run.
        /// </summary>
        public void FinishScan(bool displayStopInformation)
        {
            if (!Common.ScanningHasStarted)
            {
                Application.DoEvents();
                return;
            }

            // Raised before the wait so capture stops adding work while NumberOfAnalysis catches
            // up with NumberOfCaptures.
            Common.StopScanPrematurely = true;
            // The wait counts message pumps, not elapsed time. timeCount is tested after each
            // DoEvents and breaks once it reaches 51, so the loop makes at most 52 DoEvents calls
            // and then continues even if analysis still lags.
            int timeCount = 0;
            while (Common.NumberOfAnalysis< Common.NumberOfCaptures)
            {
                Application.DoEvents();
                if (timeCount > 50)
                   {
                    break;
                }
                ++timeCount;
            }

            // Once GetDataFlag is false, the handlers in this form that check it (reset view,
            // B-scan and scale toggles, resize) start redrawing again.
            Common.DoScan = false;
            Common.GetDataFlag = false;
            Program.ParentForm.toolStrip.Enabled = true;
            Program.ParentForm.panel1.Enabled = true;
            Program.ParentForm.toolStripSavePreferences.Enabled = true;
            Program.ParentForm.toolStripSelectApplicationState.Enabled = true;

            StopScan(displayStopInformation);
            ReEnableButtonsAtEndOfScan();
        }



        /// <summary>
        /// Shows the scan setup summary and returns true when the scan may proceed. The unit switch
        /// runs first because every measurement line appends mesurmentString, which those setter
        /// methods choose; any unknown display type falls back to the metric label.
        /// </summary>
        public bool StartInformation()
        {
            string infoString = "";

            switch (Common.MeasurmentDisplayType)
            {
                case Common.Measurment.Millimeters:
                    SetMetricLabel();
                    break;
                case Common.Measurment.Inches:
                    SetImperialLabel();
                    break;
                default:
                    SetMetricLabel();
                    break;
            }

            int numberOfYSamples = (int)(Common.CScanWidth / Common.CScan_SaveEveryPosition);
            int SamplesEveryPosition = (int)(Common.CScanWidth / Common.CScan_VerticalIncrement);
            // Each line is a tab-aligned label, a value formatted by DisplayMesurment, the unit
            // label and a line break. The same layout is repeated in StopInformation.
            infoString = infoString + "Scan Length:\t\t" +Utilities.DisplayMesurment(Common.CScanLength , true, false)+ " " + mesurmentString + Common.CrLf;
            infoString = infoString + "Scan Width:\t\t" + Utilities.DisplayMesurment(Common.CScanWidth , true, false)+ " " + mesurmentString + Common.CrLf;
            infoString = infoString + "Y increment:\t\t" + Utilities.DisplayMesurment((decimal)Common.CScan_VerticalIncrement , true, false)+ " " + mesurmentString + Common.CrLf;
            infoString = infoString + "X increment:\t\t" + Utilities.DisplayMesurment((decimal)Common.CScan_SaveEveryPosition , true, false)+ " " + mesurmentString + Common.CrLf;
            infoString = infoString + "Direction of travel:\t\t" + Common.DirectionOfTravelCScan_DuringScan.ToString() + Common.CrLf;

            infoString = (infoString + Common.CrLf + "Date:\t\t\t" + Utilities.FormatDate(Common.Time_StartScan)) + Common.CrLf + "Start Time:\t\t" + Utilities.FormatTime(Common.Time_StartScan, TimeOutputFormat.Digital) + Common.CrLf;
            // If computing the estimated finish time throws, only the ETA line is dropped and the
            // dialog is still shown.
            try
            {
                DateTime ETA = Utilities.EstimatedTimeofArrival(Common.CScanLength , Common.CScanWidth , Common.CScan_VerticalIncrement , Common.CScan_SaveEveryPosition );
                infoString += Common.CrLf + "ETA:\t\t\t" + Utilities.FormatTime(ETA, TimeOutputFormat.Textual) + Common.CrLf + Common.CrLf;
            }
            catch (Exception ex) { }

            // Only Abort, Cancel and No return false. Every other result, including None and any
            // value not listed, returns true and lets StartScan continue.
            DialogResult result = ScanInformationDialog.ShowMessage("Scan Setup", infoString, true);
            switch (result)
            {
                case DialogResult.Abort:
                    return false;
                case DialogResult.Cancel:
                    return false;
                case DialogResult.Ignore:
                    return true;
                case DialogResult.No:
                    return false;
                case DialogResult.None:
                    return true;
                case DialogResult.OK:
                    return true;
                case DialogResult.Retry:
                    return true;
                case DialogResult.Yes:
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Builds and shows the end-of-scan summary. Its layout matches StartInformation, preceded
        /// by warnings when the scan timed out or was aborted on error, and followed by stop time,
        /// elapsed time and distance travelled.
        /// </summary>
        public bool StopInformation()
        {
            String infoString = "";



            switch (Common.MeasurmentDisplayType)
            {
                case Common.Measurment.Millimeters:
                    SetMetricLabel();
                    break;
                case Common.Measurment.Inches:

                    SetImperialLabel();
                    break;
                default:
                    SetMetricLabel();
                    break;
            }

            // Both warning blocks can appear together, with the timeout text first.
            if (Common.ScanTimedOut)
            {
                infoString = infoString + "PREMATURE END OF SCAN!" + Common.CrLf + "Please switch off the SOLRITRA control box to reset the SOLRITRA device." + Common.CrLf + Common.CrLf ;
            }
            if (Common.ErrorAbortScan)
            {
                infoString = infoString + "WARNING!!!!!!!!!!!!!!!" + Common.CrLf;
                infoString = infoString + "Scan has stopped before end of required scan" + Common.CrLf + Common.CrLf + Common.CrLf;
            }


            infoString = infoString + "Scan Length:\t\t" + Utilities.DisplayMesurment(Common.CScanLength , true, false)+ " " + mesurmentString + Common.CrLf;
            infoString = infoString + "Scan Width:\t\t" + Utilities.DisplayMesurment(Common.CScanWidth , true, false)+ " " + mesurmentString + Common.CrLf;
            infoString = infoString + "Y increment:\t\t" + Utilities.DisplayMesurment((decimal)Common.CScan_VerticalIncrement , true, false)+ " " + mesurmentString + Common.CrLf;
            infoString = infoString + "X increment:\t\t" + Utilities.DisplayMesurment((decimal)Common.CScan_SaveEveryPosition , true, false)+ " " + mesurmentString + Common.CrLf;
            infoString = infoString + "Direction of travel:\t\t" + Common.DirectionOfTravelCScan_DuringScan.ToString() + Common.CrLf + Common.CrLf;

            // Date and time lines are each wrapped so that a formatting failure only drops those
            // lines and leaves the rest of the report intact.
            try
            {
                infoString = infoString + "Date:\t\t\t" + Utilities.FormatDate(Common.Time_StartScan) + Common.CrLf + "Start Time:\t\t" + Utilities.FormatTime(Common.Time_StartScan, TimeOutputFormat.Digital) + Common.CrLf + "Stop Time:\t\t" + Utilities.FormatTime(DateTime.Now, TimeOutputFormat.Digital) + Common.CrLf;
            }
            catch (Exception ex) { }
            try
            {
                DateTime ElapsedTime = Utilities.ElapsedTime(Common.Time_StartScan, DateTime.Now);
                infoString = infoString + "Elapsed Time:\t\t" + Utilities.FormatTime(ElapsedTime, TimeOutputFormat.Textual) + Common.CrLf + Common.CrLf;
            }
            catch (Exception ex) { }

            // Distance is the virtual Y position count times the vertical increment. For example,
            // 200 positions at an increment of 0.5 gives 100, shown in the current display unit.
            infoString = infoString + "SOLRITRA travelled:\t\t" + Utilities.DisplayMesurment((decimal)(Common.CScanVirtualMotorYPos * Common.CScan_VerticalIncrement) , true, false)+ " " + mesurmentString + Common.CrLf;

            // Uses the same result-to-bool mapping as StartInformation: only Abort, Cancel and No
            // give false.
            DialogResult result = ScanInformationDialog.ShowMessage("Scan Results", infoString, false);
            switch (result)
            {
                case DialogResult.Abort:
                    return false;
                case DialogResult.Cancel:
                    return false;
                case DialogResult.Ignore:
                    return true;
                case DialogResult.No:
                    return false;
                case DialogResult.None:
                    return true;
                case DialogResult.OK:
                    return true;
                case DialogResult.Retry:
                    return true;
                case DialogResult.Yes:
                    return true;
                default:
                    return true;
            }
        }


        /// <summary>
        /// Sets the five scan buttons to Enable and shows groupBox4 only when they are disabled.
        /// BringToFront keeps the group box above overlapping controls whenever it is shown.
        /// </summary>
        private void EnableScanButtons(bool Enable)
        {
            button5.Enabled = Enable;
            button9.Enabled = Enable;
            button10.Enabled = Enable;
            button16.Enabled = Enable;
            button17.Enabled = Enable;
            groupBox4.Visible = !Enable;
            groupBox4.BringToFront();
        }

        /// <summary>
        /// Starts a scan when the head is calibrated or sensors are disengaged, and otherwise
        /// offers calibration. In the scan path, DoScan becomes true only after every setup step
        /// and UI lock has run.
        /// </summary>
        public void StartScan()
        {

            Thread.Sleep(100);
            CheckSOLRITRAFirmwareVersion();
            Thread.Sleep(100);
            // The firmware version is queried from the device and stored globally before any scan
            // decision is made.
            Common.FirmwareVersion = CommonDevices.SOLRITRAProcedures.SOLRITRA_GetFirmwareVersionNumber();

            // A ScanHead_NOTFOUND length means no calibration is loaded. DisengageSensors
            // overrides that check, so a scan can run without calibration.
            if ((Common.LengthOfScanHeadScanable != Common.ScanHeadLength.ScanHead_NOTFOUND) || (Common.DisengageSensors == true))
            {
                // Dialog before going into scan mode
                if (StartInformation() == false)
                {
                    // When the setup dialog is refused, nothing has changed yet apart from the
                    // firmware queries, so only the scan buttons, parent toolbar and panel need
                    // restoring.
                    EnableScanButtons(true);
                    Program.ParentForm.toolStrip.Enabled = true;
                    Program.ParentForm.panel1.Enabled = true;

                    return;
                }
                // Capture and analysis are paused while the four counters are zeroed and are
                // unpaused only at the end of setup. This lets FinishScan's NumberOfAnalysis <
                // NumberOfCaptures check start from a clean 0 and 0.
                Common.Pause_Capture = true;
                Common.Pause_Analyse = true;
                Common.Pause_AScan = false;
                Thread.Sleep(10);
                Common.AccumalatedCapturesTemp = 0;
                Common.AccumalatedCaptures = 0;
                Common.NumberOfAnalysis = 0;
                Common.NumberOfCaptures = 0;

                // Forces external joystick input on for the scan. Failures while ticking the
                // checkbox and setting the flags are swallowed, but InitializeInput sits outside
                // that try and runs in either case.
                if (Common.UseExternalJoystick == false)
                {
                    try
                    {
                        Program.ParentForm.ChildForm_Joystick_Control_Form.checkBox1.Checked = true;
                        Common.UseExternalJoystick = true;
                        Common.GetJoystickState = true;
                        // DoScan is still false at this point, so messages are pumped and the
                        // checkbox change is processed before input is initialised.
                        if (Common.DoScan == false) Application.DoEvents();


                    }
                    catch (Exception ep) { }
                    Program.ParentForm.ChildForm_Joystick_Control_Form.joystickPanel1.InitializeInput(Program.ParentForm.Handle);
                }

                // An A-scan lock is released before scanning. The menu tick and the drawing
                // control's lock state are both updated so they stay in step with the flag.
                if (Common.LockOnThisAScan == true)
                {
                    Common.LockOnThisAScan = false;
                    drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = false;
                    drawCscan1.ChangeAScanLockSetting(Common.LockOnThisAScan, true);
                }

                if (Program.ParentForm.ChildForm_VideoForm != null)
                {
                    Program.ParentForm.ChildForm_VideoForm.videoControl1.StopVideo();
                }

                groupBox6.Enabled = false;
                groupBox7.Enabled = false;
                Program.ParentForm.panel1.Enabled = false;
                // The gate setting for the temp A-scan file is restored from its Original copy at
                // the start of each scan.
                Common.SaveAScanData_TempFile_Gates = Common.SaveAScanData_TempFile_Gates_Original;
                Common.HotKeys_Enabled = false;
                label25.Enabled = false;
                label26.Enabled = false;
                trackBar1.Enabled = false;
                trackBar6.Enabled = false;
                button6.Enabled = false;
                groupBox5.Enabled = false;
                tableLayoutPanel7.Enabled = false;
                groupBox1.Enabled = false;
                scrollControl_ExtrudeFactor.Enabled = false;
                minMaxThresholdControl1.Enabled = false;
                tableLayoutPanel6.Enabled = false;
                button11.Enabled = false;
                radioButton3.Enabled = false;
                radioButton4.Enabled = false;
                checkBox11.Enabled = false;
                button14.Enabled = false;
                button12.Enabled = false;
                tabControl2.Enabled = false;
                tabControl3.Enabled = false;

                // The capture buffer length is taken from the scan width.
                Common.BufferLengthOfCaptures = Common.CScanWidth;

                if (Program.ParentForm.ChildForm_Joystick_Control_Form.Visible == false)
                {
                    Program.ParentForm.ChildForm_Joystick_Control_Form.SendToBack();
                }
                if (Program.ParentForm.ChildForm_DiagnosticForm.Visible == false)
                {
                    Program.ParentForm.ChildForm_DiagnosticForm.SendToBack();
                }
                // The inspection details form may not exist, so it is null-checked before its
                // visibility is read, unlike the joystick and diagnostic forms.
                if (Program.ParentForm.ChildForm_InspectionDetails != null)
                {
                    if (Program.ParentForm.ChildForm_InspectionDetails.Visible == false)
                    {
                        Program.ParentForm.ChildForm_InspectionDetails.SendToBack();
                    }
                }

                Program.ParentForm.CScan_EnableDisableForms(false, false);
                // A failure while relabelling the button or moving focus is ignored so that setup
                // continues.
                try
                {
                    Program.ParentForm.ChildForm_CScanForm.button1.Text = "Stop Scan (F11)";
                    button19.Focus();
                }
                catch (Exception ep) { }
                // Unpausing and raising DoScan come last. From here on, RefreshDraw only flags
                // RefreshCScan and the SetText methods skip forced repaints.
                Common.Pause_Analyse = false;
                Common.Pause_AScan = false;
                Common.Pause_Capture = false;
                Common.DoScan = true;
                Common.DoScanHasBegun = true;
                
                // The device is reset to zero only when the sensors are engaged.
                if (Common.DisengageSensors == false)
                {
                    SOLRITRAProcedures.SOLRITRA_ResetToZero();
                }
                // The start time is stamped once and copied to Time_StartScan, which the stop
                // summary uses for the date, start time and elapsed time.
                Common.InspectionDetails.StartTime = new DateTime();
                Common.InspectionDetails.StartTime = DateTime.Now;


                Common.Time_StartScan = Common.InspectionDetails.StartTime;
                Program.ParentForm.toolStrip.Enabled = false;

            }
            else
            {
                // Answering Yes runs PerformCalibration. Answering No re-enables the other forms.
                // The scan buttons are re-enabled either way.
                if (MessageBox.Show("No Calibration.  Do you want to Calibrate now?", Common.ApplicationName + ": Calibration", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    PerformCalibration();
                }
                else
                {

                    Program.ParentForm.CScan_EnableDisableForms(true, true);
                }

                EnableScanButtons(true);
            }
        }

        /// <summary>
        /// Toggles calibration. When no calibration is loaded it asks for confirmation and then
        /// calibrates, or in DEBUG mode loads fixed values. When calibration is loaded it just
        /// clears it and updates the status text.
        /// </summary>
        public void PerfromCalibrationOLD()
        {
            if (Common.DoCalibration == false)
            {
                if (MessageBox.Show("All previous scan data will be lost, Continue?", Common.ApplicationName + ": Reset Scan", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Common.DoCalibration = true;
                    if (Common.DEBUG == false)
                    {
                        // The wait cursor is shown only around the blocking CalibrateDevice call.
                        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                        Cal.CalibrateDevice();
                        this.Cursor = System.Windows.Forms.Cursors.Default;
                    }
                    else
                    {
                        // The debug path fills the calibration globals directly, with the total
                        // head length set to the scan width, and reapplies all settings if the
                        // settings form is open.
                        Common.NumberOfPulses = 6000;
                        Common.NumberOfPulsesPerMM = 8;
                        Common.LengthOfScanHeadScanable = Common.ScanHeadLength.SOLRITRA_600;
                        Common.LengthOfScanHeadTotal = Common.CScanWidth;
                        Common.Direction = Common.ScanDirection.LeftToRight;

                        if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
                        {
                            Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ApplyALLSettings();
                        }


                    }

                    // Underscores in the head name become spaces. For example, SOLRITRA_600 shows as
                    // "SOLRITRA 600 found".
                    Program.ParentForm.statusStrip.Items[0].Text = "Calibration Loaded, " + Common.LengthOfScanHeadScanable.ToString().Replace('_', ' ') + " found";
                    // After calibration, the 2D drawing is reset and the A-scan file size is
                    // recalculated, provided those forms exist.
                    if (Program.ParentForm.ChildForm_CScanForm != null)
                    {
                        Program.ParentForm.ChildForm_CScanForm.drawCscan1.ResetDrawing();
                    }
                    if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
                    {
                        Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.AscanFileSize();
                    }


                }
                else
                {
                    // Declining the reset passes false, which disables the scan buttons and shows
                    // groupBox4.
                    EnableScanButtons(false);
                    return;
                }




            }
            else {
                // This branch clears the calibration flag without asking for confirmation.
                Common.DoCalibration = false;
                Program.ParentForm.statusStrip.Items[0].Text = "Calibration not Loaded!";
            }



        }


        /// <summary>
        /// Resets the 2D view to zoom 100 when data is not being acquired. A track bar value of 100
        /// gives a zoom factor of 1.00 squared, which is 1.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (Common.GetDataFlag == false)
            {
                // These two flags are set before zooming so the zoom and refresh rebuild surfaces
                // and the grid rather than only scrolling.
                Common.ResetSurfacesAndGrid = true;
                Common.RefreshCScan = true;
                // Offsets are converted to coordinates and the scroll is reset before the zoom,
                // again after it, and once more at the end, so the stored coordinates match the
                // reset scroll.
                drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
                drawCscan1.d3devCScan.ResetScrollPosition();


                Program.ParentForm.ChildForm_CScanForm.trackBar1.Value = 100;

                if (Common.Show_BScan_Rainbow == true)
                {
                    // In rainbow B-scan mode the axis redraw is triggered and mouse-driven axis
                    // updates are suspended before the shared zoom-and-refresh sequence runs.
                    Common.RainbowAxis_Trigger = true;
                    Common.RainbowAxis_UpdateMouse = false;
                   
                    Zoom(true, false);
                    drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
                    drawCscan1.d3devCScan.ResetScrollPosition();
                    Program.ParentForm.ChildForm_CScanForm.Refresh_Full(true, false, false);


                    
                }
                else
                {
                    Zoom(true, false);
                    drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
                    drawCscan1.d3devCScan.ResetScrollPosition();
                    Program.ParentForm.ChildForm_CScanForm.Refresh_Full(true, false, false);
                }

                drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
                drawCscan1.d3devCScan.ResetScrollPosition();

                
            }
        }

        

        private void button3_Click(object sender, EventArgs e)
        {
            RefreshDraw();
        }

        /// <summary>
        /// Updates the stored view coordinates from the scroll offsets. During a scan it only flags
        /// RefreshCScan; otherwise it redraws immediately through ReDraw_Only. Does nothing if the
        /// parent has no C-scan child form.
        /// </summary>
        public void RefreshDraw()
        {
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();

                if (Common.DoScan == true)
                {
                    Common.RefreshCScan = true;
                }
                else
                {
                    drawCscan1.ReDraw_Only(true);
                }
            }

        }


        /// <summary>
        /// During a scan the text is set without a forced Refresh and repaints through normal
        /// message handling. When idle, Refresh paints it at once. The right and centre variants
        /// follow the same rule.
        /// </summary>
        public void SetText_Cscan_Info_Left(String text)
        {
            textBox_CScanInfo_Left.Text = text;
            if (!Common.DoScan)
            {
                textBox_CScanInfo_Left.Refresh();
            }
        }

        public void SetText_Cscan_Info_Right(String text)
        {
            textBox_CscanInfo_Right.Text = text;
            if (!Common.DoScan)
            {
                textBox_CscanInfo_Right.Refresh();
            }
        }

        public void SetText_Cscan_Info_Centre(String text)
        {
            textBox_CScanInfo_Centre.Text = text;
            if (!Common.DoScan)
            {
                textBox_CScanInfo_Centre.Refresh();
            }
        }

        
        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button2_Click_1(object sender, EventArgs e)
        {
            

           

        }

       

        

        private void textBox_CScanInfo_Centre_TextChanged(object sender, EventArgs e)
        {

        }

        private void button_maximize_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button_maximize_Click(object sender, EventArgs e)
        {
            // Does nothing whether or not data is being acquired.
            if (Common.GetDataFlag == false)
            {
                
                
                


            }
        }

        private void CScanForm_Load(object sender, EventArgs e)
        {



        }


        /// <summary>
        /// Shows or hides the B-scan. The two B-scan panels follow the checkbox, and the redraw is
        /// skipped while data is being acquired.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {

            Common.Show_BScan = checkBox1.Checked;
            if (Common.GetDataFlag == false)
            {
                RefreshDraw();
            }
            panel9.Enabled = checkBox1.Checked;
            panel2.Enabled = checkBox1.Checked;
        }

        private void CScanForm_VisibleChanged(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Text that does not parse as an integer leaves DebugPosition at its previous value.
        /// </summary>
        private void textBox2_TextChanged(object sender, EventArgs e)
        {
            try
            {
                Common.DebugPosition = Convert.ToInt32(textBox2.Text);
            }
            catch (Exception ep) { }
        }










        private void tableLayoutPanel2_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Stops any running animation and clears DrawCscan when the form closes. Errors while
        /// stopping the animation are ignored so drawing is still switched off.
        /// </summary>
        private void CScanForm_CloseFormEvent(object sender, int ID)
        {
            
                if (Common.CScan_AnimationInProgress == true)
                {
                    try
                    {
                        Common.CScan_AnimationInProgress = false;
                        AnimationButtonState = false;
                        T.Stop();

                    }
                    catch (Exception ep) { }
                }
                Common.DrawCscan = false;
            
        }


        
        public void ListMinimumValuesAndCoordinates(Boolean Clear)
        {

        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void textBoxApply1_KeyUp(object sender, KeyEventArgs e)
        {

            

        }

        private void textBoxApply1_TextChanged(object sender, EventArgs e)
        {

        }





        private void BorderBottomRight_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Shows the zoom factor rounded to two decimals. If reading or converting it throws, the
        /// label keeps only its prefix.
        /// </summary>
        public void Label_ZoomUpdate()
        {
            try
            {
                label25.Text = "Zoom factor : " + Math.Round((decimal)drawCscan1.d3devCScan.zoomFactor, 2).ToString();
                label25.Refresh();
            }
            catch (Exception ep)
            {
                label25.Text = "Zoom factor : ";
            }
        }

        /// <summary>
        /// Shows the vertical compression rounded to one decimal. If that throws, the label keeps
        /// its previous text.
        /// </summary>
        public void Label_YCompressionUpdate()
        {
            try
            {
                label26.Text = "Vertical compression factor : " + Math.Round((decimal)drawCscan1.d3devCScan.YCompressionFactor, 1).ToString();
                label26.Refresh();
            }
            catch (Exception ep)
            {

            }
        }

        /// <summary>
        /// Zooming from the track bar is ignored during a scan. Passing false marks the redraw as a
        /// scroll-style update, not a texture reset.
        /// </summary>
        private void trackBar1_Scroll(object sender, EventArgs e)
        {

            if (Common.DoScan == false)
            {
                Zoom(false, false);
            }
        }

        /// <summary>
        /// Applies the track bar zoom and redraws the 2D view. ResetTextures chooses between a full
        /// refresh (RefreshCScan set, scroll flag cleared) and a scroll-style redraw with the
        /// scroll flag held true.
        /// </summary>
        public void Zoom(Boolean ResetTextures, Boolean RefreshTestures)
        {
            
                if (ResetTextures == true)
                {
                    Common.MouseDownForCscanScolling = false;
                    Common.RefreshCScan = true;
                }
                else
                {
                    Common.MouseDownForCscanScolling = true;
                }

                // The zoom factor is (value / 100) rounded to two places and then squared. For
                // example, 150 gives 1.5 and then 2.25, and 50 gives 0.25, so the track bar is
                // non-linear.
                drawCscan1.d3devCScan.zoomFactor = Math.Round((double)trackBar1.Value / 100, 2);
                drawCscan1.d3devCScan.zoomFactor = drawCscan1.d3devCScan.zoomFactor * drawCscan1.d3devCScan.zoomFactor;

                Label_ZoomUpdate();
                Common.ResetSurfacesAndGrid = true;
                // ZoomChangePosition is true only for the duration of this RefreshDraw call.
                // MouseDownForCscanScolling is cleared afterwards in both modes.
                Common.ZoomChangePosition = true;
                // While an A-scan is locked, the redraw keeps the rainbow mouse position.
                // Otherwise it passes an empty point of (0, 0).
                if (Common.LockOnThisAScan == true)
                {
                    drawCscan1.RefreshDraw(RefreshTestures, Common.Rainbow_CScanMousePosition);
                }
                else
                {
                    drawCscan1.RefreshDraw(RefreshTestures, new PointF());
                }
                Common.ZoomChangePosition = false;
                Common.MouseDownForCscanScolling = false;

            


        }










        private void button_maximize_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Drawing is paused during a resize when data is not being acquired: DirectX resets are
        /// blocked, the B-scan is hidden and its previous state is saved, and DrawCscan is cleared
        /// until ResizeEnd.
        /// </summary>
        private void CScanForm_ResizeBegin(object sender, EventArgs e)
        {
            if (Common.GetDataFlag == false)
            {
                Common.StopResetingDirectXDuringInitialisation = true;
                Common.StopResetingDirectXDuringInitialisation3D = true;
                PrevShow_BScan = Common.Show_BScan;
                Common.Show_BScan = false;
                Common.MouseDownForCscanScolling = true;
                Common.DrawCscan = false;

            }
        }

        public void Refresh_Size()
        {
            // Reuses the resize-end path with a null EventArgs to re-lay out the form on demand.
            // CScanForm_MaximisedButtonPressed does the same.
            CScanForm_ResizeEnd(this, null);
        }

        private void CScanForm_MaximisedButtonPressed(object sender)
        {
            CScanForm_ResizeEnd(this, null);
        }

        /// <summary>
        /// Undoes CScanForm_ResizeBegin and reapplies the layout for the current view mode. It
        /// returns at once while data is being acquired.
        /// </summary>
        private void CScanForm_ResizeEnd(object sender, EventArgs e)
        {
            if (Common.GetDataFlag == true)
                return;

            this.ResumeLayout(true);
            drawCscan1.ResumeLayout(true);
            drawCscan3D1.ResumeLayout(true);

            // The DirectX reset flags are cleared before any redraw runs, because Refresh_Full
            // returns immediately while StopResetingDirectXDuringInitialisation3D is set.
            Common.StopResetingDirectXDuringInitialisation = false;
            Common.StopResetingDirectXDuringInitialisation3D = false;
            Splitter_MouseUp(sender, null);

                Common.DrawCscan = true;
            // Show_BScan is taken from checkBox1.Checked, not from the value saved in
            // PrevShow_BScan.
            Common.Show_BScan = checkBox1.Checked;
            Common.MouseDownForCscanScolling = true;
            Common.RefreshCScan = true;
            //Check Maximise mode
            switch (Common.CscanViewModeCurrent)
            {
                case Common.CScanViewMode._2D:
                    if (Visual2DMaximize_radioButton.Checked == true)
                    {
                        Visual_2D_Maximise();
                    }
                    else
                    {
                        Visual2DMaximize_radioButton.Checked = true;
                    }
                    break;
                case Common.CScanViewMode._3D:
                    if (Visual3DMaximize_radioButton.Checked == true)
                    {
                        Visual_3D_Maximise();
                    }
                    else
                        Visual3DMaximize_radioButton.Checked = true;
                    break;
                case Common.CScanViewMode._2D_and_3D:
                    if (Visual2D_3D_Maximize_radioButton.Checked == true)
                    {
                        Visual_2D_3D_Restore();
                    }
                    else
                        Visual2D_3D_Maximize_radioButton.Checked = true;
                    break;
                default:
                    if (Visual2D_3D_Maximize_radioButton.Checked == true)
                    {
                        Visual_2D_3D_Restore();
                    }
                    else
                        Visual2D_3D_Maximize_radioButton.Checked = true;
                    break;
            }

            GC.Collect();
        }

        /// <summary>
        /// Refreshes the view after the zoom slider is released. In rainbow mode the rainbow B-scan
        /// is refreshed and the cursor is hidden over the 2D control while no scan runs. Otherwise
        /// a 2D-only refresh without texture is requested.
        /// </summary>
        private void trackBar1_MouseUp(object sender, MouseEventArgs e)
        {
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                Common.Show_BScan = checkBox1.Checked;
                if (Common.Show_BScan_Rainbow == true)
                {
                    Program.ParentForm.ChildForm_CScanForm.RefreshRainbowBScan();
                    if (Common.MouseOver2DControl && !Common.DoScan)
                        Cursor.Current = null;
                    else Cursor.Current = Cursors.Default;
                }
                else
                {
                    Program.ParentForm.ChildForm_CScanForm.Refresh_Full(false, false, false);
                }
            }

        }



        /// <summary>
        /// Refreshes only the visible views that the caller asked for, and does nothing at all
        /// while StopResetingDirectXDuringInitialisation3D is set. RefreshCScan is raised even when
        /// neither view is redrawn.
        /// </summary>
        public void Refresh_Full(Boolean Refresh2D, Boolean Refresh3D, Boolean TextureFor2DOnlyRefresh)
        {
            if (Common.StopResetingDirectXDuringInitialisation3D == true)
                return;

            Common.RefreshCScan = true;
            if ((drawCscan1.Visible == true) & (Refresh2D == true))
            {
                // Every 2D refresh through this method also triggers a rainbow axis redraw and
                // passes an empty point of (0, 0).
                Common.RainbowAxis_Trigger = true;
                drawCscan1.RefreshDraw(TextureFor2DOnlyRefresh, new PointF());
            }

            if ((drawCscan3D1.Visible == true) & (Refresh3D == true))
            {
                drawCscan3D1.Refresh_Full(Refresh3D);
            }

            
        }

       

        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            Common.CScan_Show_Scale = checkBox3.Checked;
            if (Common.GetDataFlag == false)
            {
                RefreshDraw();
            }
        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            
            

            // After the splitter moves, drawing is re-enabled, coordinates are updated and DirectX
            // is restarted with false.
            Common.DrawCscan = true;
            drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
            Common.RefreshCScan = true;
            drawCscan1.d3devCScan.RestartDirectX(false);
        }


        /// <summary>
        /// Moves the view to the X and Y typed by the user when no scan runs. Each axis is parsed
        /// separately, and a failed parse keeps that axis's previous value.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {

            if (Common.DoScan == false)
            {
                // When an A-scan lock is active, button23_Click is called first, before the target
                // is parsed and the animation starts.
                if (Common.LockOnThisAScan == true)
                {
                    button23_Click(this, new EventArgs());
                }
                try
                {
                    GoToPositionByUser.X = (float)Utilities.ConvertMesurmentToMM(textBoxApply2.Text,true);
                    GoToPositionByUserPrevious.X = GoToPositionByUser.X;
                }
                catch (Exception ep) { GoToPositionByUser.X = GoToPositionByUserPrevious.X; }
                try
                {
                    GoToPositionByUser.Y = (float)Utilities.ConvertMesurmentToMM(textBoxApply3.Text,true);
                    GoToPositionByUserPrevious.Y = GoToPositionByUser.Y;
                }
                catch (Exception ep) { GoToPositionByUser.Y = GoToPositionByUserPrevious.Y; }
                GoToPosition_Animate(GoToPositionByUser.X, GoToPositionByUser.Y);

                // This loop blocks until the animation ends: either a tick reaches both targets,
                // or GoToPosition_Animate cancels it. DoEvents keeps the UI thread pumping so that
                // timer ticks can run.
                while (Common.CScan_AnimationInProgress == true)
                {
                    Application.DoEvents();
                }
                // After the move, the lock flag is cleared, position text is enabled and
                // button23_Click runs again before the C-scan position is updated to the target.
                Common.LockOnThisAScan = false;
                drawCscan1.d3devCScan.DrawPositionText = true;
                button23_Click(this, new EventArgs());
                drawCscan1.UpdateCScanPosition(new PointF(GoToPositionByUser.X, GoToPositionByUser.Y));
            }
        }

        /// <summary>
        /// Moves the 3D view camera to a scan position. An X at or beyond CScanWidth is pulled back
        /// by 1. Y is negated, and a Y at or beyond CScanLength is moved by +1 after negation. For
        /// example, with width 600 and length 1000, X 600 becomes 599, Y 1000 becomes -999 and Y 10
        /// becomes -10.
        /// </summary>
        public void MoveToPositionIn3D(float X, float Y)
        {
            if (drawCscan3D1 != null)
            {
                if (drawCscan3D1.d3d != null)
                {
                    try
                    {
                        if(X < Common.CScanWidth)
                        drawCscan3D1.d3d.X = X ;
                        else
                            drawCscan3D1.d3d.X = X - 1;
                        if (Y < Common.CScanLength)
                            drawCscan3D1.d3d.Y = -Y;
                        else drawCscan3D1.d3d.Y = -Y + 1;
                        drawCscan3D1.d3d.RenderOnly();
                    }
                    catch (Exception ep) { }
                }
            }
        }

        /// <summary>
        /// Jumps straight to a position without animating. The start and end positions are made
        /// equal, and the scroll offsets are set to the target truncated to int before the
        /// coordinates are refreshed from them.
        /// </summary>
        public void GotoPosition(float X, float Y)
        {
            
            
                drawCscan1.d3devCScan.Animate_EndPosition = drawCscan1.d3devCScan.GetGridOffsetScrollFromXandYCoordinates(X, Y);
                drawCscan1.d3devCScan.Animate_StartPosition = drawCscan1.d3devCScan.Animate_EndPosition;

                drawCscan1.d3devCScan.XGridOffsetScroll = (int)drawCscan1.d3devCScan.Animate_EndPosition.X;
                drawCscan1.d3devCScan.YGridOffsetScroll = (int)drawCscan1.d3devCScan.Animate_EndPosition.Y;


            Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();   
            
            
        }

        /// <summary>
        /// Starts or cancels an animated move from the current scroll offsets to the offsets for X
        /// and Y. A call made while the timer runs cancels the move and leaves the view where it
        /// stopped, so two calls in a row toggle the animation.
        /// </summary>
        public void GoToPosition_Animate(float X, float Y)
        {


            Common.DrawCScanCentreGuideLine = true;
            drawCscan1.d3devCScan.Animate_EndPosition = drawCscan1.d3devCScan.GetGridOffsetScrollFromXandYCoordinates(X, Y);
            drawCscan1.d3devCScan.Animate_StartPosition.X = (float)drawCscan1.d3devCScan.XGridOffsetScroll;
            drawCscan1.d3devCScan.Animate_StartPosition.Y = (float)drawCscan1.d3devCScan.YGridOffsetScroll;
            // The step is the control size integer-divided by 50, then times the zoom, with a
            // minimum of 1. For example, a width of 800 gives 16, and 16 * 2.25 = 36. A width
            // below 50 gives 0 and therefore 1.
            incrementX = Math.Max(1, (int)(drawCscan1.Width / 50 * drawCscan1.d3devCScan.zoomFactor));
            incrementY = Math.Max(1, (int)(drawCscan1.Height / 50 * drawCscan1.d3devCScan.zoomFactor));
            Common.DrawCScanCentreGuideLine = true;
            
            
            // The handler is removed before it is added so that repeated calls leave exactly one
            // Tick subscription.
            AnimationTimer.Interval = 5;
            AnimationTimer.Tick -= new EventHandler(AnimationTimer_Tick);
            AnimationTimer.Tick += new EventHandler(AnimationTimer_Tick);


            if (AnimationTimer.Enabled == true)
            {
                Common.MouseDownForCscanScolling = false;
                AnimationTimer.Enabled = false;
                AnimationTimer.Stop();
                Common.CScan_AnimationInProgress = false;
            }
            else
            {
                // Both axes are marked as not reached, and CScan_AnimationInProgress is set, which
                // button4_Click waits on.
                Common.CScan_AnimationInProgress = true;
                XPosReached = false;
                YPosReached = false;
                AnimationTimer.Enabled = true;
                AnimationTimer.Start();

            }

        }


        /// <summary>
        /// Each tick moves each unfinished axis one step toward its end offset. The direction is
        /// fixed by comparing the start offset with the end offset, and an overshoot is clamped to
        /// the end, which marks that axis reached. For example, start X 100, end 40 and step 25
        /// gives 75, then 50, then 25 clamped to 40 on the third tick. When start equals end, the
        /// first step already passes the end and is clamped.
        /// </summary>
        private void AnimationTimer_Tick(object sender, EventArgs e)
        {

            if (XPosReached == false)
            {
                if (drawCscan1.d3devCScan.Animate_StartPosition.X >= drawCscan1.d3devCScan.Animate_EndPosition.X)
                {
                    drawCscan1.d3devCScan.XGridOffsetScroll -= incrementX;
                    if (drawCscan1.d3devCScan.XGridOffsetScroll <= drawCscan1.d3devCScan.Animate_EndPosition.X)
                    {
                        drawCscan1.d3devCScan.XGridOffsetScroll = (int)drawCscan1.d3devCScan.Animate_EndPosition.X;
                        XPosReached = true;
                    }

                }
                else
                {

                    drawCscan1.d3devCScan.XGridOffsetScroll += incrementX;
                    if (drawCscan1.d3devCScan.XGridOffsetScroll >= drawCscan1.d3devCScan.Animate_EndPosition.X)
                    {
                        drawCscan1.d3devCScan.XGridOffsetScroll = (int)drawCscan1.d3devCScan.Animate_EndPosition.X;
                        XPosReached = true;
                    }

                }
            }

            if (YPosReached == false)
            {
                if (drawCscan1.d3devCScan.Animate_StartPosition.Y >= drawCscan1.d3devCScan.Animate_EndPosition.Y)
                {
                    drawCscan1.d3devCScan.YGridOffsetScroll -= incrementY;
                    if (drawCscan1.d3devCScan.YGridOffsetScroll <= drawCscan1.d3devCScan.Animate_EndPosition.Y)
                    {
                        drawCscan1.d3devCScan.YGridOffsetScroll = (int)drawCscan1.d3devCScan.Animate_EndPosition.Y;
                        YPosReached = true;
                    }
                }
                else
                {
                    drawCscan1.d3devCScan.YGridOffsetScroll += incrementY;
                    if (drawCscan1.d3devCScan.YGridOffsetScroll >= drawCscan1.d3devCScan.Animate_EndPosition.Y)
                    {
                        drawCscan1.d3devCScan.YGridOffsetScroll = (int)drawCscan1.d3devCScan.Animate_EndPosition.Y;
                        YPosReached = true;
                    }

                }

            }

            // Frames are drawn as scroll-style updates. Painting and the coordinate update are
            // skipped while data is being acquired.
            Common.MouseDownForCscanScolling = true;

                if (Common.GetDataFlag == false)
                {
                    drawCscan1.InvokePaint();
                    drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
                }


            // The animation stops only when both axes have reached their targets. Clearing the
            // flag here releases the wait loop in button4_Click.
            if (XPosReached == true && YPosReached == true)
            {
                Common.MouseDownForCscanScolling = false;
                AnimationTimer.Stop();
                Common.CScan_AnimationInProgress = false;
            }
        }

        private void textBox1_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void textBox3_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }




        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Pressing Enter in the X box parses X, rounds it to an int (Convert.ToInt32 rounds halves
        /// to even, so 12.5 becomes 12) and then runs the same go-to-position path as button4. A
        /// parse failure keeps the previous X and skips the move.
        /// </summary>
        private void textBoxApply2_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    GoToPositionByUser.X = Convert.ToInt32(Utilities.ConvertMesurmentToMM(textBoxApply2.Text, true));
                    GoToPositionByUserPrevious.X = GoToPositionByUser.X;

                    button4_Click(this, null);
                }
                catch (Exception ep) { GoToPositionByUser.X = GoToPositionByUserPrevious.X; }
                
            }

        }
    }
}
