using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;


namespace TALTEREX
{
    class Utilities 
    {
        private static Hashtable VerticalIncrementHashTable;

        private const int SPI_SETSCREENSAVEACTIVE = 17;
        private const int SPI_GETSCREENSAVEACTIVE = 16;

        [DllImport("user32", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto)]
        private static extern bool SystemParametersInfo(int uAction, bool uParam, int lpvParam, int fuWinIni);
        [DllImport("user32", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto)]
        private static extern bool SystemParametersInfo(int uAction, int uParam, ref bool lpvParam, int fuWinIni);

        private static float MMNotScanned_Horizontal = 0f;

        private static string NumberSeparator;
        private static int fraction;
        private static string[] SplitString;
        private static string[] NumberSeparatorSplit = new string[1];
        private static TimeSpan ElapsedPeriod;
        private static TimeSpan ElapsedPeriod_OFFSET;
        private static DateTime ElapsedTimeOutput;
        private static DateTime ETA;
        private static double TotalNumberOfMilliseconds;
        private static double TotalNumberOfSeconds;
        private static double TimeForScanSetupOLD = 0.65;
        private static double TimeForScanSetup = 0.0097;

        private static string TimeSeparator;
        private static string SecondString;
        private static string MinuteString;
        private static string DateSeparator;
        private static string DateString;
        private static string[] DatePattern;

        public static decimal mmPerInch = 25.4M;
        //The number of decimal places to round to
        //This CAN change to:
        // 1 if currently set to MM
        // 2 to set to MM when the user changes settings
        // 3 to set to Inches when the user changes settings
        public static int dp = 2;           //DecimalPlaces
        public static int dp_mm = 1;        //Decimal Places for MM
        public static int dp_imp = 3;       //Decimal Places for Inches

