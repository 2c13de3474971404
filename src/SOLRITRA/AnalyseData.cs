/*
 * Turns each raw capture into a processed A-scan byte trace, measures the gates on it and stores
 * the gate readings in C-scan layers. applyAllSettings has to run first: it sizes and pins the
 * analysis, output and C-scan buffers, builds the FIR filters and rewinds the capture read
 * pointer. Analyse then drains the pending captures from the capture ring. For each capture it
 * calls FormatCaptureBuffer, which resamples the bytes into the interleaved analysis buffer, and
 * then ProcessAScanSignal. That method runs ProcessAScanSignal_Get (rectify, filter, envelope,
 * smooth), the gate calculation and WriteCScanDataToBuffer. The gate search methods read the
 * static outputBuffer, which holds the trace left by the last processing pass. Many methods
 * overwrite shared static buffers and instance scratch fields such as x_loop and outputBufferTemp,
 * and applyAllSettings and Analyse coordinate through one lock and the Pause_Analyse and
 * AnalysisInProgress flags.
 */
using MathNet.SignalProcessing.Filter.FIR;
using System;
using UT400;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SOLRITRA;
using TALTEREX;
using System.IO;
using System.Runtime.Serialization;

namespace SOLRITRA
{
    /// <summary>
    /// Static members are shared by every instance: the C-scan layers, the analysis and output
    /// buffers, and their pinned pointers. Instance fields hold the file streams, the filters and
    /// the scratch values of one processing chain. Processing leaves its result in the static
    /// outputBuffer, which the gate search methods of any instance then read.
    /// </summary>
    public class AnalyseData
    {
        /// <summary>
        /// Guards the raw, filtered and low-pass C-scan properties below. The lock covers only
        /// reading or replacing the outer array reference; callers write into the float layers
        /// through the returned reference after the lock is released.
        /// </summary>
        static private object locker_CScanBuffer = new object();
        /// <summary>
        /// Guards only cScanBufferTMP, the parking place for the previous layer set while
        /// applyAllSettings carries layers over.
        /// </summary>
        static private object locker_CScanBufferTemp = new object();
        /// <summary>
        /// Held by applyAllSettings while it rebuilds buffers and by Analyse for its whole drain
        /// loop, so a settings change and a batch of captures never run over each other.
        /// </summary>
        static private object locker_Analysis_Buffer_Pointers = new object();
        public static int NoOfCompletedAnalysis = 0;
        public static bool CompletedHorizontalScan = false;
        /// <summary>
        /// Point into layer CurrentCScanLayer_2D of cScanBuffer, which cScanBufferHandle keeps
        /// pinned. applyAllSettings sets both to the first cell when it resets the C-scan buffers.
        /// They stay valid only while that pin is held.
        /// </summary>
        public static unsafe float* cScanBufferPtrHead = null;
        public static unsafe float* cScanBufferPtrGetData = null;
        public static unsafe float* cScanBufferPtr = null;
        /// <summary>
        /// analysisBufferPtr walks the pinned analysisBuffer while FormatCaptureBuffer fills it,
        /// and it is reset to analysisBufferPtrHead at the start of each fill and each read.
        /// analysisBufferPtrHead stays on element 0 until applyAllSettings pins a new array.
        /// </summary>
        public static unsafe double* analysisBufferPtr = null;
        public static unsafe double* analysisBufferPtrHead = null;
        /// <summary>
        /// These handles keep analysisBuffer and the current C-scan layer pinned, so the raw
        /// pointers above stay valid. Each handle is freed before a new array is pinned; an old
        /// handle left allocated would keep its array fixed in memory.
        /// </summary>
        private static GCHandle analysisBufferHandle;
        private static GCHandle cScanBufferHandle;
        static private object locker_drawBuffer = new object();
        /// <summary>
        /// Sized to UT.UT.Resolution_Display by applyAllSettings, and resized by
        /// ProcessAScanSignal_Get when that resolution changes. It holds the processed trace of the
        /// last pass and is the array every gate search scans. The smoothing steps replace it with
        /// the new arrays they return.
        /// </summary>
        public static byte[] outputBuffer;
        /// <summary>
        /// Signed copy of the trace fed to the MathNet filter. For raw bytes 0 to 255 it runs from
        /// −127 to 128, so a raw 127 becomes 0.
        /// </summary>
        public static double[] outputBuffer_double;
        /// <summary>
        /// Holds (value, 0) pairs written by FormatCaptureBuffer. Sample i sits at element 2 × i,
        /// and the readers in the double rectifiers take only those even elements.
        /// </summary>
        public static double[] analysisBuffer;
        /// <summary>
        /// applyAllSettings allocates Resolution bytes here. Analyse declares a local array of the
        /// same name and fills that one instead.
        /// </summary>
        public static byte[] buffer;
        /// <summary>
        /// Set to Common.CScanWidth whenever applyAllSettings resets the C-scan buffers.
        /// </summary>
        public static int CScanStride = 0;
        /// <summary>
        /// Jagged C-scan layers with one float array per gate after the first: layer i receives
        /// GateList[i + 1].CurrentMeasurment. Each layer holds CScanSize cells stored row after
        /// row.
        /// </summary>
        private static float[][] CScanBuffer;
        /// <summary>
        /// The filtered and low-pass companions have the same layer count and size.
        /// applyAllSettings can point them at the very arrays of cScanBuffer, and a write to one
        /// set then shows in all of them.
        /// </summary>
        private static float[][] CScanBufferFiltered;
        private static float[][] CScanBufferFilteredLowPass;
        private static float[][] CScanBufferTMP;
        /// <summary>
        /// Snapshot of the processed trace, cloned in ProcessAScanSignal only when UT.UT.CopyBuffer
        /// is set.
        /// </summary>
        public static byte[] DrawBuffer;
        /// <summary>
        /// For each gate, the peak indices found in the last search followed by the chosen index in
        /// the final slot. For example, runs peaking at 180 and then 120 give [180, 120, 120].
        /// </summary>
        private static int[][] MaxPositionBuffer;
        /// <summary>
        /// Copy of MaxPositionBuffer taken for drawing when CopyBuffer is set. Array.Clone copies
        /// only the outer array, so the inner arrays are shared with the source. It starts as a
        /// single null entry.
        /// </summary>
        static public int[][] MaxPositionData = new int[1][];
        static private object locker_gateBuffer = new object();
        public byte[] GateBuffer;
        /// <summary>
        /// Number of raw bytes pooled into one analysis sample by FormatCaptureBuffer. Each call
        /// sets it again, so the starting 100 never reaches a computation.
        /// </summary>
        int windowSize = 100;
        private object lockAnalyseAScanSignal = new object();
        public object lockProcessAScanSignal = new object();
        public bool ScanCaptureComplete = false;
        /// <summary>
        /// SetupFilter recomputes ProbeFrequency and SamplingRate from the probe table and the
        /// sampling setting. SamplingRateADC is never recomputed, and ApplyEnvelopeFilter uses it
        /// to count samples per probe period.
        /// </summary>
        float ProbeFrequency = 5 * 1000 * 1000;
        int SamplingRate = 50 * 1000 * 1000;
        int SamplingRateADC = 50 * 1000 * 1000;
        private object lockGet_ProcessAScanSignal = new object();
        UT400.Rectifier RectFilter = new UT400.Rectifier();
        public float AScan_Strech_Multiplier_Process_A_Scan = 2f;
        /// <summary>
        /// Output index and raw read position of FormatCaptureBuffer. They are static, so they are
        /// shared with every instance and reset at the start of each fill.
        /// </summary>
        private static int dataCount = 0;
        private static float dataCountFloat = 0;
        static private object syncLock = new Object();
        /// <summary>
        /// Midpoint that customRectifierUnsafe_OLD rectifies around. Byte values at or above it
        /// count as the positive half.
        /// </summary>
        public static int average = 128;
        public delegate void ApplySettingsHandler();
        public ApplySettingsHandler ApplySettings;
        /// <summary>
        /// Used to time the steps of applyAllSettings. Elapsed seconds are (CPU_Cycle2 −
        /// CPU_Cycle1) / CPU_Frequency; for example, 25,000 ticks at 10,000,000 ticks per second is
        /// 0.0025 s.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern short QueryPerformanceCounter(ref long cycles);
        [DllImport("kernel32.dll")]
        static extern short QueryPerformanceFrequency(ref long cycles);
        /// <summary>
        /// Loop counter kept as a field and shared by ClearAllData and applyAllSettings.
        /// </summary>
        int CscanBufferLayerLoop = 0;
        long CPU_Frequency = 0;
        long CPU_Cycle1 = 0;
        long CPU_Cycle2 = 0;
        double CPU_Time_Calculation = 0;
        /// <summary>
        /// Scratch values of FormatCaptureBuffer, held as fields. Each call overwrites them, so
        /// they carry nothing from one call to the next.
        /// </summary>
        float increment;
        float x_loop_float;
        double maxWindowDoubleTemp;
        int analysisWindowLoop;
        /// <summary>
        /// Reads and replaces the reference under locker_CScanBuffer. The getter hands out the live
        /// array, not a copy.
        /// </summary>
        public static float[][] cScanBuffer
        {
            get
            {
                lock (locker_CScanBuffer)
                {
                    return CScanBuffer;
                }
            }
            set
            {
                lock (locker_CScanBuffer)
                {
                    CScanBuffer = value;
                }
            }
        }

        /// <summary>
        /// Uses the same lock as cScanBuffer, so swapping any one of the three layer sets waits for
        /// a swap of another.
        /// </summary>
        public static float[][] cScanBufferFiltered
        {
            get
            {
                lock (locker_CScanBuffer)
                {
                    return CScanBufferFiltered;
                }
            }
            set

            {
                lock (locker_CScanBuffer)
                {
                    CScanBufferFiltered = value;
                }
            }
        }

        /// <summary>
        /// Backed by the field CScanBufferFilteredLowPass and guarded by the same lock as the raw
        /// and filtered sets.
        /// </summary>
        public static float[][] cScanBufferFilteredTemp
        {
            get
            {
                lock (locker_CScanBuffer)
                {
                    return CScanBufferFilteredLowPass;
                }
            }
            set

            {
                lock (locker_CScanBuffer)
                {
                    CScanBufferFilteredLowPass = value;
                }
            }
        }

        /// <summary>
        /// Has a lock of its own, so it can be read or set while another thread holds
        /// locker_CScanBuffer.
        /// </summary>
        public static float[][] cScanBufferTMP
        {
            get
            {
                lock (locker_CScanBufferTemp)
                {
                    return CScanBufferTMP;
                }
            }
            set

            {
                lock (locker_CScanBufferTemp)
                {
                    CScanBufferTMP = value;
                }
            }
        }

