/*
 * Draws B-scan views into Direct3D textures by locking texture level 0 and writing float texels
 * through a raw pointer, and manages the memory-mapped A-scan file those views read from.
 * PlotXAxisBscan paints a cross-section of the current C-scan layer in cScanBufferFiltered, either
 * as filled bars or as short coloured bands, one per adjacent line. The two rainbow methods fetch
 * stored A-scans through GetAScan or GetAScan_Batch into TALTEREX.Common.tempAscanData_Rainbow and
 * reduce each window of samples to its largest value per texel. OpenAScanFileStream reads the file
 * header and sets cScanBufferLength. The rainbow methods compare RasterPosition against that value
 * to blank positions past the recorded data, and CloseAScanFileStream releases the mapping. The
 * plot methods share the fields s, pitch, ptrData_Shader, ptrDataHead_Shader, tex_loop_x,
 * tex_loop_y and colour, and overwrite them on each call.
 */
namespace SOLRITRA
{
    using Microsoft.DirectX.Direct3D;
    using Microsoft.DirectX.DirectInput;
    using System;
    using System.Drawing;
    using System.IO;
    using System.IO.MemoryMappedFiles;

    public partial class DirectXCscan
    {
        /// <summary>
        /// Renders one horizontal B-scan line taken from the C-scan grid at the mouse row. The
        /// first pass zeroes each column and the second draws it. Columns are texels along a row,
        /// and rows are reached by adding width*y, so the row stride is width floats rather than
        /// the locked pitch. Any exception unlocks the texture and is swallowed, leaving whatever
        /// was already written.
        /// </summary>
        private unsafe void PlotXAxisBscan(ref Texture tex, int NumberOfAdjacentLines)
        {
            try
            {
                // A null texture returns before anything is locked, so there is nothing to unlock
                // on this path.
                if (tex == null)
                {
                    return;
                }

                // Set to false only when the gate after the current 2D layer is an amplitude gate;
                // CalculateColour receives this flag. The length test avoids indexing past the end
                // of GateList when the current layer is the last entry.
                bool ArrayIsFiltered = true;

                if ((TALTEREX.Common.CurrentCScanLayer_2D + 1 < TALTEREX.Common.GateList.Length)) //2D Cscan
                {
                    if (TALTEREX.Common.GateList[(TALTEREX.Common.CurrentCScanLayer_2D + 1)].GateType == TALTEREX.GateType.Amplitude)
                    { //2D Amplitude Cscan (Ungated signal)
                        ArrayIsFiltered = false;
                    }
                }


                this.s = tex.GetLevelDescription(0);
                int height = this.s.Height;
                int width = this.s.Width;

                // ptrDataHead_Shader keeps the first texel so the pointer can be rewound between
                // the two passes and used as the base for the end-of-texture limit.
                ptrData_Shader = (float*)tex.LockRectangle(0, LockFlags.None, out pitch).InternalData.ToPointer();
                this.ptrDataHead_Shader = ptrData_Shader;

                // temp is the texel count width*height, the upper limit for the ColourLine band
                // writes further down.
                int temp = s.Width * s.Height;
                tex_loop_y = 0;


                if (TALTEREX.Common.BScan_ColourType != TALTEREX.Common.BScanType.ColourLine)
                {
                    NumberOfAdjacentLines = 2;
                }

                // clear old bscan
                for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                {
                    // Clearing pass: column x corresponds to C-scan index
                    // CScanMousePosition_Linear_Y + x. The pass stops at the first column past the
                    // end of the current layer's buffer, so columns beyond it keep their old
                    // texels.
                    BScanPtrPosition = TALTEREX.Common.CScanMousePosition_Linear_Y + tex_loop_x;
                    if (BScanPtrPosition >= AnalyseData.cScanBufferFiltered[TALTEREX.Common.CurrentCScanLayer_2D].Length)
                        break;
                    for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                    {
                        ptrData_Shader[width * tex_loop_y] = 0; //Clear old Bscan line

                    }
                    // One texel to the right; the inner loop has already reached every row of this
                    // column through the width*y offset.
                    ptrData_Shader++;
                }
                // Rewinds to the first texel so the drawing pass starts again at column 0.
                this.ptrData_Shader = this.ptrDataHead_Shader;
                // update bscan
                for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                {
                    // The source index is shifted by (CScan_VerticalIncrement - 1) rows of width
                    // entries. For example, with CScanMousePosition_Linear_Y 2000, increment 3,
                    // width 500 and column 7, the index is 2000 + 1000 + 7 = 3007.
                    BScanPtrPosition = TALTEREX.Common.CScanMousePosition_Linear_Y + (int)((TALTEREX.Common.CScan_VerticalIncrement - 1) * width) + tex_loop_x;
                    // An index up to one row before the start is remapped to x - width, so a later
                    // read one row ahead lands on entry x of the first row. An index below that,
                    // or past the buffer end, leaves the column as cleared.
                    if (BScanPtrPosition >= -width && BScanPtrPosition < 0)
                    {
                        BScanPtrPosition = (tex_loop_x - width);
                    }
                    else if (BScanPtrPosition >= AnalyseData.cScanBufferFiltered[TALTEREX.Common.CurrentCScanLayer_2D].Length || BScanPtrPosition < 0)
                    {
                        ptrData_Shader++;
                        continue;
                    }

                    if (TALTEREX.Common.BScan_ColourType != TALTEREX.Common.BScanType.ColourLine)
                    {
                        // Bar mode always reads one row ahead of the computed index. It skips the
                        // column when that entry is negative or falls on or after the last element
                        // of the layer.
                        if (BScanPtrPosition + width < 0 || BScanPtrPosition + width >= AnalyseData.cScanBufferFiltered[TALTEREX.Common.CurrentCScanLayer_2D].Length - 1)
                        {
                            ptrData_Shader++;
                            continue;
                        }

                        // Amplitude gates scale the raw value by AmplitudeScale /
                        // MeasurmentColourMax, and other gates map it through CalculateColour.
                        // Either way, colour is then used as a fraction of the texture height.
                        if (TALTEREX.Common.GateList[TALTEREX.Common.CurrentCScanLayer_2D + 1].GateType == TALTEREX.GateType.Amplitude)
                        {
                            colour = (float)(AnalyseData.cScanBufferFiltered[TALTEREX.Common.CurrentCScanLayer_2D][BScanPtrPosition + width] * AmplitudeScale / TALTEREX.Common.MeasurmentColourMax);
                        }
                        else
                        {
                            colour = CalculateColour(AnalyseData.cScanBufferFiltered[TALTEREX.Common.CurrentCScanLayer_2D][BScanPtrPosition + width], ArrayIsFiltered);
                        }

                        // A NaN colour is drawn as 0, which still paints row 0 because the cutoff
                        // test below is inclusive.
                        if (double.IsNaN((double)colour))
                        {
                            colour = 0;
                        }

                        // SolidColour paints every bar texel 255. Otherwise the texel value is
                        // colour*256, so a colour of 0.5 gives 128.
                        if (TALTEREX.Common.BScan_ColourType == TALTEREX.Common.BScanType.SolidColour)
                        {
                            BScan_X_Colour_float = 255;
                        }
                        else
                        {
                            BScan_X_Colour_float = (colour * 256);
                        }
                        // Bar length: with colour 0.5 and height 200 the cutoff is 100, and rows 0
                        // to 100 inclusive get the texel value. A colour of 1 or more fills the
                        // whole column because the loop stops at height.
                        heightCutOff = (int)(colour * this.s.Height);

                        for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                        {
                            if (tex_loop_y <= heightCutOff)
                            {
                                ptrData_Shader[width * tex_loop_y] = BScan_X_Colour_float; //Draws trace down column 'line'.
                            }
                        }
                    }
                    else//ColourLine
                    {
                        // ColourLine mode draws, for each neighbouring C-scan row, a 10-row band
                        // ending just above that row's cutoff, so several lines in one column show
                        // as separate marks. Later lines overwrite earlier ones where their bands
                        // overlap.
                        int RelativeIndex;
                        for (double i = 0; i < NumberOfAdjacentLines; i++)
                        {
                            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                            {
                                // Forwards travel takes offsets i - 1, so 5 lines read rows -1 to
                                // 3 relative to the index.
                                RelativeIndex = (int)(i - 1);
                            }
                            else
                            {
                                // N/2 is integer division. Math.IEEERemainder rounds the quotient
                                // to the nearest integer, with ties going to the even one. So N =
                                // 4 gives remainder 0 and offsets -1 to 2, N = 3 gives -1 and
                                // offsets -1 to 1, and N = 5 gives 1 and offsets 0 to 4.
                                RelativeIndex = (int)(i - NumberOfAdjacentLines / 2 + Math.IEEERemainder(NumberOfAdjacentLines, 2)) + 1;
                            }

                            // Offsets whose entry lies before the buffer, or on or past its last
                            // element, are skipped and draw nothing for that line.
                            if (BScanPtrPosition + RelativeIndex * width >= 0 && BScanPtrPosition + RelativeIndex * width < AnalyseData.cScanBufferFiltered[TALTEREX.Common.CurrentCScanLayer_2D].Length - 1)
                            {
                                if (TALTEREX.Common.GateList[TALTEREX.Common.CurrentCScanLayer_2D + 1].GateType == TALTEREX.GateType.Amplitude)
                                {
                                    colour = (float)(AnalyseData.cScanBufferFiltered[TALTEREX.Common.CurrentCScanLayer_2D][BScanPtrPosition + RelativeIndex * width] * AmplitudeScale / TALTEREX.Common.MeasurmentColourMax);
                                }
                                else
                                {
                                    colour = CalculateColour(AnalyseData.cScanBufferFiltered[TALTEREX.Common.CurrentCScanLayer_2D][BScanPtrPosition + RelativeIndex * width], ArrayIsFiltered);
                                }

                                if (double.IsNaN((double)colour))
                                {
                                    colour = 0;
                                }

                                if (TALTEREX.Common.BScan_ColourType == TALTEREX.Common.BScanType.SolidColour)
                                {
                                    BScan_X_Colour_float = 255;
                                }
                                else
                                {
                                    BScan_X_Colour_float = (colour * 256);
                                }
                                // With colour 0.5 and height 200 the band covers rows 90 to 99. A
                                // colour near 0 gives a negative start, and those rows are dropped
                                // by the row check below.
                                heightCutOff = (int)(colour * this.s.Height);
                                for (tex_loop_y = heightCutOff - 10; tex_loop_y < heightCutOff; tex_loop_y++)
                                {
                                    // Rows below zero are skipped. The second test keeps the
                                    // write address inside the texture's texel area.
                                    if ((tex_loop_y >= 0) && (ptrData_Shader + width * tex_loop_y < ptrDataHead_Shader + temp))
                                    {
                                        ptrData_Shader[width * tex_loop_y] = BScan_X_Colour_float;
                                    }
                                }
                            }

                        }
                    }

                    // Skipped columns advance the pointer before their "continue", so each
                    // column keeps its own texel.
                    ptrData_Shader++;
                }
                // Normal exit unlocks level 0 here. The catch repeats the unlock so an exception
                // after LockRectangle does not leave the texture locked, and it ignores a failure
                // of that second unlock.
                tex.UnlockRectangle(0);

            }
            catch (Exception)
            {
                try
                {
                    tex.UnlockRectangle(0);
                }
                catch (Exception)
                {

                }
            }

        }


