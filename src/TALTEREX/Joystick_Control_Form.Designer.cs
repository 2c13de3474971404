namespace TALTEREX
{
    partial class Joystick_Control_Form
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
            this.joystickPanel1 = new SOLRITRA.joystickPanel();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.Size = new System.Drawing.Size(238, 26);
            this.label_Title.Text = "Joystick";
            // 
            // Button_Close_Form
            // 
            this.Button_Close_Form.Location = new System.Drawing.Point(323, 10);
            // 
            // button_maximize
            // 
            this.button_maximize.Location = new System.Drawing.Point(296, 10);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(243, 26);
            // 
            // BorderBottomRight
            // 
            this.BorderBottomRight.Location = new System.Drawing.Point(330, 302);
            // 
            // joystickPanel1
            // 
            this.joystickPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.joystickPanel1.Location = new System.Drawing.Point(2, 33);
            this.joystickPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.joystickPanel1.Name = "joystickPanel1";
            this.joystickPanel1.Size = new System.Drawing.Size(346, 260);
            this.joystickPanel1.TabIndex = 6;
            this.joystickPanel1.JoystickMovedEvent += new SOLRITRA.joystickPanel.MoveEventHandler(this.joystickPanel1_JoystickMovedEvent);
            // 
            // checkBox1
            // 
            this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(6, 296);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.TabIndex = 7;
            this.checkBox1.Text = "Use external joystick";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Click += new System.EventHandler(this.checkBox1_Click);
            // 
            // Joystick_Control_Form
            // 
            this.BorderWidth = 2;
            this.ClientSize = new System.Drawing.Size(350, 320);
            this.Controls.Add(this.joystickPanel1);
            this.Controls.Add(this.checkBox1);
            this.MinimumSize = new System.Drawing.Size(150, 150);
            this.Name = "Joystick_Control_Form";
            this.ShowCloseButton = true;
            this.ShowMaximizeButton = true;
            this.WindowRatio_HeightRatio = 0.35;
            this.WindowRatio_LeftRatio = 0.6;
            this.WindowRatio_TopRatio = 0.6;
            this.WindowRatio_WidthRatio = 0.25;
            this.Controls.SetChildIndex(this.joystickPanel1, 0);
            this.Controls.SetChildIndex(this.checkBox1, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.Button_Close_Form, 0);
            this.Controls.SetChildIndex(this.button_maximize, 0);
            this.Controls.SetChildIndex(this.label_Title, 0);
            this.Controls.SetChildIndex(this.BorderBottomRight, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public SOLRITRA.joystickPanel joystickPanel1;
        public System.Windows.Forms.CheckBox checkBox1;
    }
}
