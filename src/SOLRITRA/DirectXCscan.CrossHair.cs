/*
 * Draws the crosshair overlays and B-scan divider lines on a Direct3D C-scan display, and prepares
 * the filtered copy of each C-scan layer. Every drawing method writes its end points into the
 * shared two-element lineVectors array and passes it by reference to CommonDirectX.DrawLine, so
 * each segment overwrites the one before. The per-sample pixel sizes WidthOfOneData and
 * HeightOfOneData and the colour ColTemp1 are instance fields that several methods here set. On
 * the filtering side, the datafiltered flag and the global Common.CurrentCScanLayer_2D tie
 * FilterData and FilterDataLowPass together. FillDataFor3D sets that layer and resets the flag
 * before it calls both filters, so their order matters.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TALTEREX;



namespace SOLRITRA
{
    public partial class DirectXCscan
    {
        /// <summary>
        /// Converts the stored rainbow cursor sample into screen coordinates in
        /// DrawCrossHair_Rainbow_pt and picks the crosshair colour into ColTemp1. It makes no draw
        /// call itself. Example: a grid 800 wide over a CScanWidth of 400 gives a scale of 2, so a
        /// stored point (10, 30) becomes the cursor offset (20, 60).
        /// </summary>
        public void DrawCrossHair_Rainbow()
        {
            // Screen pixels per unit of scan width. The offset from DrawCrossHair_Rainbow_pt2 is
            // multiplied by this value below.
            Rainbow_Scale = (float)GridRect.Width / (float)Common.CScanWidth;

            // For the B Scan the lines need to be remembered
            if (Common.RainbowAxis_Trigger && Common.RainbowAxis_UpdateMouse || Common.RainbowAxis_UpdateCrossHairPosition)
            {
                // && binds tighter than ||, so this runs either when the trigger and the
                // mouse-update flag are both set, or whenever UpdateCrossHairPosition is set on
                // its own.
                DrawCrossHair_Rainbow_pt2.X = (int)tempCScanMouseOverPosition.X;
                DrawCrossHair_Rainbow_pt2.Y = (int)tempCScanMouseOverPosition.Y;
            }

            // The mouse update is used once. Until it is set again, pt2 keeps its last value and
            // the crosshair stays where it was.
            Common.RainbowAxis_UpdateMouse = false;


            Rainbow_Position_Cursor.X = (float)DrawCrossHair_Rainbow_pt2.X * Rainbow_Scale;
            Rainbow_Position_Cursor.Y = (float)DrawCrossHair_Rainbow_pt2.Y * Rainbow_Scale;

            // With a border at X 50, the cursor offset 20 from the example gives a screen X of 70.
            DrawCrossHair_Rainbow_pt.X = (int)SurfaceRectsBorder.X + (int)Rainbow_Position_Cursor.X;
            // The direction of travel decides which way Y grows. With a border Y of 40 and a
            // height of 300, an offset of 60 gives 340 - 60 = 280 for direction 0, counted up from
            // the bottom edge. Any other direction gives 40 + 60 = 100, counted down from the top
            // edge.
            if ((int)Common.DirectionOfTravelCScan_DuringScan == 0)
            {
                DrawCrossHair_Rainbow_pt.Y = (int)(SurfaceRectsBorder.Y + SurfaceRectsBorder.Height) - (int)Rainbow_Position_Cursor.Y;
            }
            else
            {
                DrawCrossHair_Rainbow_pt.Y = (int)SurfaceRectsBorder.Y + (int)Rainbow_Position_Cursor.Y;
            }

            // The stored colour settings are 32-bit ARGB values, and Color.FromArgb(int) unpacks
            // them.
            if (Common.BScan_Rainbow_Default_Colours)
            {
                ColTemp1 = Color.FromArgb((int)Common.CrossHairColor2_Rainbow);
            }
            else
            {
                ColTemp1 = Color.FromArgb((int)Common.CrossHairColor1_Rainbow);
            }

            // Clears the shared per-sample sizes and their halves, so these fields hold zero after
            // the rainbow crosshair is computed.
            WidthOfOneData = 0;
            HeightOfOneData = 0;
            WidthOfOneData_half = WidthOfOneData / 2;
            HeightOfOneData_half = HeightOfOneData / 2;
        }

        /// <summary>
        /// Draws a horizontal divider across the full control width, at a Y equal to the height of
        /// the X-axis B-scan strip.
        /// </summary>
        public void DrawRainbow_DividerX()
        {
            lineVectors[0].X = 0;
            lineVectors[0].Y = xAxisBScanRect.Height;
            lineVectors[1].X = ControlWidth;
            lineVectors[1].Y = xAxisBScanRect.Height;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.colorLine, 1, DirectXCommon.LineType.Solid);
            // The second pass, one pixel lower, turns two 1-pixel lines into a 2-pixel-thick
            // divider.
            lineVectors[0].Y++;
            lineVectors[1].Y++;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.colorLine, 1, DirectXCommon.LineType.Solid);

        }

        /// <summary>
        /// Draws a vertical divider down the full control height at the left edge of the B-scan
        /// surface. The second pass, one pixel to the right, makes it 2 pixels wide.
        /// </summary>
        public void DrawRainbow_DividerY()
        {
            lineVectors[0].X = (int)SurfaceRectsBScan.X;
            lineVectors[0].Y = 0;
            lineVectors[1].X = (int)SurfaceRectsBScan.X;
            lineVectors[1].Y = ControlHeight;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.colorLine, 1, DirectXCommon.LineType.Solid);
            lineVectors[0].X++;
            lineVectors[1].X++;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.colorLine, 1, DirectXCommon.LineType.Solid);

        }


        /// <summary>
        /// Draws a dashed crosshair around Common.CScanMousePosition, with a gap in the middle that
        /// shows how many scan lines the cursor covers, and writes Name at the left edge. The lines
        /// run out to the control edges, so they cross the whole view.
        /// </summary>
        public void DrawCrossHair(Color CScanColour, string Name)
        {
            // A font is created on each call and disposed at the end of the method, so it lives
            // only for this one draw.
            Microsoft.DirectX.Direct3D.Font myFont1 = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUseSmall);

            // Gives pixels per stored sample once inverted below. The grid is a RectangleF, so
            // both divisions are in floating point.
            WidthOfOneData = (float)((double)Common.CScanWidth / (double)SurfaceRectsGrid.Width) / Common.CScan_SaveEveryPosition;
            HeightOfOneData = (float)(Common.CScanWidth / SurfaceRectsGrid.Height) / Common.CScan_VerticalIncrement;

            // After inverting, the values are pixels per stored sample. Example: a CScanWidth of
            // 1000 over a grid 500 wide, saved every 2 positions, gives (1000 / 500) / 2 = 1,
            // which inverts to 1 pixel per sample. A step of 4 would give 0.5, which inverts to 2
            // pixels.
            WidthOfOneData = 1f / WidthOfOneData;
            HeightOfOneData = 1f / HeightOfOneData;

            // Both colour fields take the caller's colour, so the thick band lines and the label
            // share one colour.
            ColTemp1 = CScanColour;
            ColTemp2 = CScanColour;

            // Band mode, used when several lines are shown as a coloured-line B-scan without the
            // rainbow view. Instead of one crosshair, it draws a pair of thick lines on each side,
            // one on either edge of the band of lines.
            if (Common.Number_NScan_Lines > 1 && Common.BScan_ColourType == Common.BScanType.ColourLine && !Common.Show_BScan_Rainbow && Common.Show_BScan)
            {
                // Pass 0 puts the lines at +half the band and pass 1 at -half, which gives the two
                // edges.
                for (int i = 0; i < 2; i++)
                {
                    // Half the band in pixels. Example: 2 pixels per sample and 4 lines give 2 *
                    // (4 / 2) = 4, so the edges sit 4 pixels either side of the cursor.
                    WidthOfOneData_half = (WidthOfOneData * (Common.Number_NScan_Lines / 2));
                    HeightOfOneData_half = (HeightOfOneData * (Common.Number_NScan_Lines / 2));
                    if (i > 0)
                    {
                        WidthOfOneData_half = WidthOfOneData_half * (-1);
                        HeightOfOneData_half = HeightOfOneData_half * (-1);
                    }


                    // The horizontal segments start outside the band's full X extent, so they
                    // leave a gap around the cursor and run to the left edge here and to the right
                    // edge below.
                    lineVectors[0].X = Common.CScanMousePosition.X - (WidthOfOneData * Common.Number_NScan_Lines / 2);
                    // The Y offset uses the height-based half value.
                    lineVectors[0].Y = (int)(Common.CScanMousePosition.Y + HeightOfOneData_half);
                    lineVectors[1].X = 0;
                    lineVectors[1].Y = lineVectors[0].Y;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp2, 4, DirectXCommon.LineType.Dashed);

                    lineVectors[0].X = (Common.CScanMousePosition.X + (WidthOfOneData * Common.Number_NScan_Lines / 2));
                    lineVectors[0].Y = (int)(Common.CScanMousePosition.Y + HeightOfOneData_half);
                    lineVectors[1].X = ControlWidth;
                    lineVectors[1].Y = lineVectors[0].Y;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp2, 4, DirectXCommon.LineType.Dashed);

                    // The vertical edge line goes up from the top of the band. It stops at the
                    // bottom of the X-axis B-scan strip when that strip is shown, so the strip is
                    // not overdrawn, and otherwise runs to the top of the control.
                    lineVectors[0].X = (int)(Common.CScanMousePosition.X + WidthOfOneData_half);
                    lineVectors[0].Y = Common.CScanMousePosition.Y - (HeightOfOneData * Common.Number_NScan_Lines / 2);
                    lineVectors[1].X = lineVectors[0].X;
                    if (Common.RainbowAxis == Common.RainbowBScan_Axis.X_Axis || Common.RainbowAxis == Common.RainbowBScan_Axis.X_and_Y_Axis)
                    {
                        lineVectors[1].Y = xAxisBScanRect.Bottom;
                    }
                    else
                    {
                        lineVectors[1].Y = 0;
                    }
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp2, 4, DirectXCommon.LineType.Dashed);


                    lineVectors[0].X = (int)(Common.CScanMousePosition.X + WidthOfOneData_half);
                    lineVectors[0].Y = Common.CScanMousePosition.Y + (HeightOfOneData * Common.Number_NScan_Lines / 2);
                    lineVectors[1].X = lineVectors[0].X;
                    lineVectors[1].Y = ControlHeight;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp2, 4, DirectXCommon.LineType.Dashed);

                    // The label sits at X 2, one font height above the top of the band. Because it
                    // is inside the loop, it is drawn on both passes at the same place.
                    if (Name != "")
                    {
                        myFont1.DrawText(null, Name, 2, (int)(Common.CScanMousePosition.Y - (HeightOfOneData * Common.Number_NScan_Lines / 2) - fontToUseSmall.Height), ColTemp1);
                    }
                }
            }
            else
            {
                // With more than two lines and the B-scan hidden, the gap shrinks to 1 pixel
                // either side of the cursor. Otherwise the gap is one sample times the number of
                // lines.
                if (Common.Number_NScan_Lines > 2 && Common.BScan_ColourType == Common.BScanType.ColourLine && !Common.Show_BScan_Rainbow && !Common.Show_BScan)
                {
                    WidthOfOneData = 1;
                    HeightOfOneData = 1;
                }
                else
                {
                    WidthOfOneData = (WidthOfOneData * Common.Number_NScan_Lines);
                    HeightOfOneData = (HeightOfOneData * Common.Number_NScan_Lines);
                }

                // Four 1-pixel dashed segments go from the edges of the gap to the left, right,
                // top and bottom edges of the control.
                lineVectors[0].X = Common.CScanMousePosition.X - (WidthOfOneData);
                lineVectors[0].Y = (int)Common.CScanMousePosition.Y;
                lineVectors[1].X = 0;
                lineVectors[1].Y = lineVectors[0].Y;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 1, DirectXCommon.LineType.Dashed);


                lineVectors[0].X = (Common.CScanMousePosition.X + (WidthOfOneData));
                lineVectors[0].Y = (int)Common.CScanMousePosition.Y;
                lineVectors[1].X = ControlWidth;
                lineVectors[1].Y = lineVectors[0].Y;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 1, DirectXCommon.LineType.Dashed);

                lineVectors[0].X = (int)Common.CScanMousePosition.X;
                lineVectors[0].Y = Common.CScanMousePosition.Y - (HeightOfOneData);
                lineVectors[1].X = lineVectors[0].X;
                lineVectors[1].Y = 0;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 1, DirectXCommon.LineType.Dashed);


                lineVectors[0].X = (int)Common.CScanMousePosition.X;
                lineVectors[0].Y = Common.CScanMousePosition.Y + (HeightOfOneData);
                lineVectors[1].X = lineVectors[0].X;
                lineVectors[1].Y = ControlHeight;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 1, DirectXCommon.LineType.Dashed);

                // Unlike the band mode, the label sits one font height above the cursor row
                // itself.
                if (Name != "")
                {
                    myFont1.DrawText(null, Name, 2, (int)(Common.CScanMousePosition.Y - fontToUseSmall.Height), ColTemp1);
                }
            }
            myFont1.Dispose();
        }

        /// <summary>
        /// Draws the cursor marker inside the rainbow B-scan strip for the selected axis. It uses a
        /// dashed crosshair limited to that strip and 5-pixel chevrons at the strip ends that point
        /// at the cursor.
        /// </summary>
        public void DrawCrossHair_OverRainbow(Color CScanColour)
        {
            // CH_L is the half-spread of each chevron's open end. CH_Offset is how far in from the
            // edge the chevron tip and the crosshair ends sit.
            int CH_L = 8;
            int CH_Offset = 15;

            // Sets the shared per-sample sizes in the same way DrawCrossHair does. The drawing
            // below places lines only from the mouse position and the strip rectangles.
            WidthOfOneData = (float)((double)Common.CScanWidth / (double)SurfaceRectsGrid.Width) / (Common.CScan_SaveEveryPosition);
            HeightOfOneData = (float)(Common.CScanWidth / SurfaceRectsGrid.Height) / (Common.CScan_VerticalIncrement);

            WidthOfOneData = 1f / WidthOfOneData;
            HeightOfOneData = 1f / HeightOfOneData;



            // Nothing is drawn unless the rainbow B-scan is shown.
            if (Common.Show_BScan_Rainbow)
            {
                // Create vectors for position of the NScan Location
                // Setup Colours
                if (Common.BScan_Rainbow_Default_Colours)
                {
                    ColTemp1 = Color.FromArgb((int)Common.CrossHairColor2);
                }
                else
                {
                    ColTemp1 = Color.FromArgb((int)Common.CrossHairColor1);
                }
                switch (Common.RainbowAxis)
                {
                    // With both axes selected, this method draws nothing.
                    case Common.RainbowBScan_Axis.X_and_Y_Axis:
                        {
                            break;
                        }

                    // The X-axis strip is at the top, so the marker is drawn only while the cursor
                    // is above that strip's bottom edge.
                    case Common.RainbowBScan_Axis.X_Axis:
                        {
                            if (Common.CScanMousePosition.Y < xAxisBScanRect.Bottom)
                            {
                                lineVectors[0].X = CH_Offset;
                                lineVectors[0].Y = (int)Common.CScanMousePosition.Y;
                                lineVectors[1].X = currentControl.Width - CH_Offset;
                                lineVectors[1].Y = (int)Common.CScanMousePosition.Y;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 1, DirectXCommon.LineType.Dashed);

                                lineVectors[0].X = (int)Common.CScanMousePosition.X;
                                lineVectors[0].Y = xAxisBScanRect.Top;
                                lineVectors[1].X = (int)Common.CScanMousePosition.X;
                                lineVectors[1].Y = xAxisBScanRect.Bottom;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 1, DirectXCommon.LineType.Dashed);

                                // Each chevron is two lines. They start one pixel outside the
                                // control edge, 8 pixels above and 8 pixels below the cursor row,
                                // and meet at X 15. Example: with the cursor at Y 40, the left
                                // chevron runs from (-1, 32) and (-1, 48) to (15, 40).
                                lineVectors[0].X = 0 - 1;
                                lineVectors[0].Y = (int)(Common.CScanMousePosition.Y - CH_L);
                                lineVectors[1].X = CH_Offset;
                                lineVectors[1].Y = (int)Common.CScanMousePosition.Y;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 5, DirectXCommon.LineType.Dashed);

                                lineVectors[0].X = 0 - 1;
                                lineVectors[0].Y = (int)(Common.CScanMousePosition.Y + CH_L);
                                lineVectors[1].X = CH_Offset;
                                lineVectors[1].Y = (int)Common.CScanMousePosition.Y;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 5, DirectXCommon.LineType.Dashed);

                                // The right chevron mirrors the left one, starting one pixel past
                                // the right edge and meeting at Width - 15.
                                lineVectors[0].X = currentControl.Width + 1;
                                lineVectors[0].Y = (int)(Common.CScanMousePosition.Y - CH_L);
                                lineVectors[1].X = currentControl.Width - CH_Offset;
                                lineVectors[1].Y = (int)Common.CScanMousePosition.Y;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 5, DirectXCommon.LineType.Dashed);

                                lineVectors[0].X = currentControl.Width + 1;
                                lineVectors[0].Y = (int)(Common.CScanMousePosition.Y + CH_L);
                                lineVectors[1].X = currentControl.Width - CH_Offset;
                                lineVectors[1].Y = (int)Common.CScanMousePosition.Y;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 5, DirectXCommon.LineType.Dashed);
                            }
                            break;
                        }
                    // The Y-axis strip is on the right, so the marker is drawn only while the
                    // cursor is right of the strip's left edge.
                    case Common.RainbowBScan_Axis.Y_Axis:
                        {
                            if (Common.CScanMousePosition.X > yAxisBScanRect.Left)
                            {
                                lineVectors[0].X = yAxisBScanRect.Left;
                                lineVectors[0].Y = (int)Common.CScanMousePosition.Y;
                                lineVectors[1].X = yAxisBScanRect.Right;
                                lineVectors[1].Y = (int)Common.CScanMousePosition.Y;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 1, DirectXCommon.LineType.Dashed);

                                lineVectors[0].X = (int)Common.CScanMousePosition.X;
                                lineVectors[0].Y = yAxisBScanRect.Top + CH_Offset;
                                lineVectors[1].X = (int)Common.CScanMousePosition.X;
                                lineVectors[1].Y = currentControl.Height - CH_Offset;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 1, DirectXCommon.LineType.Dashed);

                                // The top chevron starts at (X, 15) and opens to X ± 8 at Y 0. The
                                // bottom chevron below mirrors it from Height - 15 to Height.
                                lineVectors[0].X = (int)Common.CScanMousePosition.X;
                                lineVectors[0].Y = 0 + CH_Offset;
                                lineVectors[1].X = (int)(Common.CScanMousePosition.X - CH_L);
                                lineVectors[1].Y = 0;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 5, DirectXCommon.LineType.Dashed);

                                lineVectors[0].X = (int)Common.CScanMousePosition.X;
                                lineVectors[0].Y = 0 + CH_Offset;
                                lineVectors[1].X = (int)(Common.CScanMousePosition.X + CH_L);
                                lineVectors[1].Y = 0;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 5, DirectXCommon.LineType.Dashed);


                                lineVectors[0].X = (int)Common.CScanMousePosition.X;
                                lineVectors[0].Y = currentControl.Height - CH_Offset;
                                lineVectors[1].X = (int)(Common.CScanMousePosition.X - CH_L);
                                lineVectors[1].Y = currentControl.Height;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 5, DirectXCommon.LineType.Dashed);

                                lineVectors[0].X = (int)Common.CScanMousePosition.X;
                                lineVectors[0].Y = currentControl.Height - CH_Offset;
                                lineVectors[1].X = (int)(Common.CScanMousePosition.X + CH_L);
                                lineVectors[1].Y = currentControl.Height;
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref ColTemp1, 5, DirectXCommon.LineType.Dashed);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Copies the raw data of the current layer into the filtered buffer and runs
        /// FilterZeroData over it. If any zero sample is still left, it runs a second pass on the
        /// filtered data. Any exception inside the try leaves the method silently, with the buffers
        /// as they were at that point.
        /// </summary>
        private void FilterData()
        {
            // Returns at once while GetDataFlag is set.
            if (Common.GetDataFlag)
            {
                return;
            }

            try
            {
                if (Common.RefreshCScan != false)
                {
                    // Returns without changes if there are no layers, or if the filtered set or
                    // this layer's entry has no array yet.
                    if (AnalyseData.cScanBuffer.Length == 0)
                    {
                        return;
                    }

                    if (AnalyseData.cScanBufferFiltered[0] == null)
                    {
                        return;
                    }

                    if (AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D] == null)
                    {
                        return;
                    }

                    // The filtered layer is reallocated only when it is shorter than the raw
                    // layer. A longer one is kept, and only its first raw-length elements are
                    // overwritten.
                    if (AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length < AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length)
                    {
                        AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D] = new float[AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length];
                    }

                    if (datafiltered == 0)
                    {
                        Array.Copy(AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D], AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D], AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length);
                    }
                    else
                    {
                        Array.Copy(AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D], AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D], AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length);
                    }

                    // The first pass reads the raw set and writes the filtered set.
                    FilterZeroData(AnalyseData.cScanBuffer, AnalyseData.cScanBufferFiltered);	// use filtered data for testing

                    int shift = 0;
                    // The step is a float, so the division is not truncated: a width of 1001
                    // with a step of 2 gives 500.5.
                    float CScanWidthSubdiv = Common.CScanWidth / Common.CScan_SaveEveryPosition;
                    float CScanLengthSubdiv = Common.CScanLength / Common.CScan_VerticalIncrement;
                    // The row stride used for indexing below is truncated to an int, while the
                    // loop bounds stay floats. Example: a width of 1001 with a step of 2 gives a
                    // stride of 500, and the int < 500.5 test lets i run from 0 to 500.
                    int CScanWidthInt = (int)(Common.CScanWidth / (double)Common.CScan_SaveEveryPosition);

                    // Scans row by row and stops at the first zero sample it finds. Only the
                    // presence of a zero matters, not its position.
                    for (int j = 0; j < CScanLengthSubdiv; j++)	// j = y axis
                    {
                        SumOfLine = 0;
                        for (int i = 0; i < CScanWidthSubdiv; i++)	// i = x axis
                        {
                            if (AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][i + (j * CScanWidthInt)] == 0)
                            {	// if last data point == 0 then just filter zero data around
                                shift = 1;
                                break;
                            }
                        }

                        if (shift != 0)
                        {
                            break;
                        }
                    }

                    // The second pass reads and writes the same filtered set, so it works on the
                    // output of the first pass.
                    if (shift != 0)
                    {
                        // only filter zero data again if required
                        FilterZeroData(AnalyseData.cScanBufferFiltered, AnalyseData.cScanBufferFiltered);	// use filtered data for testing
                    }

                    // The flag is nonzero only when this is not the first run since it was reset.
                    // In that case the layer in cScanBufferFilteredTemp is copied back over the
                    // filtered layer.
                    if (datafiltered != 0)
                    {
                        Array.Copy(AnalyseData.cScanBufferFilteredTemp[Common.CurrentCScanLayer_2D], AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D], AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length);
                    }

                    // Marks the layer as filtered, so FilterDataLowPass takes its copy-to-Temp
                    // path when it is called next.
                    datafiltered = 1;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs Filter_Data_Low_Pass NumberOfFilterLoops times on the current layer. The filtered
        /// buffer is the input and the Temp buffer is the output. No try block guards this method,
        /// so exceptions from it reach the caller.
        /// </summary>
        private void FilterDataLowPass()
        {
            if (Common.GetDataFlag)
            {
                return;
            }

            // Besides the refresh flag, the guards need the raw layer to exist and the layer index
            // to be inside the filtered array.
            if (Common.RefreshCScan != false)
            {
                if (AnalyseData.cScanBuffer.Length == 0)
                {
                    return;
                }

                if (AnalyseData.cScanBuffer[0] == null)
                {
                    return;
                }

                if (AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D] == null)
                {
                    return;
                }

                if (Common.CurrentCScanLayer_2D >= AnalyseData.cScanBufferFiltered.Length)
                {
                    return;
                }

                // On a first run, the filtered layer is seeded from the raw data and resized to
                // match it exactly. On later runs, the Temp layer is resized to match the filtered
                // layer and then filled from it.
                if (datafiltered == 0)
                {
                    if (AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D] == null || AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length != AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length)
                    {
                        AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D] = new float[AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length];
                    }

                    Array.Copy(AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D], AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D], AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length);
                }
                else
                {
                    if (AnalyseData.cScanBufferFilteredTemp[Common.CurrentCScanLayer_2D].Length != AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                    {
                        AnalyseData.cScanBufferFilteredTemp[Common.CurrentCScanLayer_2D] = new float[AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length];
                    }

                    Array.Copy(AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D], AnalyseData.cScanBufferFilteredTemp[Common.CurrentCScanLayer_2D], AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length);
                }

                FilterLoop = 0;
                // A count of zero or less skips filtering, but datafiltered is still set to 1
                // below.
                while (FilterLoop < Common.NumberOfFilterLoops)
                {
                    Filter_Data_Low_Pass(AnalyseData.cScanBufferFiltered, AnalyseData.cScanBufferFilteredTemp);	// use filtered data for testing

                    // When the flag is set, each pass's output is copied back into the filtered
                    // layer, so the next pass smooths the result of the last one. When
                    // FillDataFor3D calls this right after a FilterData run that got past its
                    // guards, the flag is already 1.
                    if (datafiltered != 0)
                    {
                        Array.Copy(AnalyseData.cScanBufferFilteredTemp[Common.CurrentCScanLayer_2D], AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D], AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length);
                    }

                    FilterLoop++;
                }
                // Leaves the flag set, so a later call without a reset takes the Temp path.
                datafiltered = 1;
            }
        }

        /// <summary>
        /// Builds the filtered data for every layer by pointing the global current layer at each
        /// layer in turn. It then puts back the layer that was being displayed.
        /// </summary>
        public void FillDataFor3D()
        {
            // Both filter methods return early unless this flag is set. The method does not clear
            // it afterwards.
            Common.RefreshCScan = true;

            // The filters read the layer index from Common, so the displayed layer is saved here
            // and restored at the end.
            int CurrentlyDisplayedLayer = Common.CurrentCScanLayer_2D;
            int Loop;
            int EndLoop;

            if (AnalyseData.cScanBuffer != null)
            {
                Loop = 0;
                EndLoop = AnalyseData.cScanBuffer.Length;

                for (Loop = 0; Loop < EndLoop; Loop++)
                {
                    Common.CurrentCScanLayer_2D = Loop;

                    // Resetting the flag makes FilterData take its first-run path for each layer.
                    // If FilterData returns at a guard, the flag stays 0 and FilterDataLowPass
                    // seeds the layer from the raw data.
                    datafiltered = 0;
                    FilterData();
                    FilterDataLowPass();
                }
            }

            // Also reached when the buffer is null, so the displayed layer is always put back.
            Common.CurrentCScanLayer_2D = CurrentlyDisplayedLayer;
        }
    }
}
