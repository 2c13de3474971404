/*
 * Renders vertical B-scan strips into level 0 of Direct3D textures by locking the surface, writing
 * cells row by row through raw pointers, and unlocking it again. The rainbow variant fills each
 * row with per-column peak amplitudes taken from A-scan data fetched for that row's Y position.
 * The two plot variants read one column of the current layer's filtered C-scan buffer and draw
 * each row as a bar or as short line segments whose length follows the value. The two clear
 * methods write uint ARGB colours instead of floats to reset a texture to a background with border
 * lines. All of these methods keep the surface description, pitch, write pointers, colours and
 * loop counters in shared instance fields, so each call overwrites what the last one left there
 * and calls must not overlap. Rows are stepped by the pitch divided by four, the size of one float
 * or uint cell.
 */
namespace SOLRITRA
{
    using TALTEREX;
    using System;
    using System.Drawing;
    using System.IO;

    public partial class DirectXCscan
    {
        /// <summary>
        /// Each texture row is one Y position, and each of its width cells holds the peak of a
        /// group of that position's A-scan samples. Returns 0 without touching the texture when the
        /// rainbow view is off, the loaded A-scan file is missing or the trigger is unset. Returns
        /// 1 after unlocking when the batch fetch gives 1 or less, and returns 2 after drawing.
        /// Unlike Ver2 and the clear methods, no exception handling surrounds the lock.
        /// </summary>
        private unsafe int PlotYAxisBscanRainbow(ref Microsoft.DirectX.Direct3D.Texture tex, int SurfaceRectangleNumber, int NumberOfSurfaces)
        {
            if (!Common.Show_BScan_Rainbow)
            {
                return 0;
            }
            // These checks all run before the lock, so the early returns leave nothing to unlock.
            if (!File.Exists(Common.SaveAScanData_Loaded))
            {
                return 0;
            }
            if (!Common.RainbowAxis_Trigger)
            {
                return 0;
            }
            long dataIndex = 0L;
            bool AmplitudeOfAllPosData = false;
            // The current mouse-over position is kept in RainboxAxis_Y_pt before any drawing
            // starts.
            this.RainboxAxis_Y_pt = this.tempCScanMouseOverPosition;
            this.s = tex.GetLevelDescription(0);
            int height = this.s.Height;
            int width = this.s.Width;
            // This first value comes from Common.tempAscanData. The temp-file branches recompute
            // it from tempAscanData_Rainbow after each fetch, and the batch branches use
            // BScanWindowScalar instead. For example, 1000 samples over width 250 give 4, while
            // 999 give 3 because the float quotient 3.996 is truncated.
            int samplesPerColumn = (int)(((float)Common.tempAscanData.Length) / ((float)width));
            int peakAmplitude = 0;
            int sampleOffset = 0;
            // LockFlags.None keeps the existing contents, so a row skipped below keeps whatever an
            // earlier draw left in it. The pitch comes back in bytes.
            Microsoft.DirectX.Direct3D.GraphicsStream stm = tex.LockRectangle(0, Microsoft.DirectX.Direct3D.LockFlags.None, out this.pitch);
            this.ptrData_Shader = (float*)stm.InternalData.ToPointer();
            this.ptrDataHead_Shader = this.ptrData_Shader;
            // Index of this surface's first cell in a buffer made of consecutive textureWidth by
            // height blocks. Surface 2 with textureWidth 256 and height 64 starts at 32768.
            this.RectangleOffset = SurfaceRectangleNumber * (this.textureWidth * this.s.Height);
            OnChanged(null);

            // Forward travel writes from the last row upward, so data row 0 lands at the bottom.
            // The reverse branches further down start at the head and step downward instead.
            if (Common.DirectionOfTravelCScan_DuringScan == Common.ScanTravelDirection.Forwards)
            {
                // pitch / 4 is the row stride in floats, so this moves the pointer to the start of
                // the last row.
                this.ptrData_Shader += (this.pitch / 4) * (this.s.Height - 1);
                UInt32 temp = 0;
                if (File.Exists(Common.SaveAScanReProcessedData_TempFile))
                {
                    PointF pt = new PointF();
                    // For forward travel the X position is shifted one save step past the rainbow
                    // position. The reverse batch branch uses the rainbow X unchanged.
                    pt.X = Common.Rainbow_PositionInMM.X + ((float)Common.CScan_SaveEveryPosition);
                    // The batch starts at the surface's first row.
                    this.tex_loop_y = 0;
                    // Y is the surface's first row in scan units. Surface 2 with textureHeight 64
                    // and increment 0.5 gives 64, and the int cast drops any fraction.
                    pt.Y = (int)(((float)SurfaceRectangleNumber * textureHeight * Common.CScan_VerticalIncrement) + (tex_loop_y * Common.CScan_VerticalIncrement));
                    // Requests s.Height A-scans starting at pt. The offset argument is the surface
                    // number times n squared, and the last argument is n, where n is CScanWidth
                    // divided by CScan_SaveEveryPosition. With n = 100 and surface 3 the offset is
                    // 30000. The results are read afterwards from Common.tempAscanData_Rainbow.
                    int res = GetAScan_Batch(pt, true, this.s.Height, (int)(SurfaceRectangleNumber * ((Common.CScanWidth / Common.CScan_SaveEveryPosition) * (Common.CScanWidth / Common.CScan_SaveEveryPosition))), (int)((Common.CScanWidth / Common.CScan_SaveEveryPosition)));
                    // The texture is already locked at this point, so this early exit must unlock
                    // before returning 1.
                    if (res <= 1)
                    {
                        tex.UnlockRectangle(0);
                        return 1;
                    }
                    // Either condition lets drawing go ahead. With AmplitudeOfAllPosData set, the
                    // read index below leaves out the row offset.
                    if ((Common.tempAscanData_Rainbow != null) | AmplitudeOfAllPosData)
                    {
                        //Scan in the X direction
                        for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height; this.tex_loop_y++)
                        {
                            sampleOffset = 0;

                            // temp is where this row's samples begin in the batch buffer, with one
                            // block of Resolution_Display samples per row. Row 3 at a resolution
                            // of 512 starts at 1536.
                            temp = (UInt32)((this.tex_loop_y) * UT.UT.Resolution_Display);

                            for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                            {
                                this.ptrData_Shader[this.tex_loop_x] = 0;


                                if (res != 0)
                                {
                                    peakAmplitude = 0;
                                    sampleOffset = 0;
                                    // Each output column takes the peak over BScanWindowScalar
                                    // consecutive samples. With a window of 4, column 10 of row 3
                                    // at resolution 512 reads indices 1576 to 1579.
                                    while (sampleOffset < this.BScanWindowScalar)
                                    {
                                        if (AmplitudeOfAllPosData)
                                        {
                                            // With the flag set every row indexes from the start
                                            // of the buffer, so all rows read the same samples.
                                            dataIndex = (long)(((this.tex_loop_x) * this.BScanWindowScalar) + sampleOffset);
                                        }
                                        else
                                        {
                                            dataIndex = (long)(((temp + (this.tex_loop_x) * this.BScanWindowScalar) + sampleOffset));
                                        }
                                        // Reaching the buffer end breaks out of the window early,
                                        // and the column keeps the peak found so far. Later
                                        // columns then start past the end too, so they find no
                                        // samples and are raised to the floor.
                                        if (dataIndex >= 0)
                                        {
                                            if (dataIndex >= Common.tempAscanData_Rainbow.Length)
                                            {
                                                break;
                                            }
                                            // The sample is cast to short, made absolute and
                                            // narrowed to byte, so only the low eight bits of the
                                            // magnitude are compared. Both -20 and 20 count as 20.
                                            if (((byte)Math.Abs((short)Common.tempAscanData_Rainbow[(int)dataIndex])) > peakAmplitude)
                                            {
                                                peakAmplitude = (byte)Math.Abs((short)Common.tempAscanData_Rainbow[(int)dataIndex]);
                                            }
                                        }
                                        sampleOffset++;
                                    }

                                    // peakAmplitude is an integer, so this NaN test can never succeed. The
                                    // floor of 2 on the next check is what takes effect.
                                    if (double.IsNaN((double)peakAmplitude))
                                    {
                                        peakAmplitude = 2;
                                    }
                                    if (peakAmplitude <= 2)
                                    {
                                        peakAmplitude = 2;
                                    }
                                    // The peak is stored as a raw value from 2 to 255, not scaled
                                    // to the 0 to 1 range that PlotYAxisBscan uses.
                                    this.colour = peakAmplitude;
                                    this.ptrData_Shader[this.tex_loop_x] = this.colour;
                                }

                            }
                            // Steps one row up for the next Y position. After the last row the
                            // pointer sits above the head, but nothing writes through it before
                            // the unlock.
                            this.ptrData_Shader -= this.pitch / 4;

                        }
                    }

                }
                else if (File.Exists(Common.SaveAScanData_TempFile))
                {
                    // Without a reprocessed file, every row fetches its own A-scan with GetAScan
                    // at the crosshair X and that row's Y. That costs one call per row instead of
                    // one batch.
                    for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height; this.tex_loop_y++)
                    {
                        // Y uses the same base as the batch start, advanced one vertical increment
                        // per row.
                        PointF tempP1 = new PointF(this.DrawCrossHair_Rainbow_pt2.X, (int)(((float)SurfaceRectangleNumber * textureHeight * Common.CScan_VerticalIncrement) + (this.tex_loop_y * Common.CScan_VerticalIncrement)));
                        this.RasterPosition = this.CScanPositionRasterForAScanFromPoint(tempP1, out DataReadDirection readDirection, BScan_Direction.Vertical);
                        // A raster position past the C-scan buffer length means there is no data
                        // for this Y, so the row is cleared. (ptr - 1)[width - x] addresses the
                        // same cells as ptr[width - 1 - x], that is columns width-1 down to 0.
                        if (this.RasterPosition > this.cScanBufferLength)
                        {
                            for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                            {
                                (this.ptrData_Shader - 1)[width - this.tex_loop_x] = 0;
                            }
                        }
                        else if (0 != this.GetAScan(tempP1, true, BScan_Direction.Vertical))
                        {
                            // Recomputed from the A-scan just fetched, so each row is split evenly
                            // across the width. Samples beyond width times samplesPerColumn are
                            // not read.
                            samplesPerColumn = (int)(((float)Common.tempAscanData_Rainbow.Length) / ((float)width));
                            peakAmplitude = 0;
                            sampleOffset = 0;
                            for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                            {
                                peakAmplitude = 0;
                                sampleOffset = 0;
                                while (sampleOffset < samplesPerColumn)
                                {
                                    // Samples are read from the end backwards and then written to
                                    // the mirrored column, so the two reversals cancel. With 1000
                                    // samples and width 250, cell 249 gets the peak of samples 999
                                    // to 996 and cell 0 the peak of samples 3 to 0. Unlike the
                                    // batch branch, raw signed values are compared, so negative
                                    // samples never lift the peak above 0.
                                    if (peakAmplitude < Common.tempAscanData_Rainbow[(Common.tempAscanData_Rainbow.Length - 1) - ((this.tex_loop_x * samplesPerColumn) + sampleOffset)])
                                    {
                                        peakAmplitude = Common.tempAscanData_Rainbow[(Common.tempAscanData_Rainbow.Length - 1) - ((this.tex_loop_x * samplesPerColumn) + sampleOffset)];
                                    }
                                    sampleOffset++;
                                }
                                if (double.IsNaN((double)peakAmplitude))
                                {
                                    peakAmplitude = 2;
                                }
                                // A peak of 2 or less, including a window of only negative
                                // samples, becomes 2. Drawn cells are therefore never below 2,
                                // while cleared cells hold 0.
                                if (peakAmplitude <= 2)
                                {
                                    peakAmplitude = 2;
                                }
                                this.colour = peakAmplitude;
                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.colour;
                            }

                        }
                        // Step one row up for the next Y position.
                        this.ptrData_Shader -= this.pitch / 4;

                    }
                }
            }
            else if (File.Exists(Common.SaveAScanReProcessedData_TempFile))
            {
                // Reverse travel with a reprocessed file fetches one batch and writes it from the
                // top row downward.
                PointF pt = new PointF();

                pt.X = Common.Rainbow_PositionInMM.X;
                this.tex_loop_y = 0;
                pt.Y = (int)(((float)SurfaceRectangleNumber * textureHeight * Common.CScan_VerticalIncrement) + (tex_loop_y * Common.CScan_VerticalIncrement));
                this.RasterPosition = this.CScanPositionRasterForAScanFromPoint(pt, out DataReadDirection readDirection, BScan_Direction.Vertical);


                // Same batch request as the forward branch, but starting at the unshifted rainbow
                // X.
                int res = GetAScan_Batch(pt, true, this.s.Height, (int)(SurfaceRectangleNumber * ((Common.CScanWidth / Common.CScan_SaveEveryPosition) * (Common.CScanWidth / Common.CScan_SaveEveryPosition))), (int)((Common.CScanWidth / Common.CScan_SaveEveryPosition)));
                if (res <= 1)
                {
                    tex.UnlockRectangle(0);
                    return 1;
                }

                if (Common.tempAscanData_Rainbow != null)
                {
                    //Scan in the X direction
                    for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height; this.tex_loop_y++)
                    {
                        sampleOffset = 0;

                        // Same per-row block offset as the forward branch. Row 0 is written at the
                        // head, so with reverse travel data row 0 is the top of the texture.
                        UInt32 temp = (UInt32)((this.tex_loop_y) * UT.UT.Resolution_Display);

                        for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                        {
                            this.ptrData_Shader[this.tex_loop_x] = 0;



                            if (res != 0)
                            {
                                peakAmplitude = 0;
                                sampleOffset = 0;
                                while (sampleOffset < this.BScanWindowScalar)
                                {
                                    // There is no AmplitudeOfAllPosData case here, so every row
                                    // reads its own block of samples.
                                    dataIndex = (temp + ((this.tex_loop_x) * this.BScanWindowScalar)) + sampleOffset;

                                    if (dataIndex >= 0)
                                    {
                                        if (dataIndex >= Common.tempAscanData_Rainbow.Length)
                                        {
                                            break;
                                        }
                                        // The same low-eight-bit magnitude comparison as in the
                                        // forward batch branch.
                                        if ((byte)Math.Abs((short)Common.tempAscanData_Rainbow[(int)dataIndex]) > peakAmplitude)
                                        {
                                            peakAmplitude = (byte)Math.Abs((short)Common.tempAscanData_Rainbow[(int)dataIndex]);

                                        }
                                    }
                                    sampleOffset++;
                                }


                                if (double.IsNaN((double)peakAmplitude))
                                {
                                    peakAmplitude = 2;
                                }
                                // Peaks of 0, 1 or 2, including columns past the buffer end, are
                                // all drawn as 2.
                                if (peakAmplitude <= 2)
                                {
                                    peakAmplitude = 2;
                                }
                                this.colour = peakAmplitude;
                                this.ptrData_Shader[this.tex_loop_x] = this.colour;
                            }

                        }

                        // This branch began at the head, so it steps down one row.
                        this.ptrData_Shader += this.pitch / 4;


                    }
                }
            }
            else if (File.Exists(Common.SaveAScanData_TempFile))
            {
                // Reverse travel without a reprocessed file makes per-row GetAScan calls at the
                // mouse-over X and writes from the head downward.
                for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height; this.tex_loop_y++)
                {
                    PointF tempP1 = new PointF(this.tempCScanMouseOverPosition.X, (int)((float)(SurfaceRectangleNumber * textureWidth * Common.CScan_VerticalIncrement) + (this.tex_loop_y * Common.CScan_VerticalIncrement)));

                    this.RasterPosition = this.CScanPositionRasterForAScanFromPoint(tempP1, out DataReadDirection readDirection, BScan_Direction.Vertical);
                    // The && short-circuits, so GetAScan is not called for an out-of-range
                    // position. A row that fails either test is neither cleared nor drawn, and it
                    // keeps its earlier contents. GetAScan gets false here, where the forward
                    // branch passes true.
                    if ((this.RasterPosition <= this.cScanBufferLength) && ((0 != this.GetAScan(tempP1, false, BScan_Direction.Vertical))))
                    {
                        // The peak search below uses the same end-backwards read and mirrored
                        // write as the forward temp-file branch, so the reversals again cancel.
                        samplesPerColumn = (int)(((float)Common.tempAscanData_Rainbow.Length) / ((float)width));
                        peakAmplitude = 0;
                        sampleOffset = 0;
                        for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                        {
                            peakAmplitude = 0;
                            sampleOffset = 0;
                            while (sampleOffset < samplesPerColumn)
                            {
                                if (peakAmplitude < Common.tempAscanData_Rainbow[(Common.tempAscanData_Rainbow.Length - 1) - ((this.tex_loop_x * samplesPerColumn) + sampleOffset)])
                                {
                                    peakAmplitude = Common.tempAscanData_Rainbow[(Common.tempAscanData_Rainbow.Length - 1) - ((this.tex_loop_x * samplesPerColumn) + sampleOffset)];
                                }
                                sampleOffset++;
                            }
                            if (double.IsNaN((double)peakAmplitude))
                            {
                                peakAmplitude = 2;
                            }
                            // Peaks at or below 2 are raised to 2.
                            if (peakAmplitude <= 2)
                            {
                                peakAmplitude = 2;
                            }
                            this.colour = peakAmplitude;
                            this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.colour;
                        }

                    }
                    // Step down one row for the next Y position.
                    this.ptrData_Shader += this.pitch / 4;


                }
            }

            // Reached by every path that did not return early. That includes the case where
            // neither temp file exists, where the texture is unlocked untouched and 2 is still
            // returned.
            tex.UnlockRectangle(0);
            return 2;
        }

        /// <summary>
        /// Draws one column of the current layer's filtered C-scan buffer as a vertical profile,
        /// one buffer entry per texture row. Bar and solid modes fill from the right edge of the
        /// row over a length proportional to the entry's colour value. ColourLine mode draws
        /// ten-cell segments for the entry and its neighbours. The whole surface is cleared first.
        /// </summary>
        private unsafe void PlotYAxisBscan(ref Microsoft.DirectX.Direct3D.Texture tex, int SurfaceRectangleNumber, int NumberOfSurfaces, int NumberOfAdjacentLines)
        {
            // The gate for the current layer sits at index layer + 1 in GateList. An amplitude
            // gate turns off per-gate normalisation in CalculateColour, and when no such gate
            // index exists the flag stays true.
            bool NormaliseColorPerGate = true;

            if ((Common.CurrentCScanLayer_2D + 1) < Common.GateList.Length)
            {
                if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                {
                    NormaliseColorPerGate = false;
                }
            }

            this.s = tex.GetLevelDescription(0);

            // Holds each candidate ColourLine write address so it can be range-checked before the
            // store.
            float* tempPtrDataNULL;

            int width = this.s.Width;
            int height = this.s.Height;

            //Lock the bitmap so we can access all of its memory.
            Microsoft.DirectX.Direct3D.GraphicsStream stm = tex.LockRectangle(0, Microsoft.DirectX.Direct3D.LockFlags.None, out this.pitch);

            this.ptrData_Shader = (float*)stm.InternalData.ToPointer();
            this.ptrDataHead_Shader = this.ptrData_Shader;
            this.ptrData_Shader += (this.pitch / 4) * (this.s.Height - 1); //move to bottom of Stream
            // ptrDataEnd_Shader marks the start of the last row. The colour-line writes later are
            // bounded by the head and the end of this last row.
            this.ptrDataEnd_Shader = this.ptrData_Shader; //end of data

            // Same surface base index as in the rainbow method, one textureWidth by height block
            // per surface.
            this.RectangleOffset = SurfaceRectangleNumber * (this.textureWidth * this.s.Height);

            if (Common.BScan_ColourType != Common.BScanType.ColourLine)
            {
                NumberOfAdjacentLines = 2;

            }

            //Clear Rect
            for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height; this.tex_loop_y++)
            {
                // BScanPtrPositionY walks down one column of the buffer: the surface base, plus
                // the mouse X, plus one textureWidth per row. Surface 1 with textureWidth 256 and
                // height 128, mouse X 10 and row 5 give 32768 + 10 + 1280 = 34058.
                BScanPtrPositionY = this.RectangleOffset + (Common.CScanMousePosition_Linear_X + (this.textureWidth * tex_loop_y));
                // Both branches zero the same cells, columns width-1 down to 0; the test only
                // picks the indexing form.
                if (BScanPtrPositionY > AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                {
                    for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                    {
                        (this.ptrData_Shader - 1)[width - this.tex_loop_x] = 0;
                    }
                }
                else
                {
                    for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                    {
                        {
                            if (this.tex_loop_x >= 0)
                            {
                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                            }
                        }
                    }
                }

                this.ptrData_Shader -= this.pitch / 4; //Move 1 row up                
            }

            // Forward travel draws data row 0 at the bottom and moves up. Otherwise the pointer
            // stays at the head, so data row 0 is drawn at the top and the pointer moves down.
            this.ptrData_Shader = ptrDataHead_Shader; //move pointer back to head
            if (Common.DirectionOfTravelCScan_DuringScan == Common.ScanTravelDirection.Forwards)
            {
                this.ptrData_Shader += (this.pitch / 4) * (height - 1); //move to bottom of Stream
            }

            //Scan in the X direction
            for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height; this.tex_loop_y++)
            {
                BScanPtrPositionY = this.RectangleOffset + (Common.CScanMousePosition_Linear_X + (this.textureWidth * tex_loop_y));
                // Rows whose index reaches the buffer end are skipped and stay cleared from the
                // first pass.
                if (BScanPtrPositionY < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                {

                    // Bar and solid modes draw a single value per row. ColourLine is handled in
                    // the else branch, which also uses neighbouring entries.
                    if (Common.BScan_ColourType != Common.BScanType.ColourLine)
                    {
                        if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                        {
                            // Amplitude gates scale linearly: a value of 50 with AmplitudeScale 1
                            // and MeasurmentColourMax 100 gives 0.5. All other gates go through
                            // CalculateColour.
                            this.colour = ((float)AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY] * AmplitudeScale) / ((float)Common.MeasurmentColourMax);
                        }
                        else
                        {
                            this.colour = this.CalculateColour(AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY], NormaliseColorPerGate);
                        }

                        // A NaN colour, such as the result of 0 divided by 0, becomes 0, which
                        // gives a bar of length 0 and shade 0.
                        if (double.IsNaN((double)this.colour))
                        {
                            this.colour = 0;
                        }
                        // Solid mode paints every bar at 255 whatever the value. Otherwise the
                        // shade is colour times 256, so 0.5 gives 128.
                        if (Common.BScan_ColourType == Common.BScanType.SolidColour)
                        {
                            this.BScan_Y_Colour_float = 255;
                        }
                        else
                        {
                            this.BScan_Y_Colour_float = this.colour * 256;
                        }

                        // Bar length in cells: colour 0.5 on width 200 gives 100. A colour above 1
                        // gives a length past the width, which the loop bound caps.
                        this.heightCutOff = (int)(this.colour * width);

                        if (Common.BScan_ColourType == Common.BScanType.ColourLine)
                        {
                            //for scan in the Y direction                        

                            for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                            {

                                if (this.tex_loop_x < this.heightCutOff)
                                {
                                    if (this.tex_loop_x > this.heightCutOff - 10)
                                    {
                                        this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Cells x from 0 through heightCutOff inclusive are filled at mirrored
                            // index width-1-x. A cut-off of 100 on width 200 fills indices 199
                            // down to 99.
                            for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                            {

                                if (this.tex_loop_x <= this.heightCutOff)
                                {
                                    this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Draws a segment for each of NumberOfAdjacentLines entries centred on the
                        // current one. With 5 the offsets run from -2 to 2, and with 4 from -2 to
                        // 1, because the halving is integer division.
                        for (double j = 0; j < NumberOfAdjacentLines; j++)
                        {
                            int temp = (int)(j - ((NumberOfAdjacentLines) / 2));
                            // An offset entry is drawn only when its index lies in 0 to Length-2.
                            // Offsets step by one along the buffer, so they are the neighbouring X
                            // positions, and all are drawn into this same texture row, with later
                            // segments overwriting earlier ones.
                            if (BScanPtrPositionY + temp >= 0)
                            {
                                if (BScanPtrPositionY + temp < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length - 1)
                                {
                                    if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                                    {
                                        // Same linear amplitude scaling as the single-value path,
                                        // applied to the offset entry.
                                        this.colour = ((float)AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY + temp] * AmplitudeScale) / ((float)Common.MeasurmentColourMax);
                                    }
                                    else
                                    {
                                        this.colour = this.CalculateColour(AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY + temp], NormaliseColorPerGate);
                                    }


                                    if (double.IsNaN((double)this.colour))
                                    {
                                        this.colour = 0;
                                    }
                                    if (Common.BScan_ColourType == Common.BScanType.SolidColour)
                                    {
                                        this.BScan_Y_Colour_float = 255;
                                    }
                                    else
                                    {
                                        this.BScan_Y_Colour_float = this.colour * 256;
                                    }


                                    // Each entry gets its own cut-off from its own colour, so
                                    // neighbours with different values draw segments at different
                                    // distances from the right edge.
                                    this.heightCutOff = (int)(this.colour * width);

                                    // Each segment covers the ten cells just below the cut-off.
                                    // Colour 0.5 on width 200 gives x from 90 to 99, written at
                                    // indices 109 down to 100. A cut-off under 10 makes x start
                                    // negative, and the check below skips those cells.
                                    for (this.tex_loop_x = this.heightCutOff - 10; this.tex_loop_x < this.heightCutOff; this.tex_loop_x++)
                                    {


                                        // The write position is the mirrored column. The range
                                        // check that follows keeps the write inside the row and
                                        // the locked surface.
                                        tempPtrDataNULL = this.ptrData_Shader + (width - 1 - this.tex_loop_x);

                                        if ((this.tex_loop_x >= 0) && (this.tex_loop_x < width) && (tempPtrDataNULL >= this.ptrDataHead_Shader) && (tempPtrDataNULL < this.ptrDataEnd_Shader + width))
                                        {
                                            (*tempPtrDataNULL) = this.BScan_Y_Colour_float;
                                        }

                                    }
                                }

                            }
                        }


                    }
                }

                // The row step follows the start end chosen before the loop: up from the bottom
                // for forward travel, down from the head otherwise.
                if (Common.DirectionOfTravelCScan_DuringScan == Common.ScanTravelDirection.Forwards)
                {
                    this.ptrData_Shader -= this.pitch / 4; //Move 1 row up   
                }
                else
                {
                    this.ptrData_Shader += this.pitch / 4;
                }

            }



            // The only unlock in this method; it is reached once every row is done.
            tex.UnlockRectangle(0);
        }

        /// <summary>
        /// Draws the same vertical profile as PlotYAxisBscan inside a try block. Here ColourLine
        /// mode overlays segments for the entries at index plus and minus one, and it zeroes the
        /// other cells of the row as it goes. Both directions move the pointer up from the bottom;
        /// the direction of travel only reverses the order in which data rows are visited. Any
        /// exception is caught and followed by an attempt to unlock, so a failed call can leave a
        /// partly drawn texture.
        /// </summary>
        private unsafe void PlotYAxisBscan_Ver2(ref Microsoft.DirectX.Direct3D.Texture tex, int SurfaceRectangleNumber, int NumberOfSurfaces, int NumberOfAdjacentLines)
        {
            try
            {
                // Same normalisation rule as PlotYAxisBscan: an amplitude gate at index layer + 1
                // turns it off.
                bool NormaliseColorPerGate = true;

                if ((Common.CurrentCScanLayer_2D + 1) < Common.GateList.Length)
                {
                    if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                    {
                        NormaliseColorPerGate = false;
                    }
                }

                this.s = tex.GetLevelDescription(0);

                int height = this.s.Height;
                int width = this.s.Width;

                //Lock the bitmap so we can access all of its memory.
                Microsoft.DirectX.Direct3D.GraphicsStream stm = tex.LockRectangle(0, Microsoft.DirectX.Direct3D.LockFlags.None, out this.pitch);

                this.ptrData_Shader = (float*)stm.InternalData.ToPointer();
                this.ptrDataHead_Shader = this.ptrData_Shader;
                this.ptrData_Shader += (this.pitch / 4) * (this.s.Height - 1); //move to bottom of Stream
                this.RectangleOffset = SurfaceRectangleNumber * (this.textureWidth * this.s.Height);

                //Clear Rect
                for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height; this.tex_loop_y++)
                {
                    // Same column walk as PlotYAxisBscan: surface base, plus mouse X, plus one
                    // textureWidth per row.
                    BScanPtrPositionY = this.RectangleOffset + (Common.CScanMousePosition_Linear_X + (this.textureWidth * tex_loop_y));
                    // Both branches zero columns width-1 down to 0 of the row.
                    if (BScanPtrPositionY > AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                    {
                        for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                        {
                            (this.ptrData_Shader - 1)[width - this.tex_loop_x] = 0;
                        }
                    }
                    else
                    {
                        for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                        {
                            this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                        }
                    }

                    this.ptrData_Shader -= this.pitch / 4; //Move 1 row up                
                }

                this.ptrData_Shader = ptrDataHead_Shader; //move pointer back to head
                // Both directions start from the last row and move up.
                this.ptrData_Shader += (this.pitch / 4) * (this.s.Height - 1); //move to bottom of Stream

                // Forward travel visits data rows from 0 upward, so row 0 ends at the bottom. The
                // else branch visits them from height-1 down, so row 0 ends at the top.
                if (Common.DirectionOfTravelCScan_DuringScan == Common.ScanTravelDirection.Forwards)
                {
                    //Scan in the X direction
                    for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height; this.tex_loop_y++)
                    {
                        // The same column walk as the clearing pass, one textureWidth per data
                        // row.
                        BScanPtrPositionY = this.RectangleOffset + (Common.CScanMousePosition_Linear_X + (this.textureWidth * tex_loop_y));
                        if (BScanPtrPositionY > AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                        {
                            for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                            {
                                (this.ptrData_Shader - 1)[width - this.tex_loop_x] = 0;
                            }
                        }
                        else
                        {
                            if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                            {
                                this.colour = ((float)AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY] * AmplitudeScale) / ((float)Common.MeasurmentColourMax);
                                // colour_Above is the next buffer entry and colour_Below the
                                // previous one. Both guards also need index - 1 > 0, so at index 0
                                // or 1 neither neighbour is computed, and at the last index
                                // colour_Above is not. In those cases the fields keep their values
                                // from the previous row or call.
                                if ((BScanPtrPositionY + 1) < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                                    if ((BScanPtrPositionY - 1) > 0)
                                    {
                                        this.colour_Above = ((float)AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY + 1] * AmplitudeScale) / ((float)Common.MeasurmentColourMax);
                                    }
                                if ((BScanPtrPositionY - 1) < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                                    if ((BScanPtrPositionY - 1) > 0)
                                    {
                                        this.colour_Below = ((float)AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY - 1] * AmplitudeScale) / ((float)Common.MeasurmentColourMax);
                                    }
                            }
                            else
                            {
                                // Non-amplitude gates map the entry and both neighbours through
                                // CalculateColour with the same normalisation flag.
                                this.colour = this.CalculateColour(AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY], NormaliseColorPerGate);
                                if ((BScanPtrPositionY + 1) < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                                    if ((BScanPtrPositionY - 1) > 0)
                                    {
                                        this.colour_Above = this.CalculateColour(AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY + 1], NormaliseColorPerGate);
                                    }

                                if ((BScanPtrPositionY - 1) < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                                    if ((BScanPtrPositionY - 1) > 0)
                                    {
                                        this.colour_Below = this.CalculateColour(AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY - 1], NormaliseColorPerGate);
                                    }
                            }

                            // Each of the three colours is checked for NaN separately, so one bad
                            // neighbour does not blank the others.
                            if (double.IsNaN((double)this.colour))
                            {
                                this.colour = 0;
                            }
                            if (double.IsNaN((double)this.colour_Above))
                            {
                                this.colour_Above = 0;
                            }
                            if (double.IsNaN((double)this.colour_Below))
                            {
                                this.colour_Below = 0;
                            }
                            // Solid mode shades all three at 255; otherwise each shade is its
                            // colour times 256.
                            if (Common.BScan_ColourType == Common.BScanType.SolidColour)
                            {
                                this.BScan_Y_Colour_float = 255;
                                this.BScan_Y_Colour_float_Above = 255;
                                this.BScan_Y_Colour_float_Below = 255;
                            }
                            else
                            {
                                this.BScan_Y_Colour_float = this.colour * 256;
                                this.BScan_Y_Colour_float_Above = this.colour_Above * 256;
                                this.BScan_Y_Colour_float_Below = this.colour_Below * 256;


                            }



                            // The main cut-off. The ColourLine loop recomputes it for each cell
                            // because it reuses heightCutOff for the neighbours' cut-offs.
                            this.heightCutOff = (int)(this.colour * width);

                            //for scan in the Y direction                        
                            if (Common.BScan_ColourType == Common.BScanType.ColourLine)
                            {
                                for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                                {

                                    // Cells with x greater than width minus BScanBorderSize are
                                    // forced to 0. With width 200 and a border of 5, x from 196 to
                                    // 199 is written at indices 3 down to 0 and stays blank.
                                    if (this.tex_loop_x > width - Common.BScanBorderSize)
                                    {
                                        this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                                    }
                                    else
                                    {
                                        this.heightCutOff = (int)(this.colour * width);
                                        // The main segment covers x strictly between cut-off minus
                                        // 10 and the cut-off, nine cells; a cut-off of 100 gives x
                                        // from 91 to 99. Every other cell is zeroed here, so the
                                        // row is cleared while it is drawn.
                                        if (this.tex_loop_x < this.heightCutOff)
                                        {

                                            if (this.tex_loop_x > this.heightCutOff - 10)
                                            {
                                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float;
                                            }
                                            else
                                            {
                                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                                            }
                                        }
                                        else
                                        {
                                            this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                                        }
                                        // The neighbour segments are written after the main one,
                                        // and only where they fall. Where segments overlap, the
                                        // below value wins, then the above value, then the main
                                        // one.
                                        this.heightCutOff = (int)(this.colour_Above * width);

                                        if (this.tex_loop_x < this.heightCutOff)
                                        {
                                            if (this.tex_loop_x > this.heightCutOff - 10)
                                            {
                                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float_Above;
                                            }
                                        }
                                        this.heightCutOff = (int)(this.colour_Below * width);

                                        if (this.tex_loop_x < this.heightCutOff)
                                        {
                                            if (this.tex_loop_x > this.heightCutOff - 10)
                                            {
                                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float_Below;
                                            }
                                        }
                                    }

                                }



                            }
                            else
                            {
                                // Fill mode blanks the border cells and cells past the cut-off,
                                // and paints the rest, x from 0 through the cut-off, in the main
                                // shade.
                                for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                                {
                                    if (this.tex_loop_x > width - Common.BScanBorderSize)
                                    {
                                        this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                                    }
                                    else if (this.tex_loop_x > this.heightCutOff)
                                    {
                                        this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                                    }
                                    else
                                    {
                                        this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float;
                                    }
                                }

                            }
                        }

                        // Move up one row for the next data row.
                        this.ptrData_Shader -= this.pitch / 4; //Move 1 row up   

                    }
                }
                else
                {
                    // Visits data rows from the last to the first while the pointer still climbs
                    // from the bottom, which flips the profile vertically.
                    for (this.tex_loop_y = this.s.Height - 1; this.tex_loop_y >= 0; this.tex_loop_y--)
                    {
                        BScanPtrPositionY = this.RectangleOffset + (Common.CScanMousePosition_Linear_X + (this.textureWidth * tex_loop_y));
                        if (BScanPtrPositionY > AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                        {
                            for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                            {
                                (this.ptrData_Shader - 1)[width - this.tex_loop_x] = 0;
                            }
                        }
                        else
                        {
                            // The same neighbour rules as the forward branch apply, including
                            // keeping the old field values at index 0, at index 1 and at the last
                            // index.
                            if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                            {
                                this.colour = ((float)AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY] * AmplitudeScale) / ((float)Common.MeasurmentColourMax);
                                if ((BScanPtrPositionY + 1) < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                                    if ((BScanPtrPositionY - 1) > 0)
                                    {
                                        this.colour_Above = ((float)AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY + 1] * AmplitudeScale) / ((float)Common.MeasurmentColourMax);
                                    }
                                if ((BScanPtrPositionY - 1) < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                                    if ((BScanPtrPositionY - 1) > 0)
                                    {
                                        this.colour_Below = ((float)AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY - 1] * AmplitudeScale) / ((float)Common.MeasurmentColourMax);
                                    }
                            }
                            else
                            {
                                this.colour = this.CalculateColour(AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY], NormaliseColorPerGate);
                                if ((BScanPtrPositionY + 1) < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                                    if ((BScanPtrPositionY - 1) > 0)
                                    {
                                        this.colour_Above = this.CalculateColour(AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY + 1], NormaliseColorPerGate);
                                    }

                                if ((BScanPtrPositionY - 1) < AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                                    if ((BScanPtrPositionY - 1) > 0)
                                    {
                                        this.colour_Below = this.CalculateColour(AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][BScanPtrPositionY - 1], NormaliseColorPerGate);
                                    }


                            }

                            if (double.IsNaN((double)this.colour))
                            {
                                this.colour = 0;
                            }
                            if (double.IsNaN((double)this.colour_Above))
                            {
                                this.colour_Above = 0;
                            }
                            if (double.IsNaN((double)this.colour_Below))
                            {
                                this.colour_Below = 0;
                            }
                            // The same shading rules as the forward branch: 255 in solid mode,
                            // otherwise colour times 256.
                            if (Common.BScan_ColourType == Common.BScanType.SolidColour)
                            {
                                this.BScan_Y_Colour_float = 255;
                                this.BScan_Y_Colour_float_Above = 255;
                                this.BScan_Y_Colour_float_Below = 255;
                            }
                            else
                            {
                                this.BScan_Y_Colour_float = this.colour * 256;
                                this.BScan_Y_Colour_float_Above = this.colour_Above * 256;
                                this.BScan_Y_Colour_float_Below = this.colour_Below * 256;



                            }

                            //for scan in the Y direction                        
                            if (Common.BScan_ColourType == Common.BScanType.ColourLine)
                            {
                                // The same border, nine-cell main segment and neighbour overlay as
                                // the forward ColourLine loop.
                                for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                                {
                                    if (this.tex_loop_x > width - Common.BScanBorderSize)
                                    {
                                        this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                                    }
                                    else
                                    {
                                        this.heightCutOff = (int)(this.colour * width);
                                        if (this.tex_loop_x < this.heightCutOff)
                                        {
                                            if (this.tex_loop_x > this.heightCutOff - 10)
                                            {
                                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float;
                                            }
                                            else
                                            {
                                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                                            }
                                        }
                                        else
                                        {
                                            this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                                        }

                                        this.heightCutOff = (int)(this.colour_Above * width);

                                        if (this.tex_loop_x < this.heightCutOff)
                                        {
                                            if (this.tex_loop_x > this.heightCutOff - 10)
                                            {
                                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float_Above;
                                            }
                                        }
                                        this.heightCutOff = (int)(this.colour_Below * width);

                                        if (this.tex_loop_x < this.heightCutOff)
                                        {
                                            if (this.tex_loop_x > this.heightCutOff - 10)
                                            {
                                                this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float_Below;
                                            }
                                        }
                                    }

                                }


                            }
                            else
                            {
                                // Unlike the forward fill, this branch forces no border columns to
                                // 0.
                                this.heightCutOff = (int)(this.colour * width);
                                for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                                {
                                    if (this.tex_loop_x > this.heightCutOff)
                                    {
                                        this.ptrData_Shader[width - 1 - this.tex_loop_x] = 0;
                                    }
                                    else
                                    {
                                        this.ptrData_Shader[width - 1 - this.tex_loop_x] = this.BScan_Y_Colour_float;
                                    }
                                }


                            }
                        }

                        // Moves up in both directions; the reversed loop order does the flip.
                        this.ptrData_Shader -= (this.pitch / 4); //Move 1 row up    

                    }
                }

                tex.UnlockRectangle(0);
            }
            catch (Exception ex)
            {
                // The inner catch discards a failed unlock, for example when the lock itself
                // threw.
                try
                {
                    tex.UnlockRectangle(0);
                }
                catch (Exception ex2)
                {

                }
            }
        }

        /// <summary>
        /// Resets a texture to white with line-colour edges, writing uint ARGB values column by
        /// column.
        /// </summary>
        private unsafe void ClearXAxisBscanTexture(ref Microsoft.DirectX.Direct3D.Texture tex)
        {

            try
            {



                this.s = tex.GetLevelDescription(0);

                int height = this.s.Height;
                int width = this.s.Width;

                //Lock the bitmap so we can access all of its memory.
                Microsoft.DirectX.Direct3D.GraphicsStream stm = tex.LockRectangle(0, Microsoft.DirectX.Direct3D.LockFlags.Discard, out this.pitch);

                // ptrData advances one cell per column, and ptrData[width * y] then reaches row y
                // of that column. Rows are stepped by width rather than by the pitch.
                this.ptrData = (uint*)stm.InternalData.ToPointer();
                this.ptrDataHead = this.ptrData;

                this.tex_loop_y = 0;
                for (this.tex_loop_x = 0; this.tex_loop_x < width; this.tex_loop_x++)
                {

                    // Rows 0 to height-2 are written here: the first and last columns get the line
                    // colour, and all others get white.
                    for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height - 1; this.tex_loop_y++)
                    {

                        if ((this.tex_loop_x == 0) || (this.tex_loop_x == width - 1))
                        {
                            this.ptrData[width * this.tex_loop_y] = this.colorLine_uint;
                        }
                        else
                        {
                            this.ptrData[width * this.tex_loop_y] = (uint)Color.White.ToArgb();
                        }
                    }

                    // The inner loop leaves tex_loop_y at height-1, so this writes the last row in
                    // the line colour for every column. A 4 by 3 texture ends with line colour in
                    // columns 0 and 3 and along row 2.
                    this.ptrData[width * this.tex_loop_y] = this.colorLine_uint;
                    this.ptrData++;

                }

                tex.UnlockRectangle(0);
            }
            catch (Exception ex)
            {
                try
                {
                    tex.UnlockRectangle(0);
                }
                catch (Exception ex2)
                {

                }
            }
        }

        /// <summary>
        /// Resets a texture to the background colour with a line-colour first column, working from
        /// the last row upward. It uses the same catch-and-unlock handling as the X-axis clear.
        /// </summary>
        private unsafe void ClearYAxisBscanTexture(ref Microsoft.DirectX.Direct3D.Texture tex)
        {
            try
            {
                this.s = tex.GetLevelDescription(0);


                //Lock the bitmap so we can access all of its memory.
                Microsoft.DirectX.Direct3D.GraphicsStream stm = tex.LockRectangle(0, Microsoft.DirectX.Direct3D.LockFlags.None, out this.pitch);

                this.ptrData = (uint*)stm.InternalData.ToPointer();
                this.ptrDataHead = this.ptrData;



                // Starts at the last row; pitch / 4 is the row stride in uint cells.
                this.ptrData += (this.pitch / 4) * (this.s.Height - 1); //move to bottom of Stream

                for (this.tex_loop_y = 0; this.tex_loop_y < this.s.Height; this.tex_loop_y++)
                {
                    // The first cell of every row gets the line colour.
                    this.ptrData[0] = this.colorLine_uint;
                    // Cells 1 to Width-1 of the row get the background colour.
                    for (this.tex_loop_x = 1; this.tex_loop_x < this.s.Width; this.tex_loop_x++)
                    {
                        this.ptrData[this.tex_loop_x] = this.colorBackground_uint;
                    }
                    this.ptrData -= this.pitch / 4; //Move 1 row up                
                }

                tex.UnlockRectangle(0);
            }
            catch (Exception ex)
            {
                try
                {
                    tex.UnlockRectangle(0);
                }
                catch (Exception ex2)
                {

                }
            }
        }
    }
}
