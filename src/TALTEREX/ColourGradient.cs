/*
 * Maps a ratio between 0 and 1 to a colour by interpolating linearly inside one of the ColorZone
 * entries in ColourZones, each pairing a startRatio to endRatio range with a start and an end
 * colour. getColourValue sends NaN, non-positive and above-1 ratios, and above-threshold ratios
 * while MeasurmentShowThreshold_Enabled is set, to Common.colorBackground_2D. For other ratios it
 * looks up the zone with findZone and blends A, R, G and B separately with ColorRatioCalc. The
 * scratch byte arrays and the current zone are fields shared by every call, and the class takes no
 * lock itself.
 */
using System;
using System.Drawing;

using System.Collections;
using System.Xml.Serialization;

namespace TALTEREX
{
    [Serializable]
    public class ColourGradient
    {
        private int numberOfColourDivisions = 1;
        public System.Collections.ArrayList ColourZones;
        private double internalRatio;
        private ColorZone cz;
        private int region;

        private byte[] RGBstart = new byte[4];
        private byte[] RGBend = new byte[4];
        private byte[] RGBfound = new byte[4];

        public object lockColour = new object();

        [System.Serializable]
        public struct ColorZone
        {
            public System.Drawing.Color ColourStart, ColourEnd;
            public float Height;
            public float startRatio, endRatio;
            public string TextColourStart, TextColourEnd;
        }

        public ColourGradient()
        {
            ColourZones = new System.Collections.ArrayList();
        }


        public int NumberOfColourDivisions
        {
            get
            {
                return (numberOfColourDivisions);
            }

            set
            {

                numberOfColourDivisions = value;
            }
        }


        public System.Drawing.Color getColourValue(double ratio)
        {
        	
            if (double.IsNaN(ratio)) ratio = 0;


            if (ratio <= 0)
            {
                ratio = 0;
                return (Common.colorBackground_2D);
            }
            else if (ratio > 1)
            {
                return (Common.colorBackground_2D);
            }
            else if ((Common.MeasurmentShowThreshold_Enabled == true) && (ratio > Common.MeasurmentShowThresholdRatio))
            {
                return (Common.colorBackground_2D);
            }

            try
            {
                region = findZone(ratio);

                // A ratio covered by no zone, including the case of an empty zone list, gives
                // white rather than the background colour.
                if (region < 0)
                {
                    return (System.Drawing.Color.White);
                }

                cz = (ColorZone)ColourZones[region];
            }
            catch (System.Exception)
            {
                ratio = 0;
        	
            }


            // Position inside the zone, from 0 at startRatio to 1 at endRatio. A ratio of 0.75 in
            // a 0.5 to 1.0 zone gives 0.5.
            internalRatio = ((float)ratio - cz.startRatio) / (cz.endRatio - cz.startRatio);

            RGBstart[0] = cz.ColourStart.A;
            RGBstart[1] = cz.ColourStart.R;
            RGBstart[2] = cz.ColourStart.G;
            RGBstart[3] = cz.ColourStart.B;

            RGBend[0] = cz.ColourEnd.A;
            RGBend[1] = cz.ColourEnd.R;
            RGBend[2] = cz.ColourEnd.G;
            RGBend[3] = cz.ColourEnd.B;

            RGBfound[0] = ColorRatioCalc(RGBstart[0], RGBend[0], internalRatio);
            RGBfound[1] = ColorRatioCalc(RGBstart[1], RGBend[1], internalRatio);
            RGBfound[2] = ColorRatioCalc(RGBstart[2], RGBend[2], internalRatio);
            RGBfound[3] = ColorRatioCalc(RGBstart[3], RGBend[3], internalRatio);


            return Color.FromArgb(RGBfound[0], RGBfound[1], RGBfound[2], RGBfound[3]);
        }


        /// <summary>
        /// Returns the last zone whose inclusive range holds the ratio, so a shared boundary such
        /// as 0.5 in zones 0 to 0.5 and 0.5 to 1 picks the later zone. Returns -1 when no zone
        /// holds it.
        /// </summary>
        private int findZone(double ratio)
        {
            int maxLength = ColourZones.Count;

            int i = 0;
            int zone = -1;


            for (i = 0; i < maxLength; i++)
            {
                ColorZone cz = (ColorZone)ColourZones[i];

                if (ratio >= cz.startRatio && ratio <= cz.endRatio)
                    zone = i;
            }
            return zone;
        }

        /// <summary>
        /// Both branches compute start plus (end minus start) times ratio while keeping the
        /// multiplied difference non-negative. Start 200, end 100 and ratio 0.25 give 175,
        /// truncated to a byte.
        /// </summary>
        private byte ColorRatioCalc(byte startColor, byte endColour, double ratio)
        {
            if (endColour > startColor)
            {
                return (byte)(((endColour - startColor) * ratio) + startColor);
            }
            else
            {
                return (byte)(((startColor - endColour) * (1 - ratio)) + endColour);
            }


        }
    }

}
