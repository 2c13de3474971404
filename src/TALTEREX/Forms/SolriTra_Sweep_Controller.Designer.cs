namespace TALTEREX.Forms
{
    partial class SolriTra_Sweep_Controller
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
            this.components = new System.ComponentModel.Container();
            this.panel_Controls = new System.Windows.Forms.Panel();
            this.groupBox_Status = new System.Windows.Forms.GroupBox();
            this.label_USB = new System.Windows.Forms.Label();
            this.label_UT = new System.Windows.Forms.Label();
            this.label_Encoders = new System.Windows.Forms.Label();
            this.button_Sweep = new System.Windows.Forms.Button();
            this.groupBox_Config = new System.Windows.Forms.GroupBox();
            this.label_ScanStyle = new System.Windows.Forms.Label();
            this.comboBox_ScanStyle = new System.Windows.Forms.ComboBox();
            this.label_StartDirection = new System.Windows.Forms.Label();
            this.comboBox_StartDirection = new System.Windows.Forms.ComboBox();
            this.label_ProbeWidth = new System.Windows.Forms.Label();
            this.numericUpDown_ProbeWidth = new System.Windows.Forms.NumericUpDown();
            this.label_ProbeOverlap = new System.Windows.Forms.Label();
            this.numericUpDown_ProbeOverlap = new System.Windows.Forms.NumericUpDown();
            this.label_HorizontalStep = new System.Windows.Forms.Label();
            this.numericUpDown_HorizontalStep = new System.Windows.Forms.NumericUpDown();
            this.label_HorizontalWidth = new System.Windows.Forms.Label();
            this.numericUpDown_HorizontalWidth = new System.Windows.Forms.NumericUpDown();
            this.label_VerticalLength = new System.Windows.Forms.Label();
            this.numericUpDown_VerticalLength = new System.Windows.Forms.NumericUpDown();
            this.label_Speed = new System.Windows.Forms.Label();
            this.numericUpDown_Speed = new System.Windows.Forms.NumericUpDown();
            this.button_LoadConfig = new System.Windows.Forms.Button();
            this.button_SaveConfig = new System.Windows.Forms.Button();
            this.pictureBox_AScan = new System.Windows.Forms.PictureBox();
            this.timer_Sweep = new System.Windows.Forms.Timer(this.components);
            this.panel_Controls.SuspendLayout();
            this.groupBox_Status.SuspendLayout();
            this.groupBox_Config.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ProbeWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ProbeOverlap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_HorizontalStep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_HorizontalWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_VerticalLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Speed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_AScan)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_Controls
            // 
            this.panel_Controls.Controls.Add(this.groupBox_Status);
            this.panel_Controls.Controls.Add(this.button_Sweep);
            this.panel_Controls.Controls.Add(this.groupBox_Config);
            this.panel_Controls.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_Controls.Location = new System.Drawing.Point(0, 0);
            this.panel_Controls.Name = "panel_Controls";
            this.panel_Controls.Size = new System.Drawing.Size(232, 441);
            this.panel_Controls.TabIndex = 0;
            // 
            // groupBox_Status
            // 
            this.groupBox_Status.Controls.Add(this.label_USB);
            this.groupBox_Status.Controls.Add(this.label_UT);
            this.groupBox_Status.Controls.Add(this.label_Encoders);
            this.groupBox_Status.Location = new System.Drawing.Point(4, 4);
            this.groupBox_Status.Name = "groupBox_Status";
            this.groupBox_Status.Size = new System.Drawing.Size(224, 96);
            this.groupBox_Status.TabIndex = 0;
            this.groupBox_Status.TabStop = false;
            this.groupBox_Status.Text = "Status";
            // 
            // label_USB
            // 
            this.label_USB.Location = new System.Drawing.Point(6, 18);
            this.label_USB.Name = "label_USB";
            this.label_USB.Size = new System.Drawing.Size(212, 16);
            this.label_USB.TabIndex = 0;
            this.label_USB.Text = "USB";
            // 
            // label_UT
            // 
            this.label_UT.Location = new System.Drawing.Point(6, 36);
            this.label_UT.Name = "label_UT";
            this.label_UT.Size = new System.Drawing.Size(212, 16);
            this.label_UT.TabIndex = 1;
            this.label_UT.Text = "UT";
            // 
            // label_Encoders
            // 
            this.label_Encoders.Location = new System.Drawing.Point(6, 56);
            this.label_Encoders.Name = "label_Encoders";
            this.label_Encoders.Size = new System.Drawing.Size(212, 32);
            this.label_Encoders.TabIndex = 2;
            this.label_Encoders.Text = "Drive encoder:    Sweep encoder:";
            // 
            // button_Sweep
            // 
            this.button_Sweep.Location = new System.Drawing.Point(4, 106);
            this.button_Sweep.Name = "button_Sweep";
            this.button_Sweep.Size = new System.Drawing.Size(224, 28);
            this.button_Sweep.TabIndex = 1;
            this.button_Sweep.Text = "Start sweep";
            this.button_Sweep.UseVisualStyleBackColor = true;
            this.button_Sweep.Click += new System.EventHandler(this.button_Sweep_Click);
            // 
            // groupBox_Config
            // 
            this.groupBox_Config.Controls.Add(this.label_ScanStyle);
            this.groupBox_Config.Controls.Add(this.comboBox_ScanStyle);
            this.groupBox_Config.Controls.Add(this.label_StartDirection);
            this.groupBox_Config.Controls.Add(this.comboBox_StartDirection);
            this.groupBox_Config.Controls.Add(this.label_ProbeWidth);
            this.groupBox_Config.Controls.Add(this.numericUpDown_ProbeWidth);
            this.groupBox_Config.Controls.Add(this.label_ProbeOverlap);
            this.groupBox_Config.Controls.Add(this.numericUpDown_ProbeOverlap);
            this.groupBox_Config.Controls.Add(this.label_HorizontalStep);
            this.groupBox_Config.Controls.Add(this.numericUpDown_HorizontalStep);
            this.groupBox_Config.Controls.Add(this.label_HorizontalWidth);
            this.groupBox_Config.Controls.Add(this.numericUpDown_HorizontalWidth);
            this.groupBox_Config.Controls.Add(this.label_VerticalLength);
            this.groupBox_Config.Controls.Add(this.numericUpDown_VerticalLength);
            this.groupBox_Config.Controls.Add(this.label_Speed);
            this.groupBox_Config.Controls.Add(this.numericUpDown_Speed);
            this.groupBox_Config.Controls.Add(this.button_LoadConfig);
            this.groupBox_Config.Controls.Add(this.button_SaveConfig);
            this.groupBox_Config.Location = new System.Drawing.Point(4, 140);
            this.groupBox_Config.Name = "groupBox_Config";
            this.groupBox_Config.Size = new System.Drawing.Size(224, 268);
            this.groupBox_Config.TabIndex = 2;
            this.groupBox_Config.TabStop = false;
            this.groupBox_Config.Text = "Multichannel configuration";
            // 
            // label_ScanStyle
            // 
            this.label_ScanStyle.Location = new System.Drawing.Point(6, 23);
            this.label_ScanStyle.Name = "label_ScanStyle";
            this.label_ScanStyle.Size = new System.Drawing.Size(116, 16);
            this.label_ScanStyle.TabIndex = 0;
            this.label_ScanStyle.Text = "Scan style";
            // 
            // comboBox_ScanStyle
            // 
            this.comboBox_ScanStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_ScanStyle.Location = new System.Drawing.Point(124, 20);
            this.comboBox_ScanStyle.Name = "comboBox_ScanStyle";
            this.comboBox_ScanStyle.Size = new System.Drawing.Size(94, 21);
            this.comboBox_ScanStyle.TabIndex = 1;
            this.comboBox_ScanStyle.SelectedIndexChanged += new System.EventHandler(this.config_Changed);
            // 
            // label_StartDirection
            // 
            this.label_StartDirection.Location = new System.Drawing.Point(6, 49);
            this.label_StartDirection.Name = "label_StartDirection";
            this.label_StartDirection.Size = new System.Drawing.Size(116, 16);
            this.label_StartDirection.TabIndex = 2;
            this.label_StartDirection.Text = "Start direction";
            // 
            // comboBox_StartDirection
            // 
            this.comboBox_StartDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_StartDirection.Location = new System.Drawing.Point(124, 46);
            this.comboBox_StartDirection.Name = "comboBox_StartDirection";
            this.comboBox_StartDirection.Size = new System.Drawing.Size(94, 21);
            this.comboBox_StartDirection.TabIndex = 3;
            this.comboBox_StartDirection.SelectedIndexChanged += new System.EventHandler(this.config_Changed);
            // 
            // label_ProbeWidth
            // 
            this.label_ProbeWidth.Location = new System.Drawing.Point(6, 75);
            this.label_ProbeWidth.Name = "label_ProbeWidth";
            this.label_ProbeWidth.Size = new System.Drawing.Size(116, 16);
            this.label_ProbeWidth.TabIndex = 4;
            this.label_ProbeWidth.Text = "Probe width (mm)";
            // 
            // numericUpDown_ProbeWidth
            // 
            this.numericUpDown_ProbeWidth.DecimalPlaces = 1;
            this.numericUpDown_ProbeWidth.Location = new System.Drawing.Point(124, 72);
            this.numericUpDown_ProbeWidth.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDown_ProbeWidth.Name = "numericUpDown_ProbeWidth";
            this.numericUpDown_ProbeWidth.Size = new System.Drawing.Size(94, 20);
            this.numericUpDown_ProbeWidth.TabIndex = 5;
            this.numericUpDown_ProbeWidth.ValueChanged += new System.EventHandler(this.config_Changed);
            // 
            // label_ProbeOverlap
            // 
            this.label_ProbeOverlap.Location = new System.Drawing.Point(6, 101);
            this.label_ProbeOverlap.Name = "label_ProbeOverlap";
            this.label_ProbeOverlap.Size = new System.Drawing.Size(116, 16);
            this.label_ProbeOverlap.TabIndex = 6;
            this.label_ProbeOverlap.Text = "Probe overlap (mm)";
            // 
            // numericUpDown_ProbeOverlap
            // 
            this.numericUpDown_ProbeOverlap.DecimalPlaces = 1;
            this.numericUpDown_ProbeOverlap.Location = new System.Drawing.Point(124, 98);
            this.numericUpDown_ProbeOverlap.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDown_ProbeOverlap.Name = "numericUpDown_ProbeOverlap";
            this.numericUpDown_ProbeOverlap.Size = new System.Drawing.Size(94, 20);
            this.numericUpDown_ProbeOverlap.TabIndex = 7;
            this.numericUpDown_ProbeOverlap.ValueChanged += new System.EventHandler(this.config_Changed);
            // 
            // label_HorizontalStep
            // 
            this.label_HorizontalStep.Location = new System.Drawing.Point(6, 127);
            this.label_HorizontalStep.Name = "label_HorizontalStep";
            this.label_HorizontalStep.Size = new System.Drawing.Size(116, 16);
            this.label_HorizontalStep.TabIndex = 8;
            this.label_HorizontalStep.Text = "Horizontal step (mm)";
            // 
            // numericUpDown_HorizontalStep
            // 
            this.numericUpDown_HorizontalStep.DecimalPlaces = 1;
            this.numericUpDown_HorizontalStep.Location = new System.Drawing.Point(124, 124);
            this.numericUpDown_HorizontalStep.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDown_HorizontalStep.Name = "numericUpDown_HorizontalStep";
            this.numericUpDown_HorizontalStep.Size = new System.Drawing.Size(94, 20);
            this.numericUpDown_HorizontalStep.TabIndex = 9;
            this.numericUpDown_HorizontalStep.ValueChanged += new System.EventHandler(this.config_Changed);
            // 
            // label_HorizontalWidth
            // 
            this.label_HorizontalWidth.Location = new System.Drawing.Point(6, 153);
            this.label_HorizontalWidth.Name = "label_HorizontalWidth";
            this.label_HorizontalWidth.Size = new System.Drawing.Size(116, 16);
            this.label_HorizontalWidth.TabIndex = 10;
            this.label_HorizontalWidth.Text = "Horizontal width (mm)";
            // 
            // numericUpDown_HorizontalWidth
            // 
            this.numericUpDown_HorizontalWidth.DecimalPlaces = 1;
            this.numericUpDown_HorizontalWidth.Location = new System.Drawing.Point(124, 150);
            this.numericUpDown_HorizontalWidth.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpDown_HorizontalWidth.Name = "numericUpDown_HorizontalWidth";
            this.numericUpDown_HorizontalWidth.Size = new System.Drawing.Size(94, 20);
            this.numericUpDown_HorizontalWidth.TabIndex = 11;
            this.numericUpDown_HorizontalWidth.ValueChanged += new System.EventHandler(this.config_Changed);
            // 
            // label_VerticalLength
            // 
            this.label_VerticalLength.Location = new System.Drawing.Point(6, 179);
            this.label_VerticalLength.Name = "label_VerticalLength";
            this.label_VerticalLength.Size = new System.Drawing.Size(116, 16);
            this.label_VerticalLength.TabIndex = 12;
            this.label_VerticalLength.Text = "Vertical length (mm)";
            // 
            // numericUpDown_VerticalLength
            // 
            this.numericUpDown_VerticalLength.DecimalPlaces = 1;
            this.numericUpDown_VerticalLength.Location = new System.Drawing.Point(124, 176);
            this.numericUpDown_VerticalLength.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpDown_VerticalLength.Name = "numericUpDown_VerticalLength";
            this.numericUpDown_VerticalLength.Size = new System.Drawing.Size(94, 20);
            this.numericUpDown_VerticalLength.TabIndex = 13;
            this.numericUpDown_VerticalLength.ValueChanged += new System.EventHandler(this.config_Changed);
            // 
            // label_Speed
            // 
            this.label_Speed.Location = new System.Drawing.Point(6, 205);
            this.label_Speed.Name = "label_Speed";
            this.label_Speed.Size = new System.Drawing.Size(116, 16);
            this.label_Speed.TabIndex = 14;
            this.label_Speed.Text = "Speed of travel";
            // 
            // numericUpDown_Speed
            // 
            this.numericUpDown_Speed.DecimalPlaces = 0;
            this.numericUpDown_Speed.Location = new System.Drawing.Point(124, 202);
            this.numericUpDown_Speed.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericUpDown_Speed.Name = "numericUpDown_Speed";
            this.numericUpDown_Speed.Size = new System.Drawing.Size(94, 20);
            this.numericUpDown_Speed.TabIndex = 15;
            this.numericUpDown_Speed.ValueChanged += new System.EventHandler(this.config_Changed);
            // 
            // button_LoadConfig
            // 
            this.button_LoadConfig.Location = new System.Drawing.Point(6, 234);
            this.button_LoadConfig.Name = "button_LoadConfig";
            this.button_LoadConfig.Size = new System.Drawing.Size(104, 26);
            this.button_LoadConfig.TabIndex = 16;
            this.button_LoadConfig.Text = "Load...";
            this.button_LoadConfig.UseVisualStyleBackColor = true;
            this.button_LoadConfig.Click += new System.EventHandler(this.button_LoadConfig_Click);
            // 
            // button_SaveConfig
            // 
            this.button_SaveConfig.Location = new System.Drawing.Point(114, 234);
            this.button_SaveConfig.Name = "button_SaveConfig";
            this.button_SaveConfig.Size = new System.Drawing.Size(104, 26);
            this.button_SaveConfig.TabIndex = 17;
            this.button_SaveConfig.Text = "Save...";
            this.button_SaveConfig.UseVisualStyleBackColor = true;
            this.button_SaveConfig.Click += new System.EventHandler(this.button_SaveConfig_Click);
            // 
            // pictureBox_AScan
            // 
            this.pictureBox_AScan.BackColor = System.Drawing.Color.Black;
            this.pictureBox_AScan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_AScan.Location = new System.Drawing.Point(232, 0);
            this.pictureBox_AScan.Name = "pictureBox_AScan";
            this.pictureBox_AScan.Size = new System.Drawing.Size(552, 441);
            this.pictureBox_AScan.TabIndex = 1;
            this.pictureBox_AScan.TabStop = false;
            // 
            // timer_Sweep
            // 
            this.timer_Sweep.Interval = 50;
            this.timer_Sweep.Tick += new System.EventHandler(this.timer_Sweep_Tick);
            // 
            // SolriTra_Sweep_Controller
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox_AScan);
            this.Controls.Add(this.panel_Controls);
            this.Name = "SolriTra_Sweep_Controller";
            this.Size = new System.Drawing.Size(784, 441);
            this.panel_Controls.ResumeLayout(false);
            this.groupBox_Status.ResumeLayout(false);
            this.groupBox_Config.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ProbeWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ProbeOverlap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_HorizontalStep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_HorizontalWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_VerticalLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Speed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_AScan)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_Controls;
        private System.Windows.Forms.GroupBox groupBox_Status;
        private System.Windows.Forms.Label label_USB;
        private System.Windows.Forms.Label label_UT;
        private System.Windows.Forms.Label label_Encoders;
        private System.Windows.Forms.Button button_Sweep;
        private System.Windows.Forms.GroupBox groupBox_Config;
        private System.Windows.Forms.Label label_ScanStyle;
        private System.Windows.Forms.ComboBox comboBox_ScanStyle;
        private System.Windows.Forms.Label label_StartDirection;
        private System.Windows.Forms.ComboBox comboBox_StartDirection;
        private System.Windows.Forms.Label label_ProbeWidth;
        private System.Windows.Forms.NumericUpDown numericUpDown_ProbeWidth;
        private System.Windows.Forms.Label label_ProbeOverlap;
        private System.Windows.Forms.NumericUpDown numericUpDown_ProbeOverlap;
        private System.Windows.Forms.Label label_HorizontalStep;
        private System.Windows.Forms.NumericUpDown numericUpDown_HorizontalStep;
        private System.Windows.Forms.Label label_HorizontalWidth;
        private System.Windows.Forms.NumericUpDown numericUpDown_HorizontalWidth;
        private System.Windows.Forms.Label label_VerticalLength;
        private System.Windows.Forms.NumericUpDown numericUpDown_VerticalLength;
        private System.Windows.Forms.Label label_Speed;
        private System.Windows.Forms.NumericUpDown numericUpDown_Speed;
        private System.Windows.Forms.Button button_LoadConfig;
        private System.Windows.Forms.Button button_SaveConfig;
        private System.Windows.Forms.PictureBox pictureBox_AScan;
        private System.Windows.Forms.Timer timer_Sweep;
    }
}
