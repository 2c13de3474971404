/*
 * Computes an in-place radix-2 FFT on separate real and imaginary float arrays. It can then turn
 * the result into a peak-normalised magnitude spectrum or a phase spectrum. Length must be set
 * before calling; a Length above 1024 sets Result false and returns. The transform first reorders
 * the samples by bit reversal, then runs the butterfly stages. It stores the size it used in n,
 * which the spectrum methods read afterwards.
 */
using System;

namespace UT400
{
    public class FFT
    {
        private int length;

        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        public bool Result;
        /// <summary>
        /// Holds the transform size from the last Array_FFT call. Power_Spectrum and Phase_Spectrum
        /// use it as their loop bound.
        /// </summary>
        private int n;

        public void Array_FFT(ref float[] XR , ref float[] XI)
        {
            int ii = 0;
            int jj = 0;
            int j = 0;
            int k = 0;
            int ld=0;
            int m2=0;
            int m3 = 0;
            int n3 =512;
            int i2 =0;
            int j2 =0;
            double ln2 = 0;
            float factor = 0;
            float tr = 0;
            float ti =0;
            float arg = 0;
            float pi = 3.1415926535F;
            float args = 0;
            float argc = 0;
            float s = 0;
            float c = 0;
            float count = 1;

            // The doubling loop below finds m3, the number of butterfly stages. For Length 512 it
            // stops at count 512 with m3 equal to 9.
            n3 = Length - 1;
            if (n3 > 1023)
            {
                Result = false;
                return;
            }
            do
            {
                m3 = m3 + 1;
                count = count * 2;
            } while ((count != (n3 + 1) & (count < 1024)));

            if (count > 1024)
            {
                Result = false;
                return;
            }

            n3 = n3 + 1;

            factor = 1;
            ii = n3 - 1;
            jj = n3 / 2;
            j2 = 1;

            // This is the bit-reversal permutation. j2 tracks the reversed index of i2, both
            // 1-based, and each pair is swapped only once, when i2 is below j2.
            for (i2 = 1; i2 <= ii; i2++)
            {
                if (i2 <= j2 - 1)
                {
                    // A swap that reaches past either array is skipped without an error.
                    try
                    {
                        tr = XR[j2 - 1];
                        ti = XI[j2 - 1];
                        XR[j2 - 1] = XR[(i2 - 1)];
                        XI[j2 - 1] = XI[(i2 - 1)];
                        XR[(i2 - 1)] = tr;
                        XI[(i2 - 1)] = ti;
                    }
                    catch (Exception)
                    {
                    }

                }
                // Adds one to j2 in reversed bit order. It clears set bits from the half-size
                // downward, then sets the first clear one. For N 8, j2 runs 1, 5, 3, 7, 2.
                k = jj;

                while (true)
                {
                    if (k > j2 - 1)
                    {
                        break;
                    }
                    j2 = j2 - k;
                    k = k / 2;


                }
                j2 = j2 + k;

            }

            ln2 = Math.Log(2, Math.E);
            for (i2 = 1; i2 <= m3; i2++)
            {
                // 2^(stage-1) and 2^(m3-stage) are computed through exp(x·ln2) and rounded.
                ii = (int)Math.Round((Math.Exp((i2 - 1) * (ln2))));
                jj = (int)Math.Round((Math.Exp((m3 - i2) * (ln2))));
                for (k = 1; k <= jj; k++)
                {
                    try
                    {
                        for (j = 1; j <= (ii); j++)
                        {
                            // ld and m2 are the 1-based upper and lower butterfly indices, ii
                            // apart. The twiddle angle is 2π(j-1)jj/N; for N 8, stage 2, j 2 that
                            // gives π/2. tr and ti multiply the lower value by e^(-i·arg), which
                            // is the forward sign.
                            ld = (j - 1) + ((k - 1) * 2 * ii) + 1;
                            m2 = (ld + ii);
                            float upperR = XR[ld - 1];
                            float upperI = XI[ld - 1];
                            args = XR[m2 - 1];
                            argc = XI[m2 - 1];
                            arg = ((2 * pi * (j - 1) * jj) / n3);
                            c = (float)Math.Cos((float)arg);
                            s = (float)Math.Sin((float)arg);
                            tr = args * c + argc * s * factor;
                            ti = -args * s * factor + argc * c;
                            XR[ld - 1] = upperR + tr;
                            XI[ld - 1] = upperI + ti;
                            XR[m2 - 1] = upperR - tr;
                            XI[m2 - 1] = upperI - ti;
                        }
                    }
                    catch
                    {
                        // An index past either array ends this stage's block loop instead of
                        // throwing, and the next stage still runs.
                        break;
                    }

                }
            }
            n = n3;
        }

        public void Power_Spectrum(ref float[] XR, ref float[] XI)
        {
            int i = 0;
            float max_val = 0;

            Array_FFT(ref XR, ref XI);

            // If the arrays are shorter than the transform size, n and Length are cut to the array
            // length so that the loops below stay in range.
            if (this.n > XR.Length)
            {
                this.n = XR.Length;
                this.Length = n;
            }

            // Stores each bin's magnitude in XR and clears XI while tracking the largest
            // magnitude. The next loop scales every bin by 1/max so that the peak becomes 1.
            for (i = 1; i <= n; ++i)
            {
                XR[i - 1] = (float)Math.Sqrt(XR[i - 1] * XR[i - 1] + XI[i - 1] * XI[i - 1]);
                if (XR[i - 1] > max_val)
                    max_val = XR[i - 1];

                XI[i - 1] = 0;
            }

            float factor = 1 / max_val;

            for (i = 1; i <= n; ++i)
            {
                XR[i - 1] = XR[i - 1] * factor;
            }

        }

        public void Phase_Spectrum(ref float[] XR, ref float[] XI)
        {
            int i = 0;
            Array_FFT(ref XR, ref XI);
            for (i = 1; i <= n; ++i)
            {
                // Takes the phase as atan(XI/XR) in radians, so each value lies between -π/2 and
                // π/2. XI is cleared afterwards.
                XR[i - 1] = (float) Math.Atan((double)XI[i - 1] / XR[i - 1]);
                XI[i - 1] = 0;
            }

        }

    }
}
