namespace TALTEREX {
    using System;
    
    public partial class DirectionControl : System.Windows.Forms.UserControl {
        
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.panel9 = new System.Windows.Forms.Panel();
            this.numericUpDown4 = new System.Windows.Forms.NumericUpDown();
            this.label32 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            
            // panel9
            this.panel9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panel9.Controls.Add(this.numericUpDown4);
            this.panel9.Controls.Add(this.label32);
            this.panel9.Location = new System.Drawing.Point(3, 3);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(72, 84);
            this.panel9.TabIndex = 21;
            
            // numericUpDown4
            this.numericUpDown4.Location = new System.Drawing.Point(3, 21);
            this.numericUpDown4.Maximum = new decimal(new int[] {
                        359,
                        0,
                        0,
                        0});
            this.numericUpDown4.Name = "numericUpDown4";
            this.numericUpDown4.Size = new System.Drawing.Size(65, 20);
            this.numericUpDown4.TabIndex = 14;
            this.numericUpDown4.ValueChanged += new System.EventHandler(this.numericUpDown4_ValueChanged);
            this.numericUpDown4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numericUpDown4_KeyUp);
            
            // label32
            this.label32.AutoSize = true;
            this.label32.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label32.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.label32.Location = new System.Drawing.Point(-1, 5);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(49, 13);
            this.label32.TabIndex = 13;
            this.label32.Text = "Direction";
            
            // pictureBox1
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Location = new System.Drawing.Point(81, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(101, 84);
            this.pictureBox1.TabIndex = 22;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            
            // DirectionControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel9);
            this.Name = "DirectionControl";
            this.Size = new System.Drawing.Size(187, 90);
            this.Load += new System.EventHandler(this.DirectionControl_Load);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        
        public delegate void DirectionChange(object sender, System.EventArgs e);
        
        public double CurrentDirection = 0;
        
        float ArrowRatio = 270.0f / 360.0f;
        
        float ArcRatio = 270.0f / 360.0f;
        
        float ODratio = 0.55f;
        
        float IDratio = 0.50f;
        
        private System.Drawing.Bitmap BMP_ArcAngle;
        
        private System.Drawing.Graphics g;
        
        private System.Drawing.Rectangle Border;
        
        private System.Drawing.PointF Centre;
        
        private System.Windows.Forms.Panel panel9;

        private System.Windows.Forms.NumericUpDown numericUpDown4;

        private System.Windows.Forms.Label label32;

        private System.Windows.Forms.PictureBox pictureBox1;
        
        public event DirectionChange DirectionChangeEvent;

        System.Drawing.Font fontToUseScale = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular);

        readonly System.Drawing.Pen Pen_Arrow = new System.Drawing.Pen(System.Drawing.Color.Red, 3f);

        readonly System.Drawing.Pen Pen_Arrow2 = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);
    }
}
