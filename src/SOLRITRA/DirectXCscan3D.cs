/*
 * Draws a 3D relief of a selected rectangle of C-scan measurement grids into a WinForms control
 * with Managed Direct3D. It also draws edge walls, a bounding box, a datum box and a small axis
 * gizmo, picks the grid cell under the mouse and shows its position and reading. Init creates the
 * device. ResetDrawing or RenderAndDefineSurroundingObjects copies the selection from
 * TALTEREX.Common and builds the box, axes and edge strips in DefineSurroundingObjects, then fills
 * the surface vertices (Fill_VertexBuffer_Fan_New) and indices
 * (Fill_IndexBuffer_TriangleList_New). Render then draws a frame. Many private fields are scratch
 * values shared between methods: the surface layout in Surface_verts and indices, and the
 * XTemp/YTemp translation set by DrawDatumPoint, must be current before picking and drawing read
 * them.
 */
using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Windows.Forms;

namespace SOLRITRA
{
    public class DirectXCscan3D
    {
        // local variables

        public System.Drawing.Point MousePosition;
        /// <summary>
        /// Created by CommonDirectX.InitializeDirectX. Render sets it back to null when drawing
        /// throws, and the next Render then runs Init and rebuilds every buffer on a new device.
        /// </summary>
        private Device d3dDevice = null;
        // Font to draw fps after drawing graph... reduces flicker... :-)
        private System.Drawing.Font localFont = null;
        private System.Drawing.Font localFontMouse = null;
        /// <summary>
        /// Selection in grid cells (columns × rows), copied from
        /// TALTEREX.Common.Selected3DAreaRectangle. Its Width and Height size every surface, edge
        /// and index array and drive every loop that walks them.
        /// </summary>
        private System.Drawing.Rectangle _3D_SelectedArea = new System.Drawing.Rectangle(0, 0, 300, 200);
        /// <summary>
        /// Whole scan in grid cells: CScanWidth / CScan_SaveEveryPosition columns by CScanLength /
        /// CScan_VerticalIncrement rows. Its Width is the row stride used to read samples out of
        /// cScanBufferFiltered, and its edges mark the border rows and columns that get special
        /// handling.
        /// </summary>
        private System.Drawing.Rectangle _3D_CScanSize = new System.Drawing.Rectangle(0, 0, 300, 200);
        /// <summary>
        /// The bottom and top layers share one vertex array and one index buffer. Each layer owns
        /// one region of each, so every size is multiplied by this count.
        /// </summary>
        private static int NumberOfSurfacesToDraw = 2;
        /// <summary>
        /// CPU copy of the surface vertex buffer. It is kept after upload because the edge
        /// builders, the ray pickers and the hit highlight read vertex positions from it.
        /// </summary>
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] Surface_verts = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[1];

        /// <summary>
        /// One edge-wall vertex array per side, indexed by (int)TALTEREX.Common.Edge, with the
        /// matching index buffers in iBuffer_Edge.
        /// </summary>
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[][] Edge_verts = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[4][];
        private int[] ReturnedNumberOfIndicies = new int[NumberOfSurfacesToDraw];

        private Microsoft.DirectX.Direct3D.IndexBuffer[] iBuffer_Edge = new Microsoft.DirectX.Direct3D.IndexBuffer[4];

        /// <summary>
        /// Each grid cell is drawn as four triangles meeting at the cell's centre vertex. The ray
        /// pickers test this many triangles per cell.
        /// </summary>
        private int numberOfTrianglesPerRectangle = 4;

        /// <summary>
        /// Lit materials created in ResetDevice. The axis materials colour the gizmo cones while
        /// lighting is on, and the datum material colours the datum box.
        /// </summary>
        private Material MinimumMtrl;
        private Material MaximumMtrl;
        private Material AxisXMtrl;
        private Material AxisYMtrl;
        private Material AxisZMtrl;
        private Material DatumMtrl;

        /// <summary>
        /// Entry 0 is the vertex index where the top layer starts in Surface_verts.
        /// Fill_VertexBuffer_Fan_New sets it to StreamLengthOfVertsPerLayer, and the second index
        /// block adds it to every index.
        /// </summary>
        private int[] ReturnedNumberOfVerticies = new int[NumberOfSurfacesToDraw];

        /// <summary>
        /// Default material put back after each lit draw, so later unlit PositionColored geometry
        /// uses its vertex colours.
        /// </summary>
        private Material nullMtrl = new Material();
        private System.Windows.Forms.Control currentControl;
        // The "destinations" for triangle floor, etc.
        private bool foundTriangleIntersection = false;

        // Axis viewport
        private Viewport AxisViewPort;
        /// <summary>
        /// Main viewport covering the whole control.
        /// </summary>
        private Viewport leftViewPort = new Viewport();
        /// <summary>
        /// Small square viewport at the top-left corner where the axis gizmo is drawn after the
        /// main scene. It is resized every frame.
        /// </summary>
        private Viewport rightViewPort = new Viewport();

        /// <summary>
        /// Cone mesh (a cylinder with radius 0 at one end and 3 at the other) drawn at the tip of
        /// each gizmo axis.
        /// </summary>
        private Mesh AxisCones = null;
        private float AxisLength = 100.0f;
        /// <summary>
        /// Overwritten every frame in Render to half the gizmo viewport width.
        /// </summary>
        private float StaticAxisLength = 15.0f;
        /// <summary>
        /// World Z shift applied to the surfaces, top plate and grid, so that heights from 0 to
        /// MeasurmentColourMax are centred on the orbit target. For example, MeasurmentColourMax
        /// 100 gives -50, placing the range at -50..50.
        /// </summary>
        private float Z_Centre = -((float)TALTEREX.Common.MeasurmentColourMax / 2.0f);
        /// <summary>
        /// Cone height. ResetDevice sets it to 5 before building AxisCones, and the gizmo labels
        /// are pulled in by half of it.
        /// </summary>
        private float AxisConeLength = 10.0f;

        /// <summary>
        /// Box 4 × 4 units wide and MeasurmentColourMax deep, rebuilt in each
        /// DefineSurroundingObjects call.
        /// </summary>
        private Mesh DatumMesh = null;
        // Parameters for D3D initialization.
        // this bit is stolen from PrimitivesExample

        private PresentParameters presentParams = null;
        private Caps caps;

        public System.Drawing.Rectangle AreaBackgroundDefine = new System.Drawing.Rectangle(0, 0, 10, 10);
        /// <summary>
        /// Background rectangle after non-positive X or Y is moved to one step, but before it is
        /// zeroed. The top and right edge walls take their row and column from its Height and
        /// Width.
        /// </summary>
        System.Drawing.Rectangle AreaBackgroundOriginal;
        /// <summary>
        /// Background rectangle at the origin, taken before the Reset3DPosition shift and the
        /// clamps. DrawDatumPoint uses its Width and Height to centre the whole scene.
        /// </summary>
        System.Drawing.Rectangle AreaBackgroundTemp;

        public System.Drawing.Rectangle AreaSelection = new System.Drawing.Rectangle(0, 0, 100, 100);

        /// <summary>
        /// Helper that creates the device and measures and draws screen text.
        /// </summary>
        private DirectXCommon CommonDirectX = new DirectXCommon();
        public Color BackgroundColour = Color.White;

        /// <summary>
        /// Pan offsets added to the translation that DrawDatumPoint computes for all surface
        /// geometry, and to the grid translation.
        /// </summary>
        public float X, Y;
        /// <summary>
        /// Height given to every vertex by setupSingleSurfaceStrip.
        /// </summary>
        public float Z;
        public float yaw, yaw_output_angle;
        // satellite position around origin...
        private float XSatellitePosition, YSatellitePosition, ZSatellitePosition;
        /// <summary>
        /// Polar angle of the orbiting camera, measured from +Y. SetupCamera and SetupAxisCamera
        /// keep it strictly between 0 and π.
        /// </summary>
        public float theta = (float)(Math.PI / 2.0);			// y-angle around orbit of camera;
        /// <summary>
        /// Azimuth of the orbiting camera. Values below π count as looking at the bottom layer, and
        /// π or more as looking at the top layer, both when picking and when reading the value
        /// under the mouse.
        /// </summary>
        public float phi = (float)(Math.PI / 2.0);			// x-angle around orbit of camera;
        /// <summary>
        /// Distance of the main camera from the origin. ResetCamera sets it to 400 and sets the
        /// form's zoom track bar to the same value.
        /// </summary>
        public float radius = 300.0f;			// distance of camera from center of target;
        /// <summary>
        /// Camera distance for the gizmo. Render sets it to 1.5 × the gizmo viewport width so the
        /// gizmo fills its square at any size.
        /// </summary>
        public float fixedRadius = 10.0f;
        /// <summary>
        /// Near clip plane. The pick ray origin is also moved forward by this distance.
        /// </summary>
        private float nearPlane = 1.0f;
        /// <summary>
        /// Far clip plane. It matches the fog end set in ResetDevice.
        /// </summary>
        private float farPlane = 5000.0f;
        // These are variable which are used to draw the scrolled areas
        // triangle list
        private Vector3[] rectangleVectors;
        /// <summary>
        /// Loop counter shared by the three setupSingleSurface methods.
        /// </summary>
        private int vertexLoop;
        /// <summary>
        /// Index table of the main surface: one row per cell of both layers, and one column per
        /// index of that cell. Fill_IndexBuffer_TriangleList_New gives 12 columns, four triangles
        /// of three indices. The ray pickers and the hit highlight read the cell's vertices through
        /// this table.
        /// </summary>
        private int[,] indices;
        /// <summary>
        /// Index table for one edge wall, rebuilt for each side before its buffer is created.
        /// </summary>
        private int[,] indices_Edge;
        /// <summary>
        /// Column and row counters shared by the edge builders. GenerateSurfaceVerticies declares
        /// its own locals with these names.
        /// </summary>
        private int x_loop, y_loop;
        /// <summary>
        /// Index buffer bound when the main surface is drawn. It is disposed and recreated by each
        /// index fill.
        /// </summary>
        private Microsoft.DirectX.Direct3D.IndexBuffer iBuffer;
        private short index = 0;
        private int x_loop_IB;
        private int y_loop_IB;
        private Microsoft.DirectX.Direct3D.VertexBuffer vBuffer;
        private Microsoft.DirectX.Direct3D.VertexBuffer vBuffer_Edge_top;
        private Microsoft.DirectX.Direct3D.VertexBuffer vBuffer_Edge_left;
        private Microsoft.DirectX.Direct3D.VertexBuffer vBuffer_Edge_right;
        private Microsoft.DirectX.Direct3D.VertexBuffer vBuffer_Edge_bottom;
        /// <summary>
        /// Vertices per layer: (W+1)(H+1) cell corners plus W·H cell centres. For a 3 × 2 selection
        /// this is 12 + 6 = 18. The top layer starts at this index, and the edge builders add it to
        /// reach top-layer vertices.
        /// </summary>
        private int StreamLengthOfVertsPerLayer;
        /// <summary>
        /// Colour scale for amplitude gates. Fill_VertexBuffer_Fan_New sets it to
        /// MeasurmentColourMax / 100 just before the surface vertices are generated. The edge
        /// builders set it to MeasurmentColourMax / 100 / MeasurmentColourMax, which is 0.01 for
        /// any non-zero maximum.
        /// </summary>
        private float AmplitudeScale;

        private Microsoft.DirectX.Direct3D.Texture[] GridText;
        /// <summary>
        /// Index into a sample layer or into Surface_verts, recomputed for each lookup.
        /// </summary>
        private int ptrPosition;
        private int ptrPosition2;

        private int vertexCount;
        private int colourChange;
        private RectangleF surfaceDescription;
        /// <summary>
        /// The four samples around a cell corner or cell centre. Average, maximum or minimum of
        /// these sets the vertex height.
        /// </summary>
        private float[] SurroundingValuesInPosition = new float[4];
        private float ValueInPosition;
        private float ValueInPositionRatio;

        private float widthIndex;
        /// <summary>
        /// 24 entries read as 12 vertex pairs for a line list. They join the 8 corners built by
        /// DefineSurroundingGrid2 into the edges of a box.
        /// </summary>
        private int[] SurroundingGridIndecies = new int[] { 0, 1, 1, 7, 7, 6, 6, 0, 2, 3, 3, 5, 5, 4, 4, 2, 0, 2, 1, 3, 6, 4, 7, 5 };
        private int OneRowJump;
        /// <summary>
        /// Index of a cell's centre vertex in the surface layout before the layer offset is added.
        /// The other indices of the cell are written relative to it.
        /// </summary>
        private int initialDatumPositionIndex;
        private int DatumPositionIndex;
        private int IndexTemp_GenerateSurfaceIndicies;
        private int widthIndex_Int;
        private int IndexPositionTmp;

        // This value determines the method of 3D drawing, 0=Top of Colour scan. 1=Back of Colour scan. 2=Middle of Colour scan. Front or back.
        public int CentreOffset = 0;

        /// <summary>
        /// Scratch for the statistics helpers, shared between them.
        /// </summary>
        private int getAverage_loop;
        private float sum;
        private float max;
        private float min;

