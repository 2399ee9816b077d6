// Stand-in for the engine: materials, textures, GL and GUI types, and input events. Materials and
// textures hold their values and pixels; nothing is rendered: GL keeps the quads of the frame and
// Graphics.Blit keeps what was shown on the screen, so that a caller can read them.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { ARGB32 = 5, RGBAHalf = 17 }
    public enum EventType { MouseDown = 0, KeyDown = 4 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type argument is ignored here, whereas Unity adds the named component when the
        /// script is added.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    /// <summary>Named floats, vectors and textures.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats;
        private readonly Dictionary<string, Vector4> _vectors;
        private readonly Dictionary<string, Texture> _textures;

        public Color color { get; set; }

        public Material()
        {
            _floats = new Dictionary<string, float>();
            _vectors = new Dictionary<string, Vector4>();
            _textures = new Dictionary<string, Texture>();
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            _floats = new Dictionary<string, float>(source._floats);
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public float GetFloat(string propertyName) { return _floats.TryGetValue(propertyName, out float f) ? f : 0f; }
        public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }
        public Vector4 GetVector(string propertyName) { return _vectors.TryGetValue(propertyName, out Vector4 v) ? v : new Vector4(); }
        public void SetVector(string propertyName, Vector4 vector) { _vectors[propertyName] = vector; }
        public Texture GetTexture(string propertyName) { return _textures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetTexture(string propertyName, Texture texture) { _textures[propertyName] = texture; }

        /// <summary>
        /// Always returns true in this stub, whereas Unity returns false when the pass cannot be
        /// used.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        /// <summary>
        /// format and mipmap are ignored; every texture keeps one plain Color per pixel.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        /// <summary>A copy of the pixels, row by row from the bottom.</summary>
        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }

        public void SetPixels(Color[] colors) { _pixels = (Color[])colors.Clone(); }

        /// <summary>
        /// Does nothing here, whereas in Unity Apply uploads the pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps) { }

        /// <summary>An RGBA PNG of the pixels, top row first; each channel clamped to 0..255.</summary>
        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; ++y)
                for (int x = 0; x < width; ++x)
                {
                    Color c = _pixels[(height - 1 - y) * width + x];
                    int o = (y * width + x) * 4;
                    data[o] = ToByte(c.r);
                    data[o + 1] = ToByte(c.g);
                    data[o + 2] = ToByte(c.b);
                    data[o + 3] = ToByte(c.a);
                }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        private static byte ToByte(float f) { return (byte)Math.Clamp(Math.Round(f * 255f), 0, 255); }
    }

    public class RenderTexture : Texture
    {
        private bool _created;

        /// <summary>
        /// depth is ignored, and Create only sets a flag.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create() { return _created = true; }
        public bool IsCreated() { return _created; }
        public void Release() { _created = false; }
    }

    public static class Graphics
    {
        /// <summary>The texture last blitted to the screen (a null destination).</summary>
        public static Texture screen { get; internal set; }

        public static void Blit(Texture source, RenderTexture dest)
        {
            // Only a null destination is recorded; a blit into a RenderTexture is dropped, where
            // Unity would copy the pixels.
            if (dest == null) screen = source;
        }
    }

    /// <summary>Immediate-mode drawing: the quads of the frame are kept in GL.quads, four vertices each.</summary>
    public static class GL
    {
        public const int QUADS = 7;

        private static readonly List<Vector3> _vertices = new List<Vector3>();
        public static readonly List<Vector3[]> quads = new List<Vector3[]>();

        /// <summary>While a camera renders, its world-to-camera matrix.</summary>
        public static Matrix4x4 modelview { get; internal set; } = Matrix4x4.identity;

        /// <summary>
        /// These matrix calls do nothing in this stub, so GL.modelview changes only through its
        /// internal setter.
        /// </summary>
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadIdentity() { }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
        public static void TexCoord2(float x, float y) { }

        public static void Begin(int mode) { _vertices.Clear(); }
        public static void Vertex(Vector3 v) { _vertices.Add(v); }
        public static void Vertex3(float x, float y, float z) { _vertices.Add(new Vector3(x, y, z)); }

        public static void End()
        {
            for (int i = 0; i + 3 < _vertices.Count; i += 4)
                quads.Add(_vertices.GetRange(i, 4).ToArray());
            _vertices.Clear();
        }
    }

    public class GUIContent
    {
        public string text;
    }

    public class GUIStyle
    {
        private const float CharWidth = 7f, LineHeight = 16f;

        /// <summary>The size of the text in a fixed-width font.</summary>
        public Vector2 CalcSize(GUIContent content) { return new Vector2(content.text.Length * CharWidth, LineHeight); }
    }

    public class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public bool isKey { get { return type == EventType.KeyDown; } }
    }
}
