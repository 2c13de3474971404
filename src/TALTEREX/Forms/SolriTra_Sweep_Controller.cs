using System;
using System.Drawing;
using System.Windows.Forms;
using UT400;

namespace TALTEREX.Forms
{
    /// <summary>
    /// Sweep controller of the multichannel probe. It starts the QuickUSB sector-scan controller,
    /// shows its connection state (StatusDel, polled every second by Program), sweeps the probe's
    /// channels through their Receiver processing chain and draws the processed A-scans, and
    /// loads/saves the multichannel configuration (.MCConfig).
    /// </summary>
    public partial class SolriTra_Sweep_Controller : UserControl
    {
        /// <summary>
        /// Checks the QuickUSB connection and the digitiser power and shows them.
        /// </summary>
        public MethodInvoker StatusDel;

        /// <summary>
        /// The multichannel UT hardware on the QuickUSB module.
        /// </summary>
        public SectorScanControl SectorScan;

        /// <summary>
        /// Trace colour of each channel's receiver, by channel number.
        /// </summary>
        private static readonly Color[] ChannelColours = { Color.Yellow, Color.Cyan, Color.Lime, Color.Magenta,
            Color.Orange, Color.White, Color.Red, Color.DodgerBlue };

        private bool sweeping = false;
        private bool inSweep = false;
        private bool fillingConfig = false;
        private byte[] rawAScan;

        public SolriTra_Sweep_Controller()
        {
            InitializeComponent();
            comboBox_ScanStyle.Items.AddRange(new object[] { Common.ScanStyle.Normal_Forward, Common.ScanStyle.Normal_Reverse,
                Common.ScanStyle.Raster_PaintBrush_Forward, Common.ScanStyle.Raster_PaintBrush_Reverse });
            comboBox_StartDirection.Items.AddRange(new object[] { Common.ScanTravelDirection.Forwards, Common.ScanTravelDirection.Backwards });
            StatusDel = new MethodInvoker(CheckStatus);

            // The constructor looks for the QuickUSB module and initialises it.
            SectorScan = new SectorScanControl();
            SectorScanControl.OnSweep += new SectorScanControl.OnSweepEventHandler(Sweep);
            FillConfigControls();
            CheckStatus();
        }

        #region Status

