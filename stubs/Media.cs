// Stand-in for Unity's attributes, audio, rendering, GUI, animation, video, settings and PlayerPrefs.
// They keep what they are given; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity attributes, audio, rendering, GUI, animation, video, quality settings,
    /// screenshots and PlayerPrefs by storing what callers set, so tests can read it back. Animator
    /// triggers can send a clip's event later through Engine.After, and VideoPlayer measures
    /// playback against Time.time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class Shader : Object
    {
        public Shader(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader = new Shader("Standard");
    }

    public class Renderer : Component
    {
        Material own;
        public bool enabled = true;

        public Material material { get => own ??= new Material(); set => own = value; }
        /// <summary>
        /// This stub always returns a one-element array holding the single material, unlike Unity,
        /// which returns every material of the renderer.
        /// </summary>
        public Material[] materials => new[] { material };

        internal override void Cloned() => own = own == null ? null : (Material)own.Clone();
    }

    public class Sprite : Object { }
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        readonly int width;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        /// <summary>
        /// Empty in this stub, unlike Unity, which uploads the pixels to the GPU; GetPixel reads
        /// the array directly.
        /// </summary>
        public void Apply() { }
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static int depth;

        // What OnGUI drew this frame
        public static readonly List<Texture> drawn = new List<Texture>();

        public static void Label(Rect position, Texture image, GUIStyle style) => drawn.Add(image);
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class ParticleSystem : Component
    {
        public int plays;
        public void Play() => plays++;
    }

    // A trigger may play a clip that lasts a set time and then sends its event to the animator's object
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly Dictionary<string, (float length, string evt)> clips = new Dictionary<string, (float, string)>();

        public void AddClip(string trigger, float length, string animationEvent) => clips[trigger] = (length, animationEvent);

        public void SetBool(string name, bool value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;

        public void SetTrigger(string name)
        {
            values[name] = true;
            if (clips.TryGetValue(name, out var clip))
                Engine.After(this, clip.length, () => gameObject.SendMessage(clip.evt));
        }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            // This stub writes an empty file at once, unlike Unity, which writes an image of the
            // rendered frame.
            File.WriteAllBytes(filename, new byte[0]);
            Debug.Log("Screenshot: " + filename);
        }
    }

    // Kept in a file, so progress outlives a run
    public static class PlayerPrefs
    {
        static string file = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SheepStandIn", "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        public static string path
        {
            get => file;
            set { file = value; values = null; }
        }

        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        /// <summary>
        /// Every set rewrites the whole tab-separated file at once, unlike Unity, which keeps
        /// values in platform storage until saved.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file)));
            File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out string v) ? (int)float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static float GetFloat(string key) => Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoAudioOutputMode { None, AudioSource }

    // A blank clip of a set length
    public class VideoClip : Object
    {
        public readonly double length;
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }

    // Prepares at once and plays its clip in game time
    public class VideoPlayer : Behaviour
    {
        public bool playOnAwake = true;
        public VideoSource source;
        public VideoAudioOutputMode audioOutputMode;
        public VideoClip clip;
        public bool isPrepared { get; private set; }
        public Texture texture { get; private set; }
        float startTime = -1;

        public double time => startTime < 0 ? 0 : Math.Min(Time.time - startTime, clip.length);
        public bool isPlaying => startTime >= 0 && Time.time - startTime < clip.length;

        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        /// <summary>
        /// Prepared at once in this stub, and only when a clip is set, unlike Unity, which prepares
        /// asynchronously.
        /// </summary>
        public void Prepare()
        {
            isPrepared = clip != null;
            texture = new Texture { name = clip?.name };
        }

        public void Play() => startTime = Time.time;
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : Object { }
    public class PostProcessVolume : Behaviour { }
    public class PostProcessLayer : Behaviour { }
}
