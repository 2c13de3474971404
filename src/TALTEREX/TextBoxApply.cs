using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace TALTEREX {
    /// <summary>
    /// Text box that lets the user know when a change hasn't been applied yet.
    /// White = input has been applied
    /// Red = input hasn't been applied yet
    /// </summary>
    public class TextBoxApply : System.Windows.Forms.TextBox {

        /// <summary>
        /// Holds one space until InitialString is assigned.
        /// </summary>
        private string initialString = " ";
        public double Output;
        private string previousText;//stores text in TextBox to save reading/writing from the control
        /// <summary>
        /// When false, the box stays white whatever key is released.
        /// </summary>
        private bool showRed = true;
        public bool ABS = true;

        /// <summary>
        /// initial string
        /// </summary>
        /// 
        public string InitialString
        {
            get
            {
                return this.initialString;
            }
            set
            {
                this.initialString = value;
                // Assigning also replaces the visible text and previousText, discarding any edit
                // not yet applied.
                this.Text = this.initialString;
                this.previousText = this.initialString;
            }
        }
        /// <summary>
        /// Show red initially
        /// </summary>
        public bool ShowRedBeforeEnter
        {
            get
            {
                return this.showRed;
            }
            set
            {
                this.showRed = value;
            }
        }

        /// <summary> 
        /// Constructor.
        /// </summary>
        public TextBoxApply() {

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TextBoxApply
            // 
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextBoxApply_KeyUp);
            this.ResumeLayout(false);
        }
        #endregion 

        #region Methods and Events

        /// <summary>
        /// React to a key being released: white once Enter is pressed, otherwise red to indicate it's not applied
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBoxApply_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter marks the input as applied. Any other released key, including arrows or
            // Shift, turns the box red when ShowRedBeforeEnter is true.
            if (e.KeyCode == Keys.Enter) {
                this.BackColor = System.Drawing.Color.White;
            } else
            {
                if (this.ShowRedBeforeEnter) this.BackColor = System.Drawing.Color.Red;
                else this.BackColor = System.Drawing.Color.White;
            }
        }

        #endregion

    }
}
