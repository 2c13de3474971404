// Stand-in for Math.NET's FIR filter (MathNet.SignalProcessing.Filter.FIR: FirCoefficients,
// OnlineFirFilter), which no registry here serves: the band-pass design and the filtering are
// handed on to NWaves.
using System;
using System.Collections.Generic;
using NWaves.Filters.Base;
using NWaves.Filters.Fda;

namespace MathNet.SignalProcessing.Filter.FIR
{
    public static class FirCoefficients
    {
        /// <summary>
        /// Windowed-sinc band-pass of 2 * halfOrder + 1 taps (delay halfOrder samples), unit gain at
        /// the middle of the band. Frequencies are in Hz; cut-offs above half the sampling rate stand
        /// for half the sampling rate. An empty band gives a filter that passes nothing.
        /// </summary>
        public static double[] BandPass(double samplingRate, double cutoffLow, double cutoffHigh, int halfOrder)
        {
            int taps = 2 * Math.Max(halfOrder, 0) + 1;
            double low = Math.Max(0.0, Math.Min(0.5, cutoffLow / samplingRate));
            double high = Math.Max(0.0, Math.Min(0.5, cutoffHigh / samplingRate));
            if (high <= low)
            {
                return new double[taps];
            }
            if (taps == 1)
            {
                return new double[] { 1.0 };
            }
            return DesignFilter.FirWinBp(taps, low, high);
        }
    }

    /// <summary>FIR filter that keeps its past samples from one call to the next.</summary>
    public class OnlineFirFilter
    {
        private readonly FirFilter filter;

        public OnlineFirFilter(IList<double> coefficients)
        {
            filter = new FirFilter(coefficients);
        }

        public double[] ProcessSamples(double[] samples)
        {
            double[] output = new double[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                output[i] = filter.Process((float)samples[i]);
            }
            return output;
        }
    }
}
