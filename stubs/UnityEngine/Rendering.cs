// Stand-in for Unity's rendering types (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, Camera,
// Light, Projector, Material, Shader, Texture, Texture2D, RenderTexture, Sprite, Mesh, BoneWeight): plain holders
// that keep what the scripts set. Drawing is the host's and nothing is drawn: a camera's render is logged and
// the pixels a texture reads back are blank.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its materials. Here material and sharedMaterial are the same object (no per-renderer copy);
    /// reading material on a renderer without one gives it a new blank material.
    /// </summary>
    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (m_materials.Length == 0) m_materials = new[] { new Material() };
                return m_materials[0];
            }
            set
            {
                Material[] m = m_materials.Length == 0 ? new Material[1] : (Material[])m_materials.Clone();
                m[0] = value;
                m_materials = m;
            }
        }
        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set { material = value; }
        }
        /// <summary>A copy of the array, as in Unity; its elements are the renderer's materials.</summary>
        public Material[] materials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
    }

    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
    }

    /// <summary>
    /// Screen mapping (a simple orthographic view): the camera looks along +z from its position, ignoring
    /// its rotation; the screen is Screen.width x Screen.height pixels with (0,0) at the bottom left and the
    /// camera's position at the centre, and 2 * orthographicSize world units span Screen.height pixels.
    /// A screen point's z is the distance along +z from the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        /// <summary>Unity 4's obsolete name for fieldOfView.</summary>
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera on an active object tagged "MainCamera" (null if none).</summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
        /// <summary>The enabled cameras on active objects, in the order the objects were placed.</summary>
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

        public void Render()
        {
            Host.Log("Camera " + name + " renders" + (targetTexture != null ? " into a " + targetTexture.width + "x" + targetTexture.height + " RenderTexture" : ""));
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3((position.x - c.x) / u + Screen.width / 2f, (position.y - c.y) / u + Screen.height / 2f, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * u, c.y + (position.y - Screen.height / 2f) * u, c.z + position.z);
        }

        /// <summary>A ray from the screen point on the camera's plane, along +z.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
        }
    }

    public class Light : Behaviour { }

    public class Projector : Behaviour
    {
        public Material material { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>A shader of that name (every name is found).</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Keeps the properties set on it. An unset color reads white, an unset float 0, an unset texture null.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }

        /// <summary>A blank material (the placeholder of one not shipped) with the "Diffuse" shader.</summary>
        public Material() : this(Shader.Find("Diffuse")) { }
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>A copy of the source's shader, name and properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color v; return colors.TryGetValue(propertyName, out v) ? v : Color.white; }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
        public Texture GetTexture(string propertyName) { Texture v; return textures.TryGetValue(propertyName, out v) ? v : null; }
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>Its pixels are blank: reading them back from a render gives nothing, as nothing is drawn.</summary>
    public class Texture2D : Texture
    {
        /// <summary>The placeholder of a texture that is not shipped: a blank 64x64 image.</summary>
        public Texture2D() : this(64, 64) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }

        /// <summary>A valid PNG of width x height transparent black (8-bit RGBA) pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);

            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bits per sample
            header[9] = 6;  // RGBA
            WriteChunk(png, "IHDR", header);

            // Each row is a filter byte (0: none) and 4 bytes a pixel, all zero.
            byte[] raw = new byte[height * (1 + 4 * width)];
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
            WriteChunk(png, "IDAT", packed.ToArray());

            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            WriteBigEndian(b, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            WriteBigEndian(b, 8 + data.Length, Crc32(b, 4, 4 + data.Length));
            s.Write(b, 0, b.Length);
        }

        static void WriteBigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static uint Crc32(byte[] b, int start, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = start; i < start + count; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture() { Host.onReset += () => active = null; }

        /// <summary>The texture ReadPixels reads from (null: the screen).</summary>
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    /// <summary>The placeholder of a sprite that is not shipped has a blank 64x64 texture.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
    }
}
