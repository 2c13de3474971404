using System;
using System.Drawing;
using System.Windows.Forms;
using TALTEREX;

namespace SOLRITRA
{
    /// <summary>
    /// C-scan settings panel hosted on CScanSettings_Form: scan length and width, the two
    /// increments, direction of travel, scan type, the pipe diameter and start angle of an ARC
    /// head, the picture of the fitted scan head and the expected A-scan data size. The boxes
    /// show the Common.* values the scan code uses; ApplyALLSettings writes edited boxes back.
    /// </summary>
    public partial class CScanControls : UserControl
    {
        /// <summary>
        /// Set while the boxes are being filled from Common, so their change events do not apply.
        /// </summary>
        private bool resettingValues;

        /// <summary>
        /// Draws the pipe and ARC head sweep for ARC scan heads.
        /// </summary>
        private readonly DrawRMSsetup pipeDrawing = new DrawRMSsetup();

        public CScanControls()
        {
            InitializeComponent();

            comboBox_Direction.Items.AddRange(new object[] { Common.ScanTravelDirection.Forwards, Common.ScanTravelDirection.Backwards });
            comboBox_ScanType.Items.AddRange(new object[] { Common.SOLRITRAScanType.LowResolution_HighSpeed, Common.SOLRITRAScanType.HighResolution_LowSpeed, Common.SOLRITRAScanType.VeryHighResolution_LowSpeed });

            try
            {
                ChangeSOLRITRAPicture(Common.LengthOfScanHeadScanable);
            }
            catch (Exception)
            {
            }
            ResetTextBoxValues();
        }

        #region Common -> text boxes

