/*
 * Drives a crawler's tractor and scan head through the shared CommonDevices.RMScrawler object, and
 * coordinates callers with the static flag Common.RMSinUSE, which acts as a soft lock. Most
 * methods take the flag, either through WaitForSOLRITRAToBeReady or by setting it directly, then
 * issue device commands and clear it afterwards. SOLRITRA_SingleScanRun2 also clears it, so
 * callers that hand off to it rely on that release. Scan runs repeat while the run method returns
 * 0. The capture-scan variants bound this with a 3-second window measured by the Windows
 * performance counter. Calibration reads pulse counts from the device, derives the scan head
 * length and pushes the result into Common settings and the settings form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace TALTEREX
{
    /// <summary>
    /// Instance state here is limited to private timing and scratch fields; all coordination goes
    /// through static members of Common and CommonDevices. Several methods call back through
    /// CommonDevices.SOLRITRAProcedures rather than this, so they reach whichever instance that
    /// holds.
    /// </summary>
    class SOLRITRA_Procedures
    {


        /// <summary>
        /// Counts per second from QueryPerformanceFrequency. It is refreshed only by the
        /// capture-scan methods, and other methods read whatever value they left.
        /// </summary>
        private long CPU_Frequency;
        /// <summary>
        /// Cycle1 marks the start of a capture scan. Cycle2 is re-read after each attempt that
        /// returned 0, so their difference is the elapsed count.
        /// </summary>
        private long CPU_TimeoutCycle1, CPU_TimeoutCycle2;
        /// <summary>
        /// Elapsed seconds are (Cycle2 - Cycle1) / CPU_Frequency. For example, a frequency of
        /// 10,000,000 and a difference of 35,000,000 give 3.5 s, which exceeds the 3.0 s limit used
        /// by the scan loops.
        /// </summary>
        private double CPU_TimeouCalculation=0;

        /// <summary>
        /// Writes the current high-resolution counter value into the ref argument. The returned
        /// status is not checked by any caller here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern short QueryPerformanceCounter(ref long cycles);

        /// <summary>
        /// Writes the counter's ticks-per-second into the ref argument, giving the divisor for
        /// converting tick differences to seconds.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern short QueryPerformanceFrequency(ref long cycles);

        private byte[] command_data;

        private short X_ACCEL_TEMP;
        private short Y_ACCEL_TEMP;
        private short Z_ACCEL_TEMP;
        private byte[] accel_data;
        private Maths.RollPitchYaw RollPitchYaw;
        private short ACCEL_Threshold = 5;
        private float DistanceToRun;

        /// <summary>
        /// SOLRITRA_ScanDataValid_SetToFalse resets this to 0 and returns it, so that method
        /// returns 0 in the shown code.
        /// </summary>
        int SetToFalseValue;
        int SetToTrueValue;
        /// <summary>
        /// Set to 0 at the start of the calibration read-back in CalibrateDevice.
        /// </summary>
        int checkCount;
        Object CheckIfCalibrated_Lock = new Object();
        //  Tractor Drive and Scanning procedures
    
        public void SetTimerPeriod(Common.SOLRITRAScanType SOLRITRACurrentScanConfigToUse)
        {

        }
        #region "TRACTOR"

        /// <summary>
        /// Dual mode forwards the raw axes to JoystickV2. Single mode adjusts the axes around the
        /// value 100 before calling JoystickV1.
        /// </summary>
        public void SOLRITRA_JoystickDrive(int xAxis, int yAxis, bool DualMode, bool inVerticalDeadRegion, bool inHorizontalDeadRegion)
        {

                // WaitForSOLRITRAToBeReady sets RMSinUSE, and the line at the end of the method
                // releases it.
                WaitForSOLRITRAToBeReady();
                if (DualMode == true)
                {
                    CommonDevices.RMScrawler.JoystickV2((short)xAxis, (short)yAxis);
                }
                else
                {
                    if ((inVerticalDeadRegion == false) && (yAxis < 100) )
                    {
                        // These three steps mirror xAxis around 100: 130 becomes 30, then -30,
                        // then 70. They run only outside the vertical dead region and when yAxis
                        // is below 100, so the x value flips in that half of the stick range.
                        xAxis -= 100;
                        xAxis *= -1;
                        xAxis += 100;
                    }
                    // Inside the vertical dead region, an off-centre x with y exactly at 100 gets
                    // y moved to 101, so the pair sent is not x-only at the y centre value.
                    if ((inVerticalDeadRegion == true) && (xAxis != 100) && (yAxis == 100))
                    {
                        yAxis= 101;
                    }

                    // When either axis is 0 no command is sent, but the flag is still released
                    // below.
                    if (xAxis != 0 && yAxis != 0)
                    {
                        CommonDevices.RMScrawler.JoystickV1((short)xAxis, (short)yAxis);
                    }
                }
            Common.RMSinUSE = false;
        }

        /// <summary>
        /// Closes the crawler link only when the device is marked available. It takes the soft lock
        /// first so the close does not interleave with another command, then releases it.
        /// </summary>
        public void Reset_SOLRITRA_Comms()
        {
            if (Common.SOLRITRA_Available)
            {
                WaitForSOLRITRAToBeReady();
                CommonDevices.RMScrawler.Close();
                Common.RMSinUSE = false;
            }
        }

        #endregion


        #region "Tractor Movements"
        /// <summary>
        /// Takes the soft lock, waits for the device to finish, fixes the speed, then issues a
        /// relative move. Distance is multiplied by MotorCalibration_MotorRatio before the
        /// conversion to pulses: 100 mm with a ratio of 1.05 becomes 105 mm of pulses, and it is
        /// negated for any direction other than Forwards.
        /// </summary>
        public void SOLRITRA_Drive_Tractor(float Distance, Common.ScanTravelDirection SOLRITRA_Direction, bool WaitReady)
        {
            WaitForSOLRITRAToBeReady();
                CommonDevices.RMScrawler.WaitReady();
                // The 10 ms pauses separate consecutive commands to the crawler.
                System.Threading.Thread.Sleep(10);
                // The speed is fixed at 350 here whatever the caller intends.
                // SOLRITRA_Change_Tractor_Speed is the variant that takes a speed.
                CommonDevices.RMScrawler.SetTractorSpeed(350);
                System.Threading.Thread.Sleep(10);
                if (SOLRITRA_Direction == Common.ScanTravelDirection.Forwards)
                {
                    CommonDevices.RMScrawler.Tractor(CommonDevices.RMScrawler.ConvertNumberOfMMtoPulses(Distance * Common.MotorCalibration_MotorRatio));
                }
                else
                {
                    CommonDevices.RMScrawler.Tractor(CommonDevices.RMScrawler.ConvertNumberOfMMtoPulses((-1) * Distance * Common.MotorCalibration_MotorRatio));
                }
                // With WaitReady false the method returns once the move is issued. RMSinUSE is
                // then cleared while the tractor may still be travelling.
                if (WaitReady == true)
                {
                    CommonDevices.RMScrawler.WaitReady();
                }


            Common.RMSinUSE = false;
        }
        /// <summary>
        /// Unlike SOLRITRA_Drive_Tractor, this does not take RMSinUSE. It only clears it when
        /// asked, so a caller that holds the flag can keep it across several moves. PeriodInUs is
        /// passed unchanged to SetTractorSpeed, and the method never waits for the move to finish.
        /// </summary>
        public void SOLRITRA_Change_Tractor_Speed(float Distance, Common.ScanTravelDirection SOLRITRA_Direction, int PeriodInUs, bool ClearSOLRITRAInUseAfterTractorMove)
        {
                CommonDevices.RMScrawler.WaitReady();
                Program.LogDebugLine("");
                Program.LogDebugLine("Setting tractor speed");
                CommonDevices.RMScrawler.SetTractorSpeed(PeriodInUs);
                Program.LogDebugLine("Tractor start");
                if (SOLRITRA_Direction == Common.ScanTravelDirection.Forwards)
                {
                    CommonDevices.RMScrawler.Tractor(CommonDevices.RMScrawler.ConvertNumberOfMMtoPulses(Distance * Common.MotorCalibration_MotorRatio));
                }
                else
                {
                    CommonDevices.RMScrawler.Tractor(CommonDevices.RMScrawler.ConvertNumberOfMMtoPulses(-1.0 * (Distance * Common.MotorCalibration_MotorRatio)));
                }
            if (ClearSOLRITRAInUseAfterTractorMove)
            {
                Common.RMSinUSE = false;
            }
        }




        /// <summary>
        /// NumberOfMM goes to the pulse conversion without MotorCalibration_MotorRatio.
        /// SOLRITRA_ReturnTractorsAfterCalibration reverses it the same way.
        /// </summary>
        public void SOLRITRA_CalibrateTractors(int NumberOfMM)
        {
            // This waits only while both a device check is running and the SOLRITRA is in use. Either
            // flag going false ends the wait.
            while ((Common.CheckingDeviceExistence) && (Common.RMSinUSE))
            {
                // Pumping UI messages while spinning keeps the window responsive, and lets
                // UI-driven code clear the flags this loop waits on.
                Application.DoEvents();
            }
            WaitForSOLRITRAToBeReady();
            // While StillCalibrating is true, CalibrateDevice returns "Still Calibrating" at once.
            // Here it spans only the Tractor call.
            Common.StillCalibrating = true;
            CommonDevices.RMScrawler.Tractor(CommonDevices.RMScrawler.ConvertNumberOfMMtoPulses(NumberOfMM));
            Common.StillCalibrating = false;

            Common.RMSinUSE = false;
        }


        /// <summary>
        /// This is the mirror of SOLRITRA_CalibrateTractors: the same wait for device checks, the
        /// same soft lock, and a move of the negated distance.
        /// </summary>
        public void SOLRITRA_ReturnTractorsAfterCalibration(double NumberOfMM)
        {
            while ((Common.CheckingDeviceExistence) && (Common.RMSinUSE))
            {
                Application.DoEvents();
            }
            WaitForSOLRITRAToBeReady();

            // Returns the tractors by the negated distance, undoing SOLRITRA_CalibrateTractors. It has
            // no MotorRatio scaling, which matches that method.
            CommonDevices.RMScrawler.Tractor(CommonDevices.RMScrawler.ConvertNumberOfMMtoPulses(-1*NumberOfMM));
            Common.RMSinUSE = false;
        }



        /// <summary>
        /// Polls RMSinUSE once per Sleep(1) for at most 100 iterations, then sets the flag whether
        /// or not it was released. Because Windows sleeps are at least one timer tick, the longest
        /// wait can exceed 100 ms. A holder that keeps the flag longer than that is overridden
        /// rather than blocking this caller.
        /// </summary>
        public void WaitForSOLRITRAToBeReady()
        {
           

            int counter = 100;
            while ((Common.RMSinUSE == true) && (counter > 0))
            {
                System.Threading.Thread.Sleep(1);
                counter--;
            }
            Common.RMSinUSE = true;
        }




        /// <summary>
        /// Shows a status dialog, then moves the scan head (X) followed by the tractor (Y). The X
        /// path cycles power on RMSbox and runs a slow scan line with zero reset to
        /// moveToPosition.X. When there is no positive X difference, it cycles power and
        /// zero-resets in place. ScanHeadToRight is not read.
        /// </summary>
        public void SOLRITRA_Move_To_This_Position2( Common.ScanTravelDirection SOLRITRA_Direction, Point moveToDifferenceFromCurrentPosition, Point moveToPosition, bool ScanHeadToRight)
        {

            // The dialog has its progress bar and button hidden, so it serves as a wait notice.
            // The DoEvents calls let it paint before the blocking device work starts on this
            // thread.
            ScanDetailsForm scanDetails = new ScanDetailsForm();
            scanDetails.TopMost = true;
            scanDetails.ShowCloseButton = false;
            scanDetails.ShowMaximizeButton = false;
            scanDetails.label_Title.Text = "Moving SOLRITRA";
            scanDetails.StartPosition = FormStartPosition.CenterScreen;
            scanDetails.progressBar1.MarqueeAnimationSpeed = 500;
            scanDetails.progressBar1.Step = 1;
            scanDetails.button1.Visible = false;
            scanDetails.progressBar1.Visible = false;
            scanDetails.progressBar1.Maximum = 100;
            scanDetails.progressBar1.Minimum = 0;
            scanDetails.progressBar1.Value = 0;

            scanDetails.label1.Text = "Please wait.... tracking to position ";
            scanDetails.RefreshForm();
            Application.DoEvents();


            scanDetails.Show();
            Application.DoEvents();


            if (moveToDifferenceFromCurrentPosition.X > 0)
            {

                // Waits with no time limit until any device-existence check ends, so the power
                // cycle below cannot overlap it.
                while (Common.CheckingDeviceExistence)
                {
                    Application.DoEvents();
                }

                CommonDevices.RMSbox.CyclePower();

                // Each WaitReady here is given 100000 as its limit, allowing for the device to
                // come back after CyclePower.
                CommonDevices.RMScrawler.WaitReady(100000);
                int SlowSpeedADC = 400;
                // SOLRITRA_SingleScanRun2 derives its direction flag from Common.Direction, so
                // setting LeftToRight here decides which way the head travels.
                Common.Direction = Common.ScanDirection.LeftToRight;
                
                // Arguments: equal high and low time of 400, distance moveToPosition.X, no offset,
                // zero reset on, no direction change. The loop repeats only while the call returns
                // 0; SOLRITRA_SingleScanRun2 as shown returns 1, so one call is made.
                while (CommonDevices.SOLRITRAProcedures.SOLRITRA_SingleScanRun2(SlowSpeedADC, SlowSpeedADC, moveToPosition.X, 0.0F,true, false, !Common.DisengageSensors) == 0)
                {
                    QueryPerformanceCounter(ref CPU_TimeoutCycle2);
                    // The start tick and frequency used here are those left in the fields by the
                    // last capture-scan call.
                    CPU_TimeouCalculation = (CPU_TimeoutCycle2 - CPU_TimeoutCycle1) / ((double)CPU_Frequency);

                    if (CPU_TimeouCalculation > 3.0)
                    {
                        Common.DoScan = false;
                        Common.Single_Run_Running = false;
                        Common.RMSinUSE = false;
                        
                    }
                }
             }
            else
            {   // just skip the movement, it's already there.  reset it to zero

                CommonDevices.RMSbox.CyclePower();
                CommonDevices.RMScrawler.WaitReady(100000);
                CommonDevices.RMScrawler.DoZeroReset();



            }
 
            // Lets the head move or zero reset finish before the tractor is driven.
            CommonDevices.RMScrawler.WaitReady(100000);

            // Only a positive Y difference moves the tractor. SOLRITRA_Direction decides forwards
            // or backwards.
            if (moveToDifferenceFromCurrentPosition.Y > 0)
            {

                Common.StopTractors = false;
                // The Y difference is multiplied by MotorCalibration_MotorRatio here for the wait below.
                // SOLRITRA_Drive_Tractor applies the ratio itself, so it is given the unscaled Y
                // difference.
                float Distance = (float)(moveToDifferenceFromCurrentPosition.Y * Common.MotorCalibration_MotorRatio);

                CommonDevices.SOLRITRAProcedures.SOLRITRA_Drive_Tractor((float)moveToDifferenceFromCurrentPosition.Y, SOLRITRA_Direction,false);
                // StopTractors is set to true right after the drive starts, because
                // SOLRITRA_Drive_Tractor is called with WaitReady false and does not block.
                Common.StopTractors = true;
                // The wait limit is 3 × 20 ms per scaled mm. A Y difference of 200 with a ratio of
                // 1.0 gives 200 / 50 × 1000 × 3 = 12000 ms.
                CommonDevices.RMScrawler.WaitReady((int)(Distance / 50f * 1000f * 3f));

            }

            // The dialog is closed and disposed, and the soft lock is released on every path that
            // reaches the end.
            scanDetails.Close();
            scanDetails.Dispose();
            Common.RMSinUSE = false;
        }


        /// <summary>
        /// The tractor moves first, then the head. The head move goes through SOLRITRA_NudgeScanHead,
        /// which spins on RMSinUSE. Because this method set the flag itself, that spin runs out
        /// after about 100 ms.
        /// </summary>
        public void SOLRITRA_Move_To_This_Position( Common.ScanTravelDirection SOLRITRA_Direction, Point moveToDifferenceFromCurrentPosition, Point moveToPosition, bool ScanHeadToRight)
        {



            // Nothing happens, not even the dialog, when the device is not available. RMSinUSE is
            // set directly, without WaitForSOLRITRAToBeReady.
            if (Common.SOLRITRA_Available)
            {
                Common.RMSinUSE = true;

                ScanDetailsForm scanDetails = new ScanDetailsForm();
                scanDetails.TopMost = true;
                scanDetails.ShowCloseButton = false;
                scanDetails.ShowMaximizeButton = false;
                scanDetails.label_Title.Text = "Moving SOLRITRA";
                scanDetails.StartPosition = FormStartPosition.CenterScreen;
                scanDetails.progressBar1.MarqueeAnimationSpeed = 500;
                scanDetails.progressBar1.Step = 1;
                scanDetails.button1.Visible = false;
                scanDetails.progressBar1.Visible = false;
                scanDetails.progressBar1.Maximum = 100;
                scanDetails.progressBar1.Minimum = 0;
                scanDetails.progressBar1.Value = 0;

                scanDetails.label1.Text = "Please wait.... tracking to position " ;
                scanDetails.RefreshForm();
                Application.DoEvents();
                scanDetails.Show();
                // The tractor is issued a relative move scaled by MotorCalibration_MotorRatio and
                // is not waited on, so the head nudge below follows after only the fixed sleeps.
                // Zero or negative differences skip the move.
                if (moveToDifferenceFromCurrentPosition.Y > 0)
                {
                    if (SOLRITRA_Direction == Common.ScanTravelDirection.Forwards)
                    {
                        CommonDevices.RMScrawler.Tractor(CommonDevices.RMScrawler.ConvertNumberOfMMtoPulses(moveToDifferenceFromCurrentPosition.Y * Common.MotorCalibration_MotorRatio));
                    }
                    else
                    {
                        CommonDevices.RMScrawler.Tractor(CommonDevices.RMScrawler.ConvertNumberOfMMtoPulses((-1.0) * moveToDifferenceFromCurrentPosition.Y * Common.MotorCalibration_MotorRatio));
                    }

                }
                if (moveToDifferenceFromCurrentPosition.X > 0)
                {
                    System.Threading.Thread.Sleep(50);

                    // Since we moved the tracting now move the scan head.

                    System.Threading.Thread.Sleep(50);

                    // The HighTime of 500 is ignored for moves larger than 1. Those moves use
                    // SOLRITRA_SingleScanRun2 at speed 300.
                    SOLRITRA_NudgeScanHead(500, moveToPosition.X, Common.ScanDirection.LeftToRight, true);
                    System.Threading.Thread.Sleep(50);
                }
                scanDetails.Close();
                scanDetails.Dispose();
                Common.RMSinUSE = false;

            }

    }

        #endregion


        /// <summary>
        /// Calls straight through to the crawler with no soft lock and no availability check.
        /// </summary>
        public void SOLRITRA_Diagnostic_Move_ScanHead_Test()
        {
            CommonDevices.RMScrawler.ScanOverFullLength();
        }

        public void SOLRITRA_Use_Limit_Sensors(bool UseLimitSensors)
        {
            try{
                 if (Common.SOLRITRA_Available)
                    {
                        // Waits only while a device check runs and the flag is held. If either is
                        // false it proceeds and takes the flag.
                        while ((Common.CheckingDeviceExistence) && (Common.RMSinUSE))
                        {
                            Application.DoEvents();
                        }
                        Common.RMSinUSE = true;
                        CommonDevices.RMScrawler.UseLimitSwitches(UseLimitSensors);
                    }
                    // RMSinUSE is cleared even when the SOLRITRA is unavailable and the flag was never
                    // taken. Exceptions are swallowed, so a failed switch change goes unreported.
                    Common.RMSinUSE = false;
            }
            catch (Exception)
            {
            }
            return;
        }

        /// <summary>
        /// Does not take the soft lock. After the device zero reset it records the head at X = 0
        /// and sets the direction to RightToLeft. It also clears DoingZeroReset for whoever set it.
        /// </summary>
        public void SOLRITRA_ResetToZero()
        {

                CommonDevices.RMScrawler.DoZeroReset();

                Common.CScanHeadPositionX = 0;
                Common.Direction = Common.ScanDirection.RightToLeft;
                Common.DoingZeroReset = false;
            return;
        }

        /// <summary>
        /// Returns false for any input without contacting the device. SmoothingThreshold is not
        /// read.
        /// </summary>
        public Boolean SOLRITRA_Accelerometer_GetValues(int SmoothingThreshold)
        {
            return(false);
        }


        /// <summary>
        /// Returns false without any device call.
        /// </summary>
        public Boolean SOLRITRA_Accelerometer_WriteValuesToSOLRITRA()
        {
            return(false);
        }


        /// <summary>
        /// Returns false without any device call.
        /// </summary>
        public Boolean SOLRITRA_Accelerometer_GetCalibrationValues()
        {
            return(false);
        }



        /// <summary>
        /// The first wait spins while a device check runs, pumping messages only while DoScan is
        /// false. With DoScan true it spins without pumping.
        /// </summary>
        public void SOLRITRA_One_Continuous_Scan()
        {

            while (Common.CheckingDeviceExistence)
            {
                if (Common.DoScan == false)
                {
                    Application.DoEvents();
                }
            }
            Common.RMSinUSE = true;
            // RMSinUSE is cleared at the end whether or not the device was available.
            if (Common.SOLRITRA_Available)
            {
         
                while (Common.CheckingDeviceExistence)
                {
                    if ((Common.DoScan == false))
                    {
                        Application.DoEvents();
                    }
                }
                // SOLRITRA_SingleScanRun_PresetSettings returns -1 when a run is flagged and 1
                // otherwise, so this loop ends after one call in either case.
                while (SOLRITRA_SingleScanRun_PresetSettings(false) == 0)
                {
                    System.Threading.Thread.Sleep(10);
                }
        }
            Common.RMSinUSE = false;
        }


        /// <summary>
        /// MTAThread sets the COM apartment only when applied to a program's entry point, so on
        /// this method it has no effect.
        /// </summary>
        [MTAThread]
        public Int32 SOLRITRA_SingleScanRun_PresetSettings(Boolean RunTractor)
        {
            // Returns -1 when a run is already flagged. Otherwise it returns 1 after the loop,
            // because SOLRITRA_SingleScanRun always returns 1.
            if (Common.Single_Run_Running == true)
            {
                return (-1);
            }

            if (RunTractor == true)
            {
            // The extra argument 10 selects the four-parameter overload, whose tractor distance
            // parameter is not read. Both branches therefore issue the same scan line.
            while (SOLRITRA_SingleScanRun(Common.Motor_High_speed_value, Common.Motor_Low_speed_value, Common.CScanWidth, 10) == 0) { }
            }
            else
            {
            while (SOLRITRA_SingleScanRun(Common.Motor_High_speed_value, Common.Motor_Low_speed_value, Common.CScanWidth) == 0) { }
            }
            Common.Single_Run_Running = false;
            return (1);
        }

        /// <summary>
        /// Equivalent to the RunTractor = false path of the overload above: one scan line over
        /// CScanWidth at the preset motor speeds.
        /// </summary>
        public Int32 SOLRITRA_SingleScanRun_PresetSettings()
        {
            if (Common.Single_Run_Running == true)
            {
                return (-1);
            }
            while (SOLRITRA_SingleScanRun(Common.Motor_High_speed_value, Common.Motor_Low_speed_value, Common.CScanWidth) == 0) { }
            Common.Single_Run_Running = false;
            return (1);
        }

        /// <summary>
        /// Offset is not read. On firmware 2 or later, travelSpeed is both high and low time, and
        /// UseLimitsAndZero supplies both the zero-reset and sensor arguments. Older firmware
        /// ignores AmountToMove and travelSpeed and scans CScanWidth at the preset speeds.
        /// </summary>
        public Boolean SOLRITRA_SingleScanRun_PresetSettings_CaptureScan(int Offset, Boolean ChangeDirection, int AmountToMove, int travelSpeed, bool UseLimitsAndZero)
        {
            if (Common.Single_Run_Running == true)
            {
                return false;
            }

            // The frequency is re-read and the start tick captured on every call, which opens a
            // new 3-second window for this scan.
            QueryPerformanceFrequency(ref (CPU_Frequency));
            QueryPerformanceCounter(ref CPU_TimeoutCycle1);

            if (Common.FirmwareVersion >= 2)
            {
                while (SOLRITRA_SingleScanRun2(travelSpeed, travelSpeed, AmountToMove,0 ,UseLimitsAndZero, ChangeDirection, UseLimitsAndZero) == 0)
                {
                    QueryPerformanceCounter(ref CPU_TimeoutCycle2);
                    CPU_TimeouCalculation = (CPU_TimeoutCycle2 - CPU_TimeoutCycle1) / ((double)CPU_Frequency);

                    // After more than 3 s of attempts returning 0, the scan is abandoned: DoScan
                    // and Single_Run_Running are cleared and false is returned.
                    if (CPU_TimeouCalculation > 3.0)
                    {
                        Common.DoScan = false;
                        Common.Single_Run_Running = false;
                        return false;
                    }
                }
            }
            else
            {
                while (SOLRITRA_SingleScanRun(Common.Motor_High_speed_value, Common.Motor_Low_speed_value, Common.CScanWidth) == 0)
                {
                    QueryPerformanceCounter(ref CPU_TimeoutCycle2);
                    CPU_TimeouCalculation = (CPU_TimeoutCycle2 - CPU_TimeoutCycle1) / ((double)CPU_Frequency);

                    if (CPU_TimeouCalculation > 3.0)
                    {
                        Common.DoScan = false;
                        Common.Single_Run_Running = false;
                        return false;
                    }
                }
            }
            Common.Single_Run_Running = false;
            return true;
        }


        /// <summary>
        /// Travel is CScanWidth plus AdditionalTravel. The offset is CScan_SaveEveryPosition / 2
        /// mm, which SOLRITRA_SingleScanRun2 multiplies by 4: a value of 1 gives 0.5 mm and a byte
        /// offset of 2. Zero reset is on, and the sensor argument is the inverse of
        /// Common.DisengageSensors.
        /// </summary>
        public Boolean SOLRITRA_SingleScanRun_PresetSettings_CaptureScan(int AdditionalTravel, Boolean ChangeDirection)
        {
            if (Common.Single_Run_Running == true)
            {
                return false;

            }



            QueryPerformanceFrequency(ref (CPU_Frequency));
            QueryPerformanceCounter(ref CPU_TimeoutCycle1);

            if (Common.FirmwareVersion >= 2)
            {
                while (SOLRITRA_SingleScanRun2(Common.Motor_High_speed_value, Common.Motor_Low_speed_value, Common.CScanWidth + AdditionalTravel, Common.CScan_SaveEveryPosition/2f, true, ChangeDirection, !Common.DisengageSensors) == 0)
                {
                    Program.LogDebugText("SOLRITRA_SingleScanRun2 FAILED, ");
                    QueryPerformanceCounter(ref CPU_TimeoutCycle2);
                    CPU_TimeouCalculation = (CPU_TimeoutCycle2 - CPU_TimeoutCycle1) / ((double)CPU_Frequency);

                    // On timeout this overload also clears RMSinUSE before returning false.
                    if (CPU_TimeouCalculation > 3.0)
                    {
                        Common.DoScan = false;
                        Common.Single_Run_Running = false;
                        Common.RMSinUSE = false;
                        return false;
                    }

                }

            }
            else
            {
                while (SOLRITRA_SingleScanRun(Common.Motor_High_speed_value, Common.Motor_Low_speed_value, Common.CScanWidth) == 0)
                {
                    QueryPerformanceCounter(ref CPU_TimeoutCycle2);
                    CPU_TimeouCalculation = (CPU_TimeoutCycle2 - CPU_TimeoutCycle1) / ((double)CPU_Frequency);

                    if (CPU_TimeouCalculation > 3.0)
                    {
                        Common.DoScan = false;
                        Common.Single_Run_Running = false;
                        Common.RMSinUSE = false;
                        return false;
                    }

                }

            }
            Common.Single_Run_Running = false;
            return true;
        }

        /// <summary>
        /// Closes and reopens the crawler connection without taking the soft lock.
        /// </summary>
        public void SOLRITRA_ResetDevice()
        {
            CommonDevices.RMScrawler.Close();
            CommonDevices.RMScrawler.Reconnect();
        }

        public void SOLRITRA_CheckDeviceReady()
        {
            CommonDevices.RMScrawler.WaitReady();
        }


        /// <summary>
        /// Returns 1 when the device reports ready within the given milliseconds, otherwise 0.
        /// unlock is not read.
        /// </summary>
        public Int32 SOLRITRA_CheckDeviceReady_ms(int milliseconds, bool unlock)
        {
             
            if (CommonDevices.RMScrawler.WaitReady(milliseconds) == false)
            {
                return (0);
            }

            return (1);
        }



        /// <summary>
        /// Returns 1 without any device call.
        /// </summary>
        public Int32 SOLRITRA_StopExtraPulses()
        {
            return (1);
        }


        /// <summary>
        /// Returns 1 without any device call. HighTime is not read.
        /// </summary>
        public Int32 SOLRITRA_NudgeScanHead_ChangeSpeedOnly(int HighTime)
        {
            return 1;
        }

        /// <summary>
        /// Forwards the stop to the crawler and returns 1 whatever that call does.
        /// </summary>
        public Int32 SOLRITRA_NudgeScanHead_Stop()
        {

            CommonDevices.RMScrawler.SOLRITRA_NudgeScanHead_Stop();

            return (1);
        }

        /// <summary>
        /// Nudge Scan Head Keeep Com Open
        /// </summary>
        public Int32 SOLRITRA_NudgeScanHead2(int AmountToMove, Common.ScanDirection Direction, Boolean KeepCommOpen)
        {
            // Stores the direction globally, then ApplyDirection pushes it to the device.
            // AmountToMove of 1 or less does a single Nudge; larger values call NudgeDistance,
            // which is not given AmountToMove. There is no soft lock here, and KeepCommOpen is not
            // read.
            Common.Direction = Direction;
            CommonDevices.RMScrawler.ApplyDirection();

            if (AmountToMove <= 1)
            {
                if (CommonDevices.RMScrawler.Nudge() == false)
                {
                    return (0);
                }
                else
                {
                    return (1);
                }
            }
            else
            {
                if (CommonDevices.RMScrawler.NudgeDistance() == false)
                {
                    return (0);
                }
                else
                {
                    return (1);
                }
            }
        }

        /// <summary>
        /// Passes HighTime to SetBridgeSpeed and maps its result to 1 for true and 0 for false.
        /// </summary>
        public Int32 SOLRITRA_ChangeNudgeSpeed(int HighTime)
        {
            if (CommonDevices.RMScrawler.SetBridgeSpeed(HighTime) == false)
            {
                return (0);
            }
            else
            {
                return (1);
            }

        }



        public Int32 SOLRITRA_NudgeScanHead(int HighTime, int AmountToMove, Common.ScanDirection Direction, Boolean KeepCommOpen)
        {
            int Timeout;


            Timeout = 100;


            // The single-step path takes the soft lock and releases it itself. The larger path
            // relies on SOLRITRA_SingleScanRun2 to clear RMSinUSE.
            if (AmountToMove <= 1)
            {
                // This inline spin matches WaitForSOLRITRAToBeReady: at most 100 one-millisecond
                // sleeps, then the flag is taken regardless.
                while ((Common.RMSinUSE == true) && (Timeout > 0))
                {
                    System.Threading.Thread.Sleep(1);
                    Timeout--;
                }
                Common.RMSinUSE = true;

                Common.Direction = Direction;
                CommonDevices.RMScrawler.ApplyDirection();
                // Waits for any earlier command to finish before the single nudge, so the
                // direction just applied is in effect.
                CommonDevices.RMScrawler.WaitReady();
                Int32 retVal;
                if (CommonDevices.RMScrawler.Nudge() == false)
                {
                    retVal = 0;
                }
                else
                {
                    retVal = 1;
                }
                Common.RMSinUSE = false;
                return retVal;

            }
            else
            {
                // The larger path uses 300 as both high and low time. HighTime and KeepCommOpen
                // are not read on this path.
                Int32 MaxNudgeSpeed=300;
                Common.Direction = Direction;
                // This passes the global DisengageSensors unchanged. SOLRITRA_Move_To_This_Position2
                // passes the inverse of it instead.
                return CommonDevices.SOLRITRAProcedures.SOLRITRA_SingleScanRun2(MaxNudgeSpeed, MaxNudgeSpeed, AmountToMove, 0.0F, true, false, Common.DisengageSensors);
            }
        }




        /// <summary>
        /// Up to 10 tries, with a 100 ms sleep before each, stopping once GetVersion yields 0 or
        /// more. If no try succeeds, it returns the last value read, which is negative. The full
        /// retry takes at least about 1 s.
        /// </summary>
        public Int32 SOLRITRA_GetFirmwareVersionNumber()
        {
            int RetVal = -1;
            int Tries = 10;

            while ((RetVal < 0) && (Tries > 0))
            {
                System.Threading.Thread.Sleep(100);
                CommonDevices.RMScrawler.GetVersion(out RetVal);
                CommonDevices.RMScrawler.WaitReady();
                Tries--;
            }
            return (RetVal);
        }


        /// <summary>
        /// Returns 0 whatever SetScanDataValid_SetToFalsed does.
        /// </summary>
        public Int32 SOLRITRA_ScanDataValid_SetToFalse()
        {
            SetToFalseValue = 0;
            CommonDevices.RMScrawler.SetScanDataValid_SetToFalsed();

            return SetToFalseValue;

        }

        /// <summary>
        /// Returns 1 when the device accepts the flag, otherwise 0.
        /// </summary>
        public Int32 SOLRITRA_ScanDataValid_SetToTrue()
        {
            if (CommonDevices.RMScrawler.SetScanDataValid_SetToTrue() == false)
            {
                return (0);
            }
            return (1);
        }


        /// <summary>
        /// Calls SOLRITRA_ChangeDirection with true before every line, then scans with the preset
        /// save interval, the global direction and sensor setting, and offset 0. It clears
        /// Single_Run_Running but not RMSinUSE, and returns 1, so the callers' while-equals-0 loops
        /// stop after one call.
        /// </summary>
        public Int32 SOLRITRA_SingleScanRun(int HighTime, int LowTime, int AmountToMove)
        {

            CommonDevices.RMScrawler.SOLRITRA_ChangeDirection(true);
            CommonDevices.RMScrawler.Scanline(HighTime, LowTime, AmountToMove, Common.CScan_SaveEveryPosition, Common.Direction == Common.ScanDirection.LeftToRight, Common.DisengageSensors, 0);
            Common.Single_Run_Running = false;
             return (1);
        }

        public Int32 SOLRITRA_SingleScanRun2(int HighTime, int LowTime, int AmountToMove, float OffsetInMM, Boolean DoZeroReset, Boolean ChangeDirection, Boolean DisengageSensors)
        {
            // BeginCriticalRegion tells the runtime host that a failure in this region may affect
            // other code in the application domain. EndCriticalRegion is at the end.
            System.Threading.Thread.BeginCriticalRegion();
            // StartingSingleScanRun is set here and not cleared by this method.
            Common.StartingSingleScanRun = true;

             if (ChangeDirection==true)
             {
            CommonDevices.RMScrawler.SOLRITRA_ChangeDirection(false);
             }

            // For firmware 2 or lower, with sensors globally disengaged and travelling
            // RightToLeft, travel is cut by 2: 300 becomes 298. The test reads
            // Common.DisengageSensors, not the DisengageSensors parameter.
            if ((Common.FirmwareVersion <= 2) && (Common.DisengageSensors == true) && (Common.Direction == Common.ScanDirection.RightToLeft))
            {
                AmountToMove -= 2;
            }

            // The offset is sent in quarter-millimetres, truncated toward zero. For example, 2.5
            // mm gives 10 and 0.6 mm gives 2. Only offsets up to 63.75 mm fit in the byte.
            byte offset = (byte)(OffsetInMM*4.0F);


            CommonDevices.RMScrawler.Scanline(HighTime, LowTime, AmountToMove, Common.CScan_SaveEveryPosition, Common.Direction == Common.ScanDirection.LeftToRight, DisengageSensors, offset);
            // Clearing both flags here releases the soft lock taken by callers such as
            // SOLRITRA_NudgeScanHead, whose larger path returns straight from this call.
            Common.RMSinUSE = false;
            Common.Single_Run_Running = false;
            System.Threading.Thread.EndCriticalRegion();
            return (1);
        }


        /// <summary>
        /// Behaves as the three-argument overload. SOLRITRA_Move_Tractors_In_MM is not read.
        /// </summary>
        [MTAThread]
        public Int32 SOLRITRA_SingleScanRun(int HighTime, int LowTime, int AmountToMove, int SOLRITRA_Move_Tractors_In_MM)
        {
            CommonDevices.RMScrawler.SOLRITRA_ChangeDirection(true);
            CommonDevices.RMScrawler.Scanline(HighTime, LowTime, AmountToMove, Common.CScan_SaveEveryPosition, Common.Direction == Common.ScanDirection.LeftToRight, Common.DisengageSensors, 0);
            Common.Single_Run_Running = false;
            return (1);
        }

        public Boolean CheckIfCalibrated()
        {

            // Reads calibration only when the device is available and neither a scan nor a
            // calibration is in progress. Otherwise it returns false at once.
            if (Common.SOLRITRA_Available && !Common.DoScan && !Common.DoCalibration)
            {
                // WaitForSOLRITRAToBeReady takes RMSinUSE, and the line after the reads releases it.
                CommonDevices.SOLRITRAProcedures.WaitForSOLRITRAToBeReady();

                Common.ScanHeadLength LengthOfScanHead;
                Int32 tries = 5;
                Int32 NumberOfPulsesPerMM = 0;
                Int32 NumberOfPulses = 0;

                // Re-reads up to 5 times until the value lies in 1 to 10000. After 5 bad reads the
                // last out-of-range value is kept.
                while (((NumberOfPulsesPerMM > 10000) || (NumberOfPulsesPerMM <= 0)) && (tries > 0))
                {
                    CommonDevices.RMScrawler.WaitReady();
                    NumberOfPulsesPerMM = CommonDevices.RMScrawler.GetPulsesPerMM_Calibration();
                    tries--;
                }

                tries = 5;
                while (((NumberOfPulses > 10000) || (NumberOfPulses <= 0)) && (tries > 0))
                {
                    CommonDevices.RMScrawler.WaitReady();
                    NumberOfPulses = CommonDevices.RMScrawler.GetNumberOfPulses_Calibration();
                    tries--;
                }
                Common.RMSinUSE = false;

                // A zero pulses-per-mm would make the division below throw, so it is reported as
                // not calibrated.
                if (NumberOfPulsesPerMM == 0)
                {
                    return false;
                }
                try
                {


                    // Integer division gives whole millimetres: 9000 pulses at 30 per mm gives
                    // 300, which is passed to DecideScanHeadSize.
                    LengthOfScanHead = SOLRITRA.Calibration.DecideScanHeadSize(NumberOfPulses / NumberOfPulsesPerMM);

                    try
                    {

                        // The picture is updated from the length stored before this check, and any
                        // exception from the form chain is ignored. The new length is stored below
                        // only if a head was found.
                        Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ChangeSOLRITRAPicture(Common.LengthOfScanHeadScanable);

                    }
                    catch (Exception)
                    {
                    }

                    if (LengthOfScanHead != Common.ScanHeadLength.ScanHead_NOTFOUND)
                    {
                        Common.LengthOfScanHeadScanable = LengthOfScanHead;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the soft lock, returns early if a calibration is already flagged, and otherwise
        /// runs the device calibration, reads back the pulse counts and asks the user to apply
        /// them. It returns the enum name of the resulting scan head length, or "Calibration not
        /// complete".
        /// </summary>
        public String CalibrateDevice()
        {
            CommonDevices.SOLRITRAProcedures.WaitForSOLRITRAToBeReady();



            // Acts as an if: the body returns on the first pass.
            while (Common.StillCalibrating)
            {
                return "Still Calibrating";
            }

            while (Common.CheckingDeviceExistence == true)
            {
                Application.DoEvents();
            }


            Common.StillCalibrating = true;
            try { 
            // When comms are not open, the calibration steps are skipped and the method returns
            // the currently stored length name.
            if (Common.CommsOpen == 1)
            {
                Common.NumberOfPulses = 0;


                // With sensors disengaged, no device calibration is run, but the values already
                // held by the device are still read back below.
                if (!Common.DisengageSensors)
                {
                    CommonDevices.RMScrawler.Calibrate();

                    CommonDevices.RMScrawler.WaitReady();
                }
                else
                {
                    MessageBox.Show("Sensors are disengaged, Re-engage to do a calibration in the diagnostic window", Common.ApplicationName + ": ");
                }


                Int32 NumberOfPulses = 0;
                Int32 NumberOfPulsesPerMM = 0;


                Application.DoEvents();

                checkCount = 0;
                Int32 PulseCheckLimit = 5;
                // The same read-back and 1 to 10000 range retry as CheckIfCalibrated, limited to 5
                // reads for each value.
                while (((NumberOfPulsesPerMM > 10000) || (NumberOfPulsesPerMM <= 0))
                    && (PulseCheckLimit > 0))
                {
                    PulseCheckLimit--;
                    CommonDevices.RMScrawler.WaitReady();
                    NumberOfPulsesPerMM = CommonDevices.RMScrawler.GetPulsesPerMM_Calibration();
                }

                PulseCheckLimit = 5;
                while (((NumberOfPulses > 10000) || (NumberOfPulses <= 0))
                    && (PulseCheckLimit > 0))
                {
                    PulseCheckLimit--;
                    CommonDevices.RMScrawler.WaitReady();
                    NumberOfPulses = CommonDevices.RMScrawler.GetNumberOfPulses_Calibration();
                }
                    Common.RMSinUSE = false;

                    Common.NumberOfPulses = NumberOfPulses;
                    Common.NumberOfPulsesPerMM = NumberOfPulsesPerMM;
                    // Integer division in whole millimetres. A per-mm value of 0 throws
                    // DivideByZeroException, which the outer catch reports in a message box while
                    // StillCalibrating is cleared.
                    Common.LengthOfScanHeadTotal = (Int32)(NumberOfPulses / NumberOfPulsesPerMM);
                    Common.LengthOfScanHeadScanable = SOLRITRA.Calibration.DecideScanHeadSize(Common.LengthOfScanHeadTotal);

                try
                {

                    Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ChangeSOLRITRAPicture(Common.LengthOfScanHeadScanable);

                }
                catch (Exception)
                {
                }



                Common.DoCalibration = false;
                {
                    String Output = "Number of pulses for 1 scan\t\t " + Common.NumberOfPulses + Common.CrLf;
                    Output += "Number of pulses Per mm \t\t " + Common.NumberOfPulsesPerMM + Common.CrLf;
                    Output += "Calculated length Of scan head \t " + Common.LengthOfScanHeadTotal + Common.CrLf;

                    Output += "Scan head found: \t\t\t " + Common.LengthOfScanHeadScanable.ToString().Replace('_', ' ') + Common.CrLf;

                    // The enum's numeric value is compared as a length in the same units as
                    // LengthOfScanHeadTotal. A scanable size larger than the measured total adds
                    // the warning text.
                    if ((Int32)(Common.LengthOfScanHeadScanable) > Common.LengthOfScanHeadTotal)
                    {
                        Output += Common.CrLf + "WARNING: Position of sensors on the SOLRITRA head need to be adjusted to allow full length scans.  This may cause C-Scan data to misalign." + Common.CrLf;
                    }

                    // A pulse count of 0 means nothing was measured, so the error message is shown
                    // and the head is set to not found.
                    if (Common.NumberOfPulses != 0)
                    {
                        Output += Common.CrLf+ "Would you like to apply this SOLRITRA head calibration?"+ Common.CrLf;
                        DialogResult FalseFoundresult = MessageBox.Show(Output, (Common.ApplicationName + ": " + "Calibration"), System.Windows.Forms.MessageBoxButtons.YesNo);

                        // Declining discards the result by setting the head to not found, and
                        // leaves the old pulse values in Common.
                        if (FalseFoundresult==DialogResult.No)
                        {
                            Common.LengthOfScanHeadScanable = Common.ScanHeadLength.ScanHead_NOTFOUND;
                            Common.StillCalibrating = false;

                            Common.StillCalibrating = false;
                            return "Calibration not complete";
                        }
                    }
                    else
                    {
                        Output += Common.CrLf + "An error has occurred. Restart calibration!" + Common.CrLf;
                        MessageBox.Show(Output, (Common.ApplicationName + ": " + "Calibration"), System.Windows.Forms.MessageBoxButtons.OK);

                        Common.LengthOfScanHeadScanable = Common.ScanHeadLength.ScanHead_NOTFOUND;
                        Common.StillCalibrating = false;
                        return "Calibration not complete";
                    }

                    Common.Direction = Common.ScanDirection.RightToLeft;

                    // Clamps the scan width down to the scanable length, for example 400 to 300.
                    // The next check then offers to widen a smaller width to match.
                    if ((Int32)Common.CScanWidth > (Int32)Common.LengthOfScanHeadScanable)
                    {
                        Common.CScanWidth = (Int32)Common.LengthOfScanHeadScanable;
                    }

                    if ((Int32)Common.CScanWidth != (Int32)Common.LengthOfScanHeadScanable)
                    {
                        switch (MessageBox.Show("Do you want to set the scan width to " + ((Int32)Common.LengthOfScanHeadScanable).ToString(), Common.ApplicationName + ": " + "Scan Information", MessageBoxButtons.YesNo))
                        {
                            case DialogResult.Yes:
                                Common.CScanWidth = (Int32)Common.LengthOfScanHeadScanable;
                                break;
                            case DialogResult.No:
                                break;
                        }
                    }
                    // Arc compensation is recomputed from the final scan width and pipe diameter.
                    Utilities.CalculateArcCompensation(Common.CScanWidth, Common.PipeDiameter);




                    if (Program.ParentForm != null)
                    {
                        if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
                        {
                            Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ResetTextBoxes();
 
                        }
                        // When GetDataFlag is false, settings are applied from the settings form
                        // if it exists. Otherwise they go through Common.ApplyTheseSettings.
                        if (Common.GetDataFlag == false)
                        {
                            if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
                            {

                                Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ApplyALLSettings();

                            }
                        }

                        else
                        {

                            Common.ApplyTheseSettings(false, false, true, true);
                        }
                    }

                    Common.DoCalibration = false;
                }
            }
            Common.StillCalibrating = false;
            }
            catch (Exception ex)
            {
                Common.StillCalibrating = false;
                MessageBox.Show(ex.ToString());
            }

            Common.StillCalibrating = false;
            // Returns the enum name of the stored length, such as ScanHead_NOTFOUND when no head
            // was matched.
            return (Common.LengthOfScanHeadScanable.ToString());
        }


    

        /// <summary>
        /// Computes 1 / (microseconds × 10^-6 × pulses per mm), the reciprocal of the seconds
        /// needed per millimetre. For example, 100 µs at 20 pulses per mm gives 1 / 0.002 = 500. It
        /// returns -1 while no pulses-per-mm value has been calibrated.
        /// </summary>
        public static Int32 CalculateTimerFrequencyFromScaningSpeed(Int32 timeForOnePulseIn_us)
        {
            if (Common.NumberOfPulsesPerMM > 0)
            {
                return (Int32)((1 / (timeForOnePulseIn_us * Math.Pow(10, -6)* Common.NumberOfPulsesPerMM)));
            }else
	        {
		        return -1;
	        }

        }
        
    }

}
