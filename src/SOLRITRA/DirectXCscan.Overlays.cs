/*
 * Draws the overlays that sit on top of the DirectX C-scan surface: a dashed crosshair at a chosen
 * position, centre guide lines, measurement lines with arrowheads at both ends and length labels,
 * area-statistics and 3D selection rectangles with dimension markings, and a datum marker. The
 * routines that place data on screen multiply data coordinates by a pixels-per-unit scale and
 * offset them from the left edge. In Y they offset from the bottom edge when the scan direction is
 * Forwards, so data Y grows upward, and from the top edge otherwise, so it grows downward.
 * DrawLineSelection and DrawAreaSelection refresh UnitInmmX and UnitInmmY before calling the
 * helpers that read them, and the helpers pass screen positions to each other through shared
 * TALTEREX.Common fields. Each segment is drawn by filling the shared two-point lineVectors buffer
 * and passing it to DrawLine.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace SOLRITRA
{
    public partial class DirectXCscan
    {
        /// <summary>
        /// Draw a crossd hair lines on the given data position.
        /// </summary>
        /// <param name="pt_in_mm"></param>
        /// <param name="Col"></param>
        /// <param name="Name"></param>
        public void DrawCrossHairOnSelectedPosition(PointF pt_in_mm, Color Col, string Name)
        {
            // A Direct3D font is built on the current device for the optional name label and is
            // disposed at the end of the method.
            Microsoft.DirectX.Direct3D.Font nameFont =  new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUseSmall);
            setupGraphElements();

            GetXandYCoordinatesFromGridOffsetScroll();

            // The width of the scan in mm
            float ScanWidthInmm;

            // The height of the scan in mm
            float ScanHeightInmm;

            // number of pixels in mm for x axis;
            float mmX;

            // number of pixels in mm for y axis
            float mmY;

            // Top left point of the grid in screen coordinates
            PointF GridTopLeft;

            // The point on the scan in screen coordinates.
            PointF ClickPoint;

            ScanWidthInmm = TALTEREX.Common.CScanWidth;
            // Each rectangle counts as CScanWidth mm tall, so the total height is the rectangle
            // count times CScanWidth.
            ScanHeightInmm = numberOfRectangles * TALTEREX.Common.CScanWidth;

            mmX = GridRect.Width / ScanWidthInmm;
            // Dividing ScanHeightInmm by numberOfRectangles gives back one rectangle's height, so
            // mmY is pixels per mm with GridRect.Height spanning one rectangle. For example, a
            // 200x200 GridRect with CScanWidth 100 gives mmX = mmY = 2.
            mmY = GridRect.Height / (ScanHeightInmm / numberOfRectangles);

            GridTopLeft = new PointF();
            // With Forwards the data origin row sits half the total height below the grid centre,
            // so data Y grows upward. Otherwise it sits half the height above the centre and data
            // Y grows downward. Example: centre Y 300, mmY 2 and two rectangles of 100 mm (total
            // 200) give 500 for Forwards and 100 otherwise.
            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
            {
                GridTopLeft.Y = PositionOfGridCentre.Y + mmY * ScanHeightInmm / 2;
            }
            else
            {
                GridTopLeft.Y = PositionOfGridCentre.Y - mmY * ScanHeightInmm / 2;
            }
            // The X origin is half the scan width left of the grid centre. Example: centre X 400,
            // mmX 2 and width 100 give 300.
            GridTopLeft.X = PositionOfGridCentre.X - mmX * (ScanWidthInmm / 2); ;

            ClickPoint = new PointF();
            // Continuing the example, pt_in_mm (10, 20) gives ClickPoint (320, 460) for Forwards,
            // or Y = 140 in the other direction.
            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
            {
                ClickPoint.Y = GridTopLeft.Y - pt_in_mm.Y * mmY;
            }
            else
            {
                ClickPoint.Y = GridTopLeft.Y + pt_in_mm.Y * mmY;
            }
            ClickPoint.X = GridTopLeft.X + pt_in_mm.X * mmX;

            // Each arm starts one data cell away from the point, WidthOfOneData across or
            // HeightOfOneData down, which leaves the selected cell uncovered. Y is truncated to a
            // whole pixel. This left arm runs to the control's left edge.
            lineVectors[0].X = ClickPoint.X - WidthOfOneData;
            lineVectors[0].Y = (int)ClickPoint.Y;

            // Left
            lineVectors[1].X = 0;
            lineVectors[1].Y = lineVectors[0].Y;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Col, 1, DirectXCommon.LineType.Dashed);

            // Right
            lineVectors[0].X = ClickPoint.X + WidthOfOneData;
            lineVectors[0].Y = (int)ClickPoint.Y;

            // The right arm stops at the left edge of the Y-axis B-scan panel when a plain B-scan
            // is shown, or when the rainbow B-scan covers the Y axis. Otherwise it runs to the
            // full control width.
            if ((TALTEREX.Common.Show_BScan && !TALTEREX.Common.Show_BScan_Rainbow) ||
                (TALTEREX.Common.Show_BScan_Rainbow && ((TALTEREX.Common.RainbowAxis == TALTEREX.Common.RainbowBScan_Axis.Y_Axis || TALTEREX.Common.RainbowAxis == TALTEREX.Common.RainbowBScan_Axis.X_and_Y_Axis))))
            {
                lineVectors[1].X = yAxisBScanRect.Left;
            }
            else
            {
                lineVectors[1].X = ControlWidth;
            }

            lineVectors[1].Y = lineVectors[0].Y;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Col, 1, DirectXCommon.LineType.Dashed);

            // Up
            lineVectors[0].X = (int)ClickPoint.X;
            lineVectors[0].Y = ClickPoint.Y - HeightOfOneData;

            lineVectors[1].X = lineVectors[0].X;

            // The up arm stops at the bottom of the X-axis B-scan panel when a plain B-scan is
            // shown or the rainbow B-scan covers the X axis. Otherwise it runs to the top of the
            // control.
            if ((TALTEREX.Common.Show_BScan && !TALTEREX.Common.Show_BScan_Rainbow) ||
                (TALTEREX.Common.Show_BScan_Rainbow && (TALTEREX.Common.RainbowAxis == TALTEREX.Common.RainbowBScan_Axis.X_Axis || TALTEREX.Common.RainbowAxis == TALTEREX.Common.RainbowBScan_Axis.X_and_Y_Axis)))
            {
                lineVectors[1].Y = xAxisBScanRect.Bottom;
            }
            else
            {
                lineVectors[1].Y = 0;
            }

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Col, 1, DirectXCommon.LineType.Dashed);

            // Down
            lineVectors[0].X = (int)ClickPoint.X;
            lineVectors[0].Y = ClickPoint.Y + HeightOfOneData;
            lineVectors[1].X = lineVectors[0].X;
            // The down arm always runs to the bottom of the control, with no panel check.
            lineVectors[1].Y = ControlHeight;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Col, 1, DirectXCommon.LineType.Dashed);

            // Display the name of the X shape if available.

            if (Name != "")
            {
                // The name is drawn at x = 2, one small-font height above the horizontal arm, so
                // it sits over the left arm. An empty string draws no label.
                nameFont.DrawText(null, Name, 2, (int)(ClickPoint.Y - fontToUseSmall.Height), Col);
            }

            // Dispose of the Font use to write X shape name.
            nameFont.Dispose();
        }

        /// <summary>
        /// Draw in the surface guide lines.
        /// </summary>
        public void DrawGuideLines()
        {
            // Across
            lineVectors[0].X = 0;
            // Dashed one-pixel Colour1 lines cross the whole control through its centre.
            lineVectors[0].Y = PositionOfControlCentre.Y;
            lineVectors[1].X = ControlWidth;
            lineVectors[1].Y = PositionOfControlCentre.Y;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Colour1, 1, DirectXCommon.LineType.Dashed);

            // Down
            lineVectors[0].X = PositionOfControlCentre.X;
            lineVectors[0].Y = 0;
            lineVectors[1].X = PositionOfControlCentre.X;
            lineVectors[1].Y = ControlHeight;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Colour1, 1, DirectXCommon.LineType.Dashed);

            // Draw C-scan local guide lines.
            if (TALTEREX.Common.DrawCScanGuideLines == true)
            {
                // Across
                lineVectors[0].X = 0;
                // When enabled, solid two-pixel Colour2 lines also cross the whole control through
                // the grid centre.
                lineVectors[0].Y = PositionOfGridCentre.Y;
                lineVectors[1].X = ControlWidth;
                lineVectors[1].Y = PositionOfGridCentre.Y;

                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Colour2, 2, DirectXCommon.LineType.Solid);

                // Down
                lineVectors[0].X = PositionOfGridCentre.X;
                lineVectors[0].Y = 0;
                lineVectors[1].X = PositionOfGridCentre.X;
                lineVectors[1].Y = ControlHeight;

                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Colour2, 2, DirectXCommon.LineType.Solid);

                // Joining Line
                lineVectors[0].X = PositionOfControlCentre.X;
                // A dashed Colour3 line joins the control centre to the grid centre, which shows
                // how far the grid is offset. It shrinks to a point when the two centres coincide.
                lineVectors[0].Y = PositionOfControlCentre.Y;
                lineVectors[1].X = PositionOfGridCentre.X;
                lineVectors[1].Y = PositionOfGridCentre.Y;

                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Colour3, 2, DirectXCommon.LineType.Dashed);
            }
        }

        /// <summary>
        /// Draw the selection line and measurement.
        /// </summary>
        private void DrawLineSelection()
        {
            // The guard returns before anything is drawn whenever the vertical scale would divide
            // by zero.
            if (TextureHeight == 0 || TALTEREX.Common.CScan_VerticalIncrement == 0)
            {
                return;
            }

            // UnitInmmY is pixels per data unit: the grid height divided by texture rows times
            // vertical increment. Example: 600 / (300 * 2) = 1.0.
            UnitInmmY = (double)SurfaceRectsGrid.Height / (TextureHeight * TALTEREX.Common.CScan_VerticalIncrement);

            // If this second guard returns, UnitInmmY has already been updated but UnitInmmX keeps
            // its value from an earlier call.
            if (TextureWidth == 0 || TALTEREX.Common.CScan_SaveEveryPosition == 0)
            {
                return;
            }

            // The horizontal scale uses the border rectangle's width, not the grid's. Example: 800
            // / (200 * 2) = 2.0.
            UnitInmmX = (double)SurfaceRectsBorder.Width / (TextureWidth * TALTEREX.Common.CScan_SaveEveryPosition);

            // Completed lines are kept as paired start and end lists. The foreach only supplies
            // the count, and index i reads both lists, so LineEnd_List needs at least as many
            // entries as LineStart_List.
            if (TALTEREX.Common.ShowLineSelection)
            {
                int i = 0;
                
                foreach (Point pt in TALTEREX.Common.LineStart_List)
                { 
                    DrawMeasureLine(TALTEREX.Common.LineStart_List[i], TALTEREX.Common.LineEnd_List[i], Color.Black);
                    i++;
                }

                // The line currently being defined is drawn last. When Line_Start equals Line_End
                // its length is zero and DrawMeasureLine draws nothing.
                DrawMeasureLine(TALTEREX.Common.Line_Start, TALTEREX.Common.Line_End, Color.Black);
            }
        }

        /// <summary>
        /// Draw a measurement line.
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="End"></param>
        /// <param name="Col"></param>
        private void DrawMeasureLine(Point Start, Point End, Color Col)
        {
            // The font is disposed on both exits, the zero-length return and the normal end.
            Microsoft.DirectX.Direct3D.Font measureFont = new Microsoft.DirectX.Direct3D.Font(d3dDevice, localFontMouse);

            // This local int ArrowAngle hides the class field of the same name, which
            // DrawArrowHead writes in radians.
            int ArrowLength = 10;
            int ArrowAngle = 45;
            int LineThickness = 2;
            
            // Data-to-screen conversion. The results go into the shared SelectedPointStart_Draw
            // and SelectedPointEnd_Draw, which the rest of the method reads, so after
            // DrawLineSelection they hold the last line drawn. Example for Forwards: Bottom 500,
            // UnitInmmY 2 and Start.Y 10 give 480.
            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
            {
                TALTEREX.Common.SelectedPointStart_Draw.Y = (float)(SurfaceRectsBorder.Bottom - UnitInmmY * Start.Y);
                TALTEREX.Common.SelectedPointEnd_Draw.Y = (float)(SurfaceRectsBorder.Bottom - UnitInmmY * End.Y);
            }
            else
            {
                TALTEREX.Common.SelectedPointStart_Draw.Y = (float)(SurfaceRectsBorder.Top + UnitInmmY * Start.Y);
                TALTEREX.Common.SelectedPointEnd_Draw.Y = (float)(SurfaceRectsBorder.Top + UnitInmmY * End.Y);
            }
            TALTEREX.Common.SelectedPointStart_Draw.X = (float)(SurfaceRectsBorder.Left + UnitInmmX * Start.X);
            TALTEREX.Common.SelectedPointEnd_Draw.X = (float)(SurfaceRectsBorder.Left + UnitInmmX * End.X);

            // The length is measured in data units, not pixels, so the label does not change with
            // the display scale. Example: (0,0) to (3,4) gives 5.
            double Meas = Math.Sqrt(Math.Pow(Start.X - End.X, 2) + Math.Pow(Start.Y - End.Y, 2));  //c2 = a2 + b2

            // A zero-length line draws nothing, but the shared draw points have already been
            // overwritten above.
            if (Meas == 0)
            {
                measureFont.Dispose();
                return;
            }

            string Strline = "";
            // The formatted length gets the current unit string appended, and GDI TextRenderer
            // measures it to size the background box.
            Strline = TALTEREX.Utilities.DisplayMesurment(Convert.ToDecimal(Meas), true, false).ToString() + " " + TALTEREX.Common.MeasurmentCurrentString;

            SizeF size = TextRenderer.MeasureText(Strline, localFontMouse);
            
            // write black text with white background

            d3dDevice.Transform.World = Matrix.Identity;

            PointF labelPosition;

            // The label is placed by where the end point sits relative to the start on screen. End
            // at or below start and at or right of it: 6 px below-right of the end. End at or
            // below and to the left: the box's bottom-right corner 2 px above-left of the end. End
            // above and at or left of start: above-left. End above and to the right: below-right.
            if (TALTEREX.Common.SelectedPointStart_Draw.Y <= TALTEREX.Common.SelectedPointEnd_Draw.Y)
            {

                if (TALTEREX.Common.SelectedPointStart_Draw.X <= TALTEREX.Common.SelectedPointEnd_Draw.X)
                {
                    labelPosition = new PointF(TALTEREX.Common.SelectedPointEnd_Draw.X + 6, TALTEREX.Common.SelectedPointEnd_Draw.Y + 6);
                }
                else
                {
                    labelPosition = new PointF(TALTEREX.Common.SelectedPointEnd_Draw.X - 2 - size.Width, TALTEREX.Common.SelectedPointEnd_Draw.Y - size.Height - 2);
                }
            }
            else
            {
                if (TALTEREX.Common.SelectedPointStart_Draw.X >= TALTEREX.Common.SelectedPointEnd_Draw.X)
                {
                    labelPosition = new PointF(TALTEREX.Common.SelectedPointEnd_Draw.X - 2 - size.Width, TALTEREX.Common.SelectedPointEnd_Draw.Y - size.Height - 2);
                }
                else
                {
                    labelPosition = new PointF(TALTEREX.Common.SelectedPointEnd_Draw.X + 6, TALTEREX.Common.SelectedPointEnd_Draw.Y + 6);
                }
            }

            // The box starts margin pixels left of and above the text, but its size adds the
            // margin only once, so its right and bottom edges fall on the text's measured extent.
            int margin = 5;

            // The order matters: the white fill comes first, then the black outline, then the
            // text, so the text is not covered by the fill.
            CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, new Rectangle(new Point((int)(labelPosition.X - margin), (int)(labelPosition.Y - margin)), new Size((int)(size.Width + margin), (int)(size.Height + margin))), Color.White);

            CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point((int)(labelPosition.X - margin), (int)(labelPosition.Y - margin)), new Size((int)(size.Width + margin), (int)(size.Height + margin))), Color.Black, 1, DirectXCommon.LineType.Solid);

            CommonDirectX.Text2D((int)(labelPosition.X), (int)(labelPosition.Y), Strline, Color.Black, measureFont, currentControl, false);

            d3dDevice.Transform.World = Matrix.Identity;
            //change to degrees from radians
            double AngleOfLine = 0;

            // The angle is in degrees, counterclockwise from rightward as seen on screen, where Y
            // points down. Horizontal lines are handled apart because the atan below divides by
            // the Y difference; equal X counts as 180.
            if (TALTEREX.Common.SelectedPointStart_Draw.Y == TALTEREX.Common.SelectedPointEnd_Draw.Y)       //if horizontal
            {
                if (TALTEREX.Common.SelectedPointStart_Draw.X >= TALTEREX.Common.SelectedPointEnd_Draw.X)
                {
                    AngleOfLine = 180;
                }
                else if (TALTEREX.Common.SelectedPointStart_Draw.X < TALTEREX.Common.SelectedPointEnd_Draw.X)
                {
                    AngleOfLine = 0;
                }
            }
            else
            {
                // When the end is above the start, the angle is 90 plus atan(dx/dy). Example: dx
                // 10, dy -10 gives atan(-1) = -45°, so 45°, pointing up-right. When the end is
                // below, the angle is 270 plus atan(dx/dy): dx 10, dy 10 gives 315°.
                if (TALTEREX.Common.SelectedPointEnd_Draw.Y <= TALTEREX.Common.SelectedPointStart_Draw.Y)
                {
                    AngleOfLine = 90 + (Math.Atan((TALTEREX.Common.SelectedPointEnd_Draw.X - TALTEREX.Common.SelectedPointStart_Draw.X) / (TALTEREX.Common.SelectedPointEnd_Draw.Y - TALTEREX.Common.SelectedPointStart_Draw.Y))) / Math.PI * 180;
                }
                else
                {
                    AngleOfLine = 270 + (Math.Atan((TALTEREX.Common.SelectedPointEnd_Draw.X - TALTEREX.Common.SelectedPointStart_Draw.X) / (TALTEREX.Common.SelectedPointEnd_Draw.Y - TALTEREX.Common.SelectedPointStart_Draw.Y))) / Math.PI * 180;
                }
            }

            // The end point gets 45° offsets and the start 135°. Both heads therefore open back
            // along the line, and the arrow points outward at both ends, with 10 px strokes two
            // pixels thick.
            DrawArrowHead(AngleOfLine, ArrowAngle, ArrowLength, TALTEREX.Common.SelectedPointEnd_Draw, Col, LineThickness);
            DrawArrowHead(AngleOfLine, 180 - ArrowAngle, ArrowLength, TALTEREX.Common.SelectedPointStart_Draw, Col, LineThickness);

            lineVectors[0].X = TALTEREX.Common.SelectedPointStart_Draw.X;
            lineVectors[0].Y = TALTEREX.Common.SelectedPointStart_Draw.Y;
            lineVectors[1].X = TALTEREX.Common.SelectedPointEnd_Draw.X;
            lineVectors[1].Y = TALTEREX.Common.SelectedPointEnd_Draw.Y;

            // The shaft is drawn last, from the start to the end draw point, in the requested
            // colour.
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Col, LineThickness, DirectXCommon.LineType.Solid);

            measureFont.Dispose();
        }

        /// <summary>
        /// Draw Arrow Head
        /// </summary>
        /// <param name="AngleOfLine"></param>
        /// <param name="AngleDegrees"></param>
        /// <param name="ArrowLength"></param>
        /// <param name="ArrowHead"></param>
        /// <param name="col"></param>
        /// <param name="LineThickness"></param>
        public void DrawArrowHead(double AngleOfLine, int AngleDegrees, int ArrowLength, PointF ArrowHead, Color col, int LineThickness)
        {
            // The angle is negated and converted to radians because screen Y points down. Each
            // stroke runs from the head minus (cos, sin) × length to the head. Example:
            // AngleOfLine 0, AngleDegrees 45, length 10 put the first tail at (head.X - 7.07,
            // head.Y + 7.07), giving part of a head that points right. With 135 the tails land
            // right of the point, so the head points left. The result is kept in the class fields
            // ArrowAngle, a1x1 and a1y1.
            ArrowAngle = -((AngleOfLine + AngleDegrees) / 180) * Math.PI;
            a1y1 = (Math.Sin(ArrowAngle) * ArrowLength);
            a1x1 = (Math.Cos(ArrowAngle) * ArrowLength);

            lineVectors[0].X = ArrowHead.X - (float)a1x1;
            lineVectors[0].Y = ArrowHead.Y - (float)a1y1;
            lineVectors[1].X = ArrowHead.X;
            lineVectors[1].Y = ArrowHead.Y;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref col, LineThickness, DirectXCommon.LineType.Solid);

            // The second stroke mirrors the first about the line direction, using AngleOfLine
            // minus the offset.
            ArrowAngle = -((AngleOfLine - AngleDegrees) / 180) * Math.PI;
            a1y1 = (Math.Sin(ArrowAngle) * ArrowLength);
            a1x1 = (Math.Cos(ArrowAngle) * ArrowLength);

            lineVectors[0].X = ArrowHead.X - (float)a1x1;
            lineVectors[0].Y = ArrowHead.Y - (float)a1y1;
            lineVectors[1].X = ArrowHead.X;
            lineVectors[1].Y = ArrowHead.Y;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref col, LineThickness, DirectXCommon.LineType.Solid);
        }

        /// <summary>
        /// Get the vertical scale.
        /// </summary>
        /// <returns></returns>
        public double GetVerticalScale()
        {
            // verify division by 0
            if (TextureHeight == 0 || TALTEREX.Common.CScan_VerticalIncrement == 0)
            {
                // Returns a neutral scale of 1 instead of dividing by zero. Unlike the drawing
                // methods, this one does not store the result in UnitInmmY.
                return 1;
            }

            // Same formula as UnitInmmY: grid height over texture rows times vertical increment.
            return (double)SurfaceRectsGrid.Height / (TextureHeight * TALTEREX.Common.CScan_VerticalIncrement);
        }

        /// <summary>
        /// Get the horizontal scale.
        /// </summary>
        /// <returns></returns>
        public double GetHorizontalScale()
        {
            // verify division by 0
            if (TextureWidth == 0 || TALTEREX.Common.CScan_SaveEveryPosition == 0)
            {
                // Returns a neutral scale of 1 when either factor is zero.
                return 1;
            }

            // Same formula as UnitInmmX, using the border width, and leaves UnitInmmX unchanged.
            return ((double)SurfaceRectsBorder.Width / (TextureWidth * TALTEREX.Common.CScan_SaveEveryPosition));
        }

        /// <summary>
        /// Used to draw the display of the area statistics selection rectangle.
        /// </summary>
        private void DrawAreaSelection()
        {
            // verify division by 0
            if (TextureHeight == 0 || TALTEREX.Common.CScan_VerticalIncrement == 0)
            {
                return;
            }

            // The scales are refreshed here because Draw_AreaDimensions and the placement code
            // below depend on them.
            UnitInmmY = ((double)SurfaceRectsGrid.Height / (TextureHeight * TALTEREX.Common.CScan_VerticalIncrement));

            // verify division by 0
            if (TextureWidth == 0 || TALTEREX.Common.CScan_SaveEveryPosition == 0)
            {
                return;
            }

            UnitInmmX = ((double)SurfaceRectsBorder.Width / (TextureWidth * TALTEREX.Common.CScan_SaveEveryPosition));

            // Takes a snapshot of the screen rectangle, which is restored at the end, so the
            // repositioning below lasts only while this method draws. The early returns come
            // before the snapshot, so they have nothing to restore.
            TALTEREX.Common.SelectedAreaRectangle_TEMP_Draw = TALTEREX.Common.SelectedAreaRectangle_Draw;

            // If the mouse is down when Area Statistics is active
            // draw in the selection rectangle as the mouse is dragged.

            // This Rectangle is only used for drawing.
            if (TALTEREX.Common.MouseDownForAreaSelection == true)
            {
                // While the mouse is down, the Draw rectangle is the live drag rectangle in screen
                // pixels, drawn in black.
                CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point((int)TALTEREX.Common.SelectedAreaRectangle_Draw.X, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Y), new Size((int)TALTEREX.Common.SelectedAreaRectangle_Draw.Width, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Height)), Color.Black, 1, DirectXCommon.LineType.Solid);

                // Draw text with width and height in mm.
                AreaDrawRectangle.Height = (float)(TALTEREX.Common.SelectedAreaRectangle_Draw.Height / UnitInmmY);
                // The pixel size is converted back to data units by dividing by the scales.
                // Math.Abs and rounding to whole units keep the label positive whatever the sign
                // of the drag size. Example: 60 px wide at UnitInmmX 2 gives 30.
                AreaDrawRectangle.Width = (float)(TALTEREX.Common.SelectedAreaRectangle_Draw.Width / UnitInmmX);

                Draw_AreaDimensions((float)Math.Abs(Math.Round(AreaDrawRectangle.Width, 0)),
                    (float)Math.Abs(Math.Round(AreaDrawRectangle.Height, 0)));
            }

            // The size is rebuilt from the stored AreaStatistics corners in data units. The
            // absolute difference makes the order of the corners irrelevant.
            TALTEREX.Common.SelectedAreaRectangle_Draw.Height = (float)(UnitInmmY * Math.Abs(TALTEREX.Common.AreaStatistics.AreaCoordinates_TL.Y - TALTEREX.Common.AreaStatistics.AreaCoordinates_BR.Y));
            TALTEREX.Common.SelectedAreaRectangle_Draw.Width = (float)(UnitInmmX * Math.Abs(TALTEREX.Common.AreaStatistics.AreaCoordinates_BR.X - TALTEREX.Common.AreaStatistics.AreaCoordinates_TL.X));

            // The stored area is drawn only if it is at least 1 px each way, Area mode is on, it
            // is set to show, and no scan is running. Its label numbers come from
            // drawCscan1.GetAreaHeightWidth, not from this pixel rectangle.
            if ((TALTEREX.Common.SelectedAreaRectangle_Draw.Height >= 1) &&
                (TALTEREX.Common.SelectedAreaRectangle_Draw.Width >= 1) &&
                (TALTEREX.Common.AreaStatisticsMode == TALTEREX.StatisticsMode.Area) && TALTEREX.Common.ShowAreaSelection &&
                TALTEREX.Common.DoScan == false)
            {
                // For Forwards the top edge sits at TL.Y measured up from the border bottom.
                // Otherwise the rectangle is shifted up by its height, so its bottom edge sits at
                // TL.Y measured down from the top.
                if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                {
                    TALTEREX.Common.SelectedAreaRectangle_Draw.Y =
                        (float)(SurfaceRectsBorder.Bottom - UnitInmmY * TALTEREX.Common.AreaStatistics.AreaCoordinates_TL.Y);
                }
                else
                {
                    TALTEREX.Common.SelectedAreaRectangle_Draw.Y =
                        (float)(SurfaceRectsBorder.Top + UnitInmmY * TALTEREX.Common.AreaStatistics.AreaCoordinates_TL.Y - TALTEREX.Common.SelectedAreaRectangle_Draw.Height);
                }

                TALTEREX.Common.SelectedAreaRectangle_Draw.X =
                    (float)(SurfaceRectsBorder.Left + UnitInmmX * TALTEREX.Common.AreaStatistics.AreaCoordinates_TL.X);

                // A white copy offset one pixel right and down is drawn before the black outline,
                // so the outline stays visible over dark data.
                CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point((int)TALTEREX.Common.SelectedAreaRectangle_Draw.X + 1, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Y + 1),
                        new Size((int)TALTEREX.Common.SelectedAreaRectangle_Draw.Width, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Height)), Color.White, 1, DirectXCommon.LineType.Solid);

                CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point((int)TALTEREX.Common.SelectedAreaRectangle_Draw.X, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Y),
                        new Size((int)TALTEREX.Common.SelectedAreaRectangle_Draw.Width, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Height)), Color.Black, 1, DirectXCommon.LineType.Solid);

                // This is passed to Draw_AreaDimensions to be drawn. 
                float AreaWidth = 0.0f;
                // This is passed to Draw_AreaDimensions to be drawn.
                float AreaHeight = 0.0f;

                // Get the area dimensions of the current area rectangle
                TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.GetAreaHeightWidth(ref AreaWidth, ref AreaHeight);
                
                // Display the current area dimensions.
                Draw_AreaDimensions(AreaWidth, AreaHeight);
                
            }

            // Draw 3D area selection.
            if (TALTEREX.Common.Show3DAreaSelection && TALTEREX.Common.DoScan == false &&
                TALTEREX.Common.Selected3DAreaRectangle.Height > 0 && TALTEREX.Common.Selected3DAreaRectangle.Width > 0)
            {
                // The 3D rectangle is multiplied by the increments to bring it into the same data
                // units that the scales divide by. The int casts truncate. Example: X 10, Width
                // 20, SaveEveryPosition 2 and UnitInmmX 1.5 give AreaDraw3D X 20 and Width 40,
                // which is screen X Left + 30 and width 60.
                AreaDraw3D.Height = (int)(TALTEREX.Common.Selected3DAreaRectangle.Height * TALTEREX.Common.CScan_VerticalIncrement);
                AreaDraw3D.Width = (int)(TALTEREX.Common.Selected3DAreaRectangle.Width * TALTEREX.Common.CScan_SaveEveryPosition);

                AreaDraw3D.X = (int)(TALTEREX.Common.Selected3DAreaRectangle.X * TALTEREX.Common.CScan_SaveEveryPosition);
                AreaDraw3D.Y = (int)(TALTEREX.Common.Selected3DAreaRectangle.Y * TALTEREX.Common.CScan_VerticalIncrement);

                TALTEREX.Common.SelectedAreaRectangle_Draw.Height = (float)(UnitInmmY * AreaDraw3D.Height);
                TALTEREX.Common.SelectedAreaRectangle_Draw.Width = (float)(UnitInmmX * AreaDraw3D.Width);

                // Here the anchoring is the reverse of the area rectangle's. For Forwards the
                // height is subtracted, so the bottom edge sits at AreaDraw3D.Y; otherwise the top
                // edge does.
                if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                {
                    TALTEREX.Common.SelectedAreaRectangle_Draw.Y =
                        (float)(SurfaceRectsBorder.Bottom - UnitInmmY * AreaDraw3D.Y - TALTEREX.Common.SelectedAreaRectangle_Draw.Height);
                }
                else
                {
                    TALTEREX.Common.SelectedAreaRectangle_Draw.Y =
                        (float)(SurfaceRectsBorder.Top + UnitInmmY * AreaDraw3D.Y);
                }
                TALTEREX.Common.SelectedAreaRectangle_Draw.X =
                    (float)(SurfaceRectsBorder.Left + UnitInmmX * AreaDraw3D.X);

                CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point((int)TALTEREX.Common.SelectedAreaRectangle_Draw.X + 1, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Y + 1),
                        new Size((int)TALTEREX.Common.SelectedAreaRectangle_Draw.Width, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Height)), Color.White, 1, DirectXCommon.LineType.Solid);

                // A blue outline is drawn over the same one-pixel white offset copy.
                CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point((int)TALTEREX.Common.SelectedAreaRectangle_Draw.X, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Y),
                        new Size((int)TALTEREX.Common.SelectedAreaRectangle_Draw.Width, (int)TALTEREX.Common.SelectedAreaRectangle_Draw.Height)), Color.Blue, 1, DirectXCommon.LineType.Solid);
            }

            // Restores the snapshot taken at the start, whichever branches ran.
            TALTEREX.Common.SelectedAreaRectangle_Draw = TALTEREX.Common.SelectedAreaRectangle_TEMP_Draw;
        }

        /// <summary>
        /// Draws dimension markings for the rectangle currently in
        /// TALTEREX.Common.SelectedAreaRectangle_Draw, so callers must set that field to the
        /// rectangle being labelled first. A horizontal dimension line with end ticks and a centred
        /// width label runs just inside the top edge, and a vertical one runs just inside the left
        /// edge with the height label outside it. When both sizes are zero it disposes the font and
        /// draws nothing. XString and YString are class fields overwritten on each call.
        /// </summary>
        public void Draw_AreaDimensions(float AreaWidth, float AreaHeight)
        {
            Microsoft.DirectX.Direct3D.Font measureFont = new Microsoft.DirectX.Direct3D.Font(d3dDevice, localFontMouse);

            if (AreaWidth == 0 && AreaHeight == 0)
            {
                measureFont.Dispose();
                return;
            }

            XString = TALTEREX.Utilities.DisplayMesurment(Convert.ToDecimal(AreaWidth), true, false).ToString() + " " + TALTEREX.Common.MeasurmentCurrentString;

            SizeF sizeXString = TextRenderer.MeasureText(XString, localFontMouse);

            float fontHeight = measureFont.Description.Height * 1.5f;

            // Bottom Line
            lineVectors[0].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X;
            // The width dimension line spans the full rectangle width inside the top edge. The
            // ticks below drop from the top edge at both X ends.
            lineVectors[0].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y + fontHeight / 3;
            lineVectors[1].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X + TALTEREX.Common.SelectedAreaRectangle_Draw.Width;
            lineVectors[1].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y + fontHeight / 3;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColBlack, 2, DirectXCommon.LineType.Solid);

            // Left Edge
            lineVectors[0].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X;
            lineVectors[0].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y + (float)(0.66 * fontHeight);
            lineVectors[1].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X;
            lineVectors[1].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColBlack, 2, DirectXCommon.LineType.Solid);

            // Right Edge
            lineVectors[0].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X + TALTEREX.Common.SelectedAreaRectangle_Draw.Width;
            lineVectors[0].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y + (float)(0.66 * fontHeight);
            lineVectors[1].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X + TALTEREX.Common.SelectedAreaRectangle_Draw.Width;
            lineVectors[1].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColBlack, 2, DirectXCommon.LineType.Solid);

            int border = 1;

            // The width label is centred horizontally under the dimension line. Its white box
            // starts one pixel left of and above the text.
            int x2 = (int)(TALTEREX.Common.SelectedAreaRectangle_Draw.X + (TALTEREX.Common.SelectedAreaRectangle_Draw.Width - sizeXString.Width) / 2);
            int y2 = (int)(TALTEREX.Common.SelectedAreaRectangle_Draw.Y + fontHeight - 3);

            int x1 = x2 - border;
            int y1 = y2 - border;
            int w = (int)(sizeXString.Width + border);
            int h = (int)(sizeXString.Height + border);

            CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, new Rectangle(new Point(x1, y1), new Size(w, h)), Color.White);

            CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point(x1, y1), new Size(w, h)), Color.Black, 1, DirectXCommon.LineType.Solid);

            CommonDirectX.Text2D(x2, y2, XString, Color.Black, measureFont, currentControl, false);

            // Left Line
            lineVectors[0].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X + fontHeight / 3;
            // The height dimension line runs the full height, one third of fontHeight inside the
            // left edge, with short ticks along the top and bottom edges.
            lineVectors[0].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y;
            lineVectors[1].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X + fontHeight / 3;
            lineVectors[1].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y + TALTEREX.Common.SelectedAreaRectangle_Draw.Height;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColBlack, 2, DirectXCommon.LineType.Solid);

            // Top Edge
            lineVectors[0].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X + (float)(0.66 * fontHeight);
            lineVectors[0].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y;
            lineVectors[1].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X;
            lineVectors[1].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColBlack, 2, DirectXCommon.LineType.Solid);

            // Bottom Edge
            lineVectors[0].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X + (float)(0.66 * fontHeight);
            lineVectors[0].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y + TALTEREX.Common.SelectedAreaRectangle_Draw.Height;
            lineVectors[1].X = TALTEREX.Common.SelectedAreaRectangle_Draw.X;
            lineVectors[1].Y = TALTEREX.Common.SelectedAreaRectangle_Draw.Y + TALTEREX.Common.SelectedAreaRectangle_Draw.Height;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColBlack, 2, DirectXCommon.LineType.Solid);

            YString = TALTEREX.Utilities.DisplayMesurment(Convert.ToDecimal(AreaHeight), true, false).ToString() + " " + TALTEREX.Common.MeasurmentCurrentString;

            // sizeXString is reused to measure the height string.
            sizeXString = TextRenderer.MeasureText(YString, localFontMouse);

            // The height label sits outside the left edge with a 3 px gap and is centred
            // vertically on the rectangle.
            x2 = (int)(TALTEREX.Common.SelectedAreaRectangle_Draw.X - sizeXString.Width - 3);
            y2 = (int)(TALTEREX.Common.SelectedAreaRectangle_Draw.Y + (TALTEREX.Common.SelectedAreaRectangle_Draw.Height - sizeXString.Height) / 2);

            x1 = x2 - border;
            y1 = y2 - border;
            w = (int)(sizeXString.Width + border);
            h = (int)(sizeXString.Height + border);

            CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, new Rectangle(new Point(x1, y1), new Size(w, h)), Color.White);

            CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point(x1, y1), new Size(w, h)), Color.Black, 1, DirectXCommon.LineType.Solid);

            CommonDirectX.Text2D(x2, y2, YString, Color.Black, measureFont, currentControl, false);

            measureFont.Dispose();
        }

        /// <summary>
        /// Draws the datum point for the block.
        /// </summary>
        private void DrawDatumPoint()
        {
            if (TALTEREX.Common.DrawDatum == true)
            {
                // The datum square is centred on the border corner where the data origin lies:
                // bottom-left for Forwards, top-left otherwise. Half of DatumRect.Width is used as
                // the offset on both axes.
                DatumRect.X = (int)SurfaceRectsBorder.Left - DatumRect.Width / 2;

                if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                {
                    DatumRect.Y = (int)SurfaceRectsBorder.Bottom - DatumRect.Width / 2;
                }
                else
                {
                    DatumRect.Y = (int)SurfaceRectsBorder.Top - DatumRect.Width / 2;
                }

                // The square is filled with DatumColour first, then given a two-pixel red outline.
                CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, DatumRect, TALTEREX.Common.DatumColour);

                CommonDirectX.DrawRectangle(ref d3dDevice, DatumRect, Color.Red, 2, DirectXCommon.LineType.Solid);
            }
        }
    }
}
