using System;
using System.Windows.Forms;
using System.Threading;

namespace TALTEREX {
    /// <summary>
    /// Helper class to allow a button to continuously repeat until the button is let go.
    /// </summary>
    class ButtonRepeat : IDisposable {

        /// <summary>
        /// Timer System.Windows.Forms.Timer
        /// </summary>
        System.Windows.Forms.Timer tim = new System.Windows.Forms.Timer();

        /// <summary>
        /// The Action to take periodically.
        /// </summary>
        MDIParent1.ButtonRepeatDelegate RepeatingFunction;
        int Minimum_Interval_in_ms = 10;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="FunctionToRepeat"></param>
        /// <param name="Interval_in_ms_Start">Time to start repeating</param>
        /// <param name="Interval_in_ms_Stop">Time to have iterated the period down to</param>
        public ButtonRepeat(System.Delegate FunctionToRepeat, int Interval_in_ms_Start, int Interval_in_ms_Stop) {
            try {
                // Stop is clamped to Start, so the period only ever shortens.
                if (Interval_in_ms_Stop > Interval_in_ms_Start) {
                    Interval_in_ms_Stop = Interval_in_ms_Start;
                }
                // Enabling the timer starts it here, so ticks begin without Start being called.
                tim.Enabled = true;
                // Must be positive; the Forms timer rejects 0, and the exception reaches the
                // message box below.
                tim.Interval = Interval_in_ms_Start;
                Minimum_Interval_in_ms = Interval_in_ms_Stop;
                tim.Tick += new EventHandler(tim_Tick);
                // Throws if the delegate is not a ButtonRepeatDelegate; the exception is caught
                // and shown below.
                this.RepeatingFunction = (MDIParent1.ButtonRepeatDelegate)FunctionToRepeat.Clone();
            } catch (Exception ex) {
                MessageBox.Show(ex.ToString());
            }
        }

        ~ButtonRepeat() {
            if (tim.Enabled) {
                tim.Enabled = false;
            }
            tim.Stop();
            tim.Dispose();
        }
        /// <summary>
        /// Begin the repetition.
        /// </summary>
        public void Start() {
            tim.Start();
        }
        /// <summary>
        /// Cease repeating.
        /// </summary>
        public void Stop() {
            tim.Enabled = false;
            tim.Stop();
        }

        /// <summary>
        /// Each time the tiomer reaches the termination of a period
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tim_Tick(object sender, EventArgs e) {
            // Shortens the period by 5 ms per tick; for example, going from 200 down to 50 takes
            // 30 ticks.
            if (tim.Interval > Minimum_Interval_in_ms) {
                tim.Interval = Math.Max(tim.Interval - 5, Minimum_Interval_in_ms);
            }
            // Runs on the UI thread, after the interval has changed.
            this.RepeatingFunction();
        }

        public void Dispose() {
            if (tim.Enabled) {
                tim.Enabled = false;
            }
            try {
                tim.Stop();
            } catch (Exception) {
            }
            tim.Dispose();
        } 
    }
}
