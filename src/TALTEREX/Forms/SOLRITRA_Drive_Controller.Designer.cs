namespace TALTEREX.Forms
{
    partial class SOLRITRA_Drive_Controller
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_SOLRITRA = new System.Windows.Forms.Label();
            this.label_ControlBox = new System.Windows.Forms.Label();
            this.joystickPanel1 = new SOLRITRA.joystickPanel();
            this.groupBox_Nudge = new System.Windows.Forms.GroupBox();
            this.button_NudgeLeft = new System.Windows.Forms.Button();
            this.button_NudgeRight = new System.Windows.Forms.Button();
            this.groupBox_Drive = new System.Windows.Forms.GroupBox();
            this.numericUpDown_Distance = new System.Windows.Forms.NumericUpDown();
            this.label_DistanceUnit = new System.Windows.Forms.Label();
            this.button_Forwards = new System.Windows.Forms.Button();
            this.button_Backwards = new System.Windows.Forms.Button();
            this.groupBox_Reset = new System.Windows.Forms.GroupBox();
            this.button_Zero = new System.Windows.Forms.Button();
            this.button_ResetDevice = new System.Windows.Forms.Button();
            this.groupBox_Nudge.SuspendLayout();
            this.groupBox_Drive.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Distance)).BeginInit();
            this.groupBox_Reset.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_SOLRITRA
            // 
            this.label_SOLRITRA.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_SOLRITRA.Location = new System.Drawing.Point(4, 4);
            this.label_SOLRITRA.Name = "label_SOLRITRA";
            this.label_SOLRITRA.Size = new System.Drawing.Size(216, 16);
            this.label_SOLRITRA.TabIndex = 0;
            this.label_SOLRITRA.Text = "SOLRITRA device";
            // 
            // label_ControlBox
            // 
            this.label_ControlBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_ControlBox.Location = new System.Drawing.Point(4, 22);
            this.label_ControlBox.Name = "label_ControlBox";
            this.label_ControlBox.Size = new System.Drawing.Size(216, 16);
            this.label_ControlBox.TabIndex = 1;
            this.label_ControlBox.Text = "Control box";
            // 
            // joystickPanel1
            // 
            this.joystickPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.joystickPanel1.Location = new System.Drawing.Point(4, 44);
            this.joystickPanel1.Name = "joystickPanel1";
            this.joystickPanel1.Size = new System.Drawing.Size(216, 200);
            this.joystickPanel1.TabIndex = 2;
            this.joystickPanel1.JoystickMovedEvent += new SOLRITRA.joystickPanel.MoveEventHandler(this.joystickPanel1_JoystickMovedEvent);
            // 
            // groupBox_Nudge
            // 
            this.groupBox_Nudge.Controls.Add(this.button_NudgeLeft);
            this.groupBox_Nudge.Controls.Add(this.button_NudgeRight);
            this.groupBox_Nudge.Location = new System.Drawing.Point(4, 250);
            this.groupBox_Nudge.Name = "groupBox_Nudge";
            this.groupBox_Nudge.Size = new System.Drawing.Size(216, 52);
            this.groupBox_Nudge.TabIndex = 3;
            this.groupBox_Nudge.TabStop = false;
            this.groupBox_Nudge.Text = "Scan head";
            // 
            // button_NudgeLeft
            // 
            this.button_NudgeLeft.Location = new System.Drawing.Point(8, 19);
            this.button_NudgeLeft.Name = "button_NudgeLeft";
            this.button_NudgeLeft.Size = new System.Drawing.Size(96, 24);
            this.button_NudgeLeft.TabIndex = 0;
            this.button_NudgeLeft.Text = "< Nudge";
            this.button_NudgeLeft.UseVisualStyleBackColor = true;
            this.button_NudgeLeft.Click += new System.EventHandler(this.button_NudgeLeft_Click);
            // 
            // button_NudgeRight
            // 
            this.button_NudgeRight.Location = new System.Drawing.Point(112, 19);
            this.button_NudgeRight.Name = "button_NudgeRight";
            this.button_NudgeRight.Size = new System.Drawing.Size(96, 24);
            this.button_NudgeRight.TabIndex = 1;
            this.button_NudgeRight.Text = "Nudge >";
            this.button_NudgeRight.UseVisualStyleBackColor = true;
            this.button_NudgeRight.Click += new System.EventHandler(this.button_NudgeRight_Click);
            // 
            // groupBox_Drive
            // 
            this.groupBox_Drive.Controls.Add(this.numericUpDown_Distance);
            this.groupBox_Drive.Controls.Add(this.label_DistanceUnit);
            this.groupBox_Drive.Controls.Add(this.button_Forwards);
            this.groupBox_Drive.Controls.Add(this.button_Backwards);
            this.groupBox_Drive.Location = new System.Drawing.Point(4, 308);
            this.groupBox_Drive.Name = "groupBox_Drive";
            this.groupBox_Drive.Size = new System.Drawing.Size(216, 80);
            this.groupBox_Drive.TabIndex = 4;
            this.groupBox_Drive.TabStop = false;
            this.groupBox_Drive.Text = "Tractors";
            // 
            // numericUpDown_Distance
            // 
            this.numericUpDown_Distance.DecimalPlaces = 1;
            this.numericUpDown_Distance.Location = new System.Drawing.Point(8, 20);
            this.numericUpDown_Distance.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericUpDown_Distance.Name = "numericUpDown_Distance";
            this.numericUpDown_Distance.Size = new System.Drawing.Size(120, 20);
            this.numericUpDown_Distance.TabIndex = 0;
            this.numericUpDown_Distance.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // label_DistanceUnit
            // 
            this.label_DistanceUnit.Location = new System.Drawing.Point(134, 22);
            this.label_DistanceUnit.Name = "label_DistanceUnit";
            this.label_DistanceUnit.Size = new System.Drawing.Size(40, 16);
            this.label_DistanceUnit.TabIndex = 1;
            this.label_DistanceUnit.Text = "mm";
            // 
            // button_Forwards
            // 
            this.button_Forwards.Location = new System.Drawing.Point(8, 46);
            this.button_Forwards.Name = "button_Forwards";
            this.button_Forwards.Size = new System.Drawing.Size(96, 24);
            this.button_Forwards.TabIndex = 2;
            this.button_Forwards.Text = "Forwards";
            this.button_Forwards.UseVisualStyleBackColor = true;
            this.button_Forwards.Click += new System.EventHandler(this.button_Forwards_Click);
            // 
            // button_Backwards
            // 
            this.button_Backwards.Location = new System.Drawing.Point(112, 46);
            this.button_Backwards.Name = "button_Backwards";
            this.button_Backwards.Size = new System.Drawing.Size(96, 24);
            this.button_Backwards.TabIndex = 3;
            this.button_Backwards.Text = "Backwards";
            this.button_Backwards.UseVisualStyleBackColor = true;
            this.button_Backwards.Click += new System.EventHandler(this.button_Backwards_Click);
            // 
            // groupBox_Reset
            // 
            this.groupBox_Reset.Controls.Add(this.button_Zero);
            this.groupBox_Reset.Controls.Add(this.button_ResetDevice);
            this.groupBox_Reset.Location = new System.Drawing.Point(4, 394);
            this.groupBox_Reset.Name = "groupBox_Reset";
            this.groupBox_Reset.Size = new System.Drawing.Size(216, 52);
            this.groupBox_Reset.TabIndex = 5;
            this.groupBox_Reset.TabStop = false;
            this.groupBox_Reset.Text = "Reset";
            // 
            // button_Zero
            // 
            this.button_Zero.Location = new System.Drawing.Point(8, 19);
            this.button_Zero.Name = "button_Zero";
            this.button_Zero.Size = new System.Drawing.Size(96, 24);
            this.button_Zero.TabIndex = 0;
            this.button_Zero.Text = "Zero position";
            this.button_Zero.UseVisualStyleBackColor = true;
            this.button_Zero.Click += new System.EventHandler(this.button_Zero_Click);
            // 
            // button_ResetDevice
            // 
            this.button_ResetDevice.Location = new System.Drawing.Point(112, 19);
            this.button_ResetDevice.Name = "button_ResetDevice";
            this.button_ResetDevice.Size = new System.Drawing.Size(96, 24);
            this.button_ResetDevice.TabIndex = 1;
            this.button_ResetDevice.Text = "Reset device";
            this.button_ResetDevice.UseVisualStyleBackColor = true;
            this.button_ResetDevice.Click += new System.EventHandler(this.button_ResetDevice_Click);
            // 
            // SOLRITRA_Drive_Controller
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_SOLRITRA);
            this.Controls.Add(this.label_ControlBox);
            this.Controls.Add(this.joystickPanel1);
            this.Controls.Add(this.groupBox_Nudge);
            this.Controls.Add(this.groupBox_Drive);
            this.Controls.Add(this.groupBox_Reset);
            this.Name = "SOLRITRA_Drive_Controller";
            this.Size = new System.Drawing.Size(224, 452);
            this.Load += new System.EventHandler(this.SOLRITRA_Drive_Controller_Load);
            this.groupBox_Nudge.ResumeLayout(false);
            this.groupBox_Drive.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Distance)).EndInit();
            this.groupBox_Reset.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label_SOLRITRA;
        private System.Windows.Forms.Label label_ControlBox;
        public SOLRITRA.joystickPanel joystickPanel1;
        private System.Windows.Forms.GroupBox groupBox_Nudge;
        private System.Windows.Forms.Button button_NudgeLeft;
        private System.Windows.Forms.Button button_NudgeRight;
        private System.Windows.Forms.GroupBox groupBox_Drive;
        private System.Windows.Forms.NumericUpDown numericUpDown_Distance;
        private System.Windows.Forms.Label label_DistanceUnit;
        private System.Windows.Forms.Button button_Forwards;
        private System.Windows.Forms.Button button_Backwards;
        private System.Windows.Forms.GroupBox groupBox_Reset;
        private System.Windows.Forms.Button button_Zero;
        private System.Windows.Forms.Button button_ResetDevice;
    }
}
