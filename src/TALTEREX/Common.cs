/*
 * Holds the program's shared state in one static class: public static fields, plus the enums,
 * structs and small classes those fields use, all reached through Common by the rest of the
 * program. Every static field initializer runs once, in textual order, when Common is first
 * touched. Derived values such as the default directories, the file-dialog filters,
 * ScanHeadSpeedInMMperSec and the 600-entry buffers therefore keep whatever their sources held at
 * that moment. Most fields are plain values with no lock, while a group of flags, counters and
 * bitmaps sit behind properties that each take their own private lock object on every get and set.
 * ApplyTheseSettings is the one method: it writes four per-area apply flags and then the locked
 * master flag ApplyNewSettings from its arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;


namespace TALTEREX
{
    public static class Common
    {
        #region FIELDS

        /// <summary>
        /// new Keys() is the zero value of the enum, Keys.None, so no key is recorded here until
        /// something assigns one.
        /// </summary>
        public static Keys LastPressedKey = new Keys();

        public static string File_successfulClose = "SOLRITRA_Close_Status.dat";
        /// <summary>
        /// Starts at Fail. ProgramCloseType numbers its members from 1 (Fail is 1, Success is 2),
        /// so a zeroed ProgramCloseType would match neither member.
        /// </summary>
        public static ProgramCloseType SuccessfulProgramClose = ProgramCloseType.Fail;

        public static string productName = "SOLRITRA UI";

        /// <summary>
        /// Starts false, while MeasurmentShowThreshold_Enabled further down starts true, so the
        /// current and previous threshold states differ before anything assigns them.
        /// </summary>
        public static bool MeasurmentShowThreshold_Enabled_Previous = false;

        #region WINDOW_LAYOUT
        static public int DPSPeakTroughCheck = 4;
        static public bool DPSIgnoreSmallPeaks = true;
        static public bool LinkAllDPSGates = false;
        static public bool LinkAllFlankAdjustGates = false;

        static public bool TrackGate = true;
        static public bool WindowLayoutLoaded = false;
        #endregion // WINDOW_LAYOUT

        public static int isScanValid = 0;
        
        // The head starts unknown: 0 is no ScanHeadLength, and the .MCConfig serialiser refuses it.
        public static CommonEnums.MultiChannelConfig MultiChannelConfig_Current_Settings = new CommonEnums.MultiChannelConfig { ScanHead = ScanHeadLength.ScanHead_NOTFOUND };

        public static bool StartScanButtonEnabled = false;

        public static bool HotKeys_Enabled = true;

        #region STREAMING_OF_DATA
        public static double TimeDebug = 0;
        public static bool CriticalDataCaptureInProgress = false;
        public static bool SyncDoEvents = true;
        /// <summary>
        /// The literal is a float widened to double, so the stored value is about 0.0099999998
        /// rather than exactly 0.01; arithmetic on it carries that small offset.
        /// </summary>
        public static double materialIncrement = 0.01f;        //scan data in mm
        public static int AScanRowCount = 0;
        public static bool CompletedGetDataRow = true;
        public static string ClipboardText_Statistics = "";
        #endregion // STREAMING_OF_DATA

        #region 3D_DRAWING
        /* 3D */
        public static bool SelectArea3D = false;
        public static bool MouseDownFor3D = false;
        /// <summary>
        /// Every selection rectangle in this class starts at (1, 1) with width and height 1, so
        /// Right and Bottom read 2 rather than 0 before any selection is made.
        /// </summary>
        public static RectangleF Selected3DRectangle_Draw = new RectangleF(1, 1, 1, 1);
        public static Rectangle Selected3DAreaRectangle = new Rectangle(1, 1, 1, 1);
        public static Rectangle Selected3DAreaRectangleSurroundingObjects = new Rectangle(1, 1, 1, 1);

        static public bool SetingUpWindows = true;                //used when loading a scan to dump out draw calls (if we have triggered another scan done posted to our queue)
        public static AssetType CurrentAsset = AssetType.FlatPlate;
        static public double ScanDirectionDegrees = 0;

        public static XYCursorType TransparentCursor = XYCursorType.Box;

        #endregion // 3D_DRAWING

        #region A_SCAN_DRAWING

        /// <summary>
        /// The lock covers only the swap of the Bitmap reference; drawing into or reading pixels
        /// from the returned bitmap happens outside it.
        /// </summary>
        static public Bitmap ColourScale
        {
            get
            {
                lock (locker_ColourScale)
                {
                    return colourScale;
                }
            }
            set
            {
                lock (locker_ColourScale)
                {
                    colourScale = value;
                }
            }
        }
        /// <summary>
        /// Both this public field and the ColourScale property reach the same bitmap, but only the
        /// property takes locker_ColourScale. The starting 1x1 bitmap gives readers a non-null
        /// image before any colour scale is built.
        /// </summary>
        public static Bitmap colourScale = new Bitmap(1, 1);
        private static object locker_ColourScale = new object();


        /// <summary>
        /// The B-scan colour scale has its own lock object, so replacing one scale never waits on a
        /// reader of the other.
        /// </summary>
        static public Bitmap ColourScale_BScan
        {
            get
            {
                lock (locker_ColourScale_Bscan)
                {
                    return colourScale_BScan;
                }
            }
            set
            {
                lock (locker_ColourScale_Bscan)
                {
                    colourScale_BScan = value;
                }
            }
        }
        public static Bitmap colourScale_BScan = new Bitmap(1, 1);
        private static object locker_ColourScale_Bscan = new object();


        /// <summary>
        /// The setter takes any int under the lock, including zero and negative values; no range
        /// check happens here. The starting value is 4.
        /// </summary>
        public static int BScanBorderSize
        {
            get
            {
                lock (locker_BScanBorderSize)
                {
                    return _bScanBorderSize;
                }
            }
            set
            {
                lock (locker_BScanBorderSize)
                {
                    _bScanBorderSize = value;
                }
            }
        }
        public static int _bScanBorderSize = 4;
        private static object locker_BScanBorderSize = new object();

        public static bool Analyse_DoDifferentiation = false;
        public static int DifferentiateSpacing = 1;
        public static int Analyse_DoDifferentiation_WindowSize = 1;

        public static bool SelectLine = false;
        public static bool ShowLineSelection = true;
        public static bool MouseDownForLineSelection = false;
        public static bool SelectArea = false;
        public static bool MouseDownForAreaSelection = false;
        public static bool MouseDownRightButton = false;

        /// <summary>
        /// The _Draw rectangles and points use floating-point coordinates, while
        /// SelectedAreaRectangle and the Line_ and AreaRectangle_ points below hold integer ones;
        /// both sets start at 1 or 0.
        /// </summary>
        public static RectangleF SelectedAreaRectangle_Draw = new RectangleF(1, 1, 1, 1);
        public static RectangleF SelectedAreaRectangle_TEMP_Draw = new RectangleF(1, 1, 1, 1);
        public static Point MouseDownAreaRectangle_Draw = new Point(1, 1);
        public static PointF SelectedPointStart_Draw = new PointF(0, 0);
        public static PointF SelectedPointEnd_Draw = new PointF(0, 0);
        public static Point Line_Start = new Point(1, 1);
        public static Point Line_End = new Point(1, 1);

        public static Rectangle SelectedAreaRectangle = new Rectangle(1, 1, 1, 1);
        public static Point AreaRectangle_Start = new Point(1, 1);
        public static Point AreaRectangle_End = new Point(1, 1);

        public static StatisticsMode AreaStatisticsMode = new StatisticsMode();
        /// <summary>
        /// The _Previous corners start at (0, 0) while AreaRectangle_Start and AreaRectangle_End
        /// start at (1, 1), so a comparison of current against previous corners finds them
        /// different before any area is chosen.
        /// </summary>
        public static Point AreaRectangle_Start_Previous = new Point(0, 0);
        public static Point AreaRectangle_End_Previous = new Point(0, 0);
        /// <summary>
        /// new Statistics() leaves the Minimum and Maximum ArrayList fields null and the three
        /// defect fields zeroed; the lists must be assigned before anything is added to them.
        /// </summary>
        public static Statistics AreaStatistics = new Statistics();

        public static bool ApplicationDoEventsInProgress = false;

        public static bool CapturingDataInProgress = false;
        #endregion // A_SCAN_DRAWING

        #region MACHINE_INITIALIZING

        /// <summary>
        /// Five zeroed entries. A zeroed SOLRITRAScanConfiguration has ScanType
        /// HighResolution_LowSpeed, which is member 0, and every numeric field 0, until the entries
        /// are filled in.
        /// </summary>
        public static SOLRITRAScanConfiguration[] SOLRITRAScanConfig = new SOLRITRAScanConfiguration[5];

        public static object verify_command_object_lock = new object();

        /// <summary>
        /// Shared System.Threading.ReaderWriterLock instances. Each caller acquires and releases
        /// them itself, and nothing in this class takes them.
        /// </summary>
        public static ReaderWriterLock RWL_DrawBuffer = new ReaderWriterLock();
        public static ReaderWriterLock RWL_CaptureBufferPtr = new ReaderWriterLock();
        public static ReaderWriterLock RWL_ApplyChanges = new ReaderWriterLock();
        public static ReaderWriterLock RWL_BScan_Get_Colour = new ReaderWriterLock();

        /// <summary>
        /// Unassigned DateTime fields hold default(DateTime), which is DateTime.MinValue, until a
        /// scan sets them.
        /// </summary>
        public static DateTime Time_StartScan;
        public static DateTime Time_StopScan;
        public static DateTime Time_CurrentScan;

        public static bool Single_Run_Running = false;

        public static int itterations_normal = 200; 
        public static int itterations_checking = 5; 

        public static bool FirstTimeStartingAScan = true;

        public static bool CaptureRowComplete = true;
        #endregion // MACHINE_INITIALIZING

        #region Saving and Loading. Holding Versions of the files

        /// <summary>
        /// A const is copied into every compiled use site, so code in another assembly keeps the
        /// old number until it is rebuilt. SaveVersion_Of_CurrentFile is an ordinary field that
        /// starts equal to it, 8.
        /// </summary>
        public const int SaveVersion = 8;
        public static int SaveVersion_Of_CurrentFile = SaveVersion;    
        #endregion // SAVING_AND_LOADING

        #region ANALYSE
        public static bool SyncAnalyseCScan = false;

        public static bool Flag_StartCapture = false;
        public static bool LoadedAScanDataUNAVAILABLE = false;
        public static bool ReplayAScanCalculations = false;
        #endregion // ANALYSE

        #region Saving Settings and States
        public static bool ZoomToFit = false;

        /// <summary>
        /// Written as a literal rather than built from ColourSettingsState, so it keeps the
        /// ".ColourSettings" ending even if that field is reassigned.
        /// </summary>
        public static string ColourFileForCurrentScan = "Current Scan.ColourSettings";

        // Settings File Extensions
        public static string UTSettingsState = ".UTSettings";
        public static string AScanSettingsState = ".SettingsAScan";
        public static string CScanSettingsState = ".SettingsCScan";
        public static string GateSettingsState = ".SettingsGate";
        public static string ColourSettingsState = ".ColourSettings";
        public static string InspectionDetailsState = ".InspectionDetails";
        public static string MultiChannelState = ".MCConfig";

        //File extentions for a complete scan
        public static string Extension_UT = ".UT";
        public static string Extension_CScan = ".CScan";
        public static string Extension_AScan = ".AScan";
        /// <summary>
        /// Path.GetExtension returns only the part after the last dot, so for a name ending in
        /// ".AScan.Processed" it gives ".Processed", not ".AScan".
        /// </summary>
        public static string Extension_AScan_Processed = ".AScan.Processed";
        public static string Extension_gates = ".gates";
        public static string Extension_Colour = ".colour";
        public static string Extension_InspectionDetails = ".details";
        public static string CSVState = ".csv";
        /// <summary>
        /// Built as a description and a pattern joined by '|', the pair format FileDialog.Filter
        /// expects: here "Comma Separated Value (*.csv)|*.csv".
        /// </summary>
        public static string CSVFilenameFilter = "Comma Separated Value (*" + CSVState + ")|*" + CSVState;


        public static string CScanProjectName = "Default name";
        /// <summary>
        /// Evaluates to "UT Scan (*.CScan)|*.CScan". Like every filter here, it is concatenated
        /// once at class load, so reassigning Extension_CScan later does not change it.
        /// </summary>
        public static string CScanFilenameFilter = "UT Scan (*" + Extension_CScan + ")|*" + Extension_CScan;

        public static string AScanSettingsFilenameFilter = "AScan Settings (*" + AScanSettingsState + ")|*" + AScanSettingsState;
        public static string ColourSettingsFilenameFilter = "Colour Settings (*" + ColourSettingsState + ")|*" + ColourSettingsState;
        public static string GateSettingsFilenameFilter = "Gate Settings (*" + GateSettingsState + ")|*" + GateSettingsState;
        public static string InspectionDetailsFilenameFilter = "Inspection Details(*" + InspectionDetailsState + ")|*" + InspectionDetailsState;
        /// <summary>
        /// Evaluates to "MultiChanel scanning config(*.MCConfig)|*.MCConfig", one description and
        /// pattern pair.
        /// </summary>
        public static string MultiChannelConfigFilenameFilter = "MultiChanel scanning config(*" + MultiChannelState + ")|*" + MultiChannelState;

        /// <summary>
        /// Holds two description and pattern pairs. FileDialog.FilterIndex is 1-based, so index 1
        /// selects the bitmap pattern and index 2 the JPEG pattern.
        /// </summary>
        public static string ImageFilenameFilter = "Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg";

        // Auto Save states
        public static string AutoSave_AScanSettings = "Autosave" + AScanSettingsState;
        /// <summary>
        /// Each autosave name is "Autosave" plus an extension, fixed at load; for example this one
        /// becomes "Autosave.SettingsCScan". It has no directory part, so it resolves against
        /// whatever directory the caller combines it with.
        /// </summary>
        public static string AutoSave_CScanSettings = "Autosave" + CScanSettingsState;
        public static string AutoSave_ColourSettings = "Autosave" + ColourSettingsState;
        public static string AutoSave_GateSettings = "Autosave" + GateSettingsState;

        // Path states
        public static string DefaultSettings = "./Autosave" + ".DefaultSettings";

        /// <summary>
        /// Each relative directory starts and ends with a backslash, so it can be appended directly
        /// to a folder path that has no trailing separator, and a file name can follow it directly.
        /// </summary>
        public static string DefaultDirectory_Relative_AutoSave = @"\";
        public static string DefaultDirectory_Relative_AScanSettings = @"\Settings\";
        public static string DefaultDirectory_Relative_ScanResults = @"\Results\";
        public static string DefaultDirectory_Relative_Colours = @"\Colours\";
        public static string DefaultDirectory_Relative_WindowLayouts = @"\Window Layouts\";
        public static string DefaultDirectory_Relative_Licence = @"\Licence\";
        public static string DefaultDirectory_Relative_PA_Setups = @"\SOLRITRA PA Settings\";

        /// <summary>
        /// BaseDirectory normally ends with a separator, and Path.GetDirectoryName on such a path
        /// drops only that trailing separator. For a base of "&lt;app&gt;\" the result is
        /// "&lt;app&gt;", and appending "\Settings\" gives "&lt;app&gt;\Settings\".
        /// </summary>
        public static string DefaultDirectory_AutoSave = Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + DefaultDirectory_Relative_AutoSave;
        public static string DefaultDirectory_AScanSettings = Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + DefaultDirectory_Relative_AScanSettings;
        public static string DefaultDirectory_ScanResults = Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + DefaultDirectory_Relative_ScanResults;
        public static string DefaultDirectory_Colours = Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + DefaultDirectory_Relative_Colours;
        public static string DefaultDirectory_WindowLayouts = Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + DefaultDirectory_Relative_WindowLayouts;
        public static string DefaultDirectory_Licence = Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + DefaultDirectory_Relative_Licence;
        public static string DefaultDirectory_PA_Setups = Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + DefaultDirectory_Relative_PA_Setups;

        /// <summary>
        /// Copies DefaultDirectory_Licence at load; later changes to either field do not affect the
        /// other.
        /// </summary>
        public static string LicenceDir = DefaultDirectory_Licence;
        public static string LicenceKey = "";
        public static string LicenceKeyTemp = "";

        /// <summary>
        /// Captured once, when Common is first touched; a later change of the process working
        /// directory does not update it.
        /// </summary>
        public static string SaveLoad_Directory = Directory.GetCurrentDirectory();
        public static string Path_of_Application_Executable = "";
        public static string Path_of_Temp_Dir = "";
        #endregion // Saving Settings and States

        #region Application Timing
        // Put stucture to save application state preferences
        public static string ApplicationStatePreference = ".AppState";
        public static bool DoCalibration = false;
        public static bool AlreadyCalibrated = false;
        public static bool StillCalibrating = false;

        public static bool ApplicationInitialised = false;

        public static bool LoadingWindowStates = false;
        public static bool ScanningHasStarted = false;
        public static bool InitialisingCScan = false;
        #endregion // Application Timing

        #region Axis Nudging

        public static bool DEBUG = false;
        public static int DEBUGstring1 = 0;
        public static bool NewScan = false;
        public static bool FirstScanAfterStartingApplication = false;
        public static string AxisString = "";

        #endregion // Axis Nudging

        #region Version of Applciation to run

        /// <summary>
        /// Numbered from 1, so casting 0 to SOLRITRAVersionType gives a value that is none of the
        /// named versions. SOLRITRAVersion starts at Original.
        /// </summary>
        public enum SOLRITRAVersionType
        {
            Original = 1,
            AfterSingleCommandStartScan = 2,
            PreArc_NEVER_Implemented = 3,
            CANControlBoard = 4,
            DelayAtStartOfSweep = 5,
        }
        public static SOLRITRAVersionType SOLRITRAVersion = Common.SOLRITRAVersionType.Original;

        #endregion // Version of Applciation to run

        #region Joystick
        public static int joystick_damping = 5;
        public static int joystick_damping_small = 2;
        public static bool JoystickInDeadRegion = true;
        public static bool JoystickInUse = false;

        public static bool MouseOver2DControl = false;
        public static bool RightClickContextMenu2D = false;
        #endregion

        #region USB Interface
        public static string DeviceName_SOLRITRA = "SOLRITRA_MCA";
        public static string DeviceName_Timer = "SOLRITRA_MCB";

        public static uint BaudRate = 115200;
        public static uint BytesOnBuffer = 0;

        /// <summary>
        /// Unavailable is member 0, so a zeroed USB_Device_Status reads as Unavailable.
        /// </summary>
        public enum USB_Device_Status
        {
            Unavailable,
            Available
        }
        #endregion		

        #region Calibration of the bush motors in the SOLRITRA
        /* How many pulses the bush motors are running at by default for high speed */
        public static int Motor_High_speed_value = 302;
        /// <summary>
        /// The current high and low motor values and their _Default counterparts all start at 302
        /// and are independent fields; changing one changes none of the others.
        /// </summary>
        public static int Motor_Low_speed_value = 302;
        public static int Motor_High_speed_value_Default = 302;
        public static int Motor_Low_speed_value_Default = 302;

        //Speed calibration test (should be 100)
        public static double MotorCalibration_DistanceToTravel = 100;
        /// <summary>
        /// The distance to travel and the distance travelled both start at 100, and the ratio
        /// starts at 1.0.
        /// </summary>
        public static double MotorCalibration_DistanceTravelled = 100;
        public static double MotorCalibration_MotorRatio = 1.0f;

        public static double MotorPulsesPerMM = 38.85;         // 308 /7.93 = 38.85   

        public static int FirmwareVersion = 2;

        #endregion

        #region Saving Contexts

        // LEAVE ALONE !!!! Default Save State. Should always tail away and end up as this, even if not saved
        public static string DefaultSaveName = "Default_CScan"; 

        /* For Saving Scan Data. */
        public static bool SaveAScanData = true;

        public static bool SaveAScanDataInitialized = false;

        /* Saving out the complete scan dataset on choosing a load, rather than reducing the file 
            as we save. */
        public static bool SaveAScanData_NewFile = false;

        /// <summary>
        /// The "./" temporary paths resolve against the process working directory at the time of
        /// use. The DefaultDirectory_ paths, by contrast, are built from the application base
        /// directory.
        /// </summary>
        public static string SaveAScanData_TempFile_Original = "./AScanData.tmp";
        public static string SaveAScanData_TempFile_Original2 = "./AScanData.tmp";
        public static string SaveAScanReProcessedData_TempFile_Original = "./AScanReProcessedData.tmp";
        public static string SaveAScanData_TempFile = "./AScanData.tmp";
        public static string SaveAScanReProcessedData_TempFile = "./AScanReProcessedData.tmp";

        /// <summary>
        /// SaveAScanData_TempFile_Gates, AutoSave_GateSettings,
        /// SaveAScanData_TempFile_Gates_Original and SaveAScanData_TempGates all start as
        /// "Autosave.SettingsGate". They are separate fields, so assigning one leaves the others
        /// unchanged.
        /// </summary>
        public static string SaveAScanData_TempFile_Gates = "Autosave" + GateSettingsState;
        public static string SaveAScanData_TempFile_Colour = "Autosave" + ColourSettingsState;
        public static string SaveAScanData_TempFile_UT = "Autosave" + UTSettingsState;
        public static string SaveAScanData_TempFile_InspectionDetails = "./AScanData_InspectionDetails.tmp";

        public static string SaveAScanData_Loaded = "./aaaa.tmp";
        public static string SaveAScanData_Loaded_Original = "./ASDFASDF.tmp";

        public static string SaveAScanData_TempFile_Gates_Original = "Autosave" + Common.GateSettingsState;
        public static string SaveAScanData_TempGates = "Autosave" + Common.GateSettingsState;
        #endregion // Saving Contexts

        public static bool Show3DOutlineOn2D = true;

        #region CSCAN GRAPHING COMMON

        public enum XYCursorType{
            Box,
            Transparent
        }

        /// <summary>
        /// Both the Average, Maximum and Minimum choice and _3DDrawingMode, which starts at
        /// Minimum, use this enum.
        /// </summary>
        public enum VertexFanType{
            Average,
            Maximum,
            Minimum
        }

        public enum DrawType{
            Point, 
            Wireframe,
            Solid
        }

        /// <summary>
        /// A struct holding two ArrayList references. Copying a Statistics value copies the
        /// references, so both copies share the same Minimum and Maximum lists.
        /// </summary>
        public struct Statistics{
            public ArrayList Minimum;
            public ArrayList Maximum;
            public defect AreaCoordinates_TL;
            public defect AreaCoordinates_BR;
            public defect Average;
        }
        /// <summary>
        /// A value and its X and Y position, all float. Statistics uses it for the area corners and
        /// the average.
        /// </summary>
        public struct defect{
            public float Value;
            public float X;
            public float Y;
        }

        /// <summary>
        /// Created as empty lists at load, unlike the null lists inside AreaStatistics.
        /// </summary>
        public static ArrayList CScan_Minimum_Coordinates = new ArrayList();
        public static ArrayList CScan_Maximum_Coordinates = new ArrayList();

        public static int count_captureOnly = 0;

        #endregion

        #region Debug Variables
        public static string ApplicationName = "";
        #endregion // Debug Variables

        #region A Scan Variable declarations

        public static int AScanFilter = 1;          //the amount of buffer points to average
        public static int AScanFilter_Divide = 1;   //this value must be 1 less than above value (because we are always starting from the beginning of the buffer)
        /// <summary>
        /// A float literal widened to double. It starts at exactly 0.
        /// </summary>
        public static double AScanFilter_MAX = 0.0f;
        #endregion

        #region MOVEMENT EVENT CARRIER CLASS

        /// <summary>
        /// Carries four integer axis values in public fields. They stay writable after
        /// construction, so every handler of one event sees any change another handler makes.
        /// </summary>
        public class MoveEventArgs : EventArgs
        {
            public int x;
            public int y;
            public int z;
            public int rx;
            /// <summary>
            /// Copies each argument to the field of the same letter; X to x, Y to y, Z to z and Rx
            /// to rx.
            /// </summary>
            public MoveEventArgs(int X, int Y, int Z, int Rx)
            {
                x = X;
                y = Y;
                z = Z;
                rx = Rx;
            }
        }

        #endregion // MOVEMENT EVENT CARRIER CLASS

        #region Alarms and pop up warnings

        /* Setup alarm strings flags for device presence etc... */
        public static string Check_EmergencyStop = "Check Panic button!";
        /// <summary>
        /// The Check_No and Check_Found strings come in pairs for the SOLRITRA device, the USB
        /// cable, the control box and the UT device. Check_FoundUT_NoPower is a further UT state
        /// with no Check_No counterpart.
        /// </summary>
        public static string Check_NoSOLRITRA = "SOLRITRA device NOT ACTIVE";
        public static string Check_NoUSB = "USB cable NOT ACTIVE";
        public static string Check_NoControlBox = "Control box NOT ACTIVE";
        public static string Check_NoUT = "UT device NOT ACTIVE";
        public static string Check_SOLRITRA_CurrentStatus = "";
        public static string Check_ControlBox_CurrentStatus = "";

        public static string Check_FoundSOLRITRA = "SOLRITRA device ACTIVE";
        public static string Check_FoundUSB = "USB cable ACTIVE";
        public static string Check_FoundControlBox = "Control box ACTIVE";
        public static string Check_FoundUT = "UT device ACTIVE";
        public static string Check_FoundUT_NoPower = "UT device NO POWER";

        public static string String_UT_Unavailable = "UT Card unavailable, if already connected, remove USB connection and re-attach";

        #endregion // Alarms and pop up warnings	

        #region SOLRITRA / LHT Settings Flags
        public static bool PauseScan = false;

        public static bool StopScanPrematurely = false;
        #endregion

        #region 3D Drawing Settings
        public static bool DrawGateLine = true;
        public static bool DrawGateNames = true;
        #endregion

        #region A Scan Animation Settings and Flags
        public static bool FinishedGateSelectAnimation = true;

        #endregion

        #region A Scan Analysis Flags
        public static bool ClearAnalysis = false;
        #endregion

        #region Capture and Analyse Tests Flags

        public static bool StartingSingleScanRun = false;

        #endregion

        #region Application Speed Control States and Flags

        /// <summary>
        /// CaptureComplete starts true and AnalysisComplete starts false, so at start a capture
        /// reads as done and an analysis as not done.
        /// </summary>
        public static bool CaptureComplete = true;
        public static bool AnalysisComplete = false;

        public static bool AnalysisInProgress = false;

        public static bool WindowSmoothing = true;
        public static bool ShowMiniJoystickPanel = false;
        #endregion

        #region Flame Box Error Flags

        public static int FlamkErrorInAnalysis_temp = 0;
        #endregion // Flame Box Error Flags

        #region GateAssignment Variables/Flags/Settings

        public static int NumberOfCapturesAnalysed = 0;

        /// <summary>
        /// Private backing fields for the locked properties below. Each has its own lock object, so
        /// a get or set of one value never blocks on another.
        /// </summary>
        private static bool doScan = false;
        private static object locker_DoScan = new object();
        private static bool cScanDrawChangeMessage = false;
        private static object locker_CScanDrawChangeMessage = new object();
        private static bool showingAScan = false;
        private static object locker_ShowingAScan = new object();
        private static bool doScanHasBegun = false;  //flag that states a scan has started (for 2 threads doesn't trigger a second scan as they will hit cb_StartScan() together
        private static object locker_DoScanHasBegun = new object();
        //flag to say if we are checking for device existence (or are inside the thread that previously checked)
        private static bool checkingDeviceExistence = false;
        private static object locker_checkingDeviceExistence = new object();
        /// <summary>
        /// The three private counters start at 0. AccumalatedCapturesTemp, NumberOfAnalysisTotal
        /// and NumberOfCapturesTotal are public fields with no lock.
        /// </summary>
        private static int accumalatedCaptures = 0;
        private static int numberOfCaptures = 0;
        private static int numberOfAnalysis = 0;
        private static object locker_AccumalatedCaptures = new object();
        public static int AccumalatedCapturesTemp = 0;
        private static object locker_NumberOfCaptures = new object();
        private static object locker_NumberOfAnalysis = new object();
        /// <summary>
        /// Compiled into use sites as 2; BufferLengthOfCaptures copies it at load and can then be
        /// changed on its own.
        /// </summary>
        public const int BufferLengthOfCaptures_DEFAULT = 2;
        public static int BufferLengthOfCaptures = BufferLengthOfCaptures_DEFAULT;
        public static bool BufferCaptureComplete = false;
        public static int NumberOfAnalysisTotal = 0;
        /// <summary>
        /// Declared long, so it holds counts past the int limit of 2,147,483,647, whereas the
        /// int-backed NumberOfCaptures wraps to a negative value past that in an unchecked context.
        /// </summary>
        public static long NumberOfCapturesTotal = 0;

        /// <summary>
        /// Each locked property holds its lock for exactly one read or one write. A test-then-set
        /// done through two property calls takes and releases the lock twice.
        /// </summary>
        public static bool DoScan
        {
            get
            {
                lock (locker_DoScan)
                {
                    return doScan;
                }
            }
            set
            {
                lock (locker_DoScan)
                {
                    doScan = value;
                }
            }
        }

        public static bool CScanDrawChangeMessage
        {
            get
            {
                lock (locker_CScanDrawChangeMessage)
                {
                    return cScanDrawChangeMessage;
                }
            }
            set
            {
                lock (locker_CScanDrawChangeMessage)
                {
                    cScanDrawChangeMessage = value;
                }
            }
        }

        public static bool ShowingAScan
        {
            get
            {
                lock (locker_ShowingAScan)
                {
                    return showingAScan;
                }
            }
            set
            {
                lock (locker_ShowingAScan)
                {
                    showingAScan = value;
                }
            }
        }

        public static bool DoScanHasBegun
        {
            get
            {
                lock (locker_DoScanHasBegun)
                {
                    return doScanHasBegun;
                }
            }
            set
            {
                lock (locker_DoScanHasBegun)
                {
                    doScanHasBegun = value;
                }
            }
        }

        public static bool CheckingDeviceExistence
        {
            get
            {
                lock (locker_checkingDeviceExistence)
                {
                    return checkingDeviceExistence;
                }
            }
            set
            {
                lock (locker_checkingDeviceExistence)
                {
                    checkingDeviceExistence = value;
                }
            }
        }

        /// <summary>
        /// A compound update such as AccumalatedCaptures++ runs as a locked get followed by a
        /// separate locked set, so the two steps are not one atomic operation.
        /// </summary>
        public static int AccumalatedCaptures
        {
            get
            {
                lock (locker_AccumalatedCaptures)
                {
                    return accumalatedCaptures;
                }
            }
            set
            {
                lock (locker_AccumalatedCaptures)
                {
                    accumalatedCaptures = value;
                }
            }
        }

        public static int NumberOfCaptures
        {
            get
            {
                lock (locker_NumberOfCaptures)
                {
                    return numberOfCaptures;
                }
            }
            set
            {
                lock (locker_NumberOfCaptures)
                {
                    numberOfCaptures = value;
                }
            }
        }

        public static int NumberOfAnalysis
        {
            get
            {
                lock (locker_NumberOfAnalysis)
                {
                    return numberOfAnalysis;
                }
            }
            set
            {
                lock (locker_NumberOfAnalysis)
                {
                    numberOfAnalysis = value;
                }
            }
        }

        #endregion

        #region Load/Unload File Variables/Flags

        public static bool StopResetingDirectXDuringInitialisation = false;
        public static bool StopResetingDirectXDuringInitialisation3D = false;
        public static int YAxisTestValue = 0;
        public static bool CurrentCScanLayer_3D_ShowTopAndBottom = false;
        public static bool Show_BScan = false;
        public static bool Show_BScan_Rainbow = false;
        public static bool BScan_Rainbow_Default_Colours = true;
        #endregion

        #region More 3D Drawing Settings
        public static bool UseExternalJoystick = false;

        public static bool ErrorAbortScan = false;
        public static bool ScanTimedOut = false;

        public static bool GetJoystickState = false; //used to tell the gui thread to read the state of the joystick

        public static Point newPosition;

        /// <summary>
        /// These buffers start as ten-element zeroed arrays; data of any other length needs a new
        /// array assigned to the field.
        /// </summary>
        public static byte[] tempAscanData = new byte[10];
        public static byte[] tempAscanData_Rainbow = new byte[10];
        public static byte[] tempAscanData_Rainbow2 = new byte[10];
        public static double[] prevTempAscanData = new double[10];
        /// <summary>
        /// A jagged array of four slots. Each inner double[] is null until assigned, so indexing
        /// into a slot before that throws.
        /// </summary>
        public static double[][] prevTempAscanDataOriginal = new double[4][];

        public static DrawType DrawingMode = DrawType.Solid;

        public static int SelectArea3D_MaxLength = 200;
        public static byte[] BufferTemp = new byte[10];

        public static bool ShowAreaSelection3D = true;

        public static int EdgeY = 1;
        /// <summary>
        /// Bottom is member 0 and is also the starting value of Edge_3D.
        /// </summary>
        public enum Edge { Bottom, Right, Top, Left }
        public static Edge Edge_3D = Edge.Bottom;

        public enum EdgeType { ScanWidth, SelectedAreaWidth };
        public static EdgeType EdgeDrawType = EdgeType.SelectedAreaWidth;

        public static bool DrawSides3D = true;

        public enum BScanType
        {
            ColourMap,
            SolidColour,
            ColourLine
        }

        /// <summary>
        /// ColourTypeEdge_3D and BScan_ColourType are separate fields of the same enum, and both
        /// start at ColourMap.
        /// </summary>
        public static BScanType ColourTypeEdge_3D = BScanType.ColourMap;

        public static bool Show3DAreaSelection = true;
        public enum RainbowBScan_Axis { X_Axis, Y_Axis, X_and_Y_Axis };
        public static RainbowBScan_Axis RainbowAxis = RainbowBScan_Axis.X_Axis;
        public static bool RainbowAxis_LogScale = false;
        public static bool RainbowAxis_Trigger = false;
        public static bool RainbowAxis_UpdateMouse = false;
        public static bool RainbowAxis_UpdateCrossHairPosition = false;

        #endregion

        #region More Cscan Graphing

        public enum StatisticsContext
        {
            Global,
            AreaSpecific
        }

        public static StatisticsContext StatisticsSelectionType = StatisticsContext.AreaSpecific;

        #region Input_Variables_1
        public static bool ShowAreaSelection = true;

        /* Mouse Clicking */
        public static List<Point> LineStart_List = new List<Point>();
        /// <summary>
        /// LineStart_List and LineEnd_List are separate lists; nothing in this class keeps their
        /// counts equal.
        /// </summary>
        public static List<Point> LineEnd_List = new List<Point>();

        public static double CScanMousePosition_X = 0.0f;
        public static double CScanMousePosition_Y = 0.0f;

        #endregion // Input_Variables_1

        #region Bitmap_Variables
        public static float CScanLinearWidth = 0; //values in m
        public static float CScanLinearHeight = 0;
        #endregion // Bitmap_Variables

        public static bool NewSettingsToApply = false;

        public static bool Pause_ColourPanelDraw = false;

        public static bool UTExternalTriggerRecieved = false;
        public static int MaximumValueInGate2 = 0;

        public static Common.BScanType BScan_ColourType = Common.BScanType.ColourMap;

        /* Flags to tell us the UT is available */
        public static bool SOLRITRA_Available = true;
        /// <summary>
        /// All four availability flags start true and change only when something assigns them.
        /// </summary>
        public static bool UT_Available = true;
        public static bool UT_Clock_Available = true;
        public static bool USB_Available = true;

        /* Flags to re-analyse a scan data set - especially a tidy-up process after changing settings (ascan threshold/gates)  */
        static public bool Analysis_Complete_single_scan = false;
        static public bool ReAnalysisInProgress = false;

        /* pause the draw functions (for cscan they are 3d and 2d), do it here in the common header to pause
         * the skip control to slow when in a pressed state and also to tell the thread to wait
         * additionally there is a global state in gui to check the progress of the timer
         */
        static public bool Paused_CScanDrawing = true;

        /* ascan */
        static public bool Paused_AScanDrawing = true;

        /* saving global state */
        static public bool Pause_Analyse = false;
        static public bool Pause_Capture = false;
        static public bool Pause_AScan = false;

        /* to stop doing an application.doevents() call for ele (for long scans) */
        static public bool Do_ApplicationDoEvents = false;
        static public bool Processing_ApplicationDoEvents = false;

        /// <summary>
        /// The current and previous trigger sources both start at 1, so they compare equal until
        /// the current one is changed.
        /// </summary>
        public static int UT_Trigger_Source = 1;
        public static int UT_Trigger_Source_previous = 1;
        
        /* cumbustable device to reduce A-Scan noise - which COXES up the plotted endpoints on the Cscan */
        public static bool GrassFilteringEnabled = false;

        public static bool EnvelopeUTSignal = false;

        #region Combo_Box_Stop_Hold_Down
        static public bool comboBoxLayerSelectorStopDraw = false;
        #endregion // Combo_Box_Stop_Hold_Down

        #region JOYSTICK_STUFF

        public static bool ImageOfMap = false;

        public static bool LinkScanSpeed = true;

        #endregion // JOYSTICK_STUFF

        #region Measurements
        public static string MMString = "mm";
        public static string InchString = "in";

        /// <summary>
        /// Takes the value MMString holds at load ("mm"); assigning MMString later does not change
        /// it. MeasurmentDisplayType starts at Millimeters to match.
        /// </summary>
        public static string MeasurmentCurrentString = MMString;
        public static double MeasurmentCurrent = 0;
        public static double MeasurmentColourMin = 0;
        public static double MeasurmentColourMax = 15;

        /// <summary>
        /// Millimeters is 0 and Inches is 1.
        /// </summary>
        public enum Measurment { Millimeters, Inches }
        public static Measurment MeasurmentDisplayType = Common.Measurment.Millimeters;

        public static double MeasurmentShowThreshold = 15;
        public static float MeasurmentShowThresholdRatio = 1;
        public static bool MeasurmentShowThreshold_Enabled = true;

        #endregion // Measurements

        #region Enumeration_Of_SOLRITRA_Scans_Available
        /// <summary>
        /// One set of per-scan-type timing and motor values. SOLRITRAScanConfig holds these in an
        /// array, and SOLRITRACurrentScanConfigToUse names the type in use.
        /// </summary>
        public struct SOLRITRAScanConfiguration
        {
            public Common.SOLRITRAScanType ScanType;
            public int Motor_High_speed_value;
            public int Motor_Low_speed_value;
            public float MinimumVerticalCaptureResolution_in_mm;
            public float MaximumVerticalCaptureResolution_in_mm;
            public int ScanHeadFrequency;
            public int TimingOffset;
        }

        public enum SOLRITRAScanType
        {
            HighResolution_LowSpeed,
            LowResolution_HighSpeed,
            VeryHighResolution_LowSpeed,
        }

        /// <summary>
        /// Forward and reverse variants of the normal and raster styles, numbered 0 to 3 in the
        /// order shown.
        /// </summary>
        public enum ScanStyle
        {
            Normal_Forward,
            Normal_Reverse,
            Raster_PaintBrush_Forward,
            Raster_PaintBrush_Reverse
        }
        #endregion // Enumeration_Of_SOLRITRA_Scans_Available

        #region Script_Handling_UnitType
        public enum UnitType
        {
            TimeInMilliseconds,
            DistanceInMM
        }
        #endregion // Script_Handling_UnitType

        #endregion // More Cscan Graphing

        #region SOLRITRA_Accelerometer_Data

        public static int FilterData = 0;
        public static int FilterDataLowPass = 0;
        /// <summary>
        /// FilterData values by the C-scan window's high-pass list, as DirectXCscan.FilterZeroData
        /// reads them: 0 off, 1 neighbourhood minimum, 2 maximum, 3 midrange.
        /// </summary>
        public static class HighPassFilterOption
        {
            public const int NoFilter = 0, Gaussian3x3 = 1, Gaussian5x5 = 2, Laplace = 3;
        }
        /// <summary>
        /// FilterDataLowPass values by the C-scan window's low-pass list, as
        /// DirectXCscan.Filter_Data_Low_Pass reads them: 0 off, 1 neighbourhood minimum, 2 maximum,
        /// 3 mean of the non-zero neighbours, 4 midrange.
        /// </summary>
        public static class LowPassFilterOption
        {
            public const int LessThan = 0, LessThanEqualTo = 1, Neither = 2, GreaterThan = 3, GreaterThanEqualTo = 4;
        }

        /// <summary>
        /// Raw readings are short, range -32768 to 32767. The _G, _Angle_Radian and _Angle_Degree
        /// fields below are separate doubles that start at 0 and are not computed from these here.
        /// </summary>
        public static short X_Accelerometer = 0;
        public static short Y_Accelerometer = 0;
        public static short Z_Accelerometer = 0;

        public static double X_Accelerometer_G = 0;
        public static double Y_Accelerometer_G = 0;
        public static double Z_Accelerometer_G = 0;

        public static double X_Accelerometer_Angle_Radian = 0;
        public static double Y_Accelerometer_Angle_Radian = 0;
        public static double Z_Accelerometer_Angle_Radian = 0;

        public static double Accelerometer_Angle_Degree_Yaw = 0;
        public static double Accelerometer_Angle_Degree_Roll = 0;
        public static double Accelerometer_Angle_Degree_Pitch = 0;
        
        /// <summary>
        /// Two separate three-element arrays, both zeroed at load; writing into one does not change
        /// the other.
        /// </summary>
        public static short[] Accelerometer_Calibration_Values = new short[3];
        public static short[] Accelerometer_Calibration_Values_From_SOLRITRA = new short[3];

        public static double Accelerometer_G_Range = 10;  // The +- range of the accelerometer.
        public static double SOLRITRA_ADC_Resolution = 1024f;

        /// <summary>
        /// Worked once, when the class is first loaded: 1024 / 10 = 102.4. Assigning
        /// Accelerometer_G_Range or SOLRITRA_ADC_Resolution later leaves this value at 102.4 unless it
        /// is assigned again.
        /// </summary>
        public static double Accelerometer_Resolution = SOLRITRA_ADC_Resolution / Accelerometer_G_Range; // gives an idea of range of measurment that can be measured
        #endregion // SOLRITRA_Accelerometer_Data

        /* string to hold all SOLRITRA and hence accelerometer data over time as we save it out in the
         * CSV file complete with cscan data etc...
         */
        public static string SystemServicesString;

        #region Flags

        // for if the frequency needs to be set to zero at end of scan for example
        public static bool RefreshCScan = false;

        public static bool Capturing = false;

        public static bool DoingZeroReset = false;

        // Set up for updating the mouse position over the c-scan 
        public static bool StartingToRecordScansFlag = false; // When it is set to false stop recording. 
        public static bool ResetSurfacesAndGrid = false;

        public static bool ZoomChangePosition = false;

        // Set up the draw Flags
        public static bool DrawCscan = true;
        public static bool Currently_DrawCscan = false;
        public static bool DrawAscan = true;
        public static bool Currently_DrawAscan = false;

        public static bool AScanDocked = false;

        // Set up the scan timing flags
        public static bool AScan_Capture_By_Pointer = true;

        public static bool FlipCScan = false;
        public static bool FlipCScan3D = false;

        public static bool AnalysisScanCaptureComplete = false;

        #region DIRECTX_GRAPHING_COLOURS
        /// <summary>
        /// Alpha 255 makes the grid colour fully opaque, with red, green and blue each at 30.
        /// </summary>
        public static Color colourSignalGrid = Color.FromArgb(255, 30, 30, 30);
        public static Color colorBackground = Color.Black;
        public static Color ColourText = Color.White;
        public static Color colourSignal = Color.LimeGreen;
        public static Color colourSignalShadow = Color.Green;
        public static Color colourSignal1To1 = Color.Yellow;
        public static bool Draw1To1AScan = false;
        #endregion // DIRECTX_GRAPHING_COLOURS

        /// <summary>
        /// Line is 0 and Fill is 1. The main signal starts as Line and the 1:1 signal as Fill.
        /// </summary>
        public enum AScanDrawType
        {
            Line,
            Fill
        }

        public static AScanDrawType AScanSignal_Draw = AScanDrawType.Line;
        public static AScanDrawType AScanSignal_1To1_Draw = AScanDrawType.Fill;

        public static int signalLineWidth = 1;
        public static float AScanGridVerticalDivisionPercentage = 10;

        // Set up grid stuff for refercne in the drawing for the grids

        public enum GridType
        {
            /// <summary>
            /// None is -1, so a zeroed GridType is Time, not None.
            /// </summary>
            None = -1,
            Time = 0,
            Distance = 1,
            FixedDistance = 2,
            GateRefTracking = 3
        }

        public static int GridInMilliSeconds = 10;
        public static float GridInDistanceMM = 20f;
        public static float GridInDistanceMMLockedToZero = 20f;
        /// <summary>
        /// DrawGridType and gridType are separate fields that both start at FixedDistance.
        /// </summary>
        public static GridType DrawGridType = GridType.FixedDistance;

        public static GridType gridType = GridType.FixedDistance;
        #endregion // Flags


        public static int MinimumAmountOfGates = 2; //cannot have less than two gates on screen at any one time
        public static int CurrentGate = 0; //the current gate triangle selected 
        public static int RemoveGate = -1;      //Used to indicate which gate to remove from the RenderThread
        /// <summary>
        /// Members run from 0 in the order PeakToPeak, FlankToFlank, FlankToPeak. The current
        /// trigger type starts at FlankToFlank.
        /// </summary>
        public enum GateTrigger
        {
            PeakToPeak,
            FlankToFlank,
            FlankToPeak
        }
        public static GateTrigger GateTriggerType_Current = GateTrigger.FlankToFlank;

        /// <summary>
        /// Two gate centre indexes, both 0 at load.
        /// </summary>
        public static int[] GateCentreIndex = new int[2]; //gate Center indexes

        public static bool SyncGate2ToGate1 = true;

        public static bool TrackGate1 = true;

        public static bool SyncMaximumMesurmentToGate = true;

        public static int BufferUnitsToMM = 0;

        public static int CScanMousePosition_Linear = 0;
        public static int CScanMousePosition_Raster = 0;

        public static int CScanMousePosition_Linear_Y = 0;
        public static int CScanMousePosition_Linear_X = 0;

        #region Mouse_UI_Elements
        /// <summary>
        /// A copy of a mouse position and button. A zeroed instance has X and Y at 0 and Button at
        /// MouseButtons.None.
        /// </summary>
        public struct MouseArguments
        {
            public int X;
            public int Y;
            public System.Windows.Forms.MouseButtons Button;
        }

        /// <summary>
        /// Two zeroed MouseArguments, one per entry, with no button set.
        /// </summary>
        public static Common.MouseArguments[] MouseTempGate = new Common.MouseArguments[2];
        public static Common.MouseArguments MouseTempNoGate = new Common.MouseArguments();
        #endregion // Mouse_UI_Elements

        public static float GateDelayOffset = 0; //value in µs that we move the gate by for moving the cscan 'lineardistance'

        public static int ComfortMaxTolerance = 200; //a value that we check with the peak of the gate to error if too close to max buffer value

        public static bool DrawMeasurment = false; //draw measurement triangle
        public static Point MousePosition3D = new Point();

        public static bool DisengageMotorsDuringScan = false;

        public static bool ScanMinimumRefresh3D = true;

        #region 3D_Graphics_Stuff

        #region 3DStateFlags
        public static bool MouseDownFor3DMovment_Move = false;
        public static bool MouseDownFor3DMovment_Rotate = false;
        public static bool MouseDownFor3DMovment_Zoom = false;

        public static bool Link2DAnd3DMovment = false;

        // Set up current mode in 3D drawing
        //
        public static VertexFanType _3DDrawingMode = VertexFanType.Minimum;
        public static bool DrawDatum = true;
        public static bool Draw3DAxis = false;
        public static bool Draw3DSurroundingGrid = false;
        public static bool Draw3DTopOfPlate = true;

        /* 3D Datum */
        public static bool Draw3DDatum = true;
        public static int DatumDiameter = 20;
        public static Color DatumColour = Color.Orange;
        #endregion // 3DStateFlags

        public static float ColourScaleDivisor = 10;

        public static float ExtrudeFactor = 1f;

        /* Minimum and Maximum colours for 3D Drawing */
        public static Color Minimum3DColour = Color.Red;
        public static Color Maximum3DColour = Color.Blue;

        public static bool Reset3DPosition = true;

        public static bool DoNotResetCScanGridTexture = false;
        public static int CScanSize = 0;

        #endregion // 3D_Graphics_Stuff

        #region Filepaths_and_Filenames

        public static bool PauseAutomaticSave = false;      //where we stop the automatic save system to save because we are loading a new set or starting a new one

        public static bool AddGate = false;
        public static bool MouseInAScanDrawingRect = false;
        public static bool MouseInAScanMeasurmentsRect = false;
        public static bool AddGateFinalize = false;
        public static Rectangle AScanGridRect = new Rectangle(1, 1, 1, 1);
        public static Rectangle AScanMeasureSurroundRect = new Rectangle(1, 1, 1, 1);
        #endregion // Filepaths_and_Filenames

        #region Flags_of_Importance
        public static bool Flag_FinishedScan = false;
        public static bool Flag_Complete_GetData = false;
        public static bool Flag_Complete_BufferLoop = false;

        public static bool Flag_AppliedSettings = false;
        public static bool Flag_Allow_Settings_Change = false;
        public static bool Flag_Allow_Analyse = false;

        public static bool IsWaitingInSyncDoEvents = true;
        // Before doing C-Scan calculations
        public static bool Flag_CaptureWaitingForAnalyse = false;

        public static float Animation3Dspeed = 0.01f;
        // Pausing UI Control till finished direct3D init
        public static bool LockOnThisAScan = false;
        #endregion // Flags_of_Importance

        #region Font
        public static bool resetAScanFont = false;
        #endregion // Font

        #region License_Key_Handling
        public static string LicenceExpiryString = "";
        #endregion // License_Key_Handling

        public static int Number_NScan_Lines = 2;

        public static int CurrentCScanLayer_2D = 0;

        /// <summary>
        /// The 3D top layer starts at 1 and the bottom layer at 0; CurrentCScanLayer_2D starts at
        /// 0.
        /// </summary>
        public static int CurrentCScanLayer_3D_Top = 1;
        public static int CurrentCScanLayer_3D_Bottom = 0;
        public static double CurrentCScanLayer_Top_Offset = 0;
        /// <summary>
        /// Normal is -1 and Inverse is 1, so a zeroed DataPolarity is neither member. The field
        /// below sets Normal explicitly.
        /// </summary>
        public enum DataPolarity { Normal = -1, Inverse = 1 };
        public static DataPolarity CurrentCScanLayer_3D_Bottom_inverse_data = DataPolarity.Normal;

        public static int CScanTweakLeft = 0;
        public static int CScanTweakRight = 0;

        #region CSCAN_BUFFERING

        public static int CScanBufferPosition = 0;
        public static float CScanVirtualMotorXPos = 0;
        public static float CScanVirtualMotorYPos = 0;
        public static int CScanBufferXPos = 0;
        public static int CScanBufferXPosZERO_Right = 0;
        public static int CScanBufferXPosZERO_Left = 0;
        public static int CScanBufferYPos = 0;

        /* SYNC */
        public static bool TrackingCScan2DDuringScan = true;

        #endregion // CSCAN_BUFFERING

        #region PIXEL_POSITION_CALCULATION

        /// <summary>
        /// Declared before every initializer that reads it, namely CScanLengthOfSurfaceRectangles
        /// and the BufferOutput and BufferMissingData arrays, so all of those see 600. A static
        /// initializer placed above this line would read 0 instead.
        /// </summary>
        private static int CScanLength1 = 600;
        private static int CScanWidth1 = 300;

        /// <summary>
        /// The setter clamps to a floor of 2. Setting 3 stores 3, while setting 2, 0 or -5 stores
        /// 2, so the stored length is never below 2.
        /// </summary>
        public static int CScanLength
        {
            get
            {
                return CScanLength1;
            }
            set
            {
                if (value > 2)
                {
                    CScanLength1 = value;
                }
                else
                {
                    CScanLength1 = 2;
                }
            }
        }

        /// <summary>
        /// Same floor as CScanLength: any value of 2 or less becomes 2, and larger values are kept.
        /// </summary>
        public static int CScanWidth
        {
            get
            {
                return CScanWidth1;
            }
            set
            {
                if (value > 2)
                {
                    CScanWidth1 = value;
                }
                else
                {
                    CScanWidth1 = 2;
                }
            }
        }

        /// <summary>
        /// Copies taken once at load: 600 and 300. Likewise BufferOutput and BufferMissingData get
        /// 600 entries each. Setting CScanLength or CScanWidth later changes none of these copies
        /// or array lengths.
        /// </summary>
        public static int CScanLengthOfSurfaceRectangles = CScanLength;
        public static int CScanWidthLabelYaxis = CScanWidth;

        // Set Up the pixels that we are going to draw too.
        // Do X by as many as we can based on the pixel resolution
        public static int CScanNumberOfHorizontalPixels = 500;

        public static float CScan_VerticalIncrement = 2; // amount to increase by  2 * a mm per pixel
        public static int CScan_HorizontalIncrement = 1;

        /// <summary>
        /// Only CScanLength and CScanWidth are clamped inside this class; these maximum and minimum
        /// increments are plain values that nothing here applies.
        /// </summary>
        public static float CScan_MaximumIncrement = 200;
        public static float CScan_MinimumIncrement = 0.5f;
        public static float CScan_MinimumIncrementVertical = 0.5f;

        public static float CScan_SaveEveryPosition = 2;

        /// <summary>
        /// Starts at 600, the same as the starting C-scan length, but it is a separate field and
        /// does not follow CScanLength.
        /// </summary>
        public static int AnalysisBufferSize = 600;
        #endregion // PIXEL_POSITION_CALCULATION

        #region STATE
        public static bool NewScanSetupFlag = false;
        #endregion // STATE

        #region Sensor Buffer and their handlers

        #region Sensor_Is_Disengaged

        static public bool DisengageSensors = false;
        #endregion // Sensor_Is_Disengaged

        #region SOLRITRA_Extra_Travel_Length

        public static int SOLRITRA_Scan_Extra_mm_Right_To_Left = 0;

        #endregion // SOLRITRA_Extra_Travel_Length

        public static SOLRITRAScanType SOLRITRACurrentScanConfigToUse = SOLRITRAScanType.LowResolution_HighSpeed;

        public static int SOLRITRA_NudgeSpeed = 1000;


        // Set up the SOLRITRA Speeds

        public static int CScan_PositionCount = 0;
        public static int CScan_SaveCount = 0;

        public static bool TimerStatusOn = false;

        public static int NumberOfFilterLoops = 1;

        public static int ScanHeadFrequency = 400;
        public static float PeriodIn_ms = 0.1f;
        public static int PeriodIn_ms_modified = 2000;
        public static int TimingOffset = 0;

        public static bool CScan_Show_Scale = true;
        public static bool CScan_RESET = true;
        public static bool CScanMissFirstMotorFlag = false;
        public static bool CScanResetToZeroScanHeadFlag = false;
        public static bool CScanDataReset = true;

        // Stops any other animaitons from happening
        public static bool CScan_AnimationInProgress = false;

        // Set up the draw guide lines flag
        public static bool DrawCScanGuideLines = false;
        public static bool DrawCScanCentreGuideLine = false;
        public static bool CScanResetDraw = false;
        public static int CScan_NumberOfSaves = 0;
        public static int CScan_NumberOfAnalysis = 0;

        public static int MoveScanHeadContinuous = 0;

        public static bool Flag_SingleScanComplete = false;

        // Use mm per Second instead of time per second
        // Part of the normal scan head speeds (affects the distance
        // travelled based on ScanHeadSpeed

        public static int ScanHead_HighTime = 300;
        /// <summary>
        /// ScanHeadSpeedInMMperSec is computed once from these two times at load: 1 / ((300 + 300)
        /// × 10^-6 × 4) = 1 / 0.0024 ≈ 416.67, truncated by the int cast to 416. Changing
        /// ScanHead_HighTime or ScanHead_LowTime afterwards leaves it at 416.
        /// </summary>
        public static int ScanHead_LowTime = 300;

        // a type in mm/s I.e 11 = 11mm per second
        // For the high speed to be 11mm per second
        public static int ScanHeadSpeedInMMperSec = (int)(1 / ((ScanHead_HighTime + ScanHead_LowTime) * Math.Pow(10, -6) * 4));

        // Set up mouse functions on the rastered cscan
        public static bool MouseDownForCscanScolling = false;
        public static bool MouseDownForCscanZooming = false;

        #region Enumerate_Scan_Types
        /// <summary>
        /// The underlying number equals the length in the name for SOLRITRA_300, SOLRITRA_450 and SOLRITRA_600.
        /// ScanHead_NOTFOUND is 1 rather than 0, so a zeroed value is not any member.
        /// </summary>
        public enum ScanHeadLength
        {
            ScanHead_NOTFOUND = 1,
            SOLRITRA_300 = 300,
            SOLRITRA_450 = 450,
            SOLRITRA_600 = 600,
            SOLRITRA_ARC_24_36 = 800,
            SOLRITRA_ARC_36_48 = 1100
        }
        #endregion // Enumerate_Scan_Types

        /// <summary>
        /// A separate field from MotorPulsesPerMM (38.85); neither is derived from the other here.
        /// </summary>
        public static int NumberOfPulsesPerMM = 4;

        public static int LengthOfScanHeadTotal = 0;
        /// <summary>
        /// Starts at ScanHead_NOTFOUND, so casting it to int gives 1, not 0.
        /// </summary>
        public static ScanHeadLength LengthOfScanHeadScanable = ScanHeadLength.ScanHead_NOTFOUND;

        #region Defintions_and_Variables

        public enum ScanTravelDirection
        {
            Forwards,
            Backwards,
            /// <summary>
            /// First value that is neither direction: saved scans read at or above it fall back to Backwards.
            /// </summary>
            NeitherTrue
        }

        /// <summary>
        /// Both the initial and the during-scan travel direction start at Forwards, which is member
        /// 0.
        /// </summary>
        public static ScanTravelDirection DirectionOfTravelCScan_Initial = ScanTravelDirection.Forwards;
        public static ScanTravelDirection DirectionOfTravelCScan_DuringScan = ScanTravelDirection.Forwards;


        #region SOLRITRA_Buffer_Tracking_Variables
        public static int LengthOfTravelMaximum = 1000; 
        public static int CScanPositionDataSaveCount = 0;

        public enum ScanDirection
        {
            LeftToRight,
            RightToLeft
        }

        /// <summary>
        /// Three separate direction fields, all starting at LeftToRight, which is member 0.
        /// </summary>
        public static ScanDirection Direction = ScanDirection.LeftToRight;
        public static ScanDirection Direction_CscanBuffer = ScanDirection.LeftToRight; //dirty way to hide a pulse signal on the fence between left-right
        public static ScanDirection DirectionCScanData = ScanDirection.LeftToRight;
        #endregion // SOLRITRA_Buffer_Tracking_Variables

        #endregion // Defintions_and_Variables

        //////////////////////////////////////////////
        // Stores the buffer data for operation to
        // Output data to screen to see flaws
        public static string[] BufferOutput = new string[CScanLength1]; // A temp version for drawing the line up to we only work on a 


        /// <summary>
        /// BufferMissingData, declared just above, starts with every entry false, and BufferOutput
        /// starts with every entry null.
        /// </summary>
        public static bool FirstSwitchToRightToLeft = false;

        // Set up transfers between two threads that do indexing etc...
        public static int PositionInCScanBuffer = 0;
        public static int PositionInCScanBuffer_CurrentScanHead = 0;
        public static int PositionInCScanBuffer_ZeroPosition = 0;

        //////////////////////////////////////////////
        // Stores data where we have finished the 
        // Buffer and are not in the overlap situation already
        public static bool[] BufferMissingData = new bool[CScanLength1];

        /// <summary>
        /// The two offsets have opposite signs, -1 and +1.
        /// </summary>
        public static int LeftToRightOffset = -1;
        public static int RightToLeftOffset = 1;

        public static bool StopTractors = false;

        #endregion // Sensor Buffer and their handlers

        public static int PriorCheckNumber = 5;

        public static int UT_DynamicPeakSelection = 5;
        public static bool ShowDynamicPeakSelectionOnAScan = false;

        private static double ArcScanWidth = 0;
        private static double ArcScanWidthRatio = 0;

        /// <summary>
        /// Reads and writes ArcScanWidth directly, with no lock and no range check;
        /// CScanWidth_ARC_distanceRatio does the same for ArcScanWidthRatio.
        /// </summary>
        public static double CScanWidth_ARC_compensation
        {
            get
            {
                return ArcScanWidth;
            }
            set
            {
                ArcScanWidth = value;
            }
        }

        public static double CScanWidth_ARC_distanceRatio
        {
            get
            {
                return ArcScanWidthRatio;
            }
            set
            {
                ArcScanWidthRatio = value;
            }
        }

        #region PIPES
        /// <summary>
        /// Evaluates to 1219.2 (48 × 25.4, the millimetres in 48 inches). The PipeDiameter property
        /// passes values through unchanged.
        /// </summary>
        private static double PipeDiameterInMM = 48 * 25.4;
        public static double PipeDiameter
        {
            get
            {
                return PipeDiameterInMM;
            }
            set
            {
                PipeDiameterInMM = value;
            }
        }
        /// <summary>
        /// The scan angle starts at 1 degree and the start angle at 0. Both properties store
        /// whatever they are given.
        /// </summary>
        private static double PipeAngleInDegrees = 1f;
        public static double PipeScanAngle
        {
            get
            {
                return PipeAngleInDegrees;
            }
            set
            {
                PipeAngleInDegrees = value;
            }
        }
        private static double PipeStartAngleInDegrees = 0f;
        public static double PipeStartScanAngle
        {
            get
            {
                return PipeStartAngleInDegrees;
            }
            set
            {
                PipeStartAngleInDegrees = value;
            }
        }
        #endregion // Pipes

        #region CSCAN_ANALYSIS
        public static bool CancelReplay = false;

        /* Gate1Trim */
        public enum GateModify
        {
            Both,
            Left,
            Right
        }

        public static GateModify GateTrimType = GateModify.Both;

        /// <summary>
        /// Two slots of CommonEnums.Gate created at load; their contents depend on that type's
        /// definition.
        /// </summary>
        public static CommonEnums.Gate[] GateList = new CommonEnums.Gate[2];

        public static CommonEnums.InspectionDetails InspectionDetails = new CommonEnums.InspectionDetails();
        #endregion

        #region 3D_CSCAN_MOUSE_CONTROL_STUFF

        public static Point MousePositionRightClickUp = new Point();

        /// <summary>
        /// The leading underscore lets the names start with a digit's meaning while staying valid
        /// identifiers; _2D is member 0 and the starting view mode.
        /// </summary>
        public enum CScanViewMode
        {
            _2D,
            _3D,
            _2D_and_3D
        }

        public static Common.CScanViewMode CscanViewModeCurrent = Common.CScanViewMode._2D;

        public static bool SelectGateOnly = false;

        public static bool ApplicationExiting = false;

        #endregion // 3D_CSCAN_MOUSE_CONTROL_STUFF

        #region Common Drawing Colours
        public static Color colorBackground_2D = Color.White;
        public static Color colorBackgroundAlternative = Color.LightGray;
        public static Color colorLine = Color.Black;
        public static Color colorText = Color.Black;
        #endregion // Common Drawing Colours

        public static float CScanHeadPositionX = 0;
        public static float CScanHeadPositionY = 0;
        public static float CScanMeasurmentFromPosition = 0;
        public static bool CScanMeasurmentFromPosition_ISVALID = false;
        public static float CScanRatioForColourFromPosition = 0.0f;
        public static Point CScanMouseOverPosition = new Point(0, 0);

        public static PointF CScanMousePosition;    // X - mm, Y - mm
        public static PointF tempCScanMousePosition;
        public static double AScanOrdinatePosition = 0;

        public static PointF Rainbow_CScanMousePosition;
        public static PointF Rainbow_PositionInMM;

        public static int CaptureCount = 0;

        public static int dataReadyTemp = 0;

        public static int CScanMousePositionInBuffer = 0;

        public static int NumberOfPulses = 0; //parsed to solritra but we also want to store with data   

        public static bool ManyTimesFlag = false;        //test all functions with this to avoid the analysis being called more than once
       #endregion // FIELDS

        /// <summary>
        /// ToArgb returns a signed int, and the cast reinterprets its bits in the default unchecked
        /// context: White becomes 0xFFFFFFFF rather than -1, and Black becomes 0xFF000000.
        /// </summary>
        public static uint CrossHairColor1_Rainbow = (uint)Color.White.ToArgb();
        public static uint CrossHairColor2_Rainbow = (uint)Color.Black.ToArgb();

        public static uint CrossHairColor1 = (uint)Color.White.ToArgb();
        public static uint CrossHairColor2 = (uint)Color.Black.ToArgb();

        public static Color BackgroundColour3D = Color.DodgerBlue;

        public static string DebugString = "";

        public static string ColourPaletteFilename = "";
        public static string ColourPaletteFilename_BScan = "BScan.DCS";

        #region openGL_Drawing_Graph_Stuff
        public static float AScan_Strech_Multiplier = 2.0f;
        public static int DCOffset_new = 0;
        #endregion //  openGL_Drawing_Graph_Stuff

        public static string AScanScreenShotWhenRunning_Filename = "";
        public static bool ApplyNewSettings_UT = false;
        public static bool ApplyNewSettings_UTbufferAndAnalysis = false;
        public static bool ApplyNewSettings_CscanDrawing = false;
        public static bool AppliedSettings_CscanSettings = false;
        public static bool ApplyNewSettings_AnalyseCScanSettings = false;
        public static bool ApplyNewSettings_ANALYSE_Flag = false;

        public enum ProgramCloseType
        {
            Fail = 1,
            Success = 2
        }

        /// <summary>
        /// Stores each argument in its matching ApplyNewSettings_ field, then sets the locked
        /// master flag to true if any argument is true. Example: (false, false, false, true) sets
        /// ApplyNewSettings_CscanDrawing, AppliedSettings_CscanSettings and ApplyNewSettings to
        /// true and the other two flags to false. ApplyNewSettings_ANALYSE_Flag is left unchanged.
        /// </summary>
        static public void ApplyTheseSettings(bool Reset_UTandAnalyse, bool Reset_UTBufferAndAnalysis, bool Reset_AnalyseCScanSettings, bool Reset_CscanDrawing)
        {
            ApplyNewSettings_UTbufferAndAnalysis = Reset_UTBufferAndAnalysis;
            ApplyNewSettings_UT = Reset_UTandAnalyse;
            ApplyNewSettings_CscanDrawing = Reset_CscanDrawing;

            // AppliedSettings_CscanSettings is only ever raised here, never cleared, so it stays
            // true after a later call that passes Reset_CscanDrawing as false.
            if (ApplyNewSettings_CscanDrawing)
            {
                AppliedSettings_CscanSettings = true;
            }
            ApplyNewSettings_AnalyseCScanSettings = Reset_AnalyseCScanSettings;

            // The per-area flags are all written before the master flag. With all four arguments
            // false, the call clears ApplyNewSettings as well as the four area flags.
            if (Reset_UTBufferAndAnalysis == false && Reset_UTandAnalyse == false && Reset_CscanDrawing == false && Reset_AnalyseCScanSettings == false)
            {
                ApplyNewSettings = false;
            }
            else
            {
                ApplyNewSettings = true;
            }
        }

        /// <summary>
        /// Backing field for ApplyNewSettings. It is public, but only access through the property
        /// takes locker_ApplyNewSettings.
        /// </summary>
        static public bool applyNewSettings = false;
        static private object locker_ApplyNewSettings = new object();
        public static bool ApplyNewSettings
        {
            get
            {
                lock (locker_ApplyNewSettings)
                {
                    return applyNewSettings;
                }
            }
            set
            {
                lock (locker_ApplyNewSettings)
                {
                    applyNewSettings = value;
                }
            }
        }

        #region CCShape_Pre_UI_Stuff

        /// <summary>
        /// Carriage return followed by line feed, the Windows line ending.
        /// </summary>
        public static string CrLf = "\r\n";

        #endregion CCShape_Pre_UI_Stuff

        /// <summary>
        /// The value comes from the SOLRITRA box connection state: 1 when connected and 0 otherwise. The
        /// setter ignores the value it is given, so assigning CommsOpen has no effect.
        /// </summary>
        public static int CommsOpen
        {
            get
            {
                return CommonDevices.RMSbox.IsConnected ? 1 : 0;
            }
            set
            {

            }
        }

        #region GetData_Flag_StateLocker - protecting setting to 3ms waits
        static private bool getDataFlag = false;
        static private object locker_GetDataFlag = new object();
        /// <summary>
        /// Locked like the other flag properties: one lock object, held only for the single read or
        /// write.
        /// </summary>
        public static bool GetDataFlag
        {
            get
            {
                lock (locker_GetDataFlag)
                {
                    return getDataFlag;
                }
            }
            set
            {
                lock (locker_GetDataFlag)
                {
                    getDataFlag = value;
                }
            }
        }
        #endregion GetData_Flag_StateLocker - protecting setting to 3ms waits

        #region TakePictureFromAScan
        static private bool takeScreenShotAScan = false;
        static private object locker_TakeScreenShotAScan = new object();

        /// <summary>
        /// Its own lock object, so setting it from one thread does not wait on readers of any other
        /// flag.
        /// </summary>
        public static bool TakeScreenShotAScan
        {
            get
            {
                lock (locker_TakeScreenShotAScan)
                {
                    return takeScreenShotAScan;
                }
            }
            set
            {
                lock (locker_TakeScreenShotAScan)
                {
                    takeScreenShotAScan = value;
                }
            }
        }
        #endregion TakePictureFromAScan

        #region USB Card Thread Control Flags
        static private bool rmsinUSE = false;
        static private object locker_RMSinUSE = new object();
        /// <summary>
        /// RMSinUSE, CBinUSE and TIMERinUSE each have a separate lock object, so marking one device
        /// as in use never blocks a check of another.
        /// </summary>
        public static bool RMSinUSE
        {
            get
            {
                lock (locker_RMSinUSE)
                {
                    return rmsinUSE;
                }
            }
            set
            {
                lock (locker_RMSinUSE)
                {
                    rmsinUSE = value;
                }
            }
        }

        static private bool cbinUSE = false;
        static private object locker_CBinUSE = new object();
        public static bool CBinUSE
        {
            get
            {
                lock (locker_CBinUSE)
                {
                    return cbinUSE;
                }
            }
            set
            {
                lock (locker_CBinUSE)
                {
                    cbinUSE = value;
                }
            }
        }

        static private bool timerInUSE = false;
        static private object locker_TIMERinUSE = new object();
        public static bool TIMERinUSE
        {
            get
            {
                lock (locker_TIMERinUSE)
                {
                    return timerInUSE;
                }
            }
            set
            {
                lock (locker_TIMERinUSE)
                {
                    timerInUSE = value;
                }
            }
        }
        #endregion USB Card Thread Control Flags

        #region RECENT VARIABLES 15 March 2012

        public static bool BeginDoScan_Analyse = false;

        #region RESET_STUFF

        public static bool CScan_ShowMinimum = false;
        /// <summary>
        /// The minimum starts at 1000 while CScan_Maximum_Value starts at 0, so the stored minimum
        /// begins above the stored maximum.
        /// </summary>
        public static float CScan_Minimum_Value = 1000;
        public static float CScan_Minimum_Lower_Threshold = 3;

        public static bool CScan_ShowMaximum = false;
        public static float CScan_Maximum_Value = 0;
        public static float CScan_Maximum_Higher_Threshold = -1;

        public static int DebugPosition = 0;

        #endregion // RESET_STUFF

        /// <summary>
        /// Cast the same way as the cross-hair colours: SlateGray's ARGB bits become 0xFF708090 as
        /// a uint.
        /// </summary>
        public static uint BScan_SolidColour = (uint)Color.SlateGray.ToArgb();

        #region MultiChannel_Prototyping_Elements

        /// <summary>
        /// Stored as a ratio and starting at 0.5, halfway.
        /// </summary>
        public static float CScan_Drawing_OffsetAsARatio = 0.5f;

        #endregion // MultiChannel_Prototyping_Elements

        #endregion RECENT VARIABLES 15 March 2012
    } // class
} // namespace
