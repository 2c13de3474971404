// Stands in for Managed DirectX 9 (plain stand-in, no rendering): the Direct3D device, its
// set-up (Manager, PresentParameters, Caps) and the DirectX exceptions. Creating and resetting a
// device succeeds and raises the same events as Direct3D, so the program's own set-up and
// recovery code runs; drawing, presenting and render states draw nothing (render states keep
// what is set, so the code reads back what it saved).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX
{
    /// <summary>Base of the DirectX exceptions.</summary>
    public class DirectXException : Exception
    {
        public DirectXException() { }

        public DirectXException(string message) : base(message) { }

        /// <summary>Tells DirectX not to throw for failed calls; nothing to change here.</summary>
        public static void IgnoreExceptions() { }

        /// <summary>Tells DirectX to throw for failed calls again; nothing to change here.</summary>
        public static void EnableExceptions() { }
    }
}

namespace Microsoft.DirectX.Direct3D
{
    public class GraphicsException : DirectXException
    {
        public GraphicsException() { }

        public GraphicsException(string message) : base(message) { }
    }

    public class DeviceLostException : GraphicsException { }

    public class DeviceNotResetException : GraphicsException { }

    /// <summary>Base of the D3DX (helper library) exceptions.</summary>
    public class Direct3DXException : DirectXException
    {
        public Direct3DXException(string message) : base(message) { }
    }

    /// <summary>D3DXERR_INVALIDDATA: what D3DX reports for a file it cannot read (also a missing one).</summary>
    public class InvalidDataException : Direct3DXException
    {
        public InvalidDataException(string message) : base(message) { }
    }

    /// <summary>The display adapters: one default adapter.</summary>
    public static class Manager
    {
        public static readonly AdapterListCollection Adapters = new AdapterListCollection();

        /// <summary>Capabilities of a hardware device with transform and lighting.</summary>
        public static Caps GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            return new Caps();
        }

        public static bool CheckDeviceMultiSampleType(int adapter, DeviceType deviceType, Format surfaceFormat,
            bool windowed, MultiSampleType multiSampleType, out int result, out int qualityLevels)
        {
            result = 0;
            qualityLevels = 1;
            return true;
        }

