/*
 * Rescales a block of samples in place so that its peak reaches a set target, but only when that
 * peak rises above a threshold. Rectified data is scaled up from zero. Raw data is treated as
 * centred on 128 and is scaled about that centre to half the target.
 */
using System;

namespace UT400
{
    public class AGC
    {
        public int MaxValue;
        public float Factor;
        public int Threshhold;

        public AGC(int Max_Value, int threshhold)
        {
            MaxValue = Max_Value;
            Threshhold = threshhold;
        }
               
        /// <summary>
        /// For rectified input the peak is the largest value. With MaxValue 255, threshold 20 and
        /// peak 51 the factor is 5, so 10 becomes 50. A peak at or below the threshold leaves the
        /// array untouched, and this also keeps a zero peak from being used as a divisor.
        /// </summary>
        public void RunAGC(ref int[] InputArrayInt, bool rectified)
        {
            int max;
            float factor;
            if (rectified)
            {
                max = 0;
                for (int i = 0; i < InputArrayInt.Length; i++)
                {
                    if (InputArrayInt[i] > max)
                        max = InputArrayInt[i];
                }

                if (max > Threshhold)
                {
                    factor = (float)MaxValue / (float)max;

                    for (int i = 0; i < InputArrayInt.Length; i++)
                    {
                        InputArrayInt[i] = (int)((float)InputArrayInt[i] * factor);
                    }
                }
            }
            else //Raw data
            {
                max = 0; 
                for (int i = 0; i < InputArrayInt.Length; i++)
                {
                    if (System.Math.Abs(InputArrayInt[i]-128) > max)
                        max = System.Math.Abs(InputArrayInt[i] - 128);
                }

                if (max > Threshhold)
                {
                    // For raw input the peak is the largest distance from 128 and the target is
                    // half of MaxValue. With MaxValue 255 and a peak distance of 51 the factor is
                    // 2.5, so 148 becomes 128 + 50 = 178. The int cast truncates toward zero.
                    factor = ((float)MaxValue*0.5F) / (float)max;

                    for (int i = 0; i < InputArrayInt.Length; i++)
                    {
                        InputArrayInt[i] = 128+(int)((float)(InputArrayInt[i]-128) * factor);
                    }
                }
            }

            
            
        }

        


    }
}
