/*
 * Plain stored settings for a receiver's identity, timing and test signal, with two derived
 * values: LocalGain keeps a linear multiplier in step, and FFTLength reports the length the last
 * FFT-mode Ascan chose.
 */
namespace UT400
{
    public partial class Receiver
    {
        private int number;
        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        private int channel;
        public int Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private int localDelay;
        public int LocalDelay
        {
            get { return localDelay; }
            set { localDelay = value; }
        }

        private decimal localGain;
        public decimal LocalGain
        {
            get { return localGain; }
            set
            {
                localGain = value;
                // Converts decibels to an amplitude ratio: 0 gives 1, 20 gives 10 and 6 gives
                // about 1.995.
                localGainMultiplier = System.Math.Pow(10, (double)(value / 20));
            }
        }

        private decimal frequency;
        public decimal Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        /// <summary>
        /// Selects which of the two processing paths in the Ascan setter runs.
        /// </summary>
        private bool fft;
        public bool FastFourierTransform
        {
            get
            {
                return fft;
            }
            set
            {
                fft = value;
            }
        }

        public int FFTLength
        {
            get
            {
                return ffter.Length;
            }
        }

        private bool issin;
        public bool ISSIN
        {
            get { return issin; }
            set { issin = value; }
        }

        /// <summary>
        /// The Ascan setter uses 50 / SINFreq as the sine period in samples, so 1 gives one cycle
        /// every 50 samples and 2 gives one every 25.
        /// </summary>
        private decimal sinfreq;
        public decimal SINFreq
        {
            get { return sinfreq; }
            set { sinfreq = value; }
        }
    }
}