        /// <summary>
        /// Opens Filename as a memory-mapped file and reads a header of two Int32 values:
        /// SaveAScan_Version, then the record length SaveAScan_LengthOfBuffer. From these it
        /// derives cScanBufferLength. Returns true only when the header was read and the length is
        /// not negative; a missing or empty file, or any exception, returns false. The mapping
        /// stays in AScanStream_Mem_Map until CloseAScanFileStream or the next call here disposes
        /// it.
        /// </summary>
        private bool OpenAScanFileStream(string Filename)
        {
            try
            {

                if (File.Exists(Filename))
                {
                    FileInfo mapFile = new FileInfo(Filename);

                    // A mapping from an earlier call is disposed before the new one is made, so
                    // repeated calls do not accumulate open mappings.
                    if (this.AScanStream_Mem_Map != null)
                    {
                        this.AScanStream_Mem_Map.Dispose();
                    }

                    // An empty file cannot be mapped with the default capacity, so it is rejected
                    // before CreateFromFile and marked as not acquired.
                    if (mapFile.Length == 0)
                    {
                        AScanStreamAquired = false;
                        mapFile = null;
                        return false;
                    }

                    this.AScanStream_Mem_Map = MemoryMappedFile.CreateFromFile(Filename, FileMode.Open);

                    // A 12-byte view from offset 0 holds the header; only its first 8 bytes are
                    // read.
                    AScanBinaryReader = new BinaryReader(this.AScanStream_Mem_Map.CreateViewStream(0, 12));

                    if (AScanBinaryReader.BaseStream.Length == 0)
                    {
                        return false;
                    }

                    SaveAScan_Version = AScanBinaryReader.ReadInt32();
                    SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();

                    AScanBinaryReader.Close();

                    // A negative record length marks the loaded A-scan data as unavailable and
                    // returns false without changing AScanStreamAquired.
                    if (SaveAScan_LengthOfBuffer < 0)
                    {
                        TALTEREX.Common.LoadedAScanDataUNAVAILABLE = true;
                        mapFile = null;
                        return false;
                    }
                    else
                    {
                        // cScanBufferLength is the whole file length, header included, divided by
                        // the record length using integer division. A 400,012-byte file with
                        // records of 4,000 bytes gives 100. A zero record length gives 0 instead
                        // of dividing by zero.
                        if (SaveAScan_LengthOfBuffer != 0)
                        {
                            cScanBufferLength = (int)(mapFile.Length / SaveAScan_LengthOfBuffer);
                        }
                        else
                        {
                            cScanBufferLength = 0;
                        }

                    }

                    mapFile = null;
                    // This is the only place the stream is marked as acquired, and that flag is
                    // what lets CloseAScanFileStream dispose it.
                    AScanStreamAquired = true;
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }


        /// <summary>
        /// Releases the reader and the mapping opened by OpenAScanFileStream, and does nothing
        /// unless that call reached its success path. Each dispose has its own try, so a failure on
        /// the reader still lets the mapping be disposed.
        /// </summary>
        public void CloseAScanFileStream()
        {

            if (!AScanStreamAquired)
            {
                return;
            }


            try
            {
                AScanBinaryReader.Dispose();
            }
            catch (Exception)
            {
            }

            try
            {
                AScanStream_Mem_Map.Dispose();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Fills the texture with a horizontal rainbow B-scan. Each column is a scan position along
        /// X, and each row is a window of BScanWindowScalar A-scan samples reduced to its largest
        /// value, with 2 as the floor. It runs only for the X axis, only when the loaded A-scan
        /// file exists, and only when RainbowAxis_Trigger is set. With the reprocessed temp file it
        /// fetches the whole line in one GetAScan_Batch call; otherwise it calls GetAScan once per
        /// column.
        /// </summary>
        private unsafe void PlotXAxisBscanRainbow(ref Texture tex)
        {
            if (TALTEREX.Common.RainbowAxis == TALTEREX.Common.RainbowBScan_Axis.Y_Axis)
            {
                return;
            }
            if (!File.Exists(TALTEREX.Common.SaveAScanData_Loaded))
            {
                return;
            }

            if (!TALTEREX.Common.RainbowAxis_Trigger)
            {
                return;
            }

            int amplitude = 0;
            int tempAmplitude = 0;
            long tmpDataIndex = 0;
            PointF tempRainbowAxis_Y_pt = new PointF();

            // Rows are addressed as width*row from the column pointer, the same width stride as
            // PlotXAxisBscan. ptrDataHead_Shader keeps the first texel for the end-of-texture
            // checks.
            this.s = tex.GetLevelDescription(0);
            ptrData_Shader = (float*)tex.LockRectangle(0, LockFlags.None, out pitch).InternalData.ToPointer();
            this.ptrDataHead_Shader = ptrData_Shader;
            int width = this.s.Width;
            int height = this.s.Height;

            OnChanged(null);

            if (File.Exists(TALTEREX.Common.SaveAScanReProcessedData_TempFile))
            {
                // Batch path: the point uses the full width times CScan_SaveEveryPosition and the
                // stored rainbow Y position. tempAscanData_Rainbow is cleared first, so the null
                // test below only sees what GetAScan_Batch leaves there.
                tempRainbowAxis_Y_pt.X = ((int)(width * TALTEREX.Common.CScan_SaveEveryPosition));
                tempRainbowAxis_Y_pt.Y = TALTEREX.Common.Rainbow_PositionInMM.Y;

                TALTEREX.Common.tempAscanData_Rainbow = null;
                DataReadDirection DataDirection;
                // DataDirection decides below whether columns are read in order or mirrored.
                RasterPosition = CScanPositionRasterForAScanFromPoint(tempRainbowAxis_Y_pt, out DataDirection, BScan_Direction.Horizontal);

                GetAScan_Batch(tempRainbowAxis_Y_pt, true, width, 0, 0);

                tempAmplitude = 0;
                amplitude = 0;

                if (TALTEREX.Common.tempAscanData_Rainbow != null)
                {
                    for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                    {
                        for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                        {
                            tempAmplitude = 0;
                            amplitude = 0;

                            for (int i = 0; i < BScanWindowScalar; i++)
                            {
                                // Each column owns Resolution_Display samples, and row r takes
                                // window r. For example, with Resolution_Display 1000,
                                // BScanWindowScalar 4, column 3 and row r = height-1-y = 10,
                                // RightToLeft reads indices 3040 to 3043; other directions read
                                // from column width-1-3 instead.
                                if (DataDirection == DataReadDirection.RightToLeft)
                                {
                                    tmpDataIndex = (tex_loop_x * UT.UT.Resolution_Display + BScanWindowScalar * (height - 1 - tex_loop_y) + i);
                                }
                                else
                                {
                                    tmpDataIndex = ((width - 1 - tex_loop_x) * UT.UT.Resolution_Display + BScanWindowScalar * (height - 1 - tex_loop_y) + i);
                                }

                                // Indices outside the array are skipped, so windows past a short
                                // buffer end at the floor value.
                                if (tmpDataIndex >= 0 && tmpDataIndex < TALTEREX.Common.tempAscanData_Rainbow.Length)
                                {
                                    // Magnitudes are taken with Math.Abs and cast to byte before
                                    // comparing, so texels hold byte-range amplitudes rather than
                                    // fractions of height.
                                    if (tempAmplitude < (byte)Math.Abs(TALTEREX.Common.tempAscanData_Rainbow[tmpDataIndex]))
                                    {
                                        tempAmplitude = (byte)Math.Abs(TALTEREX.Common.tempAscanData_Rainbow[tmpDataIndex]);
                                    }
                                }

                            }

                            if (double.IsNaN((double)tempAmplitude))
                            {
                                tempAmplitude = 2;
                            }

                            // Values of 2 or less become 2, so blank windows and near-zero windows
                            // share one texel value.
                            if (tempAmplitude <= 2)
                            {
                                tempAmplitude = 2;
                            }

                            colour = ((float)tempAmplitude);

                            // The write row is height-1-y, the same index used to pick the window,
                            // so window r lands on row r.
                            ptrData_Shader[width * (height - 1 - tex_loop_y)] = (float)(colour);

                        }

                        // The pointer moves one column right. The end test stops the loop if it
                        // ever passes the last texel of the width*height block.
                        ptrData_Shader++;
                        if (ptrData_Shader > this.ptrDataHead_Shader + (width * height))
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // When no batch data came back, every texel is set to 0, which is below the
                    // floor of 2 used for drawn data.
                    for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                    {
                        for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                        {

                            ptrData_Shader[width * (height - 1 - tex_loop_y)] = 0;

                        }

                        ptrData_Shader++;
                        if (ptrData_Shader > this.ptrDataHead_Shader + (width * height))
                        {
                            break;
                        }
                    }
                }
            }
            else if (File.Exists(TALTEREX.Common.SaveAScanData_TempFile))
            {
                // Per-column path: column x asks for position x*CScan_SaveEveryPosition on the
                // rainbow crosshair's Y.
                for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                {
                    tempRainbowAxis_Y_pt.X = ((int)(tex_loop_x * TALTEREX.Common.CScan_SaveEveryPosition));
                    tempRainbowAxis_Y_pt.Y = DrawCrossHair_Rainbow_pt2.Y;

                    DataReadDirection DataDirection;
                    RasterPosition = CScanPositionRasterForAScanFromPoint(tempRainbowAxis_Y_pt, out DataDirection, BScan_Direction.Horizontal);
                    FileInfo fileInfo = new FileInfo(TALTEREX.Common.SaveAScanData_TempFile);
                    // Positions whose raster index is beyond cScanBufferLength, as set by
                    // OpenAScanFileStream, are blanked to 0 without a fetch.
                    if (RasterPosition > cScanBufferLength)
                    {
                        for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                        {

                            ptrData_Shader[width * (height - 1 - tex_loop_y)] = 0;

                        }

                        ptrData_Shader++;
                        if (ptrData_Shader > this.ptrDataHead_Shader + (width * height))
                        {
                            break;
                        }
                        continue;
                    }

                    TALTEREX.Common.tempAscanData_Rainbow = null;

                    // A column is drawn only when GetAScan returns non-zero, leaves an array in
                    // tempAscanData_Rainbow, and the crosshair Y is not negative. Otherwise the
                    // whole column is set to 2, the floor value.
                    if ((GetAScan(tempRainbowAxis_Y_pt, false, BScan_Direction.Horizontal) != 0) &&
                (TALTEREX.Common.tempAscanData_Rainbow != null) && (tempRainbowAxis_Y_pt.Y >= 0))
                    {
                        for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                        {
                            tempAmplitude = 0;
                            amplitude = 0;

                            for (int i = 0; i < BScanWindowScalar; i++)
                            {
                                // Row y takes the window starting at Resolution_Display -
                                // y*BScanWindowScalar and compares raw values without Math.Abs.
                                // With Resolution_Display 1000 and scalar 4, y = 10 reads indices
                                // 960 to 963, and the result is written on row height-11.
                                tmpDataIndex = (UT.UT.Resolution_Display - tex_loop_y * BScanWindowScalar + i);

                                if (tmpDataIndex >= 0 && tmpDataIndex < TALTEREX.Common.tempAscanData_Rainbow.Length)
                                {
                                    if (tempAmplitude < TALTEREX.Common.tempAscanData_Rainbow[tmpDataIndex])
                                    {
                                        tempAmplitude = TALTEREX.Common.tempAscanData_Rainbow[tmpDataIndex];
                                    }
                                }

                            }

                            if (double.IsNaN((double)tempAmplitude))
                            {
                                tempAmplitude = 2;
                            }

                            if (tempAmplitude <= 2)
                            {
                                tempAmplitude = 2;
                            }

                            colour = ((float)tempAmplitude);

                            // RightToLeft data goes in the current column. Other directions go in
                            // the mirrored column width-1-x, addressed from ptrDataHead_Shader,
                            // while ptrData_Shader still advances one column per position.
                            if ((int)DataDirection == (int)DataReadDirection.RightToLeft)
                            {
                                ptrData_Shader[width * (height - 1 - tex_loop_y)] = (float)(colour);
                            }
                            else
                            {
                                (ptrDataHead_Shader + width - 1 - (tex_loop_x))[width * (height - 1 - tex_loop_y)] = (float)(colour);
                            }
                        }

                        ptrData_Shader++;
                        if (ptrData_Shader > this.ptrDataHead_Shader + (width * height))
                        {
                            break;
                        }
                        continue;
                    }
                    else
                    {
                        for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                        {

                            ptrData_Shader[width * (height - 1 - tex_loop_y)] = 2;

                        }

                        ptrData_Shader++;
                        if (ptrData_Shader > this.ptrDataHead_Shader + (width * height))
                        {
                            break;
                        }
                    }


                }
            }
            // Each early return above comes before LockRectangle, and the loop breaks all reach
            // this unlock.
            tex.UnlockRectangle(0);
        }

        /// <summary>
        /// Writes every element followed by a comma, all on one line with no line break and a
        /// trailing comma, so {1, 2, 3} becomes 1,2,3, in the file. An existing file is overwritten
        /// and an empty array gives an empty file. A null element writes only its comma, because
        /// string concatenation treats null as empty.
        /// </summary>
        public static void SaveArrayAsCSV<T>(T[] arrayToSave, string fileName)
        {
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                foreach (T item in arrayToSave)
                {
                    sw.Write(item + ",");
                }
            }
        }

        /// <summary>
        /// Fills a vertical rainbow B-scan for one surface rectangle: each texture row is a scan
        /// position along Y, and each column is a slice of the fetched A-scan reduced to its peak.
        /// Rows are stepped by pitch/4 floats, the byte pitch divided by the 4-byte float size, so
        /// a pitch of 2048 bytes steps 512 floats. Forwards travel starts on the bottom row and
        /// climbs; other travel starts on the top row and descends. GetAScan is called once per
        /// row.
        /// </summary>
        private unsafe void PlotYAxisBscanRainbow_NonBatch(ref Texture tex, int SurfaceRectangleNumber, int NumberOfSurfaces)
        {
            if (TALTEREX.Common.RainbowAxis == TALTEREX.Common.RainbowBScan_Axis.X_Axis)
            {
                return;
            }

            if (!File.Exists(TALTEREX.Common.SaveAScanData_Loaded))
            {
                return;
            }


            if (!TALTEREX.Common.RainbowAxis_Trigger)
            {
                return;
            }


            long tmpDataIndex=0;
            int tempAmplitude = 0;
            bool partialData = false;
            // Records the current mouse-over position in RainboxAxis_Y_pt; several branches below
            // also take their X from tempCScanMouseOverPosition.
            RainboxAxis_Y_pt = tempCScanMouseOverPosition;
            PointF tempRainbowAxis_Y_pt = new PointF();


            this.s = tex.GetLevelDescription(0);
            int height = this.s.Height;
            int width = this.s.Width;

            // Initial slice length, taken from tempAscanData. The saved-file branches recompute it
            // from tempAscanData_Rainbow after each fetch.
            int lenRainbowX = (int)((float)TALTEREX.Common.tempAscanData.Length / (float)width);

            int amp = 0;
            int k = 0;

            ptrData_Shader = (float*)tex.LockRectangle(0, LockFlags.None, out pitch).InternalData.ToPointer();
            this.ptrDataHead_Shader = ptrData_Shader;

            // RectangleOffset becomes SurfaceRectangleNumber times textureWidth*height; for
            // example, surface 2 with textureWidth 256 and height 128 gives 65536.
            RectangleOffset = SurfaceRectangleNumber * (textureWidth * height);
            int pitchFloatOffset = pitch / 4;

            OnChanged(null);

            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
            {
                // The pointer starts on the last row, so the first position fetched is drawn at
                // the bottom and each later one a row higher.
                ptrData_Shader += pitchFloatOffset * (height - 1);

                if (File.Exists(TALTEREX.Common.SaveAScanReProcessedData_TempFile))
                {
                    tempRainbowAxis_Y_pt.X = (DrawCrossHair_Rainbow_pt2.X);

                    tempRainbowAxis_Y_pt.Y = ((int)(SurfaceRectangleNumber * textureHeight * TALTEREX.Common.CScan_VerticalIncrement + tex_loop_y * TALTEREX.Common.CScan_VerticalIncrement));

                    // partialData is still false here, so this branch runs only when
                    // tempAscanData_Rainbow already holds an array.
                    if (TALTEREX.Common.tempAscanData_Rainbow != null | partialData)
                    {
                        for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                        {
                            tempRainbowAxis_Y_pt.X = tempCScanMouseOverPosition.X;
                            // Row y maps to C-scan Y = (SurfaceRectangleNumber*textureWidth + y) *
                            // CScan_VerticalIncrement, truncated to int. Surface 1, textureWidth
                            // 512, increment 2 and y 10 give 1044.
                            tempRainbowAxis_Y_pt.Y = ((int)(SurfaceRectangleNumber * textureWidth * TALTEREX.Common.CScan_VerticalIncrement + tex_loop_y * TALTEREX.Common.CScan_VerticalIncrement));
                            DataReadDirection DataDirection;
                            RasterPosition = CScanPositionRasterForAScanFromPoint(tempRainbowAxis_Y_pt, out DataDirection, BScan_Direction.Vertical);

                            // (ptrData_Shader - 1)[width - x] is ptrData_Shader[width - 1 - x], so
                            // this loop zeroes the whole row from right to left.
                            if (RasterPosition > cScanBufferLength)
                            {
                                for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                                {
                                    (ptrData_Shader - 1)[width - tex_loop_x] = 0;

                                }
                                ptrData_Shader -= pitchFloatOffset;
                                continue;
                            }

                            amp = GetAScan(tempRainbowAxis_Y_pt, true, BScan_Direction.Vertical);

                            // The row pointer is advanced whether or not the fetch returns
                            // anything, so each position keeps its own row.
                            if (amp > 0)
                            {
                                tempAmplitude = 0;
                                k = 0;

                                for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                                {
                                    // Each column is zeroed first and then given the peak
                                    // magnitude of samples x*BScanWindowScalar onward. With scalar
                                    // 4, column 5 reads indices 20 to 23, and a window stops early
                                    // at the array end.
                                    ptrData_Shader[tex_loop_x] = 0;
                                    if (amp != 0)
                                    {
                                        tempAmplitude = 0;
                                        k = 0;

                                        for (int i = 0; i < BScanWindowScalar; i++)
                                        {
                                            tmpDataIndex = (tex_loop_x * BScanWindowScalar + i);
                                            if (tmpDataIndex >= 0)
                                            {
                                                if (tmpDataIndex >= TALTEREX.Common.tempAscanData_Rainbow.Length)
                                                {
                                                    break;
                                                }

                                                if (tempAmplitude < (byte)Math.Abs(TALTEREX.Common.tempAscanData_Rainbow[tmpDataIndex]))
                                                {
                                                    tempAmplitude = (byte)Math.Abs(TALTEREX.Common.tempAscanData_Rainbow[tmpDataIndex]);
                                                }
                                            }

                                        }

                                        if (double.IsNaN((double)tempAmplitude))
                                        {
                                            tempAmplitude = 2;
                                        }

                                        if (tempAmplitude <= 2)
                                        {
                                            tempAmplitude = 2;
                                        }

                                        colour = ((float)tempAmplitude);
                                        ptrData_Shader[tex_loop_x] = (float)(colour);

                                    }
                                }
                            }
                            ptrData_Shader -= pitchFloatOffset;

                        }
                    }
                }
                else if (File.Exists(TALTEREX.Common.SaveAScanData_TempFile))
                {
                    for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                    {
                        tempRainbowAxis_Y_pt.X = (DrawCrossHair_Rainbow_pt2.X);

                        // In this branch X comes from DrawCrossHair_Rainbow_pt2, and the surface
                        // term of the Y formula uses textureHeight.
                        tempRainbowAxis_Y_pt.Y = ((int)(SurfaceRectangleNumber * textureHeight * TALTEREX.Common.CScan_VerticalIncrement + tex_loop_y * TALTEREX.Common.CScan_VerticalIncrement));

                        DataReadDirection DataDirection;
                        RasterPosition = CScanPositionRasterForAScanFromPoint(tempRainbowAxis_Y_pt, out DataDirection, BScan_Direction.Vertical);

                        if (RasterPosition > cScanBufferLength)
                        {
                            for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                            {
                                (ptrData_Shader - 1)[width - tex_loop_x] = 0;
                            }

                            ptrData_Shader -= pitchFloatOffset;
                            continue;
                        }

                        amp = GetAScan(tempRainbowAxis_Y_pt, true, BScan_Direction.Vertical);

                        // A failed fetch leaves the row unchanged, and the next position goes
                        // on to the next row.
                        if (amp <= 0)
                        {
                            ptrData_Shader -= pitchFloatOffset;
                            continue;
                        }

                        if (amp > 0)
                        {
                            // Slice length is the array length divided by the width, truncated:
                            // 4100 samples over 512 columns gives 8 per column. An array shorter
                            // than the width gives 0, which leaves every column at the floor of 2.
                            lenRainbowX = (int)((float)TALTEREX.Common.tempAscanData_Rainbow.Length / (float)width);
                            tempAmplitude = 0;
                            k = 0;
                            for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                            {
                                tempAmplitude = 0;
                                k = 0;

                                tempAmplitude = 0;
                                k = 0;
                                for (int i = 0; i < lenRainbowX; i++)
                                {
                                    // Samples are read from the array end backwards and written
                                    // mirrored into column width-1-x, so columns follow array
                                    // order and any remainder is dropped from the start. With 4100
                                    // samples, width 512 and 8 per column, column 511 takes
                                    // indices 4092 to 4099 and column 0 takes 4 to 11; indices 0
                                    // to 3 are never read. Raw values are compared, without
                                    // Math.Abs.
                                    if (tempAmplitude < (TALTEREX.Common.tempAscanData_Rainbow[TALTEREX.Common.tempAscanData_Rainbow.Length - 1 - (tex_loop_x * lenRainbowX + i)]))
                                    {
                                        tempAmplitude = TALTEREX.Common.tempAscanData_Rainbow[TALTEREX.Common.tempAscanData_Rainbow.Length - 1 - (tex_loop_x * lenRainbowX + i)];
                                    }

                                }

                                if (double.IsNaN((double)tempAmplitude))
                                {
                                    tempAmplitude = 2;
                                }

                                if (tempAmplitude <= 2)
                                {
                                    tempAmplitude = 2;
                                }

                                colour = ((float)tempAmplitude);

                                ptrData_Shader[width - 1 - tex_loop_x] = colour;
                            }

                        }
                        ptrData_Shader -= pitchFloatOffset;
                    }
                }
            }
            else //Rainbow array was populated Backwards - Matches AScan.
            {
                // Backwards travel: the pointer starts on the top row and moves down one pitch per
                // position, so rows fill from top to bottom in fetch order.
                if (File.Exists(TALTEREX.Common.SaveAScanReProcessedData_TempFile))
                {
                    if (TALTEREX.Common.tempAscanData_Rainbow != null)
                    {
                        for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                        {
                            tempRainbowAxis_Y_pt.X = (DrawCrossHair_Rainbow_pt2.X);

                            tempRainbowAxis_Y_pt.Y = ((int)(SurfaceRectangleNumber * textureHeight * TALTEREX.Common.CScan_VerticalIncrement + tex_loop_y * TALTEREX.Common.CScan_VerticalIncrement));

                            DataReadDirection DataDirection;
                            RasterPosition = CScanPositionRasterForAScanFromPoint(tempRainbowAxis_Y_pt, out DataDirection, BScan_Direction.Vertical);

                            // The cleared row is followed by a pointer step, as in the other
                            // direction.
                            if (RasterPosition > cScanBufferLength)
                            {
                                for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                                {
                                    ptrData_Shader[tex_loop_x] = 0;
                                }

                                ptrData_Shader += pitchFloatOffset;
                                continue;
                            }

                            // Uses the same peak-of-window reduction as the forwards reprocessed
                            // branch, written in natural column order.
                            amp = GetAScan(tempRainbowAxis_Y_pt, true, BScan_Direction.Vertical);

                            if (amp > 0)
                            {
                                tempAmplitude = 0;
                                k = 0;

                                for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                                {
                                    ptrData_Shader[tex_loop_x] = 0;
                                    if (amp != 0)
                                    {
                                        tempAmplitude = 0;
                                        k = 0;

                                        for (int i = 0; i < BScanWindowScalar; i++)
                                        {
                                            tmpDataIndex = (tex_loop_x * BScanWindowScalar + i);
                                            if (tmpDataIndex >= 0)
                                            {
                                                if (tmpDataIndex >= TALTEREX.Common.tempAscanData_Rainbow.Length)
                                                {
                                                    break;
                                                }

                                                if (tempAmplitude < (byte)Math.Abs(TALTEREX.Common.tempAscanData_Rainbow[tmpDataIndex]))
                                                {
                                                    tempAmplitude = (byte)Math.Abs(TALTEREX.Common.tempAscanData_Rainbow[tmpDataIndex]);
                                                }
                                            }

                                        }

                                        if (double.IsNaN((double)tempAmplitude))
                                        {
                                            tempAmplitude = 2;
                                        }

                                        if (tempAmplitude <= 2)
                                        {
                                            tempAmplitude = 2;
                                        }

                                        colour = ((float)tempAmplitude);

                                        ptrData_Shader[tex_loop_x] = colour;
                                    }

                                }
                            }
                            // The pointer steps down after every position, drawn or not.
                            ptrData_Shader += pitchFloatOffset;
                        }
                    }
                }
                else if (File.Exists(TALTEREX.Common.SaveAScanData_TempFile))
                {
                    // Saved-file branch for backwards travel: X comes from the mouse-over position
                    // and the surface term uses textureWidth. It then does the same reversed read
                    // into mirrored columns as the forwards saved-file branch.
                    for (tex_loop_y = 0; tex_loop_y < height; tex_loop_y++)
                    {
                        tempRainbowAxis_Y_pt.X = tempCScanMouseOverPosition.X;
                        tempRainbowAxis_Y_pt.Y = ((int)(SurfaceRectangleNumber * textureWidth * TALTEREX.Common.CScan_VerticalIncrement + tex_loop_y * TALTEREX.Common.CScan_VerticalIncrement));
                        DataReadDirection DataDirection;
                        RasterPosition = CScanPositionRasterForAScanFromPoint(tempRainbowAxis_Y_pt, out DataDirection, BScan_Direction.Vertical);

                        if (RasterPosition > cScanBufferLength)
                        {
                            for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                            {
                                ptrData_Shader[tex_loop_x] = 0;
                            }
                            ptrData_Shader += pitchFloatOffset;
                            continue;
                        }

                        amp = GetAScan(tempRainbowAxis_Y_pt, true, BScan_Direction.Vertical);

                        if (amp <= 0)
                        {
                            ptrData_Shader += pitchFloatOffset;
                            continue;
                        }


                        if (amp > 0)
                        {
                            lenRainbowX = (int)((float)TALTEREX.Common.tempAscanData_Rainbow.Length / (float)width);
                            tempAmplitude = 0;
                            k = 0;
                            for (tex_loop_x = 0; tex_loop_x < width; tex_loop_x++)
                            {
                                tempAmplitude = 0;
                                k = 0;

                                tempAmplitude = 0;
                                k = 0;
                                for (int i = 0; i < lenRainbowX; i++)
                                {
                                    if (tempAmplitude < TALTEREX.Common.tempAscanData_Rainbow[TALTEREX.Common.tempAscanData_Rainbow.Length - 1 - (tex_loop_x * lenRainbowX + i)])
                                    {
                                        tempAmplitude = TALTEREX.Common.tempAscanData_Rainbow[TALTEREX.Common.tempAscanData_Rainbow.Length - 1 - (tex_loop_x * lenRainbowX + i)];
                                    }

                                }

                                if (double.IsNaN((double)tempAmplitude))
                                {
                                    tempAmplitude = 2;
                                }

                                if (tempAmplitude <= 2)
                                {
                                    tempAmplitude = 2;
                                }

                                colour = ((float)tempAmplitude);

                                ptrData_Shader[width - 1 - tex_loop_x] = colour;
                            }
                            // Reached only after a successful fetch, since a failed one has
                            // already stepped down and continued above.
                            ptrData_Shader += pitchFloatOffset;

                        }
                    }

                }
            }

            // Unlocks after all rows; the early returns at the top all come before LockRectangle.
            tex.UnlockRectangle(0);
        }

    }
}
