/*
 * Lets the user pick a compass direction from 0 to 359 degrees, measured clockwise from the top,
 * by typing in the up-down box or by dragging with the left mouse button over the picture box, and
 * shows it as a dial. CurrentDirection is the shared state: mouse drags, the up-down's
 * ValueChanged and UpdateAngle all write it, and the parameterless DrawDirection reads it to
 * repaint a cached bitmap that becomes the picture box background. Changes that reach the
 * up-down's ValueChanged raise DirectionChangeEvent with null event args.
 */
namespace TALTEREX {
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    
    public partial class DirectionControl {
        
        public DirectionControl() {
            
            //This call is required by the Windows Form Designer.
            this.InitializeComponent();

            //The Event Handlers to direction change event; 
            this.DirectionChangeEvent += new DirectionChange(this.DirectionHasChanged);

            //Add any initialization after the InitializeComponent() call
        }

        private void DirectionHasChanged(object sender, EventArgs e)
        {

        }

        private void DirectionControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Paints the dial into g. It draws a black ring, a fixed reference line with a "0°" label
        /// at the top, and a thin arc from the top sweeping clockwise by CurrentDirection with a
        /// radius back to Centre. It then draws a red pointer at the chosen angle. Any exception is
        /// swallowed, so a failed draw leaves whatever was painted up to that point.
        /// </summary>
        public void DrawDirection(ref Graphics g, Rectangle Border, PointF Centre)
        {
            try
            {
                // based on the sizes clear the old stuff and draw a new image
                float Operator = 1.0f;

                // GDI+ measures angles clockwise from the right, so adding 270 turns a bearing
                // taken from the top into a drawing angle; for example 90 becomes 360, which
                // points right.
                float Angle = (float)CurrentDirection + 270;
                g.Clear(Color.White);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
         
                // The white inner circle is filled over the black one, leaving a ring between
                // IDratio and ODratio of the border width.
                FillCircle(ref g, Border, Color.Black, ODratio * Operator);
                FillCircle(ref g, Border, Color.White, (float)IDratio * Operator);

                //to draw the arrows on the circle
                RectangleF ArrowRectangle = this.GetPipe(Border, (float)ArrowRatio * Operator);
                // ArcRatio and ArrowRatio are equal, so the arc and the pointer tip lie on the
                // same circle, 0.75 of the border.
                RectangleF ArcRect = this.GetPipe(Border, (float)ArcRatio * Operator);
         
                // Draw arrow at top of the pipe
                PointF ArrowEnd = new PointF(Centre.X, Centre.Y - Border.Height / 2 + 2);

                // Add Circle Labels
                PointF TextLocation = ArrowEnd;
                TextLocation.X += 7;
                TextLocation.Y -= 4;
                g.DrawString("0°", this.fontToUseScale, Brushes.Black, TextLocation);
                // Fixed 0° reference: an arrow head at the top of the border with its shaft
                // running down to Centre.
                DrawArrow(ref g, -90, 10, ArrowEnd, Centre, Pen_Arrow2);

                GraphicsPath GP = new GraphicsPath();

                GP = new GraphicsPath();

                // Starts at -90 (the top) and sweeps clockwise by Angle - 270, which is
                // CurrentDirection; at 90 the arc runs from the top to the right-hand side.
                GP.AddArc(ArcRect, -90, Angle - 270);

                // The radius and pointer are drawn only when the arc actually added points to the
                // path.
                if (GP.PointCount > 0)
                {
                    PointF P = GP.GetLastPoint();
                    // The line from the arc's end to Centre makes DrawPath show the arc together
                    // with a radius at the chosen direction.
                    GP.AddLine(P, Centre);
                    g.DrawPath(this.Pen_Arrow2, GP);

                    GP.AddArc(ArrowRectangle, (float)(int)Angle, 1);

                    PointF Z = GP.GetLastPoint();

                    GP.ClearMarkers();
                    // Only the last point is used: an arc from (int)Angle - 1 sweeping 1 degree
                    // ends exactly at (int)Angle on the pointer circle, and that point becomes the
                    // arrow head Z.
                    GP.AddArc(ArrowRectangle, (float)((int)Angle - 1), 1);
                    Z = GP.GetLastPoint();

                    DrawArrow(ref g, (int)Angle, 6, Z, Centre, Pen_Arrow);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns a rectangle scaled by ratio and centred in Border; for example, Border
        /// (8,0,84,84) with ratio 0.75 gives X 18.5, Y 10.5 and a size of 63 by 63.
        /// </summary>
        public RectangleF GetPipe(Rectangle Border, float ratio)
        {
            float X = Border.X + Border.Width * (1-ratio) / 2;
            float Y = Border.Y + Border.Height * (1 - ratio) / 2;
            return new RectangleF(X, Y, Border.Width * ratio, Border.Height*ratio);
        }

        /// <summary>
        /// Draws an arrow with its head at ArrowHead and its tail at ArrowEnd. The two barbs, each
        /// ArrowLength pixels long, sit 45 degrees either side of the AngleDegrees direction and
        /// point back from the head. For AngleDegrees -90 (up on screen) and a length of 10, the
        /// barbs end about 7.07 pixels below the head, one on each side.
        /// </summary>
        public void DrawArrow(ref Graphics g, int AngleDegrees, int ArrowLength, PointF ArrowHead, PointF ArrowEnd, Pen Pen_Arrow)
        {
            // AngleDegrees + 315 is the same direction as AngleDegrees - 45; the second barb below
            // uses + 45.
            double AngleRadians = (double)(AngleDegrees + 180 + 135) / 180 * System.Math.PI;
            
            // Get a PointF;
            double Y = System.Math.Sin(AngleRadians) * ArrowLength;
            double X = System.Math.Cos(AngleRadians) * ArrowLength;
            PointF Pf = new PointF(ArrowHead.X - (float)X,
                ArrowHead.Y - (float)Y);
            PointF Pf2 = new PointF(ArrowHead.X, ArrowHead.Y);

            // Draw the line using the new pen.
            g.DrawLine(Pen_Arrow, Pf, Pf2);

            AngleRadians = (double)(AngleDegrees + 45) / 180 * System.Math.PI;
            Y = System.Math.Sin(AngleRadians) * ArrowLength;
            X = System.Math.Cos(AngleRadians) * ArrowLength;
            
            // This line is part of the arrow
            Pf = new PointF(ArrowHead.X - (float)X, ArrowHead.Y - (float)Y);
            Pf2 = new PointF(ArrowHead.X, ArrowHead.Y);
            g.DrawLine(Pen_Arrow, Pf, Pf2);
            
            // The tail
            g.DrawLine(Pen_Arrow, ArrowHead, ArrowEnd);
        }

        // Other functions
        public void DrawCircle(ref Graphics g, Rectangle Border, Color col, float ratio, float PenWidth)
        {
            // Set up a border around the object
            RectangleF ArcRect = this.GetPipe(Border, ratio);
       
            // Create pen.
            Pen blackPen = new Pen(col, PenWidth);

            // Draws an ellipse inside the pipe rectangle
            g.DrawEllipse(blackPen, ArcRect);
        }

        /// <summary>
        /// Fills the circle given by GetPipe(Border, ratio) with col, using a new brush on each
        /// call.
        /// </summary>
        public void FillCircle(ref Graphics g, Rectangle Border, Color col, float ratio)
        {
            // Set up a border around the object
            RectangleF ArcRect = this.GetPipe(Border, ratio);
            
            // Fills an ellipse inside the pipe rectangle
            g.FillEllipse(new SolidBrush(col), ArcRect);
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
        }

        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            DrawDirection();
        }

        /// <summary>
        /// Repaints the dial into BMP_ArcAngle, making a new bitmap when the picture box size
        /// differs, and sets that bitmap as the picture box background.
        /// </summary>
        private void DrawDirection()
        {
            if (this.BMP_ArcAngle == null)
            {
                this.BMP_ArcAngle = new System.Drawing.Bitmap(this.pictureBox1.Width, this.pictureBox1.Height);
            }

            if (this.BMP_ArcAngle.Width != this.pictureBox1.Width || this.BMP_ArcAngle.Height != this.pictureBox1.Height)
            {
                this.BMP_ArcAngle = new System.Drawing.Bitmap(this.pictureBox1.Width, this.pictureBox1.Height);
            }

            // Draw the width
            if (this.pictureBox1.Width < this.pictureBox1.Height)
            {
                this.Border = new Rectangle(0, (this.pictureBox1.Height - this.pictureBox1.Width) / 2, this.pictureBox1.Width, this.pictureBox1.Width);
            }
            else if (this.pictureBox1.Height < this.pictureBox1.Width)
            {
                // Border is the largest square centred in the picture box; for a 101 by 84 box the
                // height is the smaller side, giving Border (8,0,84,84).
                this.Border = new Rectangle((this.pictureBox1.Width - this.pictureBox1.Height) / 2, 0, this.pictureBox1.Height, this.pictureBox1.Height);
            }
            else
            {
                this.Border = new Rectangle(0, 0, this.pictureBox1.Width, this.pictureBox1.Height);
            }

            // Integer division applies, so a 101 by 84 box gives Centre (50, 42).
            this.Centre = new System.Drawing.PointF(this.pictureBox1.Width / 2, this.pictureBox1.Height / 2);
            
            // A Graphics is created for each repaint and disposed when drawing ends; the bitmap
            // itself stays as the background.
            this.g = Graphics.FromImage(this.BMP_ArcAngle);
            this.DrawDirection(ref g, Border, Centre);
            this.pictureBox1.BackgroundImage = this.BMP_ArcAngle;
            this.g.Dispose();
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Points exactly level with Centre, or exactly above or below it, are ignored and
                // leave the direction unchanged.
                if (e.Y - Centre.Y == 0)
                {
                    return;
                }
                else if (Centre.X - e.X == 0)
                {
                    return;
                }
                    
                // Atan2 of (Centre.X - e.X, Centre.Y - e.Y) gives minus the clockwise bearing from
                // the top. Negating it, then adding 360 to negatives, maps it to 0-360. Example: a
                // point 30 pixels left of and 30 below Centre gives Atan2(30, -30) = 135°, then
                // -135, then 225.
                double X1 = System.Math.Atan2(Centre.X - e.X, Centre.Y - e.Y);
                
                this.CurrentDirection = -1 * (X1 * 360 / (2 * System.Math.PI));
                if (this.CurrentDirection < 0) this.CurrentDirection = 360 + this.CurrentDirection;
                
                this.pictureBox1.Refresh();
                // The up-down shows the direction rounded to a whole degree.
                this.numericUpDown4.Text = Math.Round((decimal)this.CurrentDirection,0).ToString();
            }
        }

        private void numericUpDown4_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                this.CurrentDirection = Convert.ToInt32(numericUpDown4.Value);
            }
            catch(Exception X)
            {
            }

            this.DrawDirection();
            this.pictureBox1.Refresh();
            // Subscribers receive null EventArgs and must read CurrentDirection from the sender.
            DirectionChangeEvent.Invoke(this, null);
        }

        /// <summary>
        /// Sets the direction from code. Convert.ToInt32 rounds halves to even, so 44.5 gives 44
        /// and 45.5 gives 46. The rounded value must lie in the up-down's range of 0 to 359, or
        /// setting Value throws. A changed Value also fires numericUpDown4_ValueChanged, which
        /// redraws and raises DirectionChangeEvent.
        /// </summary>
        public void UpdateAngle(double Angle)
        {
            this.CurrentDirection = Convert.ToInt32(Angle);
            numericUpDown4.Value = Math.Round((decimal)this.CurrentDirection, 0);
            this.DrawDirection();
            this.pictureBox1.Refresh();
        }

        private void numericUpDown4_KeyUp(object sender, KeyEventArgs e)
        {
           
        }
}
}
