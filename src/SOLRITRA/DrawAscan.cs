/*
 * A Windows Forms user control that draws one A-scan waveform through a DirectX device, lets the
 * user drag gates on it, and replays saved A-scan files to rebuild C-scan measurements. Analysis
 * results reach the control through UpdateData, which copies the shared draw buffer, threshold and
 * peak positions into fields that the paint handler passes to DirectXAscan.DrawSignalDirectX.
 * Mouse down, move and up write a two-point temporary gate into Common.MouseTempGate, and mouse up
 * then calls AScanAnalysisAndUpdate to re-run the analysis and redraw. The two recalculation
 * methods share recalculateLock and walk a memory-mapped temp file record by record, feeding each
 * record to the analyser and redrawing the C-scan form every so many records. Much of the
 * behaviour is steered by static flags in Common, chiefly GetDataFlag for live acquisition and
 * Currently_DrawAscan to stop a paint from starting while another is running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.IO.MemoryMappedFiles;
using System.Windows.Forms;

using System.Drawing.Imaging;
using System.Diagnostics;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using TALTEREX;

namespace SOLRITRA
{
    public class DrawAscan : UserControl
    {

        #region " AScan Structure "

        /// <summary>
        /// Grid cell sizes handed to the DirectX draw call as one value. GridWidth and GridHeight
        /// read and write these fields on drawArgs, and InitializeArguments sets both to 50.
        /// </summary>
        public struct AscanArguments
        {
            public int gridWidth;
            public int gridHeight;
        }

        #endregion " AScan Structure "

        #region " AScan Parameters "
        /// <summary>
        /// : Used for putting as many draw arguments into one structure to reduce delegate overgead when calling pass
        /// </summary>
        public AscanArguments drawArgs;
        /// <summary>
        /// Direct X device object used for drawing the A-Scan
        /// </summary>
        public DirectXAscan d3device;

        /// <summary> 
        /// This list is very important because it contains the buffer that we need to pass to RedrawAScan
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Both accessors take the static locker_DATA, so every DrawAscan instance shares a single
        /// lock. The lock covers only swapping the array reference; reads and writes into the
        /// array's contents after it is returned are not guarded.
        /// </summary>
        public byte[] Data
        {
            get
            {
                lock (locker_DATA)
                {
                    return data;
                }
            }
            set
            {
                lock (locker_DATA)
                {
                    data = value;
                }
            }
        }

        private float gateAverage;

        /// <summary>
        /// Set from AnalyseData.Threshold in UpdateData and passed to the DirectX draw call as its
        /// last argument. It shares the static lock with Data.
        /// </summary>
        public float GateAverage
        {
            get
            {
                lock (locker_DATA)
                {
                    return gateAverage;
                }
            }
            set
            {
                lock (locker_DATA)
                {
                    gateAverage = value;
                }
            }
        }

        /// <summary>
        /// Text used for Debug mostly released for release versions.
        /// </summary>
        public string DebugText;
        /// <summary>
        /// Rect object containing where (in pixel co-ordinates) to draw the display grid (This is without the scale around the grid)
        /// </summary>
        public Rectangle gridRect;

        public int GridHeight
        {
            set { drawArgs.gridHeight = value; }
            get { return drawArgs.gridHeight; }
        }

        public int GridWidth
        {
            set { drawArgs.gridWidth = value; }
            get { return drawArgs.gridWidth; }
        }

        public MouseEventArgs mouse;
        /// <summary>
        /// Gate-list steps for one wheel event: one step per 120 units of delta, with the sign
        /// flipped so that wheeling up moves the selection up the list.
        /// </summary>
        private int MouseWheelMovment;
        private int listbox1IndexPosition;

        public delegate void ReDrawDelegate();
        /// <summary>
        /// Points at RefreshDraw once the constructor has run. Callers repaint through it so they
        /// get the re-entry check in RefreshDraw.
        /// </summary>
        public ReDrawDelegate Invoke_Redraw;

        /// <summary>
        /// Defines the data portion fo the Ascan Data draw order
        /// </summary>
        public int[][] MaxPositionData = new int[1][];

        /// <summary>
        /// Scratch value used only to swap the two gate X positions in DrawAscan_MouseUp.
        /// </summary>
        private int GateTempPosition;



        #endregion " AScan Parameters "

        public int alpha = 128;

        #region " Thread saftey locks "
        /// <summary>
        /// Static, so the Data and GateAverage accessors of all instances contend for the same
        /// lock.
        /// </summary>
        private static object locker_DATA = new object();
        private object RefreshDrawLock = new object();
        private object AScanAnalysisAndUpdateLock = new object();
        /// <summary>
        /// Held for the whole of both recalculation methods, so a full recalculation and a
        /// gates-only recalculation on the same control never run at the same time.
        /// </summary>
        private object recalculateLock = new object();
        #endregion " Thread saftey locks "

        /// <summary>
        /// Sets user-paint styles so painting goes straight to DrawAscan_Paint and resizes repaint,
        /// wires the designer events, seeds the grid arguments and redraw delegate, zeroes the
        /// shared temporary gate and creates the DirectX device last, since it is given this
        /// control. Any exception is swallowed, so a failure part-way leaves the later fields
        /// unset, for example d3device stays null if its constructor throws.
        /// </summary>
        public DrawAscan()
        {
            // Activates double buffering
            try
            {

                this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
                this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);

                InitializeComponent();

                InitializeArguments();
                Invoke_Redraw = new ReDrawDelegate(RefreshDraw);
                // Two points: index 0 is the press position, which becomes the gate start, and
                // index 1 is the current or release position, which becomes the gate end.
                Common.MouseTempGate = new Common.MouseArguments[2];
                Common.MouseTempGate[0].X = 0;
                Common.MouseTempGate[0].Y = 0;
                Common.MouseTempGate[1].X = 0;
                Common.MouseTempGate[1].Y = 0;

                d3device = new DirectXAscan(this);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Steps the gate selection in the A-scan form's list box with the wheel, makes the chosen
        /// gate current and reloads its attributes into the form.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // One notch up gives Delta +120 and a step of -1; one notch down gives Delta -120 and
            // a step of +1. Integer division drops partial notches, so a high-resolution wheel
            // reporting 60 gives 0.
            MouseWheelMovment = -e.Delta / 120;

            try
            {
                // Only steps when the target stays below the item count; otherwise the selection
                // jumps to the last item. Example: 5 gates at index 3, one notch down gives 4 and
                // is kept; two notches down gives 5, so index 4 is chosen instead.
                if (Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex + MouseWheelMovment < Program.ParentForm.ChildForm_AScanForm.listBox1.Items.Count)
                {
                    listbox1IndexPosition = Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex + MouseWheelMovment;
                    // A negative target clamps to the first item, e.g. index 0 with one notch up
                    // gives -1 and is set to 0.
                    if (listbox1IndexPosition < 0)
                    {
                        listbox1IndexPosition = 0;
                    }
                    Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex = listbox1IndexPosition;
                }
                else
                {
                    Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex = Program.ParentForm.ChildForm_AScanForm.listBox1.Items.Count - 1;
                }


                // After stepping, any index below 1 ends up as 0, which also covers an empty
                // selection of -1 in a non-empty list.
                if (Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex < 1)
                {
                    Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex = 0;
                }

                // CurrentGate follows the list index directly, so the list order must match
                // Common.GateList; the same index then picks the gate whose attributes are loaded
                // into the form.
                Common.CurrentGate = Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex;
                Program.ParentForm.ChildForm_AScanForm.UpdateGateAttribures(Common.GateList[Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex]);
            }
            catch (Exception)
            {
            }


            // The base call sits outside the try, so the MouseWheel event is still raised when the
            // list update throws.
            base.OnMouseWheel(e);
        }
        /// <summary>
        /// Calls DrawAscan_Paint passing null arguments
        /// </summary>
        public void RefreshDraw()
        {

            if (Common.Currently_DrawAscan)
            {
                return;
            }

            DrawAscan_Paint(this, null);


        }



        /// <summary>
        /// Draws the A-Scan Window and waveform 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawAscan_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn unless Common.DrawAscan is set. While acquiring, a paused A-scan
            // suppresses the draw, and when neither scanning nor scan-paused, either pause flag
            // suppresses it too.
            if (Common.DrawAscan)
            {
                if (Common.GetDataFlag)
                {
                    if (Common.Pause_AScan)
                    {
                        //  Draw AScan when not running - When the computer is not being asked for the PingPong Calculations.
                        return;
                    }
                    if ((!Common.PauseScan && !Common.DoScan))
                    {
                        if (Common.Pause_AScan || Common.Pause_Analyse)
                        {
                            return;
                        }
                    }
                }

                // Set before and cleared after the DirectX call so that RefreshDraw calls arriving
                // during the draw return without drawing.
                Common.Currently_DrawAscan = true;

                // Passes the data field itself, not the locked Data property, together with the
                // grid sizes, the peak positions and the threshold; the text argument is empty.
                d3device.DrawSignalDirectX(ref data, drawArgs, "", ref MaxPositionData, GateAverage);
                Common.Currently_DrawAscan = false;
            }
        }



        /// <summary>
        /// Resets the grid arguments to 50 by 50 and clears Common.AddGate, so no gate drag is in
        /// progress when the control starts.
        /// </summary>
        private void InitializeArguments()
        {
            drawArgs = new AscanArguments();

            Common.AddGate = false;
            drawArgs.gridWidth = 50;
            drawArgs.gridHeight = 50;
        }

        public void setDebugText()
        {
        }



        /// <summary>
        /// Finishes a gate drag begun in DrawAscan_MouseDown; the gate is only applied while
        /// acquiring or while an A-scan is locked for replay.
        /// </summary>
        private void DrawAscan_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (Common.GetDataFlag || Common.LockOnThisAScan)
                {
                    /*
                     * By definition, the left button always Start/ Right button always End 
                     * If the un-clicked mouse position (X), is bigger than the clicked mouse position then swap around each
                     *  
                    */
                    if (Common.GateList[Common.CurrentGate].GateType == GateType.Fixed)
                    {
                        // A fixed gate takes only the release X, so the start is collapsed onto
                        // the end and both points share one X.
                        Common.MouseTempGate[0].X = Common.MouseTempGate[1].X;

                    }

                    // Keeps start left of end whichever way the user dragged: a drag from X 300 to
                    // X 120 leaves [0]=300 and [1]=120, which swap to 120 and 300 before
                    // AScanAnalysisAndUpdate re-analyses with the new gate.
                    if (Common.MouseTempGate[0].X >= Common.MouseTempGate[1].X)
                    {
                        GateTempPosition = Common.MouseTempGate[0].X;
                        Common.MouseTempGate[0].X = Common.MouseTempGate[1].X;
                        Common.MouseTempGate[1].X = GateTempPosition;
                    }

                    /*
                     * This function provides a real-time re-calculation of the drawn A-Scan signal.
                    */
                    AScanAnalysisAndUpdate(true);
                }
            }
            catch (Exception)
            {
            }

            // Cleared even when the code above throws, ending both a gate drag and a
            // measurements-panel drag; resetting previousYPosition lets the next panel drag take
            // its reference from the press in MouseDown.
            Common.AddGate = false;
            Common.MouseInAScanMeasurmentsRect = false;
            previousYPosition = 0;
        }

        /// <summary>
        /// This provides a real-time re-calculation of the A-Scans displayed on this form (which are calculations based on the same measurment cycle)
        /// </summary>
        /// <param name="HasSettingChanged">When true, the C-Scan is flagged for a redraw with the changed gate settings</param>
        public void AScanAnalysisAndUpdate(bool HasSettingChanged)
        {

            // The re-analysis and A-scan refresh run only when not acquiring live data; the C-scan
            // flagging and form notification below run in both cases.
            if (!Common.GetDataFlag)
            {

                /*
                 * This allows the program to draw the new pingpong but Stop the analysis data from updating.
                 * The 'Gate Face' Analysis directly calls AnalyseData.PingPongAnalyse(), so for later gates, nothing is wrong with that function call, because the buffers are newly formated.
                 */
                Common.AddGateFinalize = false;

                if (Common.GetDataFlag)
                {
                    Common.DrawAscan = false;
                }
                /*
                 * This provides a real-time re-calculation of the drawn A-Scan signal.
                 * The A-Scan window provides two reference options.
                 *  1) Temporary Raw A-Scan signals. - We use these first to set both the drawn and saved window size.
                 *  2) Last valid raw A-Scan signal.
                */
                // In this approach, we apply all settings
                CommonDevices.Analyse.applyAllSettings(false);
                // Settings are applied to the analyser and the UT device before the stored A-scan
                // is processed, so buffers and gates match the current settings when the record is
                // analysed.
                CommonDevices.UTDevice.applyAllSettings(true);


                // when Add Gate is TRUE - the 'Analyse' function calls the dynamic A-Scan drawing function
                Common.AddGate = false;
                // Only a whole A-scan is measured again: the last one captured or shown from a
                // saved scan, not the empty buffer Common starts with.
                if ((Common.tempAscanData != null) && Common.tempAscanData.Length >= CommonDevices.UTDevice.setBufferSize)
                {
                    // AnalysisInProgress and AnalysisComplete bracket the processing for code that
                    // polls them. CopyBuffer is set true here, while both replay loops set it
                    // false.
                    Common.AnalysisComplete = false;
                    Common.AnalysisInProgress = true;
                    UT.UT.CopyBuffer = true;
                    if (Common.SaveVersion_Of_CurrentFile >= 2)
                    {
                        // Files saved with version 2 or later are formatted into the capture
                        // buffer before processing; older files go straight to ProcessAScanSignal.
                        CommonDevices.Analyse.FormatCaptureBuffer(ref Common.tempAscanData, true);
                    }
                    CommonDevices.Analyse.ProcessAScanSignal(true);
                    Common.AnalysisComplete = true;
                    Common.AnalysisInProgress = false;

                }
                // UpdateData runs after processing so the redraw that follows picks up the new
                // draw buffer, threshold and peak positions.
                UpdateData();

                if (!Common.GetDataFlag)
                {
                    Invoke_Redraw.Invoke();
                }

                if (Common.GetDataFlag)
                {
                    Common.DrawAscan = true;
                }
            }

            if (HasSettingChanged)
            {
                // When a setting changed, the C-scan device is told its gate settings changed, and
                // while idle the C-scan is redrawn at once with an empty point.
                if ((Program.ParentForm.ChildForm_CScanForm != null))
                {
                    if (Program.ParentForm.ChildForm_CScanForm.drawCscan1 != null)
                    {

                        Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.Gate_Settings1_has_Changed = true;
                        if (!Common.GetDataFlag)
                        {
                            if ((Program.ParentForm.ChildForm_CScanForm != null))
                            {

                                Program.ParentForm.ChildForm_CScanForm.drawCscan1.RefreshDraw(true, new PointF());
                            }
                        }
                    }
                }
            }

            // Raises the C-scan change message whenever the gate count minus one differs from the
            // number of C-scan buffers, e.g. 4 gates against 2 buffers sets it, 3 gates against 2
            // does not.
            if (Common.GateList.Length - 1 != AnalyseData.cScanBuffer.Length)
            {
                Common.CScanDrawChangeMessage = true;
            }
            if (Program.ParentForm.ChildForm_AScanForm != null)
            {
                // The A-scan form, when open, is notified of a gate change whatever
                // HasSettingChanged is.
                Program.ParentForm.ChildForm_AScanForm.d3devCScan_Changed_UT(this, (new EventArgs()), null, AScanForm.ChangeType.Gates);
            }
        }

        #region "   Cscan Redraw Code   "

        /// <summary>
        /// Handles the progress window's Cancel button during replay. It runs inside the replay
        /// loop's Application.DoEvents call, so the loop waits until the box is answered. Only Yes
        /// and No act: Yes sets CancelReplay, which each replay loop checks at the top of every
        /// iteration and breaks on, keeping what was processed so far; No sets ContinueThreadRedraw
        /// and clears PauseThreadRedraw.
        /// </summary>
        private void MsgProgress_CancelButton_Click(object sender, EventArgs e)
        {
            // Suspend Redraw thread
            PauseThreadRedraw = true;
            DialogResult r = MessageBox.Show("Confirm cancelation of re-analysis." + Common.CrLf + Common.CrLf + "If you choose 'YES', the C-Scan will only be re-processed up to this point.  This will not affect the raw A-Scan data." + Common.CrLf + Common.CrLf + "If you choose 'NO, re-analysis will continue.", Common.ApplicationName + ": Cancel re-analysis?", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
            switch (r)
            {
                case System.Windows.Forms.DialogResult.None:
                    break;
                case System.Windows.Forms.DialogResult.OK:
                    break;
                case System.Windows.Forms.DialogResult.Cancel:
                    break;
                case System.Windows.Forms.DialogResult.Abort:
                    break;
                case System.Windows.Forms.DialogResult.Retry:
                    break;
                case System.Windows.Forms.DialogResult.Ignore:
                    break;
                case System.Windows.Forms.DialogResult.Yes:
                    Common.CancelReplay = true;
                    ContinueThreadRedraw = false; //This will end the thread naturally.  Otherwise it may continue to the re-analysis 2 stage

                    break;
                case System.Windows.Forms.DialogResult.No:
                    // Resume_Redraw thread
                    ContinueThreadRedraw = true;
                    PauseThreadRedraw = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps the reprocessed temp file into AScanStream_Mem_Map and marks the stream acquired.
        /// It returns false and maps nothing when the file is missing or empty; the length check
        /// comes first because mapping a zero-length file with the default capacity throws.
        /// </summary>
        private bool OpenAScanFileStream_ProcessedAScan()
        {
            AScanStreamAquired = false;
            string LastSavedAscanFileLocation = Common.SaveAScanReProcessedData_TempFile;
            //if the last saved AScan File Exists then open this data as a BINARY STREAM for reading the AScan buffer data.
            if (File.Exists(LastSavedAscanFileLocation))
            {

                FileInfo TestFile = new FileInfo(LastSavedAscanFileLocation);

                if (TestFile.Length > 0)
                {
                    // Create a memory-mapped file.  At first this is very fast - because the file has not yet been read
                    AScanStream_Mem_Map = MemoryMappedFile.CreateFromFile(LastSavedAscanFileLocation, FileMode.Open);

                    AScanStreamAquired = true;
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Same as the method above but for the raw temp file, Common.SaveAScanData_TempFile. Both
        /// store into the same field, so one must be closed with CloseAScanFileStream before the
        /// other is opened.
        /// </summary>
        private bool OpenAScanFileStream()
        {
            AScanStreamAquired = false;
            string LastSavedAscanFileLocation = Common.SaveAScanData_TempFile;
            //if the last saved AScan File Exists then open this data as a BINARY STREAM for reading the AScan buffer data.
            if (File.Exists(LastSavedAscanFileLocation))
            {

                FileInfo TestFile = new FileInfo(LastSavedAscanFileLocation);

                if (TestFile.Length > 0)
                {
                    // Create a memory-mapped file.  At first this is very fast - because the file has not yet been read
                    AScanStream_Mem_Map = MemoryMappedFile.CreateFromFile(LastSavedAscanFileLocation, FileMode.Open);

                    AScanStreamAquired = true;
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Disposes the last reader and the map, releasing the file so the temp files can be
        /// deleted or rewritten. It does nothing unless a stream is marked acquired, and it
        /// swallows errors, in which case the acquired flag stays true.
        /// </summary>
        public void CloseAScanFileStream()
        {
            if (!AScanStreamAquired) { return; }
            try
            {
                if (AScanBinaryReader != null)
                {
                    AScanBinaryReader.Dispose();
                }

                //Remove Locks form file from the memory mapped file instance.//
                AScanStream_Mem_Map.Dispose();


                AScanStreamAquired = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// True from a successful open until CloseAScanFileStream; RecalculateAllOfCScanMeasurments
        /// also sets it when it creates its output file.
        /// </summary>
        private bool AScanStreamAquired;
        private int bufferPositionCount;
        public MemoryMappedFile AScanStream_Mem_Map;
        public BinaryReader AScanBinaryReader;
        public FileStream AScanStream;
        /// <summary>
        /// Header values read from the temp file: the format version, the bytes per record and, in
        /// the next field, the byte offset of the record being read.
        /// </summary>
        private int SaveAScan_Version;
        private int SaveAScan_LengthOfBuffer;
        private long SaveAScan_BufferPosition;

        /// <summary>
        /// Number of records to replay, from the file length divided by the record size.
        /// </summary>
        private int TotalNumberOfReadings;


        /// <summary>
        /// Records since the last C-scan redraw. It is a field and is not reset when a
        /// recalculation starts, so its count carries over from the previous run.
        /// </summary>
        private int delayCount_RefreshDraw;
        /// <summary>
        /// Header length in 4-byte integers: 2 for version 1 files (version and buffer length), 3
        /// otherwise (adding display resolution). Multiplied by 4 it gives the byte offset of the
        /// first record.
        /// </summary>
        private int bufferHeaderSize;
        private byte[] ProcessedAScan;

        /// <summary>
        /// Replays the reprocessed A-scan temp file through the analyser with a frozen copy of the
        /// gate list, rebuilding the C-scan measurements without writing any file. It runs only
        /// while not acquiring, under recalculateLock, with a progress window showing and the other
        /// forms disabled.
        /// </summary>
        public void Recalculate_ONLY_GATES_OfCScanMeasurments()
        {
            lock (recalculateLock)
            {
                if (!Common.GetDataFlag)
                {
                    string SubHeading;
                    // The progress label and bar refresh every 100 records.
                    int totalReadingDelayCount = 100;
                    int totalReadingCount = 0;

                    double delayCount_RefreshDraw_max = 1;

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;



                    if (Common.CScanVirtualMotorYPos == 0)
                    {
                        Common.CScanVirtualMotorYPos = Common.CScanLength;
                    }
                    Common.LockOnThisAScan = true;
                    // LockOnThisAScan lets mouse gate edits act during replay; this loop pumps
                    // messages until any device-existence check ends or a scan starts.
                    while (Common.CheckingDeviceExistence && !Common.DoScan)
                    {
                        Application.DoEvents();
                    }
                    Common.CancelReplay = false;
                    ScanDetailsForm msgProgress = new ScanDetailsForm();


                    msgProgress.TopMost = true;
                    msgProgress.ShowCloseButton = false;
                    msgProgress.ShowMaximizeButton = false;

                    msgProgress.label_Title.Text = "Replay progress";

                    msgProgress.StartPosition = FormStartPosition.CenterScreen;
                    msgProgress.progressBar1.MarqueeAnimationSpeed = 1000;
                    msgProgress.progressBar1.Step = 1;

                    msgProgress.button1.Visible = true;
                    msgProgress.button1.Text = "Cancel";
                    msgProgress.RefreshForm();
                    msgProgress.button1.Click += new EventHandler(MsgProgress_CancelButton_Click);

                    // Draws the current A-scan once before replay takes over.
                    Invoke_Redraw.Invoke();
                    Common.AddGate = false;

                    // These two flags tell the analyser it is replaying; every exit path of this
                    // method, including the error path, clears them again.
                    Common.ReplayAScanCalculations = true;
                    Common.BeginDoScan_Analyse = true;
                    Common.CScanBufferXPos = 0;





                    try
                    {
                        string LastSavedAscanFileLocation = Common.SaveAScanReProcessedData_TempFile;

                        // open the temp Ascan file name for replay_only or analyse_only

                        if (File.Exists(LastSavedAscanFileLocation))
                        {
                            if (OpenAScanFileStream_ProcessedAScan())
                            {
                                // The first 12 bytes hold up to three 32-bit integers: version,
                                // bytes per record and, for version 2 or later, the display
                                // resolution.
                                AScanBinaryReader = new BinaryReader(AScanStream_Mem_Map.CreateViewStream(0, 12));
                                SaveAScan_Version = AScanBinaryReader.ReadInt32();
                                SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();
                                // Version 1 sets Resolution from the header. Other versions set
                                // and apply the device buffer size and read the display
                                // resolution, which then sets the record size used below.
                                switch (SaveAScan_Version)
                                {
                                    case 1:
                                        UT.UT.Resolution = (uint)SaveAScan_LengthOfBuffer;
                                        bufferHeaderSize = 2;

                                        break;
                                    case 2:
                                        CommonDevices.UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                                        CommonDevices.UTDevice.applyBufferLength();
                                        UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();
                                        bufferHeaderSize = 3;
                                        break;
                                    default:
                                        CommonDevices.UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                                        CommonDevices.UTDevice.applyBufferLength();
                                        UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();
                                        bufferHeaderSize = 3;
                                        break;
                                }

                                AScanBinaryReader.Close();
                            }
                            else
                            {
                                MessageBox.Show("No A-Scan data found", Common.ApplicationName + ": ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                Common.LockOnThisAScan = false;
                                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                                Common.ReplayAScanCalculations = false;
                                Common.BeginDoScan_Analyse = false;
                                return;
                            }
                        }
                        else
                        {
                            MessageBox.Show("No A-Scan data found", Common.ApplicationName + ": ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            Common.LockOnThisAScan = false;
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                            Common.ReplayAScanCalculations = false;
                            Common.BeginDoScan_Analyse = false;
                            return;
                        }

                        msgProgress.Show();
                        Program.ParentForm.DisableAllForms();

                        // Records start right after the header: 8 bytes in for version 1 files, 12
                        // for later ones.
                        SaveAScan_BufferPosition = bufferHeaderSize * 4;

                        if (UT.UT.Resolution_Display > 0)
                        {
                            // E.g. a 512,012-byte file with 512-byte records gives 1000 readings,
                            // the header remainder being dropped by integer division; a zero
                            // resolution falls back to a single reading.
                            TotalNumberOfReadings = (int)(new FileInfo(Common.SaveAScanReProcessedData_TempFile).Length / UT.UT.Resolution_Display);
                        }
                        else
                        {
                            Program.LogDebugLine("UT.Resolution display < 0");
                            TotalNumberOfReadings = 1;
                        }

                        msgProgress.progressBar1.Maximum = TotalNumberOfReadings;
                        msgProgress.progressBar1.Minimum = 0;
                        bufferPositionCount = 0;


                        // The C-scan cursor and virtual motor positions are saved here and
                        // restored after the loop, because replay runs them from zero, left to
                        // right.
                        int Temp_CScanBufferXPos = Common.CScanBufferXPos;    // preserve the original state of the CScan  

                        float Temp_CScanVirtualMotorXPos = Common.CScanVirtualMotorXPos;
                        float Temp_CScanVirtualMotorYPos = Common.CScanVirtualMotorYPos;

                        Common.CScanBufferXPos = 0;


                        Common.CScanVirtualMotorXPos = 0;
                        Common.CScanVirtualMotorYPos = 0;

                        Common.Direction_CscanBuffer = Common.ScanDirection.LeftToRight;
                        Common.DirectionCScanData = Common.ScanDirection.LeftToRight;
                        Common.DirectionOfTravelCScan_Initial = Common.DirectionOfTravelCScan_DuringScan;

                        ContinueThreadRedraw = true;



                        float ActualVirtualMotorPosition = Common.CScanVirtualMotorYPos;

                        Common.CScanVirtualMotorYPos = 0;

                        Common.BeginDoScan_Analyse = true;
                        Common.AnalysisComplete = false;
                        Common.AnalysisInProgress = true;


                        bufferPositionCount = 0;

                        SaveAScan_BufferPosition = (bufferPositionCount * UT.UT.Resolution_Display) + bufferHeaderSize * 4;

                        FileInfo Last_AScan_Data_FileInfo = new FileInfo(Common.SaveAScanData_TempFile);

                        // A deep copy of the gates is used for the whole replay, so gates edited
                        // while replay pumps messages leave this replay unaffected.
                        CommonEnums.Gate[] GateListCopy = AnalyseData.DeepClone<CommonEnums.Gate[]>(Common.GateList);

                        while (bufferPositionCount < TotalNumberOfReadings)
                        {
                            if (Common.CancelReplay)
                            {
                                // Early Termination of replaying this file here
                                break;
                            }
                            // Record k starts at k times the record size plus the header, e.g.
                            // record 3 of 512-byte records after a 12-byte header starts at byte
                            // 1548.
                            SaveAScan_BufferPosition = (bufferPositionCount * UT.UT.Resolution_Display) + bufferHeaderSize * 4;
                            
                            //If the size of the buffer to read is smaller than the amount of data in the buffer - this will prevent a corrupted AScan processed file from halting the microScan program.
                            if ((SaveAScan_BufferPosition + UT.UT.Resolution_Display) < Last_AScan_Data_FileInfo.Length)
                            {
                                //Temp data retrieves size of packet using the saved position. The position is in the saved file so no GateArray needed. 

                                AScanBinaryReader = new System.IO.BinaryReader(AScanStream_Mem_Map.CreateViewStream(SaveAScan_BufferPosition, UT.UT.Resolution_Display));

                                // Reads exactly one record from a view over its slice; the reader
                                // is closed straight after.
                                Common.tempAscanData = AScanBinaryReader.ReadBytes((int)UT.UT.Resolution_Display);

                                AScanBinaryReader.Close();

                                if (!(Common.tempAscanData == null))
                                {
                                    // Replay clears CopyBuffer, whereas AScanAnalysisAndUpdate
                                    // sets it true for its single re-analysis.
                                    UT.UT.CopyBuffer = false;

                                    if (Common.SaveVersion_Of_CurrentFile >= 2)
                                    {
                                        // For version 2 files, analyser settings are reapplied
                                        // before processing whenever the analysis buffer no longer
                                        // holds AnalysisBufferSize times Resolution bytes or the
                                        // C-scan buffers are missing.
                                        if ((AnalyseData.analysisBuffer.Length != (Common.AnalysisBufferSize * UT.UT.Resolution)))
                                        {
                                            CommonDevices.Analyse.applyAllSettings(false);
                                        }
                                        if (AnalyseData.cScanBuffer == null)
                                        {
                                            CommonDevices.Analyse.applyAllSettings(false);
                                        }
                                        if (AnalyseData.cScanBuffer[0] == null)
                                        {
                                            CommonDevices.Analyse.applyAllSettings(true);
                                        }
                                    }
                                    // The record is analysed against the frozen gate copy; the
                                    // return value is not used by this gates-only replay.
                                    CommonDevices.Analyse.ProcessAScanSignal(false, GateListCopy);
                                }
                                else
                                {
                                    MessageBox.Show("TempData is Null");
                                }

                                // Both the Delay count, and the redraw change when there is only a Cscan - because its not redrawing A-Scans.
                                if ((totalReadingDelayCount <= totalReadingCount) || (bufferPositionCount == TotalNumberOfReadings))
                                {

                                    // The bar value is set only when within its Maximum, since a
                                    // ProgressBar throws for a value above Maximum.
                                    SubHeading = "Please wait....Processing A-Scan " + bufferPositionCount.ToString() + " of " + (TotalNumberOfReadings).ToString();
                                    msgProgress.label1.Text = SubHeading;
                                    if (bufferPositionCount <= msgProgress.progressBar1.Maximum)
                                    {
                                        msgProgress.progressBar1.Value = bufferPositionCount;
                                    }

                                    msgProgress.Refresh();
                                    totalReadingCount = 0;
                                }
                                if (Common.CScan_SaveEveryPosition > 0)
                                {
                                    // The redraw interval scales with C-scan width over save
                                    // spacing, e.g. width 300 with a position saved every 3 gives
                                    // 6 * 100 = 600 records between redraws; a spacing of zero or
                                    // less uses 100.
                                    delayCount_RefreshDraw_max = (float)(6 * ((float)Common.CScanWidth / (float)Common.CScan_SaveEveryPosition));

                                }
                                else
                                {
                                    delayCount_RefreshDraw_max = 100;
                                }
                                {
                                    if (delayCount_RefreshDraw >= delayCount_RefreshDraw_max || (bufferPositionCount == TotalNumberOfReadings))
                                    {
                                        // DoEvents after the redraw is where the Cancel button is
                                        // handled and the progress window repaints.
                                        ReDrawCScan();
                                        Application.DoEvents();
                                        delayCount_RefreshDraw = 0;
                                    }
                                }
                            }
                            delayCount_RefreshDraw++;
                            totalReadingCount++;
                            bufferPositionCount++;
                            if (bufferPositionCount >= TotalNumberOfReadings)
                            {
                                // AScanStream.Position is never read to the end of a stream to determine when the end of the buffer is reached.
                                break;
                            }
                        }
                        // After the loop the analysis flags are cleared, the redraw-thread flags
                        // stopped, and the progress shown as complete.
                        Common.AnalysisComplete = true;
                        Common.AnalysisInProgress = false;

                        PauseThreadRedraw = false;
                        ContinueThreadRedraw = false;
                        System.Threading.Thread.Sleep(10);

                        SubHeading = "Please wait....Processing A-Scan " + (TotalNumberOfReadings).ToString() + " of " + (TotalNumberOfReadings).ToString();
                        msgProgress.label1.Text = SubHeading;
                        msgProgress.Refresh();
                        Application.DoEvents();
                        msgProgress.progressBar1.Value = msgProgress.progressBar1.Maximum;


                        Common.CScanVirtualMotorYPos = ActualVirtualMotorPosition;

                        // The map is closed before the final C-scan redraw, releasing the temp
                        // file.
                        CloseAScanFileStream();
                        Program.LogDebugLine("Re-Analysis 1");


                        var MainFormTimeStampRef = Program.ParentForm.ChildForm_CScanForm;
                        if (MainFormTimeStampRef != null)
                        {
                            MainFormTimeStampRef.drawCscan1.d3devCScan.uT_Settings1_has_Changed = false;
                            MainFormTimeStampRef.drawCscan1.d3devCScan.Gate_Settings1_has_Changed = false;

                            MainFormTimeStampRef.drawCscan1.ReDraw_Only(true);
                        }

                        // Restore the CScan to the correct scan state
                        Common.CScanBufferXPos = Temp_CScanBufferXPos;

                        Common.CScanVirtualMotorXPos = Temp_CScanVirtualMotorXPos;
                        Common.CScanVirtualMotorYPos = Temp_CScanVirtualMotorYPos;
                    }
                    catch (Exception Xcept)
                    {
                        // Any error is shown in a message box and the method carries on with the
                        // reset below, so replay flags are cleared and the forms re-enabled either
                        // way.
                        MessageBox.Show(Xcept.ToString());
                    }

                    Program.LogDebugLine("Re-Analysis 2");
                    Common.ReplayAScanCalculations = false;
                    Common.BeginDoScan_Analyse = false;
                    msgProgress.Close();
                    msgProgress.Dispose();
                    Program.ParentForm.EnableAllForms();




                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    Program.LogDebugLine("Re-Analysis 4");


                }

            }
        }


        // We need this setup to deal with the differential scan speeds over the length of the CScan
        // We need to - in order to avoid this - be able to calculate the total scan length, from the data when we generate the C-Scan stream data, to get the overall scan length per column.
        // We will use that mercurials to then set the size of the CScanBuffer - (C-Scan width), and then use the normal method of recalculating the column redraw of the CScan on a different column as shown below
        public void RecalculateAllOfCScanMeasurments()
        {
            // Rebuilds the reprocessed temp file: each record of the raw temp file runs through
            // the full analysis and the bytes it returns are appended to a fresh file, while the
            // C-scan redraws as it goes. Guarded by recalculateLock and skipped while acquiring.
            lock (recalculateLock)
            {
                if (!Common.GetDataFlag)
                {
                    string SubHeading;
                    // The progress label and bar refresh every 50 records here.
                    int totalReadingDelayCount = 50;
                    int totalReadingCount = 0;


                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;



                    if (Common.CScanVirtualMotorYPos == 0)
                    {
                        Common.CScanVirtualMotorYPos = Common.CScanLength;
                    }
                    Common.LockOnThisAScan = true;
                    while (Common.CheckingDeviceExistence && !Common.DoScan)
                    {
                        Application.DoEvents();
                    }
                    Common.CancelReplay = false;
                    ScanDetailsForm msgProgress = new ScanDetailsForm();


                    msgProgress.TopMost = true;
                    msgProgress.ShowCloseButton = false;
                    msgProgress.ShowMaximizeButton = false;

                    msgProgress.label_Title.Text = "Replay progress";

                    msgProgress.StartPosition = FormStartPosition.CenterScreen;
                    msgProgress.progressBar1.MarqueeAnimationSpeed = 1000;
                    msgProgress.progressBar1.Step = 1;

                    msgProgress.button1.Visible = true;
                    msgProgress.button1.Text = "Cancel";
                    msgProgress.RefreshForm();
                    msgProgress.button1.Click += new EventHandler(MsgProgress_CancelButton_Click);

                    Invoke_Redraw.Invoke();
                    Common.AddGate = false;

                    Common.ReplayAScanCalculations = true;
                    Common.BeginDoScan_Analyse = true;
                    Common.CScanBufferXPos = 0;




                    /*
                     * C-Scan:  Save the Calculated C-Scan Data
                     */
                    FileStream file;
                    // ScanControl is used only to write the preamble of the output file.
                    ScanControl Control = new ScanControl();
                    BinaryWriter outStream;



                    //   ideal is a recoupeable CScan data stream save file process then the calculation needs to be turned into usable data - this is more recoverable
                    // than trying to save a new file from scratch while also recalculating the C-Scan data stream - amount of additional testing required adds up with almost no benefit

                    if (File.Exists(Common.SaveAScanData_TempFile))
                    {
                        // An empty reprocessed-file name falls back to the original name; any file
                        // already at that name is deleted and created afresh.
                        if (Common.SaveAScanReProcessedData_TempFile == "")
                        {
                            Common.SaveAScanReProcessedData_TempFile = Common.SaveAScanReProcessedData_TempFile_Original;
                        }
                        // Create the new temp file to save the newly processed data
                        string tempFile = Common.SaveAScanReProcessedData_TempFile;
                        if (File.Exists(tempFile))
                        {
                            File.Delete(tempFile);
                        }
                        file = new FileStream(tempFile, FileMode.Create);


                        outStream = new BinaryWriter(file);
                        AScanStreamAquired = true;
                        // The preamble is written before any record, so the processed records
                        // follow it in the output file.
                        Control.WriteAScanSaveStreamPreAmble(outStream);

                        System.Threading.Thread.Sleep(100);

                        // open the temp Ascan file name - as the original file has been truncated at this point - meaning the readAscan bufer positions will not be consistent.
                        // Save the replayed data as you read it on the new temp.tempData file


                        if (OpenAScanFileStream())
                        {
                            // Same header layout as in the gates-only replay: version, bytes per
                            // record and, from version 2, the display resolution.
                            AScanBinaryReader = new BinaryReader(AScanStream_Mem_Map.CreateViewStream(0, 12));
                            SaveAScan_Version = AScanBinaryReader.ReadInt32();
                            SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();
                            switch (SaveAScan_Version)
                            {
                                // A version 0 header stops the rebuild: the output file is closed
                                // and the method returns with replay flags cleared.
                                case 0:
                                    file.Close();
                                    Common.LockOnThisAScan = false;
                                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                                    Common.ReplayAScanCalculations = false;
                                    Common.BeginDoScan_Analyse = false;
                                    return;

                                case 1:
                                    UT.UT.Resolution = (uint)SaveAScan_LengthOfBuffer;
                                    bufferHeaderSize = 2;

                                    break;
                                case 2:
                                    CommonDevices.UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                                    CommonDevices.UTDevice.applyBufferLength();
                                    UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();
                                    bufferHeaderSize = 3;
                                    break;
                                default:
                                    CommonDevices.UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                                    CommonDevices.UTDevice.applyBufferLength();
                                    UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();
                                    bufferHeaderSize = 3;
                                    break;
                            }

                            AScanBinaryReader.Close();
                        }
                        else
                        {
                            // The output file is closed on this exit, but the new file stays on
                            // disk holding only its preamble.
                            file.Close();
                            MessageBox.Show("No A-Scan data found", Common.ApplicationName + ": ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            Common.LockOnThisAScan = false;
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                            Common.ReplayAScanCalculations = false;
                            Common.BeginDoScan_Analyse = false;
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("No A-Scan data found", Common.ApplicationName + ": ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Common.LockOnThisAScan = false;
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        Common.ReplayAScanCalculations = false;
                        Common.BeginDoScan_Analyse = false;
                        return;
                    }

                    msgProgress.Show();
                    Program.ParentForm.DisableAllForms();

                    SaveAScan_BufferPosition = bufferHeaderSize * 4;

                    // E.g. a 1,024,012-byte raw file with 1024-byte records gives 1000 readings.
                    TotalNumberOfReadings = (int)(new FileInfo(Common.SaveAScanData_TempFile).Length / SaveAScan_LengthOfBuffer);

                    msgProgress.progressBar1.Maximum = TotalNumberOfReadings;
                    msgProgress.progressBar1.Minimum = 0;
                    bufferPositionCount = 0;


                    int Temp_CScanBufferXPos = Common.CScanBufferXPos;    // preserve the original state of the CScan  

                    float Temp_CScanVirtualMotorXPos = Common.CScanVirtualMotorXPos;
                    float Temp_CScanVirtualMotorYPos = Common.CScanVirtualMotorYPos;

                    Common.CScanBufferXPos = 0;


                    Common.CScanVirtualMotorXPos = 0;
                    Common.CScanVirtualMotorYPos = 0;

                    Common.Direction_CscanBuffer = Common.ScanDirection.LeftToRight;
                    Common.DirectionCScanData = Common.ScanDirection.LeftToRight;
                    Common.DirectionOfTravelCScan_Initial = Common.DirectionOfTravelCScan_DuringScan;

                    ContinueThreadRedraw = true;



                    float ActualVirtualMotorPosition = Common.CScanVirtualMotorYPos;

                    Common.CScanVirtualMotorYPos = 0;

                    Common.BeginDoScan_Analyse = true;
                    Common.AnalysisComplete = false;
                    Common.AnalysisInProgress = true;

                    bufferPositionCount = 0;

                    SaveAScan_BufferPosition = ((long)bufferPositionCount * (long)SaveAScan_LengthOfBuffer + bufferHeaderSize * 4);

                    FileInfo Last_AScan_Data_FileInfo = new FileInfo(Common.SaveAScanData_TempFile);

                    try
                    {
                    while (bufferPositionCount < TotalNumberOfReadings)
                    {
                        if (Common.CancelReplay)
                        {
                            // Early Termination of replaying this file here
                            break;
                        }
                        // Offsets are computed in long arithmetic, so records past 2 GB are
                        // addressed correctly, e.g. record 2,500,000 of 1024-byte records starts
                        // at byte 2,560,000,012.
                        SaveAScan_BufferPosition = ((long)bufferPositionCount * (long)SaveAScan_LengthOfBuffer + bufferHeaderSize * 4);

                        //Temp data retrieves size of packet using the saved position. The position is in the saved file so no GateArray needed. 

                        AScanBinaryReader = new System.IO.BinaryReader(AScanStream_Mem_Map.CreateViewStream(SaveAScan_BufferPosition, SaveAScan_LengthOfBuffer));

                        Common.tempAscanData = AScanBinaryReader.ReadBytes(SaveAScan_LengthOfBuffer);

                        AScanBinaryReader.Close();

                        if (!(Common.tempAscanData == null))
                        {
                            UT.UT.CopyBuffer = false;
                            if (Common.SaveVersion_Of_CurrentFile >= 2)
                            {
                                if ((AnalyseData.analysisBuffer.Length != (Common.AnalysisBufferSize * UT.UT.Resolution)))
                                {
                                    CommonDevices.Analyse.applyAllSettings(false);
                                }
                                if (AnalyseData.cScanBuffer == null)
                                {
                                    CommonDevices.Analyse.applyAllSettings(false);
                                }
                                if (AnalyseData.cScanBuffer[0] == null)
                                {
                                    CommonDevices.Analyse.applyAllSettings(true);
                                }
                                // Version 2 or later input is formatted into the capture buffer
                                // before analysis.
                                CommonDevices.Analyse.FormatCaptureBuffer(ref Common.tempAscanData, true);

                            }
                            // Each non-null result is written and flushed at once, so a cancelled
                            // or failed rebuild keeps every record processed up to then.
                            byte[] writeData = CommonDevices.Analyse.ProcessAScanSignal(true);

                            if (writeData != null)
                            {
                                // Re-save the data as you process it
                                outStream.Write(writeData);
                                outStream.Flush();
                            }

                            writeData = null;

                        }
                        else
                        {
                            MessageBox.Show("TempData is Null");
                        }
                        // Both the Delay count, and the redraw change when there is only a Cscan - because its not redrawing A-Scans.
                        if ((totalReadingDelayCount <= totalReadingCount) || (bufferPositionCount == TotalNumberOfReadings))
                        {

                            SubHeading = "Please wait....Processing A-Scan " + bufferPositionCount.ToString() + " of " + (TotalNumberOfReadings).ToString();
                            msgProgress.label1.Text = SubHeading;
                            if (bufferPositionCount <= msgProgress.progressBar1.Maximum)
                            {
                                msgProgress.progressBar1.Value = bufferPositionCount;
                            }

                            msgProgress.Refresh();
                            totalReadingCount = 0;
                        }




                        {
                            // Here the interval is twice C-scan width over save spacing, e.g.
                            // width 300 and spacing 3 gives a redraw every 200 records.
                            if (delayCount_RefreshDraw >= (2 * ((float)Common.CScanWidth / (float)Common.CScan_SaveEveryPosition)) || (bufferPositionCount == TotalNumberOfReadings))
                            {
                                ReDrawCScan();
                                Application.DoEvents();
                                delayCount_RefreshDraw = 0;
                            }
                        }
                        delayCount_RefreshDraw++;
                        totalReadingCount++;
                        bufferPositionCount++;
                        if (bufferPositionCount >= TotalNumberOfReadings)
                        {
                            // AScanStream.Position is never read to the end of a stream to determine when the end of the buffer is reached.
                            break;
                        }
                    }
                    }
                    catch (Exception)
                    {
                        // On an error inside the loop the output file is closed and the exception
                        // rethrown, so the flag reset and form re-enable after the loop do not
                        // run.
                        file.Close();
                        throw;
                    }
                    Common.AnalysisComplete = true;
                    Common.AnalysisInProgress = false;

                    PauseThreadRedraw = false;
                    ContinueThreadRedraw = false;
                    System.Threading.Thread.Sleep(10);

                    SubHeading = "Please wait....Processing A-Scan " + (TotalNumberOfReadings).ToString() + " of " + (TotalNumberOfReadings).ToString();
                    msgProgress.label1.Text = SubHeading;
                    msgProgress.Refresh();
                    Application.DoEvents();
                    Program.LogDebugLine("Re-Analysis 0");
                    msgProgress.progressBar1.Value = msgProgress.progressBar1.Maximum;


                    Common.CScanVirtualMotorYPos = ActualVirtualMotorPosition;
                    if (File.Exists(Common.SaveAScanData_TempFile))
                    {
                        CloseAScanFileStream();
                    }
                    if (file != null)
                    {
                        file.Close();
                    }
                    Program.LogDebugLine("Re-Analysis 1");

                    var MainFormTimeStampRef = Program.ParentForm.ChildForm_CScanForm;
                    if (MainFormTimeStampRef != null)
                    {
                        MainFormTimeStampRef.drawCscan1.d3devCScan.uT_Settings1_has_Changed = false;
                        MainFormTimeStampRef.drawCscan1.d3devCScan.Gate_Settings1_has_Changed = false;

                        MainFormTimeStampRef.drawCscan1.ReDraw_Only(true);
                    }

                    // Restore the CScan to the correct scan state
                    Common.CScanBufferXPos = Temp_CScanBufferXPos;

                    Common.CScanVirtualMotorXPos = Temp_CScanVirtualMotorXPos;
                    Common.CScanVirtualMotorYPos = Temp_CScanVirtualMotorYPos;

                    Program.LogDebugLine("Re-Analysis 2");
                    Common.ReplayAScanCalculations = false;
                    Common.BeginDoScan_Analyse = false;
                    Program.LogDebugLine("Re-Analysis 3");
                    msgProgress.Close();
                    msgProgress.Dispose();
                    Program.ParentForm.EnableAllForms();

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    Program.LogDebugLine("Re-Analysis 4");


                }
            }
        }

        /// <summary>
        /// Asks the C-scan form, when open, to redraw only, with Common.RefreshCScan set just
        /// before.
        /// </summary>
        private void ReDrawCScan()
        {
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                Common.RefreshCScan = true;
                    Program.ParentForm.ChildForm_CScanForm.drawCscan1.ReDraw_Only(true);
            }
        }

        /// <summary>
        /// Redraws the C-scan about every 30 ms while ContinueThreadRedraw is set, skipping redraws
        /// while PauseThreadRedraw is set; the replay methods and the Cancel handler toggle both
        /// flags.
        /// </summary>
        private void ReDrawThread()
        {
            while (ContinueThreadRedraw)
            {
                if (!PauseThreadRedraw)
                {
                    ReDrawCScan();
                }
                System.Threading.Thread.Sleep(30);
            }
        }
        bool PauseThreadRedraw = false;
        bool ContinueThreadRedraw = false;
        #endregion "   Cscan Redraw Code   "
        private int maxLoop;
        /// <summary>
        /// Copies the analyser's latest draw buffer into Data, reusing the array when lengths
        /// match, e.g. a 512-byte draw buffer reuses a 512-byte Data but replaces a 1024-byte one.
        /// Nothing changes while DrawBuffer is null.
        /// </summary>
        public void UpdateData()
        {
            {
                if (AnalyseData.DrawBuffer != null)
                {


                    if (Data == null)
                    {
                        Data = new byte[AnalyseData.DrawBuffer.Length];
                    }
                    if (Data.Length != AnalyseData.DrawBuffer.Length)
                    {
                        Data = new byte[AnalyseData.DrawBuffer.Length];

                    }
                    AnalyseData.DrawBuffer.CopyTo(Data, 0);
                    // The threshold becomes the gate average drawn with the waveform.
                    GateAverage = AnalyseData.Threshold;
                    // Peak positions are taken only when no scan and no critical capture is
                    // running, so the last ones are kept during scanning.
                    if (!Common.DoScan && !Common.CriticalDataCaptureInProgress)
                    {
                        if (AnalyseData.MaxPositionData != null)
                        {
                            // A new outer array sized to the analyser's row count is built on each
                            // update; Array.CopyTo then copies the row references, so the rows are
                            // shared with AnalyseData.MaxPositionData.
                            this.MaxPositionData = new int[AnalyseData.MaxPositionData.Length][];


                            maxLoop = 0;
                            while (maxLoop < AnalyseData.MaxPositionData.Length)
                            {
                                if (AnalyseData.MaxPositionData[maxLoop] != null)
                                {
                                    this.MaxPositionData[maxLoop] = new int[AnalyseData.MaxPositionData[maxLoop].Length];

                                }

                                maxLoop++;
                            }
                            AnalyseData.MaxPositionData.CopyTo(this.MaxPositionData, 0);
                        }

                    }
                }
            }

        }
        /// <summary>
        /// Last mouse Y during a measurements-panel drag; MouseMove adds the change since this
        /// value to the device's measurements offset.
        /// </summary>
        int previousYPosition = 0;

        /// <summary>
        /// Tracks whether the pointer is in the grid, drags the measurements panel, extends the
        /// gate being added, and repaints while idle once the gate animation has finished.
        /// </summary>
        private void DrawAscan_MouseMove(object sender, MouseEventArgs e)
        {
            if (InsideAScanGrid(e))
            {
                Common.MouseInAScanDrawingRect = true;
            }
            else
            {
                Common.MouseInAScanDrawingRect = false;
            }
            if (Common.MouseInAScanMeasurmentsRect)
            {
                // E.g. pressed at Y 100 and moved to Y 112 adds 12 to MeasurmentsOffset, then 112
                // becomes the new reference.
                d3device.MeasurmentsOffset += (e.Y - previousYPosition);
                previousYPosition = e.Y;
            }
            if (Common.MouseInAScanDrawingRect)
            {
                if (Common.AddGate)
                {
                    // Only the end point moves while a gate is being added, with its Y clamped to
                    // the grid.
                    Common.MouseTempGate[1].X = e.X;
                    Common.MouseTempGate[1].Y = CheckGateVerticalPosition(e.Y);

                    Common.MouseTempGate[1].Button = e.Button;
                }
                try
                {
                    // The plain pointer position is also stored whenever the pointer is inside the
                    // grid, whether or not a gate is being added.
                    Common.MouseTempNoGate.X = e.X;
                    Common.MouseTempNoGate.Y = e.Y;
                }
                catch (Exception)
                {
                }
            }
            try
            {
                if (!Common.GetDataFlag && Common.FinishedGateSelectAnimation)
                    Invoke_Redraw.Invoke();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Limits the Y co-ordinate of the mouse to the vertical extent of the A-Scan drawing grid.
        /// </summary>
        /// <param name="YMousePosition">Mouse Y co-ordinate</param>
        /// <returns></returns>
        public int CheckGateVerticalPosition(int YMousePosition)
        {

            // Y is scaled to 0 to 256 across the grid. With Top 20 and Height 200: Y 10 scales to
            // -12.8 and returns 20; Y 230 scales to 268.8 and returns Bottom + 1, i.e. 221; Y 120
            // scales to 128 and is returned unchanged.
            float scaledPosition = (((float)YMousePosition - (float)Common.AScanGridRect.Top) / (float)Common.AScanGridRect.Height) * 256;
            if (scaledPosition < 0)
            {
                return Common.AScanGridRect.Top;
            }
            else if (scaledPosition > 256)
            {

                return Common.AScanGridRect.Bottom + 1;
            }
            return YMousePosition;
        }

        public bool InsideAScanGrid(MouseEventArgs e)
        {
            // The vertical test uses the clamped Y, then X is tested against the grid's left and
            // right edges, both included.
            int y = CheckGateVerticalPosition(e.Y);
            if (y <= Common.AScanGridRect.Bottom && y >= Common.AScanGridRect.Top)
            {
                if (e.X <= Common.AScanGridRect.Right && e.X >= Common.AScanGridRect.Left) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Inside the grid while acquiring or locked, a press starts a new gate: both points begin
        /// at the press with clamped Y, AddGate is set and the view repaints when idle. Otherwise a
        /// press right of the grid and below its top starts a measurements-panel drag.
        /// </summary>
        private void DrawAscan_MouseDown(object sender, MouseEventArgs e)
        {
            if (Common.GetDataFlag || Common.LockOnThisAScan)
            {
                if (InsideAScanGrid(e))
                {
                    int y = CheckGateVerticalPosition(e.Y);
                    // A fresh array replaces the shared gate points, so the points of any earlier
                    // drag are discarded.
                    Common.MouseTempGate = new Common.MouseArguments[2];

                    Common.MouseTempGate[0].X = e.X;
                    Common.MouseTempGate[0].Y = y;
                    Common.MouseTempGate[0].Button = e.Button;
                    Common.MouseTempGate[1].X = Common.MouseTempGate[0].X;
                    Common.MouseTempGate[1].Y = y;
                    Common.MouseTempGate[1].Button = Common.MouseTempGate[0].Button;
                    Common.AddGate = true;
                    Common.MouseInAScanDrawingRect = true;
                    if (!Common.GetDataFlag)
                    {
                        Invoke_Redraw.Invoke();
                    }

                    return;
                }
                Common.MouseInAScanDrawingRect = false;
            }
            if (e.X > Common.AScanGridRect.Right && e.Y > Common.AScanGridRect.Top)
            {
                Common.MouseInAScanMeasurmentsRect = true;
                previousYPosition = e.Y;
            }
        }

        
/*
 * User control events for load and paint redraw
*/
        private void DrawAscan_Load(object sender, EventArgs e)
        {

        }
        private void DrawAscan_MouseEnter(object sender, EventArgs e)
        {
            // DrawMeasurment is on only while the pointer is over the control.
            Common.DrawMeasurment = true;
        }

        private void DrawAscan_MouseLeave(object sender, EventArgs e)
        {
            // Leaving repaints while idle, so the cleared flag is shown at once.
            Common.DrawMeasurment = false;
            try
            {
                if (!Common.GetDataFlag)
                {
                    RefreshDraw();
                }
            }
            catch (Exception)
            {
            }
        }

        private void DrawAscan_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Resizing repaints through RefreshDraw, which skips while another draw runs;
                // errors are swallowed.
                RefreshDraw();
            }
            catch (Exception)
            {

            }
        }


        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases designer components, then hands on to the base control's disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: a white 400 by 400 control, no smaller than 10 by 10, with the load,
        /// size, paint and mouse handlers of this class attached.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DrawAscan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.MinimumSize = new System.Drawing.Size(10, 10);
            this.Name = "DrawAscan";
            this.Size = new System.Drawing.Size(400, 400);
            this.Load += new System.EventHandler(this.DrawAscan_Load);
            this.SizeChanged += new System.EventHandler(this.DrawAscan_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawAscan_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DrawAscan_MouseDown);
            this.MouseEnter += new System.EventHandler(this.DrawAscan_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.DrawAscan_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DrawAscan_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DrawAscan_MouseUp);
            this.ResumeLayout(false);

        }
    }
}
