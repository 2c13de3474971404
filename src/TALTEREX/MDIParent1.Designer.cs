namespace TALTEREX
{
    partial class MDIParent1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        private void InitializeComponent()
        {
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripFile = new System.Windows.Forms.ToolStripDropDownButton();
            this.exportCScanToCSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveUTSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadUTSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveGateSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadGateSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveInspectionDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadInspectionDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveColourPaletteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadColourPaletteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripScreenShot = new System.Windows.Forms.ToolStripDropDownButton();
            this.screenShotCScanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.screenShotCScanTextureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.screenShotCScan3DToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.screenShotAScanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.screenShotCScanAndAScanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.screenShotColourPaletteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripWindows = new System.Windows.Forms.ToolStripDropDownButton();
            this.cScanWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aScanWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cScanSettingsWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uTSettingsWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colourWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.videoWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.diagnosticWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.joystickWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inspectionDetailsWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.lockWindowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSavePreferences = new System.Windows.Forms.ToolStripButton();
            this.toolStripSelectApplicationState = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMetric = new System.Windows.Forms.ToolStripButton();
            this.toolStripImperial = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripAbout = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStripTextBoxInfo = new System.Windows.Forms.TextBox();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_Info = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_SOLRITRA = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_ControlBox = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_USB = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_UT = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip.SuspendLayout();
            this.panel1.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripFile,
            this.toolStripScreenShot,
            this.toolStripWindows,
            this.toolStripSavePreferences,
            this.toolStripSelectApplicationState,
            this.toolStripSeparator4,
            this.toolStripMetric,
            this.toolStripImperial,
            this.toolStripSeparator5,
            this.toolStripAbout});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(1024, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // toolStripFile
            // 
            this.toolStripFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportCScanToCSVToolStripMenuItem,
            this.toolStripSeparator1,
            this.saveUTSettingsToolStripMenuItem,
            this.loadUTSettingsToolStripMenuItem,
            this.saveGateSettingsToolStripMenuItem,
            this.loadGateSettingsToolStripMenuItem,
            this.saveInspectionDetailsToolStripMenuItem,
            this.loadInspectionDetailsToolStripMenuItem,
            this.saveColourPaletteToolStripMenuItem,
            this.loadColourPaletteToolStripMenuItem});
            this.toolStripFile.Name = "toolStripFile";
            this.toolStripFile.Text = "File";
            // 
            // exportCScanToCSVToolStripMenuItem
            // 
            this.exportCScanToCSVToolStripMenuItem.Name = "exportCScanToCSVToolStripMenuItem";
            this.exportCScanToCSVToolStripMenuItem.Text = "Export C-Scan layer to CSV...";
            this.exportCScanToCSVToolStripMenuItem.Click += new System.EventHandler(this.exportCScanToCSVToolStripMenuItem_Click);
            // 
            // saveUTSettingsToolStripMenuItem
            // 
            this.saveUTSettingsToolStripMenuItem.Name = "saveUTSettingsToolStripMenuItem";
            this.saveUTSettingsToolStripMenuItem.Text = "Save UT settings...";
            this.saveUTSettingsToolStripMenuItem.Click += new System.EventHandler(this.saveUTSettingsToolStripMenuItem_Click);
            // 
            // loadUTSettingsToolStripMenuItem
            // 
            this.loadUTSettingsToolStripMenuItem.Name = "loadUTSettingsToolStripMenuItem";
            this.loadUTSettingsToolStripMenuItem.Text = "Load UT settings...";
            this.loadUTSettingsToolStripMenuItem.Click += new System.EventHandler(this.loadUTSettingsToolStripMenuItem_Click);
            // 
            // saveGateSettingsToolStripMenuItem
            // 
            this.saveGateSettingsToolStripMenuItem.Name = "saveGateSettingsToolStripMenuItem";
            this.saveGateSettingsToolStripMenuItem.Text = "Save gate settings...";
            this.saveGateSettingsToolStripMenuItem.Click += new System.EventHandler(this.saveGateSettingsToolStripMenuItem_Click);
            // 
            // loadGateSettingsToolStripMenuItem
            // 
            this.loadGateSettingsToolStripMenuItem.Name = "loadGateSettingsToolStripMenuItem";
            this.loadGateSettingsToolStripMenuItem.Text = "Load gate settings...";
            this.loadGateSettingsToolStripMenuItem.Click += new System.EventHandler(this.loadGateSettingsToolStripMenuItem_Click);
            // 
            // saveInspectionDetailsToolStripMenuItem
            // 
            this.saveInspectionDetailsToolStripMenuItem.Name = "saveInspectionDetailsToolStripMenuItem";
            this.saveInspectionDetailsToolStripMenuItem.Text = "Save inspection details...";
            this.saveInspectionDetailsToolStripMenuItem.Click += new System.EventHandler(this.saveInspectionDetailsToolStripMenuItem_Click);
            // 
            // loadInspectionDetailsToolStripMenuItem
            // 
            this.loadInspectionDetailsToolStripMenuItem.Name = "loadInspectionDetailsToolStripMenuItem";
            this.loadInspectionDetailsToolStripMenuItem.Text = "Load inspection details...";
            this.loadInspectionDetailsToolStripMenuItem.Click += new System.EventHandler(this.loadInspectionDetailsToolStripMenuItem_Click);
            // 
            // saveColourPaletteToolStripMenuItem
            // 
            this.saveColourPaletteToolStripMenuItem.Name = "saveColourPaletteToolStripMenuItem";
            this.saveColourPaletteToolStripMenuItem.Text = "Save colour palette...";
            this.saveColourPaletteToolStripMenuItem.Click += new System.EventHandler(this.saveColourPaletteToolStripMenuItem_Click);
            // 
            // loadColourPaletteToolStripMenuItem
            // 
            this.loadColourPaletteToolStripMenuItem.Name = "loadColourPaletteToolStripMenuItem";
            this.loadColourPaletteToolStripMenuItem.Text = "Load colour palette...";
            this.loadColourPaletteToolStripMenuItem.Click += new System.EventHandler(this.loadColourPaletteToolStripMenuItem_Click);
            // 
            // toolStripScreenShot
            // 
            this.toolStripScreenShot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripScreenShot.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.screenShotCScanToolStripMenuItem,
            this.screenShotCScanTextureToolStripMenuItem,
            this.screenShotCScan3DToolStripMenuItem,
            this.screenShotAScanToolStripMenuItem,
            this.screenShotCScanAndAScanToolStripMenuItem,
            this.screenShotColourPaletteToolStripMenuItem});
            this.toolStripScreenShot.Name = "toolStripScreenShot";
            this.toolStripScreenShot.Text = "Screenshot";
            // 
            // screenShotCScanToolStripMenuItem
            // 
            this.screenShotCScanToolStripMenuItem.Name = "screenShotCScanToolStripMenuItem";
            this.screenShotCScanToolStripMenuItem.Text = "2D C-Scan view...";
            this.screenShotCScanToolStripMenuItem.Click += new System.EventHandler(this.screenShotCScanToolStripMenuItem_Click);
            // 
            // screenShotCScanTextureToolStripMenuItem
            // 
            this.screenShotCScanTextureToolStripMenuItem.Name = "screenShotCScanTextureToolStripMenuItem";
            this.screenShotCScanTextureToolStripMenuItem.Text = "Full C-Scan map...";
            this.screenShotCScanTextureToolStripMenuItem.Click += new System.EventHandler(this.screenShotCScanTextureToolStripMenuItem_Click);
            // 
            // screenShotCScan3DToolStripMenuItem
            // 
            this.screenShotCScan3DToolStripMenuItem.Name = "screenShotCScan3DToolStripMenuItem";
            this.screenShotCScan3DToolStripMenuItem.Text = "3D C-Scan view...";
            this.screenShotCScan3DToolStripMenuItem.Click += new System.EventHandler(this.screenShotCScan3DToolStripMenuItem_Click);
            // 
            // screenShotAScanToolStripMenuItem
            // 
            this.screenShotAScanToolStripMenuItem.Name = "screenShotAScanToolStripMenuItem";
            this.screenShotAScanToolStripMenuItem.Text = "A-Scan...";
            this.screenShotAScanToolStripMenuItem.Click += new System.EventHandler(this.screenShotAScanToolStripMenuItem_Click);
            // 
            // screenShotCScanAndAScanToolStripMenuItem
            // 
            this.screenShotCScanAndAScanToolStripMenuItem.Name = "screenShotCScanAndAScanToolStripMenuItem";
            this.screenShotCScanAndAScanToolStripMenuItem.Text = "C-Scan and A-Scan...";
            this.screenShotCScanAndAScanToolStripMenuItem.Click += new System.EventHandler(this.screenShotCScanAndAScanToolStripMenuItem_Click);
            // 
            // screenShotColourPaletteToolStripMenuItem
            // 
            this.screenShotColourPaletteToolStripMenuItem.Name = "screenShotColourPaletteToolStripMenuItem";
            this.screenShotColourPaletteToolStripMenuItem.Text = "Colour palette...";
            this.screenShotColourPaletteToolStripMenuItem.Click += new System.EventHandler(this.screenShotColourPaletteToolStripMenuItem_Click);
            // 
            // toolStripWindows
            // 
            this.toolStripWindows.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripWindows.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cScanWindowToolStripMenuItem,
            this.aScanWindowToolStripMenuItem,
            this.cScanSettingsWindowToolStripMenuItem,
            this.uTSettingsWindowToolStripMenuItem,
            this.colourWindowToolStripMenuItem,
            this.videoWindowToolStripMenuItem,
            this.diagnosticWindowToolStripMenuItem,
            this.joystickWindowToolStripMenuItem,
            this.inspectionDetailsWindowToolStripMenuItem,
            this.toolStripSeparator3,
            this.lockWindowsToolStripMenuItem});
            this.toolStripWindows.Name = "toolStripWindows";
            this.toolStripWindows.Text = "Windows";
            this.toolStripWindows.DropDownOpening += new System.EventHandler(this.toolStripWindows_DropDownOpening);
            // 
            // cScanWindowToolStripMenuItem
            // 
            this.cScanWindowToolStripMenuItem.Name = "cScanWindowToolStripMenuItem";
            this.cScanWindowToolStripMenuItem.Text = "C-Scan";
            this.cScanWindowToolStripMenuItem.Click += new System.EventHandler(this.WindowToolStripMenuItem_Click);
            // 
            // aScanWindowToolStripMenuItem
            // 
            this.aScanWindowToolStripMenuItem.Name = "aScanWindowToolStripMenuItem";
            this.aScanWindowToolStripMenuItem.Text = "A-Scan";
            this.aScanWindowToolStripMenuItem.Click += new System.EventHandler(this.WindowToolStripMenuItem_Click);
            // 
            // cScanSettingsWindowToolStripMenuItem
            // 
            this.cScanSettingsWindowToolStripMenuItem.Name = "cScanSettingsWindowToolStripMenuItem";
            this.cScanSettingsWindowToolStripMenuItem.Text = "C-Scan settings";
            this.cScanSettingsWindowToolStripMenuItem.Click += new System.EventHandler(this.WindowToolStripMenuItem_Click);
            // 
            // uTSettingsWindowToolStripMenuItem
            // 
            this.uTSettingsWindowToolStripMenuItem.Name = "uTSettingsWindowToolStripMenuItem";
            this.uTSettingsWindowToolStripMenuItem.Text = "UT settings";
            this.uTSettingsWindowToolStripMenuItem.Click += new System.EventHandler(this.WindowToolStripMenuItem_Click);
            // 
            // colourWindowToolStripMenuItem
            // 
            this.colourWindowToolStripMenuItem.Name = "colourWindowToolStripMenuItem";
            this.colourWindowToolStripMenuItem.Text = "Colour";
            this.colourWindowToolStripMenuItem.Click += new System.EventHandler(this.WindowToolStripMenuItem_Click);
            // 
            // videoWindowToolStripMenuItem
            // 
            this.videoWindowToolStripMenuItem.Name = "videoWindowToolStripMenuItem";
            this.videoWindowToolStripMenuItem.Text = "Video";
            this.videoWindowToolStripMenuItem.Click += new System.EventHandler(this.WindowToolStripMenuItem_Click);
            // 
            // diagnosticWindowToolStripMenuItem
            // 
            this.diagnosticWindowToolStripMenuItem.Name = "diagnosticWindowToolStripMenuItem";
            this.diagnosticWindowToolStripMenuItem.Text = "Diagnostic";
            this.diagnosticWindowToolStripMenuItem.Click += new System.EventHandler(this.WindowToolStripMenuItem_Click);
            // 
            // joystickWindowToolStripMenuItem
            // 
            this.joystickWindowToolStripMenuItem.Name = "joystickWindowToolStripMenuItem";
            this.joystickWindowToolStripMenuItem.Text = "Joystick";
            this.joystickWindowToolStripMenuItem.Click += new System.EventHandler(this.WindowToolStripMenuItem_Click);
            // 
            // inspectionDetailsWindowToolStripMenuItem
            // 
            this.inspectionDetailsWindowToolStripMenuItem.Name = "inspectionDetailsWindowToolStripMenuItem";
            this.inspectionDetailsWindowToolStripMenuItem.Text = "Inspection details";
            this.inspectionDetailsWindowToolStripMenuItem.Click += new System.EventHandler(this.WindowToolStripMenuItem_Click);
            // 
            // lockWindowsToolStripMenuItem
            // 
            this.lockWindowsToolStripMenuItem.Name = "lockWindowsToolStripMenuItem";
            this.lockWindowsToolStripMenuItem.Text = "Lock windows";
            this.lockWindowsToolStripMenuItem.Click += new System.EventHandler(this.lockWindowsToolStripMenuItem_Click);
            // 
            // toolStripSavePreferences
            // 
            this.toolStripSavePreferences.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripSavePreferences.Name = "toolStripSavePreferences";
            this.toolStripSavePreferences.Text = "Save layout...";
            this.toolStripSavePreferences.Click += new System.EventHandler(this.toolStripSavePreferences_Click);
            // 
            // toolStripSelectApplicationState
            // 
            this.toolStripSelectApplicationState.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripSelectApplicationState.Name = "toolStripSelectApplicationState";
            this.toolStripSelectApplicationState.Text = "Layouts";
            this.toolStripSelectApplicationState.DropDownOpening += new System.EventHandler(this.toolStripSelectApplicationState_DropDownOpening);
            this.toolStripSelectApplicationState.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripSelectApplicationState_DropDownItemClicked);
            // 
            // toolStripMetric
            // 
            this.toolStripMetric.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMetric.Name = "toolStripMetric";
            this.toolStripMetric.Text = "mm";
            this.toolStripMetric.Click += new System.EventHandler(this.toolStripMetric_Click);
            // 
            // toolStripImperial
            // 
            this.toolStripImperial.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripImperial.Name = "toolStripImperial";
            this.toolStripImperial.Text = "inch";
            this.toolStripImperial.Click += new System.EventHandler(this.toolStripImperial_Click);
            // 
            // toolStripAbout
            // 
            this.toolStripAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripAbout.Name = "toolStripAbout";
            this.toolStripAbout.Text = "About";
            this.toolStripAbout.Click += new System.EventHandler(this.toolStripAbout_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.toolStripTextBoxInfo);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 721);
            this.panel1.TabIndex = 1;
            // 
            // toolStripTextBoxInfo
            // 
            this.toolStripTextBoxInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripTextBoxInfo.Multiline = true;
            this.toolStripTextBoxInfo.Name = "toolStripTextBoxInfo";
            this.toolStripTextBoxInfo.ReadOnly = true;
            this.toolStripTextBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.toolStripTextBoxInfo.TabIndex = 0;
            this.toolStripTextBoxInfo.TabStop = false;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_Info,
            this.toolStripStatusLabel_SOLRITRA,
            this.toolStripStatusLabel_ControlBox,
            this.toolStripStatusLabel_USB,
            this.toolStripStatusLabel_UT});
            this.statusStrip.Location = new System.Drawing.Point(0, 746);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1024, 22);
            this.statusStrip.TabIndex = 2;
            // 
            // toolStripStatusLabel_Info
            // 
            this.toolStripStatusLabel_Info.Name = "toolStripStatusLabel_Info";
            this.toolStripStatusLabel_Info.Spring = true;
            this.toolStripStatusLabel_Info.Text = "Ready";
            this.toolStripStatusLabel_Info.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabel_SOLRITRA
            // 
            this.toolStripStatusLabel_SOLRITRA.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolStripStatusLabel_SOLRITRA.Name = "toolStripStatusLabel_SOLRITRA";
            // 
            // toolStripStatusLabel_ControlBox
            // 
            this.toolStripStatusLabel_ControlBox.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolStripStatusLabel_ControlBox.Name = "toolStripStatusLabel_ControlBox";
            // 
            // toolStripStatusLabel_USB
            // 
            this.toolStripStatusLabel_USB.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolStripStatusLabel_USB.Name = "toolStripStatusLabel_USB";
            // 
            // toolStripStatusLabel_UT
            // 
            this.toolStripStatusLabel_UT.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolStripStatusLabel_UT.Name = "toolStripStatusLabel_UT";
            // 
            // MDIParent1
            // 
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip);
            this.IsMdiContainer = true;
            this.Name = "MDIParent1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MDIParent1_FormClosing);
            this.Shown += new System.EventHandler(this.MDIParent1_Shown);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripDropDownButton toolStripFile;
        private System.Windows.Forms.ToolStripMenuItem exportCScanToCSVToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem saveUTSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadUTSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveGateSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadGateSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveInspectionDetailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadInspectionDetailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveColourPaletteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadColourPaletteToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton toolStripScreenShot;
        private System.Windows.Forms.ToolStripMenuItem screenShotCScanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem screenShotCScanTextureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem screenShotCScan3DToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem screenShotAScanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem screenShotCScanAndAScanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem screenShotColourPaletteToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton toolStripWindows;
        private System.Windows.Forms.ToolStripMenuItem cScanWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aScanWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cScanSettingsWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uTSettingsWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem colourWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem videoWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem diagnosticWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem joystickWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem inspectionDetailsWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem lockWindowsToolStripMenuItem;
        public System.Windows.Forms.ToolStripButton toolStripSavePreferences;
        public System.Windows.Forms.ToolStripDropDownButton toolStripSelectApplicationState;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripMetric;
        private System.Windows.Forms.ToolStripButton toolStripImperial;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripAbout;
        public System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.TextBox toolStripTextBoxInfo;
        public System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_Info;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_SOLRITRA;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_ControlBox;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_USB;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_UT;
    }
}
