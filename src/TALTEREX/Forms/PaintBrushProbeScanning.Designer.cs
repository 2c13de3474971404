namespace TALTEREX.Forms
{
    partial class PaintBrushProbeScanning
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
            this.solriTra_Sweep_Controller1 = new TALTEREX.Forms.SolriTra_Sweep_Controller();
            this.SuspendLayout();
            // 
            // solriTra_Sweep_Controller1
            // 
            this.solriTra_Sweep_Controller1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.solriTra_Sweep_Controller1.Location = new System.Drawing.Point(0, 0);
            this.solriTra_Sweep_Controller1.Name = "solriTra_Sweep_Controller1";
            this.solriTra_Sweep_Controller1.Size = new System.Drawing.Size(784, 441);
            this.solriTra_Sweep_Controller1.TabIndex = 0;
            // 
            // PaintBrushProbeScanning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 441);
            this.Controls.Add(this.solriTra_Sweep_Controller1);
            this.MinimumSize = new System.Drawing.Size(640, 400);
            this.Name = "PaintBrushProbeScanning";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SOLRITRA Multichannel Probe";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PaintBrushProbeScanning_FormClosing);
            this.Load += new System.EventHandler(this.PaintBrushProbeScanning_Load);
            this.ResumeLayout(false);

        }

        #endregion

        public TALTEREX.Forms.SolriTra_Sweep_Controller solriTra_Sweep_Controller1;
    }
}
