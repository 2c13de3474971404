using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using TALTEREX;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;


namespace SOLRITRA
{
    public class joystickPanel : UserControl
    {
        public enum JoystickModeType { SingleAxis, DualAxis}
        public JoystickModeType JoystickMode = JoystickModeType.SingleAxis;

        public Point currentPosition;
        public bool inOuterRegion;
        public bool inDeadRegion;
        public bool inHorizontalDeadRegion;
        public bool inVerticalDeadRegion;
        float PanelWidth;
        float PanelHeight;
        Rectangle positionRect;
        int half_size_deadZone_Width;
        int half_size_deadZone_Height;
        Rectangle deadZoneRect;
        Point newPosition;
        public int InputRangeStart;
        public int InputRangeEnd = 200;
        Microsoft.DirectX.DirectInput.Device device;
        JoystickState state;
        bool JoystickRotateWhenNotDoingScan;

        int sizeMousePointer = 3;
        bool drawDeadZones = true;
        int deadZoneSize =6;
        public int DeadZoneSizeCentre
        {
            get { return deadZoneSize; }
            set
            {
                deadZoneSize = value;
                // Passing -sizeMousePointer puts the marker just off the top-left corner. The
                // redraw then refreshes the zones without a visible pointer at a new spot.
                joystickPanelDraw(-sizeMousePointer, -sizeMousePointer, false);
            }
        }
        int horizontalDeadZoneSize = 6;
        public int HorizontalDeadZoneSize
        {
            get { return horizontalDeadZoneSize; }
            set
            {
                horizontalDeadZoneSize = value;
                joystickPanelDraw(-sizeMousePointer, -sizeMousePointer, false);
            }
        }
        public bool DrawDeadZones
        {
            get { return drawDeadZones; }
            set
            {
                drawDeadZones = value;
                joystickPanelDraw(-sizeMousePointer, -sizeMousePointer, false);
            }
        }
        Pen deadZone = new Pen(Color.Red);
        public Color ZoneColours
        {
            get { return deadZone.Color; }
            set
            {
                deadZone.Color = value;
                // The hatch brush is rebuilt because a brush's colour cannot follow the pen colour
                // by itself.
                deadZoneBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, value, Color.Transparent);
                joystickPanelDraw(-sizeMousePointer, -sizeMousePointer, false);
            }
        }
        Brush deadZoneBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, Color.Red);

        Brush TopJoystickBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, 10, 100), Color.Green, Color.Red, 90.0f);
        Brush BottomJoystickBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, 10, 100), Color.Red, Color.Green, 90.0f);
        public int SizeMousePointer
        {
            get { return sizeMousePointer; }
            set { sizeMousePointer = value; }
        }
        object DrawLock = new object();
        public joystickPanel()
        {
            InitializeComponent();
            currentPosition.X = -sizeMousePointer;
            currentPosition.Y = -sizeMousePointer;
            Background = LoadImageFromManifest("TALTEREX.Graphics_Embedded.Joystick_background_5.png", ref IA_Background);
            Background_Dual = LoadImageFromManifest("TALTEREX.Graphics_Embedded.Joystick_background_Dual.png", ref IA_Background);
        }
        
        ///<summary>
		///					LoadImageFromManifest
		/// 
		/// This method loads the specified graphic image from the embedded resource
		/// in the executing assembly.
		///</summary>
		///<param name="ImageString">The string for the image file to load with all path
		/// location.</param>
		///<return>The loaded graphic.</return>
        Image Background;
        Image Background_Dual;
        ImageAttributes IA_Background;
		string[] files_Maximize;
		Stream stream_Maximize;
		public Image LoadImageFromManifest(string ImageString, ref ImageAttributes imgAtt)
		{
			imgAtt = new ImageAttributes();
			imgAtt.SetColorKey(Color.Black, Color.Black);
			Assembly assembly = Assembly.GetExecutingAssembly();
			files_Maximize = assembly.GetManifestResourceNames();
			stream_Maximize = assembly.GetManifestResourceStream(ImageString);
			return Image.FromStream(stream_Maximize);
		}
        public enum BarSide { Left, Right}
        public void redraw()
        {
            DrawDeadZones = true;
            joystickPanelDraw(currentPosition.X, currentPosition.Y, true);
        }
        /// <summary>
        /// This function is used to get from the coordinate of the current mouse pointer position with
        /// its x and y values to a value between 0 and 200, where the middle of the the control
        /// represents about 100 and the extremeties (left, top) represent 0 and (right, bottom)
        /// represents 200. 
        /// </summary>
        /// <param name="X">The current mouse pointer position within the x dimension.</param>
        /// <param name="Y">The current mouse pointer position within the y dimension.</param>
        /// <param name="thisPanel">The control that you are going to convert to its new values for x and
        /// y as explained above.</param>
        /// <returns>The new System.Drawing.Point.</returns>
        public Point joystickPanelConversion(int X, int Y, Control thisPanel)
        {
            try
            {
                PanelWidth = thisPanel.Width;
                PanelHeight = thisPanel.Height;
            }
            catch (Exception)
            {
                PanelWidth = 100.0F;
                PanelHeight = 100.0F;
            }
            Point newPoint = new Point();

            System.Drawing.Drawing2D.GraphicsPath dzTest = new System.Drawing.Drawing2D.GraphicsPath();
            Rectangle deadZ = joystickPanelCalculateDeadZone(thisPanel);
            dzTest.AddRectangle(deadZ);
            if (dzTest.IsVisible(X, Y))
            {
                inDeadRegion = true;
            }
            else
            {
                inDeadRegion = false;
            }
            // The horizontal and vertical band flags are only recomputed outside the centre
            // square. Inside it, they keep their last values.
            if (!inDeadRegion)
            {
                dzTest.Reset();
                Rectangle deadZHorizontal = joystickPanelCalculateHorizontalDeadZone(thisPanel);
                dzTest.AddRectangle(deadZHorizontal);
                if (dzTest.IsVisible(X, Y))
                {
                    inHorizontalDeadRegion = true;
                }
                else
                {
                    inHorizontalDeadRegion = false;
                }
                dzTest.Reset();
                Rectangle deadZVertical = joystickPanelCalculateVerticalDeadZone(thisPanel);
                dzTest.AddRectangle(deadZVertical);
                if (dzTest.IsVisible(X, Y))
                {
                    inVerticalDeadRegion = true;
                }
                else
                {
                    inVerticalDeadRegion = false;
                }
            }
            // Maps a panel pixel to the 0..200 axis scale, with left and top at 0 and the centre
            // near 100. X gets +1 and Y is inverted, so the top of the panel is 200. For example,
            // on a 344 wide panel, X=172 gives (-(344-172-172)/344)*200+100+1 = 101.
            newPoint.X = (int)((-((PanelWidth - X - PanelWidth / 2) / (PanelWidth)) * 200) + 100 + 1);
            newPoint.Y = (int)(((PanelHeight - Y - PanelHeight / 2) / (PanelHeight)) * 200 + 100);
            // Values within 3 of either end snap to 1 or 199. A pointer near the border then
            // reports full deflection, and the value never reaches 0 or 200.
            if (newPoint.Y >= 197)
            {
                newPoint.Y = 199;
            }
            if (newPoint.Y <= 3)
            {
                newPoint.Y = 1;
            }
            if (newPoint.X >= 197)
            {
                newPoint.X = 199;
            }
            if (newPoint.X <= 3)
            {
                newPoint.X = 1;
            }
            return newPoint;
        }
        public Point joystickPanelConversion_Dual(int X, int Y, Control thisPanel)
        {
            try
            {
                PanelWidth = thisPanel.Width;
                PanelHeight = thisPanel.Height;
            }
            catch (Exception)
            {
                PanelWidth = 100.0F;
                PanelHeight = 100.0F;
            }
            Point newPoint = new Point();

            System.Drawing.Drawing2D.GraphicsPath dzTest = new System.Drawing.Drawing2D.GraphicsPath();
            Rectangle deadZ = joystickPanelCalculateDeadZone(thisPanel);
            dzTest.AddRectangle(deadZ);
            if (dzTest.IsVisible(X, Y))
            {
                inDeadRegion = true;
            }
            else
            {
                inDeadRegion = false;
            }
            // Dual mode never updates inVerticalDeadRegion, so that flag keeps whatever the single
            // pad last set.
            if (!inDeadRegion)
            {
                dzTest.Reset();
                Rectangle deadZHorizontal = joystickPanelCalculateHorizontalDeadZone(thisPanel);
                dzTest.AddRectangle(deadZHorizontal);
                if (dzTest.IsVisible(X, Y))
                {
                    inHorizontalDeadRegion = true;
                }
                else
                {
                    inHorizontalDeadRegion = false;
                }
            }
            newPoint.X = (int)((-((PanelWidth - X - PanelWidth / 2) / (PanelWidth)) * 200) + 100 + 1);
            newPoint.Y = (int)(((PanelHeight - Y - PanelHeight / 2) / (PanelHeight)) * 200 + 100);
            // Dual mode clamps only to the 1..199 range and has no snap band near the ends, unlike
            // the single pad.
            if (newPoint.Y >= 199)
            {
                newPoint.Y = 199;
            }
            if (newPoint.Y <= 1)
            {
                newPoint.Y = 1;
            }
            if (newPoint.X >= 199)
            {
                newPoint.X = 199;
            }
            if (newPoint.X <= 1)
            {
                newPoint.X = 1;
            }
            return newPoint;
        }

        /// <summary>
        /// This function draws the marker for the pointer of the mouse which will be representing the 
        /// joystick position on screen.
        /// </summary>
        /// <param name="X">The current mouse pointer position within the x dimension.</param>
        /// <param name="Y">The current mouse pointer position within the y dimension.</param>
        /// <param name="thisPanel">The control that you are going to convert to its new values for x and
        /// y as explained above.</param>
        /// <param name="g">The graphics object with whic to use to draw the pointer marker.</param>
        public void joystickPanelDrawPosition(int X, int Y, Control thisPanel, Graphics g)
        {
            positionRect.X = X - sizeMousePointer;
            positionRect.Y = Y - sizeMousePointer;
            positionRect.Width = sizeMousePointer * 2;
            positionRect.Height = sizeMousePointer * 2;
            if (inVerticalDeadRegion)
            {
                g.FillEllipse(Brushes.Green, positionRect);
                return;
            }
            g.FillEllipse(Brushes.Red, positionRect);
        }
        /// <summary>
        /// This function creates the new joystick panel drawing for you and then it displays it on to the
        /// joystick control panel for you.
        /// </summary>
        public void joystickPanelRefresh()
        {
            DrawDeadZones = true;
            joystickPanelDraw(currentPosition.X, currentPosition.Y, true);
        }
        
        Point Joystick_DrawPointPosition = new Point(0,0);
        bool Joystick_DrawPoint = true;
        /// <summary>
        /// This function creates the new joystick panel drawing for you and then it displays it on to the
        /// joystick control panel for you with respect to the settings of deadZonesDraw and whether or not
        /// you want to draw the pointer.
        /// </summary>
        /// <param name="X">The current mouse pointer position within the x dimension.</param>
        /// <param name="Y">The current mouse pointer position within the y dimension.</param>
        /// <param name="drawPosition">Whether or not you want to draw the pointer marker.</param>
        public void joystickPanelDraw(int X, int Y, bool drawPosition)
        {
            // DrawLock serialises redraws. These can come from the UI thread and from setters
            // called while the joystick thread raises events.
            lock (DrawLock)
            {
                Joystick_DrawPointPosition.X = X;
                Joystick_DrawPointPosition.Y = Y;
                Joystick_DrawPoint = drawPosition;
                Bitmap b;
                if (JoystickMode == JoystickModeType.DualAxis)
                {
                    // A fresh bitmap is scaled to the current control size on each draw, so the
                    // overlay always matches the window after a resize.
                    b = new Bitmap(Background_Dual, new Size(Width, Height));
                }
                else
                {
                    b = new Bitmap(Background, new Size(Width, Height));
                }
                Graphics g = Graphics.FromImage(b);
                Graphics p = paintGraphics != null ? paintGraphics : CreateGraphics();
                if (JoystickMode == JoystickModeType.DualAxis)
                {
                    joystickPanelBar(this, g, Joystick_DrawPointPosition.X, BarSide.Left);
                    joystickPanelBar(this, g, Joystick_DrawPointPosition.Y, BarSide.Right);
                }
                else
                {
                    if (DrawDeadZones)
                    {
                        joystickPanelDeadZone(this, g);
                        joystickPanelHorizontalDeadZone(this, g);
                        joystickPanelVerticalDeadZone(this, g);
                    }
                    joystickPanelGridDraw(this, g);
                    
                    if (Joystick_DrawPoint)
                    {
                        joystickPanelDrawPosition(Joystick_DrawPointPosition.X, Joystick_DrawPointPosition.Y, this, g);
                    }
                    else
                    {
                        // When drawPosition is false, the marker stays at the last pressed
                        // position rather than following a hovering mouse.
                        joystickPanelDrawPosition(currentPosition.X, currentPosition.Y, this, g);
                    }
                }
                // Everything is composed off-screen and copied in one DrawImage, which avoids
                // flicker from drawing the layers straight onto the control.
                p.DrawImage(b, 0, 0);
                
                g.Dispose();
                if (p != paintGraphics) p.Dispose();
                b.Dispose();
            }
            
        }
        /// <summary>
        /// This function draws the grid on to the joystick control
        /// </summary>
        /// <param name="thisPanel">The control that you are going to convert to its new values for x and
        /// y as explained above.</param>
        /// <param name="g">This is the graphics buffer that you are going to draw your gridlines onto.</param>
        public void joystickPanelGridDraw(Control thisPanel, Graphics g)
        {
            int controlCentreHorizontal = 0;
            int controlCentreVertical = 0;

            controlCentre(thisPanel, ref controlCentreHorizontal, ref controlCentreVertical);
            Pen thePen = new Pen(Color.Black);
            
            g.DrawLine(thePen, 0, controlCentreVertical, thisPanel.Width, controlCentreVertical);
            g.DrawLine(thePen, controlCentreHorizontal, 0, controlCentreHorizontal, thisPanel.Height);
        }

        public void joystickPanelBar(Control thisPanel, Graphics g, float HeightPercent, BarSide Side)
        {
            int barWidthScale = 6;
            int extraLine = 10;
            // The 0..200 input is shifted to -100..100. Positive values draw a bar upward from the
            // middle, and negative values draw downward. For example, an input of 150 on a 272
            // high panel gives a 68 pixel bar above the centre line.
            HeightPercent = HeightPercent - 100;
            int BarStartHeight = 200;

            int BarStartWidthOnControl;
            if (Side == BarSide.Left)
            {
                BarStartWidthOnControl = (int)(thisPanel.Width / barWidthScale);
            }
            else
            {
                // The right bar starts at four sixths of the width, and the left bar starts at one
                // sixth.
                BarStartWidthOnControl = (int)(thisPanel.Width / barWidthScale * 4);
            }
            int BarStartHeightOnControl;
            int BarHeightScale;
            int BarWidthScale = (int)(thisPanel.Width / barWidthScale);
            if (HeightPercent >= 0)
            {
                BarStartHeightOnControl = thisPanel.Height / 2 - (int)((HeightPercent / BarStartHeight) * thisPanel.Height);
                BarHeightScale = Math.Abs(thisPanel.Height / 2 - BarStartHeightOnControl);
            }
            else
            {
                BarStartHeightOnControl = thisPanel.Height / 2;
                BarHeightScale = Math.Abs((int)((HeightPercent / BarStartHeight) * thisPanel.Height));
            }
            Rectangle barRectangte = new Rectangle(BarStartWidthOnControl, BarStartHeightOnControl, BarWidthScale, BarHeightScale);
            // A zero-sized rectangle would make the gradient brush constructor throw, so the fill
            // is skipped when the bar is at the centre.
            if (barRectangte.Height != 0 && barRectangte.Width != 0)
            {
                if (HeightPercent >= 0)
                {
                    TopJoystickBrush = new System.Drawing.Drawing2D.LinearGradientBrush(barRectangte, Color.White, Color.Purple, 90.0f);
                    g.FillRectangle(TopJoystickBrush, barRectangte);
                    g.DrawLine(Pens.Black, new Point(barRectangte.X - extraLine, barRectangte.Y), new Point(barRectangte.X + barRectangte.Width + extraLine, barRectangte.Y));
                }
                else
                {
                    BottomJoystickBrush = new System.Drawing.Drawing2D.LinearGradientBrush(barRectangte, Color.Purple, Color.White, 90.0f);
                    g.FillRectangle(BottomJoystickBrush, barRectangte);
                    g.DrawLine(Pens.Black, new Point(barRectangte.X - extraLine, barRectangte.Y + barRectangte.Height), new Point(barRectangte.X + barRectangte.Width + extraLine, barRectangte.Y + barRectangte.Height));
                }
            }
            g.DrawRectangle(deadZone, barRectangte);
            // The centre line and the bar's outline are drawn even when the bar is empty, so the
            // track stays visible.
            g.DrawLine(Pens.Black, new Point(0, (int)(this.Height/2)), new Point(this.Width, (int)(this.Height/2)));
            g.DrawRectangle(Pens.Black, new Rectangle(barRectangte.X, 0, barRectangte.Width, this.Height));
            
        }
        /// <summary>
        /// This function gets the centre point of the control that you want and places it in the two 
        /// variables that you provide it with.
        /// </summary>
        /// <param name="control">The control that you want to place in the middle of.</param>
        /// <param name="centreHorizontal">This value will represent the middle of the control on the
        /// horizontal axis.</param>
        /// <param name="centreVertical">This value will represent the middle of the control onthe
        /// vertical axis.</param>
        public void controlCentre(Control control, ref int centreHorizontal, ref int centreVertical)
        {
            centreHorizontal = control.Width / 2;
            centreVertical = control.Height / 2;
        }
        /// <summary>
        /// This function draws the dead zone in the middle of the joystick control.
        /// </summary>
        /// <param name="thisPanel">The control to put the deadzone region within.</param>
        /// <param name="g">The graphics context to use to draw the deadzone with.</param>
        public void joystickPanelDeadZone(Control thisPanel, Graphics g)
        {
            Rectangle deadZ = joystickPanelCalculateDeadZone(thisPanel);
            if (inDeadRegion)
            {
                g.FillRectangle(deadZoneBrush, deadZ);
            }
            g.DrawRectangle(deadZone, deadZ);
        }
        /// <summary>
        /// This function draws the horizontal dead zone in the middle of the joystick control.
        /// </summary>
        /// <param name="thisPanel">The control to put the deadzone region within.</param>
        /// <param name="g">The graphics context to use to draw the deadzone with.</param>
        public void joystickPanelHorizontalDeadZone(Control thisPanel, Graphics g)
        {
            Rectangle deadZ = joystickPanelCalculateHorizontalDeadZone(thisPanel);
            if (inHorizontalDeadRegion)
            {
                if (!inDeadRegion)
                {
                    g.FillRectangle(deadZoneBrush, deadZ);
                }
            }
            g.DrawRectangle(deadZone, deadZ);
        }
        /// <summary>
        /// This function draws the vertical dead zone in the middle of the joystick control.
        /// </summary>
        /// <param name="thisPanel">The control to put the deadzone region within.</param>
        /// <param name="g">The graphics context to use to draw the deadzone with.</param>
        public void joystickPanelVerticalDeadZone(Control thisPanel, Graphics g)
        {
            Rectangle deadZ = joystickPanelCalculateVerticalDeadZone(thisPanel);
            if (inVerticalDeadRegion)
            {
                if (!inDeadRegion)
                {
                    g.FillRectangle(deadZoneBrush, deadZ);
                }
            }
            g.DrawRectangle(deadZone, deadZ);
        }
        /// <summary>
        /// This function will calculate the point where the vertical dead region turns off 
        /// </summary>
        /// <param name="thisPanel">The control for which this size and position is measured.
        /// </param>
        /// <returns>The calculates point.</returns>
        public Rectangle joystickPanelCalculateVerticalDeadZone(Control thisPanel)
        {
            int controlCentreHorizontal = 0;
            int controlCentreVertical = 0;
            controlCentre(thisPanel, ref controlCentreHorizontal, ref controlCentreVertical);
            // The width is cast to int before multiplying by 2, which rounds it down to an even
            // number of pixels; the height is cast after. With the default size of 6 and a height
            // of 272, this gives (int)(272/12*2) = 45, so the band is 90 pixels tall.
            half_size_deadZone_Width = (int)((float)(thisPanel.Width) * ((1.0f / deadZoneSize)/2.0f)) * 2;
            half_size_deadZone_Height = (int)(((float)(thisPanel.Height) * ((1.0f / deadZoneSize)/2.0f)) * 2);
            deadZoneRect.Y = (controlCentreVertical) - half_size_deadZone_Height;
            // The -10000 offset and 20000 extra width make the band effectively endless
            // horizontally. The IsVisible hit tests then stay true wherever the pointer is along
            // that axis.
            deadZoneRect.X = -10000;
            deadZoneRect.Width  = thisPanel.Width + 10000*2;
            deadZoneRect.Height = half_size_deadZone_Height*2;
            return (deadZoneRect);
        }
        /// <summary>
        /// This function will calculate the point where the horizontal dead region turns off
        /// 
        /// </summary>
        /// <param name="thisPanel">he control for which this size and position is measured.</param>
        /// <returns>The calculated point</returns>
        public Rectangle joystickPanelCalculateHorizontalDeadZone(Control thisPanel)
        {
            int controlCentreHorizontal = 0;
            int controlCentreVertical = 0;
            controlCentre(thisPanel, ref controlCentreHorizontal, ref controlCentreVertical);
            // The band width is 2*Width/horizontalDeadZoneSize. A horizontalDeadZoneSize of 0 makes 1.0f/0 infinite,
            // and the int cast does not give a usable size.
            half_size_deadZone_Width = (int)((float)(thisPanel.Width) * (1.0f / horizontalDeadZoneSize));
            half_size_deadZone_Height = (int)((float)(thisPanel.Height) * (1.0f / horizontalDeadZoneSize));
            deadZoneRect.X = (controlCentreHorizontal) - half_size_deadZone_Width;
            deadZoneRect.Y = -10000;
            deadZoneRect.Width = half_size_deadZone_Width * 2;
            deadZoneRect.Height = thisPanel.Height + 10000*2;
            return (deadZoneRect);
        }
        /// <summary>
        /// This function will calculate the point where the dead region turns off.
        /// </summary>
        /// <param name="thisPanel">The control or panel which you want to calculate the dead region for.</param>
        /// <returns>The calculated point.</returns>
        public Rectangle joystickPanelCalculateDeadZone(Control thisPanel)
        {
            int controlCentreHorizontal = 0;
            int controlCentreVertical = 0;
            controlCentre(thisPanel, ref controlCentreHorizontal, ref controlCentreVertical);
            half_size_deadZone_Width = (int)((float)(thisPanel.Width) * (1.0f / deadZoneSize));
            half_size_deadZone_Height = (int)((float)(thisPanel.Height) * (1.0f / deadZoneSize));
            deadZoneRect.X = (controlCentreHorizontal) - half_size_deadZone_Width;
            // Both Y and Height use the width-based half size, so the centre zone is a square
            // sized from the panel width. For example, a 344 wide panel with size 6 gives a half
            // size of 57, so the square is 114 pixels.
            deadZoneRect.Y = (controlCentreVertical) - half_size_deadZone_Width;
            deadZoneRect.Width = half_size_deadZone_Width * 2;
            deadZoneRect.Height = half_size_deadZone_Width * 2;
            return (deadZoneRect);
        }

        private void joystickPanel_Load(object sender, EventArgs e)
        {
        }
        private void joystickPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // When the external controller is in use, all mouse handling is ignored so the two
            // sources do not fight over the axis values.
            if (Common.UseExternalJoystick) { return; }
            if (JoystickMode == joystickPanel.JoystickModeType.SingleAxis)
            {
                newPosition = joystickPanelConversion(e.X, e.Y, this);
                if (e.Button == MouseButtons.Left)
                {
                    joystickPanelDraw(e.X, e.Y, true);
                    currentPosition.X = e.X;
                    currentPosition.Y = e.Y;
                }
                else
                {
                    joystickPanelDraw(e.X, e.Y, false);
                }
            }
        }

        public void RefreshPaint()
        {
            // Passing null for the event args is fine here, because the single-axis path of
            // MouseUp never reads them.
            joystickPanel_MouseUp(this, null);

        }
        /// <summary>
        /// This function controles the actions of an up button press.
        /// </summary>
        private void joystickPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (TALTEREX.Common.UseExternalJoystick) { return; }
            if (JoystickMode == joystickPanel.JoystickModeType.SingleAxis)
            {
                PanelWidth = this.Width;
                PanelHeight = this.Height;
                newPosition = joystickPanelConversion((int)PanelWidth / 2, (int)PanelHeight / 2, this);
                joystickPanelDraw((int)PanelWidth / 2, (int)PanelHeight / 2, true);
                currentPosition.X = (int)PanelWidth / 2;
                currentPosition.Y = (int)PanelHeight / 2;
                
                // Releasing the mouse recentres both axes at 100, which is the neutral value on
                // the 0..200 scale.
                axis1 = 100;
                axis2 = 100;

                // Movement events are raised only when no scan is running or the scan is paused.
                // During an active scan, the mouse never steers.
                if (!Common.DoScan || Common.PauseScan)
                {
                    JoystickMoveEventDelegate del = new JoystickMoveEventDelegate(Raise_JoystickMovementEvent);
                    // Invoke runs the event on the UI thread and blocks until handlers finish.
                    this.Invoke(del);
                }
            }
        }
        /// <summary>
        /// This function deals with a down mouse click.
        /// </summary>
        
        private void joystickPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (Common.UseExternalJoystick) { return; }
            if (JoystickMode == joystickPanel.JoystickModeType.SingleAxis)
            {
                newPosition = joystickPanelConversion(e.X, e.Y, this);

                axis1 = newPosition.X;
                axis2 = newPosition.Y;

                if (e.Button == MouseButtons.Left)
                {
                    joystickPanelDraw(e.X, e.Y, true);
                    currentPosition.X = e.X;
                    currentPosition.Y = e.Y;

                    if (!Common.DoScan || Common.PauseScan)
                    {
                        JoystickMoveEventDelegate del = new JoystickMoveEventDelegate(Raise_JoystickMovementEvent);
                        this.Invoke(del);
                    }
                }
             }
        }
        /// <summary>
        /// This funtion deals with a mouse click.
        /// </summary>
        
        private void joystickPanel_MouseClick(object sender, MouseEventArgs e)
        {
        }

        public event MoveEventHandler JoystickMoved;
        private void JoystickControl_Moved(object source, Common.MoveEventArgs e)
        {
        }
        private void SetText(string text)
        {
        }
        /// <summary>
        /// This function will close off the input device within the system.
        /// </summary>
        public void CloseInputDevice()
        {
            try
            {
                ResetJoystickToCentre();
            }catch (Exception){ }

            
            if (device != null)
                try { device.Dispose(); }
            catch (Exception){ }
        }
        /// <summary>
        /// This function will perform the intiatisation process for the input device for the external
        /// joystick
        /// </summary>
        public bool InitializeInput(IntPtr hwnd)
        {
            try
            {
                device = null;
                // These handlers are added again on every call, so calling this method repeatedly
                // adds duplicate subscriptions.
                JoystickMovedEvent += new joystickPanel.MoveEventHandler(joystickPanel_JoystickMovedEvent);
                JoystickMoved += new MoveEventHandler(JoystickControl_Moved);
                // Only the first attached game controller whose product name contains "warrior" is
                // used. If none matches, the method returns false before any thread starts.
                foreach (DeviceInstance instance in Manager.GetDevices(DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly))
                {
                    device = null;
                    if (instance.ProductName.ToLower().Contains("warrior"))
                    {
                        device = new Microsoft.DirectX.DirectInput.Device(instance.InstanceGuid);
                        break;
                    }
                }
                if (device == null)
                    return false;
                device.SetDataFormat(DeviceDataFormat.Joystick);
                foreach (Microsoft.DirectX.DirectInput.DeviceObjectInstance deviceObject in device.Objects)
                {
                    // Every axis is set to the InputRangeStart..InputRangeEnd range, 0..200 by
                    // default. This matches the scale used by the mouse conversion.
                    if ((deviceObject.ObjectId & (int)Microsoft.DirectX.DirectInput.DeviceObjectTypeFlags.Axis) != 0)
                        device.Properties.SetRange(Microsoft.DirectX.DirectInput.ParameterHow.ById, deviceObject.ObjectId, new Microsoft.DirectX.DirectInput.InputRange(InputRangeStart, InputRangeEnd));
                }
                device.Properties.AxisModeAbsolute = true;
                deviceUpdated = new AutoResetEvent(false);
                appShutdown = new ManualResetEvent(false);
                // The device signals deviceUpdated whenever its state changes. The reading thread
                // waits on this handle instead of polling.
                device.SetEventNotification(deviceUpdated);
                device.SetCooperativeLevel(hwnd, Microsoft.DirectX.DirectInput.CooperativeLevelFlags.NonExclusive | Microsoft.DirectX.DirectInput.CooperativeLevelFlags.Background);
                ThreadJoystick = new Thread(new ThreadStart(Joystick));
                ThreadJoystick.Priority = ThreadPriority.Normal;
                // The thread starts before Acquire. Until the device is acquired, its waits simply
                // do not fire.
                ThreadJoystick.Start();
                device.Acquire();
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void joystickPanel_JoystickMovedEvent(object source, Common.MoveEventArgs e)
        {
        }

        
        public event MoveEventHandler JoystickMovedEvent;
        /// <summary>
        /// This function will raise the movement event for the joystick according to the axis that it
        /// needs to move.
        /// </summary>
        private void Raise_JoystickMovementEvent()
        {
            try
            {
                Common.MoveEventArgs e = new Common.MoveEventArgs(axis1, axis2, axis3, axis4);
                if (JoystickMovedEvent != null)
                    JoystickMovedEvent(this, e);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This is the main joystick function which will constantly take the input from the joystick
        /// during the time that he program is running.
        /// </summary>
        public static string axisString;
        public static int axis1 = 0;
        public static int axis2 = 0;
        public static int axis3 = 0;
        public static int axis4 = 0;

        
        Thread ThreadJoystick;
        AutoResetEvent deviceUpdated;
        ManualResetEvent appShutdown;
        int index;
        bool CheckButton1Repeating = false;
        byte[] buttons;
        [MTAThread]
        public void Joystick()
        {

            
            // Index 0 is a device update and index 1 is shutdown. The handle order decides which
            // branch of the loop runs.
            WaitHandle[] threadHandles = new WaitHandle[] { deviceUpdated, appShutdown };
            while (true)
            {
                try
                {
                    index = WaitHandle.WaitAny(threadHandles);
                    if (index == 0)
                    {
                        UpdateInputState();
                        if (TALTEREX.Common.DoScan)
                        {
                            // During a scan, button 2 stops the scan early through the scan form.
                            // If that form is unavailable, the scan flag is cleared directly
                            // instead.
                            if (TALTEREX.Common.DoScan && CheckAllButtons_WhichArePressed()[2])
                            {
                                try
                                {
                                    Common.StopScanPrematurely = true;
                                    Program.ParentForm.ChildForm_CScanForm.BeginInvoke(Program.ParentForm.ChildForm_CScanForm.stopScan_Delegate, false);
                                    Common.JoystickInDeadRegion = true;
                                }
                                catch (Exception)
                                {
                                    Common.DoScan = false;
                                }
                            }
                            else if (TALTEREX.Common.DoScan && CheckAllButtons_WhichArePressed()[1] && !CheckButton1Repeating)
                            {
                                CheckButton1Repeating = true;
                                if (Program.ParentForm.ChildForm_CScanForm != null)
                                {
                                    if (TALTEREX.Common.PauseScan)
                                    {
                                        Program.ParentForm.ChildForm_CScanForm.Invoke(Program.ParentForm.ChildForm_CScanForm.resumeScan);
                                    }
                                    else
                                    {
                                        Program.ParentForm.ChildForm_CScanForm.Invoke(Program.ParentForm.ChildForm_CScanForm.pauseScan);
                                    }
                                }
                            }
                            if (!CheckAllButtons_WhichArePressed()[1])
                            {
                                CheckButton1Repeating = false;
                            }
                            if (TALTEREX.Common.DoScan && TALTEREX.Common.PauseScan)
                            {
                                Common.MoveEventArgs ev = new Common.MoveEventArgs(axis1, axis2, axis3, axis4);
                                // JoystickMoved is raised on this worker thread, and
                                // JoystickMovedEvent on the UI thread through Invoke. Handlers
                                // must expect both threads.
                                JoystickMoved(this,ev);
                                JoystickMoveEventDelegate del = new JoystickMoveEventDelegate(Raise_JoystickMovementEvent);
                                this.Invoke(del);
                            }
                        }
                        else if (!TALTEREX.Common.DoScan || TALTEREX.Common.PauseScan)
                        {
                            Common.MoveEventArgs ev = new Common.MoveEventArgs(axis1, axis2, axis3, axis4);
                            JoystickMoved( this, ev);
                            JoystickMoveEventDelegate del = new JoystickMoveEventDelegate(Raise_JoystickMovementEvent);
                            this.Invoke(del);
                        }
                    }
                    else
                        break;


                }
                catch (Exception) { }
            }
        }
        bool[] Buttons = new bool[1];
        private bool[] CheckAllButtons_WhichArePressed()
        {
            // The array is rebuilt to match the device's button count. If buttons is still null,
            // this throws before the try block.
            Buttons = new bool[buttons.Length];
            int j = 0;
            try
            {
                foreach (byte i in buttons)
                {
                    if (i > 0)
                    {
                        Buttons[j] = true;
                    }
                    else
                    {
                        Buttons[j] = false;
                    }
                    j++;
                }
            }
            catch (Exception) { }
            return Buttons;
        }
        private bool CheckAllButtons()
        {
            foreach (byte i in buttons)
            {
                if (i > 0)
                {
                    return true;
                }
            }
            return false;
        }
        private void UpdateInputState()
        {
            if (device == null)
                return;
            try
            {
                state = device.CurrentJoystickState;
                buttons = state.GetButtons();
                if (TALTEREX.Common.DoScan)
                {
                    // During a scan, the X axis counts only while button 0 is held. Otherwise it
                    // reads 100, so it has no effect.
                    if (CheckAllButtons_WhichArePressed()[0])
                    {
                        axis1 = state.X;
                    }
                    else
                    {
                        axis1 = 100;
                    }
                }
                else
                {
                    JoystickRotateWhenNotDoingScan = false;
                    // Outside a scan, holding any button enables the X axis.
                    foreach (bool i in CheckAllButtons_WhichArePressed())
                    {
                        if (i)
                        {
                            JoystickRotateWhenNotDoingScan = i;
                            break;
                        }
                    }
                    if (JoystickRotateWhenNotDoingScan)
                    {
                        axis1 = state.X;
                    }
                    else
                    {
                        axis1 = 100;
                    }
                }
                // The Y, Z and Rx axes are inverted against InputRangeEnd, so pushing forward
                // raises the value, as with the mouse Y mapping.
                axis2 = InputRangeEnd - state.Y;
                axis3 = InputRangeEnd - state.Z;
                axis4 = InputRangeEnd - state.Rx;
            }
            catch (Exception) { }
        }
        Graphics paintGraphics;
        private void joystickPanel_Paint(object sender, PaintEventArgs e)
        {
            lock (DrawLock)
            {
                paintGraphics = e.Graphics;
                try
                {
                    joystickPanelDraw(currentPosition.X, currentPosition.Y, true);
                }
                finally
                {
                    paintGraphics = null;
                }
            }
        }
        private void joystickPanel_Resize(object sender, EventArgs e)
        {
            try
            {
                ResetJoystickToCentre();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// This function will draw the joystick to the center of the joystick control dragging its focus
        /// away from the last position that it was in.
        /// </summary>
        public void ResetJoystickToCentre()
        {
            try
            {
                PanelWidth = this.Width;
                PanelHeight = this.Height;
                // The centre is converted only to refresh the dead-zone flags. The axes are then
                // forced to 100 directly.
                newPosition = joystickPanelConversion((int)PanelWidth / 2, (int)PanelHeight / 2, this);
                joystickPanelDraw((int)PanelWidth / 2, (int)PanelHeight / 2, true);
                currentPosition.X = (int)PanelWidth / 2;
                currentPosition.Y = (int)PanelHeight / 2;


                axis1 = 100;
                axis2 = 100;
                if (!Common.DoScan || Common.PauseScan)
                {
                    JoystickMoveEventDelegate del = new JoystickMoveEventDelegate(Raise_JoystickMovementEvent);
                    this.Invoke(del);
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// This function will respond to a change in size event for the joystick control.
        /// </summary>
        
        private void joystickPanel_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                ResetJoystickToCentre();
            }
            catch (Exception) { }
        }
        private delegate void JoystickMoveEventDelegate();
        public delegate void MoveEventHandler(object source, Common.MoveEventArgs e);
        private delegate void SetTextDelegate(string text);
        private void joystickPanel_MouseLeave(object sender, EventArgs e)
        {
            if (Common.UseExternalJoystick) { return; }
            if (JoystickMode == joystickPanel.JoystickModeType.SingleAxis)
            {
                PanelWidth = this.Width;
                PanelHeight = this.Height;
                newPosition = joystickPanelConversion((int)PanelWidth / 2, (int)PanelHeight / 2, this);
                joystickPanelDraw((int)PanelWidth / 2, (int)PanelHeight / 2, true);
                currentPosition.X = (int)PanelWidth / 2;
                currentPosition.Y = (int)PanelHeight / 2;


                axis1 = 100;
                axis2 = 100;
                if (!Common.DoScan || Common.PauseScan)
                {
                    JoystickMoveEventDelegate del = new JoystickMoveEventDelegate(Raise_JoystickMovementEvent);
                    this.Invoke(del);
                }
            }
        }

       
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (ThreadJoystick != null)
                {
                    // Abort ends the reading thread, which may be blocked in WaitAny, before the
                    // device it reads from is disposed.
                    ThreadJoystick.Abort();
                }
            }
            catch (Exception) { }
            try
            {
                // The shared flags are cleared so the rest of the program falls back to mouse
                // input once this control is gone.
                Common.GetJoystickState = false;
                Common.UseExternalJoystick = false;
                if (device != null) device.Dispose();
            }
            catch (Exception) { }
            base.Dispose(disposing);
        }

        private void joystickPanel_DragLeave(object sender, EventArgs e)
        {

        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(255, 255, 128);
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.DoubleBuffered = true;
            this.Name = "joystickPanel";
            this.Size = new Size(344, 272);
            this.Load += new EventHandler(this.joystickPanel_Load);
            this.SizeChanged += new EventHandler(this.joystickPanel_SizeChanged);
            this.DragLeave += new EventHandler(this.joystickPanel_DragLeave);
            this.Paint += new PaintEventHandler(this.joystickPanel_Paint);
            this.MouseClick += new MouseEventHandler(this.joystickPanel_MouseClick);
            this.MouseDown += new MouseEventHandler(this.joystickPanel_MouseDown);
            this.MouseLeave += new EventHandler(this.joystickPanel_MouseLeave);
            this.MouseMove += new MouseEventHandler(this.joystickPanel_MouseMove);
            this.MouseUp += new MouseEventHandler(this.joystickPanel_MouseUp);
            this.Resize += new EventHandler(this.joystickPanel_Resize);
            this.ResumeLayout(false);
        }
    }
}
