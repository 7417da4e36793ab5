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

        public byte[] EncodeToPNG()
        {
            return new byte[0];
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
