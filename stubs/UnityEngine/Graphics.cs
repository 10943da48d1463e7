// Stand-in for the Unity engine (UnityEngine): textures, materials, shaders, meshes and drawing.
// Nothing is drawn; the objects hold what is set on them. Only what the game's code calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public enum TextureFormat
    {
        ARGB32 = 5,
        DXT1 = 10,
        DXT5 = 12
    }

    public enum MeshTopology
    {
        Triangles = 0
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>Pixels are kept as colours, rows from the bottom up as in the engine.</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels;

        /// <summary>
        /// The mipmap argument is never read, so no mip chain is built, unlike Unity, which builds
        /// one when it is true. Every pixel starts as the default Color, all four channels zero.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            filterMode = FilterMode.Bilinear;
            pixels = new Color[width * height];
        }

        public TextureFormat format { get; private set; }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("SetPixels: the array has to hold width * height colours.");
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>Would upload the pixels to the graphics card; there is none.</summary>
        public void Apply() { }

        /// <summary>Marks the texture as compressed (DXT1 without alpha, DXT5 with); the pixels stay exact.</summary>
        public void Compress(bool highQuality)
        {
            // highQuality is never read, and the kept pixels are left as they were. In Unity, DXT
            // compression is lossy, so GetPixels afterwards returns the altered colours.
            bool hasAlpha = false;
            foreach (Color c in pixels)
                if (c.a < 1f)
                {
                    hasAlpha = true;
                    break;
                }
            format = hasAlpha ? TextureFormat.DXT5 : TextureFormat.DXT1;
        }

        /// <summary>Decodes PNG bytes; null when they are not a PNG this can read.</summary>
        internal static Texture2D FromPng(byte[] data)
        {
            int width, height;
            Color[] decoded = Png.Decode(data, out width, out height);
            if (decoded == null)
                return null;
            Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, true);
            texture.pixels = decoded;
            return texture;
        }
    }

    /// <summary>PNG reader: all colour types and bit depths, the five filters, Adam7 interlacing.</summary>
    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static Color[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 8)
                return null;
            for (int i = 0; i < 8; i++)
                if (data[i] != Signature[i])
                    return null;
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, transparency = null;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
                string kind = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (length < 0 || start + length > data.Length)
                    return null;
                switch (kind)
                {
                    case "IHDR":
                        width = ReadInt(data, start);
                        height = ReadInt(data, start + 4);
                        bitDepth = data[start + 8];
                        colorType = data[start + 9];
                        interlace = data[start + 12];
                        break;
                    case "PLTE":
                        palette = new byte[length];
                        Array.Copy(data, start, palette, 0, length);
                        break;
                    case "tRNS":
                        transparency = new byte[length];
                        Array.Copy(data, start, transparency, 0, length);
                        break;
                    case "IDAT":
                        idat.Write(data, start, length);
                        break;
                }
                if (kind == "IEND")
                    break;
                pos = start + length + 4;
            }
            if (width <= 0 || height <= 0 || idat.Length < 2)
                return null;

            byte[] raw;
            using (MemoryStream compressed = new MemoryStream(idat.ToArray(), 2, (int)idat.Length - 2))
            using (DeflateStream inflater = new DeflateStream(compressed, CompressionMode.Decompress))
            using (MemoryStream inflated = new MemoryStream())
            {
                inflater.CopyTo(inflated);
                raw = inflated.ToArray();
            }

            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return null;
            }
            int bitsPerPixel = channels * bitDepth;
            int bytesPerPixel = Math.Max(1, bitsPerPixel / 8);
            Color[] result = new Color[width * height];
            int offset = 0;

            int[] xStart = interlace == 1 ? new[] { 0, 4, 0, 2, 0, 1, 0 } : new[] { 0 };
            int[] yStart = interlace == 1 ? new[] { 0, 0, 4, 0, 2, 0, 1 } : new[] { 0 };
            int[] xStep = interlace == 1 ? new[] { 8, 8, 4, 4, 2, 2, 1 } : new[] { 1 };
            int[] yStep = interlace == 1 ? new[] { 8, 8, 8, 4, 4, 2, 2 } : new[] { 1 };
            for (int pass = 0; pass < xStart.Length; pass++)
            {
                int passWidth = (width - xStart[pass] + xStep[pass] - 1) / xStep[pass];
                int passHeight = (height - yStart[pass] + yStep[pass] - 1) / yStep[pass];
                if (passWidth <= 0 || passHeight <= 0)
                    continue;
                int stride = (passWidth * bitsPerPixel + 7) / 8;
                byte[] previous = new byte[stride];
                byte[] line = new byte[stride];
                for (int row = 0; row < passHeight; row++)
                {
                    if (offset + 1 + stride > raw.Length)
                        return null;
                    int filter = raw[offset];
                    Array.Copy(raw, offset + 1, line, 0, stride);
                    offset += 1 + stride;
                    Unfilter(filter, line, previous, bytesPerPixel);
                    for (int col = 0; col < passWidth; col++)
                    {
                        int x = xStart[pass] + col * xStep[pass];
                        int y = yStart[pass] + row * yStep[pass];
                        result[(height - 1 - y) * width + x] = ReadPixel(line, col, colorType, bitDepth, channels, palette, transparency);
                    }
                    byte[] swap = previous;
                    previous = line;
                    line = swap;
                }
            }
            return result;
        }

        private static int ReadInt(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }

        private static void Unfilter(int filter, byte[] line, byte[] previous, int bpp)
        {
            for (int i = 0; i < line.Length; i++)
            {
                int left = i >= bpp ? line[i - bpp] : 0;
                int up = previous[i];
                int upLeft = i >= bpp ? previous[i - bpp] : 0;
                int add;
                switch (filter)
                {
                    case 1: add = left; break;
                    case 2: add = up; break;
                    case 3: add = (left + up) / 2; break;
                    case 4:
                        int p = left + up - upLeft;
                        int pa = Math.Abs(p - left), pb = Math.Abs(p - up), pc = Math.Abs(p - upLeft);
                        add = pa <= pb && pa <= pc ? left : (pb <= pc ? up : upLeft);
                        break;
                    default: add = 0; break;
                }
                line[i] = (byte)(line[i] + add);
            }
        }

        /// <summary>Sample number index of the line, scaled to 0..max.</summary>
        private static int Sample(byte[] line, int index, int bitDepth)
        {
            switch (bitDepth)
            {
                case 16: return (line[index * 2] << 8) | line[index * 2 + 1];
                case 8: return line[index];
                default:
                    int bit = index * bitDepth;
                    return (line[bit / 8] >> (8 - bitDepth - bit % 8)) & ((1 << bitDepth) - 1);
            }
        }

        private static Color ReadPixel(byte[] line, int col, int colorType, int bitDepth, int channels, byte[] palette, byte[] transparency)
        {
            float max = (1 << bitDepth) - 1;
            int first = col * channels;
            switch (colorType)
            {
                case 3:
                {
                    int index = Sample(line, first, bitDepth);
                    if (palette == null || index * 3 + 2 >= palette.Length)
                        return new Color(0f, 0f, 0f, 1f);
                    float alpha = transparency != null && index < transparency.Length ? transparency[index] / 255f : 1f;
                    return new Color(palette[index * 3] / 255f, palette[index * 3 + 1] / 255f, palette[index * 3 + 2] / 255f, alpha);
                }
                case 0:
                {
                    int gray = Sample(line, first, bitDepth);
                    bool clear = transparency != null && transparency.Length >= 2 && gray == ((transparency[0] << 8) | transparency[1]);
                    return new Color(gray / max, gray / max, gray / max, clear ? 0f : 1f);
                }
                case 4:
                {
                    float gray = Sample(line, first, bitDepth) / max;
                    return new Color(gray, gray, gray, Sample(line, first + 1, bitDepth) / max);
                }
                case 2:
                {
                    int r = Sample(line, first, bitDepth), g = Sample(line, first + 1, bitDepth), b = Sample(line, first + 2, bitDepth);
                    bool clear = transparency != null && transparency.Length >= 6
                        && r == ((transparency[0] << 8) | transparency[1])
                        && g == ((transparency[2] << 8) | transparency[3])
                        && b == ((transparency[4] << 8) | transparency[5]);
                    return new Color(r / max, g / max, b / max, clear ? 0f : 1f);
                }
                default:
                    return new Color(Sample(line, first, bitDepth) / max, Sample(line, first + 1, bitDepth) / max,
                        Sample(line, first + 2, bitDepth) / max, Sample(line, first + 3, bitDepth) / max);
            }
        }
    }

    /// <summary>A shader by name; the stand-in has no shader code.</summary>
    public class Shader : Object
    {
        /// <summary>
        /// Never returns null: any name, even one with no shader behind it, gives a new Shader.
        /// Unity returns null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            color = Color.white;
            mainTextureScale = new Vector2(1f, 1f);
        }

        public Shader shader { get; set; }
        public Color color { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

        /// <summary>Would make this material current for DrawMeshNow; nothing is drawn.</summary>
        public bool SetPass(int pass) { return true; }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Clear() { values.Clear(); }
        public void AddColor(string name, Color value) { values[name] = value; }
        public void AddFloat(string name, float value) { values[name] = value; }
    }

    public sealed class Mesh : Object
    {
        private int[] indices = new int[0];

        /// <summary>
        /// vertices, uv and colors hand out and keep the very array they were given, so changing
        /// that array later changes the mesh. Unity copies on both get and set, as the triangles
        /// property here does.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        /// <summary>
        /// Nothing is checked here, neither that the count is a multiple of three nor that each
        /// index is below the vertex count. Unity reports an error for such indices and does not
        /// set them.
        /// </summary>
        public int[] triangles { get { return (int[])indices.Clone(); } set { indices = value == null ? new int[0] : (int[])value.Clone(); } }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            indices = new int[0];
        }

        /// <summary>Only a hint to the graphics driver.</summary>
        public void MarkDynamic() { }

        /// <summary>Would reorder the data for the graphics card; the stand-in keeps it as set.</summary>
        public void Optimize() { }

        /// <summary>Bounds are not kept: nothing is culled because nothing is drawn.</summary>
        public void RecalculateBounds() { }

        /// <summary>
        /// topology and submesh are ignored, so every call replaces the one triangle list. In
        /// Unity, each submesh keeps its own indices.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
    }
}
