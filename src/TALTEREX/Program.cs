using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using TALTEREX.Forms;
using ZENRITIX.LicenseServer.Data;


namespace TALTEREX {

    /// <summary>
    /// Start Lorvivel main program.
    /// </summary>
    static class Program {
       
        /// <summary>
        /// Main assigns only the field that matches SoftwareMode.SOLRITRA_StartupMode; the others stay
        /// null for the whole run.
        /// </summary>
        public static Forms.DesktopSidebar SOLRITRADeskTopSideBar;
        public static Forms.PaintBrushProbeScanning SOLRITRAPaintBrushProbeWindow;
        
        
        
        public static MDIParent1 ParentForm;
        /// <summary>
        /// Set true only during shutdown. Once it is set, status polling stops.
        /// </summary>
        public static Boolean CloseApplication = false;
        /// <summary>
        /// Forms timers tick on the UI thread, and only while a message loop runs under
        /// Application.Run.
        /// </summary>
        public static System.Windows.Forms.Timer BackgroundTimer;
        public static System.Windows.Forms.Timer AutomaticSaveTimer;
        public static System.Threading.Thread BackgroundThread;
        public static System.Threading.Thread AutomaticSaveThread;
        public static SetProcessPriority SPP;

        /// <summary>
        /// A writer stays null if Main could not open its file.
        /// </summary>
        public static FileStream PerformanceDebugStream;
        public static TextWriter PerformanceDebugWriter;
        public static FileStream BufferLoopStream;
        public static TextWriter BufferLoopWriter;
        private static Object lock_writeDebugLine = new Object();
        private static Object lock_writeDebugText = new Object();


        /// <summary>
        /// Defines the interface for the delegate, in order to write a string to the log file.
        /// </summary>
        /// <param name="text">String to be written to log file.</param>
        public delegate void StringDelegate(string text);

        /// <summary>
        /// Points to the function to be executed when writing a string to the log file.
        /// </summary>
        public static StringDelegate LogDebugLine;
        public static StringDelegate LogDebugText;
        /// <summary>
        /// Lets code that only holds a StringDelegate pump the message loop; the string argument is
        /// ignored.
        /// </summary>
        public static StringDelegate ApplicationDoEvents;

        public static Forms.AboutBox SplashScreen;

        public static bool SavingInProgress = false;

        /// <summary>
        /// Bodge to Application.DoEvents(), to get around not being able to call that function
        /// when the compiler optimisation is set too high.
        /// </summary>
        /// <param name="str">Un-used. Needed by the delegate that calls this method.</param>
        private static void ProcessEvents(String str) {
            Application.DoEvents();
        }

        /// <summary>
        /// Write string to log text file.
        /// </summary>
        /// <param name="str">String to write to file.</param>
        private static void writeDebugLine(string str) {
            // Flushing after each line keeps the log complete even though shutdown ends with
            // Process.Kill, which runs no finalizers.
            lock (lock_writeDebugLine) {
                if (BufferLoopWriter == null) return;
                BufferLoopWriter.WriteLine(str);
                BufferLoopWriter.Flush();
            }
        }

        /// <summary>
        /// Write string to log text file.
        /// </summary>
        /// <param name="str">String to write to file.</param>
        private static void writeDebugText(string str) {
            // Takes the same lock as writeDebugLine, so partial text and whole lines never
            // interleave in the file.
            lock (lock_writeDebugLine) {
                if (BufferLoopWriter == null) return;
                BufferLoopWriter.Write(str);
                BufferLoopWriter.Flush();
            }
        }

        #region Flash program

        /// <summary>
        /// Kill the flash program.
        /// </summary>
        private static void KillFlashProgram() {
            // Process names are matched without the .exe extension, so flashFile omits it.
            Process[] IsFlashProcess = Process.GetProcessesByName(flashFile);

            // Errors are swallowed so that start-up and shutdown continue.
            try {
                if (IsFlashProcess.Length != 0) {

                    for (int x = 0; x < IsFlashProcess.Length; x++) {

                        IsFlashProcess[x].Kill();
                    }
                }
            } catch (Exception) {
            }
        }