        /// <summary>
        /// Shows the Common values in the boxes, in the current measurement unit. Edits not yet
        /// applied are discarded.
        /// </summary>
        public void ResetTextBoxValues()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ResetTextBoxValues));
                return;
            }

            resettingValues = true;
            try
            {
                SetBox(textBoxApply1, Utilities.DisplayMesurment(Common.CScanLength, true, false));
                SetBox(textBoxApply2, Utilities.DisplayMesurment(Common.CScanWidth, true, false));
                SetBox(textBoxApply3, Utilities.DisplayMesurment((decimal)Common.CScan_VerticalIncrement, true, false));
                SetBox(textBoxApply4, Utilities.DisplayMesurment((decimal)Common.CScan_SaveEveryPosition, true, false));
                SetBox(textBoxApply5, Utilities.DisplayMesurment((decimal)Common.PipeDiameter, true, false));
                SetBox(textBoxApply6, Math.Round((decimal)Common.PipeStartScanAngle, 1));

                comboBox_Direction.SelectedItem = Common.DirectionOfTravelCScan_DuringScan;
                comboBox_ScanType.SelectedItem = Common.SOLRITRACurrentScanConfigToUse;

                label_Unit1.Text = Common.MeasurmentCurrentString;
                label_Unit2.Text = Common.MeasurmentCurrentString;
                label_Unit3.Text = Common.MeasurmentCurrentString;
                label_Unit4.Text = Common.MeasurmentCurrentString;
                label_Unit5.Text = Common.MeasurmentCurrentString;

                ShowArcControls(Utilities.isARC());
            }
            finally
            {
                resettingValues = false;
            }
            AscanFileSize();
        }

        /// <summary>
        /// Same as ResetTextBoxValues (used after a calibration).
        /// </summary>
        public void ResetTextBoxes()
        {
            ResetTextBoxValues();
        }

        /// <summary>
        /// The shown text is also kept as the box's InitialString, so ApplyALLSettings can tell an
        /// edited box from one that still shows the (rounded) Common value.
        /// </summary>
        private void SetBox(TextBoxApply box, decimal value)
        {
            box.InitialString = value.ToString();
            box.BackColor = Color.White;
        }

        #endregion

        #region Text boxes -> Common

        /// <summary>
        /// Writes every edited box and both lists to Common, recalculates the ARC compensation and
        /// flags the C-scan analysis and drawing settings to be applied. Boxes that were not
        /// edited, or hold no valid positive number, leave their Common value as it is.
        /// </summary>
        public void ApplyALLSettings()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ApplyALLSettings));
                return;
            }

            double value;
            if (ReadEditedBox(textBoxApply1, out value))
            {
                Common.CScanLength = (int)Math.Round(value);
            }
            if (ReadEditedBox(textBoxApply2, out value))
            {
                Common.CScanWidth = (int)Math.Round(value);
            }
            if (ReadEditedBox(textBoxApply3, out value))
            {
                Common.CScan_VerticalIncrement = Clamp((float)value, Common.CScan_MinimumIncrementVertical, Common.CScan_MaximumIncrement);
            }
            if (ReadEditedBox(textBoxApply4, out value))
            {
                Common.CScan_SaveEveryPosition = Clamp((float)value, Common.CScan_MinimumIncrement, Common.CScan_MaximumIncrement);
            }

            // The pipe only matters to an ARC head, and CheckPipeDiameter clamps it to the range of
            // the head fitted.
            if (Utilities.isARC())
            {
                if (ReadEditedBox(textBoxApply5, out value))
                {
                    Common.PipeDiameter = (double)Utilities.CheckPipeDiameter((decimal)value);
                }
                if (textBoxApply6.Text != textBoxApply6.InitialString && double.TryParse(textBoxApply6.Text, out value))
                {
                    value %= 360;
                    if (value < 0)
                    {
                        value += 360;
                    }
                    Common.PipeStartScanAngle = value;
                }
            }

            if (comboBox_Direction.SelectedItem != null)
            {
                Common.DirectionOfTravelCScan_DuringScan = (Common.ScanTravelDirection)comboBox_Direction.SelectedItem;
                Common.DirectionOfTravelCScan_Initial = Common.DirectionOfTravelCScan_DuringScan;
            }
            if (comboBox_ScanType.SelectedItem != null)
            {
                Common.SOLRITRACurrentScanConfigToUse = (Common.SOLRITRAScanType)comboBox_ScanType.SelectedItem;
                CommonDevices.SOLRITRAProcedures.SetTimerPeriod(Common.SOLRITRACurrentScanConfigToUse);
            }

            Utilities.CalculateArcCompensation(Common.CScanWidth, Common.PipeDiameter);

            // UT flags already pending are kept; the C-scan analysis and drawing are flagged.
            Common.ApplyTheseSettings(Common.ApplyNewSettings_UT, Common.ApplyNewSettings_UTbufferAndAnalysis, true, true);

            ResetTextBoxValues();
            pictureBox2.Invalidate();
        }

        /// <summary>
        /// Applies the settings and passes them on to the C-scan drawing at once.
        /// </summary>
        public void ApplyAllSettingsAndRefreshCScan()
        {
            ApplyALLSettings();
            CommonDevices.ScanControlClass.ApplySettings_CscanDrawing();
        }

        /// <summary>
        /// Checks the boxes before a new scan and applies them. Returns false (no new scan) when a
        /// box holds no valid positive number, or when the user declines to replace the current
        /// scan.
        /// </summary>
        public bool ApplySettings(bool ShowNewScanMessage)
        {
            TextBoxApply[] scanBoxes = { textBoxApply1, textBoxApply2, textBoxApply3, textBoxApply4 };
            foreach (TextBoxApply box in scanBoxes)
            {
                double value;
                if (!double.TryParse(box.Text, out value) || value <= 0)
                {
                    MessageBox.Show("Please enter a positive number for every scan setting.", Common.ApplicationName + ": C-Scan settings", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    box.Focus();
                    return false;
                }
            }

            if (ShowNewScanMessage)
            {
                if (MessageBox.Show("A new scan will clear the current C-scan." + Common.CrLf + Common.CrLf + "Do you want to continue?", Common.ApplicationName + ": New Scan", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return false;
                }
            }

            ApplyALLSettings();
            return true;
        }

        /// <summary>
        /// True, with the value converted to mm, when the box was edited since it was last filled
        /// and holds a positive number.
        /// </summary>
        private bool ReadEditedBox(TextBoxApply box, out double value)
        {
            value = 0;
            if (box.Text == box.InitialString)
            {
                return false;
            }
            if (!double.TryParse(box.Text, out value) || value <= 0)
            {
                return false;
            }
            value = (double)Utilities.ConvertMesurmentToMM(box.Text, false);
            return value > 0;
        }

        private static float Clamp(float value, float minimum, float maximum)
        {
            if (value < minimum)
            {
                return minimum;
            }
            if (value > maximum)
            {
                return maximum;
            }
            return value;
        }

        #endregion

        /// <summary>
        /// Expected size in bytes of the A-scan data a scan with the current settings writes: one
        /// raw record of setBufferSize bytes and one processed record of Resolution_Display bytes
        /// per position, plus the three-int file headers. The size is also shown on the panel.
        /// </summary>
        public long AscanFileSize()
        {
            long positionsAcross = (long)Math.Ceiling(Common.CScanWidth / Math.Max(Common.CScan_SaveEveryPosition, Common.CScan_MinimumIncrement));
            long rows = (long)Math.Ceiling(Common.CScanLength / Math.Max(Common.CScan_VerticalIncrement, Common.CScan_MinimumIncrementVertical));
            long recordSize = CommonDevices.UTDevice.setBufferSize + (long)UT.UT.Resolution_Display;
            long fileSize = 2 * 3 * sizeof(int) + positionsAcross * rows * recordSize;

            label_FileSize.Text = "A-scan data: " + (fileSize / 1000000.0).ToString("n1") + " MB";
            return fileSize;
        }

        /// <summary>
        /// Shows the picture of the given scan head and, for ARC heads, the pipe inputs.
        /// </summary>
        public void ChangeSOLRITRAPicture(Common.ScanHeadLength ScanHead)
        {
            pictureBox1.Image = new TALTEREX.SOLRITRA_Picture().GetCurrentSOLRITRAPicture(ScanHead);
            ShowArcControls(ScanHead == Common.ScanHeadLength.SOLRITRA_ARC_24_36 || ScanHead == Common.ScanHeadLength.SOLRITRA_ARC_36_48);
        }

        /// <summary>
        /// Desktop Edition has no crawler, so the scan inputs are switched off (false) or on.
        /// </summary>
        public void DesktopEdition_Controls(bool visible)
        {
            panel_Scan.Enabled = visible;
            panel_Arc.Enabled = visible;
        }

        private void ShowArcControls(bool arc)
        {
            panel_Arc.Visible = arc;
            pictureBox2.Visible = arc;
            LayoutPictures();
            pictureBox2.Invalidate();
        }

        /// <summary>
        /// The head picture fills the picture area, or its left half when the pipe is drawn too.
        /// </summary>
        private void LayoutPictures()
        {
            int width = pictureBox2.Visible ? (ClientSize.Width - 12) / 2 : ClientSize.Width - 8;
            pictureBox1.Width = Math.Max(width, 1);
            pictureBox2.Left = pictureBox1.Right + 4;
            pictureBox2.Width = Math.Max(width, 1);
        }

        private void CScanControls_Resize(object sender, EventArgs e)
        {
            LayoutPictures();
        }

        private void pictureBox2_Paint(object sender, PaintEventArgs e)
        {
            int size = Math.Min(pictureBox2.Width, pictureBox2.Height) - 2;
            if (size < 10)
            {
                return;
            }
            Graphics g = e.Graphics;
            Rectangle border = new Rectangle((pictureBox2.Width - size) / 2, (pictureBox2.Height - size) / 2, size, size);
            PointF centre = new PointF(border.X + size / 2f, border.Y + size / 2f);
            try
            {
                pipeDrawing.DrawPipe(ref g, border, centre);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enter in any box applies the settings (the box turns white again).
        /// </summary>
        private void textBoxApply_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ApplyAllSettingsAndRefreshCScan();
            }
        }

        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!resettingValues)
            {
                ApplyAllSettingsAndRefreshCScan();
            }
        }
    }
}
