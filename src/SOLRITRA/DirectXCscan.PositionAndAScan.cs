/*
 * Renders the X-axis B-scan as one textured rectangle through an effect, maps mouse positions on
 * the C-scan to grid cells, buffer indices and thickness readings, and reads A-scans from a saved
 * file. Mouse handling runs from CScanXYPositionFromMouse or XYPositionFromMouse into
 * GetThicknessReading. That method snaps the position to the scan steps, stores the cell and
 * linear indices in Common, and then calls CScanPositionRasterForAScan, which needs those stored
 * values. Odd rows of the raster are mirrored in X, so the index of a cell depends on row parity.
 * The A-scan getters pick raw or pre-processed data; the pre-processed path reads an int32 header,
 * then seeks to index × record size in a view of AScanStream_Mem_Map and leaves results in
 * Common.tempAscanData and tempAscanData_Rainbow.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TALTEREX;

namespace SOLRITRA
{
    public partial class DirectXCscan
    {

        /// <summary>
        /// Draws the X-axis B-scan strip as one textured rectangle through effect_Colour. It
        /// returns true even when there is no texture to draw; only an exception returns false. The
        /// vertex buffer is created and disposed on every call, so nothing carries over between
        /// frames.
        /// </summary>
        private bool DrawX_BScan()
        {
            try
            {


                d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured.Format;
                // Pool.Default buffer sized for a single rectangle; it is released on every exit
                // path below, including the early returns when the texture is missing.
                vBuffer = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured), numberOfVerticiesPerRectangle, d3dDevice, 0, Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                xBScanSurface = new Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured[numberOfVerticiesPerRectangle];//two triangles per rectangle

                d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured.Format;
                // Placing the rectangle at xGridOffsetScroll before the vertices are built makes
                // the strip follow the horizontal scroll offset.
                xAxisBScanRect.X = xGridOffsetScroll;
                setupSingleSurface(ref xBScanSurface, xAxisBScanRect, 0, 0, 0);


                vBuffer.SetData(xBScanSurface, 0, 0);
                d3dDevice.SetStreamSource(0, vBuffer, 0);


                // A missing or disposed texture is not an error: the call skips drawing and still
                // reports success.
                if (xBScanTex == null) { vBuffer.Dispose(); return true; }

                if (xBScanTex.Disposed) { vBuffer.Dispose(); return true; }


                if (Common.Show_BScan_Rainbow)
                {

                    // While the mouse is down for C-scan scrolling the rainbow texture is not
                    // replotted, so the last plotted image is drawn; RainbowAxis_Trigger is
                    // cleared only after a replot.
                    if (!Common.MouseDownForCscanScolling)
                    {
  
                        PlotXAxisBscanRainbow(ref xBScanTex);
                        Common.RainbowAxis_Trigger = false;

                    }
                }
                else //pre rainbow 
                {
                    PlotXAxisBscan(ref xBScanTex, Common.Number_NScan_Lines);
                }

                // Solid fill applies only outside rainbow mode. Each channel of the ARGB value is
                // scaled to 0..1, so 0xFF808080 gives about (0.502, 0.502, 0.502, 1.0) for (R, G,
                // B, A).
                if ((Common.BScan_ColourType == Common.BScanType.SolidColour)&& (!Common.Show_BScan_Rainbow))
                {
                    // The Technique field holds a parameter handle here; the effect's technique
                    // itself is set by name further down.
                    Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("SingleColourOnly");
                    effect_Colour.SetValue(Technique, 1);

                    Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("FillColour");
                    effect_Colour.SetValue(Technique, new Microsoft.DirectX.Vector4((float)System.Drawing.Color.FromArgb((int)Common.BScan_SolidColour).R / (float)255.0, (float)System.Drawing.Color.FromArgb((int)Common.BScan_SolidColour).G / (float)255.0, (float)System.Drawing.Color.FromArgb((int)Common.BScan_SolidColour).B / (float)255.0, (float)System.Drawing.Color.FromArgb((int)Common.BScan_SolidColour).A / (float)255.0));

                }
                else
                {
                    Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("SingleColourOnly");
                    effect_Colour.SetValue(Technique, 0);
                }





                
                effect_Colour.Technique = "BlockTechnique"; 

                // Rainbow mode with default colours takes ScaleTex_BScan as the gradient; every
                // other case uses ScaleTex.
                if ((Common.Show_BScan_Rainbow) &&(Common.BScan_Rainbow_Default_Colours))
                {
                    Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("GradientTexture");
                    effect_Colour.SetValue(Technique, ScaleTex_BScan);
                }
                else
                {
                    Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("GradientTexture");
                    effect_Colour.SetValue(Technique, ScaleTex);
                }

                
                       
                Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("CMAPTexture");
                effect_Colour.SetValue(Technique, xBScanTex);


                // Linear rainbow mode passes 128 as MaxValue; log rainbow mode and all non-rainbow
                // modes pass 256.
                if ((Common.Show_BScan_Rainbow) &&(!Common.RainbowAxis_LogScale))
                {
                    Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("MaxValue");
                    effect_Colour.SetValue(Technique, 128);//128
                }
                else
                {
                    Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("MaxValue");
                    effect_Colour.SetValue(Technique, 256);
                }

              


                // UseLog is sent as a float 1 or 0 only in rainbow mode; outside it an integer 0
                // is set.
                if (Common.Show_BScan_Rainbow)
                {

                    Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("UseLog");
                    effect_Colour.SetValue(Technique, Common.RainbowAxis_LogScale ? 1.0f:0.0f);
                }
                else
                {
                    Technique = Microsoft.DirectX.Direct3D.EffectHandle.FromString("UseLog");
                    effect_Colour.SetValue(Technique, 0);
                }
 

                // Begin returns the number of passes, and each pass draws the same two triangles
                // of the strip from stream 0.
                int count = effect_Colour.Begin(0);

                for (int pass = 0; pass < count; pass++)
                {
                    effect_Colour.BeginPass(pass);
                    d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
                    effect_Colour.EndPass();
                }

                effect_Colour.End();

                // Both per-call objects are dropped after drawing; the next call rebuilds them.
                xBScanSurface = null;
                vBuffer.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                // The check skips a buffer that was never created or is already released.
                // Exceptions are shown in a message box rather than rethrown.
                if (vBuffer != null && !vBuffer.Disposed) vBuffer.Dispose();

                MessageBox.Show(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// numberOfRectangles cancels, so the result is CScanWidth /
        /// SurfaceRectsGrid_INITIAL.Height, e.g. 200 / 400 = 0.5 scan units per screen unit; if
        /// numberOfRectangles is zero the double division gives NaN.
        /// </summary>
        public double CalculateUnitScaleY()
        {
            return (((double)numberOfRectangles) * (double)Common.CScanWidth) / (((double)SurfaceRectsGrid_INITIAL.Height) * ((double)numberOfRectangles));
        }

        /// <summary>
        /// Scan units per screen unit across the initial grid, e.g. 100 / 400 = 0.25; a zero width
        /// gives infinity from the double division.
        /// </summary>
        public double CalculateUnitScaleX()
        {
            return ((double)Common.CScanWidth) / ((double)SurfaceRectsGrid_INITIAL.Width);
        }

        /// <summary>
        /// Only an increment of exactly 0.5 changes the value: it is floored to a whole number or
        /// to the half above, so 3.3 gives 3 and 3.7 gives 3.5. Truncation goes towards zero, so
        /// -1.3 gives -1. Any other increment returns the input unchanged.
        /// </summary>
        public double ConvertMousePosition(double MousePos, double Increment)
        {

            if(Increment==0.5)
            { 
                    if ((MousePos - (int)MousePos) < 0.5)
                   {
                        return (int)MousePos;
                     }
                    else
                    {
                        return (int)MousePos + Increment;
                     }
            }
            else
            {
                return MousePos;
            }
        }



        /// <summary>
        /// Converts a position in scan units to a cell of the C-scan grid and stores the cell, its
        /// linear indices and the reading in Common. It returns the reading, or 0 when the
        /// position, layer or buffer index is out of range, and CScanMeasurmentFromPosition_ISVALID
        /// tells a real zero from a missing value. The early return for a layer past the buffer
        /// count leaves every Common field unchanged.
        /// </summary>
        public float GetThicknessReading(PointF MousePosition, int Layer)
        {
            if(Layer>=AnalyseData.cScanBuffer.Length)
            {
                return 0;
            }


            // Dividing by the step sizes turns the position into cell counts before snapping.
            Common.CScanMousePosition_X = MousePosition.X / Common.CScan_SaveEveryPosition;
            Common.CScanMousePosition_Y = MousePosition.Y / Common.CScan_VerticalIncrement;


            // Example: X = 12.4 with SaveEveryPosition 0.5 gives 24.8, ConvertMousePosition gives
            // 24.5, and rounding away from zero gives 25. Y = 3.0 with VerticalIncrement 1 stays
            // 3.
            Common.CScanMousePosition_X = (int)(Math.Round(ConvertMousePosition(Common.CScanMousePosition_X, Common.CScan_SaveEveryPosition), MidpointRounding.AwayFromZero));
            Common.CScanMousePosition_Y = (int)(Math.Round(ConvertMousePosition(Common.CScanMousePosition_Y, Common.CScan_VerticalIncrement), MidpointRounding.AwayFromZero));

            Common.CScanLinearWidth = (int)(Common.CScanWidth / Common.CScan_SaveEveryPosition);
            Common.CScanLinearHeight = (int)(Common.CScanLength / Common.CScan_VerticalIncrement);



            // Clamping runs only when a value is strictly past the edge, so a cell equal to the
            // linear width or height is kept; a larger value is set to the edge minus one step
            // size.
            if (Common.CScanMousePosition_X<0) Common.CScanMousePosition_X = 0.0;
            else if (Common.CScanMousePosition_X > Common.CScanLinearWidth) Common.CScanMousePosition_X = Common.CScanLinearWidth - Common.CScan_SaveEveryPosition;

            if (Common.CScanMousePosition_Y < 0) Common.CScanMousePosition_Y = 0.0;
            else if (Common.CScanMousePosition_Y > Common.CScanLinearHeight) Common.CScanMousePosition_Y = Common.CScanLinearHeight - Common.CScan_VerticalIncrement;



            // With linear width 200, cell (25, 3) gives the row-major index 3 × 200 + 25 = 625.
            // CScanMousePositionInBuffer below uses the same formula with each term truncated
            // first.
            Common.CScanMousePosition_Linear = (int)(Common.CScanMousePosition_Y * Common.CScanLinearWidth + Common.CScanMousePosition_X);
            Common.CScanMousePosition_Linear_Y = (int)(((int)Common.CScanMousePosition_Y - Common.CScan_VerticalIncrement) * Common.CScanLinearWidth);
            Common.CScanMousePosition_Linear_X = (int)Common.CScanMousePosition_X;

            Common.CScanMousePositionInBuffer = ((int)Common.CScanMousePosition_Y * (int)Common.CScanLinearWidth + (int)Common.CScanMousePosition_X);

            // The range test uses the unsnapped input, so clamping above cannot make an outside
            // point count as valid.
            if ((MousePosition.Y >= 0) && (MousePosition.X >= 0) && (MousePosition.X <= Common.CScanWidth) && (MousePosition.Y <= Common.CScanLength))
            {
                // CScanPositionRasterForAScan reads the cell and linear width stored above, so it
                // must run after them.
                CScanPositionRasterForAScan();

                // A null layer 0 is treated as no C-scan data at all, before the requested layer
                // is checked.
                if (AnalyseData.cScanBuffer[0] != null)
                {
                    if (AnalyseData.cScanBuffer[Layer] != null)
                    {

                        // An index past the end of the layer buffer reports invalid instead of
                        // throwing.
                        if (Common.CScanMousePositionInBuffer < AnalyseData.cScanBuffer[Layer].Length)
                        {
                            Common.CScanMeasurmentFromPosition = (float)AnalyseData.cScanBuffer[Layer][Common.CScanMousePositionInBuffer];
                            Common.CScanMeasurmentFromPosition_ISVALID = true;
                        }
                        else
                        {
                            Common.CScanMeasurmentFromPosition = 0.0f;
                            Common.CScanMeasurmentFromPosition_ISVALID = false;
                        }
                    }
                    else
                    {
                        Common.CScanMeasurmentFromPosition = 0.0f;
                        Common.CScanMeasurmentFromPosition_ISVALID = false;
                    }
                }
                else
                {
                    Common.CScanMeasurmentFromPosition = 0.0f;
                    Common.CScanMeasurmentFromPosition_ISVALID = false;
                }
            }
            else
            {
                Common.CScanMeasurmentFromPosition = 0.0f;
                Common.CScanMeasurmentFromPosition_ISVALID = false;
            }

            return Common.CScanMeasurmentFromPosition;


        }

        /// <summary>
        /// Returns the row-major index of the A-scan under a point, with odd rows mirrored in X.
        /// Example with CScanWidth 100, SaveEveryPosition 0.5 and VerticalIncrement 1, a linear
        /// width of 200: point (10, 3) lies in odd row 3 and gives 600 + (200 - 20) = 780, and
        /// point (10, 2) with Horizontal gives 400 + 20 = 420. The linear width and height are also
        /// written back to Common.
        /// </summary>
        public int CScanPositionRasterForAScanFromPoint(PointF Pt, out DataReadDirection ReadDirection, BScan_Direction BScanOrientation)
        {
            Common.CScanLinearWidth = Common.CScanWidth / Common.CScan_SaveEveryPosition;
            Common.CScanLinearHeight = Common.CScanLength / Common.CScan_VerticalIncrement;


            remainderPosition_INT = (int)(Pt.Y / Common.CScan_VerticalIncrement);
            // IEEERemainder of an odd whole number by 2 is 1 or -1 and of an even one is 0, so
            // this is a parity test on the row.
            remainderPosition = Math.IEEERemainder(remainderPosition_INT, 2);

            if (remainderPosition != 0)
            {
                int CScanMousePosition_Y = (int)(Pt.Y / Common.CScan_VerticalIncrement);
                float CScanMousePosition_Raster = (CScanMousePosition_Y * Common.CScanLinearWidth);
                // On odd rows X is not truncated before the addition, so its fraction is dropped
                // only by the final cast.
                float CScanMousePosition_X = (int)Common.CScanLinearWidth - (Pt.X / Common.CScan_SaveEveryPosition);
                ReadDirection = DataReadDirection.LeftToRight;
                return (int)(CScanMousePosition_Raster + CScanMousePosition_X);
            }
            else
            {
                int CScanMousePosition_Y = (int)(Pt.Y / Common.CScan_VerticalIncrement);
                float CScanMousePosition_Raster = (CScanMousePosition_Y * Common.CScanLinearWidth);
                float CScanMousePosition_X = 0.0f;
                // Even rows mirror X only for a Vertical orientation; Horizontal keeps the plain
                // column.
                if (BScanOrientation == BScan_Direction.Horizontal)
                {
                    CScanMousePosition_X = ((int)(Pt.X / Common.CScan_SaveEveryPosition));
                }
                else
                {
                    CScanMousePosition_X = (int)(Common.CScanLinearWidth - (Pt.X / Common.CScan_SaveEveryPosition));
                }


                // The reported direction is RightToLeft for every even row, whichever orientation
                // was used.
                ReadDirection = DataReadDirection.RightToLeft;
                return (int)(CScanMousePosition_Raster + CScanMousePosition_X);
            }
        }

        /// <summary>
        /// Turns the cell stored by GetThicknessReading into a raster index in
        /// Common.CScanMousePosition_Raster, mirroring X on rows judged odd. Example with linear
        /// width 200, cell (25, 3) and increment 1: IEEERemainder(3, 2) is -1, the retry with 3 / 1
        /// is also -1, so the index is 600 + (200 - 25 - 1) = 774; row 4 gives 800 + 25 = 825. The
        /// mirrored form subtracts 1 so column 0 lands on the last slot of its row.
        /// </summary>
        public void CScanPositionRasterForAScan()
        {
            double remainderPosition_Max;
            // Increments below 1 test the row against 4 instead of 2.
            if (Common.CScan_VerticalIncrement >= 1)
            {
                remainderPosition_Max = 2;
            }
            else
            {
                remainderPosition_Max = 4;

            }

            remainderPosition = Math.IEEERemainder(Common.CScanMousePosition_Y, remainderPosition_Max);

            // The second test, on the row divided by the increment, runs only when the first was
            // nonzero; a zero from either test keeps forward order.
            if (remainderPosition != 0)
            {

                remainderPosition = Math.IEEERemainder(Common.CScanMousePosition_Y / Common.CScan_VerticalIncrement, remainderPosition_Max);
            }
            if (remainderPosition != 0)
            {

                Common.CScanMousePosition_Raster = (int)((Common.CScanMousePosition_Y * Common.CScanLinearWidth) + (Common.CScanLinearWidth - Common.CScanMousePosition_X - 1));
            }
            else
            {
                Common.CScanMousePosition_Raster = (int)((Common.CScanMousePosition_Y * Common.CScanLinearWidth) + Common.CScanMousePosition_X);
            }
        }

        /// <summary>
        /// Converts a screen point to scan coordinates measured from the grid's corner, with Y
        /// counted along the direction of travel. Example: GridRect.Width 400 and CScanWidth 100
        /// give xScale 4; a centre X of 300 puts the left edge at 100, so screen X 180 maps to 20.
        /// </summary>
        public PointF XYPositionFromMouse(PointF pt, bool GetThicknessReadingFlag)
        {

            // Runs before GridRect and PositionOfGridCentre are read below.
            GetXandYCoordinatesFromGridOffsetScroll();

            double gridwidth = Common.CScanWidth;
            double gridHeight = (numberOfRectangles) * Common.CScanWidth;

            double xScale = GridRect.Width / gridwidth; ;
            // gridHeight divided by numberOfRectangles is CScanWidth again, so both scales are
            // relative to the scan width.
            double yScale = GridRect.Height / ((double)gridHeight / (double)numberOfRectangles);

            PointF topLeftCorner = new PointF();
            // Forwards scans put the origin below the centre in screen Y and Y grows as the mouse
            // moves up; backwards scans put it above and Y grows as the mouse moves down.
            if (Common.DirectionOfTravelCScan_DuringScan == Common.ScanTravelDirection.Forwards)
            {
                topLeftCorner.Y = (float)(PositionOfGridCentre.Y + (yScale * ((double)(gridHeight) / 2f)));
            }
            else
            {
                topLeftCorner.Y = (float)(PositionOfGridCentre.Y - (yScale * ((double)(gridHeight) / 2f)));
            }

            topLeftCorner.X = (float)(PositionOfGridCentre.X - (xScale * ((gridwidth) / 2f)));

            PointF Relative = new PointF();





            Relative.X = (float)(((pt.X - topLeftCorner.X) / xScale));





            if (Common.DirectionOfTravelCScan_DuringScan == Common.ScanTravelDirection.Forwards)
            {
                Relative.Y = (float)((topLeftCorner.Y - pt.Y) / yScale);
            }
            else
            {
                Relative.Y = (float)((pt.Y - topLeftCorner.Y) / yScale);
            }






            // The reading uses the current 2D layer and is stored in Common; the returned point
            // itself is not snapped.
            if (GetThicknessReadingFlag) GetThicknessReading(Relative, Common.CurrentCScanLayer_2D);





            return Relative;
        }



        /// <summary>
        /// Converts Common.CScanMousePosition into scan coordinates using the grid position and
        /// unit scales, then optionally takes a reading. It does nothing while the context menu is
        /// open or an animation runs, or while LockOnThisAScan is set unless overrideLock is true.
        /// </summary>
        public void CScanXYPositionFromMouse(bool GetThicknessReadingFlag, bool overrideLock)
        {

            if (Program.ParentForm.ChildForm_CScanForm.drawCscan1.contextMenuStrip1.Visible) return;
            if (Common.CScan_AnimationInProgress) return;
            if (!overrideLock)
            { if (Common.LockOnThisAScan) { return; } }


            // PointF is a struct, so this is a copy; later changes to Common.CScanMousePosition do
            // not affect the values below.
            tempCScanMousePosition = Common.CScanMousePosition;
            Unit = CalculateUnitScaleX();
            LeftOfScanArea = Unit * SurfaceRectsGrid.X;
            MousePositionInScanAreaFromLeft = Unit * tempCScanMousePosition.X;

            // Example: with Unit 0.25, grid X 40 and mouse X 120, X is 30 - 10 = 20, and the
            // half-step subtraction below with SaveEveryPosition 0.5 gives 19.75.
            tempCScanMouseOverPosition.X = (float)(MousePositionInScanAreaFromLeft - LeftOfScanArea);
            tempCScanMouseOverPosition.X = (float)(tempCScanMouseOverPosition.X - (Common.CScan_SaveEveryPosition / (float)2.0));



            Unit = CalculateUnitScaleY();
            TopOfScanArea = Unit * SurfaceRectsGrid.Y;
            // Both values equal CScanWidth × numberOfRectangles, the full stacked length in scan
            // units.
            HeightOfScanAreaInScreenUnits = Unit * ((double)SurfaceRectsGrid_INITIAL.Height * (double)numberOfRectangles);
            LengthOfScanInUnits = Unit * ((double)SurfaceRectsGrid_INITIAL.Height * (double)numberOfRectangles);
            // Backwards measures from the far end and adds the mouse Y; forwards subtracts the
            // mouse Y from the grid top, so moving the mouse up increases Y.
            if (Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Backwards)
            {
                MeasurmentFromZero = LengthOfScanInUnits + (Unit * tempCScanMousePosition.Y) - TopOfScanArea;
            }
            else
            {
                MeasurmentFromZero = TopOfScanArea - (Unit * tempCScanMousePosition.Y);
            }

            tempCScanMouseOverPosition.Y = (float)MeasurmentFromZero;
            // Half a vertical step is taken off, matching the half-step shift applied to X.
            tempCScanMouseOverPosition.Y = (float)(tempCScanMouseOverPosition.Y - (Common.CScan_VerticalIncrement / (float)2.0));

            if (GetThicknessReadingFlag) GetThicknessReading(tempCScanMouseOverPosition, Common.CurrentCScanLayer_2D);

        }

        /// <summary>
        /// Default entry point: takes a reading and respects the A-scan lock.
        /// </summary>
        public void CalculateCScanXYPositionFromMouse()
        {
            CScanXYPositionFromMouse(true, false);
        }


        /// <summary>
        /// Chooses the source for a run of A-scans: raw data when pre-processed data is not wanted
        /// or its temp file is missing, otherwise the batch reader, with the stepped form used only
        /// when JumpOffset is positive. The raw path reads with a Horizontal orientation and
        /// ignores the count and offsets. Any exception is swallowed and 1 is returned.
        /// </summary>
        public int GetAScan_Batch(PointF PositionInMM, bool Use_Pre_Processed_Data_if_Available, int numberOfAScans, int StartOffset, int JumpOffset)
        {
            try
            {

                if (!Use_Pre_Processed_Data_if_Available)
                {
                    return GetAScan_RAW(PositionInMM, BScan_Direction.Horizontal);
                }



                if (System.IO.File.Exists(Common.SaveAScanReProcessedData_TempFile))
                {
                    if (JumpOffset > 0)
                    {
                        return GetAScan_PreProcessed_Batch(PositionInMM, numberOfAScans, JumpOffset, StartOffset);
                    }
                    else
                    {
                        return GetAScan_PreProcessed_Batch(PositionInMM, numberOfAScans);
                    }
                }
                else
                {
                    return GetAScan_RAW(PositionInMM, BScan_Direction.Horizontal);
                }

            }
            catch (Exception)
            {
            }

            return 1;
        }

        /// <summary>
        /// Reads numberOfAScans consecutive records, starting at the one under the point, into
        /// Common.tempAscanData and returns the record size, or 0 on failure. The file starts with
        /// int32 fields: version, buffer length and, for versions other than 1, the display
        /// resolution.
        /// </summary>
        private int GetAScan_PreProcessed_Batch(PointF PositionInMM, int numberOfAScans)
        {

            int CScanAScanBufferPosition = 0;

            if (System.IO.File.Exists(Common.SaveAScanReProcessedData_TempFile))
            {
                DataReadDirection ReadDirection;
                CScanAScanBufferPosition = CScanPositionRasterForAScanFromPoint(PositionInMM, out ReadDirection, BScan_Direction.Horizontal);

                if (CScanAScanBufferPosition < 0)
                {
                    return 0;
                }

                if (OpenAScanFileStream(Common.SaveAScanReProcessedData_TempFile))
                {


                    // Only the 12-byte header is mapped at first; the reader is closed and
                    // replaced with a data view once the offset is known.
                    AScanBinaryReader = new BinaryReader(AScanStream_Mem_Map.CreateViewStream(0, 12));

                    if (AScanBinaryReader.BaseStream.Length == 0) { return 0; }


                    SaveAScan_Version = AScanBinaryReader.ReadInt32();
                    SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();

                    // A negative stored length flags the A-scan data as unavailable.
                    if (SaveAScan_LengthOfBuffer < 0)
                    {
                        Common.LoadedAScanDataUNAVAILABLE = true;
                        return 0;
                    }


                    // Version 1 records are SaveAScan_LengthOfBuffer bytes after an 8-byte header;
                    // other versions use Resolution_Display bytes after a 12-byte header. Example
                    // with Resolution_Display 512 and index 780: 780 × 512 + 12 = 399372. In that
                    // branch the int-by-uint product is computed as a long.
                    if (SaveAScan_Version == 1)
                    {
                        UT.UT.Resolution = (uint)SaveAScan_LengthOfBuffer;
                        SaveAScan_BufferPosition = (long)CScanAScanBufferPosition * SaveAScan_LengthOfBuffer + 8; //Point to start of ascan in file
                    }
                    else
                    {
                        // The stored buffer length is pushed to the UT device before the display
                        // resolution is read from the header.
                        TALTEREX.CommonDevices.UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                        TALTEREX.CommonDevices.UTDevice.applyBufferLength();
                        UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();

                        SaveAScan_BufferPosition = CScanAScanBufferPosition * UT.UT.Resolution_Display + 12; //Point to start of ascan in file
                    }


                    AScanBinaryReader.Close();


                    System.IO.FileInfo ScanDataTempFile = new System.IO.FileInfo(Common.SaveAScanReProcessedData_TempFile);

                   // The view covers numberOfAScans records from the start offset.
                   AScanBinaryReader = new BinaryReader((AScanStream_Mem_Map.CreateViewStream(SaveAScan_BufferPosition, UT.UT.Resolution_Display * numberOfAScans)));

                    
                        // The read runs only when the offset lies inside the file; otherwise
                        // tempAscanData keeps what it held. A result of two bytes or fewer flags
                        // the data unavailable.
                        if (SaveAScan_BufferPosition < ScanDataTempFile.Length)
                        {
                            Common.tempAscanData = AScanBinaryReader.ReadBytes((int)UT.UT.Resolution_Display * numberOfAScans);
                        if (Common.tempAscanData.Length <= 2)
                        {
                            Common.LoadedAScanDataUNAVAILABLE = true;
                        }
                    }

                    AScanBinaryReader.Close();
                    ScanDataTempFile = null;



                    // Array assignment copies the reference, so the rainbow and plain buffers are
                    // the same array.
                    Common.tempAscanData_Rainbow = Common.tempAscanData;




                    CloseAScanFileStream();

                    return (int)UT.UT.Resolution_Display;
                }
            }

            return 0;

        }
    


    /// <summary>
    /// Reads numberOfAScans A-scans, one per scan line, taking the column under PositionInMM.X in
    /// each line of the mirrored raster into a new Common.tempAscanData_Rainbow. It returns the
    /// record size or 0, and parses the header as the other batch reader does.
    /// </summary>
    private int GetAScan_PreProcessed_Batch(PointF PositionInMM, int numberOfAScans, int JumpOffset , int StartOffset)
    {


        int CScanAScanBufferPosition = 0;

        if (System.IO.File.Exists(Common.SaveAScanReProcessedData_TempFile))
        {
            DataReadDirection ReadDirection;
            CScanAScanBufferPosition = CScanPositionRasterForAScanFromPoint(PositionInMM, out ReadDirection, BScan_Direction.Vertical);

            if (CScanAScanBufferPosition < 0)
            {
                return 0;
            }

            if (OpenAScanFileStream(Common.SaveAScanReProcessedData_TempFile))
            {


                AScanBinaryReader = new BinaryReader(AScanStream_Mem_Map.CreateViewStream(0, 12));

                if (AScanBinaryReader.BaseStream.Length == 0) { return 0; }


                SaveAScan_Version = AScanBinaryReader.ReadInt32();
                SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();

                if (SaveAScan_LengthOfBuffer < 0)
                {
                    Common.LoadedAScanDataUNAVAILABLE = true;
                    return 0;
                }



                if (SaveAScan_Version == 1)
                {
                    UT.UT.Resolution = (uint)SaveAScan_LengthOfBuffer;
                    SaveAScan_BufferPosition = (long)CScanAScanBufferPosition * SaveAScan_LengthOfBuffer + 8; //Point to start of ascan in file
                }
                else
                {
                    TALTEREX.CommonDevices.UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                    TALTEREX.CommonDevices.UTDevice.applyBufferLength();
                    UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();

                    SaveAScan_BufferPosition = CScanAScanBufferPosition * UT.UT.Resolution_Display + 12; //Point to start of ascan in file
                }


                AScanBinaryReader.Close();


                System.IO.FileInfo ScanDataTempFile = new System.IO.FileInfo(Common.SaveAScanReProcessedData_TempFile);
                // The view ends at record numberOfAScans × JumpOffset + StartOffset, capped at the
                // file length, and starts StartOffset records after the 12-byte header; an end
                // before the start returns 0.
                long length = (int)(UT.UT.Resolution_Display * numberOfAScans * JumpOffset + StartOffset * (int)UT.UT.Resolution_Display);
                if(ScanDataTempFile.Length<length)
                {
                    length = (int)ScanDataTempFile.Length;
                }
                long position = 12 + StartOffset * (int)UT.UT.Resolution_Display;
                
                if ((length - position)<0)
                {
                    return 0;
                }

                    AScanBinaryReader = new BinaryReader((AScanStream_Mem_Map.CreateViewStream(position, length - position)));

                
               
                // The new buffer is zero-filled with one slot per A-scan, so slots whose record
                // lies past the view stay zero.
                Common.tempAscanData_Rainbow = new byte[UT.UT.Resolution_Display * numberOfAScans];

                int multiplicand;

                // Even lines count the column from the line start and odd lines count back from
                // the next line's start. Example with linear width 200 and column 20: t = 0 gives
                // record 20, t = 1 gives 400 - 20 = 380, t = 2 gives 420; each is multiplied by
                // the record size and taken from the view start.
                for (int t = 0; t < numberOfAScans; t++)
                {
                    if (System.Math.IEEERemainder(t, 2) != 0)
                    {
                        multiplicand = (int)((t + 1) * (Common.CScanWidth / Common.CScan_SaveEveryPosition)) - (int)(PositionInMM.X / Common.CScan_SaveEveryPosition);
                    }
                    else
                    {
                        multiplicand = (int)(t * (Common.CScanWidth / Common.CScan_SaveEveryPosition)) + (int)(PositionInMM.X / Common.CScan_SaveEveryPosition);
                    }

                    multiplicand = multiplicand * (int)UT.UT.Resolution_Display;

                    // A record is copied only when it ends strictly before the end of the view.
                    if ((multiplicand + UT.UT.Resolution_Display) < AScanBinaryReader.BaseStream.Length)
                    {
                        AScanBinaryReader.BaseStream.Seek(multiplicand, SeekOrigin.Begin);

                        Buffer.BlockCopy(AScanBinaryReader.ReadBytes((int)UT.UT.Resolution_Display), 0,Common.tempAscanData_Rainbow, (int)(UT.UT.Resolution_Display * t), (int)UT.UT.Resolution_Display);


                        // The unavailable check reads Common.tempAscanData and ends the loop when
                        // it has two bytes or fewer.
                        if (Common.tempAscanData.Length <= 2)
                        {
                            Common.LoadedAScanDataUNAVAILABLE = true;
                            break;
                        }
                    }
                }
               

                AScanBinaryReader.Close();
                ScanDataTempFile = null;





                CloseAScanFileStream();

                return (int)UT.UT.Resolution_Display;
            }
        }

        return 0;

    }

        /// <summary>
        /// Chooses raw or pre-processed data for one A-scan. Only the raw path uses
        /// BScanOrientation; the pre-processed reader always computes the index with Vertical. Any
        /// exception is swallowed and 1 is returned.
        /// </summary>
        public int GetAScan(PointF PositionInMM, bool Use_Pre_Processed_Data_if_Available, BScan_Direction BScanOrientation)
        {
            try
            {
                if (!Use_Pre_Processed_Data_if_Available)
                {

                    return GetAScan_RAW(PositionInMM, BScanOrientation);

                }

                if (System.IO.File.Exists(Common.SaveAScanReProcessedData_TempFile))
                {
                    return GetAScan_PreProcessed(PositionInMM);
                }
                else
                {
                    return GetAScan_RAW(PositionInMM, BScanOrientation);
                }

            }
            catch (Exception)
            {
            }

            return 1;
        }

        /// <summary>
        /// Reads the single record under the point into Common.tempAscanData and returns 1, or 0
        /// when the index is negative, the file is missing or cannot be opened, or the header is
        /// empty or has a negative length. Header parsing and offsets match the batch reader.
        /// </summary>
        private int GetAScan_PreProcessed(PointF PositionInMM)
        {
            int CScanAScanBufferPosition = 0;

            if (System.IO.File.Exists(Common.SaveAScanReProcessedData_TempFile))
            {
                DataReadDirection ReadDirection;
                CScanAScanBufferPosition = CScanPositionRasterForAScanFromPoint(PositionInMM, out ReadDirection, BScanOrientation: BScan_Direction.Vertical);

                if (CScanAScanBufferPosition < 0)
                {
                    return 0;
                }

                if (OpenAScanFileStream(Common.SaveAScanReProcessedData_TempFile))
                {


                    AScanBinaryReader = new BinaryReader(AScanStream_Mem_Map.CreateViewStream(0, 12));

                    if (AScanBinaryReader.BaseStream.Length == 0) { return 0; }


                    SaveAScan_Version = AScanBinaryReader.ReadInt32();
                    SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();

                    if (SaveAScan_LengthOfBuffer < 0)
                    {
                        Common.LoadedAScanDataUNAVAILABLE = true;
                        return 0;
                    }



                    if (SaveAScan_Version == 1)
                    {
                        UT.UT.Resolution = (uint)SaveAScan_LengthOfBuffer;
                        SaveAScan_BufferPosition = (long)CScanAScanBufferPosition * SaveAScan_LengthOfBuffer + 8; //Point to start of ascan in file
                    }
                    else
                    {
                        TALTEREX.CommonDevices.UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                        TALTEREX.CommonDevices.UTDevice.applyBufferLength();
                        UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();

                        SaveAScan_BufferPosition = CScanAScanBufferPosition * UT.UT.Resolution_Display + 12; //Point to start of ascan in file
                    }


                    AScanBinaryReader.Close();

                     // The length used for cScanBufferLength and the range check below comes from
                     // SaveAScanData_TempFile, while the record is read from the view of the
                     // pre-processed file.
                     System.IO.FileInfo ScanDataTempFile = new System.IO.FileInfo(Common.SaveAScanData_TempFile);

                    AScanBinaryReader = new BinaryReader((AScanStream_Mem_Map.CreateViewStream(SaveAScan_BufferPosition, UT.UT.Resolution_Display)));

                    if (SaveAScan_LengthOfBuffer != 0)
                    {
                        // That file's length in whole records, e.g. 1024000 bytes / 512 = 2000; it
                        // is 0 when the stored buffer length is 0.
                        cScanBufferLength = (int)(ScanDataTempFile.Length / UT.UT.Resolution_Display);  //This is the total length
                    }
                    else
                    {
                        cScanBufferLength = 0;  //This is the total length
                    }

                   
                        if (SaveAScan_BufferPosition < ScanDataTempFile.Length)
                        {
                        Common.tempAscanData = AScanBinaryReader.ReadBytes((int)UT.UT.Resolution_Display);
                        if (Common.tempAscanData.Length <= 2)
                        {
                            Common.LoadedAScanDataUNAVAILABLE = true;
                        }
                        }
                    
                    AScanBinaryReader.Close();
                    ScanDataTempFile = null;



                    // Both buffers refer to the same array after this, as in the batch reader.
                    Common.tempAscanData_Rainbow = Common.tempAscanData;

                    CloseAScanFileStream();

                    // Success returns 1 here, whereas the batch readers return the record size.
                    return 1;
                }
            }

            return 0;
        }



    }
}
