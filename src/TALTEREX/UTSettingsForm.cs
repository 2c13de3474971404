/*
 * Hosts one settings control in a child window, anchored on all sides below the title bar, and
 * passes false to its desktop-edition switch when the app starts in desktop mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TALTEREX
{
    public class UTSettingsForm : BaseChildForm
    {
        private System.ComponentModel.IContainer components;

        public SOLRITRA.UT_Settings uT_Settings1 = new SOLRITRA.UT_Settings();

        public UTSettingsForm()
        {
            InitializeComponent();

            // Runs after InitializeComponent, which replaces the field's first instance, so it
            // acts on the control actually shown.
            if (SoftwareMode.SOLRITRA_StartupMode == SOLRITRA_Mode.Desktop_Edition)
            {
                uT_Settings1.DesktopEdition_Controls(false);
            }
        }

        private void uT_Settings1_Load(object sender, EventArgs e)
        {

        }

        private void Button_Close_Form_Click_1(object sender, EventArgs e)
        {
            // Hides rather than closes, so the form and its settings stay alive for reuse.
            this.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.uT_Settings1 = new SOLRITRA.UT_Settings();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.Size = new System.Drawing.Size(340, 26);
            // 
            // Button_Close_Form
            // 
            this.Button_Close_Form.Location = new System.Drawing.Point(425, 10);
            this.Button_Close_Form.Click += new System.EventHandler(this.Button_Close_Form_Click_1);
            // 
            // button_maximize
            // 
            this.button_maximize.Location = new System.Drawing.Point(398, 10);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(345, 26);
            // 
            // BorderBottomRight
            // 
            this.BorderBottomRight.Location = new System.Drawing.Point(432, 260);
            // 
            // uT_Settings1
            // 
            this.uT_Settings1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uT_Settings1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.uT_Settings1.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.uT_Settings1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.uT_Settings1.Location = new System.Drawing.Point(2, 33);
            this.uT_Settings1.Margin = new System.Windows.Forms.Padding(0);
            this.uT_Settings1.Name = "uT_Settings1";
            this.uT_Settings1.Size = new System.Drawing.Size(447, 236);
            this.uT_Settings1.TabIndex = 6;
            this.uT_Settings1.Load += new System.EventHandler(this.uT_Settings1_Load);
            // 
            // UTSettingsForm
            // 
            this.AutoScroll = true;
            this.BorderWidth = 2;
            this.ClientSize = new System.Drawing.Size(452, 278);
            this.Controls.Add(this.uT_Settings1);
            this.Name = "UTSettingsForm";
            this.ShowCloseButton = true;
            this.ShowMaximizeButton = true;
            this.WindowRatio_HeightRatio = 0.4;
            this.WindowRatio_LeftRatio = 0.01311188843101263;
            this.WindowRatio_TopRatio = 0.01509054284542799;
            this.WindowRatio_WidthRatio = 0.5104895234107971;
            this.Controls.SetChildIndex(this.uT_Settings1, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.Button_Close_Form, 0);
            this.Controls.SetChildIndex(this.button_maximize, 0);
            this.Controls.SetChildIndex(this.label_Title, 0);
            this.Controls.SetChildIndex(this.BorderBottomRight, 0);
            this.ResumeLayout(false);
        }
    }
}
