// Stands in for the USB UT box (the UT350 ultrasonic instrument behind USBUT.dll), which this
// machine can't have. It is always attached, keeps what it is sent, and per capture writes one
// A-scan: silent (the mid level 128) but for a front-wall and a back-wall echo at fixed sample
// positions of its own, scaled by the gain in force.
using System;

namespace USBUT
{
    public class UTBox
    {
        /// <summary>Sample positions of the two echoes in every A-scan.</summary>
        public const int FrontWallSample = 100, BackWallSample = 340;

        public bool IsOpen;
        public float GainDb = 40;
        public int Averaging = 1;
        /// <summary>True when a capture waits for a software pulse (Pulse) instead of firing by itself.</summary>
        public bool SoftwareTrigger;
        private int pendingPulses;

        public bool Open()
        {
            IsOpen = true;
            return true;
        }

        /// <summary>A software trigger; it only counts while the box waits for software pulses.</summary>
        public void Pulse()
        {
            if (SoftwareTrigger) pendingPulses++;
        }

        /// <summary>
        /// Writes one A-scan of length samples at destination and returns length, or returns 0 when
        /// the box is closed or waits for a software pulse that was not sent.
        /// </summary>
        public unsafe int Capture(byte* destination, int length)
        {
            if (!IsOpen || destination == null) return 0;
            if (SoftwareTrigger)
            {
                if (pendingPulses == 0) return 0;
                pendingPulses--;
            }
            double scale = Math.Pow(10, (GainDb - 40) / 20);
            for (int i = 0; i < length; i++)
            {
                double value = 128 + Echo(i - FrontWallSample, 100 * scale) + Echo(i - BackWallSample, 60 * scale);
                destination[i] = (byte)Math.Max(0, Math.Min(255, Math.Round(value)));
            }
            return length;
        }

        // A 5 MHz burst at 50 MHz sampling (10 samples a cycle) under a Gaussian envelope.
        private static double Echo(int offset, double amplitude)
        {
            return amplitude * Math.Exp(-offset * offset / 50.0) * Math.Cos(2 * Math.PI * offset / 10.0);
        }
    }
}
