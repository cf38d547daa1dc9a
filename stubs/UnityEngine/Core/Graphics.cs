// Stand-in for the engine's rendering types: textures, sprites, materials, renderers, lightmaps, cameras, text meshes, fonts.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] m_Png;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// Takes the size from the PNG header and keeps the file's bytes.
        public bool LoadImage(byte[] data)
        {
            // Only PNG data passes here; Unity's LoadImage also decodes JPG.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            m_Png = data;
            return true;
        }

        /// <summary>
        /// Returns the loaded file as it is, or a blank image of the texture's size, since pixels
        /// are never stored; Unity encodes the current pixel contents.
        /// </summary>
        public byte[] EncodeToPNG() { return m_Png ?? BlankPng(Math.Max(width, 1), Math.Max(height, 1)); }
        /// <summary>
        /// Unity returns the pixels encoded as JPG instead of throwing.
        /// </summary>
        public byte[] EncodeToJPG() { throw new NotSupportedException("JPG encoding is not part of the engine stand-in"); }
        /// <summary>
        /// Both do nothing, so a read-back leaves nothing new to encode; Unity copies pixels from
        /// the active render target, and Apply uploads them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        static byte[] BlankPng(int w, int h)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < h; y++) z.Write(new byte[1 + w * 4], 0, 1 + w * 4);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, w);
            Put(ihdr, 4, h);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            Put(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            Put(b, 8 + data.Length, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Keeps only the texture and its name; rect and pivot are dropped, though Unity's
            // Sprite keeps them.
            return new Sprite { texture = texture, name = texture != null ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Returns a new shader for any name; Unity returns null when no shader of that name
        /// exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Props = new Dictionary<string, object>(source.m_Props);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string property) { object v; return m_Props.TryGetValue(property, out v) && v is Color c ? c : default(Color); }
        public void SetColor(string property, Color value) { m_Props[property] = value; }
        public float GetFloat(string property) { object v; return m_Props.TryGetValue(property, out v) && v is float f ? f : 0f; }
        public void SetFloat(string property, float value) { m_Props[property] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
        Material m_Material;
        [NonSerialized] bool m_Instanced;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; m_Instanced = false; }
        }

        /// The first read gives this renderer its own copy of the material, like the engine.
        public Material material
        {
            get
            {
                if (!m_Instanced && m_Material != null)
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                m_Instanced = true;
                return m_Material;
            }
            set { m_Material = value; m_Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LightmapData
    {
        public Texture2D lightmapFar;
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
    }

    public class Camera : Behaviour
    {
        /// Screen size of the stand-in's plain projection.
        internal const float ScreenWidth = 720, ScreenHeight = 1280;
        const float OrthographicSize = 5f;
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        /// An orthographic view along the camera's forward: screen centre at the camera, OrthographicSize units half the height.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float ppu = ScreenHeight / 2f / OrthographicSize;
            return new Vector3(ScreenWidth / 2f + v.x * ppu, ScreenHeight / 2f + v.y * ppu, v.z);
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }
}
