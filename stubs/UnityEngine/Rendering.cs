// Stand-in for the Unity engine (not Unity itself): cameras, renderers, sprites, textures and
// materials keep their values and draw nothing; audio sources print what they play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main { get; internal set; }

        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;
        public RenderTexture targetTexture;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        internal override void AwakeOnce()
        {
            base.AwakeOnce();
            // Set only when a camera tagged MainCamera awakes, and never cleared; Unity's
            // Camera.main looks up an enabled camera with that tag each time it is read.
            if (tag == "MainCamera") main = this;
        }

        /// <summary>Computed from the orthographic view around the camera's position.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = position - transform.position;
            float height = orthographicSize * 2f;
            return new Vector3(p.x / (height * aspect) + 0.5f, p.y / height + 0.5f, p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName;
        public int sortingOrder;
        public Material material = new Material();
        /// <summary>
        /// A zero-size box here; Unity's bounds enclose what the renderer draws.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX, flipY;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), 0));
            }
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11 }

    public class RenderTexture : Texture
    {
        public FilterMode filterMode;
        public int anisoLevel;
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }
        /// <summary>
        /// Always true, and nothing is allocated.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Texture GetTexture(string id) { Texture t; return id != null && textures.TryGetValue(id, out t) ? t : null; }
        public void SetTexture(string id, Texture value) { textures[id ?? string.Empty] = value; }
    }

    /// <summary>Art: a blank image of a size in pixels.</summary>
    public class Sprite : Object
    {
        public Sprite(string name, float width, float height, float pixelsPerUnit = 100f)
        {
            this.name = name;
            rect = new Rect(0, 0, width, height);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, rect.size / pixelsPerUnit); } }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    /// <summary>Plays nothing; each sound started prints one line.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Pause or Stop, while in Unity a clip that does not loop
            // stops by itself at its end.
            isPlaying = clip != null;
            if (clip != null) Engine.Log(string.Format("Sound {0}{1}{2} (volume {3:0.##})", clip.name, loop ? " (loop)" : "", mute ? " (muted)" : "", volume));
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) Engine.Log(string.Format("Sound {0}{1} (volume {2:0.##})", oneShot.name, mute ? " (muted)" : "", volume * volumeScale));
        }

        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }
}
