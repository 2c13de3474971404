/*
 * Derives per-gate measurements from one byte signal and keeps the shared gate list in
 * Common.GateList. CalculateGates resets per-call caches, then for each gate finds a start index
 * in the gate it measures from and an end index in the gate itself, converts them to a distance or
 * amplitude percentage, and lastly combines gates in GateMath. The searches read a gate's X
 * coordinates as an index window and its top Y as a threshold, and can move tracking gates before
 * searching. All searches share scratch fields, so each call overwrites the last one's max,
 * maxIndex and position arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using System.IO;

namespace TALTEREX
{
    /// <summary>
    /// Per-call caches and search results live in instance fields, while gate list edits go through
    /// the static Common.GateList rather than this object.
    /// </summary>
    class Gates
    {
        /// <summary>
        /// Divides the distance of a gate's top edge below 255 to give the sample threshold; for a
        /// gate with top Y 155 the threshold is (255 - 155) / 2 = 50.
        /// </summary>
        private float AScan_Strech_Multiplier = 2;
        public enum GateID { Gate1, Gate2};
        public static int DPSPeakTroughCheck = 4;
        public static Boolean DPSIgnoreSmallPeaks = true;
        /// <summary>
        /// Grows to the widest search window seen so far and is never reduced by the code here.
        /// </summary>
        private int MaxGateLength = 2048;

        /// <summary>
        /// One row of candidate peak indices per gate, indexed by gate number; flank searches keep
        /// only the found crossing in slot 0 of their row.
        /// </summary>
        public int[][] maxPositions;

        /// <summary>
        /// Scratch list of qualifying sample indices for the current search, sized to the window
        /// width before clamping, so it can hold every index in the window.
        /// </summary>
        public int[] dataPositions;

        /// <summary>
        /// Per-gate copy of the peak indices found by the last search; peak searches append
        /// maxIndex as the final element, while the flank search copies its whole maxPositions row.
        /// </summary>
        public int[][] MaxPositionBuffer;


        #region
        /// <summary>
        /// Results of the reference-gate search within one CalculateGates call;
        /// InitialiseGateCalculation zeroes them and clears the flags at the start of every call.
        /// </summary>
        private int Gate0_PeakIndex = 0;
        private int Gate0_FlankIndex = 0;

        /// <summary>
        /// Once the Fixed flag is set, every later gate in the same call whose reference gate is
        /// Fixed reuses this index, whichever Fixed gate it references.
        /// </summary>
        private int Gate0_FixedIndex = 0;
        private bool Gate0_PeakIndex_AlreadyCalculated = false;
        private bool Gate0_FlankIndex_AlreadyCalculated = false;
        private bool Gate0_FixedIndex_AlreadyCalculated = false;

        /// <summary>
        /// Filled field by field in AddGate and then stored as the new last entry of the list.
        /// </summary>
        private CommonEnums.Gate TempGate;

        /// <summary>
        /// Working values shared by the buffer searches and overwritten by each of them; max and
        /// maxIndex describe the most recent search.
        /// </summary>
        private int maxVal;
        private int maxloop;
        private int maxloopInRun;
        private byte maxInRun;
        private double minimumPeakThreshold;
        private int dataRunCount;
        private int[] tmpArr;
        private int max;
        private int maxIndex;
        private int bufferLoop;
        private int temp;

        #endregion

        public Gates() {}
        #region Gates
        
        #region Private Methods

        /// <summary>
        /// Given at least two gates, sets every FlankOffset to 0; a single-gate list keeps its
        /// offset. Gate 0's end X is doubled regardless, e.g. 300 becomes 600, so calling this
        /// twice quadruples it.
        /// </summary>
        static public void SetDefaultReanalysisSettings(CommonEnums.Gate[] GateList)
        {
            if (GateList != null)
            {
                if (GateList.Length > 1)
                {
                    for (int i = 0; i < GateList.Length; i++)
                    {
                        GateList[i].FlankOffset = 0;
                    }
                }
                GateList[0].GateCoordinates[1].X *= 2;
            }
        }
        #endregion

        /// <summary>
        /// Two default-valued slots, so the list starts with gates 0 and 1, the pair RemoveGate
        /// refuses to delete.
        /// </summary>
        public void InitialiseGates()
        {
            Common.GateList = new CommonEnums.Gate[2];
        }

        /// <summary>
        /// An empty list, after which AddGate places the first new gate at index 0.
        /// </summary>
        public void ClearAllGates()
        {
            Common.GateList = new CommonEnums.Gate[0];
        }
        public int GetCount()
        {
            return Common.GateList.Length;
        }

        /// <summary>
        /// Appends a gate with the given type, window and colour; every other setting gets the
        /// defaults below, including a FlankToSelect of 1 (first rising crossing) and a zero
        /// FlankOffset.
        /// </summary>
        public void AddGate(String moniker, GateType GateType, float CurrentMeasurment, int IndexofGateToMeasureFrom, Color Colour, Vector2[] GatePosition, TrackingGate TrackingGate, int width)
        {
            TempGate.CurrentMeasurment = CurrentMeasurment;
            TempGate.GateType = GateType;
            TempGate.Name = moniker;
            TempGate.GateCoordinates = GatePosition;
            TempGate.IndexofGateToMeasureFrom = IndexofGateToMeasureFrom;
            TempGate.Colour = Colour;
            TempGate.ColourARGB = Colour.ToArgb();
            TempGate.UseGate = true;
            TempGate.isTrackingGate = TrackingGate;
            TempGate.SelectedGateThickness = 1;
            TempGate.Velocity = 5.96f;
            TempGate.FlankOffset = 0;
            // With DynamicPeakSelection 1, the peak threshold in
            // FindMaxAmplitudeInBuffer_Thresholded is the lower of max * 0.99 and max - 2, e.g. 98
            // for a maximum of 100.
            TempGate.DynamicPeakSelection = 1;
            TempGate.FlankToSelect = 1;
            TempGate.Width = width;


            // Grows the list by one while keeping order, so the new gate's index equals the old
            // count and existing gates keep their indices.
            CommonEnums.Gate[] TempList = new CommonEnums.Gate[Common.GateList.Length + 1];
            Common.GateList.CopyTo(TempList, 0);

            Common.GateList = new CommonEnums.Gate[TempList.Length];
            TempList.CopyTo(Common.GateList, 0);

            Common.GateList[Common.GateList.Length - 1] = TempGate;
        }
        /// <summary>
        /// Only gates at index 2 or above can be removed; lower indices return false. Later gates
        /// shift down by one, and indices stored in other gates, such as IndexofGateToMeasureFrom
        /// and the math indices, are not renumbered here.
        /// </summary>
        public bool RemoveGate(int GateIndex)
        {
            try
            {


                // On an empty list the negative size throws and is caught, returning false; an
                // index at or past the end overruns TempList during the copy, which the same catch
                // turns into false.
                CommonEnums.Gate[] TempList = new CommonEnums.Gate[Common.GateList.Length - 1];
                int count = 0;
                if (GateIndex >= 2)
                {
                    for (int i = 0; i < Common.GateList.Length; i++)
                    {
                        if (GateIndex != i)
                        {
                            TempList[count] = Common.GateList[i];
                            count++;
                        }
                    }
                    Common.GateList = new CommonEnums.Gate[TempList.Length];
                    TempList.CopyTo(Common.GateList, 0);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Updates GateList in place and returns the same array. Gates are processed in list order,
        /// so when a gate's reference comes later in the list, that reference still carries its
        /// previous-call measurement during the zeroing check below.
        /// </summary>
        public CommonEnums.Gate[] CalculateGates(Byte[] AScanSignal, CommonEnums.Gate[] GateList)
        {
            int Gate1 = 0;
            int Gate2 = 0;

            // Must run first: it resizes the position arrays to the gate count and clears the
            // Fixed cache so an index from the previous signal is not reused.
            InitialiseGateCalculation(GateList);
            for (int i = 0; i < GateList.Length; i++)
            {
                Gate1 = -1;
                Gate2 = -1;

                // Index found in the reference gate; an out-of-range gate or reference yields 0
                // rather than -1, and a reference of Amplitude type also yields 0 because no case
                // handles it.
                Gate1 = Calculate_Gate1(ref AScanSignal, ref GateList, i);
                // Amplitude gates need no reference index. Otherwise, when the reference search
                // returned -1, Calculate_Gate2 still runs so the gate's tracking window and stored
                // screen position are refreshed, but Gate2 stays -1 and the measurement becomes 0.
                if (Gate1 != -1 || GateList[i].GateType == GateType.Amplitude)
                {
                    Gate2 = Calculate_Gate2(ref AScanSignal, ref GateList, i, Gate1);
                }
                else
                {
                    Calculate_Gate2(ref AScanSignal, ref GateList, i, Gate1);
                }

                if (GateList[i].GateType == GateType.Flank && GateList[i].FlankOffset == (Gate1 + 1))
                {
                    GateList[i].CurrentMeasurment = 0;
                }
                // An end index of 0 or below counts as no detection, e.g. a flank search that
                // found no crossing returns -1.
                if (Gate2 <= 0)
                {
                    GateList[i].CurrentMeasurment = 0;
                }
                else
                {
                    GateList[i].CurrentMeasurment = CalculateMeasurment(ref AScanSignal, ref GateList, i, Gate1, Gate2);
                }
                // A zero reference measurement forces this gate to zero unless the reference is
                // gate 0; a reference index past the list end always gives zero.
                if (GateList[i].IndexofGateToMeasureFrom < GateList.Length)
                {
                    if (GateList[GateList[i].IndexofGateToMeasureFrom].CurrentMeasurment == 0 && GateList[i].IndexofGateToMeasureFrom != 0)
                    {
                        GateList[i].CurrentMeasurment = 0;
                    }
                }
                else
                {
                    GateList[i].CurrentMeasurment = 0;
                }
            }
            // Runs after every raw measurement of this call exists, so all operands come from the
            // current signal.
            GateMath(ref AScanSignal,ref GateList);
            return GateList;

        }

        /// <summary>
        /// Combines measurements per gate in a fixed order: subtract, add, offset, minimum,
        /// maximum, then ratio. An operand index of 0 means unused, so gate 0 cannot be an operand.
        /// Gates are updated in list order, so an operand earlier in the list contributes its
        /// already-combined value and a later one its raw value. Example: 10 minus a gate reading
        /// 4, plus offset 1, gives 7.
        /// </summary>
        private void GateMath(ref Byte[] AScanSignal, ref CommonEnums.Gate[] Gates)
        {
            double measurement = 0;

            for (int i = 0; i < Gates.Length; i++)
            {
                measurement = Gates[i].CurrentMeasurment;
                // subtracting one gate measurment from the other
                if (Gates[i].IndexofGateToSubtract != 0)
                {
                    try
                    {
                        // An operand index past the end is clamped to the last gate, and the
                        // clamped value is saved back into the gate's settings.
                        if (Gates[i].IndexofGateToSubtract >= Gates.Length)
                        {
                            Gates[i].IndexofGateToSubtract = Gates.Length - 1;
                        }

                        measurement -= Gates[Gates[i].IndexofGateToSubtract].CurrentMeasurment;
                    }
                    catch (Exception)
                    { }
                }
                if (Gates[i].IndexofGateToAdd != 0)
                {
                    try
                    {
                        if (Gates[i].IndexofGateToAdd >= Gates.Length)
                        {
                            Gates[i].IndexofGateToAdd = Gates.Length - 1;
                        }
                        measurement += Gates[Gates[i].IndexofGateToAdd].CurrentMeasurment;
                    }
                    catch (Exception)
                    { }
                }

                if (Gates[i].MathOperationOffset != 0)
                {
                    try
                    {
                        measurement += Gates[i].MathOperationOffset;
                    }
                    catch (Exception)
                    { }
                }

                // Compare min to set measurment
                if (Gates[i].IndexOfGateToCompareMin != 0)
                {
                    try
                    {
                        if (Gates[i].IndexOfGateToCompareMin >= Gates.Length)
                        {
                            Gates[i].IndexOfGateToCompareMin = Gates.Length - 1;
                        }

                        // Minimum rule: a zero measurement takes the operand outright, otherwise
                        // the operand replaces it only if smaller and non-zero; e.g. 7 against 5
                        // gives 5, 7 against 0 stays 7.
                        if (measurement == 0)
                        {
                            measurement = Gates[Gates[i].IndexOfGateToCompareMin].CurrentMeasurment;
                        }
                        else if (measurement > Gates[Gates[i].IndexOfGateToCompareMin].CurrentMeasurment && Gates[Gates[i].IndexOfGateToCompareMin].CurrentMeasurment != 0)
                        {
                            measurement = Gates[Gates[i].IndexOfGateToCompareMin].CurrentMeasurment;
                        }
                    }
                    catch (Exception)
                    { }
                }
                // Compare max to set measurment
                if (Gates[i].IndexOfGateToCompareMax != 0)
                {
                    try
                    {
                        if (Gates[i].IndexOfGateToCompareMax >= Gates.Length)
                        {
                            Gates[i].IndexOfGateToCompareMax = Gates.Length - 1;
                        }

                        // Maximum rule mirrors the minimum: zero takes the operand, otherwise a
                        // larger non-zero operand wins; 7 against 9 gives 9.
                        if (measurement == 0)
                        {
                            measurement = Gates[Gates[i].IndexOfGateToCompareMax].CurrentMeasurment;
                        }
                        else if (measurement < Gates[Gates[i].IndexOfGateToCompareMax].CurrentMeasurment && Gates[Gates[i].IndexOfGateToCompareMax].CurrentMeasurment != 0)
                        {
                            measurement = Gates[Gates[i].IndexOfGateToCompareMax].CurrentMeasurment;
                        }
                    }
                    catch (Exception)
                    { }
                }

                // Ratio result is |measurement / operand * 50|, and the gate's type becomes
                // Amplitude, which later calls also see. The ratio index is not clamped, so an
                // out-of-range one throws inside the try and leaves measurement and type
                // unchanged; a zero operand does not throw, since double division yields infinity
                // or NaN.
                if (Gates[i].IndexOfGateToRatio != 0)
                {
                    try
                    {
                        measurement = Math.Abs(measurement / (Gates[Gates[i].IndexOfGateToRatio].CurrentMeasurment) * 50);
                        Gates[i].GateType = GateType.Amplitude;
                    }
                    catch (Exception)
                    {
                    }
                }
                Gates[i].CurrentMeasurment = measurement;

            }

        }
        
        /// <summary>
        /// Distance types convert the index span Gate2 - Gate1 with the gate's velocity through
        /// calcBufferIndexToDistance; Amplitude reports the sample at Gate2 as a percentage of 255.
        /// Both paths publish the value to Common.MeasurmentCurrent. An invalid gate, a negative
        /// Gate2, or a negative Gate1 on a distance gate returns 0 without publishing.
        /// </summary>
        private double CalculateMeasurment(ref byte[] AScanSignal, ref CommonEnums.Gate[] Gates,int CurrentGateID,int Gate1Index, int Gate2Index)
        {
            double MeasurementtoReturn = 0;
            double Measurement = 0;

            if (CurrentGateID >= Gates.Length)
            {
                return 0;
            }
            if (Gate2Index < 0)
            {
                return 0;
            }
            if ((Gates[CurrentGateID].GateType != GateType.Amplitude) && (Gate1Index < 0))
            {
                return 0;
            }

            GateType gateType = Gates[CurrentGateID].GateType;

            if (gateType != GateType.Amplitude)
            {
                // Span in samples, e.g. reference at 100 and end at 160 gives 60; a negative
                // converted distance is cut to 0 below, while Fixed takes its absolute value
                // first.
                Measurement = Gate2Index - Gate1Index;

                gateType = Gates[CurrentGateID].GateType;
                if (gateType != GateType.Fixed)
                {
                    MeasurementtoReturn = CommonDevices.UTDevice.calcBufferIndexToDistance(Measurement, Gates[CurrentGateID].Velocity);
                }
                else
                {
                    MeasurementtoReturn = Math.Abs(CommonDevices.UTDevice.calcBufferIndexToDistance(Measurement, Gates[CurrentGateID].Velocity));
                }

            }
            else
            {
                float tmp = AScanSignal[Gate2Index];
                // Scales the byte to percent, e.g. 128 gives about 50.2.
                tmp = (tmp / 255) * 100;
                if (tmp > 100) { tmp = 100; }
                Common.MeasurmentCurrent = tmp;
                return tmp;
            }

            if (MeasurementtoReturn < 0)
            {
                MeasurementtoReturn = 0;
            }
            Common.MeasurmentCurrent = MeasurementtoReturn;
            return MeasurementtoReturn;
        
        }
        /// <summary>
        /// Finds the index in the reference gate named by IndexofGateToMeasureFrom, choosing the
        /// search by that reference's type. Peak uses dynamic peak selection except while gate 0 is
        /// processed; Flank may first reposition a floating threshold; Fixed uses the window end,
        /// cached for the rest of the call.
        /// </summary>
        private int Calculate_Gate1(ref byte[] AScanSignal, ref CommonEnums.Gate[] Gates, int CurrentGateID)
        {


            int FinalIndex = 0;
            if (CurrentGateID >= Gates.Length)
            {
                return 0;
            }

            if (Gates[CurrentGateID].IndexofGateToMeasureFrom >= Gates.Length)
            {
                return 0;
            }

            GateType gateType = Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].GateType;

            switch (gateType)
            {
                case GateType.Peak://Peak
                    bool UseDynamic = false;
                    if (CurrentGateID == 0)
                    {
                        UseDynamic = false;
                    }
                    else
                    {
                        UseDynamic = true;
                    }

                    FinalIndex = checkGatePeakOnly(ref AScanSignal, ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom], Gates[CurrentGateID].IndexofGateToMeasureFrom, UseDynamic);
                    if (FinalIndex != 0)
                    {
                        Gate0_PeakIndex = FinalIndex;
                        Gate0_PeakIndex_AlreadyCalculated = true;
                    }
                    break;
                case GateType.Flank://Flank
                    // This first flank search's result is replaced by the second search below,
                    // after the floating threshold has been repositioned.
                    FinalIndex = checkGateFlankOnly(ref AScanSignal, ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom], Gates[CurrentGateID].IndexofGateToMeasureFrom);

                    // Floating threshold: the reference gate's top is dropped to 255 (threshold 0)
                    // so the amplitude search finds the true peak in the window, then the top is
                    // raised so the threshold equals peak * (1 -
                    // Flank_Floating_Init_Percent_Height / 100); e.g. a peak of 100 at 50 percent
                    // gives a top Y of 155, threshold 50.
                    if (Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].Flank_FloatingGateOn)
                    {
                        checkGateTrackingPeakOnly(ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom], ref Gates[CurrentGateID], Gates[CurrentGateID].IndexofGateToMeasureFrom);
                        if (Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].GateType == GateType.Flank)
                        {
                            Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].GateCoordinates[0].Y = 255;
                            Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].GateCoordinates[1].Y = 255;
                        }
                        int PeakIndex = checkGateAmplitudeOnly(ref AScanSignal, ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom], Gates[CurrentGateID].IndexofGateToMeasureFrom, false);

                        float PeakValue = AScanSignal[PeakIndex];
                        float GateRange = 255 - (2 * PeakValue);

                        float gatePosY = 0;
                        float peakInitHeightRatio = (Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].Flank_Floating_Limit) / 100;

                        if (PeakValue != 0)
                        {
                            gatePosY = (1 - ((float)Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].Flank_Floating_Init_Percent_Height) / 100);
                        }
                        // Equivalent to 255 - 2 * PeakValue * gatePosY, so the ratio below is the
                        // resulting top edge's height as a fraction of 255; 155 gives (255 - 155)
                        // / 255, about 0.39.
                        float FinalGatePos = GateRange + ((255 - (GateRange)) * (1 - gatePosY));
                        float FinalGateRatioY = (255 - (FinalGatePos)) / 255;
                        float peakInHeightRatio = FinalGateRatioY;
                        // If that height falls below the Flank_Floating_Limit / 100 fraction, the
                        // top is pinned at 255 * (1 - fraction) instead, giving threshold 255 *
                        // fraction / 2. A zero initial percentage leaves the top at 255 in both
                        // branches, so the flank search then has threshold 0.
                        if (peakInHeightRatio < peakInitHeightRatio)
                        {
                            if (Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].Flank_Floating_Init_Percent_Height != 0)
                            {
                                Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].GateCoordinates[0].Y = 255 * (1 - peakInitHeightRatio);
                                Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].GateCoordinates[1].Y = 255 * (1 - peakInitHeightRatio);
                            }
                        }
                        else
                        {
                            if (Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].Flank_Floating_Init_Percent_Height != 0)
                            {
                                Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].GateCoordinates[0].Y = GateRange + ((255 - (GateRange)) * (1 - (gatePosY)));
                                Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].GateCoordinates[1].Y = GateRange + ((255 - (GateRange)) * (1 - gatePosY));
                            }
                        }
                    }
                    // Second search with the adjusted threshold; its result is the reference index
                    // and is stored in the flank cache.
                    FinalIndex = checkGateFlankOnly(ref AScanSignal, ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom], Gates[CurrentGateID].IndexofGateToMeasureFrom);

                    Gate0_FlankIndex = FinalIndex;
                    Gate0_FlankIndex_AlreadyCalculated = true;
                    break;
                case GateType.Fixed:
                    if (Gate0_FixedIndex_AlreadyCalculated != true)
                    {
                        FinalIndex = checkGateStaticOnly(ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom]);
                        Gate0_FixedIndex = FinalIndex;
                        Gate0_FixedIndex_AlreadyCalculated = true;
                    }
                    else
                    {
                        FinalIndex = Gate0_FixedIndex;
                    }
                    break;

            }
            // Stored on the reference gate so checkGateTrackingPeakOnly can place gates that track
            // it.
            Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom].CurrentIndexPositionOnAScanScreen = FinalIndex;
            return FinalIndex;

        }

        /// <summary>
        /// measures the gates
        /// </summary>
        /// <param name="AScanSignal"></param>
        /// <param name="Gates">gate list</param>
        /// <param name="CurrentGateID">gate numebr</param>
        /// <param name="Gate1Index"></param>
        /// <returns></returns>
        private int Calculate_Gate2(ref byte[] AScanSignal, ref CommonEnums.Gate[] Gates, int CurrentGateID, int Gate1Index)
        {
            // Selects the search by this gate's own type and returns the end index. Tracking gates
            // are first moved to follow their reference's stored screen position. A Peak gate that
            // references itself returns Gate1Index unchanged, since Calculate_Gate1 already
            // searched the same window; Peak and Fixed fall back to Gate1Index when their own
            // search gives 0 or less.
            int FinalIndex = 0;
            if (CurrentGateID >= Gates.Length)
            {
                return 0;
            }

            if (Gates[CurrentGateID].IndexofGateToMeasureFrom >= Gates.Length)
            {
                return 0;
            }

            switch (Gates[CurrentGateID].GateType)
            {
                case GateType.Peak://Peak


                    if (CurrentGateID != Gates[CurrentGateID].IndexofGateToMeasureFrom)
                    {
                        checkGateTrackingPeakOnly(ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom], ref Gates[CurrentGateID], CurrentGateID);
                        FinalIndex = checkGatePeakOnly(ref AScanSignal, ref Gates[CurrentGateID], CurrentGateID, true);
                        if (FinalIndex <= 0)
                        {
                            FinalIndex = Gate1Index;
                        }
                    }
                    else
                    {
                        FinalIndex = Gate1Index;
                    }
                    break;
                case GateType.Flank://Flank
                    // Same floating-threshold steps as the reference path in Calculate_Gate1,
                    // applied to this gate's own window after tracking; the flank search below
                    // then uses the adjusted top.
                    if (Gates[CurrentGateID].Flank_FloatingGateOn)
                    {
                        checkGateTrackingPeakOnly(ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom], ref Gates[CurrentGateID], CurrentGateID);
                        Gates[CurrentGateID].GateCoordinates[0].Y = 255;
                        Gates[CurrentGateID].GateCoordinates[1].Y = 255;
                        int PeakIndex = checkGateAmplitudeOnly(ref AScanSignal, ref Gates[CurrentGateID], CurrentGateID, false);

                        float PeakValue = AScanSignal[PeakIndex];
                        float GateRange = 255 - (2 * PeakValue);

                        float gatePosY = 0;
                        float peakInitHeightRatio = (Gates[CurrentGateID].Flank_Floating_Limit) / 100;

                        if (PeakValue != 0)
                        {
                            gatePosY = (1 - ((float)Gates[CurrentGateID].Flank_Floating_Init_Percent_Height) / 100);
                        }

                        float FinalGatePos = GateRange + ((255 - (GateRange)) * (1 - gatePosY));
                        float FinalGateRatioY = (255 - (FinalGatePos)) / 255;
                        float peakInHeightRatio = FinalGateRatioY;
                        if (peakInHeightRatio < peakInitHeightRatio)
                        {
                            if (Gates[CurrentGateID].Flank_Floating_Init_Percent_Height != 0)
                            {
                                Gates[CurrentGateID].GateCoordinates[0].Y = 255 * (1 - peakInitHeightRatio);
                                Gates[CurrentGateID].GateCoordinates[1].Y = 255 * (1 - peakInitHeightRatio);
                            }
                        }
                        else
                        {
                            if (Gates[CurrentGateID].Flank_Floating_Init_Percent_Height != 0)
                            {

                                Gates[CurrentGateID].GateCoordinates[0].Y = GateRange + ((255 - (GateRange)) * (1 - (gatePosY)));
                                Gates[CurrentGateID].GateCoordinates[1].Y = GateRange + ((255 - (GateRange)) * (1 - (gatePosY)));
                            }
                        }
                    }
                    else
                    {
                        // Non-floating flank gates other than gate 0 only follow their reference;
                        // gate 0 keeps its window.
                        if (CurrentGateID != 0)
                        {
                            checkGateTrackingPeakOnly(ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom], ref Gates[CurrentGateID], CurrentGateID);
                        }
                    }

                    FinalIndex = checkGateFlankOnly(ref AScanSignal, ref Gates[CurrentGateID], CurrentGateID);
                    Gate0_FlankIndex = FinalIndex;
                    Gate0_FlankIndex_AlreadyCalculated = true;
                    break;
                case GateType.Fixed:
                    FinalIndex = checkGateStaticOnly(ref Gates[CurrentGateID]);
                    if (FinalIndex <= 0)
                    {
                        FinalIndex = Gate1Index;
                    }
                    break;
                case GateType.Amplitude:

                    // An Amplitude gate referencing another gate moves with it; the search then
                    // uses dynamic peak selection, so the end index is the earliest qualifying
                    // sample within DynamicPeakSelection percent of the maximum rather than the
                    // maximum itself.
                    if (CurrentGateID != Gates[CurrentGateID].IndexofGateToMeasureFrom)
                    {
                        checkGateTrackingPeakOnly(ref Gates[Gates[CurrentGateID].IndexofGateToMeasureFrom], ref Gates[CurrentGateID], CurrentGateID);
                    }
                    FinalIndex = checkGateAmplitudeOnly(ref AScanSignal, ref Gates[CurrentGateID], CurrentGateID, true);
                    break;

            }
            // Later gates in the list that track this one read this value.
            Gates[CurrentGateID].CurrentIndexPositionOnAScanScreen = FinalIndex;
            return FinalIndex;

        }

        /// <summary>
        /// Reallocates the outer per-gate arrays only when the gate count changes, which drops all
        /// stored rows; an empty list still gets one row so gate index 0 stays addressable. Then
        /// clears the reference caches for the new signal.
        /// </summary>
        private void InitialiseGateCalculation(CommonEnums.Gate[] GateList)
        {

            if (maxPositions == null || maxPositions.Length != GateList.Length)
            {
                if (GateList.Length != 0)
                {
                    maxPositions = new int[GateList.Length][];
                    MaxPositionBuffer = new int[GateList.Length][];
                }
                else
                {
                    maxPositions = new int[1][];
                    MaxPositionBuffer = new int[1][];
                }
            }

            Gate0_PeakIndex = 0;
            Gate0_FlankIndex = 0;
            Gate0_FixedIndex = 0;
            Gate0_PeakIndex_AlreadyCalculated = false;
            Gate0_FlankIndex_AlreadyCalculated = false;
            Gate0_FixedIndex_AlreadyCalculated = false;

        }
        #endregion

        #region old Gate operation and Math functions
        
        #region Check/Set Functions

        /// <summary>
        /// Clamps negative window coordinates; a negative end X becomes 1, not 0, giving a
        /// one-sample window from 0. Callers use it on degenerate windows and then return the
        /// clamped end X.
        /// </summary>
        public void checkGateCoordinates(ref CommonEnums.Gate Gate)
        {
            if (Gate.GateCoordinates[0].X < 0)
            {
                Gate.GateCoordinates[0].X = 0;
            }
            if (Gate.GateCoordinates[0].Y < 0)
            {
                Gate.GateCoordinates[0].Y = 0;
            }
            if (Gate.GateCoordinates[1].X < 0)
            {
                Gate.GateCoordinates[1].X = 1;
            }
            if (Gate.GateCoordinates[1].Y < 0)
            {
                Gate.GateCoordinates[1].Y = 0;
            }
        }
        #endregion

        #region Gate Operation Functions

        /// <summary>
        /// Round-trips the object through BinaryFormatter in memory, yielding an independent copy
        /// of the whole object graph; every type in that graph must be serializable, or Serialize
        /// throws.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            using (MemoryStream memStr = new MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                binaryFormatter.Serialize(memStr, obj);

                // Rewinds so Deserialize reads from the first written byte.
                memStr.Position = 0;
                return (T)binaryFormatter.Deserialize(memStr);
            }
        }

        /// <summary>
        /// moves a tracking gate relative to the gate it tracks
        /// </summary>
        /// <param name="Gate1">the gateto track</param>
        /// <param name="Gate2">the gate tracking</param>
        public void checkGateTrackingPeakOnly(ref CommonEnums.Gate Gate1, ref CommonEnums.Gate Gate2, int CurrentGateID)
        {
             // Does nothing for gate 0, when Common.TrackGate is off, or when the loaded file's
             // save version is below 7.
             if(CurrentGateID==0)
                return;

            if (!Common.TrackGate)
                return;


            // this gate tracks the peak
            if (Common.SaveVersion_Of_CurrentFile >= 7)
            {
                switch (Gate2.GateType)
                {
                    case GateType.Peak:
                        // Window starts OffsetForPeak samples before the tracked gate's position
                        // and spans Width samples: position 400, offset 20, width 60 gives 380 to
                        // 440.
                        Gate2.GateCoordinates[0].X = Gate1.CurrentIndexPositionOnAScanScreen - Gate2.OffsetForPeak;
                        Gate2.GateCoordinates[1].X = Gate1.CurrentIndexPositionOnAScanScreen - Gate2.OffsetForPeak + Gate2.Width;
                        break;
                    default:
                            Gate2.GateCoordinates[0].X = Gate1.CurrentIndexPositionOnAScanScreen - Gate2.OffsetForPeak;
                            Gate2.GateCoordinates[1].X = Gate1.CurrentIndexPositionOnAScanScreen - Gate2.OffsetForPeak + Gate2.Width;

                            // Non-peak gates are also shifted by the change in
                            // UT.UT.flankErrorFactor since the stored value; e.g. stored 3 and
                            // current 5 shifts by -2, then 5 is stored so the next call shifts
                            // only by further changes.
                            Gate2.GateCoordinates[0].X += Common.FlamkErrorInAnalysis_temp - UT.UT.flankErrorFactor;
                            Gate2.GateCoordinates[1].X += Common.FlamkErrorInAnalysis_temp - UT.UT.flankErrorFactor;
                            Common.FlamkErrorInAnalysis_temp = UT.UT.flankErrorFactor;
                        break;
                }
            }
        }

        /// <summary>
        /// A degenerate window (end X of 0, or zero width) skips the search and returns the clamped
        /// end X. Otherwise the thresholded peak index is also stored in MeasureIndex.
        /// </summary>
        public int checkGatePeakOnly(ref Byte[] AScan, ref CommonEnums.Gate Gate, int GateIndex, Boolean UseDynamicPeakSelection)
        {
            if (Gate.GateCoordinates[1].X == 0 || (Gate.GateCoordinates[0].X == Gate.GateCoordinates[1].X))
            {
                checkGateCoordinates(ref Gate);
                return (int)Gate.GateCoordinates[1].X;
            }
            else
            {
                int indexat = FindMaxAmplitudeInBuffer_Thresholded(ref AScan, ref Gate, GateIndex, UseDynamicPeakSelection);
                Gate.MeasureIndex = indexat;
                return indexat;
            }
        }

        /// <summary>
        /// depreciated
        /// </summary>
        /// <param name="AScan"></param>
        /// <param name="Gate"></param>
        /// <param name="GateIndex"></param>
        /// <returns></returns>
        public int FindMaxValueInBuffer(ref Byte[] AScan, ref CommonEnums.Gate Gate, int GateIndex)
        {
            // Window comes from the gate X coordinates, with reversed or negative bounds corrected
            // and the end clipped to the signal. A first pass finds the window maximum, then a
            // backward scan from end - 2 groups consecutive qualifying samples into runs and
            // records each run's highest index in maxPositions.
            int start = 0;
            int end = (int)Gate.GateCoordinates[1].X;
            double threshold = (255 - Gate.GateCoordinates[0].Y) / AScan_Strech_Multiplier;
            start = (int)Gate.GateCoordinates[0].X;

            int dataLength = 1;

            max = 0;
            maxIndex = -1;

            if (end != start)
            {
                dataLength = Math.Abs(end - start);
                if (MaxGateLength < dataLength)
                {
                    MaxGateLength = dataLength;
                }
                dataPositions = new int[dataLength];
                // Replaces this gate's row, so maxPositions must already have a row for GateIndex.
                maxPositions[GateIndex] = new int[dataLength];
            }

            if (AScan == null)
            {
                return 0;
            }
            if (start >= AScan.Length)
            {
                return 0;
            }
            if (end >= AScan.Length)
            {
                end = AScan.Length - 1;
            }
            if (start > end)
            {
                temp = end;
                end = start;
                start = temp;
            }
            if (start < 0)
            {
                start = 0;
            }
            if (end >= AScan.Length)
            {
                end = AScan.Length - 1;
            }


            double Val = 0;
            if (dataLength > 0)
            {
                for (bufferLoop = start; bufferLoop < end; bufferLoop++)
                {
                    if ((AScan[bufferLoop] >= max) && (bufferLoop >= start) && (bufferLoop <= end))
                    {
                        max = AScan[bufferLoop];
                    }
                }
            }
            else
            {
                return 0;
            }
            int pks = 0;
            dataRunCount = 0;
            // Threshold equals the a percentage of the maximum value in the buffer minutes threhold value from the top of the gate
            minimumPeakThreshold = max - max * (Gate.DynamicPeakSelection / 100.0);

            if (dataLength > 0)
            {
                tmpArr = new int[Common.DPSPeakTroughCheck];
                for (bufferLoop = end - 2; bufferLoop > start; bufferLoop--)
                {
                    Val = Convert.ToSingle(AScan[bufferLoop]);
                    if (Val >= threshold)
                    {
                        maxVal = 0;
                        maxVal = AScan[bufferLoop + 1];

                        // A sample qualifies when it clears both thresholds and is not lower than
                        // the sample after it, i.e. it sits on a peak or its falling side.
                        if (Val >= minimumPeakThreshold && Val >= Convert.ToSingle(maxVal))
                        {
                            dataPositions[dataRunCount] = bufferLoop; // this stores the index
                            dataRunCount++;
                        }
                    }

                    // A run closes at the first scanned index that was not added, and its highest
                    // sample becomes a peak; e.g. values 3, 8, 6, 2 at indices 20 to 23 with
                    // threshold 4: 22 and 21 join, 20 closes the run, and 21 (value 8) is
                    // recorded.
                    if (dataRunCount != 0 && bufferLoop != dataPositions[dataRunCount - 1])
                    {
                        maxInRun = AScan[dataPositions[dataRunCount - 1]];
                        maxloopInRun = 0;
                        for (maxloop = dataRunCount - 1; maxloop >= 0; maxloop--)
                        {
                            if (AScan[dataPositions[maxloop]] >= maxInRun)
                            {
                                maxInRun = AScan[dataPositions[maxloop]];
                                maxIndex = dataPositions[maxloop];
                                maxloopInRun = maxloop;
                            }
                        }
                        // comes out of loop at maximum value
                        maxPositions[GateIndex][pks] = dataPositions[maxloopInRun]; // stores index of peaks
                        pks++;
                        dataRunCount = 0;
                    }
                }
            }
            else
            {
                return 0;
            }

            try
            {
                // maxIndex is the peak of the last run closed, which is the one nearest the window
                // start because the scan runs backwards; it is appended after the run peaks in
                // MaxPositionBuffer.
                if (pks > 0)
                {
                    if (MaxPositionBuffer != null)
                    {
                        MaxPositionBuffer[GateIndex] = new int[pks + 1];
                        Array.ConstrainedCopy(maxPositions[GateIndex], 0, MaxPositionBuffer[GateIndex], 0, pks);
                        MaxPositionBuffer[GateIndex][pks] = maxIndex;
                    }

                    return maxIndex;
                }
                else
                {
                    // No run closed: a single zero slot is stored and 0 returned.
                    MaxPositionBuffer[GateIndex] = new int[1];
                    return 0;
                }
            }
            catch (Exception)
            {
            }
            return maxIndex;
        }

        /// <summary>
        /// Largest element but never below 0: an empty array or all-negative values give 0.
        /// </summary>
        public int GetMaxFromArray(int[] data)
        {
            int max = 0;
            foreach (int v in data)
            {
                if (v > max)
                {
                    max = v;
                }
            }
            return max;
        }

        /// <summary>
        /// Degenerate windows behave as in checkGatePeakOnly. A crossing found before
        /// UT.UT.flankErrorFactor triggers repeated searches, stopping once the index reaches that
        /// value or after six repeats; the last result is returned either way.
        /// </summary>
        public int checkGateFlankOnly(ref Byte[] Ascan, ref CommonEnums.Gate Gate, int GateIndex)
        {
            if (Gate.GateCoordinates[1].X == 0 || (Gate.GateCoordinates[0].X == Gate.GateCoordinates[1].X))
            {
                checkGateCoordinates(ref Gate);
                return (int)Gate.GateCoordinates[1].X;
            }
            int indexat = FindFIRSTValueInBuffer(ref Ascan, ref Gate, GateIndex);
            int count = 0;

            if (indexat < UT.UT.flankErrorFactor)
            {
                while (indexat < UT.UT.flankErrorFactor)
                {
                    indexat = FindFIRSTValueInBuffer(ref Ascan, ref Gate, GateIndex);
                    count++;
                    if (count > 5)
                    {
                        break;
                    }
                }
            }

            return indexat;
        }





        /// <summary>
        /// Returns the index of the FlankToSelect-th rising crossing of the threshold in the
        /// window, plus FlankOffset. A crossing counts only after a sample below the threshold, so
        /// a window that opens above it does not count its first samples. With threshold 50 and
        /// samples 60, 40, 45, 70, 30, 80, flank 1 is the 70 and flank 2 the 80. With fewer
        /// crossings than requested the last one found is used; with none the result is -1.
        /// </summary>
        public int FindFIRSTValueInBuffer(ref Byte[] AScan, ref CommonEnums.Gate Gate, int GateIndex)
        {
            int start = 0;
            int end = (int)Gate.GateCoordinates[1].X;
            float threshold = (255 - Gate.GateCoordinates[0].Y) / AScan_Strech_Multiplier;
            start = (int)Gate.GateCoordinates[0].X;

            int FlankToSelect = Gate.FlankToSelect;
            Boolean calc_1stVal = true;
            int dataLength = 1;

            max = 0;
            maxIndex = -1;

            if (end != start)
            {
                dataLength = Math.Abs(end - start);
                if (MaxGateLength < dataLength)
                {
                    MaxGateLength = dataLength;
                }
            }

            if (AScan == null)
            {
                return 0;
            }
            if (start >= AScan.Length)
            {
                return 0;
            }

            // Without position arrays the search is skipped and -1 returned, since maxIndex was
            // just reset.
            if (maxPositions == null)
            {
                return maxIndex;
            }

            if (maxPositions[GateIndex] == null)
            {
                maxPositions[GateIndex] = new int[dataLength];
            }

            if (maxPositions[GateIndex].Length != dataLength)
            {
                maxPositions[GateIndex] = new int[dataLength];
            }

            if (end >= AScan.Length)
            {
                end = AScan.Length - 1;
            }
            if (start > end)
            {
                temp = end;
                end = start;
                start = temp;
            }
            if (start < 0)
            {
                start = 0;
            }
            if (end >= AScan.Length)
            {
                end = AScan.Length - 1;
            }

            int flankValuesTotal = 0;
            Boolean isSet = false;
            // The end index is included here, unlike in the peak searches.
            for (bufferLoop = start; bufferLoop <= end; bufferLoop++)
            {
                try
                {
                    if (AScan[bufferLoop] >= threshold)
                    {
                        if (isSet)
                        {

                            max = AScan[bufferLoop];
                            maxIndex = bufferLoop;

                            flankValuesTotal++;
                        }
                        isSet = false;
                        if (flankValuesTotal >= FlankToSelect)
                        {
                            break;
                        }

                    }
                    else
                    {
                        isSet = true;
                    }
                }
                catch (Exception)
                {
                    // Any exception during the scan returns the window midpoint, e.g. a window of
                    // 100 to 200 gives 150.
                    return ((end - start) / 2) + start;
                }
            }

            // FlankOffset shifts only a found crossing; -1 is returned unshifted.
            if (calc_1stVal && maxIndex >= start)
            {
                maxIndex += Gate.FlankOffset;
            }

            if (dataLength > 0)
            {
                if (maxPositions[GateIndex] == null)
                {
                    maxPositions[GateIndex] = new int[1];
                }
                // Slot 0 holds the flank; the rest of the row keeps whatever it held, and the
                // whole row is copied to MaxPositionBuffer.
                maxPositions[GateIndex][0] = maxIndex;
                try
                {
                    if (MaxPositionBuffer != null)
                    {
                        int toCopy = maxPositions[GateIndex].Length;
                        MaxPositionBuffer[GateIndex] = new int[toCopy];
                        Array.ConstrainedCopy(maxPositions[GateIndex], 0, MaxPositionBuffer[GateIndex], 0, toCopy);
                    }


                    return maxIndex;
                }
                catch (Exception)
                {
                }
            }
            return maxIndex;
        }


        /// <summary>
        /// Same degenerate-window rule as the other checks; unlike checkGatePeakOnly it leaves
        /// MeasureIndex untouched.
        /// </summary>
        public int checkGateAmplitudeOnly(ref Byte[] AScan, ref CommonEnums.Gate Gate, int GateIndex, Boolean UseDynamicPeakSelection)
        {
            int indexat = 0;
            if (Gate.GateCoordinates[1].X == 0 || (Gate.GateCoordinates[0].X == Gate.GateCoordinates[1].X))
            {
                checkGateCoordinates(ref Gate);
                return (int)Gate.GateCoordinates[1].X;
            }

            indexat = FindMaxAmplitudeInBuffer_Thresholded(ref AScan, ref Gate, GateIndex, UseDynamicPeakSelection);
            return indexat;
        }



        /// <summary>
        /// First pass finds the largest sample at or above the threshold and records it in
        /// Common.MaximumValueInGate2. The second pass scans backwards from end -
        /// Common.DPSPeakTroughCheck and treats each sample that clears the peak threshold and is
        /// not below its right neighbour as its own peak, so maxIndex ends as the qualifying sample
        /// nearest the window start. Any exception returns 0.
        /// </summary>
        public int FindMaxAmplitudeInBuffer_Thresholded(ref Byte[] AScan, ref CommonEnums.Gate Gate, int GateIndex, Boolean UseDynamicPeakSelection)
        {
            int start = 0;
            int end = (int)Gate.GateCoordinates[1].X;
            float threshold = (255 - (int)Gate.GateCoordinates[0].Y) / AScan_Strech_Multiplier;
            start = (int)Gate.GateCoordinates[0].X;
            try
            {
                max = 0;
                maxIndex = -1;
                int dataLength = 0;
                Common.MaximumValueInGate2 = 0;
                if (end != start)
                {

                    dataLength = Math.Abs(end - start);
                    dataPositions = new int[dataLength];
                    // If the outer array is missing or has no more than GateIndex + 1 rows, it is
                    // replaced with exactly GateIndex + 1 rows, which discards rows held for other
                    // gates.
                    if (maxPositions == null)
                    {
                        maxPositions = new int[GateIndex + 1][];
                        maxPositions[GateIndex] = new int[dataLength];
                    }
                    else if (maxPositions.Length <= GateIndex + 1)
                    {
                        maxPositions = new int[GateIndex + 1][];
                        maxPositions[GateIndex] = new int[dataLength];
                    }
                    else
                    {
                        maxPositions[GateIndex] = new int[dataLength];
                    }
                }

                if (AScan == null)
                {
                    return 0;
                }
                if (start >= AScan.Length)
                {
                    return 0;
                }

                if (end >= AScan.Length)
                {
                    end = AScan.Length - 1;
                }
                if (start > end)
                {
                    temp = end;
                    end = start;
                    start = temp;
                }
                if (start < 0)
                {
                    start = 0;
                }
                if (end >= AScan.Length)
                {
                    end = AScan.Length - 1;
                }


                float Val = 0;
                int pks = 0;

                if (dataLength > 0)
                {
                    maxIndex = 0;
                    int BufferTotal = 0;
                    pks = 0;
                    int intVal = 0;

                    // End index excluded; only samples at or above the threshold and strictly
                    // larger than the current max move it, so ties keep the earliest index.
                    for (bufferLoop = start; bufferLoop < end; bufferLoop++)
                    {
                        BufferTotal += AScan[bufferLoop];
                        //max locating
                        intVal = System.Convert.ToInt32(AScan[bufferLoop]);
                        if ((intVal >= threshold) && (intVal > max))
                        {
                            if ((bufferLoop >= start) && (bufferLoop <= end))
                            {
                                max = intVal;
                                Common.MaximumValueInGate2 = max;
                                maxIndex = bufferLoop;
                                maxPositions[GateIndex][0] = bufferLoop; // this is the index
                            }

                        }
                    }
                    // Hysteresis on the amplitude: a max strictly within 1 of PreviousGateIndex is
                    // replaced by the stored value, otherwise the stored value becomes the new
                    // max; PreviousGateIndex lives on the gate, so it carries over between calls.
                    if (max < Gate.PreviousGateIndex + 1 && max > Gate.PreviousGateIndex - 1)
                    {
                        max = (int)Gate.PreviousGateIndex;
                    }
                    else
                    {
                        Gate.PreviousGateIndex = max;
                    }


                    pks = 0;
                    dataRunCount = 0;
                    // Threshold equals the a percentage of the maximum value in the buffer minutes threhold value from the top of the gate
                    if (UseDynamicPeakSelection == true)
                    {
                        minimumPeakThreshold = max - (max * ((float)Gate.DynamicPeakSelection / 100f));
                        if (minimumPeakThreshold >= (max - 2))
                        {
                            minimumPeakThreshold = max - 2;
                        }
                    }
                    else
                    {
                        minimumPeakThreshold = max;
                    }

                    // The peak threshold never drops below the gate threshold.
                    if (minimumPeakThreshold <= threshold)
                    {
                        minimumPeakThreshold = threshold;
                    }
                    if (dataLength > 0)
                    {
                        int maxVal = 0;
                        // Skips the last Common.DPSPeakTroughCheck samples and the start index.
                        for (bufferLoop = end - Common.DPSPeakTroughCheck; bufferLoop > start; bufferLoop--)
                        {
                            Val = Convert.ToSingle(AScan[bufferLoop]);
                            if (Val >= threshold)
                            {

                                maxVal = AScan[bufferLoop + 1];

                                if (Val >= minimumPeakThreshold && Val >= System.Convert.ToSingle(maxVal))
                                {
                                    dataPositions[dataRunCount] = bufferLoop; // this stores the index
                                    dataRunCount++;
                                }
                                // The run is closed right after each addition, so every qualifying
                                // sample becomes its own entry in maxPositions. With a peak
                                // threshold of 98 and samples 99, 98, 100, 50 at 30 to 33: 32
                                // qualifies, 31 fails against 100, 30 qualifies, so 30 is
                                // returned.
                                if (dataRunCount != 0)
                                {
                                    maxInRun = AScan[dataPositions[dataRunCount - 1]];
                                    maxloopInRun = 0;
                                    for (maxloop = dataRunCount - 1; maxloop >= 0; maxloop--)
                                    {
                                        if (AScan[dataPositions[maxloop]] >= maxInRun)
                                        {
                                            maxInRun = AScan[dataPositions[maxloop]];
                                            maxIndex = dataPositions[maxloop];
                                            maxloopInRun = maxloop;
                                        }
                                    }
                                    // comes out of loop at maximum value
                                    maxPositions[GateIndex][pks] = dataPositions[maxloopInRun]; // stores index of peaks
                                    pks++;
                                    dataRunCount = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        return 0;
                    }
                    try
                    {
                        // Peaks found: return the one nearest the start and copy the peaks plus
                        // maxIndex to MaxPositionBuffer.
                        if (pks > 0)
                        {
                            if (MaxPositionBuffer != null)
                            {
                                MaxPositionBuffer[GateIndex] = new int[pks + 1];
                                Array.ConstrainedCopy(maxPositions[GateIndex], 0, MaxPositionBuffer[GateIndex], 0, pks);
                                MaxPositionBuffer[GateIndex][pks] = maxIndex;
                            }
                            return maxIndex;
                        }
                        else
                        {
                            // No qualifying sample: maxIndex still holds the first-pass maximum
                            // position (0 if nothing passed the threshold), which is stored as the
                            // only MaxPositionBuffer entry and returned.
                            pks = 0;
                            maxPositions[GateIndex][pks] = dataPositions[pks];
                            if (MaxPositionBuffer == null)
                            {
                                MaxPositionBuffer = new int[maxPositions.Length][];
                            }
                            MaxPositionBuffer[GateIndex] = new int[pks + 1];
                            Array.ConstrainedCopy(maxPositions[GateIndex], 0, MaxPositionBuffer[GateIndex], 0, pks);
                            MaxPositionBuffer[GateIndex][pks] = maxIndex;

                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while storing clears this gate's buffer to one zero slot and
                        // returns 0.
                        MaxPositionBuffer[GateIndex] = new int[1];
                        return 0;
                    }
                    return maxIndex;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// The window end X truncated toward zero, with no signal lookup.
        /// </summary>
        public int checkGateStaticOnly(ref CommonEnums.Gate Gate)
        {
            return (int)Gate.GateCoordinates[1].X;
        }

        #endregion
        
        #endregion

    }
}