        /// <summary>
        /// Offsets into Surface_verts where an edge wall takes its bottom-layer and top-layer
        /// vertices. Only the bottom and top pair are set by each edge builder.
        /// </summary>
        private int yOffset_BottomSurface;
        private int yOffset_TopSurface;
        private int yOffset_LeftSurface;
        private int yOffset_RightSurface;
        // vertex format for occupied cscan space
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] verts_TopPlate;

        // variables for surrounding axis. Not the ones with a mesh
        private Microsoft.DirectX.Direct3D.VertexBuffer vBufferAxisCoordinates = null;
        /// <summary>
        /// Lines for the gizmo: positive half-axes from the origin, built with StaticAxisLength.
        /// </summary>
        private Microsoft.DirectX.Direct3D.VertexBuffer vBufferStaticAxisCoordinates = null;
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] vertsAxisLines;
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] vertsStaticAxisLines;
        /// <summary>
        /// Eight box corners, black, used with iBufferSurroundingGrid.
        /// </summary>
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] vertsSurroundingGridLines;
        private Microsoft.DirectX.Direct3D.VertexBuffer vBufferSurroundingGrid;
        private Microsoft.DirectX.Direct3D.IndexBuffer iBufferSurroundingGrid;
        private int MaxColour = Color.Blue.ToArgb();
        private int AxisColour = Color.Red.ToArgb();

        /// <summary>
        /// Scratch for the two ray pickers. The ray, loop positions and last hit stay in fields
        /// after a pick, and DrawIntersectVertex reads RayPicker_ZeroPosition from them.
        /// </summary>
        private bool RayPicker_Hit;
        private int RayPicker_y_loop;
        private int RayPicker_x_loop;
        private int RayPicker_fan_loop;
        /// <summary>
        /// Row of indices that holds the cell last tested. The hit highlight redraws that cell.
        /// </summary>
        private int RayPicker_ZeroPosition;
        private Vector3 RayPicker_VecStart;
        private Vector3 RayPicker_VecCentre;
        private Vector3 RayPicker_Vec2;
        private Vector3 RayPicker_Vec3;
        private Vector3 RayPicker_VecScreen;
        private Matrix RayPicker_m;
        private Vector3 RayPicker_VecRayDirection;
        private Vector3 RayPicker_VecRayOrigin;
        private Microsoft.DirectX.Direct3D.IntersectInformation RayPicker_IncSecInfo;
        /// <summary>
        /// Hit position relative to the selection, in scan units: column × CScan_SaveEveryPosition
        /// and row × CScan_VerticalIncrement. It is (-1, -1) after a miss, and the label is then
        /// not drawn.
        /// </summary>
        private System.Drawing.Point RayIntersectionPosition = new Point(0, 0);
        private Point RayIntersectionPositionFlipped;
        /// <summary>
        /// Hit position from the previous frame. A new A-scan is requested only when the position
        /// changes.
        /// </summary>
        private Point RayIntersectionPositionFlippedPrevious;
        /// <summary>
        /// Colour of the wireframe outline drawn around the picked cell: the colour map's value at
        /// 0.
        /// </summary>
        private int TempColour;
        private Color RayPicker_ColorTmp;
        private int Raypicker_StartX;
        private int Raypicker_EndX;
        private int RayPicker_x_loop_scaled;

        /// <summary>
        /// One cell's twelve triangle-list vertices copied for the wireframe highlight.
        /// </summary>
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] verts_for_intersect = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[12];
        private int Intersect_loop;
        /// <summary>
        /// Fill mode captured after ResetDevice sets solid fill. It is restored after the wireframe
        /// highlight.
        /// </summary>
        private FillMode FillMode_Previous;
        private Vector3 TempVector;
        private Matrix DatumTempMatrix;

        /// <summary>
        /// World translation shared by every surface-layer draw, the picking and the label.
        /// DrawDatumPoint recomputes it each frame, so Render must call that first.
        /// </summary>
        private int XTemp;
        private int YTemp;

        // Variable which are used to draw the selected areas
        int y_loop_position_DrawSurface;
        int y_loop_DrawSurface;
        int x_loop_DrawSurface;
        private int DrawSurface_StartX;
        private int DrawSurface_StopX;
        private int StartIndex;

        /// <summary>
        /// The DrawSurface fields hold per-call values; DrawSurface recomputes the index start and
        /// triangle count on every call.
        /// </summary>
        private int StartOffset;
        private int NumberOfPrimativeTriangles;
        /// <summary>
        /// Position and reading label built each frame.
        /// </summary>
        private string outputString;
        Matrix LookAtInverse;
        int MouseYPosition;
        int MouseXPosition;
        /// <summary>
        /// Set when the pick found no triangle. The reading is then -1 and the label shows "N/A".
        /// </summary>
        private bool NotOverScan = false;
        /// <summary>
        /// X position shown when FlipCScan3D is false: the hit X measured from the far end of the
        /// scan width.
        /// </summary>
        private int FlippedXCoordinate;

        /// <summary>
        /// Serialises the body of Render, so two callers cannot run a frame on the device at the
        /// same time.
        /// </summary>
        private object Render_lock = new object();
        /// <summary>
        /// Reading at the picked point, or -1 when nothing is under the mouse. Values below zero
        /// make GenerateMouseString print "N/A" and leave out the gate name.
        /// </summary>
        private float CurrentThickness;
        /// <summary>
        /// Layer whose reading is shown. GateList is read at this index plus one to get the gate
        /// type and name.
        /// </summary>
        private int CurrentThicknessTopBottom;
        private SizeF StringMeasure;
        /// <summary>
        /// Absolute scan position of the hit: the selection origin in scan units plus the hit
        /// offset. It is passed to GetThicknessReading and showAScan.
        /// </summary>
        private PointF AScanPointTranslation;

        /// <summary>
        /// When false, Render skips picking, the highlight and the label.
        /// </summary>
        public bool DrawPositionText = true;

        /// <summary>
        /// The control must be stored before Init runs, because device creation uses it.
        /// </summary>
        public DirectXCscan3D(Control con)
        {
            currentControl = con;
            Init();
        }
        /// <summary>
        /// Disposes the GPU buffers in order. The empty catch keeps exceptions from leaving the
        /// finalizer and ends the sequence at the first failure.
        /// </summary>
        ~DirectXCscan3D()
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
        /// Rebuilds everything from the current selection. It copies sizes from TALTEREX.Common,
        /// builds the box, axes and edge walls, then the surface vertices and triangle-list
        /// indices. Nothing happens without a device, while the 3D initialisation flag is set, or
        /// for a selection one cell wide or tall or less.
        /// </summary>
        public void RenderAndDefineSurroundingObjects()
        {
            if (d3dDevice == null)
            {
                return;
            }
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D)
            {
                return;
            }
            if (TALTEREX.Common.Selected3DAreaRectangle.Width <= 1 || TALTEREX.Common.Selected3DAreaRectangle.Height<=1)
                return;
            // The casts truncate. For example, CScanWidth 300 with CScan_SaveEveryPosition 2 gives
            // 150 columns.
            _3D_CScanSize.Width = (int)(TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_SaveEveryPosition);
            _3D_CScanSize.Height = (int)(TALTEREX.Common.CScanLength / TALTEREX.Common.CScan_VerticalIncrement);
            _3D_CScanSize.X = 0;
            _3D_CScanSize.Y = 0;
            _3D_SelectedArea.Width = TALTEREX.Common.Selected3DAreaRectangle.Width;
            _3D_SelectedArea.Height = TALTEREX.Common.Selected3DAreaRectangle.Height;
            _3D_SelectedArea.X = TALTEREX.Common.Selected3DAreaRectangle.X;
            _3D_SelectedArea.Y = TALTEREX.Common.Selected3DAreaRectangle.Y;
            // Runs before the surface fill. The edge walls are therefore built from the
            // Surface_verts left by the previous fill.
            DefineSurroundingObjects(TALTEREX.Common.Selected3DAreaRectangleSurroundingObjects);
            // build the numbers from the selection box
            Fill_VertexBuffer_Fan_New();
            Fill_IndexBuffer_TriangleList_New();
        }
        /// <summary>
        /// Draws one frame without rebuilding geometry, unless the 3D initialisation flag is set.
        /// </summary>
        public void RenderOnly()
        {
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D)
            {
                return;
            }
            Render();
        }
        /// <summary>
        /// Builds windowed presentation settings for the control's handle: a 24-bit depth with
        /// 8-bit stencil buffer, three back buffers, discard swapping and no multisampling.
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
        /// Copies the clear colour from the shared settings. Render uses it in Clear every frame.
        /// </summary>
        public void SetupColours()
        {
            BackgroundColour = TALTEREX.Common.BackgroundColour3D;
        }
        /// <summary>
        /// Copies colours, creates the device, creates the fonts and hooks device events. Any
        /// exception is swallowed, which can leave d3dDevice null; Render checks for this and runs
        /// Init again.
        /// </summary>
        private void Init()
        {
            try
            {
                SetupColours();
                // Bolt on code to init the camera object
                CommonDirectX.CurrentControl = currentControl;
                CommonDirectX.InitializeDirectX(ref currentControl, ref d3dDevice);
                // release font if it exists...
                if (localFont != null)
                {
                    localFont.Dispose();
                }
                // Create font for fps display
                localFont = new System.Drawing.Font("Arial", 9.0f, System.Drawing.FontStyle.Regular);

                if (localFontMouse != null)
                {
                    localFontMouse.Dispose();
                }
                // Create font for mouse targetting
                localFontMouse = new System.Drawing.Font("Arial", 9.0f, System.Drawing.FontStyle.Regular);

                // The lost handler is empty, and the resizing handler never cancels the resize.
                d3dDevice.DeviceLost += new EventHandler(d3dDevice_DeviceLost);
                d3dDevice.DeviceResizing += new System.ComponentModel.CancelEventHandler(this.d3dDevice_DeviceResizing);

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Subscribed in Init. Its body is empty, so a lost device triggers nothing here.
        /// </summary>
        public void d3dDevice_DeviceLost(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Subscribed in Init. Both outcomes of the flag check leave the event arguments untouched.
        /// </summary>
        private void d3dDevice_DeviceResizing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D)
            {
            }
        }
        /// <summary>
        /// First rebuild, then an optional device reset, then a second rebuild and a frame. After a
        /// reset, the second rebuild creates every buffer on the new device. Its edge pass also
        /// reads the Surface_verts produced by the first rebuild. Exceptions are swallowed.
        /// </summary>
        public void ResetDrawing(bool ControlSizeHasChanged)
        {
            try
            {
                if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D) { return; }
                RenderAndDefineSurroundingObjects();
                if (ControlSizeHasChanged) { ResetDevice(); }
                RenderAndDefineSurroundingObjects();
                Render();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Event-handler form of ResetDevice, skipped while the 3D initialisation flag is set.
        /// </summary>
        public void OnResetDevice(object sender, EventArgs e)
        {
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D)
            {
                return;
            }
            ResetDevice();
        }
        /// <summary>
        /// Recreates the device, then sets render states, materials and the cone mesh. Buffers
        /// created on the previous device are not rebuilt here; ResetDrawing runs a rebuild after
        /// this call.
        /// </summary>
        private void ResetDevice()
        {
            try
            {
                if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D) { return; }
                if (d3dDevice != null && d3dDevice.Disposed == false)
                {
                    d3dDevice.Dispose();
                }
                if (d3dDevice != null)
                {
                    d3dDevice.Dispose();
                    d3dDevice = null;
                }
                // Creates the new device into the field through the ref parameter.
                CommonDirectX.InitializeDirectX(ref currentControl, ref d3dDevice);
                try
                {
                    // Exceptions from evicting managed resources are ignored so the state setup
                    // below still runs.
                    d3dDevice.EvictManagedResources();
                }
                catch (Exception) { }
                // Linear white fog from 500 to 5000 units. With the camera at its default distance
                // of 300 to 400, only geometry well behind the target fades. Fog end matches the
                // far plane.
                d3dDevice.RenderState.ZBufferEnable = true;
                d3dDevice.RenderState.FillMode = FillMode.Solid;
                // Captured here so the wireframe highlight can restore solid fill afterwards.
                FillMode_Previous = d3dDevice.RenderState.FillMode;
                d3dDevice.RenderState.FogColor = System.Drawing.Color.White;
                d3dDevice.RenderState.FogDensity = 0.5f;
                d3dDevice.RenderState.FogEnable = true;   // enable fog
                d3dDevice.RenderState.FogStart = 500f;
                d3dDevice.RenderState.FogEnd = 5000f;
                d3dDevice.RenderState.FogTableMode = FogMode.Linear;
                // Multisample toggling and antialiased lines are enabled only when the device
                // reports support for them.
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
                d3dDevice.RenderState.SourceBlend = Blend.InvSourceColor;
                d3dDevice.RenderState.DestinationBlend = Blend.InvDestinationColor;
                d3dDevice.RenderState.AlphaSourceBlend = Blend.SourceAlpha;
                d3dDevice.RenderState.Ambient = Color.White;
                // The minimum and maximum colours come from the colour map at threshold /
                // MeasurmentColourMax and are also stored back into shared settings. For example,
                // threshold 20 with a maximum of 100 reads the map at 0.2.
                MinimumMtrl = new Material();
                TALTEREX.Common.Minimum3DColour = TALTEREX.CommonDevices.ColourClass.getColourValue(TALTEREX.Common.CScan_Minimum_Lower_Threshold / (float)TALTEREX.Common.MeasurmentColourMax);
                MinimumMtrl.Diffuse = TALTEREX.Common.Minimum3DColour;
                MinimumMtrl.Ambient = TALTEREX.Common.Minimum3DColour;
                MinimumMtrl.Emissive = TALTEREX.Common.Minimum3DColour;
                MaximumMtrl = new Material();
                TALTEREX.Common.Maximum3DColour = TALTEREX.CommonDevices.ColourClass.getColourValue(TALTEREX.Common.CScan_Maximum_Higher_Threshold / (float)TALTEREX.Common.MeasurmentColourMax);
                MaximumMtrl.Diffuse = TALTEREX.Common.Maximum3DColour;
                MaximumMtrl.Ambient = TALTEREX.Common.Maximum3DColour;
                MaximumMtrl.Emissive = TALTEREX.Common.Maximum3DColour;
                // Green, red and blue materials for the X, Y and Z gizmo cones. The emissive
                // colour keeps them visible without lights.
                AxisXMtrl = new Material();
                AxisXMtrl.Diffuse = System.Drawing.Color.Green;
                AxisXMtrl.Ambient = System.Drawing.Color.Green;
                AxisXMtrl.Emissive = System.Drawing.Color.Green;
                AxisYMtrl = new Material();
                AxisYMtrl.Diffuse = System.Drawing.Color.Red;
                AxisYMtrl.Ambient = System.Drawing.Color.Red;
                AxisYMtrl.Emissive = System.Drawing.Color.Red;
                AxisZMtrl = new Material();
                AxisZMtrl.Diffuse = System.Drawing.Color.Blue;
                AxisZMtrl.Ambient = System.Drawing.Color.Blue;
                AxisZMtrl.Emissive = System.Drawing.Color.Blue;
                DatumMtrl = new Material();
                DatumMtrl.Diffuse = TALTEREX.Common.DatumColour;
                DatumMtrl.Ambient = TALTEREX.Common.DatumColour;

                // When the raw and filtered buffers hold different numbers of layers, the current
                // 2D layer's raw samples are copied over the filtered layer with the same index
                // before the scene is rebuilt.
                if (AnalyseData.cScanBufferFiltered != null)
                {
                    if (AnalyseData.cScanBuffer.Length != 0 && AnalyseData.cScanBuffer.Length != AnalyseData.cScanBufferFiltered.Length)
                    {
                        Array.Copy(AnalyseData.cScanBuffer[TALTEREX.Common.CurrentCScanLayer_2D], AnalyseData.cScanBufferFiltered[TALTEREX.Common.CurrentCScanLayer_2D], AnalyseData.cScanBuffer[TALTEREX.Common.CurrentCScanLayer_2D].Length);
                    }
                    // Rebuilds the box, axes and edges on the new device.
                    DefineSurroundingObjects(TALTEREX.Common.Selected3DAreaRectangleSurroundingObjects);
                }
                // The cone is 5 units high with a tip of radius 0 and a base of radius 3, in 20
                // slices and 20 stacks. Normals are computed because the gizmo is drawn with
                // lighting on.
                AxisConeLength = 5.0f;
                AxisCones = Microsoft.DirectX.Direct3D.Mesh.Cylinder(d3dDevice, 0, 3, AxisConeLength, 20, 20);
                AxisCones.ComputeNormals();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Forces X to 0 when the 3D view is not flipped. Otherwise the rectangle is returned
        /// unchanged.
        /// </summary>
        private Rectangle SetupBackgroundCoordinates(Rectangle rect)
        {
            //first the width
            if (TALTEREX.Common.FlipCScan3D == false)
            {
                rect.X = 0;
            }
            return rect;
        }
        /// <summary>
        /// Builds the scene around the surface from a background rectangle in scan units: the top
        /// plate, full and gizmo axis lines, the bounding box, the four edge walls and the datum
        /// box. It returns without a device or while the initialisation flag is set.
        /// </summary>
        public void DefineSurroundingObjects(Rectangle AreaBackground)
        {
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation)
            {
                return;
            }
            if (d3dDevice == null)
            {
                return;
            }
            // A non-positive X shrinks the width by X plus one step and moves X to one step. For
            // example, X 0, step 2 and Width 100 become X 2 and Width 98.
            if (AreaBackground.X <= 0)
            {
                AreaBackground.Width = AreaBackground.Width - (int)(AreaBackground.X + TALTEREX.Common.CScan_SaveEveryPosition);
                AreaBackground.X = (int)TALTEREX.Common.CScan_SaveEveryPosition;
            }
            // The same rule for Y with the vertical increment.
            if (AreaBackground.Y <= 0)
            {
                AreaBackground.Height = AreaBackground.Height - (int)(AreaBackground.Y + TALTEREX.Common.CScan_VerticalIncrement);
                AreaBackground.Y = (int)TALTEREX.Common.CScan_VerticalIncrement;
            }
            // Kept for the top and right edge walls. For example, Height 98 with a vertical
            // increment of 1 puts the top wall at row 98.
            AreaBackgroundOriginal = AreaBackground;

            // Both X and Y end at 0, so the plate and box are built at the origin and placed by
            // the translation Render applies.
            AreaBackground.X += (int)(TALTEREX.Common.Selected3DAreaRectangle.Width * TALTEREX.Common.CScan_SaveEveryPosition);
            AreaBackground.X *= -1;
            AreaBackground.X = 0;
            AreaBackground.Y = 0;
            AreaBackground = SetupBackgroundCoordinates(AreaBackground);
            
            AreaBackgroundTemp = AreaBackground;
            // With Reset3DPosition set, X is moved left by the width.
            if (TALTEREX.Common.Reset3DPosition == true)
            {
                AreaBackground.X = (int)(-AreaBackground.Width );
            }
            // The clamps keep the size positive and the origin non-negative before any geometry is
            // built.
            if (AreaBackground.Width < 0)
                AreaBackground.Width = 1;
            if (AreaBackground.Height < 0)
                AreaBackground.Height = 1;
            if (AreaBackground.X < 0)
                AreaBackground.X = 0;
            if (AreaBackground.Y < 0)
                AreaBackground.Y = 0;
            Fill_TopOfPlateVertex2(AreaBackground);
            // This fills the axis lines
            DefineAxisLines(AxisLength, false, ref vertsAxisLines);
            vBufferAxisCoordinates = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), vertsAxisLines.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
            vBufferAxisCoordinates.SetData(vertsAxisLines, 0, LockFlags.None);

            // This fills the Static axis lines
            DefineAxisLines(StaticAxisLength, true, ref  vertsStaticAxisLines);
            vBufferStaticAxisCoordinates = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), vertsStaticAxisLines.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
            vBufferStaticAxisCoordinates.SetData(vertsStaticAxisLines, 0, LockFlags.None);

            // Fill draw gate boxes
            DefineSurroundingGrid2(AreaBackground);
            
            // Each wall's vertex array is filled before its index table, because the index fill
            // returns early when that side's vertex array is null. An exception stops the
            // remaining walls, and the previous buffers of those walls are kept.
            if (Surface_verts != null)
            {
                try
                {

                    // The top wall uses the row at the background's height in grid rows, and the
                    // bottom wall uses row 0.
                    Fill_VertexBuffer_Edge_Horizontal((int)(AreaBackgroundOriginal.Height / TALTEREX.Common.CScan_VerticalIncrement), TALTEREX.Common.Edge.Top);
                    Fill_IndexBuffer_Edge_Horizontal(TALTEREX.Common.Edge.Top);

                    Fill_VertexBuffer_Edge_Horizontal(0, TALTEREX.Common.Edge.Bottom);
                    Fill_IndexBuffer_Edge_Horizontal(TALTEREX.Common.Edge.Bottom);

                    Fill_VertexBuffer_Edge_Vertical(0, TALTEREX.Common.Edge.Left);
                    Fill_IndexBuffer_Edge_Vertical(TALTEREX.Common.Edge.Left);

                    Fill_VertexBuffer_Edge_Vertical((int)(AreaBackgroundOriginal.Width / TALTEREX.Common.CScan_SaveEveryPosition), TALTEREX.Common.Edge.Right);
                    Fill_IndexBuffer_Edge_Vertical(TALTEREX.Common.Edge.Right);
                }
                catch (Exception)
                {

                }
            }

            // Rebuilt with the current depth range on every call, so the datum box spans the full
            // height range.
            DatumMesh = Microsoft.DirectX.Direct3D.Mesh.Box(d3dDevice, 4f, 4f, (float)TALTEREX.Common.MeasurmentColourMax);
        }
        /// <summary>
        /// Puts the orbit back to its start: angles π/2, distance 400, no pan or yaw. The zoom
        /// track bar is set to match the distance, and the surrounding objects are rebuilt.
        /// </summary>
        public void ResetCamera()
        {
            X = 0;
            Y = 0;
            theta = (float)(Math.PI / 2.0);
            phi = (float)(Math.PI / 2.0);
            if (TALTEREX.Program.ParentForm.ChildForm_CScanForm != null)
            {
                TALTEREX.Program.ParentForm.ChildForm_CScanForm.trackBar3.Value = 400;
            }
            radius = 400.0f;
            yaw = 0.0f;
            yaw_output_angle = 0;

            DefineSurroundingObjects(TALTEREX.Common.Selected3DAreaRectangleSurroundingObjects);
        }
        /// <summary>
        /// 45° projection with the control's aspect ratio, then the view from spherical
        /// coordinates. For theta = phi = π/2 and radius 400, the eye is at (0, 0, 400) looking at
        /// the origin with +Y up.
        /// </summary>
        private void SetupCamera()
        {
            d3dDevice.Transform.World = Matrix.Identity;
            // Setup perspective projectin.

            d3dDevice.Transform.Projection = Matrix.PerspectiveFovLH(
                (float)Math.PI / 4.0f,                           // 45 degree fov
                (float)currentControl.Width / (float)currentControl.Height, // aspect ratio from display
                nearPlane,                                  // near plane
                farPlane);                                    // far plane



            // Setup the view transform
            // camera orbits the centre of attention

            if (theta > Math.PI) { theta = (float)((Math.PI) - 0.01); }
            // Theta is kept inside (0, π), because at 0 or π the eye would sit on the Y axis,
            // parallel to the up vector, and LookAt would have no defined orientation.
            if (theta <= (float)0.0) { theta = (float)0.01; }

            XSatellitePosition = radius * (float)(Math.Sin(theta) * Math.Cos(phi));
            YSatellitePosition = radius * (float)(Math.Cos(theta));
            ZSatellitePosition = radius * (float)(Math.Sin(theta) * Math.Sin(phi));

            d3dDevice.Transform.View = Matrix.LookAtLH(
                new Vector3(XSatellitePosition, YSatellitePosition, ZSatellitePosition),         // position of satellite
                new Vector3(0, 0, 0),                   // center of attention
                new Vector3(0, 1, 0)                    // the Y axis is up.
                );

        }

        /// <summary>
        /// Uses the same angles as the main camera with the fixed gizmo distance, so the gizmo
        /// turns with the scene at a constant size. Culling is off so the cones show from every
        /// side.
        /// </summary>
        private void SetupAxisCamera()
        {
            d3dDevice.RenderState.CullMode = Cull.None;
            d3dDevice.Transform.World = Matrix.Identity;

            // Setup perspective projectin.

            d3dDevice.Transform.Projection = Matrix.PerspectiveFovLH(
                (float)Math.PI / 4.0f,                           // 45 degree fov
                (float)AxisViewPort.Width / (float)AxisViewPort.Height, // aspect ratio from display
                1.0f,                                // near plane
                1000.0f);                                    // far plane



            // Setup the view transform
            // camera orbits the centre of attention

            if (theta > Math.PI) { theta = (float)((Math.PI) - 0.01); }
            if (theta <= (float)0.0) { theta = (float)0.01; }

            XSatellitePosition = fixedRadius * (float)(Math.Sin(theta) * Math.Cos(phi));
            YSatellitePosition = fixedRadius * (float)(Math.Cos(theta));
            ZSatellitePosition = fixedRadius * (float)(Math.Sin(theta) * Math.Sin(phi));

            d3dDevice.Transform.View = Matrix.LookAtLH(
                new Vector3(XSatellitePosition, YSatellitePosition, ZSatellitePosition),         // position of satellite
                new Vector3(0, 0, 0),                   // center of attention
                new Vector3(0, 1, 0)                    // the Y axis is up.
                );

        }

        /// <summary>
        /// Writes four corners of a rectangle at Z 0 from vertexIndexStart, in the order top-left,
        /// top-right, bottom-left, bottom-right, which two strip triangles cover. For example, (0,
        /// 0, -100, 50) gives (0,0), (-100,0), (0,50), (-100,50), because Right is X plus a
        /// negative width.
        /// </summary>
        private void setupSingleSurface_2Triangle(ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] vertsSingleSurface, System.Drawing.RectangleF surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY, uint Colour)
        {
            rectangleVectors = new Vector3[4];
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

            int[] indices = new int[] { 0, 1, 2, 3 };
            int indices_val;
            int indices_loop = 0;
            for (vertexLoop = vertexIndexStart; vertexLoop < vertexIndexStart + 4; vertexLoop++)
            {
                indices_val = indices[indices_loop];
                vertsSingleSurface[vertexLoop].Color = (int)Colour;
                vertsSingleSurface[vertexLoop].X = (rectangleVectors[(int)indices_val].X) + OffsetX;
                vertsSingleSurface[vertexLoop].Y = (rectangleVectors[(int)indices_val].Y) + OffsetY;
                vertsSingleSurface[vertexLoop].Z = rectangleVectors[(int)indices_val].Z;
                indices_loop++;
            }

            rectangleVectors = null;
        }
        /// <summary>
        /// Same four corners at height Z in the order bottom-left, bottom-right, top-left,
        /// top-right. Vertex 0 of the whole array is black and the others take Colour.
        /// </summary>
        private void setupSingleSurfaceStrip(ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] vertsSingleSurface, System.Drawing.RectangleF surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY, uint Colour)
        {
            rectangleVectors = new Vector3[4];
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

            int[] indices = new int[] { 2, 3, 0, 1 };
            int indices_val;
            int indices_loop = 0;
            for (vertexLoop = vertexIndexStart; vertexLoop < vertexIndexStart + 4; vertexLoop++)
            {
                indices_val = indices[indices_loop];
                if (vertexLoop == 0)
                {
                    vertsSingleSurface[vertexLoop].Color = System.Drawing.Color.Black.ToArgb();
                }
                else
                {
                    vertsSingleSurface[vertexLoop].Color = (int)Colour;
                }
                vertsSingleSurface[vertexLoop].X = (rectangleVectors[(int)indices_val].X) + OffsetX;
                vertsSingleSurface[vertexLoop].Y = (rectangleVectors[(int)indices_val].Y) + OffsetY;
                vertsSingleSurface[vertexLoop].Z = rectangleVectors[(int)indices_val].Z;
                indices_loop++;
            }

            rectangleVectors = null;
        }

        /// <summary>
        /// Writes six vertices for a four-triangle fan: the centre raised to Z, then corners 0, 2,
        /// 3, 1, and corner 0 again to close the fan. Vertex 0 of the whole array is black.
        /// </summary>
        private void setupSingleSurface(ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] vertsSingleSurface, System.Drawing.RectangleF surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY, uint Colour, float Z)
        {
            rectangleVectors = new Vector3[5];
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

            int[] indices = new int[] { 4, 0, 2, 3, 1, 0 };
            int indices_val;
            int indices_loop = 0;
            for (vertexLoop = vertexIndexStart; vertexLoop < vertexIndexStart + 6; vertexLoop++)
            {
                indices_val = indices[indices_loop];
                if (vertexLoop == 0)
                {
                    vertsSingleSurface[vertexLoop].Color = System.Drawing.Color.Black.ToArgb();
                }
                else
                {
                    vertsSingleSurface[vertexLoop].Color = (int)Colour;
                }
                vertsSingleSurface[vertexLoop].X = (rectangleVectors[(int)indices_val].X) + OffsetX;
                vertsSingleSurface[vertexLoop].Y = (rectangleVectors[(int)indices_val].Y) + OffsetY;
                vertsSingleSurface[vertexLoop].Z = rectangleVectors[(int)indices_val].Z;
                indices_loop++;
            }

            rectangleVectors = null;
        }

        /// <summary>
        /// Triangle-strip indices for a grid of (W+1)-wide vertex rows. Even slots take row y and
        /// odd slots take row y+1. For W = 2, row 0 is 0,3,1,4,2,5. The buffer goes to the managed
        /// pool.
        /// </summary>
        public void Fill_IndexBuffer()
        {

            indices = new int[_3D_SelectedArea.Height, 2 + (2 * (_3D_SelectedArea.Width))];
            for (y_loop_IB = 0; y_loop_IB < _3D_SelectedArea.Height; y_loop_IB++)
            {
                index = 0;
                for (x_loop_IB = 0; x_loop_IB < (_3D_SelectedArea.Width * 2 + 2); x_loop_IB += 2)
                {
                    indices[y_loop_IB, x_loop_IB] = index + (y_loop_IB * (_3D_SelectedArea.Width + 1));
                    index++;
                }
                index = 0;
                for (x_loop_IB = 1; x_loop_IB < (_3D_SelectedArea.Width * 2 + 2); x_loop_IB += 2)
                {
                    indices[y_loop_IB, x_loop_IB] = _3D_SelectedArea.Width + 1 + index + (y_loop_IB * (_3D_SelectedArea.Width + 1));
                    index++;
                }
            }

            iBuffer = new IndexBuffer(typeof(int), indices.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.None, Microsoft.DirectX.Direct3D.Pool.Managed);
            iBuffer.SetData(indices, 0, LockFlags.None);
        }
        /// <summary>
        /// Maps a value into 0..1 over MeasurmentColourMin..MeasurmentColourMax for the colour map.
        /// For example, min 0, max 20 and value 5 give 0.25. When min equals max, it falls back to
        /// value / max.
        /// </summary>
        private float CalculateColour(float ValueInMM)
        {
            if ((TALTEREX.Common.MeasurmentColourMax - TALTEREX.Common.MeasurmentColourMin) != 0)
            {
                return (float)((ValueInMM - TALTEREX.Common.MeasurmentColourMin) / (TALTEREX.Common.MeasurmentColourMax - TALTEREX.Common.MeasurmentColourMin));
            }
            else
            {
                return ValueInMM / (float)TALTEREX.Common.MeasurmentColourMax;
            }
        }
        /// <summary>
        /// Six-index fans per cell, using the whole scan width w in cells and a row step of 2w − 1.
        /// For w = 5, cell (0, 0) gives 5, 0, 9, 10, 1, 0. The second call offsets the rows by H·W
        /// and the indices by vertexOffset.
        /// </summary>
        private void GenerateSurfaceIndicies(ref int[,] indices, int indexOffset, int vertexOffset)
        {
            widthIndex = (TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_SaveEveryPosition);
            OneRowJump = (int)((widthIndex + widthIndex) - 1);
            initialDatumPositionIndex = (int)widthIndex;
            widthIndex_Int = (int)(widthIndex);
            for (int y_loop = 0; y_loop < _3D_SelectedArea.Height - 1; y_loop++)
            {
                // --19, 18, 11 :: 20, ,19, 12 :: 21, 20, 13 :: 22, 21, 14 :: 23, 22, 15
                for (int x_loop = 0; x_loop < _3D_SelectedArea.Width; x_loop++)
                {
                    DatumPositionIndex = initialDatumPositionIndex + x_loop + (OneRowJump * y_loop) + vertexOffset;
                    IndexTemp_GenerateSurfaceIndicies = (int)(x_loop + (widthIndex_Int * y_loop) + indexOffset);
                    indices[IndexTemp_GenerateSurfaceIndicies, 0] = DatumPositionIndex;
                    indices[IndexTemp_GenerateSurfaceIndicies, 1] = DatumPositionIndex - widthIndex_Int;
                    indices[IndexTemp_GenerateSurfaceIndicies, 2] = DatumPositionIndex + widthIndex_Int - 1;
                    indices[IndexTemp_GenerateSurfaceIndicies, 3] = DatumPositionIndex + widthIndex_Int;
                    indices[IndexTemp_GenerateSurfaceIndicies, 4] = DatumPositionIndex - widthIndex_Int + 1;
                    indices[IndexTemp_GenerateSurfaceIndicies, 5] = DatumPositionIndex - widthIndex_Int;
                }
            }

        }
        /// <summary>
        /// Allocates six columns for each cell of both layers. The second layer's rows start at H·W
        /// and its indices are shifted by the first layer's vertex count.
        /// </summary>
        public void Fill_IndexBuffer_Fan_New()
        {
            indices = null;
            indices = new int[_3D_SelectedArea.Height * _3D_SelectedArea.Width * NumberOfSurfacesToDraw, 6];
            index = 0;

            GenerateSurfaceIndicies(ref indices, 0, 0);

            GenerateSurfaceIndicies(ref indices, _3D_SelectedArea.Height * _3D_SelectedArea.Width, ReturnedNumberOfVerticies[0]);
            if (iBuffer != null)
            {
                iBuffer.Dispose();
            }
            iBuffer = new IndexBuffer(typeof(int), indices.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.Pool.Default);
            iBuffer.SetData(indices, 0, LockFlags.None);
        }
        /// <summary>
        /// Triangle-list indices matching GenerateSurfaceVerticies: each row holds W+1 corners then
        /// W centres, a stride of 2W+1. The centre of cell (x, y) is (2W+1)y + W+1 + x. The four
        /// triangles join it to the corners below-left, above-left, above-right and below-right.
        /// For W = 2, cell (0, 0) gives 5,3,0 / 0,3,1 / 1,3,6 / 6,3,5.
        /// </summary>
        private void GenerateSurfaceIndicies_TriangleList(ref int[,] indices, int indexOffset, int vertexOffset)
        {

            widthIndex = _3D_SelectedArea.Width;
            OneRowJump = (int)(widthIndex + widthIndex + 1);
            initialDatumPositionIndex = (int)(widthIndex + 1);
            widthIndex_Int = (int)(widthIndex);
            for (int y_loop = 0; y_loop < _3D_SelectedArea.Height; y_loop++)
            {
                for (int x_loop = 0; x_loop < _3D_SelectedArea.Width; x_loop++)
                {
                    DatumPositionIndex = initialDatumPositionIndex + x_loop + (OneRowJump * y_loop) + vertexOffset;
                    IndexPositionTmp = (int)(x_loop + (widthIndex_Int * y_loop) + indexOffset);
                    indices[IndexPositionTmp, 0] = DatumPositionIndex + widthIndex_Int;
                    indices[IndexPositionTmp, 1] = DatumPositionIndex;
                    indices[IndexPositionTmp, 2] = DatumPositionIndex - (widthIndex_Int + 1);
                    indices[IndexPositionTmp, 3] = DatumPositionIndex - (widthIndex_Int + 1);
                    indices[IndexPositionTmp, 4] = DatumPositionIndex;
                    indices[IndexPositionTmp, 5] = DatumPositionIndex - widthIndex_Int;
                    indices[IndexPositionTmp, 6] = DatumPositionIndex - widthIndex_Int;
                    indices[IndexPositionTmp, 7] = DatumPositionIndex;
                    indices[IndexPositionTmp, 8] = DatumPositionIndex + widthIndex_Int + 1;
                    indices[IndexPositionTmp, 9] = DatumPositionIndex + widthIndex_Int + 1;
                    indices[IndexPositionTmp, 10] = DatumPositionIndex;
                    indices[IndexPositionTmp, 11] = DatumPositionIndex + widthIndex_Int;
                }
            }
        }
        /// <summary>
        /// Twelve indices per cell for both layers. For a 3 × 2 selection that is 144 ints. The
        /// second block adds ReturnedNumberOfVerticies[0], so this must follow
        /// Fill_VertexBuffer_Fan_New.
        /// </summary>
        public void Fill_IndexBuffer_TriangleList_New()
        {
            indices = null;
            indices = new int[_3D_SelectedArea.Height * _3D_SelectedArea.Width * NumberOfSurfacesToDraw, 3 * 4];
            index = 0;

            GenerateSurfaceIndicies_TriangleList(ref indices, 0, 0);

            GenerateSurfaceIndicies_TriangleList(ref indices, _3D_SelectedArea.Height * _3D_SelectedArea.Width, ReturnedNumberOfVerticies[0]);
            if (iBuffer != null)
            {
                iBuffer.Dispose();
            }
            iBuffer = new IndexBuffer(typeof(int), indices.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.Pool.Default);
            iBuffer.SetData(indices, 0, LockFlags.None);
        }
        /// <summary>
        /// Writes overlapping quads 2x..2x+3 for each column, so the strip stream reads
        /// 0,1,2,3,2,3,4,5 and so on. Each quad gives two real triangles and two degenerate ones,
        /// which DrawEdge's count of 4W − 2 walks. The extra last row stays zero.
        /// </summary>
        public void Fill_IndexBuffer_Edge_Horizontal(TALTEREX.Common.Edge Edge)
        {
            if (Edge_verts[(int)Edge] == null)
            {
                return;
            }
            indices_Edge = null;
            indices_Edge = new int[_3D_SelectedArea.Width + 1, 4];
            index = 0;
            widthIndex = 2 ;
            initialDatumPositionIndex = 0;
            for (int x_loop = 0; x_loop < _3D_SelectedArea.Width; x_loop++)
            {
                DatumPositionIndex = (int)(initialDatumPositionIndex + (x_loop * widthIndex));
                indices_Edge[x_loop, 0] = (int)(DatumPositionIndex);
                indices_Edge[x_loop, 1] = (int)(DatumPositionIndex + 1);
                indices_Edge[x_loop, 2] = (int)(DatumPositionIndex + 2);
                indices_Edge[x_loop, 3] = (int)(DatumPositionIndex + 3);
            }

            if (iBuffer_Edge[(int)Edge] != null)
            {
                iBuffer_Edge[(int)Edge].Dispose();
            }
            iBuffer_Edge[(int)Edge] = new IndexBuffer(typeof(int), indices_Edge.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.Pool.Default);
            iBuffer_Edge[(int)Edge].SetData(indices_Edge, 0, LockFlags.None);
        }
        /// <summary>
        /// Same overlapping-quad layout, one row per selection row, for the left and right walls.
        /// </summary>
        public void Fill_IndexBuffer_Edge_Vertical(TALTEREX.Common.Edge Edge)
        {
            if (Edge_verts[(int)Edge] == null)
            {
                return;
            }
            indices_Edge = null;
            indices_Edge = new int[_3D_SelectedArea.Height, 4];
            index = 0;
            widthIndex = 2;
            initialDatumPositionIndex = 0;
            for (int y_loop = 0; y_loop < _3D_SelectedArea.Height; y_loop++)
            {
                DatumPositionIndex = (int)(initialDatumPositionIndex + (y_loop * widthIndex));
                indices_Edge[y_loop, 0] = (int)(DatumPositionIndex );
                indices_Edge[y_loop, 1] = (int)(DatumPositionIndex + 1);
                indices_Edge[y_loop, 2] = (int)(DatumPositionIndex + 2);
                indices_Edge[y_loop, 3] = (int)(DatumPositionIndex + 3);
            }

            if (iBuffer_Edge[(int)Edge] != null)
            {
                iBuffer_Edge[(int)Edge].Dispose();
            }
            iBuffer_Edge[(int)Edge] = new IndexBuffer(typeof(int), indices_Edge.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.Pool.Default);
            iBuffer_Edge[(int)Edge].SetData(indices_Edge, 0, LockFlags.None);
        }
        /// <summary>
        /// Arithmetic mean. An empty array gives 0/0, which is NaN for floats.
        /// </summary>
        private float getAverage(float[] vals)
        {
            sum = 0;
            for (getAverage_loop = 0; getAverage_loop < vals.Length; getAverage_loop++)
            {
                sum += vals[getAverage_loop];
            }
            return sum / vals.Length;
        }
        /// <summary>
        /// Returns the midpoint between the largest and smallest value. For example, {2, 4, 9, 5}
        /// gives (9 + 2) / 2 = 5.5. The maximum starts at 0 and the minimum at 1000, so those
        /// bounds apply when all values lie outside them.
        /// </summary>
        private float getMedian(float[] vals)
        {
            sum = 0;
            max = 0;
            for (getAverage_loop = 0; getAverage_loop < vals.Length; getAverage_loop++)
            {
                if (vals[getAverage_loop] > max)
                {
                    max = vals[getAverage_loop];
                }
            }
            min = 1000;
            for (getAverage_loop = 0; getAverage_loop < vals.Length; getAverage_loop++)
            {
                if (vals[getAverage_loop] < min)
                {
                    min = vals[getAverage_loop];
                }
            }
            return (max + min) / 2;
        }
        /// <summary>
        /// Largest value, starting from 0, so an all-negative or empty array returns 0.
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
            return max;

        }
        /// <summary>
        /// Smallest value, starting from 1000, so values all above 1000 or an empty array return
        /// 1000.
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
            return min;
        }
        //This will fill the vertex buffer when viewing the edge from the left or right. In otherwords Y is constant.
        public void Fill_VertexBuffer_Edge_Vertical(int X_Position, TALTEREX.Common.Edge Edge)
        {
            // omitting the outer surface values. Just need the
            // height as a line so we do not get edges to the object.
            try
            {
                // Without surface vertices, the wall's previous array and buffer stay in place.
                if (Surface_verts == null) { return; }
                Edge_verts[(int)Edge] = null;
                // The previous buffer for this side is released before a new one is created
                // further down.
                if (Edge == TALTEREX.Common.Edge.Right)
                {
                    if (vBuffer_Edge_right != null)
                    {
                        vBuffer_Edge_right.Dispose();
                    }
                }
                else if (Edge == TALTEREX.Common.Edge.Left)
                {
                    if (vBuffer_Edge_left != null)
                    {
                        vBuffer_Edge_left.Dispose();
                    }
                }

                AmplitudeScale = (float)TALTEREX.Common.MeasurmentColourMax / 100 / (float)TALTEREX.Common.MeasurmentColourMax;
                // One pair of vertices per row from 0 to H: the surface vertex, then a copy at the
                // other layer's height. Together they form a wall strip.
                Edge_verts[(int)Edge] = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[(_3D_SelectedArea.Height + 1) * 2];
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
                    y_loop = 1;
                }
                y_loop = 0;
                // Walks every corner row from 0 to H. Rows at or beyond the full scan height are
                // skipped and leave zeroed vertices at the end.
                while (y_loop < _3D_SelectedArea.Height + 1)
                {
                    // The right wall takes corner W of each row and the left wall takes corner 0.
                    // Adding StreamLengthOfVertsPerLayer reaches the same corner in the top layer.
                    if (Edge == TALTEREX.Common.Edge.Right)
                    {
                        yOffset_BottomSurface = _3D_SelectedArea.Width;
                        yOffset_TopSurface = _3D_SelectedArea.Width + StreamLengthOfVertsPerLayer;
                    }
                    else if (Edge == TALTEREX.Common.Edge.Left)
                    {
                        yOffset_BottomSurface = 0;
                        yOffset_TopSurface = StreamLengthOfVertsPerLayer;
                    }
                    if ((y_loop) >= 0 && (y_loop) < _3D_CScanSize.Height)
                    {

                        if (AnalyseData.cScanBufferFiltered != null && AnalyseData.cScanBufferFiltered[0] != null)
                        {
                            if (TALTEREX.Common.FlipCScan3D)
                            {
                                // Rows are 2W+1 vertices apart (corners plus centres). For W = 3,
                                // the right wall at row 2 reads index 3 + 7·2 = 17.
                                ptrPosition = yOffset_BottomSurface + (_3D_SelectedArea.Width*2+1) * (y_loop);
                                ptrPosition2 = yOffset_TopSurface + (_3D_SelectedArea.Width*2+1) * (y_loop);
                            }
                            else
                            {
                                ptrPosition = yOffset_BottomSurface + (_3D_SelectedArea.Width*2+1) * (y_loop);
                                ptrPosition2 = yOffset_TopSurface + (_3D_SelectedArea.Width*2+1) * (y_loop);
                            }
                            // Indices are clamped into Surface_verts so that short arrays repeat
                            // the last vertex instead of throwing.
                            if (ptrPosition >= Surface_verts.Length)
                            {
                                ptrPosition = Surface_verts.Length - 1;
                            }
                            if (ptrPosition2 >= Surface_verts.Length)
                            {
                                ptrPosition2 = Surface_verts.Length - 1;
                            }
                            if (ptrPosition < 0)
                            {
                                ptrPosition = 0;
                            }
                            // The copied surface vertex keeps its position and map colour unless
                            // the edge colour mode is solid.
                            Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];
                            if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                            }
                            vertexCount++;
                            ValueInPosition = 0;

                            // The partner vertex shares X and Y. It takes the top layer's height
                            // when both layers are shown, otherwise 0, closing the wall down to
                            // the base.
                            Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];
                            if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom)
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

                        }
                    }
                    y_loop++;
                }
            }
            catch (Exception )
            {
            }
            // Runs even after a swallowed exception, so the buffer is created from whatever the
            // array holds.
            if (Edge == TALTEREX.Common.Edge.Bottom)
            {
                vBuffer_Edge_bottom = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_bottom.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Right)
            {
                vBuffer_Edge_right = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_right.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Top)
            {
                vBuffer_Edge_top = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_top.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Left)
            {
                vBuffer_Edge_left = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_left.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
        }
        //This will fill the vertex buffer when viewing the edge from the top or bottom. In otherwords X is constant.

        public void Fill_VertexBuffer_Edge_Horizontal(int Y_Position, TALTEREX.Common.Edge Edge)
        {
            // omitting the outer surface values. Just need the
            // height as a line so we do not get edges to the object.
            try
            {
                // Without surface vertices, this side's array is cleared and the method returns
                // before any buffer is touched.
                if (Surface_verts == null)
                {
                    Edge_verts[(int)Edge] = null;
                    return;
                }
            }
            catch (Exception)
            {
            }
            Edge_verts[(int)Edge] = null;
            if (Edge == TALTEREX.Common.Edge.Bottom)
            {
                if (vBuffer_Edge_bottom != null)
                {
                    vBuffer_Edge_bottom.Dispose();
                }
            }
            else if (Edge == TALTEREX.Common.Edge.Top)
            {
                if (vBuffer_Edge_top != null)
                {
                    vBuffer_Edge_top.Dispose();
                }
            }

            AmplitudeScale = (float)TALTEREX.Common.MeasurmentColourMax / 100 / (float)TALTEREX.Common.MeasurmentColourMax;
            // Space for W+4 pairs. The loop fills W+3 of them, and the last pair stays zero.
            Edge_verts[(int)Edge] = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[(_3D_SelectedArea.Width + 4) * 2];
            vertexCount = 0;
            colourChange = 0;
            try
            {
                surfaceDescription.Width = 1;
                surfaceDescription.Height = 1;
                // The bottom wall reads row 0. The top wall reads row Y_Position: for Y_Position
                // 98 and W = 3, it starts at 98·7 = 686.
                if (Y_Position > 0)
                {
                    y_loop = Y_Position+1;
                }
                else
                {
                    y_loop = 1;
                }
                if (Edge == TALTEREX.Common.Edge.Bottom)
                {
                    yOffset_BottomSurface = 0;
                    yOffset_TopSurface = StreamLengthOfVertsPerLayer;
                }
                else if (Edge == TALTEREX.Common.Edge.Top)
                {
                    yOffset_BottomSurface = (y_loop - 1) * ((_3D_SelectedArea.Width + _3D_SelectedArea.Width) + 1);
                    yOffset_TopSurface = (y_loop - 1) * ((_3D_SelectedArea.Width + _3D_SelectedArea.Width) + 1) + StreamLengthOfVertsPerLayer;
                }
                for (x_loop = 0; x_loop < (_3D_SelectedArea.Width + 3); x_loop++)
                {
                    if (AnalyseData.cScanBufferFiltered != null)
                    {
                        if (AnalyseData.cScanBufferFiltered[0] != null)
                        {
                            // When flipped, columns are walked from the start of the row.
                            // Otherwise they are walked from column W down, and negative results
                            // are clamped to 0 below.
                            if (TALTEREX.Common.FlipCScan3D)
                            {
                                ptrPosition = yOffset_BottomSurface + x_loop;
                                ptrPosition2 = yOffset_TopSurface + x_loop;
                            }
                            else
                            {
                                ptrPosition = yOffset_BottomSurface + (-x_loop + _3D_SelectedArea.Width);
                                ptrPosition2 = yOffset_TopSurface + (-x_loop + _3D_SelectedArea.Width);
                            }
                            // Both indices are clamped into Surface_verts.
                            if (ptrPosition >= Surface_verts.Length)
                            {
                                ptrPosition = Surface_verts.Length - 1;
                            }
                            if (ptrPosition2 >= Surface_verts.Length)
                            {
                                ptrPosition2 = Surface_verts.Length - 1;
                            }
                            if (ptrPosition < 0)
                            {
                                ptrPosition = 0;
                            }
                            if (ptrPosition2 < 0)
                            {
                                ptrPosition2 = 0;
                            }
                            // Each column adds the surface vertex and a copy at the top layer's
                            // height, or at 0, as in the vertical walls.
                            Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];
                            if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                            }
                            vertexCount++;
                            ValueInPosition = 0;

                            Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];

                            if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom)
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

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Created after the try, so it also runs when filling threw part way.
            if (Edge == TALTEREX.Common.Edge.Bottom)
            {
                vBuffer_Edge_bottom = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_bottom.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Right)
            {
                vBuffer_Edge_right = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_right.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Top)
            {
                vBuffer_Edge_top = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_top.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Left)
            {
                vBuffer_Edge_left = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_left.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
        }
        //This will fill the vertex buffer when viewing the edge from the bottom or top. 
        public void Fill_VertexBuffer_Edge_Horizontal_OLD(int Y_Position, TALTEREX.Common.Edge Edge)
        {
            // omitting the outer surface values. Just need the
            // height as a line so we do not get edges to the object.
            if (Surface_verts == null)
            {
                Edge_verts[(int)Edge] = null;
                return;
            }
            // Builds a wall along one row using a row step of 2W − 1 and a base height of 0 for
            // every pair. Column 0 takes the row's first or last vertex, depending on the flip
            // setting.
            Edge_verts[(int)Edge] = null;
            if (Edge == TALTEREX.Common.Edge.Bottom)
            {
                if (vBuffer_Edge_bottom != null)
                {
                    vBuffer_Edge_bottom.Dispose();
                }
            }
            else if (Edge == TALTEREX.Common.Edge.Right)
            {
                if (vBuffer_Edge_right != null)
                {
                    vBuffer_Edge_right.Dispose();
                }
            }
            else if (Edge == TALTEREX.Common.Edge.Top)
            {
                if (vBuffer_Edge_top != null)
                {
                    vBuffer_Edge_top.Dispose();
                }
            }
            else if (Edge == TALTEREX.Common.Edge.Left)
            {
                if (vBuffer_Edge_left != null)
                {
                    vBuffer_Edge_left.Dispose();
                }
            }

            AmplitudeScale = (float)TALTEREX.Common.MeasurmentColourMax / 100 / (float)TALTEREX.Common.MeasurmentColourMax;
            Edge_verts[(int)Edge] = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[(_3D_SelectedArea.Width + 1) * 2];
            vertexCount = 0;
            colourChange = 0;
            try
            {
                surfaceDescription.Width = 1;
                surfaceDescription.Height = 1;
                if (Y_Position > 0)
                {
                    y_loop = Y_Position + 1;
                }
                else
                {
                    y_loop = 1;
                }
                // Row start for the chosen row, using a stride of 2W − 1.
                yOffset_BottomSurface = (y_loop - 1) * ((2 * _3D_SelectedArea.Width) - 1);
                for (x_loop = 0; x_loop < _3D_SelectedArea.Width; x_loop++)
                {
                    {
                        // Interior columns read the vertex one column in. Column 0 reads the row's
                        // first vertex when flipped and its last one otherwise.
                        if (x_loop > 0 && x_loop < _3D_SelectedArea.Width)
                        {

                            if (AnalyseData.cScanBufferFiltered != null)
                            {
                                if (AnalyseData.cScanBufferFiltered[0] != null)
                                {
                                    // this loop uses the FOR_2 which is inverse from the 
                                    // cscan image, so no need to invert this...
                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = yOffset_BottomSurface + (x_loop - 1);
                                    }
                                    else
                                    {
                                        ptrPosition = yOffset_BottomSurface + (_3D_SelectedArea.Width - x_loop - 1);
                                    }
                                    if (ptrPosition >= Surface_verts.Length)
                                    {
                                        ptrPosition = Surface_verts.Length - 1;
                                    }
                                    Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];
                                    if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                                    {
                                        Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                                    }
                                    vertexCount++;
                                    ValueInPosition = 0;

                                    Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];
                                    Edge_verts[(int)Edge][vertexCount].Z = 0;
                                    if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                                    {
                                        Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                                    }
                                    vertexCount++;

                                }
                            }
                        }
                        else
                        {
                            // this loop uses the FOR_2 which is inverse from the 
                            // cscan image, so no need to invert this...
                            if (TALTEREX.Common.FlipCScan3D)
                            {
                                ptrPosition = yOffset_BottomSurface;
                            }
                            else
                            {
                                ptrPosition = yOffset_BottomSurface + (_3D_SelectedArea.Width - 1);
                            }
                            if (ptrPosition >= Surface_verts.Length)
                            {
                                ptrPosition = Surface_verts.Length - 1;
                            }
                            Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];
                            if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                            }
                            vertexCount++;
                            ValueInPosition = 0;

                            Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];
                            Edge_verts[(int)Edge][vertexCount].Z = 0;
                            if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                            {
                                Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                            }
                            vertexCount++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This method reports an exception in a message box, and then still creates the
                // buffer from the partly filled array.
                MessageBox.Show(ex.ToString());
            }
            if (Edge == TALTEREX.Common.Edge.Bottom)
            {
                vBuffer_Edge_bottom = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_bottom.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Right)
            {
                vBuffer_Edge_right = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_right.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Top)
            {
                vBuffer_Edge_top = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_top.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Left)
            {
                vBuffer_Edge_left = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_left.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
        }
        //This will fill the vertex buffer when viewing the edge from the left or right. In otherwords Y is constant.
        public void Fill_VertexBuffer_Edge_Vertical_OLD(int X_Position, TALTEREX.Common.Edge Edge)
        {
            // omitting the outer surface values. Just need the
            // height as a line so we do not get edges to the object.
            try
            {
                // Builds a wall down one column, taking vertex X_Position of each row (or its
                // mirror when not flipped) with a row step of 2W − 1 and a base height of 0.
                if (Surface_verts == null) { return; }
                Edge_verts[(int)Edge] = null;
                if (Edge == TALTEREX.Common.Edge.Right)
                {
                    if (vBuffer_Edge_right != null)
                    {
                        vBuffer_Edge_right.Dispose();
                    }
                }
                else if (Edge == TALTEREX.Common.Edge.Left)
                {
                    if (vBuffer_Edge_left != null)
                    {
                        vBuffer_Edge_left.Dispose();
                    }
                }
                AmplitudeScale = (float)TALTEREX.Common.MeasurmentColourMax / 100 / (float)TALTEREX.Common.MeasurmentColourMax;
                Edge_verts[(int)Edge] = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[(_3D_SelectedArea.Height + 1) * 2];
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
                    y_loop = 1;
                }
                // Row start for each row, recomputed inside the loop with a stride of 2W − 1.
                yOffset_BottomSurface = (y_loop) * ((2 * _3D_SelectedArea.Width) - 1);
                for (y_loop = 0; y_loop < _3D_SelectedArea.Height; y_loop++)
                {

                    if ((y_loop) >= 0 && (y_loop) < _3D_SelectedArea.Height)
                    {

                        if (AnalyseData.cScanBufferFiltered != null)
                        {
                            yOffset_BottomSurface = (y_loop) * ((2 * _3D_SelectedArea.Width) - 1);
                            if (AnalyseData.cScanBufferFiltered[0] != null)
                            {
                                // this loop uses the FOR_2 which is inverse from the 
                                // cscan image, so no need to invert this...
                                if (TALTEREX.Common.FlipCScan3D)
                                {
                                    // When not flipped, the column is mirrored to W − X_Position.
                                    ptrPosition = yOffset_BottomSurface + X_Position;
                                }
                                else
                                {
                                    ptrPosition = yOffset_BottomSurface + (_3D_SelectedArea.Width - X_Position);
                                }
                                if (ptrPosition >= Surface_verts.Length)
                                {
                                    ptrPosition = Surface_verts.Length - 1;
                                }
                                Edge_verts[(int)Edge][vertexCount] = Surface_verts[ptrPosition];
                                if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                                {
                                    Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                                }
                                vertexCount++;
                                ValueInPosition = 0;

                                Edge_verts[(int)Edge][vertexCount] = Edge_verts[(int)Edge][vertexCount - 1];
                                Edge_verts[(int)Edge][vertexCount].Z = 0;
                                if (TALTEREX.Common.ColourTypeEdge_3D == TALTEREX.Common.BScanType.SolidColour)
                                {
                                    Edge_verts[(int)Edge][vertexCount].Color = (int)TALTEREX.Common.BScan_SolidColour;
                                }
                                vertexCount++;

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            if (Edge == TALTEREX.Common.Edge.Bottom)
            {
                vBuffer_Edge_bottom = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_bottom.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Right)
            {
                vBuffer_Edge_right = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_right.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Top)
            {
                vBuffer_Edge_top = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_top.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
            else if (Edge == TALTEREX.Common.Edge.Left)
            {
                vBuffer_Edge_left = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Edge_verts[(int)Edge].Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBuffer_Edge_left.SetData(Edge_verts[(int)Edge], 0, LockFlags.None);
            }
        }
        /// <summary>
        /// Writes one layer's vertices from Surface_verts_Offset and returns the index after the
        /// last one. The layout per row is W+1 corners, then W centres on every row but the last.
        /// Heights come from the layer's samples times ExtrudeFactor plus any top-layer shift, all
        /// multiplied by Z_Offset. Colours come from the colour map.
        /// </summary>
        private int GenerateSurfaceVerticies(ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] Surface_verts, int Surface_verts_Offset, int LayerNumber, int Z_Offset, bool IsTopSurface, float ZOffset)
        {
            float OffsetForYTeleport = 0;
            int SideOffset = 0;
            int x_loop, y_loop;

            // A layer beyond the filtered data writes nothing and returns 0.
            if (LayerNumber >= AnalyseData.cScanBufferFiltered.Length)
            {
                return 0;
            }
            // A missing layer is created as zeros the size of layer 0, so it draws flat.
            if (LayerNumber > 0)
            {
                if (AnalyseData.cScanBufferFiltered[LayerNumber] == null)
                {
                    AnalyseData.cScanBufferFiltered[LayerNumber] = new float[AnalyseData.cScanBufferFiltered[0].Length];
                }
            }
            OffsetForYTeleport = 0;
            // For the top layer, the shift starts at 1,000,000, and each interior cell of the full
            // scan overwrites it with that layer's sample plus ZOffset. After the loop it is
            // negated, and it is added to every vertex value before the Z_Offset multiply.
            if (IsTopSurface)
            {
                OffsetForYTeleport = 1000000.0f;
                for (y_loop = 0; y_loop < _3D_CScanSize.Height; y_loop++)
                {
                    for (x_loop = 0; x_loop < _3D_CScanSize.Width; x_loop++)
                    {
                        if ((x_loop) > 0 && (x_loop) < _3D_CScanSize.Width - 1)
                        {
                            if ((y_loop) > 0 && (y_loop) < _3D_CScanSize.Height - 1)
                            {
                                if (AnalyseData.cScanBufferFiltered[LayerNumber] != null)
                                {
                                    OffsetForYTeleport = (AnalyseData.cScanBufferFiltered[LayerNumber][((y_loop - 1) * _3D_SelectedArea.Width) + (x_loop - 1)] + ZOffset);
                                }
                            }
                        }
                    }
                }
                OffsetForYTeleport = -OffsetForYTeleport;
            }
            // Writing starts at the layer's offset. The returned count is read as an absolute
            // index, not a per-layer count.
            vertexCount = Surface_verts_Offset;
            colourChange = 0;
            surfaceDescription.Width = 1;
            surfaceDescription.Height = 1;
            // Corner rows run from Y to Y+H and columns from X to X+W inclusive, giving (W+1)(H+1)
            // corners.
            for (y_loop = _3D_SelectedArea.Y; y_loop < _3D_SelectedArea.Height + _3D_SelectedArea.Y + 1; y_loop++)
            {
                for (x_loop = _3D_SelectedArea.X; x_loop < _3D_SelectedArea.Width + _3D_SelectedArea.X + 1; x_loop++)
                {
                    // Corners away from the full scan's border take four samples around them. When
                    // flipped, these are (x−1, y−1), (x−1, y), (x, y), (x, y−1). For a scan 10
                    // wide at (3, 2) that is 12, 22, 23 and 13. Otherwise the column is mirrored
                    // as width − x.
                    if ((x_loop) > 0 && (x_loop) < _3D_CScanSize.Width - 1)
                    {
                        if ((y_loop) > 0 && (y_loop) < _3D_CScanSize.Height - 1)
                        {
                            if (AnalyseData.cScanBufferFiltered != null)
                            {
                                if (AnalyseData.cScanBufferFiltered[0] != null)
                                {
                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = (((y_loop - 1) * _3D_CScanSize.Width) + (x_loop - 1));
                                    }
                                    else
                                    {
                                        ptrPosition = (((y_loop - 1) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop) - 1));
                                    }
                                    // A negative index on the first row falls back to the previous
                                    // column of row 0.
                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = x_loop - 1;
                                    }
                                    // Samples past the end of the layer count as 0.
                                    if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[0] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[0] = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }
                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (x_loop - 1);
                                    }
                                    else
                                    {
                                        ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop) - 1);
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[1] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[1] = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }
                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (x_loop);
                                    }
                                    else
                                    {
                                        ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop));
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[2] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[2] = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }

                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = (((y_loop - 1) * _3D_CScanSize.Width) + (x_loop));
                                    }
                                    else
                                    {
                                        ptrPosition = (((y_loop - 1) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop)));
                                    }
                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = x_loop - 1;
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[3] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[3] = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }
                                    // The drawing mode chooses how the four samples become one
                                    // height. Any mode not listed uses the average.
                                    switch (TALTEREX.Common._3DDrawingMode)
                                    {
                                        case TALTEREX.Common.VertexFanType.Average:
                                            ValueInPosition = getAverage(SurroundingValuesInPosition);
                                            break;
                                        case TALTEREX.Common.VertexFanType.Maximum:
                                            ValueInPosition = getMaximum(SurroundingValuesInPosition);
                                            break;
                                        case TALTEREX.Common.VertexFanType.Minimum:
                                            ValueInPosition = getMinimum(SurroundingValuesInPosition);
                                            break;
                                        default:
                                            ValueInPosition = getAverage(SurroundingValuesInPosition);
                                            break;
                                    }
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
                            // Corners on the first or last scan row end with a value of 0 after
                            // the sample read, so those rows sit at zero height.
                            if (TALTEREX.Common.FlipCScan3D)
                            {
                                ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (x_loop);
                            }
                            else
                            {
                                ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop));
                            }
                            if (ptrPosition < 0)
                            {
                                ptrPosition = 0;
                            }
                            if (AnalyseData.cScanBufferFiltered[LayerNumber] != null)
                            {
                                if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                {
                                    ptrPosition = AnalyseData.cScanBufferFiltered[LayerNumber].Length - 1;
                                }
                                ValueInPosition = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                            }
                            ValueInPosition = 0;
                        }
                    }
                    else
                    {
                        // Corners in the first or last scan column, or outside the scan, take the
                        // single sample at that position, with the index clamped into the layer.
                        if (TALTEREX.Common.FlipCScan3D)
                        {
                            ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (x_loop);
                        }
                        else
                        {
                            ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop));
                        }

                        if (ptrPosition < 0) { ptrPosition = 0; }
                        if (AnalyseData.cScanBufferFiltered[LayerNumber] != null)
                        {
                            if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                            {
                                ptrPosition = AnalyseData.cScanBufferFiltered[LayerNumber].Length - 1;
                            }
                            ValueInPosition = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                        }
                    }

                    // GateList is one ahead of the layer index. Amplitude values are capped just
                    // under 50 and scaled by AmplitudeScale / max × 2. With AmplitudeScale =
                    // max/100, that is value × 0.02, so 25 maps to 0.5 and the cap stays under 1.
                    // Other gates use CalculateColour.
                    if (TALTEREX.Common.GateList[LayerNumber + 1].GateType == TALTEREX.GateType.Amplitude)
                    {
                        if (ValueInPosition >= 50f)
                        {
                            ValueInPosition = 49.999f;
                        }
                        ValueInPositionRatio = ValueInPosition * (AmplitudeScale / (float)TALTEREX.Common.MeasurmentColourMax) * 2;
                    }
                    else
                    {
                        ValueInPositionRatio = CalculateColour(ValueInPosition);
                    }

                    // X runs from −W·step at the selection's first column to 0 at its last. For X0
                    // = 10, W = 5 and step 2, x = 10 gives −10 and x = 15 gives 0. Backwards scans
                    // reverse Y so the first row is at the far end.
                    if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Backwards)
                    {
                        Surface_verts[vertexCount].X = -(((_3D_SelectedArea.X - x_loop + _3D_SelectedArea.Width)) * TALTEREX.Common.CScan_SaveEveryPosition) - SideOffset;
                        Surface_verts[vertexCount].Y = ((_3D_SelectedArea.Y - y_loop + _3D_SelectedArea.Height)) * TALTEREX.Common.CScan_VerticalIncrement;
                        Surface_verts[vertexCount].Z = ((ValueInPosition * TALTEREX.Common.ExtrudeFactor + OffsetForYTeleport) * Z_Offset);
                    }
                    else
                    {
                        Surface_verts[vertexCount].X = -(((_3D_SelectedArea.X - x_loop + _3D_SelectedArea.Width)) * TALTEREX.Common.CScan_SaveEveryPosition) - SideOffset;
                        Surface_verts[vertexCount].Y = ((y_loop - _3D_SelectedArea.Y)) * TALTEREX.Common.CScan_VerticalIncrement;
                        Surface_verts[vertexCount].Z = ((ValueInPosition * TALTEREX.Common.ExtrudeFactor + OffsetForYTeleport) * Z_Offset);
                    }
                    Surface_verts[vertexCount].Color = TALTEREX.CommonDevices.ColourClass.getColourValue(ValueInPositionRatio).ToArgb();
                    vertexCount++;
                }


                // Every corner row except the last is followed by one centre vertex per cell,
                // placed between this row and the next.
                if ((y_loop) < _3D_SelectedArea.Height + _3D_SelectedArea.Y)
                {
                    for (x_loop = _3D_SelectedArea.X; x_loop < _3D_SelectedArea.Width + _3D_SelectedArea.X; x_loop++)
                    {
                        // The centre's own sample is read here. The value used for the height
                        // comes from the four samples around it below.
                        ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (x_loop);
                        if (AnalyseData.cScanBufferFiltered != null)
                        {
                            if (AnalyseData.cScanBufferFiltered[0] != null)
                            {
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
                                // An exception in the lookups below leaves ValueInPosition from
                                // the read above.
                                try
                                {
                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = ((y_loop - 1) * _3D_CScanSize.Width) + (x_loop - 1);
                                    }
                                    else
                                    {
                                        ptrPosition = ((y_loop - 1) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop) - 1);
                                    }
                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = x_loop;
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[0] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[0] = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }

                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (x_loop - 1);
                                    }
                                    else
                                    {
                                        ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop) - 1);
                                    }
                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = x_loop;
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[1] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[1] = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }

                                    // At column W − 2, the third sample is taken one column to the
                                    // left.
                                    if (((_3D_SelectedArea.Width) - 2) == x_loop)
                                    {
                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (x_loop - 1);
                                        }
                                        else
                                        {
                                            ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop) - 1);
                                        }
                                    }
                                    else
                                    {
                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (x_loop);
                                        }
                                        else
                                        {
                                            ptrPosition = ((y_loop) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop));
                                        }
                                    }

                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = x_loop;
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[2] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[2] = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }

                                    // At column W − 1, the fourth sample is taken one column to
                                    // the left.
                                    if ((((_3D_SelectedArea.Width)) - 1) == x_loop)
                                    {
                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = (((y_loop - 1) * _3D_CScanSize.Width) + (x_loop - 1));
                                        }
                                        else
                                        {
                                            ptrPosition = (((y_loop - 1) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - (x_loop) - 1));
                                        }
                                    }
                                    else
                                    {
                                        if (TALTEREX.Common.FlipCScan3D)
                                        {
                                            ptrPosition = (((y_loop - 1) * _3D_CScanSize.Width) + (x_loop));
                                        }
                                        else
                                        {
                                            ptrPosition = (((y_loop - 1) * _3D_CScanSize.Width) + (_3D_CScanSize.Width - x_loop));
                                        }
                                    }
                                    if (ptrPosition < 0)
                                    {
                                        ptrPosition = x_loop;
                                    }
                                    if (ptrPosition >= AnalyseData.cScanBufferFiltered[LayerNumber].Length)
                                    {
                                        SurroundingValuesInPosition[3] = 0;
                                    }
                                    else
                                    {
                                        SurroundingValuesInPosition[3] = AnalyseData.cScanBufferFiltered[LayerNumber][ptrPosition];
                                    }
                                    switch (TALTEREX.Common._3DDrawingMode)
                                    {
                                        case TALTEREX.Common.VertexFanType.Average:
                                            ValueInPosition = getAverage(SurroundingValuesInPosition);
                                            break;
                                        case TALTEREX.Common.VertexFanType.Maximum:
                                            ValueInPosition = getMaximum(SurroundingValuesInPosition);
                                            break;
                                        case TALTEREX.Common.VertexFanType.Minimum:
                                            ValueInPosition = getMinimum(SurroundingValuesInPosition);
                                            break;
                                        default:
                                            ValueInPosition = getAverage(SurroundingValuesInPosition);
                                            break;
                                    }
                                }
                                catch (Exception)
                                {
                                }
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

                        if (TALTEREX.Common.GateList[LayerNumber + 1].GateType == TALTEREX.GateType.Amplitude)
                        {
                            if (ValueInPosition >= 50f)
                            {
                                ValueInPosition = 49.999f;
                            }
                            ValueInPositionRatio = ValueInPosition * (AmplitudeScale / (float)TALTEREX.Common.MeasurmentColourMax) * 2;
                        }
                        else
                        {
                            ValueInPositionRatio = CalculateColour(ValueInPosition);
                        }

                        if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Backwards)
                        {
                            // Centres are offset half a cell from the corners. For X0 = 0, W = 5,
                            // step 2 and x = 0, X is −9, between the corners at −10 and −8. Y is
                            // (y − Y0 + 0.5) × increment.
                            Surface_verts[vertexCount].X = (float)((float)-(((_3D_SelectedArea.X - x_loop + _3D_SelectedArea.Width - 0.5f)) * TALTEREX.Common.CScan_SaveEveryPosition)) - SideOffset;
                            Surface_verts[vertexCount].Y = ((float)(_3D_SelectedArea.Y - y_loop + _3D_SelectedArea.Height - 0.5f)) * TALTEREX.Common.CScan_VerticalIncrement;
                            Surface_verts[vertexCount].Z = ((ValueInPosition * TALTEREX.Common.ExtrudeFactor + OffsetForYTeleport) * Z_Offset);
                        }
                        else
                        {
                            Surface_verts[vertexCount].X = (float)((float)-(((_3D_SelectedArea.X - x_loop + _3D_SelectedArea.Width - 0.5f)) * TALTEREX.Common.CScan_SaveEveryPosition)) - SideOffset;
                            Surface_verts[vertexCount].Y = (float)(y_loop - _3D_SelectedArea.Y + 0.5f) * TALTEREX.Common.CScan_VerticalIncrement;
                            Surface_verts[vertexCount].Z = ((ValueInPosition * TALTEREX.Common.ExtrudeFactor + OffsetForYTeleport) * Z_Offset);
                        }

                        Surface_verts[vertexCount].Color = TALTEREX.CommonDevices.ColourClass.getColourValue(ValueInPositionRatio).ToArgb();
                        vertexCount++;
                    }
                }
            }
            return vertexCount;
        }
        /// <summary>
        /// Reallocates Surface_verts and vBuffer for both layers, generates the bottom layer and,
        /// when it differs, the top one, then uploads everything. The shared FlipCScan3D flag is
        /// set to true, so the generation here and every later reader of that flag use the flipped
        /// indexing.
        /// </summary>
        public void Fill_VertexBuffer_Fan_New()
        {
            Surface_verts = null;
            if (vBuffer != null)
            {
                vBuffer.Dispose();
            }
            // Set before generation because the amplitude colour scaling in
            // GenerateSurfaceVerticies reads it.
            AmplitudeScale = (float)TALTEREX.Common.MeasurmentColourMax / 100;
            StreamLengthOfVertsPerLayer = ((_3D_SelectedArea.Width + 1) * (_3D_SelectedArea.Height + 1)) + ((_3D_SelectedArea.Width) * (_3D_SelectedArea.Height));
            Surface_verts = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[StreamLengthOfVertsPerLayer * NumberOfSurfacesToDraw];
            vBuffer = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), Surface_verts.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
            ReturnedNumberOfVerticies[0] = 0;
            ReturnedNumberOfVerticies[1] = 0;
            TALTEREX.Common.FlipCScan3D = true;
            ReturnedNumberOfVerticies[0] = GenerateSurfaceVerticies(ref Surface_verts, 0, TALTEREX.Common.CurrentCScanLayer_3D_Bottom, 1, false, 0);
            // The offset is fixed to one layer's stride, so the top layer always starts at
            // StreamLengthOfVertsPerLayer, whatever count was returned.
            ReturnedNumberOfVerticies[0] = StreamLengthOfVertsPerLayer;
            TALTEREX.Common.FlipCScan3D = true;
            // When top and bottom are the same layer, the second half of the array keeps default
            // zero vertices. Render does not draw that layer in this case.
            if (TALTEREX.Common.CurrentCScanLayer_3D_Top != TALTEREX.Common.CurrentCScanLayer_3D_Bottom)
            {
                // The top layer's heights are multiplied by the shared inverse-data factor and
                // shifted by the top-layer offset.
                ReturnedNumberOfVerticies[1] = GenerateSurfaceVerticies(ref Surface_verts, ReturnedNumberOfVerticies[0], TALTEREX.Common.CurrentCScanLayer_3D_Top, (int)TALTEREX.Common.CurrentCScanLayer_3D_Bottom_inverse_data, true, (float)TALTEREX.Common.CurrentCScanLayer_Top_Offset);
                ReturnedNumberOfVerticies[1] = StreamLengthOfVertsPerLayer * 2;
            }
            vBuffer.SetData(Surface_verts, 0, LockFlags.None);

        }
        /// <summary>
        /// Flat plate of four vertices covering the selection width to the left of the origin and
        /// the scan length, coloured with the map's value at 0.
        /// </summary>
        private void Fill_TopOfPlateVertex()
        {
            verts_TopPlate = null;
            verts_TopPlate = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[4];
            System.Drawing.RectangleF surfaceDescription = new RectangleF(0, 0, (((-_3D_SelectedArea.Width + 1) * TALTEREX.Common.CScan_SaveEveryPosition)), (float)(TALTEREX.Common.CScanLength - 1));
            setupSingleSurface_2Triangle(ref verts_TopPlate, surfaceDescription, 0, 0, 0, (uint)(TALTEREX.CommonDevices.ColourClass.getColourValue(0).ToArgb()));
        }

        /// <summary>
        /// Flat plate over the background rectangle, with a negated width so it extends to −X like
        /// the surface. It is drawn as a two-triangle strip.
        /// </summary>
        private void Fill_TopOfPlateVertex2(Rectangle AreaBackground)
        {
            verts_TopPlate = null;
            verts_TopPlate = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[4];
            System.Drawing.RectangleF surfaceDescription = new RectangleF(AreaBackground.X, AreaBackground.Y, (-AreaBackground.Width), AreaBackground.Height);
            setupSingleSurface_2Triangle(ref verts_TopPlate, surfaceDescription, 0, 0, 0, (uint)(TALTEREX.CommonDevices.ColourClass.getColourValue(0).ToArgb()));
        }

        /// <summary>
        /// Six vertices as three line pairs in one colour. The full mode spans −Length..+Length on
        /// X, Y and Z. The gizmo mode runs from the origin along the positive half-axes.
        /// </summary>
        private void DefineAxisLines(float Length, bool RightAngleViewOnly, ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] verts)
        {
            verts = null;
            verts = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[6];
            if (RightAngleViewOnly)
            {
                verts[0].Position = new Vector3(+Length, 0, 0);
                verts[1].Position = new Vector3(0, 0, 0);
                verts[2].Position = new Vector3(0, 0, 0);
                verts[3].Position = new Vector3(0, Length, 0);
                verts[4].Position = new Vector3(0, 0, 0);
                verts[5].Position = new Vector3(0, 0, Length);
            }
            else
            {
                verts[0].Position = new Vector3(-Length, 0, 0);
                verts[1].Position = new Vector3(+Length, 0, 0);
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
        /// Replaces the box buffers: eight corners of the background rectangle at heights 0 and
        /// MeasurmentColourMax, all black, plus the fixed 24-entry line index list.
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
            vertsSurroundingGridLines = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[8];
            {
                vertsSurroundingGridLines[0].Position = new Vector3(AreaBackground.X, AreaBackground.Y, 0);
                vertsSurroundingGridLines[1].Position = new Vector3(AreaBackground.X, AreaBackground.Y, (float)TALTEREX.Common.MeasurmentColourMax);
                vertsSurroundingGridLines[2].Position = new Vector3(AreaBackground.X, AreaBackground.Y + AreaBackground.Height, 0);
                vertsSurroundingGridLines[3].Position = new Vector3(AreaBackground.X, AreaBackground.Y + AreaBackground.Height, (float)TALTEREX.Common.MeasurmentColourMax);
                vertsSurroundingGridLines[4].Position = new Vector3(AreaBackground.X + AreaBackground.Width, AreaBackground.Y + AreaBackground.Height, 0);
                vertsSurroundingGridLines[5].Position = new Vector3(AreaBackground.X + AreaBackground.Width, AreaBackground.Y + AreaBackground.Height, (float)TALTEREX.Common.MeasurmentColourMax);
                vertsSurroundingGridLines[6].Position = new Vector3(AreaBackground.X + AreaBackground.Width, AreaBackground.Y, 0);
                vertsSurroundingGridLines[7].Position = new Vector3(AreaBackground.X + AreaBackground.Width, AreaBackground.Y, (float)TALTEREX.Common.MeasurmentColourMax);
                for (int x_loop = 0; x_loop < vertsSurroundingGridLines.Length; x_loop++)
                {
                    vertsSurroundingGridLines[x_loop].Color = Color.Black.ToArgb();
                }
                vBufferSurroundingGrid = new Microsoft.DirectX.Direct3D.VertexBuffer(typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored), vertsSurroundingGridLines.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.WriteOnly | Microsoft.DirectX.Direct3D.Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format, Microsoft.DirectX.Direct3D.Pool.Default);
                vBufferSurroundingGrid.SetData(vertsSurroundingGridLines, 0, LockFlags.None);

                iBufferSurroundingGrid = new IndexBuffer(typeof(int), SurroundingGridIndecies.Length, d3dDevice, Microsoft.DirectX.Direct3D.Usage.WriteOnly, Microsoft.DirectX.Direct3D.Pool.Default);
                iBufferSurroundingGrid.SetData(SurroundingGridIndecies, 0, LockFlags.None);
            }
        }

        /// <summary>
        /// Draws the box as 12 lines with the pan offset and Z_Centre translation, when grid
        /// drawing is enabled and the buffer exists.
        /// </summary>
        private void DrawSurroundingGrid()
        {
            if (TALTEREX.Common.Draw3DSurroundingGrid)
            {
                if (vBufferSurroundingGrid != null)
                {
                    d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format;
                    d3dDevice.Transform.World = Matrix.Translation(X, Y, Z_Centre);
                    d3dDevice.SetStreamSource(0, vBufferSurroundingGrid, 0);
                    d3dDevice.Indices = iBufferSurroundingGrid;
                    d3dDevice.DrawIndexedPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.LineList, 0, 0, vertsSurroundingGridLines.Length, 0, SurroundingGridIndecies.Length / 2);
                }
            }
        }
        /// <summary>
        /// Casts a ray from the mouse through the scene and tests the cells of the selection's row
        /// band as four-triangle fans, using the six-column fan layout of indices. The cell and
        /// position of the first hit in column order are stored, and scanning stops there.
        /// </summary>
        private bool RayPicker_TriangleFan()
        {
            try
            {
                if (Surface_verts != null && Surface_verts.Length != 0)
                {
                    if (Surface_verts.Length <= 1)
                    {
                        return false;
                    }

                    // compute the vector of the pick ray in screen space
                    RayPicker_VecScreen.X = (((2.0f * MousePosition.X) / (currentControl.Width)) - 1) / d3dDevice.Transform.Projection.M11;
                    RayPicker_VecScreen.Y = -(((2.0f * MousePosition.Y) / (currentControl.Height)) - 1) / d3dDevice.Transform.Projection.M22;
                    RayPicker_VecScreen.Z = 1.0f;

                    // get the inverse view matrix
                    RayPicker_m = Matrix.Multiply(d3dDevice.Transform.World, d3dDevice.Transform.View);
                    // View is now a world to view matrix
                    RayPicker_m.Invert();

                    // Transform the screen space pick ray into 3D space

                    RayPicker_VecRayDirection.X = RayPicker_VecScreen.X * RayPicker_m.M11 + RayPicker_VecScreen.Y * RayPicker_m.M21 + RayPicker_VecScreen.Z * RayPicker_m.M31;
                    RayPicker_VecRayDirection.Y = RayPicker_VecScreen.X * RayPicker_m.M12 + RayPicker_VecScreen.Y * RayPicker_m.M22 + RayPicker_VecScreen.Z * RayPicker_m.M32;
                    RayPicker_VecRayDirection.Z = RayPicker_VecScreen.X * RayPicker_m.M13 + RayPicker_VecScreen.Y * RayPicker_m.M23 + RayPicker_VecScreen.Z * RayPicker_m.M33;
                    RayPicker_VecRayDirection.Normalize();

                    // The ray starts at the camera position and is pushed forward by the
                    // near-plane distance.
                    RayPicker_VecRayOrigin.X = RayPicker_m.M41;
                    RayPicker_VecRayOrigin.Y = RayPicker_m.M42;
                    RayPicker_VecRayOrigin.Z = RayPicker_m.M43;
                    RayPicker_VecRayOrigin += RayPicker_VecRayDirection * nearPlane;

                    for (RayPicker_x_loop = 0; RayPicker_x_loop < _3D_SelectedArea.Width - 1; RayPicker_x_loop++)
                    {
                        for (RayPicker_y_loop = 0; RayPicker_y_loop < _3D_SelectedArea.Height - 1; RayPicker_y_loop++)
                        {
                            // Only rows inside the surrounding-objects rectangle, converted to
                            // grid rows, are tested.
                            if (RayPicker_y_loop >= (TALTEREX.Common.Selected3DAreaRectangleSurroundingObjects.Y / TALTEREX.Common.CScan_VerticalIncrement) && RayPicker_y_loop <= ((TALTEREX.Common.Selected3DAreaRectangleSurroundingObjects.Y + TALTEREX.Common.Selected3DAreaRectangleSurroundingObjects.Height - TALTEREX.Common.CScan_VerticalIncrement) / TALTEREX.Common.CScan_VerticalIncrement))
                            {
                                if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                                {

                                    // When both layers are shown and the view is from phi π or
                                    // more, the second block of index rows (the top layer) is
                                    // tested.
                                    if (phi < (Math.PI))
                                    {
                                        RayPicker_ZeroPosition = (RayPicker_y_loop * _3D_SelectedArea.Width) + RayPicker_x_loop;
                                    }
                                    else
                                    {
                                        RayPicker_ZeroPosition = (RayPicker_y_loop * _3D_SelectedArea.Width) + RayPicker_x_loop + (_3D_SelectedArea.Height * _3D_SelectedArea.Width);
                                    }
                                }
                                else
                                {
                                    RayPicker_ZeroPosition = (RayPicker_y_loop * _3D_SelectedArea.Width) + RayPicker_x_loop;
                                }
                                RayPicker_VecCentre.X = Surface_verts[indices[RayPicker_ZeroPosition, 0]].X;
                                RayPicker_VecCentre.Y = Surface_verts[indices[RayPicker_ZeroPosition, 0]].Y;
                                RayPicker_VecCentre.Z = Surface_verts[indices[RayPicker_ZeroPosition, 0]].Z;
                                for (RayPicker_fan_loop = 0; RayPicker_fan_loop < numberOfTrianglesPerRectangle; RayPicker_fan_loop++)
                                {
                                    RayPicker_Vec2.X = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 1]].X;
                                    RayPicker_Vec2.Y = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 1]].Y;
                                    RayPicker_Vec2.Z = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 1]].Z;

                                    RayPicker_Vec3.X = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 2]].X;
                                    RayPicker_Vec3.Y = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 2]].Y;
                                    RayPicker_Vec3.Z = Surface_verts[indices[RayPicker_ZeroPosition, RayPicker_fan_loop + 2]].Z;

                                    RayPicker_Hit = Microsoft.DirectX.Direct3D.Geometry.IntersectTri(RayPicker_VecCentre, RayPicker_Vec2, RayPicker_Vec3, RayPicker_VecRayOrigin, RayPicker_VecRayDirection, out RayPicker_IncSecInfo);
                                    if (RayPicker_Hit)
                                    {
                                        RayPicker_ColorTmp = TALTEREX.CommonDevices.ColourClass.getColourValue(0);
                                        TempColour = RayPicker_ColorTmp.ToArgb();

                                        RayIntersectionPosition.X = (int)(RayPicker_x_loop * TALTEREX.Common.CScan_SaveEveryPosition);
                                        RayIntersectionPosition.Y = (int)(RayPicker_y_loop * TALTEREX.Common.CScan_VerticalIncrement);
                                        return RayPicker_Hit;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached after no hit or after an exception. The position becomes (−1, −1), and the
            // last value stored in RayPicker_Hit is returned.
            RayIntersectionPosition.X = -1;
            RayIntersectionPosition.Y = -1;
            return RayPicker_Hit;
        }
        /// <summary>
        /// Same ray as the fan picker, tested against the twelve-index triangle-list rows that
        /// Fill_IndexBuffer_TriangleList_New builds. Render calls it after the surface translation
        /// is set, so World·View is the one used for drawing.
        /// </summary>
        private bool RayPicker_TriangleList()
        {
            try
            {
                if (Surface_verts != null && Surface_verts.Length != 0)
                {
                    if (Surface_verts.Length <= 1)
                    {
                        return false;
                    }

                    // compute the vector of the pick ray in screen space
                    RayPicker_VecScreen.X = (((2.0f * MousePosition.X) / (currentControl.Width)) - 1) / d3dDevice.Transform.Projection.M11;
                    RayPicker_VecScreen.Y = -(((2.0f * MousePosition.Y) / (currentControl.Height)) - 1) / d3dDevice.Transform.Projection.M22;
                    RayPicker_VecScreen.Z = 1.0f;

                    // get the inverse view matrix
                    RayPicker_m = Matrix.Multiply(d3dDevice.Transform.World, d3dDevice.Transform.View);
                    // View is now a world to view matrix
                    RayPicker_m.Invert();

                    // Transform the screen space pick ray into 3D space

                    RayPicker_VecRayDirection.X = RayPicker_VecScreen.X * RayPicker_m.M11 + RayPicker_VecScreen.Y * RayPicker_m.M21 + RayPicker_VecScreen.Z * RayPicker_m.M31;
                    RayPicker_VecRayDirection.Y = RayPicker_VecScreen.X * RayPicker_m.M12 + RayPicker_VecScreen.Y * RayPicker_m.M22 + RayPicker_VecScreen.Z * RayPicker_m.M32;
                    RayPicker_VecRayDirection.Z = RayPicker_VecScreen.X * RayPicker_m.M13 + RayPicker_VecScreen.Y * RayPicker_m.M23 + RayPicker_VecScreen.Z * RayPicker_m.M33;
                    RayPicker_VecRayDirection.Normalize();

                    RayPicker_VecRayOrigin.X = RayPicker_m.M41;
                    RayPicker_VecRayOrigin.Y = RayPicker_m.M42;
                    RayPicker_VecRayOrigin.Z = RayPicker_m.M43;
                    RayPicker_VecRayOrigin += RayPicker_VecRayDirection * nearPlane;
                    // Columns run from 0 to W − 2 and rows from 0 to H. The first triangle hit in
                    // this order is reported, and hit distance is not compared.
                    for (RayPicker_x_loop = 0; RayPicker_x_loop < _3D_SelectedArea.Width - 1; RayPicker_x_loop++)
                    {
                        Raypicker_StartX = 0;
                        Raypicker_EndX = (int)(_3D_SelectedArea.Width);
                        RayPicker_x_loop_scaled = (int)(((float)_3D_SelectedArea.Width) - (float)RayPicker_x_loop);
                        if (RayPicker_x_loop_scaled >= Raypicker_StartX && RayPicker_x_loop_scaled <= Raypicker_EndX)
                        {
                            for (RayPicker_y_loop = 0; RayPicker_y_loop <= _3D_SelectedArea.Height; RayPicker_y_loop++)
                            {
                                if (RayPicker_y_loop >= 0 && RayPicker_y_loop <= _3D_SelectedArea.Height)
                                {
                                    if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                                    {

                                        if (phi < (Math.PI))
                                        {
                                            RayPicker_ZeroPosition = (RayPicker_y_loop * _3D_SelectedArea.Width) + RayPicker_x_loop;
                                        }
                                        else
                                        {
                                            RayPicker_ZeroPosition = (RayPicker_y_loop * _3D_SelectedArea.Width) + RayPicker_x_loop;
                                        }
                                    }
                                    else
                                    {
                                        RayPicker_ZeroPosition = (RayPicker_y_loop * _3D_SelectedArea.Width) + RayPicker_x_loop;
                                    }

                                    // number of vertex triangles in a block is 4.
                                    for (RayPicker_fan_loop = 0; RayPicker_fan_loop < (numberOfTrianglesPerRectangle * 3); RayPicker_fan_loop += 3)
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

                                        RayPicker_Hit = Microsoft.DirectX.Direct3D.Geometry.IntersectTri(RayPicker_VecStart, RayPicker_Vec2, RayPicker_Vec3, RayPicker_VecRayOrigin, RayPicker_VecRayDirection, out RayPicker_IncSecInfo);
                                        if (RayPicker_Hit)
                                        {
                                            RayPicker_ColorTmp = TALTEREX.CommonDevices.ColourClass.getColourValue(0);
                                            TempColour = RayPicker_ColorTmp.ToArgb();

                                            // The hit is reported as the cell's grid position in
                                            // scan units, relative to the selection.
                                            RayIntersectionPosition.X = (int)(RayPicker_x_loop * TALTEREX.Common.CScan_SaveEveryPosition);
                                            RayIntersectionPosition.Y = (int)(RayPicker_y_loop * TALTEREX.Common.CScan_VerticalIncrement);
                                            return RayPicker_Hit;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // No hit: the position becomes (−1, −1), and the label and highlight are skipped.
            RayIntersectionPosition.X = -1;
            RayIntersectionPosition.Y = -1;
            return RayPicker_Hit;
        }

        /// <summary>
        /// Outlines the last tested cell in wireframe as a four-triangle fan, lifted slightly in Z.
        /// The fill mode is restored afterwards. Cells at column 0 or row 0 give a position of 0
        /// and are not outlined.
        /// </summary>
        private void DrawIntersectVertex_Fan()
        {
            if (RayIntersectionPosition.X > 0 &&
        RayIntersectionPosition.Y > 0)
            {
                d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format;

                for (Intersect_loop = 0; Intersect_loop < verts_for_intersect.Length; Intersect_loop++)
                {
                    verts_for_intersect[Intersect_loop] = Surface_verts[indices[RayPicker_ZeroPosition, Intersect_loop]];
                    if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                    {
                        if (phi < (Math.PI))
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
                    // Net Z shift is +0.2 in most cases. With both layers shown and phi of π or
                    // more it is 0.
                    verts_for_intersect[Intersect_loop].Z = verts_for_intersect[Intersect_loop].Z + 0.1f;
                    verts_for_intersect[Intersect_loop].Color = TempColour;
                }
                d3dDevice.RenderState.FillMode = FillMode.WireFrame;
                d3dDevice.DrawUserPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.TriangleFan, 4, verts_for_intersect);
                d3dDevice.RenderState.FillMode = FillMode_Previous;

            }
        }
        /// <summary>
        /// Outlines the picked cell's twelve vertices as four wireframe triangles, with the same Z
        /// lift and fill-mode restore as the fan version.
        /// </summary>
        private void DrawIntersectVertex_TriangleList()
        {
            if (RayIntersectionPosition.X > 0 &&
        RayIntersectionPosition.Y > 0)
            {
                d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format;

                for (Intersect_loop = 0; Intersect_loop < verts_for_intersect.Length; Intersect_loop++)
                {
                    verts_for_intersect[Intersect_loop] = Surface_verts[indices[RayPicker_ZeroPosition, Intersect_loop]];
                    if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                    {
                        if (phi < (Math.PI))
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
                d3dDevice.DrawUserPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.TriangleList, 4, verts_for_intersect);
                d3dDevice.RenderState.FillMode = FillMode_Previous;

            }
        }
        /// <summary>
        /// Draws one wall strip from the currently bound index and vertex buffers. A count of
        /// 4·Stop − 2 covers Stop overlapping quads, including their degenerate joining triangles.
        /// </summary>
        private void DrawEdge(int Start, int Stop, TALTEREX.Common.Edge Edge, int NumberOfVerticies)
        {
            d3dDevice.DrawIndexedPrimitives(
            Microsoft.DirectX.Direct3D.PrimitiveType.TriangleStrip,
            0,
           0,
           NumberOfVerticies,
            Start,
            4 * Stop - 2);
        }
        /// <summary>
        /// Draws the three axis lines with the lit materials. Each axis gets a cone turned onto it
        /// and moved to its end, and a label drawn in 2D at the axis end pulled in by half the cone
        /// length. A Direct3D font is created and disposed on each call.
        /// </summary>
        private void DrawAxisLines(ref Microsoft.DirectX.Direct3D.VertexBuffer vBuffer, ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] Verticies, float Length, int ScreenWidth, int ScreenHeight)
        {
            Microsoft.DirectX.Direct3D.Font d3dFont = new Microsoft.DirectX.Direct3D.Font(d3dDevice, localFont);
            if (TALTEREX.Common.Draw3DAxis)
            {
                if (Verticies == null) { d3dFont.Dispose(); return; }
                try
                {
                    d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format;
                    d3dDevice.SetStreamSource(0, vBuffer, 0);
                    d3dDevice.RenderState.ZBufferEnable = true;
                    d3dDevice.Material = AxisXMtrl;
                    d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format;
                    d3dDevice.RenderState.Lighting = true;
                    d3dDevice.Transform.World = Matrix.Translation(0, 0, 0);
                    // One line primitive per axis: vertex pairs 0–1, 2–3 and 4–5 are X, Y and Z.
                    d3dDevice.DrawPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.LineList, 0, 1);

                    d3dDevice.Transform.World = Matrix.RotationY(-(float)Math.PI / 2) * Matrix.Translation(Length, 0, 0);
                    if (AxisCones != null)
                    {
                        AxisCones.DrawSubset(0);
                        d3dDevice.Transform.World = Matrix.Translation(0, 0, 0);
                        TempVector.X = Verticies[0].X - (AxisConeLength / 2);
                        TempVector.Y = Verticies[0].Y;
                        TempVector.Z = Verticies[0].Z;
                        CommonDirectX.Draw2DText(d3dDevice, "X", TempVector, Color.DarkGreen, ScreenWidth, ScreenHeight, d3dFont, currentControl, false);

                        d3dDevice.Material = AxisYMtrl;
                        d3dDevice.Transform.World = Matrix.Translation(0, 0, 0);
                        d3dDevice.SetStreamSource(0, vBuffer, 0);
                        d3dDevice.DrawPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.LineList, 2, 1);

                        d3dDevice.Transform.World = (Matrix.RotationX((float)Math.PI / 2) * Matrix.Translation(0, Length, 0));

                        {
                            AxisCones.DrawSubset(0);
                            TempVector.X = Verticies[3].X;
                            TempVector.Y = Verticies[3].Y - (AxisConeLength / 2);
                            TempVector.Z = Verticies[3].Z;
                            CommonDirectX.Draw2DText(d3dDevice, "Y", TempVector, Color.DarkRed, ScreenWidth, ScreenHeight, d3dFont, currentControl, false);

                            d3dDevice.Material = AxisZMtrl;
                            d3dDevice.Transform.World = Matrix.Translation(0, 0, 0);
                            d3dDevice.SetStreamSource(0, vBuffer, 0);
                            d3dDevice.DrawPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.LineList, 4, 1);

                            d3dDevice.Transform.World = Matrix.RotationY((float)Math.PI) * Matrix.Translation(0, 0, Length);
                            AxisCones.DrawSubset(0);
                            TempVector.X = Verticies[5].X;
                            TempVector.Y = Verticies[5].Y;
                            TempVector.Z = Verticies[5].Z - (AxisConeLength / 2);
                            CommonDirectX.Draw2DText(d3dDevice, "Z", TempVector, Color.DarkBlue, ScreenWidth, ScreenHeight, d3dFont, currentControl, false);

                            // Lighting and material are reset so later unlit geometry keeps its
                            // vertex colours.
                            d3dDevice.RenderState.Lighting = false;
                            d3dDevice.Material = nullMtrl;
                            d3dDevice.RenderState.AlphaBlendEnable = false;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            d3dFont.Dispose();
        }


        /// <summary>    
        ///Datum Point methods
        /// </summary>
        private void DrawDatumPoint()
        {
            // Sets the scene translation XTemp/YTemp every frame and draws the datum box there.
            // The world matrix is saved and restored.
            if (DatumMesh != null)
            {
                DatumTempMatrix = d3dDevice.Transform.World;
                XTemp = (int)(X) + AreaBackgroundTemp.X;
                if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan != TALTEREX.Common.ScanTravelDirection.Backwards)
                {
                    YTemp = (int)(Y + AreaBackgroundTemp.Y);
                }
                else
                {
                    YTemp = (int)(Y + AreaBackgroundTemp.Y + TALTEREX.Common.Selected3DAreaRectangleSurroundingObjects.Height * TALTEREX.Common.CScan_VerticalIncrement / 2);
                }
                // Centres the geometry. Surface X runs from −W to 0, so adding W/2 centres it, and
                // Y runs from 0 to H, so subtracting H/2 does the same. For W = 200 and H = 100
                // with no pan, the translation is (100, −50).
                XTemp = (int)(X) + AreaBackgroundTemp.Width / 2;
                YTemp = (int)(Y) - AreaBackgroundTemp.Height / 2;
                // The box is centred at Z = Z_Centre + max/2, which is 0, so its depth covers the
                // same range as the surfaces.
                d3dDevice.Transform.World = Matrix.Translation(XTemp, YTemp, Z_Centre + (float)TALTEREX.Common.MeasurmentColourMax / 2);
                d3dDevice.Material = DatumMtrl;
                d3dDevice.RenderState.Lighting = true;
                if (TALTEREX.Common.Draw3DDatum)
                {
                    DatumMesh.DrawSubset(0);
                }
                d3dDevice.Material = nullMtrl;
                d3dDevice.RenderState.AlphaBlendEnable = false;
                d3dDevice.RenderState.Lighting = false;
                d3dDevice.Transform.World = DatumTempMatrix;
            }
        }
        /// <summary>
        /// Draws one layer's triangle list. For a 3 × 2 selection, layer 1 starts at index 72 with
        /// 24 triangles.
        /// </summary>
        private void DrawSurface(int LayerOffset, int sizeOfVertexBuffer)
        {
            DrawSurface_StopX = (int)(_3D_SelectedArea.Width);
            DrawSurface_StartX = (int)(0);
            if (DrawSurface_StopX >= _3D_CScanSize.Width)
            {
                DrawSurface_StopX = (int)(_3D_SelectedArea.Width) - 2;
                DrawSurface_StartX = (int)(0);
            }
            y_loop_position_DrawSurface = (y_loop_DrawSurface) * _3D_SelectedArea.Width * 12;
            x_loop_DrawSurface = DrawSurface_StartX;
            StartOffset = 0;
            NumberOfPrimativeTriangles = 4 * _3D_SelectedArea.Width * _3D_SelectedArea.Height;
            StartIndex = LayerOffset * 12 * _3D_SelectedArea.Width * _3D_SelectedArea.Height;
            d3dDevice.DrawIndexedPrimitives(
                Microsoft.DirectX.Direct3D.PrimitiveType.TriangleList,
                0,
                0,
                sizeOfVertexBuffer,
                StartIndex,
                NumberOfPrimativeTriangles);

        }
        /// <summary>
        /// Draws one frame. It rebuilds first if the device is missing, clamps the selection to at
        /// least one cell and clears. In the main viewport it draws the datum, plate, surfaces,
        /// picking and walls, then the label. It then draws the gizmo in the corner viewport and
        /// presents. Any exception disposes the device so the next call rebuilds.
        /// </summary>
        private void Render()
        {
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D) { return; }
            if (d3dDevice == null)
            {
                // Without a device, it recreates the device, rebuilds and returns, so nothing is
                // drawn on this call.
                Init();
                RenderAndDefineSurroundingObjects();
                ResetDevice();
                RenderAndDefineSurroundingObjects();
                return;
            }
            if (localFontMouse == null)
            {
                return;
            }
            Microsoft.DirectX.Direct3D.Font d3dFont_Mouse = new Microsoft.DirectX.Direct3D.Font(d3dDevice, localFontMouse);
            try
            {
                lock (Render_lock)
                {
                    // These writes change the shared selection itself, not a copy.
                    if (TALTEREX.Common.Selected3DAreaRectangle.Width <= 0)
                    {
                        TALTEREX.Common.Selected3DAreaRectangle.Width = 1;
                    }
                    if (TALTEREX.Common.Selected3DAreaRectangle.Height <= 0)
                    {
                        TALTEREX.Common.Selected3DAreaRectangle.Height = 1;
                    }
                    d3dDevice.RenderState.MultiSampleAntiAlias = true;
                    // set the new viewport for the window...
                    leftViewPort.X = 0;
                    leftViewPort.Y = 0;
                    leftViewPort.Width = currentControl.Width;
                    leftViewPort.Height = currentControl.Height;
                    leftViewPort.MinZ = 0.0f;
                    leftViewPort.MaxZ = 1.0f;
                    d3dDevice.Viewport = leftViewPort;


                    // Clears colour and depth before SetupCamera builds the view from the current
                    // orbit.
                    d3dDevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer, BackgroundColour, 1.0f, 0);
                    // call setupcamera which will move the camera to right valus and clear the screen.
                    SetupCamera();

                    d3dDevice.BeginScene();

                    // use orginal matrix to draw these when standing still
                    try
                    {
                        // Must come first, because it sets the XTemp/YTemp translation that every
                        // later draw and the picking use.
                        DrawDatumPoint();

                        if (verts_TopPlate != null)
                        {
                            if (verts_TopPlate.Length != 0)
                            {
                                if (TALTEREX.Common.Draw3DTopOfPlate)
                                {
                                    // The flat plate is drawn only when the top and bottom layers
                                    // are not both shown.
                                    if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom == false)
                                    {
                                        d3dDevice.Transform.World = Matrix.Translation(XTemp, YTemp, Z_Centre);
                                        d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format;
                                        d3dDevice.DrawUserPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.TriangleStrip, 2, verts_TopPlate);
                                    }
                                }
                            }
                        }

                        LookAtInverse = d3dDevice.Transform.View;
                        LookAtInverse.Invert();

                        if (Surface_verts != null)
                        {
                            if (Surface_verts.Length != 0)
                            {
                                // reset device before drawing triangles
                                d3dDevice.Material = nullMtrl;
                                d3dDevice.RenderState.AlphaBlendEnable = false;
                                d3dDevice.RenderState.Lighting = false;
                                if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan != TALTEREX.Common.ScanTravelDirection.Backwards)
                                {
                                    d3dDevice.Transform.World = Matrix.Translation(XTemp, YTemp, Z_Centre);
                                }
                                else
                                {
                                    d3dDevice.Transform.World = Matrix.Translation(XTemp, YTemp, Z_Centre);
                                }



                                d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format;
                                d3dDevice.Indices = iBuffer;
                                d3dDevice.SetStreamSource(0, vBuffer, 0);

                                if (vBuffer != null)
                                {
                                    if (vBuffer.Disposed == false)
                                    {
                                        // The bottom layer is always drawn. The top layer follows
                                        // only when the plate setting is on, the layers differ,
                                        // both are shown and the data holds more than one layer.
                                        DrawSurface(0, vBuffer.Description.Size);
                                        if (TALTEREX.Common.Draw3DTopOfPlate)
                                        {
                                            if (TALTEREX.Common.CurrentCScanLayer_3D_Bottom != TALTEREX.Common.CurrentCScanLayer_3D_Top)
                                            {
                                                if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                                                {
                                                    // Draw the surfaces * NumberOfSurfacesToDraw 
                                                    if (AnalyseData.cScanBufferFiltered != null)
                                                    {
                                                        if (AnalyseData.cScanBufferFiltered.Length > 1)
                                                        {
                                                            try
                                                            {
                                                                DrawSurface(1, vBuffer.Description.Size);
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Picking is skipped during animation or while the mouse
                                        // rotates, moves or zooms the view, keeping the previous
                                        // hit.
                                        if (TALTEREX.Common.CScan_AnimationInProgress == false && TALTEREX.Common.MouseDownFor3DMovment_Rotate == false && TALTEREX.Common.MouseDownFor3DMovment_Move == false && TALTEREX.Common.MouseDownFor3DMovment_Zoom == false)
                                        {
                                            if (DrawPositionText)
                                            {
                                                foundTriangleIntersection = RayPicker_TriangleList();
                                                DrawIntersectVertex_TriangleList();
                                            }
                                        }
                                        // Walls are drawn when the plate setting and wall drawing
                                        // are on, unless both layers are shown and they are the
                                        // same layer.
                                        if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom == false || TALTEREX.Common.CurrentCScanLayer_3D_Top != TALTEREX.Common.CurrentCScanLayer_3D_Bottom)
                                        {
                                            if (TALTEREX.Common.Draw3DTopOfPlate)
                                            {
                                                if (Edge_verts != null && TALTEREX.Common.DrawSides3D)
                                                {
                                                    d3dDevice.Material = nullMtrl;
                                                    d3dDevice.RenderState.AlphaBlendEnable = false;
                                                    d3dDevice.RenderState.Lighting = false;
                                                    // Draw the border
                                                    d3dDevice.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format;
                                                    d3dDevice.Transform.World = Matrix.Translation(XTemp, YTemp, Z_Centre);

                                                    if (vBuffer_Edge_bottom != null)
                                                    {
                                                        d3dDevice.Indices = iBuffer_Edge[(int)(TALTEREX.Common.Edge.Bottom)];
                                                        d3dDevice.SetStreamSource(0, vBuffer_Edge_bottom, 0);
                                                        DrawEdge(0, _3D_SelectedArea.Width, TALTEREX.Common.Edge.Bottom, vBuffer_Edge_bottom.Description.Size);
                                                    }
                                                    if (vBuffer_Edge_top != null)
                                                    {
                                                        d3dDevice.Indices = iBuffer_Edge[(int)(TALTEREX.Common.Edge.Top)];
                                                        d3dDevice.SetStreamSource(0, vBuffer_Edge_top, 0);
                                                        DrawEdge(0, _3D_SelectedArea.Width, TALTEREX.Common.Edge.Top, vBuffer_Edge_top.Description.Size);
                                                    }
                                                    if (vBuffer_Edge_left != null)
                                                    {
                                                        d3dDevice.Indices = iBuffer_Edge[(int)(TALTEREX.Common.Edge.Left)];
                                                        d3dDevice.SetStreamSource(0, vBuffer_Edge_left, 0);
                                                        DrawEdge(0, _3D_SelectedArea.Height, TALTEREX.Common.Edge.Left, vBuffer_Edge_left.Description.Size);
                                                    }
                                                    if (vBuffer_Edge_right != null)
                                                    {
                                                        d3dDevice.Indices = iBuffer_Edge[(int)(TALTEREX.Common.Edge.Right)];
                                                        d3dDevice.SetStreamSource(0, vBuffer_Edge_right, 0);
                                                        DrawEdge(0, _3D_SelectedArea.Height, TALTEREX.Common.Edge.Right, vBuffer_Edge_right.Description.Size);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        d3dDevice.Transform.World = Matrix.Translation(XTemp, YTemp, Z_Centre);
                        try
                        {
                            // Measure Position
                            if ((TALTEREX.Common.DoScan == false))
                            {
                                NotOverScan = false;
                                outputString = "";
                                if (foundTriangleIntersection == true)
                                {
                                    if (!TALTEREX.Common.FlipCScan3D)
                                    {
                                        // Measured from the far end of the scan. For CScanWidth
                                        // 300, step 2 and hit X 40, this gives 258.
                                        FlippedXCoordinate = (int)(TALTEREX.Common.CScanWidth - TALTEREX.Common.CScan_SaveEveryPosition - (float)(RayIntersectionPosition.X));
                                    }
                                }
                                else
                                {
                                    NotOverScan = true;
                                }
                                if (NotOverScan)
                                {
                                    CurrentThickness = -1;
                                }
                                else
                                {
                                    RayIntersectionPositionFlipped = RayIntersectionPosition;
                                    RayIntersectionPositionFlipped.X += _3D_SelectedArea.X;
                                    if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Backwards)
                                    {
                                        RayIntersectionPositionFlipped.Y += (int)(_3D_SelectedArea.Y * TALTEREX.Common.CScan_VerticalIncrement);
                                    }

                                    if (TALTEREX.Common.FlipCScan3D)
                                    {
                                        // Absolute position: selection origin in scan units plus
                                        // the hit offset. For X0 = 10 cells, step 2 and hit X 8,
                                        // this gives 28.
                                        AScanPointTranslation.X = (float)((float)_3D_SelectedArea.X * (float)TALTEREX.Common.CScan_SaveEveryPosition + (float)RayIntersectionPosition.X);
                                        AScanPointTranslation.Y = (float)((float)_3D_SelectedArea.Y * (float)TALTEREX.Common.CScan_VerticalIncrement + (float)RayIntersectionPosition.Y);
                                    }
                                    else
                                    {
                                        AScanPointTranslation.X = (float)((float)_3D_SelectedArea.X * (float)TALTEREX.Common.CScan_SaveEveryPosition + (float)RayIntersectionPosition.X);
                                        AScanPointTranslation.Y = (float)((float)_3D_SelectedArea.Y * (float)TALTEREX.Common.CScan_VerticalIncrement + (float)RayIntersectionPosition.Y);
                                        outputString = "X:" + FlippedXCoordinate.ToString() + ", " + "Y:" + RayIntersectionPosition.Y.ToString() + TALTEREX.Common.CrLf;
                                    }
                                    if (TALTEREX.Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                                    {

                                        // The reading comes from the layer facing the camera: the
                                        // bottom one for phi below π, otherwise the top one.
                                        // Amplitude readings are doubled.
                                        if (phi < (Math.PI))
                                        {
                                            CurrentThickness = TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.GetThicknessReading(AScanPointTranslation, TALTEREX.Common.CurrentCScanLayer_3D_Bottom);
                                            CurrentThicknessTopBottom = TALTEREX.Common.CurrentCScanLayer_3D_Bottom;
                                            if(TALTEREX.Common.GateList[TALTEREX.Common.CurrentCScanLayer_3D_Bottom+1].GateType == TALTEREX.GateType.Amplitude)
                                            {
                                                CurrentThickness *= 2;
                                            }
                                        }
                                        else
                                        {
                                            CurrentThickness = TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.GetThicknessReading(AScanPointTranslation, TALTEREX.Common.CurrentCScanLayer_3D_Top);
                                            CurrentThicknessTopBottom = TALTEREX.Common.CurrentCScanLayer_3D_Top;
                                            if (TALTEREX.Common.GateList[TALTEREX.Common.CurrentCScanLayer_3D_Top + 1].GateType == TALTEREX.GateType.Amplitude)
                                            {
                                                CurrentThickness *= 2;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CurrentThickness = TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.GetThicknessReading(AScanPointTranslation, TALTEREX.Common.CurrentCScanLayer_3D_Bottom);
                                        CurrentThicknessTopBottom = TALTEREX.Common.CurrentCScanLayer_3D_Bottom;
                                        if (TALTEREX.Common.GateList[TALTEREX.Common.CurrentCScanLayer_3D_Bottom + 1].GateType == TALTEREX.GateType.Amplitude)
                                        {
                                            CurrentThickness *= 2;
                                        }
                                    }
                                }
                                // A new A-scan is requested only when the hit moves and no
                                // scrolling, scan or data fetch is under way.
                                if (TALTEREX.Common.MouseDownForCscanScolling == false && TALTEREX.Common.BeginDoScan_Analyse == false && TALTEREX.Common.GetDataFlag == false)
                                {
                                    if (RayIntersectionPositionFlipped != RayIntersectionPositionFlippedPrevious)
                                    {
                                        TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.showAScan(AScanPointTranslation, false);
                                    }
                                    RayIntersectionPositionFlippedPrevious = RayIntersectionPositionFlipped;
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // Antialiasing, blending and dithering are turned off before the text is
                        // drawn.
                        d3dDevice.RenderState.MultiSampleAntiAlias = false;
                        d3dDevice.RenderState.AntiAliasedLineEnable = false;
                        d3dDevice.RenderState.MultiSampleAntiAlias = false;
                        d3dDevice.RenderState.AlphaBlendEnable = false;
                        d3dDevice.RenderState.DitherEnable = false;
                        if (TALTEREX.Common.GateList != null)
                        {
                            if (DrawPositionText)
                            {
                                if (RayIntersectionPosition.X != -1)
                                {
                                    if (RayIntersectionPosition.Y != -1)
                                    {
                                        GenerateMouseString(ref outputString);
                                        StringMeasure = CommonDirectX.MeasureString(outputString, localFontMouse);
                                        // The label sits above and to the right of the mouse. It
                                        // is pushed in to stay 10 pixels inside the right edge and
                                        // pinned to the top when it would rise above it.
                                        MouseXPosition = MousePosition.X + (int)localFontMouse.SizeInPoints;
                                        MouseYPosition = MousePosition.Y - (int)localFontMouse.SizeInPoints - (int)(StringMeasure.Height);
                                        if (MouseXPosition + (int)StringMeasure.Width + 10 > currentControl.Width)
                                        {
                                            MouseXPosition = currentControl.Width - (int)StringMeasure.Width - 10;
                                        }
                                        if (MouseYPosition - (int)localFontMouse.SizeInPoints - (int)StringMeasure.Height / 2 < 0)
                                        {
                                            MouseYPosition = 0;
                                        }
                                        if (d3dFont_Mouse != null)
                                        {
                                        CommonDirectX.Text2D(MouseXPosition, MouseYPosition, outputString, Color.Black, d3dFont_Mouse, currentControl, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    d3dDevice.EndScene();
                     // The gizmo viewport is a square one eighth of the larger control side. For
                     // 800 × 600 this is 100 × 100, giving a gizmo axis length of 50 and a camera
                     // distance of 150. When both sides are 0 it is 10 × 10.
                     rightViewPort.X = 0;
                    rightViewPort.Y = 0;
                    if ((currentControl.Width > 0) || (currentControl.Height > 0))
                    {
                        if (currentControl.Width > currentControl.Height)
                        {
                            rightViewPort.Width = (int)(currentControl.Width / 8);
                            rightViewPort.Height = rightViewPort.Width;
                        }
                        else
                        {
                            rightViewPort.Height= (int)(currentControl.Height / 8);
                            rightViewPort.Width = rightViewPort.Height;
                        }
                    }
                    else
                    {
                        rightViewPort.Height = 10;
                        rightViewPort.Width = 10;
                    }
                    rightViewPort.MinZ = 0.0f;
                    rightViewPort.MaxZ = 1.0f;
                    AxisViewPort = rightViewPort;
                    StaticAxisLength = rightViewPort.Width / 2;
                    fixedRadius = (float)rightViewPort.Width * 1.5f;

                    d3dDevice.Viewport = rightViewPort;

                    // Setup camera to draw the right wieved object
                    SetupAxisCamera();

                    // A second scene into the same back buffer, presented once with the main view.
                    d3dDevice.BeginScene();
                    DrawAxisLines(ref vBufferStaticAxisCoordinates, ref vertsStaticAxisLines, StaticAxisLength, rightViewPort.Width, rightViewPort.Height);
                    d3dDevice.EndScene();
                    
                    d3dDevice.Present();
                }
            }
            catch (Exception)
            {
                // The device is disposed so the next Render runs Init and rebuilds every buffer.
                if (d3dDevice != null)
                {
                    d3dDevice.Dispose();
                    d3dDevice = null;
                }
                d3dDevice = null;
            }
            d3dFont_Mouse.Dispose();
        }
        /// <summary>
        /// Builds "X:…, Y:…", a line break, then the reading, unit and gate name. When flipped, X =
        /// X0·step + hit X; for X0 = 10, step 2 and hit 8, this gives "X:28". Negative readings
        /// show "N/A" and omit the gate name. Amplitude gates use percent formatting and a "%"
        /// unit.
        /// </summary>
        private void GenerateMouseString(ref string outputString)
        {
            if (TALTEREX.Common.FlipCScan3D)
            {
                outputString = "X:" + (((int)_3D_SelectedArea.X * TALTEREX.Common.CScan_SaveEveryPosition + (int)RayIntersectionPosition.X).ToString()) + ", " + "Y:" + (((int)_3D_SelectedArea.Y * TALTEREX.Common.CScan_VerticalIncrement) + (int)RayIntersectionPosition.Y).ToString() + TALTEREX.Common.CrLf;
            }
            else
            {
                outputString = "X:" + FlippedXCoordinate.ToString() + ", " + "Y:" + RayIntersectionPosition.Y.ToString() + TALTEREX.Common.CrLf;
            }
            if (CurrentThickness >= 0)
            {
                if (TALTEREX.Common.GateList[CurrentThicknessTopBottom + 1].GateType == TALTEREX.GateType.Amplitude)
                {
                    outputString += TALTEREX.Utilities.DisplayMesurment(((decimal)CurrentThickness), true, true);
                }
                else
                {
                    outputString += TALTEREX.Utilities.DisplayMesurment(((decimal)CurrentThickness), true, false);
                }
            }
            else
            {
                outputString += "N/A " ;
            }
            if (TALTEREX.Common.GateList[CurrentThicknessTopBottom + 1].GateType == TALTEREX.GateType.Amplitude)
            {
                outputString += " %";
            }
            else
            {
                outputString += " " + TALTEREX.Common.MeasurmentCurrentString;
            }
            if (CurrentThickness >= 0)
            {
                try
                {
                    outputString += "  (" + TALTEREX.Common.GateList[CurrentThicknessTopBottom + 1].Name + ")";
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Saves the device's current render target to a file in the given format.
        /// </summary>
        public void ScreenToBitmap(string filename, Microsoft.DirectX.Direct3D.ImageFileFormat IFF)
        {

            Microsoft.DirectX.Direct3D.SurfaceLoader.Save(filename, IFF, d3dDevice.GetRenderTarget(0));
        }

        /// <summary>
        /// Vertex layout of position then diffuse colour. FVF_Flags declares the same Position |
        /// Diffuse order.
        /// </summary>
        private struct Vertex
        {
            private float x;
            private float y;
            private float z;
            private int color;

            public Vertex(float _x, float _y, float _z, int _color)
            {
                x = _x;
                y = _y;
                z = _z;
                color = _color;
            }

            public static readonly Microsoft.DirectX.Direct3D.VertexFormats FVF_Flags = Microsoft.DirectX.Direct3D.VertexFormats.Position | Microsoft.DirectX.Direct3D.VertexFormats.Diffuse;
        }
    }
}
