// Stand-in for the Unity engine: renderers, textures, cameras and audio hold their state and draw
// nothing; textures give and read real PNG bytes (handed on to the BigGustave package).
using System;
using System.Collections.Generic;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(205, 205, 205, 255);
        }

        /// <summary>Copies from RenderTexture.active into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx >= width || ty >= height) continue;
                    // The source rect's x and y are ignored, so reading always starts at the
                    // render texture's corner. Unity reads from the rect's position instead.
                    pixels[ty * width + tx] = rt != null && x < rt.width && y < rt.height ? rt.pixels[y * rt.width + x] : new Color32(0, 0, 0, 255);
                }
        }

        /// <summary>
        /// This is empty here. In Unity, Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[(height - 1 - y) * width + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, y);
                }
            using var stream = new MemoryStream();
            builder.Save(stream);
            return stream.ToArray();
        }

        /// <summary>Reads PNG bytes; the texture takes the picture's size.</summary>
        public bool LoadImage(byte[] data)
        {
            Png png;
            try { png = Png.Open(data); }
            catch (Exception) { return false; }
            width = png.Width;
            height = png.Height;
            pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var p = png.GetPixel(x, y);
                    pixels[(height - 1 - y) * width + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        internal Color32[] pixels;
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot argument is dropped. Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string property, Color c) => colors[property] = c;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material[] materialsValue = { new Material { name = "Default" } };
        public Material[] materials { get => materialsValue; set => materialsValue = value; }
        public Material material { get => materialsValue[0]; set => materialsValue[0] = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float startSize { get; set; } = 1;
        public float startLifetime { get; set; } = 1;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.05f, 0.05f, 0.2f, 1);

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                {
                    if (c.tag == "MainCamera") return c;
                    first ??= c;
                }
                // When no camera is tagged MainCamera, this stub returns the first camera found.
                // Unity returns null in that case.
                return first;
            }
        }

        /// <summary>Nothing is drawn: the target fills with the background colour.</summary>
        public void Render()
        {
            var t = targetTexture;
            if (t == null) return;
            Color32 bg = backgroundColor;
            for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = bg;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>A blank (silent) clip of the given length.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public float time { get => playing ? startOffset + Time.time - startedAt : startOffset; set { startOffset = value; startedAt = Time.time; } }
        float startOffset;
        public bool isPlaying => playing && clip != null && (loop || time < clip.length);
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; startOffset = 0; }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>The engine's blur image effect: a switch, nothing is drawn.</summary>
    public class Blur : UnityEngine.MonoBehaviour { }
}