        /// <summary>
        /// Body of StatusDel. The device is only re-checked between sweeps, because the check
        /// fires the transmitter.
        /// </summary>
        private void CheckStatus()
        {
            try
            {
                if (!sweeping)
                {
                    SectorScan.OnUSBConnectionChanged();
                }
                Common.USB_Available = SectorScan.UsbConnected;
                Common.UT_Available = Common.USB_Available && SectorScan.isPowered();

                label_USB.Text = Common.USB_Available ? Common.Check_FoundUSB : Common.Check_NoUSB;
                if (!Common.USB_Available)
                {
                    label_UT.Text = Common.Check_NoUT;
                }
                else
                {
                    label_UT.Text = Common.UT_Available ? Common.Check_FoundUT : Common.Check_FoundUT_NoPower;
                }
                button_Sweep.Enabled = Common.UT_Available;
                if (!Common.UT_Available && sweeping)
                {
                    StopSweep();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Sweep

        private void button_Sweep_Click(object sender, EventArgs e)
        {
            if (sweeping)
            {
                StopSweep();
            }
            else
            {
                StartSweep();
            }
        }

        /// <summary>
        /// Gives every channel of the probe a receiver (once) and starts sweeping them.
        /// </summary>
        private void StartSweep()
        {
            if (!SectorScan.isPowered())
            {
                return;
            }
            if (SectorScanControl.receiverList.Count == 0)
            {
                // MaxChannels is the highest channel the multiplexer reports (GetMuxChannel
                // returns 0..MaxChannels).
                for (int channel = 0; channel <= Math.Min(SectorScanControl.MaxChannels, ChannelColours.Length - 1); channel++)
                {
                    Receiver receiver = new Receiver();
                    receiver.Number = channel;
                    receiver.Channel = channel;
                    receiver.Name = "Channel " + (channel + 1);
                    receiver.TraceColour = ChannelColours[channel];
                    SectorScanControl.receiverList.Add(receiver);
                }
            }
            SectorScan.SetBufferSize(1, (uint)SectorScanControl.Delay, (uint)SectorScanControl.AScanLength);
            SectorScanControl.Abort_Current_Operation = false;
            sweeping = true;
            button_Sweep.Text = "Stop sweep";
            timer_Sweep.Start();
        }

        /// <summary>
        /// Stops sweeping; a sweep under way ends after its current A-scan.
        /// </summary>
        public void StopSweep()
        {
            timer_Sweep.Stop();
            sweeping = false;
            SectorScanControl.Abort_Current_Operation = true;
            button_Sweep.Text = "Start sweep";
        }

        private void timer_Sweep_Tick(object sender, EventArgs e)
        {
            Sweep();
        }

        /// <summary>
        /// One sweep over the multiplexer: each capture fires the transmitter, which steps the
        /// multiplexer on, so the channel is read before each A-scan and the A-scan goes through
        /// that channel's receiver. Then the traces and the encoder counts are shown.
        /// </summary>
        private void Sweep()
        {
            if (!sweeping || inSweep)
            {
                return;
            }
            inSweep = true;
            try
            {
                SectorScanControl.MuxChannelReset();
                for (int n = 0; n < SectorScanControl.receiverList.Count && sweeping; n++)
                {
                    int channel = SectorScanControl.GetMuxChannel();
                    uint size;
                    int delay;
                    if (!SectorScan.GetAScan(ref rawAScan, out size, out delay))
                    {
                        StopSweep();
                        break;
                    }
                    int index = SectorScanControl.receiverList.Find("Channel", channel);
                    if (index < 0 || !SectorScanControl.receiverList[index].IsActive)
                    {
                        continue;
                    }
                    int[] samples = new int[size];
                    for (int i = 0; i < size; i++)
                    {
                        samples[i] = rawAScan[i];
                    }
                    SectorScanControl.receiverList[index].Ascan = samples;
                }
                DrawAScans();
                label_Encoders.Text = "Drive encoder: " + SectorScanControl.ReadDriveEnc() + "   Sweep encoder: " + SectorScanControl.ReadSweepEnc();
            }
            catch (Exception)
            {
                StopSweep();
            }
            finally
            {
                inSweep = false;
            }
        }

        /// <summary>
        /// Draws every receiver's processed A-scan over the plot, each in its trace colour, with
        /// 0..255 from bottom to top.
        /// </summary>
        private void DrawAScans()
        {
            int width = pictureBox_AScan.ClientSize.Width;
            int height = pictureBox_AScan.ClientSize.Height;
            if (width < 2 || height < 2)
            {
                return;
            }
            Bitmap plot = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(plot))
            {
                g.Clear(Color.Black);
                foreach (Receiver receiver in SectorScanControl.receiverList)
                {
                    receiver.DecimatedAScanLength = width;
                    int[] trace = receiver.DecimatedAScan;
                    if (trace.Length < 2)
                    {
                        continue;
                    }
                    PointF[] points = new PointF[trace.Length];
                    for (int i = 0; i < trace.Length; i++)
                    {
                        points[i] = new PointF(i * (width - 1) / (float)(trace.Length - 1), (height - 1) * (1f - trace[i] / 255f));
                    }
                    using (Pen pen = new Pen(receiver.TraceColour))
                    {
                        g.DrawLines(pen, points);
                    }
                }
            }
            Image old = pictureBox_AScan.Image;
            pictureBox_AScan.Image = plot;
            if (old != null)
            {
                old.Dispose();
            }
        }

        #endregion

        #region Multichannel configuration

        /// <summary>
        /// Shows Common.MultiChannelConfig_Current_Settings in the configuration controls.
        /// </summary>
        public void FillConfigControls()
        {
            fillingConfig = true;
            CommonEnums.MultiChannelConfig config = Common.MultiChannelConfig_Current_Settings;
            comboBox_ScanStyle.SelectedItem = config.SOLRITRA_ScanStyle;
            comboBox_StartDirection.SelectedItem = config.SOLRITRA_Direction_To_Travel_Start;
            SetValue(numericUpDown_ProbeWidth, config.SOLRITRA_Probe_width_in_mm);
            SetValue(numericUpDown_ProbeOverlap, config.SOLRITRA_Probe_overlap_in_mm);
            SetValue(numericUpDown_HorizontalStep, config.SOLRITRA_Horizontal_Step_in_mm);
            SetValue(numericUpDown_HorizontalWidth, config.SOLRITRA_Horizontal_Width_in_mm);
            SetValue(numericUpDown_VerticalLength, config.SOLRITRA_Vertical_Length_in_mm);
            SetValue(numericUpDown_Speed, config.SpeedOfTravel);
            fillingConfig = false;
        }

        private static void SetValue(NumericUpDown box, float value)
        {
            box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, (decimal)value));
        }

        /// <summary>
        /// Writes an edited value back to Common.MultiChannelConfig_Current_Settings; the fields
        /// not shown keep what was loaded.
        /// </summary>
        private void config_Changed(object sender, EventArgs e)
        {
            if (fillingConfig)
            {
                return;
            }
            CommonEnums.MultiChannelConfig config = Common.MultiChannelConfig_Current_Settings;
            if (comboBox_ScanStyle.SelectedItem != null)
            {
                config.SOLRITRA_ScanStyle = (Common.ScanStyle)comboBox_ScanStyle.SelectedItem;
            }
            if (comboBox_StartDirection.SelectedItem != null)
            {
                config.SOLRITRA_Direction_To_Travel_Start = (Common.ScanTravelDirection)comboBox_StartDirection.SelectedItem;
            }
            config.SOLRITRA_Probe_width_in_mm = (float)numericUpDown_ProbeWidth.Value;
            config.SOLRITRA_Probe_overlap_in_mm = (float)numericUpDown_ProbeOverlap.Value;
            config.SOLRITRA_Horizontal_Step_in_mm = (float)numericUpDown_HorizontalStep.Value;
            config.SOLRITRA_Horizontal_Width_in_mm = (float)numericUpDown_HorizontalWidth.Value;
            config.SOLRITRA_Vertical_Length_in_mm = (float)numericUpDown_VerticalLength.Value;
            config.SpeedOfTravel = (int)numericUpDown_Speed.Value;
            Common.MultiChannelConfig_Current_Settings = config;
        }

        private void button_LoadConfig_Click(object sender, EventArgs e)
        {
            new SaveMultiChannelOptions().Load_with_DialogSettings();
            FillConfigControls();
        }

        private void button_SaveConfig_Click(object sender, EventArgs e)
        {
            new SaveMultiChannelOptions().Save_with_DialogSettings();
        }

        #endregion
    }
}
