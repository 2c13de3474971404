using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace TALTEREX
{
    /// <summary>
    /// Main window of the Full and Desktop editions: an MDI container that owns every child
    /// window (created once, hidden while not shown), the toolbar, the side bar and the status
    /// strip. Code anywhere reaches it through Program.ParentForm.
    /// </summary>
    public partial class MDIParent1 : Form
    {
        #region Child windows

        public CScanForm ChildForm_CScanForm;
        public AScanForm ChildForm_AScanForm;
        public CScanSettings_Form ChildForm_CScanSettings_Form;
        public ColourForm ChildForm_ColourForm;
        public Joystick_Control_Form ChildForm_Joystick_Control_Form;
        public DiagnosticForm ChildForm_DiagnosticForm;
        public UTSettingsForm ChildForm_UTSettingsForm;
        public InspectionDetailsForm ChildForm_InspectionDetails;
        public VideoForm ChildForm_VideoForm;

        /// <summary>
        /// Window IDs, also the index of each window in the Windows menu. CommonWindows holds the
        /// matching attributes.
        /// </summary>
        private const int Window_CScan = 0;
        private const int Window_AScan = 1;
        private const int Window_CScanSettings = 2;
        private const int Window_UTSettings = 3;
        private const int Window_Colour = 4;
        private const int Window_Video = 5;
        private const int Window_Diagnostic = 6;
        private const int Window_Joystick = 7;
        private const int Window_InspectionDetails = 8;
        private const int NumberOfWindows = 9;

        /// <summary>
        /// One window-state store shared by all child windows, so that saving one window's state
        /// keeps the rows the others saved.
        /// </summary>
        private SavePreferences WindowStates = new SavePreferences();

        #endregion

        #region Delegates

        public delegate void ButtonRepeatDelegate();
        public delegate void StringDelegate(string Text);
        public delegate void CursorDelegate(Cursor NewCursor);

        /// <summary>
        /// The action a held-down button repeats (see ButtonRepeat). Only stored here.
        /// </summary>
        public ButtonRepeatDelegate ButtonRepeat;
        /// <summary>
        /// Polls the devices and shows their state in the status strip.
        /// </summary>
        public MethodInvoker StatusDel;
        public MethodInvoker AutomaticSaveDel;
        public MethodInvoker EnableAllFormsDelegate;
        /// <summary>
        /// Shows the current file in the window title ("" clears it).
        /// </summary>
        public StringDelegate ParentText1;
        /// <summary>
        /// Shows text in the side bar's information box.
        /// </summary>
        public StringDelegate TextBoxInfo;
        public CursorDelegate CursorDelegateParent;

        #endregion

        public MDIParent1()
        {
            // The child windows reach this window through Program.ParentForm while they are being
            // created, so it is set before any of them.
            Program.ParentForm = this;

            InitializeComponent();

            if (Common.ApplicationName == "")
            {
                Common.ApplicationName = typeof(MDIParent1).Assembly.GetName().Name;
            }
            Text = Common.ApplicationName;

            StatusDel = new MethodInvoker(CheckDeviceStatus);
            AutomaticSaveDel = new MethodInvoker(AutomaticSave);
            EnableAllFormsDelegate = new MethodInvoker(EnableAllForms);
            ParentText1 = new StringDelegate(SetParentText);
            TextBoxInfo = new StringDelegate(SetTextBoxInfo);
            CursorDelegateParent = new CursorDelegate(SetParentCursor);

            InitialiseScanConfigurations();
            InitialiseWindowAttributes();
            WindowStates.LoadState();

            // The UT settings window comes before the C-scan window, whose 2-D view subscribes to
            // its settings; the C-scan window comes before the C-scan settings, which refresh it.
            CreateChildForm(Window_UTSettings);
            CreateChildForm(Window_CScan);
            CreateChildForm(Window_CScanSettings);
            CreateChildForm(Window_AScan);
            CreateChildForm(Window_Colour);
            CreateChildForm(Window_Video);
            CreateChildForm(Window_Diagnostic);
            CreateChildForm(Window_Joystick);
            CreateChildForm(Window_InspectionDetails);

            if (SoftwareMode.SOLRITRA_StartupMode == SOLRITRA_Mode.Desktop_Edition)
            {
                // Desktop Edition works on saved scans only: no camera, crawler or device status.
                videoWindowToolStripMenuItem.Visible = false;
                joystickWindowToolStripMenuItem.Visible = false;
                diagnosticWindowToolStripMenuItem.Visible = false;
                toolStripStatusLabel_SOLRITRA.Visible = false;
                toolStripStatusLabel_ControlBox.Visible = false;
                toolStripStatusLabel_USB.Visible = false;
                toolStripStatusLabel_UT.Visible = false;
            }

            ShowUnits();
            ShowDeviceStatus();
        }

        #region Start-up and shut-down

        /// <summary>
        /// Fills the scan configurations that no settings file has given values yet, with the
        /// defaults Common starts with. SaveDefaultSettings.LoadSettings (run after this window is
        /// created) replaces them with the saved ones.
        /// </summary>
        private void InitialiseScanConfigurations()
        {
            for (int i = 0; i < Common.SOLRITRAScanConfig.Length; i++)
            {
                if (Common.SOLRITRAScanConfig[i].ScanHeadFrequency == 0)
                {
                    if (i < Enum.GetValues(typeof(Common.SOLRITRAScanType)).Length)
                    {
                        Common.SOLRITRAScanConfig[i].ScanType = (Common.SOLRITRAScanType)i;
                    }
                    Common.SOLRITRAScanConfig[i].Motor_High_speed_value = Common.Motor_High_speed_value_Default;
                    Common.SOLRITRAScanConfig[i].Motor_Low_speed_value = Common.Motor_Low_speed_value_Default;
                    Common.SOLRITRAScanConfig[i].ScanHeadFrequency = Common.ScanHeadFrequency;
                    Common.SOLRITRAScanConfig[i].TimingOffset = Common.TimingOffset;
                }
            }
        }

        /// <summary>
        /// Sets the attributes of every child window: the name its state is saved under, its ID,
        /// type, default size, cascade offset and whether it shows when no layout says otherwise.
        /// </summary>
        private void InitialiseWindowAttributes()
        {
            bool FullEdition = SoftwareMode.SOLRITRA_StartupMode != SOLRITRA_Mode.Desktop_Edition;

            SetWindowAttributes(ref CommonWindows.CScan_Attributes, "CScan", Window_CScan, typeof(CScanForm), 800, 600, true);
            SetWindowAttributes(ref CommonWindows.AScan_Attributes, "AScan", Window_AScan, typeof(AScanForm), 500, 300, true);
            SetWindowAttributes(ref CommonWindows.CScanSettings_Attributes, "CScanSettings", Window_CScanSettings, typeof(CScanSettings_Form), 300, 380, true);
            SetWindowAttributes(ref CommonWindows.UTSettings_Attributes, "UTSettings", Window_UTSettings, typeof(UTSettingsForm), 452, 278, true);
            SetWindowAttributes(ref CommonWindows.Colour_Attributes, "Colour", Window_Colour, typeof(ColourForm), 250, 400, true);
            SetWindowAttributes(ref CommonWindows.Video_Attributes, "Video", Window_Video, typeof(VideoForm), 320, 240, false);
            SetWindowAttributes(ref CommonWindows.Diagnostic_Attributes, "Diagnostic", Window_Diagnostic, typeof(DiagnosticForm), 400, 300, false);
            SetWindowAttributes(ref CommonWindows.Joystick_Attributes, "Joystick", Window_Joystick, typeof(Joystick_Control_Form), 250, 300, FullEdition);
            SetWindowAttributes(ref CommonWindows.InspectionDetails_Attributes, "InspectionDetails", Window_InspectionDetails, typeof(InspectionDetailsForm), 400, 500, false);
        }

        private static void SetWindowAttributes(ref CommonWindows.WindowAttributes Attrib, string Name, int ID, Type ThisType, int DefaultWidth, int DefaultHeight, bool Visible)
        {
            Attrib.Name = Name;
            Attrib.ID = ID;
            Attrib.ThisType = ThisType;
            Attrib.DefaultWidth = DefaultWidth;
            Attrib.DefaultHeight = DefaultHeight;
            Attrib.InitialWindowOffset = 0.03f * ID;
            Attrib.Visible = Visible;
        }

        /// <summary>
        /// The shared attributes of a window, by ID.
        /// </summary>
        private static ref CommonWindows.WindowAttributes AttributesByID(int ID)
        {
            switch (ID)
            {
                case Window_CScan: return ref CommonWindows.CScan_Attributes;
                case Window_AScan: return ref CommonWindows.AScan_Attributes;
                case Window_CScanSettings: return ref CommonWindows.CScanSettings_Attributes;
                case Window_UTSettings: return ref CommonWindows.UTSettings_Attributes;
                case Window_Colour: return ref CommonWindows.Colour_Attributes;
                case Window_Video: return ref CommonWindows.Video_Attributes;
                case Window_Diagnostic: return ref CommonWindows.Diagnostic_Attributes;
                case Window_Joystick: return ref CommonWindows.Joystick_Attributes;
                case Window_InspectionDetails: return ref CommonWindows.InspectionDetails_Attributes;
                default: throw new ArgumentOutOfRangeException("ID");
            }
        }

        /// <summary>
        /// The child window with this ID, or null if it has not been created.
        /// </summary>
        private BaseChildForm ChildFormByID(int ID)
        {
            switch (ID)
            {
                case Window_CScan: return ChildForm_CScanForm;
                case Window_AScan: return ChildForm_AScanForm;
                case Window_CScanSettings: return ChildForm_CScanSettings_Form;
                case Window_UTSettings: return ChildForm_UTSettingsForm;
                case Window_Colour: return ChildForm_ColourForm;
                case Window_Video: return ChildForm_VideoForm;
                case Window_Diagnostic: return ChildForm_DiagnosticForm;
                case Window_Joystick: return ChildForm_Joystick_Control_Form;
                case Window_InspectionDetails: return ChildForm_InspectionDetails;
                default: return null;
            }
        }

        /// <summary>
        /// Creates the child window with this ID, hidden, as a child of this window.
        /// </summary>
        private BaseChildForm CreateChildForm(int ID)
        {
            BaseChildForm Form;
            switch (ID)
            {
                case Window_CScan: Form = ChildForm_CScanForm = new CScanForm(); break;
                case Window_AScan: Form = ChildForm_AScanForm = new AScanForm(); break;
                case Window_CScanSettings: Form = ChildForm_CScanSettings_Form = new CScanSettings_Form(); break;
                case Window_UTSettings: Form = ChildForm_UTSettingsForm = new UTSettingsForm(); break;
                case Window_Colour: Form = ChildForm_ColourForm = new ColourForm(); break;
                case Window_Video: Form = ChildForm_VideoForm = new VideoForm(); break;
                case Window_Diagnostic: Form = ChildForm_DiagnosticForm = new DiagnosticForm(); break;
                case Window_Joystick: Form = ChildForm_Joystick_Control_Form = new Joystick_Control_Form(); break;
                case Window_InspectionDetails: Form = ChildForm_InspectionDetails = new InspectionDetailsForm(); break;
                default: throw new ArgumentOutOfRangeException("ID");
            }

            Form.MdiParent = this;
            Form.Visible = false;
            Form.Attributes = AttributesByID(ID);
            Form.WindowID = ID;
            Form.ApplicationState = WindowStates;
            Form.CloseFormEvent += new BaseChildForm.CloseFormHandler(ChildForm_CloseFormEvent);
            return Form;
        }

        /// <summary>
        /// Places and shows the child windows once this window has its final size.
        /// </summary>
        private void MDIParent1_Shown(object sender, EventArgs e)
        {
            LoadWindowLayout(WindowStates);
            // The windows are set up: the C-scan may now show the A-scan under a point.
            Common.SetingUpWindows = false;

            // Program.AutomaticSave does nothing until the application reports itself initialised.
            Common.ApplicationInitialised = true;
        }

        private void MDIParent1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the status poll and automatic save, and tells running animations to stop.
            Common.ApplicationExiting = true;

            try
            {
                AutomaticSave();
                SaveWindowLayout(WindowStates);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// F8 calibrates and F11 starts or stops a scan, from any window, while hot keys are on.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (Common.HotKeys_Enabled && ChildForm_CScanForm != null)
            {
                if (keyData == Keys.F8)
                {
                    ChildForm_CScanForm.button9.PerformClick();
                    return true;
                }
                if (keyData == Keys.F11)
                {
                    ChildForm_CScanForm.button1.PerformClick();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region Window layouts

        /// <summary>
        /// Places every child window as the layout says and shows the ones it marks visible.
        /// Windows the layout has no row for keep their default place and visibility.
        /// </summary>
        private void LoadWindowLayout(SavePreferences Layout)
        {
            Common.LoadingWindowStates = true;
            try
            {
                for (int ID = 0; ID < NumberOfWindows; ID++)
                {
                    BaseChildForm Form = ChildFormByID(ID);
                    if (Form == null)
                    {
                        continue;
                    }

                    if (Form.WindowRatio_WidthRatio <= 0)
                    {
                        SetDefaultWindowPosition(Form, AttributesByID(ID));
                    }
                    // Reads the saved ratios and visibility only; they are applied below.
                    Layout.LoadWindowState(ref AttributesByID(ID), Form, this, true);

                    if ((ID == Window_Video || ID == Window_Joystick || ID == Window_Diagnostic)
                        && SoftwareMode.SOLRITRA_StartupMode == SOLRITRA_Mode.Desktop_Edition)
                    {
                        AttributesByID(ID).Visible = false;
                    }

                    Form.LoadWindowPositionByRatios();
                    Form.Attributes = AttributesByID(ID);
                    Form.Visible = AttributesByID(ID).Visible;
                }
                if (ChildForm_CScanForm != null && ChildForm_CScanForm.Visible)
                {
                    ChildForm_CScanForm.SendToBack();
                }
            }
            finally
            {
                Common.LoadingWindowStates = false;
            }
        }

        /// <summary>
        /// Gives a window that has no ratios yet its default size, cascaded by its offset.
        /// </summary>
        private void SetDefaultWindowPosition(BaseChildForm Form, CommonWindows.WindowAttributes Attrib)
        {
            Control Client = Form.Parent;
            if (Client == null)
            {
                return;
            }

            Form.Size = new Size(Math.Min(Attrib.DefaultWidth, Client.ClientSize.Width), Math.Min(Attrib.DefaultHeight, Client.ClientSize.Height));
            Form.Location = new Point((int)(Client.ClientSize.Width * Attrib.InitialWindowOffset), (int)(Client.ClientSize.Height * Attrib.InitialWindowOffset));
            Form.SaveWindowRatios();
        }

        /// <summary>
        /// Saves the place and visibility of every child window in the layout.
        /// </summary>
        private void SaveWindowLayout(SavePreferences Layout)
        {
            for (int ID = 0; ID < NumberOfWindows; ID++)
            {
                BaseChildForm Form = ChildFormByID(ID);
                if (Form == null || Form.IsDisposed)
                {
                    continue;
                }

                AttributesByID(ID).Visible = Form.Visible;
                if (Form.Visible)
                {
                    Form.SaveWindowRatios();
                }
                Layout.SaveWindowState(Form, AttributesByID(ID));
            }
        }

        private void toolStripSavePreferences_Click(object sender, EventArgs e)
        {
            SavePreferences Layout = new SavePreferences();
            string FileName = Layout.SaveFileDialogBoxShow("Window layout (*" + Common.ApplicationStatePreference + ")|*" + Common.ApplicationStatePreference, Common.DefaultDirectory_WindowLayouts, "");
            if (FileName == "")
            {
                return;
            }

            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }
            Layout.FileName = FileName;
            SaveWindowLayout(Layout);
        }

        /// <summary>
        /// Lists the saved window layouts.
        /// </summary>
        private void toolStripSelectApplicationState_DropDownOpening(object sender, EventArgs e)
        {
            toolStripSelectApplicationState.DropDownItems.Clear();
            if (Directory.Exists(Common.DefaultDirectory_WindowLayouts))
            {
                foreach (string FileName in Directory.GetFiles(Common.DefaultDirectory_WindowLayouts, "*" + Common.ApplicationStatePreference))
                {
                    ToolStripItem Item = toolStripSelectApplicationState.DropDownItems.Add(Path.GetFileNameWithoutExtension(FileName));
                    Item.Tag = FileName;
                }
            }
            if (toolStripSelectApplicationState.DropDownItems.Count == 0)
            {
                toolStripSelectApplicationState.DropDownItems.Add("(no saved layouts)").Enabled = false;
            }
        }

        /// <summary>
        /// Applies the chosen window layout.
        /// </summary>
        private void toolStripSelectApplicationState_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string FileName = e.ClickedItem.Tag as string;
            if (FileName == null)
            {
                return;
            }

            SavePreferences Layout = new SavePreferences();
            Layout.FileName = FileName;
            if (Layout.LoadState())
            {
                LoadWindowLayout(Layout);
            }
        }

        #endregion

        #region Child window handling

        /// <summary>
        /// Returns the child window the attributes name, creating it if it does not exist; with
        /// ShowForm it is also placed by its ratios and shown in front.
        /// </summary>
        public void OpenForm2(CommonWindows.WindowAttributes Attrib, bool ShowForm, out BaseChildForm Form)
        {
            Form = ChildFormByID(Attrib.ID);
            if (Form == null || Form.IsDisposed)
            {
                Form = CreateChildForm(Attrib.ID);
            }

            if (ShowForm)
            {
                if (Form.WindowRatio_WidthRatio <= 0)
                {
                    SetDefaultWindowPosition(Form, AttributesByID(Attrib.ID));
                }
                Form.LoadWindowPositionByRatios();
                AttributesByID(Attrib.ID).Visible = true;
                Form.Attributes = AttributesByID(Attrib.ID);
                Form.Visible = true;
                Form.BringToFront();
            }
        }

        public void OpenAScanWindow()
        {
            BaseChildForm Form;
            OpenForm2(CommonWindows.AScan_Attributes, true, out Form);
        }

        /// <summary>
        /// A child window was closed with its close button: it is now hidden, and that is saved.
        /// </summary>
        private void ChildForm_CloseFormEvent(object sender, int ID)
        {
            BaseChildForm Form = ChildFormByID(ID);
            if (Form == null)
            {
                return;
            }

            AttributesByID(ID).Visible = false;
            Form.Attributes = AttributesByID(ID);
            WindowStates.SaveWindowState(Form, AttributesByID(ID));
        }

        /// <summary>
        /// Ticks the windows that are shown.
        /// </summary>
        private void toolStripWindows_DropDownOpening(object sender, EventArgs e)
        {
            for (int ID = 0; ID < NumberOfWindows; ID++)
            {
                BaseChildForm Form = ChildFormByID(ID);
                ((ToolStripMenuItem)toolStripWindows.DropDownItems[ID]).Checked = Form != null && !Form.IsDisposed && Form.Visible;
            }
            lockWindowsToolStripMenuItem.Checked = CommonWindows.LockWindows;
        }

        /// <summary>
        /// Shows a hidden child window or hides a shown one.
        /// </summary>
        private void WindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int ID = toolStripWindows.DropDownItems.IndexOf((ToolStripItem)sender);
            BaseChildForm Form = ChildFormByID(ID);

            if (Form != null && !Form.IsDisposed && Form.Visible)
            {
                Form.Visible = false;
                AttributesByID(ID).Visible = false;
                Form.Attributes = AttributesByID(ID);
            }
            else
            {
                OpenForm2(AttributesByID(ID), true, out Form);
            }
        }

        /// <summary>
        /// Locks or unlocks the size and place of all child windows.
        /// </summary>
        private void lockWindowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CommonWindows.LockWindows = !CommonWindows.LockWindows;
            for (int ID = 0; ID < NumberOfWindows; ID++)
            {
                BaseChildForm Form = ChildFormByID(ID);
                if (Form != null && !Form.IsDisposed)
                {
                    Form.BaseChildForm_HideBordersEvent(this);
                }
            }
        }

        /// <summary>
        /// Enables or disables the child windows whose settings must not change during a scan.
        /// </summary>
        /// <param name="EnableSettingForms">UT settings, C-scan settings, diagnostic and inspection details.</param>
        /// <param name="EnableAScanForm">The A-scan window and its gates.</param>
        public void CScan_EnableDisableForms(bool EnableSettingForms, bool EnableAScanForm)
        {
            if (ChildForm_UTSettingsForm != null)
            {
                ChildForm_UTSettingsForm.Enabled = EnableSettingForms;
            }
            if (ChildForm_CScanSettings_Form != null)
            {
                ChildForm_CScanSettings_Form.cScanControls1.Enabled = EnableSettingForms;
            }
            if (ChildForm_DiagnosticForm != null)
            {
                ChildForm_DiagnosticForm.Enabled = EnableSettingForms;
            }
            if (ChildForm_InspectionDetails != null)
            {
                ChildForm_InspectionDetails.Enabled = EnableSettingForms;
            }
            if (ChildForm_AScanForm != null)
            {
                ChildForm_AScanForm.Enabled = EnableAScanForm;
            }
        }

        public void DisableFormsDuringScan()
        {
            CScan_EnableDisableForms(false, false);
        }

        public void DisableAllForms()
        {
            SetAllFormsEnabled(false);
        }

        public void EnableAllForms()
        {
            SetAllFormsEnabled(true);
        }

        /// <summary>
        /// Enables or disables every child window, the toolbar and the side bar.
        /// </summary>
        private void SetAllFormsEnabled(bool Enabled)
        {
            for (int ID = 0; ID < NumberOfWindows; ID++)
            {
                BaseChildForm Form = ChildFormByID(ID);
                if (Form != null && !Form.IsDisposed)
                {
                    Form.Enabled = Enabled;
                }
            }
            if (ChildForm_CScanSettings_Form != null)
            {
                ChildForm_CScanSettings_Form.cScanControls1.Enabled = Enabled;
            }
            toolStrip.Enabled = Enabled;
            panel1.Enabled = Enabled;
        }

        /// <summary>
        /// Shows every child window's values again, e.g. after the units changed.
        /// </summary>
        public void RefreshAll()
        {
            if (ChildForm_CScanSettings_Form != null)
            {
                ChildForm_CScanSettings_Form.cScanControls1.ResetTextBoxValues();
            }
            if (ChildForm_UTSettingsForm != null)
            {
                ChildForm_UTSettingsForm.uT_Settings1.ResetSettings();
            }
            if (ChildForm_AScanForm != null)
            {
                ChildForm_AScanForm.ResetSettings();
            }
            if (ChildForm_ColourForm != null)
            {
                ChildForm_ColourForm.colourPanel1.UpdateMinMaxStep();
                ChildForm_ColourForm.colourPanel1.RefreshDrawing();
            }
            if (ChildForm_CScanForm != null && ChildForm_CScanForm.IsHandleCreated)
            {
                ChildForm_CScanForm.Refresh_Full(true, true, false);
            }
        }

        #endregion

        #region Units

        public void ToggleMetric()
        {
            Common.MeasurmentDisplayType = Common.Measurment.Millimeters;
            Common.MeasurmentCurrentString = Common.MMString;
            ShowUnits();
            if (ChildForm_CScanForm != null)
            {
                ChildForm_CScanForm.SetMetricLabel();
            }
            if (ChildForm_UTSettingsForm != null)
            {
                ChildForm_UTSettingsForm.uT_Settings1.ToggleSamplingRateMMorInches();
            }
        }

        public void ToggleImperial()
        {
            Common.MeasurmentDisplayType = Common.Measurment.Inches;
            Common.MeasurmentCurrentString = Common.InchString;
            ShowUnits();
            if (ChildForm_CScanForm != null)
            {
                ChildForm_CScanForm.SetImperialLabel();
            }
            if (ChildForm_UTSettingsForm != null)
            {
                ChildForm_UTSettingsForm.uT_Settings1.ToggleSamplingRateMMorInches();
            }
        }

        private void ShowUnits()
        {
            toolStripMetric.Checked = Common.MeasurmentDisplayType == Common.Measurment.Millimeters;
            toolStripImperial.Checked = Common.MeasurmentDisplayType == Common.Measurment.Inches;
        }

        private void toolStripMetric_Click(object sender, EventArgs e)
        {
            ToggleMetric();
            RefreshAll();
        }

        private void toolStripImperial_Click(object sender, EventArgs e)
        {
            ToggleImperial();
            RefreshAll();
        }

        #endregion

        #region Delegate bodies

        /// <summary>
        /// Title: the application name, followed by the current file if there is one.
        /// </summary>
        private void SetParentText(string FileName)
        {
            if (String.IsNullOrEmpty(FileName))
            {
                Text = Common.ApplicationName;
            }
            else
            {
                Text = Common.ApplicationName + " - " + Path.GetFileName(FileName);
            }
        }

        private void SetTextBoxInfo(string Info)
        {
            toolStripTextBoxInfo.Text = Info;
        }

        /// <summary>
        /// Sets the cursor of this window, which its child windows take on.
        /// </summary>
        private void SetParentCursor(Cursor NewCursor)
        {
            Cursor = NewCursor;
            Cursor.Current = NewCursor;
        }

        /// <summary>
        /// Polls the crawler and its control box and shows their state. Skipped while the crawler
        /// is in use, data is being captured or in Desktop Edition; CheckingDeviceExistence is set
        /// for the time of the poll only.
        /// </summary>
        private void CheckDeviceStatus()
        {
            if (SoftwareMode.SOLRITRA_StartupMode != SOLRITRA_Mode.Desktop_Edition
                && !Common.RMSinUSE && !Common.GetDataFlag && !Common.DoScan)
            {
                Common.CheckingDeviceExistence = true;
                try
                {
                    Common.USB_Available = Common.CommsOpen == 1;

                    int Version = -1;
                    if (Common.USB_Available)
                    {
                        CommonDevices.RMScrawler.GetVersion(out Version);
                    }
                    Common.SOLRITRA_Available = Version >= 0;
                }
                catch (Exception)
                {
                    Common.SOLRITRA_Available = false;
                }
                finally
                {
                    Common.CheckingDeviceExistence = false;
                }
            }
            ShowDeviceStatus();
        }

        /// <summary>
        /// Shows the *_Available flags in the status strip with the Common.Check_* texts.
        /// </summary>
        private void ShowDeviceStatus()
        {
            Common.Check_ControlBox_CurrentStatus = Common.USB_Available ? Common.Check_FoundControlBox : Common.Check_NoControlBox;
            if (Common.SOLRITRA_Available)
            {
                Common.Check_SOLRITRA_CurrentStatus = Common.Check_FoundSOLRITRA;
            }
            else if (Common.USB_Available)
            {
                // The box answers but the crawler behind it does not: its power is cut.
                Common.Check_SOLRITRA_CurrentStatus = Common.Check_NoSOLRITRA + " - " + Common.Check_EmergencyStop;
            }
            else
            {
                Common.Check_SOLRITRA_CurrentStatus = Common.Check_NoSOLRITRA;
            }

            toolStripStatusLabel_SOLRITRA.Text = Common.Check_SOLRITRA_CurrentStatus;
            toolStripStatusLabel_ControlBox.Text = Common.Check_ControlBox_CurrentStatus;
            toolStripStatusLabel_USB.Text = Common.USB_Available ? Common.Check_FoundUSB : Common.Check_NoUSB;

            if (!Common.UT_Available)
            {
                toolStripStatusLabel_UT.Text = Common.Check_NoUT;
                toolStripStatusLabel_UT.ToolTipText = Common.String_UT_Unavailable;
            }
            else
            {
                toolStripStatusLabel_UT.Text = Common.UT_Clock_Available ? Common.Check_FoundUT : Common.Check_FoundUT_NoPower;
                toolStripStatusLabel_UT.ToolTipText = "";
            }

            toolStripStatusLabel_SOLRITRA.ForeColor = Common.SOLRITRA_Available ? SystemColors.ControlText : Color.Red;
            toolStripStatusLabel_ControlBox.ForeColor = Common.USB_Available ? SystemColors.ControlText : Color.Red;
            toolStripStatusLabel_USB.ForeColor = Common.USB_Available ? SystemColors.ControlText : Color.Red;
            toolStripStatusLabel_UT.ForeColor = Common.UT_Available && Common.UT_Clock_Available ? SystemColors.ControlText : Color.Red;
        }

        /// <summary>
        /// Writes the automatic-save set: the default settings, the A-scan (UT) settings, the
        /// gates, the colours and the C-scan settings.
        /// </summary>
        public void AutomaticSave()
        {
            new SaveDefaultSettings().SaveSettings();
            SaveAScanSettings AScanSettings = new SaveAScanSettings();
            AScanSettings.FileName = Common.AutoSave_AScanSettings;
            AScanSettings.SaveAScanSettingsByFilename(Common.AutoSave_AScanSettings);
            new SaveGateSettings().SerializeGateSettings(Common.AutoSave_GateSettings);
            new SaveColourSettings().Save(Common.AutoSave_ColourSettings);
            TALTEREX.SaveCScan CScanSettings = new TALTEREX.SaveCScan();
            CScanSettings.FileName = Common.AutoSave_CScanSettings;
            CScanSettings.SaveCScanSettingsOnly(Common.AutoSave_CScanSettings, false);
        }

        #endregion

        #region Scan files and settings

        public void LoadCScan()
        {
            new TALTEREX.SaveCScan().LoadCScanState();
        }

        public void SaveCScan()
        {
            new TALTEREX.SaveCScan().SaveCScanState(Common.CScanProjectName);
        }

        /// <summary>
        /// Makes this scan configuration (speeds, scan-head frequency and timing) the one in use.
        /// </summary>
        /// <param name="ApplyToDevice">Also set the crawler's timer period for it.</param>
        public void SOLRITRAScanConfiguration_Update(Common.SOLRITRAScanType ScanType, bool ApplyToDevice)
        {
            Common.SOLRITRAScanConfiguration Config = Common.SOLRITRAScanConfig[(int)ScanType];

            Common.SOLRITRACurrentScanConfigToUse = ScanType;
            Common.Motor_High_speed_value = Config.Motor_High_speed_value;
            Common.Motor_Low_speed_value = Config.Motor_Low_speed_value;
            Common.ScanHeadFrequency = Config.ScanHeadFrequency;
            Common.TimingOffset = Config.TimingOffset;

            if (ApplyToDevice)
            {
                CommonDevices.SOLRITRAProcedures.SetTimerPeriod(ScanType);
            }
        }

        private void exportCScanToCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new TALTEREX.SaveCScan().SaveToCSV();
        }

        private void saveUTSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveAScanSettings().SaveAScanSettingsDialog();
        }

        private void loadUTSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveAScanSettings().LoadAScanSettingsStateDialog();
        }

        private void saveGateSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveGateSettings().SaveDialogSettings();
        }

        private void loadGateSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveGateSettings().LoadDialogSettings();
        }

        private void saveInspectionDetailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveInspectionDetails().SaveDialogSettings();
        }

        private void loadInspectionDetailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveInspectionDetails().LoadDialogSettings();
        }

        private void saveColourPaletteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChildForm_ColourForm.colourPanel1.SaveColours();
        }

        private void loadColourPaletteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChildForm_ColourForm.colourPanel1.LoadColours();
        }

        #endregion

        #region Screenshots

        private void screenShotCScanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveScreenShot().SaveScreenShotCScan();
        }

        private void screenShotCScanTextureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveScreenShot().SaveTextureCScan();
        }

        private void screenShotCScan3DToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveScreenShot().SaveScreenShotCScan3D();
        }

        private void screenShotAScanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveScreenShot().SaveScreenShotAScan();
        }

        private void screenShotCScanAndAScanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveScreenShot().SaveScreenShotCScanAndAScan();
        }

        private void screenShotColourPaletteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SaveScreenShot().SaveScreenShotColourPalette();
        }

        #endregion

        private void toolStripAbout_Click(object sender, EventArgs e)
        {
            using (Forms.AboutBox About = new Forms.AboutBox(true))
            {
                About.ShowDialog(this);
            }
        }
    }
}
