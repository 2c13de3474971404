/*
 * Designs a symmetric band-pass FIR filter from two band edges and applies it in place to sample
 * arrays whose midscale is MaxValue/2. FIR_Filter_Design must run first. It sets Order, fills
 * CoEffArray and computes NormFactor and NormFactor_Half, which the filtering methods read. Each
 * filtering method shifts the samples to zero-centred, normalised values, convolves them with the
 * taps, rescales the sums and clamps them to 0..255. DeepClone copies an object through a
 * DataContractSerializer round trip and is used by FIR_Filter_Data_OLD.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace UT400
{
    public class FIR_Filter
    {
        /// <summary>
        /// Only FIR_Filter_Data_OLD writes to this field; the other filtering methods declare a
        /// local of the same name.
        /// </summary>
        private double[] OutputArray = new double[1];
        /// <summary>
        /// Holds the tap weights. The array is sized by MaxOrder, so the filterOrder passed to the
        /// design must not exceed it. The weights stay zero until FIR_Filter_Design fills them.
        /// </summary>
        public float[] CoEffArray;
        public int[] InputArrayInt;
        public int[] OutputArrayInt;
        public int Order;
        public int MaxValue;
        public float NormFactor;
        public float NormFactor_Half;

        public FIR_Filter(int MaxLength, int MaxOrder, int Maxvalue)
        {
            CoEffArray = new float[MaxOrder];
            MaxValue = Maxvalue;
            NormFactor = 1;
        }

        ~FIR_Filter()
        {

        }

        /// <summary>
        /// The midpoint of b and t sets the centre and t - b sets the width, both scaled by
        /// 1000000/SamplingRate into degrees per sample. With t 6, b 4 and SamplingRate 100000000
        /// the centre is 18 degrees and the width 7.2 degrees.
        /// </summary>
        public void FIR_Filter_Design(float t, float b, int filterOrder, float Norm_Factor, int SamplingRate)
        {
            double CenterFreq = (b + (t - b) / 2) * 1000000 / SamplingRate * 360;//in degrees
            double BandWidth = (t - b) * 1000000 / SamplingRate * 360;//degrees
            float sum = 0;
            float sum_half = 0;
            int CenterTap = 0;
            long k = 0;

            Order = filterOrder;
            NormFactor = Norm_Factor;
            double OmegaC = CenterFreq * Math.PI / 180;//CONVERT TO RADIANS
            double BW_Omega = BandWidth / 2 * Math.PI / 180;//CONVERT TO RADIANS

            // (Order - 1)/2 is integer division before Floor, so Order 31 and Order 32 both give
            // centre tap 15.
            CenterTap = Convert.ToInt32(Math.Floor((double)((Order - 1) / 2)));

            // A0 = BW_Omega/π is the zero-lag term of the ideal response.
            CoEffArray[CenterTap] = (float)(BW_Omega / Math.PI);//A0

            for (k = CenterTap + 1; k < Order; k++)
            {
                long n = k - CenterTap;
                // Computes the ideal band-pass tap: a lowpass term sin(nΔ)/(nπ) of half-width Δ,
                // shifted to ωc by cos(nωc). sum collects the absolute right-half taps only,
                // excluding A0.
                CoEffArray[k] = (float)(1 / (n * Math.PI) * Math.Sin(n * BW_Omega) * Math.Cos(n * OmegaC));
                sum = sum + Math.Abs(CoEffArray[k]);
            }
            sum_half = sum;

            // Mirrors the right half onto the left about the centre tap to give symmetric,
            // linear-phase taps. The loop starts at the centre tap, so sum also takes in A0 and
            // the right half a second time. With an even order the last tap has no mirror.
            for (k = CenterTap; k <= 2 * CenterTap; k++)
            {
                CoEffArray[2 * CenterTap - k] = CoEffArray[k];
                sum = sum + Math.Abs(CoEffArray[k]);
            }

            //Calculating the NormFactor to be used in FIR filtering
            NormFactor = 2 * (float)(1 / sum);
            // sum_half leaves out A0 and the mirrored half, so NormFactor_Half is the larger gain
            // and is used by FIR_Filter_Data_FirstHalf. For odd Order, a right-half sum of 0.5 and
            // A0 of 0.02 give sum 1.02, NormFactor about 1.96 and NormFactor_Half 4.
            NormFactor_Half = 2 * (float)(1 / sum_half);
        }

        /// <summary>
        /// Output i sums taps 0..Order-2 times inputs i down to i-Order+2, each taken as (x -
        /// OffSet)/OffSet. The sums go into a separate buffer, so the outputs never feed later
        /// sums. The first Order-1 outputs stay 0 and come out at midscale.
        /// </summary>
        public void FIR_Filter_Data(ref int[] InputArrayInt)
        {
            float[] OutputArray = new float[InputArrayInt.Length];
            // MaxValue / 2 is integer division before conversion, so MaxValue 255 gives 127.
            float OffSet = MaxValue / 2;//zero shift of the array

            for (int i = 0; i < Order - 1; i++)
            {
                OutputArray[i] = 0;
            }

            for (long i = Order - 1; i < InputArrayInt.Length ; i++)
            {
                OutputArray[i] = 0;
                for (int j = 0; j < Order - 1; j++)
                {
                    float InputNormalized = InputArrayInt[i - j] - OffSet;//make zero crossing signal
                    float OutputFloat = CoEffArray[j] * (InputNormalized / OffSet);
                    OutputArray[i] = OutputArray[i] + OutputFloat;
                }
            }

            for (int i = 0; i < OutputArray.Length; i++)
            {
                // Converts back to sample units as y·NormFactor·OffSet + OffSet, then clamps. With
                // y 0.1, NormFactor 2 and OffSet 127 this gives 152.4, which is stored as 152.
                float ScaledOutputFloat = OutputArray[i] * NormFactor * OffSet + OffSet;//normalize the output from FIR
                if (ScaledOutputFloat > 255)
                {
                    InputArrayInt[i] = 255;
                }
                else if (ScaledOutputFloat < 0)
                {
                    InputArrayInt[i] = 0;
                }
                else
                {
                    InputArrayInt[i] = (byte)ScaledOutputFloat;
                }

            }
        }

        /// <summary>
        /// Uses the same convolution as the int overload and the same separate buffer. The output
        /// scaling is a signed square instead: the value s = y·NormFactor becomes s·|s|·256 + 128.
        /// For s 0.25 that is 0.0625·256 + 128 = 144, and the first Order-1 samples become 128.
        /// </summary>
        public void FIR_Filter_Data(ref byte[] InputArrayInt, byte[] InputArrayIntTemp)
        {
            double[] OutputArray = new double[InputArrayInt.Length];
            double OffSet = MaxValue / 2;//zero shift of the array

            double InputNormalized = 0;
            double OutputFloat = 0;
            

            for (long i = Order - 1; i < InputArrayInt.Length; i++)
            {
                    for (int j = 0; j < Order - 1; j++)
                    {
                        InputNormalized = InputArrayInt[i - j] - OffSet;//make zero crossing signal
                        OutputFloat = CoEffArray[j] * (InputNormalized / OffSet);
                        OutputArray[i] = OutputArray[i] + OutputFloat;
                    }
            }

            for (int i = 0; i < OutputArray.Length; i++)
            {
                double ScaledOutputFloat = OutputArray[i] * NormFactor ;//normalize the output from FIR
                ScaledOutputFloat *= System.Math.Abs(ScaledOutputFloat);
                ScaledOutputFloat *= 256;
                ScaledOutputFloat += 128;

                if (ScaledOutputFloat > 255)
                {
                    InputArrayInt[i] = 255;
                }
                else if (ScaledOutputFloat < 0)
                {
                    InputArrayInt[i] = 0;
                }
                else
                {
                    InputArrayInt[i] = (byte)ScaledOutputFloat;
                    

                }
            }

        }

        /// <summary>
        /// Uses only taps 0..(Order-1)/2-1 with NormFactor_Half and scales linearly, like the int
        /// overload. For Order 31 these are taps 0..14, the mirrored half before A0.
        /// </summary>
        public void FIR_Filter_Data_FirstHalf(ref byte[] InputArrayInt, byte[] InputArrayIntTemp)
        {
            double[] OutputArray = new double[InputArrayInt.Length];
            double OffSet = MaxValue / 2;//zero shift of the array

            double InputNormalized = 0;
            double OutputFloat = 0;


            for (long i = Order - 1; i < InputArrayInt.Length; i++)
            {
                OutputArray[i] = 0;
                for (int j = 0; j < ((Order - 1) / 2); j++)
                {
                    InputNormalized = InputArrayInt[i - j] - OffSet;//make zero crossing signal
                    OutputFloat = CoEffArray[j] * (InputNormalized / OffSet);
                    OutputArray[i] = OutputArray[i] + OutputFloat;
                }


            }

            for (int i = 0; i < OutputArray.Length; i++)
            {
                double ScaledOutputFloat = OutputArray[i] * NormFactor_Half * OffSet + OffSet;//normalize the output from FIR

                if (ScaledOutputFloat > 255)
                {
                    InputArrayInt[i] = 255;
                }
                else if (ScaledOutputFloat < 0)
                {
                    InputArrayInt[i] = 0;
                }
                else
                {
                    InputArrayInt[i] = (byte)ScaledOutputFloat;


                }
            }
        }
            
        
        /// <summary>
        /// Deep clone an object
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            // Writes the object to a memory stream and reads it back. When obj is not null its
            // runtime type is used, so derived types survive. preserveObjectReferences is true, so
            // shared references stay shared.
            using (var ms = new MemoryStream())
            {
                var formatter = new System.Runtime.Serialization.DataContractSerializer(obj == null ? typeof(T) : obj.GetType(), null, int.MaxValue, false, true, null);
                formatter.WriteObject(ms, obj);
                // Rewinds the stream so that ReadObject starts at the beginning of the written
                // data.
                ms.Position = 0;

                return (T)formatter.ReadObject(ms);
            }
        }

        /// <summary>
        /// Filters a cloned copy of the second array into the first. The window runs forward from
        /// i, pairing tap j with sample i+j, and i only goes up to Length-Order-1. A window holding
        /// any sample at 254 or above, or at 1 or below, is skipped, and that output keeps its
        /// input value. The gain is fixed at 2 rather than NormFactor. Exceptions are shown in a
        /// message box.
        /// </summary>
        public void FIR_Filter_Data_OLD(ref byte[] InputArrayInt, byte[] InputArrayIntTemp)
        {
            InputArrayIntTemp = DeepClone(InputArrayIntTemp);
            OutputArray = new double[InputArrayInt.Length];
            double OffSet = MaxValue / 2;//zero shift of the array

            double InputNormalized;
            double OutputFloat = 0;
            double ScaledOutputFloat;

            for (int i = 0; i < Order - 1; i++)
            {
                OutputArray[i] = 0;
            }
            try
            {
                for (int i = 0; i < (InputArrayInt.Length - Order); i++)
                {
                    OutputArray[i] = 0;
                    bool shortSignal = false;

                    for (int j = 0; j < (Order - 1); j++)
                    {
                        if (InputArrayIntTemp[i + j] >= 254 || InputArrayIntTemp[i + j] <= 1)
                        {
                            shortSignal = true;
                        }
                    }
                    if (!shortSignal)
                    {
                        for (int j = 0; j < Order - 1; j++)
                        {
                            InputNormalized = InputArrayIntTemp[i + j] - OffSet;//make zero crossing signal
                            OutputFloat = CoEffArray[j] * (InputNormalized / OffSet);
                            OutputArray[i] = OutputArray[i] + OutputFloat;
                        }
                        ScaledOutputFloat = OutputArray[i] * 2 * OffSet + OffSet;//normalize the output from FIR
                        if (ScaledOutputFloat > 255)
                        {
                            InputArrayInt[i] = 255;
                        }
                        else if (ScaledOutputFloat < 0)
                        {
                            InputArrayInt[i] = 0;
                        }
                        else
                        {
                            InputArrayInt[i] = (byte)ScaledOutputFloat;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Works like the int overload, but the scaled value passes through float and is truncated
        /// by the byte cast before being stored back as a double.
        /// </summary>
        public void FIR_Filter_Data(ref double[] InputArrayInt)
        {
            double[] OutputArray = new double[InputArrayInt.Length];
            double OffSet = MaxValue / 2;//zero shift of the array

            for (int i = 0; i < Order - 1; i++)
            {
                OutputArray[i] = 0;
            }
            double InputNormalized=0;
            double OutputFloat = 0;

            for (long i = Order - 1; i < InputArrayInt.Length ; i++)
            {
                OutputArray[i] = 0;
                for (int j = 0; j < Order - 1; j++)
                {
                    InputNormalized = InputArrayInt[i - j] - OffSet;//make zero crossing signal
                    OutputFloat = CoEffArray[j] * (InputNormalized / OffSet);
                    OutputArray[i] = OutputArray[i] + OutputFloat;
                }
            }

            double ScaledOutputFloat;
            for (int i = 0; i < OutputArray.Length; i++)
            {
                ScaledOutputFloat = (float)(OutputArray[i] * NormFactor * OffSet + OffSet);//normalize the output from FIR
                if (ScaledOutputFloat > 255)
                {
                    InputArrayInt[i] = 255;
                }
                else if (ScaledOutputFloat < 0)
                {
                    InputArrayInt[i] = 0;
                }
                else
                {
                    InputArrayInt[i] = (byte)ScaledOutputFloat;
                }
            }

        }

        
    }
}
