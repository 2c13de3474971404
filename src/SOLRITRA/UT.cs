using System;
using System.Runtime.InteropServices;
using TALTEREX;

namespace UT
{
    /// <summary>
    /// The ultrasonic instrument (the USB UT box). The set* fields are the requested settings that
    /// the windows change and the settings files save; applyAllSettings and applyBufferLength bring
    /// them into force (the static values read by analysis and drawing) and send them to the box.
    /// Captured A-scans go into a native ring buffer of setBufferSize bytes a capture, written at
    /// CaptureBufferPtr and read by the analysis at CaptureBufferGetDataPtr.
    /// </summary>
    public unsafe class UT
    {
        public enum ProbeFrequencEnum
        {
            Probe1,
            Probe2,
            Probe3,
            Probe4,
            Probe5
        }
        public enum TriggerSource
        {
            Internal_Trigger,
            External_Trigger_Software_UT350
        }
        public enum UTDevice
        {
            UT350
        }

        #region Probe tables (index = ProbeFrequencyIndex)
        public static string[] ProbeFreqText = { "2.5", "5", "5", "5", "10" };
        /// <summary>
        /// Probe centre frequencies in MHz.
        /// </summary>
        public static float[] ProbeFreq = { 2.5f, 5f, 5f, 5f, 10f };
        /// <summary>
        /// Software filter cutoffs in kHz, an octave above and below each probe frequency.
        /// </summary>
        public static int[] LowPassFreq = { 5000, 10000, 10000, 10000, 20000 };
        public static int[] HighPassFreq = { 1250, 2500, 2500, 2500, 5000 };
        #endregion

        #region Settings in force
        /// <summary>
        /// Samples a capture fed to analysis, and samples of a displayed or saved A-scan record.
        /// </summary>
        public static uint Resolution;
        public static uint Resolution_Display;
        public static int windowing_size;
        public static int flankErrorFactor;
        /// <summary>
        /// Gain in force in dB, at most 80.
        /// </summary>
        public static float CurrentGain;
        /// <summary>
        /// Trigger delay in us.
        /// </summary>
        public static double delayTimePeriod;
        /// <summary>
        /// Time in us at the end of the A-scan (delay plus the buffer's duration).
        /// </summary>
        public static float bufferTimePeriod;
        /// <summary>
        /// Distance in mm covered by the A-scan, and at its start and end.
        /// </summary>
        public static float bufferDistance;
        public static float bufferDistanceStart;
        public static float bufferDistanceEnd;
        /// <summary>
        /// Handshake with the A-scan drawing: the display sets it, analysis copies one trace and
        /// clears it.
        /// </summary>
        public static bool CopyBuffer;
        private static double samplesPerMicrosecond = 50;
        private static double velocity = 5.96;
        #endregion

        #region Capture ring buffer
        public static byte* CaptureBufferPtrHead;
        public static byte* CaptureBufferPtr;
        public static byte* CaptureBufferPtrHead_Analysis;
        public static byte* CaptureBufferGetDataPtr;
        /// <summary>
        /// Ring length in bytes, a whole number of captures.
        /// </summary>
        public static long captureBufferLength;
        private static long allocatedLength;
        #endregion

        #region Requested settings
        public int setBufferSize = 2000;
        public int setBufferSizeTEMP = 2000;
        /// <summary>
        /// 0 full wave, 1 positive half, 2 negative half, 3 RF.
        /// </summary>
        public int setRectifier = 0;
        /// <summary>
        /// Software low-pass and high-pass cutoffs in kHz (25000 and 0 = off).
        /// </summary>
        public int set_f_H = 25000;
        public int set_f_L = 0;
        public int setSoftwareFilterOn = 0;
        public int setFilterOrder = 15;
        /// <summary>
        /// 0..3 = 50, 25, 12.5, 6.25 MHz.
        /// </summary>
        public int setSamplingRate = 0;
        public float setGain = 41.4f;
        /// <summary>
        /// Trigger delay in samples.
        /// </summary>
        public int setTriggerDelay = 2;
        /// <summary>
        /// Pulse width as a trackbar index (see calcIndextoPulseWidth).
        /// </summary>
        public int setPulseWidth = 2;
        public float setPulseVoltage = 100.3f;
        public int setAveraging = 1;
        public int setPulseRepetitiveFrequency = 100;
        /// <summary>
        /// Material velocity in mm/us.
        /// </summary>
        public double setMaterialVelocity = 5.96;
        public int setFlankErrorFactor = 0;
        public int setWindowing_size = 2;
        /// <summary>
        /// Hardware high-pass: 0 = 12 kHz, 1 = 600 kHz.
        /// </summary>
        public int setHardware_HPF = 0;
        /// <summary>
        /// 0 single crystal, 1 dual.
        /// </summary>
        public int UTCrystalType = 0;
        public SmoothingType setSmoothingType = SmoothingType.Peak_Average;
        public EnvelopeType setEnvelopeUTSignal = EnvelopeType.EnvelopeOff;
        public ProbeFrequencEnum ProbeFrequencyIndex = ProbeFrequencEnum.Probe2;
        public UTDevice Attached_UT_Device = UTDevice.UT350;
        public int offsetData;
        public int UTDataDifference_Previous;
        #endregion

        private readonly USBUT.UTBox box = new USBUT.UTBox();

        public UT()
        {
            applyBufferLength();
            windowing_size = setWindowing_size;
            CurrentGain = setGain;
        }

        #region Device
        public void initializeDevice()
        {
            box.Open();
        }

