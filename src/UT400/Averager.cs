/*
 * Smooths successive scans sample by sample with a recursive average that blends each new scan
 * into the previous output. That output is kept between calls, so the smoothing carries across
 * scans.
 */
using System;

namespace UT400
{
    public class Averager
    {
        /// <summary>
        /// These are the blend weights, indexed by the Level passed to AverageAScans, so Level must
        /// lie in 0..16. Index 0 keeps the previous output unchanged.
        /// </summary>
        public float[] CoEff;
        private int[] LastOPArray;

        public Averager(int MaxLength)
        {
            LastOPArray = new int[MaxLength];
            CoEff = new float[17];
            CoEff[0] = 0;
            CoEff[1] = 1.1307F;
            CoEff[2] = 0.63941085F;
            CoEff[3] = 0.45804656F;
            CoEff[4] = 0.36159787F;
            CoEff[5] = 0.30099234F;
            CoEff[6] = 0.25904337F;
            CoEff[7] = 0.22817526F;
            CoEff[8] = 0.20443057F;
            CoEff[9] = 0.18554787F;
            CoEff[10] = 0.17017035F;
            CoEff[11] = 0.15739344F;
            CoEff[12] = 0.14653872F;
            CoEff[13] = 0.13715391F;
            CoEff[14] = 0.12901287F;
            CoEff[15] = 0.12188946F;
            CoEff[16] = 0.11567061F;
        }

        public void AverageAScans(ref int[] InputArrayInt, int Level)
        {
            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                // Computes out = last - c*(last - in) and floors it. With last 100, input 120 and
                // c 0.5 the result is 110, which becomes the new last. The input must not be
                // longer than the MaxLength given at construction.
                InputArrayInt[i] = (int)Math.Floor(LastOPArray[i] - (CoEff[Level] * (LastOPArray[i] - InputArrayInt[i])));
                LastOPArray[i] = InputArrayInt[i];
            }
        }
    }
}
