/*
 * Renders a pipe cross-section for a scan setup. It shows a ring sized by the pipe diameter, a
 * rotated picture placed on the ring's outer edge, a red arc for the scanned sweep, a radius
 * marking where the scan starts, and text giving the start and sweep angles. DrawPipe drives the
 * whole drawing from values read from Common, and the other methods are helpers it calls. Each
 * takes the target Graphics and a Border rectangle and scales its circles with GetPipe.
 */
namespace TALTEREX {
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class DrawRMSsetup {

        private Image SOLRITRA_ARC_Image;

        // Other functions
        public void DrawArcOnPipe(ref System.Drawing.Graphics g, System.Drawing.Rectangle Border, float StartAngle, float pipeRatio, System.Drawing.PointF Centre)
        {
            // Operator is fixed at 1 here, so the offset from Centre depends on pipeRatio alone.
            float Operator = 1;

            if (this.SOLRITRA_ARC_Image == null)
            {
                // Loaded on the first call only and reused afterwards.
                SOLRITRA_ARC_Image = EmbeddedResources.LoadImage("TALTEREX.Graphics.ARC_BackView_Small.jpg");
            }
         
            // Define the image rotation;
            g.TranslateTransform(Centre.X, Centre.Y);
            // The transforms apply in order: the origin moves to Centre, rotates by StartAngle + 5
            // degrees, then moves up along the rotated axis by the outer radius, so the image
            // centre lands on the ring at that angle. With a Border width of 84 and pipeRatio
            // 0.55, the move is 42 * 0.55 = 23.1 pixels.
            g.RotateTransform(StartAngle + 5f);
            g.TranslateTransform(0f, -(int)((float)Border.Width / 2f * Operator) * pipeRatio);
			
            // remember the last transform point is used
            g.DrawImage(SOLRITRA_ARC_Image, -Border.Width/2, -Border.Height/2, Border.Width, Border.Height);
            // Resets so that later drawing on g is neither rotated nor moved.
            g.ResetTransform();
        }
        
        // Draws the pipe
        
        public void DrawPipe(ref System.Drawing.Graphics g, System.Drawing.Rectangle Border, System.Drawing.PointF Centre)
        {                    
            // Every circle is scaled by the ratio of Common.PipeDiameter to
            // Utilities.InchesTomm(48), each passed through Utilities.ConvertMesurmentToMM first.
            float Operator = (float)Utilities.ConvertMesurmentToMM(Convert.ToDouble(Common.PipeDiameter), false) / (float)Utilities.ConvertMesurmentToMM(Convert.ToDouble(Utilities.InchesTomm(48)), false);
            float SweepAngle = (float)Common.PipeScanAngle;
         
            // based on the sizes clear the old stuff and draw a new image
            g.Clear(Color.White);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The image is drawn first, so the filled circles then cover the part of it inside the
            // outer ring. Arc_36_48_Offset is added to the image angle only, not to the arcs.
            DrawArcOnPipe(ref g, Border, (float)(Common.PipeStartScanAngle + Arc_36_48_Offset), this.ODratio * Operator, Centre);
            FillCircle(ref g, Border, Color.Black, this.ODratio * Operator);
            FillCircle(ref g, Border, Color.White, this.IDratio * Operator);

            //to draw the arrows on the circle
            RectangleF ArrowRectangle = this.GetPipe(Border, this.ODratio * Operator);

            PointF ArrowEnd = new PointF(Centre.X, Centre.Y - Border.Height / 2 + 2);
            // A fixed arrow at the top of the border, with its tail at Centre.
            DrawArrow(ref g, 45, 10, ArrowEnd, Centre, Pen_Arrow2);

            // A sweep below 1 degree is drawn, and reported in the text, as 1.
            if (SweepAngle < 1)
            {
                SweepAngle = 1;
            }

            // Subtracting 90 turns a start angle measured from the top into a GDI+ angle measured
            // from the right, so a start of 0 begins at the top and sweeps clockwise.
            DrawARC_Outline(ref g, Border, Color.Blue, this.TrackRatio * Operator, 1.0f, (float)Common.PipeStartScanAngle - 90, SweepAngle, Centre);
            DrawARC(ref g, Border, Color.Red, ODratio * Operator, PenWidth + 2.0f, (float)Common.PipeStartScanAngle -90, SweepAngle);

            // Writes out the pipe start angle, which must be written all the time in case the pipe is rotated.
            string Text = "Start angle:" + Common.CrLf + Math.Round((decimal)Common.PipeStartScanAngle, 0).ToString() + "°" + Common.CrLf + "Sweep angle:" + Common.CrLf + Math.Round((decimal)SweepAngle, 0).ToString() + "°";
            // The text block is written at the top-left corner of the drawing.
            g.DrawString(Text, this.fontToUseScale, Brushes.Black, new PointF(0, 0));
        }

        float ODratio = 0.55f;
        float IDratio = 0.5f;
        float TrackRatio = 0.85f;
        float PenWidth = 2;
        float Arc_36_48_Offset = 45;

        System.Drawing.Font fontToUseScale = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular);
        
