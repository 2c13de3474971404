// Stands in for Managed DirectX 9 (plain stand-in, no rendering): textures, surfaces, vertex and
// index buffers, the vertex layouts (CustomVertex) and RenderToSurface. Each resource holds real
// memory: what the code writes through LockRectangle/SetData stays there and is read back by the
// same calls (a back buffer or off-screen surface is never drawn into, so it stays blank). The
// memory is unmanaged and released only when the object is collected, so a pointer the code took
// while locking never points at freed memory, even after Dispose.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>Unmanaged, zero-filled memory of a resource, freed by the finalizer.</summary>
    internal sealed class ResourceMemory
    {
        public readonly IntPtr Pointer;
        public readonly int Size;
        private readonly long allocated;

        /// <param name="slack">Extra bytes past Size, so a write one row past the end (as in some
        /// texture loops of the program) lands in owned memory, as it would in a driver's buffer.</param>
        public unsafe ResourceMemory(int size, int slack)
        {
            Size = Math.Max(size, 0);
            allocated = Size + Math.Max(slack, 0) + 16;
            Pointer = Marshal.AllocHGlobal(new IntPtr(allocated));
            byte* p = (byte*)Pointer;
            for (long i = 0; i < allocated; i++)
                p[i] = 0;
            GC.AddMemoryPressure(allocated);
        }

        ~ResourceMemory()
        {
            Marshal.FreeHGlobal(Pointer);
            GC.RemoveMemoryPressure(allocated);
        }

        /// <summary>Copies an array of primitives or blittable structs (any rank) in at an offset.</summary>
        public unsafe void Write(Array data, int offsetInBytes)
        {
            CopyArray(data, offsetInBytes, true);
        }

        public unsafe void Read(Array data, int offsetInBytes)
        {
            CopyArray(data, offsetInBytes, false);
        }

        private unsafe void CopyArray(Array data, int offsetInBytes, bool toMemory)
        {
            if (data == null || data.Length == 0)
                return;
            long bytes = (long)data.Length * Marshal.SizeOf(data.GetType().GetElementType());
            bytes = Math.Min(bytes, Size - (long)offsetInBytes);
            if (bytes <= 0 || offsetInBytes < 0)
                return;
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                byte* array = (byte*)handle.AddrOfPinnedObject();
                byte* memory = (byte*)Pointer + offsetInBytes;
                if (toMemory)
                    Buffer.MemoryCopy(array, memory, bytes, bytes);
                else
                    Buffer.MemoryCopy(memory, array, bytes, bytes);
            }
            finally
            {
                handle.Free();
            }
        }
    }

    /// <summary>A stream over locked resource memory; InternalData points at its first byte.</summary>
    public unsafe class GraphicsStream : UnmanagedMemoryStream
    {
        private readonly IntPtr data;

        internal GraphicsStream(IntPtr data, long length)
            : base((byte*)data, length, length, FileAccess.ReadWrite)
        {
            this.data = data;
        }

        public IntPtr InternalData
        {
            get { return data; }
        }
    }

    public struct SurfaceDescription
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public Format Format { get; internal set; }
        public Pool Pool { get; internal set; }
        public Usage Usage { get; internal set; }
    }

    /// <summary>One 2-D image in memory (a surface, or one level of a texture), rows without padding.</summary>
    internal sealed class ImageMemory
    {
        public readonly SurfaceDescription Description;
        public readonly int Pitch;
        public readonly ResourceMemory Memory;
        private Array lockedArray;
        private Rectangle lockedRect;

        public ImageMemory(int width, int height, Format format, Pool pool, Usage usage)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            Description = new SurfaceDescription { Width = width, Height = height, Format = format, Pool = pool, Usage = usage };
            // Every format the program uses (A8R8G8B8, X8R8G8B8, R32F) has 4 bytes per texel.
            Pitch = width * 4;
            Memory = new ResourceMemory(Pitch * height, 2 * Pitch);
        }

        public GraphicsStream Lock()
        {
            return new GraphicsStream(Memory.Pointer, Memory.Size);
        }

        /// <summary>Copies the locked rectangle out into a new array of the given ranks; Unlock
        /// copies the array back, so what the code writes into it lands in the image.</summary>
        public Array Lock(Type typeLock, Rectangle rect, int[] ranks)
        {
            lockedArray = Array.CreateInstance(typeLock, ranks);
            lockedRect = rect;
            CopyRect(false);
            return lockedArray;
        }

        public void Unlock()
        {
            if (lockedArray != null)
                CopyRect(true);
            lockedArray = null;
        }

        /// <summary>The array's elements fill the rectangle row by row.</summary>
        private unsafe void CopyRect(bool toMemory)
        {
            Rectangle r = Rectangle.Intersect(lockedRect, new Rectangle(0, 0, Description.Width, Description.Height));
            if (r.Width <= 0 || r.Height <= 0)
                return;
            int elementSize = Marshal.SizeOf(lockedArray.GetType().GetElementType());
            long arrayBytes = (long)lockedArray.Length * elementSize;
            int rowBytes = r.Width * 4;
            GCHandle handle = GCHandle.Alloc(lockedArray, GCHandleType.Pinned);
            try
            {
                byte* array = (byte*)handle.AddrOfPinnedObject();
                for (int row = 0; row < r.Height; row++)
                {
                    long arrayOffset = (long)row * rowBytes;
                    long count = Math.Min(rowBytes, arrayBytes - arrayOffset);
                    if (count <= 0)
                        break;
                    byte* image = (byte*)Memory.Pointer + (r.Y + row) * Pitch + r.X * 4;
                    if (toMemory)
                        Buffer.MemoryCopy(array + arrayOffset, image, count, count);
                    else
                        Buffer.MemoryCopy(image, array + arrayOffset, count, count);
                }
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>The image as a picture (32-bit pixels, alpha ignored).</summary>
        public unsafe Bitmap ToBitmap()
        {
            Bitmap bitmap = new Bitmap(Description.Width, Description.Height, PixelFormat.Format32bppRgb);
            BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, Description.Width, Description.Height),
                ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            for (int row = 0; row < Description.Height; row++)
                Buffer.MemoryCopy((byte*)Memory.Pointer + row * Pitch, (byte*)bits.Scan0 + row * bits.Stride, bits.Stride, Pitch);
            bitmap.UnlockBits(bits);
            return bitmap;
        }

        public unsafe void FromBitmap(Bitmap bitmap)
        {
            BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int row = 0; row < bitmap.Height; row++)
                Buffer.MemoryCopy((byte*)bits.Scan0 + row * bits.Stride, (byte*)Memory.Pointer + row * Pitch, Pitch, Pitch);
            bitmap.UnlockBits(bits);
        }
    }

    /// <summary>A 2-D texture; level 0 is width x height, each further level half the size.</summary>
    public class Texture : IDisposable
    {
        private readonly ImageMemory[] levels;
        private readonly Format format;
        private readonly Pool pool;
        private readonly Usage usage;
        private readonly int width;
        private readonly int height;

        public Texture(Device device, int width, int height, int numLevels, Usage usage, Format format, Pool pool)
        {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
            this.usage = usage;
            this.format = format;
            this.pool = pool;
            if (numLevels <= 0)
            {
                // 0 asks for the whole chain down to 1x1.
                numLevels = 1;
                for (int size = Math.Max(this.width, this.height); size > 1; size /= 2)
                    numLevels++;
            }
            levels = new ImageMemory[numLevels];
        }

        /// <summary>A one-level A8R8G8B8 texture holding the picture.</summary>
        public Texture(Device device, Bitmap image, Usage usage, Pool pool)
            : this(device, image.Width, image.Height, 1, usage, Format.A8R8G8B8, pool)
        {
            Level(0).FromBitmap(image);
        }

        public bool Disposed { get; private set; }

        public SurfaceDescription GetLevelDescription(int level)
        {
            return Level(level).Description;
        }

        public GraphicsStream LockRectangle(int level, LockFlags flags)
        {
            return Level(level).Lock();
        }

        public GraphicsStream LockRectangle(int level, LockFlags flags, out int pitch)
        {
            pitch = Level(level).Pitch;
            return Level(level).Lock();
        }

        public Array LockRectangle(Type typeLock, int level, LockFlags flags, params int[] ranks)
        {
            ImageMemory image = Level(level);
            return image.Lock(typeLock, new Rectangle(0, 0, image.Description.Width, image.Description.Height), ranks);
        }

        public Array LockRectangle(Type typeLock, int level, Rectangle rect, LockFlags flags, params int[] ranks)
        {
            return Level(level).Lock(typeLock, rect, ranks);
        }

        public void UnlockRectangle(int level)
        {
            Level(level).Unlock();
        }

        public void Dispose()
        {
            Disposed = true;
        }

        private ImageMemory Level(int level)
        {
            if (level < 0 || level >= levels.Length)
                throw new ArgumentOutOfRangeException(nameof(level));
            lock (levels)
            {
                if (levels[level] == null)
                    levels[level] = new ImageMemory(width >> level, height >> level, format, pool, usage);
                return levels[level];
            }
        }
    }

    /// <summary>A surface (back buffer or off-screen plain surface).</summary>
    public class Surface : IDisposable
    {
        internal readonly ImageMemory Image;

        internal Surface(int width, int height, Format format, Pool pool)
        {
            Image = new ImageMemory(width, height, format, pool, Usage.None);
        }

        public void Dispose() { }
    }

    public struct VertexBufferDescription
    {
        public int Size { get; internal set; }
    }

    public class VertexBuffer : IDisposable
    {
        private readonly ResourceMemory memory;

        public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool)
        {
            memory = new ResourceMemory(Marshal.SizeOf(typeVertexType) * Math.Max(numVerts, 0), 0);
        }

        public bool Disposed { get; private set; }

        /// <summary>Size in bytes.</summary>
        public VertexBufferDescription Description
        {
            get { return new VertexBufferDescription { Size = memory.Size }; }
        }

        public void SetData(object data, int lockAtOffset, LockFlags flags)
        {
            memory.Write((Array)data, lockAtOffset);
        }

        public void Dispose()
        {
            Disposed = true;
        }
    }

    public class IndexBuffer : IDisposable
    {
        private readonly ResourceMemory memory;

        public IndexBuffer(Type typeIndexType, int numberIndices, Device device, Usage usage, Pool pool)
        {
            memory = new ResourceMemory(Marshal.SizeOf(typeIndexType) * Math.Max(numberIndices, 0), 0);
        }

        public void SetData(object data, int lockAtOffset, LockFlags flags)
        {
            memory.Write((Array)data, lockAtOffset);
        }

        public void Dispose() { }
    }

    /// <summary>Renders a scene into a surface; nothing is drawn, so the surface keeps its contents.</summary>
    public class RenderToSurface
    {
        public RenderToSurface(Device device, int width, int height, Format format, bool depthStencil, DepthFormat depthStencilFormat) { }

        public void BeginScene(Surface renderSurface) { }

        public void EndScene(Filter mipFilter) { }
    }

    /// <summary>The fixed vertex layouts.</summary>
    public sealed class CustomVertex
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct PositionColored
        {
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Diffuse;
            public float X;
            public float Y;
            public float Z;
            public int Color;

            public PositionColored(float xvalue, float yvalue, float zvalue, int c)
            {
                X = xvalue;
                Y = yvalue;
                Z = zvalue;
                Color = c;
            }

            public Vector3 Position
            {
                get { return new Vector3(X, Y, Z); }
                set { X = value.X; Y = value.Y; Z = value.Z; }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PositionColoredTextured
        {
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Diffuse | VertexFormats.Texture1;
            public float X;
            public float Y;
            public float Z;
            public int Color;
            public float Tu;
            public float Tv;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TransformedColored
        {
            public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse;
            public float X;
            public float Y;
            public float Z;
            public float Rhw;
            public int Color;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TransformedTextured
        {
            public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Texture1;
            public float X;
            public float Y;
            public float Z;
            public float Rhw;
            public float Tu;
            public float Tv;
        }
    }
}
