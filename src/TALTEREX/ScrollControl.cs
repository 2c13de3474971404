/*
 * Wraps a trackbar in a user control with left and right step buttons, a text box for typing a
 * value, a title, a units label and a help button whose hover shows a text panel. The step buttons
 * and the Enter key in the text box both set trackBar1.Value in code and then raise this control's
 * own events, while dragging by the user is forwarded through OnScrollEvent and
 * OnScrollMouseUpEvent. Multipler links the two views: the text box shows the trackbar position
 * times Multipler. Holding a step button builds a ButtonRepeat around the same step method a
 * single click calls, and releasing it stops and disposes that repeater.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TALTEREX
{
    public partial class ScrollControl : UserControl
    {
        public delegate void LeftButtonClick(object sender, EventArgs e);
        public delegate void RightButtonClick(object sender, EventArgs e);
        public delegate void ScollTrackBar(object sender, EventArgs e);
        public delegate void ScrollMouseUp(object sender, EventArgs e);
        public delegate void TextBoxKeyUp(object sender, KeyEventArgs e);

        /// <summary>
        /// Scale between the trackbar's integer positions and the number shown in the text box;
        /// with 10, position 7 is shown as 70.
        /// </summary>
        public int Multipler = 1;
        public string ToopTipTextCustom = "No information";
        /// <summary>
        /// Read and written through DoChecks; when false, Enter in the text box skips parsing and
        /// clamping and only raises OnTextBoxKeyUp.
        /// </summary>
        private bool IndexLimitFlag = true;
        private bool Enable_TextBox = true;
        /// <summary>
        /// Last text accepted by the Enter handler; it is put back into the text box when that
        /// handler throws.
        /// </summary>
        public String PreviousTextInTextBox;
        public String text;
        public event ScollTrackBar OnScrollEvent;
        public event ScrollMouseUp OnScrollMouseUpEvent;
        public event LeftButtonClick OnLeftClickEvent;
        public event RightButtonClick OnRightClickEvent;
        public event TextBoxKeyUp OnTextBoxKeyUp;
        /// <summary>
        /// Scratch value for the step methods, holding the candidate position before it is clamped.
        /// </summary>
        private int TrackbarTemp;
        private int panelbutton2_OriginalPosition;
        private int scrollPanel_OriginalWidth;
        private int difference;
        private int hide_count;
        /// <summary>
        /// Typed value after clamping, scaled back by Multipler; set by the Enter handler and the
        /// Output setter, and not truncated the way the trackbar position is.
        /// </summary>
        private Double output = 0;
        private Double value;
        /// <summary>
        /// Repeater for the step button currently held down; replaced on each press and stopped and
        /// disposed on release.
        /// </summary>
        private ButtonRepeat RepeatTimer;

        public ScrollControl()
        {
            this.InitializeComponent();
            this.panelButton1.BackColor = this.BackColor;
            this.panelButton2.BackColor = this.BackColor;
            this.panelButton3.BackColor = this.BackColor;
            this.panelButton3.ImageLocation = "TALTEREX.Graphics_Embedded.QuestionMark.bmp";
            this.panelButton1.ImageLocation = "TALTEREX.Graphics_Embedded.LeftButton1.bmp";
            this.panelButton2.ImageLocation = "TALTEREX.Graphics_Embedded.RightButton1.bmp";
            // Adding this handler keeps OnScrollEvent non-null, so trackBar1_Scroll can raise it
            // without checking for subscribers.
            this.OnScrollEvent += new ScollTrackBar(this.trackBar_Scroll);
            // The text field has not been assigned yet, so this replaces the designer's
            // placeholder text, and the result becomes the first fallback for the Enter handler.
            textBoxApply1.Text = text;
            this.PreviousTextInTextBox = textBoxApply1.Text;
        }

        #region Properties
        public bool Show_TextBox
        {
            get { return textBoxApply1.Visible; }
            // Both branches place the right button 6 pixels left of the text box's left edge and
            // stretch the trackbar over the gap after the left button, less 12 pixels; only the
            // units label differs. With the designer layout, 116 - 6 - 24 puts panelButton2 at 86,
            // and 86 - 31 - 12 makes the trackbar 43 wide starting at 31.
            set
            {
                textBoxApply1.Visible = value;

                // Resizing to avoid space where text box used to be
                if (!value)
                {
                    panelbutton2_OriginalPosition = panelButton2.Left;
                    scrollPanel_OriginalWidth = trackBar1.Width;
                    difference = textBoxApply1.Left;
                    panelButton2.Left = textBoxApply1.Left - 6 - panelButton2.Width;
                    trackBar1.Width = panelButton2.Left - panelButton1.Right - 12;
                    trackBar1.Left = panelButton1.Right;
                    UnitLabel.Visible = false;
                    return;
                }

                if (hide_count == 0)
                {
                    panelbutton2_OriginalPosition = panelButton2.Left;
                    scrollPanel_OriginalWidth = trackBar1.Width;
                    hide_count++;
                }
                panelbutton2_OriginalPosition = panelButton2.Left;
                scrollPanel_OriginalWidth = trackBar1.Width;
                difference = textBoxApply1.Left;
                panelButton2.Left = textBoxApply1.Left - 6 - panelButton2.Width;
                trackBar1.Width = panelButton2.Left - panelButton1.Right - 12;
                trackBar1.Left = panelButton1.Right;
                UnitLabel.Visible = true;
            }
        }
        /// <summary>
        /// The click handlers read this property, so changing it also swaps which step button
        /// raises the value.
        /// </summary>
        public RightToLeft Scroll_RightToLeft
        {
            get { return trackBar1.RightToLeft; }
            set { trackBar1.RightToLeft = value; }
        }
        public String ToopTipText
        {
            get { return ToopTipTextCustom; }
            set { ToopTipTextCustom = value; }
        }
        public Double Output
        {
            get { return output; }
            set { output = value; }
        }
        public bool DoChecks
        {
            get { return IndexLimitFlag; }
            set { IndexLimitFlag = value; }
        }
        public bool EnableTextBox
        {
            get { return Enable_TextBox; }
            set 
            { 
                textBoxApply1.Enabled = value;
                Enable_TextBox = value;
            }
        }
        public string Title
        {
            get { return TitleText.Text; }
            set { TitleText.Text = value; }
        }
        public string Units
        {
            get { return UnitLabel.Text; }
            set { UnitLabel.Text = value; }
        }
        public int Scroll_Maximum
        {
            get { return trackBar1.Maximum; }
            set { trackBar1.Maximum = value; }
        }
        /// <summary>
        /// TrackBar rejects values outside Minimum..Maximum with an ArgumentOutOfRangeException, so
        /// set the range first.
        /// </summary>
        public int Scroll_Value
        {
            get { return trackBar1.Value; }
            set { trackBar1.Value = value; }
        }
        public int Scroll_Minimum
        {
            get { return trackBar1.Minimum; }
            set { trackBar1.Minimum = value; }
        }
        public int Scroll_TickFrequency
        {
            get { return trackBar1.TickFrequency; }
            set { trackBar1.TickFrequency = value; }
        }
        public int Scroll_SmallChange
        {
            get { return trackBar1.SmallChange; }
            set { trackBar1.SmallChange = value; }
        }
        public int Scroll_LargeChange
        {
            get { return trackBar1.LargeChange; }
            set { trackBar1.LargeChange = value; }
        }
        /// <summary>
        /// Same field as the public Multipler; changing it does not rescale the text already shown.
        /// </summary>
        public int Scroll_Multiplier
        {
            get { return Multipler; }
            set { Multipler = value; }
        }
        public string TextBoxText
        {
            get { return textBoxApply1.Text; }
            set { textBoxApply1.Text = value; }
        }
        #endregion Properties

        /*******************   TrackBar   *******************/
        private void OnRightButtonClick(object sender, EventArgs e)
        { 
            // Any RightToLeft value other than No, Inherit included, swaps the roles so this
            // button lowers the value.
            if (trackBar1.RightToLeft == RightToLeft.No)
            {
                RightMovment();
            }
            else
            {
                LeftMovment();
            }
        }
        private void OnLeftButtonClick(object sender, EventArgs e)
        { 
            if (trackBar1.RightToLeft == RightToLeft.No)
            {
                LeftMovment();
            }
            else
            {
                RightMovment();
            }
        }
        private void RightMovment()
        {
            // Steps by SmallChange and clamps at Maximum: value 9, SmallChange 2 and Maximum 10
            // give 11, which is not below 10, so the value becomes 10. Setting Value in code does
            // not raise the trackbar's Scroll event, so listeners learn of the step through
            // OnLeftClickEvent or OnRightClickEvent.
            TrackbarTemp = trackBar1.Value + trackBar1.SmallChange;

            if (TrackbarTemp < trackBar1.Maximum)
            {
                trackBar1.Value = TrackbarTemp;
            }
            else
            {
                trackBar1.Value = trackBar1.Maximum;
            }
        }
        private void LeftMovment()
        {
            // Mirror of RightMovment, clamping at Minimum instead.
            TrackbarTemp = trackBar1.Value - trackBar1.SmallChange;

            if (TrackbarTemp > trackBar1.Minimum)
            {
                trackBar1.Value = TrackbarTemp;
            }
            else
            {
                trackBar1.Value = trackBar1.Minimum;
            }
        }
        private void trackBar_Scroll(object sender, EventArgs e)
        {
        }
        private void ScrollControl_Resize(object sender, EventArgs e)
        {
            // The trackbar is anchored on both sides and stretches with the control; this keeps
            // the right button against its right edge after each resize.
            panelButton2.Left = trackBar1.Right;
        }
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            OnScrollEvent(sender, e);
        }
        private void panelButton2_Load_1(object sender, EventArgs e)
        {

        }
        private void panelButton2_Load(object sender, EventArgs e)
        {

        }
        private void panelButton1_MouseClick(object sender, MouseEventArgs e)
        {

        }
        private void panelButton1_MouseDown(object sender, MouseEventArgs e)
        {
            // Any repeater left from an earlier press is disposed before a new one is made.
            if (RepeatTimer != null)
            {
                RepeatTimer.Dispose();
            }

            // The step method goes into the parent form's ButtonRepeat slot, which the right
            // button and every other ScrollControl also write, so the latest press decides what
            // that slot holds.
            Program.ParentForm.ButtonRepeat = new MDIParent1.ButtonRepeatDelegate(LeftButtonEvent);
            RepeatTimer = new ButtonRepeat(Program.ParentForm.ButtonRepeat, 100, 10);
            RepeatTimer.Start();
        }
        private void panelButton1_OnButtonClickEvent(object sender, EventArgs e)
        {
            // A single click takes one step through LeftButtonEvent, the same method stored for
            // the repeater.
            LeftButtonEvent();
        }
        private void panelButton1_MouseUp(object sender, MouseEventArgs e)
        {
            if (RepeatTimer != null)
            {
                // The field keeps the disposed object until the next press replaces it.
                RepeatTimer.Stop();
                RepeatTimer.Dispose();
            }
        }
        /// <summary>
        /// Moves the trackbar first and then raises OnLeftClickEvent with null arguments, so
        /// handlers see the new position; the event must have a subscriber before any press,
        /// because it is raised without a null check.
        /// </summary>
        public void LeftButtonEvent()
        {
            OnLeftButtonClick(this, null);
            OnLeftClickEvent(this, null);
        }
        public virtual void textBoxApply1_KeyUp(object sender, KeyEventArgs e) // save settings from textbox to trackbar
        {
            // Only Enter commits; other keys leave the trackbar untouched.
            if (e.KeyCode == Keys.Enter) // change by button is to use enter
            {
                try
                {
                    if (IndexLimitFlag == true)
                    {
                        // Convert.ToSingle parses with the current culture and throws on text it
                        // cannot read, which lands in the catch below.
                        value = Convert.ToSingle(textBoxApply1.Text);

                        // Typed text is divided by Multipler, clamped to the trackbar range and
                        // truncated to an int. With Multipler 10 and range 0..50, typing 123 gives
                        // 12.3, position 12, text 120 and Output about 123; typing 900 gives 90,
                        // clamped to 50, text 500.
                        value = value / Multipler;
                        if (value > trackBar1.Maximum)
                        {
                            value = trackBar1.Maximum;
                        }
                        if (value < trackBar1.Minimum)
                        {
                            value = trackBar1.Minimum;
                        }
                        trackBar1.Value = (int)value;
                        // update the text box to be the adjusted value
                        textBoxApply1.Text = (trackBar1.Value * Multipler).ToString();
                        PreviousTextInTextBox = (trackBar1.Value * Multipler).ToString();
                        // Output uses the clamped value before truncation, so it can differ from
                        // the text shown, as with 123 against 120.
                        output = value * Multipler;
                    }
                    // Raised whether or not DoChecks is on. With no subscriber this call throws
                    // and the catch restores PreviousTextInTextBox, which the checked path has
                    // already set to the adjusted text.
                    OnTextBoxKeyUp(sender, e);  // so if else cases can be added in subclasses.
                }
                catch (Exception)
                {
                    textBoxApply1.Text = this.PreviousTextInTextBox;  // return to prior value instead of error
                }

            }

        }
        private void TitleBox_BackColorChanged(object sender, EventArgs e)
        {
            // Forces the step buttons to repaint after the surrounding box changes color.
            this.panelButton1.Invalidate();
            this.panelButton2.Invalidate();
        }
        private void trackBar1_MouseUp(object sender, MouseEventArgs e)
        {
            // Subscribers are optional here, and any exception from them is swallowed so it does
            // not leave the mouse-up handler.
            try
            {
                if (OnScrollMouseUpEvent != null)
                {
                    OnScrollMouseUpEvent(sender, e);
                }
            } 
            catch (Exception)
            {
            }
        }
        private void TitleBox_EnabledChanged(object sender, EventArgs e)
        {
        }
        private void ScrollControl_EnabledChanged(object sender, EventArgs e)
        {
            // A disabled control hides the step buttons outright rather than greying them, and
            // dims the title.
            if (Enabled == true)
            {
                panelButton1.Visible = true;
                panelButton2.Visible = true;
                TitleText.ForeColor = SystemColors.ControlText;
            }
            else
            {
                panelButton1.Visible = false;
                panelButton2.Visible = false;
                TitleText.ForeColor = SystemColors.ControlLight;
            }
        }
        private void TitleBox_Enter(object sender, EventArgs e)
        {
        }
        private void panelButton2_MouseDown(object sender, MouseEventArgs e)
        {
            if (RepeatTimer != null)
            {
                RepeatTimer.Dispose();
            }

            Program.ParentForm.ButtonRepeat = new MDIParent1.ButtonRepeatDelegate(RightButtonEvent);
            RepeatTimer = new ButtonRepeat(Program.ParentForm.ButtonRepeat, 100, 10);
            RepeatTimer.Start();
        }
        private void panelButton2_OnButtonClickEvent(object sender, EventArgs e)
        {
            RightButtonEvent();
        }
        private void panelButton2_MouseUp(object sender, MouseEventArgs e)
        {
            if (RepeatTimer != null)
            {
                RepeatTimer.Stop();
                RepeatTimer.Dispose();
            }
        }
        public void RightButtonEvent()
        {
            // Moves the trackbar 
            OnRightButtonClick(this, null);
            // Raised after the trackbar has moved and without a null check, so it needs a
            // subscriber before any press.
            OnRightClickEvent(this, null);
        }
        private void panelButton3_MouseEnter(object sender, EventArgs e)
        {

        }
        private void panelButton3_MouseLeave(object sender, EventArgs e)
        {

        }
        private void panelButton3_Load(object sender, EventArgs e)
        {

        }
        private void panelButton3_MouseDown(object sender, MouseEventArgs e)
        {

        }
        private void panelButton3_MouseEnter_1(object sender, EventArgs e)
        {

        }
        private void panelButton3_OnButtonEnter(object sender, EventArgs e)
        {

        }
        private void panelButton3_OnButtonLeave(object sender, EventArgs e)
        {
            // Leaving the help button hides the panel that hovering showed.
            panel1.Hide();
        }
        private void panelButton3_OnButtonHover(object sender, EventArgs e)
        {
            // Empty tooltip text keeps the panel hidden; otherwise the text is copied into the
            // panel's text box on each hover.
            if (ToopTipTextCustom.Length > 0)
            {
                textBox1.Text = ToopTipTextCustom;
                panel1.Show();
            }
        }
        private void panelButton1_Load(object sender, EventArgs e)
        {

        }
    }
}
