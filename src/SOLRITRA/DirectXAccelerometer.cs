/*
 * Draws a Managed DirectX scene into a Windows Forms control: axis lines with cone heads and
 * labels, and a .x mesh scaled and rotated by accelerometer angles held in Common. The constructor
 * gets a device, creates fonts, hooks device events and applies render states.
 * DefineSurroundingObjects builds the axis, box, edge and datum geometry and loads the mesh, and
 * Render sets an orbit camera from theta, phi and radius, draws and presents. Public entry points
 * return at once while Common.StopResetingDirectXDuringInitialisation3D is set. Further routines
 * turn C-scan layers into two stacked surfaces with index tables, edge strips and ray picking, all
 * sharing class-level scratch fields.
 */
using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using Microsoft.DirectX;
using TALTEREX;
using static TALTEREX.CommonDevices;

namespace SOLRITRA 
{
    /// <summary>
    /// One instance drives one control: callers set public fields such as theta, phi, radius, X, Y
    /// and MousePosition, and the next Render or pick reads them. Most vertex and index buffers
    /// here use Pool.Default, which Direct3D requires to be recreated after a device reset, so the
    /// geometry builders have to run again after one.
    /// </summary>
    public class DirectXAccelerometer
    {
        /// <summary>
        /// Number of stacked surface layers, bottom then top. It sizes the per-layer count arrays
        /// and multiplies the vertex and index allocations, so with 2 the surface vertex array
        /// holds two equal spans of StreamLengthOfVertsPerLayer.
        /// </summary>
        private static int NumberOfSurfacesToDraw = 2;
        /// <summary>
        /// Background colour as an unsigned ARGB value for the screen-space masking quads.
        /// SetupColours loads it from Common.colorBackground, and Draw_Masking_BScan overwrites it
        /// from the colorBackground field before drawing.
        /// </summary>
        private uint colorBackground_uint;
        /// <summary>
        /// Reused for every masking quad in Draw_Masking_BScan, which moves only its X and Y
        /// between draws, so all quads share one size.
        /// </summary>
        private Rectangle BScanMaskingRect;
        /// <summary>
        /// Depth written into each pre-transformed vertex by the two-dimensional setupSingleSurface
        /// overload; for screen-space vertices Direct3D reads it as a depth in the 0 to 1 viewport
        /// range, with 0 nearest.
        /// </summary>
        public float zPlaneCoordinate = 0.0f;
        private CustomVertex.TransformedColored[] MaskingBScanSurface;
        /// <summary>
        /// Pixel position of the cursor inside the control, set by the caller. Both ray pickers
        /// turn it into a pick ray, so it must be in the same pixel space as currentControl.Width
        /// and Height.
        /// </summary>
        public System.Drawing.Point MousePosition;
        /// <summary>
        /// Recomputed in ResetDevice from the scan size. Its Width is negative because surface
        /// columns run along negative X; e.g. width_of_scan 150 and step 2 give (-150 + 1) * 2 =
        /// -298.
        /// </summary>
        public Rectangle AreaBackgroundDefine = new Rectangle(0, 0, 10, 10);
        public Rectangle AreaSelection = new Rectangle(0, 0, 100, 100);
        /// <summary>
        /// Fill colour for the masking quads, read each time Draw_Masking_BScan runs.
        /// </summary>
        public Color colorBackground = Color.Red;
        /// <summary>
        /// Control size and border offsets that place the masking quads; with the defaults the
        /// right-hand quads start at 100 - 50 = 50 pixels.
        /// </summary>
        private int ControlWidth = 100;
        private int ControlHeight = 100;
        private int SideOffset = 50;
        private int TopBottomOffset = 50;
        public bool DrawPositionText = true;
        /// <summary>
        /// Shared helper that creates the device and draws both the fixed 2D text and the labels
        /// placed at 3D points.
        /// </summary>
        DirectXCommon CommonDirectX = new DirectXCommon();
        /// <summary>
        /// Colour used to clear the render target each frame; SetupColours replaces the default
        /// with Common.BackgroundColour3D.
        /// </summary>
        public Color BackgroundColour = Color.DodgerBlue;
        /// <summary>
        /// Filled in by DirectXCommon.InitializeDirectX through a ref argument during Init; every
        /// buffer, font, mesh and texture in the class is created on it.
        /// </summary>
        Device d3dDevice;
        /// <summary>
        /// Direct3D fonts built from the two GDI fonts below: font draws the axis letters,
        /// fontMouse draws the title text.
        /// </summary>
        Microsoft.DirectX.Direct3D.Font font, fontMouse;
        System.Drawing.Font localFont;
        System.Drawing.Font localFontMouse;
        /// <summary>
        /// Default material assigned after each lit draw so later draws do not inherit the axis,
        /// datum or mesh colour.
        /// </summary>
        Material nullMtrl = new Material();
        /// <summary>
        /// Materials for lit draws set Diffuse, Ambient and Emissive to one colour, so each object
        /// shows that colour whatever the light direction.
        /// </summary>
        Material MinimumMtrl;
        Material MaximumMtrl;
        Material AxisXMtrl;
        Material AxisYMtrl;
        Material AxisZMtrl;
        Material DatumMtrl;
        System.Windows.Forms.Control currentControl;
        /// <summary>
        /// Supplies the aspect ratio for the projection built in SetupAxisCamera.
        /// </summary>
        Viewport AxisViewPort;
        /// <summary>
        /// Render fills leftViewPort with the whole control each frame.
        /// </summary>
        Viewport leftViewPort = new Viewport();
        Viewport rightViewPort = new Viewport();
        /// <summary>
        /// Cone heads for the axes, built in ResetDevice and drawn at each axis end by
        /// DrawAxisLines.
        /// </summary>
        private Mesh AxisCones;
        /// <summary>
        /// Cylinder marking the datum position, rebuilt on every DefineSurroundingObjects call.
        /// </summary>
        private Mesh DatumMesh;
        /// <summary>
        /// Mesh, per-subset materials and textures loaded from the .x file. DrawSOLRITRA draws one
        /// subset per material entry, so the material array length decides how many subsets are
        /// drawn.
        /// </summary>
        private Mesh SOLRITRAMesh;
        private Material[] SOLRITRAMtrls;
        private Texture[] SOLRITRATextures;
        /// <summary>
        /// Six indices per cell in the fan layout: the centre vertex, four corners, and the first
        /// corner again to close the fan. The same count sizes the masking vertex buffer.
        /// </summary>
        private int numberOfVerticiesPerRectangle = 6;
        /// <summary>
        /// Each surface cell is split into four triangles meeting at its centre vertex, so the
        /// triangle-list layout uses 4 * 3 = 12 indices per cell and edge strips step four indices
        /// per segment.
        /// </summary>
        private int numberOfTrianglesPerRectangle = 4;
        /// <summary>
        /// Windowed swap-chain settings filled in by the PresentParameters method.
        /// </summary>
        private PresentParameters presentParams;
        /// <summary>
        /// Device capabilities read in ResetDevice to decide whether the multisample and
        /// antialiased-line states are switched on.
        /// </summary>
        private Microsoft.DirectX.Direct3D.Caps caps;
        /// <summary>
        /// Selection rectangle after DefineSurroundingObjects clamps its origin to at least one
        /// sample step, kept in scan units before mirroring; the edge strips take their row and
        /// column numbers from it.
        /// </summary>
        private Rectangle AreaBackgroundOriginal;
        /// <summary>
        /// Selection rectangle after it is negated and mirrored into world X; DrawDatumPoint places
        /// the datum from it.
        /// </summary>
        private Rectangle AreaBackgroundTemp;
        /// <summary>
        /// Half-length of the full axis lines in world units; the static axis set uses the shorter
        /// StaticAxisLength.
        /// </summary>
        private float AxisLength = 100.0f;
        private float StaticAxisLength = 15.0f;
        /// <summary>
        /// Minus half the top of the measurement range. Translating by it centres the 0 to
        /// MeasurmentColourMax depth span on the origin; e.g. a maximum of 1000 gives -500 and a
        /// box spanning -500 to 500.
        /// </summary>
        private float Z_Centre = -((float)TALTEREX.Common.MeasurmentColourMax / 2.0f);
        /// <summary>
        /// Height of each cone head; each axis label is shifted by half of it from the axis end.
        /// </summary>
        private float AxisConeLength = 10;
        /// <summary>
        /// World translation that brings the centre of the selected area to the origin. It is
        /// computed in DefineSurroundingObjects and read by the grid and datum draws and by Render.
        /// </summary>
        public float X = 0, Y = 0;
        /// <summary>
        /// Depth given to the corners written by setupSingleSurfaceStrip.
        /// </summary>
        public float Z = 0;
        /// <summary>
        /// Spherical camera angles: theta is measured from +Y and phi is the angle around Y in the
        /// XZ plane. The defaults of pi/2 with radius 300 place the eye at (0, 0, 300) looking at
        /// the origin.
        /// </summary>
        public float theta = (float)(Math.PI / 2);
        public float phi = (float)(Math.PI / 2);
        /// <summary>
        /// Camera distance from the origin, changed by the caller for zoom and reset to 400 by
        /// ResetCamera.
        /// </summary>
        public float radius = 300;
        /// <summary>
        /// Clip distances for the main projection. nearPlane also moves the pick ray origin
        /// forward, so picking starts at the near plane.
        /// </summary>
        private float nearPlane = 1.0f;
        private float farPlane = 5000.0f;
        /// <summary>
        /// Camera distance for SetupAxisCamera, kept constant so the axis view does not change with
        /// zoom.
        /// </summary>
        public float fixedRadius = 10.0f;
        private float XSatellitePosition, YSatellitePosition, ZSatellitePosition;
        /// <summary>
        /// Samples across and along the scan, recomputed from Common in ResetDevice and
        /// DefineSurroundingObjects. The vertex and index layouts and their array sizes all derive
        /// from these two values.
        /// </summary>
        private int width_of_scan = 300;
        private int height_of_scan = 200;
        public float yaw = 0.0f;
        public float yaw_output_angle = 0.0f;
        /// <summary>
        /// Position plus packed colour, laid out to match FVF_Flags: three floats followed by a
        /// 32-bit ARGB value.
        /// </summary>
        private struct Vertex
        {
            private float x, y, z;
            private int color;

            public Vertex(float _x, float _y, float _z, int _color)
            {
                this.x = _x;
                this.y = _y;
                this.z = _z;
                this.color = _color;
            }
          

            public static readonly VertexFormats FVF_Flags = VertexFormats.Position | VertexFormats.Diffuse;
        }


        /// <summary>
        /// Surface vertices for both layers, bottom layer first. It starts as a one-element array,
        /// so it is non-null from construction and the edge builders in DefineSurroundingObjects
        /// run even before a surface has been filled.
        /// </summary>
        Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] Surface_verts = new CustomVertex.PositionColored[1];
        /// <summary>
        /// Four edge vertex arrays indexed by (int)Common.Edge. Each holds pairs of vertices, the
        /// surface point then a copy at the upper depth, so consecutive pairs form a triangle
        /// strip.
        /// </summary>
        Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[][] Edge_verts = new CustomVertex.PositionColored[4][]; 

        /// <summary>
        /// Scratch corner arrays rebuilt by each setupSingleSurface variant.
        /// </summary>
        private Vector3[] rectangleVectors;
        private int vertexLoop;
        private Microsoft.DirectX.Vector2[] rectangleVectors2D;
        private Microsoft.DirectX.Vector2[] textureVectors;

        private int[] ReturnedNumberOfIndicies = new int[NumberOfSurfacesToDraw];
        /// <summary>
        /// Index table with one row per surface cell: six columns in the fan layout, twelve in the
        /// triangle-list layout. The ray pickers and highlight routines read rows by cell number,
        /// so they must match whichever fill last rebuilt it.
        /// </summary>
        int[,] indices;
        /// <summary>
        /// Edge index table, four indices per row; each row starts two vertices after the previous
        /// one.
        /// </summary>
        int[,] indices_Edge;
        /// <summary>
        /// Surface index buffer built from indices; the fan and triangle-list fills dispose the
        /// previous one before creating the next.
        /// </summary>
        private Microsoft.DirectX.Direct3D.IndexBuffer iBuffer; // creating our index object
        /// <summary>
        /// Edge index buffers, one per Common.Edge value, matching Edge_verts.
        /// </summary>
        IndexBuffer[] iBuffer_Edge = new IndexBuffer[4];
        short index = 0;
        int x_loop_IB, y_loop_IB;

        /// <summary>
        /// Copy of one cell's twelve indexed vertices, shifted slightly in Z and recoloured to
        /// outline the picked cell.
        /// </summary>
        CustomVertex.PositionColored[] verts_for_intersect = new CustomVertex.PositionColored[12];

        /// <summary>
        /// Holds the surface vertices after Fill_VertexBuffer_Fan_New. Draw_Masking_BScan also
        /// stores a temporary six-vertex buffer here and disposes it before returning.
        /// </summary>
        Microsoft.DirectX.Direct3D.VertexBuffer vBuffer;
        Microsoft.DirectX.Direct3D.VertexBuffer vBuffer_Edge_top;
        Microsoft.DirectX.Direct3D.VertexBuffer vBuffer_Edge_left;
        Microsoft.DirectX.Direct3D.VertexBuffer vBuffer_Edge_right;
        Microsoft.DirectX.Direct3D.VertexBuffer vBuffer_Edge_bottom;
       
        /// <summary>
        /// Vertex counts per layer. Element 0 is also the index where the top layer starts in
        /// Surface_verts and the vertex offset used for the top layer's indices, so the vertex fill
        /// must run before the index fill.
        /// </summary>
        private int[] ReturnedNumberOfVerticies = new int[NumberOfSurfacesToDraw];

        /// <summary>
        /// Texture array taken from the C-scan form when that form and its texture exist.
        /// </summary>
        Texture[] GridText;
        int ptrPosition;
        int ptrPosition2;
        int vertexCount = 0;
        int colourChange = 0;
        float ValueInPosition = 0;
        float ValueInPositionRatio = 0;
        /// <summary>
        /// Samples per row as a float, and the vertex stride of one row in the surface layout:
        /// widthIndex corner vertices plus widthIndex - 1 centre vertices, e.g. 150 samples give
        /// 299.
        /// </summary>
        float widthIndex;
        int OneRowJump;
        /// <summary>
        /// Index of the first centre vertex, the one after row 0's corners; adding the column, the
        /// row stride and the layer offset gives a cell's centre.
        /// </summary>
        int initialDatumPositionIndex;
        int DatumPositionIndex;
        /// <summary>
        /// The four samples around a centre or corner vertex, combined by getAverage, getMaximum or
        /// getMinimum according to Common._3DDrawingMode.
        /// </summary>
        float[] SurroundingValuesInPosition = new float[4];
        int getAverage_loop;
        float sum = 0;
        float max = 0;
        float min;
        int yOffset_BottomSurface;
        int yOffset_TopSurface;
        int y_loop;
        int x_loop;
        /// <summary>
        /// Base height added to every sample of the layer being built; zero for the bottom layer.
        /// </summary>
        float SurfaceZeroPoint = 0;
        int GS_xLoop, GS_yLoop;
        /// <summary>
        /// Vertex slots reserved per layer: (w + 1) * (h + 1) + w * h. E.g. w = 4 and h = 3 give 20
        /// + 12 = 32, which is also the index where the top layer starts.
        /// </summary>
        int StreamLengthOfVertsPerLayer;

        /// <summary>
        /// ARGB colour of every axis line vertex.
        /// </summary>
        int MaxColour = Color.Blue.ToArgb();
        int AxisColour = Color.Red.ToArgb();

        /// <summary>
        /// Twelve line segments joining the eight bounding-box corners: the first eight indices
        /// outline the face at the box's lower Y, the next eight the face at its upper Y, and the
        /// last eight join the two faces.
        /// </summary>
        int[] SurroundingGridIndecies = new int[]{0,1,1,7,7,6,6,0,
                           2,3,3,5,5,4,4,2,
                           0,2,1,3,6,4,7,5};

        /// <summary>
        /// Scale applied to amplitude-gate samples before they become colour ratios.
        /// Fill_VertexBuffer_Fan_New sets it to MeasurmentColourMax / 100 (10 for a maximum of
        /// 1000), while the edge builders set MeasurmentColourMax / 100 / MeasurmentColourMax,
        /// about 0.01.
        /// </summary>
        float AmplitudeScale = 0;
        RectangleF surfaceDescription;

