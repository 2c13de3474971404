/*
 * Hosts a VideoControl in a BaseChildForm child window and routes form-level events to it: the
 * form handle for ownership, key release to leave full screen, and closing to stop video and hide
 * the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TALTEREX
{
    public class VideoForm:BaseChildForm
    {
        private System.ComponentModel.IContainer components;
        public VideoControl videoControl1;

        public VideoForm()
        {
            InitializeComponent();
            // In the desktop start mode the form starts hidden.
            if (SoftwareMode.SOLRITRA_StartupMode == SOLRITRA_Mode.Desktop_Edition)
            {
                Visible = false;
            }
        }

        private void videoControl1_Load(object sender, EventArgs e)
        {
            // Gives the control this form's handle for dialog ownership and as the message drain.
            videoControl1.SetOwner(Handle);
            videoControl1.Parent = this;
        }

        private void VideoForm_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is set, so any key released on the form leaves full screen.
            videoControl1.FromFullScreen();
        }

        private void Button_Close_Form_Click(object sender, EventArgs e)
        {

            // While running, StartVideo takes its toggle-off branch and stops and releases the
            // graph; the form is then hidden rather than closed.
            if (videoControl1.videoRunning)
            {
                videoControl1.StartVideo();
            }
            this.Visible = false;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {

            videoControl1 = new VideoControl();

            SuspendLayout();
            // 
            // label_Title
            // 
            label_Title.Size = new System.Drawing.Size(283, 26);

            // 
            // Button_Close_Form
            // 
            Button_Close_Form.Location = new System.Drawing.Point(368, 9);
            Button_Close_Form.Click += Button_Close_Form_Click;
            // 
            // button_maximize
            // 
            button_maximize.Location = new System.Drawing.Point(341, 9);

            // 
            // panel1
            // 
            panel1.Size = new System.Drawing.Size(288, 26);

            // 
            // BorderBottomRight
            // 
            BorderBottomRight.Location = new System.Drawing.Point(375, 370);
            // 
            // videoControl1
            // 
            videoControl1.Anchor =
                       ((AnchorStyles.Top | AnchorStyles.Bottom)
                         | AnchorStyles.Left)
                        | AnchorStyles.Right;
            videoControl1.BackColor = System.Drawing.Color.Transparent;
            videoControl1.BackgroundImageLayout = ImageLayout.None;
            videoControl1.Location = new System.Drawing.Point(2, 29);
            videoControl1.Name = "videoControl1";
            videoControl1.Size = new System.Drawing.Size(391, 351);
            videoControl1.TabIndex = 2;
            videoControl1.Load += videoControl1_Load;
            // 
            // VideoForm
            // 
            BorderWidth = 2;
            ClientSize = new System.Drawing.Size(395, 388);
            Controls.Add(videoControl1);
            KeyPreview = true;


            MinimumSize = new System.Drawing.Size(189, 176);
            Name = "VideoForm";
            ShowCloseButton = true;
            ShowMaximizeButton = true;

            WindowRatio_HeightRatio = 0.2359249329758713;
            WindowRatio_LeftRatio = 0.014218009478672985;
            WindowRatio_TopRatio = 0.020107238605898123;
            WindowRatio_WidthRatio = 0.1791469194312796;

            KeyUp += VideoForm_KeyUp;
            Controls.SetChildIndex(BorderBottomRight, 0);
            Controls.SetChildIndex(panel1, 0);
            Controls.SetChildIndex(Button_Close_Form, 0);
            Controls.SetChildIndex(button_maximize, 0);
            Controls.SetChildIndex(label_Title, 0);
            Controls.SetChildIndex(videoControl1, 0);
            ResumeLayout(false);
        }

        


    }
}
