namespace TALTEREX
{
    partial class ColourForm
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
            this.comboBox_colourSelect = new System.Windows.Forms.ComboBox();
            this.colourPanel1 = new TALTEREX.ColourPanel();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.Size = new System.Drawing.Size(52, 26);
            this.label_Title.Text = "Colours";
            // 
            // Button_Close_Form
            // 
            this.Button_Close_Form.Location = new System.Drawing.Point(137, 10);
            // 
            // button_maximize
            // 
            this.button_maximize.Location = new System.Drawing.Point(110, 10);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(57, 26);
            // 
            // BorderBottomRight
            // 
            this.BorderBottomRight.Location = new System.Drawing.Point(144, 502);
            // 
            // comboBox_colourSelect
            // 
            this.comboBox_colourSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_colourSelect.Location = new System.Drawing.Point(4, 34);
            this.comboBox_colourSelect.Name = "comboBox_colourSelect";
            this.comboBox_colourSelect.Size = new System.Drawing.Size(156, 21);
            this.comboBox_colourSelect.TabIndex = 6;
            this.comboBox_colourSelect.Text = "Default";
            this.comboBox_colourSelect.DropDown += new System.EventHandler(this.comboBox_colourSelect_DropDown);
            this.comboBox_colourSelect.SelectionChangeCommitted += new System.EventHandler(this.comboBox_colourSelect_SelectionChangeCommitted);
            // 
            // colourPanel1
            // 
            this.colourPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colourPanel1.Location = new System.Drawing.Point(2, 59);
            this.colourPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.colourPanel1.MinimumSize = new System.Drawing.Size(111, 111);
            this.colourPanel1.Name = "colourPanel1";
            this.colourPanel1.Size = new System.Drawing.Size(160, 457);
            this.colourPanel1.TabIndex = 7;
            // 
            // ColourForm
            // 
            this.BorderWidth = 2;
            this.ClientSize = new System.Drawing.Size(164, 520);
            this.Controls.Add(this.comboBox_colourSelect);
            this.Controls.Add(this.colourPanel1);
            this.MinimumSize = new System.Drawing.Size(130, 200);
            this.Name = "ColourForm";
            this.ShowCloseButton = true;
            this.ShowMaximizeButton = true;
            this.WindowRatio_HeightRatio = 0.6;
            this.WindowRatio_LeftRatio = 0.85;
            this.WindowRatio_TopRatio = 0.01;
            this.WindowRatio_WidthRatio = 0.12;
            this.Controls.SetChildIndex(this.colourPanel1, 0);
            this.Controls.SetChildIndex(this.comboBox_colourSelect, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.Button_Close_Form, 0);
            this.Controls.SetChildIndex(this.button_maximize, 0);
            this.Controls.SetChildIndex(this.label_Title, 0);
            this.Controls.SetChildIndex(this.BorderBottomRight, 0);
            this.ResumeLayout(false);
        }

        #endregion

        public TALTEREX.ColourPanel colourPanel1;
        public System.Windows.Forms.ComboBox comboBox_colourSelect;
    }
}
