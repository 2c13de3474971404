namespace TALTEREX
{
    partial class DiagnosticForm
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
            this.label2 = new System.Windows.Forms.Label();
            this.button11 = new System.Windows.Forms.Button();
            this.checkBox_DisengageSensors = new System.Windows.Forms.CheckBox();
            this.button_ReadAccelerometer = new System.Windows.Forms.Button();
            this.button_ReadCalibration = new System.Windows.Forms.Button();
            this.button_WriteCalibration = new System.Windows.Forms.Button();
            this.label_Accelerometer = new System.Windows.Forms.Label();
            this.drawAccelerometer1 = new SOLRITRA.DrawAccelerometer();
            this.label_Tractor = new System.Windows.Forms.Label();
            this.numericUpDown_DistanceToTravel = new System.Windows.Forms.NumericUpDown();
            this.button_TractorDrive = new System.Windows.Forms.Button();
            this.numericUpDown_DistanceTravelled = new System.Windows.Forms.NumericUpDown();
            this.button_TractorApply = new System.Windows.Forms.Button();
            this.button_PowerCycle = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.Size = new System.Drawing.Size(328, 26);
            this.label_Title.Text = "Diagnostics";
            // 
            // Button_Close_Form
            // 
            this.Button_Close_Form.Location = new System.Drawing.Point(413, 10);
            // 
            // button_maximize
            // 
            this.button_maximize.Location = new System.Drawing.Point(386, 10);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(333, 26);
            // 
            // BorderBottomRight
            // 
            this.BorderBottomRight.Location = new System.Drawing.Point(420, 342);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 18);
            this.label2.Text = "SOLRITRA firmware version = ?";
            // 
            // button11
            // 
            this.button11.Location = new System.Drawing.Point(6, 58);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(150, 23);
            this.button11.TabIndex = 6;
            this.button11.Text = "Scan head test";
            this.button11.UseVisualStyleBackColor = true;
            this.button11.Click += new System.EventHandler(this.button11_Click);
            // 
            // checkBox_DisengageSensors
            // 
            this.checkBox_DisengageSensors.AutoSize = true;
            this.checkBox_DisengageSensors.Location = new System.Drawing.Point(6, 86);
            this.checkBox_DisengageSensors.Name = "checkBox_DisengageSensors";
            this.checkBox_DisengageSensors.TabIndex = 7;
            this.checkBox_DisengageSensors.Text = "Disengage limit sensors";
            this.checkBox_DisengageSensors.UseVisualStyleBackColor = true;
            this.checkBox_DisengageSensors.Click += new System.EventHandler(this.checkBox_DisengageSensors_Click);
            // 
            // button_ReadAccelerometer
            // 
            this.button_ReadAccelerometer.Location = new System.Drawing.Point(6, 112);
            this.button_ReadAccelerometer.Name = "button_ReadAccelerometer";
            this.button_ReadAccelerometer.Size = new System.Drawing.Size(150, 23);
            this.button_ReadAccelerometer.TabIndex = 8;
            this.button_ReadAccelerometer.Text = "Read accelerometer";
            this.button_ReadAccelerometer.UseVisualStyleBackColor = true;
            this.button_ReadAccelerometer.Click += new System.EventHandler(this.button_ReadAccelerometer_Click);
            // 
            // button_ReadCalibration
            // 
            this.button_ReadCalibration.Location = new System.Drawing.Point(6, 138);
            this.button_ReadCalibration.Name = "button_ReadCalibration";
            this.button_ReadCalibration.Size = new System.Drawing.Size(150, 23);
            this.button_ReadCalibration.TabIndex = 9;
            this.button_ReadCalibration.Text = "Read calibration";
            this.button_ReadCalibration.UseVisualStyleBackColor = true;
            this.button_ReadCalibration.Click += new System.EventHandler(this.button_ReadCalibration_Click);
            // 
            // button_WriteCalibration
            // 
            this.button_WriteCalibration.Location = new System.Drawing.Point(6, 164);
            this.button_WriteCalibration.Name = "button_WriteCalibration";
            this.button_WriteCalibration.Size = new System.Drawing.Size(150, 23);
            this.button_WriteCalibration.TabIndex = 10;
            this.button_WriteCalibration.Text = "Write calibration";
            this.button_WriteCalibration.UseVisualStyleBackColor = true;
            this.button_WriteCalibration.Click += new System.EventHandler(this.button_WriteCalibration_Click);
            // 
            // label_Accelerometer
            // 
            this.label_Accelerometer.Location = new System.Drawing.Point(6, 192);
            this.label_Accelerometer.Name = "label_Accelerometer";
            this.label_Accelerometer.Size = new System.Drawing.Size(150, 60);
            // 
            // drawAccelerometer1
            // 
            this.drawAccelerometer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.drawAccelerometer1.Location = new System.Drawing.Point(162, 33);
            this.drawAccelerometer1.Margin = new System.Windows.Forms.Padding(0);
            this.drawAccelerometer1.Name = "drawAccelerometer1";
            this.drawAccelerometer1.Size = new System.Drawing.Size(276, 323);
            this.drawAccelerometer1.TabIndex = 11;
            // 
            // label_Tractor
            // 
            this.label_Tractor.Location = new System.Drawing.Point(6, 256);
            this.label_Tractor.Name = "label_Tractor";
            this.label_Tractor.Size = new System.Drawing.Size(150, 18);
            this.label_Tractor.Text = "Tractor calibration (mm)";
            // 
            // numericUpDown_DistanceToTravel
            // 
            this.numericUpDown_DistanceToTravel.Location = new System.Drawing.Point(6, 276);
            this.numericUpDown_DistanceToTravel.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericUpDown_DistanceToTravel.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_DistanceToTravel.Name = "numericUpDown_DistanceToTravel";
            this.numericUpDown_DistanceToTravel.Size = new System.Drawing.Size(70, 20);
            this.numericUpDown_DistanceToTravel.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // button_TractorDrive
            // 
            this.button_TractorDrive.Location = new System.Drawing.Point(80, 275);
            this.button_TractorDrive.Name = "button_TractorDrive";
            this.button_TractorDrive.Size = new System.Drawing.Size(76, 23);
            this.button_TractorDrive.Text = "Drive";
            this.button_TractorDrive.Click += new System.EventHandler(this.button_TractorDrive_Click);
            // 
            // numericUpDown_DistanceTravelled
            // 
            this.numericUpDown_DistanceTravelled.DecimalPlaces = 1;
            this.numericUpDown_DistanceTravelled.Location = new System.Drawing.Point(6, 302);
            this.numericUpDown_DistanceTravelled.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericUpDown_DistanceTravelled.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_DistanceTravelled.Name = "numericUpDown_DistanceTravelled";
            this.numericUpDown_DistanceTravelled.Size = new System.Drawing.Size(70, 20);
            this.numericUpDown_DistanceTravelled.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // button_TractorApply
            // 
            this.button_TractorApply.Location = new System.Drawing.Point(80, 301);
            this.button_TractorApply.Name = "button_TractorApply";
            this.button_TractorApply.Size = new System.Drawing.Size(76, 23);
            this.button_TractorApply.Text = "Apply";
            this.button_TractorApply.Click += new System.EventHandler(this.button_TractorApply_Click);
            // 
            // button_PowerCycle
            // 
            this.button_PowerCycle.Location = new System.Drawing.Point(6, 330);
            this.button_PowerCycle.Name = "button_PowerCycle";
            this.button_PowerCycle.Size = new System.Drawing.Size(150, 23);
            this.button_PowerCycle.Text = "Power cycle control box";
            this.button_PowerCycle.Click += new System.EventHandler(this.button_PowerCycle_Click);
            // 
            // DiagnosticForm
            // 
            this.BorderWidth = 2;
            this.ClientSize = new System.Drawing.Size(440, 360);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.button11);
            this.Controls.Add(this.checkBox_DisengageSensors);
            this.Controls.Add(this.button_ReadAccelerometer);
            this.Controls.Add(this.button_ReadCalibration);
            this.Controls.Add(this.button_WriteCalibration);
            this.Controls.Add(this.label_Accelerometer);
            this.Controls.Add(this.drawAccelerometer1);
            this.Controls.Add(this.label_Tractor);
            this.Controls.Add(this.numericUpDown_DistanceToTravel);
            this.Controls.Add(this.button_TractorDrive);
            this.Controls.Add(this.numericUpDown_DistanceTravelled);
            this.Controls.Add(this.button_TractorApply);
            this.Controls.Add(this.button_PowerCycle);
            this.MinimumSize = new System.Drawing.Size(250, 250);
            this.Name = "DiagnosticForm";
            this.ShowCloseButton = true;
            this.ShowMaximizeButton = true;
            this.WindowRatio_HeightRatio = 0.5;
            this.WindowRatio_LeftRatio = 0.3;
            this.WindowRatio_TopRatio = 0.3;
            this.WindowRatio_WidthRatio = 0.35;
            this.VisibleChanged += new System.EventHandler(this.DiagnosticForm_VisibleChanged);
            this.Controls.SetChildIndex(this.drawAccelerometer1, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.Button_Close_Form, 0);
            this.Controls.SetChildIndex(this.button_maximize, 0);
            this.Controls.SetChildIndex(this.label_Title, 0);
            this.Controls.SetChildIndex(this.BorderBottomRight, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.Label label2;
        public System.Windows.Forms.Button button11;
        private System.Windows.Forms.CheckBox checkBox_DisengageSensors;
        private System.Windows.Forms.Button button_ReadAccelerometer;
        private System.Windows.Forms.Button button_ReadCalibration;
        private System.Windows.Forms.Button button_WriteCalibration;
        private System.Windows.Forms.Label label_Accelerometer;
        private SOLRITRA.DrawAccelerometer drawAccelerometer1;
        private System.Windows.Forms.Label label_Tractor;
        private System.Windows.Forms.NumericUpDown numericUpDown_DistanceToTravel;
        private System.Windows.Forms.Button button_TractorDrive;
        private System.Windows.Forms.NumericUpDown numericUpDown_DistanceTravelled;
        private System.Windows.Forms.Button button_TractorApply;
        private System.Windows.Forms.Button button_PowerCycle;
    }
}
