// Stand-ins for UnityEngine's asset types. There is no art here: a Sprite, Texture2D, AudioClip,
// Material or Mesh is a blank asset with a name (and a size where the type has one); an
// AnimationClip keeps its length and events. TextAsset
// holds a data file's text. ScriptableObject is a data asset that Resources.Load fills from JSON.
using System;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        // There are no pixels: reading the screen or setting pixels keeps the blank texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // A PNG of the texture's size: 8-bit RGBA rows, each with filter byte 0, all pixels blank.
        public byte[] EncodeToPNG()
        {
            var rows = new byte[height * (width * 4 + 1)];
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            var data = new System.IO.MemoryStream();
            using (var zlib = new System.IO.Compression.ZLibStream(data, System.IO.Compression.CompressionLevel.Optimal, true))
            {
                zlib.Write(rows, 0, rows.Length);
            }
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(System.IO.Stream stream, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            BigEndian(chunk, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Array.Copy(data, 0, chunk, 8, data.Length);
            BigEndian(chunk, chunk.Length - 4, Crc32(chunk, 4, data.Length + 4));
            stream.Write(chunk, 0, chunk.Length);
        }

        private static void BigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        // The CRC-32 that PNG chunks end with (polynomial 0xEDB88320).
        private static uint Crc32(byte[] buffer, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= buffer[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;

        public Texture2D texture
        {
            get { return m_Texture ?? (m_Texture = new Texture2D { name = name }); }
        }

        public Rect rect
        {
            get { return new Rect(0f, 0f, texture.width, texture.height); }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture, name = texture != null ? texture.name : "Sprite" };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
        }

        public Texture mainTexture { get; set; }

        // Only the main texture is kept: there is no shader.
        public void SetTexture(string name, Texture value)
        {
            if (name == "_MainTex")
            {
                mainTexture = value;
            }
        }
    }

    public sealed class Mesh : Object
    {
    }

    public sealed class AnimationClip : Object
    {
        private AnimationEvent[] m_Events = new AnimationEvent[0];

        public float length { get; set; } = 1f;

        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])m_Events.Clone(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            var list = new System.Collections.Generic.List<AnimationEvent>(m_Events);
            list.Add(evt);
            m_Events = list.ToArray();
        }
    }

    // A call that a clip makes, by name, on the scripts of the animated object at a time of the clip.
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_Bytes); }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
