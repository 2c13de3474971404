using System;

namespace UT400
{
    public partial class Receiver
    {
        private bool isactive;
        /// <summary>
        /// Is the AScan Active.  When false, no data is recorded when a trigger happens
        /// </summary>
        public bool IsActive
        {
            get { return isactive; }
            set { isactive = value; }
        }

        private int[] ascan;
        /// <summary>
        /// The Ascan for this recevier.  Any oscillation functions or processing type
        /// from the reciver options will be processed and returned with this method.
        /// </summary>
        public int[] Ascan
        {
            get
            {
                return ascan;
            }
            // Processing runs on assignment, so the getter returns samples that have already been
            // through every enabled stage.
            set
            {
                //process the ascan with any IIR, FIR, processing type as needed
                if (issin)
                {
                    int i = 0;
                    // The period in samples is 50 / SINFreq, so SINFreq 1 gives one cycle every 50
                    // samples and SINFreq 5 one every 10. SINFreq 0 makes the period infinite and
                    // every sample 128.
                    double totalTime = 50 / ((double)sinfreq);
                    
                    // The loop is bounded by the previously stored array, and the catch ends it
                    // once the assigned array is shorter. The sine is written into the caller's
                    // array itself.
                    for (i = 0; i < Ascan.Length; i++)
                    {
                        try
                        {
                            // The wave is centred on 128, and its peak reaches 256.
                            value[i] = (int)(Math.Sin(2 * Math.PI / totalTime * i) * 128) + 128;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
                if(!fft)
                {
                    // The order is filter, rectify, smooth, suppress, average, AGC, and each stage
                    // works on the output of the one before.
                    if (Filter > 0)
                    {
                        filterer.FIR_Filter_Data(ref value);
                    }
                    if (Rectify)
                    {
                        rectifier.RectifyData(ref value, rectifyoption);
                    }
                    if (Smoothing)
                    {
                        rectifier.SmoothData(ref value, smoothingLevel);
                    }
                    if (Suppression > 0)
                    {
                        rectifier.SuppressData(ref value, (int)Suppression);
                    }
                    if (averageActive)
                    {
                        averager.AverageAScans(ref value, Average);
                    }
                    if (AGC)
                    {
                        agcer.Threshhold = AGCThreshold;
                        agcer.RunAGC(ref value, Rectify);
                    }
                }
                else//FFT is on so we apply it
                {
                    //Apply the filter, rectify, and then FFT
                    if (Filter > 0)
                    {
                        filterer.FIR_Filter_Data(ref value);
                    }
                    float[] imaginary = new float[value.Length];//not used, but needed
                    float[] real = new float[value.Length];
                    int i = 0;
                    for(i = 0; i < imaginary.Length ; ++i)
                    {
                        imaginary[i] = 0;
                        // This maps the 128-centred samples to -1..1: 0 becomes -1, 128 becomes 0,
                        // and 255 becomes about 0.992.
                        real[i] = (float)(value[i]-128)/128.0f;
                    }
                    //zero out imaginary, compute real , copy in original waveform
                    ffter.Length = 1024;
                    // The FFT length is the largest power of two not above the sample count, for
                    // counts from 2 up to but not including 2048. 1000 samples give 512, exactly
                    // 512 gives 512, while 2048 or more keep 1024.
                    for (i = 1; i <= 10; ++i)
                    {
                        double min = Math.Pow(2.0, (double)i);
                        double max = Math.Pow(2.0, (double)(i+1));
                        if (value.Length < max && value.Length >= min)
                        {
                            ffter.Length = (int)min;
                            break;
                        }
                    }
                    ffter.Power_Spectrum(ref real, ref imaginary);
                    for(i = 0; i < real.Length; i++)
                    {
                        // The spectrum goes back to the 128-centred scale, and entries past index
                        // FFTLength are zeroed.
                        value[i] = (int)(real[i] * 128.0f) + 128;
                        if (i > ffter.Length)
                            value[i] = 0;
                    }
                    // Smoothing is not applied on this path, and averaging here also needs Average
                    // above 1.
                    if (Rectify)
                    {
                        rectifier.RectifyData(ref value, rectifyoption);
                    }
                    if (Suppression > 0)
                    {
                        rectifier.SuppressData(ref value, (int)Suppression);
                    }
                    if (Average > 1 && averageActive)
                    {
                        averager.AverageAScans(ref value, Average);
                    }
                    if (AGC)
                    {
                        agcer.RunAGC(ref value, Rectify);
                    }
                }
                ascan = value;
            }
        }

        public int[] DecimatedAScan
        {
            get
            {
                // The result is recomputed from the current Ascan on every read.
                DecimateAScan(DecimatedAScanLength);
                return decimatedAscan;
            }
            set
            {
                decimatedAscan = value;
            }
        }
        private bool decimatedAscanCreated;
        public int DecimatedAScanLength
        {
            get
            {
                return decimatedAscan.Length;
            }
            set
            {
                // While decimatedAscanCreated is false, each set allocates a new zeroed array of
                // that length.
                if (!decimatedAscanCreated)
                    DecimatedAScan = new int[value];
                else
                    decimatedAscanCreated = true;
            }
        }
        /// <summary>
        /// Each Receiver holds its own buffer, so a read of DecimatedAScan on one channel does
        /// not overwrite the array another channel received.
        /// </summary>
        private int[] decimatedAscan;
        /// <summary>
        /// When Ascan is not longer than the requested length, the buffer becomes this
        /// receiver's Ascan array itself, and its length then follows Ascan.Length.
        /// </summary>
        private void DecimateAScan(int length)
        {
            if (decimatedAscan.Length != length)
                DecimatedAScanLength = length;

            // This is a peak-hold reduction: bin i takes the largest sample from start up to,
            // but not including, (i+1)*Ascan.Length/length. With 1000 samples into 10 bins, bin 0
            // covers 0..99, bin 1 covers 100..199 and bin 9 covers 900..999. Bins start at 0, so
            // negative samples give 0.
            if (Ascan.Length > length)
            {
                int start = 0;
                for (int i = 0; i <= length - 1; i++)
                {
                    double fLine = (((float)(i + 1) / length) * Ascan.Length);
                    int line = (int)fLine;
                    decimatedAscan[i] = 0;
                    for (int x = start; x < line; x++)
                    {
                        if (Ascan[x] > decimatedAscan[i])
                            decimatedAscan[i] = Ascan[x];
                    }
                    start = line;
                }
            }
            else
                decimatedAscan = Ascan;
        }
        private static byte[] decimatedBscan;
        public byte[] DecimatedBScan
        {
            get
            {
                DecimateBScan(DecimatedBScanLength);
                return decimatedBscan;
            }
            set
            {
                decimatedBscan = value;
            }
        }
        private bool decimatedBscanCreated;
        public int DecimatedBScanLength
        {
            get
            {
                return decimatedBscan.Length;
            }
            set
            {
                if (!decimatedBscanCreated)
                    DecimatedBScan = new byte[value];
                else
                    decimatedBscanCreated = true;
            }
        }
        private void DecimateBScan(int length)
        {
            if (decimatedBscan.Length != length)
                DecimatedBScanLength = length;

            if (Ascan.Length > length)
            {
                int start = 0;
                for (int i = 0; i <= length - 1; i++)
                {
                    double fLine = (((float)i / length) * Ascan.Length);
                    int line = (int)fLine;
                    decimatedBscan[i] = 0;
                    // The cast to byte keeps the low 8 bits, so a sample of 256 is stored as 0.
                    for (int x = start; x <= line; x++)
                    {
                        if (Ascan[x] > decimatedBscan[i])
                            decimatedBscan[i] = (byte)Ascan[x];
                    }
                    start = line;
                }
            }
            else
            {
                // Shorter scans are copied into the front of the buffer, and entries past
                // Ascan.Length keep their earlier values.
                for (int i = 0; i <= Ascan.Length - 1; i++)
                {
                    decimatedBscan[i] = (byte)Ascan[i];
                }
            }
        }
    }
}
