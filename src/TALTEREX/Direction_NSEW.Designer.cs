namespace TALTEREX {
    using System;
    
    public partial class Direction_NSEW : System.Windows.Forms.UserControl {
        
        private System.Windows.Forms.Panel panel6;
        
        private System.Windows.Forms.RadioButton radioButton12;
        
        private System.Windows.Forms.RadioButton radioButton11;
        
        private System.Windows.Forms.RadioButton radioButton10;
        
        private System.Windows.Forms.RadioButton radioButton9;
        
        public int CurrentDirection = 0;
        
        public event DirectionChange DirectionChangeEvent;
        
        private System.ComponentModel.IContainer components = null;
        
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            this.panel6 = new System.Windows.Forms.Panel();
            this.radioButton12 = new System.Windows.Forms.RadioButton();
            this.radioButton11 = new System.Windows.Forms.RadioButton();
            this.radioButton10 = new System.Windows.Forms.RadioButton();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.panel6.SuspendLayout();
            this.SuspendLayout();
            
            // panel6
            this.panel6.Controls.Add(this.radioButton12);
            this.panel6.Controls.Add(this.radioButton11);
            this.panel6.Controls.Add(this.radioButton10);
            this.panel6.Controls.Add(this.radioButton9);
            this.panel6.Location = new System.Drawing.Point(0, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(192, 29);
            this.panel6.TabIndex = 20;
            
            // radioButton12
            this.radioButton12.AutoSize = true;
            this.radioButton12.Location = new System.Drawing.Point(146, 3);
            this.radioButton12.Name = "radioButton12";
            this.radioButton12.Size = new System.Drawing.Size(43, 17);
            this.radioButton12.TabIndex = 3;
            this.radioButton12.Text = "270";
            this.radioButton12.UseVisualStyleBackColor = true;
            this.radioButton12.CheckedChanged += new System.EventHandler(this.radioButton12_CheckedChanged);
            
            // radioButton11
            this.radioButton11.AutoSize = true;
            this.radioButton11.Location = new System.Drawing.Point(93, 3);
            this.radioButton11.Name = "radioButton11";
            this.radioButton11.Size = new System.Drawing.Size(43, 17);
            this.radioButton11.TabIndex = 2;
            this.radioButton11.Text = "180";
            this.radioButton11.UseVisualStyleBackColor = true;
            this.radioButton11.CheckedChanged += new System.EventHandler(this.radioButton11_CheckedChanged);
            
            // radioButton10
            this.radioButton10.AutoSize = true;
            this.radioButton10.Location = new System.Drawing.Point(45, 3);
            this.radioButton10.Name = "radioButton10";
            this.radioButton10.Size = new System.Drawing.Size(37, 17);
            this.radioButton10.TabIndex = 1;
            this.radioButton10.Text = "90";
            this.radioButton10.UseVisualStyleBackColor = true;
            this.radioButton10.CheckedChanged += new System.EventHandler(this.radioButton10_CheckedChanged);
            
            // radioButton9
            this.radioButton9.AutoSize = true;
            this.radioButton9.Checked = true;
            this.radioButton9.Location = new System.Drawing.Point(3, 3);
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.Size = new System.Drawing.Size(31, 17);
            this.radioButton9.TabIndex = 0;
            this.radioButton9.TabStop = true;
            this.radioButton9.Text = "0";
            this.radioButton9.UseVisualStyleBackColor = true;
            this.radioButton9.CheckedChanged += new System.EventHandler(this.radioButton9_CheckedChanged);
            
            // Direction_NSEW
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel6);
            this.Name = "Direction_NSEW";
            this.Size = new System.Drawing.Size(190, 24);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.ResumeLayout(false);
        }
        public delegate void DirectionChange(object sender, System.EventArgs e);
    }
}
