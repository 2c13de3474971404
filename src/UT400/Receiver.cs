/*
 * Receiver holds one channel's acquisition settings and the processing chain its A-scan passes
 * through. The constructor first creates the rectifier, averager, FIR filter, AGC and FFT
 * components. It then seeds every setting through its property, so setters with side effects run:
 * LocalGain derives localGainMultiplier and Filter calls ConfigureFilter. ConfigureFilter turns
 * the Filter index into a FilterOrder and, for non-zero indices, a new FIR design, which the Ascan
 * setter later applies to each incoming trace.
 */
using System.Drawing;

namespace UT400
{
    public partial class Receiver
    {
        public delegate void OnAScanChangeEventHandler();

        Rectifier rectifier;
        Averager averager;
        FIR_Filter filterer;
        AGC agcer;
        public FFT ffter;

        public Receiver()
        {
            // The components are built before any property is assigned because setters such as
            // Filter and AGCThreshold reach into them; each instance is kept and reused for every
            // later Ascan assignment.
            rectifier = new Rectifier();
            averager = new Averager(65535);
            filterer = new FIR_Filter(65535, 101, 255);
            agcer = new AGC(255, 64);
            ffter = new FFT();

            //Set default values
            LocalGain = 0;
            LocalDelay = 0;
            Rectify = false;
            Smoothing = false;
            Average = 1;
            Channel = 0;
            Suppression = 0;
            ElementWidth = 10;
            Frequency = 5000000;
            BeamProfile = 0;
            Transmit = false;
            Receive = false;
            TraceColour = Color.White;
            IsActive = true;
            // Goes through the Filter setter, which runs ConfigureFilter and sets FilterOrder to 0
            // without designing a filter.
            Filter = 0;
            ISSIN = false;
            SINFreq = 1;
            // These must run before any decimation, because they allocate the buffers whose
            // Length DecimateAScan and DecimateBScan read first.
            DecimatedAScanLength = 10;
            DecimatedBScanLength = 10;
            // This assignment runs the full Ascan setter, but every processing stage is switched
            // off at this point, so the ten zeros are stored unchanged.
            Ascan = new int[10];
            decimatedAscanCreated = false;
            decimatedBscanCreated = false;
        }

        /// <summary>
        /// Configures the filtering in the FIR_Filter class based on the index passed in
        /// See FilterBook
        /// </summary>
        private void ConfigureFilter()
        {
            // Indices other than 0 to 10 match no case, leaving FilterOrder and the previous
            // filter design in place.
            switch (Filter)
            {
                case 0:
                    FilterOrder = 0;
                    break;
                case 1:
                    FilterOrder = 15;
                    filterer.FIR_Filter_Design(2f, .5f, FilterOrder, 5.53f, 50000000);
                    break;
                case 2:
                    FilterOrder = 5;
                    filterer.FIR_Filter_Design(4f, .5f, FilterOrder, 3.4f, 50000000);
                    break;
                case 3:
                    FilterOrder = 15;
                    filterer.FIR_Filter_Design(4f, 1f, FilterOrder, 2.9f, 50000000);
                    break;
                case 4:
                    FilterOrder = 5;
                    filterer.FIR_Filter_Design(8f, 2f, FilterOrder, 3.3f, 50000000);
                    break;
                case 5:
                    FilterOrder = 15;
                    filterer.FIR_Filter_Design(7f, 3f, FilterOrder, 2.15f, 50000000);
                    break;
                case 6:
                    FilterOrder = 5;
                    filterer.FIR_Filter_Design(4f, 16f, FilterOrder, 2.3f, 50000000);
                    break;
                case 7:
                    FilterOrder = 5;
                    filterer.FIR_Filter_Design(6f, 24f, FilterOrder, 1.9f, 50000000);
                    break;
                case 8:
                    FilterOrder = 15;
                    filterer.FIR_Filter_Design(13f, 6.5f, FilterOrder, 2.12f, 50000000);
                    break;
                case 10:
                    FilterOrder = 5;
                    filterer.FIR_Filter_Design(18f, .5f, FilterOrder, 2.1f, 50000000);
                    break;
                case 9:
                    FilterOrder = 15;
                    filterer.FIR_Filter_Design(18f, .5f, FilterOrder, 1.9f, 50000000);
                    break;
            }
        }
    }
}
