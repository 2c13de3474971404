/*
 * Provides DirectX drawing helpers for a Windows Forms control: creating the Direct3D device and
 * loading a fill shader, counting frames per second, drawing thick or thin 2D polylines, filling
 * and outlining rectangles, measuring strings, and drawing 2D or projected text. InitializeDirectX
 * must run first. It stores the target control, builds presentParams and loads effect_Colour.
 * DrawLine divides every pixel coordinate by the back buffer size in presentParams, and
 * FillRectangle_PS uses effect_Colour. The drawing methods share scratch fields such as
 * lineVector, the Temp_ render-state copies and the rectangle vertex arrays, so overlapping calls
 * on one instance would overwrite each other's values. Each rectangle fill creates a new vertex
 * buffer and texture through resetSurfaces and disposes them before returning.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace SOLRITRA
{
    class DirectXCommon
    {
        /// <summary>
        /// Bytes per pixel for each pixel format; setFillRectangleColourOfTexture writes exactly
        /// one 4-byte ARGB value, which matches A8R8G8B8.
        /// </summary>
        public enum BytesPerFormat
        {
            // These numbers are the total number of bytes per pixel for the format
            A8R8G8B8 = 4,
            X8R8G8B8 = 4
        }
        // Contents of line type tell which line type
        public enum LineType
        {
            Solid = 1,
            Dashed = 2,
            Dashed_Alternative = 3,
            Dashed_Type2_Alternative1 = 4,
            Dashed_Type2_Alternative2 = 5,
            Dashed_Type2_Alternative3 = 6,
            Dashed_Type2_Alternative4 = 7
        }
        /// <summary>
        /// Length in milliseconds of the window over which FrameRate counts frames.
        /// </summary>
        private int iFPSProfileSpeed = 1000;

        public static int count = 0;
        public static Bitmap Bitmap_FillRectangle = new Bitmap(1, 1);

        // For fill surface        
        private int numberOfVerticiesPerRectangle = 4;
        /// <summary>
        /// Colour written into the 1x1 texture by FillRectangle; set on each call before the
        /// texture is filled.
        /// </summary>
        private Color FillRectangleColour = Color.White;

        // Line
        Vector2[] lineVector = new Vector2[2];
        object LineLock = new object();
        Matrix Mat = new Matrix();
        Matrix Mat2 = new Matrix();
        CustomVertex.PositionColored[] m_fan1 = new CustomVertex.PositionColored[2];
        CustomVertex.PositionColored[] m_Line = new CustomVertex.PositionColored[4];        

        // For PreCalculation
        SizeF TempMeasurment = new SizeF(1f, 1f);
        /// <summary>
        /// Off-screen Graphics used only by MeasureString to measure text; it is never drawn to the
        /// screen.
        /// </summary>
        Graphics gForString = Graphics.FromImage(new Bitmap(1000, 1000));

        // For FPS
        private int iLastFPSCheck = 0;
        /// <summary>
        /// Memory pool passed to the Texture constructor in setupTextures; no code in this class
        /// assigns it.
        /// </summary>
        private Pool DataPool;

        // For Placing text in 3D Space
        public Control CurrentControl;

        // For rectangle Surface
        private int y_loop;
        private int vertexLoop;

        private float zPlaneCoordinate = 0.0f;
        VertexBuffer vBuffer;
        Vector2[] rectangleVectors = new Vector2[4];
        Vector2[] textureVectors = new Vector2[4];
        /// <summary>
        /// Four screen-space corner vertices for the current fill rectangle, rebuilt by
        /// resetSurfaces and copied into vBuffer before drawing.
        /// </summary>
        CustomVertex.TransformedTextured[] fillRectangleSurface;
        Rectangle FillRectangleRect;
        Texture fillRectangleTex;

        // For Device Setup
        public delegate PresentParameters PresentParametersDelegate();
        public PresentParametersDelegate Invoker_PresentParameters;

        // Set up parameters
        public PresentParameters presentParams;

        public bool DeviceLostFlag = false;

        /// <summary>
        /// Fills the shared presentParams from the current control, so InitializeDirectX must have
        /// created presentParams and set CurrentControl first. It sets triple buffering with a flip
        /// swap effect, a D24S8 depth-stencil and immediate presentation, which does not wait for
        /// vertical sync. The back buffer is clamped to at least 1x1, because a minimised or
        /// collapsed control can report a size of 0. For example, a 0x600 control gives a 1x600
        /// buffer.
        /// </summary>
        public PresentParameters SetupPresentParameters()
        {
            presentParams.AutoDepthStencilFormat = Microsoft.DirectX.Direct3D.DepthFormat.D24S8;
            presentParams.BackBufferFormat = Microsoft.DirectX.Direct3D.Format.A8R8G8B8;
            presentParams.Windowed = true;
            presentParams.SwapEffect = Microsoft.DirectX.Direct3D.SwapEffect.Flip;
            presentParams.MultiSample = Microsoft.DirectX.Direct3D.MultiSampleType.None;
            presentParams.EnableAutoDepthStencil = true;
            presentParams.PresentationInterval = Microsoft.DirectX.Direct3D.PresentInterval.Immediate;
            presentParams.BackBufferCount = 3;
            if (CurrentControl.Height < 1)
                presentParams.BackBufferHeight = 1;
            else
                presentParams.BackBufferHeight = CurrentControl.Height;

            if (CurrentControl.Width < 1)
                presentParams.BackBufferWidth = 1;
            else
                presentParams.BackBufferWidth = CurrentControl.Width;


            return presentParams;
        }

        /// <summary>
        /// Returns true only when the default adapter's hardware device accepts the multisample
        /// type in windowed mode for both the back buffer format and the depth format. The out
        /// result comes from the second check when the first one passes.
        /// </summary>
        public bool IsDeviceMultiSampleOK(DepthFormat depthFmt, Format backbufferFmt,
                                  MultiSampleType multisampleType, out int result)
        {
            AdapterInformation adapter = Manager.Adapters.Default;
            int qualityLevels = 0;



            if (Manager.CheckDeviceMultiSampleType(adapter.Adapter,
                                                   DeviceType.Hardware,
                                                   backbufferFmt,
                                                   true,
                                                   multisampleType,
                                                   out result, out qualityLevels))
            {
                if (Manager.CheckDeviceMultiSampleType(adapter.Adapter,
                                                       DeviceType.Hardware,
                                                       depthFmt,
                                                       true,
                                                       multisampleType,
                                                    out result, out qualityLevels))
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Creates the device on adapter 0 for the given control and loads the fill shader. It
        /// returns false if any step throws, including loading the shader file.
        /// </summary>
        public bool InitializeDirectX(ref System.Windows.Forms.Control control, ref Microsoft.DirectX.Direct3D.Device d3dDevice)
        {
            try
            {
                Caps caps = Manager.GetDeviceCaps(Manager.Adapters.Default.Adapter, DeviceType.Hardware);                

                // Exposes SetupPresentParameters through a delegate so other code can rebuild the
                // present parameters from the current control size.
                this.Invoker_PresentParameters =
                    new PresentParametersDelegate(SetupPresentParameters);

                DeviceLostFlag = false;

                this.CurrentControl = control;

                // A new PresentParameters is created here before SetupPresentParameters fills it,
                // and the window handle is set so presentation targets this control.
                presentParams = new PresentParameters();
                presentParams.DeviceWindowHandle = this.CurrentControl.Handle;
                CreateFlags flags;

                // Hardware transform and lighting decide between hardware and software vertex
                // processing. MultiThreaded is set because the device may be used from more
                // than one thread.
                if (caps.DeviceCaps.SupportsHardwareTransformAndLight)
                {
                    flags = CreateFlags.HardwareVertexProcessing |
                        CreateFlags.MultiThreaded |
                        CreateFlags.DisableDriverManagement;
                    // Any device passed in is disposed before a new one is created, so the
                    // caller's reference never points to a released device.
                    if (d3dDevice != null)
                    {
                        d3dDevice.Dispose();
                        d3dDevice = null;
                    }
                    d3dDevice = new Microsoft.DirectX.Direct3D.Device(0,
                                               Microsoft.DirectX.Direct3D.DeviceType.Hardware,
                                               control, flags,
                                               new PresentParameters[]
                                               {
                                                    SetupPresentParameters() // For default parameters
                                               });

                }
                else
                {
                    flags = CreateFlags.SoftwareVertexProcessing |
                        CreateFlags.MultiThreaded |
                        CreateFlags.DisableDriverManagement;
                    if (d3dDevice != null)
                    {
                        d3dDevice.Dispose();
                        d3dDevice = null;
                    }
                    // Device creation failures on this path are swallowed, leaving d3dDevice null;
                    // the effect load below then runs with that null device.
                    try
                    {
                        d3dDevice = new Microsoft.DirectX.Direct3D.Device(0,
                                                   DeviceType.Hardware,
                                                   control, flags,
                                                   new PresentParameters[]
                                                   {
                                                    SetupPresentParameters() // For default parameters
                                                   });
                    }
                    catch (Exception)
                    {
                    }

                }
                // Set up the Shader
                // PS       
                String path = ".\\Shaders\\RectangleFillShader.fx";            
                // The shader path is relative to the process working directory, not to the
                // executable's folder.
                effect_Colour = Microsoft.DirectX.Direct3D.Effect.FromFile(d3dDevice, path, null, null, ShaderFlags.None, null);
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the frames counted by FrameRateUpdate during the last complete window and starts
        /// a new count once the window has elapsed. 1000 / iFPSProfileSpeed is integer division, so
        /// the scale is exact only for windows that divide 1000 ms. At 1000 ms it is 1, so 60 calls
        /// in one second report 60.
        /// </summary>
        public int FrameRate()
        {
            if (Environment.TickCount - iLastFPSCheck >= iFPSProfileSpeed)
            {
                iLastFPSCheck = Environment.TickCount;
                iFrameRate = iCurrCnt * (1000 / iFPSProfileSpeed);
                iCurrCnt = 0;
            }
            else
            {
                // Environment.TickCount wraps to a negative value after about 24.9 days of uptime,
                // making the difference negative so the branch above never fires. A gap larger
                // than two windows in either direction restarts the window.
                if (Math.Abs(System.Environment.TickCount - iLastFPSCheck) > 2 * iFPSProfileSpeed)
                {
                    iLastFPSCheck = System.Environment.TickCount;
                }
            }

            return iFrameRate;
        }

        /// <summary>
        /// Call once per rendered frame; FrameRate reads and clears this count.
        /// </summary>
        public void FrameRateUpdate()
        {
            iCurrCnt++;
        }

        int iCurrCnt = 0;
        int iFrameRate = 0;

        /// <summary>
        /// Maps a line style to a 32-bit on/off mask in which set bits are drawn. For example,
        /// 0xF0F0F0F0 alternates four set and four clear bits. The unchecked casts are needed
        /// because masks with the top bit set are larger than int.MaxValue. Unknown values fall
        /// back to the solid mask.
        /// </summary>
        private int GetLineType(LineType lineType)
        {
            switch (lineType)
            {
                case LineType.Solid:
                    return unchecked((int)0xFFFFFFFF);
                case LineType.Dashed:
                    return unchecked((int)0xF0F0F0F0);
                case LineType.Dashed_Alternative:
                    return 0x0F0F0F0F;
                case LineType.Dashed_Type2_Alternative1:
                    return unchecked((int)0xFFFF0000);
                case LineType.Dashed_Type2_Alternative2:
                    return 0x00FFFF00;
                case LineType.Dashed_Type2_Alternative3:
                    return 0x0000FFFF;
                case LineType.Dashed_Type2_Alternative4:
                    return unchecked((int)0xFF0000FF);
                default:
                    return unchecked((int)0xFFFFFFFF);
            }
        }

        // Line
        double Angle;
        VertexFormats Temp_VertexFormat;
        FillMode Temp_FillMode;
        bool Temp_ZBufferEnable;
        bool Temp_Lighting;

        /// <summary>
        /// Draws a polyline given in back buffer pixels by converting each point to clip space,
        /// where x = (px - W/2) / W * 2 and y is the same formula on height, negated so that screen
        /// y grows downward. With an 800x600 buffer, point (600, 150) becomes (0.5, 0.5). A width
        /// above 1 draws each segment as a rotated quad, and a width of 1 or less draws one line
        /// strip. The lineType argument is not read here.
        /// </summary>
        public void DrawLine(ref Microsoft.DirectX.Direct3D.Device d3dDevice,
            ref Vector2[] line, ref Color colour, int width, LineType lineType)
        {

            if (d3dDevice == null) { return; }

            // Preprocessed variables
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] _Line = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[2];
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] _fan1 = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[4];
            int clr = colour.ToArgb();



            // Attempt of memory restoration
            Temp_VertexFormat = d3dDevice.VertexFormat;
            // Saves the state this method changes so it can put it back afterwards.
            Temp_FillMode = d3dDevice.RenderState.FillMode;
            Temp_ZBufferEnable = d3dDevice.RenderState.ZBufferEnable;
            Temp_Lighting = d3dDevice.RenderState.Lighting;

            // Device Parameter Setup
            d3dDevice.RenderState.FillMode = FillMode.Solid;
            d3dDevice.RenderState.ZBufferEnable = false;
            d3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
            d3dDevice.RenderState.Lighting = false;
            d3dDevice.RenderState.AlphaBlendEnable = true;

            // Thick path: each pair of consecutive points becomes its own two-triangle strip, so a
            // line with n points issues n-1 draw calls.
            if (width > 1)
            {
                // Pre-init OBJ
                _Line[0] = new CustomVertex.PositionColored(0, 0, 0, clr);
                _Line[1] = new CustomVertex.PositionColored(0, 0, 0, clr);

                // Pre-init OBJ
                _fan1[0] = new CustomVertex.PositionColored(0, 0, 0, clr);
                _fan1[1] = new CustomVertex.PositionColored(0, 0, 0, clr);
                _fan1[2] = new CustomVertex.PositionColored(0, 0, 0, clr);
                _fan1[3] = new CustomVertex.PositionColored(0, 0, 0, clr);

                for (int i = 0; i < (line.Length - 1); i++)
                {
                    // Normalize lines
                    _Line[0].X = (line[i].X - this.presentParams.BackBufferWidth / 2) / this.presentParams.BackBufferWidth * 2f;
                    _Line[0].Y = (line[i].Y - this.presentParams.BackBufferHeight / 2) / this.presentParams.BackBufferHeight * 2 * -1;
                    _Line[1].X = (line[i + 1].X - this.presentParams.BackBufferWidth / 2) / this.presentParams.BackBufferWidth * 2;
                    _Line[1].Y = (line[i + 1].Y - this.presentParams.BackBufferHeight / 2) / this.presentParams.BackBufferHeight * 2 * -1;

                    // Calculate the angle
                    Angle = Math.Atan2(_Line[0].Y - _Line[1].Y, _Line[0].X - _Line[1].X) + Math.PI;

                    _fan1[0].X = 0;
                    // The quad is built along the +X axis, centred on Y=0, before rotation. Its
                    // half-thickness is width/height in clip units, so the full thickness is
                    // width/height*2; with width 4 and height 600 the strip is about 0.0133 tall
                    // in clip space, which is 4 pixels.
                    _fan1[0].Y = -(float)width / (float)this.presentParams.BackBufferHeight;
                    _fan1[1].X = 0;
                    _fan1[1].Y = ((float)width / (float)this.presentParams.BackBufferHeight);
                    // The far end of the quad is the segment length in clip units. With vertex
                    // order (0,-h), (0,h), (L,-h), (L,h), the strip forms two triangles that cover
                    // the rectangle.
                    _fan1[2].X = (float)Math.Sqrt(Math.Pow(_Line[1].Y - _Line[0].Y, 2) + Math.Pow(_Line[1].X - _Line[0].X, 2));
                    _fan1[2].Y = _fan1[0].Y;
                    _fan1[3].X = _fan1[2].X;
                    _fan1[3].Y = _fan1[1].Y;

                    // Calculate rotation and translation matrix
                    Mat = Matrix.Multiply(Matrix.RotationZ((float)Angle), Matrix.Translation(_Line[0].X, _Line[0].Y, 0));
                    d3dDevice.Transform.World = Mat;

                    // Draw
                    d3dDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, _fan1);

                

                }
            }
            else
            {
                // Thin path: the scratch array is resized to hold every point, and one LineStrip
                // with Length-1 segments draws the whole polyline in one call.
                if (_Line.Length != line.Length)
                {
                    _Line = new CustomVertex.PositionColored[line.Length];
                }

                for (int i = 0; i < line.Length; i++)
                {
                    _Line[i] = new CustomVertex.PositionColored((line[i].X - this.presentParams.BackBufferWidth / 2) / this.presentParams.BackBufferWidth * 2f,
                        (line[i].Y - this.presentParams.BackBufferHeight / 2) / this.presentParams.BackBufferHeight * 2 * -1, 0, colour.ToArgb());
                }

                d3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, line.Length - 1, _Line);
            }


            // Attempt of memory restoreation
            d3dDevice.Transform.World = Matrix.Identity;
            d3dDevice.VertexFormat = Temp_VertexFormat;
            d3dDevice.RenderState.FillMode = Temp_FillMode;
            d3dDevice.RenderState.ZBufferEnable = Temp_ZBufferEnable;
            d3dDevice.RenderState.Lighting = Temp_Lighting;



            _Line = null;
            _fan1 = null;
        }

        // For the 3d to 2d Text placement 
        SizeF TempMeasurmentOneCharacter;
        // PreConversion OBJect
        public SizeF MeasureString(string str, System.Drawing.Font fnt)
        {


            if (fnt != null)
            {   

                this.TempMeasurment = gForString.MeasureString(str.Trim(), fnt);
                this.TempMeasurmentOneCharacter = gForString.MeasureString("A", fnt);
                this.TempMeasurment.Width -= this.TempMeasurmentOneCharacter.Width;
            }

            return this.TempMeasurment;
        }

        // For Fill Rectangle

        public void resetSurfaces(ref Microsoft.DirectX.Direct3D.Device d3dDevice, Control control, Rectangle rect)
        {

            FillRectangleRect = rect;

            // reset (dispose) vertex buffers
            try
            {
                if (vBuffer != null)
                {
                    vBuffer.Dispose();
                }
            }
            catch (Exception)
            {
            }
            try
            {
                if (fillRectangleSurface != null)
                {
                    fillRectangleSurface = null;
                }
            }
            catch (Exception)
            {
            }

            // initilize (recreate) buffers
            vBuffer = new VertexBuffer(typeof(CustomVertex.TransformedTextured), numberOfVerticiesPerRectangle, d3dDevice,
                                                Usage.None, CustomVertex.TransformedTextured.Format, Pool.Default);
            fillRectangleSurface = new CustomVertex.TransformedTextured[numberOfVerticiesPerRectangle];

            // set up texture coords
            setupSingleSurface(ref fillRectangleSurface, FillRectangleRect);


            setupTextures(ref d3dDevice);


        }

        /// <summary>
        /// Writes the four corners in the order top-left, top-right, bottom-left, bottom-right,
        /// which is the order a two-triangle strip needs. For example, rect (10, 20, 100, 50) gives
        /// (10,20), (110,20), (10,70), (110,70). Texture coordinates span 0 to 1 so the single
        /// texel covers the whole rectangle. The outer loop runs once.
        /// </summary>
        private void setupSingleSurface(ref CustomVertex.TransformedTextured[] vertsSingleSurface, Rectangle rect)
        {

            vertexLoop = 0;

            for (y_loop = 0; y_loop < 1; y_loop++)
            {
                rectangleVectors[0].X = rect.X;
                rectangleVectors[0].Y = rect.Y;
                textureVectors[0].X = 0;
                textureVectors[0].Y = 0;

                rectangleVectors[1].X = rect.Right;
                rectangleVectors[1].Y = rect.Y;
                textureVectors[1].X = 1;
                textureVectors[1].Y = 0;

                rectangleVectors[2].X = rect.X;
                rectangleVectors[2].Y = rect.Bottom;
                textureVectors[2].X = 0;
                textureVectors[2].Y = 1;

                rectangleVectors[3].X = rect.Right;
                rectangleVectors[3].Y = rect.Bottom;
                textureVectors[3].X = 1;
                textureVectors[3].Y = 1;


                for (vertexLoop = 0; vertexLoop < 4; vertexLoop++)
                {
                    vertsSingleSurface[vertexLoop].X = rectangleVectors[vertexLoop].X;
                    vertsSingleSurface[vertexLoop].Y = rectangleVectors[vertexLoop].Y;
                    vertsSingleSurface[vertexLoop].Z = zPlaneCoordinate;
                    vertsSingleSurface[vertexLoop].Tv = (float)textureVectors[vertexLoop].Y;
                    vertsSingleSurface[vertexLoop].Tu = (float)textureVectors[vertexLoop].X;

                }
            }
        }

        /// <summary>
        /// Creates a 1x1 single-level dynamic A8R8G8B8 texture that holds the fill colour.
        /// </summary>
        public void setupTextures(ref Microsoft.DirectX.Direct3D.Device d3dDevice)
        {

            fillRectangleTex = new Texture(d3dDevice, 1, 1, 1, Usage.Dynamic,
                Format.A8R8G8B8, DataPool);

        }

        /// <summary>
        /// Locks mip level 0 and writes the colour's ARGB value as one 32-bit word into the
        /// texture's single texel. This needs the project to allow unsafe code.
        /// </summary>
        unsafe private void setFillRectangleColourOfTexture(ref Texture tex, Color colour)
        {

            GraphicsStream gst = tex.LockRectangle(0, LockFlags.None);

            uint* pointerToFirst = (uint*)gst.InternalData.ToPointer();

            *(pointerToFirst) = (uint)colour.ToArgb();

            tex.UnlockRectangle(0);
        }

        // For Shader
        Effect effect_Colour;
        EffectHandle Technique;

        /// <summary>
        /// Fills rect with a solid colour through the fixed-function pipeline: rebuild the buffer
        /// and texture, write the colour into the texel, bind both and draw two triangles. The
        /// buffer and texture are disposed before returning, so each call pays for creating both.
        /// The device argument must be the same device the resources are created on.
        /// </summary>
        public void FillRectangle(ref Microsoft.DirectX.Direct3D.Device d3dDevice, Control control, Rectangle rect, Color col)
        {
            FillRectangleColour = col;
            resetSurfaces(ref d3dDevice, this.CurrentControl, rect);
            setFillRectangleColourOfTexture(ref fillRectangleTex, FillRectangleColour);

            d3dDevice.SetTexture(0, fillRectangleTex);
            vBuffer.SetData(fillRectangleSurface, 0, LockFlags.None);
            d3dDevice.SetStreamSource(0, vBuffer, 0);
            d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);

            vBuffer.Dispose();
            fillRectangleTex.Dispose();
        }

        /// <summary>
        /// Fills rect using the "BlockTechnique" technique of the effect loaded by
        /// InitializeDirectX, so that method must have succeeded first. The colour goes to the
        /// shader's "FillColour" parameter as RGBA scaled to 0..1; for example, (255, 128, 0, 255)
        /// becomes (1, 0.502, 0, 1).
        /// </summary>
        public void FillRectangle_PS(ref Microsoft.DirectX.Direct3D.Device d3dDevice, Control control, Rectangle rect, Color col)
        {
            resetSurfaces(ref d3dDevice, control, rect);

            vBuffer.SetData(fillRectangleSurface, 0, LockFlags.None);
            d3dDevice.SetStreamSource(0, vBuffer, 0);

            // Pixel shader colour
            effect_Colour.Technique = "BlockTechnique";
            Technique = EffectHandle.FromString("FillColour");
            effect_Colour.SetValue(Technique, new Vector4(((float)col.R) / 255.0f, ((float)col.G) / 255.0f, ((float)col.B) / 255.0f, ((float)col.A) / 255.0f));

            // Setup Program

            int numPasses = effect_Colour.Begin(0);
            for (int i = 0; i < numPasses; i++)
            {
                effect_Colour.BeginPass(i);

                d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);

                effect_Colour.EndPass();
            }
            effect_Colour.End();

            fillRectangleTex.Dispose();


            vBuffer.Dispose();
        }

        /// <summary>
        /// Converts to whole pixels by casting each field, which truncates toward zero, so 10.7
        /// becomes 10 and -0.5 becomes 0.
        /// </summary>
        public void DrawRectangle(ref Microsoft.DirectX.Direct3D.Device d3dDevice, RectangleF rect, Color col,
            int width, LineType lineType)
        {
            DrawRectangle(ref d3dDevice, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height)
                , col, width, lineType);
        }

        /// <summary>
        /// Outlines rect with four separate two-point DrawLine calls that go down the left edge,
        /// across the bottom, up the right edge and back along the top. Width 1 is passed each
        /// time, so every edge takes the thin line strip path. The shared lineVector array is
        /// overwritten before each call.
        /// </summary>
        public void DrawRectangle(ref Microsoft.DirectX.Direct3D.Device d3dDevice, Rectangle rect,
            Color col, int width, LineType lineType)
        {
            // Use line drawing

            // Left 
            lineVector[0].X = rect.Left;
            lineVector[0].Y = rect.Top;
            lineVector[1].X = rect.Left;
            lineVector[1].Y = rect.Bottom;
            DrawLine(ref d3dDevice, ref lineVector, ref col, 1, LineType.Dashed);

            // Bottom
            lineVector[0].X = rect.Left;
            lineVector[0].Y = rect.Bottom;
            lineVector[1].X = rect.X + rect.Width;
            lineVector[1].Y = rect.Y + rect.Height;
            DrawLine(ref d3dDevice, ref lineVector, ref col, 1, LineType.Dashed);

            // Right
            lineVector[0].X = rect.Right;
            lineVector[0].Y = rect.Bottom;
            lineVector[1].X = rect.Right;
            lineVector[1].Y = rect.Top;
            DrawLine(ref d3dDevice, ref lineVector, ref col, 1, LineType.Dashed);

            // Top
            lineVector[0].X = rect.Right;
            lineVector[0].Y = rect.Top;
            lineVector[1].X = rect.Left;
            lineVector[1].Y = rect.Top;
            DrawLine(ref d3dDevice, ref lineVector, ref col, 1, LineType.Dashed);
        }

        // Draw Text
        Point Position2D;

        /// <summary>
        /// Projects a 3D point to pixel coordinates and draws the string with its top-left corner
        /// there.
        /// </summary>
        public void Draw2DText(Microsoft.DirectX.Direct3D.Device d3dDevice, string str, Vector3 vec, Color col, int ScreenWidth, int ScreenHeight,
            Microsoft.DirectX.Direct3D.Font font, Control CurrentControl, bool DrawShadow)
        {
            Position2D = GetProjectPoint(vec, d3dDevice.Transform.World, d3dDevice.Transform.View, d3dDevice.Transform.Projection, ScreenWidth, ScreenHeight);

            Text2D(Position2D.X, Position2D.Y, str, col, font, CurrentControl, DrawShadow);
        }

        /// <summary>
        /// Applies view and then projection to vec, divides by W, and maps the result from -1..1 to
        /// pixels. The worldMatrix argument does not enter the product, so vec must already be in
        /// world space. For example, with an 800x600 screen, a projected point (0, 0.5) lands at
        /// (400, 150). Width / 2 and Height / 2 are integer divisions.
        /// </summary>
        public static Point GetProjectPoint(Vector3 vec, Microsoft.DirectX.Matrix worldMatrix, Microsoft.DirectX.Matrix viewMatrix,
            Microsoft.DirectX.Matrix projMatrix, int Width, int Height)
        {
            Microsoft.DirectX.Matrix mvpMatrix = Microsoft.DirectX.Matrix.Identity * viewMatrix * projMatrix;

            Microsoft.DirectX.Vector4 projPoint4D = Microsoft.DirectX.Vector4.Transform(new Microsoft.DirectX.Vector4(vec.X, vec.Y, vec.Z, 1.0f), mvpMatrix);
            return new Point(
                (int)((projPoint4D.X / projPoint4D.W + 1.0f) * (Width / 2)),
                (int)((1.0f - projPoint4D.Y / projPoint4D.W) * (Height / 2))
                );
        }

        /// <summary>
        /// Draws str in a box that starts at (x, y) and is as large as the control, with word
        /// wrapping. It does nothing if the font is null or disposed. When drawShadow is set, four
        /// copies in Wheat are drawn first, each offset one pixel diagonally, and the coloured text
        /// is drawn over them as an outline.
        /// </summary>
        public void Text2D(int x, int y, string str, Color colour, Microsoft.DirectX.Direct3D.Font fontToUse,
            Control currentControl, bool drawShadow)
        {
            if (fontToUse != null)
            {
                if (fontToUse.Disposed == false)
                {
                    if (drawShadow == true)
                    {
                        fontToUse.DrawText(null, str,
                            new System.Drawing.Rectangle(x - 1, y - 1, currentControl.Width, currentControl.Height),
                            DrawTextFormat.ExpandTabs | DrawTextFormat.WordBreak, System.Drawing.Color.Wheat);

                        fontToUse.DrawText(null, str,
                            new System.Drawing.Rectangle(x + 1, y + 1, currentControl.Width, currentControl.Height),
                            DrawTextFormat.ExpandTabs | DrawTextFormat.WordBreak, System.Drawing.Color.Wheat);

                        fontToUse.DrawText(null, str,
                            new System.Drawing.Rectangle(x + 1, y - 1, currentControl.Width, currentControl.Height),
                            DrawTextFormat.ExpandTabs | DrawTextFormat.WordBreak, System.Drawing.Color.Wheat);

                        fontToUse.DrawText(null, str,
                            new System.Drawing.Rectangle(x - 1, y + 1, currentControl.Width, currentControl.Height),
                            DrawTextFormat.ExpandTabs | DrawTextFormat.WordBreak, System.Drawing.Color.Wheat);
                    }

                    fontToUse.DrawText(null, str,
                        new System.Drawing.Rectangle(x, y, currentControl.Width, currentControl.Height),
                        DrawTextFormat.ExpandTabs | DrawTextFormat.WordBreak, colour);
                }
            }
        }
    }
}