        public static bool CheckDeviceMultiSampleType(int adapter, DeviceType deviceType, DepthFormat surfaceFormat,
            bool windowed, MultiSampleType multiSampleType, out int result, out int qualityLevels)
        {
            result = 0;
            qualityLevels = 1;
            return true;
        }
    }

    public class AdapterListCollection
    {
        private readonly AdapterInformation defaultAdapter = new AdapterInformation();

        public AdapterInformation Default
        {
            get { return defaultAdapter; }
        }
    }

    public class AdapterInformation
    {
        /// <summary>Ordinal of the adapter (the default one is 0).</summary>
        public int Adapter
        {
            get { return 0; }
        }
    }

    public struct Caps
    {
        public DeviceCaps DeviceCaps
        {
            get { return new DeviceCaps(); }
        }

        public FilterCaps TextureFilterCaps
        {
            get { return new FilterCaps(); }
        }

        public RasterCaps RasterCaps
        {
            get { return new RasterCaps(); }
        }

        public LineCaps LineCaps
        {
            get { return new LineCaps(); }
        }
    }

    public struct RasterCaps
    {
        public bool SupportsMultisampleToggle
        {
            get { return true; }
        }
    }

    public struct LineCaps
    {
        public bool SupportsAntiAlias
        {
            get { return true; }
        }
    }

    public struct DeviceCaps
    {
        public bool SupportsHardwareTransformAndLight
        {
            get { return true; }
        }
    }

    public struct FilterCaps
    {
        public bool SupportsMinifyAnisotropic
        {
            get { return true; }
        }

        public bool SupportsMagnifyAnisotropic
        {
            get { return true; }
        }
    }

    /// <summary>How the device presents: back buffer size and format, window, swap effect.</summary>
    public class PresentParameters
    {
        public DepthFormat AutoDepthStencilFormat;
        public Format BackBufferFormat;
        public bool Windowed;
        public SwapEffect SwapEffect;
        public MultiSampleType MultiSample;
        public bool EnableAutoDepthStencil;
        public PresentInterval PresentationInterval;
        public int BackBufferCount;
        public int BackBufferHeight;
        public int BackBufferWidth;
        public IntPtr DeviceWindowHandle;

        internal PresentParameters Copy()
        {
            return (PresentParameters)MemberwiseClone();
        }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public float MinZ;
        public float MaxZ;
    }

    public struct Material
    {
        public Color Diffuse { get; set; }
        public Color Ambient { get; set; }
        public Color Emissive { get; set; }
    }

    /// <summary>World, view and projection matrices (kept, so the code reads back what it set).</summary>
    public class Transforms
    {
        public Matrix World = Matrix.Identity;
        public Matrix View = Matrix.Identity;
        public Matrix Projection = Matrix.Identity;
    }

    /// <summary>Render states: each keeps its value, none changes a picture.</summary>
    public class RenderStateManager
    {
        public FillMode FillMode { get; set; } = FillMode.Solid;
        public bool Lighting { get; set; } = true;
        public bool ZBufferEnable { get; set; } = true;
        public bool AlphaBlendEnable { get; set; }
        public bool MultiSampleAntiAlias { get; set; } = true;
        public bool AntiAliasedLineEnable { get; set; }
        public bool DitherEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public Blend AlphaSourceBlend { get; set; }
        public ShadeMode ShadeMode { get; set; } = ShadeMode.Gouraud;
        public Cull CullMode { get; set; }
        public Color Ambient { get; set; }
        public bool FogEnable { get; set; }
        public FogMode FogTableMode { get; set; }
        public float FogStart { get; set; }
        public float FogEnd { get; set; } = 1f;
        public float FogDensity { get; set; } = 1f;
        public Color FogColor { get; set; }
    }

    public class SamplerStateManager
    {
        public TextureFilter MinFilter { get; set; }
        public TextureFilter MagFilter { get; set; }
    }

    public class SamplerStateManagerCollection
    {
        private readonly SamplerStateManager[] stages = new SamplerStateManager[16];

        public SamplerStateManager this[int index]
        {
            get { return stages[index] ?? (stages[index] = new SamplerStateManager()); }
        }
    }

    /// <summary>
    /// The rendering device. It owns a back buffer of the presentation size (real memory, never
    /// drawn into). Like Managed DirectX, it follows its window: when the window is resized it
    /// raises DeviceResizing and, unless cancelled, resets to the new size (DeviceLost, then
    /// DeviceReset).
    /// </summary>
    public class Device : IDisposable
    {
        private readonly Control renderWindow;
        private PresentParameters presentParameters;
        private Surface backBuffer;
        private bool disposed;

        public event EventHandler DeviceLost;
        public event EventHandler DeviceReset;
        public event CancelEventHandler DeviceResizing;

        public Transforms Transform { get; } = new Transforms();
        public RenderStateManager RenderState { get; } = new RenderStateManager();
        public SamplerStateManagerCollection SamplerState { get; } = new SamplerStateManagerCollection();

        public VertexFormats VertexFormat { get; set; }
        public Material Material { get; set; }
        public IndexBuffer Indices { get; set; }
        public Viewport Viewport { get; set; }

        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags,
            params PresentParameters[] presentationParameters)
        {
            this.renderWindow = renderWindow;
            ApplyPresentParameters(presentationParameters[0]);
            renderWindow.Resize += RenderWindow_Resize;
        }

        public bool Disposed
        {
            get { return disposed; }
        }

        public PresentParameters PresentationParameters
        {
            get { return presentParameters.Copy(); }
        }

        public Caps DeviceCaps
        {
            get { return new Caps(); }
        }

        public int NumberOfSwapChains
        {
            get { return 1; }
        }

        /// <summary>True while the device can render (it is never lost here).</summary>
        public bool CheckCooperativeLevel()
        {
            return !disposed;
        }

        /// <summary>As above, with the result code: a device is never lost here, only disposed.</summary>
        public bool CheckCooperativeLevel(out int result)
        {
            result = disposed ? (int)ResultCode.DeviceNotReset : (int)ResultCode.Success;
            return !disposed;
        }

        /// <summary>Resets the device with new presentation parameters.</summary>
        public void Reset(params PresentParameters[] presentationParameters)
        {
            DeviceLost?.Invoke(this, EventArgs.Empty);
            ApplyPresentParameters(presentationParameters[0]);
            DeviceReset?.Invoke(this, EventArgs.Empty);
        }

        public void EvictManagedResources() { }

        public void BeginScene() { }

        public void EndScene() { }

        public void Present() { }

        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil) { }

        public void SetRenderState(RenderStates state, int value)
        {
            if (state == RenderStates.CullMode)
                RenderState.CullMode = (Cull)value;
        }

        public void SetTexture(int stage, Texture texture) { }

        public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes) { }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex,
            int numVertices, int startIndex, int primCount) { }

        public void DrawUserPrimitives(PrimitiveType primitiveType, int primitiveCount, object vertexStreamZeroData) { }

        public Surface GetRenderTarget(int renderTargetIndex)
        {
            return backBuffer;
        }

        public Surface GetBackBuffer(int swapChain, int backBuffer, BackBufferType backBufferType)
        {
            return this.backBuffer;
        }

        public Surface CreateOffscreenPlainSurface(int width, int height, Format format, Pool pool)
        {
            return new Surface(width, height, format, pool);
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            renderWindow.Resize -= RenderWindow_Resize;
        }

        private void ApplyPresentParameters(PresentParameters parameters)
        {
            PresentParameters p = parameters.Copy();
            // A zero back-buffer size means "the size of the window", as in Direct3D.
            if (p.BackBufferWidth <= 0)
                p.BackBufferWidth = Math.Max(1, renderWindow.ClientSize.Width);
            if (p.BackBufferHeight <= 0)
                p.BackBufferHeight = Math.Max(1, renderWindow.ClientSize.Height);
            if (p.BackBufferFormat == Format.Unknown)
                p.BackBufferFormat = Format.X8R8G8B8;
            presentParameters = p;
            backBuffer = new Surface(p.BackBufferWidth, p.BackBufferHeight, p.BackBufferFormat, Pool.Default);
            Viewport = new Viewport { Width = p.BackBufferWidth, Height = p.BackBufferHeight, MaxZ = 1f };
        }

        private void RenderWindow_Resize(object sender, EventArgs e)
        {
            Size size = renderWindow.ClientSize;
            if (disposed || !presentParameters.Windowed || size.Width <= 0 || size.Height <= 0)
                return;
            CancelEventArgs args = new CancelEventArgs();
            DeviceResizing?.Invoke(this, args);
            if (args.Cancel)
                return;
            PresentParameters p = presentParameters.Copy();
            p.BackBufferWidth = size.Width;
            p.BackBufferHeight = size.Height;
            Reset(p);
        }
    }
}
