using System;
using System.Drawing;
using System.Windows.Forms;

namespace TALTEREX
{
    /// <summary>
    /// Spectrum window opened from the advanced UT settings (each click opens a new one). While
    /// shown it takes the A-scan on screen, transforms it with CommonDevices.FFT and draws the
    /// magnitude up to the Nyquist frequency.
    /// </summary>
    public partial class FFT_Form : Form
    {
        /// <summary>
        /// Normalised magnitudes of bins 0 .. N/2, null until an A-scan has been seen.
        /// </summary>
        private float[] spectrum;

        /// <summary>
        /// Frequency of one bin in MHz, 0 when the A-scan time span is unknown.
        /// </summary>
        private float binWidthMHz;

        public FFT_Form()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The A-scan currently drawn in the A-scan window, or the last analysed trace.
        /// </summary>
        private byte[] GetCurrentAScan()
        {
            byte[] data = null;
            if (Program.ParentForm != null && Program.ParentForm.ChildForm_AScanForm != null && Program.ParentForm.ChildForm_AScanForm.DrawAscan1 != null)
            {
                data = Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data;
            }
            if (data == null || data.Length < 2)
            {
                data = SOLRITRA.AnalyseData.DrawBuffer;
            }
            return data;
        }

        /// <summary>
        /// Transforms the first power-of-two samples (at most 1024) of the current A-scan.
        /// </summary>
        private void CalculateSpectrum()
        {
            byte[] data = GetCurrentAScan();
            if (data == null || data.Length < 2)
            {
                return;
            }

            int length = 1;
            while (length * 2 <= data.Length && length * 2 <= 1024)
            {
                length *= 2;
            }

            // The mean is removed so the DC level (mid-scale 128) does not swamp the spectrum.
            float mean = 0;
            for (int i = 0; i < length; i++)
            {
                mean += data[i];
            }
            mean /= length;

            float[] re = new float[length];
            float[] im = new float[length];
            for (int i = 0; i < length; i++)
            {
                re[i] = data[i] - mean;
            }

            CommonDevices.FFT.Length = length;
            CommonDevices.FFT.Array_FFT(ref re, ref im);

            float[] magnitude = new float[length / 2 + 1];
            float max = 0;
            for (int i = 0; i < magnitude.Length; i++)
            {
                magnitude[i] = (float)Math.Sqrt(re[i] * re[i] + im[i] * im[i]);
                if (magnitude[i] > max)
                {
                    max = magnitude[i];
                }
            }
            if (max > 0)
            {
                for (int i = 0; i < magnitude.Length; i++)
                {
                    magnitude[i] /= max;
                }
            }
            spectrum = magnitude;

            // The displayed A-scan spans delay .. bufferTimePeriod microseconds, so samples per
            // microsecond is the sampling rate in MHz.
            float spanMicroseconds = UT.UT.bufferTimePeriod - (float)UT.UT.delayTimePeriod;
            binWidthMHz = spanMicroseconds > 0 ? (data.Length / spanMicroseconds) / length : 0;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (!Visible || WindowState == FormWindowState.Minimized)
            {
                return;
            }
            CalculateSpectrum();
            pictureBox1.Invalidate();
        }

        private void FFT_Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            timer1.Stop();
        }

        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Color.Black);
            Rectangle plot = new Rectangle(40, 10, pictureBox1.Width - 50, pictureBox1.Height - 40);
            if (plot.Width < 10 || plot.Height < 10)
            {
                return;
            }

            using (Pen gridPen = new Pen(Color.DimGray))
            {
                for (int i = 0; i <= 4; i++)
                {
                    int y = plot.Top + plot.Height * i / 4;
                    g.DrawLine(gridPen, plot.Left, y, plot.Right, y);
                    int x = plot.Left + plot.Width * i / 4;
                    g.DrawLine(gridPen, x, plot.Top, x, plot.Bottom);
                }
            }

            if (spectrum == null)
            {
                g.DrawString("No A-scan", Font, Brushes.White, plot.Left + 5, plot.Top + 5);
                return;
            }

            int last = spectrum.Length - 1;
            PointF[] points = new PointF[spectrum.Length];
            int peak = 1;
            for (int i = 0; i <= last; i++)
            {
                points[i] = new PointF(plot.Left + (float)plot.Width * i / last, plot.Bottom - spectrum[i] * plot.Height);
                if (i > 0 && spectrum[i] > spectrum[peak])
                {
                    peak = i;
                }
            }
            g.DrawLines(Pens.Lime, points);

            // Axis: frequency in MHz when the A-scan time span is known, else the bin number.
            string unit = binWidthMHz > 0 ? " MHz" : "";
            float scale = binWidthMHz > 0 ? binWidthMHz : 1;
            g.DrawString("0", Font, Brushes.White, plot.Left, plot.Bottom + 4);
            string end = Math.Round(last * scale, 2).ToString() + unit;
            g.DrawString(end, Font, Brushes.White, plot.Right - g.MeasureString(end, Font).Width, plot.Bottom + 4);
            g.DrawString("Peak: " + Math.Round(peak * scale, 2).ToString() + unit, Font, Brushes.Yellow, plot.Left + 5, plot.Top + 5);
        }
    }
}
