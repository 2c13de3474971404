/*
 * Keeps the layout, colour, font, texture and vertex state for a Direct3D C-scan view, and in this
 * part sets up the device and shader effect, recovers a lost or unusable device, and works out
 * where the grid, the axis scales and the two B-scan strips sit inside the host control.
 * InitializeCScanDirectX must run first, because RestartDirectX, AttemptDeviceRecovery and
 * setupGraphElements all read currentControl, and the drawing code needs the device it creates.
 * Control flow is coordinated with the rest of the program through shared flags on
 * TALTEREX.Common, mainly StopResetingDirectXDuringInitialisation, DrawCscan, Currently_DrawCscan,
 * GetDataFlag and RefreshCScan. Layout values flow in one direction: from the control size,
 * zoomFactor, the margins and YCompressionFactor into GridRect, and from GridRect into the scale
 * and B-scan rectangles.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TALTEREX;
using System;
using System.Collections.Generic;
using System.Drawing;
using Font = System.Drawing.Font;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace SOLRITRA
{
    public partial class DirectXCscan
    {
        /// <summary>
        /// InitializeCScanDirectX clears this once the device and the effect have been created.
        /// </summary>
        public bool CurrentlyDrawing;
        /// <summary>
        /// TimerSwitch cycles this between 0 and 1. It starts at 1, the next call moves it to 2 and
        /// resets it to 0, and the call after that moves it back to 1.
        /// </summary>
        private int TimerSwitchLine = 1;
        private EffectHandle Technique;
        public Control currentControl;
        /// <summary>
        /// Colours are loaded from TALTEREX.Common before any device exists, so their packed uint
        /// forms are ready before the first draw.
        /// </summary>
        public DirectXCscan()
        {
            SetupColours();
        }

        /// <summary>
        /// Snapshot of GridRect that setupGraphElements takes before the 1-pixel clamp and before
        /// the YCompressionFactor division.
        /// </summary>
        public Rectangle GridRect_Original = new Rectangle(0, 0, 1, 1);

        /// <summary>
        /// These three read-only properties return the layout rectangles that setupGraphElements
        /// computes.
        /// </summary>
        public Rectangle GridAreaRectangle
        {
            get { return GridRect; }
        }

        public Rectangle YAxisAreaRectangle
        {
            get { return yAxisScaleRect; }
        }

        public Rectangle XAxisAreaRectangle
        {
            get { return xAxisScaleRect; }
        }

        /// <summary>
        /// Recomputed by setupGraphElements from the control size, zoomFactor and margins. It
        /// starts at 1x1 so that its width is non-zero before the first layout pass.
        /// </summary>
        public Rectangle GridRect = new Rectangle(0, 0, 1, 1);
        public Rectangle GridRectAt1xZoom = new Rectangle(0, 0, 1, 1);
        /// <summary>
        /// setupGraphElements copies GridRect into this before recomputing it, but only while
        /// GridRect's width is non-zero.
        /// </summary>
        public Rectangle GridRectPrevious = new Rectangle(0, 0, 1, 1);
        private Color colorTextBackground = Color.FromArgb(128, Color.White);
        private Color colorBackground = System.Drawing.Color.White;
        private Color colorBackgroundAlternative = System.Drawing.Color.LightGray;
        private Color colorLine = System.Drawing.Color.Black;
        private Color colorText = System.Drawing.Color.Black;
        private Color colourSignalGrid = System.Drawing.Color.Red;

        /// <summary>
        /// These hold the colours as Color.ToArgb values cast to uint. SetupColours and
        /// InitializeCScanDirectX fill them.
        /// </summary>
        private uint colorBackground_uint;
        private uint colorLine_uint;
        private uint colorLineBorder_uint;

        private int numberOfVerticiesPerRectangle = 4;

        public int BScanWindowScalar = 5;

        /// <summary>
        /// Backing fields for TextureWidth and TextureHeight. howManyRectangles reads textureWidth
        /// directly and does not go through the lock.
        /// </summary>
        private int textureWidth = 300;
        private int textureHeight = 300;

        /// <summary>
        /// OnChanged sets this to whichever temporary A-scan file it finds first.
        /// </summary>
        private string currentFileToUseForRainbow = "";

        public PrimitiveType currentPrimitive = PrimitiveType.TriangleFan;

        public bool DrawPositionText = true;

        private Color colourSignal = System.Drawing.Color.Black;

        private Font fontToUse = new Font("Arial", 10, System.Drawing.FontStyle.Regular);
        private Font fontToUseSmall = new Font("Arial", 8, System.Drawing.FontStyle.Regular);
        private Font fontToUseBold = new Font("Arial", 10, System.Drawing.FontStyle.Bold);
        private Font fontToUseLarge = new Font("Arial", 11, System.Drawing.FontStyle.Regular);
        private Font fontToUseScale = new Font("Arial", 9, System.Drawing.FontStyle.Regular);
        private Font localFontMouse = new Font("Arial", 10, System.Drawing.FontStyle.Regular);
        private Font localFontMouseShadow = new Font("Arial", 12, System.Drawing.FontStyle.Bold);

        /// <summary>
        /// Pixel margins kept around the grid for the scales. setupGraphElements subtracts them
        /// from the zoomed control size.
        /// </summary>
        private int SideOffset = 50;
        private int TopBottomOffset = 50;
        /// <summary>
        /// RestartDirectX copies the control's size into these fields. Until then they keep their
        /// 100x100 defaults.
        /// </summary>
        private int ControlWidth = 100;
        private int ControlHeight = 100;

        /// <summary>
        /// setupGraphElements integer-divides GridRect.Height by this value. With 2, a 1025-pixel
        /// height becomes 512. A value of 0 throws there, and the method's catch then leaves the
        /// remaining rectangles unchanged.
        /// </summary>
        public int YCompressionFactor = 1;

        /// <summary>
        /// howManyRectangles sets this count. The ZoomToFit sizing in setupGraphElements and
        /// Calculate_GridRectDimensionsZoom1x both read it.
        /// </summary>
        private int numberOfRectangles = 1;

        private object resetSurfacesLock = new object();

        private Rectangle SurfaceRectsYScale;
        private int x_loop;
        private int y_loop;
        private RectangleF SurfaceRectsBScan;
        private RectangleF SurfaceRectsBorder = new RectangleF(0, 0, 1, 1);
        private RectangleF SurfaceRectsGrid = new RectangleF(0, 0, 1, 1);
        private RectangleF SurfaceRectsGrid_INITIAL = new RectangleF(0, 0, 1, 1);
        private float DifferenceInScaleAndSurface;
        private float PrevSurfaceRectsGridHeight;
        private double HeightCorrectionFactor;
        Rectangle GridRectCorrectSize;
        private int vertexLoop;
        private Rectangle BScanMaskingRect;
        private Rectangle BScanAmplitudeMaskingRect;

        public Rectangle xAxisBScanRect;
        public Rectangle yAxisBScanRect;
        public Rectangle xAxisBScanRectMASK;
        public Rectangle yAxisBScanRectMASK;

        private Vector2[] rectangleVectors = new Vector2[4];
        private Vector2[] textureVectors = new Vector2[4];
        private Bitmap[] YBScanBitmap;
        private Bitmap XBScanBitmap;

        private object lockSetupTextures = new object();
        private int setupTextures_loop;
        private int TexLoop;
        private int BmpLoop;

        public Rectangle xAxisScaleRect = new Rectangle(0, 0, 1, 1);
        public Rectangle yAxisScaleRect = new Rectangle(0, 0, 1, 1);
        public Rectangle xAxisScaleRect_Original = new Rectangle(0, 0, 1, 1);
        public Rectangle yAxisScaleRect_Original = new Rectangle(0, 0, 1, 1);

        decimal Increment = 100.0M;
        decimal Increment_Inches = 25.4M;
        decimal Increment_Default = 100.0M;
        decimal Increment_Inches_Default = 25.4M;

        float ColourTemp;

        private int BScanPtrPosition;
        private int BScanPtrPositionY;

        private Color BScan_X_Colour;
        private float BScan_X_Colour_float;

        private int RectangleOffset;
        private SolidBrush BScanBrush = new SolidBrush(Color.White);

        private Color BScan_Y_Colour;
        private float BScan_Y_Colour_float;
        private float BScan_Y_Colour_float_Above;
        private float BScan_Y_Colour_float_Below;
        private SolidBrush BScanBrush_Y = new SolidBrush(Color.White);

        private PointF RainboxAxis_Y_pt = new PointF(0, 0);

        private unsafe uint* ptrDataBScan;
        private unsafe uint* ptrDataBScanHead;
        private int pitchBscan;
        private uint colorBackgroundBscan_uint;
        private int BScanTex_loop_x;
        private int BScanTex_loop_y;
        private SurfaceDescription s_BScan;
        private int heightCutOff;
        private int RasterPosition;
        private int cScanBufferLength;

        private bool AScanStreamAquired = false;
        public MemoryMappedFile AScanStream_Mem_Map;
        private int startOfXloop;

        private decimal VerticalLabel;

        private decimal DifferenceFromDouble = 0.0M;
        private decimal DifferenceFromDoubleForText = 0.0M;

        private Pen PenScaleColour = new Pen(System.Drawing.Color.Black);
        private Pen PenScaleLargeColour = new Pen(System.Drawing.Color.Black, 2);

        private SolidBrush TextBrush = new SolidBrush(System.Drawing.Color.Black);

        private int yGridInitialOffset;
        public int testValueFromForm = 0;
        public int testValueFromForm2 = 0;
        public int testValueFromForm3 = 0;
        /// <summary>
        /// Null until InitializeCScanDirectX runs. AttemptDeviceRecovery disposes this device and
        /// replaces it, so no other code should keep its own reference to it.
        /// </summary>
        Microsoft.DirectX.Direct3D.Device d3dDevice = null;
        private int xGridInitialOffset;

        private bool resizeFlag;

        private int tex_loop_y;
        private int tex_loop_x;
        private SurfaceDescription s;
        private uint[,] data;
        private float[,] data_shader;
        private int LineToDraw2;
        private Rectangle updateRect;
        private int updateColour;
        public float zPlaneCoordinate;

        private float colour;
        private float colour_Above;
        private float colour_Below;
        private int ptrPosition;
        private float ValueInPosition;

        private Effect effect_Colour;
        private Texture ScaleTex;
        private Texture ScaleTex_BScan;

        private Point CentreOfScreen;
        private PointF OffsetPosition;
        public PointF Animate_EndPosition;
        public PointF Animate_StartPosition;

        uint gridColourToTexture_colorBackground_uint;
        int pitch;

        private unsafe float* ptrData_Shader;
        private unsafe float* ptrDataHead_Shader;
        private unsafe float* ptrDataEnd_Shader;

        private unsafe uint* ptrData;
        private unsafe uint* ptrDataHead;

        private double ColTemp;
        private float AmplitudeScale;
        private int FilterPostition;
        private float minVal;
        private float maxVal;
        private float MedianVal;
        private int prevYPosition;
        private int FilterCount;
        private double SumOfLine;
        private double SumOfFilter;
        private double SumCount;

        private float[] SurroundingArray = new float[9];
        private int lineInTexture = 1;
        private int PrimativeCountRectangle = 2;
        private int VertexPerRectangle = 4;

        /// <summary>
        /// Each texture array or texture is paired with an array of TransformedTextured vertices.
        /// Those vertices carry screen-space positions and texture coordinates, so they are drawn
        /// without any world or view transform.
        /// </summary>
        public Microsoft.DirectX.Direct3D.Texture[] gridTex;

        Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured[] gridSurface;

        Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured[] yScaleSurface;
        Microsoft.DirectX.Direct3D.Texture[] yScaleTex;

        Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured[] xScaleSurface;
        Microsoft.DirectX.Direct3D.Texture xScaleTex;

        Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured[] yBScanSurface;
        Microsoft.DirectX.Direct3D.Texture[] yBScanTex;

        Microsoft.DirectX.Direct3D.CustomVertex.TransformedTextured[] xBScanSurface;
        Microsoft.DirectX.Direct3D.Texture xBScanTex;



        private Microsoft.DirectX.Direct3D.VertexBuffer vBuffer;
        private Microsoft.DirectX.Direct3D.VertexBuffer vBufferYBScan;

        Point PrevMinCoordinate;
        Point CurrentMinCoordinate;
        Point PrevMaxCoordinate;
        Point CurrentMaxCoordinate;

        int yGridOffsetScroll = 0;
        int xGridOffsetScroll = 0;
        int xGridOffsetScroll_Prev = 0;
        int yGridOffsetScroll_Prev = 0;
        int currentTexture = 0;
        private int TextureCounter = 0;
        public int texture_loop_Yaxis = 0;
        private int currentTextureToGetGridTex = 0;

        private Surface OffScreenSurface;
        private RenderToSurface rts;

        public PointF PositionOfGridCentre;
        public PointF PositionOfControlCentre;
        public PointF DifferenceOfGridAndControlCentre;
        public PointF XandYfromControlCentre;

        Rectangle GridRectTemp;
        int yGridOffsetScrollTemp;
        int xGridOffsetScrollTemp;
        int OffsetOfRectangle;
        decimal gap;
        decimal gapIncrement;
        decimal gapOffset;
        decimal loopLimit;
        decimal loopLimit_smallScale;
        Rectangle tempRect;
        PointF tempCScanMousePosition;
        double Unit;
        double TopOfScanArea;
        double MeasurmentFromZero;
        double LengthOfScanInUnits;
        double LeftOfScanArea;
        double MousePositionInScanAreaFromLeft;
        double remainderPosition;
        int remainderPosition_INT;

        public System.IO.FileStream AScanStream;
        public System.IO.BinaryReader AScanBinaryReader;

        public System.IO.FileStream AScanStream_Gates;
        public System.IO.BinaryReader AScanBinaryReader_Gates;

        private int SaveAScan_Version;
        private int SaveAScan_LengthOfBuffer;
        private Int64 SaveAScan_BufferPosition;

        private int SaveAScan_Gates_Version;
        private int SaveAScan_Gates_NumberOfGates;

        private int readGateLoop;
        bool DataUnavailable;
        public PointF tempCScanMouseOverPosition = new PointF(0, 0);
        public PointF tempCScanMouseOverPositionPrevious = new PointF(0, 0);
        private int maxLoop;

        private Rectangle MinimumRect;
        private int MinimumRectangleCount;
        private Point TempMinPos;
        private double ArrowAngle;
        private double a1y1;
        private double a1x1;

        private Vector2[] line = new Vector2[2];

        public double zoomFactor = 1;
        private Rectangle AreaDraw3D;
        RectangleF AreaDrawRectangle;

        private string YString;
        private string XString;

        private float Rainbow_Scale;
        private PointF Rainbow_Position_Cursor;
        private Color ColTemp1, ColTemp2;

        private float WidthOfOneData;
        private float HeightOfOneData;
        private float WidthOfOneData_half;
        private float HeightOfOneData_half;

        private int FilterLoop;

        private double UnitInmmX;
        private double UnitInmmY;

        private double HeightOfScanAreaInScreenUnits = 1;

        private object _ShowAScan_Lock = new object();

        Vector2[] MouseCrossHairHorizontal = new Vector2[2];
        Vector2[] MouseCrossHairVertical = new Vector2[2];
        private string outputString;

        private float MouseYPosition;
        private float MouseXPosition;

        private System.Drawing.Color Colour1 = System.Drawing.Color.Black;
        private System.Drawing.Color Colour2 = System.Drawing.Color.Red;
        private System.Drawing.Color Colour3 = System.Drawing.Color.Purple;

        private SizeF StringMeasure;

        private Rectangle DatumRect = new Rectangle(0, 0, (int)TALTEREX.Common.DatumDiameter, (int)TALTEREX.Common.DatumDiameter);

        private int datafiltered;
        private System.Drawing.Color ColBlack = System.Drawing.Color.Black;

        private PointF DrawCrossHair_Rainbow_pt = new Point(0, 0);
        private PointF DrawCrossHair_Rainbow_pt2 = new Point(0, 0);
        private PointF RainbowOnCScanPosition = new PointF(0, 0);
        private object Render_lock = new object();

        private Bitmap ColorTemp;
        private Bitmap ColorTemp_BScan;

        public delegate void SetTextDelegate(string text);
        public SetTextDelegate TextboxLeft;
        public SetTextDelegate TextboxRight;
        public SetTextDelegate TextboxCentre;

        private Rectangle CScanWindowOutline = new Rectangle(1, 1, 1, 1);

        /// <summary>
        /// The getter and the setter both lock on locker_TextureWidth, so a read never overlaps a
        /// write through this property.
        /// </summary>
        public int TextureWidth
        {
            get
            {
                lock (locker_TextureWidth)
                {
                    return textureWidth;
                }
            }
            set
            {
                lock (locker_TextureWidth)
                {
                    textureWidth = value;
                }
            }
        }
        /// <summary>
        /// Uses the same locking pattern as TextureWidth, with its own lock object.
        /// </summary>
        public int TextureHeight
        {
            get
            {
                lock (locker_TextureHeight)
                {
                    return textureHeight;
                }
            }
            set
            {
                lock (locker_TextureHeight)
                {
                    textureHeight = value;
                }
            }
        }
        /// <summary>
        /// Reads and writes of prevYPosition are serialised on locker_prevYPosition.
        /// </summary>
        public int PrevYPosition
        {
            get
            {
                lock (locker_prevYPosition)
                {
                    return prevYPosition;
                }
            }
            set
            {
                lock (locker_prevYPosition)
                {
                    prevYPosition = value;
                }
            }
        }
        public event ChangedEventHandler Changed;


        /// <summary>
        /// Checks for the reprocessed temporary file first and the raw one second, so the
        /// reprocessed file wins when both exist. When neither exists, subscribers get NoFile and
        /// currentFileToUseForRainbow keeps its earlier value. The event fires only when there is a
        /// subscriber.
        /// </summary>
        protected virtual void OnChanged(EventArgs e)
        {
            if (File.Exists(TALTEREX.Common.SaveAScanReProcessedData_TempFile))
            {
                currentFileToUseForRainbow = TALTEREX.Common.SaveAScanReProcessedData_TempFile;
                if (Changed != null)
                {
                    Changed(this, e, AScanToUse.Proceesed);
                }
            }
            else if (File.Exists(TALTEREX.Common.SaveAScanData_TempFile))
            {
                currentFileToUseForRainbow = TALTEREX.Common.SaveAScanData_TempFile;
                if (Changed != null)
                {
                    Changed(this, e, AScanToUse.Raw);
                }
            }
            else
            {
                if (Changed != null)
                {
                    Changed(this, e, AScanToUse.NoFile);
                }
            }
        }

        public int YGridInitialOffset
        {
            get { return yGridInitialOffset; }
            set { yGridInitialOffset = value; }
        }
        public int XGridInitialOffset
        {
            get { return xGridInitialOffset; }
            set { xGridInitialOffset = value; }
        }

        public bool ResizeFlag
        {
            get { return resizeFlag; }
            set { resizeFlag = value; }
        }

        /// <summary>
        /// Helper that builds the device and its present parameters. Its methods take the control
        /// and the device by ref.
        /// </summary>
        private DirectXCommon CommonDirectX = new DirectXCommon();

        private int PosX;
        private int PosY;

        private int Test1 = 0;
        private int Test2 = 0;

        public decimal PosX_inMM_CrossHairText = 0;
        public decimal PosY_inMM_CrossHairText = 0;

        /// <summary>
        /// High-resolution timer entry points from kernel32.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        private static extern short QueryPerformanceCounter(ref long cycles);
        [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
        private static extern short QueryPerformanceFrequency(ref long cycles);

        private bool currently_reseting_Surfaces = false;

        Vector2[] lineVectors = new Vector2[2];

        /// <summary>
        /// Calculate_GridRectDimensionsZoom1x sets these two values.
        /// </summary>
        public int GridRectNoZoomWidth;
        public int GridRectNoZoomHeight;

        /// <summary>
        /// Copies the shared colour scheme into the local colour fields and their packed uint
        /// forms. The line-border colour is fixed to black and does not come from the shared
        /// settings.
        /// </summary>
        public void SetupColours()
        {
            colorBackground = TALTEREX.Common.colorBackground_2D;
            colorBackgroundAlternative = TALTEREX.Common.colorBackgroundAlternative;
            colorLine = TALTEREX.Common.colorLine;
            colorText = TALTEREX.Common.colorText;

            colorBackground_uint = (uint)TALTEREX.Common.colorBackground_2D.ToArgb();

            colorLine_uint = (uint)TALTEREX.Common.colorLine.ToArgb();

            colorLineBorder_uint = (uint)Color.Black.ToArgb();
        }

        /// <summary>
        /// Textures in the managed pool have a copy kept by Direct3D, so they do not have to be
        /// recreated by hand after a device reset.
        /// </summary>
        private Pool DataPool = Pool.Managed;

        /// <summary>
        /// Stores the control, creates the device, builds the colour-scale texture and loads the
        /// effect. It then hooks the device events, checks the device state and lays out the
        /// surfaces. Only Direct3DXException is caught here, which makes the method return false;
        /// exceptions of any other type reach the caller.
        /// </summary>
        public bool InitializeCScanDirectX(Control control)
        {
            try
            {

                currentControl = control;

                CommonDirectX.InitializeDirectX(ref control, ref d3dDevice);

                // Builds the texture from the bitmap in TALTEREX.Common.ColourScale.
                ScaleTex = new Texture(d3dDevice, TALTEREX.Common.ColourScale, Usage.None, DataPool);
                string effectPath;

                // This relative path is resolved against the process's current directory, not the
                // directory of the executable.
                effectPath = @".\Shaders\DemoShader.fx";

                effect_Colour = Microsoft.DirectX.Direct3D.Effect.FromFile(d3dDevice, effectPath, null, null, ShaderFlags.None, null);

                colorBackground_uint = (uint)colorBackground.ToArgb();
                colorLine_uint = (uint)colorLine.ToArgb();

                // The handlers are attached to this device instance. Any replacement device needs
                // them attached again, which AttemptDeviceRecovery does.
                d3dDevice.DeviceReset += new EventHandler(d3dDevice_DeviceReset);
                d3dDevice.DeviceLost += new EventHandler(d3dDevice_DeviceLost);
                d3dDevice.DeviceResizing += new System.ComponentModel.CancelEventHandler(d3dDevice_DeviceResizing);

                CurrentlyDrawing = false;

                // Checks the device first, so a device that is not usable is rebuilt before
                // RestartDirectX lays out the surfaces on it.
                AttemptDeviceRecovery();
                RestartDirectX(true);

                // A subscription is added on every call of this method, including the calls made
                // from AttemptDeviceRecovery.
                TALTEREX.Program.ParentForm.ChildForm_UTSettingsForm.uT_Settings1.Changed += new UT_Settings.SettingChangedEventHandler(uT_Settings1_Changed);

                return true;

            }
            catch (Direct3DXException)
            {

                System.GC.Collect();
                return false;

            }

        }

        public bool uT_Settings1_has_Changed = false;
        public bool Gate_Settings1_has_Changed = false;

        public event SettingChangedEventHandler Changed_UT;

        /// <summary>
        /// Sets the flag only when TALTEREX.Common.NewScan is false and GetDataFlag is false; any
        /// other combination clears it. Changed_UT is then raised every time, with a null change
        /// list and the UTSignal change type.
        /// </summary>
        private void uT_Settings1_Changed(object sender, EventArgs e, List<string> WhatHasChanged)
        {
            if (!TALTEREX.Common.NewScan)
            {
                uT_Settings1_has_Changed = true;
            }
            else
            {
                uT_Settings1_has_Changed = false;
            }

            if (TALTEREX.Common.GetDataFlag)
            {
                uT_Settings1_has_Changed = false;
            }

            if (Changed_UT != null)
            {
                Changed_UT(this, e, null, TALTEREX.AScanForm.ChangeType.UTSignal);
            }
        }

        private void TimerDrawing_Tick(object sender, System.EventArgs e)
        {
            TimerSwitch();
        }

        /// <summary>
        /// Each call flips TimerSwitchLine, so consecutive calls give 0, 1, 0 and so on.
        /// </summary>
        public void TimerSwitch()
        {
            TimerSwitchLine++;

            if (TimerSwitchLine >= 2)
            {
                TimerSwitchLine = 0;
            }
        }

        public void DisposeDirectX()
        {

        }

        /// <summary>
        /// Rebuilds the present parameters, caches the control size and resets the surfaces. It
        /// asks for a C-scan refresh unless data is being acquired. It returns at once while
        /// StopResetingDirectXDuringInitialisation is set. Every exception is swallowed, so a
        /// failure partway through leaves the steps already done in place.
        /// </summary>
        public void RestartDirectX(bool ResetDevice)
        {
            try
            {
                if (TALTEREX.Common.StopResetingDirectXDuringInitialisation)
                    return;

                if (d3dDevice != null)
                {
                    // Drops managed resources from video memory before the surfaces are rebuilt.
                    d3dDevice.EvictManagedResources();
                }

                CommonDirectX.Invoker_PresentParameters();
                CommonDirectX.SetupPresentParameters();

                // The update rectangle goes back to 1x1 before the surfaces are rebuilt.
                updateRect.Width = 1;
                updateRect.Height = 1;

                ControlWidth = (int)currentControl.Width;
                ControlHeight = (int)currentControl.Height;

                resetSurfaces(currentControl, false, true);

                if (!TALTEREX.Common.GetDataFlag)
                { TALTEREX.Common.RefreshCScan = true; }

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Rebuilds the surfaces with both resetSurfaces options turned off.
        /// </summary>
        public void ResetDrawing()
        {
            resetSurfaces(currentControl, false, false);
        }

        /// <summary>
        /// Raises MouseDownForCscanScolling only for the duration of this reset. If resetSurfaces
        /// throws, the flag stays true because nothing clears it afterwards.
        /// </summary>
        public void ResetBScanSurfaces()
        {
            TALTEREX.Common.MouseDownForCscanScolling = true;
            resetSurfaces(currentControl, true, false);
            TALTEREX.Common.MouseDownForCscanScolling = false;
        }

        void d3dDevice_DeviceResizing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        void d3dDevice_DeviceReset(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sorts the device into one of three cases. If it is usable, nothing happens. If it is
        /// lost, nothing happens either, and the next call checks it again. If it is null,
        /// disposed, or in any other cooperative-level failure, it is disposed and created anew
        /// instead of being reset.
        /// </summary>
        public void AttemptDeviceRecovery()
        {
            try
            {
                if (d3dDevice != null)
                {
                    if (d3dDevice.Disposed)
                        throw new DeviceNotResetException();

                    // CheckCooperativeLevel returns false and supplies the result code when the
                    // device cannot be used right now.
                    int cooperativeResult;
                    if (!d3dDevice.CheckCooperativeLevel(out cooperativeResult))
                    {
                        if (cooperativeResult == (int)ResultCode.DeviceLost)
                            throw new DeviceLostException();
                        throw new DeviceNotResetException();
                    }
                }
                else
                {
                    throw new DeviceNotResetException();
                }
            }
            catch (DeviceLostException) { }
            catch (DeviceNotResetException)
            {
                try
                {
                    // Drawing is stopped and further resets are blocked while the device is
                    // swapped.
                    TALTEREX.Common.StopResetingDirectXDuringInitialisation = true;
                    TALTEREX.Common.DrawCscan = false;
                    // Waits for an in-progress draw to finish, sleeping 10 ms per pass. The break
                    // comes after the 11th sleep, about 110 ms in all, and the rebuild then goes
                    // ahead even if drawing has not finished.
                    int timeoutloop = 0;

                    while (TALTEREX.Common.Currently_DrawCscan)
                    {
                        Thread.Sleep(10);
                        timeoutloop++;

                        if (timeoutloop > 10)
                            break;
                    }

                    Thread.Yield();

                    // The old device is disposed before its replacement is created.
                    if (d3dDevice != null)
                    {
                        d3dDevice.Dispose();
                        d3dDevice = null;
                    }

                    CommonDirectX.InitializeDirectX(ref currentControl, ref d3dDevice);

                    if (d3dDevice != null)
                    {
                        d3dDevice.DeviceResizing += new System.ComponentModel.CancelEventHandler(this.d3dDevice_DeviceResizing);
                        d3dDevice.DeviceReset += new System.EventHandler(this.d3dDevice_DeviceReset);
                        d3dDevice.DeviceLost += new System.EventHandler(this.d3dDevice_DeviceLost);

                        // StopResetingDirectXDuringInitialisation is still true at this point. So
                        // this RestartDirectX call, and the one inside InitializeCScanDirectX,
                        // both return at once.
                        RestartDirectX(true);
                        InitializeCScanDirectX(currentControl);
                    }

                    // If the rebuild throws, the catch below skips these two lines.
                    // StopResetingDirectXDuringInitialisation then stays true and DrawCscan stays
                    // false.
                    TALTEREX.Common.StopResetingDirectXDuringInitialisation = false;
                    TALTEREX.Common.DrawCscan = true;
                }
                catch (Exception)
                {
                }

            }

        }

        void d3dDevice_DeviceLost(object sender, EventArgs e)
        {
        }

        private bool AlreadySetupGridVerticies = false;
        /// <summary>
        /// Lays out every drawing region from ControlWidth, ControlHeight, zoomFactor, the margins
        /// and YCompressionFactor. In zoom-to-fit mode it first picks zoomFactor. Any exception is
        /// swallowed, leaving the regions not yet reached with their old values.
        /// </summary>
        public void setupGraphElements()
        {
            try
            {
                if (TALTEREX.Common.ZoomToFit)
                {
                    // Zoom-to-fit example with CScanWidth 100, numberOfRectangles 3, ControlHeight
                    // 600 and ControlWidth 900. Height is 400 and ratioH is 1/(400/500), which
                    // gives 1.25. ratioW is (900/3)/100, which gives 3.0. Since 3.0 is not below
                    // 1.25, zoomFactor becomes 1.25.
                    double Height = TALTEREX.Common.CScanWidth * (numberOfRectangles + 1);
                    double ratioH = Math.Round((1 / (Height / (ControlHeight - 2 * TopBottomOffset))), 2);
                    double ratioW = Math.Round(((double)ControlWidth / (double)numberOfRectangles) / (double)(TALTEREX.Common.CScanWidth), 2);

                    double newZ;
                    // A smaller width ratio resets zoom to 1; otherwise the height ratio is used,
                    // which is then clamped to the range 0.15 to 100.
                    if (ratioW < ratioH)
                        newZ = 1;
                    else
                        newZ = ratioH;

                    if (newZ > 100) { newZ = 100; }
                    if (newZ < 0.15) { newZ = 0.15; }

                    zoomFactor = newZ;

                    // The track bar shows the zoom as a percentage, so 1.25 becomes 125. A value
                    // outside the track bar's range makes this assignment throw, after zoomFactor
                    // has already been set.
                    if (TALTEREX.Program.ParentForm.ChildForm_CScanForm != null)
                        TALTEREX.Program.ParentForm.ChildForm_CScanForm.trackBar1.Value = (int)(zoomFactor * 100);

                    DifferenceOfGridAndControlCentre.X = 0;
                    DifferenceOfGridAndControlCentre.Y = 0;
                }

                // Half of the zoomed control size, using integer division. For example, 900 pixels
                // at zoom 1.25 is 1125, and half of that is 562.
                CentreOfScreen.X = (int)(ControlWidth * zoomFactor) / 2;
                CentreOfScreen.Y = (int)(ControlHeight * zoomFactor) / 2;

                if (GridRect.Width != 0) { GridRectPrevious = GridRect; }

                // In a landscape control both the grid's width and its height come from the zoomed
                // control width, with both margins taken off twice. At 900 pixels and zoom 1.25
                // that gives 1025 by 1025. In a portrait control the zoomed height is used, with
                // each margin taken off once.
                if (ControlWidth > ControlHeight)
                {
                    GridRect.Width = (int)(ControlWidth * zoomFactor) - (2 * SideOffset);
                    GridRect.Height = (int)(ControlWidth * zoomFactor) - (2 * TopBottomOffset);

                    GridRect_Original = GridRect;
                }
                else
                {
                    GridRect.Width = (int)((ControlHeight) * zoomFactor) - (SideOffset);
                    GridRect.Height = (int)(((ControlHeight) * zoomFactor) - (TopBottomOffset));
                    GridRect_Original = GridRect;
                }

                // Keeps the grid at least 1x1, even when the margins exceed the zoomed control
                // size.
                if (GridRect.Width < 1)
                {
                    GridRect.Width = 1;
                }

                if (GridRect.Height < 1)
                {
                    GridRect.Height = 1;
                }

                GridRect.Height /= YCompressionFactor;

                // Centres the grid horizontally, and a grid wider than the control gets a negative
                // X. For example, 450 - 512.5 is truncated to -62.
                GridRect.X = (int)((ControlWidth / 2.0) - (GridRect.Width / 2.0));
                GridRect.Y = TopBottomOffset;
                // Calculate_GridRectDimensionsZoom1x uses the numberOfRectangles value already in
                // place, so howManyRectangles needs to run before this method.
                Calculate_GridRectDimensionsZoom1x();

                if (GridRect.Width == 0) { GridRectPrevious = GridRect; }

                // The Y scale fills the left margin and is one scale-font line taller than the
                // grid, to leave room for its end label.
                yAxisScaleRect.Width = (SideOffset);
                yAxisScaleRect.Height = GridRect.Height + (fontToUseScale.Height);
                TALTEREX.Common.CScanWidthLabelYaxis = TALTEREX.Common.CScanWidth;
                yAxisScaleRect.X = 0;
                yAxisScaleRect.Y = 0;
                yAxisScaleRect_Original = yAxisScaleRect;

                // The X scale is one pixel wider than the grid and sits in the bottom margin. Its
                // X is SideOffset, not GridRect.X.
                xAxisScaleRect.Width = GridRect.Width + 1;
                xAxisScaleRect.Height = (TopBottomOffset);
                xAxisScaleRect.X = (SideOffset);
                xAxisScaleRect.Y = ControlHeight - TopBottomOffset;

                GridRectCorrectSize = GridRect;

                xAxisBScanRect.Width = GridRect.Width;

                // The horizontal B-scan strip is one third of the control height, capped at 300
                // pixels, when the rainbow view is on, and 50 pixels when it is off. The division
                // by 3 is done on integers, so a height of 1000 gives 333, which is then capped to
                // 300, and a height of 600 gives 200.
                int HeightOfRainbow;
                if (TALTEREX.Common.Show_BScan_Rainbow)
                {
                    if ((double)(currentControl.Height / 3) > 300)
                        HeightOfRainbow = 300;
                    else
                        HeightOfRainbow = (int)(currentControl.Height / 3);
                }
                else
                {
                    HeightOfRainbow = 50;
                }

                xAxisBScanRect.Height = HeightOfRainbow;

                xAxisBScanRect.X = SideOffset;
                xAxisBScanRect.Y = 0;

                // The mask extends 10 pixels past each side of the strip. It is copied before the
                // border is subtracted, so it keeps the strip's full height.
                xAxisBScanRectMASK = xAxisBScanRect;
                xAxisBScanRectMASK.X = xAxisBScanRectMASK.X - 10;
                xAxisBScanRectMASK.Width = xAxisBScanRectMASK.Width + 20;

                xAxisBScanRect.Height = xAxisBScanRect.Height - TALTEREX.Common.BScanBorderSize;

                int rainbowWidth;
                if (TALTEREX.Common.Show_BScan_Rainbow)
                {
                    if ((double)(currentControl.Width / 3) > 300)
                        rainbowWidth = 300;
                    else
                        rainbowWidth = (int)(currentControl.Width / 3);
                }
                else
                {
                    rainbowWidth = 50;
                }

                // The vertical strip is sized the same way from the control width and is anchored
                // to the right edge of the control.
                yAxisBScanRect.Width = rainbowWidth;
                yAxisBScanRect.Height = GridRect.Height;
                yAxisBScanRect.X = ControlWidth - rainbowWidth;
                yAxisBScanRect.Y = 0;

                // The mask for the vertical strip covers the full control height, which is more
                // than the grid height used for the strip itself.
                yAxisBScanRectMASK = yAxisBScanRect;
                yAxisBScanRectMASK.Y = 0;
                yAxisBScanRectMASK.Height = ControlHeight;

                // Shrinking the width by the border and moving X right by the same amount keeps
                // the strip's right edge at ControlWidth.
                yAxisBScanRect.Width = yAxisBScanRect.Width - TALTEREX.Common.BScanBorderSize;
                yAxisBScanRect.X = yAxisBScanRect.X + TALTEREX.Common.BScanBorderSize;

                // Only the sizes of the masking rectangles are set here; their positions are left
                // as they were.
                BScanMaskingRect.Width = SideOffset;
                BScanMaskingRect.Height = TopBottomOffset;

                BScanAmplitudeMaskingRect.Width = SideOffset;
                BScanAmplitudeMaskingRect.Height = xAxisBScanRect.Height;
            }
            catch (Exception) { }


        }

        public int NumberOfRectangles
        {
            get { return numberOfRectangles; }
            set { numberOfRectangles = value; }
        }

        /// <summary>
        /// Rounds CScanLength / CScanWidth up. For example, 250 / 100 truncates to 2, and because
        /// 2.5 is greater than 2 the count becomes 3. With floored set, a count of 0 becomes 1. The
        /// shared surface length is the count times the truncated product of textureWidth and
        /// CScan_VerticalIncrement, so 3 × (int)(300 × 0.5) gives 450.
        /// </summary>
        private int howManyRectangles(bool floored)
        {
            numberOfRectangles = (int)(TALTEREX.Common.CScanLength / TALTEREX.Common.CScanWidth);
            if (((float)TALTEREX.Common.CScanLength / (float)TALTEREX.Common.CScanWidth) > numberOfRectangles) { numberOfRectangles++; }
            if (floored && numberOfRectangles < 1) { numberOfRectangles = 1; }

            TALTEREX.Common.CScanLengthOfSurfaceRectangles = (numberOfRectangles) * (int)(textureWidth * (float)TALTEREX.Common.CScan_VerticalIncrement);
            return (numberOfRectangles);
        }

        private int adjustTexturesAndNumberOfRectangles()
        {
            return 0;
        }

        /// <summary>
        /// Takes the margins off the current, already zoomed grid width again. The height also
        /// starts from the width and is multiplied by numberOfRectangles, so a width of 1025 with 3
        /// rectangles gives 925 by 2775.
        /// </summary>
        public void Calculate_GridRectDimensionsZoom1x()
        {
            GridRectNoZoomWidth = (GridRect.Width) - (2 * SideOffset);
            GridRectNoZoomHeight = ((GridRect.Width) - (2 * TopBottomOffset)) * numberOfRectangles;
        }

        /// <summary>
        /// X is always half the control width, and Y is the given fraction of the control height.
        /// For example, a ratio of 0.5 on a 600-pixel control gives 300.
        /// </summary>
        public void Find_PositionOfControlCentre(float YOffsetAsARatio)
        {
            PositionOfControlCentre.X = (ControlWidth * 0.50f);
            PositionOfControlCentre.Y = (ControlHeight * (YOffsetAsARatio));
        }
    }

}
