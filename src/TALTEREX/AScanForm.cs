using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using SOLRITRA;

namespace TALTEREX
{
    /// <summary>
    /// The A-scan window: the live A-scan (DrawAscan1), the gate list with the selected gate's
    /// settings, live capture start/stop and the C-scan re-analysis.
    /// </summary>
    public partial class AScanForm : BaseChildForm
    {
        /// <summary>
        /// What a settings-change notification (DirectXCscan.Changed_UT) is about.
        /// </summary>
        public enum ChangeType { Gates, UTSignal }

        public delegate void StartAScanDelegate();

        /// <summary>
        /// Starts live A-scan capture, or stops it when it runs. Capture runs inside this call
        /// (ScanControl.CaptureUT pumps messages) until it is stopped.
        /// </summary>
        public StartAScanDelegate StartAScan;

        /// <summary>
        /// True while the capture started from this window runs. ScanControl.CaptureUT clears it at
        /// its end.
        /// </summary>
        public bool getdataFlagTemp;

        /// <summary>
        /// The same control as DrawAscan1; callers use both names.
        /// </summary>
        public DrawAscan drawAscan1
        {
            get { return DrawAscan1; }
        }

        /// <summary>
        /// Set while the gate controls are filled from a gate, so their change events do not write
        /// the values back.
        /// </summary>
        private bool fillingGateControls;

        private static readonly Color[] NewGateColours = { Color.Red, Color.Lime, Color.Yellow, Color.Cyan, Color.Magenta, Color.Orange };

        public AScanForm()
        {
            InitializeComponent();

            StartAScan = new StartAScanDelegate(StartStopAScan);
            foreach (GateType type in Enum.GetValues(typeof(GateType)))
            {
                comboBox_GateType.Items.Add(type);
            }
            // Until a gate file is loaded the two starting gates have no coordinates.
            if (Common.GateList.Length < Common.MinimumAmountOfGates || Common.GateList[0].GateCoordinates == null)
            {
                SetDefaultGates();
            }
            ResetGateAttributes();

            // The C-scan window is built first; its 2-D view tells this window when the UT
            // settings change.
            DirectXCscan cscan = CScanDevice();
            if (cscan != null)
            {
                cscan.Changed_UT += new DirectXCscan.SettingChangedEventHandler(d3devCScan_Changed_UT);
            }
        }

        #region Capture and re-analysis

        private void StartStopAScan()
        {
            if (Common.GetDataFlag || getdataFlagTemp)
            {
                // A running scan is stopped from the C-scan window, not here.
                if (!Common.DoScan)
                {
                    Common.GetDataFlag = false;
                }
                return;
            }

            getdataFlagTemp = true;
            button_StartAScan.Text = "Stop A-Scan";
            try
            {
                CommonDevices.ScanControlClass.CaptureUT();
            }
            finally
            {
                getdataFlagTemp = false;
                button_StartAScan.Text = "Start A-Scan";
                d3devCScan_Changed_UT(this, EventArgs.Empty, null, ChangeType.Gates);
            }
        }

        private void button_StartAScan_Click(object sender, EventArgs e)
        {
            StartAScan.Invoke();
        }

        private static DirectXCscan CScanDevice()
        {
            if (Program.ParentForm == null || Program.ParentForm.ChildForm_CScanForm == null || Program.ParentForm.ChildForm_CScanForm.drawCscan1 == null)
            {
                return null;
            }
            return Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan;
        }

