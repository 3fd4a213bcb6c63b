// Stand-in for the Unity engine (not Unity's code): rendering, animation and sound keep their state
// only; nothing is drawn or heard here.
using System;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This returns a new shader with the given name for any name at all. Unity returns null
        /// when no shader has that name, so here a Material built from an unknown name still gets
        /// that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material(Shader shader) { name = shader ? shader.name : "Default"; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size from a PNG's header; other data leaves the texture as it is.</summary>
        internal void LoadPng(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
        }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class Renderer : Component
    {
        Material current;
        bool own;

        /// <summary>The renderer's own copy of its material, made on first read.</summary>
        public Material material
        {
            get
            {
                if (!own) current = current ? new Material(current) : new Material(Shader.Find("Default"));
                own = true;
                return current;
            }
            set { current = value; own = true; }
        }
    }

    public class Camera : Behaviour { }

    public class Animator : Behaviour
    {
        internal string lastState;

        public void Play(string stateName) => lastState = stateName;
    }

    public class Animation : Behaviour
    {
        internal string lastState;

        public void CrossFade(string animation) => lastState = animation;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>A clip that does not loop stops after its length, in real time.</summary>
    public class AudioSource : Behaviour
    {
        float level = 1f, played;
        bool playing;
        internal AudioClip lastOneShot;

        public AudioClip clip;
        public bool loop;

        public float volume { get => level; set => level = Math.Clamp(value, 0f, 1f); }

        public bool isPlaying => playing;

        public void Play()
        {
            playing = clip != null;
            played = 0f;
        }

        internal override void EngineUpdate()
        {
            played += Time.unscaledDeltaTime;
            if (playing && !loop && played >= clip.length) playing = false;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }

    public class CanvasGroup : Behaviour
    {
        float level = 1f;

        public float alpha { get => level; set => level = Math.Clamp(value, 0f, 1f); }
    }
}