        private static string flashFile = "solritra_flash";
        private static string flashFileExtension = ".exe";

        /// <summary>
        /// Extract the embedded flash program to the temp directory if needed, and start it.
        /// </summary>
        public static void StartFlashProgram() {
            // Raises this process to High while the helper is killed and started; Main drops it
            // back to Normal afterwards.
            Process currentProcess = Process.GetCurrentProcess();
                currentProcess.PriorityBoostEnabled = true;
                currentProcess.PriorityClass = ProcessPriorityClass.High;
            // Kills any running copy first, so only the copy started below is left running.
            KillFlashProgram();
            string PathTempDir = Common.Path_of_Temp_Dir;

            // An existing file is reused as it is; the embedded copy is written only when the file
            // is missing.
            bool ExistsBin = File.Exists(PathTempDir + @"/" + flashFile + flashFileExtension);
            if (!ExistsBin) {
                Stream stream = EmbeddedResources.GetEmbeddedFile(@"TALTEREX.Embedded_Programs." + flashFile + flashFileExtension);
                if (stream != null) {
                    EmbeddedResources.WriteStreamToFile(PathTempDir + @"/" + flashFile + flashFileExtension, stream);
                }
            }
            // Checked again because extraction may have failed or the resource may be absent.
            ExistsBin = File.Exists(PathTempDir + @"/" + flashFile + flashFileExtension);

            Process flashProgram = new Process();

            flashProgram.StartInfo.WorkingDirectory = PathTempDir;
            flashProgram.StartInfo.FileName = flashFile + flashFileExtension;
            flashProgram.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            flashProgram.StartInfo.CreateNoWindow = true;

            // Start failures are swallowed, and the main program runs without the helper.
            try {
                if (ExistsBin)
                    flashProgram.Start();
                
            } catch (Exception) {
            }
        }

        #endregion

        #region initialisation
        /// <summary>
        /// Activate modules depending on license key information.
        /// </summary>
        private static void SetModeBasedOnLicence() {
            // The software uses the Last set mode as the startup mode/default mode
            if (LicensingClient.ModuleAvailable("MultiChannel Probe Edition")) {
                // The checks run in ascending priority, and each later match overwrites the
                // earlier one: Full beats Desktop Edition, which beats Drive, which beats
                // MultiChannel. If no module matches, SOLRITRA_StartupMode keeps its prior value.
                SoftwareMode.SOLRITRA_StartupMode = SOLRITRA_Mode.Multichannel_Probe_Edition;
            }
            if (LicensingClient.ModuleAvailable("Drive")) {
                SoftwareMode.SOLRITRA_StartupMode = SOLRITRA_Mode.Control_Only;
            }
            if (LicensingClient.ModuleAvailable("Desktop Edition")) {
                SoftwareMode.SOLRITRA_StartupMode = SOLRITRA_Mode.Desktop_Edition;
            }
            if (LicensingClient.ModuleAvailable("Full")) {
                SoftwareMode.SOLRITRA_StartupMode = SOLRITRA_Mode.Full;
            }
        }