        /// <summary>
        /// Reallocates every C-scan layer as zeros at the current size. Width and length are
        /// divided by steps rounded by CheckRemainder and cut to whole cells, with 1 as the floor.
        /// For example, width 200 with step 2 gives 100 columns, and length 50 with step 1 gives 50
        /// rows, so CScanSize becomes 5,000. Any exception ends the method silently, for example an
        /// empty GateList, which asks for a negative layer count.
        /// </summary>
        public void ClearAllData()
        {
            try
            {
                int TempWidth = (int)(Common.CScanWidth / CheckRemainder(Common.CScan_SaveEveryPosition));
                int TempLength = (int)(Common.CScanLength / CheckRemainder(Common.CScan_VerticalIncrement));

                if (TempLength <= 0)
                    TempLength = 1;

                if (TempWidth <= 0)
                    TempWidth = 1;

                // CScanSize is stored even when the gate check below returns early. It can then
                // differ from the lengths of the layers that are kept.
                Common.CScanSize = (TempWidth) * (TempLength);

                if (Common.GateList.Length > 100)
                    return;

                // One layer for each gate except the first, matching WriteCScanDataToBuffer, which
                // writes gate i + 1 into layer i. The check above caps the count at 99 layers.
                cScanBuffer = new float[Common.GateList.Length - 1][];
                cScanBufferFiltered = new float[Common.GateList.Length - 1][];
                cScanBufferFilteredTemp = new float[Common.GateList.Length - 1][];

                for (CscanBufferLayerLoop = 0; CscanBufferLayerLoop < (Common.GateList.Length - 1); CscanBufferLayerLoop++)
                {
                    cScanBuffer[CscanBufferLayerLoop] = new float[Common.CScanSize];
                    cScanBufferFiltered[CscanBufferLayerLoop] = new float[Common.CScanSize];
                    cScanBufferFilteredTemp[CscanBufferLayerLoop] = new float[Common.CScanSize];

                    if (CscanBufferLayerLoop > 100) // c-scan layers are limited to 99 max.
                    {
                        break;
                    }
                }
            }
            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Rounds a step to the nearest whole number, except on an exact half.
        /// Math.IEEERemainder(v, 1) is v minus the nearest integer, with ties going to even. So 2.3
        /// gives 0.3 and becomes 2, 2.7 gives −0.3 and becomes 3, and 2.5 gives 0.5 and stays 2.5.
        /// A step such as 0.3 becomes 0.
        /// </summary>
        private double CheckRemainder(float Value)
        {
            double ValueCheck = System.Math.IEEERemainder(Value, 1);
            if (System.Math.Abs(ValueCheck) < 0.5)
                Value -= (float)ValueCheck;

            return Value;

        }

        /// <summary>
        /// Pauses analysis and rebuilds the output and analysis buffers, plus the C-scan buffers
        /// when ResetCScanBuffers is true. It then recreates the filters, re-pins the buffers,
        /// rewinds the capture read pointer and restores the pause flag it found. Analyse and
        /// ProcessAScanSignal_Get depend on the arrays, pointers and filter it creates. Exceptions
        /// inside the lock are swallowed, so a failure can leave some buffers rebuilt and others
        /// not.
        /// </summary>
        public unsafe void applyAllSettings(bool ResetCScanBuffers)
        {
            // The caller's pause state is saved and put back at the end, so analysis that was
            // already paused stays paused.
            bool tempPause = true;

            tempPause = Common.Pause_Analyse;
            Common.Pause_Analyse = true;
            int timeToWait = 0;

            // Waits about 11 ms at most for a running analysis to finish; the rebuild below then
            // holds the analysis lock, so it also waits for a pass that is still running.
            while (Common.AnalysisInProgress)
            {
                System.Threading.Thread.Sleep(1);
                if (timeToWait > 10)
                    break;
                timeToWait++;
            }
            string debugString = "";

            // Cycle1 marks the start. Each later reading of Cycle2 gives the seconds since then,
            // which go into debugString and the debug log.
            QueryPerformanceFrequency(ref CPU_Frequency);
            QueryPerformanceCounter(ref CPU_Cycle1);
            QueryPerformanceCounter(ref CPU_Cycle2);

            lock (locker_Analysis_Buffer_Pointers)
            try
            {
                // This still points at the old pinned array. The new array is pinned and the
                // pointer set again near the end of the method.
                analysisBufferPtr = analysisBufferPtrHead;
                dataCountFloat = 0;
                dataCount = 0;

                // Only on a reset do the layers change size, the scan direction return to
                // left-to-right and the zero positions clear. Without a reset only the A-scan
                // buffers below are rebuilt.
                if (ResetCScanBuffers)
                {
                    Common.Direction_CscanBuffer = Common.ScanDirection.LeftToRight;
                    int TempWidth = (int)(Common.CScanWidth / CheckRemainder(Common.CScan_SaveEveryPosition));
                    int TempLength = (int)(Common.CScanLength / CheckRemainder(Common.CScan_VerticalIncrement));


                    if (TempLength <= 0)
                        TempLength = 1;

                    if (TempWidth <= 0)
                        TempWidth = 1;

                    Common.CScanSize = (TempWidth) * (TempLength);

                    if (cScanBuffer != null)
                    {
                        debugString += "1" + Common.CrLf;
                        if (Common.GateList != null)
                        {
                            // Layers are rebuilt when there are more gates than layers, which is
                            // the usual case of one layer per gate beyond the first, such as 4
                            // gates and 3 layers. With 3 gates and 3 layers the test fails and the
                            // layers are kept as they are, even if CScanSize changed.
                            if (Common.GateList.Length > cScanBuffer.Length)
                            {
                                if (cScanBuffer != null)
                                {
                                    // The old set is parked in cScanBufferTMP so its layers can be
                                    // carried into the new set by index.
                                    cScanBufferTMP = cScanBuffer;

                                    cScanBuffer = new float[Common.GateList.Length - 1][];
                                    cScanBufferFiltered = new float[Common.GateList.Length - 1][];
                                    cScanBufferFilteredTemp = new float[Common.GateList.Length - 1][];

                                    QueryPerformanceCounter(ref CPU_Cycle2);
                                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
                                    debugString += "1.1" + CPU_Time_Calculation.ToString() + Common.CrLf ;

                                    for (CscanBufferLayerLoop = 0; CscanBufferLayerLoop < (Common.GateList.Length - 1); CscanBufferLayerLoop++)
                                    {
                                        if (CscanBufferLayerLoop < cScanBufferTMP.Length)
                                        {
                                            if (cScanBufferTMP[CscanBufferLayerLoop] != null)
                                            {
                                                // On a new scan the raw layer starts from zeros. The
                                                // filtered and low-pass entries both take the old
                                                // raw array, so those two share one array.
                                                if (Common.NewScan)
                                                {
                                                    cScanBuffer[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                                    cScanBufferFiltered[CscanBufferLayerLoop] = cScanBufferTMP[CscanBufferLayerLoop];
                                                    cScanBufferFilteredTemp[CscanBufferLayerLoop] = cScanBufferTMP[CscanBufferLayerLoop];
                                                    QueryPerformanceCounter(ref CPU_Cycle2);
                                                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;

                                                    Program.LogDebugLine(@"1.2 : " + CPU_Time_Calculation.ToString());

                                                    debugString += "1.2" + Common.CrLf;
                                                }
                                                else if (cScanBufferTMP[CscanBufferLayerLoop].Length != Common.CScanSize)
                                                {
                                                    // An old layer whose length no longer matches
                                                    // CScanSize cannot be reused, so all three sets get
                                                    // zeroed layers of the new size.
                                                    cScanBuffer[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                                    cScanBufferFiltered[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                                    cScanBufferFilteredTemp[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                                    QueryPerformanceCounter(ref CPU_Cycle2);
                                                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
                                                    Program.LogDebugLine(@"1.3 : " + CPU_Time_Calculation.ToString());
                                                    debugString += "1.3" + Common.CrLf;
                                                }
                                                else
                                                {
                                                    // Same size and not a new scan: all three sets point
                                                    // at the one old array and keep its data, so a write
                                                    // through any set shows in the others.
                                                    cScanBuffer[CscanBufferLayerLoop] = cScanBufferTMP[CscanBufferLayerLoop];
                                                    cScanBufferFiltered[CscanBufferLayerLoop] = cScanBufferTMP[CscanBufferLayerLoop];
                                                    cScanBufferFilteredTemp[CscanBufferLayerLoop] = cScanBufferTMP[CscanBufferLayerLoop];
                                                    QueryPerformanceCounter(ref CPU_Cycle2);
                                                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
                                                    Program.LogDebugLine(@"1.4 : " + CPU_Time_Calculation.ToString());
                                                    debugString += "1.4" + Common.CrLf;
                                                }
                                            }
                                            else
                                            {
                                                // An old slot that was null gets fresh zeroed layers
                                                // in all three sets.
                                                cScanBuffer[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                                cScanBufferFiltered[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                                cScanBufferFilteredTemp[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                                QueryPerformanceCounter(ref CPU_Cycle2);
                                                CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
                                                Program.LogDebugLine(@"1.5 : " + CPU_Time_Calculation.ToString());
                                                debugString += "1.5" + Common.CrLf;
                                            }
                                        }
                                        else
                                        {
                                            // Layers beyond the old count, for gates added since,
                                            // start as zeros.
                                            cScanBuffer[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                            cScanBufferFiltered[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                            cScanBufferFilteredTemp[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                            debugString += "1.6" + Common.CrLf;
                                        }

                                        QueryPerformanceCounter(ref CPU_Cycle2);
                                        CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
                                        debugString += "1.9 " + CPU_Time_Calculation.ToString() + Common.CrLf;
                                    }
                                }

                            }
                        }
                        else
                        {
                            // Without a gate list a single raw and a single filtered layer are
                            // made. cScanBufferFilteredTemp keeps whatever it held.
                            cScanBuffer = new float[1][];
                            cScanBuffer[0] = new float[Common.CScanSize];

                            cScanBufferFiltered = new float[1][];
                            cScanBufferFiltered[0] = new float[Common.CScanSize];
                            Common.CurrentCScanLayer_2D = 0;
                        }
                    }
                    else
                    {
                        debugString += "2" + Common.CrLf;
                        if (Common.GateList != null)
                        {
                            // No layers existed yet, so each gate beyond the first gets a zeroed
                            // layer, and the displayed layer goes back to 0.
                            cScanBuffer = new float[Common.GateList.Length - 1][];
                            cScanBufferFiltered = new float[Common.GateList.Length - 1][];
                            cScanBufferFilteredTemp = new float[Common.GateList.Length - 1][];

                            for (CscanBufferLayerLoop = 0; CscanBufferLayerLoop < (Common.GateList.Length - 1); CscanBufferLayerLoop++)
                            {
                                cScanBuffer[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                cScanBufferFiltered[CscanBufferLayerLoop] = new float[Common.CScanSize];
                                cScanBufferFilteredTemp[CscanBufferLayerLoop] = new float[Common.CScanSize];
                            }

                            Common.CurrentCScanLayer_2D = 0;
                        }
                        else
                        {
                            // Neither gates nor layers exist, so each of the three sets gets one
                            // layer.
                            cScanBuffer = new float[1][];
                            cScanBuffer[0] = new float[Common.CScanSize];

                            cScanBufferFiltered = new float[1][];
                            cScanBufferFiltered[0] = new float[Common.CScanSize];

                            cScanBufferFilteredTemp = new float[1][];
                            cScanBufferFilteredTemp[0] = new float[Common.CScanSize];

                            Common.CurrentCScanLayer_2D = 0;
                        }
                    }
                    QueryPerformanceCounter(ref CPU_Cycle2);
                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
                    debugString += "b4 FillComboBoxLayerSelector" + CPU_Time_Calculation.ToString() + Common.CrLf;
                    QueryPerformanceCounter(ref CPU_Cycle2);
                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / (double)CPU_Frequency;
                    debugString += "b4 cScanBuffer " + CPU_Time_Calculation.ToString() + Common.CrLf;


                    CScanStride = Common.CScanWidth;
                    // The displayed layer is pinned only when its index lies inside the layer
                    // array and layer 0 exists. The previous pin is freed first.
                    if (Common.CurrentCScanLayer_2D < cScanBuffer.Length)
                    {
                        if (cScanBuffer[0] != null)
                        {
                            if (cScanBufferHandle.IsAllocated)
                                cScanBufferHandle.Free();
                            cScanBufferHandle = GCHandle.Alloc(cScanBuffer[Common.CurrentCScanLayer_2D], GCHandleType.Pinned);
                            cScanBufferPtr = (float*)cScanBufferHandle.AddrOfPinnedObject().ToPointer();
                            cScanBufferPtrHead = cScanBufferPtr;
                        }
                    }
                    // Both turn-around marks are cleared, so a new scan starts without a
                    // remembered row end.
                    Common.CScanBufferXPosZERO_Right = 0;
                    Common.CScanBufferXPosZERO_Left = 0;
                }

                // These are rebuilt on every call, reset or not. analysisBuffer holds
                // AnalysisBufferSize × Resolution doubles, and FormatCaptureBuffer writes up to
                // element 4 × Resolution − 1, so AnalysisBufferSize must be at least 4.
                buffer = new byte[(int)UT.UT.Resolution];
                analysisBuffer = new double[Common.AnalysisBufferSize * UT.UT.Resolution];
                outputBuffer = new byte[(int)UT.UT.Resolution_Display];
                outputBuffer_double = new double[(int)UT.UT.Resolution_Display];
                // SetupFilter runs after outputBuffer is allocated because the UT400 filter is
                // sized from outputBuffer.Length.
                SetupFilter();
                DrawBuffer = new byte[(int)UT.UT.Resolution];


                // The old analysis array is released before the new one is pinned, so only one
                // stays fixed in memory.
                if (analysisBufferHandle.IsAllocated)
                    analysisBufferHandle.Free();
                analysisBufferHandle = GCHandle.Alloc(analysisBuffer, GCHandleType.Pinned);
                analysisBufferPtr = (double*)analysisBufferHandle.AddrOfPinnedObject().ToPointer();
                analysisBufferPtrHead = analysisBufferPtr;

                // The read position goes back to the head of the analysis ring, so the next
                // capture Analyse reads comes from the start of the ring.
                UT.UT.CaptureBufferGetDataPtr = UT.UT.CaptureBufferPtrHead_Analysis;
            }
            catch (Exception exception)
            {

            }

            // This runs even after an exception, because the catch above swallows it.
            Common.Pause_Analyse = tempPause;

        }

        /// <summary>
        /// Opens the temporary A-scan file for reading and counts the whole records in it: 10,000
        /// bytes with a record length of 1,000 give 10, and a trailing partial record is not
        /// counted. The record length used is the value left by the last header read, because
        /// LoadAScanFromTempFile opens the stream before it reads the new header. A length of 0
        /// gives a count of 0. On failure the exception is swallowed and AScanStreamAquired keeps
        /// its previous value.
        /// </summary>
        void OpenAScanFileStream()
        {
            try
            {
                AScanStream = new FileStream(Common.SaveAScanData_TempFile, FileMode.Open, FileAccess.Read);
                AScanBinaryReader = new BinaryReader(AScanStream);
                if (SaveAScan_LengthOfBuffer != 0)
                {
                    cScanBufferLength = (int)(AScanBinaryReader.BaseStream.Length / (int)SaveAScan_LengthOfBuffer);
                }
                else
                {
                    cScanBufferLength = 0;
                }
                AScanStreamAquired = true;
            }
            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Does nothing until a stream has been opened at least once, and disposes the reader
        /// before closing the stream. AScanStreamAquired is never cleared, so later calls run the
        /// dispose and close again.
        /// </summary>
        public void CloseAScanFileStream()
        {
            if (AScanStreamAquired == false)
                return;

            try
            {
                if (AScanStream != null)
                {
                    AScanBinaryReader.Dispose();
                    AScanStream.Close();

                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// The reader wraps AScanStream. Both are replaced on each open.
        /// </summary>
        public System.IO.FileStream AScanStream = null;
        public System.IO.BinaryReader AScanBinaryReader;
        public System.IO.FileStream AScanStream_Gates = null;
        public System.IO.BinaryReader AScanBinaryReader_Gates;
        /// <summary>
        /// Header values from the temporary file: the version and the record length in bytes.
        /// SaveAScan_BufferPosition is the offset of the record to reload.
        /// </summary>
        int SaveAScan_Version;
        int SaveAScan_LengthOfBuffer = 0;
        long SaveAScan_BufferPosition = 0;
        bool AScanStreamAquired = false;
        private int cScanBufferLength = 0;

        /// <summary>
        /// Reloads the last raw capture that Analyse wrote into Common.tempAscanData. The file
        /// starts with three 32-bit integers: version, record length and display resolution. The
        /// length goes to the device settings and the resolution replaces UT.UT.Resolution_Display.
        /// Returns false only for an empty file or a negative record length. Every other path,
        /// including a missing file or an exception, returns true, with LoadedAScanDataUNAVAILABLE
        /// set wherever no data could be read.
        /// </summary>
        bool LoadAScanFromTempFile()
        {
            try
            {
                if (File.Exists(Common.SaveAScanData_TempFile))
                {
                    // If opening fails, the reads below throw and the catch marks the data as
                    // unavailable.
                    OpenAScanFileStream();

                    AScanBinaryReader.BaseStream.Seek(0, SeekOrigin.Begin);
                    if (AScanBinaryReader.BaseStream.Length == 0)
                        return false;

                    SaveAScan_Version = AScanBinaryReader.ReadInt32();
                    SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();


                    // A negative length marks the data as unavailable and returns before any
                    // device setting is changed.
                    if (SaveAScan_LengthOfBuffer < 0)
                    {
                        Common.LoadedAScanDataUNAVAILABLE = true;
                        return false;
                    }



                    CommonDevices.UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                    CommonDevices.UTDevice.applyBufferLength();

                    UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();
                    CommonDevices.UTDevice.setBufferSizeTEMP = (int)UT.UT.Resolution_Display;
                    // This is the stream position Analyse saw just before its last raw write, so
                    // it points at the start of the last record, not the first one.
                    SaveAScan_BufferPosition = LastAScanWritePosition;

                    if (SaveAScan_BufferPosition < AScanBinaryReader.BaseStream.Length)
                    {
                        AScanBinaryReader.BaseStream.Seek(SaveAScan_BufferPosition, SeekOrigin.Begin);
                        // Reads Resolution_Display bytes, the value just taken from the header.
                        // Two bytes or fewer count as no data, and so does a position at or past
                        // the end of the file.
                        Common.tempAscanData = AScanBinaryReader.ReadBytes((int)UT.UT.Resolution_Display);
                        if (Common.tempAscanData.Length <= 2)
                        {
                            Common.LoadedAScanDataUNAVAILABLE = true;
                        }
                    }
                    else
                    {
                        Common.LoadedAScanDataUNAVAILABLE = true;
                    }
                    // The finally block closes the stream again, which also covers the early
                    // returns above.
                    CloseAScanFileStream();
                }
                else
                {
                    Common.LoadedAScanDataUNAVAILABLE = true;
                }
                return true;
            }
            catch (Exception exc)
            {
                Common.LoadedAScanDataUNAVAILABLE = true;
                return true;
            }
            finally
            {
                CloseAScanFileStream();
            }
        }
        int TempCountByte = 0;
        long LastAScanWritePosition;
        /// <summary>
        /// Drains every capture counted as pending, NumberOfCaptures − NumberOfAnalysis, from the
        /// capture ring. Each capture's bytes are copied out and written raw when recording is on,
        /// then run through FormatCaptureBuffer and ProcessAScanSignal. The processed trace goes to
        /// AScanReprocessedWriter, and the counters are updated. AnalysisInProgress is set during
        /// the drain, and applyAllSettings polls it before rebuilding buffers.
        /// </summary>
        public unsafe void Analyse(ref BinaryWriter AScanWriter, ref BinaryWriter AScanReprocessedWriter)
        { 
            Common.AccumalatedCaptures = Common.NumberOfCaptures - Common.NumberOfAnalysis;

            Common.AccumalatedCapturesTemp = Common.AccumalatedCaptures;

            // In scan mode the method returns after a 1 ms sleep while nothing is pending or the
            // scan has not begun. Outside scan mode neither wait applies and no preamble is
            // written.
            if (Common.DoScan)
            {
                if (Common.AccumalatedCaptures == 0)
                {
                    System.Threading.Thread.Sleep(1);
                    return;
                }
                if (Common.BeginDoScan_Analyse == false)
                {
                    System.Threading.Thread.Sleep(1);
                    return;
                }

                // The preamble goes to both streams ahead of their first record. The flag is
                // cleared so it is written once per recording.
                if (Common.BeginDoScan_Analyse && Common.StartingToRecordScansFlag)
                {
                    ScanControl scanControl = new ScanControl();
                    scanControl.WriteAScanSaveStreamPreAmble(AScanWriter);
                    scanControl.WriteAScanSaveStreamPreAmble(AScanReprocessedWriter);


                    Common.StartingToRecordScansFlag = false;
                }
            }

            // A local array that hides the static buffer field. It is allocated once per call and
            // refilled for each capture, so Common.tempAscanData, which takes this reference,
            // holds the last capture after the loop.
            byte[] buffer = new byte[CommonDevices.UTDevice.setBufferSize];

            Common.AnalysisInProgress = true;
            // The lock spans the whole drain, so applyAllSettings cannot swap buffers or pointers
            // between two captures of one batch.
            lock (locker_Analysis_Buffer_Pointers)
            while (Common.AccumalatedCapturesTemp > 0)
            {
                dataCountFloat = 0;
                dataCount = 0;

                TempCountByte = 0;

                // Copies setBufferSize elements from the ring pointer, casting each to a byte. The
                // float counter steps by 1, so every index is read once.
                for (x_loop_float = 0; x_loop_float < CommonDevices.UTDevice.setBufferSize; x_loop_float += 1)
                {
                    buffer[TempCountByte] = (byte)UT.UT.CaptureBufferGetDataPtr[(int)x_loop_float];
                    TempCountByte++;
                }
                // The last capture is kept as captured: the gate and UT settings measure it again
                // once the capture has stopped (DrawAscan.AScanAnalysisAndUpdate).
                Common.tempAscanData = buffer;

                // The position before the write is kept so LoadAScanFromTempFile can seek to the
                // start of this record. The raw write needs scanning, capture and a begun scan all
                // to be set; the flush runs in every case.
                LastAScanWritePosition = AScanWriter.BaseStream.Position;
                if (Common.DoScan)
                    if (Common.Flag_StartCapture)
                        if (Common.BeginDoScan_Analyse)
                            AScanWriter.Write(buffer);
                AScanWriter.Flush();



                // Moves the read pointer to the next capture. The offset counts elements of the
                // capture pointer type.
                UT.UT.CaptureBufferGetDataPtr += CommonDevices.UTDevice.setBufferSize;

                // FormatCaptureBuffer must run first, because ProcessAScanSignal reads the
                // analysis buffer it fills. The processed trace is written on every pass, whether
                // raw recording is on or not.
                FormatCaptureBuffer(ref buffer, false);
                byte[] tempProcessedAscanData = ProcessAScanSignal(true);


                AScanReprocessedWriter.Write(tempProcessedAscanData);
                AScanReprocessedWriter.Flush();


                // The read pointer wraps once it has moved a full ring length. For example, a ring
                // of 40,000 taking 4,000 per capture wraps after the tenth capture, and
                // ScanCaptureComplete is set.
                if (UT.UT.CaptureBufferGetDataPtr - UT.UT.CaptureBufferPtrHead_Analysis >= UT.UT.captureBufferLength)
                {
                    UT.UT.CaptureBufferGetDataPtr = UT.UT.CaptureBufferPtrHead_Analysis;
                    ScanCaptureComplete = true;
                }
                Common.NumberOfAnalysis += 1;
                Common.NumberOfCapturesAnalysed++;
                Common.AccumalatedCapturesTemp -= 1;
                Common.AccumalatedCaptures -= 1;
                Common.NumberOfAnalysisTotal += 1;

                // A paused A-scan ends the drain at once and zeroes NumberOfAnalysis. The captures
                // still pending are then cleared from the counts below.
                if (Common.Pause_AScan)
                {
                    Common.NumberOfAnalysis = 0;
                    Common.AccumalatedCapturesTemp = 0;
                    break;
                }
            }

            // Both pending counts are cleared here, and the next call computes them again from
            // NumberOfCaptures and NumberOfAnalysis.
            Common.AccumalatedCaptures = 0;
            Common.AccumalatedCapturesTemp = 0;
            Common.AnalysisInProgress = false;
        }

        /// <summary>
        /// Resamples one raw capture of setBufferSize bytes into 2 × Resolution analysis samples,
        /// stored as (value, 0) pairs from the start of analysisBuffer. The read position steps by
        /// setBufferSize / Resolution. Each of the first Resolution samples is the largest byte in
        /// a window of windowSize bytes from that position, divided by windowSize when windowSize
        /// is not 1. The second Resolution samples are all 128. A null capture leaves the buffer as
        /// it was.
        /// </summary>
        public unsafe void FormatCaptureBuffer(ref byte[] tempAscanData, bool InvertSignal)
        {
            if (tempAscanData != null)
            {
                analysisBufferPtr = analysisBufferPtrHead;

                // Example: 4,000 bytes at Resolution 1,000 give a step of 4 and a window of 5, so
                // a window whose peak is 200 stores 40. 500 bytes give a step of 0.5 and a window
                // of 1, so each byte is stored twice, unscaled.
                increment = (float)(CommonDevices.UTDevice.setBufferSize) / (float)(UT.UT.Resolution);
                if (increment != 1)
                    windowSize = (int)(increment) + 1;
                else
                    windowSize = 1;

                dataCountFloat = 0;
                dataCount = 0;
                for (x_loop_float = 0; x_loop_float < CommonDevices.UTDevice.setBufferSize * 2; x_loop_float += increment)
                {
                    if (dataCountFloat < CommonDevices.UTDevice.setBufferSize)
                    {
                        maxWindowDoubleTemp = 0;
                        for (analysisWindowLoop = 0; analysisWindowLoop < windowSize; analysisWindowLoop++)
                        {
                            // Bytes past the end of the capture are skipped. The last window may
                            // therefore hold fewer bytes, but its maximum is still divided by the
                            // full windowSize.
                            if ((int)x_loop_float + analysisWindowLoop < tempAscanData.Length)
                            {
                                if (maxWindowDoubleTemp < tempAscanData[((int)x_loop_float) + analysisWindowLoop])
                                    maxWindowDoubleTemp = tempAscanData[((int)x_loop_float) + analysisWindowLoop];
                            }
                        }

                        if (windowSize != 1)
                            maxWindowDoubleTemp /= windowSize;

                        *(analysisBufferPtr + ((int)dataCount * 2)) = maxWindowDoubleTemp;
                        *((analysisBufferPtr + ((int)dataCount * 2)) + 1) = 0;
                    }
                    else
                    {

                        *(analysisBufferPtr + ((int)dataCount * 2)) = 128;
                        *((analysisBufferPtr + ((int)dataCount * 2)) + 1) = 0;
                    }
                    // dataCountFloat advances in step with x_loop_float, so the switch to the 128
                    // fill comes where the raw position reaches setBufferSize.
                    dataCountFloat += increment;
                    dataCount += 1;
                }
            }
        }

        /// <summary>
        /// Returns the smallest and largest byte from index 1 onward; element 0 is not examined. So
        /// [9, 3, 7] gives Min 3 and Max 7, and an array of 0 or 1 elements gives Min 255 and Max
        /// 0.
        /// </summary>
        public void FindMaxInArray(byte[] Array, ref int Min, ref int Max)
        {
            byte temp = 0;
            byte temp2 = 255;
            for (int i = 1; i < Array.Length; i++)
            {
                if (Array[i] > temp)
                    temp = Array[i];

                if (Array[i] < temp2)
                    temp2 = Array[i];
            }

            Min = temp2;
            Max = temp;
        }
        UT400.FIR_Filter filterer;
        /// <summary>
        /// Builds both FIR filters from the current device settings. With the software filter off
        /// the pass band is 0 to 25; with it on, the stored limits are divided by 1000, so 5000
        /// becomes 5. ProbeFrequency is the probe table entry times 1e6, and SamplingRate is that
        /// value divided by setSamplingRate + 1, so 5 with setting 1 gives 2,500,000. The MathNet
        /// band-pass gets ten times SamplingRate and the band edges times 1e6.
        /// </summary>
        public void SetupFilter()
        {
            float f_H;
            float f_L;

            if (CommonDevices.UTDevice.setSoftwareFilterOn == 0)
            {
                f_H = 25f;
                f_L = 0f;
            }
            else
            {
                f_H = (float)(CommonDevices.UTDevice.set_f_H / 1000f);
                f_L = (float)(CommonDevices.UTDevice.set_f_L / 1000f);
            }

            ProbeFrequency = UT.UT.ProbeFreq[(int)CommonDevices.UTDevice.ProbeFrequencyIndex] * 1e6f;
            SamplingRate = (int)ProbeFrequency / (CommonDevices.UTDevice.setSamplingRate + 1);
            int Order = CommonDevices.UTDevice.setFilterOrder;
            filterer = new UT400.FIR_Filter(outputBuffer.Length, Order, 256);
            filterer.FIR_Filter_Design(f_H, f_L, Order, 1f, SamplingRate);

            FilterCoefficients = MathNet.SignalProcessing.Filter.FIR.FirCoefficients.BandPass(SamplingRate * 10, f_L * 1e6f, f_H * 1e6f, Order);
            FIRFilter = new MathNet.SignalProcessing.Filter.FIR.OnlineFirFilter(FilterCoefficients);
        }
        double[] FilterCoefficients;
        OnlineFirFilter FIRFilter;
        /// <summary>
        /// Holds the filtered and rotated trace in ProcessAScanSignal_Get until it is mapped back
        /// to bytes.
        /// </summary>
        double[] FilterTest;
        /// <summary>
        /// The trace ProcessAScanSignal returns. It is also the source cloned into DrawBuffer.
        /// </summary>
        byte[] outputBufferAScan;

        /// <summary>
        /// Works on the trace in place and returns its largest sample, measured before the clamp to
        /// 128. The offset is a quarter of a probe period in samples: 50 MHz over 5 MHz is 10
        /// samples per period, which gives an offset of 2, doubled to 4 for rectifier codes 1 and
        /// 2. For the envelope smoothing types with rectifier codes below 3, each sample a becomes
        /// sqrt(a² + b²), where b lies one offset later; for example, 30 and 40 give 50.
        /// </summary>
        private int ApplyEnvelopeFilter(ref byte[] outputBuffer)
        {
            float samplingRate = (float)SamplingRateADC / (float)ProbeFrequency;
            int offset = (int)(samplingRate / 4.0); 


            if (CommonDevices.UTDevice.setRectifier == 1 || CommonDevices.UTDevice.setRectifier == 2)
            {
                offset *= 2;
            }

            int TempDataLimit = 0;
            // The last offset + 1 samples are neither changed nor counted toward the returned
            // maximum. Only samples ahead of i are read, so the update in place never reads a
            // value it has already changed.
            for (int i = 0; i < (outputBuffer.Length - offset - 1); i++)
            {
                if (CommonDevices.UTDevice.setSmoothingType == SmoothingType.Envelope || CommonDevices.UTDevice.setSmoothingType == SmoothingType.Envelope_With_Smoothing)
                {
                    if (CommonDevices.UTDevice.setRectifier < 3)
                    {
                        // When the period in samples is a whole multiple of 4, the quarter offset
                        // is exact. Otherwise b is the integer mean of the samples at offset and
                        // offset + 1; with 10 samples per period and offset 2, that is the mean of
                        // samples i + 2 and i + 3.
                        if (System.Math.IEEERemainder(samplingRate, 4) == 0)
                        {
                            outputBuffer[i] = (byte)(System.Math.Sqrt(System.Math.Pow(outputBuffer[i], 2) + System.Math.Pow(outputBuffer[i + offset], 2)));
                        }
                        else
                        {
                            outputBuffer[i] = (byte)(System.Math.Sqrt(System.Math.Pow(outputBuffer[i], 2) + System.Math.Pow((outputBuffer[i + offset] + outputBuffer[i + offset + 1]) / 2, 2)));
                        }
                    }
                }
                // The maximum is taken before the clamp, so a sample of 150 still counts as 150
                // but is stored as 128. This keeps traces with rectifier codes below 3 at 128 or
                // lower.
                if (outputBuffer[i] > TempDataLimit)
                    TempDataLimit = outputBuffer[i];

                if ((CommonDevices.UTDevice.setRectifier < 3) && (outputBuffer[i] > 128))
                    outputBuffer[i] = 128;


            }

            return TempDataLimit;

        }

        const double TwoPi = 2 * System.Math.PI;
        double CosOutput = 0;
        byte[] outputBufferTemp, outputBufferIN;

        int averagingWindowTemp; double tmp_outputBufferTemp;
        int windowSizeToUse;
        int windowing_size_half;
        byte WindowTemp;
        byte maxWindowTemp;

        /// <summary>
        /// Turns the analysis buffer into the byte trace in outputBuffer.
        /// Common.SaveVersion_Of_CurrentFile picks the chain: version 7 and above, versions 2 to 6,
        /// or, for version 1 with GetDataFlag false, a copy of the raw tempAscanData. In any other
        /// case nothing is processed and outputBuffer is returned as it stands. The array returned
        /// is outputBuffer itself, so a later call may write into it; ProcessAScanSignal clones it
        /// before keeping it for drawing.
        /// </summary>
        public unsafe byte[] ProcessAScanSignal_Get()
        {
            analysisBufferPtr = analysisBufferPtrHead;

            // Resized only when Resolution_Display has changed, for example after
            // LoadAScanFromTempFile read a new value from a file header.
            if (outputBuffer.Length != UT.UT.Resolution_Display)
                outputBuffer = new byte[UT.UT.Resolution_Display];

            int TempDataLimit;

            if (Common.SaveVersion_Of_CurrentFile >= 7)
            {
                // With the software filter on, the samples are centered on 0 (raw − 127),
                // band-pass filtered, rotated and mapped back to 0..255. With it off they are
                // copied into outputBuffer unchanged, clamped to 0..255.
                if (CommonDevices.UTDevice.setSoftwareFilterOn == 1)
                {
                    if (outputBuffer_double.Length != UT.UT.Resolution_Display)
                        outputBuffer_double = new double[UT.UT.Resolution_Display];

                    customRectifierUnsafe_Double_in_Double_out(ref analysisBuffer, UT.UT.Resolution, Common.DCOffset_new, ref outputBuffer_double, 3);

                    FilterTest = FIRFilter.ProcessSamples(outputBuffer_double);
                    // Rotating left by setFilterOrder moves every filter output that many samples
                    // earlier. The first setFilterOrder outputs end up at the end of the trace.
                    FilterTest = ShiftArray(CommonDevices.UTDevice.setFilterOrder, FilterTest);
                    for (int i = 0; i < outputBuffer_double.Length; i++)
                    {
                        // Where the input sat at a rail (raw 254 or more, or raw 0) and the filter
                        // output came close (above 120 or below −120), the output is forced to
                        // ±128. The +127 and the clamp then turn these into 255 and 0, so clipped
                        // echoes stay flat. An ordinary value such as −10.4 becomes 116.6 and
                        // rounds to 117.
                        if (outputBuffer_double[i] >= 127 && FilterTest[i] > 120)
                            FilterTest[i] = 128;

                        if (outputBuffer_double[i] <= -127 && FilterTest[i] < -120)
                            FilterTest[i] = -128;

                        FilterTest[i] += 127;
                        if (FilterTest[i] > 255)
                            FilterTest[i] = 255;
                        if (FilterTest[i] < 0)
                            FilterTest[i] = 0;

                        outputBuffer[i] = System.Convert.ToByte(System.Math.Round(FilterTest[i], 0));
                    }
                }
                else
                {
                    customRectifierUnsafe_Double(ref analysisBuffer, UT.UT.Resolution, Common.DCOffset_new, ref outputBuffer, 3);
                }


                // The device's rectifier then runs in place on the byte trace; codes below 3 fold
                // it around 127 into 0..128.
                customRectifierUnsafe(ref outputBuffer, UT.UT.Resolution, Common.DCOffset_new, ref outputBuffer, CommonDevices.UTDevice.setRectifier);

                // ApplyEnvelopeFilter runs for every smoothing type. It combines samples only for
                // the envelope types, but it clamps every trace with a rectifier code below 3 to
                // 128.
                TempDataLimit = ApplyEnvelopeFilter(ref outputBuffer);
                if (CommonDevices.UTDevice.setRectifier < 3)
                {
                    // When enabled, the grass curve of Windowing_Hanning_UT_BScan presses small
                    // values toward 0 before smoothing.
                    if (Common.GrassFilteringEnabled)
                        outputBuffer = Windowing_Hanning_UT_BScan(ref outputBuffer, TempDataLimit);

                    // Peak_Average gets a moving average and Exponential_Decay gets decaying
                    // tails. Envelope_With_Smoothing gets an average over a fixed window of 6:
                    // UT.UT.windowing_size is swapped for 6 and then set back to its previous
                    // value. Plain Envelope needs nothing further.
                    switch (CommonDevices.UTDevice.setSmoothingType)
                    {
                        case SmoothingType.Peak_Average:
                            outputBuffer = Windowing_average(ref outputBuffer);
                            break;
                        case SmoothingType.Exponential_Decay:
                            outputBuffer = Windowing_decay(ref outputBuffer);
                            break;
                        case SmoothingType.Envelope_With_Smoothing:
                            if (CommonDevices.UTDevice.setRectifier < 3)
                            {
                                int TempWindow = UT.UT.windowing_size;
                                UT.UT.windowing_size = 6;
                                outputBuffer = Windowing_average(ref outputBuffer);
                                UT.UT.windowing_size = TempWindow;
                            }
                            break;

                    }
                }
            }
            // Files of versions 2 to 6 always go through the band-pass, whatever
            // setSoftwareFilterOn says. The trace is then rectified, given the eight-fold gain and
            // smoothed, with the grass curve applied before the smoothing here.
            if (Common.SaveVersion_Of_CurrentFile >= 2 && Common.SaveVersion_Of_CurrentFile < 7)
            {
                if (outputBuffer_double.Length != UT.UT.Resolution_Display)
                    outputBuffer_double = new double[UT.UT.Resolution_Display];

                customRectifierUnsafe_Double_in_Double_out(ref analysisBuffer, UT.UT.Resolution, Common.DCOffset_new, ref outputBuffer_double, 3);

                FilterTest = FIRFilter.ProcessSamples(outputBuffer_double);
                FilterTest = ShiftArray(CommonDevices.UTDevice.setFilterOrder, FilterTest); 
                for (int i = 0; i < outputBuffer_double.Length; i++)
                {
                    if (outputBuffer_double[i] >= 127 && FilterTest[i] > 120)
                        FilterTest[i] = 128;

                    if (outputBuffer_double[i] <= -127 && FilterTest[i] < -120)
                        FilterTest[i] = -128;

                    FilterTest[i] += 127;
                    if (FilterTest[i] > 255)
                        FilterTest[i] = 255;
                    if (FilterTest[i] < 0)
                        FilterTest[i] = 0;

                    outputBuffer[i] = System.Convert.ToByte(System.Math.Round(FilterTest[i], 0));
                }


                customRectifierUnsafe(ref outputBuffer, UT.UT.Resolution, Common.DCOffset_new, ref outputBuffer, CommonDevices.UTDevice.setRectifier);

                // Older files get an eight-fold gain, limited to 255: 40 becomes 320, which is
                // stored as 255.
                for (x_loop = 0; x_loop < outputBuffer.Length; x_loop++)
                {
                    outputBuffer[x_loop] = (byte)System.Math.Min((outputBuffer[x_loop]) * 8, 255);
                }

                // Nothing in this switch changes a trace with rectifier code 3:
                // ApplyEnvelopeFilter only measures it then, and every other step is skipped.
                switch (CommonDevices.UTDevice.setSmoothingType)
                {
                    case SmoothingType.Peak_Average:
                        if (CommonDevices.UTDevice.setRectifier < 3)
                        {
                            if (Common.GrassFilteringEnabled)
                                outputBuffer = Windowing_Hanning(ref outputBuffer);

                            outputBuffer = Windowing_maximum(ref outputBuffer);
                            outputBuffer = Windowing_average(ref outputBuffer);
                        }
                        break;
                    case SmoothingType.Exponential_Decay:
                        if (CommonDevices.UTDevice.setRectifier < 3)
                        {
                            if (Common.GrassFilteringEnabled)
                                outputBuffer = Windowing_Hanning(ref outputBuffer);

                            outputBuffer = Windowing_decay(ref outputBuffer);
                        }
                        break;
                    case SmoothingType.Envelope:
                        TempDataLimit = ApplyEnvelopeFilter(ref outputBuffer);
                        if (CommonDevices.UTDevice.setRectifier < 3)
                        {
                            if (Common.GrassFilteringEnabled)
                                outputBuffer = Windowing_Hanning(ref outputBuffer);
                        }
                        break;
                    case SmoothingType.Envelope_With_Smoothing:
                        TempDataLimit = ApplyEnvelopeFilter(ref outputBuffer);
                        if (CommonDevices.UTDevice.setRectifier < 3)
                        {
                            if (Common.GrassFilteringEnabled)
                                outputBuffer = Windowing_Hanning(ref outputBuffer);

                            int TempWindow = UT.UT.windowing_size;
                            UT.UT.windowing_size = 6;
                            outputBuffer = Windowing_average(ref outputBuffer);
                            UT.UT.windowing_size = TempWindow;
                        }
                        break;
                    default:
                        if (CommonDevices.UTDevice.setRectifier < 3)
                        {
                            if (Common.GrassFilteringEnabled)
                                outputBuffer = Windowing_Hanning(ref outputBuffer);
                        }
                        break;
                }


            }

            // Version 1 traces with GetDataFlag false skip processing and come back as a copy of
            // the raw bytes in Common.tempAscanData.
            if (Common.GetDataFlag == false && Common.SaveVersion_Of_CurrentFile == 1)
            {

                outputBuffer = (byte[])Common.tempAscanData.Clone();
            }

            return outputBuffer;
        }

        /// <summary>
        /// Returns a new array rotated left by ShiftAmount modulo the length: [a, b, c, d, e]
        /// rotated by 2 gives [c, d, e, a, b], and rotating by 7 gives the same. Buffer.BlockCopy
        /// counts bytes, hence the offsets times Marshal.SizeOf(T), and it accepts only arrays of
        /// primitive types. An empty array makes the modulo divide by zero.
        /// </summary>
        T[] ShiftArray<T>(int ShiftAmount, T[] sourceArray)
        {

            T[] destArray = new T[sourceArray.Length];
            int k = ShiftAmount % sourceArray.Length;
            int DataTypeSize = Marshal.SizeOf(typeof(T));
            Buffer.BlockCopy(sourceArray, k * DataTypeSize, destArray, 0,
                          (sourceArray.Length - k) * DataTypeSize);
            Buffer.BlockCopy(sourceArray, 0, destArray,
                         (sourceArray.Length - k) * DataTypeSize, k * DataTypeSize);



            return destArray;
        }

        /// <summary>
        /// Sets the stretch multiplier to 1 for rectifier code 3 and to 2 for every other code.
        /// </summary>
        private void SetAScanStrechMultiplier()
        {

            if (CommonDevices.UTDevice.setRectifier == 3)
            {
                AScan_Strech_Multiplier_Process_A_Scan = 1;
            }
            else
            {
                AScan_Strech_Multiplier_Process_A_Scan = 2;
            }
        }

        /// <summary>
        /// Copies an object graph by writing it to memory with DataContractSerializer and reading
        /// it back, so the result shares no references with obj. T must be serializable by that
        /// serializer, or the write throws. ProcessAScanSignal uses it so the gate calculation
        /// works on copies of Common.GateList.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                var serializer = new DataContractSerializer(typeof(T));
                serializer.WriteObject(ms, obj);
                ms.Position = 0;

                return (T)serializer.ReadObject(ms);
            }
        }

        /// <summary>
        /// Runs one full pass on the current capture. It builds the trace, or takes the raw
        /// tempAscanData bytes when ProcessRawAScan is false, and measures the gates on deep copies
        /// of Common.GateList. Six measurement fields are copied back into the live gates by index.
        /// It then picks up the peak positions, stores the C-scan reading, takes a drawing snapshot
        /// when asked and finally applies any pending gate removal. The removal comes last, so the
        /// index match between the copies and Common.GateList holds for the whole pass.
        /// </summary>
        public byte[] ProcessAScanSignal(bool ProcessRawAScan)
        {


            if (ProcessRawAScan)
            {
                SetAScanStrechMultiplier();
                outputBufferAScan = ProcessAScanSignal_Get();
            }
            else
            {
                outputBufferAScan = (byte[])Common.tempAscanData.Clone();
            }

            if (Common.GetDataFlag == false && Common.SaveVersion_Of_CurrentFile == 1)
            {

                outputBufferAScan = (byte[])Common.tempAscanData.Clone();
            }



            Gates Gates = new Gates();

            TALTEREX.CommonEnums.Gate[] GatestmpTrigger;

            // Both the input and the result are deep-cloned, so only the six fields copied below
            // reach Common.GateList. Any other change the calculation makes stays on the copies.
            TALTEREX.CommonEnums.Gate[] gatestmp1 = DeepClone<TALTEREX.CommonEnums.Gate[]>(Common.GateList);
            GatestmpTrigger = DeepClone<TALTEREX.CommonEnums.Gate[]>(Gates.CalculateGates(outputBufferAScan, gatestmp1));

            // Fields are copied by index, and only while the result has that many gates. A shorter
            // result leaves the remaining live gates with their previous measurements.
            for (int i = 0; i < Common.GateList.Length; i++)
            {
                if (i < GatestmpTrigger.Length)
                {
                    Common.GateList[i].GateCoordinates = GatestmpTrigger[i].GateCoordinates;
                    Common.GateList[i].CurrentMeasurment = GatestmpTrigger[i].CurrentMeasurment;
                    Common.GateList[i].CurrentIndexPositionOnAScanScreen = GatestmpTrigger[i].CurrentIndexPositionOnAScanScreen;
                    Common.GateList[i].MeasureIndex = GatestmpTrigger[i].MeasureIndex;
                    Common.GateList[i].PreviousGateIndex = GatestmpTrigger[i].PreviousGateIndex;
                    Common.GateList[i].PreviousGateValue = GatestmpTrigger[i].PreviousGateValue;
                }
            }

            // The position lists of the Gates instance replace the ones this instance held. The
            // C-scan write and the drawing snapshot below use them.
            maxPositions = Gates.maxPositions;
            MaxPositionBuffer = Gates.MaxPositionBuffer;
            dataPositions = Gates.dataPositions;

            GatestmpTrigger = null;
            gatestmp1 = null;

            // During a scan or a replay, gate readings go into the C-scan only once the scan has
            // begun. Until then the buffer position and the virtual motor X stay at 0.
            if (Common.DoScan || Common.ReplayAScanCalculations)
            {
                if (Common.BeginDoScan_Analyse)
                {
                    WriteCScanDataToBuffer();
                }
                else
                {
                    Common.CScanBufferXPos = 0;
                    Common.CScanVirtualMotorXPos = 0;
                }
            }

            // CopyBuffer asks for one snapshot. The trace is cloned into DrawBuffer and the
            // position lists are cloned shallowly, then the working references are dropped and the
            // flag is cleared.
            if (UT.UT.CopyBuffer == true)
            {
                try
                {
                    DrawBuffer = (byte[])outputBufferAScan.Clone();

                    if (MaxPositionBuffer != null)
                        MaxPositionData = (int[][])MaxPositionBuffer.Clone();
                    maxPositions = null;
                    MaxPositionBuffer = null;
                }
                catch (Exception exc)
                {

                }
                UT.UT.CopyBuffer = false;
            }

            RemoveGate();

            return outputBufferAScan;
        }

        /// <summary>
        /// Runs the same pass as the other overload. The given gate array goes into the calculation
        /// without DeepClone, and the result is used directly for the copy-back. The copy-back
        /// still targets Common.GateList, not the array passed in.
        /// </summary>
        public byte[] ProcessAScanSignal(bool ProcessRawAScan, TALTEREX.CommonEnums.Gate[] Gates)
        {


            if (ProcessRawAScan)
            {
                SetAScanStrechMultiplier();
                outputBufferAScan = ProcessAScanSignal_Get();
            }
            else
            {
                outputBufferAScan = (byte[])Common.tempAscanData.Clone();
            }

            if (Common.GetDataFlag == false && Common.SaveVersion_Of_CurrentFile == 1)
            {

                outputBufferAScan = (byte[])Common.tempAscanData.Clone();
            }


            TALTEREX.Gates gates = new TALTEREX.Gates();

            TALTEREX.CommonEnums.Gate[] GatestmpTrigger;

            GatestmpTrigger = gates.CalculateGates(outputBufferAScan, Gates);



            for (int i = 0; i < Common.GateList.Length; i++)
            {
                if (i < GatestmpTrigger.Length)
                {
                    Common.GateList[i].GateCoordinates = GatestmpTrigger[i].GateCoordinates;
                    Common.GateList[i].CurrentMeasurment = GatestmpTrigger[i].CurrentMeasurment;
                    Common.GateList[i].CurrentIndexPositionOnAScanScreen = GatestmpTrigger[i].CurrentIndexPositionOnAScanScreen;
                    Common.GateList[i].MeasureIndex = GatestmpTrigger[i].MeasureIndex;
                    Common.GateList[i].PreviousGateIndex = GatestmpTrigger[i].PreviousGateIndex;
                    Common.GateList[i].PreviousGateValue = GatestmpTrigger[i].PreviousGateValue;
                }
            }

            maxPositions = gates.maxPositions;
            MaxPositionBuffer = gates.MaxPositionBuffer;
            dataPositions = gates.dataPositions;

            GatestmpTrigger = null;

            if (Common.DoScan || Common.ReplayAScanCalculations)
            {
                if (Common.BeginDoScan_Analyse)
                {
                    WriteCScanDataToBuffer();
                }
                else
                {
                    Common.CScanBufferXPos = 0;
                    Common.CScanVirtualMotorXPos = 0;
                }
            }

            if (UT.UT.CopyBuffer == true)
            {
                try
                {
                    DrawBuffer = (byte[])outputBufferAScan.Clone();

                    if (MaxPositionBuffer != null)
                        MaxPositionData = (int[][])MaxPositionBuffer.Clone();
                    maxPositions = null;
                    MaxPositionBuffer = null;
                }
                catch (Exception exc)
                {

                }
                UT.UT.CopyBuffer = false;
            }

            RemoveGate();

            return outputBufferAScan;
        }

        /// <summary>
        /// Applies a pending gate removal. Common.RemoveGate holds the gate index, or −1 when
        /// nothing is pending. The selection moves to the previous gate but not below 0: removing
        /// gate 3 selects 2, and removing gate 0 selects 0. The request is then cleared so it runs
        /// only once.
        /// </summary>
        public void RemoveGate()
        {
            if (Common.RemoveGate > -1)
            {
                Gates gates = new Gates();
                gates.RemoveGate(Common.RemoveGate);
                Common.CurrentGate = Common.RemoveGate - 1;

                if (Common.CurrentGate < 0)
                {
                    Common.CurrentGate = 0;
                }
                Common.RemoveGate = -1;
            }
        }

        /// <summary>
        /// Maps each sample v to (1 − cos(2π v / 512)) × 128, truncated. On the 0..128 range of a
        /// rectified trace this presses small values toward 0 and keeps large ones high: 16 gives
        /// 2, 64 gives 37 and 112 gives 103. UT.UT.windowing_size is set to 1 for the call and
        /// restored afterward. Entries past the input length stay 0, and an exception ends the loop
        /// silently.
        /// </summary>
        private byte[] Windowing_Hanning(ref byte[] outputBuffer)
        {
            int TempWindowSize = UT.UT.windowing_size;
            UT.UT.windowing_size = 1;

            outputBufferTemp = new byte[outputBuffer.Length];

            if (System.Math.IEEERemainder(UT.UT.windowing_size, 2) == 0)
            {
                windowing_size_half = UT.UT.windowing_size / 2;
                windowSizeToUse = UT.UT.windowing_size;
            }
            else
            {
                windowing_size_half = (UT.UT.windowing_size + 1) / 2;
                windowSizeToUse = UT.UT.windowing_size + 1;
            }

            maxWindowTemp = 0;

            try
            {
                for (x_loop = 0; x_loop < (UT.UT.Resolution_Display); x_loop++)
                {
                    WindowTemp = 0;
                    maxWindowTemp = 0;
                    if (x_loop >= 0)
                    {
                        if (x_loop >= outputBuffer.Length)
                            break;

                        range = 512f;
                        CosOutput = System.Math.Cos(((double)outputBuffer[x_loop] / range) * TwoPi);
                        tmp_outputBufferTemp = 1 - CosOutput;
                        outputBufferTemp[x_loop] = (byte)(((double)tmp_outputBufferTemp * 128));
                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 1;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }
            }
            catch (Exception exc)
            {

            }

            UT.UT.windowing_size = TempWindowSize;
            return outputBufferTemp;
        }

        /// <summary>
        /// Applies the same 1 − cos curve as Windowing_Hanning. The version 7 chain calls this
        /// variant, passing the maximum measured by ApplyEnvelopeFilter.
        /// </summary>
        private byte[] Windowing_Hanning_UT_BScan(ref byte[] outputBuffer, int MaxInOutputBuffer)
        {
            int TempWindowSize = UT.UT.windowing_size;
            UT.UT.windowing_size = 1;

            outputBufferTemp = new byte[outputBuffer.Length];

            if (System.Math.IEEERemainder(UT.UT.windowing_size, 2) == 0)
            {
                windowing_size_half = UT.UT.windowing_size / 2;
                windowSizeToUse = UT.UT.windowing_size;
            }
            else
            {
                windowing_size_half = (UT.UT.windowing_size + 1) / 2;
                windowSizeToUse = UT.UT.windowing_size + 1;
            }

            maxWindowTemp = 0;

            try
            {
                for (x_loop = 0; x_loop < (UT.UT.Resolution_Display); x_loop++)
                {
                    WindowTemp = 0;
                    maxWindowTemp = 0;
                    if (x_loop >= 0)
                    {
                        if (x_loop >= outputBuffer.Length)
                            break;

                        range = 512f;
                        CosOutput = System.Math.Cos(((double)outputBuffer[x_loop] / range) * TwoPi);
                        tmp_outputBufferTemp = 1 - CosOutput;
                        outputBufferTemp[x_loop] = (byte)(((double)tmp_outputBufferTemp * 128));
                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 1;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }
            }
            catch (Exception exc)
            {

            }

            UT.UT.windowing_size = TempWindowSize;
            return outputBufferTemp;
        }

        /// <summary>
        /// Running maximum: each output is the largest input in [x − h, x + h), where h is half of
        /// windowing_size rounded up. Size 4 gives h = 2, so position 10 takes the maximum of
        /// samples 8 to 11; size 5 gives h = 3, covering samples 7 to 12. Indices below 0 are
        /// skipped. The last h outputs are set to 0 for rectifier codes below 3 and to 128
        /// otherwise.
        /// </summary>
        private byte[] Windowing_maximum(ref byte[] outputBuffer)
        {
            outputBufferTemp = new byte[outputBuffer.Length];
            // IEEERemainder(n, 2) is 0 only for even n, and odd sizes are raised by one, so
            // windowSizeToUse always equals 2 × windowing_size_half.
            if (System.Math.IEEERemainder(UT.UT.windowing_size, 2) == 0)
            {
                windowing_size_half = UT.UT.windowing_size / 2;
                windowSizeToUse = UT.UT.windowing_size;
            }
            else
            {
                windowing_size_half = (UT.UT.windowing_size + 1) / 2;
                windowSizeToUse = UT.UT.windowing_size + 1;
            }

            maxWindowTemp = 0;

            try
            {
                for (x_loop = 0; x_loop < (UT.UT.Resolution_Display) - windowing_size_half; x_loop++)
                {
                    WindowTemp = 0;
                    maxWindowTemp = 0;
                    if (x_loop >= 0)
                    {
                        for (int c = x_loop - (windowing_size_half); c < x_loop + (windowing_size_half); c++)
                        {
                            if (c >= 0)
                            {
                                WindowTemp = outputBuffer[c];
                                if (maxWindowTemp < WindowTemp)
                                    maxWindowTemp = WindowTemp;
                            }
                        }
                        outputBufferTemp[x_loop] = maxWindowTemp;
                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 0;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }

                for (x_loop = Convert.ToInt32(UT.UT.Resolution_Display) - windowing_size_half; x_loop < (UT.UT.Resolution_Display); x_loop++)
                {
                    if (CommonDevices.UTDevice.setRectifier < 3)
                        outputBufferTemp[x_loop] = 0;
                    else
                        outputBufferTemp[x_loop] = 128;
                }
            }
            catch (Exception Exc)
            {

            }

            return outputBufferTemp;
        }
        /// <summary>
        /// Moving average over 2h samples, followed by rescaling. Positions up to windowSizeToUse
        /// take the baseline: 0 for rectifier codes below 3, 128 otherwise. Elsewhere the sum over
        /// [x − h, x + h) is divided by windowSizeToUse, but any sample of 128 or more in the
        /// window makes the output exactly 128, so saturated echoes stay marked. Every output is
        /// then scaled by MaxDataValue / FilterTemp; an input peak of 100 with a largest average of
        /// 50 doubles every value.
        /// </summary>
        private byte[] Windowing_average(ref byte[] outputBuffer)
        {
            outputBufferTemp = new byte[outputBuffer.Length];
            if (System.Math.IEEERemainder(UT.UT.windowing_size, 2) == 0)
            {
                windowing_size_half = UT.UT.windowing_size / 2;
                windowSizeToUse = UT.UT.windowing_size;
            }
            else
            {
                windowing_size_half = (UT.UT.windowing_size + 1) / 2;
                windowSizeToUse = UT.UT.windowing_size + 1;
            }

            maxWindowTemp = 0;

            try
            {
                int MaxDataValue = 0;

                // MaxDataValue covers the same range the averages are written to, the first Length
                // − 2h samples.
                for (x_loop = 0; x_loop < outputBuffer.Length - (windowing_size_half * 2); x_loop++)
                {
                    if (outputBuffer[x_loop] > MaxDataValue)
                    {
                        MaxDataValue = outputBuffer[x_loop];
                    }
                }

                // FilterTemp is an instance field that Windowing_Maximum also uses. Here it
                // collects the largest average written.
                FilterTemp = 0;
                for (x_loop = 0; x_loop < outputBuffer.Length - (windowing_size_half * 2); x_loop++)
                {
                    averagingWindowTemp = 0;
                    if (x_loop > windowSizeToUse)
                    {
                        bool flgMax = false;
                        for (int c = x_loop - (windowing_size_half); c < x_loop + (windowing_size_half); c++)
                        {
                            averagingWindowTemp += ((int)outputBuffer[c]);
                            if (outputBuffer[c] >= 128)
                            {
                                flgMax = true;
                                averagingWindowTemp = 128;
                            }

                        }
                        if (flgMax == false)
                            averagingWindowTemp /= (windowSizeToUse);
                        else
                            averagingWindowTemp = 128;


                        if (averagingWindowTemp > 255)
                            averagingWindowTemp = 255;

                        outputBufferTemp[x_loop] = (byte)averagingWindowTemp;

                        if (averagingWindowTemp > FilterTemp)
                        {
                            FilterTemp = averagingWindowTemp;
                        }

                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 0;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }

                }

                // Only the last h entries get the baseline. The h entries before them keep the 0
                // they were allocated with.
                for (x_loop = outputBuffer.Length - windowing_size_half; x_loop < outputBuffer.Length; x_loop++)
                {
                    if (CommonDevices.UTDevice.setRectifier < 3)
                        outputBufferTemp[x_loop] = 0;
                    else
                        outputBufferTemp[x_loop] = 128;
                }


                // For rectifier codes below 3, every scaled value is an average no larger than
                // FilterTemp. The product therefore never exceeds MaxDataValue, and the byte cast
                // stays in range.
                double AmpDifference = (double)MaxDataValue / (double)FilterTemp;

                for (x_loop = 0; x_loop < outputBuffer.Length - (windowing_size_half * 2); x_loop++)
                {
                    outputBufferTemp[x_loop] = (byte)((float)(outputBufferTemp[x_loop]) * AmpDifference);
                }
            }
            catch (Exception Ex)
            {
                // Unlike the other smoothing methods, this one shows a failure in a message box
                // instead of ignoring it.
                MessageBox.Show(Ex.ToString());
            }

            return outputBufferTemp;
        }

        /// <summary>
        /// Running maximum like Windowing_maximum. Here positions up to windowSizeToUse take the
        /// baseline, so the window never reaches below index 0. The maximum starts from 0, so an
        /// all-zero window gives 0.
        /// </summary>
        private byte[] Windowing_Maximum(ref byte[] outputBuffer)
        {
            outputBufferTemp = new byte[outputBuffer.Length];
            int TempSize = UT.UT.windowing_size;

            if (System.Math.IEEERemainder(TempSize, 2) == 0)
            {
                windowing_size_half = TempSize / 2;
                windowSizeToUse = TempSize;
            }
            else
            {
                windowing_size_half = (TempSize + 1) / 2;
                windowSizeToUse = TempSize + 1;
            }

            maxWindowTemp = 0;

            try
            {
                for (x_loop = 0; x_loop < UT.UT.Resolution_Display - windowing_size_half * 2; x_loop++)
                {
                    averagingWindowTemp = 0;

                    if (x_loop > windowSizeToUse)
                    {
                        FilterTemp = 0;
                        for (int c = x_loop - (windowing_size_half); c < x_loop + (windowing_size_half); c++)
                        {
                            if (outputBuffer[c] > FilterTemp)
                            {
                                averagingWindowTemp = (outputBuffer[c]);
                                FilterTemp = averagingWindowTemp;
                            }
                        }

                        if (averagingWindowTemp > 255)
                            averagingWindowTemp = 255;

                        outputBufferTemp[x_loop] = (byte)averagingWindowTemp;

                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 0;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }

                for (x_loop = Convert.ToInt32(UT.UT.Resolution_Display) - windowing_size_half; x_loop < UT.UT.Resolution_Display; x_loop++)
                {
                    if (CommonDevices.UTDevice.setRectifier < 3)
                        outputBufferTemp[x_loop] = 0;
                    else
                        outputBufferTemp[x_loop] = 128;
                }
            }
            catch (Exception Exc)
            {

            }

            return outputBufferTemp;
        }

        /// <summary>
        /// Combines each sample with the one offset positions earlier as sqrt(a² + b²), capped at
        /// 255; for example, 30 and 40 give 50. Positions up to windowSizeToUse (offset rounded up
        /// to even) take the baseline, so x − offset never falls below 0.
        /// </summary>
        private byte[] Windowing_Envelope(ref byte[] outputBuffer, int offset)
        {
            outputBufferTemp = new byte[outputBuffer.Length];
            int TempSize = offset;
            if (System.Math.IEEERemainder(TempSize, 2) == 0)
            {
                windowing_size_half = TempSize / 2;
                windowSizeToUse = TempSize;
            }
            else
            {
                windowing_size_half = (TempSize + 1) / 2;
                windowSizeToUse = TempSize + 1;
            }

            maxWindowTemp = 0;

            try
            {
                for (x_loop = 0; x_loop < UT.UT.Resolution_Display - (windowing_size_half * 2); x_loop++)
                {
                    averagingWindowTemp = 0;

                    if (x_loop > windowSizeToUse)
                    {
                        averagingWindowTemp = (int)(System.Math.Sqrt(System.Math.Pow(outputBuffer[x_loop], 2) + System.Math.Pow(outputBuffer[x_loop - TempSize], 2)));




                        if (averagingWindowTemp > 255)
                            averagingWindowTemp = 255;

                        outputBufferTemp[x_loop] = (byte)averagingWindowTemp;

                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 0;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }

                for (x_loop = Convert.ToInt32(UT.UT.Resolution_Display) - windowing_size_half; x_loop < UT.UT.Resolution_Display; x_loop++)
                {
                    if (CommonDevices.UTDevice.setRectifier < 3)
                        outputBufferTemp[x_loop] = 0;
                    else
                        outputBufferTemp[x_loop] = 128;
                }
            }
            catch (Exception Exc)
            {

            }

            return outputBufferTemp;
        }

        /// <summary>
        /// Scratch values of Windowing_decay: the current sample, the next one, their difference
        /// and the decayed value.
        /// </summary>
        byte X1;
        byte X2;
        int X_Diff;
        byte CalculatedValue;

        /// <summary>
        /// Adds a decaying tail after each falling step. decayRate is windowing_size × 4. The next
        /// sample is raised to X1 × (1 − e^(−decayRate / 100)) when that beats its original value,
        /// and the raised value then feeds the following step. The caller's array is changed in
        /// place as well. With windowing_size 25 the factor is about 0.632, so samples 100, 0, 0, 0
        /// from index 1 become 100, 63, 39, 24.
        /// </summary>
        private byte[] Windowing_decay(ref byte[] outputBuffer)
        {
            outputBufferTemp = new byte[outputBuffer.Length];

            outputBufferIN = (byte[])outputBuffer.Clone();
            decayRate = UT.UT.windowing_size * 4;
            maxWindowTemp = 0;
            int width = 1;
            int MinimumInputSignalDifference = 0;
            int DataStartPos = 0;

            if (Common.SaveVersion_Of_CurrentFile >= 7)
            {
                DataStartPos = 0;
                MinimumInputSignalDifference = 1;
            }
            else
            {
                MinimumInputSignalDifference = 0;
                DataStartPos = 0;
            }

            try
            {
                // Index 0 is copied without a tail, and the last entry of the returned array is
                // never written, so it stays 0.
                for (x_loop = 0; x_loop < (UT.UT.Resolution_Display) - width; x_loop++)
                {
                    WindowTemp = 0;
                    maxWindowTemp = 0;
                    if (x_loop > DataStartPos && x_loop < outputBuffer.Length - width)
                    {
                        X1 = outputBuffer[x_loop];
                        X2 = outputBuffer[x_loop + width];


                        X_Diff = X1 - X2;

                        if (X_Diff >= MinimumInputSignalDifference)
                        {
                            CalculatedValue = (byte)((float)X1 - ((float)(X1) * (System.Math.Exp(-(decayRate / 100)))));

                            if (CalculatedValue != 0)
                            {
                                if (CalculatedValue > outputBufferIN[x_loop + width])
                                {
                                    outputBuffer[x_loop + width] = (byte)(CalculatedValue);
                                }
                            }
                        }
                        else
                        {
                            CalculatedValue = X2;
                        }
                        outputBufferTemp[x_loop] = X1;
                    }
                    else
                    {

                        if (CommonDevices.UTDevice.setRectifier < 3)
                        {
                            if (x_loop < outputBufferTemp.Length)
                                outputBufferTemp[x_loop] = (outputBuffer[x_loop]);
                        }
                        else
                        {
                            if (x_loop < outputBufferTemp.Length)
                                outputBufferTemp[x_loop] = (outputBuffer[x_loop]);
                        }
                    }
                }
            }
            catch (Exception Exc)
            {

            }
            return outputBufferTemp;
        }

        double range = 255;
        byte[] DifferentialIndex;

        private byte[] Windowing_envelope(ref byte[] outputBuffer)
        {
            outputBufferTemp = new byte[outputBuffer.Length];
            DifferentialIndex = new byte[outputBuffer.Length];
            outputBufferIN = (byte[])outputBuffer.Clone();
            decayRate = UT.UT.windowing_size;
            maxWindowTemp = 0;
            int width = 1;

            try
            {
                for (x_loop = 0; x_loop < (UT.UT.Resolution_Display) - width; x_loop++)
                {
                    if (x_loop >= 0)
                    {
                        if ((outputBufferIN[x_loop - 1] < outputBufferIN[x_loop] && outputBufferIN[x_loop + 1] < outputBufferIN[x_loop]))
                        {
                            DifferentialIndex[x_loop] = outputBuffer[x_loop];
                        }
                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 0;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }



                int StartPoint = 0;
                int StartPointIndex = 0;
                int EndPointIndex = 0;


                for (x_loop = StartPoint; x_loop < (UT.UT.Resolution_Display) - width; x_loop++)
                {
                    while (DifferentialIndex[x_loop] == 0 && x_loop < UT.UT.Resolution_Display)
                        x_loop++;

                    StartPointIndex = x_loop;

                    x_loop++;
                    while (DifferentialIndex[x_loop] == 0 && x_loop < UT.UT.Resolution_Display)
                        x_loop++;

                    EndPointIndex = x_loop;

                    float ValueDifference = (float)DifferentialIndex[EndPointIndex] - DifferentialIndex[StartPointIndex];
                    float IndexDifference = (float)EndPointIndex - StartPointIndex;
                    float IndividualIndexChange = ValueDifference / IndexDifference;



                    outputBufferTemp[StartPointIndex] = DifferentialIndex[StartPointIndex];

                    for (int i = StartPointIndex + 1; i < EndPointIndex; i++)
                    {


                        outputBufferTemp[i] = (byte)(outputBufferTemp[i] + ((float)(outputBufferTemp[i - 1]) * (System.Math.Exp(-(decayRate / 100)))));
                    }


                    x_loop--;
                    StartPointIndex = x_loop;
                }
            }
            catch (Exception Exc)
            {

            }
            return outputBufferTemp;
        }

        double[] outputBufferTemp_Double;

        private double[] Windowing_average_RawData(ref double[] outputBuffer)
        {
            // On the first call the scratch field is null, so reading its Length throws and the
            // catch allocates it. After that it is reallocated only when the input length changes.
            try
            {
                if (outputBufferTemp_Double.Length != outputBuffer.Length)
                {
                    outputBufferTemp_Double = new double[outputBuffer.Length];
                }
            }
            catch (Exception exc)
            {
                outputBufferTemp_Double = new double[outputBuffer.Length];
            }
            if (System.Math.IEEERemainder(UT.UT.windowing_size, 2) == 0)
            {
                windowing_size_half = UT.UT.windowing_size / 2;
                windowSizeToUse = UT.UT.windowing_size;
            }
            else
            {
                windowing_size_half = (UT.UT.windowing_size + 1) / 2;
                windowSizeToUse = UT.UT.windowing_size + 1;
            }

            maxWindowTemp = 0;

            try
            {

                for (x_loop = 0; x_loop < UT.UT.Resolution_Display - windowing_size_half * 2; x_loop += 2)
                {
                    averagingWindowTemp = 0;
                    if (x_loop >= 0)
                    {
                        for (int c = x_loop - (windowing_size_half); c < x_loop + (windowing_size_half); c += 2)
                        {
                            averagingWindowTemp += ((int)outputBuffer[c]);
                        }
                        averagingWindowTemp /= (windowSizeToUse);


                        if (averagingWindowTemp > 255)
                            averagingWindowTemp = 255;

                        outputBufferTemp_Double[x_loop] = (byte)averagingWindowTemp;

                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp_Double[x_loop] = 0;
                        else
                            outputBufferTemp_Double[x_loop] = 128;
                    }
                }

                for (x_loop = Convert.ToInt32(UT.UT.Resolution_Display) - windowing_size_half; x_loop <= UT.UT.Resolution_Display; x_loop++)
                {
                    if (CommonDevices.UTDevice.setRectifier < 3)
                        outputBufferTemp_Double[x_loop] = 0;
                    else
                        outputBufferTemp_Double[x_loop] = 128;
                }
            }
            catch (Exception Exc)
            {

            }

            return outputBufferTemp_Double;
        }
        /// <summary>
        /// Uses the same window rule as the other averages, but sizes the window from
        /// Common.Analyse_DoDifferentiation_WindowSize. The baseline for rectifier codes below 3 is
        /// 1 instead of 0.
        /// </summary>
        private byte[] Windowing_average_For_Differentiation(ref byte[] outputBuffer)
        {
            outputBufferTemp = new byte[outputBuffer.Length];

            if (System.Math.IEEERemainder(Common.Analyse_DoDifferentiation_WindowSize, 2) == 0)
            {
                windowing_size_half = Common.Analyse_DoDifferentiation_WindowSize / 2;
                windowSizeToUse = Common.Analyse_DoDifferentiation_WindowSize;
            }
            else
            {
                windowing_size_half = (Common.Analyse_DoDifferentiation_WindowSize + 1) / 2;
                windowSizeToUse = Common.Analyse_DoDifferentiation_WindowSize + 1;
            }

            maxWindowTemp = 0;

            try
            {
                for (x_loop = 0; x_loop < UT.UT.Resolution_Display - windowing_size_half; x_loop++)
                {
                    averagingWindowTemp = 0;
                    if (x_loop >= 0)
                    {
                        for (int c = x_loop - (windowing_size_half); c < x_loop + (windowing_size_half); c++)
                        {
                            averagingWindowTemp += ((int)outputBuffer[c]);
                        }
                        averagingWindowTemp /= (windowSizeToUse);


                        if (averagingWindowTemp > 255)
                            averagingWindowTemp = 255;

                        outputBufferTemp[x_loop] = (byte)averagingWindowTemp;

                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 1;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }

                for (x_loop = Convert.ToInt32(UT.UT.Resolution_Display) - windowing_size_half; x_loop <= UT.UT.Resolution_Display; x_loop++)
                {
                    if (CommonDevices.UTDevice.setRectifier < 3)
                        outputBufferTemp[x_loop] = 1;
                    else
                        outputBufferTemp[x_loop] = 128;
                }
            }
            catch (Exception Exc)
            {

            }

            return outputBufferTemp;
        }
        int FilterTemp;
        /// <summary>
        /// Keeps a sample only where the trace has fallen steeply over Common.DifferentiateSpacing
        /// samples; the others become 0. The drop d = s[x − spacing] − s[x] is tested as ⌊e^d⌋ /
        /// 256 ≥ 1. A drop of 5 gives 148 / 256 = 0 and the sample is zeroed; a drop of 6 gives 403
        /// / 256 = 1 and the sample is kept. A rise makes e^d less than 1, so it is zeroed too. The
        /// first 61 positions take the baseline: 1 for rectifier codes below 3, 128 otherwise.
        /// </summary>
        private byte[] Windowing_differentiation(ref byte[] outputBuffer)
        {
            outputBufferTemp = new byte[outputBuffer.Length];
            maxWindowTemp = 0;

            try
            {
                for (x_loop = 0; x_loop < UT.UT.Resolution_Display - Common.DifferentiateSpacing - 1; x_loop++)
                {
                    averagingWindowTemp = 0;
                    if (x_loop > 60)
                    {
                        averagingWindowTemp = (outputBuffer[x_loop - Common.DifferentiateSpacing] - (outputBuffer[x_loop]));
                        averagingWindowTemp = (int)System.Math.Pow(System.Math.E, averagingWindowTemp);
                        averagingWindowTemp /= 256;

                        if (averagingWindowTemp > 255)
                            averagingWindowTemp = 255;

                        if (averagingWindowTemp < 1)
                        {
                            outputBufferTemp[x_loop] = 0;
                        }
                        else
                        {
                            outputBufferTemp[x_loop] = outputBuffer[x_loop];
                        }

                    }
                    else
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 1;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }

                if (System.Math.IEEERemainder(Common.Analyse_DoDifferentiation_WindowSize, 2) == 0)
                {
                    windowing_size_half = Common.Analyse_DoDifferentiation_WindowSize / 2;
                    windowSizeToUse = Common.Analyse_DoDifferentiation_WindowSize;
                }
                else
                {
                    windowing_size_half = (Common.Analyse_DoDifferentiation_WindowSize + 1) / 2;
                    windowSizeToUse = Common.Analyse_DoDifferentiation_WindowSize + 1;
                }

                maxWindowTemp = 0;

                try
                {
                    for (x_loop = 0; x_loop < UT.UT.Resolution_Display - windowing_size_half; x_loop++)
                    {
                        averagingWindowTemp = 0;
                        if (x_loop >= 0)
                        {
                            FilterTemp = 255;
                            for (int c = x_loop - (windowing_size_half); c < x_loop + (windowing_size_half); c++)
                            {
                                if ((outputBufferTemp[c] < FilterTemp))
                                {
                                    averagingWindowTemp = (outputBufferTemp[c]);
                                }
                            }
                            if (averagingWindowTemp > 255)
                                averagingWindowTemp = 255;
                            outputBufferTemp[x_loop] = (byte)averagingWindowTemp;
                            if (averagingWindowTemp < 2)
                            {
                                outputBufferTemp[x_loop] = 0;
                            }
                            else
                            {
                                outputBufferTemp[x_loop] = outputBuffer[x_loop];
                            }
                        }
                        else
                        {
                            if (CommonDevices.UTDevice.setRectifier < 3)
                                outputBufferTemp[x_loop] = 1;
                            else
                                outputBufferTemp[x_loop] = 128;
                        }
                    }

                    for (x_loop = Convert.ToInt32(UT.UT.Resolution_Display) - windowing_size_half; x_loop <= UT.UT.Resolution_Display; x_loop++)
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 1;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }
                catch (Exception Exc)
                {

                }

                if (System.Math.IEEERemainder(Common.Analyse_DoDifferentiation_WindowSize, 2) == 0)
                {
                    windowing_size_half = Common.Analyse_DoDifferentiation_WindowSize / 2;
                    windowSizeToUse = Common.Analyse_DoDifferentiation_WindowSize;
                }
                else
                {
                    windowing_size_half = (Common.Analyse_DoDifferentiation_WindowSize + 1) / 2;
                    windowSizeToUse = Common.Analyse_DoDifferentiation_WindowSize + 1;
                }

                maxWindowTemp = 0;

                try
                {
                    for (x_loop = 0; x_loop < UT.UT.Resolution_Display - windowing_size_half; x_loop++)
                    {
                        averagingWindowTemp = 0;
                        if (x_loop >= 0)
                        {
                            for (int c = x_loop - (windowing_size_half); c < x_loop + (windowing_size_half); c++)
                            {
                                averagingWindowTemp += ((int)outputBufferTemp[c]);

                            }
                            averagingWindowTemp /= (windowSizeToUse);


                            if (averagingWindowTemp > 255)
                                averagingWindowTemp = 255;

                            outputBufferTemp[x_loop] = (byte)averagingWindowTemp;

                            if (averagingWindowTemp < 2)
                            {
                                outputBufferTemp[x_loop] = 0;
                            }
                            else
                            {
                                outputBufferTemp[x_loop] = outputBuffer[x_loop];
                            }
                        }
                        else
                        {
                            if (CommonDevices.UTDevice.setRectifier < 3)
                                outputBufferTemp[x_loop] = 1;
                            else
                                outputBufferTemp[x_loop] = 128;
                        }
                    }

                    for (x_loop = Convert.ToInt32(UT.UT.Resolution_Display) - windowing_size_half; x_loop <= UT.UT.Resolution_Display; x_loop++)
                    {
                        if (CommonDevices.UTDevice.setRectifier < 3)
                            outputBufferTemp[x_loop] = 1;
                        else
                            outputBufferTemp[x_loop] = 128;
                    }
                }
                catch (Exception Exc)
                {

                }
            }
            catch (Exception Exc)
            {

            }
            return outputBufferTemp;
        }
        public static int CScan_Count = 0;
        int WritingLoop = 0;
        int ExtraDistance;
        float ExtraDistanceFloat;
        float ExtraNumberOfMM;

        /// <summary>
        /// Stores the current gate readings in cell CScanBufferXPos and advances a serpentine
        /// raster: rows fill left to right, then right to left. A virtual motor X moves by
        /// CScan_SaveEveryPosition per cell, and a row ends when the motor reaches the width minus
        /// the part too short to fill a whole cell. The next row then starts at its far end. Once
        /// CScanBufferXPos reaches CScanSize, nothing is written and, outside replay, DoScan is
        /// cleared to end the scan.
        /// </summary>
        public void WriteCScanDataToBuffer()
        {

            if (Common.CScanBufferXPos < Common.CScanSize)
            {
                // A change in gate count replaces every layer with zeros, so the readings stored
                // so far in the scan are dropped.
                if (Common.GateList.Length - 1 != cScanBuffer.Length)
                {
                    cScanBuffer = new float[Common.GateList.Length - 1][];
                    cScanBufferFiltered = new float[Common.GateList.Length - 1][];
                    cScanBufferFilteredTemp = new float[Common.GateList.Length - 1][];

                    for (WritingLoop = 0; WritingLoop < cScanBuffer.Length; WritingLoop++)
                    {
                        cScanBuffer[WritingLoop] = new float[Common.CScanSize];
                        cScanBufferFiltered[WritingLoop] = new float[Common.CScanSize];
                        cScanBufferFilteredTemp[WritingLoop] = new float[Common.CScanSize];
                    }
                }

                // Null layers are filled in, so the write below always finds a layer for each
                // gate.
                for (WritingLoop = 0; WritingLoop < cScanBuffer.Length; WritingLoop++)
                {
                    if (cScanBuffer[WritingLoop] == null)
                    {
                        cScanBuffer[WritingLoop] = new float[Common.CScanSize];
                        cScanBufferFiltered[WritingLoop] = new float[Common.CScanSize];
                        cScanBufferFilteredTemp[WritingLoop] = new float[Common.CScanSize];
                    }
                }


                // Layer i takes gate i + 1, so gate 0 has no layer.
                for (WritingLoop = 0; WritingLoop < cScanBuffer.Length; WritingLoop++)
                {
                    if (WritingLoop < cScanBuffer.Length)
                        cScanBuffer[WritingLoop][Common.CScanBufferXPos] = ((float)Common.GateList[WritingLoop + 1].CurrentMeasurment);
                }

                Common.CScan_NumberOfSaves++;
                Common.CScan_SaveCount = 1;

                if (Common.Direction_CscanBuffer == Common.ScanDirection.LeftToRight)
                {
                    Common.CScanBufferXPos += 1;
                    PositionX_in_buffer_INC();
                }
                else
                {
                    Common.CScanBufferXPos -= 1;
                    PositionX_in_buffer_DEC();
                }

                // ExtraNumberOfMM is the width left after the whole cells. Width 105 with step 10
                // gives 10 cells as an integer and 10.5 as a float, leaving 0.5 × 10 = 5, so the
                // row turns once the motor reaches 100.
                ExtraDistance = (int)(Common.CScanWidth / (float)(Common.CScan_SaveEveryPosition));

                ExtraDistanceFloat = (float)(Common.CScanWidth / (float)(Common.CScan_SaveEveryPosition));

                ExtraNumberOfMM = (ExtraDistanceFloat - ExtraDistance) * (float)Common.CScan_SaveEveryPosition;


                if (Common.Direction_CscanBuffer == Common.ScanDirection.LeftToRight)
                {
                    // Worked example with 10 cells per row: after ten writes the motor is at 100,
                    // Y becomes 1 and CScanBufferXPos is set to 1 × 10 + 9 = 19. That is the last
                    // cell of row 1, which then fills down to cell 10.
                    if (Common.CScanVirtualMotorXPos >= Common.CScanWidth - ExtraNumberOfMM)
                    {

                        PositionY_in_buffer_INC();
                        Common.Direction_CscanBuffer = Common.ScanDirection.RightToLeft;
                        Common.CScanBufferXPos = (int)(Common.CScanVirtualMotorYPos * (int)(Common.CScanWidth / (float)Common.CScan_SaveEveryPosition) + (int)(Common.CScanWidth / (float)Common.CScan_SaveEveryPosition - 1));
                       

                        Common.CScanBufferXPosZERO_Right = Common.CScanBufferXPos;
                    }
                }
                else
                {
                    // Right to left, the row ends when the motor is back at 0 or below. In the
                    // example, Y becomes 2 and the next row starts at 2 × 10 = 20, with the motor
                    // set to exactly 0.
                    if (Common.CScanVirtualMotorXPos <= 0)
                    {
                        PositionY_in_buffer_INC();
                        Common.Direction_CscanBuffer = Common.ScanDirection.LeftToRight;
                        Common.CScanBufferXPos = (int)(((float)Common.CScanVirtualMotorYPos * ((int)(Common.CScanWidth / (float)Common.CScan_SaveEveryPosition))));
                       
                        Common.CScanVirtualMotorXPos = 0;
                        Common.CScanBufferXPosZERO_Left = Common.CScanBufferXPos;
                    }
                }
            }
            else
            {
                // The buffer is full. During a replay DoScan is left alone, so only a live scan is
                // stopped here.
                if (Common.ReplayAScanCalculations == false)
                    Common.DoScan = false;
            }
        }



        /// <summary>
        /// The virtual motor moves one CScan_SaveEveryPosition step per stored cell in the scan
        /// direction, and Y counts finished rows.
        /// </summary>
        private void PositionX_in_buffer_INC()
        {
            Common.CScanVirtualMotorXPos += Common.CScan_SaveEveryPosition;
        }

        private void PositionX_in_buffer_DEC()
        {

            Common.CScanVirtualMotorXPos -= Common.CScan_SaveEveryPosition;
        }

        private void PositionY_in_buffer_INC()
        {
            Common.CScanVirtualMotorYPos += 1;
        }

        /// <summary>
        /// Loop index shared as a field by the rectifiers, the smoothing methods and
        /// ProcessAScanSignal_Get. Each of them sets it afresh, so it holds nothing between calls.
        /// </summary>
        int x_loop = 0;
        int temp = 0;

        int tempRectifiedValue = 0;

        /// <summary>
        /// Rectifies a byte trace around the midpoint 127 into output, which may be the same array
        /// because each index is read before it is written. Full wave takes |b − 127|, and the
        /// half-wave modes keep only the part above or below the midpoint; each mode adds offset.
        /// Results of 127 or more become 128 and results of 0 or less become 0, so a rectified
        /// trace spans 0..128. Other codes copy the bytes unchanged. Only output.Length elements
        /// are processed.
        /// </summary>
        public void customRectifierUnsafe(ref byte[] buffer, uint length, int offset, ref byte[] output, int RectifierType)
        {
            try
            {
                x_loop = 0;
                switch (RectifierType)
                {
                    // With offset 0, 200 gives 73, 127 gives 0, and 0 gives 127, which is stored
                    // as 128.
                    case (int)RectifierAction.FullWave:
                        for (x_loop = 0; x_loop < output.Length; x_loop++)
                        {
                            tempRectifiedValue = buffer[x_loop] - 127;
                            tempRectifiedValue = System.Math.Abs(tempRectifiedValue);
                            tempRectifiedValue += offset;
                            if (tempRectifiedValue >= 127)
                            {
                                output[x_loop] = 128;
                            }
                            else if (tempRectifiedValue <= 0)
                            {
                                output[x_loop] = 0;
                            }
                            else
                            {
                                output[x_loop] = (byte)tempRectifiedValue;
                            }
                        }
                        break;
                    // Positive half: b − 127 + offset, so 100 becomes 0 and 180 becomes 53. The
                    // negative half mirrors this as 127 − b + offset, so 100 becomes 27.
                    case (int)RectifierAction.HalfWave_Positive:
                        for (x_loop = 0; x_loop < output.Length; x_loop++)
                        {
                            tempRectifiedValue = (buffer[x_loop] - 127 + offset);
                            if (tempRectifiedValue >= 127)
                            {
                                output[x_loop] = 128;
                            }
                            else if (tempRectifiedValue <= 0)
                            {
                                output[x_loop] = 0;
                            }
                            else
                            {
                                output[x_loop] = (byte)tempRectifiedValue;
                            }
                        }
                        break;
                    case (int)RectifierAction.HalfWave_Negative:
                        for (x_loop = 0; x_loop < output.Length; x_loop++)
                        {
                            tempRectifiedValue = (buffer[x_loop] * -1) + 127 + offset;
                            if (tempRectifiedValue >= 127)
                            {
                                output[x_loop] = 128;
                            }
                            else if (tempRectifiedValue <= 0)
                            {
                                output[x_loop] = 0;
                            }
                            else
                            {
                                output[x_loop] = (byte)tempRectifiedValue;
                            }
                        }
                        break;
                    default:
                        for (x_loop = 0; x_loop < output.Length; x_loop++)
                        {
                            tempRectifiedValue = buffer[x_loop];
                            if (tempRectifiedValue >= 255)
                            {
                                output[x_loop] = 255;
                            }
                            else if (tempRectifiedValue <= 0)
                            {
                                output[x_loop] = 0;
                            }
                            else
                            {
                                output[x_loop] = (byte)tempRectifiedValue;
                            }
                        }
                        break;
                }
            }
            catch (Exception exc)
            {

            }
        }


        /// <summary>
        /// Vertical scale used for older file versions in the double rectifiers and in
        /// customRectifierUnsafe_OLD. It is public and static, so a change affects every instance.
        /// </summary>
        public static float AscanHeightScale = 2.0f;

        /// <summary>
        /// Double-to-byte rectifier that reads sample i from element 2 × i, the value slot of the
        /// analysis pairs. For files before version 7 the stored value is divided by Resolution,
        /// scaled by AscanHeightScale and doubled; from version 7 on it is used as it is. Unlike
        /// customRectifierUnsafe, it limits results to 0..255, not 128.
        /// </summary>
        public unsafe void customRectifierUnsafe_Double_ForVersion7(ref double[] buffer, uint length, int offset, ref byte[] output, int RectifierType)
        {
            try
            {
                fixed (double* bufferPtr = buffer)
                {
                    x_loop = 0;
                    switch (RectifierType)
                    {
                        case (int)RectifierAction.FullWave:


                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / UT.UT.Resolution) * AscanHeightScale);
                                    tempRectifiedValue = tempRectifiedValue * 2;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)(bufferPtr[2 * x_loop]);
                                }

                                // Here the midpoint is subtracted for old and new files alike,
                                // whereas customRectifierUnsafe_Double subtracts it only in the
                                // version 7 branch. A version 7 value of 200 thus gives 73 plus
                                // offset.
                                tempRectifiedValue -= 127;

                                tempRectifiedValue = System.Math.Abs(tempRectifiedValue);
                                tempRectifiedValue += offset;
                                if (tempRectifiedValue >= 255)
                                {
                                    output[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    output[x_loop] = 0;
                                }
                                else
                                {
                                    output[x_loop] = (byte)tempRectifiedValue;
                                }


                            }
                            break;
                        case (int)RectifierAction.HalfWave_Positive:
                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / UT.UT.Resolution) * AscanHeightScale) + offset;
                                    tempRectifiedValue = tempRectifiedValue * 2;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop]-127) + offset);
                                }




                                if (tempRectifiedValue >= 255)
                                {
                                    output[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    output[x_loop] = 0;
                                }
                                else
                                {
                                    output[x_loop] = (byte)tempRectifiedValue;
                                }
                            }
                            break;
                        case (int)RectifierAction.HalfWave_Negative:
                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / UT.UT.Resolution) * (-AscanHeightScale)) + offset;
                                    tempRectifiedValue = tempRectifiedValue * 2;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] * -1) + 127 + offset);
                                }

                                if (tempRectifiedValue >= 255)
                                {
                                    output[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    output[x_loop] = 0;
                                }
                                else
                                {
                                    output[x_loop] = (byte)tempRectifiedValue;
                                }
                            }
                            break;
                        default:
                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / (UT.UT.Resolution)) * AscanHeightScale) + 128;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)(bufferPtr[2 * x_loop]);
                                }
                                if (tempRectifiedValue >= 255)
                                {
                                    output[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    output[x_loop] = 0;
                                }
                                else
                                {
                                    output[x_loop] = (byte)tempRectifiedValue;
                                }
                            }
                            break;
                    }
                }

            }

            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Takes the same inputs and limits as the version 7 variant. ProcessAScanSignal_Get calls
        /// it with code 3. That code copies version 7 values unchanged within 0..255, and for older
        /// files maps a stored value v to (int)(v / Resolution × AscanHeightScale) + 128; 500 at
        /// Resolution 1000 with scale 2 gives 129.
        /// </summary>
        public unsafe void customRectifierUnsafe_Double(ref double[] buffer, uint length, int offset, ref byte[] output, int RectifierType)
        {
            try
            {
                fixed (double* bufferPtr = buffer)
                {
                    x_loop = 0;
                    switch (RectifierType)
                    {
                        case (int)RectifierAction.FullWave:


                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / UT.UT.Resolution) * AscanHeightScale);
                                    tempRectifiedValue = tempRectifiedValue * 2;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] - 127));
                                }