        static Utilities()
        {
            SetupTimeInHashTable();
        }
        /// <summary>
        /// bitNumber is 1-based: 1 tests the lowest bit (mask 0x01), 8 the highest (0x80).
        /// Subtraction binds tighter than the shift, so the mask is 1 &lt;&lt; (bitNumber - 1).
        /// </summary>
        public static bool GetBit(byte b, int bitNumber)
        {
            //1 INDEXED .. i.e. use 1 for the FISRT BIT
            return (b & (1 << bitNumber - 1)) != 0;
        }
        /// <summary>
        /// Every file is opened with FileMode.Open, so a missing file throws FileNotFoundException
        /// before any merging.
        /// </summary>
        public Image MergeImagesFilename(string[] FilenamesForTempFiles)
        {
            Image[] InputImages = new Image[FilenamesForTempFiles.Length];
            for (int i = 0; i < InputImages.Length; i++)
            {
                FileStream tempImageFile = new FileStream(FilenamesForTempFiles[i], FileMode.Open);
                using (Image loadedImage = Image.FromStream(tempImageFile)) InputImages[i] = new Bitmap(loadedImage);
                tempImageFile.Close();
            }
            Image OutputImage = MergeImages(InputImages);
            InputImages = null;//Should cause resources to be freed
            GC.Collect();
            return OutputImage;
        }
        /// <summary>
        /// This combines and image collection into a single image
        /// </summary>
        /// <param name="ScanSections"></param>
        /// <returns></returns>
        public Image MergeImages(Image[] ScanSections)
        {
            if (ScanSections.Length < 1) return null;
            //Get image size
            int widthPixels = ScanSections[0].Width;
            int heightPixels = 0;
            for (int i = 0; i < ScanSections.Length; i++)
            {
                heightPixels += ScanSections[i].Height;
            }
            //Create Bitmap
            Bitmap bt = new Bitmap(widthPixels, heightPixels);
            //Write Pixels from one image to bitmap
            for (int i = 0; i < ScanSections.Length; i++)
            {
                int ScanSectionOffset = 0;
                for (int k = 0; k < i; k++) ScanSectionOffset += ScanSections[k].Height;
                Bitmap bt_Loop = new Bitmap(ScanSections[i]);
                for (int x = 0; x < ScanSections[i].Width; x++)
                {
                    for (int y = 0; y < ScanSections[i].Height; y++)
                    {
                        bt.SetPixel(x, ScanSectionOffset + y, bt_Loop.GetPixel(x, y));
                    }
                }
            }
            return bt;
        }
        /// <summary>
        /// Null or empty paths are ignored. Any failure while checking or creating the directory is
        /// reported in a message box and not rethrown.
        /// </summary>
        public static void CreateAndCheckDirctory(string DirectoryToCreate)
        {
            if (DirectoryToCreate == "" || DirectoryToCreate == null)
            {
                return;
            }
            try
            {
                //Check if the directory exists
                if (!Directory.Exists(DirectoryToCreate))
                {
                    //Create Directory
                    Directory.CreateDirectory(DirectoryToCreate);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Cannot create directory '" + DirectoryToCreate.ToString() + "'", Common.ApplicationName + ": Permission Error");
            }
        }
        public static int CalculateScanRemainder(float ScanWidth, float ScanResolution)
        {
            // Math.IEEERemainder rounds the quotient to the nearest integer, so the remainder can
            // be negative. Example: (11, 3) gives 11 - 12 = -1.
            MMNotScanned_Horizontal = (int)(Math.IEEERemainder(ScanWidth, ScanResolution));
            // A negative remainder is turned into the positive modulo, e.g. 3 + (-1) = 2. (10, 3)
            // gives 1 unchanged. The remainder is cast to int first, so fractional millimetres are
            // dropped.
            if (MMNotScanned_Horizontal < 0) //If remainder is negative
            {
                //FORCE ROUNDING OF  NEGITIVE REMAINDER
                MMNotScanned_Horizontal = ScanResolution + MMNotScanned_Horizontal;
            } //Else do nothing

                return (int)MMNotScanned_Horizontal;
        }
        public static Color ColorInvert(Color colorIn)
        {
            // Each RGB channel becomes 255 minus its value and alpha is kept, e.g. (200, 10, 0)
            // becomes (55, 245, 255).
            return Color.FromArgb(colorIn.A, (Color.White).R - colorIn.R, (Color.White).G - colorIn.G, (Color.White).B - colorIn.B);
        }

        private static void SetupTimeInHashTable()
        {
            // These factors drive the vertical term of EstimatedTimeofArrival. The keys are boxed
            // ints and must be looked up with int keys, not floats.
            VerticalIncrementHashTable = new Hashtable(4);
            VerticalIncrementHashTable.Add(1, 0.49);
            VerticalIncrementHashTable.Add(2, 0.52);
            VerticalIncrementHashTable.Add(5, 0.52);
            VerticalIncrementHashTable.Add(10, 0.52);
        }
        /// <summary>
        /// A null default array gives a one-element zero array. An input of length 0 or 1 returns
        /// the defaults unchanged. Only inputs of two or more elements are converted element by
        /// element, so Arr must not be null when defaults are given. The same rules apply to
        /// FillArrayInteger and FillArrayString.
        /// </summary>
        public static float[] FillArraySingle(Array Arr, float[] defaultValues)
        {
            float[] retVal = new float[1];
            if (defaultValues != null)
            {
                retVal = defaultValues;
                if (Arr.Length > 1)
                {
                    retVal = new float[Arr.Length];
                    for (int i = 0; i < Arr.Length; i++)
                    {
                        retVal[i] = Convert.ToSingle(Arr.GetValue(i));
                    }
                }
            }
            return retVal;
        }
        public static int[] FillArrayInteger(Array Arr, int[] defaultValues)
        {
            int[] retVal = new int[1];
            if (defaultValues != null)
            {
                retVal = defaultValues;
                if (Arr.Length > 1)
                {
                    retVal = new int[Arr.Length];
                    for (int i = 0; i < Arr.Length; i++)
                    {
                        retVal[i] = Convert.ToInt32(Arr.GetValue(i));
                    }
                }
            }
            return retVal;
        }
        public static string[] FillArrayString(Array Arr, string[] defaultValues)
        {
            string[] retVal = new string[1];
            if (defaultValues != null)
            {
                retVal = defaultValues;
                if (Arr.Length > 1)
                {
                    retVal = new string[Arr.Length];
                    for (int i = 0; i < Arr.Length; i++)
                    {
                        retVal[i] = Convert.ToString(Arr.GetValue(i));
                    }
                }
            }
            return retVal;
        }
        public static Array StringToArray(string str, char[] deliminator)
        {

            // Empty entries are dropped, so "1,,2" split on ',' gives two items.
            SplitString = str.Split(deliminator, StringSplitOptions.RemoveEmptyEntries);
            return SplitString;
        }
        /// <summary>
        /// Every element is followed by a comma, the last one included, e.g. {a, b} gives "a,b,".
        /// An empty array gives "".
        /// </summary>
        public static string ArrayToString(Array arr, string deliminator)//Only works for strings not chars
        {
            string outputStr = "";
            foreach (Object obj in arr)
            {
                outputStr += (obj).ToString() + ",";

            }
            return outputStr;
        }
        /// <summary>
        /// Takes a number and makes sure it has 3 dicimal places ... if it doesnt it adds them on padding it to make xxx.xx00
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string FormatMeasurmentString(float number)
        {
            //GETWHICH NUMBER SEPERATOR TO UES BASED ON YOU CURRENT CULTURE AND LANGAUGE 
            // '.' for english DECIMAL
            NumberSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            NumberSeparatorSplit[0] = NumberSeparator;


            //SPLITS IT EG "." in english
            SplitString = number.ToString().Split(NumberSeparatorSplit, StringSplitOptions.None);
            //CHECK TO SEE HOW MANY PARTS THE SPLIT IS MADE UP OF 
            try
            {
                if (SplitString.Length > 1)
                {
                    //"14.20"-- >"The second number is 20" YOU WANT THIS.
                    fraction = Convert.ToInt32(SplitString[1]);//USE ONLY THIS <----

                    //MAKE SURE "3.600" is "3.600" and not "3.6"
                    if (SplitString[1].Length < 3)
                    {
                        //PAD WITH ZEROS, KEEPING ANY LEADING ZEROS OF THE FRACTION
                        return SplitString[0] + "." + SplitString[1].PadRight(3, '0');
                    }
                    else
                    {
                        return number.ToString();
                    }
                }
                else
                {
                    return SplitString[0] + "." + "000";
                }
            }
            catch (Exception exc)
            {
                return "0.000";
            }
        }
        public static DateTime ElapsedTime(DateTime DTStart, DateTime DTStop)
        {
            try
            {
                // A negative span (stop before start) makes DateTime.Add throw. The catch then
                // returns DateTime.MinValue.
                ElapsedPeriod = new TimeSpan(DTStop.Ticks - DTStart.Ticks);
                ElapsedTimeOutput = new DateTime();
                ElapsedTimeOutput = ElapsedTimeOutput.Add(ElapsedPeriod);
                return ElapsedTimeOutput;
            }
            catch (Exception exc)
            {
                return new DateTime();
            }
        }
        /// <summary>
        /// Estimates total scan time as a DateTime offset from DateTime.MinValue. Per row: setup
        /// time plus ScanWidth / head frequency plus a vertical factor. That sum is multiplied by
        /// the row count (ScanLength / VerticalIncrement), turned into milliseconds, scaled by 1.22
        /// and padded by 200 ms. Example: width 300, frequency 730, increment 2, length 1000 gives
        /// (0.0097 + 0.411 + 0.52) * 500 * 1000 * 1.22 + 200 ≈ 574027 ms, about 9 min 34 s.
        /// </summary>
        public static DateTime EstimatedTimeofArrival(float ScanLength, float ScanWidth, float VerticalIncrement, float HorizontalIncrement)
        {
            double VerticalModFactor = 0.51;
            int Scanhead_FREQENCY = 730;
            double ScanheadFrequency;

            try
            {
                // Increments under 0.5 are raised to 0.5 so the row count stays finite. (int)0.5
                // is 0, so such values fall to the default branch.
                if (VerticalIncrement < 0.5) VerticalIncrement = 0.5f;

                // Only the whole increments 1, 2, 5 and 10 are read straight from the table. Every
                // other value, fractional ones included, goes to the default interpolation.
                switch ((int)VerticalIncrement)
                {
                    case (1):
                        VerticalModFactor = (double)VerticalIncrementHashTable[(int)VerticalIncrement];
                        break;
                    case (2):
                        VerticalModFactor = (double)VerticalIncrementHashTable[(int)VerticalIncrement];
                        break;
                    case (5):
                        VerticalModFactor = (double)VerticalIncrementHashTable[(int)VerticalIncrement];
                        break;
                    case (10):
                        VerticalModFactor = (double)VerticalIncrementHashTable[(int)VerticalIncrement];
                        break;
                    default:
                        // The slope comes from the 5 and 10 table entries, which are both 0.52, so
                        // it is 0. With the current table every interpolated value equals the
                        // nearest lower entry. For example, 3 gives (3 - 2) * 0 + 0.52.
                        double Slope = ((double)VerticalIncrementHashTable[10] - (double)VerticalIncrementHashTable[5]) / (5);
                        if (VerticalIncrement > 10)
                        {
                            VerticalModFactor = (VerticalIncrement - 10.0) * Slope;
                            VerticalModFactor += (double)VerticalIncrementHashTable[10];
                        }
                        else if (VerticalIncrement > 5)
                        {
                            VerticalModFactor = (VerticalIncrement - 5.0) * Slope;
                            VerticalModFactor += (double)VerticalIncrementHashTable[5];
                        }
                        else if (VerticalIncrement < 5)
                        {
                            VerticalModFactor = (VerticalIncrement - 2f) * Slope;
                            VerticalModFactor += (double)VerticalIncrementHashTable[2];
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // The catch covers a missing table key or a failed unbox, and falls back to the
                // same 0.51 used as the initial value.
                VerticalModFactor = 0.51;
            }

            //Pick the scan head frequency for the horizontal resolution
            if (HorizontalIncrement <= 0.5)
            {
                Scanhead_FREQENCY = Common.SOLRITRAScanConfig[2].ScanHeadFrequency;
            }
            else if (HorizontalIncrement <= 1f)
            {
                Scanhead_FREQENCY = Common.SOLRITRAScanConfig[1].ScanHeadFrequency;
            }
            else if (HorizontalIncrement > 1f)
            {
                Scanhead_FREQENCY = Common.SOLRITRAScanConfig[0].ScanHeadFrequency;
            }
            ScanheadFrequency = Scanhead_FREQENCY;

            ETA = new DateTime();
            // A zero or negative frequency skips the estimate and returns DateTime.MinValue, so no
            // division by zero occurs.
            if (ScanheadFrequency > 0)
            {
                TotalNumberOfMilliseconds = 0;
                TotalNumberOfMilliseconds = TimeForScanSetup + ScanWidth / ScanheadFrequency;
                TotalNumberOfMilliseconds += VerticalModFactor;
                TotalNumberOfMilliseconds *= ScanLength / VerticalIncrement;
                TotalNumberOfMilliseconds *= 1000.0;        //Conversion to milliseconds
                TotalNumberOfMilliseconds *= 1.22;
                TotalNumberOfMilliseconds += 200.0;

                // The millisecond total is cast to int. Totals beyond int range (about 24.8 days)
                // do not fit.
                ElapsedPeriod = new TimeSpan(0, 0, 0, 0, (int)TotalNumberOfMilliseconds);
                ETA = ETA.Add(ElapsedPeriod);
            }
            return ETA;
        }
        /// <summary>
        /// Older integer-only estimate. ScanLength / VerticalIncrement is integer division, so
        /// partial rows are dropped (e.g. 1001 / 2 = 500). An increment of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public static DateTime EstimatedTimeofArrivalOLD(int ScanLength, int ScanWidth, int VerticalIncrement, int HorizontalIncrement)
        {
            double VerticalModFactor = 0.51;
            double Scanhead_FREQENCY;

            try
            {
                switch ((int)VerticalIncrement)
                {
                    case (1):
                        VerticalModFactor = (double)VerticalIncrementHashTable[VerticalIncrement];
                        break;
                    case (2):
                        VerticalModFactor = (double)VerticalIncrementHashTable[VerticalIncrement];
                        break;
                    case (5):
                        VerticalModFactor = (double)VerticalIncrementHashTable[VerticalIncrement];
                        break;
                    case (10):
                        VerticalModFactor = (double)VerticalIncrementHashTable[VerticalIncrement];
                        break;
                    default:
                        double Slope = ((double)VerticalIncrementHashTable[10] - (double)VerticalIncrementHashTable[5]) / (5);
                        if (VerticalIncrement > 10)
                        {
                            VerticalModFactor = (VerticalIncrement - 10) * Slope;
                            VerticalModFactor += (double)VerticalIncrementHashTable[10];
                        }
                        else if (VerticalIncrement > 5)
                        {
                            VerticalModFactor = (VerticalIncrement - 5) * Slope;
                            VerticalModFactor += (double)VerticalIncrementHashTable[5];
                        }
                        else if (VerticalIncrement < 5)
                        {
                            VerticalModFactor = (VerticalIncrement - 2) * Slope;
                            VerticalModFactor += (double)VerticalIncrementHashTable[2];
                        }
                        break;

                }
            }
            catch (Exception)
            {
                VerticalModFactor = 0.51;
            }

            // The frequency here comes from the summed motor speed settings, not from the scan
            // configuration.
            Scanhead_FREQENCY = SOLRITRA_Procedures.CalculateTimerFrequencyFromScaningSpeed(
                            Common.Motor_High_speed_value
                            +Common.Motor_Low_speed_value
                            );
            
            TotalNumberOfMilliseconds=0;
            TotalNumberOfMilliseconds = TimeForScanSetupOLD + ((float)ScanWidth / Scanhead_FREQENCY);
            TotalNumberOfMilliseconds += VerticalModFactor;
            TotalNumberOfMilliseconds *= (ScanLength / VerticalIncrement);
            TotalNumberOfMilliseconds *= 1000.0;//Conversion to milliseconds
            ElapsedPeriod = new TimeSpan(0, 0, 0, 0, (int)(TotalNumberOfMilliseconds));
            ETA = new DateTime();
            ETA = ETA.Add(ElapsedPeriod);
            return ETA;
        }
        /// <summary>
        /// Takes datatime stamp when data drove pulse is started. Then takes a new time stamp when we are at the point we want to display - so we can base our accuracy off of the ETA
        /// </summary>
        /// <param name="ScanLength"></param>
        /// <param name="ElapsedDistance"></param>
        /// <param name="StartedScan"></param>
        /// <param name="Now"></param>
        /// <returns> String in the format of HH:MM:SS</returns>
        public static string EstimatedTimeofArrival_DataDriven(int ScanLength, float ElapsedDistance, DateTime StartedScan, DateTime Now)
        {
            //Because our calculation ONLY takes one read every 12.5 read_pulses .. which is 1 inch .. we need to 
            //reduce latency due to the time it takes to calculate and poll.
            Int32 LatencyInSeconds = 3;
            ElapsedPeriod = Now - StartedScan;
            // Duration() makes the result independent of the order of the two timestamps.
            ElapsedPeriod = ElapsedPeriod.Duration();
            // ElapsedDistance is floored at 1, which avoids a division by zero before the first
            // reading.
            if (ElapsedDistance < 1) ElapsedDistance = 1;
            TotalNumberOfSeconds = ElapsedPeriod.TotalSeconds * ((double)ScanLength / ElapsedDistance);
            // Zero elapsed time means nothing can be extrapolated yet, so an empty string is
            // returned.
            if (ElapsedPeriod.TotalSeconds > 0)
            {
                // Fractional seconds of the estimate are discarded by the int cast.
                ElapsedPeriod = new TimeSpan(0, 0, 0, (int)TotalNumberOfSeconds, 0);
                if (ElapsedPeriod.TotalSeconds < 0) return "";
                ETA = new DateTime();
                ETA = ETA.Add(ElapsedPeriod);
                //Padding for Latency
                ElapsedPeriod_OFFSET = new TimeSpan(0, 0, 0, LatencyInSeconds, 0);
                ETA = ETA.Ticks > ElapsedPeriod_OFFSET.Ticks ? ETA.Subtract(ElapsedPeriod_OFFSET) : new DateTime();
                return Utilities.FormatTime(ETA, TimeOutputFormat.Textual);
             
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Same extrapolation as EstimatedTimeofArrival_DataDriven, but returns the DateTime.
        /// DateTime.MinValue stands for "no estimate yet".
        /// </summary>
        public static DateTime EstimatedTimeofArrival_DateTime(int ScanLength, float ElapsedDistance, DateTime StartedScan, DateTime Now)
        {
            //Because our calculation ONLY takes one read every 12.5 read_pulses .. which is 1 inch .. we need to 
            //reduce latency due to the time it takes to calculate and poll.
            Int32 LatencyInSeconds = 3;
            ElapsedPeriod = Now - StartedScan;
            ElapsedPeriod = ElapsedPeriod.Duration();
            if (ElapsedDistance < 1) ElapsedDistance = 1;
            TotalNumberOfSeconds = ElapsedPeriod.TotalSeconds * ((double)ScanLength / ElapsedDistance);
            if (ElapsedPeriod.TotalSeconds > 0)
            {
                ElapsedPeriod = new TimeSpan(0, 0, 0, (int)TotalNumberOfSeconds, 0);
                if (ElapsedPeriod.TotalSeconds < 0) return new DateTime();
                ETA = new DateTime();
                ETA = ETA.Add(ElapsedPeriod);
                //Padding for Latency
                ElapsedPeriod_OFFSET = new TimeSpan(0, 0, 0, LatencyInSeconds, 0);
                ETA = ETA.Ticks > ElapsedPeriod_OFFSET.Ticks ? ETA.Subtract(ElapsedPeriod_OFFSET) : new DateTime();
                return ETA;

            }
            else
            {
                return new DateTime();
            }

            
        }
        /// <summary>
        /// Formats the time-of-day part of a DateTime used as a duration. Only Hour, Minute and
        /// Second are read, so whole days are dropped. Digital gives separator form, e.g. "1:05:07"
        /// or "05:07" under an hour. Any other format gives words, e.g. "1 min, 20 sec ".
        /// </summary>
        public static string FormatTime(DateTime DT, TimeOutputFormat TOF)
        {
            TimeSeparator = System.Windows.Forms.Application.CurrentCulture.DateTimeFormat.TimeSeparator;
            // Seconds are always padded to two digits.
            if (DT.Second < 10)
            {
                SecondString = "0" + DT.Second.ToString();
            }
            else
            {
                SecondString = DT.Second.ToString();
            }

            // Minutes are padded to two digits only when an hour field is shown. Under an hour
            // they print unpadded, e.g. "5:07".
            if (DT.Hour != 0)
            {
                if (DT.Minute < 10)
                {
                    MinuteString = "0" + DT.Minute.ToString();
                }
                else
                {
                    MinuteString = DT.Minute.ToString();
                }
            }
            else
            {
                MinuteString = DT.Minute.ToString();
            }

            string HrPluralSeperator;
            string MinPluralSeperator;
            string SecPluralSeperator;

            if (DT.Hour != 1)
            {
                HrPluralSeperator = " hrs, ";
            }
            else
            {
                HrPluralSeperator = " hr, ";
            }


            if (DT.Minute != 1)
            {
                MinPluralSeperator = " mins, ";
            }
            else
            {
                MinPluralSeperator = " min, ";
            }

            // Both branches give " sec ", so seconds are never pluralised differently.
            if (DT.Second != 1)
            {
                SecPluralSeperator = " sec ";
            }
            else
            {
                SecPluralSeperator = " sec ";
            }


            if (DT.Hour == 0)
            {
                if (TOF == TimeOutputFormat.Digital)
                {
                    if (DT.Minute == 0)
                    {
                        return "00" + TimeSeparator + SecondString;
                    }
                    else
                    {
                        return MinuteString + TimeSeparator + SecondString;
                    }
                }
                else
                {
                    if (DT.Minute == 0)   //0 mins 20 secs
                    {
                        return SecondString + SecPluralSeperator;
                    }
                    else    //1 min 20 secs
                    {
                        return MinuteString + MinPluralSeperator + SecondString + SecPluralSeperator;
                    }

                }
            }

            else     //DT.Hour is not 0             0 hours 1 min 20 seconds
            {
                if (TOF == TimeOutputFormat.Digital)
                {
                    return DT.Hour + TimeSeparator + MinuteString + TimeSeparator + SecondString;
                }
                else
                {
                    return DT.Hour + HrPluralSeperator + MinuteString + MinPluralSeperator + SecondString + SecPluralSeperator;
                }
            }

        }
        /// <summary>
        /// Zero entries are ignored in both passes. MaxVal starts at 0, so if every non-zero value
        /// is negative MaxVal stays 0. All zeros, or an empty array, gives 0 for both.
        /// </summary>
        public static void GetMaxMin(float[] Data, out float MaxVal, out float MinVal)
        {
            MaxVal = 0;
            for (int i = 0; i < Data.GetLength(0); i++)
            {
                if (Data[i] != 0)
                {
                    if (MaxVal < Data[i])
                        MaxVal = Data[i];
                }
            }
            MinVal = MaxVal;
            for (int i = 0; i < Data.GetLength(0); i++)
            {
                if (Data[i] != 0)
                {

                    if (MinVal > Data[i])
                        MinVal = Data[i];
                }
            }

        }
        /// <summary>
        /// Rebuilds the culture's short date order using only the first letter of each pattern
        /// part, with no leading zeros, e.g. day 5 and month 3 in a d/M order gives "5/3/" plus the
        /// year. The trailing separator added in the loop is removed at the end. An empty pattern
        /// part throws in Substring.
        /// </summary>
        public static string FormatDate(DateTime DT)
        {
            DateSeparator = System.Windows.Forms.Application.CurrentCulture.DateTimeFormat.DateSeparator.ToString();
            DatePattern = System.Windows.Forms.Application.CurrentCulture.DateTimeFormat.ShortDatePattern.Split(DateSeparator[0]);
            DateString = "";
            foreach (string s in DatePattern)
            {
                switch (s.Substring(0, 1).ToLower())
                {

                    case "d":
                        DateString += DT.Day;
                        break;
                    case "m":
                        DateString += DT.Month;
                        break;
                    case "y":
                        DateString += DT.Year;
                        break;
                }
                DateString += DateSeparator;
            }
            return DateString.Remove(DateString.Length - 1);
        }
        public static decimal mmToInches1(decimal mm)//% of 1 inch
        {
            try
            {
                // The input is rounded to 3 places before conversion, so 25.4004 mm is treated as
                // 25.400 mm and gives 1 inch.
                mm = Math.Round(mm, 3);
                // There are 25.4 mm in 1 inch.  
                return (mm / mmPerInch);
            }
            catch (Exception exc)
            {
                return 0;
            }
        }
        public static decimal InchesTomm1(decimal mm)//% of 1 inch -> mm
        {
            try
            {
                mm = Math.Round(mm, 3);
                // There are 25.4 mm in 1 inch.  
                return (mm * mmPerInch);
            }
            catch (Exception exc)
            {
                return 0;
            }
        }
        /// <summary>
        /// This function should only be used to convert meters, and values in which actual acurracy matters.
        /// Since this function also rounds, DO NOT USE THIS TO REPEATEDLY CONVERT BACK AND FORTH--VERY INACCURATE.
        /// Solutions to repeated converstions        /// 
        /// 1. Only convert from mm at the end of the path.  Eg store as mm, pass as mm, then convert to "final output unit" 
        /// (name convention)
        /// 2. Store as "final output unit" 
        /// 3. Store as inches, but only display to 1 decimal place (unsure of accuracy)
        /// </summary>
        /// <param name="measure"></param>
        /// <returns></returns>
        public static decimal mmToInches(decimal mm)//mm -> % of 1 inch  .. ROUNDED TO 3 DECIMAL PLACES
        {
            // The result is rounded to 3 places: 10 mm gives 0.394 in.
            return Math.Round(mmToInches1(mm), 3);
        }
        public static decimal InchesTomm(decimal mm)//% of 1 inch -> mm  .. ROUNDED TO 2 DECIMAL PLACES
        {
            // The result is rounded to 2 places: 1 in gives 25.40 mm, and 0.9783 in gives 24.85
            // mm.
            return Math.Round(InchesTomm1(mm), 2);
        }
        /// <summary>
        /// THIS FUNCTION IS OBSOLTE: use Utilities.Dp  instead!!!
        /// This function Gets The Number of Decimal Places To Display Too
        /// </summary>
        /// <returns></returns>
        public static int DecimalPlaces()
        {
            switch (Common.MeasurmentDisplayType)
            {
                case (Common.Measurment.Millimeters):
                    return dp_mm;
                case (Common.Measurment.Inches):
                    return dp_imp;
                default:
                    return dp_mm;
            }
        }
        /// <summary>
        /// This Method Rounds To: dp_mm for millimeters (0 with OverrideMM), 3 for inches
        /// Will Convert According to : Common.MeasurmentDisplayType
        /// Will <value>Rounding</value> to the specified DecimalPlaces
        /// </summary>
        /// <param name="Measure">Measurment (Measure) - is the string value to convert and display</param>
        /// <param name="OverrideMM">Override the default decimal places setting for mm and set it to zero</param>
        /// <returns></returns>
        public static decimal DisplayMesurment(decimal Measure, bool Rounding, bool OverrideMM = false)
        {

            //Convert Mesurment To Mesurment Setting Unit
            switch (Common.MeasurmentDisplayType)
            {
                case (Common.Measurment.Millimeters):
                    if (OverrideMM)
                    {
                        dp = 0;
                    }
                    else
                    {
                        dp = dp_mm;
                    }
                    
                    break;
                case (Common.Measurment.Inches):
                    
                    
                    dp = 3;
                    Measure = mmToInches1(Measure); //Set Temp Mesurment to Inches
                    Measure = Math.Round(Measure, 3); //Round to 3 DP


                    break;
            }
            if (Rounding)
            {
                //Round Result
                try
                {
                    return Math.Round(Measure, dp);
                }
                catch (Exception exc)
                {
                    return 0;
                }
            }
            else
            {
                return Measure;
            }
        }

        /// <summary>
        /// This function does no rounding and converts units. 
        /// Used when scanning and/or exporting data to file, when rounding AHS NOT happened. 
        /// This is important so UT values written to file aren't altered until they we adequately saved in a format so they can be recreated later at full scan resolution.
        /// So we say: "The meter reads this value, don't screw this up."
        /// For displaying on screen where rounding is important this isn't used. DisplayMesurment(X,True,False)
        /// 
        /// BEFORE WE TAKE ANYTHING THAT WAS ENTERED BY THE USER AND USE IT IN ANY FUNCTION OTHER THAN DISPLAYING, ROUND AND CONVERT TO mm!!!!
        /// </summary>
        /// <param name="Measure">Measurment (Measure) - is the string value to convert and display</param>
        /// <returns></returns>
        public static decimal ConvertMesurmentToMM(object Measure_Object, bool Rounding)
        {
            //Try to eliminate fluctuations by rendering more DECIMAL PLACES.
            int TruncateBy = 10000;

            decimal Measure;

            try
            {

                if (Measure_Object.ToString() == "UNASSIGNED")
                {
                    //"UNASSIGNED" is mm, no point in converting.
                    return 0.0M;
                }
                Measure = Convert.ToDecimal(Measure_Object);
                // Truncating to 4 places, e.g. 1.23456 to 1.2345, cuts float noise before any
                // rounding.
                Measure = Math.Truncate(Measure * TruncateBy) / TruncateBy;

                //Convert Mesurment To Mesurment Setting Unit
                switch (Common.MeasurmentDisplayType)
                {
                    case (Common.Measurment.Millimeters):
                        dp = 2;
                        break;
                    case (Common.Measurment.Inches):
                        dp = 3;
                        Measure = InchesTomm(Measure);
                        // A metric value just under a whole millimetre is snapped up. 0.9783 in
                        // gives 24.85 mm; the remainder against 1 is -0.15, so 0.15 is added,
                        // giving 25.00. Values 0.2 mm or more below a whole number stay as they
                        // are.
                        double test = Math.IEEERemainder((double)Measure, 1);

                        if (test < 0 && test > -.2)
                        {
                            Measure += (decimal)Math.Abs(test);
                        }
                        break;
                        


                }
            }
            catch (Exception exc)
            {
                return 0;
            }
            //Convert If Neccessary

            //Round Result

            try
            {
                if (Rounding)
                {
                    return Math.Round(Measure, dp);
                }
                else
                {
                    // Even without Rounding the value is rounded to 3 places.
                    return Math.Round(Measure, 3);
                }
            }
            catch (Exception exc)
            {
                return 0;
            }
        }

        public static decimal CalculateCircuferenceFromPipeDiameter(decimal PipeDiameterInMM)
        {
            return 3.14159265358979M * PipeDiameterInMM;
        }

        public static decimal CalculatePipeDiameterFromCircumference(decimal CircumferenceInMM)
        {
            return CircumferenceInMM / 3.14159265358979M;
        }
        /// <summary>
        /// Width must be non-zero, because the distance ratio divides by it. Non-arc heads keep the
        /// plain width, a ratio of 1 and a scan angle of 0.
        /// </summary>
        public static void CalculateArcCompensation(double Width, double PipeDiameter)
        {
            double scanAngle = 0.0;
            if (Common.LengthOfScanHeadScanable == Common.ScanHeadLength.SOLRITRA_ARC_36_48
                || Common.LengthOfScanHeadScanable == Common.ScanHeadLength.SOLRITRA_ARC_24_36)
            {
                ArcCompensation arcComp = new ArcCompensation();

                Common.CScanWidth_ARC_compensation =
                    arcComp.GetPipeScanLength(
                        Width,
                        Convert.ToDouble(PipeDiameter),
                        SOLRITRAArc.ArcModel._36To48,
                        ref scanAngle
                        );
            }
            else
            {
                Common.CScanWidth_ARC_compensation = Width;
            }

            Common.CScanWidth_ARC_distanceRatio = Common.CScanWidth_ARC_compensation / Width;

            Common.PipeScanAngle = scanAngle;
        }

        /// <summary>
        /// Clamps the diameter to the range of the fitted arc head. Example: 800 mm on a 36-48 head
        /// becomes 36 in = 914.4 mm. Any other head always returns 48 in = 1219.2 mm, whatever the
        /// input.
        /// </summary>
        public static decimal CheckPipeDiameter(decimal PipeDiameterInMM)
        {
            decimal retValue;

            if (Common.LengthOfScanHeadScanable == Common.ScanHeadLength.SOLRITRA_ARC_36_48)
            {
                retValue = PipeDiameterInMM;

                if (retValue <= InchesTomm(36))
                {
                    retValue = InchesTomm(36);
                }

                if (retValue >= InchesTomm(48))
                {
                    retValue = InchesTomm(48);
                }
            }
            else if (Common.LengthOfScanHeadScanable == Common.ScanHeadLength.SOLRITRA_ARC_24_36)
            {
                retValue = PipeDiameterInMM;

                if (retValue <= InchesTomm(24))
                {
                    retValue = InchesTomm(24);
                }

                if (retValue >= InchesTomm(36))
                {
                    retValue = InchesTomm(36);
                }
            }
            else
            {
                retValue = InchesTomm(48);
            }

            return retValue;
        }

        public static bool isARC()
        {
            if (Common.LengthOfScanHeadScanable == Common.ScanHeadLength.SOLRITRA_ARC_36_48
                || Common.LengthOfScanHeadScanable == Common.ScanHeadLength.SOLRITRA_ARC_24_36)
                return true;
            else
                return false;
        }

        #region Screen Saver

        /// <summary>
        /// This only ever switches the screen saver off, and only when it is currently on. Nothing
        /// here switches it back on.
        /// </summary>
        public void ScreenSaverToggle()
        {
            bool screenSaverActive = true;
            SystemParametersInfo(SPI_GETSCREENSAVEACTIVE, 0, ref screenSaverActive, 0);
            if (screenSaverActive)
            {
                SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, false, 0, 0);
            }
        }
        #endregion

        public bool IsAppRunning()
        {

            Process Current = Process.GetCurrentProcess();
            // The current process is counted as well, so more than one process with the same
            // module name means another instance exists.
            int Instances = Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(Current.MainModule.ModuleName)).Length;
            // Under Mono only this process goes by the program's name: the others go by the
            // runtime's (mono-sgen), and their command line names the program.
            foreach (Process Other in Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(Current.MainModule.FileName)))
            {
                string CommandLine = "/proc/" + Other.Id + "/cmdline";
                if (Other.Id != Current.Id && File.Exists(CommandLine)
                    && Array.Exists(File.ReadAllText(CommandLine).Split('\0'), Argument => Path.GetFileName(Argument) == Current.MainModule.ModuleName))
                {
                    Instances++;
                }
            }
            if (Instances > 1)
            {
                MessageBox.Show(
                    "Rapid Motion Scanner already running, Only one instance can be run",
                    Common.ApplicationName + ": ",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand
                    );
                return true;
            }

            return false;
        }
        /// <summary>
        /// Determines whether a file is accessible with write access.
        /// </summary>
        /// <returns>Returns true if the specified file is accessible; 
        /// returns false if it throws a generalized exception. Callers should
        /// handle this condition appropriately; e.g.
        /// <code>do { System.Threading.Thread.Sleep(500); } while (Utilities.IsFileLocked("qq.qq"));</code>
        /// </returns>
        public static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // FileShare.None makes the open fail if any other handle is open. The finally
                // block closes the test handle either way.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Checks Disk Space
        /// </summary>
        /// <returns></returns>
        public bool CheckAvailableDiskSpaceForScan()
        {
            String RootPath = Path.GetPathRoot(Assembly.GetExecutingAssembly().Location);
            return CheckAvailableDiskSpace(RootPath);
        }
        /// <summary>
        /// Returns false without checking space when the C-scan settings form is not open. The
        /// shortfall is shown in decimal megabytes, e.g. 2,500,000,000 bytes short shows "2,500
        /// MB".
        /// </summary>
        public bool CheckAvailableDiskSpace(String RootPath)
        {
            Int64 fileSize = 0;
            if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
            {
                fileSize = Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.AscanFileSize();

                DriveInfo ScanLocation = new DriveInfo(RootPath);
                Int64 FreeSpace = ScanLocation.AvailableFreeSpace;

                if (fileSize > FreeSpace)
                {
                    MessageBox.Show(
                        "There is not enough available disk space to perform the scan." + Common.CrLf
                        + Common.CrLf
                        + "Please free an additional " + Math.Abs((FreeSpace - fileSize) / 1000000).ToString("n0")
                            + " MB on " + RootPath,
                        Common.ApplicationName + ": ",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation
                        );
                    return false;
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Used to extract information from embedded files/resources
    /// </summary>
    class EmbeddedResources
    {
        static string[] files_Maximize;
        static Stream stream_Maximize;
        static ImageAttributes imgAtt;
        /// <summary>
        /// The resource stream is left open, because GDI+ needs it for as long as the Image is in
        /// use. An unknown resource name gives a null stream, and Image.FromStream then throws.
        /// </summary>
        public static Image LoadImage(string ImageString)
        {
            
            imgAtt = new ImageAttributes();
            imgAtt.SetColorKey(Color.Black, Color.Black);
            //New Way to get .Net dll's .. Use Embeded Resouces ... located in the properties sheet
            Assembly a = Assembly.GetExecutingAssembly();
            files_Maximize = a.GetManifestResourceNames();
            stream_Maximize = a.GetManifestResourceStream(ImageString);
            return Image.FromStream(stream_Maximize);
        }

        public static Stream GetEmbeddedFile(string resourceStream)
        {
            try
            {
                return Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceStream);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// The stream must support Length. One Read call is made, and only the bytes it returns are
        /// written. An empty stream returns true without creating the file. Any exception returns
        /// false.
        /// </summary>
        public static bool WriteStreamToFile(string OutputFilename, Stream StreamToRead)
        {
            try
            {
                byte[] buffer = new byte[StreamToRead.Length];
                int RB = StreamToRead.Read(buffer, 0, (int)StreamToRead.Length);
                if (RB > 0)
                {
                    FileStream FSOut = new FileStream(OutputFilename, FileMode.Create);
                    FSOut.Write(buffer, 0, RB);
                    FSOut.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            return false;

        }

    }
}
