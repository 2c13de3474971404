// Stands in for Managed DirectX 9 (plain stand-in, no rendering): the D3DX helper types (Effect,
// Mesh, Font, Sprite, TextureLoader, SurfaceLoader, Geometry). Loading a shader (.fx), mesh (.x) or
// texture file that is absent behaves as D3DX does: it throws InvalidDataException (a
// Direct3DXException), which the program's own catch blocks handle. A shader or mesh file that is
// there gives an effect or mesh that draws nothing. Fonts draw nothing; SurfaceLoader writes a
// surface's memory as a picture; Geometry.IntersectTri is the real ray/triangle test.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>Names a technique or parameter of an effect.</summary>
    public class EffectHandle
    {
        private readonly string name;

        private EffectHandle(string name)
        {
            this.name = name;
        }

        public static EffectHandle FromString(string name)
        {
            return new EffectHandle(name);
        }

        public static implicit operator EffectHandle(string name)
        {
            return new EffectHandle(name);
        }
    }

    /// <summary>A compiled .fx shader effect.</summary>
    public class Effect : IDisposable
    {
        private Effect() { }

        /// <summary>Loads an effect file (throws as D3DX does when the file is absent).</summary>
        public static Effect FromFile(Device device, string sourceDataFile, object preprocessorDefines,
            object includeFile, ShaderFlags flags, object pool)
        {
            D3DX.CheckFile(sourceDataFile);
            return new Effect();
        }

        public EffectHandle Technique { get; set; }

        public void SetValue(EffectHandle parameter, int value) { }

        public void SetValue(EffectHandle parameter, float value) { }

        public void SetValue(EffectHandle parameter, Vector4 value) { }

        public void SetValue(EffectHandle parameter, Texture value) { }

        /// <summary>Starts the technique and returns its number of passes.</summary>
        public int Begin(FX flags)
        {
            return 1;
        }

        public void BeginPass(int pass) { }

        public void EndPass() { }

        public void End() { }

        public void Dispose() { }
    }

    /// <summary>Material and texture file name of one mesh subset, as read from an .x file.</summary>
    public struct ExtendedMaterial
    {
        public Material Material3D { get; set; }
        public string TextureFilename { get; set; }
    }

    /// <summary>A mesh; the built-in shapes are made, drawing does nothing.</summary>
    public class Mesh : IDisposable
    {
        private Mesh() { }

        public static Mesh Box(Device device, float width, float height, float depth)
        {
            return new Mesh();
        }

        public static Mesh Cylinder(Device device, float radius1, float radius2, float length, int slices, int stacks)
        {
            return new Mesh();
        }

        /// <summary>Loads an .x file (throws as D3DX does when the file is absent); the mesh has no
        /// materials and draws nothing.</summary>
        public static Mesh FromFile(string filename, MeshFlags options, Device device, out ExtendedMaterial[] materials)
        {
            D3DX.CheckFile(filename);
            materials = new ExtendedMaterial[0];
            return new Mesh();
        }

        public void ComputeNormals() { }

        public void DrawSubset(int attributeID) { }

        public void Dispose() { }
    }

    public static class TextureLoader
    {
        /// <summary>Loads a picture file into a texture (throws as D3DX does when it can't be read).</summary>
        public static Texture FromFile(Device device, string srcFile)
        {
            D3DX.CheckFile(srcFile);
            using (Bitmap image = new Bitmap(D3DX.LocalPath(srcFile)))
                return new Texture(device, image, Usage.None, Pool.Managed);
        }
    }

    public static class SurfaceLoader
    {
        /// <summary>Writes the surface's pixels to a picture file (a back buffer is never drawn
        /// into here, so it gives a blank picture of its size).</summary>
        public static void Save(string destFile, ImageFileFormat destFormat, Surface srcSurface)
        {
            using (Bitmap picture = srcSurface.Image.ToBitmap())
                picture.Save(destFile, destFormat == ImageFileFormat.Jpg ? ImageFormat.Jpeg : ImageFormat.Bmp);
        }
    }

    /// <summary>Where a ray hit a triangle: distance along the ray and barycentric U, V.</summary>
    public struct IntersectInformation
    {
        public float Dist { get; set; }
        public float U { get; set; }
        public float V { get; set; }
    }

    public static class Geometry
    {
        /// <summary>Ray/triangle intersection (Möller–Trumbore), both faces; the hit point is
        /// p0 + U (p1 - p0) + V (p2 - p0) = rayPos + Dist * rayDir.</summary>
        public static bool IntersectTri(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 rayPos, Vector3 rayDir,
            out IntersectInformation intersection)
        {
            intersection = new IntersectInformation();
            Vector3 edge1 = p1 - p0;
            Vector3 edge2 = p2 - p0;
            Vector3 pvec = Vector3.Cross(rayDir, edge2);
            float det = Vector3.Dot(edge1, pvec);
            if (Math.Abs(det) < 1e-10f)
                return false;
            float inverse = 1f / det;
            Vector3 tvec = rayPos - p0;
            float u = Vector3.Dot(tvec, pvec) * inverse;
            if (u < 0f || u > 1f)
                return false;
            Vector3 qvec = Vector3.Cross(tvec, edge1);
            float v = Vector3.Dot(rayDir, qvec) * inverse;
            if (v < 0f || u + v > 1f)
                return false;
            float dist = Vector3.Dot(edge2, qvec) * inverse;
            if (dist < 0f)
                return false;
            intersection = new IntersectInformation { Dist = dist, U = u, V = v };
            return true;
        }
    }

    /// <summary>Batches 2-D drawing; the program only passes null.</summary>
    public class Sprite { }

    public struct FontDescription
    {
        public int Height { get; set; }
    }

    /// <summary>A D3DX font made from a GDI font; drawing text does nothing.</summary>
    public class Font : IDisposable
    {
        private readonly int height;

        public Font(Device device, System.Drawing.Font font)
        {
            height = font.Height;
        }

        public bool Disposed { get; private set; }

        public FontDescription Description
        {
            get { return new FontDescription { Height = height }; }
        }

        /// <summary>Returns the height of the text drawn, as D3DX does.</summary>
        public int DrawText(Sprite sprite, string text, int x, int y, Color color)
        {
            return TextHeight(text);
        }

        public int DrawText(Sprite sprite, string text, Point pos, Color color)
        {
            return TextHeight(text);
        }

        public int DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
        {
            return TextHeight(text);
        }

        public void Dispose()
        {
            Disposed = true;
        }

        private int TextHeight(string text)
        {
            return string.IsNullOrEmpty(text) ? 0 : height * text.Split('\n').Length;
        }
    }

    internal static class D3DX
    {
        /// <summary>The program's Windows path (such as .\Shaders\DemoShader.fx) on this machine.</summary>
        public static string LocalPath(string file)
        {
            return file.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>Throws D3DXERR_INVALIDDATA, D3DX's answer for a file that isn't there.</summary>
        public static void CheckFile(string file)
        {
            if (!File.Exists(LocalPath(file)))
                throw new InvalidDataException("D3DXERR_INVALIDDATA: file not found: " + file);
        }
    }
}
