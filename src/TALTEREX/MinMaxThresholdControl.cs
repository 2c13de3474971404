/*
 * A draggable minimum/maximum range bar: two narrow adjuster panels split the bar into a left
 * excluded zone, a middle included zone and a right excluded zone, with labels and text boxes
 * underneath that show the two limits. Positions are kept as fractions of the control width in
 * MinPercentage and MaxPercentage, and setAdjustLeft and setAdjustRight turn a pixel position into
 * a fraction and then into text. The text is a length scaled by RangeOfMeasurmentMax, or a
 * percentage when the current gate in Common.GateList is an amplitude gate. Dragging an adjuster
 * or pressing Enter in a text box moves the adjusters, and OnValueChangeCompleted is raised when
 * an edit finishes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace TALTEREX
{
    public partial class MinMaxThresholdControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Fraction of Width where the left adjuster's left edge sits; setAdjustLeft rewrites it,
        /// for example an adjuster at x=90 in a 300 pixel control gives 0.3.
        /// </summary>
        private double MinPercentage = 0.3;

        /// <summary>
        /// Setting this only stores the fraction; the adjuster moves on the next ResizeControl, and
        /// only if the minimum text box is empty.
        /// </summary>
        public double MinimumPercentage {
            get { return MinPercentage; }
            set { MinPercentage = value;  }
        }

        /// <summary>
        /// Fraction of Width for the right adjuster's left edge; setAdjustRight rewrites it and
        /// rounds values above 0.98 up to 1.
        /// </summary>
        private double MaxPercentage = 0.7;

        public double MaximumPercentage
        {
            get { return MaxPercentage; }
            set { MaxPercentage = value; }
        }

        /// <summary>
        /// Runtime width of both adjusters, which replaces the designer widths in the constructor;
        /// the clamping in setAdjustRight relies on both adjusters being this wide.
        /// </summary>
        private int PanelAdjustWidth = 5;

        /// <summary>
        /// Brushes and font reused on every paint: white for the zone caption and gray for its
        /// one-pixel shadow.
        /// </summary>
        private SolidBrush SldBrush = new SolidBrush(Color.White);
        SolidBrush SldBrushAlt = new SolidBrush(Color.Gray);
        Font PanelFont = new Font(FontFamily.GenericSansSerif, 7);
        /// <summary>
        /// Hold the per-call Graphics and gradient brush made in GradientFillRectangle, which
        /// disposes them in its finally block.
        /// </summary>
        Graphics g;
        LinearGradientBrush GradientBrush;

        /// <summary>
        /// Scratch values reused on each paint to avoid new allocations; PaintPanels sets panelRect
        /// before each fill.
        /// </summary>
        PointF TextPosition;
        Rectangle panelRect;

        /// <summary>
        /// Lower bound used when clamping typed values, and the substitute text when a typed
        /// minimum parses as negative.
        /// </summary>
        private double RangeOfMeasurmentMin = 1;

        public double SetRangeMin { 
            get {
                return RangeOfMeasurmentMin;
            } 

            set { 
                RangeOfMeasurmentMin = value; 
            } 
        }

        /// <summary>
        /// Value that corresponds to the full control width; every pixel-to-value conversion
        /// multiplies by it and every value-to-pixel conversion divides by it.
        /// </summary>
        private double RangeOfMeasurmentMax = 1;


        public double SetRangeMax
        {
            get
            {
                return RangeOfMeasurmentMax;
            }

            set
            {
                RangeOfMeasurmentMax = value;
            }
        }


        

        /// <summary>
        /// InitializeComponent must run first so the adjuster panels exist before their widths are
        /// narrowed.
        /// </summary>
        public MinMaxThresholdControl()
        {
            /// This call is required by the Windows.Forms Designer.
            InitializeComponent();
            
            if (!DesignMode)
            {
                panelAdjustLeft.Width = PanelAdjustWidth;
                panelAdjustRight.Width = PanelAdjustWidth;
            }
        }

        /// <summary>
        /// Pins the text row to the bottom across the full width, stretches the five bar panels to
        /// fill the height above it, then places the adjusters again. A limit already shown in a
        /// text box wins over the stored fraction, so a resize keeps the same value rather than the
        /// same proportion.
        /// </summary>
        public void ResizeControl()
        {
            panelText.Width = Width;
            panelText.Top = Height-panelText.Height;

            panelLeft.Top = 0;
            panelMiddle.Top = 0;
            panelRight.Top = 0;
            panelAdjustLeft.Top = 0;
            panelAdjustRight.Top = 0;
            panelLeft.Height = panelText.Top;
            panelMiddle.Height = panelText.Top;
            panelRight.Height = panelText.Top;
            panelAdjustLeft.Height = panelText.Top;
            panelAdjustRight.Height = panelText.Top;
            labelMinimum.Left = panelAdjustLeft.Left;
            labelMaximum.Left =  panelAdjustRight.Left;
            textBoxMinimum.Left = panelAdjustLeft.Left;
            textBoxMaximum.Left = panelAdjustRight.Left;

            // The text still carries its unit or percent suffix, so RemoveAlphaCharacters strips
            // it before conversion.
            if (textBoxMinimum.Text != "")
            {
                double TempPos = Convert.ToDouble(RemoveAlphaCharacters(textBoxMinimum.Text));
                // This maps the shown value back to pixels. For example, with a value of 50,
                // a range max of 100 and a width of 300, the x position is 150.
                setAdjustLeft((int)(TempPos / RangeOfMeasurmentMax * Width), true);
            }
            else {
                // With no text, the stored fraction is reused and false is passed, so the labels
                // are rebuilt from the text box contents, an empty box becoming "0", rather than
                // from the position.
                setAdjustLeft((int)(Width * MinimumPercentage), false);
            }

            if (textBoxMaximum.Text != "")
            {
                double TempPos = Convert.ToDouble(RemoveAlphaCharacters(textBoxMaximum.Text));
                // The extra pixel matches the offset SetNewMaximum uses when it turns a typed
                // value into a position.
                setAdjustRight((int)(TempPos / RangeOfMeasurmentMax * Width) + 1, true);
            }
            else {
                setAdjustRight((int)(Width * MaximumPercentage), false);
            }
        }

        /// <summary>
        /// Layout runs before base.OnResize, so Resize subscribers already see the adjusted child
        /// panels.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            ResizeControl();

            base.OnResize(e);
        }

        /// <summary>
        /// Rewrites both shown limits in the unit now chosen in Common.MeasurmentDisplayType, on
        /// the assumption that the text is still in the other unit. Each value has its suffix
        /// stripped, is rounded to two decimals, is converted by Utilities and gets the current
        /// unit string appended. For any other enum value the text is left stripped with no suffix.
        /// </summary>
        public void ChangeMeasurmentMetric()
        {
            textBoxMinimum.Text = RemoveAlphaCharacters(textBoxMinimum.Text);
            decimal TempMeasurementMin = Math.Round(Convert.ToDecimal(textBoxMinimum.Text), 2);

            textBoxMaximum.Text = RemoveAlphaCharacters(textBoxMaximum.Text);
            decimal TempMeasurementMax = Math.Round(Convert.ToDecimal(textBoxMaximum.Text), 2);

            switch (Common.MeasurmentDisplayType)
            {
                
                case Common.Measurment.Millimeters:
                    textBoxMinimum.Text = Utilities.InchesTomm(TempMeasurementMin).ToString() + " " + Common.MeasurmentCurrentString;
                    labelMinimum.Text = textBoxMinimum.Text;

                    textBoxMaximum.Text = Utilities.InchesTomm(TempMeasurementMax) + " " + Common.MeasurmentCurrentString;
                    labelMaximum.Text = textBoxMaximum.Text;
                    break;
                case Common.Measurment.Inches:
                    textBoxMinimum.Text = Utilities.mmToInches(TempMeasurementMin) + " " + Common.MeasurmentCurrentString;
                    labelMinimum.Text = textBoxMinimum.Text;

                    textBoxMaximum.Text = Utilities.mmToInches(TempMeasurementMax) + " " + Common.MeasurmentCurrentString;
                    labelMaximum.Text = textBoxMaximum.Text;

                    break;

            }



        }

        /// <summary>
        /// Clamps XPos in a fixed order: against the right adjuster first, then the left edge, then
        /// the control width. For example, with Width 300, the right adjuster at 200 and a left
        /// adjuster 5 wide, XPos 198 gives 203 &gt;= 200, so the left adjuster is placed at 195.
        /// The left and middle zones are then resized around it and the fraction is recomputed.
        /// With CorrectToActualValue true the texts are derived from the position; with false the
        /// typed text is kept and only normalised.
        /// </summary>
        public void setAdjustLeft(int XPos, bool CorrectToActualValue)
        {
            if (XPos + panelAdjustLeft.Width >= panelAdjustRight.Left)
            {
                panelAdjustLeft.Left = panelAdjustRight.Left - panelAdjustLeft.Width;
            }
            else if (XPos <= 0)
            {
                panelAdjustLeft.Left = 0;
            }
            else if (XPos + panelAdjustLeft.Width >= Width)
            {
                panelAdjustLeft.Left = Width - panelAdjustLeft.Width;
            }
            else
            {
                panelAdjustLeft.Left = XPos;
            }

            // The left zone always runs from x=0 up to the adjuster, and the middle zone fills the
            // gap up to the right adjuster.
            panelLeft.Left = 0;
            panelLeft.Width = panelAdjustLeft.Left;

            panelMiddle.Left = panelAdjustLeft.Right;
            panelMiddle.Width = panelAdjustRight.Left - panelMiddle.Left;

            MinimumPercentage = (double)panelAdjustLeft.Left / (double)Width;

            // Without a gate list the texts are left untouched and only the geometry and fraction
            // change.
            if (Common.GateList != null)
            {
                if (CorrectToActualValue == true)
                {
                    try
                    {
                        // The gate after the current C-scan layer decides the format: a
                        // measurement for non-amplitude gates, a percentage for amplitude gates.
                        if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType != GateType.Amplitude)
                        {
                            // Fraction times range, for example 0.3 x 100 gives 30.0, converted to
                            // inches when that unit is shown.
                            decimal TempMeasurement = Math.Round((decimal)(MinimumPercentage * RangeOfMeasurmentMax), 1);

                            switch (Common.MeasurmentDisplayType)
                            {
                                
                                case Common.Measurment.Millimeters:
                                    labelMinimum.Text = TempMeasurement + " " + Common.MeasurmentCurrentString;
                                    break;
                                case Common.Measurment.Inches:
                                    labelMinimum.Text = Utilities.mmToInches(TempMeasurement) + " " + Common.MeasurmentCurrentString;;
                                    break;

                            }

                            textBoxMinimum.Text = labelMinimum.Text;

                        }
                        else {
                            // Amplitude gates map the full width to 200 %, so a fraction of 0.3
                            // reads 60.0 %.
                            labelMinimum.Text = Math.Round((decimal)(MinimumPercentage * 200), 1) + " %";
                            textBoxMinimum.Text = labelMinimum.Text;
                        }
                    }
                    catch (Exception) {
                        // Any exception in the block above, such as one from the gate lookup,
                        // falls back to a plain millimetre reading.
                        labelMinimum.Text = Math.Round((decimal)(MinimumPercentage * RangeOfMeasurmentMax), 1) + " mm";
                        textBoxMinimum.Text = labelMinimum.Text; 
                    }
                }
                else {

                    // Keeps the typed value: the suffix is stripped, and the value is reformatted
                    // below with two decimals and the unit, or one decimal and %.
                    textBoxMinimum.Text = RemoveAlphaCharacters(textBoxMinimum.Text);

                    labelMinimum.Text = textBoxMinimum.Text;

                    if (Convert.ToDecimal(textBoxMinimum.Text) < 0)
                    {
                        labelMinimum.Text = RangeOfMeasurmentMin.ToString();
                        textBoxMinimum.Text = labelMinimum.Text;
                    }

                    // This lookup sits outside any try block, so an exception here reaches the
                    // caller.
                    if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType != GateType.Amplitude)
                    {
                        decimal TempMeasurement = Math.Round(Convert.ToDecimal(labelMinimum.Text), 2);
                        labelMinimum.Text = TempMeasurement + " " + Common.MeasurmentCurrentString;
                        textBoxMinimum.Text = labelMinimum.Text;
                    }
                    else
                    {
                        labelMinimum.Text = Math.Round(Convert.ToDecimal(labelMinimum.Text), 1) + " %";
                        textBoxMinimum.Text = labelMinimum.Text;
                    }
                        

                }
                // Moving the minimum can push into the maximum label, so both labels are
                // rechecked.
                CheckLabelText_Min_position();
                CheckLabelText_Max_position();
            }
        }

        /// <summary>
        /// Keeps the minimum label and text box left of their maximum counterparts: on overlap each
        /// is right-aligned against the maximum one, otherwise both sit under the left adjuster.
        /// </summary>
        public void CheckLabelText_Min_position() {
            if (panelAdjustLeft.Left + labelMinimum.Width > labelMaximum.Left)
            {
                labelMinimum.Left = labelMaximum.Left - labelMinimum.Width;

                textBoxMinimum.Left = textBoxMaximum.Left - textBoxMinimum.Width;
            }
            else
            {
                labelMinimum.Left = panelAdjustLeft.Left;
                textBoxMinimum.Left = labelMinimum.Left;
            }
        }

        /// <summary>
        /// Clamps in the order control width, left adjuster, left edge; the width bound uses the
        /// left adjuster's width, which equals this one's at runtime. After the right adjuster is
        /// placed, the middle zone fills up to it and the right zone fills from it to the control
        /// edge.
        /// </summary>
        public void setAdjustRight(int XPos, bool CorrectToActualValue)
        {

            if (XPos + panelAdjustRight.Width >= Width)
            {
                panelAdjustRight.Left = Width - panelAdjustLeft.Width;
            }
            else if (XPos <= panelAdjustLeft.Right)
            {
                panelAdjustRight.Left = panelAdjustLeft.Right;
            }
            else if (XPos <= 0)
            {
                panelAdjustRight.Left = 0;
            }
            else
            {
                panelAdjustRight.Left = XPos;
            }

            panelMiddle.Left = panelAdjustLeft.Right;
            panelMiddle.Width = panelAdjustRight.Left - panelMiddle.Left;

            panelRight.Left = panelAdjustRight.Right;
            panelRight.Width = Width - panelAdjustRight.Right;

            MaximumPercentage = (double)(panelAdjustRight.Left) / (double)(Width);

            // The adjuster's own width keeps it from reaching Width, so near-full positions snap
            // to 1. For example, x=295 in 300 pixels gives 0.983, which becomes 1 and reads as the
            // whole range.
            if (MaximumPercentage > 0.98) MaximumPercentage = 1;

            if (Common.GateList != null)
            {
                if (CorrectToActualValue == true)
                {
                    try
                    {

                        if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType != GateType.Amplitude)
                        {
                            decimal TempMeasurement = Math.Round((decimal)(MaximumPercentage * RangeOfMeasurmentMax), 1);

                            switch (Common.MeasurmentDisplayType)
                            {
                                
                                case Common.Measurment.Millimeters:
                                    labelMaximum.Text = TempMeasurement + " " + Common.MeasurmentCurrentString;
                                    break;
                                case Common.Measurment.Inches:
                                    labelMaximum.Text = Utilities.mmToInches(TempMeasurement) + " " + Common.MeasurmentCurrentString;
                                    break;

                            }
                                textBoxMaximum.Text = labelMaximum.Text;

                        }
                        else
                        {
                            // Same 200 % full-width scale as the minimum.
                            labelMaximum.Text = Math.Round((decimal)(MaximumPercentage * 200), 1) + " %";
                            textBoxMaximum.Text = Math.Round((decimal)(MaximumPercentage * 200), 1) + " %";
                        }
                    }
                    catch (Exception)
                    {
                        labelMaximum.Text = Math.Round((decimal)(MaximumPercentage * RangeOfMeasurmentMax), 1) + " mm";
                        textBoxMaximum.Text = Math.Round((decimal)(MaximumPercentage * RangeOfMeasurmentMax), 1) + " mm";

                    }
                }
                else
                {
                    // A typed value above the value at the adjuster's current position is replaced
                    // by RangeOfMeasurmentMax before formatting.
                    textBoxMaximum.Text = RemoveAlphaCharacters(textBoxMaximum.Text);

                    labelMaximum.Text = textBoxMaximum.Text;

                    if (Convert.ToDecimal(textBoxMaximum.Text) > (decimal)(MaximumPercentage * RangeOfMeasurmentMax))
                    {
                        labelMaximum.Text = RangeOfMeasurmentMax.ToString();
                        textBoxMaximum.Text = RangeOfMeasurmentMax.ToString(); 
                    }

                    if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType != GateType.Amplitude)
                    {
                        decimal TempMeasurement = Math.Round(Convert.ToDecimal(labelMaximum.Text), 2);
                        labelMaximum.Text = TempMeasurement + " " + Common.MeasurmentCurrentString;
                        textBoxMaximum.Text = labelMaximum.Text;
                    }
                    else
                    {
                        labelMaximum.Text = Math.Round(Convert.ToDecimal(labelMaximum.Text), 1) + " %";
                        textBoxMaximum.Text = Math.Round(Convert.ToDecimal(textBoxMaximum.Text), 1) + " %";
                    }
                }
  
                // Each check can move the other pair's label or text box, so a second pass settles
                // positions using the results of the first.
                CheckLabelText_Min_position();
                CheckLabelText_Max_position();

                CheckLabelText_Min_position();
                CheckLabelText_Max_position();
            }

        }

        /// <summary>
        /// Places the maximum label, then the maximum text box, in one of three cases. Against the
        /// right edge it is right-aligned. When it reaches the minimum one, the minimum is pulled
        /// back to end at the right adjuster if it extends past the left adjuster, and the maximum
        /// follows right after it. Otherwise it sits under the right adjuster and the minimum label
        /// returns under the left adjuster.
        /// </summary>
        public void CheckLabelText_Max_position() {
            if (panelAdjustRight.Left + labelMaximum.Width >= Width)
            {
                labelMaximum.Left = Width - labelMaximum.Width;
            }
            else if (panelAdjustRight.Left <= labelMinimum.Right)
            {
                if (labelMinimum.Right > panelAdjustLeft.Right) {
                    labelMinimum.Left = panelAdjustRight.Left - labelMinimum.Width;
                }
                labelMaximum.Left = labelMinimum.Right;
            }
            else
            {
                if (panelAdjustRight.Left + labelMaximum.Width >= Width)
                {
                    labelMaximum.Left = Width - labelMaximum.Width;
                }
                else {
                    labelMaximum.Left = panelAdjustRight.Left;
                }

                labelMinimum.Left = panelAdjustLeft.Left;

            }

            if (panelAdjustRight.Left + textBoxMaximum.Width >= Width)
            {
                textBoxMaximum.Left = Width - textBoxMaximum.Width;
            }
            else if (panelAdjustRight.Left <= textBoxMinimum.Right)
            {
                if (textBoxMinimum.Right > panelAdjustLeft.Right)
                {
                    textBoxMinimum.Left = panelAdjustRight.Left - textBoxMinimum.Width;
                }

                if (labelMaximum.Right > Width) {
                    labelMaximum.Left = Width - labelMaximum.Width;
                }

                textBoxMaximum.Left = textBoxMinimum.Right;
            }
            else
            {
                if (panelAdjustRight.Left + textBoxMaximum.Width >= Width)
                {
                    textBoxMaximum.Left = Width - textBoxMaximum.Width;
                }
                else
                {
                    textBoxMaximum.Left = panelAdjustRight.Left;
                }
            }

        }

        /// <summary>
        /// Only drags with the left button count. The position comes from the cursor in this
        /// control's coordinates, because the event's own coordinates are relative to the small
        /// adjuster panel. Hiding the text boxes leaves the labels, which update on every move,
        /// visible during the drag.
        /// </summary>
        private void panelAdjustLeft_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                textBoxMinimum.Visible = false;
                textBoxMaximum.Visible = false;
                setAdjustLeft(this.PointToClient(Cursor.Position).X, true);
            }
        }

        /// <summary>
        /// Same drag handling as the left adjuster, routed through setAdjustRight.
        /// </summary>
        private void panelAdjustRight_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                textBoxMinimum.Visible = false;
                textBoxMaximum.Visible = false;
                setAdjustRight(this.PointToClient(Cursor.Position).X, true);
            }
        }

        private void GradientFillRectangle(Control ctrl, Rectangle FillRect, Color ColourStart, Color ColourEnd, string str)
        {
            // Drawing goes directly to the panel's window, not the PaintEventArgs graphics, so
            // every panel is redrawn from any one panel's Paint. The Graphics and brush made here
            // are disposed after drawing.
            g = Graphics.FromHwndInternal(ctrl.Handle);

            try
            {
                // Centres the caption, for example a 40 pixel wide string in a 74 pixel panel
                // starts at x=17.
                TextPosition.X = (ctrl.Width / 2) - (g.MeasureString(str, PanelFont).Width / 2);
                TextPosition.Y = (ctrl.Height / 2) - (PanelFont.Height / 2)- 1;
                // An angle of 270 degrees runs the gradient vertically across the zone.
                GradientBrush = new LinearGradientBrush(FillRect, ColourStart, ColourEnd, 270.0F);
                g.FillRectangle(GradientBrush, 0, 0, FillRect.Width, FillRect.Height);
                // The gray copy one pixel down and right gives the white caption a shadow.
                g.DrawString(str, PanelFont, SldBrushAlt, TextPosition.X + 1, TextPosition.Y + 1, StringFormat.GenericDefault);
                g.DrawString(str, PanelFont, SldBrush, TextPosition.X, TextPosition.Y, StringFormat.GenericDefault);
            }
            catch (Exception)
            {

            }
            finally
            {
                if (GradientBrush != null) GradientBrush.Dispose();
                g.Dispose();
            }

        }

        /// <summary>
        /// Sizes each fill to its zone and draws the zone caption. A zone can shrink to zero width
        /// when an adjuster reaches an edge, and a LinearGradientBrush cannot be built from an
        /// empty rectangle, so each size is raised to at least 1.
        /// </summary>
        private void PaintPanels()
        {
            panelRect.Width = panelLeft.Width;
            panelRect.Height = panelLeft.Height;

            if (panelRect.Width <= 0) panelRect.Width = 1;
            if (panelRect.Height <= 0) panelRect.Height = 1;

            GradientFillRectangle(panelLeft, panelRect, Color.DarkRed, Color.Red, "Excluded");

            //panelMiddle
            panelRect.Width = panelMiddle.Width;
            panelRect.Height = panelMiddle.Height;

            if (panelRect.Width <= 0) panelRect.Width = 1;
            if (panelRect.Height <= 0) panelRect.Height = 1;

            GradientFillRectangle(panelMiddle, panelRect, Color.Green, Color.LawnGreen, "Included range");
           
            //panelRight
            panelRect.Width = panelRight.Width;
            panelRect.Height = panelRight.Height;

            if (panelRect.Width <= 0) panelRect.Width = 1;
            if (panelRect.Height <= 0) panelRect.Height = 1;

            GradientFillRectangle(panelRight, panelRect, Color.DarkRed, Color.Red, "Excluded");
           
        }

        /// <summary>
        /// Each zone's Paint repaints all three, so zones resized by a drag are redrawn together.
        /// </summary>
        private void panelLeft_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            PaintPanels();
        }

        private void panelMiddle_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            PaintPanels();
        }

        private void panelRight_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
 
            PaintPanels();

        }

        /// <summary>
        /// Ending a drag raises OnValueChangeCompleted, settles the label layout and shows the text
        /// boxes that the drag hid.
        /// </summary>
        private void panelAdjustRight_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            OnValueChangeCompleted.Invoke(new Object(), new EventArgs());
            CheckLabelText_Max_position();
            CheckLabelText_Min_position();
            textBoxMaximum.Visible = true;
            textBoxMinimum.Visible = true;


        }

        private void panelAdjustLeft_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            OnValueChangeCompleted.Invoke(new Object(), new EventArgs());
            CheckLabelText_Max_position();
            CheckLabelText_Min_position();
            textBoxMaximum.Visible = true;
            textBoxMinimum.Visible = true;
        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Event signature; the sender passed by this control is a new Object rather than the
        /// control itself.
        /// </summary>
        public delegate void ValueChange(object sender, EventArgs e);

        //event declaration
        public event ValueChange OnValueChangeEvent;
        /// <summary>
        /// Raised when a drag ends, when Enter is pressed in either text box, and from
        /// UpdateStatistics.
        /// </summary>
        public event ValueChange OnValueChangeCompleted;
    

        private void labelMinimum_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clicking clears the box so a new value can be typed; Enter then applies it.
        /// </summary>
        private void textBoxMaximum_Click(object sender, EventArgs e)
        {
            textBoxMaximum.Text = "";
        }

        /// <summary>
        /// First removes each run of three non-digits, such as a " mm" or " in" suffix, then drops
        /// anything other than digits and dots. For example, "12.5 mm" becomes "12.5", "60.0 %"
        /// becomes "60.0" and "-3" becomes "3". An empty result becomes "0", so callers always get
        /// text for numeric conversion.
        /// </summary>
        public string RemoveAlphaCharacters(string str)
        {
            Regex regTest = new System.Text.RegularExpressions.Regex(@"\D{3}");

            string strClean = regTest.Replace(str, string.Empty);

            strClean = System.Text.RegularExpressions.Regex.Replace(strClean, @"[^0-9.]", "");

            if (strClean == "") strClean = "0";

            return strClean;

        }

        /// <summary>
        /// Clamps to [RangeOfMeasurmentMin, RangeOfMeasurmentMax], for example 150 with a maximum
        /// of 100 returns "100"; Convert.ToSingle throws on text that is not a number.
        /// </summary>
        private string CheckLimitsOfEnteredMeasurment(string Measurment)
        {
            float TempMeasurment = Convert.ToSingle(Measurment);

            if (TempMeasurment > RangeOfMeasurmentMax) TempMeasurment = (float)RangeOfMeasurmentMax;
            if (TempMeasurment < RangeOfMeasurmentMin) TempMeasurment = (float)RangeOfMeasurmentMin;

            return TempMeasurment.ToString();
        }

        /// <summary>
        /// Float overload used by SetNewMinimum and SetNewMaximum.
        /// </summary>
        private string CheckLimitsOfEnteredMeasurment(float Measurment)
        {
           float TempMeasurment = Measurment;

            if (TempMeasurment > RangeOfMeasurmentMax) TempMeasurment = (float)RangeOfMeasurmentMax;
            if (TempMeasurment < RangeOfMeasurmentMin) TempMeasurment = (float)RangeOfMeasurmentMin;

            return TempMeasurment.ToString();
        }

        /// <summary>
        /// Only Enter applies the value; parse errors and exceptions from subscribers are
        /// swallowed, so bad input leaves the text as typed.
        /// </summary>
        private void textBoxMaximum_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    SetNewMaximum(Convert.ToSingle(RemoveAlphaCharacters(textBoxMaximum.Text)));
                    OnValueChangeCompleted.Invoke(new Object(), new EventArgs());
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The text is clamped, but the adjuster is placed from the unclamped value, and
        /// setAdjustRight then clamps the pixels. For example, 50 with a maximum of 100 and a width
        /// of 300 gives x=151. With a gate list, the true flag rewrites the text from the final
        /// position.
        /// </summary>
        public void SetNewMaximum(float Value)
        {
            try
            {
                textBoxMaximum.Text = CheckLimitsOfEnteredMeasurment(Value);
                setAdjustRight((int)(Convert.ToDouble(Value) / RangeOfMeasurmentMax * Width) + 1, true);
            }
            catch (Exception) { }
        }

        private void textBoxMinimum_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    SetNewMinimum(Convert.ToSingle(RemoveAlphaCharacters(textBoxMinimum.Text)));

                    OnValueChangeCompleted.Invoke(new Object(), new EventArgs());

                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Lets other code raise the completion event; any exception, including one from a handler,
        /// is swallowed.
        /// </summary>
        public void UpdateStatistics()
        {
            try
            {
                OnValueChangeCompleted.Invoke(new Object(), new EventArgs());
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Mirrors SetNewMaximum for the left adjuster, with the same one-pixel offset.
        /// </summary>
        public void SetNewMinimum(float Value)
        {
            try
            {
                textBoxMinimum.Text = CheckLimitsOfEnteredMeasurment(Value);
                setAdjustLeft((int)(Convert.ToDouble(Value) / RangeOfMeasurmentMax * Width) + 1, true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clearing on click matches the maximum box, but is wired to MouseClick rather than Click.
        /// </summary>
        private void textBoxMinimum_MouseClick(object sender, MouseEventArgs e)
        {
            textBoxMinimum.Text = "";
        }

        private void panelAdjustRight_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panelAdjustLeft_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
