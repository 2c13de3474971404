namespace TALTEREX.Forms
{
    partial class DesktopSidebar
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SOLRITRAControlForm = new TALTEREX.Forms.SOLRITRA_Drive_Controller();
            this.SuspendLayout();
            // 
            // SOLRITRAControlForm
            // 
            this.SOLRITRAControlForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SOLRITRAControlForm.Location = new System.Drawing.Point(0, 0);
            this.SOLRITRAControlForm.Name = "SOLRITRAControlForm";
            this.SOLRITRAControlForm.Size = new System.Drawing.Size(224, 561);
            this.SOLRITRAControlForm.TabIndex = 0;
            // 
            // DesktopSidebar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(224, 561);
            this.Controls.Add(this.SOLRITRAControlForm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(240, 480);
            this.Name = "DesktopSidebar";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SOLRITRA Drive";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DesktopSidebar_FormClosing);
            this.Load += new System.EventHandler(this.DesktopSidebar_Load);
            this.ResumeLayout(false);

        }

        #endregion

        public TALTEREX.Forms.SOLRITRA_Drive_Controller SOLRITRAControlForm;
    }
}
