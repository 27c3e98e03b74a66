// Engine stand-in (not Unity): time, prefs, resources, application, input, web requests, camera,
// audio and rendering. Audio and rendering hold what the scripts set: nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal const float frameTime = 1f / 60f;
        internal static double now;
        /// <summary>
        /// deltaTime and frameCount are plain writable fields in this stub, while Unity's are
        /// read-only properties that the engine updates.
        /// </summary>
        public static float deltaTime;
        public static float time => (float)now;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept in a file, so a second start remembers progress as a phone does.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        static PlayerPrefs()
        {
            Use(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ??
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "car-combat", "playerprefs.txt"));
        }

        public static void Use(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var p = line.Split('\t');
                if (p.Length < 3) continue;
                values[p[1]] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture) :
                    p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
            }
        }

        /// <summary>
        /// Each set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, object value)
        {
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            var lines = new List<string>();
            foreach (var kv in values)
                lines.Add((kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t" +
                    Convert.ToString(kv.Value, CultureInfo.InvariantCulture).Replace('\t', ' ').Replace('\n', ' '));
            File.WriteAllLines(file, lines);
        }

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0f;
        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    // Returns what the player registered under a path.
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => assets[path] = asset;
        public static Object Load(string path, Type type) => assets.TryGetValue(path, out var a) && type.IsInstanceOfType(a) ? a : null;
    }

    public enum RuntimePlatform { WindowsEditor, Android }
    public enum SystemLanguage { English, Russian, Japanese, Korean, Portuguese, Chinese, French, German, Spanish, Indonesian, Italian, Turkish, Unknown }

    public static class Application
    {
        /// <summary>
        /// Always Android, whatever machine runs it, unlike Unity, which reports the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Only prints the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && !c.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
                var word = c.EnglishName.Split(' ')[0];
                return Enum.TryParse(word, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { E }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    // State that the player sets.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 acceleration;
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here, where Unity reports the actual display.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    // A real HTTP GET in the background; error is null on success.
    public class WWW
    {
        readonly Task task;
        public string error, text;
        public bool isDone => task.IsCompleted;
        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                    var response = await client.GetAsync(url);
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
            });
        }
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public static class QualitySettings
    {
        public static int level;
        public static void SetQualityLevel(int index) => level = index;
    }

    public class HideInInspector : Attribute { }
    /// <summary>
    /// Both constructors drop their arguments, unlike Unity's attributes, which keep the header
    /// text and the min and max.
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f, orthographicSize = 5f, fieldOfView = 60f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.Objects)
                    if (go.tag == "MainCamera") { var c = go.GetComponent<Camera>(); if (c && c.enabled) return c; }
                return null;
            }
        }
        /// <summary>
        /// Always a perspective projection over the full screen, ignoring rect and
        /// orthographicSize, unlike Unity, which honours the camera's viewport and projection mode.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = transform.InverseTransformPoint(p);
            float z = Math.Abs(v.z) < 1e-4f ? 1e-4f : v.z;
            float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(Screen.width / 2f + v.x * f / z, Screen.height / 2f + v.y * f / z, v.z);
        }
    }

    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour { public LightShadows shadows = LightShadows.Soft; }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying;
        /// <summary>
        /// isPlaying never turns false again here, unlike Unity, where it clears when the clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }
    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        /// <summary>
        /// Copies only name and color.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class MeshRenderer : Component
    {
        Material[] mats = new Material[0];
        public Material[] materials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
    }

    public class SpriteRenderer : Component { public Color color = Color.white; }
    public class Sprite : Object { }
    public class AnimationCurve { }

    public class LineRenderer : Component
    {
        public Color startColor, endColor;
        public Vector3[] positions = new Vector3[0];
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class RectTransform : Component { public Vector2 sizeDelta; }
    public class Canvas : Behaviour { }
}
