// Stands in for Managed DirectX 9 (plain stand-in, no rendering): the Direct3D and D3DX
// enumerations the program uses. Only the members it names; values follow Direct3D's.
using System;

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware = 1 }

    public enum ResultCode { Success = 0, DeviceLost = unchecked((int)0x88760868), DeviceNotReset = unchecked((int)0x88760869) }

    [Flags]
    public enum CreateFlags
    {
        MultiThreaded = 0x4,
        SoftwareVertexProcessing = 0x20,
        HardwareVertexProcessing = 0x40,
        DisableDriverManagement = 0x100
    }

    public enum Format { Unknown = 0, A8R8G8B8 = 21, X8R8G8B8 = 22, R32F = 114 }

    public enum DepthFormat { Unknown = 0, D24S8 = 75 }

    public enum SwapEffect { Discard = 1, Flip = 2 }

    public enum MultiSampleType { None = 0 }

    public enum PresentInterval { Default = 0, Immediate = unchecked((int)0x80000000) }

    public enum BackBufferType { Mono = 0 }

    [Flags]
    public enum Usage { None = 0, WriteOnly = 0x8, Dynamic = 0x200 }

    public enum Pool { Default = 0, Managed = 1, SystemMemory = 2, Scratch = 3 }

    [Flags]
    public enum LockFlags { None = 0, Discard = 0x2000 }

    [Flags]
    public enum VertexFormats { Position = 0x2, Transformed = 0x4, Diffuse = 0x40, Texture1 = 0x100 }

    public enum PrimitiveType { LineList = 2, LineStrip = 3, TriangleList = 4, TriangleStrip = 5, TriangleFan = 6 }

    [Flags]
    public enum ClearFlags { Target = 1, ZBuffer = 2 }

    public enum FillMode { Point = 1, WireFrame = 2, Solid = 3 }

    /// <summary>
    /// Direct3D's Cull also defines Clockwise and CounterClockwise, but this stub has only None, so
    /// no other cull mode can be named.
    /// </summary>
    public enum Cull { None = 1 }

    public enum Blend { InvSourceColor = 4, SourceAlpha = 5, InvDestinationColor = 10 }

    public enum ShadeMode { Gouraud = 2 }

    public enum FogMode { Linear = 3 }

    public enum TextureFilter { Anisotropic = 3 }

    public enum RenderStates { CullMode = 22 }

    /// <summary>D3DX image filter (RenderToSurface.EndScene).</summary>
    public enum Filter { None = 1 }

    public enum ImageFileFormat { Bmp = 0, Jpg = 1 }

    [Flags]
    public enum ShaderFlags { None = 0 }

    [Flags]
    public enum FX { None = 0 }

    [Flags]
    public enum MeshFlags { Managed = 0x220 }

    [Flags]
    public enum DrawTextFormat { Center = 0x1, WordBreak = 0x10, ExpandTabs = 0x40 }
}
