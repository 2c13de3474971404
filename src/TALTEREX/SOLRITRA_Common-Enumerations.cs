/*
 * Holds application-wide state as static fields: the startup mode and beta flag, one layout record
 * per tool window plus a window lock flag, and a set of device and processing objects shared by
 * every caller. It also defines serializable, sequentially laid out value types for an A-scan
 * measurement gate, an inspection record, and a multi-channel scan configuration that embeds that
 * record. Because these are structs, assigning one copies its values. Changes made to a copy must
 * be written back to the static field or the owning struct to take effect.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.DirectX;
using SOLRITRA;

namespace TALTEREX
{
         public class SoftwareMode
        {
            /// <summary>
            /// Stays at the enum's default value until some other code assigns it; nothing here
            /// sets it.
            /// </summary>
            public static SOLRITRA_Mode SOLRITRA_StartupMode;
            public static bool IsBETA = false;

     }

         public class CommonWindows
        {
            /// <summary>
            /// Pack = 1 and the ANSI character set only change how the struct is marshaled to
            /// unmanaged code. Managed code sees ordinary fields either way.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
            public struct WindowAttributes
            {
                public string Name;
                public int ID;
                public float InitialWindowOffset;
                public Type ThisType;
                public int DefaultWidth;
                public int DefaultHeight;
                public bool Visible;
            }

            /// <summary>
            /// Each window record is a struct held in a static field. Editing a member through the
            /// static name changes the shared value. Editing a copy taken into a local variable
            /// leaves the shared value as it was.
            /// </summary>
            public static WindowAttributes AScan_Attributes;
            public static WindowAttributes CScan_Attributes;
            public static WindowAttributes UTSettings_Attributes;
            public static WindowAttributes Joystick_Attributes;
            public static WindowAttributes Video_Attributes;
            public static WindowAttributes Colour_Attributes;
            public static WindowAttributes Diagnostic_Attributes;
            public static WindowAttributes CScanSettings_Attributes;
            public static WindowAttributes InspectionDetails_Attributes;
            public static WindowAttributes Wizard_Attributes;
            public static WindowAttributes PaintBrushProbeScanning_Attributes;

            public static bool LockWindows;
        }

        class CommonDevices
        {
            /// <summary>
            /// Static field initializers run once, during type initialization. Every user of
            /// CommonDevices therefore works with these same single instances rather than creating
            /// its own.
            /// </summary>
            public static UT400.FFT FFT = new UT400.FFT();
            public static SOLRITRA.AnalyseData Analyse = new SOLRITRA.AnalyseData();
            public static UT.UT UTDevice = new UT.UT();
            public static SOLRITRA.ScanControl ScanControlClass = new SOLRITRA.ScanControl();
            public static SOLRITRA.Calibration Cal = new SOLRITRA.Calibration();
            /// <summary>
            /// Two independent gradient instances. Changing the colours of one leaves the other
            /// untouched.
            /// </summary>
            public static TALTEREX.ColourGradient ColourClass = new ColourGradient();
            public static TALTEREX.ColourGradient ColourClass_BScan = new ColourGradient();
            public static SOLRITRA_Procedures SOLRITRAProcedures = new SOLRITRA_Procedures();
            public static CB_Procedures CBProcedures = new CB_Procedures();
            public static FTDI_USB.SOLRITRACrawler RMScrawler = new FTDI_USB.SOLRITRACrawler();
            public static FTDI_USB.SOLRITRABox RMSbox = new FTDI_USB.SOLRITRABox();
        }

        public class CommonEnums
        {
            [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
            public struct Gate : System.ICloneable
            {
                public Vector2[] GateCoordinates;
                public int CurrentIndexPositionOnAScanScreen;
                public double CurrentMeasurment;
                public TALTEREX.GateType GateType;
                public TrackingGate isTrackingGate;
                public string Name;
                public int IndexofGateToMeasureFrom;
                public int IndexofGateToSubtract;
                public int IndexofGateToAdd;
                public MathOperation MathOperation;
                public float MathOperationOffset;
                public int IndexOfGateToCompareMin;
                public int IndexOfGateToCompareMax;
                public int IndexOfGateToRatio;
                public float Flank_Floating_Init_Percent_Height;
                public Boolean Flank_FloatingGateOn;
                public int Flank_FloatingGateLevel;
                public float Flank_Floating_Limit;
                public int FlankOffset;
                public int FlankToSelect;
                public int DynamicPeakSelection;
                public double Velocity;				//Wave Velocity
                public Color Colour;
                public int ColourARGB;
                public Boolean Selected;
                public int SelectedGateThickness;
                public Boolean UseGate;
                public float PreviousGateValue;
                public int PreviousGateIndex;
                public int Width;
                public int MeasureIndex;
                public float OffsetForPeak;

                /// <summary>
                /// Returning this from a struct method boxes a copy of the value, so the caller
                /// gets a separate gate for the value-type fields. GateCoordinates is an array, so
                /// its reference is copied, not the array. The original and the clone share the
                /// same coordinate array.
                /// </summary>
                public object Clone() { return this; }
            }

            /// <summary>
            /// Marked Serializable, as is MultiChannelConfig. A config together with its embedded
            /// inspection details can therefore be written as one object graph by the runtime
            /// serializers.
            /// </summary>
            [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
            public struct InspectionDetails
            {
                public string User;
                public string InspectionCompany;
                public string Client;
                public string ScanName;
                public int Ref_X;
                public int Ref_Y;
                public DateTime StartTime;
                public DateTime StopTime;
                public string Logo;
                public AssetType Asset_Type;
                public double Pipe_StartAngle_degrees;
                public double Pipe_SweepAngle_degrees;
                public double PipeDiameter_mm;
                public string Comment;

                //Storage Tank
                public float TankCourse;
                public double TankDiameter;
                public double TankHeight;

                // Plate
                public string Annular;
                public string Row;
                public string Plate;

                public double ScanDirectionDegrees;

                public string Notes_Asset;

            }

            [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
            public struct MultiChannelConfig
            {
                /// <summary>
                /// Embedded by value rather than by reference. Assigning or serializing a config
                /// carries its own copy of the inspection details, and later edits to the source
                /// record do not reach it.
                /// </summary>
                public CommonEnums.InspectionDetails InspectionDetails;
                public Common.ScanTravelDirection SOLRITRA_Direction_To_Travel_Start;
                public Common.ScanTravelDirection SOLRITRA_Direction_To_Travel;
                public Common.ScanStyle SOLRITRA_ScanStyle;
                public float SOLRITRA_Probe_width_in_mm;
                public float SOLRITRA_Probe_overlap_in_mm;
                public float SOLRITRA_Probe_Offset_in_mm;
                public float SOLRITRA_Horizontal_Step_in_mm;
                public float SOLRITRA_Horizontal_Width_in_mm;
                public float SOLRITRA_Vertical_Length_in_mm;
                public Common.ScanHeadLength ScanHead;
                public int SpeedOfTravel;
            }

        }
}