        /// <summary>
        /// Brings the requested settings into force and sends them to the box. With resetBuffers the
        /// requested buffer length (setBufferSizeTEMP) is applied and the capture ring rebuilt.
        /// </summary>
        public void applyAllSettings(bool resetBuffers)
        {
            if (resetBuffers)
            {
                setBufferSize = setBufferSizeTEMP;
                InitializeBuffer();
            }
            applyBufferLength();
            windowing_size = setWindowing_size;
            flankErrorFactor = setFlankErrorFactor;
            CurrentGain = Math.Min(setGain, 80f);
            box.GainDb = CurrentGain;
            applyAveraging();
        }

        /// <summary>
        /// Brings setBufferSize, the sampling rate, trigger delay and velocity into force: the
        /// record lengths and the A-scan's time and distance scales.
        /// </summary>
        public void applyBufferLength()
        {
            Resolution = Resolution_Display = (uint)setBufferSize;
            samplesPerMicrosecond = 50.0 / (1 << setSamplingRate);
            velocity = setMaterialVelocity;
            delayTimePeriod = setTriggerDelay / samplesPerMicrosecond;
            bufferTimePeriod = (float)(delayTimePeriod + setBufferSize / samplesPerMicrosecond);
            bufferDistanceStart = calcTimeToDistance(delayTimePeriod);
            bufferDistanceEnd = calcTimeToDistance(bufferTimePeriod);
            bufferDistance = bufferDistanceEnd - bufferDistanceStart;
        }

        public void applyAveraging()
        {
            box.Averaging = setAveraging;
        }

        public void applyTriggerSource(int source, bool wait)
        {
            box.SoftwareTrigger = source == (int)TriggerSource.External_Trigger_Software_UT350;
        }

        public void sendPulse()
        {
            box.Pulse();
        }

        /// <summary>
        /// Allocates the capture ring (setBufferSize bytes for each of Common.BufferLengthOfCaptures
        /// captures) and points every cursor at its head. The memory is only replaced when it must grow.
        /// </summary>
        public void InitializeBuffer()
        {
            captureBufferLength = (long)setBufferSize * Math.Max(Common.BufferLengthOfCaptures, Common.BufferLengthOfCaptures_DEFAULT);
            if (captureBufferLength > allocatedLength)
            {
                if (CaptureBufferPtrHead != null)
                {
                    Marshal.FreeHGlobal((IntPtr)CaptureBufferPtrHead);
                }
                CaptureBufferPtrHead = (byte*)Marshal.AllocHGlobal((IntPtr)captureBufferLength);
                allocatedLength = captureBufferLength;
            }
            CaptureBufferPtrHead_Analysis = CaptureBufferPtr = CaptureBufferGetDataPtr = CaptureBufferPtrHead;
        }

        /// <summary>
        /// Captures one A-scan into the ring at CaptureBufferPtr (wrapping to the head when the ring
        /// is full), moves the pointer on and counts the capture. Returns the samples captured, 0 for none.
        /// </summary>
        public int getDataByPointer2_WORKING(bool wait, bool reduceSpeed, bool inResetMotion, float periodMs)
        {
            if (captureBufferLength < setBufferSize)
            {
                InitializeBuffer();
            }
            if (CaptureBufferPtr - CaptureBufferPtrHead + setBufferSize > captureBufferLength)
            {
                CaptureBufferPtr = CaptureBufferPtrHead;
            }
            int length = box.Capture(CaptureBufferPtr, setBufferSize);
            if (length > 0)
            {
                CaptureBufferPtr += setBufferSize;
                Common.NumberOfCaptures++;
                Common.NumberOfCapturesTotal++;
            }
            return length;
        }

        public int getData(bool wait)
        {
            return getDataByPointer2_WORKING(wait, false, false, 0);
        }
        #endregion

        #region Conversions
        /// <summary>
        /// Gain trackbar index to dB: 0.1 dB a step (the default index 414 is 41.4 dB).
        /// </summary>
        public float calcIndextoGain(int index)
        {
            return index / 10f;
        }

        public int calcGainToIndex(float gain)
        {
            return (int)Math.Round(gain * 10);
        }

        /// <summary>
        /// Pulse width trackbar index 1..25 to ns: 50 ns to 530 ns in 20 ns steps.
        /// </summary>
        public float calcIndextoPulseWidth(int index)
        {
            return 50 + (index - 1) * 20;
        }

        public int calcPulseWidthToIndex(int width)
        {
            return (int)Math.Round((width - 50) / 20.0) + 1;
        }

        /// <summary>
        /// Pulse width in ns to the probe frequency in Hz it matches (a half period).
        /// </summary>
        public float calcPulseWidthToFrequency(float width)
        {
            return 1e9f / (2 * width);
        }

        public int calcFrequencyToPulseWidth(float frequency)
        {
            return (int)Math.Round(1e9 / (2 * frequency));
        }

        /// <summary>
        /// Pulse voltage trackbar index to volts: one volt a step above the 0.3 V the pulser adds.
        /// </summary>
        public float calcIndextoPulseVoltage(int index)
        {
            return index + 0.3f;
        }

        public int calcPulseVoltageToIndex(float voltage)
        {
            return (int)Math.Round(voltage - 0.3f);
        }

        /// <summary>
        /// Sample-index difference to distance in mm (pulse-echo: half the path) at velocity mm/us.
        /// </summary>
        public double calcBufferIndexToDistance(double indexDelta, double velocity)
        {
            return indexDelta / samplesPerMicrosecond * velocity / 2;
        }

        /// <summary>
        /// Time in us to distance in mm (pulse-echo); velocity 0 uses the material velocity in
        /// force.
        /// </summary>
        public static float calcTimeToDistance(double time, double velocity = 0)
        {
            return (float)(time * (velocity != 0 ? velocity : UT.velocity) / 2);
        }

        public static float calcDistanceToTime(float distance)
        {
            return (float)(distance * 2 / velocity);
        }
        #endregion
    }
}