        /// <summary>
        /// Four corners of a flat rectangle at Z = 0 built by the top-plate fills.
        /// </summary>
        Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] verts_TopPlate;

        /// <summary>
        /// Vertex buffers for the full and static axis lines, recreated on every
        /// DefineSurroundingObjects call.
        /// </summary>
        private VertexBuffer vBufferAxisCoordinates;
        private VertexBuffer vBufferStaticAxisCoordinates;
        private CustomVertex.PositionColored[] vertsAxisLines;
        private CustomVertex.PositionColored[] vertsStaticAxisLines;
        private CustomVertex.PositionColored[] vertsSurroundingGridLines;
        private VertexBuffer vBufferSurroundingGrid;
        private IndexBuffer iBufferSurroundingGrid;

        /// <summary>
        /// Result of the latest triangle test; returned by the pickers when no triangle was hit.
        /// </summary>
        private bool RayPicker_Hit = false;
        int RayPicker_y_loop;
        int RayPicker_x_loop;
        int RayPicker_fan_loop;
        /// <summary>
        /// Row of the index table for the cell under test; the highlight routines reuse the value
        /// left by the last pick.
        /// </summary>
        int RayPicker_ZeroPosition;
        Vector3 RayPicker_VecStart;
        Vector3 RayPicker_VecCentre;
        Vector3 RayPicker_Vec2;
        Vector3 RayPicker_Vec3;
        Vector3 RayPicker_VecScreen;
        Matrix RayPicker_m;
        Vector3 RayPicker_VecRayDirection;
        Vector3 RayPicker_VecRayOrigin;
        private IntersectInformation RayPicker_IncSecInfo;
        /// <summary>
        /// Scan position of the picked cell in distance units, or (-1, -1) after a completed search
        /// with no hit; the highlight routines draw only when both values are positive.
        /// </summary>
        System.Drawing.Point RayIntersectionPosition;
        /// <summary>
        /// Colour used to draw the highlighted cell, taken from the colour map at ratio 0 when a
        /// hit is found.
        /// </summary>
        int TempColour;
        Color RayPicker_ColorTmp;
        int Raypicker_StartX,Raypicker_EndX;
        int RayPicker_x_loop_scaled;
        int Intersect_loop;
        /// <summary>
        /// Fill mode captured in ResetDevice and restored after each wireframe highlight.
        /// </summary>
        FillMode FillMode_Previous;
        Vector3 TempVector;
        /// <summary>
        /// World matrix saved and restored around the datum draw.
        /// </summary>
        private Matrix DatumTempMatrix;
        int XTemp, YTemp;
        /// <summary>
        /// Accelerometer angles after their fixed offsets, used to build the mesh rotation.
        /// </summary>
        float Yaw_X, Pitch_Y, Roll_Z;


        #region Private without constructors
        int y_loop_position_DrawSurface;
        int y_loop_DrawSurface;
        int x_loop_DrawSurface;
        private int DrawSurface_StartX;
        private int DrawSurface_StopX; 
        int NewY;
        /// <summary>
        /// Inverse of the view matrix, so its fourth row holds the camera position in world space.
        /// </summary>
        private Matrix LookAtInverse;
        int zeroPosition;
        int calc;
        int calc2;
        #endregion


        private object Render_lock = new object();

        /// <summary>
        /// Stores the target control and runs Init. Init catches every exception, so a device or
        /// font failure does not stop construction; the object then holds whatever state Init
        /// reached.
        /// </summary>
        public DirectXAccelerometer(Control con)
        {
            currentControl = (Control)con;
            Init();
        }

        /// <summary>
        /// Disposes the axis, grid and surface vertex buffers when the object is collected. The
        /// first exception, including one from a buffer that was never created, skips the remaining
        /// disposals and is discarded.
        /// </summary>
        ~DirectXAccelerometer()
        {
            try
            {
               verts_TopPlate = null;
               vBufferAxisCoordinates.Dispose();
               vBufferStaticAxisCoordinates.Dispose();
               vBufferSurroundingGrid.Dispose();
               vBuffer.Dispose();
               Surface_verts = null;
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// Rebuilds the axis, box, edge and datum geometry for
        /// Common.Selected3DAreaRectangleSurroundingObjects and then draws one frame; use it when
        /// the selection or scan size changes.
        /// </summary>
        public void RenderAndDefineSurroundingObjects()
        {
            if (Common.StopResetingDirectXDuringInitialisation3D)
            {
                return;
            }

            DefineSurroundingObjects(Common.Selected3DAreaRectangleSurroundingObjects);
            Render();
        }

        /// <summary>
        /// Draws one frame with the existing geometry, e.g. after only the camera angles or radius
        /// changed.
        /// </summary>
        public void RenderOnly()
        {
            if (Common.StopResetingDirectXDuringInitialisation3D)
            {
                return;
            }

            Render();
        }

        /// <summary>
        /// Builds windowed present parameters: a 24-bit depth buffer with 8-bit stencil, three back
        /// buffers whose contents are discarded on present, no multisampling, and output to the
        /// control's window handle.
        /// </summary>
        private void PresentParameters()
        {
            presentParams = new PresentParameters();
            presentParams.Windowed = true;
            presentParams.AutoDepthStencilFormat = DepthFormat.D24S8;
            presentParams.EnableAutoDepthStencil = true;
            presentParams.PresentationInterval = PresentInterval.Default;
            presentParams.DeviceWindowHandle = currentControl.Handle;
            presentParams.BackBufferCount = 3;
            presentParams.SwapEffect = SwapEffect.Discard;
            presentParams.MultiSample = MultiSampleType.None;
        }


        /// <summary>
        /// Covers border regions of the control with flat quads in colorBackground using
        /// screen-space vertices. A temporary vertex buffer is created and disposed on each call,
        /// and the method returns false if anything throws.
        /// </summary>
        private bool Draw_Masking_BScan()
        {
           try
            {
                colorBackground_uint = (uint)colorBackground.ToArgb();
                // Sized for six vertices although each quad uses four; system memory suits a
                // buffer that is written and drawn only within this call.
                vBuffer = new VertexBuffer(typeof(CustomVertex.TransformedColored), numberOfVerticiesPerRectangle, d3dDevice, Usage.None, CustomVertex.TransformedColored.Format, Pool.SystemMemory);
                MaskingBScanSurface = new CustomVertex.TransformedColored[numberOfVerticiesPerRectangle];
                d3dDevice.VertexFormat = CustomVertex.TransformedColored.Format;
                // Unbinds any texture so the quads show only their vertex colour.
                d3dDevice.SetTexture(0, null);
                

                #region Masking B scan
                // With the B-scan shown, three extra quads are drawn: at the top-left corner, at
                // the top right starting ControlWidth - SideOffset pixels in, and at the bottom
                // right.
                if (Common.Show_BScan)
                {
                    BScanMaskingRect.X = 0;
                    BScanMaskingRect.Y = 0;
                    setupSingleSurface(ref MaskingBScanSurface, BScanMaskingRect, 0, 0, 0, colorBackground_uint);
                    vBuffer.SetData(MaskingBScanSurface, 0, 0);
                    d3dDevice.SetStreamSource(0, vBuffer, 0);
                    // The four vertices are ordered top-left, top-right, bottom-left,
                    // bottom-right, so a two-triangle strip (0,1,2) and (1,2,3) fills the
                    // rectangle.
                    d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);

                    BScanMaskingRect.X = ControlWidth - SideOffset;
                    BScanMaskingRect.Y = 0;
                    setupSingleSurface(ref MaskingBScanSurface, BScanMaskingRect, 0, 0, 0, colorBackground_uint);
                    vBuffer.SetData(MaskingBScanSurface, 0, 0);
                    d3dDevice.SetStreamSource(0, vBuffer, 0);
                    d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);

                    BScanMaskingRect.X = ControlWidth - SideOffset;
                    BScanMaskingRect.Y = ControlHeight - TopBottomOffset;
                    setupSingleSurface(ref MaskingBScanSurface, BScanMaskingRect, 0, 0, 0, colorBackground_uint);
                    vBuffer.SetData(MaskingBScanSurface, 0, 0);
                    d3dDevice.SetStreamSource(0, vBuffer, 0);
                    d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
                }
                #endregion

                #region Masking top and bottom(overlaps the left and right rectangles
                // The bottom quad is drawn whether or not the B-scan is shown.
                BScanMaskingRect.X = 0;
                BScanMaskingRect.Y = ControlHeight - TopBottomOffset;
                setupSingleSurface(ref MaskingBScanSurface, BScanMaskingRect, 0, 0, 0, colorBackground_uint);
                vBuffer.SetData(MaskingBScanSurface, 0, 0);
                d3dDevice.SetStreamSource(0, vBuffer, 0);
                d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
                #endregion
                // The vertex array is dropped and the buffer disposed at the end, so nothing from
                // this method persists between calls.
                MaskingBScanSurface = null;
                vBuffer.Dispose();
                return true;
            }
            catch (Exception)
            {
                vBuffer.Dispose();
                return false;
            }
        }
     
        /// <summary>
        /// Loads the clear colour and masking colour from Common; Init calls it first, so a rebuild
        /// picks up changed settings.
        /// </summary>
        public void SetupColours()
        {
            BackgroundColour = Common.BackgroundColour3D;
            colorBackground_uint = (uint)Common.colorBackground.ToArgb();
        }

        /// <summary>
        /// Sets up the device and everything tied to it in a fixed order: colours, device, fonts,
        /// event handlers, then render states through ResetDevice. Any exception is swallowed,
        /// leaving the later steps undone.
        /// </summary>
        private void Init()
        {
            try
            {
                SetupColours();
            
                #region initailise devices and drivers
                // The device and control are passed by ref so the helper can assign the created
                // device to d3dDevice.
                CommonDirectX.InitializeDirectX(ref currentControl, ref d3dDevice);
                #endregion



                #region Font definition
                // Existing fonts are disposed first because Init also runs from the device-lost
                // handler; each GDI font and the Direct3D font wrapping it are recreated together.
                if (localFont != null)
                {
                    localFont.Dispose();
                }
                if (font != null)
                {
                    font.Dispose();
                }


                localFont = new System.Drawing.Font("Arial", 10.0f, System.Drawing.FontStyle.Bold);
                font = new Microsoft.DirectX.Direct3D.Font(d3dDevice,localFont);

                if (localFontMouse != null)
                {
                    localFontMouse.Dispose();
                }
                if (fontMouse != null)
                {
                    fontMouse.Dispose();
                }
                localFontMouse = new System.Drawing.Font("Arial", 9.0f, System.Drawing.FontStyle.Regular);
                fontMouse = new Microsoft.DirectX.Direct3D.Font(d3dDevice,localFontMouse);
              
                #endregion

                // DeviceReset reapplies render states, DeviceLost tries to rebuild once the device
                // can be reset, and the resizing handler leaves the resize allowed.
                d3dDevice.DeviceReset += new System.EventHandler(this.OnResetDevice);
                d3dDevice.DeviceLost += new System.EventHandler(d3dDevice_DeviceLost);
                d3dDevice.DeviceResizing += new System.ComponentModel.CancelEventHandler(d3dDevice_DeviceResizing);
                // Applies the initial render states directly, because the DeviceReset event only
                // fires on later resets.
                ResetDevice();
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// While the device cannot yet be reset nothing is done; once CheckCooperativeLevel
        /// reports that it can be reset, everything is rebuilt.
        /// </summary>
        public void d3dDevice_DeviceLost(object sender, EventArgs e)
        {
            if (Common.StopResetingDirectXDuringInitialisation3D)
            {
                return;
            }

            // Device is lost; it is rebuilt only once it can be reset
            try
            {
                // Test the cooperative mode to see if it's okay
                // to reset yet
                int cooperativeResult;
                // CheckCooperativeLevel returns false while the device is unusable. Only the
                // DeviceNotReset result, meaning the device can now be reset, throws, and the
                // catch below turns that into a full Init; a device that is still lost falls
                // through and nothing happens.
                if (!d3dDevice.CheckCooperativeLevel(out cooperativeResult) && cooperativeResult == (int)ResultCode.DeviceNotReset)
                {
                    throw new DeviceNotResetException();
                }
            }
            catch (DeviceNotResetException)
            {
                try
                {
                    Init();
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Leaves e.Cancel untouched in every case, so the device resize goes ahead.
        /// </summary>
        void d3dDevice_DeviceResizing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(Common.StopResetingDirectXDuringInitialisation3D)
            {

            }
        }

        /// <summary>
        /// Full refresh: reapplies render states, rebuilds the scene geometry and draws a frame.
        /// Any exception is swallowed and the frame is skipped.
        /// </summary>
        public void ResetDrawing()
        {
            try
            {
                if (Common.StopResetingDirectXDuringInitialisation3D)
                {
                    return;
                }
                ResetDevice();
                DefineSurroundingObjects(Common.Selected3DAreaRectangleSurroundingObjects);
                Render();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// A device reset restores Direct3D render states to their defaults, so this handler
        /// reapplies them.
        /// </summary>
        public void OnResetDevice(object sender, EventArgs e)
        {
            if (Common.StopResetingDirectXDuringInitialisation3D)
            {
                return;
            }

            ResetDevice();
        }

        /// <summary>
        /// Applies render states, builds the materials, recomputes the scan dimensions and the
        /// background rectangle, and creates the cone mesh. An exception is shown in a message box
        /// and the remaining steps are skipped.
        /// </summary>
        private void ResetDevice()
        {

            try
            {

                d3dDevice.RenderState.ZBufferEnable = true;
                d3dDevice.RenderState.FillMode = FillMode.Solid;
                // Saved so the wireframe highlight routines can put back the solid fill mode.
                FillMode_Previous = d3dDevice.RenderState.FillMode;     
                // Linear fog toward white, starting 500 units from the camera and complete at
                // 5000; the density setting only applies to the exponential fog modes.
                d3dDevice.RenderState.FogColor = Color.White;
                d3dDevice.RenderState.FogDensity = 0.5f;
                d3dDevice.RenderState.FogEnable = true;
                d3dDevice.RenderState.FogStart = 500;
                d3dDevice.RenderState.FogEnd = 5000;
                d3dDevice.RenderState.FogTableMode = FogMode.Linear;
                // Multisample and antialiased-line states are switched on only when the device
                // capabilities report support.
                caps = d3dDevice.DeviceCaps;
                if (caps.RasterCaps.SupportsMultisampleToggle == true)
                {
                    d3dDevice.RenderState.MultiSampleAntiAlias = true;
                }
                else
                {
                    d3dDevice.RenderState.MultiSampleAntiAlias = false;
                }
                d3dDevice.RenderState.ShadeMode = ShadeMode.Gouraud;
                d3dDevice.RenderState.DitherEnable = true;
                if (caps.LineCaps.SupportsAntiAlias == true)
                {
                    d3dDevice.RenderState.AntiAliasedLineEnable = true;
                }
                else
                {
                    d3dDevice.RenderState.AntiAliasedLineEnable = false;
                }

                d3dDevice.SetRenderState(RenderStates.CullMode, 1);

                // These blend factors take effect only when AlphaBlendEnable is on; the draw
                // routines here set it off after drawing.
                d3dDevice.RenderState.SourceBlend = Blend.InvSourceColor;
                d3dDevice.RenderState.DestinationBlend = Blend.InvDestinationColor;
                d3dDevice.RenderState.AlphaSourceBlend = Blend.SourceAlpha;

                // Turn on ambient lighting 
                d3dDevice.RenderState.Ambient = Color.White;
                


                MinimumMtrl = new Microsoft.DirectX.Direct3D.Material();
                // The minimum threshold is turned into a 0 to 1 ratio of the measurement maximum
                // and mapped to a colour, e.g. 250 of 1000 gives 0.25. The colour is also written
                // back to Common.Minimum3DColour.
                Common.Minimum3DColour = ColourClass.getColourValue((Common.CScan_Minimum_Lower_Threshold / (float)TALTEREX.Common.MeasurmentColourMax));
                MinimumMtrl.Diffuse = Common.Minimum3DColour;
                MinimumMtrl.Ambient = Common.Minimum3DColour;
                MinimumMtrl.Emissive = Common.Minimum3DColour;

                MaximumMtrl = new Microsoft.DirectX.Direct3D.Material();
                // Same mapping for the maximum threshold, e.g. 900 of 1000 gives 0.9.
                Common.Maximum3DColour = ColourClass.getColourValue((Common.CScan_Maximum_Higher_Threshold / (float)TALTEREX.Common.MeasurmentColourMax));
                MaximumMtrl.Diffuse = Common.Maximum3DColour;
                MaximumMtrl.Ambient = Common.Maximum3DColour;
                MaximumMtrl.Emissive = Common.Maximum3DColour;

                AxisXMtrl=new Microsoft.DirectX.Direct3D.Material();
                AxisXMtrl.Diffuse=Color.Green;
                AxisXMtrl.Ambient = Color.Green;
                AxisXMtrl.Emissive = Color.Green;

                AxisYMtrl = new Microsoft.DirectX.Direct3D.Material();
                AxisYMtrl.Diffuse = Color.Red;
                AxisYMtrl.Ambient = Color.Red;
                AxisYMtrl.Emissive = Color.Red;

                AxisZMtrl = new Microsoft.DirectX.Direct3D.Material();
                AxisZMtrl.Diffuse = Color.Blue;
                AxisZMtrl.Ambient = Color.Blue;
                AxisZMtrl.Emissive = Color.Blue;

                DatumMtrl = new Microsoft.DirectX.Direct3D.Material();
                DatumMtrl.Diffuse = Color.DarkOrange;
                DatumMtrl.Ambient = Color.DarkOrange;
                DatumMtrl.Emissive = Color.DarkOrange;

                // One default magenta material so the mesh loop has an entry;
                // DefineSurroundingObjects replaces the array when the mesh file supplies
                // materials. Material is a struct, so array elements can be set field by field.
                SOLRITRAMtrls = new Material[1];
                SOLRITRAMtrls[0].Diffuse = Color.Magenta;
                SOLRITRAMtrls[0].Ambient = Color.Magenta;
                SOLRITRAMtrls[0].Emissive = Color.Magenta;

                // Samples per row and rows per scan, truncated to int; e.g. a width of 300 saved
                // every 2 units gives 150 samples.
                width_of_scan = (int)(Common.CScanWidth / Common.CScan_SaveEveryPosition);
                height_of_scan = (int)(Common.CScanLength / Common.CScan_VerticalIncrement);
                AreaBackgroundDefine.X = 0;
                AreaBackgroundDefine.Y = 0;
                // Negative width because columns run along negative X; e.g. 150 samples at step 2
                // give (-150 + 1) * 2 = -298.
                AreaBackgroundDefine.Width = (int)((-width_of_scan+1)* Common.CScan_SaveEveryPosition);
                AreaBackgroundDefine.Height = (Common.CScanLength-1)*1;

                // A cylinder with radius 0 at one end and 3 at the other is a cone. It is centred
                // on its own origin along Z, and the computed normals let the material lighting
                // shade it.
                AxisCones = Mesh.Cylinder(d3dDevice, 0, 3, AxisConeLength, 20, 20);
                AxisCones.ComputeNormals();
            }
            catch (Exception E)
            {
                MessageBox.Show(E.ToString());
            }
        }


        /// <summary>
        /// When the C-scan is not flipped, mirrors the rectangle about the scan width so it lines
        /// up with the negative-X geometry; when flipped it is returned unchanged. E.g. X -100,
        /// Width 98, CScanWidth 300: -100 + 300 = 200, negated to -200, minus 98 gives -298.
        /// </summary>
        private Rectangle SetupBackgroundCoordinates(Rectangle rect)
        {

            #region Width         
            if (Common.FlipCScan3D == false)
            {
                rect.X += Common.CScanWidth;
                rect.X *= -1;
                rect.X -= rect.Width;
            }
            #endregion
            return rect;
        }

        /// <summary>
        /// Rebuilds every scene object for a selection rectangle in scan units. It clamps and
        /// stores the rectangle, maps it into world coordinates, and centres the view on it through
        /// X and Y. It then builds the top plate, axis lines, bounding box, edge strips and datum
        /// cylinder and loads the mesh from file, all on the current d3dDevice.
        /// </summary>
        public void DefineSurroundingObjects(Rectangle AreaBackground)
        {
            width_of_scan = (int)(Common.CScanWidth / Common.CScan_SaveEveryPosition);
            height_of_scan = (int)(Common.CScanLength / Common.CScan_VerticalIncrement);

            // An origin at or below zero is moved to one sample step and the width shrinks by the
            // same amount, keeping the right edge fixed: X 0, Width 100, step 2 gives X 2, Width
            // 98, right edge still 100.
            if (AreaBackground.X <= 0)
            {
               AreaBackground.Width -= (int)((AreaBackground.X) + (Common.CScan_SaveEveryPosition));
               AreaBackground.X = (int)(Common.CScan_SaveEveryPosition);
            }

            // Same clamp along Y, using the vertical increment.
            if (AreaBackground.Y <= 0)
            {
                AreaBackground.Height -= (int)((AreaBackground.Y) + (Common.CScan_VerticalIncrement));
                AreaBackground.Y = (int)(Common.CScan_VerticalIncrement);
            }

            #region for drawing the
            AreaBackgroundOriginal = AreaBackground;
            #endregion
           
            // Shifts X by the selected area's width in distance units and negates it to reach
            // negative world X. E.g. X 2 plus 49 samples * 2 gives 100, then -100, before the
            // flip-dependent mirroring.
            AreaBackground.X += (int)(Common.Selected3DAreaRectangle.Width * TALTEREX.Common.CScan_SaveEveryPosition);
            AreaBackground.X *= -1;
            AreaBackground = SetupBackgroundCoordinates(AreaBackground);
            AreaBackgroundTemp = AreaBackground;

            // Negative centre of the mapped rectangle, with integer halving: X -298 and Width 98
            // give 298 - 49 = 249, which moves the centre at -249 to 0.
            X = (-AreaBackground.X - AreaBackground.Width / 2);
            Y = (-AreaBackground.Y - AreaBackground.Height / 2);
            

            #region Define Top of plate vertex
            Fill_TopOfPlateVertex2(AreaBackground);
            #endregion

            // Full axis lines through the origin, uploaded to a new dynamic buffer each call.
            DefineAxisLines(AxisLength, false, ref vertsAxisLines);
           
            #region vertex buffer
                
            vBufferAxisCoordinates = new VertexBuffer(typeof(CustomVertex.PositionColored), vertsAxisLines.Length, d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
            vBufferAxisCoordinates.SetData(vertsAxisLines, 0, LockFlags.None);
            #endregion

            // Half axes from the origin, X toward negative and Y and Z toward positive, in a
            // second buffer.
            DefineAxisLines(StaticAxisLength, true, ref vertsStaticAxisLines);
            #region vertex buffer

            vBufferStaticAxisCoordinates = new VertexBuffer(typeof(CustomVertex.PositionColored), vertsStaticAxisLines.Length, d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
            vBufferStaticAxisCoordinates.SetData(vertsStaticAxisLines, 0, LockFlags.None);
            #endregion
           

            #region Define surrounding grid
            DefineSurroundingGrid2(AreaBackground);
            #endregion

            // Each edge strip is built vertex array first, because the index fill returns early
            // when its edge vertex array is null.
            if (Surface_verts != null)
            {
                try
                {
               
                    #region Define Edges for Top Plate
                    // Row numbers come from the clamped rectangle in scan units; e.g. Y 2, Height
                    // 98 and increment 2 give a top row of 50 and a bottom row of 1.
                    Fill_VertexBuffer_Edge_Horizontal((int)((AreaBackgroundOriginal.Y + AreaBackgroundOriginal.Height) / Common.CScan_VerticalIncrement), Common.Edge.Top);
                    Fill_IndexBuffer_Edge_Horizontal(Common.Edge.Top);

                    Fill_VertexBuffer_Edge_Horizontal((int)((AreaBackgroundOriginal.Y) / Common.CScan_VerticalIncrement), Common.Edge.Bottom);
                    Fill_IndexBuffer_Edge_Horizontal(Common.Edge.Bottom);

                    // Column numbers use the sample step; e.g. X 2 and Width 98 at step 2 give
                    // columns 1 and 50.
                    Fill_VertexBuffer_Edge_Vertical((int)((AreaBackgroundOriginal.X) / Common.CScan_SaveEveryPosition), Common.Edge.Left);
                    Fill_IndexBuffer_Edge_Vertical(Common.Edge.Left);

                    Fill_VertexBuffer_Edge_Vertical((int)((AreaBackgroundOriginal.X + AreaBackgroundOriginal.Width) / Common.CScan_SaveEveryPosition), Common.Edge.Right);
                    Fill_IndexBuffer_Edge_Vertical(Common.Edge.Right);
                    #endregion
                }
                catch (Exception)
                {
                    
                }
            }
            #region Datum line 
            // Cylinder of radius 4 and length MeasurmentColourMax with 10 slices and one stack,
            // centred on its own origin along Z.
            DatumMesh = Mesh.Cylinder(d3dDevice, 4, 4, (float)Common.MeasurmentColourMax, 10, 1);
            DatumMesh.ComputeNormals();
            #endregion

            #region SOLRITRA developer type

            try
            {
                ExtendedMaterial[] mtrl;

                // The path is relative to the process working directory. If the file cannot be
                // loaded, the catch below swallows the error and the mesh is not replaced.
                // Managed-pool meshes are restored by Direct3D after a device reset.
                SOLRITRAMesh = Mesh.FromFile("./SOLRITRA.x", MeshFlags.Managed, d3dDevice, out mtrl);

                if (mtrl != null && mtrl.Length > 0)
                {
                    SOLRITRAMtrls = new Microsoft.DirectX.Direct3D.Material[mtrl.Length];
                    SOLRITRATextures = new Microsoft.DirectX.Direct3D.Texture[mtrl.Length];

                    for (int loop = 0; loop < mtrl.Length; loop++)
                    {
                        SOLRITRAMtrls[loop] = mtrl[loop].Material3D;
                        // Subsets without a texture name keep a null texture slot, which
                        // DrawSOLRITRA binds so that subset draws untextured.
                        if ((mtrl[loop].TextureFilename != null) && (mtrl[loop].TextureFilename != string.Empty))
                        {
                            SOLRITRATextures[loop] = TextureLoader.FromFile(d3dDevice, mtrl[loop].TextureFilename);
                        }
                    }
                }
             }      
            catch(Exception )
            {

            }
            #endregion


        }

        /// <summary>
        /// Puts the camera back at theta and phi of pi/2 and a radius of 400, so the eye sits on +Z
        /// 400 units from the origin. The C-scan form's trackbar is set to the same 400 when the
        /// form exists.
        /// </summary>
        public void ResetCamera()
        {
            theta = (float)(Math.PI / 2);
            phi = (float)(Math.PI / 2);
            if (TALTEREX.Program.ParentForm.ChildForm_CScanForm != null)
            {
                TALTEREX.Program.ParentForm.ChildForm_CScanForm.trackBar3.Value = 400;
            }
            radius = 400;
            yaw = 0.0f;
            yaw_output_angle = 0.0f;
        }

        /// <summary>
        /// Builds the main projection and an orbit view. The projection has a 45-degree vertical
        /// field of view and the control's aspect ratio; the eye sits on a sphere of the given
        /// radius, looking at the origin with +Y up.
        /// </summary>
        private void SetupCamera()
        {
            d3dDevice.Transform.World = Matrix.Identity;
            d3dDevice.Transform.Projection = Matrix.PerspectiveFovLH((float)(Math.PI / 4), (float)this.currentControl.Width / this.currentControl.Height, nearPlane, farPlane);


            // Keeps theta strictly between 0 and pi so the eye does not land on the Y axis. There
            // the view direction would be parallel to the up vector and LookAtLH would degenerate.
            if (theta > Math.PI)
            {
                theta = (float)((Math.PI) - 0.01);
            }

            if (theta <= 0)
            {
                theta = 0.01f;
            }


            // Spherical to Cartesian with Y up: radius 400, theta pi/3 and phi pi/2 give X 0, Y
            // 400 * 0.5 = 200, Z 400 * 0.866 = 346.4.
            XSatellitePosition = radius * (float)(Math.Sin(theta) * Math.Cos(phi));
            YSatellitePosition = radius * (float)(Math.Cos(theta));
            ZSatellitePosition = radius * (float)(Math.Sin(theta) * Math.Sin(phi));


            d3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(XSatellitePosition, YSatellitePosition, ZSatellitePosition),
                                                        new Vector3(0.0f, 0.0f, 0.0f),
                                                        new Vector3(0.0f, 1.0f, 0.0f));

          
        }

        /// <summary>
        /// Same orbit as SetupCamera but at fixedRadius, with its own near and far planes and face
        /// culling off, so the axis view keeps its size whatever the zoom.
        /// </summary>
        private void SetupAxisCamera()
        {


            d3dDevice.RenderState.CullMode = Cull.None;
            d3dDevice.Transform.World = Matrix.Identity;
            d3dDevice.Transform.Projection = Matrix.PerspectiveFovLH((float)(Math.PI / 4), (float)this.AxisViewPort.Width / this.AxisViewPort.Height, 1, 1000.0f);


            if (theta > Math.PI)
            {
                theta = (float)((Math.PI) - 0.01);
            }

            if (theta <= 0)
            {
                theta = 0.01f;
            }
            XSatellitePosition = fixedRadius * (float)(Math.Sin(theta) * Math.Cos(phi));
            YSatellitePosition = fixedRadius * (float)(Math.Cos(theta));
            ZSatellitePosition = fixedRadius * (float)(Math.Sin(theta) * Math.Sin(phi));


            d3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(XSatellitePosition, YSatellitePosition, ZSatellitePosition),
                                                        new Vector3(0.0f, 0.0f, 0.0f),
                                                        new Vector3(0.0f, 1.0f, 0.0f));


        }


        /// <summary>
        /// Writes four corners of the rectangle at Z = 0 in strip order, top-left, top-right,
        /// bottom-left, bottom-right, starting at vertexIndexStart and shifted by the offsets. The
        /// target array needs at least vertexIndexStart + 4 slots.
        /// </summary>
        private void setupSingleSurface_2Triangle(ref CustomVertex.PositionColored[] vertsSingleSurface, RectangleF surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY, uint Colour)
        {
            rectangleVectors = new Vector3[4];

            #region setup actual surface we want to render
            rectangleVectors[0].X = surfaceDescription.X;
            rectangleVectors[0].Y = surfaceDescription.Y;
            rectangleVectors[0].Z = 0;

            rectangleVectors[1].X = surfaceDescription.Right;
            rectangleVectors[1].Y = surfaceDescription.Y;
            rectangleVectors[1].Z = 0;

            rectangleVectors[2].X = surfaceDescription.X;
            rectangleVectors[2].Y = surfaceDescription.Y + surfaceDescription.Height;
            rectangleVectors[2].Z = 0;

            rectangleVectors[3].X = surfaceDescription.Right;
            rectangleVectors[3].Y = surfaceDescription.Y + surfaceDescription.Height;
            rectangleVectors[3].Z = 0;
            #endregion

            int[] translation_rect = new int[] { 0, 1, 2, 3 };
            int translated;

            int debug_loop = 0;

            vertexLoop = vertexIndexStart;
            while (vertexLoop < vertexIndexStart + (4))
            {
                translated = translation_rect[debug_loop];
                vertsSingleSurface[vertexLoop].Color = (int)Colour;
                vertsSingleSurface[vertexLoop].X = rectangleVectors[translated].X + OffsetX;
                vertsSingleSurface[vertexLoop].Y = rectangleVectors[translated].Y + OffsetY;
                vertsSingleSurface[vertexLoop].Z = rectangleVectors[translated].Z;
                debug_loop++;
                vertexLoop++;
            }
            rectangleVectors = null;
        } 

        /// <summary>
        /// Like setupSingleSurface_2Triangle, but at the field Z and with the bottom row first
        /// (corners 2, 3, 0, 1). The vertex at array index 0 is coloured black instead of Colour,
        /// so only a call with vertexIndexStart 0 gets a black first vertex.
        /// </summary>
        private void setupSingleSurfaceStrip(ref CustomVertex.PositionColored[] vertsSingleSurface, RectangleF surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY, uint Colour)
        {
            rectangleVectors = new Vector3[4];

            #region setup actual surface we want to render
            rectangleVectors[0].X = surfaceDescription.X;
            rectangleVectors[0].Y = surfaceDescription.Y;
            rectangleVectors[0].Z = Z;

            rectangleVectors[1].X = surfaceDescription.Right;
            rectangleVectors[1].Y = surfaceDescription.Y;
            rectangleVectors[1].Z = Z;

            rectangleVectors[2].X = surfaceDescription.X;
            rectangleVectors[2].Y = surfaceDescription.Y + surfaceDescription.Height;
            rectangleVectors[2].Z = Z;

            rectangleVectors[3].X = surfaceDescription.Right;
            rectangleVectors[3].Y = surfaceDescription.Y + surfaceDescription.Height;
            rectangleVectors[3].Z = Z;
            #endregion

            int[] translation_rect = new int[] { 2, 3, 0,1 };
            int translated;

            int debug_loop = 0;

            vertexLoop = vertexIndexStart;
            while (vertexLoop < vertexIndexStart + (4))
            {
                translated = translation_rect[debug_loop];

                if (vertexLoop == 0)
                {
                    #region strip buffer
                    vertsSingleSurface[vertexLoop].Color = Color.Black.ToArgb();
                    #endregion
                }
                else
                {
                    vertsSingleSurface[vertexLoop].Color = (int)Colour;
                }
                vertsSingleSurface[vertexLoop].X = rectangleVectors[translated].X + OffsetX;
                vertsSingleSurface[vertexLoop].Y = rectangleVectors[translated].Y + OffsetY;
                vertsSingleSurface[vertexLoop].Z = rectangleVectors[translated].Z;
                debug_loop++;
                vertexLoop++;
            }
            rectangleVectors = null;
        }

        /// <summary>
        /// Writes six fan vertices: the rectangle's centre raised to the Z argument, then corners
        /// (X,Y), (X,bottom), (right,bottom), (right,Y) and (X,Y) again, giving four triangles
        /// around the centre. E.g. rectangle 0,0,10,10 with Z 5 puts the centre at (5,5,5). The Z
        /// parameter hides the field Z.
        /// </summary>
        private void setupSingleSurface(ref CustomVertex.PositionColored[] vertsSingleSurface, RectangleF surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY, uint Colour,float Z)
        {
            rectangleVectors = new Vector3[5];

            #region setup actual surface we want to render
            rectangleVectors[0].X = surfaceDescription.X;
            rectangleVectors[0].Y = surfaceDescription.Y;
            rectangleVectors[0].Z = 0;

            rectangleVectors[1].X = surfaceDescription.Right;
            rectangleVectors[1].Y = surfaceDescription.Y;
            rectangleVectors[1].Z = 0;

            rectangleVectors[2].X = surfaceDescription.X;
            rectangleVectors[2].Y = surfaceDescription.Y + surfaceDescription.Height;
            rectangleVectors[2].Z = 0;

            rectangleVectors[3].X = surfaceDescription.Right;
            rectangleVectors[3].Y = surfaceDescription.Y + surfaceDescription.Height;
            rectangleVectors[3].Z = 0;


            rectangleVectors[4].X = surfaceDescription.X + surfaceDescription.Width / 2;
            rectangleVectors[4].Y = surfaceDescription.Y + surfaceDescription.Height / 2;
            rectangleVectors[4].Z = Z;
            #endregion

            int[] translation_rect = new int[]{4,0,2,3,1,0};
            int translated;

            int debug_loop = 0;

            vertexLoop = vertexIndexStart;
            while (vertexLoop < vertexIndexStart + (6))
            {
                translated = translation_rect[debug_loop];

                if (vertexLoop == 0)
                {
                    #region strip buffer
                    vertsSingleSurface[vertexLoop].Color = Color.Black.ToArgb();
                    #endregion
                }
                else
                {
                    vertsSingleSurface[vertexLoop].Color = (int)Colour;
                }
                vertsSingleSurface[vertexLoop].X = rectangleVectors[translated].X + OffsetX;
                vertsSingleSurface[vertexLoop].Y = rectangleVectors[translated].Y + OffsetY;
                vertsSingleSurface[vertexLoop].Z = rectangleVectors[translated].Z;
                debug_loop++;
                vertexLoop++;
            }
            rectangleVectors = null;


       }

        /// <summary>
        /// Screen-space version: four corners in strip order at depth zPlaneCoordinate, all in one
        /// colour, written from vertexIndexStart.
        /// </summary>
        private void setupSingleSurface(ref CustomVertex.TransformedColored[] vertsSingleSurface, Rectangle surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY, uint Colour)
        {
            rectangleVectors2D = new Vector2[4];
            textureVectors = new Vector2[4];

            #region setup actual surface we want to render
            rectangleVectors2D[0].X = surfaceDescription.X;
            rectangleVectors2D[0].Y = surfaceDescription.Y;

            rectangleVectors2D[1].X = surfaceDescription.Right;
            rectangleVectors2D[1].Y = surfaceDescription.Y;

            rectangleVectors2D[2].X = surfaceDescription.X;
            rectangleVectors2D[2].Y = surfaceDescription.Y + surfaceDescription.Height;

            rectangleVectors2D[3].X = surfaceDescription.Right;
            rectangleVectors2D[3].Y = surfaceDescription.Y + surfaceDescription.Height;
            #endregion

            vertexLoop = vertexIndexStart;
            while (vertexLoop < vertexIndexStart + (4))
            {
                vertsSingleSurface[vertexLoop].X = rectangleVectors2D[vertexLoop - vertexIndexStart].X + OffsetX;
                vertsSingleSurface[vertexLoop].Y = rectangleVectors2D[vertexLoop - vertexIndexStart].Y + OffsetY;
                vertsSingleSurface[vertexLoop].Z = zPlaneCoordinate;
                vertsSingleSurface[vertexLoop].Color = (int)Colour;
                vertexLoop++;
            }
            rectangleVectors = null;
            textureVectors = null;
        }

        /// <summary>
        /// Builds one triangle strip per row over a (w + 1)-wide vertex grid, alternating a vertex
        /// from row y with the one below it. W = 2 gives row 0 as 0,3,1,4,2,5 and row 1 as
        /// 3,6,4,7,5,8. Each row holds 2w + 2 indices, enough for 2w triangles.
        /// </summary>
        public void Fill_IndexBuffer()
        {

            #region index buffer fill
            indices = new int[height_of_scan, 2 + (2 * width_of_scan)];

            y_loop_IB = 0;
            while (y_loop_IB < height_of_scan)
            {
                index = 0;
                x_loop_IB = 0;
                while (x_loop_IB < ((width_of_scan * 2) + 2))
                {
                    indices[y_loop_IB, x_loop_IB] = (int)(index + (y_loop_IB * (width_of_scan + 1)));
                    index++;
                    x_loop_IB = x_loop_IB + 2;
                }

                index = 0;
                x_loop_IB = 1;
                while (x_loop_IB < ((width_of_scan * 2) + 2))
                {
                    indices[y_loop_IB, x_loop_IB] = (width_of_scan + 1 + index + (y_loop_IB * (width_of_scan + 1)));
                    index++;
                    x_loop_IB = x_loop_IB + 2;
                }
                y_loop_IB++;
            }


            iBuffer = new IndexBuffer(typeof(int), indices.Length, this.d3dDevice, 0, Pool.Managed);
            iBuffer.SetData(indices, 0, LockFlags.None);
            #endregion
        }

        /// <summary>
        /// Fills a single (w + 1) by (h + 1) grid from the 2D layer Common.CurrentCScanLayer_2D.
        /// Column x goes to X = -x, row y to Y = y and the sample to Z, and the colour comes from
        /// the sample's share of MeasurmentColourMax.
        /// </summary>
        [Obsolete]
        public void Fill_VertexBuffer()
        {
            #region Vertex buffer fill
            this.Surface_verts = null;
            vBuffer.Dispose();
            this.Surface_verts = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[(width_of_scan + 1) * (height_of_scan + 1)];
            vBuffer = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Surface_verts.Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);

            if ((Program.ParentForm.ChildForm_CScanForm != null)
                && (Program.ParentForm.ChildForm_CScanForm.drawCscan1 != null)
                && (Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan != null)
                && (Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.gridTex != null))
            {
                GridText = Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.gridTex;
            }

            vertexCount = 0;
            colourChange = 0;
            for (int loop_y = 0; loop_y <= height_of_scan; loop_y++)
            {
                for (int loop_x = 0; loop_x <= width_of_scan; loop_x++)
                {
                    ptrPosition = (int)((loop_y * (Common.CScanWidth / Common.CScan_SaveEveryPosition)) + loop_x);

                    if (AnalyseData.cScanBuffer != null)
                    {
                        ValueInPosition = AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][ptrPosition];
                    }
                    else
                    {
                        ValueInPosition = 0;
                    }
                    ValueInPositionRatio = (float)(ValueInPosition / ((float)Common.MeasurmentColourMax));

                    Surface_verts[vertexCount].Position = new Vector3((float)(-loop_x), (float)(loop_y), (float)(ValueInPosition));

                    Surface_verts[vertexCount].Color = ColourClass.getColourValue(ValueInPositionRatio).ToArgb();
                    vertexCount++;
                    colourChange = colourChange + 10;
                    if (colourChange > 255)
                    {
                        colourChange = 0;
                    }
                }

            }
            vBuffer.SetData(Surface_verts, 0, LockFlags.None);
            #endregion
        }

        /// <summary>
        /// Writes the fan indices for one layer. Each row of vertices holds w corners then w - 1
        /// centre vertices, so the centre of cell (x, y) is at w + x + (2w - 1) * y plus the
        /// layer's vertex offset. Each row lists the centre, then corners (x,y), (x,y+1),
        /// (x+1,y+1), (x+1,y), and (x,y) again. With w = 4, cell (0,0) gives 4, 0, 7, 8, 1, 0.
        /// </summary>
        private void GenerateSurfaceIndicies(ref int[,] indices, int indexOffset, int vertexOffset)
        {
            widthIndex = (float)(Common.CScanWidth / Common.CScan_SaveEveryPosition);
            OneRowJump = (int)((widthIndex + widthIndex) - 1);
            initialDatumPositionIndex = (int)((float)widthIndex);

            #region Surface indexes
            for (int loop_y = 0; loop_y < height_of_scan - 1; loop_y++)
            {
                for (int loop_x = 0; loop_x < width_of_scan; loop_x++)
                {
                    DatumPositionIndex = initialDatumPositionIndex + loop_x + (OneRowJump * loop_y) + vertexOffset;
                    // Table rows are numbered x + w * y plus indexOffset, the same numbering the
                    // pickers use to find a cell.
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 0] = DatumPositionIndex;
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 1] = (int)(DatumPositionIndex - widthIndex);
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 2] = (int)(DatumPositionIndex + (widthIndex - 1));
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 3] = (int)(DatumPositionIndex + (widthIndex));
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 4] = (int)(DatumPositionIndex - widthIndex + 1);
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 5] = (int)(DatumPositionIndex - widthIndex);
                }
            }

            #endregion

        }

        /// <summary>
        /// Sizes the table for both layers, then writes the bottom layer from row 0 with vertex
        /// offset 0 and the top layer from row h * w with the offset stored by the vertex fill.
        /// Fill_VertexBuffer_Fan_New must therefore have run first.
        /// </summary>
        public void Fill_IndexBuffer_Fan_New()
        {
            indices = null; // creating indecies
            indices = new int[((height_of_scan) * width_of_scan * NumberOfSurfacesToDraw), numberOfVerticiesPerRectangle];// Quad indecies per window section length (width*2 since we have two cases(plus 2 makes it an even number)

            index = 0;

            #region Surface indicies
            GenerateSurfaceIndicies(ref indices, 0, 0);
            GenerateSurfaceIndicies(ref indices, (height_of_scan) * (width_of_scan), ReturnedNumberOfVerticies[0]);
            #endregion

            if (iBuffer != null)
            {
                iBuffer.Dispose();
            }

            iBuffer = new IndexBuffer(typeof(int), indices.Length, d3dDevice, Usage.Dynamic, Pool.Default);
            iBuffer.SetData(indices, 0, LockFlags.None);
        }

        /// <summary>
        /// Same cell addressing as the fan layout, but each cell gets four separate triangles
        /// sharing its centre c: ((x,y+1), c, (x,y)), ((x,y), c, (x+1,y)), ((x+1,y), c, (x+1,y+1))
        /// and ((x+1,y+1), c, (x,y+1)). With w = 4, cell (0,0) gives 7,4,0 / 0,4,1 / 1,4,8 / 8,4,7.
        /// </summary>
        private void GenerateSurfaceIndicies_TriangleList(ref int[,] indices, int indexOffset, int vertexOffset)
        {
            widthIndex = (float)(Common.CScanWidth / Common.CScan_SaveEveryPosition);
            OneRowJump = (int)((widthIndex + widthIndex) - 1);
            initialDatumPositionIndex = (int)((float)widthIndex);

            #region Surface indexes
            for (int loop_y = 0; loop_y < height_of_scan - 1; loop_y++)
            {
                for (int loop_x = 0; loop_x < width_of_scan; loop_x++)
                {
                    DatumPositionIndex = initialDatumPositionIndex + loop_x + (OneRowJump * loop_y) + vertexOffset;
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 00] = (int)(DatumPositionIndex + (widthIndex - 1));    // Triangle 1
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 01] = DatumPositionIndex;
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 02] = (int)(DatumPositionIndex - widthIndex);


                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 03] = (int)(DatumPositionIndex - widthIndex);         // Triangle 2
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 04] = DatumPositionIndex;
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 05] = (int)(DatumPositionIndex - widthIndex + 1);

                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 06] = (int)(DatumPositionIndex - widthIndex + 1);  // Triangle 3 
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 07] = DatumPositionIndex;
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 08] = (int)(DatumPositionIndex + (widthIndex));

                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 09] = (int)(DatumPositionIndex + (widthIndex));   // Triangle 4
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 10] = DatumPositionIndex;
                    indices[loop_x + ((int)widthIndex * loop_y) + indexOffset, 11] = (int)(DatumPositionIndex + (widthIndex - 1));
                }
            }

            #endregion

        }

        /// <summary>
        /// Twelve indices per cell, which DrawSurface relies on when it turns a row and column into
        /// a start index. Like the fan version, it needs the vertex fill to have stored the top
        /// layer's offset first.
        /// </summary>
        public void Fill_IndexBuffer_TriangleList_New()
        {
            indices = null; // creating indecies
            indices = new int[((height_of_scan) * width_of_scan * NumberOfSurfacesToDraw), 12];// Quad indecies per window section length (width*2 since we have two cases(plus 2 makes it an even number)

            index = 0;

            #region Surface indicies
            GenerateSurfaceIndicies_TriangleList(ref indices, 0, 0);
            GenerateSurfaceIndicies_TriangleList(ref indices, (height_of_scan) * (width_of_scan), ReturnedNumberOfVerticies[0]);
            #endregion

            if (iBuffer != null)
            {
                iBuffer.Dispose();
            }

            iBuffer = new IndexBuffer(typeof(int), indices.Length, d3dDevice, Usage.Dynamic, Pool.Default);
            iBuffer.SetData(indices, 0, LockFlags.None);

        }

        /// <summary>
        /// Builds edge indices as overlapping groups of four, group k starting at vertex 2k,
        /// matching the vertex pairs in the edge array. DrawEdge draws them as a strip starting at
        /// a chosen group. Only the first w - 1 groups are written, and the rest of the table stays
        /// zero.
        /// </summary>
        public void Fill_IndexBuffer_Edge_Horizontal(Common.Edge Edge)
        {
            try
            {
                // Leaves the old index buffer in place when no vertex array exists for this edge.
                if (Edge_verts[(int)Edge] == null)
                {
                    return;
                }

                indices_Edge = null; // creating our indices
                indices_Edge = new int[((height_of_scan) * 2 + (width_of_scan) * (2)), numberOfTrianglesPerRectangle];// Quad indices per window section length (width*2 since we have two cases(plus 2 makes it an even number)
                //Fill the indices
                index = 0;
                widthIndex = 2;
                initialDatumPositionIndex = 0;



                #region Surface indexes

                #region the only edges drawn are the zero and max widths 
                // E.g. groups 0,1,2,3 then 2,3,4,5 then 4,5,6,7.
                for (int loop_x = 0; loop_x < width_of_scan - 1; loop_x++)
                {
                    DatumPositionIndex = (int)(initialDatumPositionIndex + (loop_x * widthIndex));
                    indices_Edge[loop_x, 0] = DatumPositionIndex;
                    indices_Edge[loop_x, 1] = DatumPositionIndex + 1;
                    indices_Edge[loop_x, 2] = DatumPositionIndex + 2;
                    indices_Edge[loop_x, 3] = DatumPositionIndex + 3;

                }


                #endregion

                #endregion

                if (iBuffer_Edge[(int)Edge] != null)
                {
                    iBuffer_Edge[(int)Edge].Dispose();
                }

                iBuffer_Edge[(int)Edge] = new IndexBuffer(typeof(int), indices_Edge.Length, d3dDevice, Usage.Dynamic, Pool.Default);
                iBuffer_Edge[(int)Edge].SetData(indices_Edge, 0, LockFlags.None);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Same overlapping groups of four as the horizontal version, one group per row for h - 1
        /// rows.
        /// </summary>
        public void Fill_IndexBuffer_Edge_Vertical(Common.Edge Edge)
        {
            try
            {
                if (Edge_verts[(int)Edge] == null)
                {
                    return;
                }

                indices_Edge = null; // creating our indices
                indices_Edge = new int[((height_of_scan) * 2 + (width_of_scan) * (2)), numberOfTrianglesPerRectangle];// Quad indices per window section length (width*2 since we have two cases(plus 2 makes it an even number)
                //Fill the indices
                index = 0;
                widthIndex = 2;
                initialDatumPositionIndex = 0;

                #region Surface indexes

                #region the only edges drawn are the zero and max widths 
                for (int loop_y = 0; loop_y < height_of_scan - 1; loop_y++)
                {
                    DatumPositionIndex = (int)(initialDatumPositionIndex + (loop_y * widthIndex));
                    indices_Edge[loop_y, 0] = DatumPositionIndex;
                    indices_Edge[loop_y, 1] = DatumPositionIndex + 1;
                    indices_Edge[loop_y, 2] = DatumPositionIndex + 2;
                    indices_Edge[loop_y, 3] = DatumPositionIndex + 3;

                }


                #endregion

                #endregion

                if (iBuffer_Edge[(int)Edge] != null)
                {
                    iBuffer_Edge[(int)Edge].Dispose();
                }

                iBuffer_Edge[(int)Edge] = new IndexBuffer(typeof(int), indices_Edge.Length, d3dDevice, Usage.Dynamic, Pool.Default);
                iBuffer_Edge[(int)Edge].SetData(indices_Edge, 0, LockFlags.None);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Mean of all entries; the surface code passes the four-element neighbour array. Uses the
        /// shared sum field.
        /// </summary>
        private float getAverage(float[] vals)
        {
            sum = 0;
            for (getAverage_loop = 0; getAverage_loop < vals.Length; getAverage_loop++)
            {
                sum += vals[getAverage_loop];
            }
            return (sum / vals.Length);
        }

        /// <summary>
        /// Largest entry, starting from 0, so an all-negative input such as -3, -1, -2, -5 returns
        /// 0.
        /// </summary>
        private float getMaximum(float[] vals)
        {
            max = 0;
            for (getAverage_loop = 0; getAverage_loop < vals.Length; getAverage_loop++)
            {
                if (vals[getAverage_loop] > max)
                {
                    max = vals[getAverage_loop];
                }
            }
            return (max);
        }

        /// <summary>
        /// Smallest entry, starting from 1000, so inputs that are all above 1000, e.g. 1200 and
        /// 1500, return 1000.
        /// </summary>
        private float getMinimum(float[] vals)
        {
            min = 1000;
            for (getAverage_loop = 0; getAverage_loop < vals.Length; getAverage_loop++)
            {
                if (vals[getAverage_loop] < min)
                {
                    min = vals[getAverage_loop];
                }
            }
            return (min);
        }

        /// <summary>
        /// Builds the strip for a left or right edge. For each row it copies the surface vertex in
        /// column X_Position of that row, then adds a copy raised to the top layer's depth or set
        /// to Z 0, and uploads the pairs to that edge's buffer. The array has room for h + 1 pairs,
        /// and h are written.
        /// </summary>
        public void Fill_VertexBuffer_Edge_Vertical(int X_Position, Common.Edge Edge)
        {
            try
            {
                if (Surface_verts == null)
                {
                    return;
                }

                Edge_verts[(int)Edge] = null;
                switch (Edge)
                {
                    case Common.Edge.Right:
                        {
                            if (vBuffer_Edge_right != null)
                            {
                                vBuffer_Edge_right.Dispose();
                            }
                        }
                    break;

                    case Common.Edge.Left:
                        {
                            if (vBuffer_Edge_left != null)
                            {
                                vBuffer_Edge_left.Dispose();
                            }
                        }
                    break;
                }


                // Evaluates to about 0.01 for any non-zero maximum, e.g. 1000 / 100 / 1000.
                AmplitudeScale = (float)(TALTEREX.Common.MeasurmentColourMax / 100.0f / TALTEREX.Common.MeasurmentColourMax);
                Edge_verts[(int)Edge] = new CustomVertex.PositionColored[((height_of_scan + 1) * 2)];

                vertexCount = 0;
                colourChange = 0;
                surfaceDescription.Width = 1;
                surfaceDescription.Height = 1;


                if (X_Position > 0)
                {
                    y_loop = X_Position;
                }
                else
                {
                    y_loop = (int)(0 + 1);
                }

                yOffset_BottomSurface = (y_loop) * ((2 * width_of_scan) - 1);
                yOffset_TopSurface = (y_loop) * ((2 * width_of_scan) - 1)+StreamLengthOfVertsPerLayer;

                y_loop = 0;
                for (y_loop = 0; y_loop < height_of_scan; y_loop++)
                {
                    if (    (y_loop >= 0) 
                        &&  (y_loop < height_of_scan ) 
                        &&  (AnalyseData.cScanBuffer != null ))
                    {

                        #region Surface

                        // Both offsets are recomputed per row; the top layer's span starts
                        // after the bottom layer's.
                        yOffset_BottomSurface = (y_loop) * ((2 * width_of_scan) - 1);
                        yOffset_TopSurface = yOffset_BottomSurface + StreamLengthOfVertsPerLayer;


                        if (AnalyseData.cScanBuffer[0] != null)
                        {
                            #region Bottom Surface
                            // Flipped scans take the column directly; otherwise it is mirrored, so
                            // with w 150, X_Position 10 reads column 140.
                            if(TALTEREX.Common.FlipCScan3D)
                            {
                                ptrPosition = yOffset_BottomSurface + X_Position;
                                ptrPosition2 = yOffset_TopSurface + X_Position;

                            }
                            else
                            {
                                ptrPosition = yOffset_BottomSurface + (int)(width_of_scan - X_Position);
                                ptrPosition2 = yOffset_TopSurface + (int)(width_of_scan - X_Position);

                            }

                            // Out-of-range positions are clamped to the last vertex rather than
                            // throwing.
                            if (ptrPosition >= Surface_verts.Length)
                            {
                                ptrPosition = Surface_verts.Length - 1;
                            }

                            if (ptrPosition2 >= Surface_verts.Length)
                            {
                                ptrPosition2 = Surface_verts.Length - 1;
                            }



                            Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];

                            // The solid-colour edge option replaces the surface's colour-map
                            // colour.
                            if (TALTEREX.Common.ColourTypeEdge_3D == Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)Common.BScan_SolidColour;
                            }
                            vertexCount++;
                            #endregion

                            #region top surface
                            ValueInPosition = 0;
                            // PositionColored is a struct, so this copies the lower vertex before
                            // its Z and colour change.
                            Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];

                            // With both layers shown, the upper vertex takes the top layer's depth
                            // at the same column; otherwise it drops to Z 0, so the strip spans
                            // from the surface to that plane.
                            if (Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                            {
                                Edge_verts[(int)Edge][vertexCount].Z = Surface_verts[ptrPosition2].Z;
                            }
                            else
                            {
                                Edge_verts[(int)Edge][vertexCount].Z = 0;
                            }
                            if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                            }
                           
                            vertexCount++;
                            #endregion
                        }
                        #endregion
                    }

                }



            }
            catch (Exception)
            {
            }


            // Runs after the try, so even if filling stopped part way the array is uploaded with
            // the pairs written so far.
            switch (Edge)
            {
                case Common.Edge.Bottom:
                    vBuffer_Edge_bottom = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_bottom.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Right:
                    vBuffer_Edge_right = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_right.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Top:
                    vBuffer_Edge_top = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_top.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Left:
                    vBuffer_Edge_left = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_left.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
            }
        }

        /// <summary>
        /// Builds the strip for a top or bottom edge from surface row Y_Position, one vertex pair
        /// per column. The row offset is Y_Position * (2w - 1), and row 0 is used for any
        /// Y_Position at or below zero.
        /// </summary>
        public void Fill_VertexBuffer_Edge_Horizontal(int Y_Position, Common.Edge Edge)
        {
            if (Surface_verts == null)
            {
                Edge_verts[(int)Edge] = null;
                return;
            }
        
            
            Edge_verts[(int)Edge] = null;
        
            switch (Edge)
            {
                case Common.Edge.Bottom:
                    if (vBuffer_Edge_bottom != null)
                    {
                        vBuffer_Edge_bottom.Dispose();
                    }
                    break;
                case Common.Edge.Right:
                    if (vBuffer_Edge_right != null)
                    {
                        vBuffer_Edge_right.Dispose();
                    }
                    break;
                case Common.Edge.Top:
                    if (vBuffer_Edge_top != null)
                    {
                        vBuffer_Edge_top.Dispose();
                    }
                    break;
                case Common.Edge.Left:
                    if (vBuffer_Edge_left != null)
                    {
                        vBuffer_Edge_left.Dispose();
                    }
                    break;
            }

            AmplitudeScale = (float)(TALTEREX.Common.MeasurmentColourMax/100.0f/TALTEREX.Common.MeasurmentColourMax);
            Edge_verts[(int)Edge] = new CustomVertex.PositionColored[((width_of_scan + 1) * 2)];

            vertexCount = 0;
            colourChange = 0;
            try
            {
                surfaceDescription.Width = 1;
                surfaceDescription.Height = 1;

                // Y_Position + 1 here and minus 1 below, so the row offset uses Y_Position itself;
                // e.g. Y_Position 50 and w 150 give 50 * 299 = 14950.
                if (Y_Position > 0)
                {
                    y_loop = (int)(Y_Position+1);
                }
                else
                {
                    y_loop = (int)(0+1);
                }

                yOffset_BottomSurface = (int)(((y_loop - 1)) * ((2 * width_of_scan) - 1));
                yOffset_TopSurface = (int)(((y_loop - 1)) * ((2 * width_of_scan) - 1) + StreamLengthOfVertsPerLayer);

                #region Surface


                // Column 0 is handled in the else branch below and reads the end column; later
                // columns read x - 1 when flipped and w - x - 1 otherwise. With w = 4 unflipped, x
                // = 0..3 read 3, 2, 1, 0; flipped, they read 0, 0, 1, 2.
                for (x_loop = 0; x_loop < width_of_scan; x_loop++)
                {
                    if ((x_loop > 0) && (x_loop < width_of_scan))
                    {
                        if (    (AnalyseData.cScanBuffer != null) 
                             && (AnalyseData.cScanBuffer!=null)
                             )
                        {
                            try
                            {
                                if (AnalyseData.cScanBuffer[0] != null)
                                {
                                    #region Bottom Surface
                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = yOffset_BottomSurface + (int)((x_loop - 1));
                                        ptrPosition2 = yOffset_TopSurface + (int)((x_loop - 1));
                                    }
                                    else
                                    {
                                        ptrPosition = yOffset_BottomSurface + (int)(width_of_scan - x_loop - 1);
                                        ptrPosition2 = yOffset_TopSurface +(int)(width_of_scan - x_loop - 1);
                                    }

                                    if (ptrPosition >= Surface_verts.Length)
                                    {
                                        ptrPosition = Surface_verts.Length - 1;
                                    }

                                    if (ptrPosition2 >= Surface_verts.Length)
                                    {
                                        ptrPosition2 = Surface_verts.Length - 1;
                                    }

                                    Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];

                                    if (TALTEREX.Common.ColourTypeEdge_3D == Common.BScanType.SolidColour)
                                    {
                                        Edge_verts[(int)Edge][vertexCount].Color = (int)Common.BScan_SolidColour;
                                    }

                                    vertexCount++;
                                    #endregion

                                    #region top surface
                                    ValueInPosition = 0;
                                    Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];
                              
                                    if(Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                                    {
                                        Edge_verts[(int)Edge][vertexCount].Z = Surface_verts[ptrPosition2].Z;
                                    }
                                    else
                                    {
                                        Edge_verts[(int)Edge][vertexCount].Z = 0;
                                    }
                                    if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                                    {
                                        Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                                    }
                                    vertexCount++;

                                    #endregion
                                }
                            }
                            catch(Exception)
                            {
                                // An exception here ends the method before any edge buffer is
                                // created.
                                return;
                            }
                        }
                    }
                    else
                    {
                        #region Bottom Surface



                        if (TALTEREX.Common.FlipCScan3D)
                        {
                            ptrPosition = yOffset_BottomSurface + (int)(0);
                            ptrPosition2 = yOffset_TopSurface + (int)(0);
                        }
                        else
                        {
                            ptrPosition = yOffset_BottomSurface + (int)(width_of_scan - 1);
                            ptrPosition2 = yOffset_TopSurface + (int)(width_of_scan - 1);
                        }

                        if (ptrPosition >= Surface_verts.Length)
                        {
                            ptrPosition = Surface_verts.Length - 1;
                        }
                        if (ptrPosition2 >= Surface_verts.Length)
                        {
                            ptrPosition2 = Surface_verts.Length - 1;
                        }


                        Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];
                        if (TALTEREX.Common.ColourTypeEdge_3D == Common.BScanType.SolidColour)
                        {
                            Edge_verts[(int)Edge][vertexCount].Color = (int)Common.BScan_SolidColour;
                        }
                        vertexCount++;
                        #endregion

                        #region top surface
                        ValueInPosition = 0;
                        Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];
                       
                        if(Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                        {
                            Edge_verts[(int)Edge][vertexCount].Z = Surface_verts[ptrPosition2].Z;
                        }
                        else
                        {
                            Edge_verts[(int)Edge][vertexCount].Z = 0;
                        }
                       
                        
                        if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                        {
                            Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                        }
                        vertexCount++;

                        #endregion
                    }
                }

                #endregion
              }
            catch (Exception e)
            {
                //  Used for debugging memory issues
                MessageBox.Show(e.ToString());
           }


            switch (Edge)
            {
                case Common.Edge.Bottom:
                    vBuffer_Edge_bottom = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_bottom.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Right:
                    vBuffer_Edge_right = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_right.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Top:
                    vBuffer_Edge_top = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_top.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Left:
                    vBuffer_Edge_left = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_left.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
            }
        }

        /// <summary>
        /// Variant of the horizontal edge builder with the same column walk, but the upper vertex
        /// is always at Z 0 and the top layer is not read.
        /// </summary>
        public void Fill_VertexBuffer_Edge_Horizontal_OLD(int Y_Position, Common.Edge Edge)
        {
            if (Surface_verts == null)
            {
                Edge_verts[(int)Edge] = null;
                return;
            }

            Edge_verts[(int)Edge] = null;

            switch (Edge)
            {
                case Common.Edge.Bottom:
                    if (vBuffer_Edge_bottom != null)
                    {
                        vBuffer_Edge_bottom.Dispose();
                    }
                    break;
                case Common.Edge.Right:
                    if (vBuffer_Edge_right != null)
                    {
                        vBuffer_Edge_right.Dispose();
                    }
                    break;
                case Common.Edge.Top:
                    if (vBuffer_Edge_top != null)
                    {
                        vBuffer_Edge_top.Dispose();
                    }
                    break;
                case Common.Edge.Left:
                    if (vBuffer_Edge_left != null)
                    {
                        vBuffer_Edge_left.Dispose();
                    }
                    break;
            }

            AmplitudeScale = (float)(TALTEREX.Common.MeasurmentColourMax / 100.0f / TALTEREX.Common.MeasurmentColourMax);
            Edge_verts[(int)Edge] = new CustomVertex.PositionColored[((width_of_scan + 1) * 2)];

            vertexCount = 0;
            colourChange = 0;
            try
            {
                surfaceDescription.Width = 1;
                surfaceDescription.Height = 1;

                if (Y_Position > 0)
                {
                    y_loop = (int)(Y_Position + 1);
                }
                else
                {
                    y_loop = (int)(0 + 1);
                }

                yOffset_BottomSurface = (int)((y_loop - 1)) * ((2 * width_of_scan) - 1);
                #region Surface


                for (x_loop = 0; x_loop < width_of_scan; x_loop++)
                {
                    if ((x_loop > 0) && (x_loop < width_of_scan))
                    {
                        if ((AnalyseData.cScanBuffer != null) && (AnalyseData.cScanBuffer[0] != null))
                        { 
                            #region Bottom Surface
                            if (TALTEREX.Common.FlipCScan3D)
                            {
                                ptrPosition = yOffset_BottomSurface + (int)(x_loop - 1);
                            }
                            else
                            {
                                ptrPosition = yOffset_BottomSurface + (int)(width_of_scan - x_loop - 1);
                            }

                            if (ptrPosition >= Surface_verts.Length)
                            {
                                ptrPosition = Surface_verts.Length - 1;
                            }

                            Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];

                            if (TALTEREX.Common.ColourTypeEdge_3D == Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)Common.BScan_SolidColour;
                            }

                            vertexCount++;
                            #endregion

                            #region top surface
                            ValueInPosition = 0;
                            Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];
                            Edge_verts[(int)Edge][vertexCount].Z = 0;
                            if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                            }
                            vertexCount++;

                            #endregion
                        }
                    }
                    else
                    {
                        #region Bottom Surface

                        if (TALTEREX.Common.FlipCScan3D)
                        {
                            ptrPosition = yOffset_BottomSurface + (int)(0);
                        }
                        else
                        {
                            ptrPosition = yOffset_BottomSurface + (int)(width_of_scan - 1);
                        }

                        if (ptrPosition >= Surface_verts.Length)
                        {
                            ptrPosition = Surface_verts.Length - 1;
                        }


                        Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];

                        if (TALTEREX.Common.ColourTypeEdge_3D == Common.BScanType.SolidColour)
                        {
                            Edge_verts[(int)Edge][vertexCount].Color = (int)Common.BScan_SolidColour;
                        }
                        vertexCount++;
                        #endregion

                        #region top surface
                        ValueInPosition = 0;
                        Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];
                        Edge_verts[(int)Edge][vertexCount].Z = 0;
                        if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                        {
                            Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                        }
                        vertexCount++;

                        #endregion
                    }
                }

                #endregion
              }
            catch (Exception e)
            {
                //  Used for debugging memory issues
                MessageBox.Show(e.ToString());
           }


            switch (Edge)
            {
                case Common.Edge.Bottom:
                    vBuffer_Edge_bottom = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_bottom.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Right:
                    vBuffer_Edge_right = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_right.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Top:
                    vBuffer_Edge_top = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_top.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Left:
                    vBuffer_Edge_left = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_left.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
            }
        }

        /// <summary>
        /// Variant of the vertical edge builder with the same row walk, but the upper vertex is
        /// always at Z 0.
        /// </summary>
        public void Fill_VertexBuffer_Edge_Vertical_OLD(int X_Position, Common.Edge Edge)
        {
            try
            {
                if (Surface_verts == null)
                {
                    return;
                }

                Edge_verts[(int)Edge] = null;
                switch (Edge)
                {
                    case Common.Edge.Right:
                        {
                            if (vBuffer_Edge_right != null)
                            {
                                vBuffer_Edge_right.Dispose();
                            }
                        }
                    break;

                    case Common.Edge.Left:
                        {
                            if (vBuffer_Edge_left != null)
                            {
                                vBuffer_Edge_left.Dispose();
                            }
                        }
                    break;
                }


                AmplitudeScale = (float)(TALTEREX.Common.MeasurmentColourMax / 100.0f / TALTEREX.Common.MeasurmentColourMax);
                Edge_verts[(int)Edge] = new CustomVertex.PositionColored[((height_of_scan+1) * 2)];

                vertexCount = 0;
                colourChange = 0;
                surfaceDescription.Width = 1;
                surfaceDescription.Height = 1;


                if (X_Position > 0)
                {
                   y_loop = X_Position;
                }
                else
                {
                    y_loop = (int)(0 + 1);
                }

                yOffset_BottomSurface = (y_loop) * ((2 * width_of_scan) - 1);


                y_loop = 0;
                for (y_loop = 0; y_loop < height_of_scan; y_loop++)
                {
                    if (    (y_loop >= 0) 
                        &&  (y_loop < height_of_scan ) 
                        &&  (AnalyseData.cScanBuffer != null ))
                    {

                        #region Surface

                        yOffset_BottomSurface = (y_loop) * ((2 * width_of_scan) - 1);


                        if (AnalyseData.cScanBuffer[0] != null)
                        {
                            #region Bottom Surface
                            if (TALTEREX.Common.FlipCScan3D)
                            {
                                ptrPosition = yOffset_BottomSurface + X_Position;
                            }
                            else
                            {
                                ptrPosition = yOffset_BottomSurface + (int)(width_of_scan - X_Position);
                            }


                            if (ptrPosition >= Surface_verts.Length)
                            {
                                ptrPosition = Surface_verts.Length - 1;
                            }

                            Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];

                            if (TALTEREX.Common.ColourTypeEdge_3D == Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)Common.BScan_SolidColour;
                            }
                            vertexCount++;
                            #endregion

                            #region top surface
                            ValueInPosition = 0;
                            Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];
                            Edge_verts[(int)Edge][vertexCount].Z = 0;
                            if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                            }
                            vertexCount++;

                            #endregion
                        }
                        #endregion
                    }

                }



            }
            catch (Exception)
            {
            }


            switch (Edge)
            {
                case Common.Edge.Bottom:
                    vBuffer_Edge_bottom = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_bottom.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Right:
                    vBuffer_Edge_right = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_right.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Top:
                    vBuffer_Edge_top = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_top.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
                case Common.Edge.Left:
                    vBuffer_Edge_left = new VertexBuffer(typeof(CustomVertex.PositionColored), this.Edge_verts[(int)Edge].Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
                    vBuffer_Edge_left.SetData(this.Edge_verts[(int)Edge], 0, LockFlags.None);
                    break;
            }
        }

        /// <summary>
        /// Writes one layer's vertices into Surface_verts from Surface_verts_Offset and returns the
        /// index after the last one written. Each row gets w corner vertices at whole sample
        /// positions, then w - 1 centre vertices half a step inside. Heights are (sample *
        /// ExtrudeFactor + SurfaceZeroPoint) * Z_Offset, and colours come from the colour map.
        /// </summary>
        private int GenerateSurfaceVerticies(ref CustomVertex.PositionColored[] Surface_verts, int Surface_verts_Offset, int LayerNumber, int Z_Offset, bool IsTopSurface,float ZOffset)
        {
            // A layer beyond the buffer count writes nothing and returns 0;
            // Fill_VertexBuffer_Fan_New then overwrites that count with the fixed span.
            if(LayerNumber>=AnalyseData.cScanBuffer.Length)
            {
                return 0;
            }

            #region Calculate the distacne between the Zero position, and different all the others....in effect this sets the thickness of the object

            SurfaceZeroPoint = 0;
            // For the top layer the base height is replaced at every interior position, so it ends
            // as the filtered sample at row h - 2, column w - 2 (index (h - 3) * w + (w - 3)) plus
            // ZOffset; w = h = 10 reads index 77. With no interior position it stays 1000000.
            if (IsTopSurface)
            {
                #region top surface points
                try
                {
                    SurfaceZeroPoint = 1000000.0f;
                    for (GS_yLoop = 0; GS_yLoop < height_of_scan; GS_yLoop++)
                    {
                        for (GS_xLoop = 0; GS_xLoop < width_of_scan; GS_xLoop++)
                        {
                            if (    (GS_xLoop > 0) 
                                && (GS_xLoop < width_of_scan - 1) 
                                && (GS_yLoop > 0) 
                                && (GS_yLoop < height_of_scan - 1))
                            {
                                SurfaceZeroPoint = AnalyseData.cScanBufferFiltered[LayerNumber][((GS_yLoop - 1) * width_of_scan) + (GS_xLoop - 1)]+ZOffset;
                            }
                        }
                    }
                }
                #region catch exception
                catch (Exception)
                {
                    return 0;
                }
                #endregion
                #endregion

            }
            #endregion

            vertexCount = Surface_verts_Offset;
            colourChange = 0;


            #region create the vertex points for the surface to draw
            try
            {

                surfaceDescription.Width = 1;
                surfaceDescription.Height = 1;

                for (GS_yLoop=0; GS_yLoop < height_of_scan; GS_yLoop++)
                {
                    for (GS_xLoop = 0; GS_xLoop < width_of_scan; GS_xLoop++)
                    {
                        // Interior corners combine four neighbouring raw samples. Corners on the
                        // first or last row read one raw sample, and corners on the first or last
                        // column read one filtered sample.
                        if ((GS_xLoop > 0) && (GS_xLoop < width_of_scan - 1))
                        {
                            if ((GS_yLoop > 0) && (GS_yLoop < height_of_scan - 1))
                            {
                                if (AnalyseData.cScanBuffer != null)
                                {
                                    if (AnalyseData.cScanBuffer[0] != null)
                                    {
                                        // Flipped scans index columns directly; otherwise the
                                        // column is mirrored as w - x - 1 or w - x, so the surface
                                        // reads each row from the far side.
                                        if(TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((GS_yLoop - 1) * width_of_scan) + (GS_xLoop - 1);
                                        }
                                        else
                                        {
                                            ptrPosition = ((GS_yLoop - 1) * width_of_scan) + (width_of_scan - GS_xLoop - 1);
                                        }

                                        if (ptrPosition < 0)
                                        {
                                            ptrPosition = (int)(GS_xLoop - 1);
                                        }
                                        if (ptrPosition >= AnalyseData.cScanBuffer[LayerNumber].Length)
                                        {
                                            SurroundingValuesInPosition[0] = 0;
                                        }
                                        else
                                        {
                                            SurroundingValuesInPosition[0] = AnalyseData.cScanBuffer[LayerNumber][ptrPosition];
                                        }


                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((GS_yLoop) * width_of_scan) + (GS_xLoop - 1);
                                        }
                                        else
                                        {
                                            ptrPosition = ((GS_yLoop) * width_of_scan) + (width_of_scan - GS_xLoop - 1);
                                        }

                                        if (ptrPosition >= AnalyseData.cScanBuffer[LayerNumber].Length)
                                        {
                                            SurroundingValuesInPosition[1] = 0;
                                        }
                                        else
                                        {
                                            SurroundingValuesInPosition[1] = AnalyseData.cScanBuffer[LayerNumber][ptrPosition];
                                        }


                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((GS_yLoop) * width_of_scan) + (GS_xLoop);
                                        }
                                        else
                                        {
                                            ptrPosition = ((GS_yLoop) * width_of_scan) + (width_of_scan - GS_xLoop);
                                        }

                                        if (ptrPosition >= AnalyseData.cScanBuffer[LayerNumber].Length)
                                        {
                                            SurroundingValuesInPosition[2] = 0;
                                        }
                                        else
                                        {
                                            SurroundingValuesInPosition[2] = AnalyseData.cScanBuffer[LayerNumber][ptrPosition];
                                        }


                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((GS_yLoop - 1) * width_of_scan) + (GS_xLoop);
                                        }
                                        else
                                        {
                                            ptrPosition = ((GS_yLoop - 1) * width_of_scan) + (width_of_scan - GS_xLoop);
                                        }

                                        if (ptrPosition < 0)
                                        {
                                            ptrPosition = (int)(GS_xLoop - 1);
                                        }
                                        if (ptrPosition >= AnalyseData.cScanBuffer[LayerNumber].Length)
                                        {
                                            SurroundingValuesInPosition[3] = 0;
                                        }
                                        else
                                        {
                                            SurroundingValuesInPosition[3] = AnalyseData.cScanBuffer[LayerNumber][ptrPosition];
                                        }


                                        #region Calculate Value In Position for surface height
                                        // Modes other than Maximum and Minimum fall back to the
                                        // average.
                                        switch (TALTEREX.Common._3DDrawingMode)
                                        {
                                            case TALTEREX.Common.VertexFanType.Average:
                                                {
                                                    ValueInPosition = getAverage(SurroundingValuesInPosition);
                                                }
                                                break;
                                            case TALTEREX.Common.VertexFanType.Maximum:
                                                {
                                                    ValueInPosition = getMaximum(SurroundingValuesInPosition);
                                                }
                                                break;
                                            case TALTEREX.Common.VertexFanType.Minimum:
                                                {
                                                    ValueInPosition = getMinimum(SurroundingValuesInPosition);
                                                }
                                                break;
                                            default:
                                                {
                                                    ValueInPosition = getAverage(SurroundingValuesInPosition);
                                                }
                                                break;
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        ValueInPosition = 0;
                                    }
                                }
                                else
                                {
                                    ValueInPosition = 0;
                                }

                            }
                            else
                            {
                                if (TALTEREX.Common.FlipCScan3D)
                                {
                                    ptrPosition = ((GS_yLoop) * width_of_scan) + (GS_xLoop);
                                }
                                else
                                {
                                    ptrPosition = ((GS_yLoop) * width_of_scan) + (width_of_scan - GS_xLoop);
                                }

                                if (ptrPosition < 0)
                                {
                                    ptrPosition = 0;
                                }
                                if (ptrPosition >= AnalyseData.cScanBuffer[LayerNumber].Length)
                                {
                                    ptrPosition = AnalyseData.cScanBuffer[LayerNumber].Length - 1;
                                }
                                ValueInPosition = AnalyseData.cScanBuffer[LayerNumber][ptrPosition];
                            }
                        }
                        else
                        {

                            if (TALTEREX.Common.FlipCScan3D)
                            {
                                ptrPosition = ((GS_yLoop) * width_of_scan) + (GS_xLoop + 0);
                            }
                            else
                            {
                                ptrPosition = ((GS_yLoop) * width_of_scan) + (width_of_scan - GS_xLoop - 0);
                            }

                            if (ptrPosition < 0)
                            {
                                ptrPosition = 0;
                            }
                            if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                            {
                                ptrPosition = AnalyseData.cScanBuffer[LayerNumber].Length - 1;
                            }
                            ValueInPosition = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];

                        }
                        #region Manipulate vertecies to describe the Z surface area
                        // GateList is offset by one from the layer number, so layer 0 is read with
                        // gate 1's type. Amplitude gates are scaled first: AmplitudeScale 10 and a
                        // sample of 50 give 500 / 1000 = 0.5. Other gates use sample / maximum,
                        // e.g. 500 / 1000 = 0.5.
                        if (TALTEREX.Common.GateList[LayerNumber + 1].GateType == GateType.Amplitude)
                        {
                            ValueInPositionRatio = (ValueInPosition * AmplitudeScale) / ((float)TALTEREX.Common.MeasurmentColourMax);
                        }
                        else
                        {
                            ValueInPositionRatio = (float)(ValueInPosition / ((float)TALTEREX.Common.MeasurmentColourMax));
                        }
                        #endregion

                        #region Manipulate vertecies to describe the Z surface area at the same time invert if the drawing direction is flipped

                        // Backwards scans reverse the rows: Y = (h - y) * increment, so h 100, y 0
                        // and increment 2 give 200 instead of 0. X is always -x * step, so column
                        // 3 at step 2 sits at -6.
                        if (Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Backwards)
                        {
                            Surface_verts[vertexCount].Position = new Vector3((float)(-(GS_xLoop) * Common.CScan_SaveEveryPosition), (height_of_scan - GS_yLoop) * Common.CScan_VerticalIncrement, (float)((ValueInPosition * Common.ExtrudeFactor + SurfaceZeroPoint) * Z_Offset));

                        }
                        else
                        {
                            Surface_verts[vertexCount].Position = new Vector3((float)(-(GS_xLoop) * Common.CScan_SaveEveryPosition), (float)(GS_yLoop * Common.CScan_VerticalIncrement), (float)((ValueInPosition * Common.ExtrudeFactor + SurfaceZeroPoint) * Z_Offset));
                        }
                        #endregion

                        #region colour in the appropriate colour for that position.
                        Surface_verts[vertexCount].Color = ColourClass.getColourValue(ValueInPositionRatio).ToArgb();
                        #endregion

                        vertexCount++;
                    }

                    #region the boundary vertexes required to for the 3D surface
                    // Centre vertices: one per cell, between corners x and x + 1, built from the
                    // four samples around it.
                    for (GS_xLoop = 0; GS_xLoop < width_of_scan - 1; GS_xLoop++)
                    {
                        ptrPosition = ((GS_yLoop) * width_of_scan) + (GS_xLoop);
                        if (AnalyseData.cScanBuffer != null)
                        {
                            if (AnalyseData.cScanBuffer[0] != null)
                            {
                                // This filtered read is replaced by the neighbour combination
                                // below unless that block throws.
                                if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                {
                                    ValueInPosition = 0;
                                }
                                else
                                {
                                    if (AnalyseData.cScanBufferFiltered != null)
                                    {
                                        ValueInPosition = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }
                                    else
                                    {
                                        ValueInPosition = 0;
                                    }
                                }

                                #region Boundary vertex determined by the average of muliplpe surfaces usually used at the boundary
                                try
                                {

                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = ((GS_yLoop - 1) * width_of_scan) + ((GS_xLoop - 1));
                                    }
                                    else
                                    {
                                        ptrPosition = ((GS_yLoop - 1) * width_of_scan) + ((width_of_scan - GS_xLoop - 1));
                                    }

                                    // In the first row the row above does not exist, so negative
                                    // indices fall back to column x of row 0; e.g. flipped x 3
                                    // gives -w + 2, which is replaced by 3.
                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = (GS_xLoop);
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBuffer[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[0] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[0] = AnalyseData.cScanBuffer[LayerNumber][ptrPosition];
                                    }

                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = ((GS_yLoop) * width_of_scan) + ((GS_xLoop - 1));
                                    }
                                    else
                                    {
                                        ptrPosition = ((GS_yLoop) * width_of_scan) + ((width_of_scan - GS_xLoop - 1));
                                    }

                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = (GS_xLoop);
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBuffer[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[1] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[1] = AnalyseData.cScanBuffer[LayerNumber][ptrPosition];
                                    }


                                    // For the last cell of the row (x = w - 2), the right-hand
                                    // samples reuse the left-hand column instead of stepping to
                                    // the next one.
                                    if (((width_of_scan - 2) == GS_xLoop))
                                    {
                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((GS_yLoop) * width_of_scan) + (GS_xLoop - 1);
                                        }
                                        else
                                        {
                                            ptrPosition = ((GS_yLoop) * width_of_scan) + ((width_of_scan - GS_xLoop - 1));
                                        }
                                    }
                                    else
                                    {
                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((GS_yLoop) * width_of_scan) + (GS_xLoop);
                                        }
                                        else
                                        {
                                            ptrPosition = ((GS_yLoop) * width_of_scan) + ((width_of_scan - GS_xLoop));
                                        }

                                    }
                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = (GS_xLoop);
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBuffer[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[2] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[2] = AnalyseData.cScanBuffer[LayerNumber][ptrPosition];
                                    }




                                    if (((width_of_scan - 2) == GS_xLoop))
                                    {
                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((GS_yLoop - 1) * width_of_scan) + (GS_xLoop - 1);
                                        }
                                        else
                                        {
                                            ptrPosition = ((GS_yLoop - 1) * width_of_scan) + (width_of_scan - 1 - GS_xLoop);
                                        }
                                    }
                                    else
                                    {
                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((GS_yLoop - 1) * width_of_scan) + (GS_xLoop);
                                        }
                                        else
                                        {
                                            ptrPosition = ((GS_yLoop - 1) * width_of_scan) + ((width_of_scan - GS_xLoop));
                                        }

                                    }
                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = (GS_xLoop);
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[3] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[3] = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }

                                    #region Calculate Value In Position for surface height
                                    switch (TALTEREX.Common._3DDrawingMode)
                                    {
                                        case TALTEREX.Common.VertexFanType.Average:
                                            {
                                                ValueInPosition = getAverage(SurroundingValuesInPosition);
                                            }
                                            break;
                                        case TALTEREX.Common.VertexFanType.Maximum:
                                            {
                                                ValueInPosition = getMaximum(SurroundingValuesInPosition);
                                            }
                                            break;
                                        case TALTEREX.Common.VertexFanType.Minimum:
                                            {
                                                ValueInPosition = getMinimum(SurroundingValuesInPosition);
                                            }
                                            break;
                                        default:
                                            {
                                                ValueInPosition = getAverage(SurroundingValuesInPosition);
                                            }
                                            break;
                                    }
                                    #endregion
                                }
                                catch (Exception e)
                                {
                                    MessageBox.Show(e.ToString());

                                }
                                #endregion
                            }
                            else
                            {
                                ValueInPosition = 0;
                            }
                        }
                        else
                        {
                            ValueInPosition = 0;
                        }

                        #region Manipulate vertecies to describe the Z surface area
                        if (TALTEREX.Common.GateList[LayerNumber + 1].GateType == GateType.Amplitude)
                        {
                            ValueInPositionRatio = (ValueInPosition*AmplitudeScale) / ((float)TALTEREX.Common.MeasurmentColourMax);
                        }
                        else
                        {
                            ValueInPositionRatio = (float)(ValueInPosition / ((float)TALTEREX.Common.MeasurmentColourMax));
                        }
                        #endregion


                        #region Manipulate vertecies to describe the Z surface area at the same time invert if the drawing direction is flipped
                        if (Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Backwards)
                        {
                            // Centre vertices sit half a step along X and Y from their corner;
                            // e.g. x 3 at step 2 gives -7, and y 0 at increment 2 gives 1.
                            Surface_verts[vertexCount].Position = new Vector3((float)((-GS_xLoop - 0.5) * Common.CScan_SaveEveryPosition), (float)((height_of_scan - GS_yLoop - 0.5) * Common.CScan_VerticalIncrement), (float)((ValueInPosition * Common.ExtrudeFactor + SurfaceZeroPoint) * Z_Offset));
                        }
                        else
                        {
                            Surface_verts[vertexCount].Position = new Vector3((float)((-GS_xLoop - 0.5) * Common.CScan_SaveEveryPosition), (float)((GS_yLoop + 0.5) * Common.CScan_VerticalIncrement), (float)((ValueInPosition * Common.ExtrudeFactor + SurfaceZeroPoint) * Z_Offset));
                        }
                        #endregion

                        #region colour in the appropriate colour for that position.
                        Surface_verts[vertexCount].Color = ColourClass.getColourValue(ValueInPositionRatio).ToArgb();
                        #endregion
                        vertexCount++;
                    }
                    #endregion
                }
            }
            catch (Exception e)
            {
                //  Used for debugging memory issues
                MessageBox.Show(e.ToString());
            }
            #endregion

            return vertexCount;
        }

        /// <summary>
        /// Rebuilds the surface vertex buffer for the bottom layer and, when it differs, the top
        /// layer. Each layer gets a fixed span of StreamLengthOfVertsPerLayer vertices, the top
        /// starting where the bottom span ends. The stored counts are set to those fixed span ends
        /// rather than to the counts returned.
        /// </summary>
        public void Fill_VertexBuffer_Fan_New()
        {
            Surface_verts = null;
            if (vBuffer != null)
            {
                vBuffer.Dispose();
            }

            // E.g. 1000 / 100 = 10 for amplitude gates in this surface.
            AmplitudeScale = (float)(TALTEREX.Common.MeasurmentColourMax / 100.0f);
            StreamLengthOfVertsPerLayer = ((width_of_scan + 1) * (height_of_scan + 1) + (width_of_scan * height_of_scan));

            Surface_verts = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[(StreamLengthOfVertsPerLayer * NumberOfSurfacesToDraw)];
            vBuffer = new VertexBuffer(typeof(CustomVertex.PositionColored), Surface_verts.Length, this.d3dDevice, Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
            #region set up generating surface verticies for each layer we want to draw
            #region Bottom  surface
            ReturnedNumberOfVerticies[0] = GenerateSurfaceVerticies(ref Surface_verts, 0, Common.CurrentCScanLayer_3D_Bottom, 1, false, 0);
            ReturnedNumberOfVerticies[0] = StreamLengthOfVertsPerLayer;
            #endregion

            #region Top surface
            // When both layers are the same layer, the top span keeps default vertices. Otherwise
            // the top layer is built with CurrentCScanLayer_3D_Bottom_inverse_data, cast to int,
            // as the height multiplier, and CurrentCScanLayer_Top_Offset as the base height.
            if (TALTEREX.Common.CurrentCScanLayer_3D_Top != TALTEREX.Common.CurrentCScanLayer_3D_Bottom)
            {
                ReturnedNumberOfVerticies[1] = GenerateSurfaceVerticies(ref Surface_verts, ReturnedNumberOfVerticies[0], Common.CurrentCScanLayer_3D_Top, (int)Common.CurrentCScanLayer_3D_Bottom_inverse_data, true, (float)TALTEREX.Common.CurrentCScanLayer_Top_Offset);
                ReturnedNumberOfVerticies[1] = StreamLengthOfVertsPerLayer * 2;
            }
            #endregion
            #endregion

            // A dynamic Pool.Default buffer; Direct3D drops such buffers on device reset, so this
            // fill must run again afterwards.
            vBuffer.SetData(Surface_verts, 0, LockFlags.None);
        }

        /// <summary>
        /// Flat rectangle at Z 0 spanning the whole scan toward negative X, coloured with the
        /// colour map at ratio 0.
        /// </summary>
        private void Fill_TopOfPlateVertex()
        {
            verts_TopPlate = null;
            verts_TopPlate = new CustomVertex.PositionColored[4];
            RectangleF topPlateDescription = new RectangleF((float)0, (float)0, (float)((-width_of_scan + 1) * Common.CScan_SaveEveryPosition), (float)((Common.CScanLength - 1)));
            setupSingleSurface_2Triangle(ref verts_TopPlate, topPlateDescription, 0, (int)(0), (int)(0), (uint)(ColourClass.getColourValue(0)).ToArgb());
        }

        /// <summary>
        /// Same flat rectangle, but over the mapped selection rectangle.
        /// </summary>
        private void Fill_TopOfPlateVertex2(Rectangle AreaBackground)
        {
            verts_TopPlate = null;
            verts_TopPlate = new CustomVertex.PositionColored[4];
            RectangleF topPlateDescription = new RectangleF((float)AreaBackground.X, (float)AreaBackground.Y, (float)AreaBackground.Width, (float)(AreaBackground.Height));
            setupSingleSurface_2Triangle(ref verts_TopPlate, topPlateDescription, 0, (int)(0), (int)(0), (uint)(ColourClass.getColourValue(0)).ToArgb());
        }

        /// <summary>
        /// Six vertices forming three line segments in AxisColour, one per axis in the order X, Y,
        /// Z. The full form spans -Length to +Length on each axis; the right-angle form runs X from
        /// -Length to the origin, and Y and Z from the origin to +Length. DrawAxisLines draws the
        /// pairs starting at 0, 2 and 4.
        /// </summary>
        private void DefineAxisLines(float Length, bool RightAngleViewOnly, ref CustomVertex.PositionColored[] verts)
        {
            verts = null;
            verts = new CustomVertex.PositionColored[6];

            if (RightAngleViewOnly)
            {
                verts[0].Position = new Vector3(-Length, 0, 0);
                verts[1].Position = new Vector3(0, 0, 0);
                verts[2].Position = new Vector3(0, 0, 0);
                verts[3].Position = new Vector3(0, Length, 0);
                verts[4].Position = new Vector3(0, 0, 0);
                verts[5].Position = new Vector3(0, 0, Length);
            }
            else
            {
                verts[0].Position = new Vector3(-Length, 0, 0);
                verts[1].Position = new Vector3(Length, 0, 0);
                verts[2].Position = new Vector3(0, -Length, 0);
                verts[3].Position = new Vector3(0, Length, 0);
                verts[4].Position = new Vector3(0, 0, -Length);
                verts[5].Position = new Vector3(0, 0, Length);
            }


            verts[0].Color = AxisColour;
            verts[1].Color = AxisColour;
            verts[2].Color = AxisColour;
            verts[3].Color = AxisColour;
            verts[4].Color = AxisColour;
            verts[5].Color = AxisColour;

        }

        /// <summary>
        /// Builds the eight corners of a box spanning the rectangle in X and Y and 0 to
        /// MeasurmentColourMax in Z, all black, and uploads them with the fixed line index list.
        /// Previous buffers are disposed first.
        /// </summary>
        private void DefineSurroundingGrid2(Rectangle AreaBackground)
        {
            vertsSurroundingGridLines = null;

            if (vBufferSurroundingGrid != null)
            {
                vBufferSurroundingGrid.Dispose();
            }

            if (iBufferSurroundingGrid != null)
            {
                iBufferSurroundingGrid.Dispose();
            }


            vertsSurroundingGridLines = new CustomVertex.PositionColored[8];

            vertsSurroundingGridLines[0].Position = new Vector3((float)AreaBackground.X, AreaBackground.Y, 0);
            vertsSurroundingGridLines[1].Position = new Vector3((float)AreaBackground.X, AreaBackground.Y, (float)Common.MeasurmentColourMax);

            vertsSurroundingGridLines[2].Position = new Vector3((float)AreaBackground.X, AreaBackground.Y + (float)AreaBackground.Height, 0);
            vertsSurroundingGridLines[3].Position = new Vector3((float)AreaBackground.X, AreaBackground.Y + (float)AreaBackground.Height, (float)Common.MeasurmentColourMax);

            vertsSurroundingGridLines[4].Position = new Vector3((float)(AreaBackground.X + AreaBackground.Width), AreaBackground.Y + (float)AreaBackground.Height, 0);
            vertsSurroundingGridLines[5].Position = new Vector3((float)(AreaBackground.X + AreaBackground.Width), AreaBackground.Y + (float)AreaBackground.Height, (float)Common.MeasurmentColourMax);

            vertsSurroundingGridLines[6].Position = new Vector3((float)(AreaBackground.X + AreaBackground.Width), AreaBackground.Y, 0);
            vertsSurroundingGridLines[7].Position = new Vector3((float)(AreaBackground.X + AreaBackground.Width), AreaBackground.Y, (float)Common.MeasurmentColourMax);

            for (int SV_loop = 0; SV_loop < vertsSurroundingGridLines.Length; SV_loop++)
            {
                vertsSurroundingGridLines[SV_loop].Color = Color.Black.ToArgb();
            }



            vBufferSurroundingGrid = new VertexBuffer(typeof(CustomVertex.PositionColored), vertsSurroundingGridLines.Length, d3dDevice, Usage.WriteOnly | Usage.Dynamic, CustomVertex.PositionColored.Format, Pool.Default);
            vBufferSurroundingGrid.SetData(vertsSurroundingGridLines, 0, LockFlags.None);


            iBufferSurroundingGrid = new IndexBuffer(typeof(int), SurroundingGridIndecies.Length, d3dDevice, Usage.WriteOnly, Pool.Default);
            iBufferSurroundingGrid.SetData(SurroundingGridIndecies, 0, LockFlags.None);
        }

        /// <summary>
        /// The box is translated by X, Y and Z_Centre like the scene, so with a maximum of 1000 it
        /// spans Z from -500 to 500 around the origin; its 24 indices make 12 lines.
        /// </summary>
        private void DrawSurroundingGrid()
        {
            if (TALTEREX.Common.Draw3DSurroundingGrid)
            {
                d3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
                d3dDevice.Transform.World = Matrix.Translation(0 + X, 0 + Y, (float)(Z_Centre));
                d3dDevice.SetStreamSource(0, vBufferSurroundingGrid, 0);
                d3dDevice.Indices = iBufferSurroundingGrid;
                d3dDevice.DrawIndexedPrimitives(PrimitiveType.LineList, 0, 0, vertsSurroundingGridLines.Length, 0, SurroundingGridIndecies.Length / 2);
            }
        }

        /// <summary>
        /// Casts a ray from the cursor through the fan-layout surface and stops at the first
        /// triangle hit. Cells are scanned column by column within the selected rows, on the bottom
        /// layer, or on the top layer when both are shown and phi is pi or more. A hit records the
        /// cell's scan position and the highlight colour; a search with no hit sets the position to
        /// (-1, -1).
        /// </summary>
        private bool RayPicker_TriangleFan()
        {
            #region ray picking stuff
            try
            {
                if ((Surface_verts != null) && (Surface_verts.Length != 0))
                {
                    #region Check if the vertex buffer exists first otherwise exit the routine
                    if (Surface_verts.Length <= 1)
                    {
                        return (false);
                    }
                    #endregion

                    #region Convert the mouse position to a position on the screen and normlaise it.
                    // Converts the cursor to normalised device coordinates, then divides by the
                    // projection's scale terms to get a view-space direction at Z 1. E.g. X 300 in
                    // a 400-pixel control gives 0.5 before the division. Y is negated because
                    // pixel rows grow downward.
                    RayPicker_VecScreen.X = ((2.0f * MousePosition.X / currentControl.Width) - 1) / d3dDevice.Transform.Projection.M11;
                    RayPicker_VecScreen.Y = -((2.0f * MousePosition.Y / currentControl.Height) - 1) / d3dDevice.Transform.Projection.M22;
                    RayPicker_VecScreen.Z = 1.0f;
                    #endregion

                    #region translate the mouse position to a position in world space
                    // Inverting World times View maps view space back to object space. Multiplying
                    // by the upper 3x3 rotates the direction, and the fourth row is the camera
                    // position there.
                    RayPicker_m = d3dDevice.Transform.World * d3dDevice.Transform.View;
                    RayPicker_m.Invert();

                    RayPicker_VecRayDirection.X = RayPicker_VecScreen.X * RayPicker_m.M11 + RayPicker_VecScreen.Y * RayPicker_m.M21 + RayPicker_VecScreen.Z * RayPicker_m.M31;
                    RayPicker_VecRayDirection.Y = RayPicker_VecScreen.X * RayPicker_m.M12 + RayPicker_VecScreen.Y * RayPicker_m.M22 + RayPicker_VecScreen.Z * RayPicker_m.M32;
                    RayPicker_VecRayDirection.Z = RayPicker_VecScreen.X * RayPicker_m.M13 + RayPicker_VecScreen.Y * RayPicker_m.M23 + RayPicker_VecScreen.Z * RayPicker_m.M33;
                    RayPicker_VecRayDirection.Normalize();

                    RayPicker_VecRayOrigin.X = RayPicker_m.M41;
                    RayPicker_VecRayOrigin.Y = RayPicker_m.M42;
                    RayPicker_VecRayOrigin.Z = RayPicker_m.M43;

                    // Moves the origin forward by the near-plane distance along the ray.
                    RayPicker_VecRayOrigin = RayPicker_VecRayOrigin + RayPicker_VecRayDirection * nearPlane;
                    #endregion

                    #region For each face, check if the mseh has been hit(we only need to check the upper 
                    for (RayPicker_x_loop = 0; RayPicker_x_loop < width_of_scan - 1; RayPicker_x_loop++)
                    {
                        for (RayPicker_y_loop = 0; RayPicker_y_loop < height_of_scan - 1; RayPicker_y_loop++)
                        {
                            // Only rows inside the selection are tested; e.g. Y 10, Height 20 and
                            // increment 2 give rows 5 to 14.
                            if (  (RayPicker_y_loop >= (Common.Selected3DAreaRectangleSurroundingObjects.Y / Common.CScan_VerticalIncrement)) 
                                && (RayPicker_y_loop <= ((Common.Selected3DAreaRectangleSurroundingObjects.Y + Common.Selected3DAreaRectangleSurroundingObjects.Height - Common.CScan_VerticalIncrement) / Common.CScan_VerticalIncrement)))
                            {
                                if ((Common.CurrentCScanLayer_3D_ShowTopAndBottom))
                                {
                                    if (phi < Math.PI)
                                    {
                                        // Row in the index table for cell (x, y); the top layer's
                                        // rows start h * w further on, matching the index fills.
                                        RayPicker_ZeroPosition = ((RayPicker_y_loop) * width_of_scan) + (RayPicker_x_loop);
                                    }
                                    else
                                    {
                                        RayPicker_ZeroPosition = ((RayPicker_y_loop) * width_of_scan) + (RayPicker_x_loop) + ((height_of_scan) * width_of_scan);
                                    }
                                }
                                else
                                {
                                    RayPicker_ZeroPosition = ((RayPicker_y_loop) * width_of_scan) + (RayPicker_x_loop);
                                }

                                RayPicker_VecCentre.X = Surface_verts[indices[RayPicker_ZeroPosition, 0]].X;
                                RayPicker_VecCentre.Y = Surface_verts[indices[RayPicker_ZeroPosition, 0]].Y;
                                RayPicker_VecCentre.Z = Surface_verts[indices[RayPicker_ZeroPosition, 0]].Z;

                                // Fan column 0 is the centre; the rim pairs (1,2), (2,3), (3,4)
                                // and (4,5) form the four triangles.
                                for (RayPicker_fan_loop = 0; RayPicker_fan_loop < numberOfTrianglesPerRectangle; RayPicker_fan_loop++)
                                {
                                    RayPicker_Vec2.X = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 1]].X;
                                    RayPicker_Vec2.Y = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 1]].Y;
                                    RayPicker_Vec2.Z = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 1]].Z;

                                    RayPicker_Vec3.X = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 2]].X;
                                    RayPicker_Vec3.Y = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 2]].Y;
                                    RayPicker_Vec3.Z = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 2]].Z;

                                    #region based on mouse position(based on camera position and camera direction) check if the vertex has been hit by the cursor or not.
                                    RayPicker_Hit = Geometry.IntersectTri(RayPicker_VecCentre, RayPicker_Vec2, RayPicker_Vec3, RayPicker_VecRayOrigin, RayPicker_VecRayDirection, out RayPicker_IncSecInfo);


                                    if (RayPicker_Hit)
                                    {
                                        RayPicker_ColorTmp = (ColourClass.getColourValue(0));
                                        TempColour = RayPicker_ColorTmp.ToArgb();

                                        #region recolour the vertex position that has been hit
                                        // Scan units: column times step and row times increment.
                                        RayIntersectionPosition.X = (int)(RayPicker_x_loop * (Common.CScan_SaveEveryPosition));
                                        RayIntersectionPosition.Y = (int)(RayPicker_y_loop * (Common.CScan_VerticalIncrement));
                                        #endregion

                                        return (RayPicker_Hit);
                                    }
                                    #endregion
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            #region Catch exception
            catch (Exception E)
            {
                MessageBox.Show("x_loop = " + RayPicker_x_loop.ToString() + ", y_loop = " + RayPicker_y_loop.ToString() + ", fan_loop = " + RayPicker_fan_loop.ToString() + Common.CrLf + E.ToString());
            }
            #endregion
            #endregion

            RayIntersectionPosition.X = -1;
            RayIntersectionPosition.Y = -1;
            return (RayPicker_Hit);
        }

        /// <summary>
        /// Casts the same ray as RayPicker_TriangleFan, for the triangle-list layout, reading each
        /// cell's twelve indices as four triangles. Columns are also filtered by the selection's X
        /// range.
        /// </summary>
        private bool RayPicker_TriangleList()
        {
            #region ray picking stuff
            try
            {
                if ((Surface_verts != null) && (Surface_verts.Length != 0))
                {
                    #region Check if the vertex buffer exists first otherwise exit the routine
                    if (Surface_verts.Length <= 1)
                    {
                        return (false);
                    }
                    #endregion

                    #region Convert the mouse position to a position on the screen and normlaise it.
                    RayPicker_VecScreen.X = ((2.0f * MousePosition.X / currentControl.Width) - 1) / d3dDevice.Transform.Projection.M11;
                    RayPicker_VecScreen.Y = -((2.0f * MousePosition.Y / currentControl.Height) - 1) / d3dDevice.Transform.Projection.M22;
                    RayPicker_VecScreen.Z = 1.0f;
                    #endregion

                    #region translate the mouse position to a position in world space
                    RayPicker_m = d3dDevice.Transform.World * d3dDevice.Transform.View;
                    RayPicker_m.Invert();

                    RayPicker_VecRayDirection.X = RayPicker_VecScreen.X * RayPicker_m.M11 + RayPicker_VecScreen.Y * RayPicker_m.M21 + RayPicker_VecScreen.Z * RayPicker_m.M31;
                    RayPicker_VecRayDirection.Y = RayPicker_VecScreen.X * RayPicker_m.M12 + RayPicker_VecScreen.Y * RayPicker_m.M22 + RayPicker_VecScreen.Z * RayPicker_m.M32;
                    RayPicker_VecRayDirection.Z = RayPicker_VecScreen.X * RayPicker_m.M13 + RayPicker_VecScreen.Y * RayPicker_m.M23 + RayPicker_VecScreen.Z * RayPicker_m.M33;
                    RayPicker_VecRayDirection.Normalize();

                    RayPicker_VecRayOrigin.X = RayPicker_m.M41;
                    RayPicker_VecRayOrigin.Y = RayPicker_m.M42;
                    RayPicker_VecRayOrigin.Z = RayPicker_m.M43;

                    RayPicker_VecRayOrigin = RayPicker_VecRayOrigin + RayPicker_VecRayDirection * nearPlane;
                    #endregion

                    #region For each face, check if the mseh has been hit(we only need to check the upper 
                    for (RayPicker_x_loop = 0; RayPicker_x_loop < width_of_scan - 1; RayPicker_x_loop++)
                    {
                        Raypicker_StartX = Common.Selected3DAreaRectangleSurroundingObjects.X;
                        Raypicker_EndX = Raypicker_StartX + Common.Selected3DAreaRectangleSurroundingObjects.Width;
                        // Maps the column back to a distance from the far side; e.g. CScanWidth
                        // 300, step 2 and column 10 give 280, which must lie strictly inside the
                        // selection's X span.
                        RayPicker_x_loop_scaled = (int)(Common.CScanWidth-(RayPicker_x_loop * (Common.CScan_SaveEveryPosition)));
                        if ((RayPicker_x_loop_scaled > Raypicker_StartX) 
                            && (RayPicker_x_loop_scaled < Raypicker_EndX))
                        {
                            for (RayPicker_y_loop = 0; RayPicker_y_loop < height_of_scan - 1; RayPicker_y_loop++)
                            {
                                if (    (RayPicker_y_loop >= (Common.Selected3DAreaRectangleSurroundingObjects.Y / Common.CScan_VerticalIncrement)) 
                                     && (RayPicker_y_loop <= ((Common.Selected3DAreaRectangleSurroundingObjects.Y + Common.Selected3DAreaRectangleSurroundingObjects.Height - Common.CScan_VerticalIncrement) / Common.CScan_VerticalIncrement)))
                                {
                                    if ((Common.CurrentCScanLayer_3D_ShowTopAndBottom))
                                    {
                                        if (phi < Math.PI)
                                        {
                                            RayPicker_ZeroPosition = ((RayPicker_y_loop) * width_of_scan) + (RayPicker_x_loop);
                                        }
                                        else
                                        {
                                            RayPicker_ZeroPosition = ((RayPicker_y_loop) * width_of_scan) + (RayPicker_x_loop) + ((height_of_scan) * width_of_scan);
                                        }
                                    }
                                    else
                                    {
                                        RayPicker_ZeroPosition = ((RayPicker_y_loop) * width_of_scan) + (RayPicker_x_loop);
                                    }

                                    for (RayPicker_fan_loop = 0; RayPicker_fan_loop < numberOfTrianglesPerRectangle * 3; RayPicker_fan_loop += 3)
                                    {
                                        RayPicker_VecStart.X = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop]].X;
                                        RayPicker_VecStart.Y = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop]].Y;
                                        RayPicker_VecStart.Z = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop]].Z;

                                        RayPicker_Vec2.X = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 1]].X;
                                        RayPicker_Vec2.Y = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 1]].Y;
                                        RayPicker_Vec2.Z = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 1]].Z;

                                        RayPicker_Vec3.X = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 2]].X;
                                        RayPicker_Vec3.Y = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 2]].Y;
                                        RayPicker_Vec3.Z = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 2]].Z;

                                        #region based on mouse position(based on camera position and camera direction) check if the vertex has been hit by the cursor or not.
                                        RayPicker_Hit = Geometry.IntersectTri(RayPicker_VecStart, RayPicker_Vec2, RayPicker_Vec3, RayPicker_VecRayOrigin, RayPicker_VecRayDirection, out RayPicker_IncSecInfo);


                                        if (RayPicker_Hit)
                                        {
                                            RayPicker_ColorTmp = (ColourClass.getColourValue(0));
                                            TempColour = RayPicker_ColorTmp.ToArgb();

                                            #region recolour the vertex position that has been hit
                                            RayIntersectionPosition.X = (int)(RayPicker_x_loop * (Common.CScan_SaveEveryPosition));
                                            RayIntersectionPosition.Y = (int)(RayPicker_y_loop * (Common.CScan_VerticalIncrement));
                                            #endregion

                                            return (RayPicker_Hit);
                                        }
                                        #endregion
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            #region Catch exception
            catch (Exception E)
            {
                MessageBox.Show("x_loop = " + RayPicker_x_loop.ToString() + ", y_loop = " + RayPicker_y_loop.ToString() + ", fan_loop = " + RayPicker_fan_loop.ToString() + Common.CrLf + E.ToString());
            }
            #endregion
            #endregion

            RayIntersectionPosition.X = -1;
            RayIntersectionPosition.Y = -1;
            return (RayPicker_Hit);
        }

        /// <summary>
        /// Draws the cell found by the last pick in wireframe over the surface, only when both scan
        /// coordinates are above zero, so a hit in column 0 or row 0 is not drawn. Each copied
        /// vertex gets +0.1 in Z, or -0.1 when both layers are shown and phi is pi or more, then
        /// another +0.1, so it is lifted by 0.2 or left in place.
        /// </summary>
        private void DrawIntersectVertex_Fan()
        {
            if ((RayIntersectionPosition.X > 0) && (RayIntersectionPosition.Y > 0))
            {
                d3dDevice.VertexFormat = CustomVertex.PositionColored.Format;

                for (Intersect_loop = 0; Intersect_loop < verts_for_intersect.Length; Intersect_loop++)
                {
                    verts_for_intersect[Intersect_loop] = Surface_verts[indices[RayPicker_ZeroPosition, Intersect_loop]];
                    if (Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                    {
                        if (phi < Math.PI)
                        {
                            verts_for_intersect[Intersect_loop].Z = verts_for_intersect[Intersect_loop].Z + 0.1f;
                        }
                        else
                        {
                            verts_for_intersect[Intersect_loop].Z = verts_for_intersect[Intersect_loop].Z - 0.1f;
                        }
                    }
                    else
                    {
                         verts_for_intersect[Intersect_loop].Z = verts_for_intersect[Intersect_loop].Z + 0.1f;
                    }
                    verts_for_intersect[Intersect_loop].Z = verts_for_intersect[Intersect_loop].Z + 0.1f;
                    verts_for_intersect[Intersect_loop].Color = TempColour;

                }

                // Fill mode is switched to wireframe only for this draw and restored from
                // FillMode_Previous.
                d3dDevice.RenderState.FillMode = FillMode.WireFrame;
                d3dDevice.DrawUserPrimitives(PrimitiveType.TriangleFan, numberOfTrianglesPerRectangle, verts_for_intersect);
                d3dDevice.RenderState.FillMode = FillMode_Previous;


            }
        }

        /// <summary>
        /// Triangle-list form: the twelve vertices copied from the picked row are drawn as four
        /// separate triangles, with the same Z adjustment as the fan form.
        /// </summary>
        private void DrawIntersectVertex_TriangleList()
        {
            if ((RayIntersectionPosition.X > 0) && (RayIntersectionPosition.Y > 0))
            {
                d3dDevice.VertexFormat = CustomVertex.PositionColored.Format;

                for (Intersect_loop = 0; Intersect_loop < verts_for_intersect.Length; Intersect_loop++)
                {
                    verts_for_intersect[Intersect_loop] = Surface_verts[indices[RayPicker_ZeroPosition, Intersect_loop]];
                    if (Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                    {
                        if (phi < Math.PI)
                        {
                            verts_for_intersect[Intersect_loop].Z = verts_for_intersect[Intersect_loop].Z + 0.1f;
                        }
                        else
                        {
                            verts_for_intersect[Intersect_loop].Z = verts_for_intersect[Intersect_loop].Z - 0.1f;
                        }
                    }
                    else
                    {
                        verts_for_intersect[Intersect_loop].Z = verts_for_intersect[Intersect_loop].Z + 0.1f;
                    }
                    verts_for_intersect[Intersect_loop].Z = verts_for_intersect[Intersect_loop].Z + 0.1f;
                    verts_for_intersect[Intersect_loop].Color = TempColour;

                }

                d3dDevice.RenderState.FillMode = FillMode.WireFrame;
                d3dDevice.DrawUserPrimitives(PrimitiveType.TriangleList, 4, verts_for_intersect);
                d3dDevice.RenderState.FillMode = FillMode_Previous;


            }
        }


        /// <summary>
        /// Draws part of an edge strip, starting at group Start - 1 of four indices and drawing
        /// four triangles per step between Start and Stop. E.g. Start 5 and Stop 15 start at index
        /// 16 and draw 40 triangles. For top and bottom edges, Start is raised to at least 1.
        /// </summary>
        private void DrawEdge(int Start, int Stop, Common.Edge Edge, int NumberOfVerticies)
        {
            if ((Edge == TALTEREX.Common.Edge.Left) || (Edge == TALTEREX.Common.Edge.Right))
            {
                if (TALTEREX.Common.FlipCScan3D)
                {
                    d3dDevice.DrawIndexedPrimitives(PrimitiveType.TriangleStrip, 0, 0, NumberOfVerticies, (Start - 1) * numberOfTrianglesPerRectangle, numberOfTrianglesPerRectangle * (Stop - Start));
                }
                else
                {
                    d3dDevice.DrawIndexedPrimitives(PrimitiveType.TriangleStrip, 0, 0, NumberOfVerticies, (Start - 1) * numberOfTrianglesPerRectangle, numberOfTrianglesPerRectangle * (Stop - Start));
                }
            }
            else
            {
                if (Start <= 0)
                {
                    Start = 1;
                }
                if (TALTEREX.Common.FlipCScan3D)
                {
                    d3dDevice.DrawIndexedPrimitives(PrimitiveType.TriangleStrip, 0, 0, NumberOfVerticies, (Start - 1) * numberOfTrianglesPerRectangle, numberOfTrianglesPerRectangle * (Stop - Start));
                }
                else
                {
                    d3dDevice.DrawIndexedPrimitives(PrimitiveType.TriangleStrip, 0, 0, NumberOfVerticies, (Start - 1) * numberOfTrianglesPerRectangle, numberOfTrianglesPerRectangle * (Stop - Start));
                }
            }
        }

        /// <summary>
        /// Draws each axis as a lit line segment with a cone at its end and a letter label: X in
        /// green toward -Length, Y in red and Z in blue toward +Length. Lighting is switched on for
        /// the materials and off again at the end, and the default material is restored. Does
        /// nothing unless Common.Draw3DAxis is set.
        /// </summary>
        private void DrawAxisLines(ref Microsoft.DirectX.Direct3D.VertexBuffer vBuffer, ref CustomVertex.PositionColored[] Verticies, float Length, int ScreenWidth, int ScreenHeight)
        {
            if (TALTEREX.Common.Draw3DAxis)
            {
                try
                {
                    d3dDevice.VertexFormat = CustomVertex.PositionColored.Format;


                    d3dDevice.SetStreamSource(0, vBuffer, 0);

                    d3dDevice.RenderState.ZBufferEnable = true;

                    d3dDevice.Material = AxisXMtrl;

                    d3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
                    d3dDevice.RenderState.Lighting = true;

                    d3dDevice.Transform.World = Matrix.Translation(0, 0, 0);
                    d3dDevice.DrawPrimitives(PrimitiveType.LineList, 0, 1);
                    // The cone lies along Z, so a quarter turn about Y points it along X before it
                    // moves to the negative end.
                    d3dDevice.Transform.World = Matrix.RotationY((float)(Math.PI / 2)) * Matrix.Translation(-Length , 0, 0);
                    AxisCones.DrawSubset(0);
                    d3dDevice.Transform.World = Matrix.Translation(0, 0, 0);
                    // Each label point is the axis end shifted half a cone length along its axis;
                    // for X, whose end is at -Length, the shift takes it further out.
                    TempVector.X = Verticies[0].X - AxisConeLength / 2;
                    TempVector.Y = Verticies[0].Y;
                    TempVector.Z = Verticies[0].Z;
                    CommonDirectX.Draw2DText(d3dDevice, "X", TempVector, Color.DarkGreen, ScreenWidth, ScreenHeight, font, currentControl, false);

                    d3dDevice.Material = AxisYMtrl;
                    d3dDevice.Transform.World = Matrix.Translation(0, 0, 0);
                    // The cone draw uses the mesh's own buffers, so the axis buffer is bound again
                    // before the next line.
                    d3dDevice.SetStreamSource(0, vBuffer, 0);
                    d3dDevice.DrawPrimitives(PrimitiveType.LineList, 2, 1);
                    // A quarter turn about X swings the cone from Z onto Y.
                    d3dDevice.Transform.World = Matrix.RotationX((float)(Math.PI / 2)) * Matrix.Translation(0, Length, 0);
                    AxisCones.DrawSubset(0);
                    TempVector.X = Verticies[3].X;
                    TempVector.Y = Verticies[3].Y - AxisConeLength / 2;
                    TempVector.Z = Verticies[3].Z;
                    CommonDirectX.Draw2DText(d3dDevice, "Y", TempVector, Color.DarkRed, ScreenWidth, ScreenHeight, font, currentControl, false);

                    d3dDevice.Material = AxisZMtrl;
                    d3dDevice.Transform.World = Matrix.Translation(0, 0, 0);
                    d3dDevice.SetStreamSource(0, vBuffer, 0);
                    d3dDevice.DrawPrimitives(PrimitiveType.LineList, 4, 1);
                    // A half turn about Y reverses the cone along Z before it moves to the +Z end.
                    d3dDevice.Transform.World = Matrix.RotationY((float)(Math.PI)) * Matrix.Translation(0, 0, Length );
                    AxisCones.DrawSubset(0);
                    TempVector.X = Verticies[5].X;
                    TempVector.Y = Verticies[5].Y;
                    TempVector.Z = Verticies[5].Z - AxisConeLength / 2;
                    CommonDirectX.Draw2DText(d3dDevice, "Z", TempVector, Color.DarkBlue, ScreenWidth, ScreenHeight, font, currentControl, false);



                    d3dDevice.RenderState.Lighting = false;
                    d3dDevice.Material = nullMtrl;
                    d3dDevice.RenderState.AlphaBlendEnable = false;

                }
                catch (Exception)
                {
                    
                }
            }
        }

        /// <summary>
        /// Draws the datum cylinder with its own material and lighting, then restores the saved
        /// world matrix. Z_Centre plus half the maximum is 0, so the cylinder covers Z from -max/2
        /// to +max/2. When the travel direction's value is 0, Y comes from the mapped area's Y;
        /// otherwise half the selected height in distance units is added.
        /// </summary>
        private void DrawDatumPoint()
        {
            if (TALTEREX.Common.Draw3DDatum)
            {
                DatumTempMatrix = d3dDevice.Transform.World;
                #region Surface
                XTemp = (int)X + AreaBackgroundTemp.X;
                if ((int)TALTEREX.Common.DirectionOfTravelCScan_DuringScan == 0)
                {
                    YTemp = (int)Y + AreaBackgroundTemp.Y;
                }
                else
                {
                    YTemp = (int)(Y + AreaBackgroundTemp.Y + (TALTEREX.Common.Selected3DAreaRectangleSurroundingObjects.Height * TALTEREX.Common.CScan_VerticalIncrement) / 2);

                }
                d3dDevice.Transform.World = Matrix.Translation(XTemp, YTemp, Z_Centre + (float)Common.MeasurmentColourMax / 2);
                d3dDevice.Material = DatumMtrl;
                d3dDevice.RenderState.Lighting = true;
                DatumMesh.DrawSubset(0);
                d3dDevice.Material = nullMtrl;
                d3dDevice.RenderState.AlphaBlendEnable = false;
                d3dDevice.RenderState.Lighting = false;
                d3dDevice.Transform.World = DatumTempMatrix;
                #endregion
            }

        }

        /// <summary>
        /// Draws the loaded mesh scaled by 200 and rotated by a quaternion built from Common's
        /// accelerometer angles. The angles are used as radians, with pi taken off yaw and roll and
        /// pi/2 off pitch, so inputs of pi, pi and pi/2 give the identity quaternion (0, 0, 0, 1).
        /// Each subset is drawn with its material and texture; any failure, such as a mesh that was
        /// never loaded, is swallowed.
        /// </summary>
        private void DrawSOLRITRA()
        {
            d3dDevice.Transform.World = Matrix.Translation(0 , 0 , 0);
            // Row-vector matrices apply left to right, so vertices are scaled before the rotation
            // is applied.
            d3dDevice.Transform.World *= Matrix.Scaling(200, 200, 200);
            Yaw_X = (float)Common.Accelerometer_Angle_Degree_Yaw - (float)Math.PI;
            Roll_Z = (float)Common.Accelerometer_Angle_Degree_Roll - (float)Math.PI;
            Pitch_Y = (float)Common.Accelerometer_Angle_Degree_Pitch - (float)(Math.PI / 2);
            Quaternion AccQuat = new Quaternion(); 
            double qx, qy, qz, qw;

            // These locals hide the public yaw field inside this method.
            double yaw = Yaw_X / 2.0f;
            double roll = Roll_Z / 2.0f;
            double pitch = Pitch_Y / 2.0f;

            double sinYaw = Math.Sin(yaw);
            double sinRoll = Math.Sin(roll);
            double sinPitch = Math.Sin(pitch);
            double cosYaw = Math.Cos(yaw);
            double cosRoll = Math.Cos(roll);
            double cosPitch = Math.Cos(pitch);

            // Combines the sines and cosines of the half angles into a quaternion, with pitch
            // feeding X, yaw feeding Y and roll feeding Z.
            qx = sinPitch * cosYaw * cosRoll - (cosPitch * sinYaw * sinRoll);
            qy = cosPitch * sinYaw * cosRoll + (sinPitch * cosYaw * sinRoll);
            qz = cosPitch * cosYaw * sinRoll - (sinPitch * sinYaw * cosRoll);
            qw = cosPitch * cosYaw * cosRoll + (sinPitch * sinYaw * sinRoll);

            float epsilon = 0.00001f;
            double sqw = (qw * qw) + (qx * qx) + (qy * qy) + (qz * qz);

            // The formula already gives unit length, so this only corrects rounding beyond
            // 0.00001.
            if (Math.Abs(sqw - 1.0) > epsilon)
            {
                double mag = Math.Sqrt(sqw);
                qw /= mag;
                qx /= mag;
                qy /= mag;
                qz /= mag;
            }

            AccQuat.X = (float)qx;
            AccQuat.Y = (float)qy;
            AccQuat.Z = (float)qz;
            AccQuat.W = (float)qw;

            d3dDevice.Transform.World *= Matrix.RotationQuaternion(AccQuat);

            
            d3dDevice.VertexFormat = CustomVertex.PositionColoredTextured.Format;

            try
            {
                for (int loop = 0; loop < SOLRITRAMtrls.Length; loop++)
                {
                    d3dDevice.Material = SOLRITRAMtrls[loop];
                    if (SOLRITRATextures != null)
                    {
                        d3dDevice.SetTexture(0, SOLRITRATextures[loop]);
                    }
                    SOLRITRAMesh.DrawSubset(loop);
                }
            }
            catch (Exception)
            {
                
            }
            d3dDevice.Material = nullMtrl;
            d3dDevice.RenderState.AlphaBlendEnable = false;
            d3dDevice.RenderState.Lighting = false;
        }

        /// <summary>
        /// Draws the selected part of a layer from the triangle-list index buffer, one call per
        /// selected row. Columns are mirrored: start is w minus the selection width and X, stop is
        /// w minus X, so w 150, X 10 and Width 20 give 120 to 140 and 80 triangles. LayerOffset is
        /// a cell count and is turned into an index offset first.
        /// </summary>
        private void DrawSurface(int LayerOffset, int sizeOfVertexBuffer)
        {
            LayerOffset *= (numberOfTrianglesPerRectangle * 3);
            for (y_loop_DrawSurface = (int)TALTEREX.Common.Selected3DAreaRectangle.Y; y_loop_DrawSurface < (int)TALTEREX.Common.Selected3DAreaRectangle.Y + (int)TALTEREX.Common.Selected3DAreaRectangle.Height; y_loop_DrawSurface++)
            {
                if (y_loop_DrawSurface < (height_of_scan))
                {
                    y_loop_position_DrawSurface = ((y_loop_DrawSurface) * width_of_scan * numberOfTrianglesPerRectangle * 3);
                    x_loop_DrawSurface = width_of_scan - (int)TALTEREX.Common.Selected3DAreaRectangle.X-1;
                    DrawSurface_StopX= width_of_scan - (int)TALTEREX.Common.Selected3DAreaRectangle.X;
                    DrawSurface_StartX = width_of_scan - (int)TALTEREX.Common.Selected3DAreaRectangle.Width - (int)TALTEREX.Common.Selected3DAreaRectangle.X;

                    #region edges can drop
                    // When the run would reach the last column, both ends move in: stop drops by 2
                    // and start by 1. E.g. X 0 and Width 20 with w 150 give 129 to 148.
                    if ((DrawSurface_StopX >= (TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_SaveEveryPosition)))
                    {
                        DrawSurface_StopX = width_of_scan - (int)TALTEREX.Common.Selected3DAreaRectangle.X -2;
                        DrawSurface_StartX = width_of_scan - (int)TALTEREX.Common.Selected3DAreaRectangle.Width - (int)TALTEREX.Common.Selected3DAreaRectangle.X-1;
                    }
                    #endregion

                    x_loop_DrawSurface = DrawSurface_StartX;
                    d3dDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, sizeOfVertexBuffer, y_loop_position_DrawSurface + (x_loop_DrawSurface * numberOfTrianglesPerRectangle * 3) + LayerOffset, (int)(numberOfTrianglesPerRectangle * System.Math.Abs(DrawSurface_StopX - DrawSurface_StartX)));
                }
            }
        }

        /// <summary>
        /// Draws one frame: full-control viewport, clear and camera, then inside one scene the
        /// axes, mesh and title text, and finally present. The inner try keeps EndScene paired with
        /// BeginScene when a draw fails; the outer one swallows failures such as a lost device.
        /// </summary>
        private void Render()
        {
            try
            {
                if (Common.StopResetingDirectXDuringInitialisation3D)
                {
                    return;
                }

                // Multisampling is on for this frame's axis and mesh drawing and switched off
                // again before the text.
                d3dDevice.RenderState.MultiSampleAntiAlias = true;

                leftViewPort.X = 0;
                leftViewPort.Y = 0;
                leftViewPort.Width = currentControl.Width ;
                leftViewPort.Height = currentControl.Height ;
                leftViewPort.MinZ = 0.0f;
                leftViewPort.MaxZ = 1.0f;
                d3dDevice.Viewport = leftViewPort;

                // Depth is cleared to 1.0, the far end of the viewport range, and stencil to 0.
                d3dDevice.Clear(ClearFlags.ZBuffer | ClearFlags.Target, BackgroundColour, 1.0f, 0);

                SetupCamera();

                d3dDevice.BeginScene();

                try
                {
                    //  Measure the camera's distance from the origin in the X, Y, and Z axis
                    LookAtInverse = d3dDevice.Transform.View;
                    LookAtInverse.Invert();

                    if ((int)Common.DirectionOfTravelCScan_DuringScan == 0)
                    {
                        d3dDevice.Transform.World = Matrix.Translation(0 + this.X, 0 + this.Y,(float)Z_Centre );
                    }
                    else
                    {
                        // E.g. Y -51, selection Y 2 and Height 98 give NewY 51 and zeroPosition 0;
                        // with h 50 and increment 2, calc is -100 and calc2 is -100 + 49 + 2 =
                        // -49.
                        NewY = (int)(Common.Selected3DAreaRectangleSurroundingObjects.Y + Common.Selected3DAreaRectangleSurroundingObjects.Height / 2);
                        zeroPosition = (int)this.Y + NewY;
                        calc = (int)(zeroPosition - (int)((float)height_of_scan) * Common.CScan_VerticalIncrement);
                        calc2 = calc + ((int)(Common.Selected3DAreaRectangleSurroundingObjects.Height) / 2) + Common.Selected3DAreaRectangleSurroundingObjects.Y;
                        d3dDevice.Transform.World = Matrix.Translation(0 + this.X, calc2, (float)Z_Centre);
                    }
                    // The world matrix in force when drawing begins is this Z-only translation;
                    // DrawAxisLines and DrawSOLRITRA then set their own.
                    d3dDevice.Transform.World = Matrix.Translation(0, 0, (float)Z_Centre);

                    #region Draw Axis lines

                    DrawAxisLines(ref vBufferAxisCoordinates, ref vertsAxisLines, AxisLength, leftViewPort.Width, leftViewPort.Height);

                    DrawSOLRITRA();

                    #endregion


                    #region recreate defaults
                    d3dDevice.RenderState.MultiSampleAntiAlias = false;
                    d3dDevice.RenderState.AntiAliasedLineEnable = false;
                    d3dDevice.RenderState.MultiSampleAntiAlias = false;

                    d3dDevice.RenderState.AlphaBlendEnable = false;
                    d3dDevice.RenderState.DitherEnable = false;

                    // Title drawn at the top-left corner in black with fontMouse.
                    CommonDirectX.Text2D(0, 0, "Accelerometer Test", Color.Black, fontMouse, currentControl,false);
                    #endregion
                }
                catch (Exception )
                {
                }

                d3dDevice.EndScene();
                d3dDevice.Present();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Saves the device's first render target to filename in the given image format, as it
        /// stands when the call is made.
        /// </summary>
        public void ScreenToBitmap(string filename, ImageFileFormat IFF)
        {

            SurfaceLoader.Save(filename, IFF, d3dDevice.GetRenderTarget(0));
        }
    }
}