                                tempRectifiedValue = System.Math.Abs(tempRectifiedValue);
                                tempRectifiedValue += offset;
                                if (tempRectifiedValue >= 255)
                                {
                                    output[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    output[x_loop] = 0;
                                }
                                else
                                {
                                    output[x_loop] = (byte)tempRectifiedValue;
                                }
                            }
                            break;
                        case (int)RectifierAction.HalfWave_Positive:
                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / UT.UT.Resolution) * AscanHeightScale) + offset;
                                    tempRectifiedValue = tempRectifiedValue * 2;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] - 127 + offset));
                                }

                                if (tempRectifiedValue >= 255)
                                {
                                    output[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    output[x_loop] = 0;
                                }
                                else
                                {
                                    output[x_loop] = (byte)tempRectifiedValue;
                                }
                            }
                            break;
                        case (int)RectifierAction.HalfWave_Negative:
                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / UT.UT.Resolution) * (-AscanHeightScale)) + offset;
                                    tempRectifiedValue = tempRectifiedValue * 2;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] * -1 + 127 + offset));
                                }

                                if (tempRectifiedValue >= 255)
                                {
                                    output[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    output[x_loop] = 0;
                                }
                                else
                                {
                                    output[x_loop] = (byte)tempRectifiedValue;
                                }
                            }
                            break;
                        default:
                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / (UT.UT.Resolution)) * AscanHeightScale) + 128;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)(bufferPtr[2 * x_loop]);
                                }
                                if (tempRectifiedValue >= 255)
                                {
                                    output[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    output[x_loop] = 0;
                                }
                                else
                                {
                                    output[x_loop] = (byte)tempRectifiedValue;
                                }
                            }
                            break;
                    }
                }

            }

            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Writes a signed double trace for the MathNet filter. Every branch ends with result −
        /// 127, so code 3, as ProcessAScanSignal_Get uses it, turns a stored 200 into 73, 0 into
        /// −127 and 255 into 128. Nothing is clamped, and for code 3 old and new file versions are
        /// treated alike.
        /// </summary>
        public unsafe void customRectifierUnsafe_Double_in_Double_out(ref double[] buffer, uint length, int offset, ref double[] output, int RectifierType)
        {
            try
            {
                fixed (double* bufferPtr = buffer)
                {
                    x_loop = 0;
                    switch (RectifierType)
                    {
                        case (int)RectifierAction.FullWave:


                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / UT.UT.Resolution) * AscanHeightScale);
                                    tempRectifiedValue = tempRectifiedValue * 2;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop]  - 127));
                                }

                                tempRectifiedValue = System.Math.Abs(tempRectifiedValue);
                                tempRectifiedValue += offset;
                                output[x_loop] = tempRectifiedValue - 127;
                            }
                            break;
                        case (int)RectifierAction.HalfWave_Positive:
                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / UT.UT.Resolution) * AscanHeightScale) + offset;
                                    tempRectifiedValue = tempRectifiedValue * 2;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] - 127 + offset));
                                }


                                output[x_loop] = tempRectifiedValue - 127;
                            }
                            break;
                        case (int)RectifierAction.HalfWave_Negative:
                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] / UT.UT.Resolution) * (-AscanHeightScale)) + offset;
                                    tempRectifiedValue = tempRectifiedValue * 2;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)((bufferPtr[2 * x_loop] * -1 + 127 + offset));
                                }

                                output[x_loop] = tempRectifiedValue - 127;
                            }
                            break;
                        default:
                            for (x_loop = 0; x_loop < output.Length; x_loop++)
                            {
                                if (Common.SaveVersion_Of_CurrentFile < 7)
                                {
                                    tempRectifiedValue = (int)(bufferPtr[2 * x_loop]);
                                }
                                else
                                {
                                    tempRectifiedValue = (int)(bufferPtr[2 * x_loop]);
                                }

                                output[x_loop] = tempRectifiedValue - 127;
                            }
                            break;
                    }
                }

            }

            catch (Exception exc)
            {

            }
        }


        /// <summary>
        /// Rectifies a byte array in place around the midpoint average (128), stretched by
        /// AscanHeightScale. The mode comes from the device's current rectifier setting, not a
        /// parameter. With scale 2 and offset 0, full wave turns 100 into 56 and 200 into 144, and
        /// the half-wave modes set the unwanted side to 0. Results are limited to 0..255.
        /// </summary>
        public unsafe void customRectifierUnsafe_OLD(ref byte[] buffer, uint length, int offset)
        {
            try
            {
                fixed (byte* bufferPtr = buffer)
                {
                    switch (CommonDevices.UTDevice.setRectifier)
                    {
                        case (int)RectifierAction.FullWave:


                            for (x_loop = 0; x_loop < buffer.Length; x_loop++)
                            {
                                if (bufferPtr[x_loop] >= average)
                                {
                                    tempRectifiedValue = (int)(((bufferPtr[x_loop] - average) * AscanHeightScale)) + offset;

                                }
                                else
                                {
                                    tempRectifiedValue = (int)(((average - bufferPtr[x_loop]) * AscanHeightScale)) + offset;

                                }
                                if (tempRectifiedValue >= 255)
                                {
                                    bufferPtr[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    bufferPtr[x_loop] = 0;
                                }
                                else
                                {
                                    bufferPtr[x_loop] = (byte)tempRectifiedValue;
                                }
                            }

                            break;
                        case (int)RectifierAction.HalfWave_Positive:
                            for (x_loop = 0; x_loop < buffer.Length; x_loop++)
                            {
                                if (bufferPtr[x_loop] >= average)
                                {
                                    tempRectifiedValue = (int)(((bufferPtr[x_loop] - average) * AscanHeightScale)) + offset;
                                    if (tempRectifiedValue >= 255)
                                    {
                                        bufferPtr[x_loop] = 255;
                                    }
                                    else if (tempRectifiedValue <= 0)
                                    {
                                        bufferPtr[x_loop] = 0;
                                    }
                                    else
                                    {
                                        bufferPtr[x_loop] = (byte)tempRectifiedValue;
                                    }
                                }
                                else
                                {
                                    bufferPtr[x_loop] = 0;
                                }
                            }
                            break;
                        case (int)RectifierAction.HalfWave_Negative:
                            for (x_loop = 0; x_loop < buffer.Length; x_loop++)
                            {
                                if (bufferPtr[x_loop] >= average)
                                {
                                    bufferPtr[x_loop] = 0;
                                }
                                else
                                {
                                    tempRectifiedValue = (int)(((average - bufferPtr[x_loop]) * AscanHeightScale)) + offset;
                                    if (tempRectifiedValue >= 255)
                                    {
                                        bufferPtr[x_loop] = 255;
                                    }
                                    else if (tempRectifiedValue <= 0)
                                    {
                                        bufferPtr[x_loop] = 0;
                                    }
                                    else
                                    {
                                        bufferPtr[x_loop] = (byte)tempRectifiedValue;
                                    }
                                }
                            }
                            break;
                        default:
                            for (x_loop = 0; x_loop < buffer.Length; x_loop++)
                            {
                                tempRectifiedValue = bufferPtr[x_loop] + offset;
                                if (tempRectifiedValue >= 255)
                                {
                                    bufferPtr[x_loop] = 255;
                                }
                                else if (tempRectifiedValue <= 0)
                                {
                                    bufferPtr[x_loop] = 0;
                                }
                                else
                                {
                                    bufferPtr[x_loop] = (byte)tempRectifiedValue;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception exc)
            {

            }
        }

        public void AccumalateBuffer(ref int[] buff)
        {
        }

        int gateMaxBufferIndex;

        /// <summary>
        /// Uses the gate's end X as the measured index without looking at the trace.
        /// </summary>
        public int checkGateStaticOnly(ref TALTEREX.CommonEnums.Gate Gate, float AccumalationMultiplier)
        {
            return (int)Gate.GateCoordinates[1].X;
        }
        int gate2MaxBufferIndex, gate2MaxAmplitudeIndex;
        int MaxBufferCheckGateCount = 0;
        /// <summary>
        /// Finds the first threshold crossing from the gate start. The threshold is 255 minus the
        /// start point's Y, divided by AccumalationMultiplier; Y 55 with multiplier 1 gives 200.
        /// The search runs from the gate start to the end of the trace, not to the gate end. A gate
        /// with end X 0 or zero width is clamped and its end X returned. A result below
        /// UT.UT.flankErrorFactor triggers the search again, at most six more times.
        /// </summary>
        public int checkGateFlankOnly(ref TALTEREX.CommonEnums.Gate Gate, float AccumalationMultiplier, int GateIndex)
        {
            int Threshold = 255;

            if (Gate.GateCoordinates[1].X == 0 || Gate.GateCoordinates[0].X == Gate.GateCoordinates[1].X)
            {
                checkGateCoordinates(ref Gate);
                return (int)Gate.GateCoordinates[1].X;
            }

            else
            {
                gateMaxBufferIndex = FindFIRSTValueInBuffer((int)Gate.GateCoordinates[0].X, (int)UT.UT.Resolution, ((int)(Threshold) - (int)Gate.GateCoordinates[0].Y) / AccumalationMultiplier, true, GateIndex, Common.GateList[(int)GateIndex].FlankToSelect);
                MaxBufferCheckGateCount = 0;

                if (gateMaxBufferIndex < UT.UT.flankErrorFactor)
                {
                    while (gateMaxBufferIndex < UT.UT.flankErrorFactor)
                    {
                        gateMaxBufferIndex = FindFIRSTValueInBuffer((int)Gate.GateCoordinates[0].X, (int)UT.UT.Resolution, ((int)(Threshold) - (int)Gate.GateCoordinates[0].Y) / AccumalationMultiplier, true, GateIndex, Common.GateList[(int)GateIndex].FlankToSelect);
                        MaxBufferCheckGateCount += 1;

                        if (MaxBufferCheckGateCount > 5)
                            break;
                    }
                }
                return gateMaxBufferIndex;
            }
        }

        /// <summary>
        /// Clamps negative coordinates: start X and both Y values to 0, end X to 1. For example,
        /// (−5, −3)–(−2, 10) becomes (0, 0)–(1, 10).
        /// </summary>
        public void checkGateCoordinates(ref TALTEREX.CommonEnums.Gate Gate)
        {
            if (Gate.GateCoordinates[0].X < 0)
                Gate.GateCoordinates[0].X = 0;

            if (Gate.GateCoordinates[0].Y < 0)
                Gate.GateCoordinates[0].Y = 0;

            if (Gate.GateCoordinates[1].X < 0)
                Gate.GateCoordinates[1].X = 1;

            if (Gate.GateCoordinates[1].Y < 0)
                Gate.GateCoordinates[1].Y = 0;
        }


        /// <summary>
        /// Measures the gate's X span with FindMaxValueInBuffer, using the same threshold rule as
        /// checkGateFlankOnly, and stores the result in MeasureIndex. A gate with end X 0 or zero
        /// width is clamped and its end X returned.
        /// </summary>
        public int checkGatePeakOnly(ref TALTEREX.CommonEnums.Gate Gate, float AccumalationMultiplier, int GateIndex)
        {
            if (Gate.GateCoordinates[1].X == 0 || Gate.GateCoordinates[0].X == Gate.GateCoordinates[1].X)
            {
                checkGateCoordinates(ref Gate);
                return (int)Gate.GateCoordinates[1].X;
            }

            gate2MaxBufferIndex = FindMaxValueInBuffer((int)Gate.GateCoordinates[0].X, (int)Gate.GateCoordinates[1].X, (255 - (int)Gate.GateCoordinates[0].Y) / AccumalationMultiplier, ref Gate.PreviousGateIndex, GateIndex); ;

            Gate.MeasureIndex = gate2MaxBufferIndex;

            return gate2MaxBufferIndex;
        }

        /// <summary>
        /// Works like checkGatePeakOnly but calls FindMaxAmplitudeInBuffer_Thresholded, which
        /// leaves the gate's peak amplitude in PreviousGateIndex. MeasureIndex is not set here.
        /// </summary>
        public int checkGateAmplitudeOnly(ref TALTEREX.CommonEnums.Gate Gate, float AccumalationMultiplier, int GateIndex, bool UseDynamicPeakSelection)
        {
            if (Gate.GateCoordinates[1].X == 0 || Gate.GateCoordinates[0].X == Gate.GateCoordinates[1].X)
            {
                checkGateCoordinates(ref Gate);
                return (int)Gate.GateCoordinates[1].X;
            }

            gate2MaxAmplitudeIndex = FindMaxAmplitudeInBuffer_Thresholded((int)Gate.GateCoordinates[0].X, (int)Gate.GateCoordinates[1].X, (255 - (int)Gate.GateCoordinates[0].Y) / AccumalationMultiplier,ref Gate.PreviousGateIndex, GateIndex, UseDynamicPeakSelection);

            return gate2MaxAmplitudeIndex;
        }

        /// <summary>
        /// When tracking is on, the gate is moved to start OffsetForPeak after the reference gate's
        /// current index and to span Width. Gates that are not Fixed also shift by
        /// FlamkErrorInAnalysis_temp − flankErrorFactor, after which the temp value is set equal to
        /// the factor, so the shift happens once. With 12 and 10 the gate shifts by 2 now and by 0
        /// on the next call, unless the factor changes.
        /// </summary>
        public void checkGateTrackingPeakOnly(ref TALTEREX.CommonEnums.Gate Gate_index1, ref TALTEREX.CommonEnums.Gate Gate_Current, int MaxGate1, float AccumalationMultiplier)
        {
            if (Common.TrackGate == false)
                return;

            TALTEREX.GateType GateType = Gate_Current.GateType;

            switch (GateType)
            {
                case TALTEREX.GateType.Fixed:

                    Gate_Current.GateCoordinates[0].X = Gate_index1.CurrentIndexPositionOnAScanScreen + Gate_Current.OffsetForPeak;
                    Gate_Current.GateCoordinates[1].X = Gate_index1.CurrentIndexPositionOnAScanScreen + Gate_Current.OffsetForPeak + Gate_Current.Width; ;
                    break;
                default:
                    Gate_Current.GateCoordinates[0].X = Gate_index1.CurrentIndexPositionOnAScanScreen + Gate_Current.OffsetForPeak;
                    Gate_Current.GateCoordinates[1].X = Gate_index1.CurrentIndexPositionOnAScanScreen + Gate_Current.OffsetForPeak + Gate_Current.Width; ;
                    Gate_Current.GateCoordinates[0].X += +Common.FlamkErrorInAnalysis_temp - UT.UT.flankErrorFactor;
                    Gate_Current.GateCoordinates[1].X += +Common.FlamkErrorInAnalysis_temp - UT.UT.flankErrorFactor;

                    Common.FlamkErrorInAnalysis_temp = UT.UT.flankErrorFactor;
                    break;
            }
        }
        /// <summary>
        /// Applies the same one-time shift to a gate given as two points.
        /// </summary>
        public void checkGateTrackingFixedOnly(ref Microsoft.DirectX.Vector2[] Gate1, ref float Gate1_previous_value)
        {
            if (Common.TrackGate == false)
                return;
            Gate1[0].X += Common.FlamkErrorInAnalysis_temp - UT.UT.flankErrorFactor;
            Gate1[1].X += Common.FlamkErrorInAnalysis_temp - UT.UT.flankErrorFactor;

            Common.FlamkErrorInAnalysis_temp = UT.UT.flankErrorFactor;
        }

        public int[] gateBufferAccumalation;
        int max = 0;
        int maxIndex = 0;
        /// <summary>
        /// maxPositions[g] collects the peak index of each run found in gate g, and dataPositions
        /// collects the indices of the run being formed. The search methods share both and replace
        /// them on each search.
        /// </summary>
        public int[][] maxPositions;
        public int[] dataPositions;
        int bufferLoop = 0;
        public static float Threshold = 0;

        private int maxCount;

        float tempValue;
        int bufferGateSize;
        float averageSignalInGate;
        int tempAmplitudeValue;

        int maxVal = 0;


        int maxloop, maxloopInRun;
        byte maxInRun;
        float minimumPeakThreshold;
        private int dataRunCount;
        int[] tmpArr;

        /// <summary>
        /// Finds peaks in outputBuffer between startIndex and endIndex. A forward pass finds the
        /// first occurrence of the largest sample at or above Y_Threshold and puts it in
        /// Common.MaximumValueInGate2. A backward pass groups samples that reach both thresholds
        /// and are not below their comparison sample into runs; each closed run yields its highest
        /// point. The index returned belongs to the last run closed, the one nearest the gate
        /// start. With no closed run, the first-pass position is returned. A null trace, a start
        /// past the trace end or an exception returns 0.
        /// </summary>
        public int FindMaxAmplitudeInBuffer_Thresholded(int startIndex, int endIndex, float Y_Threshold, ref int previousIndex, int GateIndex, bool UseDynamicPeakSelection)
        {
            try
            {
                max = 0;
                maxIndex = -1;
                Common.MaximumValueInGate2 = 0;
                if (endIndex != startIndex)
                {
                    bufferGateSize = System.Math.Abs(endIndex - startIndex);
                    dataPositions = new int[bufferGateSize];

                    // A missing outer array, or one of length GateIndex + 1 or less, is replaced
                    // by a new one of GateIndex + 1 entries, which drops the entries of the other
                    // gates.
                    if (maxPositions == null)
                    {
                        maxPositions = new int[GateIndex + 1][];
                        maxPositions[GateIndex] = new int[bufferGateSize];
                    }
                    else if (maxPositions.Length <= GateIndex + 1)
                    {
                        maxPositions = new int[GateIndex + 1][];
                        maxPositions[GateIndex] = new int[bufferGateSize];
                    }
                    else
                    {
                        maxPositions[GateIndex] = new int[bufferGateSize];
                    }
                }
                if (outputBuffer == null)
                    return 0;

                if (startIndex >= outputBuffer.Length)
                    return 0;

                // The bounds are put in order and clamped to the trace. On a 256-sample trace, 100
                // to 300 becomes 100 to 255, and 200 to 100 becomes 100 to 200.
                if (endIndex >= outputBuffer.Length)
                    endIndex = outputBuffer.Length - 1;

                if (startIndex > endIndex)
                {
                    temp = endIndex;
                    endIndex = startIndex;
                    startIndex = temp;
                }

                if (startIndex < 0)
                    startIndex = 0;
                if (endIndex >= outputBuffer.Length)
                    endIndex = outputBuffer.Length - 1;

                tempValue = 0;
                maxCount = 0;

                if (bufferGateSize > 0)
                {
                    maxIndex = 0;
                    averageSignalInGate = 0;
                    maxCount = 0;
                    tempAmplitudeValue = 0;
                    for (bufferLoop = startIndex; bufferLoop < endIndex; bufferLoop++)
                    {
                        averageSignalInGate += outputBuffer[bufferLoop];
                        tempAmplitudeValue = Convert.ToInt32(outputBuffer[bufferLoop]);
                        // The comparison is strictly greater, so ties keep the first occurrence.
                        // The loop stops before endIndex, so that sample is not examined.
                        if (tempAmplitudeValue >= Y_Threshold && tempAmplitudeValue > max && bufferLoop >= startIndex && bufferLoop <= endIndex)
                        {
                            max = tempAmplitudeValue;
                            Common.MaximumValueInGate2 = max;
                            maxIndex = bufferLoop;

                            maxPositions[GateIndex][0] = bufferLoop;
                        }
                    }

                    // Both values are integers, so the band test holds only when max equals the
                    // stored value. Either way previousIndex ends equal to max, and since callers
                    // pass Gate.PreviousGateIndex, that field holds the last peak amplitude.
                    if (max < previousIndex + 1 && max > previousIndex - 1)
                        max = previousIndex;
                    else
                        previousIndex = max;

                    maxCount = 0;

                    dataRunCount = 0;

                    // With dynamic selection the lower limit is max − max × DynamicPeakSelection /
                    // 100, but never above max − 2; for a peak of 200, at least 198 to 200
                    // qualify. Without it only samples at the level of max qualify.
                    if (UseDynamicPeakSelection == true)
                    {

                        minimumPeakThreshold = max - (max * (Common.GateList[GateIndex].DynamicPeakSelection / 100));
                        if (minimumPeakThreshold >= max - 2)
                            minimumPeakThreshold = max - 2;
                    }
                    else
                        minimumPeakThreshold = max;

                    if (bufferGateSize > 0)
                    {
                        // The backward scan starts DPSPeakTroughCheck samples before endIndex, so
                        // the look-ahead ends before endIndex, and it stops before startIndex.
                        for (bufferLoop = endIndex - Common.DPSPeakTroughCheck; bufferLoop > startIndex; bufferLoop--)
                        {
                            tempValue = Convert.ToSingle(outputBuffer[bufferLoop]);


                            if (tempValue >= Y_Threshold)
                            {
                                int tempGetMaxFromArray = 0;
                                if (Common.DPSIgnoreSmallPeaks)
                                {
                                    //Create a temp Array for every index to get the max over the number of indexes determined by DPSPeakTroughCheck
                                    //        and then make the peak check only against the max value found in the temporary array
                                    //        This will overcome small peaks on a flank
                                    try
                                    {
                                        // Array.Copy widens the bytes to ints. If the copy throws,
                                        // the sample is compared with itself and so passes.
                                        tmpArr = new int[Common.DPSPeakTroughCheck];
                                        System.Array.Copy(outputBuffer, bufferLoop, tmpArr, 0, Common.DPSPeakTroughCheck); //the size of the array passed in the 4th argument is the number of elements that will be copied
                                        tempGetMaxFromArray = GetMaxFromArray(tmpArr);
                                    }
                                    catch (Exception exc)
                                    {
                                        tempGetMaxFromArray = (int)tempValue;
                                    }
                                }
                                else
                                {
                                    // Without small-peak handling, a sample must be at least as
                                    // high as its right-hand neighbour.
                                    tempGetMaxFromArray = outputBuffer[bufferLoop + 1];
                                }

                                if (tempValue >= minimumPeakThreshold)
                                {
                                    if (tempValue >= Convert.ToSingle(tempGetMaxFromArray))
                                    {
                                        dataPositions[dataRunCount] = bufferLoop;
                                        dataRunCount += 1;
                                    }
                                }

                                // A run ends at the first sample over Y_Threshold that does not
                                // join it. Its highest point, with ties going to the larger index,
                                // is stored and becomes maxIndex. A run still open when the scan
                                // reaches startIndex is not stored.
                                if (dataRunCount != 0)
                                {
                                    if (bufferLoop != dataPositions[dataRunCount - 1])
                                    {
                                        maxInRun = outputBuffer[dataPositions[dataRunCount - 1]];
                                        maxloopInRun = 0;
                                        for (maxloop = dataRunCount - 1; maxloop >= 0; maxloop--)
                                        {
                                            if (outputBuffer[dataPositions[maxloop]] >= maxInRun)
                                            {
                                                maxInRun = outputBuffer[dataPositions[maxloop]];
                                                maxIndex = dataPositions[maxloop];

                                                maxloopInRun = maxloop;
                                            }
                                        }

                                        maxPositions[GateIndex][maxCount] = dataPositions[maxloopInRun];
                                        maxCount += 1;
                                        dataRunCount = 0;
                                    }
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
                        // With runs found, the gate's list is the run peaks followed by maxIndex,
                        // and nothing is stored when MaxPositionBuffer is null. Without runs the
                        // list is just [maxIndex].
                        if (maxCount > 0)
                        {
                            if (MaxPositionBuffer != null)
                            {
                                MaxPositionBuffer[GateIndex] = new int[maxCount + 1];
                                System.Array.ConstrainedCopy(maxPositions[GateIndex], 0, MaxPositionBuffer[GateIndex], 0, maxCount);

                                MaxPositionBuffer[GateIndex][maxCount] = maxIndex;
                            }
                            return maxIndex;
                        }
                        else
                        {
                            maxCount = 0;
                            maxPositions[GateIndex][maxCount] = dataPositions[0];

                            if (MaxPositionBuffer == null)
                                MaxPositionBuffer = new int[GateIndex + 1][];

                            MaxPositionBuffer[GateIndex] = new int[maxCount + 1];

                            System.Array.ConstrainedCopy(maxPositions[GateIndex], 0, MaxPositionBuffer[GateIndex], 0, maxCount);
                            MaxPositionBuffer[GateIndex][maxCount] = maxIndex;
                        }
                    }
                    catch (Exception exc)
                    {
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
            catch (Exception exc)
            {
                return 0;
            }
        }


        /// <summary>
        /// Returns the largest element, starting from 0, so an empty or all-negative array gives 0.
        /// </summary>
        public int GetMaxFromArray(int[] data)
        {
            int Maximum = 0;
            foreach (int tmpInt in data)
            {
                if (tmpInt > Maximum)
                    Maximum = tmpInt;
            }

            return Maximum;
        }
        /// <summary>
        /// Peak search like FindMaxAmplitudeInBuffer_Thresholded, with these differences.
        /// Common.MaximumValueInGate2 gets the largest sample in the gate whatever Y_Threshold is.
        /// Dynamic selection always applies, and the backward scan starts two samples before
        /// endIndex. A run also ends at a sample below Y_Threshold, and previousIndex is neither
        /// read nor changed. maxPositions must already have a slot for GateIndex.
        /// </summary>
        public int FindMaxValueInBuffer(int startIndex, int endIndex, float Y_Threshold, ref int previousIndex, int GateIndex)
        {
            max = 0;
            maxIndex = -1;

            if (endIndex != startIndex)
            {
                bufferGateSize = System.Math.Abs(endIndex - startIndex);

                if (MaxGateLength < bufferGateSize)
                {
                    MaxGateLength = bufferGateSize;
                }

                dataPositions = new int[bufferGateSize];
                maxPositions[GateIndex] = new int[bufferGateSize];
            }
            if (outputBuffer == null)
                return 0;

            if (startIndex >= outputBuffer.Length)
                return 0;

            if (endIndex >= outputBuffer.Length)
                endIndex = outputBuffer.Length - 1;

            if (startIndex > endIndex)
            {
                temp = endIndex;
                endIndex = startIndex;
                startIndex = temp;
            }

            if (startIndex < 0)
                startIndex = 0;
            if (endIndex >= outputBuffer.Length)
                endIndex = outputBuffer.Length - 1;

            tempValue = 0;

            if (bufferGateSize > 0)
            {
                averageSignalInGate = 0;
                for (bufferLoop = startIndex; bufferLoop < endIndex; bufferLoop++)
                {
                    // Uses ≥, so the last occurrence of the maximum wins, though only its value is
                    // kept.
                    if (outputBuffer[bufferLoop] >= max && bufferLoop >= startIndex && bufferLoop <= endIndex)
                    {
                        max = outputBuffer[bufferLoop];
                    }
                }
                Common.MaximumValueInGate2 = max;
            }
            else
            {
                return 0;
            }
            maxCount = 0;
            dataRunCount = 0;

            minimumPeakThreshold = max - (max * (Common.GateList[GateIndex].DynamicPeakSelection / 100));
            if (minimumPeakThreshold >= max - 2)
                minimumPeakThreshold = max - 2;

            if (bufferGateSize > 0)
            {
                tmpArr = new int[Common.DPSPeakTroughCheck];
                for (bufferLoop = endIndex - 2; bufferLoop > startIndex; bufferLoop--)
                {
                    tempValue = Convert.ToSingle(outputBuffer[bufferLoop]);

                    if (tempValue >= Y_Threshold)
                    {

                        maxVal = 0;
                        if (Common.DPSIgnoreSmallPeaks)
                        {
                            //Create a temp Array for every index to get the max over the number of indexes determined by DPSPeakTroughCheck
                            //        and then make the peak check only against the max value found in the temporary array
                            //        This will overcome small peaks on a flank
                            try
                            {
                                // The look-ahead window is used only when it fits before the trace
                                // end. Otherwise the sample is compared with itself.
                                if (bufferLoop + Common.DPSPeakTroughCheck < outputBuffer.Length)
                                {
                                    System.Array.Copy(outputBuffer, bufferLoop, tmpArr, 0, Common.DPSPeakTroughCheck); //the size of the array passed in the 4th argument is the number of elements that will be copied
                                    maxVal = GetMaxFromArray(tmpArr);
                                }
                                else
                                {
                                    maxVal = (int)tempValue;
                                }
                            }
                            catch (Exception exc)
                            {
                                maxVal = (int)tempValue;
                            }
                        }
                        else
                        {
                            maxVal = outputBuffer[bufferLoop + 1];
                        }

                        if (tempValue >= minimumPeakThreshold)
                        {
                            if (tempValue >= Convert.ToSingle(maxVal))
                            {
                                dataPositions[dataRunCount] = bufferLoop;
                                dataRunCount += 1;
                            }
                        }
                    }



                    if (dataRunCount != 0)
                    {
                        if (bufferLoop != dataPositions[dataRunCount - 1])
                        {
                            maxInRun = outputBuffer[dataPositions[dataRunCount - 1]];
                            maxloopInRun = 0;
                            for (maxloop = dataRunCount - 1; maxloop >= 0; maxloop--)
                            {
                                if (outputBuffer[dataPositions[maxloop]] >= maxInRun)
                                {
                                    maxInRun = outputBuffer[dataPositions[maxloop]];
                                    maxIndex = dataPositions[maxloop];

                                    maxloopInRun = maxloop;
                                }
                            }

                            maxPositions[GateIndex][maxCount] = dataPositions[maxloopInRun];
                            maxCount += 1;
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
                // With no run found, the gate's list becomes [0] and 0 is returned. With a null
                // MaxPositionBuffer that store throws, the empty catch takes the exception, and
                // maxIndex, still −1, is returned.
                if (maxCount > 0)
                {
                    if (MaxPositionBuffer != null)
                    {
                        MaxPositionBuffer[GateIndex] = new int[maxCount + 1];
                        System.Array.ConstrainedCopy(maxPositions[GateIndex], 0, MaxPositionBuffer[GateIndex], 0, maxCount);

                        MaxPositionBuffer[GateIndex][maxCount] = maxIndex;
                    }
                    return maxIndex;
                }
                else
                {
                    MaxPositionBuffer[GateIndex] = new int[1];
                    return 0;
                }
            }
            catch { }

            return maxIndex;
        }

        /// <summary>
        /// Finds the start of a threshold crossing. For FlankNumber 0 or 1 it scans backward over
        /// the whole range and keeps the last hit, which is the lowest index at or above
        /// Y_Threshold. For higher numbers it scans forward and counts rising crossings, stopping
        /// at the FlankNumber-th; a rising crossing is a sample at or above the threshold that
        /// follows one below it or sits at the range start. With threshold 100 and samples 20, 120,
        /// 130, 40, 110 from start s, flank 1 gives s + 1 and flank 2 gives s + 4.
        /// </summary>
        public int FindFIRSTValueInBuffer(int startIndex, int endIndex, float Y_Threshold, bool FirstGate, int GateIndex, int FlankNumber)
        {
            max = 0;
            maxIndex = -1;
            maxPositions[GateIndex] = new int[bufferGateSize];
            if (outputBuffer == null)
            {
                return 0;
            }

            if (startIndex >= outputBuffer.Length)
            {
                return 0;
            }

            maxPositions[GateIndex] = new int[bufferGateSize];

            if (endIndex >= outputBuffer.Length)
            {
                endIndex = outputBuffer.Length - 1;
            }


            if (startIndex > endIndex)
            {
                temp = endIndex;
                endIndex = startIndex;
                startIndex = temp;
            }

            if (startIndex < 0)
            {
                startIndex = 0;
            }

            if (endIndex >= outputBuffer.Length)
            {
                endIndex = outputBuffer.Length - 1;
            }

            if (FlankNumber <= 1)
            {
                for (bufferLoop = endIndex; bufferLoop >= startIndex; bufferLoop--)
                {
                    // An exception inside the scan returns the middle of the range; for example,
                    // 100 to 200 gives 150.
                    try
                    {
                        if (outputBuffer[bufferLoop] >= Y_Threshold)
                        {
                            max = outputBuffer[bufferLoop];
                            maxIndex = bufferLoop;
                        }
                    }
                    catch (Exception exc)
                    {
                        return (((endIndex - startIndex) / 2) + startIndex);

                    }
                }
            }
            else
            {
                int FlankCount = 0;
                bool _valueIsGreater = true;
                for (bufferLoop = startIndex; bufferLoop <= endIndex; bufferLoop++)
                {
                    try
                    {
                        if (outputBuffer[bufferLoop] >= Y_Threshold)
                        {
                            if (_valueIsGreater)
                            {
                                max = outputBuffer[bufferLoop];
                                maxIndex = bufferLoop;
                                FlankCount += 1;
                            }
                            _valueIsGreater = false;

                            if (FlankCount >= FlankNumber)
                                break;
                        }
                        else
                            _valueIsGreater = true;
                    }
                    catch (Exception exc)
                    {
                        return (((endIndex - startIndex) / 2) + startIndex);

                    }

                }



            }


            // For the first gate, FlankOffset is added even when nothing was found and maxIndex is
            // −1. Only after that is a result equal to startIndex turned into 0.
            if (FirstGate)
            {

                maxIndex += Common.GateList[GateIndex].FlankOffset;

            }


            if (maxIndex == startIndex)
            {
                maxIndex = 0;
            }


            // The gate's lists become [maxIndex] and [maxIndex, maxIndex]. maxPositions must
            // already have a slot for GateIndex.
            maxPositions[GateIndex] = new int[1];
            maxPositions[GateIndex][0] = maxIndex;
            maxCount = 1;

            try
            {
                if (MaxPositionBuffer != null)
                {
                    MaxPositionBuffer[GateIndex] = new int[2];
                    System.Array.ConstrainedCopy(maxPositions[GateIndex], 0, MaxPositionBuffer[GateIndex], 0, 1);

                    MaxPositionBuffer[GateIndex][1] = maxIndex;
                }
                return maxIndex;

            }
            catch (Exception exc)
            {

            }
            return maxIndex;
        }

        int spaceCount;

        /// <summary>
        /// Scans forward for ten consecutive samples at or below Y_Threshold and returns the index
        /// of the tenth. A peak above the threshold up to s + 30 followed by quiet samples gives s
        /// + 40. Quiet samples at the very start count too, so a range that opens quiet returns s +
        /// 9. Without ten in a row, it returns the last quiet index seen, or −1 if there was none.
        /// </summary>
        public int FindEndOfFirstPeakValueInBuffer(int startIndex, int endIndex, float Y_Threshold)
        {
            max = 0;
            maxIndex = -1;
            spaceCount = 0;
            if (outputBuffer == null)
            {
                return 0;
            }

            if (startIndex >= outputBuffer.Length)
            {
                return 0;
            }

            if (endIndex >= outputBuffer.Length)
            {
                endIndex = outputBuffer.Length - 1;
            }


            if (startIndex > endIndex)
            {
                temp = endIndex;
                endIndex = startIndex;
                startIndex = temp;
            }

            if (startIndex < 0)
            {
                startIndex = 0;
            }

            if (endIndex >= outputBuffer.Length)
            {
                endIndex = outputBuffer.Length - 1;
            }

            for (bufferLoop = startIndex; bufferLoop <= endIndex; bufferLoop++)
            {
                try
                {
                    if (outputBuffer[bufferLoop] <= Y_Threshold)
                    {
                        maxIndex = bufferLoop;

                        spaceCount++;
                        if (spaceCount >= 10)
                            break;
                    }
                    else
                    {
                        spaceCount = 0;
                    }
                }
                catch (Exception exc)
                {
                    return (((endIndex - startIndex) / 2) + startIndex);

                }
            }

            if (maxIndex == 0)
            {
                maxIndex = 0;
            }


            return maxIndex;
        }

        int data_width;
        int data_height;

        int layer_loop;
        int data_loop_y;
        int data_loop_x;
        /// <summary>
        /// Mirrors every row of every layer left to right. Example: a row a b c d becomes d c b a.
        /// The sizes are cut to whole cells, so a part cell at the row end is left out.
        /// </summary>
        public void FlipDataHorizontally()
        {
            try
            {
                // A part cell is left out: a width of 105 with a step of 10 gives 10 columns.
                data_width = (int)(Common.CScanWidth / CheckRemainder(Common.CScan_SaveEveryPosition));
                data_height = (int)(Common.CScanLength / CheckRemainder(Common.CScan_VerticalIncrement));

                // Each row is copied out before it is written back, because mirroring in place
                // would read cells already overwritten.
                data_Row_temp = new float[data_width];

                // Only the cScanBuffer layers are mirrored. The filtered and low-pass sets change
                // only where they share arrays with it, as applyAllSettings can arrange.
                for (layer_loop = 0; layer_loop < cScanBuffer.Length; layer_loop++)
                {
                    for (data_loop_y = 0; data_loop_y < data_height; data_loop_y++)
                    {

                        for (data_loop_x = 0; data_loop_x < data_width; data_loop_x++)
                        {
                            ptrPosition = ((data_loop_y) * data_width + (data_loop_x));

                            if (ptrPosition >= cScanBuffer[layer_loop].Length)
                                break;

                            data_Row_temp[data_loop_x] = cScanBuffer[layer_loop][ptrPosition];
                        }

                        // Position x − 1 takes row entry width − x, so with width 4, position 0
                        // gets entry 3 and position 3 gets entry 0.
                        for (data_loop_x = 1; data_loop_x <= data_width; data_loop_x++)
                        {
                            ptrPosition = ((data_loop_y) * data_width + (data_loop_x - 1));

                            if (ptrPosition >= cScanBuffer[layer_loop].Length)
                                break;

                            cScanBuffer[layer_loop][ptrPosition] = data_Row_temp[data_width - data_loop_x];
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // A failure is shown to the user, and the row buffer is released afterward in
                // either case.
                System.Windows.Forms.MessageBox.Show(exc.ToString());
            }

            data_Row_temp = null;
        }


        /// <summary>
        /// Scratch index and row copy of FlipDataHorizontally, kept as fields.
        /// </summary>
        int ptrPosition;
        float[] data_Row_temp;

        /// <summary>
        /// Windowing_decay and Windowing_envelope set it before use, so the starting 1 applies only
        /// until either of them has run.
        /// </summary>
        float decayRate = 1;

        /// <summary>
        /// Starts at 2048, and FindMaxValueInBuffer raises it to the widest gate span seen: a span
        /// of 3,000 raises it to 3,000, while spans up to 2048 leave it unchanged.
        /// </summary>
        int MaxGateLength = 2048;

    }
}
