/*
 * Offers four radio buttons for the directions 0, 90, 180 and 270 and keeps the chosen one in
 * CurrentDirection. Each button's CheckedChanged handler acts only when its own button becomes
 * checked: it sets CurrentDirection and raises DirectionChangeEvent. One selection therefore
 * raises the event once, even though the button being unchecked also fires CheckedChanged.
 * UpdateAngle sets the buttons from code and so goes through the same handlers, and
 * OnlyArcDirections limits the choice to 0 and 180.
 */
namespace TALTEREX {
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// This control is a set of buttons for selecting directions
    /// </summary>
    public partial class Direction_NSEW {
        
        public Direction_NSEW() {
            
            //This call is required by the Windows Form Designer.
            this.InitializeComponent();

            //The Event Handlers to direction change event; 
            this.DirectionChangeEvent += new DirectionChange(this.DirectionHasChanged);

            //Add any initialization after the InitializeComponent() call
        }

        private void DirectionHasChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// SetArc controls which buttons are enabled.
        /// When set, only the 0 and 180 directions can be chosen.
        /// </summary>
        /// <param name="SetArc"></param>
        public void OnlyArcDirections(bool SetArc)
        {
            // Disabling a button does not change its Checked state, so a 90 or 270 chosen earlier
            // stays checked.
            if (SetArc == true)
            {
                radioButton10.Enabled = false;
                radioButton12.Enabled = false;
            }
            else
            {
                radioButton10.Enabled = true;
                radioButton12.Enabled = true;
            }
        }

        private void radioButton9_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton9.Checked == true)
            {
                this.CurrentDirection = 0;
                // Subscribers receive null EventArgs and read CurrentDirection from the sender.
                DirectionChangeEvent.Invoke(this, null);
            }
        }

        private void radioButton10_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton10.Checked == true)
            {
                this.CurrentDirection = 90;
                DirectionChangeEvent.Invoke(this, null);
            }
        }

        private void radioButton11_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton11.Checked == true)
            {
                this.CurrentDirection = 180;
                DirectionChangeEvent.Invoke(this, null);
            }
        }

        private void radioButton12_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton12.Checked == true)
            {
                this.CurrentDirection = 270;
                DirectionChangeEvent.Invoke(this, null);
            }
        }

        /// <summary>
        /// Checking a button fires its CheckedChanged, which updates CurrentDirection and raises
        /// DirectionChangeEvent; a button that is already checked fires nothing. 360 is treated as
        /// 0. Any other value unchecks all four buttons, and because the handlers act only on
        /// checking, CurrentDirection keeps its previous value.
        /// </summary>
        public void UpdateAngle(int NewAngle)
        {
            switch (NewAngle)
            {
                case 0:
                    radioButton9.Checked = true;
                    radioButton10.Checked = false;
                    radioButton11.Checked = false;
                    radioButton12.Checked = false;
                    break;

                case 90:
                    radioButton9.Checked = false;
                    radioButton10.Checked = true;
                    radioButton11.Checked = false;
                    radioButton12.Checked = false;
                    break;

                case 180:
                    radioButton9.Checked = false;
                    radioButton10.Checked = false;
                    radioButton11.Checked = true;
                    radioButton12.Checked = false;
                    break;

                case 270:
                    radioButton9.Checked = false;
                    radioButton10.Checked = false;
                    radioButton11.Checked = false;
                    radioButton12.Checked = true;
                    break;

                case 360:
                    radioButton9.Checked = true;
                    radioButton10.Checked = false;
                    radioButton11.Checked = false;
                    radioButton12.Checked = false;
                    break;

                default:
                    radioButton9.Checked = false;
                    radioButton10.Checked = false;
                    radioButton11.Checked = false;
                    radioButton12.Checked = false;
                    break;
            }

        }
}
}
