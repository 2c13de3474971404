/*
 * Shows the product name and version, read from this assembly's own metadata, in one of two modes
 * picked in the constructor. In splash mode the form stays borderless with only the labels, and
 * the start-up drives the status line through CheckingLicence_Start and CheckingLicence_Stop. In
 * About mode the status area is hidden, and two lists show what the licensing client reports: the
 * product name, and each entry of LicenceModules that it says is available. OK closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENRITIX.LicenseServer.Data;

namespace TALTEREX.Forms
{
    /// <summary>
    /// Splash screen shown while the licence is checked at start-up, and the About box of the main
    /// window. Both list the licensed product and modules as the licensing client reports them.
    /// </summary>
    public class AboutBox : Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Module names the start-up asks the licensing client for (Program.SetModeBasedOnLicence).
        /// </summary>
        private static readonly string[] LicenceModules = { "Full", "Desktop Edition", "Drive", "MultiChannel Probe Edition" };

        private Label label_ProductName;
        private Label label_Version;
        private Label label_Status;
        private ProgressBar progressBar_CheckingLicence;
        public ListView listView1;
        public ListView listView2;
        public Button button_ReleaseLicence;
        private Button button_OK;

        /// <summary>
        /// </summary>
        /// <param name="AboutMode">false: splash screen without border or OK button, closed by the
        /// start-up. true: About box with the licence lists filled and an OK button.</param>
        public AboutBox(bool AboutMode)
        {
            InitializeComponent();

            // The labels come from the assembly name and version, so they follow the build without
            // any text kept by hand.
            System.Reflection.AssemblyName ThisAssembly = typeof(AboutBox).Assembly.GetName();
            label_ProductName.Text = ThisAssembly.Name;
            label_Version.Text = "Version " + ThisAssembly.Version;

            if (AboutMode)
            {
                Text = "About " + ThisAssembly.Name;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                ShowInTaskbar = false;
                button_OK.Visible = true;
                // The licensing client offers no release, so the button is shown but stays off.
                button_ReleaseLicence.Enabled = false;
                // The lists at y 80 to 180 cover the same area as the status label (y 90) and
                // progress bar (y 114), so these must be hidden before the lists are shown.
                HideLabel();
                listView1.Visible = true;
                listView2.Visible = true;
                PopulateLicenceInformation();
            }
        }

        /// <summary>
        /// Shows the "checking licence" text with a running progress bar.
        /// </summary>
        public void CheckingLicence_Start()
        {
            label_Status.Text = "Checking licence...";
            label_Status.Visible = true;
            progressBar_CheckingLicence.Visible = true;
            // Refresh repaints at once instead of waiting for the message loop, so the text
            // appears even while the caller keeps the UI thread busy with the check.
            Refresh();
        }

        /// <summary>
        /// Stops the progress bar once the licence check is over.
        /// </summary>
        public void CheckingLicence_Stop()
        {
            progressBar_CheckingLicence.Visible = false;
            label_Status.Text = "Licence checked";
            Refresh();
        }

        /// <summary>
        /// Hides the status text, making room for the licence lists.
        /// </summary>
        public void HideLabel()
        {
            label_Status.Visible = false;
            progressBar_CheckingLicence.Visible = false;
        }

        /// <summary>
        /// Fills listView1 with the licensed product and listView2 with the licensed modules.
        /// </summary>
        public void PopulateLicenceInformation()
        {
            // Clearing first means a repeated call replaces the entries rather than adding them
            // twice.
            listView1.Items.Clear();
            listView2.Items.Clear();

            string ProductName = LicensingClient.LicenseProductName;
            // A null or empty product name leaves listView1 empty.
            if (!String.IsNullOrEmpty(ProductName))
            {
                listView1.Items.Add(ProductName);
            }

            // Only names in LicenceModules can appear, and they appear in that array's order; any
            // other module the client knows about is never listed.
            foreach (string Module in LicenceModules)
            {
                if (LicensingClient.ModuleAvailable(Module))
                {
                    listView2.Items.Add(Module);
                }
            }
            Refresh();
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // The button's DialogResult already ends a modal ShowDialog; Close also covers the
            // form when it is shown modelessly.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// These are the splash-mode defaults: no border, and the OK button and lists hidden. The
        /// constructor's About branch changes them.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_ProductName = new System.Windows.Forms.Label();
            this.label_Version = new System.Windows.Forms.Label();
            this.label_Status = new System.Windows.Forms.Label();
            this.progressBar_CheckingLicence = new System.Windows.Forms.ProgressBar();
            this.listView1 = new System.Windows.Forms.ListView();
            this.listView2 = new System.Windows.Forms.ListView();
            this.button_ReleaseLicence = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_ProductName
            // 
            this.label_ProductName.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold);
            this.label_ProductName.Location = new System.Drawing.Point(12, 12);
            this.label_ProductName.Name = "label_ProductName";
            this.label_ProductName.Size = new System.Drawing.Size(396, 36);
            this.label_ProductName.TabIndex = 0;
            // 
            // label_Version
            // 
            this.label_Version.Location = new System.Drawing.Point(14, 52);
            this.label_Version.Name = "label_Version";
            this.label_Version.Size = new System.Drawing.Size(394, 18);
            this.label_Version.TabIndex = 1;
            // 
            // label_Status
            // 
            this.label_Status.Location = new System.Drawing.Point(14, 90);
            this.label_Status.Name = "label_Status";
            this.label_Status.Size = new System.Drawing.Size(394, 18);
            this.label_Status.TabIndex = 2;
            // 
            // progressBar_CheckingLicence
            // 
            this.progressBar_CheckingLicence.Location = new System.Drawing.Point(14, 114);
            this.progressBar_CheckingLicence.Name = "progressBar_CheckingLicence";
            this.progressBar_CheckingLicence.Size = new System.Drawing.Size(394, 16);
            this.progressBar_CheckingLicence.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar_CheckingLicence.TabIndex = 3;
            this.progressBar_CheckingLicence.Visible = false;
            // 
            // listView1
            // 
            this.listView1.Location = new System.Drawing.Point(14, 80);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(190, 100);
            this.listView1.TabIndex = 4;
            this.listView1.View = System.Windows.Forms.View.List;
            this.listView1.Visible = false;
            // 
            // listView2
            // 
            this.listView2.Location = new System.Drawing.Point(218, 80);
            this.listView2.Name = "listView2";
            this.listView2.Size = new System.Drawing.Size(190, 100);
            this.listView2.TabIndex = 5;
            this.listView2.View = System.Windows.Forms.View.List;
            this.listView2.Visible = false;
            // 
            // button_ReleaseLicence
            // 
            this.button_ReleaseLicence.Location = new System.Drawing.Point(14, 190);
            this.button_ReleaseLicence.Name = "button_ReleaseLicence";
            this.button_ReleaseLicence.Size = new System.Drawing.Size(120, 24);
            this.button_ReleaseLicence.TabIndex = 6;
            this.button_ReleaseLicence.Text = "Release Licence";
            // 
            // button_OK
            // 
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Location = new System.Drawing.Point(333, 190);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 24);
            this.button_OK.TabIndex = 7;
            this.button_OK.Text = "OK";
            this.button_OK.Visible = false;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // AboutBox
            // 
            this.AcceptButton = this.button_OK;
            this.ClientSize = new System.Drawing.Size(420, 226);
            this.Controls.Add(this.label_ProductName);
            this.Controls.Add(this.label_Version);
            this.Controls.Add(this.label_Status);
            this.Controls.Add(this.progressBar_CheckingLicence);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.listView2);
            this.Controls.Add(this.button_ReleaseLicence);
            this.Controls.Add(this.button_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
