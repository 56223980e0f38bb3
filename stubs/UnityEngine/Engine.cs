// Stand-in for the rest of UnityEngine that the scripts use: time, input, screen, application,
// logging, saved preferences, resources, audio, animation, particles, physics, rendering, GUI and
// the attributes. Each does its work in the plainest form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The header text is dropped here; Unity draws it as a label above the field in the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// min and max are dropped here; Unity uses them to show the field as a slider within that
    /// range in the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A frame is 1/60 s; deltaTime and time are scaled by timeScale.</summary>
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { timeScale = 1; time = 0; deltaTime = 0; unscaledTime = 0; unscaledDeltaTime = 0; }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        /// <summary>True in the frame after the host raised the key.</summary>
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 x 1080 and writable here, while Unity's are read-only and report the real
        /// screen or window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>A host setting.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() { Host.Print("Application.Quit"); Host.Quit(); }
        /// <summary>
        /// Only prints the address here; Unity passes it to the platform, which opens it in a
        /// browser or in the app for its scheme.
        /// </summary>
        public static void OpenURL(string url) { Host.Print("OpenURL: " + url); }
        internal static void Reset() { targetFrameRate = 0; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogError(object message) { Host.Print("Error: " + message); }
    }

    /// <summary>Saved to a file beside the program, so a second start sees what the first saved.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> _values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) _values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s;
            return Values.TryGetValue(key, out s) ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { string s; return Values.TryGetValue(key, out s) ? s : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Only this call writes the file here; Unity also writes preferences when the application
        /// quits, so a value set without Save is kept there but gone on the next start here.
        /// </summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }

        internal static void Reset(bool keepSaved)
        {
            _values = null;
            if (!keepSaved && File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/name.wav beside the program into a clip of that name and length.</summary>
        public static Object Load(string name, Type type)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".wav");
            // Only WAV audio clips load here and any other type gives null, while Unity loads any
            // asset type from a Resources folder.
            if (type != typeof(AudioClip) || !File.Exists(path)) return null;
            byte[] wav = File.ReadAllBytes(path);
            int byteRate = BitConverter.ToInt32(wav, 28);
            int dataSize = BitConverter.ToInt32(wav, 40);
            return new AudioClip { name = name, length = (float)dataSize / byteRate };
        }

        /// <summary>
        /// Does nothing here; Unity frees assets that are no longer referenced and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    /// <summary>Plays while the clip's length has not passed, or always when looping; paused with the listener.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool _playing;
        float _elapsed;

        public bool isPlaying { get { return _playing && clip != null && (loop || _elapsed < clip.length); } }
        public void Play() { _playing = clip != null; _elapsed = 0; }
        public void Stop() { _playing = false; }

        internal override void Tick()
        {
            if (_playing && !AudioListener.pause) _elapsed += Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// A bool or trigger parameter moves it into the state named like the parameter (compared
    /// without case); a bool set false returns it to the default state. Each clip lasts 1 s.
    /// </summary>
    public class Animator : Behaviour
    {
        public string defaultState = "Idle";
        public float speed = 1;
        public bool applyRootMotion;
        string _state;
        float _time;
        bool _stopped;

        string State { get { return _state ?? defaultState; } }

        public void SetBool(string name, bool value)
        {
            // A parameter name is taken as a state name here; Unity changes state only through
            // transitions set up in the Animator Controller.
            if (value) Enter(name, false);
            else if (string.Equals(State, name, StringComparison.OrdinalIgnoreCase)) Enter(defaultState, false);
        }

        public void SetTrigger(string name) { Enter(name, true); }

        void Enter(string state, bool restart)
        {
            if (!restart && string.Equals(State, state, StringComparison.OrdinalIgnoreCase)) return;
            _state = state;
            _time = 0;
            _stopped = false;
        }

        /// <summary>
        /// The layer index is ignored here; Unity returns the state of the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(State, _time); }
        /// <summary>
        /// Always false here; in Unity it is true while a transition between states is blending.
        /// </summary>
        public bool IsInTransition(int layer) { return false; }
        public void Stop() { _stopped = true; }

        internal override void Tick()
        {
            if (!_stopped && enabled) _time += Time.deltaTime * speed;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;
        public float normalizedTime { get; private set; }
        internal AnimatorStateInfo(string name, float normalizedTime) : this() { _name = name; this.normalizedTime = normalizedTime; }
        public bool IsName(string name) { return string.Equals(_name, name, StringComparison.OrdinalIgnoreCase); }
    }

    /// <summary>Alive for its duration after Play; Clear removes what it emitted.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        bool _playing;
        float _elapsed;

        public void Play() { _playing = true; _elapsed = 0; }
        /// <summary>
        /// Clear also stops the system here, so IsAlive turns false; Unity's Clear only removes
        /// emitted particles, and a playing system keeps emitting.
        /// </summary>
        public void Clear() { _playing = false; }
        /// <summary>
        /// Turns false once duration has passed, even for a looping system, unlike Unity's, which
        /// stays alive while it loops or while particles remain.
        /// </summary>
        public bool IsAlive() { return _playing && _elapsed < duration; }

        internal override void Tick()
        {
            if (_playing) _elapsed += Time.deltaTime;
        }
    }

    public class Camera : Behaviour { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>A sphere around the object's position.</summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    /// <summary>Only marks its object as a body for triggers.</summary>
    public class Rigidbody : Component { }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider on an active object that the ray meets, as Unity's, skipping any the ray starts inside.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity)
        {
            // Only sphere colliders are tested here; Unity's raycast also meets boxes, capsules,
            // meshes and other shapes, and skips the Ignore Raycast layer.
            hit = new RaycastHit { distance = maxDistance };
            Vector3 d = direction.normalized;
            foreach (SphereCollider s in Host.ActiveColliders())
            {
                Vector3 toOrigin = origin - s.transform.position;
                float c = Vector3.Dot(toOrigin, toOrigin) - s.radius * s.radius;
                float b = Vector3.Dot(toOrigin, d);
                float discriminant = b * b - c;
                if (c <= 0 || discriminant < 0) continue;
                float t = -b - (float)Math.Sqrt(discriminant);
                if (t >= 0 && t < hit.distance) hit = new RaycastHit { collider = s, point = origin + d * t, distance = t };
            }
            return hit.collider != null;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { color = source.color; _floats = new Dictionary<string, float>(source._floats); }
        public float GetFloat(string property) { float v; return _floats.TryGetValue(property, out v) ? v : 0; }
        public void SetFloat(string property, float value) { _floats[property] = value; }
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material sharedMaterial = new Material();
        Material _own;
        /// <summary>The first access gives this renderer its own copy.</summary>
        public Material material { get { return _own ?? (_own = new Material(sharedMaterial)); } }
    }

    public static class RenderSettings
    {
        public static Material skybox = new Material();
    }

    public class Texture2D : Object { public static readonly Texture2D whiteTexture = new Texture2D(); }
    public class Sprite : Object { }

    public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter }

    public class GUIStyleState { public Color textColor = Color.white; public Texture2D background; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent();
        public string text = "";
    }

    /// <summary>Remembers what it drew this frame, so the host can show it.</summary>
    public static class GUI
    {
        public struct Drawn
        {
            public string kind, text;
            public Rect rect;
            public Color color;
            public override string ToString() { return kind + " " + rect + " " + color + (text.Length > 0 ? " \"" + text + "\"" : ""); }
        }

        public static readonly List<Drawn> Frame = new List<Drawn>();
        public static Color backgroundColor { get; set; }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Frame.Add(new Drawn { kind = "label", rect = position, text = text, color = style.normal.textColor });
        }

        /// <summary>Drawn through the style, as Unity's is: a style with no background shows nothing.</summary>
        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            if (style.normal.background != null) Frame.Add(new Drawn { kind = "box", rect = position, text = content.text, color = backgroundColor });
        }

        internal static void Reset() { Frame.Clear(); backgroundColor = Color.white; }
    }
}
