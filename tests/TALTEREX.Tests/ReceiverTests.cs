/*
 * Tests the UT400 receiver's signal stages one at a time on small hand-built int arrays, then
 * feeds whole A-scans through Receiver's Ascan setter to check the stages chained together. Each
 * stage rewrites its array in place through a ref parameter, so every expected value is read back
 * from the array passed in. Sine supplies the test signals, centred on the 128 midpoint.
 */
using System;
using System.Linq;
using UT400;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// The UT400 receiver signal chain, as Receiver's Ascan setter joins its stages.
    /// </summary>
    public class ReceiverTests
    {
        /// <summary>
        /// Each sample is 128 plus amplitude times the sine, truncated by the int cast;
        /// cyclesPerSample is the signal frequency over the sampling rate, so 5 MHz at 50 MHz gives
        /// 0.1, ten samples a cycle.
        /// </summary>
        static int[] Sine(int length, double cyclesPerSample, double amplitude = 100)
        {
            return Enumerable.Range(0, length).Select(i => (int)(128 + amplitude * Math.Sin(2 * Math.PI * cyclesPerSample * i))).ToArray();
        }

        [Fact]
        public void AScanRunsThroughRectifierSuppressionAndAgc()
        {
            var receiver = new Receiver();
            Assert.Equal(10, receiver.DecimatedBScan.Length);   // readable before any length is set
            receiver.Rectify = true;
            receiver.RectifyOption = Rectifier.RecifyType.PositiveHalf;
            receiver.Suppression = 20;
            receiver.AGC = true;
            receiver.AGCThreshold = 10;

            // A flat trace at the midpoint; positive-half rectifying turns 128 into 0, so every
            // sample except the echo starts from silence.
            int[] scan = Enumerable.Repeat(128, 100).ToArray();
            scan[40] = 178;  // echo: 50 above the midpoint
            scan[60] = 135;  // noise: 7 above, 14 after rectifying, under the suppression level
            receiver.Ascan = scan;

            Assert.Equal(255, receiver.Ascan[40]);   // 100 after rectifying, stretched to MaxValue
            Assert.Equal(0, receiver.Ascan[60]);
            // A quiet sample stays 0: the AGC stretch does not lift silence.
            Assert.Equal(0, receiver.Ascan[10]);
        }

        [Fact]
        public void RectifierModes()
        {
            var r = new Rectifier();
            // Full-wave folds both sides of 128 upwards; the expected values are as the rectifier
            // gives them, 255 being the ceiling.
            int[] full = { 0, 128, 255, 28 };
            r.RectifyData(ref full, Rectifier.RecifyType.FullWave);
            Assert.Equal(new[] { 255, 1, 255, 199 }, full);

            // Positive-half doubles the distance above 128, so 200 gives (200 - 128) * 2 = 144;
            // 128 and anything below go to 0.
            int[] pos = { 200, 100, 128 };
            r.RectifyData(ref pos, Rectifier.RecifyType.PositiveHalf);
            Assert.Equal(new[] { 144, 0, 0 }, pos);

            int[] neg = { 28, 200, 128 };
            r.RectifyData(ref neg, Rectifier.RecifyType.NegativeHalf);
            Assert.Equal(new[] { 199, 0, 1 }, neg);

            int[] none = { 3, 200 };
            r.RectifyData(ref none, Rectifier.RecifyType.None);
            Assert.Equal(new[] { 3, 200 }, none);

            // At level 30, values under 30 (5 and 29) are zeroed, while 30 itself and the negative
            // -30 are kept.
            int[] suppressed = { 5, -30, 30, 29 };
            r.SuppressData(ref suppressed, 30);
            Assert.Equal(new[] { 0, -30, 30, 0 }, suppressed);
        }

        [Fact]
        public void SmoothingHoldsAndAveragesAnEcho()
        {
            var r = new Rectifier();
            int[] scan = new int[20];
            // A single echo of 90 in an otherwise silent trace, so the spread of smoothing can be
            // seen around index 10.
            scan[10] = 90;
            r.SmoothData(ref scan, 2);
            // the running max holds the echo for two more samples, the average of two then spreads it
            Assert.Equal(new[] { 0, 45, 90, 90, 45, 0, 0 }, scan.Skip(9).Take(7).ToArray());

            // Level 0 is no smoothing: the scan is left as it is.
            int[] unsmoothed = { 0, 90, 0 };
            r.SmoothData(ref unsmoothed, 0);
            Assert.Equal(new[] { 0, 90, 0 }, unsmoothed);
        }

        [Fact]
        public void FirBandPassPassesInBandAndDampsOutOfBand()
        {
            var filter = new FIR_Filter(4096, 101, 255);
            filter.FIR_Filter_Design(7f, 3f, 31, 1f, 50000000);   // 3-7 MHz at 50 MHz sampling

            // Peak-to-peak output for a tone of the given frequency, measured past the first 100
            // samples so the filter's start-up does not count.
            double Swing(double mhz)
            {
                int[] data = Sine(1000, mhz / 50.0, 60);
                filter.FIR_Filter_Data(ref data);
                var tail = data.Skip(100).ToArray();
                return tail.Max() - tail.Min();
            }

            // The pass band must swing more than three times either tone outside it, below (0.3
            // MHz) and above (20 MHz).
            double inBand = Swing(5), lowOut = Swing(0.3), highOut = Swing(20);
            Assert.True(inBand > 3 * lowOut, $"in {inBand} low {lowOut}");
            Assert.True(inBand > 3 * highOut, $"in {inBand} high {highOut}");

            // An even order keeps the taps it applies symmetric about the centre tap.
            filter.FIR_Filter_Design(7f, 3f, 30, 1f, 50000000);
            float[] taps = filter.CoEffArray.Take(29).ToArray();
            Assert.Equal(taps.Reverse(), taps);
        }

        [Fact]
        public void FftOfASinePeaksAtItsBin()
        {
            var fft = new FFT { Length = 256 };
            // Sixteen whole cycles across 256 samples put the tone in bin 16; only the first 128
            // bins are searched, since a real input's spectrum mirrors about the middle.
            float[] re = Enumerable.Range(0, 256).Select(i => (float)Math.Sin(2 * Math.PI * 16 * i / 256)).ToArray();
            float[] im = new float[256];
            fft.Power_Spectrum(ref re, ref im);

            int peak = Array.IndexOf(re, re.Take(128).Max());
            Assert.Equal(16, peak);
            Assert.Equal(1f, re[16], 3);
            Assert.True(re[40] < 0.01f);
        }

        [Fact]
        public void FftRejectsTooLongALength()
        {
            // Array_FFT refuses a 2048-point length and leaves Result false.
            var fft = new FFT { Length = 2048 };
            float[] re = new float[2048], im = new float[2048];
            fft.Array_FFT(ref re, ref im);
            Assert.False(fft.Result);
        }

        [Fact]
        public void ReceiverFftPathGivesTheSpectrum()
        {
            var receiver = new Receiver { FastFourierTransform = true };
            // The receiver picks 512 points for 600 samples; 32 cycles per 512 samples puts the
            // peak in bin 32, read back as 256.
            receiver.Ascan = Sine(600, 32.0 / 512, 100);   // 600 samples use a 512-point FFT
            Assert.Equal(512, receiver.FFTLength);
            int[] spectrum = receiver.Ascan;
            int peak = Array.IndexOf(spectrum, spectrum.Take(256).Max());
            Assert.Equal(32, peak);
            Assert.Equal(256, spectrum[32]);
            // The last of the 600 entries reads 0 after the spectrum replaces the trace.
            Assert.Equal(0, spectrum[600 - 1]);

            // 512 samples fill a 512-point FFT exactly.
            receiver.Ascan = Sine(512, 32.0 / 512, 100);
            Assert.Equal(512, receiver.FFTLength);
            Assert.Equal(256, receiver.Ascan[32]);
        }

        [Fact]
        public void AveragingApproachesTheInputScanByScan()
        {
            var averager = new Averager(4);
            int[] first = { 200, 0 };
            averager.AverageAScans(ref first, 2);
            Assert.Equal(127, first[0]);   // 0 + 0.639 * 200

            int[] second = { 200, 0 };
            averager.AverageAScans(ref second, 2);
            // The second pass moves closer to the input of 200 but never past it.
            Assert.True(second[0] > first[0] && second[0] <= 200);

            int[] held = { 50, 50 };
            averager.AverageAScans(ref held, 0);   // level 0 keeps the last result
            Assert.Equal(second[0], held[0]);
        }

        [Fact]
        public void AgcStretchesAboveThresholdOnly()
        {
            // Threshold 10 with the midpoint at 128: 178, 50 above, is stretched to 255 and 78, 50
            // below, to 1, while 128 stays put.
            int[] raw = { 128, 178, 78 };
            new AGC(255, 10).RunAGC(ref raw, false);
            Assert.Equal(new[] { 128, 255, 1 }, raw);

            int[] quiet = { 10, 40 };
            new AGC(255, 64).RunAGC(ref quiet, true);   // peak 40 is under the threshold
            Assert.Equal(new[] { 10, 40 }, quiet);
        }
    }
}
