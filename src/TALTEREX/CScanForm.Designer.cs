using System;
using System.Drawing;
using System.Windows.Forms;

namespace TALTEREX
{
    partial class CScanForm
    {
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
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Delegates that let other threads stop, pause and resume the scan through Invoke.
        /// </summary>
        public StopScanDelegate stopScan_Delegate;
        public PauseScanDelegate pauseScan;
        public PauseScanDelegate resumeScan;

        public CScanForm()
        {
            InitializeComponent();

            stopScan_Delegate = new StopScanDelegate(FinishScan);
            pauseScan = new PauseScanDelegate(PauseScan);
            resumeScan = new PauseScanDelegate(ResumeScan);
            drawCscan1.d3devCScan.TextboxLeft = new SOLRITRA.DirectXCscan.SetTextDelegate(SetText_Cscan_Info_Left);
            drawCscan1.d3devCScan.TextboxCentre = new SOLRITRA.DirectXCscan.SetTextDelegate(SetText_Cscan_Info_Centre);
            drawCscan1.d3devCScan.TextboxRight = new SOLRITRA.DirectXCscan.SetTextDelegate(SetText_Cscan_Info_Right);
            FillComboBoxLayerSelector(true);
        }

        /// <summary>
        /// Lists the C-scan layers (one per gate after the first) in the 2D and 3D layer selectors.
        /// SelectCurrentLayers also selects the current 2D and 3D layers in them, kept inside the list.
        /// </summary>
        public void FillComboBoxLayerSelector(bool SelectCurrentLayers)
        {
            Common.comboBoxLayerSelectorStopDraw = true;
            int Layers = SOLRITRA.AnalyseData.cScanBuffer != null ? SOLRITRA.AnalyseData.cScanBuffer.Length : Common.GateList.Length - 1;
            ComboBox[] Selectors = { comboBoxLayerSelector, comboBox_LayerSelectorDuringScan, comboBox3DLayer_Top, comboBox3DLayer_Bottom };
            foreach (ComboBox Selector in Selectors)
            {
                Selector.Items.Clear();
                for (int Layer = 0; Layer < Layers; Layer++)
                {
                    // Layer n holds the measurements of gate n + 1.
                    string Name = (Layer + 1 < Common.GateList.Length) ? Common.GateList[Layer + 1].Name : null;
                    Selector.Items.Add(string.IsNullOrEmpty(Name) ? "Layer " + (Layer + 1) : Name);
                }
            }
            if (SelectCurrentLayers && Layers > 0)
            {
                Common.CurrentCScanLayer_2D = Math.Min(Common.CurrentCScanLayer_2D, Layers - 1);
                Common.CurrentCScanLayer_3D_Top = Math.Min(Common.CurrentCScanLayer_3D_Top, Layers - 1);
                Common.CurrentCScanLayer_3D_Bottom = Math.Min(Common.CurrentCScanLayer_3D_Bottom, Layers - 1);
                comboBoxLayerSelector.SelectedIndex = Common.CurrentCScanLayer_2D;
                comboBox_LayerSelectorDuringScan.SelectedIndex = Common.CurrentCScanLayer_2D;
                comboBox3DLayer_Top.SelectedIndex = Common.CurrentCScanLayer_3D_Top;
                comboBox3DLayer_Bottom.SelectedIndex = Common.CurrentCScanLayer_3D_Bottom;
            }
            Common.comboBoxLayerSelectorStopDraw = false;
        }

