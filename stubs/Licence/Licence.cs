// Stand-in for the licence server's key-entry dialog and check (ZENRITIX.LicenseServer.Data.Licence):
// the licence server can't be had here, so every check is refused and no key is accepted.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZENRITIX.LicenseServer.Data
{
    public class Licence : Form
    {
        public enum CheckStyle
        {
            /// <summary>Validate the licence key held as text in the licence directory.</summary>
            ValidateTextKey,
            /// <summary>Ask whether the current licence is still valid.</summary>
            CheckCurrentLicence
        }

        private const string Refused = "The licence server refused the licence.";

        private Label label_Info;
        private TextBox textBox_Key;
        private Button button_Activate;
        private Button button_Exit;
        private Label label_Status;

        public Licence()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the licence with the licence server. The server can't be reached, so the answer is
        /// always false.
        /// </summary>
        public static bool CheckLicence(string licenceDir, CheckStyle style)
        {
            return false;
        }

        private void button_Activate_Click(object sender, EventArgs e)
        {
            label_Status.Text = Refused;
        }

        /// <summary>Without a licence the program can only end.</summary>
        private void button_Exit_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        private void InitializeComponent()
        {
            label_Info = new Label();
            textBox_Key = new TextBox();
            button_Activate = new Button();
            button_Exit = new Button();
            label_Status = new Label();
            SuspendLayout();
            // 
            // label_Info
            // 
            label_Info.Location = new Point(12, 12);
            label_Info.Name = "label_Info";
            label_Info.Size = new Size(400, 20);
            label_Info.Text = "No valid licence was found. Enter a licence key:";
            // 
            // textBox_Key
            // 
            textBox_Key.Location = new Point(12, 38);
            textBox_Key.Name = "textBox_Key";
            textBox_Key.Size = new Size(400, 20);
            textBox_Key.TabIndex = 0;
            // 
            // button_Activate
            // 
            button_Activate.Location = new Point(256, 70);
            button_Activate.Name = "button_Activate";
            button_Activate.Size = new Size(75, 25);
            button_Activate.TabIndex = 1;
            button_Activate.Text = "Activate";
            button_Activate.Click += button_Activate_Click;
            // 
            // button_Exit
            // 
            button_Exit.Location = new Point(337, 70);
            button_Exit.Name = "button_Exit";
            button_Exit.Size = new Size(75, 25);
            button_Exit.TabIndex = 2;
            button_Exit.Text = "Exit";
            button_Exit.Click += button_Exit_Click;
            // 
            // label_Status
            // 
            label_Status.Location = new Point(12, 104);
            label_Status.Name = "label_Status";
            label_Status.Size = new Size(400, 20);
            // 
            // Licence
            // 
            AcceptButton = button_Activate;
            ClientSize = new Size(424, 134);
            Controls.Add(label_Info);
            Controls.Add(textBox_Key);
            Controls.Add(button_Activate);
            Controls.Add(button_Exit);
            Controls.Add(label_Status);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Licence";
            Text = "Licence";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