        /// <summary>
        /// Splash screen timer is disabled. It was designed to check the licence until authentication against the license key was successful.
        /// </summary>
        private static Boolean KeepSlpashUpdating = false;
        /// <summary>
        /// Only the splash status display and the flag change here; no timer is created.
        /// </summary>
        private static void StartSplashTimer() {
            SplashScreen.button_ReleaseLicence.Visible = false;
            SplashScreen.CheckingLicence_Start();
            KeepSlpashUpdating = true;
        }
        /// <summary>
        /// Licence details are shown, and held for one second, only for Full and Desktop Edition
        /// start-ups.
        /// </summary>
        private static void StopSplashTimer() {
            SplashScreen.CheckingLicence_Stop();
            if ((int)SoftwareMode.SOLRITRA_StartupMode == (int)SOLRITRA_Mode.Full
                || (int)SoftwareMode.SOLRITRA_StartupMode == (int)SOLRITRA_Mode.Desktop_Edition) {
                SplashScreen.HideLabel();
                SplashScreen.listView1.Visible = true;
                SplashScreen.listView2.Visible = true;
                SplashScreen.listView1.View = View.List;
                SplashScreen.PopulateLicenceInformation();
                // Blocks the UI thread so the licence list stays readable before the splash
                // closes.
                System.Threading.Thread.Sleep(1000);
            }
        }

