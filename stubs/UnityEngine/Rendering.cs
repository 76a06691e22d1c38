// Stands in for the Unity engine: rendering holders (renderers, materials, shaders, textures, sprites, meshes, lights, fonts); nothing is drawn.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerCenter = 7, LowerRight }
    public enum FontStyle { Normal, Bold, BoldAndItalic = 3 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Clamp = 1 }
    public enum TextureFormat { RGB24 = 3, RGBA32, ARGB32 }
    public enum RenderTextureFormat { Default = 7 }
    public enum RenderTextureReadWrite { Default, Linear }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _materials = new Material[0];

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        /// <summary>This renderer's own copy of a material, made the first time it is asked for.</summary>
        private Material Own(int i)
        {
            var m = _materials[i];
            if (m != null && m._owner != this) _materials[i] = m = new Material(m) { name = m.name + " (Instance)", _owner = this };
            return m;
        }

        /// <summary>As the engine does, reading gives this renderer's own copies.</summary>
        public Material[] materials
        {
            get { for (int i = 0; i < _materials.Length; i++) Own(i); return _materials.ToArray(); }
            set { _materials = value == null ? new Material[0] : value.ToArray(); }
        }

        /// <summary>As the engine does, reading gives this renderer's own copy of the first material.</summary>
        public Material material
        {
            get { return _materials.Length == 0 ? null : Own(0); }
            set { sharedMaterial = value; }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length == 0 ? null : _materials[0]; }
            set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
        }

        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool useLightProbes { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
    }

    /// <summary>Keeps the properties set on it by name.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        internal Renderer _owner;

        private Material() { }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source._properties) _properties[p.Key] = p.Value;
        }

        public Shader shader { get; set; }

        private T Get<T>(string name)
        {
            object v;
            return _properties.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        public void SetColor(string name, Color value) { _properties[name] = value; }
        public void SetFloat(string name, float value) { _properties[name] = value; }
        public void SetTexture(string name, Texture value) { _properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public Vector2 mainTextureOffset
        {
            get { return Get<Vector2>("_MainTex_ST_Offset"); }
            set { _properties["_MainTex_ST_Offset"] = value; }
        }
    }

    /// <summary>
    /// Shader.Find gives a new holder for any name here, while Unity gives null for a name with no
    /// matching shader.
    /// </summary>
    public class Shader : Object
    {
        private Shader() { }

        /// <summary>No shaders are built; any name gives a holder of that name.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>
    /// Keeps its pixels. A loaded PNG of 8-bit channels, not interlaced, gives its pixels; other
    /// PNGs and JPEGs give the size only (their pixels are clear); encoding gives the loaded bytes
    /// back while no pixel has been set, else a PNG of the pixels.
    /// </summary>
    public class Texture2D : Texture
    {
        private Color[] _pixels;
        private byte[] _encoded;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

        /// <summary>
        /// mipmap and linear are ignored here. In Unity they choose whether a mip chain is made and
        /// whether the texture is sampled as linear or sRGB color.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            Resize(width, height);
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        private void Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color[w * h];
        }

        internal static Texture2D FromImage(byte[] bytes)
        {
            var t = new Texture2D(2, 2);
            t.LoadImage(bytes);
            return t;
        }

        /// <summary>Takes the size from PNG or JPEG bytes; false when they are neither.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageCodec.TryReadSize(data, out w, out h)) return false;
            // Only width, height and pixels follow the image here; format keeps its constructor
            // value, while Unity's LoadImage also changes the format to suit the image.
            Resize(w, h);
            ImageCodec.ReadPng(data, _pixels);
            _encoded = data;
            return true;
        }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            else
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            return y * width + x;
        }

        public Color GetPixel(int x, int y) { return _pixels.Length == 0 ? Color.clear : _pixels[Index(x, y)]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            _pixels[y * width + x] = color;
            _encoded = null;
        }

        /// <summary>Blends the four pixels around the point given in 0..1 texture coordinates.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy);
            float tx = fx - x, ty = fy - y;
            var bottom = Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx);
            var top = Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        /// <summary>Row by row from the bottom left.</summary>
        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        /// <summary>Reads the active render texture's pixels (what was blitted to it); the screen's are clear.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var active = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, active == null ? Color.clear : active.GetPixel((int)source.x + i, (int)source.y + j));
        }

        /// <summary>
        /// Empty here because nothing is drawn; SetPixel already writes straight into the pixels
        /// that GetPixel and the encoders read. In Unity, Apply uploads changed pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }

        public byte[] EncodeToPNG()
        {
            return _encoded != null && _encoded.Length > 0 && _encoded[0] == 0x89 ? _encoded : ImageCodec.Png(width, height, _pixels);
        }

        /// <summary>There is no JPEG encoder: the loaded JPEG bytes, else a PNG of the pixels.</summary>
        public byte[] EncodeToJPG() { return _encoded ?? EncodeToPNG(); }
    }

    /// <summary>Reads image sizes from PNG and JPEG headers and writes plain RGBA PNGs.</summary>
    internal static class ImageCodec
    {
        internal static bool TryReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) return false;
                byte marker = d[i + 1];
                int length = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (d[i + 5] << 8) | d[i + 6];
                    width = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }

        /// <summary>
        /// Fills the pixels (bottom row first) from a PNG of 8-bit grey, grey and alpha, RGB or RGBA
        /// channels, not interlaced; leaves them as they are for any other image.
        /// </summary>
        internal static void ReadPng(byte[] d, Color[] pixels)
        {
            int width, height;
            if (!TryReadSize(d, out width, out height) || d[0] != 0x89 || d[24] != 8 || d[28] != 0) return;
            int channels = d[25] == 0 ? 1 : d[25] == 2 ? 3 : d[25] == 4 ? 2 : d[25] == 6 ? 4 : 0;
            if (channels == 0) return;
            var packed = new MemoryStream();
            for (int i = 8; i + 8 <= d.Length;)
            {
                int length = (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
                if (System.Text.Encoding.ASCII.GetString(d, i + 4, 4) == "IDAT") packed.Write(d, i + 8, length);
                i += 12 + length;
            }
            packed.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] data = raw.ToArray();
            int stride = width * channels;
            var previous = new byte[stride];
            for (int y = 0; y < height; y++)
            {
                var row = new byte[stride];
                int filter = data[y * (stride + 1)];
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= channels ? row[x - channels] : 0, b = previous[x], c = x >= channels ? previous[x - channels] : 0;
                    int p = a + b - c, pa = System.Math.Abs(p - a), pb = System.Math.Abs(p - b), pc = System.Math.Abs(p - c);
                    int predictor = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                    row[x] = (byte)(data[y * (stride + 1) + 1 + x] + predictor);
                }
                for (int x = 0; x < width; x++)
                {
                    int at = x * channels;
                    byte grey = row[at], alpha = channels == 2 ? row[at + 1] : channels == 4 ? row[at + 3] : (byte)255;
                    pixels[(height - 1 - y) * width + x] = channels < 3 ? new Color32(grey, grey, grey, alpha) : new Color32(row[at], row[at + 1], row[at + 2], alpha);
                }
                previous = row;
            }
        }

        /// <summary>An 8-bit RGBA PNG; rows go top down, so the texture's bottom row comes last.</summary>
        internal static byte[] Png(int width, int height, Color[] pixels)
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4];
            BigEndian(b, 0, data.Length);
            s.Write(b, 0, 4);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            BigEndian(b, 0, (int)Crc32.Of(body));
            s.Write(b, 0, 4);
        }
    }

    internal static class Crc32
    {
        internal static uint Of(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return ~crc;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        /// <summary>The render texture that ReadPixels reads from.</summary>
        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        /// <summary>
        /// Allocates nothing and always gives true, while Unity creates the GPU texture here.
        /// </summary>
        public bool Create() { return true; }

        /// <summary>
        /// Makes a new render texture on every call, while Unity reuses textures from a pool of
        /// temporaries.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        /// <summary>
        /// Empty here because there is no pool, while Unity returns the texture to its pool of
        /// temporaries.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }

        /// <summary>The texture Graphics.Blit drew here, read back scaled to this size; clear while there is none.</summary>
        internal Texture2D Pixels { get; set; }

        internal Color GetPixel(int x, int y)
        {
            return Pixels == null || width == 0 || height == 0 ? Color.clear : Pixels.GetPixel(x * Pixels.width / width, y * Pixels.height / height);
        }
    }

    /// <summary>A part of a texture; only made, never drawn.</summary>
    public class Sprite : Object
    {
        private Sprite() { }

        /// <summary>
        /// Ignores texture, rect and pivot; the sprite keeps none of them, while Unity's sprite
        /// gives them back through its texture, rect and pivot properties.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public class Mesh : Object
    {
        private int[][] _subMeshes = { new int[0] };

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector2[] uv3 { get; set; } = new Vector2[0];
        public Vector2[] uv4 { get; set; } = new Vector2[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];

        /// <summary>The triangles of every submesh; setting them makes one submesh.</summary>
        public int[] triangles
        {
            get { return _subMeshes.SelectMany(t => t).ToArray(); }
            set { _subMeshes = new[] { value ?? new int[0] }; }
        }

        public int subMeshCount
        {
            get { return _subMeshes.Length; }
            set { System.Array.Resize(ref _subMeshes, value); for (int i = 0; i < value; i++) if (_subMeshes[i] == null) _subMeshes[i] = new int[0]; }
        }

        public int[] GetTriangles(int submesh) { return (int[])_subMeshes[submesh].Clone(); }

        /// <summary>Nothing here reads a mesh's bounds, so there is nothing to recalculate.</summary>
        public void RecalculateBounds() { }

        /// <summary>Each vertex gets the normalized sum of the normals of the triangles it belongs to.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            var t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                var face = Vector3.Cross(vertices[t[i + 1]] - vertices[t[i]], vertices[t[i + 2]] - vertices[t[i]]);
                n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }

        /// <summary>
        /// Empty here, while Unity reorders the mesh's vertices and triangles for rendering without
        /// changing its shape.
        /// </summary>
        public void Optimize() { }

        /// <summary>Appends the meshes (their vertices moved by their matrices), as one submesh or one each.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            // Only vertices, normals, uv, uv2 and triangles are combined here; tangents, uv3 and
            // uv4 keep their earlier values, while Unity combines those channels as well.
            var verts = new List<Vector3>();
            var norms = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>(), uvs2 = new List<Vector2>();
            var subs = new List<int[]>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                int offset = verts.Count;
                var m = c.transform;
                var origin = m.MultiplyPoint3x4(Vector3.zero);
                verts.AddRange(c.mesh.vertices.Select(v => useMatrices ? m.MultiplyPoint3x4(v) : v));
                norms.AddRange(c.mesh.normals.Select(v => useMatrices ? (m.MultiplyPoint3x4(v) - origin).normalized : v));
                uvs.AddRange(c.mesh.uv);
                uvs2.AddRange(c.mesh.uv2);
                subs.Add(c.mesh.GetTriangles(c.subMeshIndex).Select(i => i + offset).ToArray());
            }
            vertices = verts.ToArray();
            normals = norms.Count == verts.Count ? norms.ToArray() : new Vector3[0];
            uv = uvs.Count == verts.Count ? uvs.ToArray() : new Vector2[0];
            uv2 = uvs2.Count == verts.Count ? uvs2.ToArray() : new Vector2[0];
            _subMeshes = mergeSubMeshes ? new[] { subs.SelectMany(s => s).ToArray() } : subs.ToArray();
        }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// mesh and sharedMesh are one and the same object here. In Unity, reading mesh gives the
        /// filter its own copy of a shared mesh.
        /// </summary>
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
    }

    public class Light : Behaviour { }

    public class Font : Object
    {
        public string[] fontNames { get; set; } = new string[0];
    }

    public class Terrain : Behaviour { }

    /// <summary>Editor drawing aids; nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Graphics
    {
        /// <summary>Copies a texture's pixels into the render texture; other sources draw nothing.</summary>
        public static void Blit(Texture source, RenderTexture dest) { dest.Pixels = source as Texture2D; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