        /// <summary>
        /// Starts a scan, or stops the running one (F11).
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (Common.DoScan)
            {
                FinishScan(true);
            }
            else
            {
                // StartScan gives the buttons back when the scan is declined or cannot start.
                EnableScanButtons(false);
                StartScan();
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.drawCscan1 = new SOLRITRA.DrawCscan();
            this.Splitter = new System.Windows.Forms.Panel();
            this.drawCscan3D1 = new SOLRITRA.DrawCscan3D();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.textBox_CScanInfo_Left = new System.Windows.Forms.TextBox();
            this.textBox_CScanInfo_Centre = new System.Windows.Forms.TextBox();
            this.textBox_CscanInfo_Right = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.button10 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.button16 = new System.Windows.Forms.Button();
            this.button17 = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.button19 = new System.Windows.Forms.Button();
            this.button13 = new System.Windows.Forms.Button();
            this.checkBox19 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_LayerSelectorDuringScan = new System.Windows.Forms.ComboBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label25 = new System.Windows.Forms.Label();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.label26 = new System.Windows.Forms.Label();
            this.trackBar6 = new System.Windows.Forms.TrackBar();
            this.button25 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.Visual2DMaximize_radioButton = new System.Windows.Forms.RadioButton();
            this.Visual3DMaximize_radioButton = new System.Windows.Forms.RadioButton();
            this.Visual2D_3D_Maximize_radioButton = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBoxLayerSelector = new System.Windows.Forms.ComboBox();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.checkBox14 = new System.Windows.Forms.CheckBox();
            this.button6 = new System.Windows.Forms.Button();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this._2D_Render_Tab = new System.Windows.Forms.TabPage();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.checkBox20 = new System.Windows.Forms.CheckBox();
            this.checkBox24 = new System.Windows.Forms.CheckBox();
            this.checkBox17 = new System.Windows.Forms.CheckBox();
            this.checkBox12 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.label6 = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.comboBox3 = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.trackBar5 = new System.Windows.Forms.TrackBar();
            this._2D_BScan_Tab = new System.Windows.Forms.TabPage();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.panel9 = new System.Windows.Forms.Panel();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton12 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButton7 = new System.Windows.Forms.RadioButton();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.radioButton13 = new System.Windows.Forms.RadioButton();
            this.radioButton14 = new System.Windows.Forms.RadioButton();
            this.checkBox22 = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.trackBar8 = new System.Windows.Forms.TrackBar();
            this.panel10 = new System.Windows.Forms.Panel();
            this.label11 = new System.Windows.Forms.Label();
            this.panel17 = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.label43 = new System.Windows.Forms.Label();
            this.trackBar7 = new System.Windows.Forms.TrackBar();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tabControl3 = new System.Windows.Forms.TabControl();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.checkBox7 = new System.Windows.Forms.CheckBox();
            this.checkBox8 = new System.Windows.Forms.CheckBox();
            this.checkBox9 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox16 = new System.Windows.Forms.CheckBox();
            this.checkBox13 = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.trackBar3 = new System.Windows.Forms.TrackBar();
            this.label16 = new System.Windows.Forms.Label();
            this.trackBar4 = new System.Windows.Forms.TrackBar();
            this.label21 = new System.Windows.Forms.Label();
            this.trackBar2 = new System.Windows.Forms.TrackBar();
            this.button8 = new System.Windows.Forms.Button();
            this.button15 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.checkBox15 = new System.Windows.Forms.CheckBox();
            this.scrollControl_ExtrudeFactor = new TALTEREX.ScrollControl();
            this.button18 = new System.Windows.Forms.Button();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.radioButton10 = new System.Windows.Forms.RadioButton();
            this.radioButton11 = new System.Windows.Forms.RadioButton();
            this.label22 = new System.Windows.Forms.Label();
            this.comboBox3DLayer_Bottom = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox3DLayer_Top = new System.Windows.Forms.ComboBox();
            this.checkBox18 = new System.Windows.Forms.CheckBox();
            this.label23 = new System.Windows.Forms.Label();
            this.textBoxApply1 = new TALTEREX.TextBoxApply();
            this.label13 = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.radioButton8 = new System.Windows.Forms.RadioButton();
            this.checkBox10 = new System.Windows.Forms.CheckBox();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.label27 = new System.Windows.Forms.Label();
            this.textBoxApply2 = new TALTEREX.TextBoxApply();
            this.label28 = new System.Windows.Forms.Label();
            this.textBoxApply3 = new TALTEREX.TextBoxApply();
            this.button4 = new System.Windows.Forms.Button();
            this.button23 = new System.Windows.Forms.Button();
            this.checkBox21 = new System.Windows.Forms.CheckBox();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.label40 = new System.Windows.Forms.Label();
            this.minMaxThresholdControl1 = new TALTEREX.MinMaxThresholdControl();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.button11 = new System.Windows.Forms.Button();
            this.checkBox11 = new System.Windows.Forms.CheckBox();
            this.button12 = new System.Windows.Forms.Button();
            this.button14 = new System.Windows.Forms.Button();
            this.button24 = new System.Windows.Forms.Button();
            this.checkBox23 = new System.Windows.Forms.CheckBox();
            this.button26 = new System.Windows.Forms.Button();
            this.button27 = new System.Windows.Forms.Button();
            this.customSplitContainer1 = new TALTEREX.CustomSplitContainer();
            this.listBoxMinimum = new System.Windows.Forms.ListBox();
            this.listBoxMaximum = new System.Windows.Forms.ListBox();
            this.listBoxOtherStatistics = new System.Windows.Forms.ListBox();
            this.tabPage9 = new System.Windows.Forms.TabPage();
            this.button20 = new System.Windows.Forms.Button();
            this.button21 = new System.Windows.Forms.Button();
            this.button22 = new System.Windows.Forms.Button();
            this.button28 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBoxApply4 = new TALTEREX.TextBoxApply();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.Splitter.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar6)).BeginInit();
            this.tableLayoutPanel7.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this._2D_Render_Tab.SuspendLayout();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar5)).BeginInit();
            this._2D_BScan_Tab.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar8)).BeginInit();
            this.panel10.SuspendLayout();
            this.panel17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar7)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.tabControl3.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
            this.tabPage6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel7.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tabPage8.SuspendLayout();
            this.tabPage9.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.Size = new System.Drawing.Size(888, 26);
            this.label_Title.Text = "C-Scan";
            // 
            // Button_Close_Form
            // 
            this.Button_Close_Form.Location = new System.Drawing.Point(973, 10);
            this.Button_Close_Form.Click += new System.EventHandler(this.Button_Close_Form_Click);
            // 
            // button_maximize
            // 
            this.button_maximize.Location = new System.Drawing.Point(946, 10);
            this.button_maximize.Click += new System.EventHandler(this.button_maximize_Click);
            this.button_maximize.Paint += new System.Windows.Forms.PaintEventHandler(this.button_maximize_Paint);
            this.button_maximize.Resize += new System.EventHandler(this.button_maximize_Resize);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(893, 26);
            // 
            // BorderBottomRight
            // 
            this.BorderBottomRight.Location = new System.Drawing.Point(980, 682);
            this.BorderBottomRight.Paint += new System.Windows.Forms.PaintEventHandler(this.BorderBottomRight_Paint);
            this.BorderBottomRight.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BorderBottomRight_MouseUp);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Panel1.Controls.Add(this.drawCscan1);
            this.splitContainer2.Panel1.Controls.Add(this.Splitter);
            this.splitContainer2.Panel1.Controls.Add(this.drawCscan3D1);
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer1);
            this.splitContainer2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer2.Location = new System.Drawing.Point(2, 34);
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.Size = new System.Drawing.Size(996, 664);
            this.splitContainer2.SplitterDistance = 400;
            this.splitContainer2.SplitterWidth = 6;
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.TabIndex = 0;
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            this.splitContainer2.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitContainer2_SplitterMoving);
            // 
            // drawCscan1
            // 
            this.drawCscan1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.drawCscan1.Location = new System.Drawing.Point(2, 0);
            this.drawCscan1.Size = new System.Drawing.Size(480, 398);
            this.drawCscan1.Name = "drawCscan1";
            this.drawCscan1.TabIndex = 1;
            this.drawCscan1.Load += new System.EventHandler(this.drawCscan1_Load);
            this.drawCscan1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.drawCscan1_MouseDoubleClick);
            this.drawCscan1.MouseEnter += new System.EventHandler(this.drawCscan1_MouseEnter);
            // 
            // Splitter
            // 
            this.Splitter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Splitter.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.Splitter.Location = new System.Drawing.Point(482, 0);
            this.Splitter.Size = new System.Drawing.Size(20, 400);
            this.Splitter.Name = "Splitter";
            this.Splitter.TabIndex = 2;
            this.Splitter.Paint += new System.Windows.Forms.PaintEventHandler(this.Splitter_Paint);
            this.Splitter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Splitter_MouseDown);
            this.Splitter.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Splitter_MouseMove);
            this.Splitter.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Splitter_MouseUp);
            // 
            // drawCscan3D1
            // 
            this.drawCscan3D1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.drawCscan3D1.Location = new System.Drawing.Point(502, 0);
            this.drawCscan3D1.Size = new System.Drawing.Size(492, 400);
            this.drawCscan3D1.Name = "drawCscan3D1";
            this.drawCscan3D1.TabIndex = 3;
            this.drawCscan3D1.Load += new System.EventHandler(this.drawCscan3D1_Load);
            this.drawCscan3D1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.drawCscan3D1_MouseDoubleClick);
            this.drawCscan3D1.MouseEnter += new System.EventHandler(this.drawCscan3D1_MouseEnter);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel2);
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Size = new System.Drawing.Size(996, 258);
            this.splitContainer1.SplitterDistance = 760;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.TabIndex = 4;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            this.splitContainer1.Panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer1_Panel2_Paint);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Controls.Add(this.textBox_CScanInfo_Left, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.textBox_CScanInfo_Centre, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.textBox_CscanInfo_Right, 0, 2);
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(232, 258);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.TabIndex = 5;
            this.tableLayoutPanel2.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel2_Paint);
            // 
            // textBox_CScanInfo_Left
            // 
            this.textBox_CScanInfo_Left.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_CScanInfo_Left.Location = new System.Drawing.Point(3, 3);
            this.textBox_CScanInfo_Left.Multiline = true;
            this.textBox_CScanInfo_Left.ReadOnly = true;
            this.textBox_CScanInfo_Left.Size = new System.Drawing.Size(226, 80);
            this.textBox_CScanInfo_Left.Name = "textBox_CScanInfo_Left";
            this.textBox_CScanInfo_Left.TabIndex = 6;
            // 
            // textBox_CScanInfo_Centre
            // 
            this.textBox_CScanInfo_Centre.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_CScanInfo_Centre.Location = new System.Drawing.Point(3, 89);
            this.textBox_CScanInfo_Centre.Multiline = true;
            this.textBox_CScanInfo_Centre.ReadOnly = true;
            this.textBox_CScanInfo_Centre.Size = new System.Drawing.Size(226, 80);
            this.textBox_CScanInfo_Centre.Name = "textBox_CScanInfo_Centre";
            this.textBox_CScanInfo_Centre.TabIndex = 7;
            this.textBox_CScanInfo_Centre.TextChanged += new System.EventHandler(this.textBox_CScanInfo_Centre_TextChanged);
            // 
            // textBox_CscanInfo_Right
            // 
            this.textBox_CscanInfo_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_CscanInfo_Right.Location = new System.Drawing.Point(3, 175);
            this.textBox_CscanInfo_Right.Multiline = true;
            this.textBox_CscanInfo_Right.ReadOnly = true;
            this.textBox_CscanInfo_Right.Size = new System.Drawing.Size(226, 80);
            this.textBox_CscanInfo_Right.Name = "textBox_CscanInfo_Right";
            this.textBox_CscanInfo_Right.TabIndex = 8;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage7);
            this.tabControl1.Controls.Add(this.tabPage8);
            this.tabControl1.Controls.Add(this.tabPage9);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(760, 258);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.TabIndex = 9;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tableLayoutPanel4);
            this.tabPage1.Controls.Add(this.groupBox4);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(752, 222);
            this.tabPage1.Text = "Scan";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.TabIndex = 10;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.Controls.Add(this.button10, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.button9, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.button1, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.button5, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.button16, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.button17, 2, 1);
            this.tableLayoutPanel4.ColumnCount = 3;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel4.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(420, 100);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.TabIndex = 11;
            this.tableLayoutPanel4.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel4_Paint);
            // 
            // button10
            // 
            this.button10.Location = new System.Drawing.Point(3, 3);
            this.button10.Size = new System.Drawing.Size(134, 44);
            this.button10.Text = "New Scan";
            this.button10.UseVisualStyleBackColor = true;
            this.button10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button10.Name = "button10";
            this.button10.TabIndex = 12;
            this.button10.Click += new System.EventHandler(this.button10_Click);
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(143, 3);
            this.button9.Size = new System.Drawing.Size(134, 44);
            this.button9.Text = "Calibration (F8)";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button9.Name = "button9";
            this.button9.TabIndex = 13;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(283, 3);
            this.button1.Size = new System.Drawing.Size(134, 44);
            this.button1.Text = "Start Scan (F11)";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button1.Name = "button1";
            this.button1.TabIndex = 14;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(3, 53);
            this.button5.Size = new System.Drawing.Size(134, 44);
            this.button5.Text = "Load C-Scan";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button5.Name = "button5";
            this.button5.TabIndex = 15;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button16
            // 
            this.button16.Location = new System.Drawing.Point(143, 53);
            this.button16.Size = new System.Drawing.Size(134, 44);
            this.button16.Text = "Save C-Scan";
            this.button16.UseVisualStyleBackColor = true;
            this.button16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button16.Name = "button16";
            this.button16.TabIndex = 16;
            this.button16.Click += new System.EventHandler(this.button16_Click);
            // 
            // button17
            // 
            this.button17.Location = new System.Drawing.Point(283, 53);
            this.button17.Size = new System.Drawing.Size(134, 44);
            this.button17.Text = "A-Scan";
            this.button17.UseVisualStyleBackColor = true;
            this.button17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button17.Name = "button17";
            this.button17.TabIndex = 17;
            this.button17.Click += new System.EventHandler(this.button17_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.button19);
            this.groupBox4.Controls.Add(this.button13);
            this.groupBox4.Controls.Add(this.checkBox19);
            this.groupBox4.Controls.Add(this.label1);
            this.groupBox4.Controls.Add(this.comboBox_LayerSelectorDuringScan);
            this.groupBox4.Location = new System.Drawing.Point(440, 6);
            this.groupBox4.Size = new System.Drawing.Size(300, 110);
            this.groupBox4.Text = "Scanning";
            this.groupBox4.Visible = false;
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabIndex = 18;
            // 
            // button19
            // 
            this.button19.Location = new System.Drawing.Point(8, 20);
            this.button19.Size = new System.Drawing.Size(135, 30);
            this.button19.Text = "Pause Scan";
            this.button19.UseVisualStyleBackColor = true;
            this.button19.Name = "button19";
            this.button19.TabIndex = 19;
            this.button19.Click += new System.EventHandler(this.button19_Click);
            // 
            // button13
            // 
            this.button13.Location = new System.Drawing.Point(155, 20);
            this.button13.Size = new System.Drawing.Size(135, 30);
            this.button13.Text = "Abort Scan";
            this.button13.UseVisualStyleBackColor = true;
            this.button13.Name = "button13";
            this.button13.TabIndex = 20;
            this.button13.Click += new System.EventHandler(this.button13_Click);
            // 
            // checkBox19
            // 
            this.checkBox19.AutoSize = true;
            this.checkBox19.Checked = true;
            this.checkBox19.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox19.Location = new System.Drawing.Point(8, 56);
            this.checkBox19.Size = new System.Drawing.Size(200, 17);
            this.checkBox19.Text = "Follow the scan head";
            this.checkBox19.UseVisualStyleBackColor = true;
            this.checkBox19.Name = "checkBox19";
            this.checkBox19.TabIndex = 21;
            this.checkBox19.CheckedChanged += new System.EventHandler(this.checkBox19_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 82);
            this.label1.Size = new System.Drawing.Size(36, 13);
            this.label1.Text = "Layer:";
            this.label1.Name = "label1";
            this.label1.TabIndex = 22;
            // 
            // comboBox_LayerSelectorDuringScan
            // 
            this.comboBox_LayerSelectorDuringScan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_LayerSelectorDuringScan.FormattingEnabled = true;
            this.comboBox_LayerSelectorDuringScan.Location = new System.Drawing.Point(60, 79);
            this.comboBox_LayerSelectorDuringScan.Size = new System.Drawing.Size(230, 21);
            this.comboBox_LayerSelectorDuringScan.Name = "comboBox_LayerSelectorDuringScan";
            this.comboBox_LayerSelectorDuringScan.TabIndex = 23;
            this.comboBox_LayerSelectorDuringScan.SelectedIndexChanged += new System.EventHandler(this.comboBox_LayerSelectorDuringScan_SelectedIndexChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.tableLayoutPanel7);
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Controls.Add(this.comboBoxLayerSelector);
            this.tabPage2.Controls.Add(this.checkBox5);
            this.tabPage2.Controls.Add(this.checkBox14);
            this.tabPage2.Controls.Add(this.button6);
            this.tabPage2.Controls.Add(this.tabControl2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(752, 222);
            this.tabPage2.Text = "2D View";
            this.tabPage2.UseVisualStyleBackColor = true;
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.TabIndex = 24;
            this.tabPage2.Click += new System.EventHandler(this.tabPage2_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label25);
            this.groupBox1.Controls.Add(this.trackBar1);
            this.groupBox1.Controls.Add(this.label26);
            this.groupBox1.Controls.Add(this.trackBar6);
            this.groupBox1.Controls.Add(this.button25);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Size = new System.Drawing.Size(250, 208);
            this.groupBox1.Text = "Zoom";
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabIndex = 25;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(6, 18);
            this.label25.Size = new System.Drawing.Size(90, 13);
            this.label25.Text = "Zoom factor : 1";
            this.label25.Name = "label25";
            this.label25.TabIndex = 26;
            // 
            // trackBar1
            // 
            this.trackBar1.Location = new System.Drawing.Point(6, 34);
            this.trackBar1.Maximum = 1000;
            this.trackBar1.Minimum = 15;
            this.trackBar1.Size = new System.Drawing.Size(238, 45);
            this.trackBar1.TickFrequency = 50;
            this.trackBar1.Value = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.TabIndex = 27;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            this.trackBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trackBar1_KeyUp);
            this.trackBar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseUp);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(6, 82);
            this.label26.Size = new System.Drawing.Size(160, 13);
            this.label26.Text = "Vertical compression factor : 1";
            this.label26.Name = "label26";
            this.label26.TabIndex = 28;
            // 
            // trackBar6
            // 
            this.trackBar6.Location = new System.Drawing.Point(6, 98);
            this.trackBar6.Maximum = 10;
            this.trackBar6.Minimum = 1;
            this.trackBar6.Size = new System.Drawing.Size(238, 45);
            this.trackBar6.TickFrequency = 1;
            this.trackBar6.Value = 1;
            this.trackBar6.Name = "trackBar6";
            this.trackBar6.TabIndex = 29;
            this.trackBar6.Scroll += new System.EventHandler(this.trackBar6_Scroll);
            this.trackBar6.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar6_MouseUp);
            // 
            // button25
            // 
            this.button25.Location = new System.Drawing.Point(6, 150);
            this.button25.Size = new System.Drawing.Size(76, 40);
            this.button25.Text = "Zoom to fit";
            this.button25.UseVisualStyleBackColor = true;
            this.button25.Name = "button25";
            this.button25.TabIndex = 30;
            this.button25.Click += new System.EventHandler(this.button25_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(87, 150);
            this.button2.Size = new System.Drawing.Size(76, 40);
            this.button2.Text = "Reset zoom and scroll";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Name = "button2";
            this.button2.TabIndex = 31;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(168, 150);
            this.button3.Size = new System.Drawing.Size(76, 40);
            this.button3.Text = "Refresh";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Name = "button3";
            this.button3.TabIndex = 32;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.Controls.Add(this.Visual2DMaximize_radioButton, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.Visual3DMaximize_radioButton, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.Visual2D_3D_Maximize_radioButton, 2, 0);
            this.tableLayoutPanel7.ColumnCount = 3;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel7.Location = new System.Drawing.Point(262, 6);
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(240, 26);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.TabIndex = 33;
            // 
            // Visual2DMaximize_radioButton
            // 
            this.Visual2DMaximize_radioButton.AutoSize = true;
            this.Visual2DMaximize_radioButton.Checked = true;
            this.Visual2DMaximize_radioButton.Location = new System.Drawing.Point(3, 3);
            this.Visual2DMaximize_radioButton.Size = new System.Drawing.Size(74, 17);
            this.Visual2DMaximize_radioButton.TabStop = true;
            this.Visual2DMaximize_radioButton.Text = "2D";
            this.Visual2DMaximize_radioButton.UseVisualStyleBackColor = true;
            this.Visual2DMaximize_radioButton.Name = "Visual2DMaximize_radioButton";
            this.Visual2DMaximize_radioButton.TabIndex = 34;
            this.Visual2DMaximize_radioButton.CheckedChanged += new System.EventHandler(this.radioButton5_CheckedChanged);
            // 
            // Visual3DMaximize_radioButton
            // 
            this.Visual3DMaximize_radioButton.AutoSize = true;
            this.Visual3DMaximize_radioButton.Location = new System.Drawing.Point(83, 3);
            this.Visual3DMaximize_radioButton.Size = new System.Drawing.Size(74, 17);
            this.Visual3DMaximize_radioButton.TabStop = true;
            this.Visual3DMaximize_radioButton.Text = "3D";
            this.Visual3DMaximize_radioButton.UseVisualStyleBackColor = true;
            this.Visual3DMaximize_radioButton.Name = "Visual3DMaximize_radioButton";
            this.Visual3DMaximize_radioButton.TabIndex = 35;
            this.Visual3DMaximize_radioButton.CheckedChanged += new System.EventHandler(this.radioButton6_CheckedChanged);
            // 
            // Visual2D_3D_Maximize_radioButton
            // 
            this.Visual2D_3D_Maximize_radioButton.AutoSize = true;
            this.Visual2D_3D_Maximize_radioButton.Location = new System.Drawing.Point(163, 3);
            this.Visual2D_3D_Maximize_radioButton.Size = new System.Drawing.Size(74, 17);
            this.Visual2D_3D_Maximize_radioButton.TabStop = true;
            this.Visual2D_3D_Maximize_radioButton.Text = "2D and 3D";
            this.Visual2D_3D_Maximize_radioButton.UseVisualStyleBackColor = true;
            this.Visual2D_3D_Maximize_radioButton.Name = "Visual2D_3D_Maximize_radioButton";
            this.Visual2D_3D_Maximize_radioButton.TabIndex = 36;
            this.Visual2D_3D_Maximize_radioButton.CheckedChanged += new System.EventHandler(this.radioButton7_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(262, 42);
            this.label4.Size = new System.Drawing.Size(36, 13);
            this.label4.Text = "Layer:";
            this.label4.Name = "label4";
            this.label4.TabIndex = 37;
            // 
            // comboBoxLayerSelector
            // 
            this.comboBoxLayerSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLayerSelector.FormattingEnabled = true;
            this.comboBoxLayerSelector.Location = new System.Drawing.Point(310, 39);
            this.comboBoxLayerSelector.Size = new System.Drawing.Size(192, 21);
            this.comboBoxLayerSelector.Name = "comboBoxLayerSelector";
            this.comboBoxLayerSelector.TabIndex = 38;
            this.comboBoxLayerSelector.SelectedIndexChanged += new System.EventHandler(this.comboBoxLayerSelector_SelectedIndexChanged);
            // 
            // checkBox5
            // 
            this.checkBox5.AutoSize = true;
            this.checkBox5.Location = new System.Drawing.Point(262, 70);
            this.checkBox5.Size = new System.Drawing.Size(200, 17);
            this.checkBox5.Text = "Link 2D and 3D movement";
            this.checkBox5.UseVisualStyleBackColor = true;
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.TabIndex = 39;
            this.checkBox5.CheckedChanged += new System.EventHandler(this.checkBox5_CheckedChanged);
            // 
            // checkBox14
            // 
            this.checkBox14.AutoSize = true;
            this.checkBox14.Checked = true;
            this.checkBox14.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox14.Location = new System.Drawing.Point(262, 93);
            this.checkBox14.Size = new System.Drawing.Size(200, 17);
            this.checkBox14.Text = "Show 3D area selection";
            this.checkBox14.UseVisualStyleBackColor = true;
            this.checkBox14.Name = "checkBox14";
            this.checkBox14.TabIndex = 40;
            this.checkBox14.CheckedChanged += new System.EventHandler(this.checkBox14_CheckedChanged);
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(262, 118);
            this.button6.Size = new System.Drawing.Size(240, 28);
            this.button6.Text = "Select area for 3D";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Name = "button6";
            this.button6.TabIndex = 41;
            this.button6.Click += new System.EventHandler(this.button6_Click_1);
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this._2D_Render_Tab);
            this.tabControl2.Controls.Add(this.tabPage3);
            this.tabControl2.Controls.Add(this._2D_BScan_Tab);
            this.tabControl2.Location = new System.Drawing.Point(508, 0);
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(244, 222);
            this.tabControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.TabIndex = 42;
            // 
            // _2D_Render_Tab
            // 
            this._2D_Render_Tab.Controls.Add(this.checkBox3);
            this._2D_Render_Tab.Controls.Add(this.checkBox4);
            this._2D_Render_Tab.Controls.Add(this.checkBox20);
            this._2D_Render_Tab.Controls.Add(this.checkBox24);
            this._2D_Render_Tab.Controls.Add(this.checkBox17);
            this._2D_Render_Tab.Controls.Add(this.checkBox12);
            this._2D_Render_Tab.Controls.Add(this.label5);
            this._2D_Render_Tab.Controls.Add(this.label18);
            this._2D_Render_Tab.Controls.Add(this.label19);
            this._2D_Render_Tab.Controls.Add(this.label20);
            this._2D_Render_Tab.Location = new System.Drawing.Point(4, 22);
            this._2D_Render_Tab.Padding = new System.Windows.Forms.Padding(3);
            this._2D_Render_Tab.Size = new System.Drawing.Size(752, 222);
            this._2D_Render_Tab.Text = "Display";
            this._2D_Render_Tab.UseVisualStyleBackColor = true;
            this._2D_Render_Tab.Name = "_2D_Render_Tab";
            this._2D_Render_Tab.TabIndex = 43;
            this._2D_Render_Tab.Click += new System.EventHandler(this._2D_Render_Tab_Click);
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Checked = true;
            this.checkBox3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox3.Location = new System.Drawing.Point(6, 6);
            this.checkBox3.Size = new System.Drawing.Size(100, 17);
            this.checkBox3.Text = "Show scale";
            this.checkBox3.UseVisualStyleBackColor = true;
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.TabIndex = 44;
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new System.Drawing.Point(6, 29);
            this.checkBox4.Size = new System.Drawing.Size(100, 17);
            this.checkBox4.Text = "Guide lines";
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.TabIndex = 45;
            this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
            // 
            // checkBox20
            // 
            this.checkBox20.AutoSize = true;
            this.checkBox20.Location = new System.Drawing.Point(6, 52);
            this.checkBox20.Size = new System.Drawing.Size(160, 17);
            this.checkBox20.Text = "Guide and centre lines";
            this.checkBox20.UseVisualStyleBackColor = true;
            this.checkBox20.Name = "checkBox20";
            this.checkBox20.TabIndex = 46;
            this.checkBox20.CheckedChanged += new System.EventHandler(this.checkBox20_CheckedChanged);
            // 
            // checkBox24
            // 
            this.checkBox24.AutoSize = true;
            this.checkBox24.Location = new System.Drawing.Point(6, 75);
            this.checkBox24.Size = new System.Drawing.Size(160, 17);
            this.checkBox24.Text = "Transparent cursor";
            this.checkBox24.UseVisualStyleBackColor = true;
            this.checkBox24.Name = "checkBox24";
            this.checkBox24.TabIndex = 47;
            this.checkBox24.CheckedChanged += new System.EventHandler(this.checkBox24_CheckedChanged);
            // 
            // checkBox17
            // 
            this.checkBox17.AutoSize = true;
            this.checkBox17.Checked = true;
            this.checkBox17.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox17.Location = new System.Drawing.Point(6, 98);
            this.checkBox17.Size = new System.Drawing.Size(100, 17);
            this.checkBox17.Text = "Show datum";
            this.checkBox17.UseVisualStyleBackColor = true;
            this.checkBox17.Name = "checkBox17";
            this.checkBox17.TabIndex = 48;
            this.checkBox17.CheckedChanged += new System.EventHandler(this.checkBox17_CheckedChanged);
            // 
            // checkBox12
            // 
            this.checkBox12.AutoSize = true;
            this.checkBox12.Location = new System.Drawing.Point(6, 121);
            this.checkBox12.Size = new System.Drawing.Size(160, 17);
            this.checkBox12.Text = "Flip left to right";
            this.checkBox12.UseVisualStyleBackColor = true;
            this.checkBox12.Name = "checkBox12";
            this.checkBox12.TabIndex = 49;
            this.checkBox12.CheckedChanged += new System.EventHandler(this.checkBox12_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 146);
            this.label5.Size = new System.Drawing.Size(120, 13);
            this.label5.Text = "Colours (click to change):";
            this.label5.Name = "label5";
            this.label5.TabIndex = 50;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(6, 164);
            this.label18.Size = new System.Drawing.Size(70, 13);
            this.label18.Text = "Background";
            this.label18.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label18.Name = "label18";
            this.label18.TabIndex = 51;
            this.label18.Click += new System.EventHandler(this.label18_Click);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(84, 164);
            this.label19.Size = new System.Drawing.Size(40, 13);
            this.label19.Text = "Text";
            this.label19.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label19.Name = "label19";
            this.label19.TabIndex = 52;
            this.label19.Click += new System.EventHandler(this.label19_Click);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(132, 164);
            this.label20.Size = new System.Drawing.Size(40, 13);
            this.label20.Text = "Lines";
            this.label20.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label20.Name = "label20";
            this.label20.TabIndex = 53;
            this.label20.Click += new System.EventHandler(this.label20_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.label6);
            this.tabPage3.Controls.Add(this.comboBox2);
            this.tabPage3.Controls.Add(this.label7);
            this.tabPage3.Controls.Add(this.comboBox3);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Controls.Add(this.label24);
            this.tabPage3.Controls.Add(this.trackBar5);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(752, 222);
            this.tabPage3.Text = "Filter";
            this.tabPage3.UseVisualStyleBackColor = true;
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.TabIndex = 54;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 9);
            this.label6.Size = new System.Drawing.Size(40, 13);
            this.label6.Text = "Filter:";
            this.label6.Name = "label6";
            this.label6.TabIndex = 55;
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Items.AddRange(new object[] {
            "No filter",
            "Gaussian 3x3",
            "Gaussian 5x5",
            "Laplace"});
            this.comboBox2.Location = new System.Drawing.Point(70, 6);
            this.comboBox2.Size = new System.Drawing.Size(160, 21);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.TabIndex = 56;
            this.comboBox2.SelectedIndex = 0;
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 36);
            this.label7.Size = new System.Drawing.Size(60, 13);
            this.label7.Text = "Threshold:";
            this.label7.Name = "label7";
            this.label7.TabIndex = 57;
            // 
            // comboBox3
            // 
            this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Items.AddRange(new object[] {
            "Less than",
            "Less than or equal to",
            "Neither",
            "Greater than",
            "Greater than or equal to"});
            this.comboBox3.Location = new System.Drawing.Point(70, 33);
            this.comboBox3.Size = new System.Drawing.Size(160, 21);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.TabIndex = 58;
            this.comboBox3.SelectedIndexChanged += new System.EventHandler(this.comboBox3_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 64);
            this.label9.Size = new System.Drawing.Size(100, 13);
            this.label9.Text = "Filter magnitude:";
            this.label9.Name = "label9";
            this.label9.TabIndex = 59;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(110, 64);
            this.label24.Size = new System.Drawing.Size(13, 13);
            this.label24.Text = "1";
            this.label24.Name = "label24";
            this.label24.TabIndex = 60;
            // 
            // trackBar5
            // 
            this.trackBar5.Location = new System.Drawing.Point(6, 82);
            this.trackBar5.Maximum = 10;
            this.trackBar5.Minimum = 1;
            this.trackBar5.Size = new System.Drawing.Size(224, 45);
            this.trackBar5.TickFrequency = 1;
            this.trackBar5.Value = 1;
            this.trackBar5.Name = "trackBar5";
            this.trackBar5.TabIndex = 61;
            this.trackBar5.Scroll += new System.EventHandler(this.trackBar5_Scroll);
            this.trackBar5.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trackBar5_KeyUp);
            this.trackBar5.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar5_MouseUp);
            // 
            // _2D_BScan_Tab
            // 
            this._2D_BScan_Tab.Controls.Add(this.checkBox1);
            this._2D_BScan_Tab.Controls.Add(this.panel9);
            this._2D_BScan_Tab.Controls.Add(this.panel8);
            this._2D_BScan_Tab.Controls.Add(this.panel2);
            this._2D_BScan_Tab.Controls.Add(this.panel10);
            this._2D_BScan_Tab.Controls.Add(this.panel17);
            this._2D_BScan_Tab.Location = new System.Drawing.Point(4, 22);
            this._2D_BScan_Tab.Padding = new System.Windows.Forms.Padding(3);
            this._2D_BScan_Tab.Size = new System.Drawing.Size(752, 222);
            this._2D_BScan_Tab.Text = "B-Scan";
            this._2D_BScan_Tab.UseVisualStyleBackColor = true;
            this._2D_BScan_Tab.Name = "_2D_BScan_Tab";
            this._2D_BScan_Tab.TabIndex = 62;
            this._2D_BScan_Tab.Click += new System.EventHandler(this._2D_BScan_Tab_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(6, 6);
            this.checkBox1.Size = new System.Drawing.Size(100, 17);
            this.checkBox1.Text = "Show B-Scan";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.TabIndex = 63;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.radioButton1);
            this.panel9.Controls.Add(this.radioButton2);
            this.panel9.Controls.Add(this.radioButton12);
            this.panel9.Controls.Add(this.radioButton5);
            this.panel9.Enabled = false;
            this.panel9.Location = new System.Drawing.Point(6, 26);
            this.panel9.Size = new System.Drawing.Size(228, 44);
            this.panel9.Name = "panel9";
            this.panel9.TabIndex = 64;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(0, 2);
            this.radioButton1.Size = new System.Drawing.Size(80, 17);
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Colour map";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabIndex = 65;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(110, 2);
            this.radioButton2.Size = new System.Drawing.Size(90, 17);
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "Solid colour";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.TabIndex = 66;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton12
            // 
            this.radioButton12.AutoSize = true;
            this.radioButton12.Location = new System.Drawing.Point(0, 24);
            this.radioButton12.Size = new System.Drawing.Size(80, 17);
            this.radioButton12.TabStop = true;
            this.radioButton12.Text = "Colour line";
            this.radioButton12.UseVisualStyleBackColor = true;
            this.radioButton12.Name = "radioButton12";
            this.radioButton12.TabIndex = 67;
            this.radioButton12.CheckedChanged += new System.EventHandler(this.radioButton12_CheckedChanged);
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Location = new System.Drawing.Point(110, 24);
            this.radioButton5.Size = new System.Drawing.Size(110, 17);
            this.radioButton5.TabStop = true;
            this.radioButton5.Text = "Rainbow (A-Scan)";
            this.radioButton5.UseVisualStyleBackColor = true;
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.TabIndex = 68;
            this.radioButton5.CheckedChanged += new System.EventHandler(this.radioButton5_CheckedChanged_1);
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.Black;
            this.panel8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel8.Location = new System.Drawing.Point(6, 74);
            this.panel8.Size = new System.Drawing.Size(60, 30);
            this.panel8.Visible = false;
            this.panel8.Name = "panel8";
            this.panel8.TabIndex = 69;
            this.panel8.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.panel8_MouseDoubleClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Controls.Add(this.groupBox3);
            this.panel2.Controls.Add(this.checkBox22);
            this.panel2.Controls.Add(this.label10);
            this.panel2.Controls.Add(this.trackBar8);
            this.panel2.Enabled = false;
            this.panel2.Location = new System.Drawing.Point(6, 74);
            this.panel2.Size = new System.Drawing.Size(228, 120);
            this.panel2.Visible = false;
            this.panel2.Name = "panel2";
            this.panel2.TabIndex = 70;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButton7);
            this.groupBox2.Controls.Add(this.radioButton6);
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Size = new System.Drawing.Size(110, 62);
            this.groupBox2.Text = "Axis";
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabIndex = 71;
            // 
            // radioButton7
            // 
            this.radioButton7.AutoSize = true;
            this.radioButton7.Checked = true;
            this.radioButton7.Location = new System.Drawing.Point(6, 16);
            this.radioButton7.Size = new System.Drawing.Size(60, 17);
            this.radioButton7.TabStop = true;
            this.radioButton7.Text = "X axis";
            this.radioButton7.UseVisualStyleBackColor = true;
            this.radioButton7.Name = "radioButton7";
            this.radioButton7.TabIndex = 72;
            this.radioButton7.CheckedChanged += new System.EventHandler(this.radioButton7_CheckedChanged_1);
            // 
            // radioButton6
            // 
            this.radioButton6.AutoSize = true;
            this.radioButton6.Location = new System.Drawing.Point(6, 38);
            this.radioButton6.Size = new System.Drawing.Size(60, 17);
            this.radioButton6.TabStop = true;
            this.radioButton6.Text = "Y axis";
            this.radioButton6.UseVisualStyleBackColor = true;
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.TabIndex = 73;
            this.radioButton6.CheckedChanged += new System.EventHandler(this.radioButton6_CheckedChanged_1);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.radioButton13);
            this.groupBox3.Controls.Add(this.radioButton14);
            this.groupBox3.Location = new System.Drawing.Point(116, 0);
            this.groupBox3.Size = new System.Drawing.Size(112, 62);
            this.groupBox3.Text = "Colours";
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabIndex = 74;
            // 
            // radioButton13
            // 
            this.radioButton13.AutoSize = true;
            this.radioButton13.Checked = true;
            this.radioButton13.Location = new System.Drawing.Point(6, 16);
            this.radioButton13.Size = new System.Drawing.Size(100, 17);
            this.radioButton13.TabStop = true;
            this.radioButton13.Text = "Rainbow";
            this.radioButton13.UseVisualStyleBackColor = true;
            this.radioButton13.Name = "radioButton13";
            this.radioButton13.TabIndex = 75;
            this.radioButton13.CheckedChanged += new System.EventHandler(this.radioButton13_CheckedChanged);
            // 
            // radioButton14
            // 
            this.radioButton14.AutoSize = true;
            this.radioButton14.Location = new System.Drawing.Point(6, 38);
            this.radioButton14.Size = new System.Drawing.Size(100, 17);
            this.radioButton14.TabStop = true;
            this.radioButton14.Text = "Colour scale";
            this.radioButton14.UseVisualStyleBackColor = true;
            this.radioButton14.Name = "radioButton14";
            this.radioButton14.TabIndex = 76;
            this.radioButton14.CheckedChanged += new System.EventHandler(this.radioButton14_CheckedChanged);
            // 
            // checkBox22
            // 
            this.checkBox22.AutoSize = true;
            this.checkBox22.Location = new System.Drawing.Point(0, 66);
            this.checkBox22.Size = new System.Drawing.Size(80, 17);
            this.checkBox22.Text = "Log scale";
            this.checkBox22.UseVisualStyleBackColor = true;
            this.checkBox22.Name = "checkBox22";
            this.checkBox22.TabIndex = 77;
            this.checkBox22.CheckedChanged += new System.EventHandler(this.checkBox22_CheckedChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(90, 68);
            this.label10.Size = new System.Drawing.Size(50, 13);
            this.label10.Text = "Window:";
            this.label10.Name = "label10";
            this.label10.TabIndex = 78;
            // 
            // trackBar8
            // 
            this.trackBar8.Location = new System.Drawing.Point(0, 86);
            this.trackBar8.Maximum = 20;
            this.trackBar8.Minimum = 1;
            this.trackBar8.Size = new System.Drawing.Size(228, 30);
            this.trackBar8.TickFrequency = 1;
            this.trackBar8.Value = 5;
            this.trackBar8.AutoSize = false;
            this.trackBar8.Name = "trackBar8";
            this.trackBar8.TabIndex = 79;
            this.trackBar8.Scroll += new System.EventHandler(this.trackBar8_Scroll);
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.label11);
            this.panel10.Location = new System.Drawing.Point(6, 74);
            this.panel10.Size = new System.Drawing.Size(228, 60);
            this.panel10.Visible = false;
            this.panel10.Name = "panel10";
            this.panel10.TabIndex = 80;
            // 
            // label11
            // 
            this.label11.AutoSize = false;
            this.label11.Location = new System.Drawing.Point(0, 0);
            this.label11.Size = new System.Drawing.Size(228, 60);
            this.label11.Text = "No A-Scan file: load a scan with its A-Scans to show the rainbow B-Scan.";
            this.label11.Name = "label11";
            this.label11.TabIndex = 81;
            // 
            // panel17
            // 
            this.panel17.Controls.Add(this.label12);
            this.panel17.Controls.Add(this.label43);
            this.panel17.Controls.Add(this.trackBar7);
            this.panel17.Location = new System.Drawing.Point(6, 74);
            this.panel17.Size = new System.Drawing.Size(228, 60);
            this.panel17.Visible = false;
            this.panel17.Name = "panel17";
            this.panel17.TabIndex = 82;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(0, 2);
            this.label12.Size = new System.Drawing.Size(90, 13);
            this.label12.Text = "Number of lines:";
            this.label12.Name = "label12";
            this.label12.TabIndex = 83;
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(100, 2);
            this.label43.Size = new System.Drawing.Size(13, 13);
            this.label43.Text = "2";
            this.label43.Name = "label43";
            this.label43.TabIndex = 84;
            // 
            // trackBar7
            // 
            this.trackBar7.Location = new System.Drawing.Point(0, 18);
            this.trackBar7.Maximum = 10;
            this.trackBar7.Minimum = 1;
            this.trackBar7.Size = new System.Drawing.Size(228, 45);
            this.trackBar7.TickFrequency = 1;
            this.trackBar7.Value = 1;
            this.trackBar7.Name = "trackBar7";
            this.trackBar7.TabIndex = 85;
            this.trackBar7.Scroll += new System.EventHandler(this.trackBar7_Scroll);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.tabControl3);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(752, 222);
            this.tabPage4.Text = "3D View";
            this.tabPage4.UseVisualStyleBackColor = true;
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.TabIndex = 86;
            this.tabPage4.Click += new System.EventHandler(this.tabPage4_Click);
            // 
            // tabControl3
            // 
            this.tabControl3.Controls.Add(this.tabPage5);
            this.tabControl3.Controls.Add(this.tabPage6);
            this.tabControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl3.Location = new System.Drawing.Point(3, 3);
            this.tabControl3.SelectedIndex = 0;
            this.tabControl3.Size = new System.Drawing.Size(746, 216);
            this.tabControl3.Name = "tabControl3";
            this.tabControl3.TabIndex = 87;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.groupBox6);
            this.tabPage5.Controls.Add(this.label15);
            this.tabPage5.Controls.Add(this.trackBar3);
            this.tabPage5.Controls.Add(this.label16);
            this.tabPage5.Controls.Add(this.trackBar4);
            this.tabPage5.Controls.Add(this.label21);
            this.tabPage5.Controls.Add(this.trackBar2);
            this.tabPage5.Controls.Add(this.button8);
            this.tabPage5.Controls.Add(this.button15);
            this.tabPage5.Controls.Add(this.button7);
            this.tabPage5.Controls.Add(this.checkBox6);
            this.tabPage5.Controls.Add(this.checkBox15);
            this.tabPage5.Controls.Add(this.scrollControl_ExtrudeFactor);
            this.tabPage5.Controls.Add(this.button18);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(752, 222);
            this.tabPage5.Text = "Display";
            this.tabPage5.UseVisualStyleBackColor = true;
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.TabIndex = 88;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.checkBox7);
            this.groupBox6.Controls.Add(this.checkBox8);
            this.groupBox6.Controls.Add(this.checkBox9);
            this.groupBox6.Controls.Add(this.checkBox2);
            this.groupBox6.Controls.Add(this.checkBox16);
            this.groupBox6.Controls.Add(this.checkBox13);
            this.groupBox6.Controls.Add(this.label14);
            this.groupBox6.Controls.Add(this.comboBox1);
            this.groupBox6.Controls.Add(this.label17);
            this.groupBox6.Location = new System.Drawing.Point(6, 2);
            this.groupBox6.Size = new System.Drawing.Size(200, 184);
            this.groupBox6.Text = "Draw";
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabIndex = 89;
            // 
            // checkBox7
            // 
            this.checkBox7.AutoSize = true;
            this.checkBox7.Location = new System.Drawing.Point(6, 16);
            this.checkBox7.Size = new System.Drawing.Size(100, 17);
            this.checkBox7.Text = "Axis";
            this.checkBox7.UseVisualStyleBackColor = true;
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.TabIndex = 90;
            this.checkBox7.CheckedChanged += new System.EventHandler(this.checkBox7_CheckedChanged);
            // 
            // checkBox8
            // 
            this.checkBox8.AutoSize = true;
            this.checkBox8.Location = new System.Drawing.Point(6, 36);
            this.checkBox8.Size = new System.Drawing.Size(130, 17);
            this.checkBox8.Text = "Surrounding grid";
            this.checkBox8.UseVisualStyleBackColor = true;
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.TabIndex = 91;
            this.checkBox8.CheckedChanged += new System.EventHandler(this.checkBox8_CheckedChanged);
            // 
            // checkBox9
            // 
            this.checkBox9.AutoSize = true;
            this.checkBox9.Checked = true;
            this.checkBox9.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox9.Location = new System.Drawing.Point(6, 56);
            this.checkBox9.Size = new System.Drawing.Size(130, 17);
            this.checkBox9.Text = "Top of plate";
            this.checkBox9.UseVisualStyleBackColor = true;
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.TabIndex = 92;
            this.checkBox9.CheckedChanged += new System.EventHandler(this.checkBox9_CheckedChanged);
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Checked = true;
            this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox2.Location = new System.Drawing.Point(6, 76);
            this.checkBox2.Size = new System.Drawing.Size(100, 17);
            this.checkBox2.Text = "Sides";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.TabIndex = 93;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged_1);
            // 
            // checkBox16
            // 
            this.checkBox16.AutoSize = true;
            this.checkBox16.Checked = true;
            this.checkBox16.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox16.Location = new System.Drawing.Point(6, 96);
            this.checkBox16.Size = new System.Drawing.Size(100, 17);
            this.checkBox16.Text = "Datum";
            this.checkBox16.UseVisualStyleBackColor = true;
            this.checkBox16.Name = "checkBox16";
            this.checkBox16.TabIndex = 94;
            this.checkBox16.CheckedChanged += new System.EventHandler(this.checkBox16_CheckedChanged);
            // 
            // checkBox13
            // 
            this.checkBox13.AutoSize = true;
            this.checkBox13.Location = new System.Drawing.Point(6, 116);
            this.checkBox13.Size = new System.Drawing.Size(130, 17);
            this.checkBox13.Text = "Flip left to right";
            this.checkBox13.UseVisualStyleBackColor = true;
            this.checkBox13.Name = "checkBox13";
            this.checkBox13.TabIndex = 95;
            this.checkBox13.CheckedChanged += new System.EventHandler(this.checkBox13_CheckedChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(6, 140);
            this.label14.Size = new System.Drawing.Size(50, 13);
            this.label14.Text = "Drawing:";
            this.label14.Name = "label14";
            this.label14.TabIndex = 96;
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Average",
            "Maximum",
            "Minimum"});
            this.comboBox1.Location = new System.Drawing.Point(60, 137);
            this.comboBox1.Size = new System.Drawing.Size(134, 21);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.TabIndex = 97;
            this.comboBox1.SelectedIndex = 2;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(6, 164);
            this.label17.Size = new System.Drawing.Size(70, 13);
            this.label17.Text = "Background";
            this.label17.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label17.Name = "label17";
            this.label17.TabIndex = 98;
            this.label17.Click += new System.EventHandler(this.label17_Click);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(212, 4);
            this.label15.Size = new System.Drawing.Size(40, 13);
            this.label15.Text = "Zoom:";
            this.label15.Name = "label15";
            this.label15.TabIndex = 99;
            // 
            // trackBar3
            // 
            this.trackBar3.Location = new System.Drawing.Point(212, 18);
            this.trackBar3.Maximum = 2000;
            this.trackBar3.Minimum = 5;
            this.trackBar3.Size = new System.Drawing.Size(170, 45);
            this.trackBar3.TickFrequency = 100;
            this.trackBar3.Value = 400;
            this.trackBar3.Name = "trackBar3";
            this.trackBar3.TabIndex = 100;
            this.trackBar3.Scroll += new System.EventHandler(this.trackBar3_Scroll);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(212, 62);
            this.label16.Size = new System.Drawing.Size(80, 13);
            this.label16.Text = "Centre offset:";
            this.label16.Name = "label16";
            this.label16.TabIndex = 101;
            // 
            // trackBar4
            // 
            this.trackBar4.Location = new System.Drawing.Point(212, 76);
            this.trackBar4.Maximum = 200;
            this.trackBar4.Minimum = 0;
            this.trackBar4.Size = new System.Drawing.Size(170, 45);
            this.trackBar4.TickFrequency = 10;
            this.trackBar4.Value = 0;
            this.trackBar4.Name = "trackBar4";
            this.trackBar4.TabIndex = 102;
            this.trackBar4.Scroll += new System.EventHandler(this.trackBar4_Scroll);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(212, 120);
            this.label21.Size = new System.Drawing.Size(100, 13);
            this.label21.Text = "Animation speed:";
            this.label21.Name = "label21";
            this.label21.TabIndex = 103;
            // 
            // trackBar2
            // 
            this.trackBar2.Location = new System.Drawing.Point(212, 134);
            this.trackBar2.Maximum = 100;
            this.trackBar2.Minimum = 1;
            this.trackBar2.Size = new System.Drawing.Size(170, 45);
            this.trackBar2.TickFrequency = 10;
            this.trackBar2.Value = 10;
            this.trackBar2.Name = "trackBar2";
            this.trackBar2.TabIndex = 104;
            this.trackBar2.Scroll += new System.EventHandler(this.trackBar2_Scroll);
            // 
            // button8
            // 
            this.button8.Location = new System.Drawing.Point(388, 6);
            this.button8.Size = new System.Drawing.Size(120, 28);
            this.button8.Text = "Start animation";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Name = "button8";
            this.button8.TabIndex = 105;
            this.button8.Click += new System.EventHandler(this.button8_Click_1);
            // 
            // button15
            // 
            this.button15.Location = new System.Drawing.Point(388, 40);
            this.button15.Size = new System.Drawing.Size(120, 28);
            this.button15.Text = "Reset camera";
            this.button15.UseVisualStyleBackColor = true;
            this.button15.Name = "button15";
            this.button15.TabIndex = 106;
            this.button15.Click += new System.EventHandler(this.button15_Click);
            // 
            // button7
            // 
            this.button7.Location = new System.Drawing.Point(388, 74);
            this.button7.Size = new System.Drawing.Size(120, 28);
            this.button7.Text = "Select area for 3D";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Name = "button7";
            this.button7.TabIndex = 107;
            this.button7.Click += new System.EventHandler(this.button7_Click_1);
            // 
            // checkBox6
            // 
            this.checkBox6.AutoSize = true;
            this.checkBox6.Location = new System.Drawing.Point(388, 108);
            this.checkBox6.Size = new System.Drawing.Size(160, 17);
            this.checkBox6.Text = "Link 2D and 3D movement";
            this.checkBox6.UseVisualStyleBackColor = true;
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.TabIndex = 108;
            this.checkBox6.CheckedChanged += new System.EventHandler(this.checkBox6_CheckedChanged);
            // 
            // checkBox15
            // 
            this.checkBox15.AutoSize = true;
            this.checkBox15.Checked = true;
            this.checkBox15.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox15.Location = new System.Drawing.Point(388, 130);
            this.checkBox15.Size = new System.Drawing.Size(160, 17);
            this.checkBox15.Text = "Show 3D area selection";
            this.checkBox15.UseVisualStyleBackColor = true;
            this.checkBox15.Name = "checkBox15";
            this.checkBox15.TabIndex = 109;
            this.checkBox15.CheckedChanged += new System.EventHandler(this.checkBox15_CheckedChanged);
            // 
            // scrollControl_ExtrudeFactor
            // 
            this.scrollControl_ExtrudeFactor.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.scrollControl_ExtrudeFactor.DoChecks = false;
            this.scrollControl_ExtrudeFactor.EnableTextBox = true;
            this.scrollControl_ExtrudeFactor.Location = new System.Drawing.Point(514, 6);
            this.scrollControl_ExtrudeFactor.MinimumSize = new System.Drawing.Size(130, 50);
            this.scrollControl_ExtrudeFactor.Output = 1D;
            this.scrollControl_ExtrudeFactor.Scroll_LargeChange = 5;
            this.scrollControl_ExtrudeFactor.Scroll_Maximum = 100;
            this.scrollControl_ExtrudeFactor.Scroll_Minimum = 1;
            this.scrollControl_ExtrudeFactor.Scroll_Multiplier = 1;
            this.scrollControl_ExtrudeFactor.Scroll_RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scrollControl_ExtrudeFactor.Scroll_SmallChange = 1;
            this.scrollControl_ExtrudeFactor.Scroll_TickFrequency = 10;
            this.scrollControl_ExtrudeFactor.Scroll_Value = 10;
            this.scrollControl_ExtrudeFactor.Show_TextBox = true;
            this.scrollControl_ExtrudeFactor.Size = new System.Drawing.Size(220, 65);
            this.scrollControl_ExtrudeFactor.TextBoxText = "1";
            this.scrollControl_ExtrudeFactor.Title = "Extrude factor";
            this.scrollControl_ExtrudeFactor.ToopTipText = "Height of the 3D surface against the measurement";
            this.scrollControl_ExtrudeFactor.Units = "";
            this.scrollControl_ExtrudeFactor.Name = "scrollControl_ExtrudeFactor";
            this.scrollControl_ExtrudeFactor.TabIndex = 110;
            this.scrollControl_ExtrudeFactor.OnScrollEvent += new TALTEREX.ScrollControl.ScollTrackBar(this.scrollControl_ExtrudeFactor_OnScrollEvent);
            this.scrollControl_ExtrudeFactor.OnScrollMouseUpEvent += new TALTEREX.ScrollControl.ScrollMouseUp(this.scrollControl_ExtrudeFactor_OnScrollMouseUpEvent);
            this.scrollControl_ExtrudeFactor.OnLeftClickEvent += new TALTEREX.ScrollControl.LeftButtonClick(this.scrollControl_ExtrudeFactor_OnLeftClickEvent);
            this.scrollControl_ExtrudeFactor.OnRightClickEvent += new TALTEREX.ScrollControl.RightButtonClick(this.scrollControl_ExtrudeFactor_OnRightClickEvent);
            this.scrollControl_ExtrudeFactor.OnTextBoxKeyUp += new TALTEREX.ScrollControl.TextBoxKeyUp(this.scrollControl_ExtrudeFactor_OnTextBoxKeyUp);
            this.scrollControl_ExtrudeFactor.Load += new System.EventHandler(this.scrollControl1_Load);
            // 
            // button18
            // 
            this.button18.Location = new System.Drawing.Point(514, 76);
            this.button18.Size = new System.Drawing.Size(120, 28);
            this.button18.Text = "Reset extrude factor";
            this.button18.UseVisualStyleBackColor = true;
            this.button18.Name = "button18";
            this.button18.TabIndex = 111;
            this.button18.Click += new System.EventHandler(this.button18_Click);
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.groupBox5);
            this.tabPage6.Controls.Add(this.groupBox7);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage6.Size = new System.Drawing.Size(752, 222);
            this.tabPage6.Text = "Layers and edges";
            this.tabPage6.UseVisualStyleBackColor = true;
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.TabIndex = 112;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.radioButton10);
            this.groupBox5.Controls.Add(this.radioButton11);
            this.groupBox5.Controls.Add(this.label22);
            this.groupBox5.Controls.Add(this.comboBox3DLayer_Bottom);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Controls.Add(this.comboBox3DLayer_Top);
            this.groupBox5.Controls.Add(this.checkBox18);
            this.groupBox5.Controls.Add(this.label23);
            this.groupBox5.Controls.Add(this.textBoxApply1);
            this.groupBox5.Controls.Add(this.label13);
            this.groupBox5.Location = new System.Drawing.Point(6, 2);
            this.groupBox5.Size = new System.Drawing.Size(330, 184);
            this.groupBox5.Text = "Layers";
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabIndex = 113;
            this.groupBox5.Enter += new System.EventHandler(this.groupBox5_Enter);
            // 
            // radioButton10
            // 
            this.radioButton10.AutoSize = true;
            this.radioButton10.Checked = true;
            this.radioButton10.Location = new System.Drawing.Point(6, 18);
            this.radioButton10.Size = new System.Drawing.Size(100, 17);
            this.radioButton10.TabStop = true;
            this.radioButton10.Text = "Single layer";
            this.radioButton10.UseVisualStyleBackColor = true;
            this.radioButton10.Name = "radioButton10";
            this.radioButton10.TabIndex = 114;
            this.radioButton10.CheckedChanged += new System.EventHandler(this.radioButton10_CheckedChanged);
            // 
            // radioButton11
            // 
            this.radioButton11.AutoSize = true;
            this.radioButton11.Location = new System.Drawing.Point(120, 18);
            this.radioButton11.Size = new System.Drawing.Size(150, 17);
            this.radioButton11.TabStop = true;
            this.radioButton11.Text = "Top and bottom layers";
            this.radioButton11.UseVisualStyleBackColor = true;
            this.radioButton11.Name = "radioButton11";
            this.radioButton11.TabIndex = 115;
            this.radioButton11.CheckedChanged += new System.EventHandler(this.radioButton11_CheckedChanged);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(6, 48);
            this.label22.Size = new System.Drawing.Size(70, 13);
            this.label22.Text = "Bottom layer:";
            this.label22.Name = "label22";
            this.label22.TabIndex = 116;
            // 
            // comboBox3DLayer_Bottom
            // 
            this.comboBox3DLayer_Bottom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox3DLayer_Bottom.FormattingEnabled = true;
            this.comboBox3DLayer_Bottom.Location = new System.Drawing.Point(90, 45);
            this.comboBox3DLayer_Bottom.Size = new System.Drawing.Size(230, 21);
            this.comboBox3DLayer_Bottom.Name = "comboBox3DLayer_Bottom";
            this.comboBox3DLayer_Bottom.TabIndex = 117;
            this.comboBox3DLayer_Bottom.SelectedIndexChanged += new System.EventHandler(this.comboBox3DLayer_Bottom_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 76);
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.Text = "Top layer:";
            this.label2.Enabled = false;
            this.label2.Name = "label2";
            this.label2.TabIndex = 118;
            // 
            // comboBox3DLayer_Top
            // 
            this.comboBox3DLayer_Top.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox3DLayer_Top.FormattingEnabled = true;
            this.comboBox3DLayer_Top.Location = new System.Drawing.Point(90, 73);
            this.comboBox3DLayer_Top.Size = new System.Drawing.Size(230, 21);
            this.comboBox3DLayer_Top.Enabled = false;
            this.comboBox3DLayer_Top.Name = "comboBox3DLayer_Top";
            this.comboBox3DLayer_Top.TabIndex = 119;
            this.comboBox3DLayer_Top.SelectedIndexChanged += new System.EventHandler(this.comboBox3DLayer_Top_SelectedIndexChanged);
            // 
            // checkBox18
            // 
            this.checkBox18.AutoSize = true;
            this.checkBox18.Checked = true;
            this.checkBox18.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox18.Location = new System.Drawing.Point(90, 100);
            this.checkBox18.Size = new System.Drawing.Size(160, 17);
            this.checkBox18.Text = "Normal polarity (bottom layer)";
            this.checkBox18.UseVisualStyleBackColor = true;
            this.checkBox18.Enabled = false;
            this.checkBox18.Name = "checkBox18";
            this.checkBox18.TabIndex = 120;
            this.checkBox18.CheckedChanged += new System.EventHandler(this.checkBox18_CheckedChanged);
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(6, 130);
            this.label23.Size = new System.Drawing.Size(60, 13);
            this.label23.Text = "Top offset:";
            this.label23.Name = "label23";
            this.label23.TabIndex = 121;
            // 
            // textBoxApply1
            // 
            this.textBoxApply1.Location = new System.Drawing.Point(90, 127);
            this.textBoxApply1.Size = new System.Drawing.Size(80, 20);
            this.textBoxApply1.Text = "0";
            this.textBoxApply1.Name = "textBoxApply1";
            this.textBoxApply1.TabIndex = 122;
            this.textBoxApply1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxApply1_KeyUp_1);
            this.textBoxApply1.TextChanged += new System.EventHandler(this.textBoxApply1_TextChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(176, 130);
            this.label13.Size = new System.Drawing.Size(23, 13);
            this.label13.Text = "mm";
            this.label13.Name = "label13";
            this.label13.TabIndex = 123;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.radioButton9);
            this.groupBox7.Controls.Add(this.radioButton8);
            this.groupBox7.Controls.Add(this.checkBox10);
            this.groupBox7.Controls.Add(this.panel11);
            this.groupBox7.Location = new System.Drawing.Point(342, 2);
            this.groupBox7.Size = new System.Drawing.Size(250, 184);
            this.groupBox7.Text = "Edges";
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabIndex = 124;
            this.groupBox7.Enter += new System.EventHandler(this.groupBox7_Enter);
            // 
            // radioButton9
            // 
            this.radioButton9.AutoSize = true;
            this.radioButton9.Checked = true;
            this.radioButton9.Location = new System.Drawing.Point(6, 18);
            this.radioButton9.Size = new System.Drawing.Size(80, 17);
            this.radioButton9.TabStop = true;
            this.radioButton9.Text = "Colour map";
            this.radioButton9.UseVisualStyleBackColor = true;
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.TabIndex = 125;
            this.radioButton9.CheckedChanged += new System.EventHandler(this.radioButton9_CheckedChanged);
            // 
            // radioButton8
            // 
            this.radioButton8.AutoSize = true;
            this.radioButton8.Location = new System.Drawing.Point(110, 18);
            this.radioButton8.Size = new System.Drawing.Size(90, 17);
            this.radioButton8.TabStop = true;
            this.radioButton8.Text = "Solid colour";
            this.radioButton8.UseVisualStyleBackColor = true;
            this.radioButton8.Name = "radioButton8";
            this.radioButton8.TabIndex = 126;
            this.radioButton8.CheckedChanged += new System.EventHandler(this.radioButton8_CheckedChanged);
            // 
            // checkBox10
            // 
            this.checkBox10.AutoSize = true;
            this.checkBox10.Location = new System.Drawing.Point(6, 44);
            this.checkBox10.Size = new System.Drawing.Size(140, 17);
            this.checkBox10.Text = "Full scan width";
            this.checkBox10.UseVisualStyleBackColor = true;
            this.checkBox10.Name = "checkBox10";
            this.checkBox10.TabIndex = 127;
            this.checkBox10.CheckedChanged += new System.EventHandler(this.checkBox10_CheckedChanged);
            // 
            // panel11
            // 
            this.panel11.Controls.Add(this.panel7);
            this.panel11.Controls.Add(this.label8);
            this.panel11.Location = new System.Drawing.Point(6, 70);
            this.panel11.Size = new System.Drawing.Size(238, 40);
            this.panel11.Visible = false;
            this.panel11.Name = "panel11";
            this.panel11.TabIndex = 128;
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.Black;
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel7.Location = new System.Drawing.Point(0, 4);
            this.panel7.Size = new System.Drawing.Size(40, 30);
            this.panel7.Name = "panel7";
            this.panel7.TabIndex = 129;
            this.panel7.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.panel7_MouseDoubleClick);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(48, 12);
            this.label8.Size = new System.Drawing.Size(120, 13);
            this.label8.Text = "Edge colour (click)";
            this.label8.BackColor = System.Drawing.Color.Black;
            this.label8.ForeColor = System.Drawing.Color.White;
            this.label8.Name = "label8";
            this.label8.TabIndex = 130;
            this.label8.Click += new System.EventHandler(this.label8_MouseClick);
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.tableLayoutPanel6);
            this.tabPage7.Controls.Add(this.checkBox21);
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage7.Size = new System.Drawing.Size(752, 222);
            this.tabPage7.Text = "Position";
            this.tabPage7.UseVisualStyleBackColor = true;
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.TabIndex = 131;
            this.tabPage7.Click += new System.EventHandler(this.tabPage7_Click);
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.Controls.Add(this.label27, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.textBoxApply2, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.label28, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.textBoxApply3, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.button4, 1, 2);
            this.tableLayoutPanel6.Controls.Add(this.button23, 1, 3);
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel6.RowCount = 4;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(280, 124);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.TabIndex = 132;
            this.tableLayoutPanel6.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel6_Paint);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(3, 0);
            this.label27.Size = new System.Drawing.Size(17, 13);
            this.label27.Text = "X:";
            this.label27.Name = "label27";
            this.label27.TabIndex = 133;
            // 
            // textBoxApply2
            // 
            this.textBoxApply2.Location = new System.Drawing.Point(43, 3);
            this.textBoxApply2.Size = new System.Drawing.Size(120, 20);
            this.textBoxApply2.Text = "0";
            this.textBoxApply2.Name = "textBoxApply2";
            this.textBoxApply2.TabIndex = 134;
            this.textBoxApply2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxApply2_KeyUp);
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(3, 26);
            this.label28.Size = new System.Drawing.Size(17, 13);
            this.label28.Text = "Y:";
            this.label28.Name = "label28";
            this.label28.TabIndex = 135;
            // 
            // textBoxApply3
            // 
            this.textBoxApply3.Location = new System.Drawing.Point(43, 29);
            this.textBoxApply3.Size = new System.Drawing.Size(120, 20);
            this.textBoxApply3.Text = "0";
            this.textBoxApply3.Name = "textBoxApply3";
            this.textBoxApply3.TabIndex = 136;
            this.textBoxApply3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxApply3_KeyUp);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(43, 55);
            this.button4.Size = new System.Drawing.Size(200, 28);
            this.button4.Text = "Go to position";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Name = "button4";
            this.button4.TabIndex = 137;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button23
            // 
            this.button23.Location = new System.Drawing.Point(43, 89);
            this.button23.Size = new System.Drawing.Size(200, 28);
            this.button23.Text = "Lock A-Scan on these co-ordinates";
            this.button23.UseVisualStyleBackColor = true;
            this.button23.Name = "button23";
            this.button23.TabIndex = 138;
            this.button23.Click += new System.EventHandler(this.button23_Click);
            // 
            // checkBox21
            // 
            this.checkBox21.AutoSize = true;
            this.checkBox21.Location = new System.Drawing.Point(300, 10);
            this.checkBox21.Size = new System.Drawing.Size(160, 17);
            this.checkBox21.Text = "Centre guide line";
            this.checkBox21.UseVisualStyleBackColor = true;
            this.checkBox21.Name = "checkBox21";
            this.checkBox21.TabIndex = 139;
            this.checkBox21.CheckedChanged += new System.EventHandler(this.checkBox21_CheckedChanged);
            // 
            // tabPage8
            // 
            this.tabPage8.Controls.Add(this.label40);
            this.tabPage8.Controls.Add(this.minMaxThresholdControl1);
            this.tabPage8.Controls.Add(this.radioButton3);
            this.tabPage8.Controls.Add(this.radioButton4);
            this.tabPage8.Controls.Add(this.button11);
            this.tabPage8.Controls.Add(this.checkBox11);
            this.tabPage8.Controls.Add(this.button12);
            this.tabPage8.Controls.Add(this.button14);
            this.tabPage8.Controls.Add(this.button24);
            this.tabPage8.Controls.Add(this.checkBox23);
            this.tabPage8.Controls.Add(this.button26);
            this.tabPage8.Controls.Add(this.button27);
            this.tabPage8.Controls.Add(this.customSplitContainer1);
            this.tabPage8.Controls.Add(this.listBoxOtherStatistics);
            this.tabPage8.Location = new System.Drawing.Point(4, 22);
            this.tabPage8.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage8.Size = new System.Drawing.Size(752, 222);
            this.tabPage8.Text = "Analysis";
            this.tabPage8.UseVisualStyleBackColor = true;
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.TabIndex = 140;
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(6, 4);
            this.label40.Size = new System.Drawing.Size(150, 13);
            this.label40.Text = "Selected Layer = ''";
            this.label40.Name = "label40";
            this.label40.TabIndex = 141;
            // 
            // minMaxThresholdControl1
            // 
            this.minMaxThresholdControl1.Location = new System.Drawing.Point(6, 20);
            this.minMaxThresholdControl1.Size = new System.Drawing.Size(315, 75);
            this.minMaxThresholdControl1.Name = "minMaxThresholdControl1";
            this.minMaxThresholdControl1.TabIndex = 142;
            this.minMaxThresholdControl1.OnValueChangeEvent += new TALTEREX.MinMaxThresholdControl.ValueChange(this.minMaxThresholdControl1_OnValueChangeEvent);
            this.minMaxThresholdControl1.OnValueChangeCompleted += new TALTEREX.MinMaxThresholdControl.ValueChange(this.minMaxThresholdControl1_OnValueChangeCompleted);
            this.minMaxThresholdControl1.Load += new System.EventHandler(this.minMaxThresholdControl1_Load);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Checked = true;
            this.radioButton3.Location = new System.Drawing.Point(6, 100);
            this.radioButton3.Size = new System.Drawing.Size(60, 17);
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "Global";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.TabIndex = 143;
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(80, 100);
            this.radioButton4.Size = new System.Drawing.Size(60, 17);
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "Area";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.TabIndex = 144;
            this.radioButton4.CheckedChanged += new System.EventHandler(this.radioButton4_CheckedChanged);
            // 
            // button11
            // 
            this.button11.Location = new System.Drawing.Point(6, 122);
            this.button11.Size = new System.Drawing.Size(150, 26);
            this.button11.Text = "Select area for analysis";
            this.button11.UseVisualStyleBackColor = true;
            this.button11.Enabled = false;
            this.button11.Name = "button11";
            this.button11.TabIndex = 145;
            this.button11.Click += new System.EventHandler(this.button11_Click);
            // 
            // checkBox11
            // 
            this.checkBox11.AutoSize = true;
            this.checkBox11.Checked = true;
            this.checkBox11.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox11.Location = new System.Drawing.Point(164, 126);
            this.checkBox11.Size = new System.Drawing.Size(150, 17);
            this.checkBox11.Text = "Show area selection";
            this.checkBox11.UseVisualStyleBackColor = true;
            this.checkBox11.Name = "checkBox11";
            this.checkBox11.TabIndex = 146;
            this.checkBox11.CheckedChanged += new System.EventHandler(this.checkBox11_CheckedChanged);
            // 
            // button12
            // 
            this.button12.Location = new System.Drawing.Point(6, 152);
            this.button12.Size = new System.Drawing.Size(100, 26);
            this.button12.Text = "Copy statistics";
            this.button12.UseVisualStyleBackColor = true;
            this.button12.Name = "button12";
            this.button12.TabIndex = 147;
            this.button12.Click += new System.EventHandler(this.button12_Click);
            // 
            // button14
            // 
            this.button14.Location = new System.Drawing.Point(110, 152);
            this.button14.Size = new System.Drawing.Size(100, 26);
            this.button14.Text = "Save area to CSV";
            this.button14.UseVisualStyleBackColor = true;
            this.button14.Name = "button14";
            this.button14.TabIndex = 148;
            this.button14.Click += new System.EventHandler(this.button14_Click_1);
            // 
            // button24
            // 
            this.button24.Location = new System.Drawing.Point(214, 152);
            this.button24.Size = new System.Drawing.Size(106, 26);
            this.button24.Text = "Lock current A-Scan position";
            this.button24.UseVisualStyleBackColor = true;
            this.button24.Name = "button24";
            this.button24.TabIndex = 149;
            this.button24.Click += new System.EventHandler(this.button24_Click);
            // 
            // checkBox23
            // 
            this.checkBox23.AutoSize = true;
            this.checkBox23.Checked = true;
            this.checkBox23.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox23.Location = new System.Drawing.Point(6, 186);
            this.checkBox23.Size = new System.Drawing.Size(80, 17);
            this.checkBox23.Text = "Show lines";
            this.checkBox23.UseVisualStyleBackColor = true;
            this.checkBox23.Name = "checkBox23";
            this.checkBox23.TabIndex = 150;
            this.checkBox23.CheckedChanged += new System.EventHandler(this.checkBox23_CheckedChanged);
            // 
            // button26
            // 
            this.button26.Location = new System.Drawing.Point(110, 182);
            this.button26.Size = new System.Drawing.Size(100, 26);
            this.button26.Text = "Add Line";
            this.button26.UseVisualStyleBackColor = true;
            this.button26.Name = "button26";
            this.button26.TabIndex = 151;
            this.button26.Click += new System.EventHandler(this.button26_Click);
            // 
            // button27
            // 
            this.button27.Location = new System.Drawing.Point(214, 182);
            this.button27.Size = new System.Drawing.Size(106, 26);
            this.button27.Text = "Clear lines";
            this.button27.UseVisualStyleBackColor = true;
            this.button27.Name = "button27";
            this.button27.TabIndex = 152;
            this.button27.Click += new System.EventHandler(this.button27_Click);
            // 
            // customSplitContainer1
            // 
            this.customSplitContainer1.panel1.Controls.Add(this.listBoxMinimum);
            this.customSplitContainer1.panel2.Controls.Add(this.listBoxMaximum);
            this.customSplitContainer1.Location = new System.Drawing.Point(328, 4);
            this.customSplitContainer1.Size = new System.Drawing.Size(420, 120);
            this.customSplitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customSplitContainer1.Name = "customSplitContainer1";
            this.customSplitContainer1.TabIndex = 153;
            this.customSplitContainer1.Load += new System.EventHandler(this.customSplitContainer1_Load);
            // 
            // listBoxMinimum
            // 
            this.listBoxMinimum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxMinimum.FormattingEnabled = true;
            this.listBoxMinimum.IntegralHeight = false;
            this.listBoxMinimum.Location = new System.Drawing.Point(0, 0);
            this.listBoxMinimum.Size = new System.Drawing.Size(205, 120);
            this.listBoxMinimum.Name = "listBoxMinimum";
            this.listBoxMinimum.TabIndex = 154;
            this.listBoxMinimum.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxMinimum_MouseDown);
            this.listBoxMinimum.SelectedIndexChanged += new System.EventHandler(this.listBoxMinimum_SelectedIndexChanged);
            this.listBoxMinimum.VisibleChanged += new System.EventHandler(this.listBoxMinimum_VisibleChanged);
            // 
            // listBoxMaximum
            // 
            this.listBoxMaximum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxMaximum.FormattingEnabled = true;
            this.listBoxMaximum.IntegralHeight = false;
            this.listBoxMaximum.Location = new System.Drawing.Point(0, 0);
            this.listBoxMaximum.Size = new System.Drawing.Size(205, 120);
            this.listBoxMaximum.Name = "listBoxMaximum";
            this.listBoxMaximum.TabIndex = 155;
            this.listBoxMaximum.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxMaximum_MouseDown);
            this.listBoxMaximum.SelectedIndexChanged += new System.EventHandler(this.listBoxMaximum_SelectedIndexChanged);
            this.listBoxMaximum.VisibleChanged += new System.EventHandler(this.listBoxMaximum_VisibleChanged);
            // 
            // listBoxOtherStatistics
            // 
            this.listBoxOtherStatistics.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxOtherStatistics.FormattingEnabled = true;
            this.listBoxOtherStatistics.IntegralHeight = false;
            this.listBoxOtherStatistics.Location = new System.Drawing.Point(328, 128);
            this.listBoxOtherStatistics.Size = new System.Drawing.Size(420, 88);
            this.listBoxOtherStatistics.Name = "listBoxOtherStatistics";
            this.listBoxOtherStatistics.TabIndex = 156;
            this.listBoxOtherStatistics.SelectedIndexChanged += new System.EventHandler(this.listBoxOtherStatistics_SelectedIndexChanged);
            // 
            // tabPage9
            // 
            this.tabPage9.Controls.Add(this.button20);
            this.tabPage9.Controls.Add(this.button21);
            this.tabPage9.Controls.Add(this.button22);
            this.tabPage9.Controls.Add(this.button28);
            this.tabPage9.Controls.Add(this.label3);
            this.tabPage9.Controls.Add(this.textBox2);
            this.tabPage9.Controls.Add(this.textBoxApply4);
            this.tabPage9.Location = new System.Drawing.Point(4, 22);
            this.tabPage9.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage9.Size = new System.Drawing.Size(752, 222);
            this.tabPage9.Text = "Service";
            this.tabPage9.UseVisualStyleBackColor = true;
            this.tabPage9.Name = "tabPage9";
            this.tabPage9.TabIndex = 157;
            // 
            // button20
            // 
            this.button20.Location = new System.Drawing.Point(6, 6);
            this.button20.Size = new System.Drawing.Size(180, 26);
            this.button20.Text = "Data flag override";
            this.button20.UseVisualStyleBackColor = true;
            this.button20.Name = "button20";
            this.button20.TabIndex = 158;
            this.button20.Click += new System.EventHandler(this.button20_Click);
            // 
            // button21
            // 
            this.button21.Location = new System.Drawing.Point(6, 36);
            this.button21.Size = new System.Drawing.Size(180, 26);
            this.button21.Text = "Scan data valid = true";
            this.button21.UseVisualStyleBackColor = true;
            this.button21.Name = "button21";
            this.button21.TabIndex = 159;
            this.button21.Click += new System.EventHandler(this.button21_Click);
            // 
            // button22
            // 
            this.button22.Location = new System.Drawing.Point(6, 66);
            this.button22.Size = new System.Drawing.Size(180, 26);
            this.button22.Text = "Scan data valid = false";
            this.button22.UseVisualStyleBackColor = true;
            this.button22.Name = "button22";
            this.button22.TabIndex = 160;
            this.button22.Click += new System.EventHandler(this.button22_Click);
            // 
            // button28
            // 
            this.button28.Location = new System.Drawing.Point(200, 6);
            this.button28.Size = new System.Drawing.Size(180, 26);
            this.button28.Text = "Continuous refresh";
            this.button28.UseVisualStyleBackColor = true;
            this.button28.Name = "button28";
            this.button28.TabIndex = 161;
            this.button28.Click += new System.EventHandler(this.button28_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(200, 42);
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.Text = "Debug position:";
            this.label3.Name = "label3";
            this.label3.TabIndex = 162;
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(290, 39);
            this.textBox2.Size = new System.Drawing.Size(90, 20);
            this.textBox2.Name = "textBox2";
            this.textBox2.TabIndex = 163;
            this.textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            // 
            // textBoxApply4
            // 
            this.textBoxApply4.Location = new System.Drawing.Point(290, 66);
            this.textBoxApply4.Size = new System.Drawing.Size(90, 20);
            this.textBoxApply4.Name = "textBoxApply4";
            this.textBoxApply4.TabIndex = 164;
            this.textBoxApply4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxApply4_KeyUp);
            this.textBoxApply4.TextChanged += new System.EventHandler(this.textBoxApply4_TextChanged);
            // 
            // CScanForm
            // 
            this.BorderWidth = 2;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.splitContainer2);
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "CScanForm";
            this.ShowCloseButton = true;
            this.ShowMaximizeButton = true;
            this.WindowRatio_HeightRatio = 0.75D;
            this.WindowRatio_LeftRatio = 0.27D;
            this.WindowRatio_TopRatio = 0.02D;
            this.WindowRatio_WidthRatio = 0.72D;
            this.CloseFormEvent += new TALTEREX.BaseChildForm.CloseFormHandler(this.CScanForm_CloseFormEvent);
            this.ResizeEndEvent += new System.EventHandler(this.CScanForm_ResizeEndEvent);
            this.MaximisedButtonPressed += new TALTEREX.BaseChildForm.ButtonPressed(this.CScanForm_MaximisedButtonPressed);
            this.Load += new System.EventHandler(this.CScanForm_Load);
            this.ResizeBegin += new System.EventHandler(this.CScanForm_ResizeBegin);
            this.ResizeEnd += new System.EventHandler(this.CScanForm_ResizeEnd);
            this.SizeChanged += new System.EventHandler(this.CScanForm_SizeChanged);
            this.VisibleChanged += new System.EventHandler(this.CScanForm_VisibleChanged);
            this.Controls.SetChildIndex(this.splitContainer2, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.Button_Close_Form, 0);
            this.Controls.SetChildIndex(this.button_maximize, 0);
            this.Controls.SetChildIndex(this.label_Title, 0);
            this.Controls.SetChildIndex(this.BorderBottomRight, 0);
            this.tabPage9.ResumeLayout(false);
            this.tabPage9.PerformLayout();
            this.tabPage8.ResumeLayout(false);
            this.tabPage8.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar3)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.tabControl3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar7)).EndInit();
            this.panel17.ResumeLayout(false);
            this.panel17.PerformLayout();
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar8)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this._2D_BScan_Tab.ResumeLayout(false);
            this._2D_BScan_Tab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar5)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this._2D_Render_Tab.ResumeLayout(false);
            this._2D_Render_Tab.PerformLayout();
            this.tabControl2.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.Splitter.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.SplitContainer splitContainer2;
        public SOLRITRA.DrawCscan drawCscan1;
        private System.Windows.Forms.Panel Splitter;
        public SOLRITRA.DrawCscan3D drawCscan3D1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TextBox textBox_CScanInfo_Left;
        private System.Windows.Forms.TextBox textBox_CScanInfo_Centre;
        private System.Windows.Forms.TextBox textBox_CscanInfo_Right;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Button button10;
        public System.Windows.Forms.Button button9;
        public System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button16;
        private System.Windows.Forms.Button button17;
        public System.Windows.Forms.GroupBox groupBox4;
        public System.Windows.Forms.Button button19;
        private System.Windows.Forms.Button button13;
        public System.Windows.Forms.CheckBox checkBox19;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox_LayerSelectorDuringScan;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label25;
        public System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TrackBar trackBar6;
        public System.Windows.Forms.Button button25;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.RadioButton Visual2DMaximize_radioButton;
        private System.Windows.Forms.RadioButton Visual3DMaximize_radioButton;
        private System.Windows.Forms.RadioButton Visual2D_3D_Maximize_radioButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboBoxLayerSelector;
        private System.Windows.Forms.CheckBox checkBox5;
        private System.Windows.Forms.CheckBox checkBox14;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage _2D_Render_Tab;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.CheckBox checkBox20;
        private System.Windows.Forms.CheckBox checkBox24;
        private System.Windows.Forms.CheckBox checkBox17;
        private System.Windows.Forms.CheckBox checkBox12;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox comboBox3;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TrackBar trackBar5;
        private System.Windows.Forms.TabPage _2D_BScan_Tab;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Panel panel9;
        public System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton12;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radioButton7;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton radioButton13;
        private System.Windows.Forms.RadioButton radioButton14;
        private System.Windows.Forms.CheckBox checkBox22;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TrackBar trackBar8;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel17;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.TrackBar trackBar7;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabControl tabControl3;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.CheckBox checkBox7;
        private System.Windows.Forms.CheckBox checkBox8;
        private System.Windows.Forms.CheckBox checkBox9;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox16;
        private System.Windows.Forms.CheckBox checkBox13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label15;
        public System.Windows.Forms.TrackBar trackBar3;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TrackBar trackBar4;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TrackBar trackBar2;
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.Button button15;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.CheckBox checkBox6;
        private System.Windows.Forms.CheckBox checkBox15;
        private TALTEREX.ScrollControl scrollControl_ExtrudeFactor;
        private System.Windows.Forms.Button button18;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.GroupBox groupBox5;
        public System.Windows.Forms.RadioButton radioButton10;
        public System.Windows.Forms.RadioButton radioButton11;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.ComboBox comboBox3DLayer_Bottom;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox3DLayer_Top;
        private System.Windows.Forms.CheckBox checkBox18;
        private System.Windows.Forms.Label label23;
        private TALTEREX.TextBoxApply textBoxApply1;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.RadioButton radioButton9;
        private System.Windows.Forms.RadioButton radioButton8;
        private System.Windows.Forms.CheckBox checkBox10;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.Label label27;
        private TALTEREX.TextBoxApply textBoxApply2;
        private System.Windows.Forms.Label label28;
        private TALTEREX.TextBoxApply textBoxApply3;
        private System.Windows.Forms.Button button4;
        public System.Windows.Forms.Button button23;
        private System.Windows.Forms.CheckBox checkBox21;
        private System.Windows.Forms.TabPage tabPage8;
        private System.Windows.Forms.Label label40;
        public TALTEREX.MinMaxThresholdControl minMaxThresholdControl1;
        public System.Windows.Forms.RadioButton radioButton3;
        public System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.Button button11;
        private System.Windows.Forms.CheckBox checkBox11;
        private System.Windows.Forms.Button button12;
        private System.Windows.Forms.Button button14;
        public System.Windows.Forms.Button button24;
        private System.Windows.Forms.CheckBox checkBox23;
        private System.Windows.Forms.Button button26;
        private System.Windows.Forms.Button button27;
        private TALTEREX.CustomSplitContainer customSplitContainer1;
        public System.Windows.Forms.ListBox listBoxMinimum;
        public System.Windows.Forms.ListBox listBoxMaximum;
        public System.Windows.Forms.ListBox listBoxOtherStatistics;
        private System.Windows.Forms.TabPage tabPage9;
        private System.Windows.Forms.Button button20;
        private System.Windows.Forms.Button button21;
        private System.Windows.Forms.Button button22;
        private System.Windows.Forms.Button button28;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox2;
        private TALTEREX.TextBoxApply textBoxApply4;
        #endregion
        public System.Drawing.Color ChangeColour3D(ref System.Windows.Forms.Label label, ref System.Drawing.Color ColourToChange)
        {
            System.Drawing.Color LabelForeColour = ColourToChange;
            System.Windows.Forms.ColorDialog MyDialog = new System.Windows.Forms.ColorDialog();
            MyDialog.Color = LabelForeColour;

            if (MyDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ColourToChange = MyDialog.Color;
                ChangeLabelColour(ref label, ref ColourToChange);
                System.Windows.Forms.Application.DoEvents();
                drawCscan3D1.d3d.SetupColours();
                if (Common.GetDataFlag == false)
                {
                    drawCscan3D1.RefreshDraw();
                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return (ColourToChange);
            }
            else
            {
                return LabelForeColour;
            }
        }


        /// <summary>
        /// Change the text colour on the label in the selected colour
        /// </summary>
        /// <param name="label"> Label to change the colour on</param>
        /// <param name="ColourToChange"> Colour to set the label to</param>
        private void ChangeLabelColour(ref System.Windows.Forms.Label label, ref System.Drawing.Color ColourToChange)
        {
            label.BackColor = ColourToChange;
            label.ForeColor = Utilities.ColorInvert(ColourToChange);
        }

        public System.Drawing.Color ChangeColour2D(ref System.Windows.Forms.Label label, ref System.Drawing.Color ColourToChange)
        {
            System.Drawing.Color LabelForeColour = ColourToChange;

            System.Windows.Forms.ColorDialog MyDialog = new System.Windows.Forms.ColorDialog();
            MyDialog.Color = LabelForeColour;

            if (MyDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ColourToChange = MyDialog.Color;
                ChangeLabelColour(ref label, ref ColourToChange);
                System.Windows.Forms.Application.DoEvents();
                drawCscan1.d3devCScan.SetupColours();
                if (Common.GetDataFlag == false)
                {
                    Common.RefreshCScan = true;
                    drawCscan1.ResetDrawing();

                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return (ColourToChange);
            }
            else
            {
                return (LabelForeColour);
            }
        }

        #region Label Actions
        private void label18_Click(object sender, EventArgs e)
        {
            Common.colorBackground_2D = ChangeColour2D(ref label18, ref Common.colorBackground_2D);
        }

        private void label19_Click(object sender, EventArgs e)
        {
            Common.colorText = ChangeColour2D(ref label19, ref Common.colorText);
        }

        private void label20_Click(object sender, EventArgs e)
        {
            Common.colorLine = ChangeColour2D(ref label20, ref Common.colorLine);
        }

        private void label17_Click(object sender, EventArgs e)
        {
            Common.BackgroundColour3D = ChangeColour3D(ref label17, ref Common.BackgroundColour3D);
        }
        #endregion
        #region Resize CScan Window Actions
        private void BorderBottomRight_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            CScanForm_ResizeEnd(this, null);
        }
        #endregion

        private void button19_Click(object sender, EventArgs e)
        {

            if (Common.PauseScan)
            {
                Common.TrackingCScan2DDuringScan = true;
                ResumeScan();
            }
            else
            {

                PauseScan();
            }
        }

        private void ResumeScan()
        {
            Common.PauseScan = false;
            button19.Text = "Pause Scan";
            Program.ParentForm.DisableFormsDuringScan();
            Program.ParentForm.toolStrip.Enabled = false;
            Program.ParentForm.panel1.Enabled = false;
            button1.Enabled = true;
        }

        private void PauseScan()
        {
            Common.PauseScan = true;
            button19.Text = "Resume Scan";
        }

        private void checkBox20_CheckedChanged(object sender, EventArgs e)
        {
            Common.DrawCScanGuideLines = checkBox20.Checked;
            Common.DrawCScanCentreGuideLine = checkBox20.Checked;
            if (Common.DrawCScanCentreGuideLine == true)
            {
                checkBox21.CheckState = CheckState.Checked;
            }
            else
            {
                checkBox21.CheckState = CheckState.Unchecked;
            }
            try
            {
                drawCscan1.ReDraw_Only(true);
            }
            catch (Exception)
            {
            }
        }

        private void checkBox21_CheckedChanged(object sender, EventArgs e)
        {
            Common.DrawCScanCentreGuideLine = checkBox21.Checked;

            if (Common.DrawCScanCentreGuideLine == true)
            {
                checkBox20.CheckState = CheckState.Checked;
            }
            else
            {
                checkBox20.CheckState = CheckState.Unchecked;
            }
            try
            {
                drawCscan1.ReDraw_Only(true);
            }
            catch (Exception)
            {
            }
        }

        #region PLC controls
        #region Refresh settings
        #endregion
        #region Dataflag Override
        private void button20_Click(object sender, EventArgs e)
        {
        }

        private void button21_Click(object sender, EventArgs e)
        {
            CommonDevices.SOLRITRAProcedures.SOLRITRA_ScanDataValid_SetToTrue().ToString();

        }

        private void button22_Click(object sender, EventArgs e)
        {
            CommonDevices.SOLRITRAProcedures.SOLRITRA_ScanDataValid_SetToFalse().ToString();
        }
        #endregion
        #endregion
        #region Filtering and colouring
        #region Filtering
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                switch (comboBox2.SelectedIndex)
                {
                    case 0:
                        {
                            Common.FilterData = Common.HighPassFilterOption.NoFilter;
                            break;
                        }
                    case 1:
                        {
                            Common.FilterData = Common.HighPassFilterOption.Gaussian3x3;
                            break;
                        }

                    case 2:
                        {
                            Common.FilterData = Common.HighPassFilterOption.Gaussian5x5;
                            break;
                        }
                    case 3:
                        {
                            Common.FilterData = Common.HighPassFilterOption.Laplace;
                            break;
                        }
                    default:
                        {
                            Common.FilterData = Common.HighPassFilterOption.NoFilter;
                            break;
                        }
                }

                if (!Visual2DMaximize_radioButton.Checked)
                {
                    Common.StopResetingDirectXDuringInitialisation3D = false;
                    Refresh_Full(true, true, false);
                    drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                    drawCscan3D1.d3d.RenderOnly();
                }

                RefreshDraw();
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region Colouring
        private void trackBar4_Scroll(object sender, EventArgs e)
        {

            drawCscan3D1.d3d.CentreOffset = trackBar4.Value;
            drawCscan3D1.d3d.ResetDrawing(false);
        }
        #endregion
        #endregion
        #region Filtering
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                switch (comboBox3.SelectedIndex)
                {
                    case 0:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.LessThan;
                            break;
                        }
                    case 1:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.LessThanEqualTo;
                            break;
                        }

                    case 2:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.Neither;
                            break;
                        }
                    case 3:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.GreaterThan;
                            break;
                        }
                    case 4:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.GreaterThanEqualTo;
                            break;
                        }
                    default:
                        {
                            Common.FilterDataLowPass = Common.LowPassFilterOption.LessThan;
                            break;
                        }
                }

                if (!Visual2DMaximize_radioButton.Checked)
                {
                    Common.StopResetingDirectXDuringInitialisation3D = false;
                    Refresh_Full(true, true, false);
                    drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                    drawCscan3D1.d3d.RenderOnly();
                }

                RefreshDraw();
            }
            catch (Exception)
            {
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
        #endregion

        #region CSCAN tab
        private void _2D_Render_Tab_Click(object sender, EventArgs e)
        {

        }
        #endregion


        private void trackBar5_Scroll(object sender, EventArgs e)
        {
            try
            {
                label24.Text = trackBar5.Value.ToString();
            }
            catch (Exception)
            {
            }
        }

        private void trackBar5_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ApplyFilterMagnitude();
        }

        private void trackBar5_KeyUp(object sender, KeyEventArgs e)
        {
            ApplyFilterMagnitude();
        }

        private void ApplyFilterMagnitude()
        {
            Common.NumberOfFilterLoops = trackBar5.Value;
            if (!Visual2DMaximize_radioButton.Checked)
            {
                Common.StopResetingDirectXDuringInitialisation3D = false;
                Refresh_Full(true, true, false);
                drawCscan3D1.d3d.RenderAndDefineSurroundingObjects();
                drawCscan3D1.d3d.RenderOnly();
            }

            RefreshDraw();
        }

        private void label8_MouseDoubleClick_1(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

        private void label8_MouseClick(object sender, EventArgs e)
        {
            ChangeBscanSolidColour();
        }

        private void trackBar6_Scroll(object sender, EventArgs e)
        {
            drawCscan1.d3devCScan.YCompressionFactor = this.trackBar6.Value;
            Common.MouseDownForCscanScolling = true;
            drawCscan1.d3devCScan.ResetDrawing();
            drawCscan1.d3devCScan.setupGraphElements();
            RefreshDraw();
            Common.MouseDownForCscanScolling = false;
            Label_YCompressionUpdate();
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Common.DoScan)
            {
                tabControl1.SelectedIndex = 0;
            }

            if (tabControl1.SelectedIndex == 4)
            {
                this.label40.Text = "Selected Layer = '" + this.comboBoxLayerSelector.Items[Common.CurrentCScanLayer_2D].ToString() + "'";
                minMaxThresholdControl1_OnValueChangeEvent(this, new EventArgs());
                minMaxThresholdControl1_OnValueChangeCompleted(this, new EventArgs());
                Program.ParentForm.ChildForm_ColourForm.colourPanel1.SetNewScale();
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void radioButton5_CheckedChanged_1(object sender, EventArgs e)
        {
            try
            {
                Common.Show_BScan = checkBox1.Checked;

                if (radioButton5.Checked)
                {
                    if (System.IO.File.Exists(Common.SaveAScanData_Loaded) == true)
                    {
                        Common.RainbowAxis_Trigger = true;
                        Common.Show_BScan_Rainbow = true;
                        drawCscan1.d3devCScan.BScanWindowScalar = this.trackBar8.Value;
                        Common.ResetSurfacesAndGrid = true;
                        drawCscan1.ResetCScanGrid(false);
                        Common.ResetSurfacesAndGrid = false;
                        if (Common.LockOnThisAScan)
                        {
                            Common.RainbowAxis_UpdateMouse = true;
                        }
                        RefreshRainbowBScan();
                        HideBScanOptions();
                        panel2.Visible = true;
                    }
                    else
                    {
                        HideBScanOptions();
                        panel10.Visible = true;
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        private void radioButton6_CheckedChanged_1(object sender, EventArgs e)
        {
            if (radioButton6.Checked)
            {
                Common.RainbowAxis = Common.RainbowBScan_Axis.Y_Axis;
                Common.Show_BScan_Rainbow = true;
                try
                {
                    Common.RainbowAxis_Trigger = true;
                    if (Common.LockOnThisAScan == true)
                    {
                        Common.RainbowAxis_UpdateMouse = true;
                        drawCscan1.UpdateCScanPosition(drawCscan1.d3devCScan.tempCScanMouseOverPosition);
                    }
                    else
                    {
                        RefreshRainbowBScan();
                    }
                }
                catch (Exception)
                {
                }
                Common.RainbowAxis_Trigger = false;
                Common.RainbowAxis_UpdateMouse = false;
            }
        }

        private void radioButton7_CheckedChanged_1(object sender, EventArgs e)
        {
            if (radioButton7.Checked)
            {
                Common.Show_BScan_Rainbow = true;
                Common.RainbowAxis = Common.RainbowBScan_Axis.X_Axis;
                try
                {
                    Common.RainbowAxis_Trigger = true;
                    if (Common.LockOnThisAScan == true)
                    {
                        Common.RainbowAxis_UpdateMouse = true;
                        drawCscan1.UpdateCScanPosition(drawCscan1.d3devCScan.tempCScanMouseOverPosition);
                    }
                    else
                    {
                        RefreshRainbowBScan();
                    }
                }
                catch (Exception)
                {
                }
                Common.RainbowAxis_Trigger = false;
                Common.RainbowAxis_UpdateMouse = false;
            }
        }

        private void checkBox22_CheckedChanged(object sender, EventArgs e)
        {
            Common.Show_BScan_Rainbow = true;
            Common.RainbowAxis_Trigger = true;
            Common.RainbowAxis_LogScale = checkBox22.Checked;
            RefreshRainbowBScan();
        }

        public void RefreshRainbowBScan()
        {
            if (Common.GetDataFlag == false)
            {
                try
                {
                    try
                    {
                        drawCscan1.d3devCScan.ResetBScanSurfaces();
                        Program.ParentForm.ChildForm_CScanForm.Refresh_Full(true, false, false);
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void trackBar1_KeyUp(object sender, KeyEventArgs e)
        {
            if ((Program.ParentForm.ChildForm_CScanForm != null))
            {
                Common.Show_BScan = checkBox1.Checked;

                if (Common.Show_BScan_Rainbow)
                {
                    Program.ParentForm.ChildForm_CScanForm.RefreshRainbowBScan();
                    if (Common.MouseOver2DControl == true && !Common.DoScan)
                    {
                        System.Windows.Forms.Cursor.Current = null;
                    }
                    else
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }
                }
                else
                {
                    Program.ParentForm.ChildForm_CScanForm.Refresh_Full(false, false, false);
                }
            }
        }

        private void groupBox5_Enter(object sender, EventArgs e)
        {

        }



        private void button23_Click(object sender, EventArgs e)
        {
            if (Common.LockOnThisAScan == false)
            {
                drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = true;
                CalculateRasterPosition(new PointF(GoToPositionByUser.X, GoToPositionByUser.Y));
                drawCscan1.lockOnThisAScanToolStripMenuItem.Text = "UNLOCK A-Scan";
                button23.Text = "UNLOCK A-Scan";
                button24.Text = "UNLOCK A-Scan";
                drawCscan1.zoomToFitToolStripMenuItem.Enabled = false;
                button25.Enabled = false;
                drawCscan1.resetScrollPositionToolStripMenuItem.Enabled = false;
                Common.LockOnThisAScan = true;
                drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = true;
                drawCscan1.d3devCScan.tempCScanMouseOverPosition.X = (float)GoToPositionByUser.X;
                drawCscan1.d3devCScan.tempCScanMouseOverPosition.Y = (float)GoToPositionByUser.Y;

                if ((Program.ParentForm.ChildForm_CScanForm != null))
                {
                    Program.ParentForm.ChildForm_CScanForm.button25.Enabled = false;
                }

                Common.LockOnThisAScan = true;
                Common.CScanMousePosition.X = this.Width / 2;
                Common.CScanMousePosition.Y = this.Height / 2;
                Common.RainbowAxis_Trigger = true;
                Common.RainbowAxis_UpdateMouse = true;
                drawCscan1.d3devCScan.ResetBScanSurfaces();
                Common.Rainbow_CScanMousePosition.X = this.drawCscan1.d3devCScan.tempCScanMouseOverPosition.X;
                Common.Rainbow_CScanMousePosition.Y = this.drawCscan1.d3devCScan.tempCScanMouseOverPosition.Y;
                Common.CScanMousePosition.X = Common.Rainbow_CScanMousePosition.X;
                Common.CScanMousePosition.Y = Common.Rainbow_CScanMousePosition.Y;
                Common.Rainbow_PositionInMM = this.drawCscan1.d3devCScan.tempCScanMouseOverPosition;
                Common.RainbowAxis_Trigger = true;
                Common.RainbowAxis_UpdateMouse = true;
                drawCscan1.LockAScan(drawCscan1.d3devCScan.tempCScanMouseOverPosition.X, drawCscan1.d3devCScan.tempCScanMouseOverPosition.Y, true, true);
                Common.Rainbow_CScanMousePosition = drawCscan1.d3devCScan.tempCScanMouseOverPosition;
                Common.LockOnThisAScan = true;
            }
            else
            {
                Common.DrawCScanCentreGuideLine = false;
                Common.LockOnThisAScan = false;
                drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = false;
                Common.MouseDownForCscanScolling = false;
                drawCscan1.lockOnThisAScanToolStripMenuItem.Text = "LOCK on this A-Scan";
                button23.Text = "Lock A-Scan on these co-ordinates";
                button24.Text = "Lock current A-Scan position";
                button11.Enabled = true;
                drawCscan1.zoomToFitToolStripMenuItem.Enabled = true;
                button25.Enabled = true;
                drawCscan1.resetScrollPositionToolStripMenuItem.Enabled = true;
            }
        }

        private void tableLayoutPanel6_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button24_Click(object sender, EventArgs e)
        {
            try
            {

                if (Common.LockOnThisAScan == false)
                {
                    Common.LockOnThisAScan = true;
                    Program.ParentForm.ChildForm_CScanForm.button23.Text = "UNLOCK A-Scan";
                    drawCscan1.lockOnThisAScanToolStripMenuItem.Text = "UNLOCK A-Scan";
                    button24.Text = "UNLOCK A-Scan";
                    drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = true;
                    drawCscan1.LockAScan((int)this.CurrentAnalysisDefect.X, (int)this.CurrentAnalysisDefect.Y, true, true);
                    Common.LockOnThisAScan = true;
                }
                else
                {
                    drawCscan1.lockOnThisAScanToolStripMenuItem.Checked = false;
                    Common.DrawCScanCentreGuideLine = false;
                    Common.LockOnThisAScan = false;
                    Common.MouseDownForCscanScolling = false;
                    Program.ParentForm.ChildForm_CScanForm.button23.Text = "Lock A-Scan on these co-ordinates";
                    drawCscan1.lockOnThisAScanToolStripMenuItem.Text = "LOCK on this A-Scan";
                    button24.Text = "Lock current A-Scan position";
                    listBoxMaximum.Enabled = true;
                    listBoxMinimum.Enabled = true;
                    listBoxOtherStatistics.Enabled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }



        private void panel7_Click(object sender, EventArgs e)
        {
            ChangeBscanSolidColour();
        }

        private void label35_Click(object sender, EventArgs e)
        {

        }

        private void label3_Click_1(object sender, EventArgs e)
        {
        }

        private void button25_Click(object sender, EventArgs e)
        {
            ZoomToFit_Reset();
        }

        public void ZoomToFit_Reset()
        {
            if (Common.LockOnThisAScan == false)
            {
                drawCscan1.d3devCScan.YCompressionFactor = 1;

                this.trackBar6.Value = 1;
                Label_YCompressionUpdate();

                ZoomToFit();
                Common.ZoomToFit = false;
            }
        }
        public void ZoomToFit()
        {
            if ((int)((drawCscan1.d3devCScan.zoomFactor + 0.1) * 100) < trackBar1.Minimum)
            {
                trackBar1.Value = trackBar1.Minimum;
            }
            else
            {
                int newValue = (int)Math.Round((drawCscan1.d3devCScan.zoomFactor * 100), 2);

                if (newValue > trackBar1.Maximum)
                {
                    newValue = trackBar1.Maximum;
                }

                if (newValue < trackBar1.Minimum)
                {
                    newValue = trackBar1.Minimum;
                }

                trackBar1.Value = newValue;

            }
            Common.ZoomToFit = true;
            Common.MouseOver2DControl = true;
            Common.Show_BScan = checkBox1.Checked;
            Zoom(false, false);
            Label_ZoomUpdate();
            Common.ZoomChangePosition = false;
            Common.MouseDownForCscanScolling = false;
            Common.ZoomToFit = false;

        }
        public void ZoomToFitWidth()
        {
            int newValue = (int)Math.Truncate((drawCscan1.Width - 50) / (float)drawCscan1.Width * 100f);

            if (newValue > trackBar1.Maximum)
            {
                newValue = trackBar1.Maximum;
            }

            if (newValue < trackBar1.Minimum)
            {
                newValue = trackBar1.Minimum;
            }
            trackBar1.Value = newValue;
            Common.ZoomToFit = true;
            Common.MouseOver2DControl = true;
            Common.Show_BScan = checkBox1.Checked;
            Zoom(false, true);
            Label_ZoomUpdate();
            Common.ZoomChangePosition = false;
            Common.MouseDownForCscanScolling = false;
            Common.ZoomToFit = false;
        }

        private void minMaxThresholdControl1_Load(object sender, EventArgs e)
        {

        }

        private void button26_Click(object sender, EventArgs e)
        {
            if (Common.SelectLine == false)
            {
                StartLineSelection();
            }
            else
            {
                FinishLineSelection();
            }
        }


        private void StartLineSelection()
        {
            FinishAreaSelection();
            Common.Line_Start = new Point();
            Common.Line_End = new Point();
            FinishLineSelection();
            Common.ShowLineSelection = true;
            TempShowSelectedArea = Common.ShowLineSelection;
            Common.SelectLine = true;
            this.button26.Text = "Cancel selection";
            this.button26.ForeColor = Color.Red;
        }

        public void FinishLineSelection()
        {
            try
            {
                Common.SelectLine = false;
                this.button26.Text = "Add Line";
                this.button26.ForeColor = System.Drawing.SystemColors.ControlText;
                if (Common.Line_Start != Common.Line_End)
                {
                    Common.LineStart_List.Add(Common.Line_Start);
                    Common.LineEnd_List.Add(Common.Line_End);
                }
            }
            catch (Exception)
            {
            }

        }

        private void checkBox23_CheckedChanged(object sender, EventArgs e)
        {
            Common.ShowLineSelection = checkBox23.Checked;
            RefreshDraw();
        }

        private void button27_Click(object sender, EventArgs e)
        {
            Common.LineEnd_List.Clear();
            Common.LineStart_List.Clear();
            Common.Line_Start = new Point();
            Common.Line_End = new Point();
            RefreshDraw();
        }

        private void textBoxApply1_TextChanged_1(object sender, EventArgs e)
        {

        }

        private void panel16_Paint(object sender, PaintEventArgs e)
        {

        }

        private void Button_Close_Form_Click(object sender, EventArgs e)
        {

        }

        private void button28_Click(object sender, EventArgs e)
        {
            if (isRefreshingPicture == true)
            {
                T_Refresh.Stop();
                isRefreshingPicture = false;
                CountRefresh = 0;
            }
            else
            {
                button28.Text = "RUNNING";
                isRefreshingPicture = true;
                this.T_Refresh.Tick -= new System.EventHandler(T_Refresh_Tick);
                this.T_Refresh.Tick += new System.EventHandler(T_Refresh_Tick);
                this.T_Refresh.Interval = 10;
                this.T_Refresh.Start();
            }
        }

        private void T_Refresh_Tick(object sender, EventArgs e)
        {
            PointF offset = Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.GetGridOffsetScrollFromXandYCoordinates(Common.CScanWidth / 2, (float)0.0);
            if (Program.ParentForm.ChildForm_CScanForm != null && Program.ParentForm.ChildForm_CScanForm.Visible)
            {
                Common.Currently_DrawCscan = true;
                if (Common.DrawCscan)
                {

                    if (Common.ResetSurfacesAndGrid == true)
                    {
                        Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.setupTextures(false);
                        Common.ResetSurfacesAndGrid = false;
                    }

                    Program.ParentForm.ChildForm_CScanForm.drawCscan1.Invoke_Redraw(false, new PointF());
                    button28.Text = "RUNNING " + CountRefresh.ToString();
                    CountRefresh = CountRefresh + 1;
                    Program.LogDebugLine(this.button28.Text);
                }
                Common.Currently_DrawCscan = false;
            }
            else
            {
                System.Threading.Thread.Sleep(100);
            }

        }


        private void tableLayoutPanel4_Paint(object sender, PaintEventArgs e)
        {

        }

        private void checkBox24_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox24.Checked)
            {
                Common.TransparentCursor = Common.XYCursorType.Transparent;
            }
            else
            {
                Common.TransparentCursor = Common.XYCursorType.Box;
            }

            RefreshDraw();
        }

        private void radioButton12_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton12.Checked)
            {
                drawCscan1.d3devCScan.BScanWindowScalar = 4;
                Common.ResetSurfacesAndGrid = true;
                drawCscan1.ResetCScanGrid(false);
                Common.ResetSurfacesAndGrid = false;
                Common.Show_BScan_Rainbow = false;
                Common.BScan_ColourType = Common.BScanType.ColourLine;

                RefreshRainbowBScan();
                HideBScanOptions();
                panel17.Visible = true;
            }

        }

        private void trackBar7_Scroll(object sender, EventArgs e)
        {
            label43.Text = (trackBar7.Value * 2).ToString();
            Common.Number_NScan_Lines = trackBar7.Value * 2;
            RefreshDraw();
        }

        private void CScanForm_ResizeEndEvent(object sender, EventArgs e)
        {
            Common.StopResetingDirectXDuringInitialisation = true;
            Common.StopResetingDirectXDuringInitialisation3D = true;
            Splitter_MouseUp(sender, null);
            Common.StopResetingDirectXDuringInitialisation = false;
            Common.StopResetingDirectXDuringInitialisation3D = false;
            Common.ResetSurfacesAndGrid = true;
            Common.RefreshCScan = true;
            Common.MouseDownForCscanScolling = true;
        }

        private void trackBar6_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Common.Show_BScan_Rainbow)
            {
                Program.ParentForm.ChildForm_CScanForm.RefreshRainbowBScan();
                if (Common.MouseOver2DControl == true && !Common.DoScan)
                {
                    System.Windows.Forms.Cursor.Current = null;
                }
                else
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
            else
            {
                Program.ParentForm.ChildForm_CScanForm.Refresh_Full(true, false, false);
            }
        }

        private void panel6_Paint(object sender, PaintEventArgs e)
        {

        }

        private void _2D_BScan_Tab_Click(object sender, EventArgs e)
        {

        }

        private void tabPage4_Click(object sender, EventArgs e)
        {

        }
        #region Refresh.
        #endregion

        private void drawCscan1_MouseEnter(object sender, EventArgs e)
        {
            drawCscan1.Focus();
        }

        private void drawCscan3D1_MouseEnter(object sender, EventArgs e)
        {
            drawCscan3D1.Focus();
        }

        private void radioButton13_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton13.Checked)
            {
                Common.BScan_Rainbow_Default_Colours = true;
                try
                {
                    drawCscan1.RefreshDraw(true, new PointF());
                }
                catch (Exception)
                {

                }
            }
        }

        private void radioButton14_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton14.Checked)
            {
                Common.BScan_Rainbow_Default_Colours = false;
                try
                {
                    drawCscan1.RefreshDraw(true, new PointF());
                }
                catch (Exception)
                {

                }
            }
        }

        private void trackBar8_Scroll(object sender, EventArgs e)
        {
            drawCscan1.d3devCScan.BScanWindowScalar = trackBar8.Value;
            Common.RainbowAxis_Trigger = true;
            Common.RainbowAxis_UpdateMouse = true;
            Common.ResetSurfacesAndGrid = true;
            drawCscan1.ResetCScanGrid(false);
            Common.ResetSurfacesAndGrid = false;
            if (Common.LockOnThisAScan)
            {

                Common.CScanMousePosition = Common.Rainbow_CScanMousePosition;
                CalculateRasterPosition(Common.Rainbow_CScanMousePosition);
                Common.RefreshCScan = true;
                SetTextForPosition(Common.Rainbow_CScanMousePosition);
                GotoPosition(Common.Rainbow_CScanMousePosition.X, Common.Rainbow_CScanMousePosition.Y);
                CalculateRasterPosition(Common.Rainbow_CScanMousePosition);
                SetTextForPosition(Common.Rainbow_CScanMousePosition);
                GotoPosition(Common.Rainbow_CScanMousePosition.X, Common.Rainbow_CScanMousePosition.Y);
                drawCscan1.RefreshDraw(false, Common.Rainbow_CScanMousePosition);
            }
            else
            {
                Common.RainbowAxis_Trigger = true;
                Common.Show_BScan_Rainbow = true;
                Common.MouseDownForCscanScolling = true;
                Common.RainbowAxis_UpdateMouse = false;
                RefreshRainbowBScan();
            }

        }

        private void panel5_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
