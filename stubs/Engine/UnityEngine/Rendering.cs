// Stand-in of the game engine (UnityEngine): rendering, plain (nothing is drawn): renderers, materials, textures, cameras, lights.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rendering types that keep their settings but draw nothing. A renderer hands out its own
    /// material copies the first time materials is read, and a material keeps its properties in a
    /// table keyed by name. Texture2D reads only the size of a PNG, and Camera projects points with
    /// a pinhole model built from its transform, field of view and aspect.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material[] mats;
        public Material sharedMaterial { get => mats != null && mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
        // Each renderer's own copies, as the engine makes on first use.
        bool own;
        public Material[] materials
        {
            get
            {
                if (!own) { own = true; mats = System.Array.ConvertAll(mats ?? new[] { new Material((Shader)null) }, m => m != null ? new Material(m) : null); }
                return (Material[])mats.Clone();
            }
            set { mats = value; own = true; }
        }
        public Material material { get => materials[0]; set { mats = new[] { value }; own = false; } }
        /// <summary>
        /// Here only the enabled flag and the object's activity count, where Unity's isVisible is
        /// true only while some camera actually renders the object.
        /// </summary>
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        Color startColor = Color.white, endColor = Color.white;
        float startWidth = 1, endWidth = 1;
        public void SetVertexCount(int count) => System.Array.Resize(ref points, count);
        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < points.Length) points[index] = position; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class TrailRenderer : Renderer { }

    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }
        T Get<T>(string n, T d) => props.TryGetValue(n, out var v) && v is T t ? t : d;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureOffset { get => Get("_MainTex_ST_Offset", Vector2.zero); set => props["_MainTex_ST_Offset"] = value; }
        public int renderQueue { get; set; } = 2000;
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetFloat(string n, float f) => props[n] = f;
        public void SetTextureScale(string n, Vector2 s) => props[n + "_ST_Scale"] = s;
        public void SetTextureOffset(string n, Vector2 o) => props[n + "_ST_Offset"] = o;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // A blank texture: it knows its size and keeps the PNG bytes it was loaded from.
    public class Texture2D : Texture
    {
        byte[] png;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// JPG data also falls to the 8x8 placeholder here, unlike Unity, which decodes both PNG
        /// and JPG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // PNG: the size is in the header; anything else gives the engine's 8x8 "unreadable" placeholder.
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                png = data;
                return true;
            }
            width = height = 8; png = null;
            return false;
        }
        /// <summary>
        /// Nothing is copied here, unlike Unity, which reads pixels from the active render texture
        /// or the screen into the texture; Apply likewise uploads nothing.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Gives the loaded bytes or a blank image, not an encoding of the current pixels as Unity
        /// does.
        /// </summary>
        public byte[] EncodeToPNG() => png ?? BlankPng(width, height);

        // A valid PNG of the texture's size, all transparent.
        static byte[] BlankPng(int w, int h)
        {
            w = System.Math.Max(w, 1); h = System.Math.Max(h, 1);
            var raw = new byte[(w * 4 + 1) * h];
            var z = new System.IO.MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var o = new System.IO.MemoryStream();
            o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            void Chunk(string type, byte[] d)
            {
                var t = System.Text.Encoding.ASCII.GetBytes(type);
                o.Write(BE(d.Length)); o.Write(t); o.Write(d);
                uint c = 0xFFFFFFFF;
                foreach (var b in System.Linq.Enumerable.Concat(t, d))
                { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
                o.Write(BE((int)~c));
            }
            var ihdr = new byte[13];
            BE(w).CopyTo(ihdr, 0); BE(h).CopyTo(ihdr, 4); ihdr[8] = 8; ihdr[9] = 6;
            Chunk("IHDR", ihdr); Chunk("IDAT", z.ToArray()); Chunk("IEND", new byte[0]);
            return o.ToArray();
        }
        static byte[] BE(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads leave dest untouched, unlike Unity, which copies source into it, through
        /// mat in the second overload.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    // Projections are a plain pinhole camera looking along its forward axis over the whole screen.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, depth;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public float pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        float? _aspect;
        // The screen's unless set.
        public float aspect { get => _aspect ?? (pixelHeight > 0 ? pixelWidth / pixelHeight : 1f); set => _aspect = value; }
        float Focal => 1f / (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = System.Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            float x = l.x * Focal / (aspect * z), y = l.y * Focal / z;
            return new Vector3((x + 1) * 0.5f * pixelWidth, (y + 1) * 0.5f * pixelHeight, l.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            float x = s.x / pixelWidth * 2 - 1, y = s.y / pixelHeight * 2 - 1;
            Quaternion q = transform.rotation;
            return new Ray(transform.position, q * new Vector3(x * aspect / Focal, y / Focal, 1));
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            depth = other.depth; backgroundColor = other.backgroundColor; clearFlags = other.clearFlags;
            targetTexture = other.targetTexture;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void RenderDontRestore() { }
    }

    public class Light : Behaviour { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Font : Object { }

    public static class RenderSettings
    {
        public static float fogDensity { get; set; } = 0.01f;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }
}
