/*
 * Reshapes sample arrays in place. It offers rectification of samples centred on 128, a circular
 * autocorrelation, smoothing that combines a running maximum with a trailing average, and a
 * magnitude gate. RectifyData dispatches on RecifyType to one of four rectifiers; the other
 * methods are called directly. The class has no fields, so no state is kept between calls.
 */
using System;

namespace UT400
{
    public class Rectifier
    {
        /// <summary>
        /// Selects the rectifier that RectifyData applies.
        /// </summary>
        public enum RecifyType
        {
            None,
            FullWave,
            PositiveHalf,
            NegativeHalf
        }

        /// <summary>
        /// Subtracts 128 from each sample. Then, for each lag i, it sums x[j]·x[(i+j) mod N] over
        /// the whole array, so the sequence wraps around instead of being zero-padded, at a cost of
        /// N² multiplications. A circular autocorrelation peaks at lag 0, so Max is the energy term
        /// at index 0.
        /// </summary>
        public void AutoCorrelation(ref int[] InputArrayInt)
        {
            long[] AutoCorrOutput = new long[InputArrayInt.Length];
            long Max = 0;
            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                InputArrayInt[i] -= 128;//zero center
            }

            for (int i = 0; i < InputArrayInt.Length; i++)//loop Input data for each sample
            {
                AutoCorrOutput[i] = 0;//initialize autocorr data
                for (int j = 0; j < InputArrayInt.Length; j++)//loop entire data for autocorr
                {
                    AutoCorrOutput[i] += InputArrayInt[j] * InputArrayInt[(i + j) % InputArrayInt.Length];
                }
                if (Max < AutoCorrOutput[i])
                {
                    Max = AutoCorrOutput[i];
                }
            }
            //normalize data back
            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                // Scales the peak to about 512 above 128. If Max is below 512, the divisor is
                // held at 1.
                InputArrayInt[i] = (int)(AutoCorrOutput[i] / System.Math.Max(1L, Max >> 9)) + 128;
            }
            
        }

        /// <summary>
        /// A value outside the four named members matches no case and leaves the array unchanged.
        /// </summary>
        public void RectifyData(ref int[] InputArrayInt, RecifyType Option)
        {
            switch (Option)
            {
                case RecifyType.None:
                    NoRectify(ref InputArrayInt);
                    break;
                case RecifyType.FullWave:
                    FullRectify(ref InputArrayInt);
                    break;
                case RecifyType.PositiveHalf:
                    Pos_Half_Rectify(ref InputArrayInt);
                    break;
                case RecifyType.NegativeHalf:
                    Neg_Half_Rectify(ref InputArrayInt);
                    break;
            }
        }

        /// <summary>
        /// Writes every sample back unchanged.
        /// </summary>
        public void NoRectify(ref int[] InputArrayInt)
        {
            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                InputArrayInt[i] = InputArrayInt[i] ;
            }
        }

        /// <summary>
        /// Applies |255 - 2x|, which folds the samples around 127.5 onto 0..255. Both 0 and 255
        /// give 255, and both 127 and 128 give 1.
        /// </summary>
        public void FullRectify(ref int[] InputArrayInt)
        {
            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                InputArrayInt[i] = System.Math.Abs(255 - (InputArrayInt[i] * 2));
            }
        }

        /// <summary>
        /// Keeps only the part at or above 128 and doubles it. 200 gives 144, and any sample below
        /// 128 gives 0.
        /// </summary>
        public void Pos_Half_Rectify(ref int[] InputArrayInt)
        {
            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                if (InputArrayInt[i] >= 128)
                {
                    InputArrayInt[i] = (InputArrayInt[i] - 128) * 2;
                }
                else
                {
                    InputArrayInt[i] = 0;
                }
            }
        }

        /// <summary>
        /// Keeps samples at or below 128 as |255 - 2x| and sets samples above 128 to 0. 0 gives
        /// 255, 100 gives 55 and 128 gives 1.
        /// </summary>
        public void Neg_Half_Rectify(ref int[] InputArrayInt)
        {
            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                if (InputArrayInt[i] <= 128)
                {
                    InputArrayInt[i] = System.Math.Abs(255 - (InputArrayInt[i] * 2));
                }
                else
                {
                    InputArrayInt[i] = 0;
                }
            }
        }
        /// <summary>
        /// Smooth the input array with an average filter with a span as given by smoothingLevel
        /// </summary>
        /// <param name="InputArrayInt">Input Array</param>
        /// <param name="smoothingLevel">Smoothing factor. 0 - no smoothing, 1, 2, 3,...</param>
        public void SmoothData(ref byte[] InputArrayInt, int smoothingLevel)
        {
            if (smoothingLevel == 0)
            {
                return;
            }
            // The copy holds the original values at positions the passes below never write:
            // indices 0..level-2 and the last index. The whole copy is written back at the end.
            int[] InputArrayIntTemp = new int[InputArrayInt.Length];

            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                InputArrayIntTemp[i] = InputArrayInt[i];
            }

            //running max
            for (int i = smoothingLevel; i < InputArrayInt.Length - smoothingLevel ; i++)
            {
                // The running maximum covers j from i-level to i+level-2, so level 2 looks at
                // i-2..i and level 1 only at i-1. Results are written over the input for i from
                // level to Length-level-1.
                int max = 0;
                for (int j = i - smoothingLevel; j < i + smoothingLevel-1; j++)
                {
                    if (InputArrayIntTemp[j] > max)
                    {
                        max = InputArrayIntTemp[j];
                    }
                }
                InputArrayInt[i] = (byte) max;
            }

            //avg for subtle signals that may be missed in running max - weak signals
            for (int i = smoothingLevel; i < InputArrayInt.Length; i++)
            {
                // This pass reads the max-filtered array, not the original. It stores the mean of
                // the level samples before i into the copy at index i-1, covering indices
                // level-1..Length-2.
                int sum = 0;
                for (int j = 1; j < smoothingLevel+1; j++)
                {
                    sum = sum + InputArrayInt[i - j];
                }

                // With level 2 and previous values 90 and 60, this stores round(150/2) = 75.
                InputArrayIntTemp[i - 1] = (int) System.Math.Round((float)sum / (float)(smoothingLevel));
            }

            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                InputArrayInt[i] = (byte)InputArrayIntTemp[i];//array updated with smoothed values
            }
        }


        /// <summary>
        /// Smooth the input array with an average filter with a span as given by smoothingLevel
        /// </summary>
        /// <param name="InputArrayInt">Input Array</param>
        /// <param name="smoothingLevel">Smoothing factor. 0 - no smoothing, 1, 2, 3,...</param>
        public void SmoothData(ref int[] InputArrayInt, int smoothingLevel)
        {
            if (smoothingLevel == 0)
            {
                return;
            }
            // Runs the same two passes, on the same index ranges, as the byte overload, with no
            // narrowing to byte when storing.
            int[] InputArrayIntTemp = new int[InputArrayInt.Length];

            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                InputArrayIntTemp[i] = InputArrayInt[i];
            }

            //running max
            for (int i = smoothingLevel; i < InputArrayInt.Length - smoothingLevel; i++)
            {
                int max = 0;
                for (int j = i - smoothingLevel; j < i + smoothingLevel - 1; j++)
                {
                    if (InputArrayIntTemp[j] > max)
                    {
                        max = InputArrayIntTemp[j];
                    }
                }
                InputArrayInt[i] = max;
            }

            //avg for subtle signals that may be missed in running max - weak signals
            for (int i = smoothingLevel; i < InputArrayInt.Length; i++)
            {
                int sum = 0;
                for (int j = 1; j < smoothingLevel + 1; j++)
                {
                    sum = sum + InputArrayInt[i - j];
                }
                InputArrayIntTemp[i - 1] = (int)System.Math.Round((float)sum / (float)(smoothingLevel));
            }

            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                InputArrayInt[i] = InputArrayIntTemp[i];//array updated with smoothed values
            }
        }

        /// <summary>
        /// Zeroes samples whose magnitude is below Level. With Level 10, 12 and -12 stay while 9
        /// and -9 become 0. A Level of 0 or less keeps every sample.
        /// </summary>
        public void SuppressData(ref int[] InputArrayInt, int Level)
        {
            for (int i = 0; i < InputArrayInt.Length; i++)
            {
                if (System.Math.Abs(InputArrayInt[i]) >= Level)
                {
                    InputArrayInt[i] = InputArrayInt[i];
                }
                else
                {
                    InputArrayInt[i] = 0;
                }
            }
        }


    }
}
