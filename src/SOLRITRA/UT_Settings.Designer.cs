namespace SOLRITRA
{
    partial class UT_Settings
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
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.textBoxApply8 = new TALTEREX.TextBoxApply();
            this.label15 = new System.Windows.Forms.Label();
            this.textBoxApply7 = new TALTEREX.TextBoxApply();
            this.label13 = new System.Windows.Forms.Label();
            this.textBoxApply4 = new TALTEREX.TextBoxApply();
            this.textBoxApply6 = new TALTEREX.TextBoxApply();
            this.label14 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.trackBar9 = new System.Windows.Forms.TrackBar();
            this.label30 = new System.Windows.Forms.Label();
            this.textBoxApply17 = new TALTEREX.TextBoxApply();
            this.label31 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.textBoxApply2 = new TALTEREX.TextBoxApply();
            this.textBoxApply3 = new TALTEREX.TextBoxApply();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.scrollControl_BufferLength = new TALTEREX.ScrollControl();
            this.scrollControl_Gain = new TALTEREX.ScrollControl();
            this.scrollControl_TriggerDelay = new TALTEREX.ScrollControl();
            this.scrollControl_flankError = new TALTEREX.ScrollControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.comboBox_SmoothType = new System.Windows.Forms.ComboBox();
            this.scrollControl_window_size = new TALTEREX.ScrollControl();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.button3 = new System.Windows.Forms.Button();
            this.comboBox3 = new System.Windows.Forms.ComboBox();
            this.scrollControl_DynamicPeakSelection = new TALTEREX.ScrollControl();
            this.scrollControl_PulseWidth = new TALTEREX.ScrollControl();
            this.scrollContro_DCOffset = new TALTEREX.ScrollControl();
            this.scrollControl_PulseVoltage = new TALTEREX.ScrollControl();
            this.scrollControl_PRF = new TALTEREX.ScrollControl();
            this.scrollControl_averaging = new TALTEREX.ScrollControl();
            this.button4 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxApply1 = new TALTEREX.TextBoxApply();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.groupBox_UTTransducerMode = new System.Windows.Forms.GroupBox();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.panel6.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar9)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox_UTTransducerMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Full Rectification",
            "+ive Half Rectification",
            "-ive Half Rectification",
            "RF"});
            this.comboBox1.Location = new System.Drawing.Point(7, 25);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(212, 21);
            this.comboBox1.TabIndex = 4;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label5.Location = new System.Drawing.Point(198, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(26, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "kHz";
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label6.Location = new System.Drawing.Point(198, 43);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(26, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "kHz";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4.Location = new System.Drawing.Point(6, 41);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(79, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "High-pass Filter";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label3.Location = new System.Drawing.Point(6, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Low-pass Filter";
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoSize = true;
            this.label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label8.Location = new System.Drawing.Point(202, 26);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(23, 13);
            this.label8.TabIndex = 10;
            this.label8.Text = "mm";
            // 
            // comboBox2
            // 
            this.comboBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Items.AddRange(new object[] {
            "120  (50MHz sampling rate)",
            "240  (25MHz sampling rate)",
            "480  (12.5MHz sampling rate)",
            "960  (6.25MHz sampling rate)"});
            this.comboBox2.Location = new System.Drawing.Point(6, 23);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(187, 21);
            this.comboBox2.TabIndex = 4;
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.button2);
            this.panel6.Controls.Add(this.button1);
            this.panel6.Controls.Add(this.textBoxApply8);
            this.panel6.Controls.Add(this.label15);
            this.panel6.Controls.Add(this.textBoxApply7);
            this.panel6.Controls.Add(this.label13);
            this.panel6.Controls.Add(this.textBoxApply4);
            this.panel6.Controls.Add(this.textBoxApply6);
            this.panel6.Controls.Add(this.label14);
            this.panel6.Location = new System.Drawing.Point(3, 56);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(245, 156);
            this.panel6.TabIndex = 11;
            this.panel6.Paint += new System.Windows.Forms.PaintEventHandler(this.panel6_Paint);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(134, 128);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(100, 22);
            this.button2.TabIndex = 20;
            this.button2.Text = "Clear Text";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(134, 87);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(100, 35);
            this.button1.TabIndex = 19;
            this.button1.Text = "Apply";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBoxApply8
            // 
            this.textBoxApply8.InitialString = "UNASSIGNED";
            this.textBoxApply8.Location = new System.Drawing.Point(3, 2);
            this.textBoxApply8.Multiline = true;
            this.textBoxApply8.Name = "textBoxApply8";
            this.textBoxApply8.ShowRedBeforeEnter = true;
            this.textBoxApply8.Size = new System.Drawing.Size(83, 153);
            this.textBoxApply8.TabIndex = 18;
            this.textBoxApply8.Text = "UNASSIGNED";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(89, 64);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(39, 13);
            this.label15.TabIndex = 17;
            this.label15.Text = "lParam";
            // 
            // textBoxApply7
            // 
            this.textBoxApply7.InitialString = "UNASSIGNED";
            this.textBoxApply7.Location = new System.Drawing.Point(134, 61);
            this.textBoxApply7.Name = "textBoxApply7";
            this.textBoxApply7.ShowRedBeforeEnter = true;
            this.textBoxApply7.Size = new System.Drawing.Size(100, 20);
            this.textBoxApply7.TabIndex = 16;
            this.textBoxApply7.Text = "0";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(89, 38);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(45, 13);
            this.label13.TabIndex = 13;
            this.label13.Text = "wParam";
            // 
            // textBoxApply4
            // 
            this.textBoxApply4.InitialString = "UNASSIGNED";
            this.textBoxApply4.Location = new System.Drawing.Point(134, 35);
            this.textBoxApply4.Name = "textBoxApply4";
            this.textBoxApply4.ShowRedBeforeEnter = true;
            this.textBoxApply4.Size = new System.Drawing.Size(100, 20);
            this.textBoxApply4.TabIndex = 12;
            this.textBoxApply4.Text = "0";
            // 
            // textBoxApply6
            // 
            this.textBoxApply6.InitialString = "UNASSIGNED";
            this.textBoxApply6.Location = new System.Drawing.Point(134, 10);
            this.textBoxApply6.Name = "textBoxApply6";
            this.textBoxApply6.ShowRedBeforeEnter = true;
            this.textBoxApply6.Size = new System.Drawing.Size(100, 20);
            this.textBoxApply6.TabIndex = 10;
            this.textBoxApply6.Text = "1000";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(89, 13);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(34, 13);
            this.label14.TabIndex = 11;
            this.label14.Text = "Mode";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.trackBar9);
            this.panel5.Controls.Add(this.label30);
            this.panel5.Controls.Add(this.textBoxApply17);
            this.panel5.Controls.Add(this.label31);
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(372, 53);
            this.panel5.TabIndex = 16;
            // 
            // trackBar9
            // 
            this.trackBar9.LargeChange = 10;
            this.trackBar9.Location = new System.Drawing.Point(133, 5);
            this.trackBar9.Maximum = 12;
            this.trackBar9.Minimum = 6;
            this.trackBar9.Name = "trackBar9";
            this.trackBar9.Size = new System.Drawing.Size(106, 45);
            this.trackBar9.TabIndex = 9;
            this.trackBar9.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.trackBar9.Value = 12;
            this.trackBar9.Scroll += new System.EventHandler(this.trackBar9_Scroll);
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label30.Location = new System.Drawing.Point(319, 20);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(45, 13);
            this.label30.TabIndex = 8;
            this.label30.Text = "samples";
            // 
            // textBoxApply17
            // 
            this.textBoxApply17.Enabled = false;
            this.textBoxApply17.InitialString = "UNASSIGNED";
            this.textBoxApply17.Location = new System.Drawing.Point(245, 17);
            this.textBoxApply17.Name = "textBoxApply17";
            this.textBoxApply17.ShowRedBeforeEnter = true;
            this.textBoxApply17.Size = new System.Drawing.Size(70, 20);
            this.textBoxApply17.TabIndex = 4;
            this.textBoxApply17.Text = "UNASSIGNED";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label31.Location = new System.Drawing.Point(6, 20);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(129, 13);
            this.label31.TabIndex = 5;
            this.label31.Text = "Signal Capture Resolution";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBox3);
            this.groupBox2.Controls.Add(this.checkBox2);
            this.groupBox2.Controls.Add(this.checkBox1);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.textBoxApply2);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.textBoxApply3);
            this.groupBox2.Location = new System.Drawing.Point(3, 285);
            this.groupBox2.MinimumSize = new System.Drawing.Size(230, 65);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(230, 111);
            this.groupBox2.TabIndex = 27;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Signal Filter";
            this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new System.Drawing.Point(129, 84);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(101, 17);
            this.checkBox3.TabIndex = 13;
            this.checkBox3.Text = "Show Envelope";
            this.checkBox3.UseVisualStyleBackColor = true;
            this.checkBox3.Visible = false;
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new System.Drawing.Point(6, 88);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(143, 17);
            this.checkBox2.TabIndex = 11;
            this.checkBox2.Text = "Enable Grass Level Filter";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(6, 61);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(212, 17);
            this.checkBox1.TabIndex = 10;
            this.checkBox1.Text = "Disable High Pass and Low Pass Filters";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // textBoxApply2
            // 
            this.textBoxApply2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxApply2.InitialString = "UNASSIGNED";
            this.textBoxApply2.Location = new System.Drawing.Point(90, 16);
            this.textBoxApply2.Name = "textBoxApply2";
            this.textBoxApply2.ShowRedBeforeEnter = true;
            this.textBoxApply2.Size = new System.Drawing.Size(101, 20);
            this.textBoxApply2.TabIndex = 4;
            this.textBoxApply2.Text = "UNASSIGNED";
            this.textBoxApply2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            this.textBoxApply2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox2_KeyUp);
            // 
            // textBoxApply3
            // 
            this.textBoxApply3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxApply3.InitialString = "UNASSIGNED";
            this.textBoxApply3.Location = new System.Drawing.Point(90, 38);
            this.textBoxApply3.Name = "textBoxApply3";
            this.textBoxApply3.ShowRedBeforeEnter = true;
            this.textBoxApply3.Size = new System.Drawing.Size(101, 20);
            this.textBoxApply3.TabIndex = 6;
            this.textBoxApply3.Text = "UNASSIGNED";
            this.textBoxApply3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            this.textBoxApply3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox3_KeyUp);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.comboBox1);
            this.groupBox3.Location = new System.Drawing.Point(3, 473);
            this.groupBox3.MinimumSize = new System.Drawing.Size(230, 65);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(230, 65);
            this.groupBox3.TabIndex = 28;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Signal Rectification";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Controls.Add(this.comboBox2);
            this.groupBox4.Location = new System.Drawing.Point(239, 402);
            this.groupBox4.MinimumSize = new System.Drawing.Size(230, 65);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(230, 65);
            this.groupBox4.TabIndex = 29;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Maximum A-Scan range (at 6m/s)";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.flowLayoutPanel1.Controls.Add(this.scrollControl_BufferLength);
            this.flowLayoutPanel1.Controls.Add(this.scrollControl_Gain);
            this.flowLayoutPanel1.Controls.Add(this.scrollControl_TriggerDelay);
            this.flowLayoutPanel1.Controls.Add(this.scrollControl_flankError);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.groupBox5);
            this.flowLayoutPanel1.Controls.Add(this.groupBox2);
            this.flowLayoutPanel1.Controls.Add(this.scrollControl_DynamicPeakSelection);
            this.flowLayoutPanel1.Controls.Add(this.scrollControl_PulseWidth);
            this.flowLayoutPanel1.Controls.Add(this.groupBox4);
            this.flowLayoutPanel1.Controls.Add(this.groupBox3);
            this.flowLayoutPanel1.Controls.Add(this.scrollContro_DCOffset);
            this.flowLayoutPanel1.Controls.Add(this.scrollControl_PulseVoltage);
            this.flowLayoutPanel1.Controls.Add(this.scrollControl_PRF);
            this.flowLayoutPanel1.Controls.Add(this.scrollControl_averaging);
            this.flowLayoutPanel1.Controls.Add(this.button4);
            this.flowLayoutPanel1.Controls.Add(this.groupBox1);
            this.flowLayoutPanel1.Controls.Add(this.groupBox6);
            this.flowLayoutPanel1.Controls.Add(this.groupBox_UTTransducerMode);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(526, 536);
            this.flowLayoutPanel1.TabIndex = 30;
            // 
            // scrollControl_BufferLength
            // 
            this.scrollControl_BufferLength.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_BufferLength.DoChecks = true;
            this.scrollControl_BufferLength.EnableTextBox = true;
            this.scrollControl_BufferLength.Location = new System.Drawing.Point(3, 3);
            this.scrollControl_BufferLength.MaximumSize = new System.Drawing.Size(500, 71);
            this.scrollControl_BufferLength.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_BufferLength.Name = "scrollControl_BufferLength";
            this.scrollControl_BufferLength.Output = 0D;
            this.scrollControl_BufferLength.Scroll_LargeChange = 1;
            this.scrollControl_BufferLength.Scroll_Maximum = 20;
            this.scrollControl_BufferLength.Scroll_Minimum = 4;
            this.scrollControl_BufferLength.Scroll_Multiplier = 100;
            this.scrollControl_BufferLength.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollControl_BufferLength.Scroll_SmallChange = 1;
            this.scrollControl_BufferLength.Scroll_TickFrequency = 6;
            this.scrollControl_BufferLength.Scroll_Value = 20;
            this.scrollControl_BufferLength.Show_TextBox = false;
            this.scrollControl_BufferLength.Size = new System.Drawing.Size(230, 71);
            this.scrollControl_BufferLength.TabIndex = 19;
            this.scrollControl_BufferLength.TextBoxText = "2000";
            this.scrollControl_BufferLength.Title = "Range";
            this.scrollControl_BufferLength.ToopTipText = "Change the time/distance scale of the A-Scan signal";
            this.scrollControl_BufferLength.Units = "";
            this.scrollControl_BufferLength.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl1_OnScrollEvent);
            this.scrollControl_BufferLength.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl1_OnLeftClickEvent);
            this.scrollControl_BufferLength.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl1_OnRightClickEvent);
            this.scrollControl_BufferLength.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl1_OnTextBoxKeyUp);
            this.scrollControl_BufferLength.Load += new System.EventHandler(this.scrollControl1_Load);
            // 
            // scrollControl_Gain
            // 
            this.scrollControl_Gain.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_Gain.DoChecks = true;
            this.scrollControl_Gain.EnableTextBox = true;
            this.scrollControl_Gain.Location = new System.Drawing.Point(239, 3);
            this.scrollControl_Gain.MaximumSize = new System.Drawing.Size(500, 61);
            this.scrollControl_Gain.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_Gain.Name = "scrollControl_Gain";
            this.scrollControl_Gain.Output = 0D;
            this.scrollControl_Gain.Scroll_LargeChange = 20;
            this.scrollControl_Gain.Scroll_Maximum = 1023;
            this.scrollControl_Gain.Scroll_Minimum = 10;
            this.scrollControl_Gain.Scroll_Multiplier = 1;
            this.scrollControl_Gain.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollControl_Gain.Scroll_SmallChange = 5;
            this.scrollControl_Gain.Scroll_TickFrequency = 100;
            this.scrollControl_Gain.Scroll_Value = 10;
            this.scrollControl_Gain.Show_TextBox = true;
            this.scrollControl_Gain.Size = new System.Drawing.Size(230, 65);
            this.scrollControl_Gain.TabIndex = 22;
            this.scrollControl_Gain.TextBoxText = "";
            this.scrollControl_Gain.Title = "Gain";
            this.scrollControl_Gain.ToopTipText = "A-Scan signal strength adjustment of the A-Scan";
            this.scrollControl_Gain.Units = "dB";
            this.scrollControl_Gain.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_Gain_OnScrollEvent);
            this.scrollControl_Gain.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_Gain_OnLeftClickEvent);
            this.scrollControl_Gain.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_Gain_OnRightClickEvent);
            this.scrollControl_Gain.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_Gain_OnTextBoxKeyUp);
            this.scrollControl_Gain.Load += new System.EventHandler(this.scrollControl_Gain_Load);
            // 
            // scrollControl_TriggerDelay
            // 
            this.scrollControl_TriggerDelay.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_TriggerDelay.DoChecks = true;
            this.scrollControl_TriggerDelay.EnableTextBox = true;
            this.scrollControl_TriggerDelay.Location = new System.Drawing.Point(3, 80);
            this.scrollControl_TriggerDelay.MaximumSize = new System.Drawing.Size(500, 61);
            this.scrollControl_TriggerDelay.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_TriggerDelay.Name = "scrollControl_TriggerDelay";
            this.scrollControl_TriggerDelay.Output = 0D;
            this.scrollControl_TriggerDelay.Scroll_LargeChange = 100;
            this.scrollControl_TriggerDelay.Scroll_Maximum = 6000;
            this.scrollControl_TriggerDelay.Scroll_Minimum = 2;
            this.scrollControl_TriggerDelay.Scroll_Multiplier = 1;
            this.scrollControl_TriggerDelay.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollControl_TriggerDelay.Scroll_SmallChange = 10;
            this.scrollControl_TriggerDelay.Scroll_TickFrequency = 1000;
            this.scrollControl_TriggerDelay.Scroll_Value = 2;
            this.scrollControl_TriggerDelay.Show_TextBox = true;
            this.scrollControl_TriggerDelay.Size = new System.Drawing.Size(230, 65);
            this.scrollControl_TriggerDelay.TabIndex = 20;
            this.scrollControl_TriggerDelay.TextBoxText = "2";
            this.scrollControl_TriggerDelay.Title = "Delay";
            this.scrollControl_TriggerDelay.ToopTipText = "Adjusts the time-base delay of the signal";
            this.scrollControl_TriggerDelay.Units = "samples";
            this.scrollControl_TriggerDelay.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_TriggerDelay_OnScrollEvent);
            this.scrollControl_TriggerDelay.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_TriggerDelay_OnLeftClickEvent);
            this.scrollControl_TriggerDelay.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_TriggerDelay_OnRightClickEvent);
            this.scrollControl_TriggerDelay.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_TriggerDelay_OnTextBoxKeyUp);
            this.scrollControl_TriggerDelay.Load += new System.EventHandler(this.scrollControl_TriggerDelay_Load);
            // 
            // scrollControl_flankError
            // 
            this.scrollControl_flankError.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_flankError.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.scrollControl_flankError.DoChecks = true;
            this.scrollControl_flankError.EnableTextBox = true;
            this.scrollControl_flankError.Location = new System.Drawing.Point(239, 80);
            this.scrollControl_flankError.MaximumSize = new System.Drawing.Size(500, 61);
            this.scrollControl_flankError.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_flankError.Name = "scrollControl_flankError";
            this.scrollControl_flankError.Output = 0D;
            this.scrollControl_flankError.Scroll_LargeChange = 5;
            this.scrollControl_flankError.Scroll_Maximum = 200;
            this.scrollControl_flankError.Scroll_Minimum = -200;
            this.scrollControl_flankError.Scroll_Multiplier = 1;
            this.scrollControl_flankError.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollControl_flankError.Scroll_SmallChange = 1;
            this.scrollControl_flankError.Scroll_TickFrequency = 20;
            this.scrollControl_flankError.Scroll_Value = 0;
            this.scrollControl_flankError.Show_TextBox = true;
            this.scrollControl_flankError.Size = new System.Drawing.Size(230, 65);
            this.scrollControl_flankError.TabIndex = 34;
            this.scrollControl_flankError.TextBoxText = "";
            this.scrollControl_flankError.Title = "Flank Adjustment";
            this.scrollControl_flankError.ToopTipText = "Adusts the flank offset of the reference signal";
            this.scrollControl_flankError.Units = "";
            this.scrollControl_flankError.Visible = false;
            this.scrollControl_flankError.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_flankError_OnScrollEvent);
            this.scrollControl_flankError.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_flankError_OnLeftClickEvent);
            this.scrollControl_flankError.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_flankError_OnRightClickEvent);
            this.scrollControl_flankError.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_flankError_OnTextBoxKeyUp);
            this.scrollControl_flankError.Load += new System.EventHandler(this.scrollControl_flankError_Load);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox7);
            this.panel1.Controls.Add(this.scrollControl_window_size);
            this.panel1.Location = new System.Drawing.Point(3, 151);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(234, 128);
            this.panel1.TabIndex = 38;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.comboBox_SmoothType);
            this.groupBox7.Location = new System.Drawing.Point(3, 61);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(227, 64);
            this.groupBox7.TabIndex = 12;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Smoothing Type";
            // 
            // comboBox_SmoothType
            // 
            this.comboBox_SmoothType.FormattingEnabled = true;
            this.comboBox_SmoothType.Location = new System.Drawing.Point(6, 19);
            this.comboBox_SmoothType.Name = "comboBox_SmoothType";
            this.comboBox_SmoothType.Size = new System.Drawing.Size(210, 21);
            this.comboBox_SmoothType.TabIndex = 12;
            this.comboBox_SmoothType.SelectedIndexChanged += new System.EventHandler(this.comboBox_SmoothType_SelectedIndexChanged);
            // 
            // scrollControl_window_size
            // 
            this.scrollControl_window_size.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_window_size.DoChecks = false;
            this.scrollControl_window_size.EnableTextBox = true;
            this.scrollControl_window_size.Location = new System.Drawing.Point(0, 3);
            this.scrollControl_window_size.MaximumSize = new System.Drawing.Size(500, 71);
            this.scrollControl_window_size.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_window_size.Name = "scrollControl_window_size";
            this.scrollControl_window_size.Output = 0D;
            this.scrollControl_window_size.Scroll_LargeChange = 5;
            this.scrollControl_window_size.Scroll_Maximum = 50;
            this.scrollControl_window_size.Scroll_Minimum = 1;
            this.scrollControl_window_size.Scroll_Multiplier = 1;
            this.scrollControl_window_size.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollControl_window_size.Scroll_SmallChange = 1;
            this.scrollControl_window_size.Scroll_TickFrequency = 10;
            this.scrollControl_window_size.Scroll_Value = 2;
            this.scrollControl_window_size.Show_TextBox = true;
            this.scrollControl_window_size.Size = new System.Drawing.Size(230, 71);
            this.scrollControl_window_size.TabIndex = 35;
            this.scrollControl_window_size.TextBoxText = "";
            this.scrollControl_window_size.Title = "Smoothing Window Size";
            this.scrollControl_window_size.ToopTipText = "Allow\'s smoothing of signal; essentially a low pass filter";
            this.scrollControl_window_size.Units = "";
            this.scrollControl_window_size.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_window_size_OnScrollEvent_1);
            this.scrollControl_window_size.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_window_size_OnLeftClickEvent);
            this.scrollControl_window_size.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_window_size_OnRightClickEvent_1);
            this.scrollControl_window_size.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_window_size_OnTextBoxKeyUp_1);
            this.scrollControl_window_size.Load += new System.EventHandler(this.scrollControl_window_size_Load_1);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.button3);
            this.groupBox5.Controls.Add(this.comboBox3);
            this.groupBox5.Location = new System.Drawing.Point(243, 151);
            this.groupBox5.MinimumSize = new System.Drawing.Size(230, 65);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(230, 65);
            this.groupBox5.TabIndex = 6;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Probe Frequency";
            this.groupBox5.Enter += new System.EventHandler(this.groupBox5_Enter);
            // 
            // button3
            // 
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button3.Location = new System.Drawing.Point(162, 14);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(65, 43);
            this.button3.TabIndex = 12;
            this.button3.Text = "Advanced Mode";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // comboBox3
            // 
            this.comboBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Items.AddRange(new object[] {
            "2.5",
            "5",
            "5",
            "5",
            "10"});
            this.comboBox3.Location = new System.Drawing.Point(3, 23);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.Size = new System.Drawing.Size(157, 21);
            this.comboBox3.TabIndex = 5;
            this.comboBox3.SelectedIndexChanged += new System.EventHandler(this.comboBox3_SelectedIndexChanged);
            // 
            // scrollControl_DynamicPeakSelection
            // 
            this.scrollControl_DynamicPeakSelection.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_DynamicPeakSelection.DoChecks = true;
            this.scrollControl_DynamicPeakSelection.EnableTextBox = true;
            this.scrollControl_DynamicPeakSelection.Location = new System.Drawing.Point(239, 285);
            this.scrollControl_DynamicPeakSelection.MaximumSize = new System.Drawing.Size(500, 61);
            this.scrollControl_DynamicPeakSelection.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_DynamicPeakSelection.Name = "scrollControl_DynamicPeakSelection";
            this.scrollControl_DynamicPeakSelection.Output = 0D;
            this.scrollControl_DynamicPeakSelection.Scroll_LargeChange = 10;
            this.scrollControl_DynamicPeakSelection.Scroll_Maximum = 100;
            this.scrollControl_DynamicPeakSelection.Scroll_Minimum = 0;
            this.scrollControl_DynamicPeakSelection.Scroll_Multiplier = 1;
            this.scrollControl_DynamicPeakSelection.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollControl_DynamicPeakSelection.Scroll_SmallChange = 1;
            this.scrollControl_DynamicPeakSelection.Scroll_TickFrequency = 10;
            this.scrollControl_DynamicPeakSelection.Scroll_Value = 10;
            this.scrollControl_DynamicPeakSelection.Show_TextBox = true;
            this.scrollControl_DynamicPeakSelection.Size = new System.Drawing.Size(230, 65);
            this.scrollControl_DynamicPeakSelection.TabIndex = 36;
            this.scrollControl_DynamicPeakSelection.TextBoxText = "10";
            this.scrollControl_DynamicPeakSelection.Title = "Dynamic Peak Selection (DPS)";
            this.scrollControl_DynamicPeakSelection.ToopTipText = "Uses the left-most peak found from the desired percentage of the maximum peak found";
            this.scrollControl_DynamicPeakSelection.Units = "% below maximum peak";
            this.scrollControl_DynamicPeakSelection.Visible = false;
            this.scrollControl_DynamicPeakSelection.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_DynamicPeakSelection_OnScrollEvent);
            this.scrollControl_DynamicPeakSelection.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_DynamicPeakSelection_OnLeftClickEvent);
            this.scrollControl_DynamicPeakSelection.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_DynamicPeakSelection_OnRightClickEvent);
            this.scrollControl_DynamicPeakSelection.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_DynamicPeakSelection_OnTextBoxKeyUp);
            this.scrollControl_DynamicPeakSelection.Load += new System.EventHandler(this.scrollControl_DynamicPeakSelection_Load);
            // 
            // scrollControl_PulseWidth
            // 
            this.scrollControl_PulseWidth.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_PulseWidth.DoChecks = false;
            this.scrollControl_PulseWidth.EnableTextBox = true;
            this.scrollControl_PulseWidth.Location = new System.Drawing.Point(3, 402);
            this.scrollControl_PulseWidth.MaximumSize = new System.Drawing.Size(500, 61);
            this.scrollControl_PulseWidth.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_PulseWidth.Name = "scrollControl_PulseWidth";
            this.scrollControl_PulseWidth.Output = 0D;
            this.scrollControl_PulseWidth.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.scrollControl_PulseWidth.Scroll_LargeChange = 1;
            this.scrollControl_PulseWidth.Scroll_Maximum = 25;
            this.scrollControl_PulseWidth.Scroll_Minimum = 1;
            this.scrollControl_PulseWidth.Scroll_Multiplier = 1;
            this.scrollControl_PulseWidth.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.scrollControl_PulseWidth.Scroll_SmallChange = 1;
            this.scrollControl_PulseWidth.Scroll_TickFrequency = 1;
            this.scrollControl_PulseWidth.Scroll_Value = 2;
            this.scrollControl_PulseWidth.Show_TextBox = true;
            this.scrollControl_PulseWidth.Size = new System.Drawing.Size(230, 65);
            this.scrollControl_PulseWidth.TabIndex = 21;
            this.scrollControl_PulseWidth.TextBoxText = "";
            this.scrollControl_PulseWidth.Title = "Pulse Width";
            this.scrollControl_PulseWidth.ToopTipText = "Pulse width of the UT crystal";
            this.scrollControl_PulseWidth.Units = "ns";
            this.scrollControl_PulseWidth.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_PulseWidth_OnScrollEvent);
            this.scrollControl_PulseWidth.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_PulseWidth_OnLeftClickEvent);
            this.scrollControl_PulseWidth.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_PulseWidth_OnRightClickEvent);
            this.scrollControl_PulseWidth.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_PulseWidth_OnTextBoxKeyUp);
            this.scrollControl_PulseWidth.Load += new System.EventHandler(this.scrollControl_PulseWidth_Load);
            // 
            // scrollContro_DCOffset
            // 
            this.scrollContro_DCOffset.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollContro_DCOffset.DoChecks = true;
            this.scrollContro_DCOffset.EnableTextBox = true;
            this.scrollContro_DCOffset.Location = new System.Drawing.Point(239, 473);
            this.scrollContro_DCOffset.MaximumSize = new System.Drawing.Size(500, 61);
            this.scrollContro_DCOffset.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollContro_DCOffset.Name = "scrollContro_DCOffset";
            this.scrollContro_DCOffset.Output = 0D;
            this.scrollContro_DCOffset.Scroll_LargeChange = 10;
            this.scrollContro_DCOffset.Scroll_Maximum = 0;
            this.scrollContro_DCOffset.Scroll_Minimum = -127;
            this.scrollContro_DCOffset.Scroll_Multiplier = 1;
            this.scrollContro_DCOffset.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollContro_DCOffset.Scroll_SmallChange = 1;
            this.scrollContro_DCOffset.Scroll_TickFrequency = 10;
            this.scrollContro_DCOffset.Scroll_Value = 0;
            this.scrollContro_DCOffset.Show_TextBox = true;
            this.scrollContro_DCOffset.Size = new System.Drawing.Size(230, 65);
            this.scrollContro_DCOffset.TabIndex = 23;
            this.scrollContro_DCOffset.TextBoxText = "";
            this.scrollContro_DCOffset.Title = "DC Offset";
            this.scrollContro_DCOffset.ToopTipText = "Vertical D.C. offset of the A-Scan signal.  Entered as a negative number between -127 and 0.";
            this.scrollContro_DCOffset.Units = "";
            this.scrollContro_DCOffset.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollContro_DCOffset_OnScrollEvent);
            this.scrollContro_DCOffset.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollContro_DCOffset_OnLeftClickEvent);
            this.scrollContro_DCOffset.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollContro_DCOffset_OnRightClickEvent);
            this.scrollContro_DCOffset.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollContro_DCOffset_OnTextBoxKeyUp);
            this.scrollContro_DCOffset.Load += new System.EventHandler(this.scrollContro_DCOffset_Load);
            // 
            // scrollControl_PulseVoltage
            // 
            this.scrollControl_PulseVoltage.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_PulseVoltage.DoChecks = true;
            this.scrollControl_PulseVoltage.EnableTextBox = true;
            this.scrollControl_PulseVoltage.Location = new System.Drawing.Point(3, 544);
            this.scrollControl_PulseVoltage.MaximumSize = new System.Drawing.Size(500, 61);
            this.scrollControl_PulseVoltage.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_PulseVoltage.Name = "scrollControl_PulseVoltage";
            this.scrollControl_PulseVoltage.Output = 0D;
            this.scrollControl_PulseVoltage.Scroll_LargeChange = 5;
            this.scrollControl_PulseVoltage.Scroll_Maximum = 300;
            this.scrollControl_PulseVoltage.Scroll_Minimum = 0;
            this.scrollControl_PulseVoltage.Scroll_Multiplier = 1;
            this.scrollControl_PulseVoltage.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.scrollControl_PulseVoltage.Scroll_SmallChange = 1;
            this.scrollControl_PulseVoltage.Scroll_TickFrequency = 10;
            this.scrollControl_PulseVoltage.Scroll_Value = 0;
            this.scrollControl_PulseVoltage.Show_TextBox = true;
            this.scrollControl_PulseVoltage.Size = new System.Drawing.Size(230, 65);
            this.scrollControl_PulseVoltage.TabIndex = 24;
            this.scrollControl_PulseVoltage.TextBoxText = "";
            this.scrollControl_PulseVoltage.Title = "Pulse Voltage";
            this.scrollControl_PulseVoltage.ToopTipText = "Strength of the pulse voltage to the UT crystal";
            this.scrollControl_PulseVoltage.Units = "V";
            this.scrollControl_PulseVoltage.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_PulseVoltage_OnScrollEvent);
            this.scrollControl_PulseVoltage.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_PulseVoltage_OnLeftClickEvent);
            this.scrollControl_PulseVoltage.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_PulseVoltage_OnRightClickEvent);
            this.scrollControl_PulseVoltage.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_PulseVoltage_OnTextBoxKeyUp);
            this.scrollControl_PulseVoltage.Load += new System.EventHandler(this.scrollControl_PulseVoltage_Load);
            // 
            // scrollControl_PRF
            // 
            this.scrollControl_PRF.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_PRF.DoChecks = true;
            this.scrollControl_PRF.EnableTextBox = true;
            this.scrollControl_PRF.Location = new System.Drawing.Point(239, 544);
            this.scrollControl_PRF.MaximumSize = new System.Drawing.Size(500, 61);
            this.scrollControl_PRF.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_PRF.Name = "scrollControl_PRF";
            this.scrollControl_PRF.Output = 0D;
            this.scrollControl_PRF.Scroll_LargeChange = 5;
            this.scrollControl_PRF.Scroll_Maximum = 1000;
            this.scrollControl_PRF.Scroll_Minimum = 0;
            this.scrollControl_PRF.Scroll_Multiplier = 1;
            this.scrollControl_PRF.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollControl_PRF.Scroll_SmallChange = 1;
            this.scrollControl_PRF.Scroll_TickFrequency = 100;
            this.scrollControl_PRF.Scroll_Value = 0;
            this.scrollControl_PRF.Show_TextBox = true;
            this.scrollControl_PRF.Size = new System.Drawing.Size(230, 65);
            this.scrollControl_PRF.TabIndex = 25;
            this.scrollControl_PRF.TextBoxText = "";
            this.scrollControl_PRF.Title = "Pulse Repetitive Frequency";
            this.scrollControl_PRF.ToopTipText = "No information";
            this.scrollControl_PRF.Units = "scans";
            this.scrollControl_PRF.Visible = false;
            this.scrollControl_PRF.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_PRF_OnScrollEvent);
            this.scrollControl_PRF.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_PRF_OnLeftClickEvent);
            this.scrollControl_PRF.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_PRF_OnRightClickEvent);
            this.scrollControl_PRF.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_PRF_OnTextBoxKeyUp);
            // 
            // scrollControl_averaging
            // 
            this.scrollControl_averaging.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_averaging.DoChecks = true;
            this.scrollControl_averaging.EnableTextBox = true;
            this.scrollControl_averaging.Location = new System.Drawing.Point(3, 615);
            this.scrollControl_averaging.MaximumSize = new System.Drawing.Size(500, 61);
            this.scrollControl_averaging.MinimumSize = new System.Drawing.Size(230, 65);
            this.scrollControl_averaging.Name = "scrollControl_averaging";
            this.scrollControl_averaging.Output = 0D;
            this.scrollControl_averaging.Scroll_LargeChange = 5;
            this.scrollControl_averaging.Scroll_Maximum = 100;
            this.scrollControl_averaging.Scroll_Minimum = 1;
            this.scrollControl_averaging.Scroll_Multiplier = 1;
            this.scrollControl_averaging.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollControl_averaging.Scroll_SmallChange = 1;
            this.scrollControl_averaging.Scroll_TickFrequency = 10;
            this.scrollControl_averaging.Scroll_Value = 1;
            this.scrollControl_averaging.Show_TextBox = true;
            this.scrollControl_averaging.Size = new System.Drawing.Size(230, 65);
            this.scrollControl_averaging.TabIndex = 26;
            this.scrollControl_averaging.TextBoxText = "";
            this.scrollControl_averaging.Title = "Averaging";
            this.scrollControl_averaging.ToopTipText = "Number of A-Scans to average before display";
            this.scrollControl_averaging.Units = "scans";
            this.scrollControl_averaging.Visible = false;
            this.scrollControl_averaging.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_averaging_OnScrollEvent);
            this.scrollControl_averaging.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_averaging_OnLeftClickEvent);
            this.scrollControl_averaging.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_averaging_OnRightClickEvent);
            this.scrollControl_averaging.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_averaging_OnTextBoxKeyUp);
            this.scrollControl_averaging.Load += new System.EventHandler(this.scrollControl_averaging_Load);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(239, 615);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(93, 65);
            this.button4.TabIndex = 33;
            this.button4.Text = "FFT";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Visible = false;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxApply1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(338, 615);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(114, 65);
            this.groupBox1.TabIndex = 31;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Material Velocity";
            this.groupBox1.Visible = false;
            // 
            // textBoxApply1
            // 
            this.textBoxApply1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxApply1.InitialString = "UNASSIGNED";
            this.textBoxApply1.Location = new System.Drawing.Point(6, 28);
            this.textBoxApply1.Name = "textBoxApply1";
            this.textBoxApply1.ShowRedBeforeEnter = true;
            this.textBoxApply1.Size = new System.Drawing.Size(57, 20);
            this.textBoxApply1.TabIndex = 2;
            this.textBoxApply1.Text = "UNASSIGNED";
            this.textBoxApply1.TextChanged += new System.EventHandler(this.textBoxApply1_TextChanged);
            this.textBoxApply1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxApply1_KeyUp);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(69, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "mm/us";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.radioButton2);
            this.groupBox6.Controls.Add(this.radioButton1);
            this.groupBox6.Location = new System.Drawing.Point(3, 686);
            this.groupBox6.MinimumSize = new System.Drawing.Size(230, 65);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(230, 65);
            this.groupBox6.TabIndex = 37;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Hardware High-pass filter";
            this.groupBox6.Visible = false;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Checked = true;
            this.radioButton2.Location = new System.Drawing.Point(134, 32);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(65, 17);
            this.radioButton2.TabIndex = 11;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "600 kHz";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged_1);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(27, 32);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(59, 17);
            this.radioButton1.TabIndex = 10;
            this.radioButton1.Text = "12 kHz";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged_1);
            // 
            // groupBox_UTTransducerMode
            // 
            this.groupBox_UTTransducerMode.Controls.Add(this.radioButton3);
            this.groupBox_UTTransducerMode.Controls.Add(this.radioButton4);
            this.groupBox_UTTransducerMode.Location = new System.Drawing.Point(239, 686);
            this.groupBox_UTTransducerMode.MinimumSize = new System.Drawing.Size(230, 65);
            this.groupBox_UTTransducerMode.Name = "groupBox_UTTransducerMode";
            this.groupBox_UTTransducerMode.Size = new System.Drawing.Size(230, 65);
            this.groupBox_UTTransducerMode.TabIndex = 39;
            this.groupBox_UTTransducerMode.TabStop = false;
            this.groupBox_UTTransducerMode.Text = "Transducer Mode";
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(134, 32);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(47, 17);
            this.radioButton3.TabIndex = 11;
            this.radioButton3.Text = "Dual";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged_1);
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Checked = true;
            this.radioButton4.Location = new System.Drawing.Point(34, 32);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(54, 17);
            this.radioButton4.TabIndex = 10;
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "Single";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.CheckedChanged += new System.EventHandler(this.radioButton4_CheckedChanged);
            // 
            // UT_Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel6);
            this.Name = "UT_Settings";
            this.Size = new System.Drawing.Size(526, 536);
            this.Load += new System.EventHandler(this.UT_Settings_Load);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar9)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox_UTTransducerMode.ResumeLayout(false);
            this.groupBox_UTTransducerMode.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private TALTEREX.TextBoxApply textBoxApply3;
        private TALTEREX.TextBoxApply textBoxApply2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.Panel panel6;
        private TALTEREX.TextBoxApply textBoxApply8;
        private System.Windows.Forms.Label label15;
        private TALTEREX.TextBoxApply textBoxApply7;
        private System.Windows.Forms.Label label13;
        private TALTEREX.TextBoxApply textBoxApply4;
        private TALTEREX.TextBoxApply textBoxApply6;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.TrackBar trackBar9;
        private System.Windows.Forms.Label label30;
        private TALTEREX.TextBoxApply textBoxApply17;
        private System.Windows.Forms.Label label31;
        private TALTEREX.ScrollControl scrollControl_BufferLength;
        private TALTEREX.ScrollControl scrollControl_TriggerDelay;
        private TALTEREX.ScrollControl scrollControl_Gain;
        private TALTEREX.ScrollControl scrollContro_DCOffset;
        private TALTEREX.ScrollControl scrollControl_PRF;
        private TALTEREX.ScrollControl scrollControl_averaging;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private TALTEREX.TextBoxApply textBoxApply1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.ComboBox comboBox3;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private TALTEREX.ScrollControl scrollControl_flankError;
        private TALTEREX.ScrollControl scrollControl_window_size;
        private TALTEREX.ScrollControl scrollControl_DynamicPeakSelection;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.ComboBox comboBox_SmoothType;
        public TALTEREX.ScrollControl scrollControl_PulseWidth;
        public TALTEREX.ScrollControl scrollControl_PulseVoltage;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.GroupBox groupBox_UTTransducerMode;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton4;
    }
}
