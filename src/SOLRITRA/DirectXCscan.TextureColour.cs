/*
 * Fills Direct3D textures for a C-scan display from scan data buffers and draws them as textured
 * rectangles through an effect. DrawGrid rebuilds a vertex buffer on each call. Unless the user is
 * scrolling, it then maps each scan line up to the virtual motor Y position onto a texture index
 * and a row inside it, and calls ColourToTextureUpdatePerRow to write normalised float values
 * taken from the raw or filtered buffer of the current layer. FilterZeroData and
 * Filter_Data_Low_Pass rewrite a layer from 3x3 neighbourhoods, and the minimum and maximum update
 * methods record extreme values together with their scan coordinates. The methods share state
 * through class fields such as s, pitch, tex_loop_x, ValueInPosition and colour, so each call
 * overwrites values that others read later.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TALTEREX;
using static TALTEREX.CommonDevices;

namespace SOLRITRA
{
    /// <summary>
    /// Used for Rendering DirectX Images of the axis for the UT
    /// </summary>
    public partial class DirectXCscan
    {
        #region Update Texture

        /// <summary>
        /// A single generator instance serves all three random fill methods, so their values come
        /// from one sequence instead of a fresh seed on each call.
        /// </summary>
        Random r = new Random();
        
        /// <summary>
        /// Writes a random grey value into every row of one column of mip level 0. The pointer
        /// starts at the column's texel in row 0 and moves down by s.Width elements per row.
        /// </summary>
        private void randomColourToTextureUpdatePerColumn(ref Microsoft.DirectX.Direct3D.Texture tex, int columnNumberToDraw)
        {
            // s is a shared field, and later methods read its Width and Height as well, so this
            // call sets it for them.
            s = tex.GetLevelDescription(0);
            
            unsafe
            {                            
                // Locking with no rectangle locks the whole level, and the returned pointer
                // addresses the first texel as 32-bit values.
                uint* dataDest = (uint*)tex.LockRectangle(0, LockFlags.None).InternalData.ToPointer();
                // updateColour cycles 0..255: at 255 or above it wraps to 0, otherwise it moves up
                // by one, so 254 becomes 255 and 255 becomes 0.
                if (updateColour >= 255)
                {
                    updateColour = 0;
                }
                else
                {
                    updateColour++;
                }
                // Moves the pointer from the start of row 0 to the requested column.
                dataDest += columnNumberToDraw;
                tex_loop_y = 0;
                while (tex_loop_y < s.Height)
                {

                    // Random.Next treats its upper bound as exclusive, so the grey level lies
                    // between 0 and 254.
                    colour = (uint)r.Next(0, 255);
                    // The same value is used for red, green and blue. FromArgb with three
                    // arguments gives alpha 255, so a level of 128 packs to 0xFF808080 once ToArgb
                    // is called.
                    updateColour = (int)colour;
                    *dataDest = (uint)System.Drawing.Color.FromArgb(updateColour, updateColour, updateColour).ToArgb();
                    // Steps down one row by moving s.Width texels forward.
                    dataDest += s.Width;
                    tex_loop_y++;
                }
            }
            // Releases the lock taken above. The texture stays locked until this call runs.
            tex.UnlockRectangle(0);
        }

        /// <summary>
        /// Fills one row with random colours from the ColourClass colour map. Any exception is
        /// caught and ignored, and nothing is reported to the caller.
        /// </summary>
        private void randomColourToTextureUpdatePerRow(ref Microsoft.DirectX.Direct3D.Texture tex, int rowNumberToDraw)
        {
            try
            {
                s = tex.GetLevelDescription(0);
                unsafe
                {
                    // The pitch is stored in the shared field, but this method computes the row
                    // offset from s.Width.
                    uint* dataDest = (uint*)tex.LockRectangle(0, LockFlags.None, out pitch).InternalData.ToPointer();
                    // Skips whole rows to reach the target row. For a width of 256 and row 3, the
                    // pointer moves forward by 768 texels.
                    dataDest += rowNumberToDraw * s.Width;
                    tex_loop_x = 0;
                    while (tex_loop_x < s.Width)
                    {
                        // Gives a fraction from 0.00 to 0.99 in steps of 0.01, and that fraction
                        // is what getColourValue maps to a colour.
                        colour = (float)((float)r.Next(0, 100) / (float)100);
                        *dataDest = (uint)TALTEREX.CommonDevices.ColourClass.getColourValue((float)colour).ToArgb();

                        // Moves to the next texel in the same row.
                        dataDest++;
                        tex_loop_x++;
                    }
                }
                tex.UnlockRectangle(0);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Locks only a 1x1 rectangle at (xPos, yPos) and receives it as a uint[,] array of shape
        /// {1, 1}, so this method needs no pointer code.
        /// </summary>
        private void randomColourToTextureUpdatePerPixel(ref Microsoft.DirectX.Direct3D.Texture tex, int xPos, int yPos )
        {
            
            s = tex.GetLevelDescription(0);
            updateRect.X = xPos;
            updateRect.Y = yPos;
            updateRect.Width = 1;
            updateRect.Height = 1;
            data = (uint[,])tex.LockRectangle(typeof(uint), 0, updateRect, LockFlags.None, new int[] { 1, 1});
            // The same 0..255 cycle as in the column method, so each call makes the pixel one grey
            // step brighter until it wraps. For example, 254 becomes 255 and the next call gives
            // 0.
            if (updateColour >= 255)
            {
                updateColour = 0;
            }
            else
            {
                updateColour++;
            }
            // The only element of the array is the locked pixel, filled with opaque grey.
            data[0, 0] =(uint)System.Drawing.Color.FromArgb( updateColour, updateColour, updateColour).ToArgb();
            // Unlocks level 0 so the texture can be used for drawing again.
            tex.UnlockRectangle(0);
            
        }

        /// <summary>
        /// Fills the whole texture with one 32-bit float per texel, taken from the filtered buffer
        /// of the current layer and divided by MeasurmentColourMax. Because pitch is in bytes,
        /// pitch / 4 is the row stride in floats.
        /// </summary>
        private void ColourAllOfTexture(ref Microsoft.DirectX.Direct3D.Texture tex, bool StartBottomUp, int DataOffset)
        {
            try
            {

                // Inverse colouring is the default, and only an Amplitude gate switches to
                // clamping. GateList is indexed with layer + 1, so layer n is paired with gate n +
                // 1, and the length check keeps that index in range.
                bool UseInverseColor = true;
                if (Common.CurrentCScanLayer_2D + 1 < TALTEREX.Common.GateList.Length)
                {
                    if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                    {
                        UseInverseColor = false;
                    }
                }

                // Reads the level size that the loops below use for their row and column counts.
                s = tex.GetLevelDescription(0);
                tex_loop_y = 0;
                tex_loop_x = 0;            
                
                    unsafe
                    {                    
                        // ptrDataHead_Shader keeps the start of the locked data while
                        // ptrData_Shader moves from row to row.
                        ptrData_Shader = (float*)tex.LockRectangle(0, LockFlags.None, out pitch).InternalData.ToPointer();
                        ptrDataHead_Shader = ptrData_Shader;
                        // For bottom-up drawing, the pointer starts on the last row and then
                        // moves up by one row after each line.
                        if (StartBottomUp)
                        {
                            // For example, with a height of 64 and a pitch of 1024 bytes (256
                            // floats), bottom-up drawing starts 63 * 256 = 16128 floats into the
                            // data.
                            ptrData_Shader += (s.Height - 1) * (pitch / 4);
                        }
                        // DataOffset decides which data line is read first. The data index uses
                        // the saved line length as the stride, while the texture rows use pitch.
                        tex_loop_y = DataOffset;
                        // Only s.Height - DataOffset rows are written, and they begin at the first
                        // texture row (or the last row when bottom-up). For a height of 64 and an
                        // offset of 10, 54 rows are filled.
                        while (tex_loop_y < s.Height)
                        {
                            tex_loop_x = 0;
                            while (tex_loop_x < s.Width)
                            {
                                ptrPosition = tex_loop_y * (int)((double)Common.CScanWidth / Common.CScan_SaveEveryPosition) + tex_loop_x;

                                // When the current layer has no filtered buffer, every texel reads
                                // as 0 and so receives the background value.
                                if (AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D] != null)
                                {
                                    ValueInPosition = AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][ptrPosition];


                                }
                                else
                                {
                                    ValueInPosition = 0;
                                }

                                // Normalises against the colour maximum; for example, a value of
                                // 30 with a maximum of 60 gives 0.5. A maximum of 0 gives infinity
                                // for non-zero values and NaN for 0/0, and the checks below handle
                                // both cases.
                                colour = (float)((float)ValueInPosition / (float)Common.MeasurmentColourMax);
                                // In inverse mode any value at or above the maximum becomes 0, and
                                // so it is drawn as background. In amplitude mode such values are
                                // clamped to 1.
                                if (UseInverseColor)
                                {
                                    if (colour >= 1)
                                    {
                                        colour = 0;
                                    }
                                }
                                else
                                {
                                    if (colour >= 1)
                                    {
                                        colour = 1;
                                    }
                                }

                                // NaN, which comes from 0/0, is drawn as background.
                                if (double.IsNaN(colour) == true)
                                {
                                    colour = 0;
                                }

                                // Zero is the marker for no data: colorBackground_uint is stored
                                // numerically as a float, and every other texel keeps its
                                // normalised value.
                                if (colour == 0)
                                {
                                    ptrData_Shader[tex_loop_x] = colorBackground_uint;
                                }
                                else
                                {
                                    ptrData_Shader[tex_loop_x] = colour;
                                }
                                
                                tex_loop_x++;
                            }

                            // Moves one texture row for each data line, up when drawing bottom-up
                            // and down otherwise, so the data order is mirrored vertically in
                            // bottom-up mode.
                            if (StartBottomUp)
                            {
                                ptrData_Shader -= (pitch / 4);
                            }
                            else
                            {
                                ptrData_Shader += (pitch / 4);
                            }
                            tex_loop_y++;
                        }

                    }              
                // Unlocks once the whole texture has been written.
                tex.UnlockRectangle(0);
            }
            catch (System.Exception)
            {

            }
            // A second unlock in its own try releases the lock if the block above threw before its
            // unlock. If the texture is already unlocked, the resulting exception is caught here.
            try
            {
                tex.UnlockRectangle(0);
            }
            catch (System.Exception)
            {

            }
            // Shared fields are cleared after the fill, so methods that read ValueInPosition or
            // colour later see zero rather than the last texel.
            ValueInPosition = 0;
            colour = 0;
        }

        /// <summary>
        /// Writes a colour ramp into one row instead of scan data. ColTemp grows by 1/150 per texel
        /// and wraps to 0 once it exceeds 1, so the ramp repeats about every 150 texels. Because
        /// ColTemp is a field, the ramp carries on across rows and calls.
        /// </summary>
        private void ColourToTextureUpdatePerRowDEBUG(ref Microsoft.DirectX.Direct3D.Texture tex, bool StartBottomUp, int ScanLineNumber, int currentTextureOffsetInData)
        {

            try
            {
                s = tex.GetLevelDescription(0);               
                tex_loop_x = 0;
                unsafe
                {
                    // Unlike the shader variants, this row is written as packed 32-bit colours
                    // through a uint pointer.
                    ptrData = (uint*)tex.LockRectangle(0, LockFlags.None, out pitch).InternalData.ToPointer();
                    ptrDataHead = ptrData;
                    if (StartBottomUp)
                    {
                        ptrData += (s.Height - (ScanLineNumber + 1)) * (pitch / 4);
                    }
                    else
                    {
                        ptrData += (ScanLineNumber) * (pitch / 4);
                    }

                    tex_loop_x = 0;
                    while (tex_loop_x < s.Width)
                    {

                        // The current ramp value is used before ColTemp advances.
                        colour = (float)ColTemp;
                        ColTemp += 0.006666666666666666666666666666667;

                        if (double.IsNaN(colour) == true)
                        {
                            colour = 0;
                        }
                        try
                        {
                            // Each texel is mapped through the ColourClass colour map, and a
                            // failure on any texel shows its own message box.
                            ptrData[tex_loop_x] = (uint)TALTEREX.CommonDevices.ColourClass.getColourValue(colour).ToArgb();
                        }
                        catch (System.Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }
                        // Wraps the ramp back to 0 once it passes 1.
                        if (ColTemp > 1)
                        {
                            ColTemp = 0;
                        }
                        tex_loop_x++;
                    }
                }
                
                tex.UnlockRectangle(0);
                
            }
            catch (System.Exception ex)
            {
                // Any failure outside the per-texel try, such as a failed lock, is reported once
                // with this prefix.
                System.Windows.Forms.MessageBox.Show("IN ROW DRAW  " + Common.CrLf + ex.ToString());
            }
        }

        /// <summary>
        /// Writes one data line into one row of a float texture. It returns false when the texture
        /// is disposed, when cScanBuffer is null or when a write throws. It returns true when the
        /// row is complete or when the data index runs past the end of the layer buffer. DrawGrid
        /// stops its incremental loop on false.
        /// </summary>
        private bool ColourToTextureUpdatePerRow(ref Microsoft.DirectX.Direct3D.Texture tex, bool StartBottomUp, int ScanLineNumber, int currentTextureOffsetInData)
        {
            // Checked before GetLevelDescription or the lock, both of which need a live texture.
            if (tex.Disposed == true)
            {
                return false;
            }

            // The same gate selection as in ColourAllOfTexture, using gate layer + 1 and guarded
            // by the list length.
            bool UseInverseColor = true;
            if (Common.CurrentCScanLayer_2D + 1 < TALTEREX.Common.GateList.Length)
            {
                if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                {
                    UseInverseColor = false;
                }
            }

            s = tex.GetLevelDescription(0);
            // Local copies of the level size, used for the row offset and the column loop.
            int texWidth = s.Width;
            int texHeight = s.Height;
            tex_loop_x = 0;
            
            unsafe
            {
                
                ptrData_Shader = (float*)tex.LockRectangle(0, LockFlags.None, out pitch).InternalData.ToPointer();
                ptrDataHead_Shader = ptrData_Shader;
                if (StartBottomUp)
                {
                    ptrData_Shader += (texHeight - (ScanLineNumber + 1)) * (pitch / 4);
                }
                else
                {
                    ptrData_Shader += (ScanLineNumber) * (pitch / 4);
                }


                // Amplitude readings are multiplied by MeasurmentColourMax / 50. With a maximum of
                // 100 the scale is 2, so a raw value of 25 becomes 50.
                AmplitudeScale = (float)Common.MeasurmentColourMax / 50;
                tex_loop_x = 0;
                while (tex_loop_x < texWidth)
                {             
                    ptrPosition = (TextureHeight * TextureWidth * currentTextureOffsetInData) + (ScanLineNumber * (int)((double)Common.CScanWidth / Common.CScan_SaveEveryPosition)) + tex_loop_x;

                    // With no outer buffer, the lock is released and the call fails so that
                    // DrawGrid stops.
                    if (AnalyseData.cScanBuffer == null)
                    {
                        ValueInPosition = 0;
                        colour = 0;
                        tex.UnlockRectangle(0);
                        return false;
                    }

                    // During a scan the raw cScanBuffer is read; at other times the filtered
                    // buffer for the same layer is used.
                    if (Common.DoScan == true)
                    {
                        if (AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D] != null)
                        {
                            // An index past the end of the buffer means this line has no data yet.
                            // The method unlocks and returns true, the same result as a finished
                            // row, so the texels not yet reached keep their earlier contents.
                            if (ptrPosition >= AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D].Length)
                            {
                                tex.UnlockRectangle(0);
                                return true;
                            }
                            if (AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D] != null)
                            {
                                // Amplitude gates are scaled by AmplitudeScale, while other gate
                                // types use the stored value as it is.
                                if (TALTEREX.Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                                {
                                    ValueInPosition = AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D][ptrPosition] * AmplitudeScale;
                                }
                                else
                                {
                                    ValueInPosition = AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D][ptrPosition];
                                }
                            }
                            else
                            {
                                ValueInPosition = 0;
                            }
                        }
                        else
                        {
                            ValueInPosition = 0;
                        }
                    }
                    else
                    {
                        // The filtered path uses the same end-of-buffer rule and scaling as the
                        // raw path, with the gate index checked against the list length.
                        if (AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D] != null)
                        {
                            if (ptrPosition >= AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                            {
                                tex.UnlockRectangle(0);
                                return true;
                            }
                            if (AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D] != null)
                            {
                                if (Common.CurrentCScanLayer_2D + 1 < TALTEREX.Common.GateList.Length)
                                {
                                    if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                                    {
                                        ValueInPosition = AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][ptrPosition] * AmplitudeScale;
                                    }
                                    else
                                    {
                                        ValueInPosition = AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][ptrPosition];
                                    }
                                }
                            }
                            else
                            {
                                ValueInPosition = 0;
                            }
                        }
                        else
                        {
                            ValueInPosition = 0;
                        }
                    }

                    
                    // The value is converted through CalculateColour, then checked for NaN and
                    // clamped with the same rule as in ColourAllOfTexture.
                    colour =  CalculateColour(ValueInPosition, UseInverseColor);
                    if (double.IsNaN(colour) == true)
                    {
                        colour = 0;
                    }
                    try
                    {
                        // Values at or above 1 become 0 in inverse mode and are clamped to 1 in
                        // amplitude mode, so every stored texel lies within 0..1 before the write.
                        if (UseInverseColor)
                        {
                            if (colour >= 1)
                            {
                                colour = 0;
                            }
                        }
                        else
                        {
                            if (colour >= 1)
                            {
                                colour = 1;
                            }
                        }
                        // Stores the float directly into the row; column x maps to data point x.
                        ptrData_Shader[tex_loop_x] = colour;
                    }
                    catch (System.Exception)
                    {
                        // A failed write clears the shared fields and reports failure to the
                        // caller.
                        ValueInPosition = 0;
                        colour = 0;
                        return false;
                    }
                    
                    tex_loop_x++;
                }
            }            
            // Normal completion unlocks the texture and clears ValueInPosition and colour, so
            // MinimumValueUpdate and MaximumValueUpdate must run before this point to see a texel
            // value.
            tex.UnlockRectangle(0);
            ValueInPosition = 0;
            colour = 0;
            return true;
        }

        

        public int FindScanSize_As_function_of_data()
        {

            float xAxisPointCount = Common.CScanLength / Common.CScan_VerticalIncrement;
            float yAxisPointCount = Common.CScanWidth / Common.CScan_SaveEveryPosition;
            // Truncated points per line, used as the stride between lines in the flat buffer.
            int temp_y_PointCount = (int)((double)Common.CScanWidth / Common.CScan_SaveEveryPosition);
            int counter = 0;
            int ii = 0;
            ii = (int)xAxisPointCount - 1;
            while (ii > 0)
            {
                SumOfLine = 0;
                try
                {
                    for (int temp_x = 0; temp_x < yAxisPointCount; temp_x++)
                    {
                        // Adds up every point of line ii. If indexing throws, the whole line is
                        // skipped without being counted.
                        SumOfLine += AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][(int)temp_x + ((int)ii * temp_y_PointCount)];
                    }

                    // A zero sum counts the line as empty and the walk continues upward; the first
                    // non-zero line ends the search.
                    if (SumOfLine == 0)
                    {
                        counter++;
                    }
                    else
                    {
                        return (int)(xAxisPointCount - counter);
                    }
                }
                catch (System.Exception)
                {

                }
                ii--;
            }
            return (int)xAxisPointCount;
            
        }

        
        //<SingleArrayLineByLine>
        private void FilterZeroData(float[][] Source, float[][] Destination)
        {
            // Fills the zero points of the current layer in Destination from the 3x3 neighbourhood
            // in Source, but only on lines that contain a positive value. Modes: 1 uses the
            // neighbourhood minimum, 2 the maximum and 3 the midpoint between the two. Any
            // exception ends the whole pass silently.
            try
            {
                // FilterData of 0 or less turns the filter off.
                if (Common.FilterData <= 0)
                {
                    return;
                }

                // Here xAxisPointCount counts points per line and yAxisPointCount counts lines,
                // which is the reverse of their meaning in FindScanSize_As_function_of_data.
                float xAxisPointCount = Common.CScanWidth / Common.CScan_SaveEveryPosition;
                float yAxisPointCount = Common.CScanLength / Common.CScan_VerticalIncrement;
                int temp_y_PointCount = (int)((double)Common.CScanWidth / Common.CScan_SaveEveryPosition);

                for (int temp_x = 0; temp_x < yAxisPointCount; temp_x++)
                {

                    // The running sum stops at the first positive point, which is enough to mark
                    // the line as holding data.
                    SumOfLine = 0;
                    for (int temp_y = 0; temp_y < xAxisPointCount; temp_y++)
                    {
                        SumOfLine += Destination[Common.CurrentCScanLayer_2D][temp_y + (temp_x * temp_y_PointCount)];
                        if (SumOfLine > 0)
                        {
                            break;
                        }

                    }

                    // Lines with no positive running sum are left as they are.
                    if (SumOfLine > 0)
                    {
                        for (int temp_y = 0; temp_y < xAxisPointCount; temp_y++)
                        {
                            // Only points that are exactly zero are replaced; non-zero points keep
                            // their values.
                            if (Destination[Common.CurrentCScanLayer_2D][temp_y + (temp_y_PointCount * temp_x)] == 0)
                            {
                                FilterPostition = 0;                                
                                SurroundingArray = new float[9];
                                FilterCount = 0;
                                while (FilterCount < 9)
                                {
                                    switch (FilterCount)
                                    {
                                        case 0:
                                            FilterPostition = temp_y - 1 + (temp_y_PointCount * (temp_x + 1));
                                            break;
                                        case 1:
                                            FilterPostition = temp_y + (temp_y_PointCount * (temp_x + 1));
                                            break;
                                        case 2:
                                            FilterPostition = temp_y + 1 + (temp_y_PointCount * (temp_x + 1));
                                            break;
                                        case 3:
                                            FilterPostition = temp_y - 1 + (temp_y_PointCount * temp_x);
                                            break;
                                        case 4:
                                            FilterPostition = temp_y + (temp_y_PointCount * temp_x);
                                            break;
                                        case 5:
                                            FilterPostition = temp_y + 1 + (temp_y_PointCount * temp_x);
                                            break;
                                        case 6:
                                            FilterPostition = temp_y - 1 + (temp_y_PointCount * (temp_x - 1));
                                            break;
                                        case 7:
                                            FilterPostition = temp_y + (temp_y_PointCount * (temp_x - 1));
                                            break;
                                        case 8:
                                            FilterPostition = temp_y + 1 + (temp_y_PointCount * (temp_x - 1));
                                            break;
                                    }

                                    try
                                    {
                                        if (FilterPostition >= 0)
                                        {
                                            SurroundingArray[FilterCount] = Source[Common.CurrentCScanLayer_2D][FilterPostition];
                                        }
                                        else
                                        {
                                            SurroundingArray[FilterCount] = 0;
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                        SurroundingArray[FilterCount] = 0;
                                    }
                                    FilterCount++;
                                }


                                minVal = 0;
                                maxVal = 0;
                                // maxVal and minVal come from Utilities.GetMaxMin over the nine
                                // neighbourhood values, and out-of-range neighbours count as 0.
                                Utilities.GetMaxMin(SurroundingArray, out maxVal, out minVal);
                                MedianVal = 0;
                                // Midpoint of the range rather than a sorted median; for example,
                                // a minimum of 2 and a maximum of 10 gives 6.
                                MedianVal = ((maxVal - minVal) / 2) + minVal;
                                switch (Common.FilterData)
                                {
                                    case 1:
                                        ValueInPosition = minVal;
                                        break;
                                    case 2:
                                        ValueInPosition = maxVal;
                                        break;
                                    case 3:
                                        ValueInPosition = MedianVal;
                                        break;
                                }
                                // Stores the replacement at the same line * stride + point index
                                // that was found to be zero.
                                Destination[Common.CurrentCScanLayer_2D][(temp_y) + (temp_y_PointCount * (temp_x))] = ValueInPosition;
                                SurroundingArray = null;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }                                                                        
        }

        /// <summary>
        /// Replaces every point of the current layer with a value from its 3x3 neighbourhood in
        /// Source, regardless of whether the point is zero. Modes: 1 minimum, 2 maximum, 3 mean of
        /// the non-zero neighbours and 4 midpoint between minimum and maximum.
        /// </summary>
        private void Filter_Data_Low_Pass(float[][] Source, float[][] Destination)
        {
            try
            {
                // FilterDataLowPass of 0 or less turns the filter off.
                if (Common.FilterDataLowPass <= 0)
                {
                    return;
                }

                float xAxisPointCount = Common.CScanWidth / Common.CScan_SaveEveryPosition;
                float yAxisPointCount = Common.CScanLength / Common.CScan_VerticalIncrement;
                int temp_y_PointCount = (int)((double)Common.CScanWidth / Common.CScan_SaveEveryPosition);

                for (int temp_x = 0; temp_x < yAxisPointCount; temp_x++)
                {
                    for (int temp_y = 0; temp_y < xAxisPointCount; temp_y++)
                    {
                        FilterPostition = 0;
                        // A fresh array for each point, so slots that are not read stay at 0.
                        SurroundingArray = new float[9];
                        SumOfFilter = 0;
                        SumCount = 0;
                        FilterCount = 0;
                        while (FilterCount < 9)
                        {
                            switch (FilterCount)
                            {
                                case 0:
                                    FilterPostition = temp_y - 1 + (temp_y_PointCount * (temp_x + 1));
                                    break;
                                case 1:
                                    FilterPostition = temp_y + (temp_y_PointCount * (temp_x + 1));
                                    break;
                                case 2:
                                    FilterPostition = temp_y + 1 + (temp_y_PointCount * (temp_x + 1));
                                    break;
                                case 3:
                                    FilterPostition = temp_y - 1 + (temp_y_PointCount * temp_x);
                                    break;
                                case 4:
                                    FilterPostition = temp_y + (temp_y_PointCount * temp_x);
                                    break;
                                case 5:
                                    FilterPostition = temp_y + 1 + (temp_y_PointCount * temp_x);
                                    break;
                                case 6:
                                    FilterPostition = temp_y - 1 + (temp_y_PointCount * (temp_x - 1));
                                    break;
                                case 7:
                                    FilterPostition = temp_y + (temp_y_PointCount * (temp_x - 1));
                                    break;
                                case 8:
                                    FilterPostition = temp_y + 1 + (temp_y_PointCount * (temp_x - 1));
                                    break;
                            }

                            try
                            {
                                // Indices above Length give 0, and indices strictly between 0 and
                                // Length are read. Index 0 and an index equal to Length match
                                // neither branch, so their slots keep the 0 from the new array.
                                if (FilterPostition > Source[Common.CurrentCScanLayer_2D].Length)
                                {
                                    SurroundingArray[FilterCount] = 0;
                                }
                                else if (FilterPostition < Source[Common.CurrentCScanLayer_2D].Length && FilterPostition > 0)
                                {
                                    SurroundingArray[FilterCount] = Source[Common.CurrentCScanLayer_2D][FilterPostition];
                                    // The sum includes zero neighbours, but SumCount counts only
                                    // non-zero ones, so mode 3 averages the non-zero values. For
                                    // example, neighbours 4, 8 and seven zeros give 12 / 2 = 6.
                                    SumOfFilter += SurroundingArray[FilterCount];
                                    if (SurroundingArray[FilterCount] != 0)
                                    {
                                        SumCount ++;
                                    }
                                }
                            }
                            catch (System.Exception)
                            {
                                SurroundingArray[FilterCount] = 0;
                            }
                            FilterCount++;
                        }


                        minVal = 0;
                        maxVal = 0;
                        Utilities.GetMaxMin(SurroundingArray, out maxVal, out minVal);
                        MedianVal = 0;
                        MedianVal = ((maxVal - minVal) / 2) + minVal;
                        // When every neighbour is zero, the mean is 0 instead of a division by
                        // zero.
                        if (SumCount != 0)
                        {
                            SumOfFilter /= SumCount;
                        }
                        else
                        {
                            SumOfFilter = 0;
                        }
                        switch (Common.FilterDataLowPass)
                        {
                            case 1:
                                ValueInPosition = minVal;
                                break;
                            case 2:
                                ValueInPosition = maxVal;
                                break;
                            case 3:
                                ValueInPosition = (float)SumOfFilter;
                                break;
                            case 4:
                                ValueInPosition = MedianVal;
                                break;
                        }
                        // Writes the result to the same position in Destination, and Source is the
                        // array that supplies the neighbours.
                        Destination[Common.CurrentCScanLayer_2D][(temp_y) + (temp_y_PointCount * (temp_x))] = ValueInPosition;
                        SurroundingArray = null;

                    }
                }
            }
            catch (System.Exception)
            {
            }
        }


        /// <summary>
        /// Compares the shared ValueInPosition, which holds the most recent texel value, with the
        /// stored minimum. An equal value adds another coordinate. A smaller value at or above the
        /// lower threshold becomes the new minimum and replaces the coordinate list. For example,
        /// with a minimum of 5 and a threshold of 2, a value of 3 resets the minimum to 3, while 1
        /// is ignored.
        /// </summary>
        public void MinimumValueUpdate(int ScanLineNumber, int currentTextureOffsetInData)
        {
            if (ValueInPosition == Common.CScan_Minimum_Value)
            {
                AddNewMinimumCoordinate(ScanLineNumber, currentTextureOffsetInData);
                return;
            }
            if (ValueInPosition >= Common.CScan_Minimum_Lower_Threshold && ValueInPosition < Common.CScan_Minimum_Value)
            {
                Common.CScan_Minimum_Value = ValueInPosition;
                Common.CScan_Minimum_Coordinates.Clear();
                AddNewMinimumCoordinate(ScanLineNumber, currentTextureOffsetInData);
            }
        }

        /// <summary>
        /// The maximum counterpart: an equal value adds a coordinate, and a larger value up to the
        /// higher threshold becomes the new maximum with a fresh coordinate list.
        /// </summary>
        public void MaximumValueUpdate(int ScanLineNumber, int currentTextureOffsetInData)
        {
            if (ValueInPosition == Common.CScan_Maximum_Value)
            {
                AddNewMaximumCoordinate(ScanLineNumber, currentTextureOffsetInData);
                return;
            }


            if (ValueInPosition > Common.CScan_Maximum_Value && ValueInPosition <= Common.CScan_Maximum_Higher_Threshold)
            {
                Common.CScan_Maximum_Value = ValueInPosition;
                Common.CScan_Maximum_Coordinates.Clear();
                AddNewMaximumCoordinate(ScanLineNumber, currentTextureOffsetInData);
            }

        }

        /// <summary>
        /// X = tex_loop_x * CScan_SaveEveryPosition, so x 7 with a step of 0.5 gives 3. Y = line *
        /// CScan_VerticalIncrement plus the truncated texture number * CScanWidth *
        /// CScanHeightCorrectionFactor(). tex_loop_x must still hold the column of the texel that
        /// was just tested.
        /// </summary>
        public void AddNewMinimumCoordinate(int ScanLineNumber, int TextureNumber)
        {
            CurrentMinCoordinate.X = (int)((float)tex_loop_x * Common.CScan_SaveEveryPosition);
            if ((int)Common.DirectionOfTravelCScan_DuringScan == (int)Common.ScanTravelDirection.Forwards)
            {
                CurrentMinCoordinate.Y = (int)((float)(ScanLineNumber * Common.CScan_VerticalIncrement) + (int)(TextureNumber * (Common.CScanWidth * CScanHeightCorrectionFactor())));
                // System.Drawing.Point compares by value, so a coordinate equal to the one added
                // just before is skipped. Only the immediately previous coordinate is checked.
                if (CurrentMinCoordinate != PrevMinCoordinate)
                {
                    Common.CScan_Minimum_Coordinates.Add(new System.Drawing.Point(CurrentMinCoordinate.X, CurrentMinCoordinate.Y));
                }
            }
            else
            {
                CurrentMinCoordinate.Y = (int)((float)(ScanLineNumber * Common.CScan_VerticalIncrement) + (int)(TextureNumber * (Common.CScanWidth * CScanHeightCorrectionFactor())));
                if (CurrentMinCoordinate != PrevMinCoordinate)
                {
                    Common.CScan_Minimum_Coordinates.Add(new System.Drawing.Point(CurrentMinCoordinate.X, CurrentMinCoordinate.Y));
                }

            }
            // Remembered so that the next call can skip an identical point.
            PrevMinCoordinate = CurrentMinCoordinate;
        }

        /// <summary>
        /// Builds the coordinate the same way as AddNewMinimumCoordinate, but adds it to the
        /// maximum list and keeps its own previous point.
        /// </summary>
        public void AddNewMaximumCoordinate(int ScanLineNumber, int TextureNumber)
        {            
            CurrentMaxCoordinate.X =(int)((float)tex_loop_x * Common.CScan_SaveEveryPosition);
            if ((int)Common.DirectionOfTravelCScan_DuringScan == (int)Common.ScanTravelDirection.Forwards)
            {
                CurrentMaxCoordinate.Y = (int)((float)(ScanLineNumber * Common.CScan_VerticalIncrement) + (int)(TextureNumber * (Common.CScanWidth * CScanHeightCorrectionFactor())));
                if (CurrentMaxCoordinate != PrevMaxCoordinate)
                {
                    Common.CScan_Maximum_Coordinates.Add(new System.Drawing.Point(CurrentMaxCoordinate.X, CurrentMaxCoordinate.Y));
                }
            }
            else
            {
                CurrentMaxCoordinate.Y = (int)((float)(ScanLineNumber * Common.CScan_VerticalIncrement) + (int)(TextureNumber * (Common.CScanWidth * CScanHeightCorrectionFactor())));
                if (CurrentMaxCoordinate != PrevMaxCoordinate)
                {
                    Common.CScan_Maximum_Coordinates.Add(new System.Drawing.Point(CurrentMaxCoordinate.X, CurrentMaxCoordinate.Y));
                }
            }
            PrevMaxCoordinate = CurrentMaxCoordinate;
        }
        //</SingleArrayLineByLine>
        #endregion

        #region Gridlines

        public int YGridOffsetScroll
        {
            get
            {
                return yGridOffsetScroll;
            }
            set
            {
                // The setter adds YGridInitialOffset, so the getter returns the stored sum;
                // setting 10 with an offset of 5 reads back as 15.
                yGridOffsetScroll = value + YGridInitialOffset;
            }
        }

        public int XGridOffsetScroll
        {
            get
            {
                return xGridOffsetScroll;
            }
            set
            {
                // The same rule on the X axis: the stored value is the given value plus
                // XGridInitialOffset.
                xGridOffsetScroll = value + XGridInitialOffset;
            }
        }
        
        public int LineInTexture
        {
            get
            {
                // Reads and writes are serialised on locker_LineInTexture.
                lock (locker_LineInTexture)
                {
                    return lineInTexture;
                }
            }
            set
            {
                lock (locker_LineInTexture)
                {
                    lineInTexture = value;
                }
            }
        }

        public int CurrentTexture
        {
            get
            {
                // Reads and writes are serialised on locker_currentTexture.
                lock (locker_currentTexture)
                {
                    return currentTexture;
                }
            }
            set
            {
                lock (locker_currentTexture)
                {
                    currentTexture = value;
                }
            }
        }


        /// <summary>
        /// Draws the Grid 
        /// </summary>
        /// <returns></returns>
        private bool DrawGrid(bool AlreadySetupGridVerticies)
        {
            // Vertex setup uses the current scroll offsets. gridSurface then supplies the vertex
            // data below and is set to null at the end of each call.
            SetupGridVertecies(yGridOffsetScroll, xGridOffsetScroll);
            DrawDatumPoint();
            
            // At least one rectangle is kept so the vertex buffer never has a size of zero.
            if(numberOfRectangles < 1)
            {
                numberOfRectangles = 1;

            }

            // A new buffer in the default pool is created on every call, sized vertices per
            // rectangle * rectangles, and it is disposed at the end.
            vBuffer = new VertexBuffer(typeof(CustomVertex.TransformedTextured), numberOfVerticiesPerRectangle * numberOfRectangles, this.d3dDevice, Usage.None, CustomVertex.TransformedTextured.Format, Pool.Default);
            vBuffer.SetData(gridSurface, 0, LockFlags.None);           
                       

            d3dDevice.SetStreamSource(0, vBuffer, 0);
            d3dDevice.VertexFormat = CustomVertex.TransformedTextured.Format;
            // While the mouse is scrolling the C-scan, no texture rows are rewritten and only
            // drawing takes place.
            if(Common.MouseDownForCscanScolling == false)
            {
                TextureCounter = 0;
   
                //we now need to update the verticies to taka in account the scroll.
                if (Common.RefreshCScan == false)
                {
                    if (Common.DoScan == true)
                    {
                        texture_loop_Yaxis = 0;                        
                        texture_loop_Yaxis = PrevYPosition;
                        while (texture_loop_Yaxis <= Common.CScanVirtualMotorYPos)
                        {

                            if ((int)Common.DirectionOfTravelCScan_DuringScan == (int)Common.ScanTravelDirection.Forwards)
                            {

                                // Y is split into a texture and a row, so with textureHeight 64, Y
                                // 130 gives texture 2, row 2. Forwards travel uses rectangles -
                                // texture - 1, so with 5 rectangles texture 2 maps to gridTex[2]
                                // and texture 0 maps to gridTex[4], with rows drawn bottom-up.
                                CurrentTexture = (int)((double)texture_loop_Yaxis / (double)textureHeight);
                                LineInTexture = texture_loop_Yaxis - (CurrentTexture * textureHeight);
                                currentTextureToGetGridTex = (int)((float)(gridSurface.Length / (float)VertexPerRectangle) - (float)CurrentTexture - 1);
                                if (CurrentTexture < gridTex.Length)
                                {
                                    if (!ColourToTextureUpdatePerRow(ref gridTex[currentTextureToGetGridTex], true, LineInTexture, CurrentTexture))
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                CurrentTexture = (int)((double)texture_loop_Yaxis / (double)textureHeight);
                                LineInTexture = texture_loop_Yaxis - (CurrentTexture * textureHeight);
                                // Backwards travel mirrors the forwards index. With 5 rectangles,
                                // texture 0 gives 5 - 1 - 4 = 0, and rows are drawn top-down.
                                currentTextureToGetGridTex = numberOfRectangles - 1 - (int)((float)(gridSurface.Length / (float)VertexPerRectangle) - (float)CurrentTexture - 1);
                                if (CurrentTexture < gridTex.Length)
                                {
                                    if (!ColourToTextureUpdatePerRow(ref gridTex[currentTextureToGetGridTex], false, LineInTexture, currentTexture))
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            texture_loop_Yaxis++;
                        }
                        // When the last line fell inside a texture (row > 0), the start moves back
                        // one line so that line is written again on the next call; otherwise the
                        // next call starts at the current Y.
                        if (LineInTexture > 0)
                        {
                            PrevYPosition = (int)((float)Common.CScanVirtualMotorYPos - 1);
                        }
                        else
                        {
                            PrevYPosition = (int)((float)Common.CScanVirtualMotorYPos);
                        }
                    }
                }
                else
                {
                    // Refresh during a scan: every line from 0 is rewritten, with the texture
                    // index checked in both directions. Row failures do not stop this loop.
                    if (Common.DoScan == true)
                    {
                        texture_loop_Yaxis = 0;
                        while (texture_loop_Yaxis <= Common.CScanVirtualMotorYPos)
                        {
                            if ((int)Common.DirectionOfTravelCScan_DuringScan == (int)Common.ScanTravelDirection.Forwards)
                            {
                                CurrentTexture = (int)((double)texture_loop_Yaxis / (double)textureHeight);
                                LineInTexture = texture_loop_Yaxis - (CurrentTexture * textureHeight);
                                currentTextureToGetGridTex = (int)((float)(gridSurface.Length / (float)VertexPerRectangle) - (float)CurrentTexture - 1);
                                if (currentTextureToGetGridTex >= 0 && currentTextureToGetGridTex < gridTex.Length)
                                {
                                    ColourToTextureUpdatePerRow(ref gridTex[currentTextureToGetGridTex], true, LineInTexture, CurrentTexture);
                                }
                            }
                            else
                            {
                                CurrentTexture = (int)((double)texture_loop_Yaxis / (double)textureHeight);
                                LineInTexture = texture_loop_Yaxis - (CurrentTexture * textureHeight);                                
                                currentTextureToGetGridTex = numberOfRectangles - 1 - (int)((float)(gridSurface.Length / (float)VertexPerRectangle) - (float)CurrentTexture - 1);
                                if (currentTextureToGetGridTex >= 0 && currentTextureToGetGridTex < gridTex.Length)
                                {
                                    ColourToTextureUpdatePerRow(ref gridTex[currentTextureToGetGridTex], false, LineInTexture, CurrentTexture);
                                }
                            }
                            texture_loop_Yaxis++;
                        }
                        if (LineInTexture > 0)
                        {
                            PrevYPosition = (int)((float)Common.CScanVirtualMotorYPos - 1);
                        }
                        else
                        {
                            PrevYPosition = (int)((float)Common.CScanVirtualMotorYPos);
                        }

                    }
                    else
                    {
                        // Refresh outside a scan repeats the full redraw with an extra null check
                        // on gridTex, and any exception ends the loop silently.
                        try
                        {

                            texture_loop_Yaxis = 0;
                            while (texture_loop_Yaxis <= Common.CScanVirtualMotorYPos)
                            {
                                if ((int)Common.DirectionOfTravelCScan_DuringScan == (int)Common.ScanTravelDirection.Forwards)
                                {
                                    CurrentTexture = (int)((double)texture_loop_Yaxis / (double)textureHeight);
                                    LineInTexture = texture_loop_Yaxis - (CurrentTexture * textureHeight);
                                    currentTextureToGetGridTex = (int)((float)(gridSurface.Length / (float)VertexPerRectangle) - (float)CurrentTexture - 1);
                                    if (gridTex != null)
                                    {
                                        if (currentTextureToGetGridTex >= 0 && currentTextureToGetGridTex < gridTex.Length)
                                        {
                                            ColourToTextureUpdatePerRow(ref gridTex[currentTextureToGetGridTex], true, LineInTexture, CurrentTexture);
                                        }
                                    }
                                }
                                else
                                {
                                    CurrentTexture = (int)((double)texture_loop_Yaxis / (double)textureHeight);
                                    LineInTexture = texture_loop_Yaxis - (CurrentTexture * textureHeight);                                    
                                    currentTextureToGetGridTex = numberOfRectangles - 1 - (int)((float)(gridSurface.Length / (float)VertexPerRectangle) - (float)CurrentTexture - 1);
                                    if (gridTex != null)
                                    {
                                        if (currentTextureToGetGridTex >= 0 && currentTextureToGetGridTex < gridTex.Length)
                                        {
                                            ColourToTextureUpdatePerRow(ref gridTex[currentTextureToGetGridTex], false, LineInTexture, CurrentTexture);
                                        }
                                    }
                                }
                                texture_loop_Yaxis++;
                            }
                        }
                        catch (System.Exception)
                        {

                        }
                    }
                    // Clearing the flag returns later calls to incremental updates.
                    Common.RefreshCScan = false;
                }
            }
            

            // Sets the effect parameters: ScaleTex as the gradient, MaxValue 1 to match the 0..1
            // range the row writers produce, and UseLog and SingleColourOnly set to 0.
            effect_Colour.Technique = "BlockTechnique";
            

            

            // Technique is reused as a handle for each named effect parameter in turn.
            Technique = EffectHandle.FromString("GradientTexture");
            effect_Colour.SetValue(Technique, ScaleTex);

            Technique = EffectHandle.FromString("MaxValue");
            effect_Colour.SetValue(Technique, 1);


            Technique = EffectHandle.FromString("UseLog");
            effect_Colour.SetValue(Technique, 0);

            Technique = EffectHandle.FromString("SingleColourOnly");
            effect_Colour.SetValue(Technique, 0);
            TextureCounter = 0;
            if(gridTex != null)
            {
                y_loop = 0;
                // TextureCounter and y_loop advance together, so texture i is drawn on rectangle
                // i, starting at vertex i * VertexPerRectangle.
                while (y_loop < (gridSurface.Length / VertexPerRectangle))
                {
                    if (TextureCounter < gridTex.Length)
                    {
                        // Disposed textures are skipped, and their rectangle is not drawn.
                        if (gridTex[TextureCounter].Disposed == false)
                        {

                            Technique = EffectHandle.FromString("ZENRITIXTexture");
                            effect_Colour.SetValue(Technique, gridTex[TextureCounter]);

                            // Begin returns the number of passes, and each pass draws the
                            // rectangle's triangle strip once.
                            int passes = effect_Colour.Begin(0);
                            for (int pass = 0; pass < passes; pass++)
                            {
                                effect_Colour.BeginPass(pass);
                                d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, y_loop * VertexPerRectangle, PrimativeCountRectangle);
                                effect_Colour.EndPass();
                            }
                            effect_Colour.End();
                        }
                    }
                    TextureCounter++;
                    y_loop++;
                }
            }
            // Both gridSurface and the vertex buffer are released here, so the next call has to
            // build them again before drawing.
            gridSurface = null;
            vBuffer.Dispose();
            return true;
        }
        #endregion
    }
}
