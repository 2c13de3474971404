/*
 * Holds the receiver settings that the Ascan setter reads to choose and tune its processing
 * stages, plus the transmit, receive, geometry and display options. Most are plain stored values;
 * ElementAngle, Filter and AGCThreshold also update dependent state when set. ReceiverList adds
 * property-name search to a binding list so callers can find an item by the value of one of its
 * properties.
 */
using System.Drawing;

namespace UT400
{
    public partial class Receiver
    {
        /// <summary>
        /// Besides switching rectification on, this flag is passed to RunAGC in both processing
        /// paths.
        /// </summary>
        private bool rectify;
        public bool Rectify
        {
            get { return rectify; }
            set { rectify = value; }
        }

        private Rectifier.RecifyType rectifyoption;
        public Rectifier.RecifyType RectifyOption
        {
            get { return rectifyoption; }
            set { rectifyoption = value; }
        }

        private bool smoothing;
        public bool Smoothing 
        {
            get { return smoothing; }
            set { smoothing = value; }
        }

        /// <summary>
        /// Used only when Smoothing is on and FFT mode is off.
        /// </summary>
        private int smoothingLevel;
        public int SmoothingLevel
        {
            get { return smoothingLevel; }
            set { smoothingLevel = value; }
        }

        /// <summary>
        /// Outside FFT mode, averaging runs whenever AverageActive is true, even at 1; in FFT mode
        /// it also needs Average above 1.
        /// </summary>
        private int average;
        public int Average
        {
            get { return average; }
            set { average = value; }
        }

        private bool averageActive;
        public bool AverageActive
        {
            get { return averageActive; }
            set { averageActive = value; }
        }

        private double location;
        public double Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Checked as a decimal but passed to SuppressData cast to int, so 0.5 passes the check yet
        /// arrives as 0.
        /// </summary>
        private decimal suppression;
        public decimal Suppression
        {
            get { return suppression; }
            set { suppression = value; }
        }

        private decimal elementWidth;
        public decimal ElementWidth
        {
            get { return elementWidth; }
            set { elementWidth = value; }
        }

        /// <summary>
        /// Written by the LocalGain setter; assigning it directly leaves LocalGain unchanged.
        /// </summary>
        public double localGainMultiplier;

        private decimal elementAngle;
        public decimal ElementAngle
        {
            get { return elementAngle; }
            set
            {
                elementAngle = value;
                // Converts degrees to radians, so 90 gives about 1.5708.
                ElementAngleInRadians = ((double)value * System.Math.PI) / 180.0;
            }
        }
        /// <summary>
        /// Stays 0 until ElementAngle is first set, since the constructor does not assign it.
        /// </summary>
        public double ElementAngleInRadians;

        private double beamProfile;
        public double BeamProfile
        {
            get { return beamProfile; }
            set
            {
                beamProfile = value;
            }
        }

        public enum WaveMode
        {
            Compression,
            Shear,
            Surface
        }

        public WaveMode Mode;

        private bool transmit;
        /// <summary>
        /// Determines whether the recevier (channel) will fire its transmit pulse for an FMC
        /// </summary>
        public bool Transmit
        {
            get { return transmit; }
            set { transmit = value; }
        }

        private bool receive;
        /// <summary>
        /// Determines whether the recevier (channel) will record its ascan during a data acqusition
        /// </summary>
        public bool Receive
        {
            get { return receive; }
            set { receive = value; }
        }

        private int filter;
        /// <summary>
        /// The filter for the FIR that should be applied to this A-Scan.  See FilterBook.cs
        /// </summary>
        public int Filter
        {
            get { return filter; }
            set 
            { 
                filter = value;
                // Every assignment reruns ConfigureFilter, even when the index is unchanged.
                ConfigureFilter();
            }
        }

        private int filterOrder;
        /// <summary>
        /// The FIR_Filter order, use with the FIR_Filter class.  See Notes on FIR_Filter.cs
        /// </summary>
        public int FilterOrder
        {
            get { return filterOrder; }
            set { filterOrder = value; }
        }

        private bool agc;
        public bool AGC
        {
            get { return agc; }
            set { agc = value; }
        }

        private int agcthreshold;
        public int AGCThreshold
        {
            get { return agcthreshold; }
            // Pushes the threshold into the AGC at once; outside FFT mode the Ascan setter pushes
            // it again before each RunAGC.
            set { agcthreshold = value; agcer.Threshhold = agcthreshold; }
        }

        private Color traceColour;
        public Color TraceColour
        {
            get { return traceColour; }
            set { traceColour = value; }
        }

        private int lateralWaveSample;
        public int LateralWaveSample
        {
            get { return lateralWaveSample; }
            set { lateralWaveSample = value; }
        }
    }

    public class ReceiverList<T> : System.ComponentModel.BindingList<T>
    {
        /// <summary>
        /// Reporting true tells binding clients that Find on this list is available.
        /// </summary>
        protected override bool SupportsSearchingCore
        {
            get { return true; }
        }

        /// <summary>
        /// Scans the items in order using reflection on the named property and returns the index of
        /// the first whose value Equals the key; a null key returns -1 without scanning.
        /// </summary>
        protected override int FindCore(System.ComponentModel.PropertyDescriptor prop, object key)
        {
                // Get the property info for the specified property.
                System.Reflection.PropertyInfo propInfo = typeof(T).GetProperty(prop.Name);
                T item;

                if (key != null)
                {
                    // Loop through the items to see if the key
                    // value matches the property value.
                    for (int i = 0; i < Count; ++i)
                    {
                        item = (T)Items[i];
                        if (propInfo.GetValue(item,null).Equals(key))
                            return i;
                    }
                }
                return -1;
        }

        /// <summary>
        /// The descriptor lookup ignores case, so "name" finds Name; an unknown property name
        /// returns -1.
        /// </summary>
        public int Find(string property, object key)
        {
            // Check the properties for a property with the specified name.

            System.ComponentModel.PropertyDescriptorCollection properties =
                System.ComponentModel.TypeDescriptor.GetProperties(typeof(T));
            System.ComponentModel.PropertyDescriptor prop = properties.Find(property, true);

            // If there is not a match, return -1 otherwise pass search to
            // FindCore method.
            if (prop == null)
                return -1;
            else
                return FindCore(prop, key);
        }
    }
}
