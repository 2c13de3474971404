/*
 * Renders an A-scan view with Direct3D onto a Windows Forms control. The view has a grid with axis
 * labels, the sampled trace as a line or fill, gate markers, max-position lines, a per-gate
 * measurement panel and a mouse measuring bracket. DrawSignalDirectX is the per-frame entry point:
 * under a lock it clears, begins the scene, calls the helpers in a fixed order and presents.
 * Layout lives in the shared Common.AScanGridRect and Common.AScanMeasureSurroundRect, which
 * setupAScanGraphElements recomputes when the device is rebuilt or resized, and all screen-buffer
 * conversions read them. Mouse-dragged gates are written back into Common.GateList through
 * SetGateLine, and AttemptDeviceRecovery rebuilds a missing or uncooperative device.
 */
using SOLRITRA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TALTEREX;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace SOLRITRA
{
    /// <summary>
    /// Each instance owns one Direct3D device bound to the control passed to the constructor, but
    /// the signal vertex arrays further down are static and therefore shared by every instance.
    /// </summary>
    public class DirectXAscan
    {
        //Drawing delegate = allows us to draw when data is available
        public delegate void PaintDelegate();

        /// <summary>
        /// Arguments of the most recent frame, stored by DrawSignalDirectX before any drawing
        /// starts.
        /// </summary>
        private DrawAscan.AscanArguments currentArgs;
        public bool CurrentlyDrawing = false;
        /// <summary>
        /// Pixel amount by which DrawMaxPositions stops each max-position line short of the grid
        /// bottom; copied from the Gate2Average argument on every frame.
        /// </summary>
        public float GateAverage;

        //Stores the current control hosting the drawing
        public Control currentControl;

        /// <summary>
        /// Set to null whenever a frame throws, so the next DrawSignalDirectX call goes through
        /// AttemptDeviceRecovery before drawing.
        /// </summary>
        private Microsoft.DirectX.Direct3D.Device d3dDevice = null;

        /// <summary>
        /// Lets callers check whether a device currently exists, for instance after a failed frame
        /// has dropped it.
        /// </summary>
        public bool isd3dDeviceNull()
        {
            if (d3dDevice == null)
                return true;
            else
                return false;
        }

        //Stores global directx common functions
        private DirectXCommon CommonDirectX = new DirectXCommon();

        //Set resizing capabilities : override to false to stop resizing
        public bool allowResizing = true;

        private Random r = new Random();
        /// <summary>
        /// Two-point scratch segment reused by most drawing helpers; each helper sets the endpoints
        /// it needs before every DrawLine, sometimes carrying one endpoint over from the previous
        /// segment in the same method.
        /// </summary>
        private Microsoft.DirectX.Vector2[] lineVectors = new Vector2[2];
        private Color colourSignalGrid = Color.Silver;
        /// <summary>
        /// Colour of the ordinate marker line and its hook, drawn at the end of DrawSignalGrid;
        /// SetupColours does not change it.
        /// </summary>
        private Color colourRainbowRangeIndicator = Color.White;
        private Color colorBackground = Color.Black;
        private Color ColourText = Color.White;
        private Color colourSignal = Color.LimeGreen;
        private Color colourSignal1To1 = Color.Yellow;
        private Color colourSignalShadow = Color.Green;
        private Color ShadowLineColour = Color.White;
        /// <summary>
        /// Only the second entry is read here, to seed colourMax in the constructor; gates
        /// otherwise draw with their own Colour.
        /// </summary>
        private Color[] gateColour = { Color.Red, Color.SkyBlue };
        /// <summary>
        /// Line width for gates that are not selected; selected gates use their own
        /// SelectedGateThickness in DrawGateLines.
        /// </summary>
        public int GateLineThickness = 2;
        private Color colourMax;
        private System.Drawing.SizeF AScanUnavailableMeasurment = new System.Drawing.SizeF();
        /// <summary>
        /// Length of the vertex array last allocated by DrawSignal or DrawSignal_Fill. Both methods
        /// share this value, and the fill uses twice the sample count, so each method also compares
        /// its own array's Length before reusing it.
        /// </summary>
        private int BufferSizeCurrent = 10000;
        /// <summary>
        /// Pixels per time or distance unit, pixel spacing between grid lines, and pixel offset of
        /// the first line; recomputed by DrawSignalGrid each frame and also overwritten by the
        /// axis-text and overlay-text helpers.
        /// </summary>
        private double xGridUnit = 0.0;
        private double xGridWidth = 0.0;
        private double yGridHeight = 0.0;
        private double xGridStart = 0.0;
        public bool setupGridFlag = false;
        private float x_loop, y_loop_gridY = 0;
        public int testValueFromForm = 0;
        public int testValueFromForm2 = 0;
        public int testValueFromForm3 = 0;
        public bool DeviceResizing = false;
        public bool DrawingInProgress = false;
        private int countSignal = 0;
        /// <summary>
        /// Array returned by CalculateGate. Callers get this same instance back each time, so a
        /// later call overwrites what an earlier caller still holds.
        /// </summary>
        private Vector2[] gatePosition = new Vector2[2];
        /// <summary>
        /// Screen-space endpoints of the gate being dragged, ordered left to right by SetGateLine
        /// before conversion to buffer units.
        /// </summary>
        private Vector2[] GatePositionTemp = new Vector2[2];
        private Vector2[] Gate1PositionTemp = new Vector2[2];
        /// <summary>
        /// Length of the last array handled by a drawing helper; shared scratch rather than a
        /// persistent setting.
        /// </summary>
        private int BufferSize = 0;

        //Various vectors
        private static Microsoft.DirectX.Vector2[] signalData;
        /// <summary>
        /// Static, so these vertex arrays are shared by every DirectXAscan instance. The trace
        /// arrays hold one or two vertices per sample, while signalDataPeak and signalDataMax each
        /// hold a single two-point segment.
        /// </summary>
        private static Microsoft.DirectX.Vector2[] signalDataPeak;
        private static Microsoft.DirectX.Vector2[] signalDataMax;
        private static Microsoft.DirectX.Vector2[] signalDataFill;

        //Text fonts
        private System.Drawing.Font fontToUse;
        /// <summary>
        /// GDI fonts from which the helpers build a Direct3D font on each call. The bold one serves
        /// the measurement header and status lines, the 7-point one small captions, and the
        /// 20-point one the unavailable notice.
        /// </summary>
        private System.Drawing.Font fontToUseMeasures;
        private System.Drawing.Font fontToUseSmall;
        private System.Drawing.Font fontForAScanUnavailable;
        byte[] RGBstart = new byte[4];

        public PaintDelegate Invoker_Paint;
        /// <summary>
        /// Serialises DrawSignalDirectX so only one frame at a time runs between BeginScene and
        /// Present.
        /// </summary>
        object AScanDrawing_Lock = new object();
        public bool DrawLoopFlag = false;

        #region Measurments and string variables
        /// <summary>
        /// Vertical scroll of the measurement panel in pixels, added to the grid top.
        /// DrawSignalAndGates reverts it to MeasurmentsOffset_Previous whenever the panel would
        /// scroll out of bounds, so callers may set it freely.
        /// </summary>
        public int MeasurmentsOffset = 0;
        public int MeasurmentsOffset_Previous = 0;
        private int Half_AScanMeasureSurroundRect_Height;
        private float TempMeasurment;
        private string TempMeasurmentString;
        private int HorizontalCentreOfMeasureSurroundRect;
        private int Gate1IndexForDrawingMeasurement;
        private int MeasurmentLoop;
        private string MeasurmentString;
        private string MeasurmentStringTMP;
        private Point MeasurmentStringPosition;
        /// <summary>
        /// Shared scratch size from the latest MeasureString call; several methods space lines
        /// using the height an earlier call left here, sometimes from the previous frame.
        /// </summary>
        private System.Drawing.SizeF MeasuredString;
        private string AScanUnavailableString = "A-Scan data unavailable";
        /// <summary>
        /// Width added to the unavailable notice's rectangle, 15 pixels on each side.
        /// </summary>
        private System.Drawing.Size StringPadding = new System.Drawing.Size(30, 30);
        /// <summary>
        /// Line width for the filled trace; DrawSignal_Fill sets 1 when samples outnumber grid
        /// pixels and 2 otherwise.
        /// </summary>
        private int LineWidthForFill = 1; //number of pixles to shift 1 = redundant

        //Test string
        private System.Drawing.Rectangle TestRect = new System.Drawing.Rectangle(0, 0, 10, 10);
        private Rectangle rectTempForAScanGraphElements;
        private float labelLoop;
        private Point StartTextPosition;
        private Rectangle AScanUnavailableStringRectangle;
        private Point TempStartTextPosition;
        private decimal TempAxisDecimal;
        private decimal TempAxisDecimal_ZeroPosition;
        private string TempAxisText;
        /// <summary>
        /// Sample index of a gate's last positive max position, found by DrawMaxPositions and then
        /// turned into a screen X.
        /// </summary>
        private int datumLastOnly = 0;
        /// <summary>
        /// Gate index matching the current element while DrawMaxPositions walks the reversed
        /// max-position array.
        /// </summary>
        private int col_loop_MaxPos;

        private System.Drawing.Drawing2D.GraphicsPath gpString = new System.Drawing.Drawing2D.GraphicsPath();
        public string tmpString = "";
        #endregion
        
        /// <summary>
        /// Builds the fonts and then calls AttemptDeviceRecovery with no device yet. That call
        /// takes the rebuild path at once, so the Direct3D device exists straight after
        /// construction unless initialisation produces none.
        /// </summary>
        public DirectXAscan(Control control)
        {
            colourMax = gateColour[1];
            currentControl = control;
            GatePositionTemp[0].X = 0;
            GatePositionTemp[0].Y = 0;
            GatePositionTemp[1].X = 0;
            GatePositionTemp[1].Y = 0;
            Gate1PositionTemp[0].X = 0;
            Gate1PositionTemp[0].Y = 0;
            Gate1PositionTemp[1].X = 0;
            Gate1PositionTemp[1].Y = 0;

            //Set the lines to get rid of warnings
            lineVectors[0].X = 0;
            lineVectors[0].Y = 0;
            lineVectors[1].X = 0;
            lineVectors[1].Y = 0;

            //Fonts
            fontToUse = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular);
            fontToUseMeasures = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold);
            fontToUseSmall = new System.Drawing.Font("Arial", 7, System.Drawing.FontStyle.Regular);
            fontForAScanUnavailable = new System.Drawing.Font("Arial", 20, System.Drawing.FontStyle.Bold);

            //Initialize DirectX
            d3dDevice = null;
            AttemptDeviceRecovery();
        }

        #region Helper Functions
        /// <summary>
        /// Copies the theme colours from TALTEREX.Common into private fields, which the trace,
        /// background, grid lines and text then read. It must be called again after the theme
        /// changes. The grid surround box and measurement box read Common.colourSignalGrid
        /// directly, and the range indicator colour is not copied.
        /// </summary>
        public void SetupColours()
        {
            colourSignalGrid = TALTEREX.Common.colourSignalGrid;
            colorBackground = TALTEREX.Common.colorBackground;
            ColourText = TALTEREX.Common.ColourText;
            colourSignal = TALTEREX.Common.colourSignal;
            colourSignal1To1 = TALTEREX.Common.colourSignal1To1;
            colourSignalShadow = TALTEREX.Common.colourSignalShadow;
        }



        /// <summary>
        /// Copies an object graph by binary-serialising it into a memory stream, rewinding and
        /// deserialising. The type and everything it references must be serializable or Serialize
        /// throws. DrawGateLines uses it so that swapping gate ends on the copy leaves
        /// Common.GateList untouched.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(ms, obj);
                // Rewind so Deserialize reads from the start of what was just written.
                ms.Position = 0;

                return (T)formatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// Restart DirectX
        /// </summary>

        public void RestartDirectX(bool ResetDevice)
        {
            // Prepares a freshly created device. It drops managed resources, has DirectXCommon
            // rebuild its present parameters, zeroes the scratch segment and recomputes the grid
            // layout. Any exception is swallowed and the caller carries on.
            try
            {
                //If there is no device then there is no point in doing the calculations below
                if (d3dDevice == null)
                    return;

                //This will clear resources out of managed memory = necassary.
                if (d3dDevice != null)
                    d3dDevice.EvictManagedResources();

                CommonDirectX.Invoker_PresentParameters();
                CommonDirectX.SetupPresentParameters();
                lineVectors[0] = new Vector2(0, 0);
                lineVectors[1] = new Vector2(0, 0);
                // Recomputes Common.AScanGridRect and the measurement strip, which every later
                // coordinate conversion depends on.
                setupAScanGraphElements();
            }
            catch (Exception ex)
            {
            }
        }

        //Attempt to recover the device with a few retries built in
        private void AttemptDeviceRecovery()
        {
            // Uses exceptions as control flow. A missing device, or one whose
            // CheckCooperativeLevel returns false, throws DeviceNotResetException into the rebuild
            // branch below. A DeviceLostException is caught and ignored, leaving the device as it
            // is for a later frame to try again.
            try
            {
                if (d3dDevice != null)
                {
                    if (!d3dDevice.CheckCooperativeLevel())
                        throw new DeviceNotResetException();
                }
                else
                    throw new DeviceNotResetException();
            }
            catch (DeviceLostException devLostEx)
            {
            }
            catch (DeviceNotResetException devNotResetEx)
            {
                try
                {
                    // Pauses A-scan drawing and waits for a frame in progress to finish, but for
                    // at most six 1 ms sleeps; after that it goes ahead regardless.
                    Common.DrawAscan = false;
                    int loops = 0;
                    while(Common.Currently_DrawAscan)
                    {
                        System.Threading.Thread.Sleep(1);
                        loops++;
                        if (loops > 5)
                            break;
                    }
                    System.Threading.Thread.Yield();
                    // Cleared first, so if InitializeDirectX assigns nothing the field stays null
                    // and the next frame retries recovery.
                    d3dDevice = null;
                    CommonDirectX.InitializeDirectX(ref currentControl, ref d3dDevice);
                    if (d3dDevice != null)
                    {
                        // Handlers are attached only to a newly created device; the resizing
                        // handler recomputes the layout.
                        d3dDevice.DeviceResizing += new System.ComponentModel.CancelEventHandler(d3dDevice_DeviceResizing);
                        d3dDevice.DeviceReset += new EventHandler(d3dDevice_DeviceReset);
                        d3dDevice.DeviceLost += new EventHandler(d3dDevice_DeviceLost);

                        //Restart DirectX Surfaces
                        RestartDirectX(true);
                    }
                    // Drawing is re-enabled whether or not a device was created; while the device
                    // stays null, each later frame retries recovery.
                    Common.DrawAscan = true;
                }
                catch (DeviceLostException noResetEx)
                {
 
                }
            }
        }

        #endregion

        #region Events

        private void d3dDevice_DeviceLost(object sender, EventArgs e)
        {

        }

        private void d3dDevice_DeviceReset(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Event called when the device setFlags when reset
        /// </summary>
        public void ResizeScreen()
        {
        }

        /// <summary>
        /// Event fires when the device is resizing
        /// </summary>
        private void d3dDevice_DeviceResizing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs when Direct3D is about to resize the device with its window, so the grid
            // follows the control size; the resize is not cancelled.
            setupAScanGraphElements();
        }

        /// <summary>
        /// Saves the current back buffer to a file. It stops A-scan and C-scan drawing and waits,
        /// with no time limit, for any A-scan frame in progress to finish before saving. Both
        /// drawing flags are restored afterwards even when saving fails, because the exception is
        /// swallowed.
        /// </summary>
        public void TextureToBitmap(string filename, Microsoft.DirectX.Direct3D.ImageFileFormat IFF)
        {
            Common.DrawAscan = false;
            Common.DrawCscan = false;
            while (Common.Currently_DrawAscan)
            {
                System.Threading.Thread.Sleep(1);
            }
            try
            {
                Surface s = d3dDevice.GetBackBuffer(0, 0, BackBufferType.Mono);
                // Managed DirectX exceptions are switched off around the save and switched back on
                // after the catch, so the switch-back runs on both the success and failure paths.
                Microsoft.DirectX.DirectXException.IgnoreExceptions();
                Microsoft.DirectX.Direct3D.SurfaceLoader.Save(filename, IFF, s);
            }
            catch (Exception ex)
            {
                
            }
            Microsoft.DirectX.DirectXException.EnableExceptions();
            Common.DrawAscan = true;
            Common.DrawCscan = true;
        }

        #endregion

        #region Drawing functions
        //Draw the signal given the byte array. To improve performance use the sampling integer
        //Signal will always be stretched to fit the display.

        private object AScan_Screenshot_Lock = new object();
        private Vector2[] vecTmp;
        private Rectangle stringUnderlay;
        private string gateString;
        private int[] ValuesInBuffer;
        private int MaxValue;
        private int minimumPeakThreshold;
        private Microsoft.DirectX.Direct3D.Font fontSmall;
        private System.Drawing.SizeF stringSize;
        public int delayOnScreen;
        public float TempLineVector;
        public int GateLoop;
        private CommonEnums.Gate tempGateLines;
        private Microsoft.DirectX.Direct3D.Font font;

        /// <summary>
        /// Draw the signal, gates and measurements given a byte array
        /// </summary>
        /// <param name="data"></param>
        /// 

        private void DrawSignalAndGates(ref byte[] data, ref int[][] maxData)
        {
            // Draws the per-frame content inside the scene: trace, max-position lines, gates, any
            // gate being dragged, and the measurement panel. Both Direct3D fonts are created here
            // and disposed at the end, so they live only for one call.
            var fontMeasures = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUseMeasures);
            var fontNormal = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUse);
            if (data != null)
            {
                //-----------------------------
                Common.AScan_Strech_Multiplier = 2.0f;
                // The stretch multiplier sets the vertical scale. At 2 a sample of 128 already
                // reaches the top of the grid; at 1 the full 0 to 255 range fits. Rectifier
                // setting 3 gets the 1:1 scale.
                if (CommonDevices.UTDevice.setRectifier == 3)
                {
                    Common.AScan_Strech_Multiplier = 1.0f;
                }
                switch (Common.AScanSignal_Draw)
                {
                    case Common.AScanDrawType.Line:
                        DrawSignal(ref data, colourSignal);
                        break;
                    case Common.AScanDrawType.Fill:
                        DrawSignal_Fill(ref data, colourSignal);
                        break;
                    default:
                        DrawSignal(ref data, colourSignal);
                        break;
                }
                // In 1:1 mode the unstretched trace is drawn first in its own colour, then the
                // stretched trace is drawn again as a line on top. This leaves the multiplier at 2
                // for the gate conversions that follow in this frame.
                if (Common.Draw1To1AScan)
                {
                    Common.AScan_Strech_Multiplier = 1.0f;
                    switch (Common.AScanSignal_1To1_Draw)
                    {
                        case Common.AScanDrawType.Line:
                            DrawSignal(ref data, colourSignal1To1);
                            break;
                        case Common.AScanDrawType.Fill:
                            DrawSignal_Fill(ref data, colourSignal1To1);
                            break;
                        default:
                            DrawSignal(ref data, colourSignal1To1);
                            break;
                    }
                    Common.AScan_Strech_Multiplier = 2.0f;
                    DrawSignal(ref data, colourSignal);
                }
            }

            // Max-position lines appear only while no scan or critical capture is running and gate
            // lines are switched on.
            if (Common.DoScan == false && Common.CriticalDataCaptureInProgress == false)
                if (Common.DrawGateLine == true)
                {
                    DrawMaxPositions(ref maxData);
                }
            try
            {
                //Starts the gates at the end of all the constant line drawing
                DrawGateLines(ref maxData, ref data);

                // A gate being added by mouse is previewed from Common.MouseTempGate.
                // AddGateFinalize is cleared after this frame, so a finalised gate is written once
                // more and then left alone unless AddGate is still set.
                if (Common.DoScan == false && Common.CriticalDataCaptureInProgress == false)
                {
                    if (Common.SelectGateOnly == false)
                        if (Common.AddGate == true || Common.AddGateFinalize == true)
                            SetGateLine(Common.MouseTempGate);
                    Common.AddGateFinalize = false;
                }
            }
            catch(Exception Ex)
            {

            }
            //----------------
            //Display the mesurements on the screen
            //----------------
            TempMeasurment = (float)Math.Round((decimal)Common.MeasurmentCurrent, 2);
            MeasurmentString = "";
            MeasurmentStringPosition.X = 0;
            //Set the start of the measurements - based on the position of the grid window
            MeasurmentStringPosition.Y = Common.AScanGridRect.Top + MeasurmentsOffset;
            // Collects one height estimate per gate; the first and last entries bound how far the
            // panel may scroll.
            List<int> OffsetY = new List<int>();
            if (Common.GateList != null)
            {
                //-------------Set the header first--------//
                MeasurmentString = "Measurements" + Common.CrLf;
                MeasurmentStringPosition.X = Common.AScanGridRect.Right + 5;
                // The header is drawn twice, grey offset by one pixel and then white, to give it a
                // shadow.
                fontMeasures.DrawText(null, MeasurmentString, MeasurmentStringPosition.X + 1, MeasurmentStringPosition.Y + 1, Color.Gray);
                fontMeasures.DrawText(null, MeasurmentString, MeasurmentStringPosition.X, MeasurmentStringPosition.Y, Color.White);
                // Advances by whatever height an earlier MeasureString call left in
                // MeasuredString, not by a measurement of the header itself.
                MeasurmentStringPosition.Y += (int)MeasuredString.Height + 3;
                //---------------------------------- End of header section //

                for (MeasurmentLoop = 0; MeasurmentLoop < Common.GateList.Length; MeasurmentLoop++)
                {
                    MeasurmentStringPosition.X = Common.AScanGridRect.Right + 5;
                    MeasurmentString = Common.GateList[MeasurmentLoop].Name + Common.CrLf;
                    // A negative on-screen index means the gate did not fire this frame. Such
                    // gates get a bold NOT triggered line and a two-line advance.
                    if (Common.GateList[MeasurmentLoop].CurrentIndexPositionOnAScanScreen < 0)
                    {
                        MeasurmentString = MeasurmentString + "NOT triggered" + Common.CrLf;
                        fontMeasures.DrawText(null, MeasurmentString, MeasurmentStringPosition.X, MeasurmentStringPosition.Y, Common.GateList[MeasurmentLoop].Colour);
                        MeasurmentStringPosition.Y += (int)(2 * (MeasuredString.Height + 1));
                    }
                    else
                        if (Common.GateList[MeasurmentLoop].CurrentMeasurment == 0 && MeasurmentLoop != 0)
                        {
                            // Gates after the first with a zero measurement are reported as having
                            // no reference; gate 0 never takes this branch.
                            MeasurmentString = MeasurmentString + "NO reference" + Common.CrLf;
                            fontMeasures.DrawText(null, MeasurmentString, MeasurmentStringPosition.X, MeasurmentStringPosition.Y, Common.GateList[MeasurmentLoop].Colour);
                            MeasurmentStringPosition.Y += (int)(2 * (MeasuredString.Height + 1));
                        }
                        else
                        {
                            fontNormal.DrawText(null, MeasurmentString, MeasurmentStringPosition.X, MeasurmentStringPosition.Y, Common.GateList[MeasurmentLoop].Colour);
                            MeasurmentStringPosition.Y += (int)(MeasuredString.Height + 1);
                        }



                    // Gate 0 gets no value line; only later gates show one.
                    if (MeasurmentLoop > 0)
                    {
                        if (Common.GateList[MeasurmentLoop].GateType != GateType.Amplitude)
                        {
                            TempMeasurmentString = Utilities.DisplayMesurment(Convert.ToDecimal(Common.GateList[MeasurmentLoop].CurrentMeasurment), true, false).ToString();
                            MeasurmentString = TempMeasurmentString + " " + Common.MeasurmentCurrentString;
                        }
                        else //we are chopping off the percentage units here
                        {
                            // Amplitude readings are doubled and rounded to a whole percent, so
                            // 37.4 becomes 75 %.
                            TempMeasurmentString = Math.Round((decimal)Common.GateList[MeasurmentLoop].CurrentMeasurment * 2, 0).ToString();
                            MeasurmentString = TempMeasurmentString + " %  ";
                        }

                        // The padding characters only widen the measured text, so the
                        // right-aligned value keeps a margin from the control edge; inches get one
                        // more character than millimetres.
                        switch (Common.MeasurmentDisplayType)
                        {
                            case Common.Measurment.Millimeters:
                                MeasurmentStringTMP = MeasurmentString + "AA";
                                break;
                            case Common.Measurment.Inches:
                                MeasurmentStringTMP = MeasurmentString + "AAA";
                                break;
                            default:
                                MeasurmentStringTMP = MeasurmentString + "AA";
                                break;
                        }
                        MeasurmentString = MeasurmentString + Common.CrLf;
                        MeasuredString = CommonDirectX.MeasureString(MeasurmentStringTMP, fontToUse);
                        // Right-aligns the value against the control's right edge.
                        MeasurmentStringPosition.X = (int)(currentControl.Width - MeasuredString.Width);

                        //Draw the actual mesurment string
                        fontNormal.DrawText(null, MeasurmentString, MeasurmentStringPosition.X, MeasurmentStringPosition.Y, Common.GateList[MeasurmentLoop].Colour);
                        MeasurmentStringPosition.Y += (int)MeasuredString.Height + 1;
                    }
                    MeasurmentString = "H: ";
                    MeasurmentStringTMP = MeasurmentString + "AAAAAAA";

                    MeasurmentString += Common.CrLf;
                    // Floating flank gates show the complement of the stored percentage, so a
                    // stored 75 displays as % Float: 25 %. All other gates show their level as a
                    // percentage of full-screen height, floored at 0.
                    if (Common.GateList[MeasurmentLoop].Flank_FloatingGateOn == true & Common.GateList[MeasurmentLoop].GateType == GateType.Flank)
                    {
                        MeasurmentString = "% Float: ";
                        MeasurmentString = MeasurmentString + (100 - (int)Common.GateList[MeasurmentLoop].Flank_Floating_Init_Percent_Height).ToString() + " %";
                        MeasuredString = CommonDirectX.MeasureString(MeasurmentString + "AAAA", fontToUse);
                    }
                    else
                    {
                        MeasurmentString = "%FSH: ";
                        int TempGateHeightPercentage = (int)((256 - Common.GateList[MeasurmentLoop].GateCoordinates[0].Y) / 255 * 100); 
                        if ( TempGateHeightPercentage < 0)
                             TempGateHeightPercentage = 0;
                         MeasurmentString = MeasurmentString + TempGateHeightPercentage.ToString() + " %";
                         MeasuredString = CommonDirectX.MeasureString(MeasurmentString + "AAA", fontToUse);
                    }

                    MeasurmentStringPosition.X = (int)(currentControl.Width - MeasuredString.Width);
                    fontNormal.DrawText(null, MeasurmentString, MeasurmentStringPosition.X, MeasurmentStringPosition.Y, Common.GateList[MeasurmentLoop].Colour);
                    MeasurmentStringPosition.Y += (int)MeasuredString.Height + 6;
                    //Draw dividing line
                    lineVectors[0].X = Common.AScanGridRect.Right + 5;
                    // The divider under each gate's block runs from just right of the grid to five
                    // pixels before the control's right edge.
                    lineVectors[0].Y = MeasurmentStringPosition.Y;
                    lineVectors[1].X = currentControl.Width - 5;
                    lineVectors[1].Y = MeasurmentStringPosition.Y;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourSignalGrid, 1, DirectXCommon.LineType.Solid);
                    MeasurmentStringPosition.Y += (int)MeasuredString.Height / 3 + 4;
                    // Records this block's height estimate as four text lines.
                    OffsetY.Add((int)MeasuredString.Height * 4);
                }
            }

            if (OffsetY != null)
                if (OffsetY.Count > 0)
                {
                    // Scroll bounds check. If the panel's end lies above the grid top plus the
                    // first block, or the offset exceeds the grid bottom minus the last block, the
                    // offset change is undone by restoring the previous value. The accepted value
                    // then becomes the new previous value.
                    if (MeasurmentStringPosition.Y < Common.AScanGridRect.Top + OffsetY[0])
                    {
                        MeasurmentsOffset = MeasurmentsOffset_Previous;
                    }
                    else
                        if (MeasurmentsOffset > (Common.AScanGridRect.Bottom - OffsetY[OffsetY.Count - 1]))
                        {
                            MeasurmentsOffset = MeasurmentsOffset_Previous;
                        }
                    MeasurmentsOffset_Previous = MeasurmentsOffset;
                }

            fontNormal.Dispose();
            fontMeasures.Dispose();
        }


        /// <summary>
        /// This function handles all the directX drawing and opertation of signals
        /// You pass a clone of the Ascan data buffer and its size
        /// </summary>
        /// <param name="ASCan data"></param>
        public void DrawSignalDirectX(ref byte[] data, DrawAscan.AscanArguments args, string DebugText, ref int[][] maxData, float Gate2Average)
        {
            // Does nothing while Common.DrawAscan is off, which AttemptDeviceRecovery and
            // TextureToBitmap use to hold frames back. Order matters because later primitives
            // paint over earlier ones: grid and axis labels, then trace and gates, then boxes,
            // mouse measurement, frame rate, the maximise hint and the unavailable notice.
            if (!Common.DrawAscan) return;
            lock (AScanDrawing_Lock)
            {
                try
                {
                    // While DirectXCommon reports a lost device the whole frame is skipped.
                    if (!CommonDirectX.DeviceLostFlag)
                    {
                        if (d3dDevice == null)
                        {
                            try
                            {
                                // The present parameters are pointed at the control's current
                                // window handle before the device is rebuilt.
                                CommonDirectX.presentParams.DeviceWindowHandle = currentControl.Handle;
                                AttemptDeviceRecovery();
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        // A device without swap chains has nothing to present to, so the frame
                        // ends before BeginScene.
                        if (d3dDevice.NumberOfSwapChains < 1) return;
                        currentArgs = args;
                        GateAverage = Gate2Average;
                        //Set render states
                        d3dDevice.RenderState.ZBufferEnable = true;
                        d3dDevice.RenderState.MultiSampleAntiAlias = true;
                        d3dDevice.RenderState.FillMode = FillMode.Solid;
                        d3dDevice.RenderState.AlphaBlendEnable = true;
                        d3dDevice.SetRenderState(RenderStates.CullMode, 1);


                        //Clear display to the given background colour
                        d3dDevice.Clear(ClearFlags.Target, colorBackground, 1.0f, 0);
                        d3dDevice.VertexFormat = VertexFormats.Transformed | VertexFormats.Texture1;


                        //We need to clear the background
                        //-------and start the scene -------//
                        d3dDevice.BeginScene();
                        //--------------------------------------------------------------------//
                        //----------------------------------------START PAINTING DrectX stuff-//

                        //Time or Distance dependent on Conditions
                        DrawSignalGrid();
                        DrawXaxisText();


                        // Trace and gates are drawn while live data flows unpaused. Otherwise they
                        // are drawn only when the loaded data is not flagged unavailable; when it
                        // is flagged, DrawAScanUnavailableText shows the notice instead.
                        if (Common.GetDataFlag && !Common.PauseScan)
                            DrawSignalAndGates(ref data, ref maxData);
                        else
                            if (!Common.LoadedAScanDataUNAVAILABLE)
                                DrawSignalAndGates(ref data, ref maxData);


                        //Draw the grid surronding box underneath - this does not require data 
                        DrawGridSurroundBox();
                        //Draw the measurment surrounding box
                        CommonDirectX.DrawRectangle(ref d3dDevice, Common.AScanMeasureSurroundRect, Common.colourSignalGrid, 1, DirectXCommon.LineType.Solid);

                        //Various measurments -the mouse dragging select one for each gate * Gate1 IE not to be confused with current gate cycle through for normal gate dimensionsing
                        if (Common.DoScan == false && Common.CriticalDataCaptureInProgress == false)
                            DrawMouseMeasurment();

                        //Draw frame rate
                        DrawFrameRate();

                        //Draw maximise or minimise the AScan graph
                        DrawDoubleClickToMaximise();

                        //Draw UT display unavailable text
                        if ((Common.DoScan == false && Common.CriticalDataCaptureInProgress == false)
                        || (Common.DoScan && Common.PauseScan && Common.LoadedAScanDataUNAVAILABLE == true))
                            DrawAScanUnavailableText();

                        //----------------------------------------END PAINTING DrectX stuff-//
                        //--------------------------------------------------------------------//
                        if (d3dDevice != null)
                        {
                            //End the scene
                            d3dDevice.EndScene();
                            d3dDevice.Present();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure drops the device reference, so the next frame starts with
                    // AttemptDeviceRecovery; the exception itself is discarded.
                    d3dDevice = null;
                }
            }
        }

        /// <summary>
        /// Advances the frame counter in DirectXCommon once per frame and prints its rate in the
        /// top-left corner of the control.
        /// </summary>
        private void DrawFrameRate()
        {
            Microsoft.DirectX.Direct3D.Font fontNormal = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUseSmall);
            CommonDirectX.FrameRateUpdate();
            MeasurmentString = CommonDirectX.FrameRate().ToString() + " fps";
            fontNormal.DrawText(null, MeasurmentString, 0, 0, ColourText);
            fontNormal.Dispose();
        }

        /// <summary>
        /// Centres the hint under the grid, 20 pixels below its bottom. The wording follows whether
        /// the A-scan is docked, and nothing is shown while scanning.
        /// </summary>
        private void DrawDoubleClickToMaximise()
        {
            Microsoft.DirectX.Direct3D.Font fontNormal = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUseSmall);

            if (!Common.DoScan)
            {
                if (Common.AScanDocked)
                    MeasurmentString = "Double-click here to minimise";
                else
                    MeasurmentString = "Double-click here to maximise";
                fontNormal.DrawText(null, MeasurmentString, Common.AScanGridRect.Left + (Common.AScanGridRect.Right - Common.AScanGridRect.Left) / 2 - (int)CommonDirectX.MeasureString(MeasurmentString.ToString() + "AA", fontToUseSmall).Width / 2, Common.AScanGridRect.Bottom + 20, ColourText);
            }
            fontNormal.Dispose();
        }

        /// <summary>
        /// Draws the measuring bracket between the selected gate and the mouse. It has dashed
        /// verticals at both positions across the grid, a dashed horizontal across the middle of
        /// the measurement strip, a triangular head at each end, and the distance label centred
        /// between them. Exceptions are rethrown, so DrawSignalDirectX then drops the device.
        /// </summary>
        private void DrawMouseMeasurment()
        {
            //---------------------------------------
            // Drawing for the primary Mouse measurment
            //---------------------------------------
            if (Common.DrawMeasurment == true)
            {
                try
                {
                    //We want to cap the mouse width = it can't be further away than the screen width in reality
                    if (Common.MouseTempNoGate.X > Common.AScanMeasureSurroundRect.Right)
                        Common.MouseTempNoGate.X = Common.AScanMeasureSurroundRect.Right;

                    // Together with the check above, keeps the mouse X inside the measurement
                    // strip; the clamped value is written back into Common.MouseTempNoGate.
                    if (Common.MouseTempNoGate.X < Common.AScanMeasureSurroundRect.Left)
                        Common.MouseTempNoGate.X = Common.AScanMeasureSurroundRect.Left;

                    // Despite the name, this holds an absolute screen Y: the vertical middle of
                    // the measurement strip.
                    Half_AScanMeasureSurroundRect_Height = Common.AScanMeasureSurroundRect.Top + Common.AScanMeasureSurroundRect.Height / 2;

                    //Work out the current gate that we are measuring
                    int GateIndex = 0;
                    
                    // The last selected gate in list order wins; with none selected, gate 0 is
                    // used.
                    for(int GateIndexLoop = 0; GateIndexLoop < Common.GateList.Length; GateIndexLoop ++)
                    {
                        if (Common.GateList[GateIndexLoop].Selected)
                            GateIndex = GateIndexLoop;
                    }

                    int Gate1Pos = Common.GateList[GateIndex].CurrentIndexPositionOnAScanScreen;

                    Gate1IndexForDrawingMeasurement = CalcXPositionToOnScreenFromBuffer(Gate1Pos);

                    //------------------------------------Draw the vertical line on top row--------------------//
                    lineVectors[0].X = Gate1IndexForDrawingMeasurement;
                    lineVectors[0].Y = Common.AScanGridRect.Y;
                    lineVectors[1].X = lineVectors[0].X;
                    lineVectors[1].Y = Common.AScanGridRect.Y + Common.AScanGridRect.Height;
                    //Draw a measurment line based on
                    //Offseting the line by half a character
                    //Getting rid of last centre character
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors,ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Dashed);
                    // When the mouse is right of the gate, the horizontal line is pulled in 10
                    // pixels at each end to leave room for the heads; otherwise it runs straight
                    // from gate to mouse.
                    if (Common.MouseTempNoGate.X >= lineVectors[0].X)
                    {
                        lineVectors[0].X += 10;
                        lineVectors[1].X = Common.MouseTempNoGate.X - 10;
                    }
                    else
                        lineVectors[1].X = Common.MouseTempNoGate.X;

                    lineVectors[0].Y = Half_AScanMeasureSurroundRect_Height;
                    lineVectors[1].Y = lineVectors[0].Y;

                    //Drawing the bottom line on the measurment screen
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Dashed);
                    //-------------------

                    //Draw the lower portion of the meaurment box = out rectangle
                    //Draw the Left Gate Line
                    lineVectors[0].X = CalcXPositionToOnScreenFromBuffer(Gate1Pos);
                    // Two slants from the strip middle at the gate X out to the top and bottom 10
                    // pixels further right, joined by a vertical, form a left-pointing triangle at
                    // the gate end.
                    lineVectors[0].Y = Half_AScanMeasureSurroundRect_Height;
                    lineVectors[1].X = lineVectors[0].X + 10;
                    lineVectors[1].Y = Common.AScanMeasureSurroundRect.Bottom-1;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Solid);
                    //Draw the Bottom Line
                    lineVectors[0].Y = Half_AScanMeasureSurroundRect_Height;
                    lineVectors[1].X = lineVectors[0].X + 10;
                    lineVectors[1].Y = Common.AScanMeasureSurroundRect.Top + 1;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Solid);
                    //Draw the Right Gate(?) line
                    lineVectors[0].X = lineVectors[0].X + 10;
                    lineVectors[0].Y = Common.AScanMeasureSurroundRect.Top + 1;
                    lineVectors[1].X = lineVectors[0].X;
                    lineVectors[1].Y = Common.AScanMeasureSurroundRect.Bottom-1;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Solid);

                    //---------------------------------------
                    //Draw the upper portion of the meaurment box = in rectangle
                    //---------------------------------------
                    //Draw the actual mouse line

                    lineVectors[0].X = Common.MouseTempNoGate.X;
                    // The same construction mirrored at the mouse X gives a right-pointing
                    // triangle whose tip sits on the mouse line.
                    lineVectors[0].Y = Common.AScanGridRect.Y;
                    lineVectors[1].X = Common.MouseTempNoGate.X;
                    lineVectors[1].Y = Common.AScanGridRect.Y + Common.AScanGridRect.Height;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Dashed);

                    //Draw the right gate line
                    lineVectors[0].Y = Half_AScanMeasureSurroundRect_Height;
                    lineVectors[1].X = lineVectors[0].X - 10;
                    lineVectors[1].Y = Common.AScanMeasureSurroundRect.Bottom-1;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Solid);
                    //Draw the Bottom Line
                    lineVectors[0].Y = Half_AScanMeasureSurroundRect_Height;
                    lineVectors[1].X = lineVectors[0].X - 10;
                    lineVectors[1].Y = Common.AScanMeasureSurroundRect.Top + 1;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Solid);
                    //Draw the Right Gate(?) line //This is the Bottom line we surround it with a gap
                    lineVectors[0].X = lineVectors[0].X - 10;
                    lineVectors[0].Y = Common.AScanMeasureSurroundRect.Top + 1;
                    lineVectors[1].X = lineVectors[0].X;
                    lineVectors[1].Y = Common.AScanMeasureSurroundRect.Bottom - 1;
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Solid);


                    //---------------------------------------
                    //Display mouse based measurment -> Draw the string with the Time measurment (Trig to mouse to be more explicit)
                    //---------------------------------------

                    HorizontalCentreOfMeasureSurroundRect = CalcXPositionToOnScreenFromBuffer(Gate1Pos) + (Common.MouseTempNoGate.X - CalcXPositionToOnScreenFromBuffer(Gate1Pos)) / 2;
                    // The label is centred midway between gate and mouse, so a gate at 100 and
                    // mouse at 300 gives 200. It sits at the top of the measurement strip on a
                    // bordered background.
                    DrawOverlayTextCurrentMeasurment(ref d3dDevice, Common.MouseTempNoGate.X, Common.MouseTempNoGate.Y, Gate1IndexForDrawingMeasurement, 0, HorizontalCentreOfMeasureSurroundRect, Common.AScanMeasureSurroundRect.Top, true);
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Outlines the grid in the shared Common.colourSignalGrid rather than the private copy.
        /// </summary>
        private void DrawGridSurroundBox()
        {
            CommonDirectX.DrawRectangle(ref d3dDevice, Common.AScanGridRect, Common.colourSignalGrid, 1, DirectXCommon.LineType.Solid);
        }

        /// <summary>
        /// Lays out the grid from the control size and font metrics. For an 800 by 600 control
        /// where eight bold characters measure 80 by 16: width is 800*0.95 - 80*1.8 = 616, height
        /// is int(600 - 4.7*16) = 524, X is 40 and Y is int(20.8) = 20. The measurement strip below
        /// is the same width, starts at the grid bottom and is one regular text line high.
        /// </summary>
        private void setupAScanGraphElements()
        {
            // Forces the control itself to at least 1 by 1 pixels before the layout is computed.
            if (currentControl.Width < 1)
                currentControl.Width = 1;
            if (currentControl.Height < 1)
                currentControl.Height = 1;
            if (currentControl.Width != 0 || currentControl.Height != 0)
            {
                //Calculate the measurment border size
                MeasuredString = CommonDirectX.MeasureString("AAAAAAAA", fontToUseMeasures);
                rectTempForAScanGraphElements = Common.AScanGridRect;
                rectTempForAScanGraphElements.Width = (int)((float)currentControl.Width * 0.95f - MeasuredString.Width * 1.8);
                rectTempForAScanGraphElements.Height = (int)((float)currentControl.Height - (4.7) * MeasuredString.Height);
                rectTempForAScanGraphElements.X = (int)((float)currentControl.Width * 0.05);
                rectTempForAScanGraphElements.Y = (int)((float)MeasuredString.Height * 1.3);

                Common.AScanGridRect = rectTempForAScanGraphElements;

                Common.AScanMeasureSurroundRect = Common.AScanGridRect;//Sets the width and height as well
                Common.AScanMeasureSurroundRect.Y = Common.AScanGridRect.Bottom;
                MeasuredString = CommonDirectX.MeasureString("AAAAAAAA", fontToUse);
                Common.AScanMeasureSurroundRect.Height = (int)MeasuredString.Height;
            }
        }
        /// <summary>
        /// Returns the amount of x axis values along the bottom of the display
        /// For example when displaying time the default "delay" or distance when AScan displays without unit
        /// will be 0 for both. Given 15mm at 5900 velocity the buffer size is 15mm - 5.08us
        /// </summary>
        /// <param name="xGridWidth"></param>
        public double CalcGridUnit(Common.UnitType unitMeasurment)
        {
            //magnificationAScan
            switch (unitMeasurment)
            {
                // Returns pixels per unit along the x axis. For time, the visible span excludes
                // the trigger delay, so a 616-pixel grid showing 10 us with a 2 us delay gives 616
                // / 8 = 77 pixels per us. Other unit types return 0.
                case Common.UnitType.TimeInMilliseconds:
                    return Common.AScanGridRect.Width / (UT.UT.bufferTimePeriod - (float)UT.UT.delayTimePeriod);
                case Common.UnitType.DistanceInMM:
                    return Common.AScanGridRect.Width / UT.UT.bufferDistance;
                default:
                    return 0;
            }
        }



        //Draw the signal grid. xGridWidth is the width in px between xAxis values (in time).

        public void DrawSignalGrid()
        {
            // Draws vertical grid lines and labels for the current grid type, then horizontal
            // divisions and the ordinate marker. Each mode steps x_loop by the line spacing from a
            // start offset and draws only lines strictly right of the grid's left edge. labelLoop
            // advances on every step, drawn or not, so labels stay in step with position.
            x_loop = 0;
            // A Direct3D font is built for this call and disposed at the end.
            Microsoft.DirectX.Direct3D.Font fontGrid = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUse);
            switch (Common.gridType)
            {
                case Common.GridType.Time:
                    labelLoop = -Common.GridInMilliSeconds;
                    xGridUnit = CalcGridUnit(Common.UnitType.TimeInMilliseconds);
                    xGridWidth = xGridUnit * Common.GridInMilliSeconds;
                    // In time mode lines are placed as if time zero lay left of the grid. With 77
                    // px/us, 1 us spacing and a 2 us delay, xGridStart is 154. Steps at 0, 77 and
                    // 154 fall at X -114, -37 and 40, not right of Left 40, so they are skipped.
                    // The first drawn line, at 117, is labelled 3.
                    xGridStart = xGridUnit * (float)UT.UT.delayTimePeriod;
                    MeasuredString = CommonDirectX.MeasureString("us", fontToUse);
                    fontGrid.DrawText(null, "us", (int)(Common.AScanGridRect.X - MeasuredString.Width - 2), Common.AScanGridRect.Top - fontToUse.Height, ColourText);
                    x_loop = 0;
                    while (x_loop < Common.AScanGridRect.Width + xGridStart)
                    {
                        lineVectors[0].X = Common.AScanGridRect.X + x_loop - (float)xGridStart;
                        labelLoop = labelLoop + Common.GridInMilliSeconds;
                        if (lineVectors[0].X > Common.AScanGridRect.Left)
                        {
                            lineVectors[0].Y = Common.AScanGridRect.Y;
                            lineVectors[1].X = Common.AScanGridRect.X + x_loop - (float)xGridStart;
                            lineVectors[1].Y = Common.AScanGridRect.Y + Common.AScanGridRect.Height;
                            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourSignalGrid, 1, DirectXCommon.LineType.Dashed);
                            fontGrid.DrawText(null, ((int)labelLoop).ToString(), (int)lineVectors[1].X, Common.AScanGridRect.Top - fontToUse.Height, ColourText);
                        }
                        x_loop = x_loop + (float)xGridWidth;
                    }
                    break;
                case Common.GridType.Distance:
                    labelLoop = -Common.GridInDistanceMM;
                    xGridUnit = CalcGridUnit(Common.UnitType.DistanceInMM);
                    xGridWidth = xGridUnit * Common.GridInDistanceMM;
                    // The delay is converted to distance with the current gate's velocity when it
                    // has one, otherwise with the default conversion. If the current gate index is
                    // out of range, xGridStart keeps the value left by an earlier frame.
                    if (Common.CurrentGate < Common.GateList.Length)
                    {
                        if (Common.GateList[Common.CurrentGate].Velocity != 0)
                            xGridStart = xGridUnit * (double)UT.UT.calcTimeToDistance((float)UT.UT.delayTimePeriod, Common.GateList[Common.CurrentGate].Velocity);
                        else
                            xGridStart = xGridUnit * (float)UT.UT.calcTimeToDistance(UT.UT.delayTimePeriod);
                    }
                    MeasuredString = CommonDirectX.MeasureString(Common.MeasurmentCurrentString, fontToUse);
                    fontGrid.DrawText(null, Common.MeasurmentCurrentString, (int)(Common.AScanGridRect.X - MeasuredString.Width - 2), Common.AScanGridRect.Top - fontToUse.Height, ColourText);
                    x_loop = 0;
                    while (x_loop < Common.AScanGridRect.Width + xGridStart)
                    {
                        lineVectors[0].X = Common.AScanGridRect.X + x_loop - (float)xGridStart;
                        labelLoop = labelLoop + Common.GridInDistanceMM;
                        if (lineVectors[0].X > Common.AScanGridRect.Left)
                        {
                            lineVectors[0].Y = Common.AScanGridRect.Y;
                            lineVectors[1].X = Common.AScanGridRect.X + x_loop - (float)xGridStart;
                            lineVectors[1].Y = Common.AScanGridRect.Y + Common.AScanGridRect.Height;
                            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourSignalGrid, 1,DirectXCommon.LineType.Dashed);
                            TempAxisText = Utilities.DisplayMesurment((decimal)labelLoop, true, false).ToString();
                            fontGrid.DrawText(null, TempAxisText, (int)lineVectors[1].X, Common.AScanGridRect.Top - fontToUse.Height, ColourText);
                        }
                        x_loop = x_loop + (float)xGridWidth;
                    }
                    break;
                case Common.GridType.GateRefTracking:
                    labelLoop = -Common.GridInDistanceMMLockedToZero;
                    xGridUnit = CalcGridUnit(Common.UnitType.DistanceInMM);
                    xGridWidth = xGridUnit * Common.GridInDistanceMMLockedToZero;
                    // Gate-reference mode: xGridStart is gate 0's absolute screen X, so the first
                    // line sits on that gate and is labelled 0. Lines beyond the grid's right edge
                    // are suppressed by the extra check below.
                    xGridStart = CalcXPositionToOnScreenFromBuffer(Common.GateList[0].CurrentIndexPositionOnAScanScreen);
                    MeasuredString = CommonDirectX.MeasureString(Common.MeasurmentCurrentString, fontToUse);
                    fontGrid.DrawText(null, Common.MeasurmentCurrentString, (int)(Common.AScanGridRect.X - MeasuredString.Width - 2), Common.AScanGridRect.Top - fontToUse.Height, ColourText);
                    //We do this so we can see the AScan Before we reach Zero position//
                    x_loop = 0;
                    while (x_loop < Common.AScanGridRect.Width + (float)xGridStart)
                    {
                        lineVectors[0].X = x_loop + (float)xGridStart;
                        labelLoop = labelLoop + Common.GridInDistanceMMLockedToZero;
                        if (lineVectors[0].X > Common.AScanGridRect.Left)
                        {
                            lineVectors[0].Y = Common.AScanGridRect.Y;
                            lineVectors[1].X = x_loop + (float)xGridStart;
                            lineVectors[1].Y = Common.AScanGridRect.Y + Common.AScanGridRect.Height;
                            if (lineVectors[1].X < Common.AScanGridRect.Width + Common.AScanGridRect.X)
                            {
                                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourSignalGrid, 1, DirectXCommon.LineType.Dashed);
                                TempAxisText = Utilities.DisplayMesurment((decimal)labelLoop, true, false).ToString();
                                fontGrid.DrawText(null, TempAxisText, (int)lineVectors[1].X, Common.AScanGridRect.Top - fontToUse.Height, ColourText);
                            }
                        }
                        x_loop = x_loop + (float)xGridWidth;
                    }
                    break;
                case Common.GridType.FixedDistance:
                    labelLoop = -Common.GridInDistanceMM;
                    xGridUnit = CalcGridUnit(Common.UnitType.DistanceInMM);
                    xGridWidth = xGridUnit * Common.GridInDistanceMM;
                    // Fixed distance ignores the delay and starts at the grid's left edge. That
                    // first step is hidden by the Left test, so the first visible line, one
                    // spacing in, carries the label GridInDistanceMM.
                    xGridStart = 0;
                    MeasuredString = CommonDirectX.MeasureString(Common.MeasurmentCurrentString, fontToUse);
                    fontGrid.DrawText(null, Common.MeasurmentCurrentString, (int)(Common.AScanGridRect.X - MeasuredString.Width - 2), Common.AScanGridRect.Top - fontToUse.Height, ColourText);
                    x_loop = 0;
                    while (x_loop < Common.AScanGridRect.Width + (float)xGridStart)
                    {
                        lineVectors[0].X = Common.AScanGridRect.X + x_loop - (float)xGridStart;
                        if (lineVectors[0].X > 0)
                            labelLoop = labelLoop + Common.GridInDistanceMM;
                        if (lineVectors[0].X > Common.AScanGridRect.Left)
                        {
                            lineVectors[0].Y = Common.AScanGridRect.Y;
                            lineVectors[1].X = Common.AScanGridRect.X + x_loop - (float)xGridStart;
                            lineVectors[1].Y = Common.AScanGridRect.Y + Common.AScanGridRect.Height;
                            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourSignalGrid, 1, DirectXCommon.LineType.Dashed);
                            TempAxisText = Utilities.DisplayMesurment((decimal)labelLoop, true, false).ToString();
                            fontGrid.DrawText(null, TempAxisText, (int)lineVectors[1].X, Common.AScanGridRect.Top - fontToUse.Height, ColourText);
                        }
                        x_loop = x_loop + (float)xGridWidth;
                    }

                    break;
                case Common.GridType.None:
                    break;
            }
            // Horizontal divisions: with a division percentage of 10 the spacing is a tenth of the
            // grid height. Lines are drawn from the bottom upwards while the offset stays
            // non-negative.
            yGridHeight = Common.AScanGridRect.Height / (100f / (float)Common.AScanGridVerticalDivisionPercentage);
            y_loop_gridY = Common.AScanGridRect.Height;
            while (y_loop_gridY >= 0)
            {
                lineVectors[0].X = Common.AScanGridRect.X;
                lineVectors[0].Y = Common.AScanGridRect.Y + y_loop_gridY;
                lineVectors[1].X = Common.AScanGridRect.Width + Common.AScanGridRect.X;
                lineVectors[1].Y = Common.AScanGridRect.Y + y_loop_gridY;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourSignalGrid, 1, DirectXCommon.LineType.Dashed);
                y_loop_gridY -= (float)yGridHeight;
            }

            //Draw the Division Block
            //Draw the fixed gate line - from locked values
            lineVectors[0].X = Common.AScanGridRect.X + (int)(Common.AScanOrdinatePosition * Common.AScanGridRect.Width) + 1;
            // The ordinate marker is a vertical line at the fraction AScanOrdinatePosition of the
            // grid width; for example 0.5 of 616 from X 40 gives 349.
            lineVectors[0].Y = Common.AScanGridRect.Y;
            lineVectors[1].X = Common.AScanGridRect.X + (int)(Common.AScanOrdinatePosition * Common.AScanGridRect.Width) + 1;
            lineVectors[1].Y = Common.AScanGridRect.Bottom;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourRainbowRangeIndicator, 1, DirectXCommon.LineType.Solid); // Gate Start

            // The hook runs from the marker at the grid bottom down to the strip bottom 5 pixels
            // to the left, across 11 pixels, and back up to the marker. With the marker at 349 its
            // corners are 344 and 355, and its ends are clamped to the grid's left and right
            // edges.
            lineVectors[0].Y = Common.AScanGridRect.Bottom;
            lineVectors[1].X = lineVectors[1].X - 5; //Little hook part because it will be cut off            
            lineVectors[1].Y = Common.AScanMeasureSurroundRect.Bottom;

            if (lineVectors[0].X < Common.AScanGridRect.X)
                lineVectors[0].X = Common.AScanGridRect.X;

            if (lineVectors[1].X < Common.AScanGridRect.X)
                lineVectors[1].X = Common.AScanGridRect.X;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourRainbowRangeIndicator, 1, DirectXCommon.LineType.Solid);

            lineVectors[0].X = lineVectors[1].X;
            lineVectors[0].Y = Common.AScanMeasureSurroundRect.Bottom;
            lineVectors[1].X = lineVectors[1].X + 11; //Little hook part because it will be cut off 

            if (lineVectors[0].X > Common.AScanGridRect.X+Common.AScanGridRect.Width)
                lineVectors[0].X = Common.AScanGridRect.X + Common.AScanGridRect.Width;

            if (lineVectors[1].X > Common.AScanGridRect.X + Common.AScanGridRect.Width)
                lineVectors[1].X = Common.AScanGridRect.X + Common.AScanGridRect.Width;

            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourRainbowRangeIndicator, 1, DirectXCommon.LineType.Solid);

            lineVectors[0].X = lineVectors[1].X;
            lineVectors[0].Y = Common.AScanMeasureSurroundRect.Bottom;
            lineVectors[1].X = Common.AScanGridRect.X + (int)(Common.AScanOrdinatePosition * Common.AScanGridRect.Width) + 1;
            lineVectors[1].Y = Common.AScanGridRect.Bottom;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colourRainbowRangeIndicator, 1, DirectXCommon.LineType.Solid); // Gate Start

            fontGrid.Dispose();
        }

        /// <summary>
        /// Shows the notice centred on the grid, but only when the loaded data is flagged
        /// unavailable and live data is not flowing or is paused. The text is drawn in wheat at the
        /// four diagonal one-pixel offsets and then in red on top, giving an outlined look.
        /// </summary>
        public void DrawAScanUnavailableText()
        {
            Microsoft.DirectX.Direct3D.Font fontGrid = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontForAScanUnavailable);
            AScanUnavailableMeasurment = CommonDirectX.MeasureString(AScanUnavailableString, fontForAScanUnavailable);
            try
            {
                if (Common.LoadedAScanDataUNAVAILABLE)
                    if (!Common.GetDataFlag || Common.PauseScan)
                    {
                        StartTextPosition.X = (int)(Common.AScanGridRect.Width / 2 - (AScanUnavailableMeasurment.Width / 2) + Common.AScanGridRect.Left);
                        StartTextPosition.Y = (int)(Common.AScanGridRect.Height / 2 - (AScanUnavailableMeasurment.Height / 2) + Common.AScanGridRect.Top);
                        AScanUnavailableStringRectangle.X = StartTextPosition.X - StringPadding.Width / 2;
                        AScanUnavailableStringRectangle.Y = StartTextPosition.Y;
                        AScanUnavailableStringRectangle.Width = (int)AScanUnavailableMeasurment.Width + StringPadding.Width;
                        AScanUnavailableStringRectangle.Height = (int)AScanUnavailableMeasurment.Height;

                        TempStartTextPosition = StartTextPosition;
                        TempStartTextPosition.X = TempStartTextPosition.X - 1;
                        TempStartTextPosition.Y = TempStartTextPosition.Y - 1;
                        fontGrid.DrawText(null, AScanUnavailableString, TempStartTextPosition, Color.Wheat);

                        TempStartTextPosition = StartTextPosition;
                        TempStartTextPosition.X = TempStartTextPosition.X + 1;
                        TempStartTextPosition.Y = TempStartTextPosition.Y + 1;
                        fontGrid.DrawText(null, AScanUnavailableString, TempStartTextPosition, Color.Wheat);

                        TempStartTextPosition = StartTextPosition;
                        TempStartTextPosition.X = TempStartTextPosition.X + 1;
                        TempStartTextPosition.Y = TempStartTextPosition.Y = TempStartTextPosition.Y - 1;
                        fontGrid.DrawText(null, AScanUnavailableString, TempStartTextPosition, Color.Wheat);

                        TempStartTextPosition = StartTextPosition;
                        TempStartTextPosition.X = TempStartTextPosition.X - 1;
                        TempStartTextPosition.Y = TempStartTextPosition.Y + 1;
                        fontGrid.DrawText(null, AScanUnavailableString, TempStartTextPosition, Color.Wheat);

                        TempStartTextPosition = StartTextPosition;
                        fontGrid.DrawText(null, AScanUnavailableString, TempStartTextPosition, Color.Red);
                    }
            }
            catch (Exception ex)
            {
            }
            fontGrid.Dispose();
        }

        #region Draw X Axis Text
        /// <summary>
        /// Draws the time at the start and end of the x axis //
        /// Default = 0 and BufferSize
        /// </summary>
        public void DrawXaxisText()
        {
            // Prints the axis end labels below the grid. The first row sits 5 pixels plus one font
            // height under the grid bottom, and the second row one font height lower.
            // Distance-type modes use only the second row; the default case uses both, with time
            // on the first row and distance on the second.
            Microsoft.DirectX.Direct3D.Font fontGrid = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUse);
            switch (Common.gridType)
            {
                case Common.GridType.Distance:
                    // The left label is the negated distance from the grid edge to gate 0, and the
                    // right label is the buffer length minus that distance. With 616 pixels for 50
                    // mm (12.32 px/mm) and gate 0 at X 163, the gate is (163 - 40) / 12.32, about
                    // 9.98 mm in, so the labels read -9.98 and about 40.02.
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    TempAxisDecimal_ZeroPosition = Math.Round(-(decimal)CalculateGatePosition(CalcXPositionToOnScreenFromBuffer(Common.GateList[0].CurrentIndexPositionOnAScanScreen), xGridUnit), 2);
                    fontGrid.DrawText(null, Utilities.DisplayMesurment((decimal)TempAxisDecimal_ZeroPosition, true, false).ToString() + " " + Common.MeasurmentCurrentString, Common.AScanGridRect.Left, Common.AScanGridRect.Bottom + 5 + fontToUse.Height + fontToUse.Height, ColourText);
                    //Update to include convert to distance
                    TempAxisDecimal = (decimal)UT.UT.calcDistanceToTime((float)TempAxisDecimal_ZeroPosition);
                    TempAxisDecimal_ZeroPosition = (decimal)CalculateGatePosition(CalcXPositionToOnScreenFromBuffer(Common.GateList[0].CurrentIndexPositionOnAScanScreen), xGridUnit);
                    TempAxisDecimal_ZeroPosition = (decimal)UT.UT.bufferDistance - TempAxisDecimal_ZeroPosition;
                    TempAxisText = Utilities.DisplayMesurment((decimal)TempAxisDecimal_ZeroPosition, true, false).ToString() + " " + Common.MeasurmentCurrentString;
                    MeasuredString = CommonDirectX.MeasureString(TempAxisText + "A", fontToUse);
                    fontGrid.DrawText(null, TempAxisText, Common.AScanGridRect.Right - (int)MeasuredString.Width, Common.AScanGridRect.Bottom + 5 + fontToUse.Height + fontToUse.Height, ColourText);
                    break;
                case Common.GridType.FixedDistance:
                    // Fixed distance always labels 0 on the left and the full buffer distance on
                    // the right.
                    fontGrid.DrawText(null, "0" + " " + Common.MeasurmentCurrentString, Common.AScanGridRect.Left, Common.AScanGridRect.Bottom + 5 + fontToUse.Height + fontToUse.Height, ColourText);
                    TempAxisDecimal = (decimal)UT.UT.bufferTimePeriod - (decimal)UT.UT.delayTimePeriod;
                    TempAxisDecimal = Math.Round(TempAxisDecimal, 2);
                    TempAxisText = TempAxisDecimal.ToString() + " us";
                    MeasuredString = CommonDirectX.MeasureString(TempAxisText + "A", fontToUse);
                    TempAxisDecimal = (decimal)UT.UT.bufferDistance;
                    TempAxisText = Utilities.DisplayMesurment(TempAxisDecimal, true, false).ToString() + " " + Common.MeasurmentCurrentString;
                    MeasuredString = CommonDirectX.MeasureString(TempAxisText + "A", fontToUse);
                    fontGrid.DrawText(null, TempAxisText, Common.AScanGridRect.Right - (int)MeasuredString.Width, Common.AScanGridRect.Bottom + 5 + fontToUse.Height + fontToUse.Height, ColourText);
                    break;
                case Common.GridType.GateRefTracking:
                    // Same end labels as Distance mode, anchored on gate 0's current position.
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    TempAxisDecimal_ZeroPosition = Math.Round(-(decimal)CalculateGatePosition(CalcXPositionToOnScreenFromBuffer(Common.GateList[0].CurrentIndexPositionOnAScanScreen), xGridUnit), 2);
                    fontGrid.DrawText(null, Utilities.DisplayMesurment((decimal)TempAxisDecimal_ZeroPosition, true, false).ToString() + " " + Common.MeasurmentCurrentString, Common.AScanGridRect.Left, Common.AScanGridRect.Bottom + 5 + fontToUse.Height + fontToUse.Height, ColourText);
                    //Update to include convert to distance
                    TempAxisDecimal = (decimal)UT.UT.calcDistanceToTime((float)TempAxisDecimal_ZeroPosition);
                    TempAxisDecimal_ZeroPosition = (decimal)CalculateGatePosition(CalcXPositionToOnScreenFromBuffer(Common.GateList[0].CurrentIndexPositionOnAScanScreen), xGridUnit);
                    TempAxisDecimal_ZeroPosition = (decimal)UT.UT.bufferDistance - TempAxisDecimal_ZeroPosition;
                    TempAxisText = Utilities.DisplayMesurment((decimal)TempAxisDecimal_ZeroPosition, true, false).ToString() + " " + Common.MeasurmentCurrentString;
                    MeasuredString = CommonDirectX.MeasureString(TempAxisText + "A", fontToUse);
                    fontGrid.DrawText(null, TempAxisText, Common.AScanGridRect.Right - (int)MeasuredString.Width, Common.AScanGridRect.Bottom + 5 + fontToUse.Height + fontToUse.Height, ColourText);
                    break;
                default:
                    // In the default time mode the left labels are the trigger delay in us and the
                    // start distance, and the right labels are the buffer end time and end
                    // distance.
                    TempAxisDecimal = (decimal)UT.UT.delayTimePeriod;
                    TempAxisDecimal = Utilities.DisplayMesurment((decimal)TempAxisDecimal, true, false);
                    fontGrid.DrawText(null, TempAxisDecimal.ToString() + " us", Common.AScanGridRect.Left, Common.AScanGridRect.Bottom + 5 + fontToUse.Height, ColourText);
                    TempAxisDecimal = (decimal)UT.UT.bufferDistanceStart;
                    TempAxisDecimal = Utilities.DisplayMesurment((decimal)TempAxisDecimal, true, false);
                    fontGrid.DrawText(null, TempAxisDecimal.ToString() + " " + Common.MeasurmentCurrentString, Common.AScanGridRect.Left, Common.AScanGridRect.Bottom + 5 + fontToUse.Height + fontToUse.Height, ColourText);

                    TempAxisDecimal = (decimal)UT.UT.bufferTimePeriod;
                    TempAxisDecimal = Utilities.DisplayMesurment((decimal)TempAxisDecimal, true, false);
                    TempAxisText = TempAxisDecimal.ToString() + " us";
                    MeasuredString = CommonDirectX.MeasureString(TempAxisText + "A", fontToUse);
                    fontGrid.DrawText(null, TempAxisText, Common.AScanGridRect.Right - (int)MeasuredString.Width, Common.AScanGridRect.Bottom + 5 + fontToUse.Height, ColourText);
                    TempAxisDecimal = (decimal)UT.UT.bufferDistanceEnd;
                    TempAxisDecimal = Utilities.DisplayMesurment((decimal)TempAxisDecimal, true, false);
                    TempAxisText = TempAxisDecimal.ToString() + " " + Common.MeasurmentCurrentString;
                    MeasuredString = CommonDirectX.MeasureString(TempAxisText + "A", fontToUse);
                    fontGrid.DrawText(null, TempAxisText, Common.AScanGridRect.Right - (int)MeasuredString.Width, Common.AScanGridRect.Bottom + 5 + fontToUse.Height + fontToUse.Height, ColourText);
                    break;
            }
            fontGrid.Dispose();
        }
        #endregion

        /// <summary>
        /// Draw the gate lines at the max position
        /// </summary>
        public void DrawMaxPositions(ref int[][] data)
        {
            // Draws a vertical line at each qualifying gate's last recorded max position, in the
            // gate's colour, from the grid top to GateAverage pixels above the grid bottom. A gate
            // qualifies when it is in use and is either gate 0 or has a non-zero measurement. Any
            // exception is shown in a message box.
            try
            {
            if (data == null)
                return;

            countSignal = 0;
            try
            {
                BufferSize = data.Length;
                if (BufferSize == 0) return;
            }
            catch (Exception ex)
            {
                BufferSize = 1;
            }
            if (BufferSize != BufferSizeCurrent || signalDataMax == null)
                signalDataMax = new Vector2[(2)];

            countSignal = 0;

            col_loop_MaxPos = data.Length-1;
            // The outer array is reversed in place so gates are visited from last to first,
            // letting lower-numbered gates draw on top. col_loop_MaxPos counts down from the last
            // index so it still names the right gate, and the second Reverse restores the caller's
            // order.
            Array.Reverse(data);
            foreach(var datumSet in data)
            {
                countSignal = 0;
                // we need to get the last datum from each gate index based on the gate type
                if (datumSet != null)
                {
                    // Entries beyond the end of the gate list are skipped.
                    if (col_loop_MaxPos < Common.GateList.Length)
                    {
                        if (

                        (Common.GateList[col_loop_MaxPos].UseGate && Common.GateList[col_loop_MaxPos].CurrentMeasurment!=0)
                        ||
                        (Common.GateList[col_loop_MaxPos].UseGate && col_loop_MaxPos==0)
                        )
                        {
                            if (datumSet.Length != 0)
                            {
                                if (Common.GateList[col_loop_MaxPos].GateType == GateType.Flank)
                                {
                                    for (int datumPosition = 0; datumPosition < datumSet.Length; datumPosition--)
                                    {
                                        if (datumPosition < 0)
                                            break;
                                        try
                                        {
                                            datumLastOnly = datumSet[datumPosition];
                                            if (datumLastOnly > 0)
                                                break;
                                        }
                                        catch(Exception Ex)
                                        {
                                            MessageBox.Show("datumSet.Length " + datumSet.Length.ToString()+ " datumPosition " + datumPosition.ToString());

                                        }
                                    }
                                }
                                // For gate type 0 and Amplitude gates the set is scanned backwards
                                // for its last positive index.
                                if ((int)Common.GateList[col_loop_MaxPos].GateType == 0 || Common.GateList[col_loop_MaxPos].GateType == GateType.Amplitude)
                                {
                                    for (int datumPosition = datumSet.Length - 1; datumPosition >= 0; datumPosition--)
                                    {
                                        if (datumPosition < 0)
                                            break;
                                        datumLastOnly = datumSet[datumPosition];
                                        if (datumLastOnly > 0)
                                            break;
                                    }
                                }
                            }
                            //-------------
                            if (countSignal < datumSet.Length && datumLastOnly > 0)
                            {
                                // Positions are buffer indices, converted to screen X with the
                                // same scale as the trace.
                                signalDataMax[0].X = CalcXPositionToOnScreenFromBuffer(datumLastOnly);
                                signalDataMax[0].Y = Common.AScanGridRect.Y;
                                signalDataMax[1].X = signalDataMax[0].X;
                                signalDataMax[1].Y = Common.AScanGridRect.Y + Common.AScanGridRect.Height - GateAverage;
                                CommonDirectX.DrawLine(ref d3dDevice, ref signalDataMax, ref Common.GateList[col_loop_MaxPos].Colour, 1, DirectXCommon.LineType.Solid);
                                countSignal++;
                            }
                        }
                    }
                }
                col_loop_MaxPos--;
            }
            Array.Reverse(data);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.ToString());
            }
        }

        /// <summary>
        /// Draws one gate's dynamic peak selection threshold and returns it in sample units, or 0
        /// when there is no max-position data or anything throws. The peak is the largest A-scan
        /// sample found at that gate's recorded max positions; indices beyond the buffer are
        /// ignored.
        /// </summary>
        public int DrawDynamicPeakSelectionPositions(ref byte[] AScanBuffer,ref int[][] MaxPositionArray, int GateIndex)
        {
            try
            {
                if (MaxPositionArray == null)
                    return 0;

                if (MaxPositionArray.Length == 0)
                    return 0;

                countSignal = 0;
                try
                {
                    BufferSize = MaxPositionArray.Length;
                    if (BufferSize == 0) return 0;
                }
                catch (Exception ex)
                {
                    BufferSize = 1;
                }
                if (BufferSize != BufferSizeCurrent || signalDataPeak == null || signalDataPeak.Length != BufferSize)
                    signalDataPeak = new Vector2[(2)];

                countSignal = 0;

                if(GateIndex < MaxPositionArray.Length)
                {
                    ValuesInBuffer = MaxPositionArray[GateIndex];
                    MaxValue = 0;
                    if (ValuesInBuffer != null)
                    {
                        foreach (var Value in ValuesInBuffer)
                        {
                            //Need to avoid going out of bounds here!
                            if (Value < AScanBuffer.Length)
                                if (AScanBuffer[Value] > MaxValue)
                                    MaxValue = AScanBuffer[Value];
                        }
                    }

                }

                    minimumPeakThreshold = MaxValue;
                    // The threshold lies the gate's DynamicPeakSelection percent below the peak,
                    // so a peak of 200 at 25 % gives 200 - 50 = 150.
                    minimumPeakThreshold = minimumPeakThreshold - (int)((MaxValue) * (Common.GateList[GateIndex].DynamicPeakSelection / 100f));
                    signalDataPeak[0].X = Common.AScanGridRect.X;
                    // Converted with the DPS scale; the line and captions are drawn only when that
                    // Y falls inside the grid.
                    signalDataPeak[0].Y = CalcYPositionToOnScreenFromBuffer_FromBottom_For_DPS(minimumPeakThreshold);
                    signalDataPeak[1].X = Common.AScanGridRect.X + Common.AScanGridRect.Width;
                    signalDataPeak[1].Y = CalcYPositionToOnScreenFromBuffer_FromBottom_For_DPS(minimumPeakThreshold);

                    if (signalDataPeak[1].Y > Common.AScanGridRect.Y && signalDataPeak[1].Y <= Common.AScanGridRect.Y + Common.AScanGridRect.Height +1)
                    {
                        // The small font is kept in a field and rebuilt only when missing or
                        // disposed.
                        if (fontSmall == null)
                            fontSmall = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUseSmall);

                        if (fontSmall.Disposed)
                            fontSmall = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUseSmall);

                        CommonDirectX.DrawLine(ref d3dDevice, ref signalDataPeak, ref Common.GateList[GateIndex].Colour, 1, DirectXCommon.LineType.Dashed_Type2_Alternative3);
                        // The captions go at the control's left edge, one on each side of the
                        // line: the marker text above and the percentage below.
                        fontSmall.DrawText(null, "DPS >", 1, (int)signalDataPeak[1].Y - fontToUseSmall.Height / 2, Common.GateList[GateIndex].Colour);
                        fontSmall.DrawText(null, Common.GateList[GateIndex].DynamicPeakSelection.ToString() + "%", 1, (int)signalDataPeak[1].Y + fontToUseSmall.Height / 2, Common.GateList[GateIndex].Colour);
                    }

                    // Clearing the array makes the next call allocate a fresh two-point segment.
                    signalDataPeak = null;
                    return minimumPeakThreshold;
                
            }
            catch (Exception Ex)
            {
            }
            return 0;
        }

        /// <summary>
        /// Draw the signal as a fill
        /// </summary>
        /// <param name="data"></param>
        public void DrawSignal_Fill(ref byte[] data, Color SignalColour)
        {
            // Draws the trace as a fill. Each sample becomes a pair of vertices: the sample's
            // point and a point one pixel to its right on the grid bottom, so the strip zig-zags
            // between signal and baseline. The array holds twice the sample count, so 500 samples
            // give 1000 vertices.
            try
            {
                countSignal = 0;
                try
                {
                    BufferSize = data.Length * 2;
                    if (BufferSize == 0)
                    {
                        BufferSize = 1;
                    }
                }
                catch (Exception ex)
                {
                    BufferSize = 1;
                }
                if (BufferSize != BufferSizeCurrent || signalDataFill == null || signalDataFill.Length != BufferSize)
                {
                    signalDataFill = new Vector2[(BufferSize)];
                    BufferSizeCurrent = BufferSize;
                }

                countSignal = 0;
                // Vertical scale is 255 over the stretch multiplier. At stretch 2 a sample of
                // 127.5 reaches the top, and larger samples are clamped to one pixel inside it.
                double dataScaleMultiplier = 255 / Common.AScan_Strech_Multiplier;
                foreach (byte data_loop in data)
                {
                    if (countSignal < BufferSize)
                    {
                        //Position between 0 and 1
                        //Calculate the position on screen and map to a vector2
                        signalDataFill[countSignal].X = (int)((float)(countSignal) / BufferSize * Common.AScanGridRect.Width) + Common.AScanGridRect.X;
                        //Map from 0 -> 255 (asumes) to the vertical part of the screen - empoys same resolution as the signal grid
                        signalDataFill[countSignal].Y = (int)(((float)(dataScaleMultiplier - data_loop) / dataScaleMultiplier) * Common.AScanGridRect.Height) + Common.AScanGridRect.Y;
                        if (signalDataFill[countSignal].Y < Common.AScanGridRect.Y)
                            signalDataFill[countSignal].Y = Common.AScanGridRect.Y + 1;

                        if (signalDataFill[countSignal].Y > Common.AScanGridRect.Bottom)
                            signalDataFill[countSignal].Y = Common.AScanGridRect.Height + Common.AScanGridRect.Y - 1;

                        //We multiply * 2 so we need to insert the next pair 
                        countSignal++;
                        signalDataFill[countSignal].X = signalDataFill[countSignal - 1].X + 1;
                        signalDataFill[countSignal].Y = Common.AScanGridRect.Bottom;
                        countSignal++;
                    }
                }

                if (Common.AScanGridRect.Width > 0)
                {
                    // With more samples than grid pixels the fill is drawn 1 pixel wide, otherwise
                    // 2.
                    if ((BufferSize / 2) > Common.AScanGridRect.Width)
                        LineWidthForFill = 1;
                    else
                        LineWidthForFill = 2;
                }

                CommonDirectX.DrawLine(ref d3dDevice, ref signalDataFill, ref SignalColour, LineWidthForFill, DirectXCommon.LineType.Solid);
            }
            catch (Exception Ex)
            {

            }
        }

        /// <summary>
        /// Draw the UT signal from the given data buffer
        /// </summary>
        /// <param name="data"></param>
        public void DrawSignal(ref byte[] data, Color SignalColour)
        {
            // Draws the trace as one connected line strip with one vertex per sample; arrays of
            // fewer than two samples draw nothing. The static signalData array is reused and only
            // reallocated when the sample count changes.
            if (data == null)
                return;
            if (data.Length <= 1) return;
            countSignal = 0;
            try
            {
                BufferSize = data.Length;
                if (BufferSize == 0)
                {
                    BufferSize = 1;
                }
            }
            catch (Exception ex)
            {
                BufferSize = 1;
            }
            if (BufferSize != BufferSizeCurrent || signalData == null || signalData.Length != BufferSize)
            {
                signalData = new Vector2[(BufferSize)];
                BufferSizeCurrent = BufferSize;
            }

            countSignal = 0;
            // At stretch 2 the scale is 128, so a sample of 64 lands halfway down the grid, and
            // anything over 128 would rise above the top and is clamped to one pixel inside it. At
            // stretch 1 the scale is 256, so 128 lands halfway.
            double dataScaleMultiplier = 256 / Common.AScan_Strech_Multiplier;
            foreach (byte data_loop in data)
            {
                if (countSignal < data.Length)
                {
                    //Position between 0 and 1
                    //Calculate the position on screen and map to a vector2
                    signalData[countSignal].X = (int)((float)(countSignal) / (float)BufferSize * Common.AScanGridRect.Width) + Common.AScanGridRect.X;
                    //Map from 0 -> 255 (asumes) to the vertical part of the screen - employs same resolution as the signal grid
                    signalData[countSignal].Y = (int)(((float)(dataScaleMultiplier - data_loop) / dataScaleMultiplier) * Common.AScanGridRect.Height) + Common.AScanGridRect.Y;
                    if (signalData[countSignal].Y < Common.AScanGridRect.Y)
                        signalData[countSignal].Y = Common.AScanGridRect.Y + 1;

                    if (signalData[countSignal].Y > Common.AScanGridRect.Bottom)
                        signalData[countSignal].Y = Common.AScanGridRect.Height + Common.AScanGridRect.Y -1;
                
                    //Just draw one line per object
                    countSignal++;
                }
            }

            CommonDirectX.DrawLine(ref d3dDevice, ref signalData, ref SignalColour, Common.signalLineWidth, DirectXCommon.LineType.Solid);
        }

        /// <summary>
        /// Draws a peak-style gate: a solid horizontal bar at the gate's level from start to end,
        /// with a 10-pixel vertical tick at each end. Both ends use the first coordinate's level,
        /// and X is clamped to the grid's right edge.
        /// </summary>
        public void DrawPeakGate(CommonEnums.Gate tempGateLines, Color GateColour, int Offset, int lineThickness)
        {
            lineVectors[0].X = CalcXPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].X) + Offset;
            lineVectors[0].Y = CalcYPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].Y) + Offset;
            lineVectors[1].X = CalcXPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[1].X) + Offset;
            lineVectors[1].Y = CalcYPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].Y) + Offset;

            if (lineVectors[0].X > Common.AScanGridRect.Right)
                lineVectors[0].X = Common.AScanGridRect.Right;

            if (lineVectors[1].X > Common.AScanGridRect.Right)
                lineVectors[1].X = Common.AScanGridRect.Right;

            TempLineVector = lineVectors[1].X;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);
            // Shifting Y by 5 either way and collapsing X turns the segment into the tick at the
            // start; the next pair of assignments moves it to the end.
            lineVectors[0].Y = lineVectors[0].Y - 5;
            lineVectors[1].Y = lineVectors[1].Y + 5;
            lineVectors[1].X = lineVectors[0].X;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);
            lineVectors[1].X = TempLineVector;
            lineVectors[0].X = TempLineVector;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);
        }

        /// <summary>
        /// Draws a flank gate as a dashed bar with a start tick. A fixed-level flank gate gets an
        /// X-shaped cross at its end. A floating one gets a vertical double arrow there, 7 pixels
        /// above and below the gate level.
        /// </summary>
        public void DrawFlankGate(CommonEnums.Gate tempGateLines, Color GateColour, int Offset, int lineThickness)
        {
            lineVectors[0].X = CalcXPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].X) + Offset;
            lineVectors[0].Y = CalcYPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].Y) + Offset;
            lineVectors[1].X = CalcXPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[1].X) + Offset;
            lineVectors[1].Y = CalcYPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].Y) + Offset;

            // The start point is saved before the tick code shifts its Y, so the arrow below is
            // centred on the gate level.
            Microsoft.DirectX.Vector2 Corner = lineVectors[0];

            if (lineVectors[0].X > Common.AScanGridRect.Right)
                lineVectors[0].X = Common.AScanGridRect.Right;

            if (lineVectors[1].X > Common.AScanGridRect.Right)
                lineVectors[1].X = Common.AScanGridRect.Right;

            TempLineVector = lineVectors[1].X;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Dashed);
            if (tempGateLines.Flank_FloatingGateOn == false)
            {
                lineVectors[0].Y = lineVectors[0].Y - 5;
                lineVectors[1].Y = lineVectors[1].Y + 5;
                lineVectors[1].X = lineVectors[0].X;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);    //Pointy END                

                // Line cross-hairs -- Starts at the middle of the gate and is left aligned which is why we have TempLineVector - 5
                lineVectors[1].X = TempLineVector + 5;
                lineVectors[0].X = TempLineVector - 5;
                // With Y still at the level minus and plus 5 from the tick, these two segments
                // form the diagonal cross around the end point.
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);

                lineVectors[1].X = TempLineVector - 5;
                lineVectors[0].X = TempLineVector + 5;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);

            }
            else
            {

                //Draw a floating pointy thingy
                lineVectors[0].Y = lineVectors[0].Y - 5;
                lineVectors[1].Y = lineVectors[1].Y + 5;
                lineVectors[1].X = lineVectors[0].X;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);    //Pointy END                


                // A vertical shaft 14 pixels tall on the end point, followed by two heads, each a
                // pair of 5-pixel slants meeting at one tip of the shaft.
                lineVectors[0].X = TempLineVector;
                lineVectors[0].Y = Corner.Y + 7;
                lineVectors[1].X = TempLineVector;
                lineVectors[1].Y = Corner.Y - 7;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);


                lineVectors[0].X = TempLineVector;
                lineVectors[0].Y = Corner.Y - 7;
                lineVectors[1].X = TempLineVector - 5;
                lineVectors[1].Y = Corner.Y - 2;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);

                lineVectors[0].X = TempLineVector;
                lineVectors[0].Y = Corner.Y - 7;
                lineVectors[1].X = TempLineVector + 5;
                lineVectors[1].Y = Corner.Y - 2;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);

                lineVectors[0].X = TempLineVector;
                lineVectors[0].Y =  Corner.Y + 7;
                lineVectors[1].X = TempLineVector - 5;
                lineVectors[1].Y = Corner.Y + 2;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);

                lineVectors[0].X = TempLineVector;
                lineVectors[0].Y =  Corner.Y + 7;
                lineVectors[1].X = TempLineVector + 5;
                lineVectors[1].Y = Corner.Y + 2;
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);

            }
        }

        /// <summary>
        /// Marks a fixed gate with only a plus sign at its end point, 10 pixels across and 10 tall;
        /// no bar is drawn between start and end.
        /// </summary>
        public void DrawFixedGate(CommonEnums.Gate tempGateLines, Color GateColour, int Offset, int lineThickness)
        {
            lineVectors[0].X = CalcXPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].X) + Offset;
            lineVectors[0].Y = CalcYPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].Y) + Offset;
            lineVectors[1].X = CalcXPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[1].X) + Offset;
            lineVectors[1].Y = CalcYPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].Y) + Offset;

            if (lineVectors[0].X > Common.AScanGridRect.Right)
                lineVectors[0].X = Common.AScanGridRect.Right;

            if (lineVectors[1].X > Common.AScanGridRect.Right)
                lineVectors[1].X = Common.AScanGridRect.Right;

            TempLineVector = lineVectors[1].X;
            //Draw the line with some cross-hairs
            lineVectors[1].X = TempLineVector + 5;
            lineVectors[0].X = TempLineVector - 5;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);
            lineVectors[1].X = TempLineVector;
            lineVectors[0].X = TempLineVector;
            lineVectors[0].Y = lineVectors[0].Y - 5;
            lineVectors[1].Y = lineVectors[0].Y + 10;
            lineVectors[1].X = TempLineVector;
            lineVectors[0].X = TempLineVector;
            CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref GateColour, lineThickness, DirectXCommon.LineType.Solid);
        }

        /// <summary>
        /// This function will draw the Gate itself - on the screen with the correct world to unit conversion no issue with a multiplier for magnification
        /// </summary>
        /// <param name="maxData">Max position array</param>
        public void DrawGateLines(ref int[][] maxData, ref byte[] data)
        {
            // Draws every gate in use from a deep copy of Common.GateList, last index first, so
            // gate 0 ends up on top. Reversed start and end are swapped on the copy, keeping the
            // shared list as the user set it. Peak and Amplitude gates share the peak marker and
            // may add the DPS line, and names are drawn last so they sit above the markers.
            Microsoft.DirectX.Direct3D.Font fontNormal = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUse);

            //Set the Delay
            Common.GateDelayOffset = CommonDevices.UTDevice.setTriggerDelay;
            // The device trigger delay is copied into Common.GateDelayOffset and scaled to pixels
            // in the public delayOnScreen field.
            delayOnScreen = CalcXToBufferUnits((float)Common.GateDelayOffset);
            if (Common.GateList != null)
            {
                //We want to draw Gate 3 before Gate 1 and Gate 2 = this is so we can see better
                //Lets clone our gate lists
                CommonEnums.Gate[] tempGates = DeepClone(Common.GateList);

                //Now draw the lines stacking the to draw first under the top
                for (GateLoop = tempGates.Length - 1; GateLoop >= 0; GateLoop--)
                    if (tempGates[GateLoop].UseGate)
                    {
                        tempGateLines = tempGates[GateLoop];
                        //----------------------------------------------------------------
                        //Check that the range is still valid
                        //-----------------------------------
                        if (tempGateLines.GateCoordinates[0].X > tempGateLines.GateCoordinates[1].X)
                        {
                            // Swap so the markers always run left to right; only the copy is
                            // changed.
                            var tempStartX = tempGateLines.GateCoordinates[0].X;
                            tempGateLines.GateCoordinates[0].X = tempGateLines.GateCoordinates[1].X;
                            tempGateLines.GateCoordinates[1].X = tempStartX;
                        }
                        else
                        {
                            tempGateLines.GateCoordinates[0].X = tempGateLines.GateCoordinates[0].X;
                            tempGateLines.GateCoordinates[1].X = tempGateLines.GateCoordinates[1].X;
                        }
                        switch (tempGateLines.GateType)
                        {
                            case GateType.Peak:
                                // A selected gate uses its own SelectedGateThickness; others use
                                // GateLineThickness.
                                if (tempGateLines.Selected)
                                    DrawPeakGate(tempGateLines, tempGateLines.Colour, 0, tempGateLines.SelectedGateThickness);
                                else
                                    DrawPeakGate(tempGateLines, tempGateLines.Colour, 0, GateLineThickness);
                                if (Common.ShowDynamicPeakSelectionOnAScan)
                                    DrawDynamicPeakSelectionPositions(ref data, ref maxData, GateLoop); //We dont want to put this loop inside the DPS because the indicator is drawn with just repaint on theshold

                                break;
                            case GateType.Amplitude:
                                if (tempGateLines.Selected)
                                    DrawPeakGate(tempGateLines, tempGateLines.Colour, 0, tempGateLines.SelectedGateThickness);
                                else
                                    DrawPeakGate(tempGateLines, tempGateLines.Colour, 0, GateLineThickness);
                                if (Common.ShowDynamicPeakSelectionOnAScan)
                                    DrawDynamicPeakSelectionPositions(ref data, ref maxData, GateLoop); //We dont want to put this loop inside the DPS because the indicator is drawn with just repaint on theshold
                                break;
                            case GateType.Fixed:
                                if (tempGateLines.Selected)
                                    DrawFixedGate(tempGateLines, tempGateLines.Colour, 0, tempGateLines.SelectedGateThickness);
                                else
                                    DrawFixedGate(tempGateLines, tempGateLines.Colour, 0, GateLineThickness);
                                break;
                            case GateType.Flank:
                                if (tempGateLines.Selected)
                                    DrawFlankGate(tempGateLines, tempGateLines.Colour, 0, tempGateLines.SelectedGateThickness);
                                else
                                    DrawFlankGate(tempGateLines, tempGateLines.Colour, 0, GateLineThickness);
                                break;
                        }
                        //Print the gate name // Very last thing to simulate on-top
                        if (Common.DrawGateNames == true)
                            fontNormal.DrawText(null, tempGates[GateLoop].Name, CalcXPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].X) + 4, CalcYPositionToOnScreenFromBuffer(tempGateLines.GateCoordinates[0].Y) - fontToUse.Height - 2, tempGates[GateLoop].Colour);
                    }
                tempGates = null; //Dealocate the tempgates memory
            }
            fontNormal.Dispose();
        }

        /// <summary>
        /// This function is called when the user is using the mouse to drag a gate
        /// and needs visual that they set the gate range to their clicks
        /// and releases
        /// 
        /// This function calculates the gate positions needed and calls the
        /// gateDrag function
        /// </summary>
        /// <param name="MousePos"></param>
        public void SetGateLine(Common.MouseArguments[] MousePos)
        {
            //start making the gate position array for pending gate
            if (MousePos[0].X > MousePos[1].X)
            {
                // Turns two mouse points into the current gate's coordinates. X values are ordered
                // left to right, both ends take the first point's Y so the gate is level, and
                // CalculateGate converts them to buffer units. The gate's width and peak offset
                // are then updated. Exceptions here are swallowed, and the floating percentage is
                // recomputed either way.
                GatePositionTemp[0].X = MousePos[1].X;
                GatePositionTemp[1].X = MousePos[0].X;
            }
            else
            {
                GatePositionTemp[0].X = MousePos[0].X;
                GatePositionTemp[1].X = MousePos[1].X;
            }
            GatePositionTemp[0].Y = MousePos[0].Y;
            GatePositionTemp[1].Y = MousePos[0].Y;

            //Set the Delay
            Common.GateDelayOffset = CommonDevices.UTDevice.setTriggerDelay;

            //We need to convert their GatePositionTemp into a value within our b-scan range
            //Finish making the gate position array
            try
            {
                // vecTmp now refers to the shared gatePosition array, so its values must be used
                // before CalculateGate runs again.
                vecTmp = CalculateGate(GatePositionTemp);
                if (Common.CurrentGate < Common.GateList.Length)
                {
                    // A negative current gate index is reset to 0 before writing.
                    if (Common.CurrentGate < 0)
                        Common.CurrentGate = 0;
                    Common.GateList[Common.CurrentGate].GateCoordinates[0].X = vecTmp[0].X;
                    Common.GateList[Common.CurrentGate].GateCoordinates[0].Y = vecTmp[0].Y;
                    Common.GateList[Common.CurrentGate].GateCoordinates[1].X = vecTmp[1].X;
                    Common.GateList[Common.CurrentGate].GateCoordinates[1].Y = vecTmp[1].Y;
                    // Width in buffer units; a start of 100 and an end of 250 give 150.
                    Common.GateList[Common.CurrentGate].Width = (int)(vecTmp[1].X - vecTmp[0].X);
                }



                // OffsetForPeak is the reference gate's current on-screen index minus this gate's
                // start, so a reference at 300 and a start at 250 give 50.
                Common.GateList[Common.CurrentGate].OffsetForPeak = Common.GateList[Common.GateList[Common.CurrentGate].IndexofGateToMeasureFrom].CurrentIndexPositionOnAScanScreen - Common.GateList[Common.CurrentGate].GateCoordinates[0].X;
            }
            catch (Exception ex)
            {
            }
            Set_FloatingPercentageHeight();
        }

        //We now note the floating percentage height of the flank gate extremely important.
        public void Set_FloatingPercentageHeight()
        {
            // Records where the current gate's level sits relative to the peak inside it, as a
            // percentage. The level is 255 minus its Y, halved, then divided by the sample at the
            // index checkGateAmplitudeOnly returns. With Y 155 the level is 50; against a peak of
            // 200 the stored value is (1 - 50/200) * 100 = 75, clamped to 0 through 100. A zero
            // peak leaves the stored value unchanged.
            TALTEREX.Gates Gates = new TALTEREX.Gates();
            int temp = Gates.checkGateAmplitudeOnly(ref AnalyseData.outputBuffer, ref Common.GateList[Common.CurrentGate], Common.CurrentGate, false);
            int TempValue = AnalyseData.outputBuffer[temp];
            float ConvertedHeight = 255 - Common.GateList[Common.CurrentGate].GateCoordinates[0].Y;
            ConvertedHeight = ConvertedHeight / 2;
            if (TempValue != 0)
            {
                Common.GateList[Common.CurrentGate].Flank_Floating_Init_Percent_Height = 1 - (ConvertedHeight / TempValue);
                if (Common.GateList[Common.CurrentGate].Flank_Floating_Init_Percent_Height > 1)
                    Common.GateList[Common.CurrentGate].Flank_Floating_Init_Percent_Height = 1;
                if (Common.GateList[Common.CurrentGate].Flank_Floating_Init_Percent_Height < 0)
                    Common.GateList[Common.CurrentGate].Flank_Floating_Init_Percent_Height = 0;
                Common.GateList[Common.CurrentGate].Flank_Floating_Init_Percent_Height *= 100;
            }
        }
        #endregion

        /// <summary>
        /// Takes the raw x and y values from the start position
        /// of the gate and make vector2 objects with the
        /// values, to indicate the gate's width and height
        /// 
        /// This also
        /// calculates the percentage of the width and height
        /// of the screen in relation to grid, to use to the
        /// Data analysis
        /// 
        /// we have to convert to the same resolution as the DrawingArea
        /// </summary>
        /// <param name="gate"></param>
        /// <returns></returns>
        public Microsoft.DirectX.Vector2[] CalculateGate(Microsoft.DirectX.Vector2[] gate)
        {
            // Converts both endpoints from screen to buffer units in place in gatePosition and
            // returns that shared array.
            gatePosition[0].X = CalcXPositionInBuffer(gate[0].X);
            gatePosition[0].Y = CalcYPositionInBuffer(gate[0].Y);
            gatePosition[1].X = CalcXPositionInBuffer(gate[1].X);
            gatePosition[1].Y = CalcYPositionInBuffer(gate[1].Y);
            return gatePosition;
        }

        /// <summary>
        /// Conversion functions given buffer position to On Screen position and vice versa
        /// </summary>

        //Time in us to buffer
        private int CalcXToBufferUnits(float X)
        {
            // Scales a length by grid width over display resolution with no offset, so the result
            // is in pixels; with 616 pixels and a resolution of 1000, 50 gives 30.
            return (int)((float)X * ((float)Common.AScanGridRect.Width / (float)UT.UT.Resolution_Display));
        }

        private int CalcXPositionInBuffer(float X)
        {
            // Screen X to buffer index, the inverse of CalcXPositionToOnScreenFromBuffer. X 348 on
            // a grid starting at 40, 616 wide, with resolution 1000 gives 308 * 1000 / 616 = 500.
            return (int)((float)((X - Common.AScanGridRect.Left)) * ((float)UT.UT.Resolution_Display / (float)Common.AScanGridRect.Width));
        }

        private int CalcYPositionInBuffer(float Y)
        {
            // Screen Y to gate level, counted down from the grid top over 128 times
            // AscanHeightScale; with height 524 and a scale of 2, halfway down gives 128.
            return (int)((float)((Y - Common.AScanGridRect.Top)) * ((float)(128 * AnalyseData.AscanHeightScale) / (float)Common.AScanGridRect.Height));
        }

        public int CalcXPositionToOnScreenFromBuffer(float X)
        {
            // Buffer index to screen X, truncated to whole pixels; 500 maps back to 348.
            return (int)((Common.AScanGridRect.Left) + (float)X * ((float)Common.AScanGridRect.Width / (float)UT.UT.Resolution_Display));
        }

        public int CalcYPositionToOnScreenFromBuffer(float Y)
        {
            // Gate level to screen Y, depending on the stretch multiplier. At 2, or any value
            // other than 1, the level becomes a whole percentage of 127.5 times AscanHeightScale
            // measured down from the top. With a scale of 2, level 127.5 is 50 % and lands one
            // pixel below mid-grid, while level 0 is 100 % and lands one pixel below the top. At
            // 1, level 128 with scale 2 sits a quarter of the height above the bottom.
            double TempFSH = 0;
            switch ((int)Common.AScan_Strech_Multiplier)
            {
                case 1:
                    return (int)(Common.AScanGridRect.Bottom - (Common.AScanGridRect.Height - (float)Y * Common.AScanGridRect.Height / (float)(128 * AnalyseData.AscanHeightScale)) / 2);
                case 2:
                    TempFSH = (((AnalyseData.AscanHeightScale) * (127.5) - Y) / (AnalyseData.AscanHeightScale * 127.5)) * 100;
                    return (int)(Common.AScanGridRect.Y + Common.AScanGridRect.Height + 1 - Common.AScanGridRect.Height * ((int)TempFSH / 100f));
                default:
                    TempFSH = (((AnalyseData.AscanHeightScale) * (127.5) - Y) / (AnalyseData.AscanHeightScale * 127.5)) * 100;
                    return (int)(Common.AScanGridRect.Y + Common.AScanGridRect.Height + 1 - Common.AScanGridRect.Height * ((int)TempFSH/100f));
            }
        }

        public int CalcYPositionToOnScreenFromBuffer_FromBottom(float Y)
        {
            // Sample value to screen Y measured up from the grid bottom. At stretch 2 a value of
            // 128 times AscanHeightScale reaches the top; at stretch 1 the value is doubled first,
            // so half that reaches it.
            switch ((int)Common.AScan_Strech_Multiplier)
            {
                case 1:
                    return (int)(Common.AScanGridRect.Bottom - (float)Y * 2 * Common.AScanGridRect.Height / (float)(128 * AnalyseData.AscanHeightScale)); 
                case 2:
                    return (int)(Common.AScanGridRect.Bottom - (float)Y * Common.AScanGridRect.Height / (float)(128 * AnalyseData.AscanHeightScale));
                default:
                    return (int)(Common.AScanGridRect.Bottom - (float)Y * Common.AScanGridRect.Height / (float)(128 * AnalyseData.AscanHeightScale));
            }
        }

        public int CalcYPositionToOnScreenFromBuffer_FromBottom_For_DPS(float Y)
        {
                    // Uses 64 times AscanHeightScale as full height, matching the threshold from
                    // DrawDynamicPeakSelectionPositions. With a scale of 4 and 524 pixels,
                    // threshold 150 lands 150 * 524 / 256, about 307 pixels above the bottom.
                    return (int)(Common.AScanGridRect.Bottom - (float)Y * Common.AScanGridRect.Height / (float)(64 * AnalyseData.AscanHeightScale));
        }
        
        /// <summary>
        /// Calculate the gate position, give the xPos to calculate off and the magnifacation multiplier
        /// </summary>
        /// <param name="X"></param>
        /// <param name="xGridUnit"></param>
        /// <returns></returns>
        public double CalculateGatePosition(int xPos, double xGridUnit)
        {
            // Screen X to units from the grid's left edge; X 163 at 12.32 pixels per mm gives (163
            // - 40) / 12.32, about 9.98 mm. A zero unit size yields infinity or NaN in double
            // arithmetic rather than an exception.
            return (((double)xPos - (double)Common.AScanGridRect.Left) / (double)xGridUnit);
        }

        public void DrawOverlayText(ref Device d3dDevice, int X, int Y)
        {
           
            // Prints the position under X in the current grid units on a bordered background box
            // whose top is one font height above Y. The Direct3D font is cached in a field and
            // rebuilt only when missing or disposed. Time mode uses the whole buffer time as its
            // span, and grid types without a case reuse the previous gateString.
            if (font == null)
                font = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUse);
            if (font.Disposed)
                font = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUse);

            switch (Common.gridType)
            {
                case Common.GridType.Time:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferTimePeriod;
                    gateString = CalculateGatePosition(X, xGridUnit).ToString() + " us";
                    break;
                case Common.GridType.Distance:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    gateString = CalculateGatePosition(X, xGridUnit).ToString() + " mm";
                    break;
                case Common.GridType.FixedDistance:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    gateString = CalculateGatePosition(X, xGridUnit).ToString() + " mm";
                    break;
            }
            stringSize = CommonDirectX.MeasureString("AA" + gateString, fontToUse);
            stringUnderlay.X = X;
            stringUnderlay.Y = Y - fontToUse.Height;
            stringUnderlay.Width = (int)stringSize.Width;
            stringUnderlay.Height = (int)stringSize.Height;
            CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, stringUnderlay, colorBackground);
            CommonDirectX.DrawRectangle(ref d3dDevice, stringUnderlay, Common.colourSignalGrid, 1, DirectXCommon.LineType.Solid);
            font.DrawText(null, " " + gateString, X, Y - fontToUse.Height, ColourText);
        }

        public void DrawOverlayText(ref Device d3dDevice, int X, int Y, int X_PrimaryGate, int Y_PrimaryGate)
        {

            // Prints the difference between X and X_PrimaryGate in grid units, so the two
            // grid-edge offsets cancel and only the pixel gap over the unit size remains.
            // GateRefTracking is handled here too, using distance.
            if (font == null)
                font = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUse);
            if (font.Disposed)
                font = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUse);

            switch (Common.gridType)
            {
                case Common.GridType.Time:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferTimePeriod;
                    gateString = (CalculateGatePosition(X, xGridUnit) - CalculateGatePosition(X_PrimaryGate, xGridUnit)).ToString();
                    gateString += " us";
                    break;
                case Common.GridType.Distance:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    gateString = (CalculateGatePosition(X, xGridUnit) - CalculateGatePosition(X_PrimaryGate, xGridUnit)).ToString();
                    gateString = gateString + " " + Common.MeasurmentCurrentString;
                    break;
                case Common.GridType.FixedDistance:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    gateString = (CalculateGatePosition(X, xGridUnit) - CalculateGatePosition(X_PrimaryGate, xGridUnit)).ToString();
                    gateString = gateString + " " + Common.MeasurmentCurrentString;
                    break;
                case Common.GridType.GateRefTracking:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    gateString = (CalculateGatePosition(X, xGridUnit) - CalculateGatePosition(X_PrimaryGate, xGridUnit)).ToString();
                    gateString = gateString + " " + Common.MeasurmentCurrentString;
                    break;
            }
            stringSize = CommonDirectX.MeasureString("AA"+gateString, fontToUse);
            stringUnderlay.X = X;
            stringUnderlay.Y = Y - fontToUse.Height;
            stringUnderlay.Width = (int)stringSize.Width;
            stringUnderlay.Height = (int)stringSize.Height;
            CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, stringUnderlay, colorBackground);
            CommonDirectX.DrawRectangle(ref d3dDevice, stringUnderlay, Common.colourSignalGrid, 1, DirectXCommon.LineType.Solid);
            font.DrawText(null, " " + gateString, X, Y - fontToUse.Height, ColourText);
        }

        public void DrawOverlayTextCurrentMeasurment(ref Device d3dDevice, int X, int Y, int X_PrimaryGate, int Y_PrimaryGate, int DrawPositionX, int DrawPositionY, bool DrawBorder)
        {
            // Formats the gap between X and X_PrimaryGate in grid units with a font built for this
            // call: time is rounded to two decimals, and distances go through DisplayMesurment
            // plus the unit string. The label is centred on DrawPositionX with its top at
            // DrawPositionY; the background box and border appear only when DrawBorder is set.
            Microsoft.DirectX.Direct3D.Font font = new Microsoft.DirectX.Direct3D.Font(d3dDevice, fontToUse);
            switch (Common.gridType)
            {
                case Common.GridType.Time:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferTimePeriod;
                    // Time, like the distance modes, subtracts the two converted positions.
                    gateString = Math.Round((decimal)(CalculateGatePosition(X, xGridUnit) - CalculateGatePosition(X_PrimaryGate, xGridUnit)), 2).ToString();
                    gateString += " us";
                    break;
                case Common.GridType.Distance:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    gateString = Utilities.DisplayMesurment(Convert.ToDecimal(CalculateGatePosition(X, xGridUnit) - CalculateGatePosition(X_PrimaryGate, xGridUnit)), true, false).ToString();
                    gateString = gateString + " " + Common.MeasurmentCurrentString;
                    break;
                case Common.GridType.FixedDistance:                    
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    gateString = Utilities.DisplayMesurment(Convert.ToDecimal(CalculateGatePosition(X, xGridUnit) - CalculateGatePosition(X_PrimaryGate, xGridUnit)), true, false).ToString();
                    gateString = gateString + " " + Common.MeasurmentCurrentString;
                    break;
                case Common.GridType.GateRefTracking:
                    xGridUnit = (float)(Common.AScanGridRect.Width) / UT.UT.bufferDistance;
                    gateString = Utilities.DisplayMesurment(Convert.ToDecimal(CalculateGatePosition(X, xGridUnit) - CalculateGatePosition(X_PrimaryGate, xGridUnit)), true, false).ToString();
                    gateString = gateString + " " + Common.MeasurmentCurrentString;
                    break;
            }
            stringSize = CommonDirectX.MeasureString("AA" + gateString, fontToUse);
            // Shifts left by half the measured width to centre the label; the extra AA in the
            // measured text makes the box wider than the printed text.
            DrawPositionX = DrawPositionX - (int)stringSize.Width/2;
            stringUnderlay.X = DrawPositionX;
            stringUnderlay.Y = DrawPositionY;
            stringUnderlay.Width = (int)stringSize.Width;
            stringUnderlay.Height = (int)stringSize.Height;
            if (DrawBorder)
            {
                CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, stringUnderlay, colorBackground);
                CommonDirectX.DrawRectangle(ref d3dDevice, stringUnderlay, Common.colourSignalGrid, 1, DirectXCommon.LineType.Solid);
            }
            font.DrawText(null, " " + gateString, DrawPositionX, DrawPositionY, ColourText);
            font.Dispose();
        }
    }
}
