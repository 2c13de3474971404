/*
 * Keeps the UT device's acquisition and processing settings and this panel of controls in step.
 * The constructor makes sure CommonDevices.UTDevice exists, then ResetSettings copies every stored
 * value into a track bar, text box or combo box, clamping each to the control's range. After that,
 * each control event writes one value back to CommonDevices.UTDevice, to static UT.UT tables or to
 * Common fields. It then calls Common.ApplyTheseSettings and UpdateAScan, which redraws the A-scan
 * and raises Changed. The public enable and disable methods decide which of these controls the
 * user may touch for capture, for loading a file or in Desktop Edition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using TALTEREX;

namespace SOLRITRA
{
    public partial class UT_Settings : UserControl
    {
        #region  Public Properties
        /// <summary>
        /// WhatHasChanged is optional; OnChanged invokes this delegate with two arguments, so
        /// subscribers of Changed get null for the list.
        /// </summary>
        public delegate void SettingChangedEventHandler(object sender, EventArgs e, List<string> WhatHasChanged =null);
        /// <summary>
        /// Passed to EnableAllOptions: ForLoad locks the acquisition controls, and ForCapture
        /// unlocks them unless the program started in Desktop Edition.
        /// </summary>
        public enum VisibleSettingsOptions { ForCapture, ForLoad };
        /// <summary>
        /// Raised by OnChanged after every setting this control applies, with null event args when
        /// it comes through UpdateAScan.
        /// </summary>
        public event SettingChangedEventHandler Changed;
        
        #endregion

        #region Private Properties
        private int tempBufferSize = 0;
        /// <summary>
        /// prevLPF and prevHPF hold the last low-pass and high-pass values taken from the text
        /// boxes or probe tables. checkBox1_CheckedChanged restores them to the device when the
        /// software filter is switched back on after being forced to 25000 and 0.
        /// </summary>
        private double prevLPF = 0;
        private double prevHPF = 0;
        /// <summary>
        /// Last accepted material velocity, restored into the text box when the user enters zero or
        /// a negative value. It starts at 1 until ResetSettings loads the device value.
        /// </summary>
        private double previousVelocity = 1;
        /// <summary>
        /// Tracks whether the Signal Filter group and the pulse width control are shown. It starts
        /// false to match the constructor hiding both.
        /// </summary>
        private bool ShowAdvancedMode = false;
        //Start UTParms to send TCG tables to the UT Module
        [DllImport("USBUT.dll", EntryPoint = "USBUTParms")]
        public static extern Int32 USBUTParms(System.Int32 mode, System.Int32 reserved, System.Int32 wParam, System.Int32 lParam);
        #endregion

        #region Constructor
        /// <summary>
        /// Control creation order matters: the designer controls must exist before ResetSettings
        /// writes to them, and the device object must exist before ResetSettings reads from it.
        /// </summary>
        public UT_Settings()
        {
            InitializeComponent();
            groupBox2.Visible = false;
            scrollControl_PulseWidth.Visible = false;
            // ResetSettings and every handler dereference CommonDevices.UTDevice without checks,
            // so a default UT instance is created when none has been set up yet.
            if (CommonDevices.UTDevice == null) CommonDevices.UTDevice = new UT.UT();
            // Loads all device settings into the controls and ends by applying them to the device,
            // so building this control also pushes the current settings out.
            ResetSettings();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Notifies Changed subscribers first and then asks the C-scan form, if one is open, to
        /// repaint its drawing. A settings change therefore shows in both views.
        /// </summary>
        protected virtual void OnChanged(EventArgs e) {if (Changed != null)Changed(this, e);

            // The C-scan form is optional; when it has not been opened, only the event is raised.
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                Program.ParentForm.ChildForm_CScanForm.drawCscan1.InvokePaint();
            }
        }
        /// <summary>
        /// The parameter sets Enabled, not Visible, on range, delay, gain, the A-scan range group,
        /// pulse voltage and pulse width. Passing false greys these out while leaving every other
        /// control alone.
        /// </summary>
        public void DesktopEdition_Controls(bool visible)
        {
            //Disable controls which are not allowed to be changed when SOLRITRA is in DESKTOP EDITION
            scrollControl_BufferLength.Enabled      = visible;
            scrollControl_TriggerDelay.Enabled      = visible;
            scrollControl_Gain.Enabled              = visible;
            groupBox4.Enabled                       = visible;          
            scrollControl_PulseVoltage.Enabled      = visible;
            scrollControl_PulseWidth.Enabled        = visible;
        }
        /// <summary>
        /// label8 holds the unit text that ToggleSamplingRateMMorInches appends to each A-scan
        /// range entry before it clears the label.
        /// </summary>
        public void SetMetricLabel()
        {
            label8.Text = Common.MMString;
        }
        public void SetImperialLabel()
        {
            label8.Text = Common.InchString;
        }
        /// <summary>
        /// Clamps Value into the track bar's Minimum..Maximum before assigning it, so out-of-range
        /// stored settings never throw. For example, 25 on a 1..20 bar becomes 20. DefaultValue is
        /// used only if the assignment still fails.
        /// </summary>
        private void SetTrackBar(TrackBar TB, int Value, int DefaultValue)
        {
            try
            {
                // Clamping happens on the local copy only; the device setting that supplied Value
                // is not changed here.
                if (Value < TB.Minimum) Value = TB.Minimum;
                if (Value > TB.Maximum) Value = TB.Maximum;
                TB.Value = Value;
            }
            catch (Exception)
            {
                // The fallback is assigned without clamping, so callers must pass a default that
                // lies inside the bar's range.
                TB.Value = DefaultValue;
            }
        }
        /// <summary>
        /// Pulls each setting from CommonDevices.UTDevice or Common into its control in a fixed
        /// order, then applies all of them to the device in one call at the end. Setting
        /// SelectedIndex, Checked or Text here can fire the matching change handlers. Most of those
        /// return early because the control now equals the stored value, but SetSoftwareFilter and
        /// SetTransducerMode write device values through their handlers.
        /// </summary>
        public void ResetSettings()
        {
            //Set the buffer length
            SetTrackBar(scrollControl_BufferLength.trackBar1, CommonDevices.UTDevice.setBufferSizeTEMP/100, 9);
            // The buffer bar works in hundreds of samples. A stored size of 1550 gives bar value
            // 15 and text 1500, and a size above 2000 is shown as 2000. The 9 default only applies
            // if the bar assignment fails.
            scrollControl_BufferLength.textBoxApply1.Text = (scrollControl_BufferLength.trackBar1.Value * 100).ToString();
            //Set the rectifirer
            try
            {
                // An index outside the four rectification entries throws, and the catch falls back
                // to the first entry without writing that back to the device.
                comboBox1.SelectedIndex = CommonDevices.UTDevice.setRectifier;
            }
            catch (Exception) { comboBox1.SelectedIndex = 0; }
            //Set the Gain
            SetTrackBar(scrollControl_Gain.trackBar1, CommonDevices.UTDevice.calcGainToIndex(CommonDevices.UTDevice.setGain), 414);
            // The gain text shows the stored gain itself rounded to one decimal, not the gain of
            // the clamped bar index, so the two can differ when the stored gain maps outside
            // 10..1023.
            scrollControl_Gain.textBoxApply1.Text = Math.Round((double)CommonDevices.UTDevice.setGain, 1).ToString("N1");
            //Set the Low Pass Filter
            textBoxApply2.Text = CommonDevices.UTDevice.set_f_H.ToString();
            // The cached filter values are taken before SetupProbConfiguration, which overwrites
            // both the text boxes and the cache from the per-probe tables further down.
            prevLPF = CommonDevices.UTDevice.set_f_H;
            //Set the High Pass Filter
            textBoxApply3.Text = CommonDevices.UTDevice.set_f_L.ToString();
            prevHPF = CommonDevices.UTDevice.set_f_L;
            //Set the grass level filter
            checkBox2.Checked = Common.GrassFilteringEnabled;
            //Set the Smoothing Type
            FillSmoothingTypeCombobox();
            //Set the sample rate
            comboBox2.SelectedIndex = CommonDevices.UTDevice.setSamplingRate;
            //Set the trigger delay
            SetTrackBar(scrollControl_TriggerDelay.trackBar1,CommonDevices.UTDevice.setTriggerDelay,0);
            scrollControl_TriggerDelay.textBoxApply1.Text = scrollControl_TriggerDelay.trackBar1.Value.ToString();
            //Set the Pulse Width
            if (CommonDevices.UTDevice.setPulseWidth > scrollControl_PulseWidth.trackBar1.Maximum)
            {
                // A stored pulse width index above the bar maximum is corrected on the device as
                // well. An index below the minimum only moves the bar, and the device keeps its
                // value.
                scrollControl_PulseWidth.trackBar1.Value = scrollControl_PulseWidth.trackBar1.Maximum;
                CommonDevices.UTDevice.setPulseWidth = scrollControl_PulseWidth.trackBar1.Maximum;
            }
            else if (CommonDevices.UTDevice.setPulseWidth < scrollControl_PulseWidth.trackBar1.Minimum)
                scrollControl_PulseWidth.trackBar1.Value = scrollControl_PulseWidth.trackBar1.Minimum;
            else
                scrollControl_PulseWidth.trackBar1.Value = CommonDevices.UTDevice.setPulseWidth;

            // Index to pulse width to frequency, scaled by 10 to the power of -6 and rounded to
            // two decimals. This uses the device's stored index even when the bar was clamped
            // below its minimum.
            scrollControl_PulseWidth.textBoxApply1.Text = Math.Round((decimal)(CommonDevices.UTDevice.calcPulseWidthToFrequency(CommonDevices.UTDevice.calcIndextoPulseWidth(CommonDevices.UTDevice.setPulseWidth))*Math.Pow(10,-6)), 2).ToString();
            //Set the DC Offset
            SetTrackBar(scrollContro_DCOffset.trackBar1, Common.DCOffset_new, 0);
            scrollContro_DCOffset.textBoxApply1.Text = scrollContro_DCOffset.trackBar1.Value.ToString();
            //Set the Averaging
            SetTrackBar(scrollControl_averaging.trackBar1,CommonDevices.UTDevice.setAveraging,1);
            scrollControl_averaging.textBoxApply1.Text = scrollControl_averaging.trackBar1.Value.ToString();
            //Set the Pulse Repetitive Frequency
            SetTrackBar(scrollControl_PRF.trackBar1,CommonDevices.UTDevice.setPulseRepetitiveFrequency,0);
            scrollControl_PRF.textBoxApply1.Text = scrollControl_PRF.trackBar1.Value.ToString();
            //Set the Pulse Voltage
            SetTrackBar(scrollControl_PulseVoltage.trackBar1, CommonDevices.UTDevice.calcPulseVoltageToIndex(CommonDevices.UTDevice.setPulseVoltage), 0);
            // The pulse voltage text is the whole-number voltage of the clamped bar index, without
            // the 0.3 subtraction that ScrollPulseVoltage applies.
            scrollControl_PulseVoltage.textBoxApply1.Text = Convert.ToInt32(CommonDevices.UTDevice.calcIndextoPulseVoltage(scrollControl_PulseVoltage.trackBar1.Value)).ToString();
            //Set the material velocity
            textBoxApply1.Text = CommonDevices.UTDevice.setMaterialVelocity.ToString();
            // Seeds the restore value so a later invalid velocity entry falls back to the loaded
            // setting rather than 1.
            previousVelocity = CommonDevices.UTDevice.setMaterialVelocity;
            //Set the Flank Error correction
            SetTrackBar(scrollControl_flankError.trackBar1,CommonDevices.UTDevice.setFlankErrorFactor,0);
            scrollControl_flankError.textBoxApply1.Text = scrollControl_flankError.trackBar1.Value.ToString();

            //Set the window size
            if (CommonDevices.UTDevice.setWindowing_size > scrollControl_window_size.trackBar1.Maximum)
            {
                // The window size is clamped on the device itself, unlike most settings here, so
                // the device and the 1..50 bar agree before SetTrackBar runs.
                CommonDevices.UTDevice.setWindowing_size = scrollControl_window_size.trackBar1.Maximum;
            }
            else if (CommonDevices.UTDevice.setWindowing_size < scrollControl_window_size.trackBar1.Minimum)
            {
                CommonDevices.UTDevice.setWindowing_size = scrollControl_window_size.trackBar1.Minimum;
            }
            SetTrackBar(scrollControl_window_size.trackBar1, CommonDevices.UTDevice.setWindowing_size, 1);
            scrollControl_window_size.textBoxApply1.Text = scrollControl_window_size.trackBar1.Value.ToString();

            //Set the Dynamic Peak Selection
            SetTrackBar(scrollControl_DynamicPeakSelection.trackBar1,Common.UT_DynamicPeakSelection, scrollControl_DynamicPeakSelection.trackBar1.Minimum );
            scrollControl_DynamicPeakSelection.textBoxApply1.Text = scrollControl_DynamicPeakSelection.trackBar1.Value.ToString();

            //Set the probe frequency
            FillProbeFrequencyComboBox();
            // FillProbeFrequencyComboBox already selects this text. The repeat has no further
            // effect unless the items changed in between.
            comboBox3.Text = UT.UT.ProbeFreqText[(int)CommonDevices.UTDevice.ProbeFrequencyIndex].ToString();
             // Overwrites the low-pass and high-pass values loaded above with the table entries
             // for the current probe frequency. It also runs ScrollPulseWidth, which applies
             // settings and redraws once already.
             SetupProbConfiguration((int)CommonDevices.UTDevice.ProbeFrequencyIndex);
            //Set the Software Filter
             if (CommonDevices.UTDevice.setSoftwareFilterOn == 1)
             {
                 this.SetSoftwareFilter(true);
                 // A filter that is nominally on but set to 25000 and 0 is shown as disabled.
                 // Checking checkBox1 then makes its handler store setSoftwareFilterOn as 0.
                 if(CommonDevices.UTDevice.set_f_H == 25000 && CommonDevices.UTDevice.set_f_L == 0)
                 {
                     this.SetSoftwareFilter(false);
                 }
             }
             else
             {
                 this.SetSoftwareFilter(false);
             }

            //Set the Transducer Mode
             this.SetTransducerMode(CommonDevices.UTDevice.UTCrystalType);

            //Apply these settings to device
             Common.ApplyTheseSettings(true, true, false, false);
        }
        
        /// <summary>
        /// Lists every SmoothingType name with underscores shown as spaces, then selects the
        /// device's current type by its display text. Any exception is swallowed, leaving the combo
        /// box possibly empty or unselected.
        /// </summary>
        public void FillSmoothingTypeCombobox()
        {
            try
            {
                //Clear out ontents of the combobox
                comboBox_SmoothType.Items.Clear();

                //Get all smoothing types
                foreach (var item in Enum.GetNames(typeof(TALTEREX.SmoothingType)))
                {
                    // Items are added in Enum.GetNames order.
                    // comboBox_SmoothType_SelectedIndexChanged casts the selected index straight
                    // back to SmoothingType, which lines up only while the enum values run 0, 1, 2
                    // and so on.
                    comboBox_SmoothType.Items.Add(item.ToString().Replace('_',' '));
                }

                //Select the current smoothing type in the combo box
                if ((int)CommonDevices.UTDevice.setSmoothingType >= 0 && (int)CommonDevices.UTDevice.setSmoothingType < comboBox_SmoothType.Items.Count)
                {
                    // Selecting by text fires SelectedIndexChanged. Because the selected type then
                    // equals the device value, that handler returns without applying anything.
                    comboBox_SmoothType.Text = CommonDevices.UTDevice.setSmoothingType.ToString().Replace('_',' ');
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Refills the probe frequency list from UT.UT.ProbeFreqText, replacing the designer's
        /// items, and selects the device's current probe. ProbeFrequencyIndex is used directly as
        /// an array index, so it must lie within that array.
        /// </summary>
        public void FillProbeFrequencyComboBox()
        {
            comboBox3.Items.Clear();
            comboBox3.Items.AddRange(UT.UT.ProbeFreqText); 
            comboBox3.Text = UT.UT.ProbeFreqText[(int)CommonDevices.UTDevice.ProbeFrequencyIndex].ToString();
        }
        #endregion

        #region Control Events
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
           
        }
        /// <summary>
        /// Applies a new rectification mode only when the selection differs from the device. This
        /// keeps programmatic selections in ResetSettings from re-applying the same value.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CommonDevices.UTDevice.setRectifier != comboBox1.SelectedIndex)
            {
                //Set the rectifirer value in the UT class
                CommonDevices.UTDevice.setRectifier = comboBox1.SelectedIndex;
                //Apply these settings to device
                Common.ApplyTheseSettings(true, false, false, false);
                UpdateAScan();
            }
          
        }
 
        /// <summary>
        /// On Enter, parses the text box as a whole number and makes it the device low-pass value,
        /// the restore cache and the stored value for the current probe frequency. Switching probes
        /// and back then keeps the entry. Text that does not parse is ignored silently, leaving all
        /// three unchanged.
        /// </summary>
        private void textBox2_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Get new value
                    CommonDevices.UTDevice.set_f_H = Convert.ToInt32(textBoxApply2.Text);
                    // Keeping prevLPF in step means unchecking the disable-filters box restores
                    // this entry rather than an older one.
                    prevLPF = CommonDevices.UTDevice.set_f_H;

                    //Set the low pass filter for the current probe frequency
                    UT.UT.LowPassFreq[(int)CommonDevices.UTDevice.ProbeFrequencyIndex] = CommonDevices.UTDevice.set_f_H;
                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, true, false, false);
                    UpdateAScan();
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Same flow as textBox2_KeyUp for the high-pass value: parse on Enter, store on device,
        /// cache and per-probe table, apply and redraw. Invalid text is ignored.
        /// </summary>
        private void textBox3_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Get new value
                    CommonDevices.UTDevice.set_f_L = Convert.ToInt32(textBoxApply3.Text);
                    prevHPF = CommonDevices.UTDevice.set_f_L;
                    //Set the high pass filter for the current probe frequency
                    UT.UT.HighPassFreq[(int)CommonDevices.UTDevice.ProbeFrequencyIndex] = CommonDevices.UTDevice.set_f_L;
                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, true, false, false);
                    UpdateAScan();
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Changing the sampling rate rescales the trigger delay so it keeps roughly the same time
        /// position. Each step toward a faster rate doubles the delay in samples, and each step
        /// toward a slower rate halves it. The new rate is applied first, then the rescaled delay
        /// through ScrollTriggerDelay.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CommonDevices.UTDevice.setSamplingRate != comboBox2.SelectedIndex)
            {
                //Adaptively change the delay index because sampling rate has changed
                int difference = CommonDevices.UTDevice.setSamplingRate - comboBox2.SelectedIndex;
                // difference is old index minus new index, and lower indexes mean faster sampling.
                // Going from index 2 to 0 gives 2, so a delay of 100 becomes 200 and then 400.
                // Every step is clamped to the bar's 2..6000 range.
                if (difference > 0)
                {
                    for (int i = 0; i < difference; i++)
                    {
                        //calculate new position
                        int TrackBarNewValue = scrollControl_TriggerDelay.trackBar1.Value * 2;
                        if (TrackBarNewValue > scrollControl_TriggerDelay.trackBar1.Maximum)
                            scrollControl_TriggerDelay.trackBar1.Value = scrollControl_TriggerDelay.trackBar1.Maximum;
                        else if (TrackBarNewValue < scrollControl_TriggerDelay.trackBar1.Minimum)
                            scrollControl_TriggerDelay.trackBar1.Value = scrollControl_TriggerDelay.trackBar1.Minimum;
                        else
                            scrollControl_TriggerDelay.trackBar1.Value = TrackBarNewValue;
                    }
                }
                else
                {
                    // Negative difference means a slower rate. Going from index 0 to 2 halves
                    // twice with integer division, so 101 becomes 50 and then 25, never dropping
                    // below the bar minimum of 2.
                    for (int i = 0; i > difference; i--)
                    {
                        //calculate new position
                        int TrackBarNewValue = scrollControl_TriggerDelay.trackBar1.Value /2;
                        if (TrackBarNewValue > scrollControl_TriggerDelay.trackBar1.Maximum)
                            scrollControl_TriggerDelay.trackBar1.Value = scrollControl_TriggerDelay.trackBar1.Maximum;
                        else if (TrackBarNewValue < scrollControl_TriggerDelay.trackBar1.Minimum)
                            scrollControl_TriggerDelay.trackBar1.Value = scrollControl_TriggerDelay.trackBar1.Minimum;
                        else
                            scrollControl_TriggerDelay.trackBar1.Value = TrackBarNewValue;
                    }
                } 

                //Set the value in the UT class
                CommonDevices.UTDevice.setSamplingRate = comboBox2.SelectedIndex;
                //Apply these settings to device
                Common.ApplyTheseSettings(true,false, false, false);
                // The bar was moved programmatically, which does not raise the ScrollControl's
                // scroll event, so the delay has not reached the device yet at this point.
                UpdateAScan();
                //update the whole form
                Application.DoEvents();
                // Writes the rescaled bar value to the text box and the device. The following
                // apply call then sends the delay together with the new rate.
                ScrollTriggerDelay();
                Common.ApplyTheseSettings(true, true, false, false);
                UpdateAScan();
                //update the whole form
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Rebuilds the four A-scan range entries in the current measurement unit. Each entry gets
        /// its sample count converted by Utilities.DisplayMesurment, followed by the unit text from
        /// label8. Any unit other than millimetres or inches falls back to the metric label.
        /// </summary>
        public void ToggleSamplingRateMMorInches()
        {
            switch (Common.MeasurmentDisplayType)
            {
                case  Common.Measurment.Millimeters:
                    SetMetricLabel();
                    break;
                case  Common.Measurment.Inches:
                    SetImperialLabel();
                    break;
                default: 
                    SetMetricLabel();
                    break;
            }

            //Convert the sample rate to mm or inches           
            comboBox2.Items[0] = Utilities.DisplayMesurment(new decimal(120), true, true).ToString() + " " + label8.Text + "   (50MHz sampling rate)";
            comboBox2.Items[1] = Utilities.DisplayMesurment(new decimal(240), true, true).ToString() + " " + label8.Text + "   (25MHz sampling rate)";
            comboBox2.Items[2] = Utilities.DisplayMesurment(new decimal(480), true, true).ToString() + " " + label8.Text + "   (12.5MHz sampling rate)";
            comboBox2.Items[3] = Utilities.DisplayMesurment(new decimal(960), true, true).ToString() + " " + label8.Text + "   (6.25MHz sampling rate)";
            // The unit is now part of every item's text, so the separate unit label beside the
            // combo box is emptied.
            label8.Text = "";

            //Display the chosen sampling rate as converted before
            try
            {
                // Any exception while parsing or converting the selected item is swallowed,
                // leaving the newly built item text as displayed.
                comboBox2.Text = Utilities.DisplayMesurment(Convert.ToDecimal(comboBox2.Items[comboBox2.SelectedIndex]), true, true).ToString();
            }
            catch (Exception) { }
        }
        private void panel6_Paint(object sender, PaintEventArgs e)
        {

        }
        /// <summary>
        /// Calls the native USBUTParms entry point in USBUT.dll with fixed arguments and appends
        /// the returned integer to the multiline output box. Nothing is cleared first, so repeated
        /// clicks accumulate results until Clear Text is pressed.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            textBoxApply8.Text = textBoxApply8.Text + USBUTParms(1005, 0, 4000, 0).ToString();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            textBoxApply8.Text = "";
        }

        private void textBox15_TextChanged(object sender, EventArgs e)
        {
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            Common.gridType = Common.GridType.Time;
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            Common.gridType = Common.GridType.Distance;
        }

        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            Common.gridType = Common.GridType.None;
        }

        private void textBox3_TextChanged(object sender, EventArgs e)
        {
            

        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The resolution bar runs 6..12 and the resolution is 2 to that power, so 6 gives 64 and
        /// 12 gives 4096 samples. The result is written to the static UT.UT.Resolution and shown in
        /// the read-only text box.
        /// </summary>
        private void trackBar9_Scroll(object sender, EventArgs e)
        {
            UT.UT.Resolution = Convert.ToUInt32(Math.Pow(2, trackBar9.Value));
            textBoxApply17.Text = UT.UT.Resolution.ToString();
            Common.ApplyTheseSettings(true, true, false, false);
        }

        private void textBox11_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox18_TextChanged(object sender, EventArgs e)
        {
         
        }

        private void textBox18_KeyUp(object sender, KeyEventArgs e)
        {
           
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void scrollControl1_Load(object sender, EventArgs e)
        {

        }
        #endregion

        #region ScrollControl Options 
        //Buffer Length 
        private void scrollControl1_OnScrollEvent(object sender, EventArgs e)
        {
            ScrollBufferLength();
        }
        private void scrollControl1_OnLeftClickEvent(object sender, EventArgs e)
        {
            ScrollBufferLength();
        }
        private void scrollControl1_OnRightClickEvent(object sender, EventArgs e)
        {
            ScrollBufferLength();
        }
        /// <summary>
        /// Shared by scroll and both click events on the Range control. The bar's 4..20 range times
        /// 100 gives buffer sizes of 400 to 2000 samples.
        /// </summary>
        private void ScrollBufferLength()
        {
            //Set the buffer length            
            int TrackBarValue = scrollControl_BufferLength.trackBar1.Value * 100;
            // The buffer size is the only setting here stored in hundreds on the bar.
            // ResetSettings divides by 100 to reverse this, so sizes not divisible by 100 are
            // truncated on reload.
            CommonDevices.UTDevice.setBufferSizeTEMP = TrackBarValue;
            //Apply these settings to device
            Common.ApplyTheseSettings(true, true, false, false);
            UpdateAScan();            
        }
        /// <summary>
        /// On Enter, takes the ScrollControl's Output value, truncated to int, as the new buffer
        /// size. Any failure shows a message instead of applying.
        /// </summary>
        private void scrollControl1_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Set the buffer length from the textbox                    
                    CommonDevices.UTDevice.setBufferSizeTEMP = (int)scrollControl_BufferLength.Output;

                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, true, false, false);
                    UpdateAScan();
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid buffer length");
                }
            }
        }

        //Trigger Delay Control
        private void scrollControl_TriggerDelay_OnScrollEvent(object sender, EventArgs e)
        {
            ScrollTriggerDelay();
        }
        /// <summary>
        /// Copies the delay bar value into the text box and onto the device, applies it and
        /// redraws. comboBox2_SelectedIndexChanged also calls this after rescaling the delay for a
        /// new sampling rate.
        /// </summary>
        private void ScrollTriggerDelay()
        {
            //Set the delay
            int triggerDelay = scrollControl_TriggerDelay.trackBar1.Value;

            scrollControl_TriggerDelay.textBoxApply1.Text = triggerDelay.ToString();
            //Set the value in the UT class
            CommonDevices.UTDevice.setTriggerDelay = triggerDelay;
            //Apply these settings to device
            Common.ApplyTheseSettings(true, false, false, false);
            UpdateAScan();
        }
        /// <summary>
        /// The typed delay goes to the device as entered, without being clamped to the bar's
        /// 2..6000 range, and the bar is not moved to match.
        /// </summary>
        private void scrollControl_TriggerDelay_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Set the delay from the textbox value                    
                    CommonDevices.UTDevice.setTriggerDelay = Convert.ToInt32(scrollControl_TriggerDelay.textBoxApply1.Text);

                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, false, false, false);
                    UpdateAScan();
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid trigger delay length");
                }
            }
        }
        private void scrollControl_TriggerDelay_OnLeftClickEvent(object sender, EventArgs e)
        {
            ScrollTriggerDelay();
        }
        private void scrollControl_TriggerDelay_OnRightClickEvent(object sender, EventArgs e)
        {
            ScrollTriggerDelay();
        }
        private void scrollControl_TriggerDelay_Load(object sender, EventArgs e)
        {

        }
        #endregion
        #region Pulse Width Control

        private void scrollControl_PulseWidth_OnLeftClickEvent(object sender, EventArgs e)
        {
            ScrollPulseWidth();
        }
        private void scrollControl_PulseWidth_OnRightClickEvent(object sender, EventArgs e)
        {
            ScrollPulseWidth();
        }
        private void scrollControl_PulseWidth_OnScrollEvent(object sender, EventArgs e)
        {
            ScrollPulseWidth();
        }
        /// <summary>
        /// On Enter, text that does not parse as an integer is treated as 0 by the inner catch. It
        /// is then converted to a bar index, clamped to 1..25, and shown again as the pulse width
        /// of that clamped index. The device stores the index, not the typed width.
        /// </summary>
        private void scrollControl_PulseWidth_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    int val;
                    try
                    {
                        //convert to frequency
                         val = Convert.ToInt32(scrollControl_PulseWidth.textBoxApply1.Text); 
                    }
                    catch (Exception) { val = 0; }

                    // calcPulseWidthToIndex maps a width to a bar position. The clamps after it
                    // bound the result whatever width was typed.
                    int Value = CommonDevices.UTDevice.calcPulseWidthToIndex(val);

                    if (Value > scrollControl_PulseWidth.trackBar1.Maximum)
                        Value = scrollControl_PulseWidth.trackBar1.Maximum;
                    if (Value < scrollControl_PulseWidth.trackBar1.Minimum)
                        Value = scrollControl_PulseWidth.trackBar1.Minimum;

                    scrollControl_PulseWidth.trackBar1.Value = Value;
                    // Replacing the text with the width of the chosen index shows the user the
                    // value actually applied after clamping and index rounding.
                    scrollControl_PulseWidth.textBoxApply1.Text = Convert.ToInt32(CommonDevices.UTDevice.calcIndextoPulseWidth(Value)).ToString();
                    //Set the value in the UT class
                    CommonDevices.UTDevice.setPulseWidth = scrollControl_PulseWidth.trackBar1.Value;

                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, false, false, false);
                    UpdateAScan();
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid Pulse Width" + Common.CrLf+Common.CrLf+"Pulse width must be betwenn 530 ns and 50 ns");
                }
            }
        }
        /// <summary>
        /// Called from the scroll and click events and from SetupProbConfiguration. The displayed
        /// width is round-tripped through frequency: index to width to frequency rounded to two
        /// decimals, then back to width. It can therefore differ slightly from the width of the
        /// index itself.
        /// </summary>
        private void ScrollPulseWidth()
        {
            //Set the Pulse Width gain
            int pulseWidthIndex = scrollControl_PulseWidth.trackBar1.Value;
            // Rounding the frequency to two decimals before converting back gives the displayed
            // width the same precision as the frequency shown by ResetSettings.
            float PulseFreq = (float)Math.Round((float)CommonDevices.UTDevice.calcPulseWidthToFrequency(CommonDevices.UTDevice.calcIndextoPulseWidth(pulseWidthIndex)),2);
            scrollControl_PulseWidth.textBoxApply1.Text = CommonDevices.UTDevice.calcFrequencyToPulseWidth(PulseFreq).ToString();
            //Set the value in the UT class
            CommonDevices.UTDevice.setPulseWidth = pulseWidthIndex;
            //Apply these settings to device
            Common.ApplyTheseSettings(true, false, false, false);
            UpdateAScan();
        }

        private void scrollControl_PulseWidth_Load(object sender, EventArgs e)
        {

        }
        #endregion
        //Gain control
        private void scrollControl_Gain_OnLeftClickEvent(object sender, EventArgs e)
        {
            ScrollPulseGain();
        }
        private void scrollControl_Gain_OnRightClickEvent(object sender, EventArgs e)
        {
            ScrollPulseGain();
        }
        private void scrollControl_Gain_OnScrollEvent(object sender, EventArgs e)
        {
            ScrollPulseGain();
        }
        private void scrollControl_Gain_KeyUp(object sender, KeyEventArgs e)
        {
            scrollControl_Gain_OnTextBoxKeyUp(sender, e);
        }
        /// <summary>
        /// On Enter, converts the typed gain to a bar index and clamps it to 10..1023. When
        /// clamped, the text takes the gain of the boundary index. The gain is finally capped at 80
        /// before being shown with one decimal and stored. Unparsable text shows a message and
        /// changes nothing.
        /// </summary>
        protected void scrollControl_Gain_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Get the current gain value
                    float CurrentGain = Convert.ToSingle(scrollControl_Gain.textBoxApply1.Text);
                    //Set the track bar value from the textbox value
                    int Value = CommonDevices.UTDevice.calcGainToIndex(CurrentGain);
                    // When the index is clamped, the stored gain is recomputed from that index so
                    // the text and the bar describe the same setting.
                    if (Value < scrollControl_Gain.trackBar1.Minimum)
                    {
                        Value = (int)scrollControl_Gain.trackBar1.Minimum;
                        CurrentGain = (float)Math.Round(CommonDevices.UTDevice.calcIndextoGain(Value), 1); ;
                    }
                    else if (Value > scrollControl_Gain.trackBar1.Maximum)
                    {
                        Value = (int)scrollControl_Gain.trackBar1.Maximum;
                        CurrentGain = (float)Math.Round(CommonDevices.UTDevice.calcIndextoGain(Value), 1); ;
                    }

                    //Make sure gain is less than or equal 80
                    if (CurrentGain > 80.0f)
                        CurrentGain = 80.0f;

                    // The displayed text is rebuilt from the final gain after clamping and
                    // capping, so an entry such as 95 ends up displayed as at most 80.0.
                    scrollControl_Gain.textBoxApply1.Text = Math.Round((decimal)CurrentGain, 1).ToString("N1");
                    scrollControl_Gain.trackBar1.Value = Value;
                    //Set the value in the UT class
                    CommonDevices.UTDevice.setGain = CurrentGain;
                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, false, false, false);
                    UpdateAScan();
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid gain value");
                }
            }
        }
        /// <summary>
        /// The gain comes from the bar index through calcIndextoGain. It is written to the text
        /// box, to the static UT.UT.CurrentGain and, capped, to the device. Exceptions from any
        /// step are swallowed, which can leave some of these updated and others not.
        /// </summary>
        private void ScrollPulseGain()
        {
            try
            {

                scrollControl_Gain.textBoxApply1.Text = Math.Round(CommonDevices.UTDevice.calcIndextoGain(scrollControl_Gain.trackBar1.Value), 1).ToString("N1");
                //Set the gain to use during FFT analysis mode
                UT.UT.CurrentGain = CommonDevices.UTDevice.calcIndextoGain(scrollControl_Gain.trackBar1.Value);
                // UT.UT.CurrentGain is capped at 80 dB, and setGain below is capped the same way.
                if (UT.UT.CurrentGain > 80.0f)
                {
                    UT.UT.CurrentGain = 80.0f;
                    scrollControl_Gain.textBoxApply1.Text = "80.0";
                }
                //Set the value in the UT class
                CommonDevices.UTDevice.setGain = Math.Min(CommonDevices.UTDevice.calcIndextoGain(scrollControl_Gain.trackBar1.Value), 80.0f);
                 //Apply these settings to device
                Common.ApplyTheseSettings(true, false, false, false);
                UpdateAScan();
            }
            catch (Exception)
            {
            }
        }
        //DC Offset
        private void scrollContro_DCOffset_OnLeftClickEvent(object sender, EventArgs e)
        {

                ScrollDCOffset();

        }
        private void scrollContro_DCOffset_OnRightClickEvent(object sender, EventArgs e)
        {
             ScrollDCOffset();
        }
        private void scrollContro_DCOffset_OnScrollEvent(object sender, EventArgs e)
        {
             ScrollDCOffset();
        }
        /// <summary>
        /// On Enter, the text is only parsed to check that it is a number; ScrollDCOffset then
        /// applies whatever value the DC offset bar holds and rewrites the text from it.
        /// </summary>
        private void scrollContro_DCOffset_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Test for value
                    int temp = Convert.ToInt32(scrollContro_DCOffset.textBoxApply1.Text);
                    //set DC Offset
                    ScrollDCOffset();
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid DC offset");
                }
            }
        }
        /// <summary>
        /// DC offset lives in Common.DCOffset_new rather than on the UT device. The designer range
        /// is -127..0, so every value written here is zero or negative.
        /// </summary>
        private void ScrollDCOffset()
        {
            //Set the DC Offset
            Common.DCOffset_new  = scrollContro_DCOffset.trackBar1.Value;
            scrollContro_DCOffset.textBoxApply1.Text = scrollContro_DCOffset.trackBar1.Value.ToString();
            //Apply these settings to device
            Common.ApplyTheseSettings(true, false, false, false);
            UpdateAScan();
        } 
        //Pulse Voltage
        private void scrollControl_PulseVoltage_OnLeftClickEvent(object sender, EventArgs e)
        {
                ScrollPulseVoltage();
        }  
        private void scrollControl_PulseVoltage_OnRightClickEvent(object sender, EventArgs e)
        {
            ScrollPulseVoltage();
        }
        private void scrollControl_PulseVoltage_OnScrollEvent(object sender, EventArgs e)
        {
                ScrollPulseVoltage();
        }
         /// <summary>
         /// Display and device value follow different paths. The text shows the voltage of the bar
         /// index minus 0.3, as a whole number from 50 up and with one decimal below 50. The device
         /// receives the voltage of the index rescaled to a 0..300 range.
         /// </summary>
         private void ScrollPulseVoltage()
        { 
            //Set the Pulse Voltage
            int PulseVoltage;
            //Actual value
            decimal  m_Value = (decimal)CommonDevices.UTDevice.calcIndextoPulseVoltage(scrollControl_PulseVoltage.trackBar1.Value) ;
            //remove 0.3            
            m_Value = m_Value - (decimal)0.3 ;
            // For example, a voltage of 100.3 shows as 100, while 12.8 becomes 12.5 and shows as
            // 12.5.
            if (m_Value >= 50)
                scrollControl_PulseVoltage.textBoxApply1.Text = m_Value.ToString("#");
            else
                scrollControl_PulseVoltage.textBoxApply1.Text = m_Value.ToString("#.#");

            // Scales the bar position to 0..300. With the designer maximum of 300 this leaves the
            // value unchanged, so bar 150 gives 150 / 300 * 300 = 150.
            PulseVoltage = (int)((float)Convert.ToInt32(scrollControl_PulseVoltage.trackBar1.Value) / (float)scrollControl_PulseVoltage.trackBar1.Maximum * 300);
            //Set the value in the UT class
            CommonDevices.UTDevice.setPulseVoltage = CommonDevices.UTDevice.calcIndextoPulseVoltage((int)((float)PulseVoltage));
            //Apply these settings to device
            Common.ApplyTheseSettings(true, false, false, false);
            UpdateAScan();
        }
        /// <summary>
        /// On Enter, the typed whole number is rescaled by the same bar-maximum ratio, turned into
        /// a bar index and clamped. The text is then rewritten from that index minus 0.3. Text that
        /// is not a whole number fails Convert.ToInt32 and the entry is ignored silently.
        /// </summary>
        private void scrollControl_PulseVoltage_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Get the Pulse Voltage from the textbox!!!
                    float PulseVoltage = (int)((float)Convert.ToInt32(scrollControl_PulseVoltage.textBoxApply1.Text) / (float)scrollControl_PulseVoltage.trackBar1.Maximum * 300);

                    //Get the value to set the track bar
                    int Value = CommonDevices.UTDevice.calcPulseVoltageToIndex(PulseVoltage);

                    if (Value < scrollControl_PulseVoltage.trackBar1.Minimum)
                        Value = scrollControl_PulseVoltage.trackBar1.Minimum;
                    if (Value > scrollControl_PulseVoltage.trackBar1.Maximum)
                        Value = scrollControl_PulseVoltage.trackBar1.Maximum;

                    // The bar is set to the clamped index, but the device receives the rescaled
                    // typed value itself, which is not clamped.
                    scrollControl_PulseVoltage.trackBar1.Value = Value;
                    //Remove 0.3
                    decimal m_Value = (decimal)CommonDevices.UTDevice.calcIndextoPulseVoltage(Value);
                    //remove 0.3
                    m_Value = m_Value - (decimal)0.3;
                    if (m_Value >= 50)
                        scrollControl_PulseVoltage.textBoxApply1.Text = m_Value.ToString("#");
                    else
                        scrollControl_PulseVoltage.textBoxApply1.Text = m_Value.ToString("#.#");
                    //Set the value in the UT class
                    CommonDevices.UTDevice.setPulseVoltage = PulseVoltage;
                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, false, false, false);
                    UpdateAScan();
                }
                catch (Exception)
                {
                }

            }
        } 

        //PRF
        private void scrollControl_PRF_OnLeftClickEvent(object sender, EventArgs e)
        {
            ScrollPRF();
        }  
        private void scrollControl_PRF_OnRightClickEvent(object sender, EventArgs e)
        {
            ScrollPRF();
        }
        private void scrollControl_PRF_OnScrollEvent(object sender, EventArgs e)
        {
            ScrollPRF();
        }
        /// <summary>
        /// Values below 3 are pushed up to 3 on the bar before anything is stored, so the device
        /// never receives a PRF of 0, 1 or 2 through scrolling.
        /// </summary>
        private void ScrollPRF()
        {
            // Assigning TrackBar.Value directly here raises no scroll event, so the adjustment
            // does not re-enter this method.
            if (scrollControl_PRF.trackBar1.Value < 3)
                scrollControl_PRF.trackBar1.Value = 3;
            //Set the PRF
            CommonDevices.UTDevice.setPulseRepetitiveFrequency = scrollControl_PRF.trackBar1.Value;
            scrollControl_PRF.textBoxApply1.Text = scrollControl_PRF.trackBar1.Value.ToString();
            //Apply these settings to device
            Common.ApplyTheseSettings(true, false, false, false);
            UpdateAScan();
        }
        /// <summary>
        /// On Enter, the bar position is derived from the typed number through
        /// calcPulseVoltageToIndex, and the device receives the typed number unchanged. A bar
        /// position outside 0..1000 throws, and the catch then skips the rest silently.
        /// </summary>
        private void scrollControl_PRF_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Get the PRF from the textbox!!!
                    int PRF = Convert.ToInt32(scrollControl_PRF.textBoxApply1.Text);
                    //Set the value in the track bar
                    scrollControl_PRF.trackBar1.Value = CommonDevices.UTDevice.calcPulseVoltageToIndex(PRF);
                    //Set the value in the UT class
                    CommonDevices.UTDevice.setPulseRepetitiveFrequency = PRF;
                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, false, false, false);
                    UpdateAScan();
                }
                catch (Exception)
                {
                }
            }
        }

        //Averaging
        private void scrollControl_averaging_OnLeftClickEvent(object sender, EventArgs e)
        {
            ScrollAveraging();
        }
        private void scrollControl_averaging_OnRightClickEvent(object sender, EventArgs e)
        {
            ScrollAveraging();
        }
        private void scrollControl_averaging_OnScrollEvent(object sender, EventArgs e)
        {
            ScrollAveraging();
        }
        /// <summary>
        /// Averaging has a 1..100 range on the bar. The text and the device take the bar value
        /// directly, with no conversion.
        /// </summary>
        private void ScrollAveraging()
        {
            scrollControl_averaging.textBoxApply1.Text = scrollControl_averaging.trackBar1.Value.ToString();
            CommonDevices.UTDevice.setAveraging = scrollControl_averaging.trackBar1.Value;
            //Apply these settings to device
            Common.ApplyTheseSettings(true, false, false, false);
            UpdateAScan();
        }
        /// <summary>
        /// Assigning a typed count outside 1..100 to TrackBar.Value throws
        /// ArgumentOutOfRangeException before the device is touched, so the message shown covers
        /// both unparsable and out-of-range entries.
        /// </summary>
        private void scrollControl_averaging_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Get the averaging from the textbox!!!
                    int Averaging = Convert.ToInt32(scrollControl_averaging.textBoxApply1.Text);
                    //Set the value in the track bar
                    scrollControl_averaging.trackBar1.Value = Averaging;
                    //Set the value in the UT class
                    CommonDevices.UTDevice.setAveraging = Averaging;
                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, false, false, false);
                    UpdateAScan();
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid Averaging number, valid only between 1 and 100"); ;
                }
            }
        }

        private void UT_Settings_Load(object sender, EventArgs e)
        {

        }

        private void textBoxApply1_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// On Enter, a positive velocity is stored, cached and applied. Zero or a negative value
        /// restores the previous velocity into the text box instead. The A-scan is redrawn in both
        /// cases, and unparsable text is ignored silently.
        /// </summary>
        private void textBoxApply1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Get the material velocity from textbox value
                    float setMaterialVelocity = Convert.ToSingle(textBoxApply1.Text);
                    //Set the material velocity only if it is larger than zero
                    if (setMaterialVelocity > 0)
                    {
                        //Set the value in the UT class
                        CommonDevices.UTDevice.setMaterialVelocity = setMaterialVelocity;
                        previousVelocity = setMaterialVelocity;
                        //Apply these settings to device
                        Common.ApplyTheseSettings(true, false, false, false);
                    }
                    else
                        textBoxApply1.Text = previousVelocity.ToString();

                    //update a scan form and do all of the calculations needed for analysis
                    UpdateAScan();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Turns off the Gain control's DoChecks when it loads, overriding the designer's true.
        /// What DoChecks governs inside ScrollControl is not shown here.
        /// </summary>
        private void scrollControl_Gain_Load(object sender, EventArgs e)
        {
            scrollControl_Gain.DoChecks = false;
        }

        /// <summary>
        /// The guard skips work when the selection already matches the device, which happens when
        /// ResetSettings or FillProbeFrequencyComboBox select the current probe. Otherwise the new
        /// probe's filter values are loaded before the settings are applied.
        /// </summary>
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CommonDevices.UTDevice.ProbeFrequencyIndex != (UT.UT.ProbeFrequencEnum)comboBox3.SelectedIndex)
            {
                //Set the probe frequency
                CommonDevices.UTDevice.ProbeFrequencyIndex = (UT.UT.ProbeFrequencEnum)comboBox3.SelectedIndex;

                //Setup Probe Configutration for consiztency
                this.SetupProbConfiguration((int)CommonDevices.UTDevice.ProbeFrequencyIndex);
                //Apply these settings to device
                Common.ApplyTheseSettings(true, true, false, false);
                UpdateAScan();
            }
        }
        /// <summary>
        /// Copies the per-probe low-pass and high-pass entries at SelectedIndex onto the device,
        /// into both text boxes and into the restore cache, then redraws. ScrollPulseWidth runs
        /// first and applies its own settings, so this path applies settings more than once.
        /// </summary>
        public void SetupProbConfiguration(int SelectedIndex)
        {
            //new probe selected so update the settings

            //Copy all of the parameters of the selected probe frequency to the 
            //condition of use mode for the UT device
            this.ScrollPulseWidth();
            // UT.UT.LowPassFreq and HighPassFreq are indexed by probe frequency, and the KeyUp
            // handlers and checkBox1 write user changes back into them. Values entered for one
            // probe are kept when another is selected.
            CommonDevices.UTDevice.set_f_H = UT.UT.LowPassFreq[SelectedIndex];
            textBoxApply2.Text = CommonDevices.UTDevice.set_f_H.ToString();
            prevLPF = CommonDevices.UTDevice.set_f_H;

            CommonDevices.UTDevice.set_f_L = UT.UT.HighPassFreq[SelectedIndex];
            textBoxApply3.Text = CommonDevices.UTDevice.set_f_L.ToString();
            prevHPF = CommonDevices.UTDevice.set_f_L;

            this.UpdateAScan();
        }
        #region Advanced mode
        /// <summary>
        /// Toggles the Signal Filter group and the pulse width control together, so both are always
        /// shown or hidden as a pair along with ShowAdvancedMode.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
           
            //Toggle the view of advanced mode
            if (ShowAdvancedMode)
            {
                groupBox2.Visible = false;
                scrollControl_PulseWidth.Visible = false;
                ShowAdvancedMode = false;
            }
            else
            {
                groupBox2.Visible = true;
                scrollControl_PulseWidth.Visible=true;
                ShowAdvancedMode = true;
            } 
        }

        /// <summary>
        /// Opens a new, non-modal FFT form on each click; earlier instances stay open.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            FFT_Form NewForm = new FFT_Form();
            NewForm.Show();
        }

        private void scrollContro_DCOffset_Load(object sender, EventArgs e)
        {
            
        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }
        #endregion

        private void scrollControl_flankError_Load(object sender, EventArgs e)
        {

        }

        private void scrollControl_flankError_OnLeftClickEvent(object sender, EventArgs e)
        {
            ScrollFlankError();
        }

        private void scrollControl_flankError_OnRightClickEvent(object sender, EventArgs e)
        {
            ScrollFlankError();
        }

        private void scrollControl_flankError_OnScrollEvent(object sender, EventArgs e)
        {
            ScrollFlankError();
        }

        /// <summary>
        /// On Enter, the typed flank offset goes to the device without being clamped to the bar's
        /// -200..200 range. If anything fails, the text and the control value are reset to 0.
        /// </summary>
        private void scrollControl_flankError_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        { 
            //if key is enter
            if(e.KeyCode == Keys.Return)
            {
                try
                {
                    //Get the current flank error value
                   int CurrentValue = Convert.ToInt32(scrollControl_flankError.textBoxApply1.Text);
                    //set flank error
                   CommonDevices.UTDevice.setFlankErrorFactor = CurrentValue;
                    //Apply these settings to device
                   Common.ApplyTheseSettings(true, false, false, false);
                   UpdateAScan();
                }
                catch (Exception)
                {
                    // The reset touches only the control; the device keeps whatever flank error it
                    // held before the failed entry.
                    MessageBox.Show("Invalid Flank offset");
                    scrollControl_flankError.textBoxApply1.Text = "0";
                    scrollControl_flankError.Scroll_Value = 0;

                }
            }
        } 
        /// <summary>
        /// Copies the bar value, -200..200, into the text box and the device flank error factor,
        /// then applies and redraws. On failure the control is reset to 0.
        /// </summary>
        private void ScrollFlankError()
        {
            try
            {
                //Get new value
                scrollControl_flankError.textBoxApply1.Text = scrollControl_flankError.trackBar1.Value.ToString();
                //Set the Flank error
                CommonDevices.UTDevice.setFlankErrorFactor = scrollControl_flankError.trackBar1.Value;
                //Apply these settings to device
                Common.ApplyTheseSettings(true, false, false, false);
                UpdateAScan();
            }
            catch (Exception)
            {
                scrollControl_flankError.textBoxApply1.Text = "0";
                scrollControl_flankError.Scroll_Value = 0; 
            }
        }

        private void scrollControl_window_size_OnLeftClickEvent(object sender, EventArgs e)
        {
            Scroll_window_size();
        }

        private void scrollControl_window_size_OnRightClickEvent_1(object sender, EventArgs e)
        {
            Scroll_window_size();
        }

        private void scrollControl_window_size_OnScrollEvent_1(object sender, EventArgs e)
        {
            Scroll_window_size();
        }

        /// <summary>
        /// On Enter, the typed window size is clamped to the bar's 1..50 range, and then the bar,
        /// text and device all take the clamped value. A typed 80, for example, is stored as 50.
        /// </summary>
        private void scrollControl_window_size_OnTextBoxKeyUp_1(object sender, KeyEventArgs e)
        {
            //if key press is enter
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //get new value
                    int Value = Convert.ToInt32(scrollControl_window_size.textBoxApply1.Text);
                    //validate windowing size
                    if (Value < scrollControl_window_size.trackBar1.Minimum)
                        Value = scrollControl_window_size.trackBar1.Minimum;
                    if (Value > scrollControl_window_size.trackBar1.Maximum)
                        Value = scrollControl_window_size.trackBar1.Maximum;

                    scrollControl_window_size.trackBar1.Value = Value;
                    scrollControl_window_size.textBoxApply1.Text = Value.ToString();
                    //set new value
                    CommonDevices.UTDevice.setWindowing_size = Value;
                    //Apply these settings to device
                    Common.ApplyTheseSettings(true, false, false, false);
                    UpdateAScan();
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid smoothing window size offset");

                }
            }
        }
        /// <summary>
        /// Copies the bar value straight to the text box and device. This control can be disabled
        /// for some smoothing types, but the value is still stored when it is changed.
        /// </summary>
        private void Scroll_window_size()
        {
            //Get new value
            scrollControl_window_size.textBoxApply1.Text = scrollControl_window_size.trackBar1.Value.ToString();
            //set new value
            CommonDevices.UTDevice.setWindowing_size = scrollControl_window_size.trackBar1.Value;
            //Apply these settings to device
            Common.ApplyTheseSettings(true, false, false, false);
            UpdateAScan();
        }

        private void scrollControl_window_size_Load(object sender, EventArgs e)
        {
        }

        private void scrollControl_window_size_Load_1(object sender, EventArgs e)
        {

        }

        private void scrollControl_DynamicPeakSelection_OnLeftClickEvent(object sender, EventArgs e)
        {
            Scroll_DynamicPeakSelection();
        }

        private void scrollControl_DynamicPeakSelection_OnRightClickEvent(object sender, EventArgs e)
        {
            Scroll_DynamicPeakSelection();
        }

        private void scrollControl_DynamicPeakSelection_OnScrollEvent(object sender, EventArgs e)
        {
            Scroll_DynamicPeakSelection();
        }

        /// <summary>
        /// The typed percentage is stored in Common.UT_DynamicPeakSelection without clamping to
        /// 0..100 and without calling Common.ApplyTheseSettings. Only the A-scan redraw and Changed
        /// event follow.
        /// </summary>
        private void scrollControl_DynamicPeakSelection_OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    //Get new value
                    int Value = Convert.ToInt32(scrollControl_DynamicPeakSelection.textBoxApply1.Text);
                    //set the new dynamic peak selection percentage
                    Common.UT_DynamicPeakSelection = Value;

                    //Update AScan to show 
                    UpdateAScan();
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid percentage");

                }
            }
        }
        /// <summary>
        /// Stores the bar percentage and redraws the A-scan with the dynamic peak marker forced on
        /// for that one redraw. The caller's show setting is restored afterwards, so dragging shows
        /// the effect without changing the user's display choice.
        /// </summary>
        private void Scroll_DynamicPeakSelection()
        {
            //Get new value
            scrollControl_DynamicPeakSelection.textBoxApply1.Text = scrollControl_DynamicPeakSelection.trackBar1.Value.ToString();
            //set the new dynamic peak selection percentage
            Common.UT_DynamicPeakSelection = scrollControl_DynamicPeakSelection.trackBar1.Value;
         
            //Update AScan to show 
            bool TempValue = Common.ShowDynamicPeakSelectionOnAScan;
            // The flag must be set before UpdateAScan and restored after it, because the redraw
            // reads it synchronously.
            Common.ShowDynamicPeakSelectionOnAScan = true;
            UpdateAScan();
            Common.ShowDynamicPeakSelectionOnAScan = TempValue;
        }

        private void scrollControl_DynamicPeakSelection_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Central finish for every setting change. It asks the A-scan form, if open, to re-run
        /// analysis and redraw, then raises Changed through OnChanged.
        /// </summary>
        private void UpdateAScan()
        {
            try
            {
                if (Program.ParentForm.ChildForm_AScanForm != null)
                    Program.ParentForm.ChildForm_AScanForm.DrawAscan1.AScanAnalysisAndUpdate(HasSettingChanged: false);
            }
            catch (Exception) { }
                // Sits outside the try, so subscribers and the C-scan repaint are notified even
                // when the A-scan update throws or no A-scan form exists.
                OnChanged(null);
        }

        private void scrollControl_PulseVoltage_Load(object sender, EventArgs e)
        {

        }

        private void scrollControl_averaging_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// needs to be called after ANY function that has been using DesktopEdition_Controls() function 
        /// This function enables all the options in the UT settings control
        /// </summary>
        public void EnableAllOptions(VisibleSettingsOptions EnableControlsOption)
        {
            ///----------------LOAD-------------------
            // If SOLRITRA is running regular Desktop Edition OR
            // the system is Processing a file( not collecting a file) then disable special options
            if (SoftwareMode.SOLRITRA_StartupMode == SOLRITRA_Mode.Desktop_Edition || EnableControlsOption == VisibleSettingsOptions.ForLoad)
            {
                // Loading a file, or running as Desktop Edition, greys out the acquisition
                // controls. Only capture on the full edition enables them.
                DesktopEdition_Controls(false);
            }
            else
            {
                DesktopEdition_Controls(true);
            }
            ///----------------LOAD-------------------
            
            //enable the options to be changed that are in the DesktopEdition_Controls(false) function 
            scrollContro_DCOffset.Enabled = true;
            // These controls are enabled in every mode, whatever DesktopEdition_Controls just did,
            // because they only change processing of the signal.
            scrollControl_PRF.Enabled = true;
            scrollControl_averaging.Enabled = true;
            scrollControl_flankError.Enabled = true;
            scrollControl_window_size.Enabled = true;
            //Only un-ghost the windowoing factor if the smoothing type is envelope with not smoothing
            if (CommonDevices.UTDevice.setSmoothingType == SmoothingType.Envelope || CommonDevices.UTDevice.setSmoothingType == SmoothingType.Envelope_With_Smoothing || CommonDevices.UTDevice.setSmoothingType == SmoothingType.None)
            {
                // Matches the rule in comboBox_SmoothType_SelectedIndexChanged: the window size
                // control is disabled for Envelope, Envelope_With_Smoothing and None.
                scrollControl_window_size.Enabled = false;
            }
            else
            {
                scrollControl_window_size.Enabled = true;
            }
            scrollControl_DynamicPeakSelection.Enabled = true;
            groupBox3.Enabled = true;
            groupBox5.Enabled = true;
            groupBox2.Enabled = true;
            comboBox3.Enabled = true;
            groupBox1.Enabled = true;
            groupBox_UTTransducerMode.Enabled = true;
        }
        /// <summary>
        /// Greys out the acquisition controls, including PRF, averaging, probe frequency and
        /// transducer mode, which DesktopEdition_Controls leaves untouched. EnableAllOptions
        /// re-enables them later.
        /// </summary>
        public void DisableNonLockedAScanOptions()
        {
            //Make sure all non-locked options are closed
            scrollControl_BufferLength.Enabled = false;
            scrollControl_TriggerDelay.Enabled = false;
            scrollControl_PulseWidth.Enabled = false;
            scrollControl_Gain.Enabled = false;
            scrollControl_PulseVoltage.Enabled = false;
            scrollControl_PRF.Enabled = false;
            scrollControl_averaging.Enabled = false;
            comboBox3.Enabled = false;
            groupBox4.Enabled = false;
            groupBox_UTTransducerMode.Enabled = false;
        }

        private void groupBox5_Enter(object sender, EventArgs e)
        {

        }

        private void radioButton2_CheckedChanged_1(object sender, EventArgs e)
        {
            // Both hardware high-pass handlers run on CheckedChanged, which fires for the button
            // losing its check as well as the one gaining it. Switching therefore runs both
            // handlers, and the last one to run decides setHardware_HPF.
            CommonDevices.UTDevice.setHardware_HPF = 1; //600 kHz
            //Apply these settings to device
            Common.ApplyTheseSettings(true, false, false, false);
            UpdateAScan();
        }

        private void radioButton1_CheckedChanged_1(object sender, EventArgs e)
        {
            CommonDevices.UTDevice.setHardware_HPF = 0; //12 kHz
            //Apply these settings to device
            Common.ApplyTheseSettings(true, false, false, false);
            UpdateAScan();
        }

        /// <summary>
        /// Inverts the flag onto checkBox1, which means disable the filters. A real change fires
        /// checkBox1_CheckedChanged, which writes the filter values to the device; setting the
        /// current state again fires nothing.
        /// </summary>
        public void SetSoftwareFilter(bool Enable)
        {
            if (Enable == false)
            {
                checkBox1.Checked = true;
            }
            else 
            {
                checkBox1.Checked = false;
            }
        }

        /// <summary>
        /// Checked means filters off: both text boxes and labels are greyed and the device gets
        /// 25000 and 0 with setSoftwareFilterOn set to 0. Unchecked restores the cached values,
        /// turns the filter on and saves the values into the current probe's tables.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (checkBox1.Checked)
                {
                    label3.Enabled = false;
                    label4.Enabled = false;
                    label5.Enabled = false;
                    label6.Enabled = false;
                    textBoxApply2.Enabled = false;
                    textBoxApply3.Enabled = false;
                    // The values 25000 and 0 are the same pair ResetSettings recognises as filters
                    // disabled when it reloads settings.
                    CommonDevices.UTDevice.set_f_H = Convert.ToInt32(25000);
                    CommonDevices.UTDevice.set_f_L = Convert.ToInt32(0);
                    CommonDevices.UTDevice.setSoftwareFilterOn = 0;
                }
                else
                {
                    label3.Enabled = true;
                    label4.Enabled = true;
                    label5.Enabled = true;
                    label6.Enabled = true;
                    textBoxApply2.Enabled = true;
                    textBoxApply3.Enabled = true;
                    // prevLPF and prevHPF are not overwritten when disabling, so the last real
                    // filter values survive any number of on and off toggles.
                    CommonDevices.UTDevice.set_f_H = Convert.ToInt32(prevLPF);
                    CommonDevices.UTDevice.set_f_L = Convert.ToInt32(prevHPF);
                   
                    CommonDevices.UTDevice.setSoftwareFilterOn = 1;
                    //Store original low pass filter settings result to temporary list
                    UT.UT.LowPassFreq[(int)CommonDevices.UTDevice.ProbeFrequencyIndex] = CommonDevices.UTDevice.set_f_H;
                    //Store original High pass filter settings result to temporary list
                    UT.UT.HighPassFreq[(int)CommonDevices.UTDevice.ProbeFrequencyIndex] = CommonDevices.UTDevice.set_f_L;
                }
                //Apply these settings to device
                Common.ApplyTheseSettings(true, false, false, false);
                UpdateAScan();
            }
            catch (Exception) { }
       
        }

        /// <summary>
        /// Stores the grass filter flag in Common. If a C-scan form exists and its rainbow B-scan
        /// is shown, that view is rebuilt as well. The A-scan is redrawn in every case.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            Common.GrassFilteringEnabled = checkBox2.Checked;
            //Display the grass level information
            if(Program.ParentForm.ChildForm_CScanForm != null)
            {
                if (Common.Show_BScan_Rainbow)
                {
                    Program.ParentForm.ChildForm_CScanForm.RefreshRainbowBScan();
                }
            }
            UpdateAScan();
        }

        /// <summary>
        /// The guard skips work when the selection matches the device, such as after
        /// FillSmoothingTypeCombobox selects the current type. Otherwise the type is stored, the
        /// window size control is enabled or disabled, and settings are applied.
        /// </summary>
        private void comboBox_SmoothType_SelectedIndexChanged(object sender, EventArgs e)
        {

            //Do nothing if the smoothing method has not changed
            if (CommonDevices.UTDevice.setSmoothingType != (TALTEREX.SmoothingType)comboBox_SmoothType.SelectedIndex)
            {
                //Set the Smoothing type
                CommonDevices.UTDevice.setSmoothingType = (TALTEREX.SmoothingType)comboBox_SmoothType.SelectedIndex;
                //Only un-ghost the windowoing factor if the smoothing type is envelope with not smoothing
                if (CommonDevices.UTDevice.setSmoothingType == SmoothingType.Envelope
                    || CommonDevices.UTDevice.setSmoothingType == SmoothingType.Envelope_With_Smoothing
                    || CommonDevices.UTDevice.setSmoothingType == SmoothingType.None)
                {
                    scrollControl_window_size.Enabled = false;
                }
                else
                {
                    scrollControl_window_size.Enabled = true;
                }
                //Apply these settings to device
                Common.ApplyTheseSettings(true, false, false, false);
                UpdateAScan();
            }
        }

        /// <summary>
        /// Sets the envelope flag on the device and redraws. Settings are not applied to the device
        /// here, and the designer keeps this check box hidden.
        /// </summary>
        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox3.Checked)
            {
                CommonDevices.UTDevice.setEnvelopeUTSignal = EnvelopeType.EnvelopeOn;
            }
            else
            {
                CommonDevices.UTDevice.setEnvelopeUTSignal = EnvelopeType.EnvelopeOff;
            }
            UpdateAScan();
        }
        /// <summary>
        /// Puts the processing controls into a fixed baseline: the first rectification entry,
        /// filters disabled, grass filter off, smoothing index 4 and the DC offset bar at its
        /// maximum. The device and Common values are updated to match.
        /// </summary>
        public void DefaultSettingsForReanalysis()
        {
            //Set the rectification to positive half rectification
            CommonDevices.UTDevice.setRectifier = 0;
            // The rectifier is written to the device before the combo box, so the combo handler
            // finds no difference and does not apply settings a second time.
            comboBox1.SelectedIndex = 0;
            //Set the Low Pass Filter
            if (checkBox1.Checked == false){ checkBox1.Checked = true; }
            // Called explicitly because setting Checked to a value it already has raises no event.
            // If the box was unchecked, the handler runs twice, once from the event and once here.
            checkBox1_CheckedChanged(this, new EventArgs());
            //Set the grass level filter
            Common.GrassFilteringEnabled = false;
            if (checkBox2.Checked == true) { checkBox2.Checked = false; }
            // Same reason as the checkBox1 call: the explicit call makes sure the grass filter
            // state is pushed out even when the box was already clear.
            checkBox2_CheckedChanged(this, new EventArgs());
            //Set the Smoothing Type
            comboBox_SmoothType.SelectedIndex = 4; // -> for no smoothing
            CommonDevices.UTDevice.setSmoothingType = (TALTEREX.SmoothingType)comboBox_SmoothType.SelectedIndex;
            //Set the DC Offset
            scrollContro_DCOffset.trackBar1.Value = scrollContro_DCOffset.trackBar1.Maximum;
            // The DC offset bar maximum is 0 in the designer, so this sets no offset.
            // ScrollDCOffset then applies it and redraws.
            Common.DCOffset_new = scrollContro_DCOffset.trackBar1.Value;
            ScrollDCOffset();
        }
        /// <summary>
        /// Stores the mode on the device, then checks the matching radio button: 0 selects Single
        /// and any other value selects Dual. The radio handler then calls back here once more,
        /// applies settings and redraws.
        /// </summary>
        public void SetTransducerMode(int Mode)
        {
            //Set the transducer mode
            CommonDevices.UTDevice.UTCrystalType = Mode;
            //0 == Single
            if (CommonDevices.UTDevice.UTCrystalType == 0)
                radioButton4.Checked = true;
            else //1 = Dual
                radioButton3.Checked = true;
        }
        /// <summary>
        /// Runs only for the button becoming checked. The nested SetTransducerMode call sets
        /// Checked to true again, which is no change, so the callback does not recurse further.
        /// </summary>
        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton4.Checked)
            { 
                SetTransducerMode(0);
                Common.ApplyTheseSettings(true, false, false, false);
                UpdateAScan();
            }
        }

        /// <summary>
        /// Dual counterpart of radioButton4_CheckedChanged. Checking Dual also unchecks Single,
        /// whose handler ignores the unchecked state.
        /// </summary>
        private void radioButton3_CheckedChanged_1(object sender, EventArgs e)
        {
             if (radioButton3.Checked)
            {
                SetTransducerMode(1);
                Common.ApplyTheseSettings(true, false, false, false);
                UpdateAScan();
            }   
        }
    }

}
