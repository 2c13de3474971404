/*
 * Draws the measurement scales of a C-scan view with Direct3D: tick lines, numeric labels, an end
 * marker and a caption. It also fills Direct3D textures with one colour. Both scale routines
 * follow the same path. They take a physical length from shared settings and turn it into pixels
 * per label increment. Then they step a counter from a start index up to a limit, drawing one tick
 * and label per step, and finish with an end marker. The metric routine then adds minor ticks. The
 * routines keep their working values in class fields that survive between calls (gap,
 * gapIncrement, loopLimit, startOfXloop, x_loop, lineVectors, VerticalLabel), so a call can see
 * values left by an earlier one. Each texture helper locks level 0, overwrites every element and
 * unlocks it again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace SOLRITRA
{
    /// -------------------------------------------------------------------------------
    /// Purpose: Handle CScan functions using DirectX methods.
    /// 
    /// Notes:   
    /// 
    /// </summary>
    /// -------------------------------------------------------------------------------
	public partial class DirectXCscan
    {
        #region C-Scan class public functions
        // -----------------------------------------------------------------------------

        /// <summary>
        /// Function which draws the scale depending if in metric or inches mode
        /// and which includes error checking.
        /// </summary>
        /// <param name="OutlineRectangle">On-screen rectangle within which to draw.</param>
        /// <param name="Horizontal">Vertical if not horizontal.</param>
        /// <param name="StartLabelValue">Start value for the scale - determined elsewhere from 
        /// metric or gate value.</param>
        /// <param name="increment">Real increment: 2.0f for inches; 0.1f for metric</param>
        /// <param name="EndOffset">Value of scale at scan end. Used if the number of rectangles is
        /// greater than one, otherwise this is zero.</param>
        /// <param name="NumberOfRectangles">Number of strip chart rectangles.</param>
        /// <param name="Metric">Metric when Millimeters (0), imperial when Inches.</param>
        /// <returns>Nothing.</returns>
        private void DrawScale_NoBitmap(System.Drawing.Rectangle OutlineRectangle, bool Horizontal,
            decimal StartLabelValue, decimal increment, decimal EndOffset, int NumberOfRectangles, TALTEREX.Common.Measurment Metric)
        {
            // A Direct3D font is built for each call from the device and localFontMouse. The early
            // return disposes it itself. Any other exception is swallowed by the outer catch, so
            // the Dispose at the end of the method still runs.
            Microsoft.DirectX.Direct3D.Font localFont = new Microsoft.DirectX.Direct3D.Font(d3dDevice, localFontMouse);

            //Calculation for the offset of the length marking according to the size of the rectangle
            decimal gapOffsetX;
            // Half-cell offsets in pixels: X applies to vertical layouts and Y to horizontal ones.
            // They shift ticks and end markers so marks sit on cell centres rather than cell
            // edges.
            decimal gapOffsetY;
            // Nothing in this method changes this counter from 0, so every expression using
            // offsetCounter + 1 works with 1.
            int offsetCounter = 0;
            // A positive EndOffset selects the strip-labelled branches below; zero or less selects
            // the plain layouts.
            decimal offsetSum = EndOffset;
            // Because this stays false, the label tests of the form !zeroMarking || x_loop != 0
            // pass on every step, including the zero tick.
            Boolean zeroMarking = false;
            decimal Length;
            string wholeText;
            decimal tempLabel = 0;
            // Number of minor ticks per major increment. The minor loop spaces them at
            // gapIncrement divided by this value.
            int SmallScaleultiplier = 10;
            decimal conversion;
            try
            {
                //Conversion factor
                if (Metric == TALTEREX.Common.Measurment.Millimeters)
                {
                    // For millimetres the divisor is 100; otherwise it is mmPerInch. With Length
                    // 250 in millimetre mode, NoOfmeters becomes 2 and NoOfmetersMod 2.5, giving a
                    // text correction of 0.5 × 100 = 50.
                    conversion = 100;
                }
                else
                {
                    conversion = TALTEREX.Utilities.mmPerInch;
                }

                // The ARC-compensated width is used only for the horizontal axis in ARC mode.
                // Every other case multiplies the single-strip width by the number of strip
                // rectangles.
                if ((TALTEREX.Utilities.isARC() == true) & (Horizontal == true))
                {
                    Length = (decimal)TALTEREX.Common.CScanWidth_ARC_compensation;
                }
                else
                {
                    Length = (decimal)(TALTEREX.Common.CScanWidth * NumberOfRectangles);
                }
                //compensation when the cscan is divided in rectangles
                gapOffsetX = (decimal)(TALTEREX.Common.CScan_VerticalIncrement / 2.0f) * ((decimal)OutlineRectangle.Height / Length);
                gapOffsetY = (decimal)(TALTEREX.Common.CScan_SaveEveryPosition / 2.0f) * ((decimal)OutlineRectangle.Width / Length);

                
                //Error check
                if (Length <= 0 || TALTEREX.Common.CScanLength <= 0)
                {
                    localFont.Dispose();
                    return;
                }
                
                //Pen and brush
                TextBrush.Color = TALTEREX.Common.colorText;
                PenScaleColour.Color = TALTEREX.Common.colorLine;
                PenScaleLargeColour.Color = TALTEREX.Common.colorLine;
                colorLine =  TALTEREX.Common.colorLine;

                //Integer amount of metres in given width
                int NoOfmeters = (int)(Length / conversion);
                decimal NoOfmetersMod = Length / conversion;
                //Error compensation
                DifferenceFromDoubleForText = (NoOfmetersMod - (decimal)NoOfmeters) * conversion;

                gapOffset = 0;

                int xLoopStart;
                int xLoopEnd;
                int loopIncrement;

                //Calculation for X and Y axis
                if (Horizontal == false)
                {
                    // Pixels between major ticks. A Height of 400 over a Length of 200 with
                    // increment 10 gives 20 pixels per tick.
                    gapIncrement = (decimal)OutlineRectangle.Height / Length * increment;
                    gapOffset = (decimal)OutlineRectangle.Height / Length * EndOffset;

                        int n = (int)(Length * (offsetCounter + 1) / conversion);
                        decimal n_decimal = Length * (offsetCounter + 1) / conversion;
                        DifferenceFromDouble = (n_decimal - (decimal)n) * conversion;

                    // The vertical tick count covers all strips, since Length already includes
                    // NumberOfRectangles. Ticks past the rectangle are dropped only in the
                    // minor-tick loop.
                    loopLimit = (Length / increment);
                    // With Length 200 and increment 10, loopLimit is 20 and the minor-tick limit
                    // is 200.
                    loopLimit_smallScale=loopLimit*SmallScaleultiplier;
                    DifferenceFromDouble = 0;
                    // Only the vertical branch resets the start index. The horizontal branch keeps
                    // whatever startOfXloop already holds in the field.
                    startOfXloop = 0;

                }
                else
                {
                    // Horizontal spacing uses the width in the same way. A Width of 600 over a
                    // Length of 200 with increment 10 gives 30 pixels per tick.
                    gapIncrement = (decimal)OutlineRectangle.Width / Length * increment;
                    loopLimit = Length / increment;
                    loopLimit_smallScale=loopLimit*SmallScaleultiplier;
                    DifferenceFromDouble = 0;
                }

                loopIncrement = 1;
                xLoopStart = startOfXloop;
                // The cast truncates, so a loopLimit of 20.5 ends the major loop at tick 20.
                xLoopEnd = (int)loopLimit;

                loopIncrement = 1;
                {
                    xLoopEnd = (int)loopLimit;
                    xLoopStart = startOfXloop;

                }

                // StartOfMarkings shifts ticks by a fraction of a step in pixels, and gap1 is the
                // same fraction in conversion units. Both remain 0 unless travel direction is 0
                // and the scale is vertical.
                decimal StartOfMarkings=0; decimal gap1 = 0;
                decimal numberOfTicks = 0;
                if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == 0) 
                {
                    if (Horizontal == false)
                    {
                        // IEEERemainder returns x minus y times the nearest integer to x/y, so the
                        // result can be negative. For 400 over 30 it gives 400 − 13 × 30 = 10,
                        // while 410 over 30 gives 410 − 14 × 30 = −10.
                        numberOfTicks = Convert.ToDecimal(System.Math.IEEERemainder((double)((numberOfRectangles - 1) * Length), (double)(Increment)));
                        if (numberOfTicks < 0)
                        {
                            // A negative remainder is mapped to (100 + r) / 100, so −10 becomes
                            // 0.9.
                            numberOfTicks=(System.Convert.ToDecimal( 100 )+ numberOfTicks)/System.Convert.ToDecimal(100);
                        }
                        else
                        {
                            // For a non-negative remainder, the fractional part of loopLimit is
                            // used instead. For example, 20.5 against 20 gives 0.5. When loopLimit
                            // is below 1, the divisor is 0, the result is NaN, and its decimal
                            // conversion throws into the outer catch.
                            numberOfTicks = Convert.ToDecimal(System.Math.IEEERemainder((double)(loopLimit), (double)((int)loopLimit)));
                        }

                        // With 20 pixels per step and a fraction of 0.5, ticks shift by 10 pixels.
                        // In millimetre mode, gap1 becomes 50.
                        StartOfMarkings = gapIncrement * numberOfTicks;
                        gap1 = conversion * numberOfTicks;
                    }
                }
                
                // x_loop is a class field, and it takes whole values because it starts at an int
                // and steps by 1.
                x_loop = xLoopStart;
                
                // The bound is inclusive, so a limit of 20 draws 21 major ticks, numbered 0 to 20.
                while (x_loop <= xLoopEnd) 
                {
                    // Each tick has its own try. A failure drops only the rest of that tick, and
                    // the step after the catch keeps the loop moving.
                    try 
                    {
                        if (Horizontal == true) 
                        {
                            // Strip-labelled horizontal ticks run from three quarters of the
                            // rectangle width below Y down to the full width below Y. Both ends
                            // are measured with Width, not Height.
                            if (offsetSum > 0)//because last strip of cscan may be smaller than other strips.
                            {
                                gap = x_loop * gapIncrement + gapOffsetY;
                                lineVectors[0].X = (float)(gap + StartOfMarkings) + OutlineRectangle.X;
                                lineVectors[0].Y = (float)((float)OutlineRectangle.Y) + (OutlineRectangle.Width * 0.75f);

                                lineVectors[1].X = (float)(gap + StartOfMarkings) + OutlineRectangle.X;
                                lineVectors[1].Y = (float)((float)OutlineRectangle.Y) + OutlineRectangle.Width;

                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);

                                if ((!zeroMarking) || (x_loop != 0)) 
                                {
                                    if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == 0) 
                                    {
                                        // Labels count down from the far end. For StartLabelValue
                                        // 0, loopLimit 20, increment 10 and x_loop 5, the int cast
                                        // gives 150 before the correction for remaining strips is
                                        // subtracted.
                                        VerticalLabel = (decimal)((int)(StartLabelValue + ((loopLimit - x_loop) * increment)));
                                        VerticalLabel -= (int)DifferenceFromDoubleForText * (numberOfRectangles - (offsetCounter + 1));
                                        VerticalLabel = Math.Round(VerticalLabel, 0);
                                        // The label sits at the left edge and is vertically
                                        // centred on gap using the scale font's height, while the
                                        // text itself is drawn with localFont.
                                        CommonDirectX.Text2D(OutlineRectangle.X, 
                                            (int)(gap - ((decimal)fontToUseScale.Height / 2 )) + OutlineRectangle.Y,
                                            VerticalLabel.ToString(), TALTEREX.Common.colorText,    localFont, currentControl, false);
                                    }
                                    else
                                    {
                                        // The label counts up from the start value plus offsetSum
                                        // times the number of strips. With offsetCounter at 0,
                                        // that strip count is numberOfRectangles.
                                        VerticalLabel = StartLabelValue + (offsetSum * (numberOfRectangles - offsetCounter)) + (x_loop * increment);
                                        VerticalLabel = Math.Round(VerticalLabel, 0);
                                        CommonDirectX.Text2D(OutlineRectangle.X, (int)(gap - ((decimal)fontToUseScale.Height / 2)) + OutlineRectangle.Y,
                                            VerticalLabel.ToString(), TALTEREX.Common.colorText, localFont, currentControl, false);
                                    }
                                }
                            }
                            else 
                            {
                                // Plain horizontal ticks run from the top of the rectangle to half
                                // its height.
                                gap = x_loop * gapIncrement + gapOffsetY;
                                lineVectors[0].X = (float)(gap + StartOfMarkings) + OutlineRectangle.X;
                                lineVectors[0].Y = (float)(0) + OutlineRectangle.Y;

                                lineVectors[1].X = (float)(gap + StartOfMarkings) + OutlineRectangle.X;
                                lineVectors[1].Y = (float)(OutlineRectangle.Height * 0.5f) + OutlineRectangle.Y;

                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);

                                // Interior labels are centred on their tick by moving left half
                                // the measured width of the scan width text plus "A". The end
                                // label is moved left by the full width plus 2 pixels so it stays
                                // inside. The zero label keeps its tick position.
                                if (x_loop != 0 && x_loop < loopLimit)
                                {
                                    gap -= (decimal)CommonDirectX.MeasureString((TALTEREX.Common.CScanWidth + "A").ToString(), fontToUseScale).Width / 2;
                                }
                                else if (x_loop == loopLimit)
                                {
                                    gap -= (decimal)CommonDirectX.MeasureString((TALTEREX.Common.CScanWidth + "A").ToString(), fontToUseScale).Width + 2;
                                }

                                // The label counts up from StartLabelValue. In inches mode the
                                // millimetre value is converted and rounded to 3 places; otherwise
                                // it is rounded to a whole number.
                                VerticalLabel = (StartLabelValue + (x_loop * increment));

                                if (Metric == TALTEREX.Common.Measurment.Inches)
                                {
                                    VerticalLabel = Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(VerticalLabel)), 3);
                                }
                                else
                                {
                                    VerticalLabel = Math.Round(VerticalLabel, 0);
                                }

                                // A label whose rounded value is 0 is not drawn, so the origin
                                // carries only its tick.
                                if (localFont != null)
                                    if (VerticalLabel != 0)
                                    CommonDirectX.Text2D(
                                    (int)(gap) + OutlineRectangle.X,
                                    (int)(OutlineRectangle.Height - ((float)fontToUseScale.Height * 1.9)) + OutlineRectangle.Y,
                                    VerticalLabel.ToString(), TALTEREX.Common.colorText, localFont, currentControl, false);
                            }
                        }
                        else 
                        {
                            // With travel direction 0, vertical ticks are measured up from the
                            // bottom edge. Each runs from the middle of the width to the right
                            // edge.
                            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == 0) 
                            {
                                gap = x_loop * gapIncrement + gapOffsetX;
                                lineVectors[0].X = (float)((float)OutlineRectangle.Width * 0.5f) + OutlineRectangle.X;
                                lineVectors[0].Y = (OutlineRectangle.Bottom - (float)gap) ;

                                lineVectors[1].X = ((float)OutlineRectangle.X + (float)OutlineRectangle.Width);
                                lineVectors[1].Y = (OutlineRectangle.Bottom - (float)gap);

                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);

                                // The shift only moves the label; the tick has already been drawn
                                // at the unshifted position.
                                gap -= (decimal)CommonDirectX.MeasureString((TALTEREX.Common.CScanWidth + "A").ToString(), fontToUseScale).Width / 2;
                                tempLabel = (StartLabelValue + (x_loop * increment));

                                if (Metric == TALTEREX.Common.Measurment.Inches)
                                {
                                    tempLabel = Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(tempLabel)), 3);
                                    // The format keeps up to three decimals and drops trailing
                                    // zeros, so 1.500 is shown as 1.5.
                                    wholeText = String.Format("{0:0.###}", tempLabel);
                                }
                                else
                                {
                                    tempLabel = Math.Round(tempLabel, 0);
                                    wholeText = (Math.Round(tempLabel, 0)).ToString();
                                }
                                if (wholeText == null)
                                {
                                    wholeText = "";
                                }
                                if (localFont != null)
                                {
                                    // A label is drawn only if its top, two font heights above the
                                    // tick, is still below the rectangle top. Ticks near the top
                                    // therefore end up unlabelled.
                                    if ((int)(OutlineRectangle.Bottom - (float)gap - (2 * fontToUseScale.Height)) > OutlineRectangle.Top)
                                    {
                                        // The zero label is placed 4 pixels plus one font height
                                        // above its tick, instead of two font heights.
                                        if (tempLabel == 0)
                                        {
                                            CommonDirectX.Text2D(
                                                    OutlineRectangle.X,
                                                    (int)((float)OutlineRectangle.Bottom - (float)gap - ((float)4) - (fontToUseScale.Height)),
                                                    wholeText,
                                                    TALTEREX.Common.colorText, localFont, currentControl, false);
                                        }
                                        else
                                        {
                                            CommonDirectX.Text2D(
                                                    OutlineRectangle.X,
                                                    (int)(OutlineRectangle.Bottom - (float)gap - (2 * fontToUseScale.Height)),
                                                    wholeText,
                                                    TALTEREX.Common.colorText, localFont, currentControl, false);
                                        }

                                    }
                                    
                                }
                            }
                            else if (offsetSum > 0)// last strip of scan may be smaller than other strips, need offset of
                            {
                                // In this strip-labelled vertical case, the half-cell offset is
                                // subtracted from gap and gap is used as an X position. The Y ends
                                // come from StartOfMarkings and the rectangle width.
                                gap = x_loop * gapIncrement - gapOffsetX;
                                lineVectors[0].X = (float)(gap) + OutlineRectangle.X;
                                lineVectors[0].Y = (float)((float)StartOfMarkings + OutlineRectangle.Y + OutlineRectangle.Width * 0.75f);

                                lineVectors[1].X = (float)(gap) + OutlineRectangle.X;
                                lineVectors[1].Y = (float)(StartOfMarkings + OutlineRectangle.Y + OutlineRectangle.Width);

                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);

                                if ((!zeroMarking) || x_loop != 0)
                                {
                                    // This uses the same counting-up rule as the strip-labelled
                                    // horizontal case, with inches converted to 3 decimal places.
                                    VerticalLabel = StartLabelValue + (offsetSum * (numberOfRectangles - offsetCounter)) + (x_loop * increment);

                                    if (Metric == TALTEREX.Common.Measurment.Inches)
                                    {
                                        VerticalLabel = Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(VerticalLabel)), 3);
                                    }
                                    else
                                    {
                                        VerticalLabel = Math.Round(VerticalLabel, 0);
                                    }

                                    CommonDirectX.Text2D(
                                    OutlineRectangle.X,
                                    (int)(gap - ((decimal)fontToUseScale.Height / 2)) + OutlineRectangle.Y + 1,
                                    VerticalLabel.ToString(), TALTEREX.Common.colorText, localFont, currentControl, false);
                                }
                            }
                            else 
                            {
                                // This covers non-zero travel direction with no strip offset.
                                // Ticks run down from the top at gap plus StartOfMarkings, from
                                // mid-width to the right edge.
                                gap = x_loop * gapIncrement + gapOffsetX;
                                lineVectors[0].X = (float)((float)OutlineRectangle.Width * 0.5f) + OutlineRectangle.X;
                                lineVectors[0].Y = (float)(gap + StartOfMarkings) + OutlineRectangle.Y;

                                lineVectors[1].X = ((float)OutlineRectangle.X +(float)OutlineRectangle.Width);
                                lineVectors[1].Y = (float)(gap + StartOfMarkings) + OutlineRectangle.Y;

                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);

                                if (x_loop != 0 && x_loop < loopLimit)
                                {
                                    gap -= (decimal)CommonDirectX.MeasureString((TALTEREX.Common.CScanWidth + "A").ToString(), fontToUseScale).Width / 2;
                                }
                                else if (x_loop == loopLimit)
                                {
                                    gap -= (decimal)CommonDirectX.MeasureString((TALTEREX.Common.CScanWidth + "A").ToString(),fontToUseScale).Width + 2;
                                }

                                if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == 0)
                                {
                                    if (Metric == TALTEREX.Common.Measurment.Inches)
                                    {
                                        decimal FinalStripValue = (Length-(gap1)-(xLoopEnd*increment));
                                        FinalStripValue = Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(FinalStripValue)),3);

                                        tempLabel = (Length - (gap1) - (x_loop * increment));
                                        tempLabel = Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(tempLabel)), 3);
                                        tempLabel=tempLabel-FinalStripValue;
                                        wholeText = tempLabel.ToString();
                                        wholeText = String.Format("{0:0.###}", tempLabel);

                                    }
                                    else
                                    {
                                        tempLabel = (Length - (gap1) - (x_loop * increment));
                                        wholeText = (Math.Round(tempLabel, 0)).ToString();
                                    }
                                }
                                else
                                {
                                    // The label counts up from StartLabelValue. Inches are
                                    // converted and shown with up to three decimals; millimetres
                                    // are rounded to whole numbers.
                                    tempLabel = (StartLabelValue + (x_loop * increment));

                                    if (Metric == TALTEREX.Common.Measurment.Inches)
                                    {
                                        tempLabel = Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(tempLabel)), 3);
                                        wholeText = String.Format("{0:0.###}", tempLabel);
                                    }
                                    else
                                    {
                                        tempLabel = Math.Round(tempLabel, 0);
                                        wholeText = (Math.Round(tempLabel, 0)).ToString();
                                    }
                                }
                                if (wholeText == null)
                                {
                                    wholeText = "";
                                }
                                // The text is drawn at the left edge, 4 pixels above the tick
                                // line.
                                if (localFont != null)
                                {
                                    if (tempLabel == 0)
                                    {
                                        CommonDirectX.Text2D(OutlineRectangle.X, (int)(OutlineRectangle.Y + (float)gap + (float)StartOfMarkings ) - 4,
                                        wholeText,
                                        TALTEREX.Common.colorText, localFont, currentControl, false);
                                    }
                                    else
                                    {
                                        CommonDirectX.Text2D(
                                            OutlineRectangle.X,
                                            (int)(OutlineRectangle.Y + (float)gap + (float)StartOfMarkings) - 4,
                                            wholeText,
                                            TALTEREX.Common.colorText, localFont, currentControl, false);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception) { }
                    // The step sits outside the per-tick try, so a tick that throws still advances
                    // the counter.
                    x_loop += loopIncrement;
                } 

                //Final blank end marker
                float topDemarcYvalue = 0;
                if (Horizontal == true)
                {
                    // The end marker sits one pixel inside the right edge plus the half-cell
                    // offset, and runs from the top to 80% of the height.
                    gap = (OutlineRectangle.Width - 1);                    
                    lineVectors[0].X = (float)(gap + OutlineRectangle.X + 1 + gapOffsetY);
                    lineVectors[0].Y = (float)(0) + OutlineRectangle.Y;

                    lineVectors[1].X = (float)(gap + OutlineRectangle.X + 1 + gapOffsetY);
                    lineVectors[1].Y = ((float)OutlineRectangle.Height * 0.8f) + OutlineRectangle.Y;

                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);
                    topDemarcYvalue = lineVectors[0].X;

                    // The caption reports the whole length in the current display unit. It is
                    // moved left by its measured width plus 10 pixels so it ends just before the
                    // marker, and it is drawn in black.
                    wholeText = ("Scan width: " + TALTEREX.Utilities.DisplayMesurment(Convert.ToDecimal(Length), true, false).ToString() + " " + TALTEREX.Common.MeasurmentCurrentString);
                    gap -= (decimal)CommonDirectX.MeasureString(wholeText + "A", fontToUseScale).Width + 10;
                    if (localFont != null)
                        CommonDirectX.Text2D(
                            (int)(gap) + OutlineRectangle.X,
                            (int)(OutlineRectangle.Height - ((float)fontToUseScale.Height * 1.1)) + OutlineRectangle.Y,
                            wholeText, Color.Black, localFont, currentControl, false);
                }
                else 
                {
                    gap = 0;

                    if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == 0)
                    {
                        //y start
                        lineVectors[0].X = (float)((float)OutlineRectangle.Width * 0.5f) + OutlineRectangle.X;
                        // With travel direction 0, the end marker lies above the top edge by the
                        // half-cell offset. It spans from mid-width to the right edge, because
                        // these ticks count up from the bottom.
                        lineVectors[0].Y = (float)((float)OutlineRectangle.Top - (float)gapOffsetX);

                        //Ex end
                        lineVectors[1].X = (float)(OutlineRectangle.Width - 1) + (float)OutlineRectangle.X;
                        lineVectors[1].Y = (float)((float)OutlineRectangle.Top - (float)gapOffsetX);

                        

                        topDemarcYvalue = lineVectors[0].Y;

                        CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);
                        

                        // The end label is the start value plus the full length. It is drawn 4
                        // pixels plus one font height above the top edge.
                        tempLabel = (StartLabelValue + Length);
                        if (Metric == TALTEREX.Common.Measurment.Inches)
                        {
                            tempLabel = Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(tempLabel)), 3);
                            wholeText = String.Format("{0:0.###}", tempLabel);
                        }
                        else
                        {
                            tempLabel = Math.Round(tempLabel, 0);
                            wholeText = (Math.Round(tempLabel, 0)).ToString();
                        }
                        CommonDirectX.Text2D(OutlineRectangle.X, (int)((float)OutlineRectangle.Top - (float)4 - (float)fontToUseScale.Height),
                                                            wholeText, Color.Black, localFont, currentControl, false);
                    }
                    else 
                    {
                        try
                        {
                            //y start
                            lineVectors[0].X = (float)((float)OutlineRectangle.Width * 0.75f) + OutlineRectangle.X;
                            // In the other direction, the end marker lies the half-cell offset
                            // below the top edge and starts at three quarters of the width.
                            lineVectors[0].Y = (float)(gap + OutlineRectangle.Y + gapOffsetX);

                            //Ex end
                            lineVectors[1].X = (float)(OutlineRectangle.Width - 1) + (float)OutlineRectangle.X;
                            lineVectors[1].Y = (float)(gap + OutlineRectangle.Y + gapOffsetX);

                           

                            topDemarcYvalue = lineVectors[0].Y;
                            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);
                        }
                        catch(Exception Ex){}
                        // A start value of 0 produces no end label, so only later scans carry one
                        // here.
                        if (StartLabelValue != 0)//i.e. not on first scan
                        {
                            CommonDirectX.Text2D(OutlineRectangle.X, (int)(OutlineRectangle.Y + (float)gap + (float)StartOfMarkings) - 2,
                            (Metric == TALTEREX.Common.Measurment.Inches ? String.Format("{0:0.###}", Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(StartLabelValue + Length)), 3)) : Math.Round(StartLabelValue + Length, 0).ToString()), Color.Black, localFont, currentControl, false);
                        }
                    }
                    
                }

                // Minor 1 mm ticks are drawn only in metric mode. They stop at the end of the scale
                // and are not drawn past it.
                if (Metric == TALTEREX.Common.Measurment.Millimeters) 
                {
                    //1 mm markings
                    x_loop = 0;
                    // The bound is inclusive, with spacing one tenth of a major step. For example,
                    // 20 pixels per step gives minor ticks 2 pixels apart.
                    while(x_loop<= loopLimit_smallScale)
                    {
                        gap = x_loop * (gapIncrement / SmallScaleultiplier);
                        if (Horizontal == false) 
                        {
                            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == 0) 
                            {
                                lineVectors[0].X = (float)((float)OutlineRectangle.Width * 0.8f) + OutlineRectangle.X;
                                // Minor ticks start at the top and move down by gap. They are
                                // pulled up by the half-cell offset to line up with the end marker
                                // above the top edge.
                                lineVectors[0].Y = (float)(gap+StartOfMarkings) + OutlineRectangle.Y - (float)gapOffsetX;

                                lineVectors[1].X =  (float)(OutlineRectangle.Width - 1) + (float)OutlineRectangle.X;
                                lineVectors[1].Y = (float)(gap + StartOfMarkings) + OutlineRectangle.Y - (float)gapOffsetX;

                                // Minor ticks run down from the end marker at the top and go no
                                // further than the bottom, less the half-cell offset.
                                if (lineVectors[0].Y > (float)OutlineRectangle.Bottom - (float)gapOffsetX)
                                    break;
                            }
                            else 
                            {
                                lineVectors[0].X = (float)((float)OutlineRectangle.Width * 0.8f) + OutlineRectangle.X;
                                // In this direction, minor ticks are pushed down by the half-cell
                                // offset, matching the end marker drawn below the top edge.
                                lineVectors[0].Y = (float)(gap+ StartOfMarkings) + OutlineRectangle.Y + (float)gapOffsetX;

                                lineVectors[1].X = (float)(OutlineRectangle.Width - 1) + (float)OutlineRectangle.X;
                                lineVectors[1].Y = (float)(gap + StartOfMarkings) + OutlineRectangle.Y + (float)gapOffsetX;

                                // The loop stops once a tick lies above the end marker, less the
                                // half-cell offset.
                                if (lineVectors[0].Y < topDemarcYvalue - (float)gapOffsetX)
                                    break;
                            }
                            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);
                        }
                        else 
                        {
                            // Horizontal minor ticks hang from the top edge down to 10% of the
                            // height, shifted by the same half-cell offset as the major ticks.
                            lineVectors[0].X = (float)(gap + OutlineRectangle.X + gapOffsetY);
                            lineVectors[0].Y = (float)(0) + OutlineRectangle.Y;

                            lineVectors[1].X = (float)(gap+ OutlineRectangle.X+gapOffsetY);
                            lineVectors[1].Y = (float)((OutlineRectangle.Height*0.1f)) + OutlineRectangle.Y;
                            if (lineVectors[0].X > topDemarcYvalue)//to not draw after leading zero demarkation line
                                break;
                            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);
                        }
                        x_loop++;
                    }
                }

            }
            catch (System.Exception) { }
            // This runs after a normal finish and also after any exception caught by the outer
            // catch.
            localFont.Dispose();
        }

        // -----------------------------------------------------------------------------
        /// <summary>
        /// Function which draws the scale depending if in metric or inches mode
        /// and which includes error checking.
        /// </summary>
        /// <param name="OutlineRectangle">On-screen rectangle within which to draw.</param>
        /// <param name="Horizontal">Vertical if not horizontal.</param>
        /// <param name="StartLabelValue">Start value for the scale - determined elsewhere from 
        /// metric or gate value.</param>
        /// <param name="increment">Real increment: 1.0f for inches; 0.1f for metric</param>
        /// <param name="FinalRecangle">Final rectangle of layout - used to determine whether layout end scale
        /// markers.are needed..</param>
        /// <param name="StartLabelOffset">The vertical start offset.</param>
        /// <returns>Nothing.</returns>
        private void DrawScale_Inches_NoBitmap(System.Drawing.Rectangle OutlineRectangle, bool Horizontal,
            decimal StartLabelValue, decimal increment, bool FinalRecangle, int RectangleNumber, decimal StartLabelOffset)
        {
            // The font is built per call and disposed on the early return or at the end of the
            // method, with the outer catch letting the final Dispose run.
            Microsoft.DirectX.Direct3D.Font localFont = new Microsoft.DirectX.Direct3D.Font(d3dDevice, localFontMouse);

            try
            {
                decimal Length;
                // Unlike the metric routine, the length here is one strip's width, or the
                // ARC-compensated width. It is not multiplied by a strip count, and ARC applies to
                // both orientations.
                if (TALTEREX.Utilities.isARC() == true)
                    Length = (decimal)TALTEREX.Common.CScanWidth_ARC_compensation;
                else
                    Length = (decimal)TALTEREX.Common.CScanWidth;

                //Error check
                if (Length <= 0 || TALTEREX.Common.CScanLength <= 0)
                {
                    localFont.Dispose();
                    return;
                }
                //Pen and brush
                TextBrush.Color = TALTEREX.Common.colorText;
                PenScaleColour.Color = TALTEREX.Common.colorLine;
                PenScaleLargeColour.Color = TALTEREX.Common.colorLine;
                colorLine =  TALTEREX.Common.colorLine;

                //Integer amount of metres in given width
                int NoOfmeters = (int)((decimal)TALTEREX.Common.CScanWidth / TALTEREX.Utilities.mmPerInch);
                decimal NoOfmetersMod = (decimal)TALTEREX.Common.CScanWidth / TALTEREX.Utilities.mmPerInch;
                //Error compensation
                DifferenceFromDoubleForText = (NoOfmetersMod - (decimal)NoOfmeters) * TALTEREX.Utilities.mmPerInch;

                gapOffset = 0;
                //Calculation for X and Y axis
                if (Horizontal == false)
                {
                    // Pixels per increment along the height. An increment of 25 over a Length of
                    // 100 on a Height of 400 gives 100 pixels per tick.
                    gapIncrement = (decimal)OutlineRectangle.Height / Length * increment;
                    gapOffset = (decimal)OutlineRectangle.Height / Length * StartLabelOffset;
                        int n = (int)(Length * (RectangleNumber + 1) / TALTEREX.Utilities.mmPerInch);
                        decimal n_decimal = Length * (RectangleNumber + 1) / TALTEREX.Utilities.mmPerInch;
                        DifferenceFromDouble = (n_decimal - (decimal)n) * TALTEREX.Utilities.mmPerInch;

                    loopLimit = Length / increment;
                    DifferenceFromDouble = 0;
                    // The start index is reset only on the vertical branch. Horizontal scales
                    // reuse the value left in the startOfXloop field.
                    startOfXloop = 0;
                }
                else
                {
                        gapIncrement = (decimal)OutlineRectangle.Width / Length * increment;
                        loopLimit = Length / increment;
                        
                        DifferenceFromDouble = 0;
                }

                // The loop compares against the decimal limit without truncating it. A limit of
                // 10.5 draws ticks 0 to 10, and a limit of 10 also draws the end tick.
                x_loop = startOfXloop;
                while (x_loop <= loopLimit)
                {
                    try
                    {
                        // The strip-labelled layout is chosen by a positive StartLabelOffset,
                        // whatever the orientation. Ticks run from half the width below Y down to
                        // the full width below Y.
                        if (StartLabelOffset > 0)
                        {
                            gap = x_loop * gapIncrement;
                            lineVectors[0].X = (float)gap + OutlineRectangle.X;
                            lineVectors[0].Y = (float)(OutlineRectangle.Y + OutlineRectangle.Width * 0.5f);

                            lineVectors[1].X = (float)gap + OutlineRectangle.X;
                            lineVectors[1].Y = OutlineRectangle.Y + OutlineRectangle.Width;

                            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);

                            if ((!FinalRecangle) || (x_loop != 0)) // i.e. not on the final rectangle
                            {
                                if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == 0)
                                {
                                    // Labels count down from the far end of the strip with the int
                                    // cast. The correction for strips after this one is removed,
                                    // and the result is then converted to inches and rounded to 3
                                    // places.
                                    VerticalLabel = (decimal)((int)(StartLabelValue + ((loopLimit - x_loop) * increment)));
                                    VerticalLabel -= (int)DifferenceFromDoubleForText * (numberOfRectangles - (RectangleNumber + 1));
                                    CommonDirectX.Text2D(
                                        OutlineRectangle.X, (int)(gap - ((decimal)fontToUseScale.Height / 2)) + OutlineRectangle.Y,
                                        Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(VerticalLabel)), 3).ToString(), TALTEREX.Common.ColourText, localFont, currentControl, false);
                                }
                                else
                                {
                                    // The label counts up from the start value, adding
                                    // StartLabelOffset once for each strip from RectangleNumber to
                                    // the last.
                                    VerticalLabel = StartLabelValue + (StartLabelOffset * (numberOfRectangles - RectangleNumber)) + (x_loop * increment);

                                    CommonDirectX.Text2D(OutlineRectangle.X, (int)(gap - ((decimal)fontToUseScale.Height / 2)) + OutlineRectangle.Y,
                                        Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(VerticalLabel)), 3).ToString(), TALTEREX.Common.ColourText, localFont, currentControl, false);
                                }
                            }
                        }
                        else
                        {
                            // Plain ticks run from the top to 40% of the height.
                            gap = x_loop * gapIncrement;
                            lineVectors[0].X = (float)gap + OutlineRectangle.X;
                            lineVectors[0].Y = (float)(0) + OutlineRectangle.Y;

                            lineVectors[1].X = (float)gap + OutlineRectangle.X;
                            lineVectors[1].Y = (float)(OutlineRectangle.Height * 0.4f) + OutlineRectangle.Y;

                            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);

                            string VerticalLabel;
                            // When the current increment is at least the default one, labels are
                            // whole inches; otherwise they keep 3 decimals. A ratio of 2 shows
                            // "3", and a ratio of 0.5 shows "3.125".
                            if (Increment_Inches / Increment_Inches_Default >= 1)//big scale
                            {
                                VerticalLabel = (Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(StartLabelValue + (x_loop * increment))), 0)).ToString();
                            }
                            else//small scale
                            {
                                VerticalLabel = (Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(StartLabelValue + (x_loop * increment))), 3)).ToString();
                            }

                            //Centre marker text
                            if (x_loop != 0 && x_loop < loopLimit)
                            {
                                // The centring here uses the label's own measured width plus "A".
                                // Interior labels move left half of it, and the last label moves
                                // left its full width plus 2 pixels.
                                gap -= (decimal)CommonDirectX.MeasureString((VerticalLabel + "A").ToString(), fontToUseScale).Width / 2;
                            }
                            else if (x_loop == loopLimit)//right hand marker text
                            {
                                gap -= (decimal)CommonDirectX.MeasureString((VerticalLabel + "A").ToString(), fontToUseScale).Width + 2;
                            }
                            
                            CommonDirectX.Text2D(
                                (int)(gap) + OutlineRectangle.X,
                                (int)(OutlineRectangle.Height - ((float)fontToUseScale.Height * 1.9)) + OutlineRectangle.Y,
                                VerticalLabel.ToString(), TALTEREX.Common.ColourText, localFont, currentControl, false);
                        }
                    }
                    catch (System.Exception) { }
                    // The step sits after the per-tick catch, so a tick that throws does not stop
                    // the loop.
                    x_loop += 1;
                }

                if (Horizontal == true)
                {
                    // The end marker sits one pixel inside the right edge and runs from the top to
                    // half the height.
                    gap = (OutlineRectangle.Width - 1);
                    lineVectors[0].X = (float)(gap) + OutlineRectangle.X;
                    lineVectors[0].Y = (float)(0) + OutlineRectangle.Y;

                    lineVectors[1].X = (float)(gap) + OutlineRectangle.X;
                    lineVectors[1].Y = (float)(OutlineRectangle.Height * 0.5f) + OutlineRectangle.Y;

                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);

                    // This local string hides the VerticalLabel field inside this block. The
                    // caption is moved left by its width plus 1 pixel so it ends before the
                    // marker.
                    string VerticalLabel = ("Scan distance: " + TALTEREX.Utilities.DisplayMesurment(Convert.ToDecimal(Length), true, false).ToString() + " " + TALTEREX.Common.MeasurmentCurrentString);
                    
                    gap -= (decimal)CommonDirectX.MeasureString(VerticalLabel + "A", fontToUseScale).Width + 1;
                    
                    CommonDirectX.Text2D(
                        (int)(gap) + OutlineRectangle.X,
                        (int)(OutlineRectangle.Height - ((float)fontToUseScale.Height * 1.1)) + OutlineRectangle.Y,
                        VerticalLabel, TALTEREX.Common.ColourText, localFont, currentControl, false);
                }
                else if (FinalRecangle)
                {
                    // Only the last rectangle of a vertical layout gets a top marker, from three
                    // quarters of the width to the right edge, along the top edge.
                    gap = 0;

                    try
                    {
                        lineVectors[0].X = (float)((float)OutlineRectangle.Width * 0.75f) + OutlineRectangle.X;
                        lineVectors[0].Y = (float)(gap + OutlineRectangle.Y);

                        lineVectors[1].X = (float)(OutlineRectangle.Width - 1) + (float)OutlineRectangle.X;
                        lineVectors[1].Y = (float)(gap + OutlineRectangle.Y);
                        CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Solid);
                    }
                    catch (System.Exception) { }

                    // The end label is the start value plus the strip length, shown in inches to
                    // at most three decimals. It is skipped when the start value is 0.
                    if (StartLabelValue != 0)//don't draw the start value if it's equal to zero    
                    {
                        if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == 0)
                        {
                            CommonDirectX.Text2D(
                            OutlineRectangle.X,
                            (int)(gap + OutlineRectangle.Y),
                            String.Format("{0:0.###}", Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(StartLabelValue + Length)), 3)), TALTEREX.Common.ColourText, localFont, currentControl, false);
                        }
                        else
                        {
                            CommonDirectX.Text2D(OutlineRectangle.X, (int)(gap + OutlineRectangle.Y),
                            String.Format("{0:0.###}", Math.Round(TALTEREX.Utilities.mmToInches(Convert.ToDecimal(StartLabelValue + Length)), 3)), TALTEREX.Common.ColourText, localFont, currentControl, false);
                        }
                    }
                }
            }
            catch (System.Exception) { }
            localFont.Dispose();
        }

        /// <summary>
        /// Locks mip level 0 as a float array sized to the texture description, sets every element
        /// to 1, then unlocks the level. Any exception is swallowed, so a caller gets no failure
        /// signal.
        /// </summary>
        private void gridColourToTexture_Shader(ref Microsoft.DirectX.Direct3D.Texture tex)
        {
            try
            {
                s = tex.GetLevelDescription(0);     
                data_shader = (float[,])tex.LockRectangle(typeof(float), 0, LockFlags.None, s.Width, s.Height);

                for (tex_loop_x = 0; tex_loop_x < s.Width; tex_loop_x++)
                    for (tex_loop_y = 0; tex_loop_y < s.Height; tex_loop_y++)
                    {                        
                            data_shader[tex_loop_x, tex_loop_y] = 1; 
                    }
                tex.UnlockRectangle(0);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// This function fills the texture with the colour of the current value
        /// </summary> 
        private void gridColourToTexture(ref Microsoft.DirectX.Direct3D.Texture tex)
        {
            // Fills the whole texture with one colour taken from the current value. The value is
            // scaled by the colour maximum: 50 with a maximum of 200 gives 0.25. A scale of
            // exactly 0 uses the background colour, and any other scale is looked up in the colour
            // table and stored as ARGB.
            try
            {

                colour = (float)((float)ValueInPosition / (float)TALTEREX.Common.MeasurmentColourMax);
                if (colour == 0.0f)
                    gridColourToTexture_colorBackground_uint = colorBackground_uint;
                else
                    gridColourToTexture_colorBackground_uint = (UInt32)TALTEREX.CommonDevices.ColourClass.getColourValue(colour).ToArgb();

                // The level description gives the width and height passed to LockRectangle, so the
                // array's first index runs over width and the second over height.
                s = tex.GetLevelDescription(0);     //Get the texture's size
                data = (uint[,])tex.LockRectangle(typeof(uint), 0,
                        LockFlags.None, s.Width, s.Height);

                for (tex_loop_x = 0; tex_loop_x < s.Width; tex_loop_x++)
                    for (tex_loop_y = 0; tex_loop_y < s.Height; tex_loop_y++)
                    {
                        
                            // Every element gets the same packed colour, so the texture shows a
                            // single flat cell colour when drawn.
                            data[tex_loop_x, tex_loop_y] = gridColourToTexture_colorBackground_uint;
                    }
                tex.UnlockRectangle(0);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Locks level 0 as packed ARGB values, writes opaque white into every element, then
        /// unlocks. Exceptions are swallowed.
        /// </summary>
        private void gridColourToTexture_OLD(ref Microsoft.DirectX.Direct3D.Texture tex)
        {
            try
            {
                s = tex.GetLevelDescription(0);//Get the texture's size
                data = (uint[,])tex.LockRectangle(typeof(uint), 0,
                        LockFlags.None, s.Width, s.Height);
                for (tex_loop_x = 0; tex_loop_x < s.Width; tex_loop_x++)
                    for (tex_loop_y = 0; tex_loop_y < s.Height; tex_loop_y++)
                    {
                        data[tex_loop_x, tex_loop_y] = (uint)System.Drawing.Color.White.ToArgb();
                    }
                tex.UnlockRectangle(0);
            }
            catch (Exception) { }
        }
    
        /// <summary>
        /// Writes opaque white into every element of level 0, since all three channels are fixed at
        /// 255. This method has no try block, so a failed lock or write reaches the caller.
        /// </summary>
        private void randomColourToTexture(ref Microsoft.DirectX.Direct3D.Texture tex)
        {
            s = tex.GetLevelDescription(0);     //Get the texture's size
            data = (uint[,])tex.LockRectangle(typeof(uint), 0,
                    LockFlags.None, s.Width, s.Height);
            for (tex_loop_x = 0; tex_loop_x < s.Width; tex_loop_x++)
                for (tex_loop_y = 0; tex_loop_y < s.Height; tex_loop_y++)
                {
                    int rgbVal = 255;
                    data[tex_loop_x, tex_loop_y] = (uint)System.Drawing.Color.FromArgb(rgbVal, rgbVal, rgbVal).ToArgb();
                }
            tex.UnlockRectangle(0);
        }
        #endregion
    }
}