        private static void HideSplashScreen() {
            KeepSlpashUpdating = false;
        }

        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {

            //Uno Aumenta la Resolución del Timer a 1 ms
            WinMM.MM_BeginPeriod(1);

            // Keeps the monitor awake before any window appears; AllowMonitorPowerDown undoes this
            // on the normal shutdown path.
            PowerManagement pow = new PowerManagement();
            pow.PreventSleep();

            Utilities util = new Utilities();

            // A second instance returns here, before the helper is restarted or the log files are
            // truncated. A check that throws is treated as "no other instance".
            try {
                //Stops additional instances from starting.
                if (util.IsAppRunning()) {
                    return;
                }
            } catch (Exception) {
            }

            SPP = new SetProcessPriority();
            // Must follow the single-instance check, because it kills any running helper.
            StartFlashProgram();
            
            Process currentProcess = Process.GetCurrentProcess();
            // Resets the High class that StartFlashProgram set.
            currentProcess.PriorityClass = ProcessPriorityClass.Normal;

            Common.Path_of_Application_Executable = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            // The log files below use relative paths, so they land beside the executable only
            // because of this call.
            Directory.SetCurrentDirectory(Common.Path_of_Application_Executable);
            Common.Path_of_Temp_Dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            //globally, suppress the application close because the software is capable of running with no forms.
            CloseApplication = false;

            // FileMode.Create truncates both logs on every start. Open errors are swallowed.
            try {
                //Streams for debug messages.
                PerformanceDebugStream = new FileStream("./LOG.txt", FileMode.Create);
                PerformanceDebugWriter = new StreamWriter(PerformanceDebugStream);
                
                BufferLoopStream = new FileStream("./LOG_BufferLoop.txt", FileMode.Create);
                BufferLoopWriter = new StreamWriter(BufferLoopStream);
                
            } catch (Exception) {
            }
            //Initialise the delegate that call the Initialised StreamWriter.
            LogDebugLine = new StringDelegate(writeDebugLine);
            LogDebugText= new StringDelegate(writeDebugText);
            ApplicationDoEvents = new StringDelegate(ProcessEvents);

            try {

                util.ScreenSaverToggle();

                Application.EnableVisualStyles();

                Common.verify_command_object_lock = new object();

                try {

                    //Initialise Class containing default run-time settings.
                    SaveDefaultSettings Settings = new SaveDefaultSettings();

                    //Variable to enable SOLRITRA to open or exit if there is no valid licence key to start the application.
                    bool FlagValidLicence = false;

                    //Check if licence file using finger print is valid
                    //  Then Check if License key is still active valid license key as well in case of a license key expiring.
                    SplashScreen = new Forms.AboutBox(false);
                    // The splash is shown and pumped once before the licence check, which runs
                    // synchronously on the UI thread.
                    StartSplashTimer();
                    SplashScreen.Show();
                    System.Windows.Forms.Application.DoEvents();
                    // The licence directory must exist before CheckLicence reads from it.
                    if (!Directory.Exists(Common.LicenceDir)) {
                        Directory.CreateDirectory(Common.LicenceDir);
                    }
                    // The first pass validates the text key; the retry loop below uses
                    // CheckCurrentLicence instead.
                    FlagValidLicence = Licence.CheckLicence(Common.LicenceDir, Licence.CheckStyle.ValidateTextKey);
                    KeepSlpashUpdating = false;
                    
                    Licence Application_Licence = new Licence();
                    // Start-up does not continue until a licence check passes; each failure shows
                    // the modal licence dialog again.
                    while (!FlagValidLicence) {
                        SplashScreen.Visible = false;
                        Application_Licence.StartPosition = FormStartPosition.CenterScreen;
                        Application_Licence.TopMost = true;
                        Application_Licence.ShowDialog();
                        FlagValidLicence = Licence.CheckLicence(Common.LicenceDir, Licence.CheckStyle.CheckCurrentLicence);
                    }
                    Application_Licence.Close();
                    string ProductName = LicensingClient.LicenseProductName;
                    // Runs after the check so that the splash can show the licence information.
                    StopSplashTimer();
                    SplashScreen.Close();

                    // Must follow the licence check, because module availability comes from the
                    // licensing client.
                    SetModeBasedOnLicence();

                    //create a background timer which will continually only monitor the system
                    if (SoftwareMode.SOLRITRA_StartupMode != SOLRITRA_Mode.Desktop_Edition) { 
                        // Desktop Edition gets no status timer, so BackgroundTimer stays null
                        // there. The Stop call at shutdown uses the same condition, and the two
                        // must stay in step.
                        BackgroundTimer = new System.Windows.Forms.Timer();
                        // Polls device status once a second.
                        BackgroundTimer.Interval = 1000;
                        BackgroundTimer.Tick += new EventHandler(BackgroundTimer_Tick);
                        BackgroundTimer.Start();
                    }

                    AutomaticSaveTimer = new System.Windows.Forms.Timer();
                    // Attempts an auto-save every 10 s. AutomaticSave itself skips while data is
                    // being acquired or a scan is running.
                    AutomaticSaveTimer.Interval = 10000;
                    AutomaticSaveTimer.Tick += new EventHandler(AutomaticSaveTimer_Tick);
                    AutomaticSaveTimer.Start();

                    // Reads the previous session's status before overwriting it. This run marks
                    // the file Fail, and only the normal shutdown path sets it back to Success, so
                    // a crash leaves Fail for the next start.
                    ReadCloseStatus();
                    WriteCloseStatus(Common.ProgramCloseType.Fail);

                    // In each mode the settings are loaded after the main form is constructed and
                    // before its message loop starts.
                    switch (SoftwareMode.SOLRITRA_StartupMode) {
                        case SOLRITRA_Mode.Full:
                            ParentForm = new MDIParent1();
                            Settings.LoadSettings();
                            Application.Run(ParentForm);
                            // Application.Run returns once the form closes.
                            ParentForm.Dispose();
                            break;
                        case SOLRITRA_Mode.Control_Only:
                            SOLRITRADeskTopSideBar = new Forms.DesktopSidebar();
                            Settings.LoadSettings();
                            Application.Run(SOLRITRADeskTopSideBar);
                            break;
                        case SOLRITRA_Mode.Multichannel_Probe_Edition:
                            SOLRITRAPaintBrushProbeWindow = new Forms.PaintBrushProbeScanning();
                            SavePreferences save = new SavePreferences();
                            // This is a hack for Multichannel_Probe_Edition, because it doesn't use MDIParent.cs
                            //  which does the initial load of the diagnostic and Multichannel Data forms to avoid 
                            //  any delays.
                            DiagnosticForm Diagnostics = new DiagnosticForm();
                            Diagnostics.Attributes = TALTEREX.CommonWindows.Diagnostic_Attributes;
                            Diagnostics.Visible = false;
                            Joystick_Control_Form Joystick_Form = new Joystick_Control_Form();
                            Joystick_Form.Attributes = TALTEREX.CommonWindows.Joystick_Attributes;
                            Joystick_Form.Visible = false;
                            Settings.LoadSettings();
                            Application.Run(SOLRITRAPaintBrushProbeWindow);
                            break;
                        case SOLRITRA_Mode.Desktop_Edition:
                            ParentForm = new MDIParent1();
                            Settings.LoadSettings();
                            Application.Run(ParentForm);
                            ParentForm.Dispose();
                            break;
                        default:
                            ParentForm = new MDIParent1();
                            Settings.LoadSettings();
                            Application.Run(ParentForm);
                            ParentForm.Dispose();
                            break;
                    }
                } catch (Exception ex) {
                    // Exceptions from start-up or the message loop are shown, and shutdown then
                    // continues below.
                    MessageBox.Show(ex.ToString());
                }

                //shutdown procedure.

                LogDebugLine.Invoke("Terminating program");
            
                //Stop the background timer if it's still working.
                if (SoftwareMode.SOLRITRA_StartupMode != SOLRITRA_Mode.Desktop_Edition) {
                    // Same condition as at creation; BackgroundTimer is null in Desktop Edition.
                    BackgroundTimer.Stop();
                }

                AutomaticSaveTimer.Stop();

                // Written only when control reaches here, so an abnormal exit leaves the Fail
                // marker written at start-up.
                WriteCloseStatus(Common.ProgramCloseType.Success);

                LogDebugLine.Invoke("All threads terminated");
                // CheckSOLRITRA_Status_Thread does nothing once this is set, even if a tick is still
                // queued.
                CloseApplication = true;
                CommonDevices.UTDevice = null;

                //for saftey it might not be closed
                try {
                    if (SplashScreen != null) {
                        if (SplashScreen.Visible) {
                            SplashScreen.Close();
                        }
                    }
                } catch (Exception) {
                }

                LogDebugLine.Invoke("Terminating Flash program");

                // Stops the helper started at start-up.
                KillFlashProgram();

                pow.AllowMonitorPowerDown();

                LogDebugLine.Invoke("Terminating all");
                // Ends the process at once, including any foreground threads. Nothing after this
                // runs, so the log streams are not closed on this path.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            } catch (Exception ex) {
                // Reached only when shutdown itself throws. The logs are then flushed and closed
                // instead of killing the process.
                MessageBox.Show(ex.ToString());
                try {
                    PerformanceDebugWriter.Flush();
                    PerformanceDebugWriter.Close();
                    PerformanceDebugStream.Close();
                    BufferLoopWriter.Flush();
                    BufferLoopWriter.Close();
                    BufferLoopStream.Close();
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Write a close-status file to disk. ie whether SOLRITRA was closed after a crash, or an otherwise successful termination.
        /// </summary>
        /// <param name="Success">Successful/Unsuccessful close attempt.</param>
        static void WriteCloseStatus(Common.ProgramCloseType Success) {
            try {
                // FileMode.Create overwrites the file, and a single byte holds the
                // ProgramCloseType value. Write errors are swallowed.
                BinaryWriter writeCloseStatus = new BinaryWriter(File.Open(Common.DefaultDirectory_AutoSave + Common.File_successfulClose, FileMode.Create));
                writeCloseStatus.Write((byte)Success);
                writeCloseStatus.Flush();
                writeCloseStatus.Close();
            } catch (Exception) { }
        }

        /// <summary>
        /// Check the successfulClose file for a flag in the first byte. If unopenable, assume a successful close.
        /// </summary>
        static void ReadCloseStatus() {
            // A missing or unreadable file counts as Success, so no crash is reported when the
            // status is unknown.
            if (File.Exists(Common.DefaultDirectory_AutoSave + Common.File_successfulClose)) {
                try {
                    BinaryReader readCloseStatus = new BinaryReader(File.Open(Common.DefaultDirectory_AutoSave + Common.File_successfulClose, FileMode.Open));
                    // Only the first byte is read. An empty file throws here and falls back to
                    // Success.
                    int CloseStatus = readCloseStatus.ReadByte();
                    readCloseStatus.Close();
                    Common.SuccessfulProgramClose = (Common.ProgramCloseType)CloseStatus;
                } catch (Exception) {
                    Common.SuccessfulProgramClose = Common.ProgramCloseType.Success;
                }
            } else {
                Common.SuccessfulProgramClose = Common.ProgramCloseType.Success;
            }
        }

        /// <summary>
        /// Periodically trigger the automatic save.
        /// </summary>
        static void AutomaticSaveTimer_Tick(object sender, System.EventArgs e) {
            // Runs on the UI thread.
            AutomaticSave();
        }

        /// <summary>
        /// Periodically check for new data.
        /// </summary>
        static void BackgroundTimer_Tick(object sender, System.EventArgs e) {
            CheckSOLRITRA_Status_Thread();
        }

        /// <summary>
        /// Nothing is polled while a scan runs.
        /// </summary>
        static void CheckSOLRITRA_Status() {
            if (!Common.DoScan) {
                try {
                    switch (SoftwareMode.SOLRITRA_StartupMode) {
                        case SOLRITRA_Mode.Full:
                            if (ParentForm != null) {
                                // BeginInvoke queues the status update on the form's thread and
                                // returns without waiting.
                                ParentForm.BeginInvoke(ParentForm.StatusDel);
                            } 
                            break;
                        case SOLRITRA_Mode.Control_Only:
                            SOLRITRADeskTopSideBar.SOLRITRAControlForm.BeginInvoke(SOLRITRADeskTopSideBar.SOLRITRAControlForm.StatusDel);
                            break;
                        case SOLRITRA_Mode.Multichannel_Probe_Edition:
                            SOLRITRAPaintBrushProbeWindow.solriTra_Sweep_Controller1.BeginInvoke(SOLRITRAPaintBrushProbeWindow.solriTra_Sweep_Controller1.StatusDel);
                            break;
                        case SOLRITRA_Mode.Desktop_Edition:
                            break;
                        default:
                            // Invoke blocks until the status delegate has finished on the UI
                            // thread.
                            ParentForm.Invoke(ParentForm.StatusDel);
                            break;
                    }
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// The attribute has effect only on an entry point; this method runs on the UI thread from
        /// the Forms timer tick.
        /// </summary>
        [MTAThread]
        static void CheckSOLRITRA_Status_Thread() {
            if (!CloseApplication && !Common.ApplicationExiting && !Common.DoScan) {
                CheckSOLRITRA_Status();
            }
        }

        [MTAThread]
        public static void AutomaticSave() {
            // No save happens before the application reports itself initialised, nor while data is
            // being acquired.
            if (!Common.ApplicationInitialised) {
                return;
            }
            if (Common.GetDataFlag) return;
            if (CloseApplication == false || Common.ApplicationExiting == false) {
                // Set for the duration of the save and cleared even if the save throws, because
                // the catch swallows errors.
                SavingInProgress = true;
                    try {

                        if (!Common.GetDataFlag && !Common.DoScan && !Common.PauseAutomaticSave) {

                            if (SoftwareMode.SOLRITRA_StartupMode == SOLRITRA_Mode.Full) {
                                
                                // Invoke blocks until the form's save delegate finishes. Only Full
                                // and Control_Only modes save.
                                ParentForm.Invoke(ParentForm.AutomaticSaveDel);
                            } else if (SoftwareMode.SOLRITRA_StartupMode == SOLRITRA_Mode.Control_Only) {
                                SOLRITRADeskTopSideBar.SOLRITRAControlForm.Invoke(SOLRITRADeskTopSideBar.SOLRITRAControlForm.AutomaticSaveDel);
                                // Returns focus to the control form after saving.
                                SOLRITRADeskTopSideBar.SOLRITRAControlForm.Focus();
                            }

                        }

                    } catch (Exception) 
                    {
                    }
                    SavingInProgress = false;
            }
        }
    }
}
