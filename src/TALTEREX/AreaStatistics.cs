/*
 * Computes the minimum, maximum and mean of a rectangular selection in a C-scan layer that is
 * stored row after row in a flat float buffer, and records every position where the minimum and
 * maximum occur. GenerateStatistics first calls NormalisePositionalIndormation to order the
 * selection corners and turn the top row into a buffer offset. It then scans each selected row
 * column by column, using CheckAverageOfOneScanLine to skip rows whose full-line mean is not
 * positive. Only scaled samples within CScan_Minimum_Lower_Threshold and
 * CScan_Maximum_Higher_Threshold, inclusive, take part. Results stay in this instance's public
 * lists and fields for the caller to read, and ClearStatistics empties them together with
 * Common.AreaStatistics and the C-scan form's display.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TALTEREX;

using System.Collections;

using System.IO.Ports;


using System.Net.Sockets;

namespace TALTEREX
{
    class AreaStatistics : IDisposable
    {
        #region Private member values

        int y_loop;
        /// <summary>
        /// Loop counters are kept as fields. After each column loop, x_loop is one past the last
        /// column visited, and the right edge of the area is computed from it.
        /// </summary>
        int x_loop;
        /// <summary>
        /// Selection spans from NormalisePositionalIndormation are the absolute corner differences.
        /// Each is one less than the number of columns or rows, because the loops run up to and
        /// including it.
        /// </summary>
        int NumberOfElements_X;
        int NumberOfElements_Y;
        /// <summary>
        /// The top-left corner after normalising. X is a column index, but Y is already the row's
        /// start offset in the flat buffer (row times DataWidth), not a row number.
        /// </summary>
        System.Drawing.Point Area_TL;
        System.Drawing.Point Area_BR;
        /// <summary>
        /// Flat buffer index of the first selected sample in the row currently being scanned.
        /// </summary>
        int PointerOffset;

        #endregion




        #region Public member values

        /// <summary>
        /// Every location holding the smallest and the largest qualifying value. Ties append, so
        /// several entries can share one value.
        /// </summary>
        public System.Collections.ArrayList MinimumValues;
        public System.Collections.ArrayList MaximumValues;

        /// <summary>
        /// Running extremes: MinimumValue starts at MINVAL and MaximumValue at 0 on each call, and
        /// each is the template that gets appended to its list.
        /// </summary>
        Common.defect MinimumValue;
        Common.defect MaximumValue;


        /// <summary>
        /// Holds the running sum during a scan and the mean after it. Its X and Y end at the last
        /// sample that fell within the thresholds.
        /// </summary>
        public Common.defect AverageValue;


        /// <summary>
        /// Corners of the selection in scan coordinates: X is column times CScan_SaveEveryPosition
        /// and Y is row times CScan_VerticalIncrement. TL.Y lies above the selected rows and BR.Y
        /// at the first row.
        /// </summary>
        public Common.defect AreaCoordinates_TL;
        public Common.defect AreaCoordinates_BR;

        /// <summary>
        /// Scan position of the current sample, stored with every value added to a list.
        /// </summary>
        float TempX;
        float TempY;

        #endregion


        /// <summary>
        /// Starting value for the minimum. A minimum still equal to it after the scan means no
        /// sample qualified.
        /// </summary>
        private const float MINVAL = 1000000.0f;

        #region Object Constructor and Destructor
        public AreaStatistics()
        {
            //set up the out-list
            MinimumValues = new System.Collections.ArrayList();
            MaximumValues = new System.Collections.ArrayList();
        }

        ~AreaStatistics()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        protected void Dispose(bool disposing)
        {


        }

        public void Dispose()
        {
            Dispose(true);
            // Use SupressFinalize in case a subclass 
            // of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }
        #endregion



        /// <summary>
        /// Scratch state shared by CheckAverageOfOneScanLine and GenerateStatistics. AverageCount
        /// counts only the non-zero samples that contribute to the sum.
        /// </summary>
        float StartY;
        int ScanLineXLoop;
        double AverageOfOneScanLine;
        int AverageCount;

        /// <summary>
        /// Returns the mean of one full scan line starting at the given flat offset, taken over
        /// CScanWidth / CScan_SaveEveryPosition samples. It returns 0 for a null buffer or for a
        /// line that runs past the buffer end. GenerateStatistics ignores every sample of a row
        /// whose result is not positive.
        /// </summary>
        private double CheckAverageOfOneScanLine(ref float[] CScanBuffer, int PointerOffset)
        {
            if (CScanBuffer == null)
            {
                return 0;
            }
            AverageOfOneScanLine = 0;
            ScanLineXLoop = PointerOffset;
            // The parameter hides the field of the same name, so the PointerOffset field is not
            // changed here.
            while (ScanLineXLoop < (PointerOffset) + (Common.CScanWidth / Common.CScan_SaveEveryPosition))
            {
                if (ScanLineXLoop < CScanBuffer.Length)
                {
                    AverageOfOneScanLine += CScanBuffer[ScanLineXLoop];
                }
                else
                {
                    // A line that would run past the end counts as empty rather than being
                    // averaged over the samples that do exist.
                    return 0;
                }

                ScanLineXLoop++;
            }
            AverageOfOneScanLine = AverageOfOneScanLine / (Common.CScanWidth / Common.CScan_SaveEveryPosition);

            return AverageOfOneScanLine;
        }


        public void GenerateStatistics(ref float[] CScanBufferLayer, Point AreaRectangle_Start, Point AreaRectangle_End, float DataWidth, float DataHeight)
        {
            // A null buffer returns before the lists are cleared, so the previous results stay in
            // place.
            if (CScanBufferLayer == null)
            {
                return;
            }

            // Both result lists start empty on every call.
            MinimumValues.Clear();
            MaximumValues.Clear();

            // Example: start (5,2), end (3,4) and DataWidth 100 give Area_TL (3,200) and both
            // spans 2, that is, three columns and three rows.
            NormalisePositionalIndormation(AreaRectangle_Start, AreaRectangle_End, DataWidth);
            x_loop = 0;

            MinimumValue.Value = MINVAL;
            MaximumValue.Value = 0;


            AverageValue.Value = 0;
            AverageCount = 0;


            // Each sample is multiplied by this factor before every threshold test, comparison and
            // sum. It is 2 only when the gate at CurrentCScanLayer_2D + 1 is an amplitude gate.
            float InversionFactor = 1;
            if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType != GateType.Amplitude)
            {
                InversionFactor = 1;
            }
            else
            {
                InversionFactor = 2;
            }
            
            // Dividing Area_TL.Y by DataWidth recovers the first row number. With Area_TL.Y 200,
            // DataWidth 100 and an increment of 0.5, this gives 1.0.
            StartY = ((Area_TL.Y / DataWidth) * Common.CScan_VerticalIncrement);

            // This single-row branch is taken when the selection is one row high.
            if (NumberOfElements_Y == 0)
            {
                // Flat index of the first selected sample. The row mean below is taken from the
                // row start, Area_TL.Y, not from this offset.
                PointerOffset = Area_TL.Y + Area_TL.X;
                
                AverageOfOneScanLine = CheckAverageOfOneScanLine(ref CScanBufferLayer, Area_TL.Y);
                AreaCoordinates_TL.X = ((Area_TL.X + x_loop) * Common.CScan_SaveEveryPosition);
                AreaCoordinates_TL.Y = (float)(StartY + Common.CScan_VerticalIncrement);
                AreaCoordinates_BR.Y = StartY;
                AreaCoordinates_BR.X = (((Area_TL.X + x_loop) * Common.CScan_SaveEveryPosition) + (int)Common.CScan_SaveEveryPosition);

                TempY = StartY;
                TempX = Area_TL.X * Common.CScan_SaveEveryPosition;


                if (NumberOfElements_X == 0)
                {
                    // Nothing is recorded when the single sample lies past the buffer end or
                    // beyond the row width.
                    if ((PointerOffset >= CScanBufferLayer.Length) || (Area_TL.X >= DataWidth))
                    {
                        //do nothing
                    }
                    else
                    {
                        //only 1 element of data here.
                        if ((AverageOfOneScanLine > 0) && ((CScanBufferLayer[PointerOffset] * InversionFactor) >= Common.CScan_Minimum_Lower_Threshold) && ((CScanBufferLayer[PointerOffset] * InversionFactor) <= Common.CScan_Maximum_Higher_Threshold))
                        {

                            MinimumValue.Value = CScanBufferLayer[PointerOffset] * InversionFactor;
                            MinimumValue.X = TempX;
                            MinimumValue.Y = TempY;
                            MinimumValues.Add(MinimumValue);

                            MaximumValue.Value = CScanBufferLayer[PointerOffset] * InversionFactor;
                            MaximumValue.X = TempX;
                            MaximumValue.Y = TempY;
                            MaximumValues.Add(MaximumValue);

                            // In this single-element path the stored min and max use the scaled
                            // value, as the threshold check does.
                            if (((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) >= Common.CScan_Minimum_Lower_Threshold) && ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) <= Common.CScan_Maximum_Higher_Threshold))
                            {
                                AverageValue.X = TempX;
                                AverageValue.Y = TempY;
                                AverageValue.Value += CScanBufferLayer[PointerOffset] * InversionFactor;
                                if (CScanBufferLayer[PointerOffset] != 0)
                                {
                                    AverageCount++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    TempY = StartY;
                    AreaCoordinates_TL.X = (((Area_TL.X + x_loop) * Common.CScan_SaveEveryPosition));
                    AreaCoordinates_TL.Y = (StartY + (int)Common.CScan_VerticalIncrement);
                    AreaCoordinates_BR.Y = ((int)StartY);

                    x_loop = 0;
                    // Columns run from 0 to NumberOfElements_X inclusive and stop early at the
                    // buffer end or at the row width.
                    while (x_loop <= NumberOfElements_X)
                    {
                        TempX = (Area_TL.X + x_loop) * Common.CScan_SaveEveryPosition;

                        if (((PointerOffset + x_loop) >= CScanBufferLayer.Length) || ((Area_TL.X + (x_loop)) >= DataWidth))
                        {
                            break;
                        }

                        // Every sample of the row is skipped when its full-line mean is 0 or less,
                        // though x_loop still advances for the right edge.
                        if (AverageOfOneScanLine > 0)
                        {
                            if (((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) >= Common.CScan_Minimum_Lower_Threshold) && ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) <= Common.CScan_Maximum_Higher_Threshold))
                            {
                                // A strictly smaller value restarts the list, and an equal one
                                // adds another location. Example: 3, 1, 1 leaves two entries of 1,
                                // at the second and third columns.
                                if ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) < MinimumValue.Value)
                                {
                                    MinimumValues.Clear();
                                    MinimumValue.Value = (CScanBufferLayer[PointerOffset + x_loop] * InversionFactor);
                                    MinimumValue.X = TempX;
                                    MinimumValue.Y = TempY;
                                    MinimumValues.Add(MinimumValue);
                                }
                                else if ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) == MinimumValue.Value)
                                {
                                    MinimumValue.X = TempX;
                                    MinimumValue.Y = TempY;
                                    MinimumValues.Add(MinimumValue);
                                }
                            }

                            if (((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) <= Common.CScan_Maximum_Higher_Threshold) && ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) >= Common.CScan_Minimum_Lower_Threshold))
                            {
                                // The maximum starts at 0, so qualifying zero samples are listed
                                // until a positive value clears them.
                                if ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) > MaximumValue.Value)
                                {
                                    MaximumValues.Clear();
                                    MaximumValue.Value = (CScanBufferLayer[PointerOffset + x_loop] * InversionFactor);
                                    MaximumValue.X = TempX;
                                    MaximumValue.Y = TempY;
                                    MaximumValues.Add(MaximumValue);
                                }
                                else if ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) == MaximumValue.Value)
                                {
                                    MaximumValue.X = TempX;
                                    MaximumValue.Y = TempY;
                                    MaximumValues.Add(MaximumValue);
                                }
                            }


                            if (((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) >= Common.CScan_Minimum_Lower_Threshold) && ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) <= Common.CScan_Maximum_Higher_Threshold))
                            {
                                AverageValue.Value += CScanBufferLayer[PointerOffset + x_loop] * InversionFactor;
                                AverageValue.X = TempX;
                                AverageValue.Y = TempY;
                                // Example: qualifying samples 0 and 4 give a sum of 4 and a count
                                // of 1, so the final mean is 4, not 2.
                                if (CScanBufferLayer[PointerOffset + x_loop] != 0)
                                {
                                    AverageCount++;
                                }
                            }
                        }

                        x_loop++;
                    }
                    // x_loop is now one past the last column visited. With Area_TL.X 3, span 2 and
                    // no break it is 3, so BR.X is 6 times CScan_SaveEveryPosition.
                    AreaCoordinates_BR.X = (((Area_TL.X + x_loop) * Common.CScan_SaveEveryPosition));

                }
            }
            else
            {
                // x_loop is still 0 here, so TL.X is the first column's scan position.
                AreaCoordinates_TL.X = (((Area_TL.X + x_loop) * Common.CScan_SaveEveryPosition));
                AreaCoordinates_BR.Y = ((int)StartY);

                y_loop = 0;
                while (y_loop <= NumberOfElements_Y)
                {
                    // Pending window messages are processed once per row. Because the method works
                    // in shared fields, handlers that run here must not call it again on this
                    // instance.
                    Application.DoEvents();
                    // Row start plus row stride plus column. With Area_TL.Y 200, DataWidth 100,
                    // Area_TL.X 3 and y_loop 1, this is 303.
                    PointerOffset = Area_TL.Y + ((int)DataWidth * y_loop) + Area_TL.X;
                    TempY = (((Area_TL.Y / DataWidth) + y_loop) * Common.CScan_VerticalIncrement);
                    // Overwritten on every row, so TL.Y ends one increment above the last row
                    // scanned.
                    AreaCoordinates_TL.Y = ((((Area_TL.Y / DataWidth) + y_loop) * Common.CScan_VerticalIncrement) + Common.CScan_VerticalIncrement);
                    AverageOfOneScanLine = CheckAverageOfOneScanLine(ref CScanBufferLayer, Area_TL.Y + (int)DataWidth * y_loop);

                    x_loop = 0;
                    while (x_loop <= NumberOfElements_X)
                    {
                        TempX = (Area_TL.X + x_loop) * Common.CScan_SaveEveryPosition;

                        if (((PointerOffset + x_loop) >= CScanBufferLayer.Length) || ((Area_TL.X + (x_loop)) >= DataWidth))
                        {
                            break;
                        }

                        if (AverageOfOneScanLine > 0)
                        {


                            if (((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) >= Common.CScan_Minimum_Lower_Threshold) && ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) <= Common.CScan_Maximum_Higher_Threshold))
                            {
                                if ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) < MinimumValue.Value)
                                {
                                    MinimumValues.Clear();
                                    MinimumValue.Value = (CScanBufferLayer[PointerOffset + x_loop] * InversionFactor);
                                    MinimumValue.X = TempX;
                                    MinimumValue.Y = TempY;
                                    MinimumValues.Add(MinimumValue);
                                }
                                else if ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) == MinimumValue.Value)
                                {
                                    MinimumValue.X = TempX;
                                    MinimumValue.Y = TempY;
                                    MinimumValues.Add(MinimumValue);
                                }
                            }

                            if (((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) <= Common.CScan_Maximum_Higher_Threshold) && ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) >= Common.CScan_Minimum_Lower_Threshold))
                            {
                                if ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) > MaximumValue.Value)
                                {
                                    MaximumValues.Clear();
                                    MaximumValue.Value = (CScanBufferLayer[PointerOffset + x_loop] * InversionFactor);
                                    MaximumValue.X = TempX;
                                    MaximumValue.Y = TempY;
                                    MaximumValues.Add(MaximumValue);
                                }
                                else if ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) == MaximumValue.Value)
                                {
                                    MaximumValue.X = TempX;
                                    MaximumValue.Y = TempY;
                                    MaximumValues.Add(MaximumValue);
                                }
                            }


                            if (((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) >= Common.CScan_Minimum_Lower_Threshold) && ((CScanBufferLayer[PointerOffset + x_loop] * InversionFactor) <= Common.CScan_Maximum_Higher_Threshold))
                            {
                                AverageValue.Value += CScanBufferLayer[PointerOffset + x_loop] * InversionFactor;
                                AverageValue.X = TempX;
                                AverageValue.Y = TempY;
                                if (CScanBufferLayer[PointerOffset + x_loop] != 0)
                                {
                                    AverageCount++;
                                }
                            }
                        }

                        x_loop++;
                    }
                    y_loop++;
                }

                // The right edge comes from the last row's column loop, the only one whose end is
                // still held in x_loop.
                AreaCoordinates_BR.X = (((Area_TL.X + x_loop) * Common.CScan_SaveEveryPosition));

            }



			if (AverageCount > 0)
			{
				// Without a counted sample the sum can only hold zeros, so AverageValue.Value
				// stays 0.
				AverageValue.Value = ((AverageValue.Value / AverageCount));
			}


            // If no sample qualified, the minimum falls back to 0 at the origin and is listed only
            // if 0 passes the lower threshold. MaximumValues has no such fallback and stays empty.
            if (MinimumValue.Value == MINVAL)
            {
                MinimumValues.Clear();
                MinimumValue.Value = 0;
                MinimumValue.X = 0;
                MinimumValue.Y = 0;
                if (MinimumValue.Value >= Common.CScan_Minimum_Lower_Threshold)
                {
                    MinimumValues.Add(MinimumValue);
                }
            }
        }




        /// <summary>
        /// Resets the results shared through Common.AreaStatistics and this instance's lists and
        /// corners, then clears the C-scan form's display and checks its radioButton3. Nothing is
        /// reset when Common.AreaStatistics.Minimum is null, and an exception ends the reset at
        /// that step without being reported.
        /// </summary>
        public void ClearStatistics()
        {
            try
            {
                if (Common.AreaStatistics.Minimum != null)
                {
                    Common.AreaStatistics.Minimum.Clear();
                    Common.AreaStatistics.Maximum.Clear();
                    Common.AreaStatistics.Average = new Common.defect();
                    Common.AreaStatistics.AreaCoordinates_TL = new Common.defect();
                    Common.AreaStatistics.AreaCoordinates_BR = new Common.defect();

                    AreaCoordinates_BR = new Common.defect();
                    AreaCoordinates_TL = new Common.defect();

                    MinimumValues.Clear();
                    MaximumValues.Clear();
                    AverageValue = new Common.defect();
                    if (Program.ParentForm.ChildForm_CScanForm != null)
                    {
                        Program.ParentForm.ChildForm_CScanForm.ClearStatisticsInformation();
                        Program.ParentForm.ChildForm_CScanForm.radioButton3.Checked = true;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }


        /// <summary>
        /// Orders the corners so that Area_TL holds the smaller X and Y. Equal coordinates take the
        /// else branch, which gives the same values.
        /// </summary>
        private void NormalisePositionalIndormation(Point AreaRectangle_Start, Point AreaRectangle_End, float DataWidth)
        {
            NumberOfElements_Y = Math.Abs(AreaRectangle_End.Y - AreaRectangle_Start.Y);
            NumberOfElements_X = Math.Abs(AreaRectangle_End.X - AreaRectangle_Start.X);

            if (AreaRectangle_End.Y > AreaRectangle_Start.Y)
            {
                Area_TL.Y = (int)(AreaRectangle_Start.Y * DataWidth);
                Area_BR.Y = (int)(AreaRectangle_End.Y * DataWidth);
            }
            else
            {
                Area_TL.Y = (int)(AreaRectangle_End.Y * DataWidth);
                Area_BR.Y = (int)(AreaRectangle_Start.Y * DataWidth);
            }

            if (AreaRectangle_End.X > AreaRectangle_Start.X)
            {
                Area_TL.X = AreaRectangle_Start.X;
                Area_BR.X = AreaRectangle_End.X;
            }
            else
            {
                Area_TL.X = AreaRectangle_End.X;
                Area_BR.X = AreaRectangle_Start.X;
            }
        }



    }
}
