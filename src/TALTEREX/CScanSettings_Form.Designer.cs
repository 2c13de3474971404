namespace TALTEREX
{
    partial class CScanSettings_Form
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.cScanControls1 = new SOLRITRA.CScanControls();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.Size = new System.Drawing.Size(189, 26);
            // 
            // Button_Close_Form
            // 
            this.Button_Close_Form.Location = new System.Drawing.Point(274, 10);
            this.Button_Close_Form.Click += new System.EventHandler(this.Button_Close_Form_Click_1);
            // 
            // button_maximize
            // 
            this.button_maximize.Location = new System.Drawing.Point(247, 10);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(194, 26);
            // 
            // BorderBottomRight
            // 
            this.BorderBottomRight.Location = new System.Drawing.Point(281, 373);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(12, 349);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(77, 16);
            this.button1.TabIndex = 7;
            this.button1.Text = "Calibrate Device";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // cScanControls1
            // 
            this.cScanControls1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cScanControls1.BackColor = System.Drawing.SystemColors.Control;
            this.cScanControls1.Location = new System.Drawing.Point(4, 36);
            this.cScanControls1.Margin = new System.Windows.Forms.Padding(0);
            this.cScanControls1.MinimumSize = new System.Drawing.Size(283, 198);
            this.cScanControls1.Name = "cScanControls1";
            this.cScanControls1.Size = new System.Drawing.Size(292, 350);
            this.cScanControls1.TabIndex = 8;
            this.cScanControls1.Load += new System.EventHandler(this.cScanControls1_Load_1);
            // 
            // CScanSettings_Form
            // 
            this.BorderWidth = 2;
            this.ClientSize = new System.Drawing.Size(301, 391);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.cScanControls1);
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "CScanSettings_Form";
            this.ShowCloseButton = true;
            this.ShowMaximizeButton = true;
            this.WindowRatio_HeightRatio = 0.5143229166666666D;
            this.WindowRatio_LeftRatio = 0.01160092807424594D;
            this.WindowRatio_TopRatio = 0.01953125D;
            this.WindowRatio_WidthRatio = 0.2552204176334107D;
            this.Load += new System.EventHandler(this.CScanSettings_Form_Load);
            this.Controls.SetChildIndex(this.cScanControls1, 0);
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.BorderBottomRight, 0);
            this.Controls.SetChildIndex(this.Button_Close_Form, 0);
            this.Controls.SetChildIndex(this.button_maximize, 0);
            this.Controls.SetChildIndex(this.label_Title, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button button1;
        public SOLRITRA.CScanControls cScanControls1;
    }
}