        readonly Pen Pen_Arrow = new Pen(Color.Red, 3.0f);

        readonly Pen Pen_Arrow2 = new Pen(Color.Black, 1.0f);

        /// <summary>
        /// Draws the arc segment from StartAngle through SweepAngle on the circle given by
        /// GetPipe(Border, ratio).
        /// </summary>
        public void DrawARC(ref Graphics g, Rectangle Border, Color col, float ratio, float PenWidth, float StartAngle, float SweepAngle)
        {
            // Set up a circle around the object
            RectangleF ArcRect = GetPipe(Border, ratio);

            // DrawARC the Arc onto the graphics context.
            g.DrawArc(new Pen(col, PenWidth), ArcRect, StartAngle, SweepAngle);
        }

        /// <summary>
        /// Draws a red radius from Centre to the start of the arc on the ratio circle. Errors are
        /// shown in a message box rather than thrown.
        /// </summary>
        public void DrawARC_Outline(ref Graphics g, Rectangle Border, Color col, float ratio, float PenWidth, float StartAngle, float SweepAngle, PointF Centre)
        {
            try
            {
                // Set up a circle around the object
                RectangleF ArcRect = GetPipe(Border, ratio);

                GraphicsPath GP = new GraphicsPath();

                GP.AddArc(ArcRect, StartAngle, SweepAngle);

                PointF Z = GP.GetLastPoint();

                GP.ClearMarkers();
                // A 1-degree arc ending at StartAngle makes the last path point the arc's start
                // point, replacing the end point read above.
                GP.AddArc(ArcRect, StartAngle - 1, 1);
                Z = GP.GetLastPoint();

                g.DrawLine(Pen_Arrow, Centre, Z);
            }
            catch (Exception X)
            {
                MessageBox.Show(X.ToString());
            }
        }

        // Other functions
        public void DrawArrow(ref System.Drawing.Graphics g, int AngleDegrees, int ArrowLength, System.Drawing.PointF ArrowHead, System.Drawing.PointF ArrowEnd, System.Drawing.Pen Pen_Arrow)
        {
            // The first barb lies along AngleDegrees + 180 and the second along -AngleDegrees,
            // each subtracted from the head. For 45 and a length of 10, they end about 7.07 pixels
            // below the head, one on each side, making a head that points up.
            double AngleRadians = (double)(AngleDegrees + 180) / 180 * System.Math.PI;
            
            // Get a PointF;
            double Y = System.Math.Sin(AngleRadians) * ArrowLength;
            double X = System.Math.Cos(AngleRadians) * ArrowLength;
            PointF Pf = new PointF(ArrowHead.X - (float)X,
                ArrowHead.Y - (float)Y);
            PointF Pf2 = new PointF(ArrowHead.X, ArrowHead.Y);

            // Draw the line using the new pen.
            g.DrawLine(Pen_Arrow, Pf, Pf2);

            AngleRadians = -(AngleDegrees / 180d) * System.Math.PI;
            Y = System.Math.Sin(AngleRadians) * ArrowLength;
            X = System.Math.Cos(AngleRadians) * ArrowLength;
            Pf = new PointF(ArrowHead.X - (float)X,
                ArrowHead.Y - (float)Y);
            Pf2 = new PointF(ArrowHead.X, ArrowHead.Y);

            // Draw the line using the new pen.
            g.DrawLine(Pen_Arrow, Pf, Pf2);

            g.DrawLine(Pen_Arrow, ArrowHead, ArrowEnd);
        }

        // Other functions
        public void DrawCircle(ref System.Drawing.Graphics g, System.Drawing.Rectangle Border, System.Drawing.Color col, float ratio, float PenWidth)
        {
            // Set up a circle around the object
            System.Drawing.RectangleF ArcRect = this.GetPipe(Border, ratio);
         
            // Create pen.
            System.Drawing.Pen blackPen = new System.Drawing.Pen(col, PenWidth);

            // Draws an ellipse inside the pipe rectangle

            g.DrawEllipse(blackPen, ArcRect);
        }

        /// <summary>
        /// Returns a rectangle scaled by ratio and centred in Border; for example, Border
        /// (0,0,84,84) with ratio 0.55 gives X and Y 18.9 and a size of 46.2 by 46.2.
        /// </summary>
        public RectangleF GetPipe(Rectangle Border, float ratio)
        {
            float X = Border.X + Border.Width * (1-ratio) / 2;
            float Y = Border.Y + Border.Height * (1 - ratio) / 2;
            // Width * ratio
            return new RectangleF(X, Y, Border.Width * ratio, Border.Height*ratio);
        }

        /// <summary>
        /// Fills the circle given by GetPipe(Border, ratio) with col, using a new brush on each
        /// call.
        /// </summary>
        public void FillCircle(ref System.Drawing.Graphics g, System.Drawing.Rectangle Border, System.Drawing.Color col, float ratio)
        {
            // Set up a circle around the object
            System.Drawing.RectangleF ArcRect = this.GetPipe(Border, ratio);
            
            // Fills an ellipse inside the pipe rectangle
            g.FillEllipse(new System.Drawing.SolidBrush(col), ArcRect);
        }
}
}