        /// <summary>
        /// Handler of the C-scan's Changed_UT, also called directly after gate or UT changes and
        /// after a scan or load. The re-analysis button is offered while the C-scan was measured
        /// with other gate or UT settings than the current ones.
        /// </summary>
        public void d3devCScan_Changed_UT(object sender, EventArgs e, List<string> WhatHasChanged, ChangeType WhatsBeenModified)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate { d3devCScan_Changed_UT(sender, e, WhatHasChanged, WhatsBeenModified); }));
                return;
            }
            DirectXCscan cscan = CScanDevice();
            button_Reanalyse.Enabled = cscan != null && !Common.GetDataFlag && (cscan.uT_Settings1_has_Changed || cscan.Gate_Settings1_has_Changed);
        }

        private void button_Reanalyse_Click(object sender, EventArgs e)
        {
            DirectXCscan cscan = CScanDevice();
            if (cscan == null || Common.GetDataFlag)
            {
                return;
            }
            // A UT change needs the raw A-scans processed again; a gate change only re-measures
            // the processed ones.
            if (cscan.uT_Settings1_has_Changed)
            {
                DrawAscan1.RecalculateAllOfCScanMeasurments();
            }
            else
            {
                DrawAscan1.Recalculate_ONLY_GATES_OfCScanMeasurments();
            }
            d3devCScan_Changed_UT(this, EventArgs.Empty, null, ChangeType.Gates);
        }

        #endregion

        #region Gates

        private static string GateName(int index)
        {
            string name = Common.GateList[index].Name;
            return string.IsNullOrEmpty(name) ? "Gate " + index : name;
        }

        /// <summary>
        /// The two starting gates: gate 0 over the first tenth of the A-scan (the front wall),
        /// gate 1 measuring from it over the rest (the back wall), both at a fifth of full height.
        /// Gate 1 tracks gate 0's peak from where a mouse drag would put it while gate 0 reads 0.
        /// </summary>
        private static void SetDefaultGates()
        {
            int length = (int)UT.UT.Resolution_Display, split = length / 10;
            const float y = 255 * 0.8f;
            Gates gates = new Gates();
            gates.ClearAllGates();
            gates.AddGate("Gate 0", GateType.Peak, 0, 0, NewGateColours[0], new[] { new Vector2(0, y), new Vector2(split, y) }, TrackingGate.No, split);
            gates.AddGate("Gate 1", GateType.Peak, 0, 0, NewGateColours[1], new[] { new Vector2(split, y), new Vector2(length, y) }, TrackingGate.No, length - split);
            Common.GateList[1].OffsetForPeak = -split;
        }

        /// <summary>
        /// Lists the gates in Common.GateList order (DrawAscan selects gates by list index).
        /// </summary>
        public void FillGateListbox()
        {
            fillingGateControls = true;
            try
            {
                listBox1.Items.Clear();
                comboBox_MeasureFrom.Items.Clear();
                for (int i = 0; i < Common.GateList.Length; i++)
                {
                    listBox1.Items.Add(GateName(i));
                    comboBox_MeasureFrom.Items.Add(GateName(i));
                }
            }
            finally
            {
                fillingGateControls = false;
            }
        }

        /// <summary>
        /// Shows the attributes of gate index; an index outside the list (e.g. -1) shows nothing.
        /// </summary>
        public void RefreshGateAttributes(int index)
        {
            if (index < 0 || index >= Common.GateList.Length)
            {
                return;
            }
            UpdateGateAttribures(Common.GateList[index]);
        }

        /// <summary>
        /// Shows the given gate's attributes in the gate controls.
        /// </summary>
        public void UpdateGateAttribures(CommonEnums.Gate gate)
        {
            fillingGateControls = true;
            try
            {
                comboBox_GateType.SelectedItem = gate.GateType;
                comboBox_MeasureFrom.SelectedIndex = gate.IndexofGateToMeasureFrom >= 0 && gate.IndexofGateToMeasureFrom < comboBox_MeasureFrom.Items.Count ? gate.IndexofGateToMeasureFrom : -1;
                SetValue(numericUpDown_Velocity, (decimal)gate.Velocity);
                SetValue(numericUpDown_PeakSelection, gate.DynamicPeakSelection);
                SetValue(numericUpDown_FlankOffset, gate.FlankOffset);
                checkBox_UseGate.Checked = gate.UseGate;
                numericUpDown_PeakSelection.Enabled = gate.GateType == GateType.Peak;
                numericUpDown_FlankOffset.Enabled = gate.GateType == GateType.Flank;
            }
            finally
            {
                fillingGateControls = false;
            }
        }

        /// <summary>
        /// Fills the list again and shows the current gate.
        /// </summary>
        public void ResetGateAttributes()
        {
            FillGateListbox();
            if (listBox1.Items.Count == 0)
            {
                return;
            }
            int index = Math.Min(Math.Max(Common.CurrentGate, 0), listBox1.Items.Count - 1);
            Common.CurrentGate = index;
            fillingGateControls = true;
            listBox1.SelectedIndex = index;
            fillingGateControls = false;
            RefreshGateAttributes(index);
        }

        /// <summary>
        /// Shows the current gate's dynamic peak selection.
        /// </summary>
        public void SetupGatePeakSelection()
        {
            if (Common.CurrentGate < 0 || Common.CurrentGate >= Common.GateList.Length)
            {
                return;
            }
            fillingGateControls = true;
            SetValue(numericUpDown_PeakSelection, Common.GateList[Common.CurrentGate].DynamicPeakSelection);
            fillingGateControls = false;
        }

        /// <summary>
        /// Shows the current gate's flank offset.
        /// </summary>
        public void SetupGateFlankOffset()
        {
            if (Common.CurrentGate < 0 || Common.CurrentGate >= Common.GateList.Length)
            {
                return;
            }
            fillingGateControls = true;
            SetValue(numericUpDown_FlankOffset, Common.GateList[Common.CurrentGate].FlankOffset);
            fillingGateControls = false;
        }

        /// <summary>
        /// Shows everything again from Common (after a load or a change of units).
        /// </summary>
        public void ResetSettings()
        {
            ResetGateAttributes();
            d3devCScan_Changed_UT(this, EventArgs.Empty, null, ChangeType.Gates);
        }

        private static void SetValue(NumericUpDown box, decimal value)
        {
            box.Value = Math.Min(Math.Max(value, box.Minimum), box.Maximum);
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (fillingGateControls || listBox1.SelectedIndex < 0 || listBox1.SelectedIndex >= Common.GateList.Length)
            {
                return;
            }
            Common.CurrentGate = listBox1.SelectedIndex;
            UpdateGateAttribures(Common.GateList[Common.CurrentGate]);
            if (!Common.GetDataFlag)
            {
                DrawAscan1.Invoke_Redraw();
            }
        }

        /// <summary>
        /// Writes the edited value into the current gate and measures again; the C-scan is then
        /// marked as measured with other gates.
        /// </summary>
        private void GateControl_ValueChanged(object sender, EventArgs e)
        {
            int i = Common.CurrentGate;
            if (fillingGateControls || i < 0 || i >= Common.GateList.Length)
            {
                return;
            }
            if (comboBox_GateType.SelectedItem != null)
            {
                Common.GateList[i].GateType = (GateType)comboBox_GateType.SelectedItem;
            }
            if (comboBox_MeasureFrom.SelectedIndex >= 0)
            {
                Common.GateList[i].IndexofGateToMeasureFrom = comboBox_MeasureFrom.SelectedIndex;
            }
            Common.GateList[i].Velocity = (double)numericUpDown_Velocity.Value;
            Common.GateList[i].DynamicPeakSelection = (int)numericUpDown_PeakSelection.Value;
            Common.GateList[i].FlankOffset = (int)numericUpDown_FlankOffset.Value;
            Common.GateList[i].UseGate = checkBox_UseGate.Checked;
            numericUpDown_PeakSelection.Enabled = Common.GateList[i].GateType == GateType.Peak;
            numericUpDown_FlankOffset.Enabled = Common.GateList[i].GateType == GateType.Flank;

            UpdateAScan();
        }

        /// <summary>
        /// Measures the A-scan again with the changed gates. As the UT settings' UpdateAScan and the
        /// A-scan's mouse handlers do, a failure is not passed on: before the first capture there
        /// are no C-scan buffers for AScanAnalysisAndUpdate to compare the gate count with.
        /// </summary>
        private void UpdateAScan()
        {
            try
            {
                DrawAscan1.AScanAnalysisAndUpdate(true);
            }
            catch (Exception)
            {
            }
        }

        private void button_AddGate_Click(object sender, EventArgs e)
        {
            // The new gate starts where the current one is and measures from it.
            int from = Math.Min(Math.Max(Common.CurrentGate, 0), Math.Max(Common.GateList.Length - 1, 0));
            Vector2[] position = new Vector2[2];
            if (Common.GateList.Length > 0 && Common.GateList[from].GateCoordinates != null && Common.GateList[from].GateCoordinates.Length >= 2)
            {
                position[0] = Common.GateList[from].GateCoordinates[0];
                position[1] = Common.GateList[from].GateCoordinates[1];
            }
            else
            {
                position[0] = new Vector2(Common.AScanGridRect.Left, 128);
                position[1] = new Vector2(Common.AScanGridRect.Left + 100, 128);
            }

            new Gates().AddGate("Gate " + Common.GateList.Length, GateType.Peak, 0, from,
                NewGateColours[Common.GateList.Length % NewGateColours.Length], position, TrackingGate.No, (int)(position[1].X - position[0].X));
            Common.CurrentGate = Common.GateList.Length - 1;
            ResetGateAttributes();
            UpdateAScan();
        }

        private void button_RemoveGate_Click(object sender, EventArgs e)
        {
            // Gates 0 and 1 are always kept (Gates.RemoveGate refuses them).
            if (listBox1.SelectedIndex < 2)
            {
                return;
            }
            Common.RemoveGate = listBox1.SelectedIndex;
            if (!Common.GetDataFlag)
            {
                CommonDevices.Analyse.RemoveGate();
            }
            else
            {
                // While capturing, the analysis thread removes it after its current pass.
                DateTime until = DateTime.Now.AddSeconds(1);
                while (Common.RemoveGate > -1 && DateTime.Now < until)
                {
                    Application.DoEvents();
                }
            }
            ResetGateAttributes();
            UpdateAScan();
        }

        #endregion
    }
}
