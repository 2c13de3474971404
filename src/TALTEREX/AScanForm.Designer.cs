namespace TALTEREX
{
    partial class AScanForm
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
            this.DrawAscan1 = new SOLRITRA.DrawAscan();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.button_AddGate = new System.Windows.Forms.Button();
            this.button_RemoveGate = new System.Windows.Forms.Button();
            this.label_GateType = new System.Windows.Forms.Label();
            this.comboBox_GateType = new System.Windows.Forms.ComboBox();
            this.label_MeasureFrom = new System.Windows.Forms.Label();
            this.comboBox_MeasureFrom = new System.Windows.Forms.ComboBox();
            this.label_Velocity = new System.Windows.Forms.Label();
            this.numericUpDown_Velocity = new System.Windows.Forms.NumericUpDown();
            this.label_PeakSelection = new System.Windows.Forms.Label();
            this.numericUpDown_PeakSelection = new System.Windows.Forms.NumericUpDown();
            this.label_FlankOffset = new System.Windows.Forms.Label();
            this.numericUpDown_FlankOffset = new System.Windows.Forms.NumericUpDown();
            this.checkBox_UseGate = new System.Windows.Forms.CheckBox();
            this.button_StartAScan = new System.Windows.Forms.Button();
            this.button_Reanalyse = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Velocity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_PeakSelection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FlankOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.Size = new System.Drawing.Size(448, 26);
            this.label_Title.Text = "A-Scan";
            // 
            // Button_Close_Form
            // 
            this.Button_Close_Form.Location = new System.Drawing.Point(533, 10);
            // 
            // button_maximize
            // 
            this.button_maximize.Location = new System.Drawing.Point(506, 10);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(453, 26);
            // 
            // BorderBottomRight
            // 
            this.BorderBottomRight.Location = new System.Drawing.Point(540, 442);
            // 
            // DrawAscan1
            // 
            this.DrawAscan1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DrawAscan1.Location = new System.Drawing.Point(2, 33);
            this.DrawAscan1.Margin = new System.Windows.Forms.Padding(0);
            this.DrawAscan1.Name = "DrawAscan1";
            this.DrawAscan1.Size = new System.Drawing.Size(404, 423);
            this.DrawAscan1.TabIndex = 6;
            // 
            // listBox1
            // 
            this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox1.Location = new System.Drawing.Point(412, 33);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(140, 95);
            this.listBox1.TabIndex = 7;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // button_AddGate
            // 
            this.button_AddGate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_AddGate.Location = new System.Drawing.Point(412, 130);
            this.button_AddGate.Name = "button_AddGate";
            this.button_AddGate.Size = new System.Drawing.Size(68, 23);
            this.button_AddGate.TabIndex = 8;
            this.button_AddGate.Text = "Add gate";
            this.button_AddGate.UseVisualStyleBackColor = true;
            this.button_AddGate.Click += new System.EventHandler(this.button_AddGate_Click);
            // 
            // button_RemoveGate
            // 
            this.button_RemoveGate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_RemoveGate.Location = new System.Drawing.Point(484, 130);
            this.button_RemoveGate.Name = "button_RemoveGate";
            this.button_RemoveGate.Size = new System.Drawing.Size(68, 23);
            this.button_RemoveGate.TabIndex = 9;
            this.button_RemoveGate.Text = "Remove";
            this.button_RemoveGate.UseVisualStyleBackColor = true;
            this.button_RemoveGate.Click += new System.EventHandler(this.button_RemoveGate_Click);
            // 
            // label_GateType
            // 
            this.label_GateType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_GateType.AutoSize = true;
            this.label_GateType.Location = new System.Drawing.Point(412, 158);
            this.label_GateType.Name = "label_GateType";
            this.label_GateType.Text = "Gate type";
            // 
            // comboBox_GateType
            // 
            this.comboBox_GateType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_GateType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_GateType.Location = new System.Drawing.Point(412, 174);
            this.comboBox_GateType.Name = "comboBox_GateType";
            this.comboBox_GateType.Size = new System.Drawing.Size(140, 21);
            this.comboBox_GateType.TabIndex = 10;
            this.comboBox_GateType.SelectedIndexChanged += new System.EventHandler(this.GateControl_ValueChanged);
            // 
            // label_MeasureFrom
            // 
            this.label_MeasureFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_MeasureFrom.AutoSize = true;
            this.label_MeasureFrom.Location = new System.Drawing.Point(412, 198);
            this.label_MeasureFrom.Name = "label_MeasureFrom";
            this.label_MeasureFrom.Text = "Measure from";
            // 
            // comboBox_MeasureFrom
            // 
            this.comboBox_MeasureFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_MeasureFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_MeasureFrom.Location = new System.Drawing.Point(412, 214);
            this.comboBox_MeasureFrom.Name = "comboBox_MeasureFrom";
            this.comboBox_MeasureFrom.Size = new System.Drawing.Size(140, 21);
            this.comboBox_MeasureFrom.TabIndex = 11;
            this.comboBox_MeasureFrom.SelectedIndexChanged += new System.EventHandler(this.GateControl_ValueChanged);
            // 
            // label_Velocity
            // 
            this.label_Velocity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_Velocity.AutoSize = true;
            this.label_Velocity.Location = new System.Drawing.Point(412, 238);
            this.label_Velocity.Name = "label_Velocity";
            this.label_Velocity.Text = "Velocity (mm/us)";
            // 
            // numericUpDown_Velocity
            // 
            this.numericUpDown_Velocity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDown_Velocity.DecimalPlaces = 3;
            this.numericUpDown_Velocity.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.numericUpDown_Velocity.Location = new System.Drawing.Point(412, 254);
            this.numericUpDown_Velocity.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            this.numericUpDown_Velocity.Minimum = new decimal(new int[] { 1, 0, 0, 196608 });
            this.numericUpDown_Velocity.Name = "numericUpDown_Velocity";
            this.numericUpDown_Velocity.Size = new System.Drawing.Size(140, 20);
            this.numericUpDown_Velocity.TabIndex = 12;
            this.numericUpDown_Velocity.Value = new decimal(new int[] { 596, 0, 0, 131072 });
            this.numericUpDown_Velocity.ValueChanged += new System.EventHandler(this.GateControl_ValueChanged);
            // 
            // label_PeakSelection
            // 
            this.label_PeakSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_PeakSelection.AutoSize = true;
            this.label_PeakSelection.Location = new System.Drawing.Point(412, 278);
            this.label_PeakSelection.Name = "label_PeakSelection";
            this.label_PeakSelection.Text = "Dynamic peak selection (%)";
            // 
            // numericUpDown_PeakSelection
            // 
            this.numericUpDown_PeakSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDown_PeakSelection.Location = new System.Drawing.Point(412, 294);
            this.numericUpDown_PeakSelection.Name = "numericUpDown_PeakSelection";
            this.numericUpDown_PeakSelection.Size = new System.Drawing.Size(140, 20);
            this.numericUpDown_PeakSelection.TabIndex = 13;
            this.numericUpDown_PeakSelection.ValueChanged += new System.EventHandler(this.GateControl_ValueChanged);
            // 
            // label_FlankOffset
            // 
            this.label_FlankOffset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_FlankOffset.AutoSize = true;
            this.label_FlankOffset.Location = new System.Drawing.Point(412, 318);
            this.label_FlankOffset.Name = "label_FlankOffset";
            this.label_FlankOffset.Text = "Flank offset (samples)";
            // 
            // numericUpDown_FlankOffset
            // 
            this.numericUpDown_FlankOffset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDown_FlankOffset.Location = new System.Drawing.Point(412, 334);
            this.numericUpDown_FlankOffset.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDown_FlankOffset.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            this.numericUpDown_FlankOffset.Name = "numericUpDown_FlankOffset";
            this.numericUpDown_FlankOffset.Size = new System.Drawing.Size(140, 20);
            this.numericUpDown_FlankOffset.TabIndex = 14;
            this.numericUpDown_FlankOffset.ValueChanged += new System.EventHandler(this.GateControl_ValueChanged);
            // 
            // checkBox_UseGate
            // 
            this.checkBox_UseGate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_UseGate.AutoSize = true;
            this.checkBox_UseGate.Location = new System.Drawing.Point(412, 358);
            this.checkBox_UseGate.Name = "checkBox_UseGate";
            this.checkBox_UseGate.TabIndex = 15;
            this.checkBox_UseGate.Text = "Use gate";
            this.checkBox_UseGate.UseVisualStyleBackColor = true;
            this.checkBox_UseGate.CheckedChanged += new System.EventHandler(this.GateControl_ValueChanged);
            // 
            // button_StartAScan
            // 
            this.button_StartAScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_StartAScan.Location = new System.Drawing.Point(412, 382);
            this.button_StartAScan.Name = "button_StartAScan";
            this.button_StartAScan.Size = new System.Drawing.Size(140, 23);
            this.button_StartAScan.TabIndex = 16;
            this.button_StartAScan.Text = "Start A-Scan";
            this.button_StartAScan.UseVisualStyleBackColor = true;
            this.button_StartAScan.Click += new System.EventHandler(this.button_StartAScan_Click);
            // 
            // button_Reanalyse
            // 
            this.button_Reanalyse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Reanalyse.Enabled = false;
            this.button_Reanalyse.Location = new System.Drawing.Point(412, 408);
            this.button_Reanalyse.Name = "button_Reanalyse";
            this.button_Reanalyse.Size = new System.Drawing.Size(140, 23);
            this.button_Reanalyse.TabIndex = 17;
            this.button_Reanalyse.Text = "Re-analyse C-Scan";
            this.button_Reanalyse.UseVisualStyleBackColor = true;
            this.button_Reanalyse.Click += new System.EventHandler(this.button_Reanalyse_Click);
            // 
            // AScanForm
            // 
            this.BorderWidth = 2;
            this.ClientSize = new System.Drawing.Size(560, 460);
            this.Controls.Add(this.DrawAscan1);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.button_AddGate);
            this.Controls.Add(this.button_RemoveGate);
            this.Controls.Add(this.label_GateType);
            this.Controls.Add(this.comboBox_GateType);
            this.Controls.Add(this.label_MeasureFrom);
            this.Controls.Add(this.comboBox_MeasureFrom);
            this.Controls.Add(this.label_Velocity);
            this.Controls.Add(this.numericUpDown_Velocity);
            this.Controls.Add(this.label_PeakSelection);
            this.Controls.Add(this.numericUpDown_PeakSelection);
            this.Controls.Add(this.label_FlankOffset);
            this.Controls.Add(this.numericUpDown_FlankOffset);
            this.Controls.Add(this.checkBox_UseGate);
            this.Controls.Add(this.button_StartAScan);
            this.Controls.Add(this.button_Reanalyse);
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "AScanForm";
            this.ShowCloseButton = true;
            this.ShowMaximizeButton = true;
            this.WindowRatio_HeightRatio = 0.5;
            this.WindowRatio_LeftRatio = 0.5;
            this.WindowRatio_TopRatio = 0.01;
            this.WindowRatio_WidthRatio = 0.45;
            this.Controls.SetChildIndex(this.DrawAscan1, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.Button_Close_Form, 0);
            this.Controls.SetChildIndex(this.button_maximize, 0);
            this.Controls.SetChildIndex(this.label_Title, 0);
            this.Controls.SetChildIndex(this.BorderBottomRight, 0);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Velocity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_PeakSelection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FlankOffset)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public SOLRITRA.DrawAscan DrawAscan1;
        public System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button button_AddGate;
        private System.Windows.Forms.Button button_RemoveGate;
        private System.Windows.Forms.Label label_GateType;
        private System.Windows.Forms.ComboBox comboBox_GateType;
        private System.Windows.Forms.Label label_MeasureFrom;
        private System.Windows.Forms.ComboBox comboBox_MeasureFrom;
        private System.Windows.Forms.Label label_Velocity;
        private System.Windows.Forms.NumericUpDown numericUpDown_Velocity;
        private System.Windows.Forms.Label label_PeakSelection;
        private System.Windows.Forms.NumericUpDown numericUpDown_PeakSelection;
        private System.Windows.Forms.Label label_FlankOffset;
        private System.Windows.Forms.NumericUpDown numericUpDown_FlankOffset;
        private System.Windows.Forms.CheckBox checkBox_UseGate;
        private System.Windows.Forms.Button button_StartAScan;
        private System.Windows.Forms.Button button_Reanalyse;
    }
}
