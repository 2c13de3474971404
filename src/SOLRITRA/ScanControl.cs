/*
 * Runs one scan session across several threads that share state through the static fields of
 * TALTEREX.Common. CaptureUT resets that state, starts the A-scan and C-scan draw threads, the
 * capture thread (GetDataThread) and the analysis thread (AnalyseDataThread), and then loops on
 * the calling thread. That loop pumps Windows Forms messages and updates the sidebar until the
 * capture thread sets Flag_FinishedScan or an alive counter gives up. The capture thread and that
 * loop hand off through Common.IsWaitingInSyncDoEvents: the worker sets it and spins until the
 * loop has run one UI pass and cleared it. Each scan row is swept by captureOnly, while the
 * analysis thread calls Analyse with the A-scan writers it opens in PreCapture and closes in
 * PostCapture. Clearing GetDataFlag, DoScan or setting the finish flags ends the loops, and
 * FinishScan returns the device and forms to idle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

namespace SOLRITRA
{
    /// <summary>
    /// This is the ScanControl class.  It is a wrapper class for SOLRITRA and the user interface.  It contains
    /// the primary logic flow for capturing data in SOLRITRA UI from the SOLRITRA machine.  All calls to SOLRITRA 
    /// search for a scan head, move the SOLRITRA machine through the appropriate nested loops to capture
    /// a scan, and shut down the SOLRITRA machine at the end of a scan are managed from this class.
    /// </summary>
    class ScanControl
    {
        /// <summary>
        /// Parameterless callback type for the sidebar update. The constructor binds it to
        /// OutputThread, and CaptureUT invokes it synchronously inside its wait loop rather than on
        /// a thread of its own.
        /// </summary>
        public delegate void OutputThreadDelegate();

        /// <summary>
        /// Public, so other code can replace the handler. CaptureUT calls it once per handshake
        /// request from the capture thread, just before Application.DoEvents.
        /// </summary>
        public OutputThreadDelegate UpdateDetailsOnSidebar;  // ref: TALTEREX.Program.ParentForm.TextBoxInfo(string TextBoxInfoString)

        private int numberOfBytesToGet;

        private TALTEREX.PowerManagement PM = new TALTEREX.PowerManagement();

        private object CatpureUT_Lock = new object();
        private string strETA = "";
        private object outputThread_Lock = new object();
        private string TempString = "";
        private object CloseAScanSaveStreamLock = new object();
        private object AnalyseThreadLock = new object();
        /// <summary>
        /// Static gate for AnalyseDataThread: while it is false that thread only sleeps. CaptureUT,
        /// ApplySettings_UTandAnalysis and the start of GetDataThread clear it so settings can
        /// change. GetDataThread sets it to true on each unpaused pass once its settings block has
        /// run.
        /// </summary>
        private static bool AnalyseFlag = false;
        public static bool debugCatchup;

        /// <summary>
        /// Grants GetDataThread one check of pending settings. The thread clears it right after
        /// that check and sets it again after the scan-start branch and after each idle GetData
        /// call, so settings are only applied at the start of a pass and never in the middle of a
        /// row.
        /// </summary>
        public bool AllowNewSettingsToBeApplied_Finished_UT_and_Analysis = true;

        /// <summary>
        /// CaptureUT assigns and starts all four threads: t runs drawAScanData and t2 runs
        /// drawCScanData. After its loop ends, CaptureUT joins each of the four with a short
        /// timeout.
        /// </summary>
        private Thread t4, t5, t, t2;   //Thread t4: getdata thread, Thread t5: analysis thread

        // Output thread
        private string tempStr;
        private DateTime ElapsedTime;
        private DateTime TimeReferenceForRemaining;
        private DateTime TimeRemaining;
        private DateTime EstimatedTimeOfArrival;
        /// <summary>
        /// OutputThread compares ElapsedDistance with prevElapsedDistance to decide whether to
        /// recompute the ETA. CaptureUT zeroes the previous value before its loop starts.
        /// </summary>
        private float ElapsedDistance;
        private float prevElapsedDistance;

        // AScan Data Stream
        public static FileStream AScanStream;
        /// <summary>
        /// These streams are static, so every ScanControl instance shares them. OpenAScanFileStream
        /// only creates a file while the matching stream is null, and CloseAScanSaveStream sets it
        /// back to null.
        /// </summary>
        public static BinaryWriter AScanBinaryWriter;
        public static FileStream AScanReprocessedStream;
        public static BinaryWriter AScanReprocessedBinaryWriter;
        private int VersionNumberForAScanData = 0;
        /// <summary>
        /// Set only when this instance's OpenAScanFileStream created the main A-scan stream. While
        /// it is false, CloseAScanSaveStream returns at once and closes neither stream, including
        /// the reprocessed one.
        /// </summary>
        private bool AScanStreamAquired = false;

        // TimeOut variables
        TALTEREX.TimeOut TimeOut_GetDataThread = new TALTEREX.TimeOut(1000, TALTEREX.TimeOut.CancelType.CancelAll);
        private object Lock_captureOnly = new object();
        private object LockAnalysisChange = new object();
        private object LockApplySettings = new object();
        /// <summary>
        /// Counter ticks per second from QueryPerformanceFrequency. Timeouts divide a difference in
        /// counter values by it to get seconds; for example 30,000,000 ticks at 10,000,000 per
        /// second is 3 s.
        /// </summary>
        private long CPU_Frequency;
        /// <summary>
        /// Baseline counter value taken in CaptureUT. GetDataThread stores (CPU_Cycle2 -
        /// CPU_Cycle1) / CPU_Frequency in CPU_Time_Calculation as seconds since capture began.
        /// </summary>
        private long CPU_Cycle1 = 0;
        private long CPU_TimeoutCycle1 = 0;
        private long CPU_TimeoutCycle2 = 0;
        private long CPU_TimeoutCycle3 = 0;
        /// <summary>
        /// Seconds spent so far in one of GetDataThread's bounded waits. It is compared with 1 s
        /// when the scan stops and with 10 s between rows.
        /// </summary>
        private double CPU_TimeouCalculation = 0;
        /// <summary>
        /// Set by StartScanApplySettings, by the scan-start branch and after each full row. The
        /// scan-start branch clears it once it has computed NumberOfCaptureMarker and reset the
        /// capture pointers.
        /// </summary>
        private bool Flag_InitializeCapture = false;
        private long CPU_Cycle2 = 0;
        private double CPU_Time_Calculation = 0;
        private string CPU_Time_Calculation_string;
        private double NumberOfCapture = 0;
        /// <summary>
        /// Counts unpaused passes of GetDataThread's loop. It is zeroed at thread start and again
        /// in the scan-start branch.
        /// </summary>
        private long GetDataThreadCount;
        /// <summary>
        /// Remainder of CScanLength divided by CScan_VerticalIncrement, with both truncated to long
        /// first. The end-of-scan test stops once the distance travelled reaches CScanLength minus
        /// this remainder. For example, length 1000 and increment 30 give a remainder of 10, so the
        /// scan ends at 990, after 33 steps.
        /// </summary>
        private int DistanceRemainder;
        private long DistanceRemainderLong;
        private int AnalysisInProgressCount;
        /// <summary>
        /// Result of the last device read. captureOnly counts a value above 10 as a capture, treats
        /// a negative value as a failed sweep, and advances the row count for any positive value.
        /// </summary>
        private int BufferLengthFromData = 0;
        private object GateData_Lock = new object();
        private TALTEREX.TimeOut GetDataTimeOut = new TALTEREX.TimeOut(300, TALTEREX.TimeOut.CancelType.CancelCScan);
        private TALTEREX.TimeOut AscanTimeOut = new TALTEREX.TimeOut(500, TALTEREX.TimeOut.CancelType.CancelAll);
        
        /// <summary>
        /// ScanControl Constructor
        /// </summary>
        public ScanControl()
        {
            // Starting with CaptureComplete true lets the first CaptureUT call get past its
            // re-entry check. GetDataThread clears the flag while a session runs, and CaptureUT
            // sets it again at the end.
            TALTEREX.Common.CaptureComplete = true;

            // Binds the sidebar callback so that CaptureUT's loop runs OutputThread on its own
            // thread.
            UpdateDetailsOnSidebar = new OutputThreadDelegate(OutputThread);
        }

        /// <summary>
        /// ScanControl destructor
        /// </summary>
        ~ScanControl()
        {
            // Runs on the finalizer thread. It closes the static A-scan streams only if this
            // instance opened the main stream.
            CloseAScanSaveStream();//close AScan data save stream
        }
        


        //////////////////////////////////
        //      Function:  Get
        //      Purpose:   to process the number of bytes to get
        /////////////////////////////////
        public int NumberOfBytesToGet
        {
            // Number of bytes to get
            get { return numberOfBytesToGet; }

            // Set Number of bytes to get
            set { numberOfBytesToGet = value; }
        }

        /// <summary>
        /// Placeholder for setting Debug Label 1; currently does nothing
        /// </summary>
        /// <param name="str"></param>
        /// <param name="clear"></param>
        private void SetDebugLabel1(string str, bool clear)
        {
            // THIS FUNCTION CONTAINS NO CODE IN IT'S PRESENT FORM.  IT IS
            // EMPTY
        }
        /// <summary>
        /// Placeholder for setting Debug Text Box 1; currently does nothing
        /// </summary>
        /// <param name="str"></param>
        /// <param name="clear"></param>
        private void SetDebugTextBox1(string str, bool clear)
        {
            // THIS FUNCTION CONTAINS NO CODE IN IT'S PRESENT FORM.  IT IS
            // EMPTY
        }



        /// <summary>
        /// CaptureUT primary worker function to start the data capture on SOLRITRA.  CaptureUT calls 
        /// input parameters to the Common class, sets settings on effected objects and modules,
        /// and then forks and starts the primary data capture threads in the ScanControl class. 
        /// Once all initial setup is complete, SOLRITRA UI threads are forked in ScanControl, and the 
        /// worker function corresponding to each handles it's specific operational
        /// responsibilities for the program.
        /// </summary>
        public void CaptureUT()
        {
            // LastYpos, PrevY and j make up the alive counter. j counts consecutive unpaused
            // scanning passes in which neither AScanRowCount nor CScanVirtualMotorYPos changed,
            // and any change sets it back to 0.
            int LastYpos = 0, j = 0;       // related to protection on UI side incase capture fails and SOLRITRA UI doesn't know it - gets 
            //stuck in a loop
            float PrevY = 0f;

            // The diagnostic button stays disabled for the whole session. It is enabled again
            // after the cleanup below.
            if (TALTEREX.Program.ParentForm.ChildForm_DiagnosticForm != null)
            {
                TALTEREX.Program.ParentForm.ChildForm_DiagnosticForm.button11.Enabled = false;
            }

            try
            {
                try
                {
                    // While a session is running, GetDataThread has cleared CaptureComplete, so a
                    // second call returns here without starting any threads.
                    if (!TALTEREX.Common.CaptureComplete)
                    {
                        return;
                    }
                    // Ticking the tracking checkbox and setting TrackingCScan2DDuringScan makes
                    // the wait loop below scroll the C-scan view to the current row on each UI
                    // pass.
                    if(TALTEREX.Program.ParentForm.ChildForm_CScanForm != null)
                    {
                        TALTEREX.Program.ParentForm.ChildForm_CScanForm.checkBox19.Checked = true;
                        TALTEREX.Common.TrackingCScan2DDuringScan = true;
                    }
                    if(TALTEREX.Program.ParentForm.ChildForm_CScanSettings_Form != null)
                    {
                        TALTEREX.Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ApplyALLSettings();
                    }

                    TALTEREX.Common.ApplyTheseSettings(true, true, true, true);

                    AnalyseFlag = false;//only start analyzing if this flag is true.

                    // Find Temp AScan File
                    TALTEREX.Common.CScanProjectName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/" +
                                                                    System.IO.Path.GetFileNameWithoutExtension(TALTEREX.Common.DefaultSaveName) + TALTEREX.Common.Extension_CScan;

                    // find (or create) temp file for AScans, and open it
                    TALTEREX.Common.SaveAScanData_TempFile = this.FindLatestAScanFileStream();

                    // Each session points the gates temp file back at its original name.
                    TALTEREX.Common.SaveAScanData_TempFile_Gates = TALTEREX.Common.SaveAScanData_TempFile_Gates_Original;

                    // Releases any reader or writer locks this thread still holds and installs
                    // three fresh lock objects, so the new threads start with unheld locks.
                    this.ReleaseLocksALL();
                    // These counters are shared with the capture and analysis threads. They start
                    // from zero here, and GetDataThread and captureOnly reset them again at their
                    // own stages.
                    TALTEREX.Common.NumberOfCaptures = 0;
                    TALTEREX.Common.NumberOfCapturesAnalysed = 0;
                    TALTEREX.Common.Flag_Allow_Settings_Change = false;

                    TALTEREX.Common.NumberOfCaptures = 0;
                    TALTEREX.Common.NumberOfAnalysis = 0;
                    TALTEREX.Common.NumberOfCapturesAnalysed = 0;
                    TALTEREX.Common.AccumalatedCaptures = 0;

                    TALTEREX.Common.DebugString = "";

                    // drawAScanData redraws only after CopyBuffer has been cleared, and then sets
                    // it back to true. Starting at true means nothing is drawn until a capture
                    // clears it.
                    UT.UT.CopyBuffer = true;   // ready to draw

                    TALTEREX.Common.AccumalatedCaptures = 0;

                    TALTEREX.Common.Flag_Allow_Analyse = true;

                    TALTEREX.Common.NumberOfCaptures = 0;

                    TALTEREX.Common.CScan_RESET = true;    // reset control buffers so CreatePosition will force initial position calculation on wrap

                    // GetDataFlag keeps the wait loop below, the capture, analysis and draw
                    // threads all running. FinishScan and the alive counter clear it.
                    TALTEREX.Common.GetDataFlag = true;
                    // The draw threads loop only while Flag_Complete_GetData is false.
                    // GetDataThread sets it to true on each of its exits.
                    TALTEREX.Common.Flag_Complete_GetData = false;
                    // The last capture left this set; cleared here, before the threads start, so the
                    // loop below does not take it for the end of this capture.
                    TALTEREX.Common.Flag_FinishedScan = false;

                    // ErrorAbortScan is cleared so that a previous abort does not end this scan at
                    // its first row and does not skip the DoScanHasBegun reset during cleanup.
                    TALTEREX.Common.ErrorAbortScan = false;

                    CPU_TimeouCalculation = 0;


                    TALTEREX.Program.ParentForm.CursorDelegateParent(Cursors.Default);


                    // Forward travel sets the C-scan drawing offset ratio to 0.2 and any other
                    // direction sets it to 0.8. After the loop ends the ratio is set back to 0.5.
                    if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                    {
                       TALTEREX.Common.CScan_Drawing_OffsetAsARatio = 0.2f;
                    }
                    else
                    {
                       TALTEREX.Common.CScan_Drawing_OffsetAsARatio = 0.8f;
                    }



                    // Takes the baseline for CPU_Time_Calculation; GetDataThread measures later
                    // counter readings against this point.
                    QueryPerformanceFrequency(ref CPU_Frequency);
                    QueryPerformanceCounter(ref CPU_Cycle1);

                    // Copies the current threshold setting into the colour panel's checkbox so the
                    // panel matches the value used during the scan.
                    if (TALTEREX.Program.ParentForm.ChildForm_ColourForm != null)
                    {
                        TALTEREX.Program.ParentForm.ChildForm_ColourForm.colourPanel1.checkBox1.Checked = TALTEREX.Common.MeasurmentShowThreshold_Enabled;
                    }


                    // The draw threads are background threads at the lowest priority, so they do
                    // not keep the process alive and they yield to capture.
                    t = new Thread(this.drawAScanData); //AScan draw thread
                    t.IsBackground = true;
                    t.Priority = ThreadPriority.Lowest;
                    t.Name = "DrawAScanThread";
                    t.Start();

                    t2 = new Thread(this.drawCScanData); //CScan draw thread
                    t2.IsBackground = true;
                    t2.Priority = ThreadPriority.Lowest;
                    t2.Name = "DrawCScanThread";
                    t2.Start();

                    // initialize send/receive thread (send commands to SOLRITRA and get back data)
                    t4 = new Thread(this.GetDataThread);
                    // The capture and analysis threads are foreground threads at higher priority.
                    // Unlike the draw threads, the process keeps running until they end.
                    t4.IsBackground = false;
                    t4.Name = "GetDataThread";
                    t4.Priority = ThreadPriority.Highest;
                    t4.Start();

                    // initialize process the data thread (filtering, and determining peaks/gates)
                    t5 = new Thread(this.AnalyseDataThread);
                    t5.IsBackground = false;
                    t5.Priority = ThreadPriority.AboveNormal;
                    t5.Name = "AnalyzeThread";
                    t5.Start();

                    TALTEREX.Common.StopResetingDirectXDuringInitialisation = false;
                    TALTEREX.Common.StopResetingDirectXDuringInitialisation3D = false;
                    this.prevElapsedDistance = 0f;

                    // Starting with the flag true makes the first loop pass run one sidebar update
                    // before GetDataThread's first handshake. ScanTimedOut later reports whether
                    // the alive counter ended the scan.
                    TALTEREX.Common.IsWaitingInSyncDoEvents = true;
                    TALTEREX.Common.ScanTimedOut = false;

                    // Wait loop on the calling thread. It serves the capture thread's handshakes,
                    // watches for the finished flag and runs the alive counter. It sleeps 50 ms
                    // per pass while scanning and 1 ms otherwise.
                    while (TALTEREX.Common.GetDataFlag)
                    {
                        // GetDataThread and captureOnly set this flag and spin until it is false.
                        // Clearing it after the sidebar update and DoEvents releases them, so each
                        // capture pass waits for at least one UI pass.
                        if (TALTEREX.Common.IsWaitingInSyncDoEvents)
                        {
                            // outputs to Program.ParentForm.TextToolBox
                            // outputs strings to program form and cscan form about width and length
                            // paramters
                            this.UpdateDetailsOnSidebar();

                            // Handles pending window messages so the forms keep responding while
                            // this method blocks in its loop.
                            Application.DoEvents();

                            if (!TALTEREX.Common.PauseScan)  
                            {
                                // Scrolls to the middle column and the travelled distance, YPos
                                // times the vertical increment. For example, width 200, 12 steps
                                // and an increment of 5 go to column 99 at 60.
                                if (TALTEREX.Program.ParentForm.ChildForm_CScanForm != null && TALTEREX.Common.TrackingCScan2DDuringScan)
                                {
                                    TALTEREX.Program.ParentForm.ChildForm_CScanForm.GotoPosition(TALTEREX.Common.CScanWidth / 2 - 1, TALTEREX.Common.CScanVirtualMotorYPos * TALTEREX.Common.CScan_VerticalIncrement);
                                }
                            }
                            TALTEREX.Common.IsWaitingInSyncDoEvents = false;
                        }

                        // GetDataThread sets Flag_FinishedScan before each of its returns, so this
                        // is the normal way out of the loop. Breaking here skips the alive
                        // counter.
                        if (TALTEREX.Common.Flag_FinishedScan == true)
                        {
                            TALTEREX.Program.LogDebugLine("Flag_FinishedScan =  " + TALTEREX.Common.Flag_FinishedScan.ToString());
                            break;
                        }


                        // When paused, the loop handles messages and adds a 50 ms wait on top of
                        // the per-pass sleep.
                        if (TALTEREX.Common.PauseScan == true)
                        {
                            Application.DoEvents(); 
                            System.Threading.Thread.Sleep(50);
                        }


                        // The alive counter runs only while scanning and not paused, so a long
                        // pause does not count as a stall.
                        if (TALTEREX.Common.DoScan == true && TALTEREX.Common.PauseScan == false)
                        {
                            if (LastYpos == TALTEREX.Common.AScanRowCount && PrevY == TALTEREX.Common.CScanVirtualMotorYPos)
                            {
                                j++;
                            }
                            else
                            {
                                j = 0;
                            }
                            LastYpos = TALTEREX.Common.AScanRowCount;
                            PrevY = TALTEREX.Common.CScanVirtualMotorYPos;
                           


                            // 300 unchanged passes of at least 50 ms each means at least 15 s
                            // without a new row or Y step. The scan is then stopped and marked as
                            // timed out.
                            if (j > 300)
                            {
                                TALTEREX.Program.LogDebugLine("Alive counter triggered - premature end of scan");

                                // Clearing DoScan and GetDataFlag ends the capture and analysis
                                // loops. StopScanPrematurely selects the premature-end message
                                // shown below.
                                TALTEREX.Common.DoScan = false;
                                TALTEREX.Common.GetDataFlag = false;
                                TALTEREX.Common.StopScanPrematurely = true;
                                TALTEREX.Common.ScanTimedOut = true;
                                break;
                            }
                        }

                        if (TALTEREX.Common.DoScan == true)
                        {
                            System.Threading.Thread.Sleep(50);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(1);
                        }

                    } //while(TALTEREX.Common.GetDataFlag == true) 

                    // The wait cursor stays until FinishScan re-enables the forms.
                    TALTEREX.Program.ParentForm.CursorDelegateParent(Cursors.WaitCursor);

                    if (TALTEREX.Program.ParentForm.ChildForm_CScanForm != null)
                    {
                        // Stop the grid synchronise process - to prevent a comparison of different size buffers - uT_Settings.Width and Common.Cscanwidth
                        TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.uT_Settings1_has_Changed = false;
                        TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.Gate_Settings1_has_Changed = false;
                    }
                    // Sets the drawing offset back to the centred value used outside a scan.
                    TALTEREX.Common.CScan_Drawing_OffsetAsARatio = 0.5f;
                    // prosecss all threads and cleaning up after scan
                    t.Join(1);
                    TALTEREX.Program.LogDebugLine("Closed thread t");
                    t2.Join(100);
                    TALTEREX.Program.LogDebugLine("Closed thread t2");
                    t4.Join(1000);
                    TALTEREX.Program.LogDebugLine("Closed thread 4");
                    t5.Join(1000);
                    TALTEREX.Program.LogDebugLine("Closed thread 5");
                    TALTEREX.Program.LogDebugLine("Closed all threads");

                    // stop synchronise analyse and output cursors
                    this.FinishScan(TALTEREX.CommonDevices.SOLRITRAProcedures);
                    // FinishScan has just cleared GetDataFlag, so Capturing becomes false here
                    // unless FinishScan failed before that step.
                    TALTEREX.Common.Capturing = TALTEREX.Common.GetDataFlag;

                    TALTEREX.Common.Time_StopScan = System.DateTime.Now;
                    TALTEREX.Common.InspectionDetails.StopTime = default(DateTime);
                    TALTEREX.Common.InspectionDetails.StopTime = DateTime.Now;

                    TALTEREX.Program.LogDebugLine("d");
                    string timeStr = "";
                    // Builds the summary of start, stop and elapsed time that is shown in the info
                    // box together with the end-of-scan message.
                    timeStr = TALTEREX.Common.CrLf +
                                     "Start Time:\t" + TALTEREX.Utilities.FormatTime(TALTEREX.Common.Time_StartScan, TALTEREX.TimeOutputFormat.Digital) + TALTEREX.Common.CrLf +
                                     TALTEREX.Common.CrLf +
                                     "Stop Time:\t" + TALTEREX.Utilities.FormatTime(System.DateTime.Now, TALTEREX.TimeOutputFormat.Digital) + TALTEREX.Common.CrLf;
                    // Elapsed time runs from the start time set by GetDataThread's scan-start
                    // branch to the stop time recorded just above.
                    ElapsedTime = TALTEREX.Utilities.ElapsedTime(TALTEREX.Common.Time_StartScan, TALTEREX.Common.Time_StopScan);
                    timeStr += TALTEREX.Common.CrLf +
                               "Elapsed Time:\t" + TALTEREX.Utilities.FormatTime(ElapsedTime, TALTEREX.TimeOutputFormat.Digital) + TALTEREX.Common.CrLf +
                               TALTEREX.Common.CrLf; 

                    this.tempStr += TALTEREX.Common.CrLf + "Distance travelled: " + ((float)TALTEREX.Common.CScanVirtualMotorYPos * (float)TALTEREX.Common.CScan_VerticalIncrement) + TALTEREX.Common.CrLf;

                    // display time and final inspection scan statistics
                    if (TALTEREX.Common.StopScanPrematurely)
                    {
                        // A premature end adds a message asking the operator to power-cycle the
                        // control box. Any other end adds "FINISHED SCANNING!".
                        timeStr += TALTEREX.Common.CrLf + TALTEREX.Common.CrLf +
                                   "PREMATURE END OF SCAN!" + TALTEREX.Common.CrLf +
                                   "  Please switch off the SOLRITRA control box to reset the SOLRITRA device.";
                    }
                    else
                    {
                        timeStr += TALTEREX.Common.CrLf + "FINISHED SCANNING!";
                    }

                    // Sets RMSinUSE to false as part of the post-scan reset.
                    TALTEREX.Common.RMSinUSE = false;
                    // Invoke runs TextBoxInfo on the form's thread and waits for it to finish
                    // before cleanup continues.
                    TALTEREX.Program.ParentForm.Invoke(TALTEREX.Program.ParentForm.TextBoxInfo, timeStr);

                    // Releases and replaces the locks again, so that locks left by threads that
                    // did not finish within their join timeout do not carry over.
                    this.ReleaseLocksALL();

                    // After an error abort, DoScanHasBegun keeps its value and only a log line is
                    // written. After a normal end it is cleared.
                    if (TALTEREX.Common.ErrorAbortScan)
                    {
                        TALTEREX.Program.LogDebugLine("Premature end of scan");
                    }
                    else
                    {
                        TALTEREX.Program.LogDebugLine("g20");
                        TALTEREX.Common.DoScanHasBegun = false;
                        TALTEREX.Program.LogDebugLine("g21");
                    }

                    TALTEREX.Common.AccumalatedCaptures = 0;
                    TALTEREX.Common.NumberOfAnalysis = 0;

                    this.FinishScan(TALTEREX.CommonDevices.SOLRITRAProcedures);
                }
                catch (Exception ex)
                {
                    // A failure inside the session is shown as a message box. The completion steps
                    // below still run, so CaptureComplete is set again and the next call can
                    // start.
                    MessageBox.Show(ex.ToString());
                }

                // If the scan ended early or the capture thread finished while a capture had been
                // started, the C-scan form's stop handler runs with true.
                if (TALTEREX.Common.StopScanPrematurely || TALTEREX.Common.Flag_Complete_GetData)
                {
                    if (TALTEREX.Common.Flag_StartCapture == true)
                    {
                        TALTEREX.Program.ParentForm.ChildForm_CScanForm.stopScan_Delegate(true);
                    }
                }

                TALTEREX.Program.LogDebugLine("h");
                TALTEREX.Common.HotKeys_Enabled = true;

                // Marks the session as done, which lets the next CaptureUT call past the check at
                // its start.
                TALTEREX.Common.CaptureComplete = true;

                if (TALTEREX.Program.ParentForm.ChildForm_AScanForm != null)
                {
                    TALTEREX.Program.ParentForm.ChildForm_AScanForm.getdataFlagTemp = false;
                }

                TALTEREX.Program.LogDebugLine("i");
                if (TALTEREX.Program.ParentForm.ChildForm_DiagnosticForm != null)
                {
                    TALTEREX.Program.ParentForm.ChildForm_DiagnosticForm.button11.Enabled = true;
                }
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.ToString());
            }

            if (TALTEREX.Program.ParentForm.ChildForm_CScanForm != null)
            {
                // Runs even after an exception: the C-scan form fills its 3D data from whatever
                // was captured.
                TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.FillDataFor3D();
            }

            return;

        }



        /// <summary>
        /// Updates the scan progress details shown on the sidebar
        /// </summary>
        [MTAThread()]
        void OutputThread()
        {
            try
            {
                if (TALTEREX.Program.ParentForm != null)
                {
                    // The text is rebuilt from scratch on each call. The distance below is the
                    // virtual Y step count times the vertical increment; for example, 25 steps of
                    // 2.0 give 50.
                    tempStr = "";

                    // update data on form for user
                    ElapsedDistance = ((float)TALTEREX.Common.CScanVirtualMotorYPos * (float)TALTEREX.Common.CScan_VerticalIncrement);

                    try
                    {
                        // The ETA is recomputed only when the distance has changed and the
                        // previous distance was non-zero. Otherwise the last strETA is shown
                        // again, and it stays empty until the first estimate.
                        if (ElapsedDistance != prevElapsedDistance)
                        {
                            if (prevElapsedDistance != 0)
                            {
                                strETA = TALTEREX.Utilities.EstimatedTimeofArrival_DataDriven(TALTEREX.Common.CScanLength, ElapsedDistance, TALTEREX.Common.Time_StartScan, TALTEREX.Common.Time_CurrentScan);
                            }
                        }

                        tempStr += TALTEREX.Common.CrLf +
                                   "Estimated scan duration:" + TALTEREX.Common.CrLf + strETA + TALTEREX.Common.CrLf;

                        // Saved for the next call's comparison. Because it is set after the test,
                        // the first movement away from zero only primes it and does not produce an
                        // estimate.
                        prevElapsedDistance = ElapsedDistance;

                        ElapsedTime = TALTEREX.Utilities.ElapsedTime(TALTEREX.Common.Time_StartScan, System.DateTime.Now);
                        tempStr += TALTEREX.Common.CrLf +
                                   "Elapsed Time:\t" + TALTEREX.Common.CrLf + TALTEREX.Utilities.FormatTime(ElapsedTime, TALTEREX.TimeOutputFormat.Textual) + TALTEREX.Common.CrLf;


                        if (TALTEREX.Common.DoScan == true)
                        {
                            // The reference end time is refreshed once captures reach five times
                            // the save spacing, and the remaining time is shown only once they
                            // exceed it. With spacing 2, the estimate starts at 10 captures and
                            // the line first appears at 11.
                            if (TALTEREX.Common.NumberOfCapturesTotal >= TALTEREX.Common.CScan_SaveEveryPosition * 5)
                            {
                                TimeReferenceForRemaining = TALTEREX.Utilities.EstimatedTimeofArrival_DateTime(TALTEREX.Common.CScanLength, ElapsedDistance, TALTEREX.Common.Time_StartScan, TALTEREX.Common.Time_CurrentScan);
                            }
                            if (TALTEREX.Common.NumberOfCapturesTotal > TALTEREX.Common.CScan_SaveEveryPosition * 5)
                            {
                                // Remaining time is the reference minus the elapsed time, added to
                                // a default DateTime so FormatTime receives a DateTime. If the
                                // span is negative, Add throws; the inner catch then drops this
                                // line but the lines below are still added.
                                TimeSpan tempTimeSpan = TimeReferenceForRemaining - ElapsedTime;
                                TimeRemaining = new System.DateTime(); // init
                                TimeRemaining = TimeRemaining.Add(tempTimeSpan);
                                tempStr += TALTEREX.Common.CrLf +
                                    "Estimated remaining time:" + TALTEREX.Common.CrLf + TALTEREX.Utilities.FormatTime(TimeRemaining, TALTEREX.TimeOutputFormat.Textual) + TALTEREX.Common.CrLf;
                            }
                        }
                    }
                    catch (Exception Err)
                    {
                    }

                    // The distance is formatted by DisplayMesurment and followed by the current
                    // unit string.
                    tempStr += TALTEREX.Common.CrLf + "Distance travelled: " + TALTEREX.Utilities.DisplayMesurment(Convert.ToDecimal(ElapsedDistance), true, false) + " " + TALTEREX.Common.MeasurmentCurrentString + TALTEREX.Common.CrLf;

                    tempStr += TALTEREX.Common.CrLf + "UT Measurments: " + TALTEREX.Common.NumberOfCapturesTotal;

                    // Sets the control directly, without Invoke, so this method has to be called
                    // on the thread that owns the form.
                    TALTEREX.Program.ParentForm.toolStripTextBoxInfo.Text = tempStr;
                }
            }
            catch (Exception Err)
            {
            }
        }




        // LOCKS AND DATA MANAGEMENT - ISOLATED FROM MAIN CODE


        /// <summary>
        /// Releases all locks in thread transactions to avoid deadlocks
        /// </summary>
        private void ReleaseLocksALL()
        {
            // ReaderWriterLock tracks ownership per thread, so ReleaseLocks frees only holds made
            // by the calling thread. Replacing each field with a new instance means any later code
            // that reads these Common fields gets an unheld lock.
            ReleaseLocks(TALTEREX.Common.RWL_CaptureBufferPtr);
            ReleaseLocks(TALTEREX.Common.RWL_DrawBuffer);
            ReleaseLocks(TALTEREX.Common.RWL_ApplyChanges);
            TALTEREX.Common.RWL_DrawBuffer = new ReaderWriterLock();
            TALTEREX.Common.RWL_CaptureBufferPtr = new ReaderWriterLock();
            TALTEREX.Common.RWL_ApplyChanges = new ReaderWriterLock();
        }
        /// <summary>
        /// Release locks on a ReaderWriterLock (RWL) object
        /// </summary>
        /// <param name="RWL"></param>
        private void ReleaseLocks(ReaderWriterLock RWL)
        {
            // ReleaseLock releases the lock however many times this thread acquired it. The loops
            // repeat until the lock reports that this thread holds nothing.
            while (RWL.IsWriterLockHeld == true)
            {
                RWL.ReleaseLock();
            }
            while (RWL.IsReaderLockHeld == true)
            {
                RWL.ReleaseLock();
            }
        }

        /// <summary>
        /// Calls SOLRITRA.bat to restart the SOLRITRA UI - since the existing Windows process never gets
        /// fully closed and the only way to resolve the hold on a stuck AScan filestream 
        /// is to close and restart the program.
        /// </summary>
        private void DeleteStuckAScanFile()
        {
            try
            {
                // Starts a process from SOLRITRA.bat, named without a directory. Any failure to
                // start it is ignored.
                System.Diagnostics.Process tmp = new System.Diagnostics.Process();
                tmp.StartInfo.FileName = "SOLRITRA.bat";
                tmp.Start();
            }
            catch (Exception Err)
            {
            }
        }

        /// <summary>
        /// Open the AScan File Stream 
        /// </summary>
        public void PreCapture()
        {
            // Opens both the main and the reprocessed A-scan files. AnalyseDataThread calls this
            // once before its loop, and the static writers set here are the ones it passes to
            // Analyse.
            this.OpenAScanFileStream(true, true);
        }
        /// <summary>
        /// Close the AScan file stream
        /// </summary>
        public void PostCapture()
        {
            // Closes both A-scan streams. AnalyseDataThread calls this after its loop ends,
            // whether it ended normally or after a caught exception.
            this.CloseAScanSaveStream();
        }

        /// <summary>
        /// If multiple temp files are discovered on startup, delete all but the most current and
        /// rename it so SOLRITRA UI can load it properly
        /// </summary>
        public static void DeleteExtraTempFiles_ReplaceLastWithFirst()
        {
            try
            {
                // Candidate names follow one pattern: index 0 is the temp file path itself, and
                // index i is "_(i)_" plus the second '/'-separated part of that path. For example,
                // "data/scan.tmp" gives "_(3)_scan.tmp". A path with no '/' throws, and the outer
                // catch ends the method silently.
                string tempFileName = TALTEREX.Common.SaveAScanData_TempFile_Original;
                List<string> tempList = new List<string>();

                // Checks up to 100 candidate names and collects the ones that exist on disk.
                for (int i = 0; i < 100; i++)
                {
                    tempFileName = TALTEREX.Common.SaveAScanData_TempFile;

                    if (i > 0)
                    {
                        string[] splitChar2 = tempFileName.Split('/');
                        tempFileName = "_(" + i.ToString() + ")_" + splitChar2[1];
                    }

                    if (System.IO.File.Exists(tempFileName))
                    {
                        tempList.Add(tempFileName);
                    }
                }

                // With more than one file, the file at index count − 1 is taken as the latest;
                // with three files that is "_(2)_".
                if (tempList.Count > 1)
                {
                    try
                    {
                        //get most recent temp file
                        tempFileName = TALTEREX.Common.SaveAScanData_TempFile;

                        if ((tempList.Count - 1) > 0)
                        {
                            string[] splitChar2 = tempFileName.Split('/');
                            tempFileName = "_(" + (tempList.Count - 1).ToString() + ")_" + splitChar2[1];
                        }

                        string latestTempFile = tempFileName;

                        //delete original temp file
                        try
                        {
                            // A failure to delete the original is ignored here. In that case the
                            // rename below fails because the target still exists.
                            System.IO.File.Delete(TALTEREX.Common.SaveAScanData_TempFile_Original);
                        }
                        catch (Exception Err)
                        {
                        }

                        //delete all others
                        for (int i = 1; i < tempList.Count - 1; i++)
                        {
                            // Deletes indices 1 up to count − 2 and keeps index count − 1 for the
                            // rename. With three files only "_(1)_" is deleted.
                            tempFileName = TALTEREX.Common.SaveAScanData_TempFile;

                            if (i > 0)
                            {
                                string[] splitChar2 = tempFileName.Split('/');
                                tempFileName = "_(" + i.ToString() + ")_" + splitChar2[1];
                            }

                            System.IO.File.Delete(tempFileName);
                        }

                        // File.Move throws if the original name still exists. The catch reports
                        // that as a message box, and SaveAScanData_TempFile then keeps its
                        // previous value.
                        System.IO.File.Move(latestTempFile, TALTEREX.Common.SaveAScanData_TempFile_Original);

                        TALTEREX.Common.SaveAScanData_TempFile = TALTEREX.Common.SaveAScanData_TempFile_Original;
                    }
                    catch (Exception Err)
                    {
                        System.Windows.Forms.MessageBox.Show("Failed to remove temp file");
                    }
                }
                else
                {
                    // With one file or none, the original name is used as the current temp file.
                    TALTEREX.Common.SaveAScanData_TempFile = TALTEREX.Common.SaveAScanData_TempFile_Original;
                }

                TALTEREX.Program.LogDebugLine("");
                TALTEREX.Program.LogDebugLine("Current temp AScan file = " + TALTEREX.Common.SaveAScanData_TempFile);

                if (TALTEREX.Program.ParentForm != null)
                {
                    // Passes the chosen name to the form's ParentText1 delegate and waits for it
                    // on the form's thread. It is skipped when the form does not exist yet, as at
                    // startup.
                    TALTEREX.Program.ParentForm.Invoke(TALTEREX.Program.ParentForm.ParentText1, TALTEREX.Common.SaveAScanData_TempFile);
                }

            }
            catch (Exception Err)
            {
            }
        }

        /// <summary>
        /// Determine which version of the existing AScan data is most recent, and use it.
        /// </summary>
        /// <returns>string: updated temporary path of AScan data result</returns>
        private string FindLatestAScanFileStream()
        {
            try
            {
                // Walks the candidate names from the original upward. An existing file is deleted
                // and its name returned; the first name that does not exist is also returned. A
                // file that cannot be deleted moves the search on, so if the original is locked
                // and "_(1)_" is absent, the result is "_(1)_".
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        // TempString is a field, so the last candidate tried is what the method
                        // returns, and it stays set between calls.
                        TempString = TALTEREX.Common.SaveAScanData_TempFile_Original;
                        
                        if(i > 0)
                        {
                            // If the path has no '/', building a name for i > 0 throws. The loop
                            // then ends with TempString still holding the original name.
                            string[] splitChar2 = TempString.Split('/');
                            TempString = "_(" + i.ToString() + ")_" + splitChar2[1];
                        }
                    }
                    catch (Exception Err)
                    {
                        break;
                    }

                    try
                    {
                        if (System.IO.File.Exists(TempString))
                        {
                            try
                            {
                                System.IO.File.Delete(TempString);
                                break;
                            }
                            catch (Exception Err)
                            {
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch (Exception Err)
                    {
                    }
                }
            }
            catch (Exception Err)
            {
            }
            // If all 100 names exist and none can be deleted, the name for index 99 is returned.
            return TempString;
        }
        /// <summary>
        /// Open the AScan file stream between SOLRITRA UI and the temporary file location AScan data is
        /// stored to.
        /// </summary>
        /// <param name="AScan"></param>
        /// <param name="AScan_Reprocessed"></param>
        public void OpenAScanFileStream(bool AScan, bool AScan_Reprocessed)
        {
            // Cleared first so that a later close only happens if this call actually creates the
            // main stream.
            AScanStreamAquired = false;

            // AScane save file
            string TempFilename = TALTEREX.Common.SaveAScanData_TempFile_Original;
            string TempFilename_Reprocessed = TALTEREX.Common.SaveAScanReProcessedData_TempFile_Original;

            if (AScan)
            {
                // Tries up to 100 names, starting with the original, and creates the first one it
                // can open. FileMode.Create truncates an existing file, and a name held by another
                // process throws so the next index is tried.
                for (int i = 0; i < 100; i++)
                {
                    TempFilename = TALTEREX.Common.SaveAScanData_TempFile_Original;

                    if (i > 0)
                    {
                        string[] splitChar2 = TempFilename.Split('/');
                        TempFilename = "_(" + i.ToString() + ")_" + splitChar2[1];
                    }

                    try
                    {
                        // A stream that is already open stays in place and no new file is created.
                        // AScanStreamAquired then stays false for this instance.
                        if (AScanStream == null)
                        {
                            AScanStream = new FileStream(TempFilename, FileMode.Create);
                            AScanBinaryWriter = new BinaryWriter(AScanStream);
                            AScanStreamAquired = true;
                            break;
                        }
                    }
                    catch (Exception Err)
                    {

                    }
                }
                // The name reached when the loop ended becomes both the current and the loaded
                // A-scan file. It is passed to ParentText1 through a synchronous Invoke, so
                // ParentForm must exist.
                TALTEREX.Common.SaveAScanData_TempFile = TempFilename;
                TALTEREX.Program.ParentForm.Invoke(TALTEREX.Program.ParentForm.ParentText1, TALTEREX.Common.SaveAScanData_TempFile);
                TALTEREX.Common.SaveAScanData_Loaded = TALTEREX.Common.SaveAScanData_TempFile;
            }
            if (AScan_Reprocessed)
            {

                // Same search for the reprocessed file. Opening it does not set
                // AScanStreamAquired, so closing it depends on the main stream having been opened.
                for (int i = 0; i < 100; i++)
                {
                    TempFilename_Reprocessed = TALTEREX.Common.SaveAScanReProcessedData_TempFile_Original;
                    if (i > 0)
                    {
                        string[] splitChar2 = TempFilename_Reprocessed.Split('/');
                        TempFilename_Reprocessed = "_(" + i.ToString() + ")_" + splitChar2[1];
                    }

                    try
                    {
                        if (AScanReprocessedStream == null)
                        {
                            AScanReprocessedStream = new FileStream(TempFilename_Reprocessed, FileMode.Create);
                            AScanReprocessedBinaryWriter = new BinaryWriter(AScanReprocessedStream);
                            break;
                        }
                    }
                    catch (Exception Err)
                    {
                    }
                }

                // Records the reprocessed file name and logs it; unlike the main file, it is not
                // passed to the form.
                TALTEREX.Common.SaveAScanReProcessedData_TempFile = TempFilename_Reprocessed;
                TALTEREX.Program.LogDebugLine("Ascan Reprocessed Filename = " + TALTEREX.Common.SaveAScanReProcessedData_TempFile);
            }

        }
        /// <summary>
        /// Write the header data into the beginning of the AScan Save file
        /// </summary>
        /// <param name="AScanFile"></param>
        public void WriteAScanSaveStreamPreAmble(BinaryWriter AScanFile)
        {
            // Rewinds to offset 0, so the header overwrites the start of the file even if data has
            // already been written.
            AScanFile.Seek(0, SeekOrigin.Begin);

            // The version is written first as a 4-byte little-endian int, and it is always 8 here.
            VersionNumberForAScanData = 8;
            AScanFile.Write(VersionNumberForAScanData);
            AScanFile.Flush();

            // Version 8 takes the default branch, which writes the device buffer size and then the
            // display resolution as an int. Versions 2 to 4 write the same two fields, and version
            // 1 writes only the resolution.
            switch(VersionNumberForAScanData)
            {
                case 1:
                        AScanFile.Write((int)UT.UT.Resolution_Display);
                        AScanFile.Flush();
               
                        break;

                case 2:
                        AScanFile.Write(TALTEREX.CommonDevices.UTDevice.setBufferSize);
                        AScanFile.Write((int)UT.UT.Resolution_Display);
                        AScanFile.Flush();
            
                        break;

                case 3:
                
                        AScanFile.Write(TALTEREX.CommonDevices.UTDevice.setBufferSize);
                        AScanFile.Write((int)UT.UT.Resolution_Display);
                        break;

                case 4:
                
                        AScanFile.Write(TALTEREX.CommonDevices.UTDevice.setBufferSize);
                        AScanFile.Write((int)UT.UT.Resolution_Display);
                        AScanFile.Flush();
                        break;

                default:
                
                        AScanFile.Write(TALTEREX.CommonDevices.UTDevice.setBufferSize);
                        AScanFile.Write((int)UT.UT.Resolution_Display);
                        AScanFile.Flush();
                        break;
            }
            AScanFile.Flush();
            // Marks the file as having a header. CloseAScanSaveStream clears this when it closes
            // the main stream.
            TALTEREX.Common.SaveAScanDataInitialized = true;
        }
        /// <summary>
        /// Close the AScan File Stream between SOLRITRA UI and the temporary location of the AScan Data
        /// </summary>
        public void CloseAScanSaveStream()
        {
            // Streams opened by another instance, or by a call that found them already open, are
            // not closed here.
            if (!AScanStreamAquired)
            {
                return;
            }
            try
            {
                // Disposing the BinaryWriter flushes it and closes the stream under it. The stream
                // field is then set to null so the next OpenAScanFileStream creates a new file.
                if (AScanReprocessedStream != null)
                {
                    AScanReprocessedBinaryWriter.Dispose();
                    AScanReprocessedStream.Close();
                    AScanReprocessedStream = null;
                }
                // Closing the main stream also clears the header flag and the ownership flag, so a
                // repeated close does nothing.
                if (AScanStream != null)
                {
                    AScanBinaryWriter.Dispose();

                    AScanStream.Close();
                    AScanStream = null;
                    TALTEREX.Common.SaveAScanDataInitialized = false;
                    AScanStreamAquired = false;
                }
            }
            catch (Exception Err)
            {

            }
   
        }


        // THREADS

              // AScan Process/Analysis Thread
        /// <summary>
        /// Thread that performs signal analysis on the sampled ultrasonic data.
        /// </summary>
        [MTAThread()]
        private void AnalyseDataThread()
        {
            // Starts each session with fresh analysis flags before the A-scan files are opened.
            TALTEREX.Common.AnalysisComplete = true;
            TALTEREX.Common.Flag_Complete_GetData = false;
            TALTEREX.Common.StartingToRecordScansFlag = false;

            // Opens the writers before looping. Because the catch below only shows a message,
            // PostCapture still closes them after an exception.
            this.PreCapture();
            try
            {
                // While GetDataFlag is set, this loop calls Analyse back to back with 1 ms gaps
                // whenever AnalyseFlag is on and analysis is not paused. A pause adds a 10 ms
                // wait.
                while (TALTEREX.Common.GetDataFlag)
                {
                    if (AnalyseFlag)
                    {
                        if (TALTEREX.Common.Pause_Analyse == false)
                        {
                                 // AnalysisComplete is true while Analyse runs and false between
                                 // calls.
                                 TALTEREX.Common.AnalysisComplete = true;
                                 // The static writers are passed by ref, so Analyse can write
                                 // through them and can also replace the static fields.
                                 TALTEREX.CommonDevices.Analyse.Analyse(ref AScanBinaryWriter, ref AScanReprocessedBinaryWriter);
                                 TALTEREX.Common.AnalysisComplete = false;
                        }
                        else
                        {
                            Thread.Sleep(10);
                        }
                        Thread.Sleep(1);
                    }
                    else
                    {
                        Thread.Sleep(1);
                    }

                    // The finished flag ends analysis even while GetDataFlag is still set.
                    // CaptureUT's cleanup clears GetDataFlag only after its joins.
                    if (TALTEREX.Common.Flag_FinishedScan)
                    {
                        break;
                    }

                }//while(TALTEREX.Common.GetDataFlag)
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.ToString());
            }

            this.PostCapture();

            // Clears AnalysisInProgress so the waits on it in GetDataThread, captureOnly and
            // GetData can end.
            TALTEREX.Common.AnalysisInProgress = false;
            TALTEREX.Program.LogDebugLine("Closing Analysis Thread");
        }
 

        /// <summary>
        /// When new settings are applied (i.e. when leaving the settings form), if settings for the cscan
        /// have changed, pass them to the cscan
        /// </summary>
        public void ApplySettings_CscanDrawing()
        {
            try
            {
                // Does nothing unless ApplyNewSettings_CscanDrawing is set, and GetDataThread
                // clears that flag after calling this. Head, buffer and virtual motor positions
                // and the save counters return to zero so drawing starts again with the new
                // layout.
                if (TALTEREX.Common.ApplyNewSettings_CscanDrawing == true)
                {
                    TALTEREX.Common.CScanHeadPositionX = 0;
                    TALTEREX.Common.CScanHeadPositionY = 0;
                    TALTEREX.Common.CScanBufferYPos = 0;
                    TALTEREX.Common.CScanVirtualMotorYPos = 0;
                    TALTEREX.Common.CScanHeadPositionX = 0;
                    TALTEREX.Common.CScanVirtualMotorXPos = 0;
                    TALTEREX.Common.CScanVirtualMotorYPos = 0;
                    TALTEREX.Common.CScan_NumberOfAnalysis = 0;
                    TALTEREX.Common.CScan_NumberOfSaves = 0;

                    // CScan_SaveCount starts at 100 times the save spacing, with the spacing
                    // truncated to int first; a spacing of 2.5 gives 200.
                    TALTEREX.Common.CScan_SaveCount = ((int)TALTEREX.Common.CScan_SaveEveryPosition) * 100;
                    TALTEREX.Common.CScanBufferXPos = 0;
                    // Copies the current head's buffer position. In GetDataThread,
                    // ApplySettings_AnalyseCScanSettings runs next and may set both back to zero.
                    TALTEREX.Common.PositionInCScanBuffer = TALTEREX.Common.PositionInCScanBuffer_CurrentScanHead;
                    TALTEREX.Common.Direction_CscanBuffer = TALTEREX.Common.ScanDirection.LeftToRight;
                    TALTEREX.Common.DirectionCScanData = TALTEREX.Common.ScanDirection.LeftToRight;
                    TALTEREX.Common.CScan_Minimum_Coordinates.Clear();
                    // The minimum starts at 1000 and the maximum at 0, so the first value below
                    // 1000 replaces the minimum and any positive value replaces the maximum.
                    TALTEREX.Common.CScan_Minimum_Value = 1000f;
                    TALTEREX.Common.CScan_Maximum_Value = 0f;
                    TALTEREX.Common.CScanMissFirstMotorFlag = false;
                    TALTEREX.Common.CScanVirtualMotorXPos = 0;
                    TALTEREX.Common.CScanBufferXPos = 0;
                    TALTEREX.Common.CScan_NumberOfSaves = 0;
                    if (TALTEREX.Program.ParentForm  != null)
                    {
                        if (TALTEREX.Program.ParentForm.ChildForm_CScanForm != null)
                        {
                            // Hands the new settings to the C-scan drawing control. This happens
                            // only when the C-scan form exists, and any failure is swallowed.
                            TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.ApplySettings();
                        }
                    }
                }
            }
            catch (Exception Err)
            {
            }
        }
        /// <summary>
        /// Apply CScan settings to analysis cscan
        /// </summary>
        public void ApplySettings_AnalyseCScanSettings()
        {
            // When ApplyNewSettings_AnalyseCScanSettings is set, zeroes the analysis buffer and
            // head positions and sets FirstSwitchToRightToLeft. This method does not clear the
            // flag itself.
            if (TALTEREX.Common.ApplyNewSettings_AnalyseCScanSettings == true)
            {
                TALTEREX.Common.CScan_PositionCount = 0;
                TALTEREX.Common.DirectionCScanData = TALTEREX.Common.ScanDirection.LeftToRight;
                TALTEREX.Common.PositionInCScanBuffer = 0;
                TALTEREX.Common.PositionInCScanBuffer_CurrentScanHead = 0;
                TALTEREX.Common.PositionInCScanBuffer_ZeroPosition = 0;
                TALTEREX.Common.CScanHeadPositionX = 0;
                TALTEREX.Common.CScanHeadPositionY = 0;
                TALTEREX.Common.FirstSwitchToRightToLeft = true;
            }
        }
        /// <summary>
        /// Apply settings to SOLRITRA - before capture
        /// </summary>
        public void ApplySettings_UTandAnalysis()
        {
            // With buffer and analysis changes pending, analysis is gated off, the device
            // reapplies everything, the counters restart, and Analyse is told whether C-scan
            // settings also changed. Otherwise only the device reapplies its settings, with false.
            if (TALTEREX.Common.ApplyNewSettings_UTbufferAndAnalysis == true)
            {
                // Gates AnalyseDataThread so that it does not begin another Analyse call until
                // GetDataThread sets AnalyseFlag again later in the same pass.
                AnalyseFlag = false;
                TALTEREX.Common.Flag_Allow_Settings_Change = false;
                TALTEREX.CommonDevices.UTDevice.applyAllSettings(true);
                TALTEREX.Common.ApplyNewSettings_ANALYSE_Flag = true;
                TALTEREX.Common.NumberOfCaptures = 0;
                TALTEREX.Common.NumberOfAnalysis = 0;
                TALTEREX.Common.NumberOfCapturesAnalysed = 0;
                TALTEREX.Common.AccumalatedCaptures = 0;

                TALTEREX.CommonDevices.Analyse.applyAllSettings(TALTEREX.Common.ApplyNewSettings_AnalyseCScanSettings);
            }
            else
            {
                TALTEREX.CommonDevices.UTDevice.applyAllSettings(false);
            }

        }
        /// <summary>
        /// Resets all of the objects controlling the program to idle state
        /// </summary>
        /// <param name="SOLRITRAProc"></param>
        public unsafe void FinishScan(TALTEREX.SOLRITRA_Procedures SOLRITRAProc)
        {
           
            // Clears the pause first so that paused loops are not left waiting once the scan is
            // being torn down.
            TALTEREX.Common.PauseScan = false;

            if (TALTEREX.Program.ParentForm.ChildForm_CScanForm != null)
            {
                TALTEREX.Program.ParentForm.ChildForm_CScanForm.button19.Text = "Pause Scan";
                TALTEREX.Program.ParentForm.ChildForm_CScanForm.groupBox4.Visible = false;
            }
            // Switches the device back to the software external trigger. captureOnly selects the
            // internal trigger for each row, and GetData sends a pulse only when this source is
            // selected on a UT350.
            TALTEREX.Common.UT_Trigger_Source = (int)UT.UT.TriggerSource.External_Trigger_Software_UT350;
            TALTEREX.CommonDevices.UTDevice.applyTriggerSource(TALTEREX.Common.UT_Trigger_Source, false);

            // Clearing DoScan ends the row loops and makes GetDataThread take a stop exit.
            TALTEREX.Common.DoScan = false;
            // Both capture pointers go back to their buffer heads, so the next capture writes from
            // the start of the buffer.
            UT.UT.CaptureBufferPtr = UT.UT.CaptureBufferPtrHead;
            UT.UT.CaptureBufferGetDataPtr = UT.UT.CaptureBufferPtrHead_Analysis;

            this.FinishScanApplySettings();
            if (TALTEREX.Program.ParentForm.ChildForm_CScanSettings_Form != null)//re-enable cscan settings form
            {
                TALTEREX.Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.Enabled = true;
            }

            TALTEREX.Common.MouseDownForCscanScolling = false;
            TALTEREX.Common.BeginDoScan_Analyse = false;

            // Ends every loop that tests GetDataFlag: CaptureUT's wait loop, GetDataThread,
            // AnalyseDataThread and both draw threads.
            TALTEREX.Common.GetDataFlag = false;
            TALTEREX.Program.LogDebugLine("Common.GetDataFlag FinishedScan2");

            TALTEREX.Common.RefreshCScan = true;
            TALTEREX.Common.NewScan = false;



            // A-scan drawing is switched back on only when the A-scan form exists and is visible.
            if ((TALTEREX.Program.ParentForm.ChildForm_AScanForm != null) && (TALTEREX.Program.ParentForm.ChildForm_AScanForm.Visible == true))
            {
                TALTEREX.Common.DrawAscan = true;
            }

            //Read in avaialble data and display
            TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.uT_Settings1_has_Changed = false;
            TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.Gate_Settings1_has_Changed = false;

            TALTEREX.Program.LogDebugLine("Common.GetDataFlag FinishedScan 3");
            
            if (TALTEREX.Program.ParentForm.ChildForm_AScanForm != null)
            {
                // Notifies the A-scan form of a gate change so it refreshes from the data now
                // available.
                TALTEREX.Program.ParentForm.ChildForm_AScanForm.d3devCScan_Changed_UT(this, new EventArgs(), null, TALTEREX.AScanForm.ChangeType.Gates);
            }

            TALTEREX.Program.LogDebugLine("Common.GetDataFlag FinishedScan 4");
            
            // BeginInvoke queues EnableAllFormsDelegate on the form's thread and returns without
            // waiting for it.
            TALTEREX.Program.ParentForm.BeginInvoke(TALTEREX.Program.ParentForm.EnableAllFormsDelegate);

            TALTEREX.Program.LogDebugLine("Common.GetDataFlag FinishedScan 5");
        }


        /// <summary>
        /// Refreshes the nested loops for Xmotor and Ymotor on SOLRITRA prior to
        /// every successive capture
        /// </summary>
        /// <param name="Additional_mm">offset beyond limits on Y loop</param>
        /// <param name="ChangeDirection">Indicates that the direction of travel for the RCM needs to change</param>
        /// <returns>true if scan sweep successful, false if failed</returns>
        private bool StartScanSweep(float Additional_mm, bool ChangeDirection)
        {
            // Retries the preset sweep command until it reports success. The first three tries are
            // plain retries; from the fourth on, the device is reset with a 100 ms pause before
            // each try. After 11 failed tries, the 12th pass resets once more and returns false. A
            // cleared DoScan also returns the current result.
            int ResetAttemptCount = 0;
            bool Result = false;

            while (!Result)
            {
                if (!TALTEREX.Common.DoScan)
                {
                    break;
                }
                if (ResetAttemptCount > 2)
                {
                    TALTEREX.CommonDevices.SOLRITRAProcedures.SOLRITRA_ResetDevice();
                    Thread.Sleep(100);
                }

                if (ResetAttemptCount > 10)
                {
                    break;
                }
                ResetAttemptCount++;

                // Additional_mm is truncated to int before it is sent, so 2.7 becomes 2.
                Result = TALTEREX.CommonDevices.SOLRITRAProcedures.SOLRITRA_SingleScanRun_PresetSettings_CaptureScan( (int)Additional_mm, ChangeDirection);
            }

            return Result;
        }


        /// <summary>
        /// Capture ultrasonic Data ONLY (keeps AScanArray from being overwritten)
        /// </summary>
        /// <returns>boolean - True if successful</returns>
        [MTAThread()]
        private unsafe bool captureOnly()
        {
            PM.PreventSleep();

            // Each row starts with the counters, capture pointers and timing baseline reset, and
            // analysis marked as needing a clear.
            TALTEREX.Common.ClearAnalysis = true;
            TALTEREX.Common.count_captureOnly = 0;
            NumberOfCapture = 0;
            TALTEREX.Common.BeginDoScan_Analyse = false;
            TALTEREX.Common.NumberOfCaptures = 0;
            TALTEREX.Common.NumberOfAnalysis = 0;
            TALTEREX.Common.NumberOfCapturesAnalysed = 0;

            TALTEREX.Common.AccumalatedCaptures = 0;
            UT.UT.CaptureBufferPtr = UT.UT.CaptureBufferPtrHead;
            UT.UT.CaptureBufferGetDataPtr = UT.UT.CaptureBufferPtrHead_Analysis;

            TALTEREX.Common.StartingSingleScanRun = true;
            TALTEREX.Common.Single_Run_Running = false;
            QueryPerformanceFrequency(ref CPU_Frequency);
            QueryPerformanceCounter(ref CPU_TimeoutCycle1);
            TALTEREX.Common.AnalysisScanCaptureComplete = false;
            TALTEREX.Common.CaptureCount = 0;

            TALTEREX.Common.CaptureRowComplete = false;

            TALTEREX.Common.NumberOfAnalysis = 0;
            TALTEREX.Common.NumberOfCaptures = 0;

            TALTEREX.CommonDevices.UTDevice.offsetData = 0;

            // Hands off to CaptureUT's loop and spins in 1 ms steps until that loop has cleared
            // the flag, so a row can only start while that loop is running.
            TALTEREX.Common.IsWaitingInSyncDoEvents = true;

            while (TALTEREX.Common.IsWaitingInSyncDoEvents)
            {
                Thread.Sleep(1);
            }

            // The timing baseline is taken again after the handshake, and the row waits for any
            // analysis still running on the previous data.
            QueryPerformanceCounter(ref CPU_TimeoutCycle1);
            while (TALTEREX.Common.AnalysisInProgress)
            {
                Thread.Sleep(1);
            }

            // When Common.Direction equals LeftToRight, each capture steps CScanHeadPositionX up
            // by the save spacing; otherwise it steps it down.
            TALTEREX.Common.ScanDirection ScanStart = TALTEREX.Common.ScanDirection.LeftToRight;

            TALTEREX.Common.ScanDirection ScanStartOriginal = TALTEREX.Common.Direction;

            // The lock is private to this instance, so it serialises rows captured through this
            // instance only.
            lock (Lock_captureOnly)
            {


                TALTEREX.Common.Single_Run_Running = false;
                TALTEREX.CommonDevices.UTDevice.UTDataDifference_Previous = 0;
                TALTEREX.Common.AccumalatedCaptures = 0;
                TALTEREX.Common.NumberOfAnalysis = 0;
                TALTEREX.Common.NumberOfCaptures = 0;

                UT.UT.CaptureBufferPtr = UT.UT.CaptureBufferPtrHead;
                UT.UT.CaptureBufferGetDataPtr = UT.UT.CaptureBufferPtrHead_Analysis;

                TALTEREX.Common.CaptureCount = 0;

                // X is the extra distance passed to the sweep command, truncated to int there. Y
                // adds extra rows to the row target and adds to the rate used in PeriodIn_ms.
                float LargerRangeAsPercent_X = 0;
                float LargerRangeAsPercent_Y = 0;


                // Overshoot by save spacing when Direction casts to 0, with the other direction in
                // brackets. Below 1: with sensors disengaged X is 0 and Y is 2 (2), otherwise X is
                // 1 and Y is 4 (6). From 1 to below 2: X 1, Y 1 (4). Exactly 2: X 2, Y 2 (3).
                // Above 2 to below 10: X 0, Y 1 (2). 10 or more: X 10, Y 1 (4).
                if (TALTEREX.Common.CScan_SaveEveryPosition < 1)
                {

                    if (TALTEREX.Common.DisengageSensors)
                    {
                        LargerRangeAsPercent_X = 0f;

                        LargerRangeAsPercent_Y = (int)TALTEREX.Common.Direction == 0 ? 2 : 2;
                    }
                    else
                    {
                        LargerRangeAsPercent_X = (1);

                        LargerRangeAsPercent_Y = (int)TALTEREX.Common.Direction == 0 ? 4 : 6;
                    } 

                }
                else if (TALTEREX.Common.CScan_SaveEveryPosition >= 1 && TALTEREX.Common.CScan_SaveEveryPosition < 2)
                {

                    LargerRangeAsPercent_X = (1);
                    if ((int)TALTEREX.Common.Direction == 0)
                    {
                        LargerRangeAsPercent_Y = 1;
                    }
                    else
                    {
                        LargerRangeAsPercent_Y = 4;
                    }
                }

                else if (TALTEREX.Common.CScan_SaveEveryPosition == 2)
                {

                    LargerRangeAsPercent_X = (2);
                    if ((int)TALTEREX.Common.Direction == 0)
                    {
                        LargerRangeAsPercent_Y = 2;
                    }
                    else
                    {
                        LargerRangeAsPercent_Y = 3;
                    }
                }

                else if (TALTEREX.Common.CScan_SaveEveryPosition >= 2 && TALTEREX.Common.CScan_SaveEveryPosition < 10)
                {

                    LargerRangeAsPercent_X = 0;
                    if ((int)TALTEREX.Common.Direction == 0)
                    {
                        LargerRangeAsPercent_Y = 1;
                    }
                    else
                    {
                        LargerRangeAsPercent_Y = 2;
                    }
                }

                else
                {

                    LargerRangeAsPercent_X = (10);

                    if ((int)TALTEREX.Common.Direction == 0)
                    {
                        LargerRangeAsPercent_Y = 1;
                    }
                    else
                    {
                        LargerRangeAsPercent_Y = 4;
                    }

                }

                TALTEREX.Common.UTExternalTriggerRecieved = false;


                int FirmwareVerion = TALTEREX.Common.FirmwareVersion;

                BufferLengthFromData = 0;

                TALTEREX.Common.UTExternalTriggerRecieved = false;

                // The first row of a scan gets an extra settings pass with false, followed by a 20
                // ms pause, before the trigger is changed.
                if (TALTEREX.Common.NumberOfCapturesTotal == 0)
                {
                    TALTEREX.CommonDevices.UTDevice.applyAllSettings(false);
                    Thread.Sleep(20);
                }

                // Every row runs on the internal trigger; FinishScan switches back to the software
                // external trigger afterwards.
                TALTEREX.Common.UT_Trigger_Source = (int)UT.UT.TriggerSource.Internal_Trigger;
                TALTEREX.CommonDevices.UTDevice.applyTriggerSource(TALTEREX.Common.UT_Trigger_Source, true);

                // PeriodIn_ms is 20 / (ScanHeadFrequency / spacing + Y). For example, frequency
                // 100, spacing 2 and Y 1 give 20 / 51 ≈ 0.392. GetData reuses this value for
                // pointer-mode reads outside rows.
                TALTEREX.Common.PeriodIn_ms = (1 / ((TALTEREX.Common.ScanHeadFrequency / TALTEREX.Common.CScan_SaveEveryPosition) + LargerRangeAsPercent_Y));
                TALTEREX.Common.PeriodIn_ms = TALTEREX.Common.PeriodIn_ms * 20;

                // Before each row, the crawler link is closed and reopened and the device and its
                // buffer are initialised again, and then all settings are applied.
                TALTEREX.CommonDevices.RMScrawler.Close();
                TALTEREX.CommonDevices.RMScrawler.Reconnect();
                TALTEREX.CommonDevices.UTDevice.initializeDevice();
                TALTEREX.CommonDevices.UTDevice.InitializeBuffer();

                TALTEREX.CommonDevices.UTDevice.applyAllSettings(true);   // wait
                // Clearing ApplyNewSettings means GetDataThread's next pass skips its settings
                // block unless something sets the flag again.
                TALTEREX.Common.ApplyNewSettings = false;

                // Countdown used by firmware 6 and later on the first rows to space out reads that
                // use the base period.
                int TimeoutInTicks = 5;
                int TimeoutCount = TimeoutInTicks;

                // Rows are swept only if the sweep command succeeded. Otherwise a line is logged
                // and the method goes on to its wait and return.
                if (StartScanSweep(LargerRangeAsPercent_X, true))
                {

                    float periodMs = TALTEREX.Common.PeriodIn_ms;
                    bool RestartTheMotorMotion = false;
                    bool InResetMotion = false;
                    bool ReduceSpeed = true;

                    TALTEREX.Common.AScanRowCount = 0;



                    // The row target is CScanWidth / spacing, truncated, plus the Y overshoot. For
                    // example, width 300, spacing 2 and Y 4 need 154 reads that return data.
                    while (TALTEREX.Common.AScanRowCount < (int)(TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_SaveEveryPosition) + LargerRangeAsPercent_Y)
                    {

                        // Clearing GetDataFlag ends the row early. The wait for analysis and the
                        // crawler wait below still run.
                        if (TALTEREX.Common.GetDataFlag == false)
                        {
                            break;
                        }

                        // After a failed read, the box and crawler links are reopened and the
                        // sweep restarts without a change of direction.
                        if (RestartTheMotorMotion)
                        {
                            TALTEREX.Program.LogDebugLine("FlagToRestartTheSOLRITRAProbeSweep");
                            TALTEREX.CommonDevices.RMSbox.Reconnect();
                            TALTEREX.CommonDevices.RMScrawler.Reconnect();
                            StartScanSweep(LargerRangeAsPercent_X, false);

                            RestartTheMotorMotion = false;
                        }

                        // ReduceSpeed is true while fewer than Y rows are done; with Y 4 that
                        // covers rows 0 to 3.
                        ReduceSpeed = ((TALTEREX.Common.AScanRowCount < LargerRangeAsPercent_Y * 1) ? true : false);

                        //1.  FW 6 as much higher period time
                        if (FirmwareVerion >= 6)
                        {
                            // On the first Y + 2 rows the period is five times the base and counts
                            // down per read. With the countdown at 5, reads 1 to 5 are slow and
                            // read 6 uses the base period with InResetMotion set. Then the cycle
                            // repeats as four slow reads and one base-period read. Reads that
                            // return no data still use up the countdown.
                            if (TALTEREX.Common.AScanRowCount < LargerRangeAsPercent_Y + 2)
                            {
                                if (TimeoutCount > 0)
                                {
                                    InResetMotion = false;
                                    periodMs = TALTEREX.Common.PeriodIn_ms * 5;
                                }
                                else
                                {
                                    InResetMotion = true;
                                    periodMs = TALTEREX.Common.PeriodIn_ms;
                                    TimeoutCount = TimeoutInTicks;
                                }

                                TimeoutCount--;
                            }
                            else if (TALTEREX.Common.AScanRowCount > (int)(TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_SaveEveryPosition) - LargerRangeAsPercent_Y)
                            {

                                // Near the end of the row the period drops to a fifth of the base.
                                // With width 300, spacing 2 and Y 4, this applies from row 147 on,
                                // since the test is greater than 146.
                                InResetMotion = true;
                                periodMs = (TALTEREX.Common.PeriodIn_ms) / 5;
                            }
                            else
                            {
                                // Rows in the middle of the sweep use the base period with
                                // InResetMotion set.
                                InResetMotion = true;
                                periodMs = TALTEREX.Common.PeriodIn_ms;
                            }
                        }
                        else
                        {
                            // Firmware older than 6 uses three times the base period on every row.
                            periodMs = TALTEREX.Common.PeriodIn_ms * 3;
                            InResetMotion = true;
                        }


                        BufferLengthFromData = 0;

                        // The read gets the speed and motion flags and the period chosen above. A
                        // result above 10 is a capture, a negative result a failed sweep, 1 to 10
                        // only advances the row, and 0 leaves everything unchanged so the same row
                        // is read again.
                        BufferLengthFromData = TALTEREX.CommonDevices.UTDevice.getDataByPointer2_WORKING(false, ReduceSpeed, InResetMotion, periodMs);

                        if (BufferLengthFromData > 10)
                        {
                            // A successful capture resets the timeout baseline.
                            QueryPerformanceCounter(ref CPU_TimeoutCycle1);

                            // Moves the head's X position one save spacing in the scan direction,
                            // so the C-scan column follows the capture.
                            if (ScanStartOriginal == ScanStart)
                            {
                                PositionX_INC();
                            }
                            else
                            {
                                PositionX_DEC();
                            }

                            // Each capture unpauses analysis and signals that data is ready.
                            // count_captureOnly counts the captures in this row.
                            TALTEREX.Common.count_captureOnly++;
                            TALTEREX.Common.Pause_Analyse = false;
                            TALTEREX.Common.BeginDoScan_Analyse = true;
                            TALTEREX.Common.UTExternalTriggerRecieved = true;
                        }
                        else if (BufferLengthFromData < 0)
                        {
                            // A failed read power-cycles the box, marks comms as closed and waits
                            // 3 s in total. The sweep is then restarted at the top of the next
                            // pass.
                            RestartTheMotorMotion = true;
                            //reset whole sweep

                            TALTEREX.Program.LogDebugLine("FAILED SWEEP....");
                            TALTEREX.CommonDevices.RMSbox.CyclePower();
                            TALTEREX.Common.CommsOpen = 0;

                            Thread.Sleep(2000);

                            Thread.Sleep(1000);
                        }

                        // Only reads that return data advance the row, so failed or empty reads do
                        // not use up the row target.
                        if (BufferLengthFromData > 0)
                        {
                            TALTEREX.Common.AScanRowCount++;
                        }
                    }//while sweep

                }
                else
                {
                    TALTEREX.Program.LogDebugLine("Scan sweep failed");
                }
            }

            // Waits in 1 ms steps until analysis has caught up with the captures of this row, or
            // leaves early once DoScan is cleared.
            while (TALTEREX.Common.NumberOfAnalysis < TALTEREX.Common.NumberOfCaptures)
            {
                Thread.Sleep(1);

                if (!TALTEREX.Common.DoScan)//exit while loop when stop pressed
                {
                    break;
                }
            }//while

            TALTEREX.CommonDevices.RMScrawler.WaitReady();


            if (TALTEREX.Program.LogDebugLine != null)
            {
                TALTEREX.Program.LogDebugLine("Common.NumberOfCaptures = " + TALTEREX.Common.NumberOfCaptures);
            }

            // While still scanning, analysis is paused between rows. GetDataThread unpauses it
            // again before the next row.
            if (TALTEREX.Common.DoScan)
            {
                TALTEREX.Common.Pause_Analyse = true;
            }

            // CaptureRowComplete tells drawCScanData_singleDraw that the row is finished, and
            // BeginDoScan_Analyse is cleared until the next capture sets it.
            TALTEREX.Common.CaptureRowComplete = true;
            TALTEREX.Common.BeginDoScan_Analyse = false;
            TALTEREX.Common.UTExternalTriggerRecieved = false;

            return true;

        }

        /// <summary>
        /// Primary process for capturing data from SOLRITRA.  Handles applying settings for 
        /// transducers, gain, position on the RCM and scan, etc.
        /// Each iteration of systemic capture, analysis, and drawing is applied 
        /// as a DoEvents function to make it more robust from failing.
        /// </summary>
        [MTAThread()]
        unsafe private void GetDataThread()
        {
            // Runs once per session on its own thread. It resets the totals, starts the device
            // with averaging 1, and queues settings so the first unpaused pass applies them.
            this.GetDataThreadCount = 0;
            TALTEREX.Common.NumberOfCapturesTotal = 0;
            TALTEREX.Common.UTExternalTriggerRecieved = false;
            TALTEREX.Common.Pause_Analyse = true;
            TALTEREX.Common.Flag_FinishedScan = false;
            TALTEREX.Common.MeasurmentShowThresholdRatio = 1f;
            this.AllowNewSettingsToBeApplied_Finished_UT_and_Analysis = true;
            // While Direction stays RightToLeft, captureOnly steps CScanHeadPositionX down by the
            // save spacing on each capture.
            TALTEREX.Common.Direction = TALTEREX.Common.ScanDirection.RightToLeft;

            TALTEREX.Common.SaveAScanData_NewFile = true;


            TALTEREX.CommonDevices.UTDevice.initializeDevice();

            TALTEREX.CommonDevices.UTDevice.setAveraging = 1;
            TALTEREX.CommonDevices.UTDevice.applyAveraging();

            TALTEREX.Common.ApplyNewSettings_UT = true;
            TALTEREX.Common.ApplyNewSettings_UTbufferAndAnalysis = true;

            // The first session since FirstTimeStartingAScan was set applies all four settings
            // groups; later sessions apply only the first two.
            if (TALTEREX.Common.FirstTimeStartingAScan == true)
            {
                TALTEREX.Common.ApplyTheseSettings(true, true, true, true);
            }
            else
            {
                TALTEREX.Common.ApplyTheseSettings(true, true, false, false);
            }

            TALTEREX.Common.ApplyNewSettings = true;


            // Both capture pointers start at their buffer heads.
            UT.UT.CaptureBufferPtr = UT.UT.CaptureBufferPtrHead;
            UT.UT.CaptureBufferGetDataPtr = UT.UT.CaptureBufferPtrHead_Analysis;


            double NumberOfCaptureMarker = 0;

            // With Flag_StartCapture false, the first pass takes the scan-start branch when DoScan
            // is set. That branch arms the flag, so the next pass captures rows.
            TALTEREX.Common.Flag_StartCapture = false;
            Flag_InitializeCapture = true;

            try
            {
                // Both values are truncated to long before the division. An increment below 1
                // truncates to 0, DivRem then throws, and DistanceRemainder keeps its previous
                // value.
                System.Math.DivRem((long)TALTEREX.Common.CScanLength, (long)TALTEREX.Common.CScan_VerticalIncrement, out  DistanceRemainderLong);

                DistanceRemainder = (int)DistanceRemainderLong;
            }
            catch (Exception Err)
            {

            }


            // CaptureComplete stays false until CaptureUT finishes, which turns away a second
            // CaptureUT call.
            TALTEREX.Common.AnalysisScanCaptureComplete = true;
            TALTEREX.Common.CaptureComplete = false;
            TALTEREX.Common.Flag_Complete_GetData = false;
            TALTEREX.Common.FirstTimeStartingAScan = false;
            TALTEREX.Common.FirstScanAfterStartingApplication = true;
            AnalyseFlag = false;//allow UT and Analysis Parameters to be changed...
            TALTEREX.Common.Single_Run_Running = false;

            TALTEREX.Common.StopScanPrematurely = false;

            TALTEREX.Common.Pause_Analyse = false;
            TALTEREX.Common.PauseScan = false;

            // i counts power-cycle points in steps of num Y positions and is compared against
            // CScanVirtualMotorYPos / num on each pass.
            int i = 0;

            int num = 10000;

            while (TALTEREX.Common.GetDataFlag)
            {

                // Each pass first hands off to CaptureUT's loop and waits until that loop has
                // finished one UI pass.
                TALTEREX.Common.IsWaitingInSyncDoEvents = true;

                while (TALTEREX.Common.IsWaitingInSyncDoEvents)
                {
                    Thread.Sleep(1);
                }



                if (TALTEREX.Common.CScanVirtualMotorYPos / num - i > 1)//periodically cycle power to the SOLRITRA box
                {

                    // i is set to the truncated quotient, so the power cycle fires again only
                    // after the position moves further. Each cycle waits 60 ms after the power
                    // step and 60 ms after reconnecting.
                    i = (int)(TALTEREX.Common.CScanVirtualMotorYPos / num);

                    TALTEREX.CommonDevices.RMSbox.CyclePower();
                    Thread.Sleep(60);
                    TALTEREX.CommonDevices.RMScrawler.Reconnect();
                    Thread.Sleep(60);


                }
                
                // While paused, the pass only sleeps 10 ms; no settings are applied and no capture
                // is taken.
                if (TALTEREX.Common.PauseScan)
                {
                    Thread.Sleep(10);
                }
                else
                {
                    if (!TALTEREX.Common.GetDataFlag)
                    {
                        break;
                    }

                    this.GetDataThreadCount++;

                    // Runs only if this pass may apply settings and some are pending. Capture,
                    // analysis and drawing pause and the counters reset; then UT and analysis,
                    // C-scan drawing and analysis C-scan settings are applied in that order, their
                    // flags cleared and drawing resumed.
                    if (this.AllowNewSettingsToBeApplied_Finished_UT_and_Analysis)
                    {
                        if (TALTEREX.Common.ApplyNewSettings)
                        {
                            TALTEREX.Common.Pause_Capture = true;
                            TALTEREX.Common.Pause_Analyse = true;

                            TALTEREX.Common.DrawAscan = false;
                            TALTEREX.Common.DrawCscan = false;

                            TALTEREX.Common.NumberOfCaptures = 0;//reset CaptureLimit
                            TALTEREX.Common.NumberOfAnalysis = 0;//reset CaptureLimit

                            // Records seconds since CaptureUT's baseline before and after applying
                            // settings; the value is only stored.
                            QueryPerformanceCounter(ref CPU_Cycle2);
                            CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;



                            this.ApplySettings_UTandAnalysis(); //ApplySettings -> Apply changes here...
                            this.ApplySettings_CscanDrawing();
                            this.ApplySettings_AnalyseCScanSettings();

                            QueryPerformanceCounter(ref CPU_Cycle2);
                            CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;

                            TALTEREX.Common.ApplyNewSettings_UTbufferAndAnalysis = false;
                            TALTEREX.Common.ApplyNewSettings_UT = false;
                            TALTEREX.Common.ApplyNewSettings_CscanDrawing = false;
                            TALTEREX.Common.AppliedSettings_CscanSettings = false;
                            TALTEREX.Common.ApplyNewSettings = false;

                            TALTEREX.Common.DrawAscan = true;
                            TALTEREX.Common.DrawCscan = true;
                        }

                        // The grant is used up whether or not settings were pending. It is renewed
                        // after the scan-start branch or after an idle capture.
                        this.AllowNewSettingsToBeApplied_Finished_UT_and_Analysis = false;
                    }

                    // Every unpaused pass that gets this far lets analysis run.
                    AnalyseFlag = true;//allow UT and Analysis Parameters to be changed...
                    TALTEREX.Common.Pause_Analyse = false;
                    TALTEREX.Common.Pause_Capture = false;

                    // While Flag_StartCapture is set, each pass captures one row through
                    // captureOnly and then decides whether to drive the tractor, finish, or move
                    // on to the next row.
                    if (TALTEREX.Common.Flag_StartCapture)//fires once after probe connected
                    {

                        TALTEREX.Program.ParentForm.SuspendLayout();

                        QueryPerformanceCounter(ref CPU_Cycle2);
                        CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;

                        // Waits for the accumulated captures to drain before the row, with no time
                        // limit, but stops waiting once GetDataFlag is cleared.
                        while (TALTEREX.Common.AccumalatedCaptures > 0)
                        {
                            if (!TALTEREX.Common.GetDataFlag)
                            {
                                break;

                            }
                            Thread.Sleep(1);
                        }

                        TALTEREX.Common.CompletedGetDataRow = false;

                        TALTEREX.Common.NumberOfCaptures = 0;//reset CaptureLimit
                        TALTEREX.Common.NumberOfAnalysis = 0;//reset CaptureLimit
                        TALTEREX.Common.NumberOfCapturesAnalysed = 0;//reset CaptureLimit
                        TALTEREX.Common.AccumalatedCaptures = 0;

                        // SyncDoEvents is set for the row and cleared once captureOnly returns.
                        TALTEREX.Common.SyncDoEvents = true;

                        //start critical code section - avoiding threads dropping capture
                        TALTEREX.Common.CriticalDataCaptureInProgress = true;
                        // BeginCriticalRegion tells the host that an abort here could affect other
                        // threads, and BeginThreadAffinity ties this managed thread to its OS
                        // thread. Both are ended after the row block below.
                        System.Threading.Thread.BeginCriticalRegion();
                        System.Threading.Thread.BeginThreadAffinity();

                        // Captures one full row, including its overshoot rows, before any tractor
                        // movement.
                        if (captureOnly())
                        {

                            TALTEREX.Common.ScanningHasStarted = true;
                            TALTEREX.Common.SyncDoEvents = false;

                            // An error abort raised during the row ends the thread at once, with
                            // the finish flags set so CaptureUT and the analysis loop stop.
                            if (TALTEREX.Common.ErrorAbortScan)
                            {
                                TALTEREX.Common.AccumalatedCaptures = 0;
                                TALTEREX.Common.NumberOfAnalysis = 0;
                                // As on every other exit, the scan is marked finished, which ends
                                // the UI loop and the analysis loop.
                                TALTEREX.Common.Flag_FinishedScan = true;
                                TALTEREX.Common.Flag_Complete_GetData = true;

                                TALTEREX.Program.LogDebugText("EXITING ABORT SCAN, ");
                                return;
                            }

                            TALTEREX.Common.CompletedGetDataRow = true;

                            //end critical code section
                            TALTEREX.Common.CriticalDataCaptureInProgress = false;


                            // Waits for the crawler to be ready before the position is checked.
                            TALTEREX.CommonDevices.RMScrawler.WaitReady();

                            TALTEREX.Program.LogDebugLine("YPos, " + TALTEREX.Common.CScanVirtualMotorYPos);

                            // A row counts as full once AScanRowCount reaches width / spacing, for
                            // example 150 for width 300 and spacing 2; the overshoot rows are
                            // included in the count. Only then are a tractor step and the end of
                            // the scan considered.
                            if (TALTEREX.Common.AScanRowCount >= (int)(TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_SaveEveryPosition))
                            {

                                if (TALTEREX.Common.DoScan)
                                {
                                    // The end test is whether YPos × increment has reached
                                    // CScanLength − DistanceRemainder, or a premature stop was
                                    // requested. Either breaks out of the pass loop to the common
                                    // exit at the end; for example, length 1000 and increment 30
                                    // stop at 990.
                                    if (TALTEREX.Common.CScanVirtualMotorYPos * TALTEREX.Common.CScan_VerticalIncrement >= TALTEREX.Common.CScanLength - DistanceRemainder ||
                                      ((TALTEREX.Common.StopScanPrematurely == true)))
                                    {
                                        break;

                                    }
                                    // The tractor moves one vertical increment in the scan
                                    // direction unless DEBUG is set, the motors are disengaged or
                                    // the increment is not positive.
                                    if (!TALTEREX.Common.DEBUG && TALTEREX.Common.DoScan && !TALTEREX.Common.DisengageMotorsDuringScan && TALTEREX.Common.CScan_VerticalIncrement > 0)
                                    {
                                        TALTEREX.Common.StopTractors = false;

                                        TALTEREX.CommonDevices.SOLRITRAProcedures.SOLRITRA_Drive_Tractor(TALTEREX.Common.CScan_VerticalIncrement, TALTEREX.Common.DirectionOfTravelCScan_DuringScan, true);

                                        TALTEREX.Program.LogDebugText("9, ");

                                    }


                                }

                                // When the scan is stopped, the thread waits at most 1 s for
                                // analysis, pauses it, requests a C-scan refresh, sets the finish
                                // flags and returns.
                                if (!TALTEREX.Common.DoScan)
                                {
                                    TALTEREX.Common.AccumalatedCaptures = 0;
                                    TALTEREX.Common.NumberOfAnalysis = 0;

                                    QueryPerformanceFrequency(ref CPU_Frequency);
                                    QueryPerformanceCounter(ref CPU_TimeoutCycle1);

                                    while (TALTEREX.Common.AnalysisInProgress)
                                    {
                                        Thread.Sleep(1);

                                        QueryPerformanceCounter(ref CPU_TimeoutCycle2);
                                        CPU_TimeouCalculation = (double)(CPU_TimeoutCycle2 - CPU_TimeoutCycle1) / (double)CPU_Frequency;
                                        // The 1 s limit: the counter difference divided by the
                                        // frequency is compared with 1.0.
                                        if (CPU_TimeouCalculation > 1f)
                                        {
                                            break;
                                        }
                                    }

                                    TALTEREX.Common.Pause_Analyse = true;
                                    TALTEREX.Common.RefreshCScan = true;

                                    TALTEREX.Common.Flag_FinishedScan = true;
                                    TALTEREX.Common.Flag_Complete_GetData = true;


                                    TALTEREX.Program.LogDebugLine("EXIT 1");


                                    return;
                                }


                                // On a normal row, the thread waits up to 10 s for analysis to
                                // finish and then up to 10 s more for accumulated captures to
                                // drain.
                                QueryPerformanceFrequency(ref CPU_Frequency);
                                QueryPerformanceCounter(ref CPU_TimeoutCycle1);


                                while (TALTEREX.Common.AnalysisInProgress)
                                {
                                    Thread.Sleep(1);

                                    QueryPerformanceCounter(ref CPU_TimeoutCycle2);
                                    CPU_TimeouCalculation = (double)(CPU_TimeoutCycle2 - CPU_TimeoutCycle1) / (double)CPU_Frequency;
                                    if (CPU_TimeouCalculation > 10f)
                                    {
                                        break;
                                    }
                                }


                                QueryPerformanceFrequency(ref CPU_Frequency);
                                QueryPerformanceCounter(ref CPU_TimeoutCycle1);
                                //wait for all to finish analysis,

                                while (TALTEREX.Common.AccumalatedCaptures > 0)//wait till all processed sweeps off accumalating
                                {
                                    Thread.Sleep(1);

                                    QueryPerformanceCounter(ref CPU_TimeoutCycle2);
                                    CPU_TimeouCalculation = (double)(CPU_TimeoutCycle2 - CPU_TimeoutCycle1) / (double)CPU_Frequency;
                                    if (CPU_TimeouCalculation > 10f)
                                    {
                                        break;
                                    }
                                }

                                // If no scannable head length was found, DoScan is cleared; the
                                // thread finishes this row and then leaves through the stop exit
                                // below.
                                if (TALTEREX.Common.LengthOfScanHeadScanable == TALTEREX.Common.ScanHeadLength.ScanHead_NOTFOUND)
                                {
                                    TALTEREX.Common.DoScan = false;
                                }

                                // Records the head's Y position as the distance travelled so far.
                                TALTEREX.Common.CScanHeadPositionY = TALTEREX.Common.CScanVirtualMotorYPos * TALTEREX.Common.CScan_VerticalIncrement;


                                // The end test is repeated after the tractor step and the waits.
                                // If it holds now, the finish flags are set, the premature-stop
                                // request is cleared, and the thread returns.
                                if (TALTEREX.Common.CScanVirtualMotorYPos * TALTEREX.Common.CScan_VerticalIncrement >= TALTEREX.Common.CScanLength - DistanceRemainder ||
                                       ((TALTEREX.Common.StopScanPrematurely == true)))
                                {
                                    TALTEREX.Common.Flag_FinishedScan = true;
                                    TALTEREX.Common.StopScanPrematurely = false;
                                    TALTEREX.Common.Flag_Complete_GetData = true;

                                    TALTEREX.Program.LogDebugLine("EXIT 2");


                                    return;
                                }

                                // Requests a new start for the next row.
                                Flag_InitializeCapture = true;

                            }// finished work loop

                            // A short, bounded wait of about 100 sleeps of 1 ms for the analysis
                            // flag to drop, taken even when the row was not full.
                            AnalysisInProgressCount = 0;

                            while (TALTEREX.Common.AnalysisInProgress)//wait till all processed sweeps off accumalating
                            {
                                Thread.Sleep(1);
                                if (AnalysisInProgressCount > 100)//otherwise were stuck here sometime (when buffer not full....)
                                {
                                    break;
                                }
                                AnalysisInProgressCount++;
                            }

                            int q = 0;

                            //when buffer not yet full we need to wait until it rolls over.
                            if (TALTEREX.Common.AScanRowCount < (int)(TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_SaveEveryPosition))
                            {
                                Thread.Sleep(1);
                                q++;
                                if(q > 1000)
                                {
                                    TALTEREX.Program.LogDebugLine("ANALYSIS COUNT > 1000, ");
                                    break;
                                }
                            }


                        } 

                        //end critical code section
                        System.Threading.Thread.EndThreadAffinity();
                        System.Threading.Thread.EndCriticalRegion();

                        // Forces a full collection of all generations after each row, while
                        // capture is idle between rows.
                        System.GC.Collect(2);

                        QueryPerformanceFrequency(ref CPU_Frequency);
                        QueryPerformanceCounter(ref CPU_TimeoutCycle3);

                        // A stop during or after the row disarms Flag_StartCapture, sets the
                        // finish flags and ends the thread.
                        if (!TALTEREX.Common.DoScan)
                        {
                            TALTEREX.Common.Flag_StartCapture = false;
                            TALTEREX.Common.Flag_FinishedScan = true;
                            TALTEREX.Common.Flag_Complete_GetData = true;


                            TALTEREX.Program.LogDebugLine("EXIT 3");


                            return;
                        }
                        // Reopens the crawler link when GetDataFlag has been cleared and DoScan is
                        // still set.
                        if (!TALTEREX.Common.GetDataFlag)
                        {
                            TALTEREX.CommonDevices.RMScrawler.Reconnect();
                        }
                        // Time_CurrentScan is updated once per row, and OutputThread uses it for
                        // its estimates.
                        TALTEREX.Common.Time_CurrentScan = System.DateTime.Now;
                        TALTEREX.Common.BeginDoScan_Analyse = false;
                        TALTEREX.Common.Pause_AScan = false;
                        TALTEREX.Common.Pause_Analyse = false;
                        TALTEREX.Program.ParentForm.ResumeLayout(false);
                    }
                    else if (TALTEREX.Common.DoScan == true)
                    {
                        // Scan start, when DoScan is set but rows have not begun: analysis pauses,
                        // Flag_StartCapture is armed so the next pass captures, the totals reset,
                        // and settings are queued and granted for the next pass.
                        TALTEREX.Common.BeginDoScan_Analyse = false;
                        TALTEREX.Common.Pause_Analyse = true;
                        TALTEREX.Common.Flag_StartCapture = true;
                        Flag_InitializeCapture = true;
                        TALTEREX.Common.NumberOfAnalysisTotal = 0;
                        TALTEREX.Common.NumberOfCapturesTotal = 0;
                        TALTEREX.Common.AccumalatedCaptures = 0;

                        TALTEREX.Common.NumberOfAnalysis = 0;

                        QueryPerformanceFrequency(ref CPU_Frequency);
                        QueryPerformanceCounter(ref CPU_TimeoutCycle1);

                        while (TALTEREX.Common.AccumalatedCaptures > 0)
                        {
                            if (!TALTEREX.Common.GetDataFlag)
                            {

                                break;

                            }
                            Thread.Sleep(1);
                        }

                        TALTEREX.Common.StartingSingleScanRun = false;
                        // Queues the first two settings groups and grants the settings block, so
                        // the next pass applies them before its first row.
                        TALTEREX.Common.ApplyTheseSettings(true, true, false, false);
                        TALTEREX.Common.ApplyNewSettings = true;
                        this.AllowNewSettingsToBeApplied_Finished_UT_and_Analysis = true;



                        if (Flag_InitializeCapture == true)
                        {
                            TALTEREX.Common.Pause_Analyse = true;
                            Flag_InitializeCapture = false;

                            TALTEREX.Common.BeginDoScan_Analyse = false;

                            //calculate number of captures before workingwhile loop
                            //rounding up analysislimit
                            if ((int)TALTEREX.Common.Direction == 0)
                            {
                                // For direction 0 the marker is head speed / spacing + 1; for
                                // example, 50 mm/s and spacing 2 give 26. The idle branch turns a
                                // non-zero marker into 1 / marker rounded to a whole number, which
                                // is 0 for 26.
                                NumberOfCaptureMarker = ((double)TALTEREX.Common.ScanHeadSpeedInMMperSec / TALTEREX.Common.CScan_SaveEveryPosition) + 1;
                            }
                            else
                            {
                                NumberOfCaptureMarker = 0;
                            }




                            // The pointers are reset under the writer lock, acquired with -1
                            // (infinite wait), so any holder of the read lock finishes first.
                            TALTEREX.Common.RWL_CaptureBufferPtr.AcquireWriterLock(-1);
                            UT.UT.CaptureBufferPtr = UT.UT.CaptureBufferPtrHead;
                            UT.UT.CaptureBufferGetDataPtr = UT.UT.CaptureBufferPtrHead_Analysis;
                            TALTEREX.Common.RWL_CaptureBufferPtr.ReleaseLock();

                            // A new scan also clears the analysis and capture counters.
                            if (TALTEREX.Common.NewScan)
                            {
                                TALTEREX.Common.NumberOfAnalysis = 0;//reset CaptureLimit
                                TALTEREX.Common.NumberOfCapturesAnalysed = 0;
                                TALTEREX.Common.AccumalatedCaptures = 0;
                                TALTEREX.Common.NumberOfCaptures = 0;

                                TALTEREX.Common.AccumalatedCaptures = 0;
                                TALTEREX.Common.NumberOfCapturesAnalysed = 0;
                            }
                        }


                        GetDataThreadCount = 0;
                        TALTEREX.Common.NumberOfAnalysisTotal = 0;

                        TALTEREX.Common.StartingToRecordScansFlag = true;
                        TALTEREX.Common.AccumalatedCaptures = 0;
                        TALTEREX.Common.NumberOfAnalysis = 0;
                        TALTEREX.Common.NumberOfCaptures = 0;

                        UT.UT.CaptureBufferPtr = UT.UT.CaptureBufferPtrHead;
                        UT.UT.CaptureBufferGetDataPtr = UT.UT.CaptureBufferPtrHead_Analysis;

                        // Clears the data held by Analyse so the new scan does not mix with
                        // earlier results.
                        TALTEREX.CommonDevices.Analyse.ClearAllData();

                        TALTEREX.Common.StopTractors = false;

                        //reset threads        
                        TALTEREX.Common.Pause_Analyse = false;

                        // Start time for elapsed time and the ETA. CaptureUT's summary and
                        // OutputThread both measure from it.
                        TALTEREX.Common.Time_StartScan = System.DateTime.Now;

                        if (TALTEREX.Common.DisengageSensors == false)
                        {
                            // This zeroes the SOLRITRA position before recording, unless the sensors
                            // are disengaged.
                            TALTEREX.CommonDevices.SOLRITRAProcedures.SOLRITRA_ResetToZero();//needed for wrap and save in certain scenarios
                        }
                    }
                    else if (!TALTEREX.Common.Pause_AScan && !TALTEREX.Common.Pause_Capture)
                    {
                        // Idle pass, taken when no scan is starting or running and neither the
                        // A-scan nor capture is paused. It takes one live capture through GetData
                        // and then grants settings, so changes made while idle apply on the next
                        // pass.
                        if (NumberOfCaptureMarker != 0)
                        {
                            CPU_Time_Calculation_string = Math.Round((Decimal)(1 / NumberOfCaptureMarker), 0).ToString();
                        }

                        // Takes one capture outside a row; the period used is whatever the last
                        // captureOnly left in PeriodIn_ms.
                        this.GetData();//start capture

                        NumberOfCaptureMarker = 0;

                        TALTEREX.Common.Pause_Analyse = false;

                        this.AllowNewSettingsToBeApplied_Finished_UT_and_Analysis = true;
                        TALTEREX.Common.BeginDoScan_Analyse = false;
                        TALTEREX.Common.Single_Run_Running = false;
                    }


                }

            }

            // Common exit when GetDataFlag is cleared or the end of scan is reached. It sets the
            // finish flags and clears the premature-stop request.
            TALTEREX.Common.Flag_FinishedScan = true;
            TALTEREX.Common.StopScanPrematurely = false;
            TALTEREX.Common.Flag_Complete_GetData = true;
            TALTEREX.Program.LogDebugLine("EXIT 5");
            return;

        }



        /// <summary>
        /// Clear all data in current scan
        /// </summary>
        public void FinishScanApplySettings()
        {
            // Calls ApplyTheseSettings with the same arguments that GetDataThread's scan-start
            // branch uses.
            TALTEREX.Common.ApplyTheseSettings(true, true, false, false);
        }

        /// <summary>
        /// Set settings for starting the scan
        /// </summary>
        public void StartScanApplySettings()
        {

            // Arms a scan from outside. With Flag_StartCapture set, GetDataThread's next pass
            // captures rows directly and skips the scan-start branch's resets and start time.
            TALTEREX.Common.RefreshCScan = true;
            TALTEREX.Common.Flag_StartCapture = true;
            Flag_InitializeCapture = true;
            TALTEREX.Common.ApplyTheseSettings(true, true, false, false);
        }
        /// <summary>
        /// Get the ultrasonic data, test the values, check the buffer,
        /// and send the input to the drawing array.
        /// </summary>
        unsafe private void GetData()
        {
            // Takes one live capture. On a UT350 with the software external trigger selected, a
            // pulse is sent first.
            UT.UT.UTDevice device = TALTEREX.CommonDevices.UTDevice.Attached_UT_Device;

            //firmware version 3.2 and greater implement external
            //trigger on the back of the UT350 box
            if (device == UT.UT.UTDevice.UT350)
            {
                if (TALTEREX.Common.UT_Trigger_Source == (int)UT.UT.TriggerSource.External_Trigger_Software_UT350)
                {
                    TALTEREX.CommonDevices.UTDevice.sendPulse();
                }
            }

            // Moves the write pointer back to the buffer head once it is captureBufferLength or
            // more elements past the head.
            if ((UT.UT.CaptureBufferPtr - UT.UT.CaptureBufferPtrHead) >= UT.UT.captureBufferLength)
            {
                UT.UT.CaptureBufferPtr = UT.UT.CaptureBufferPtrHead;
            }

            // Pointer mode reads with the period from the last row and marks the trigger as
            // received; otherwise the device is polled.
            if (TALTEREX.Common.AScan_Capture_By_Pointer)
            {
                TALTEREX.Common.UTExternalTriggerRecieved = true;
                BufferLengthFromData = TALTEREX.CommonDevices.UTDevice.getDataByPointer2_WORKING(false, false, true, TALTEREX.Common.PeriodIn_ms);
            }
            else//by poller
            {

                BufferLengthFromData = TALTEREX.CommonDevices.UTDevice.getData(false);

            }


            // The row count goes up even when capture is paused or the read returns nothing.
            TALTEREX.Common.AScanRowCount++; // 0 start.


            // Skips the buffer check when capture is paused.
            if (TALTEREX.Common.Pause_Capture)
            {
                return;
            }

            // If the read ran past the end of the buffer, this waits for analysis to finish so the
            // next call's wrap does not overwrite data still being analysed.
            if ((UT.UT.CaptureBufferPtr - UT.UT.CaptureBufferPtrHead) >= UT.UT.captureBufferLength)
            {
                while (TALTEREX.Common.AnalysisInProgress)
                {
                    Thread.Sleep(1);
                }

            }
        }

        /// <summary>
        /// The X position moves by CScan_SaveEveryPosition per capture and Y by
        /// CScan_VerticalIncrement per step. captureOnly picks the X increment or decrement by scan
        /// direction.
        /// </summary>
        private void PositionX_INC()
        {
            TALTEREX.Common.CScanHeadPositionX += (TALTEREX.Common.CScan_SaveEveryPosition);
        }
        private void PositionX_DEC()
        {
            TALTEREX.Common.CScanHeadPositionX -= (TALTEREX.Common.CScan_SaveEveryPosition);
        }
        private void PositionY_INC()
        {
            TALTEREX.Common.CScanHeadPositionY += TALTEREX.Common.CScan_VerticalIncrement;
        }
        private void PositionY_DEC()
        {
            TALTEREX.Common.CScanHeadPositionY -= TALTEREX.Common.CScan_VerticalIncrement;
        }


        ////////////////////////////////
        //     AScan and CScan draw threads
        ////////////////////////////////

        /// <summary>
        /// Thread function for drawing the AScan data
        /// </summary>
        [MTAThread()]
        public void drawAScanData()
        {
            // Polls every 10 ms until GetDataFlag drops or the capture thread completes. While
            // drawing is on and the form is visible, a cleared CopyBuffer triggers one redraw, and
            // CopyBuffer is then set to true until it is cleared again.
            while (TALTEREX.Common.GetDataFlag && !TALTEREX.Common.Flag_Complete_GetData)
            {
                if ((TALTEREX.Common.DrawAscan) && TALTEREX.Program.ParentForm.ChildForm_AScanForm != null && TALTEREX.Program.ParentForm.ChildForm_AScanForm.Visible == true)
                {
                    if (!UT.UT.CopyBuffer)
                    {
                  
                        // Gives the control placeholder data before UpdateData: one byte and
                        // MaxPositionData with a single null row.
                        TALTEREX.Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data = new byte[1];
                        TALTEREX.Program.ParentForm.ChildForm_AScanForm.DrawAscan1.MaxPositionData = new int[1][];
                        TALTEREX.Program.ParentForm.ChildForm_AScanForm.DrawAscan1.UpdateData();
                        // Drawn on the UI thread: Mono's GDI+ lays text out with pango, which is not
                        // thread-safe, and the UI thread draws text at the same time.
                        TALTEREX.Program.ParentForm.ChildForm_AScanForm.Invoke(TALTEREX.Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Invoke_Redraw);
                        // Setting CopyBuffer back to true limits this to one redraw for each time
                        // the flag is cleared.
                        UT.UT.CopyBuffer = true;
                    }
                }
                System.Threading.Thread.Sleep(10);
            }
        }

        public void drawCScanData_singleDraw()
        {
            // A locked A-scan stops all C-scan redrawing from this thread.
            if (TALTEREX.Common.LockOnThisAScan)
            {
                return;
            }


            // Nothing is drawn while settings are pending, so drawing does not overlap
            // GetDataThread's settings block; the caller's 10 ms sleep then sets the pace.
            if (TALTEREX.Common.ApplyNewSettings == false)
            {

                if (TALTEREX.Program.ParentForm.ChildForm_CScanForm != null && TALTEREX.Program.ParentForm.ChildForm_CScanForm.Visible == true)
                {


                    //before CScan is shown (while scanning), we need to fill an
                    //array with the data and draw it to bitmap        
                    if (TALTEREX.Common.DrawCscan)
                    {

                        // Textures are rebuilt at most once per request, because the flag is
                        // cleared right after.
                        if (TALTEREX.Common.ResetSurfacesAndGrid)
                        {

                            TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.setupTextures(false);

                            TALTEREX.Common.ResetSurfacesAndGrid = false;
                        }


                        // This redraw is synchronous. While scanning, the rest of the pass waits
                        // for CaptureRowComplete.
                        // On the UI thread, as the A-scan redraw (text layout is not thread-safe under Mono).
                        TALTEREX.Program.ParentForm.ChildForm_CScanForm.Invoke(TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.Invoke_Redraw, false, default(PointF)); //synchronous


                        if (TALTEREX.Common.DoScan)
                        {
                            if (TALTEREX.Common.CaptureRowComplete == false)
                            {
                                System.Threading.Thread.Sleep(1);
                                return;
                            }
                        }

                    }
                    else
                    {
                        // Drawing is off, so this waits 5 ms and skips the redraw.
                        System.Threading.Thread.Sleep(5);//we don't need to check flag so often - maybe zero
                        return;
                    }
                }
                else
                {
                    // The C-scan form is hidden or missing, so this waits 100 ms between checks.
                    System.Threading.Thread.Sleep(100);
                }
            }

            return;



        }

       /// <summary>
       /// Thread function for drawing the CScan data
       /// </summary>
        [MTAThread()]
        public void drawCScanData()
        {
            // Before the loop starts, positions the grid at the middle column and Y 0, then
            // redraws every 10 ms plus any wait inside each single draw.
            TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.GetGridOffsetScrollFromXandYCoordinates(TALTEREX.Common.CScanWidth / 2, 0f);

            while (TALTEREX.Common.GetDataFlag && !TALTEREX.Common.Flag_Complete_GetData)
            {
                drawCScanData_singleDraw();
                System.Threading.Thread.Sleep(10);

            }
        }



        /*
         * Start of external calls
         */

        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceCounter(ref long cycles);

        /// <summary>
        /// Kernel32's high-resolution timer: dividing a difference in counter values by the
        /// frequency gives seconds, which is the basis of every timeout in this class.
        /// </summary>
        [DllImport("kernel32.dll")]
        unsafe private static extern short QueryPerformanceFrequency(ref long cycles);

    }//end of class

}//end of namespace
