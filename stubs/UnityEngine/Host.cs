// Stand-in for the Unity player loop. It sends the lifecycle messages (found by reflection on the
// most derived class that declares them, any access), runs coroutines, triggers and scheduled
// native callbacks, and holds the host-side calls the example and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances time by exactly this step, while Unity's frame time varies from
        /// frame to frame, so Run(1f) steps exactly 60 frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static int nextSeq;

        static readonly List<Routine> routines = new List<Routine>();
        static List<KeyValuePair<float, Action>> scheduled = new List<KeyValuePair<float, Action>>();
        static HashSet<long> overlaps = new HashSet<long>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        public static bool IsPlaying { get; private set; }
        public static bool QuitRequested { get; private set; }
        public static int FrameCount { get; private set; }

        /// <summary>Every line the game and the stand-ins printed, for the tests to read.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions thrown by game code; Unity logs them and goes on, and so does this.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Prints to standard output when true (the example); tests keep only Log.</summary>
        public static bool Echo = true;

        public static void Print(string line)
        {
            Log.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        // ----- host-side calls -----

        /// <summary>Awake and OnEnable for what the scene built, in creation order, then the Starts.</summary>
        public static void Play()
        {
            IsPlaying = true;
            foreach (Component c in components.ToArray()) Sync(c);
            RunStarts();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Run(float seconds) { Step((int)Math.Round(seconds / FrameTime)); }

        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        internal static void Quit()
        {
            if (QuitRequested) return;
            Broadcast("OnApplicationQuit");
            QuitRequested = true;
        }

        public static void RaiseKey(KeyCode key) { Input.pending.Add(key); }

        public static bool PointerDown(GameObject target, Vector2 position) { return Pointer<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData { position = position })); }
        public static bool PointerUp(GameObject target, Vector2 position) { return Pointer<IPointerUpHandler>(target, h => h.OnPointerUp(new PointerEventData { position = position })); }
        public static bool Drag(GameObject target, Vector2 position) { return Pointer<IDragHandler>(target, h => h.OnDrag(new PointerEventData { position = position })); }

        static bool Pointer<T>(GameObject target, Action<T> send)
        {
            if (!target.activeInHierarchy) return false;
            bool any = false;
            foreach (T handler in target.GetComponents<T>())
                if (((Behaviour)(object)handler).enabled) { any = true; Guard(() => send(handler)); }
            return any;
        }

        /// <summary>Runs an action on a later frame, after the given unscaled seconds, as a native callback arrives.</summary>
        public static void Schedule(float seconds, Action action)
        {
            scheduled.Add(new KeyValuePair<float, Action>(Time.unscaledTime + seconds, action));
        }

        /// <summary>Forgets the scene and clears every stand-in's static state. OnDestroy is not sent.</summary>
        public static void Reset(bool keepSavedPrefs = false)
        {
            objects.Clear(); components.Clear(); routines.Clear(); scheduled.Clear(); overlaps.Clear();
            Log.Clear(); Errors.Clear();
            IsPlaying = false; QuitRequested = false; FrameCount = 0;
            Time.Reset(); Input.pending.Clear(); Input.up.Clear(); GUI.Reset();
            Screen.width = 1920; Screen.height = 1080;
            Application.Reset(); AudioListener.pause = false;
            RenderSettings.skybox = new Material();
            Random.generator = new System.Random(1);
            PlayerPrefs.Reset(keepSavedPrefs);
            LabCave.Bridge.Reset(); LabCave.Dialog.Reset(); Analytics.AnalyticsTracker.Hits.Clear();
        }

        /// <summary>Destroys the object and its children as Unity does: OnDisable, then OnDestroy for what had awoken.</summary>
        public static void Destroy(GameObject root)
        {
            // Everything is torn down at once, whereas Unity's Object.Destroy waits until the end
            // of the current frame, so code right after this call already finds the objects gone.
            root.transform.SetParent(null);
            foreach (GameObject go in root.Hierarchy())
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb.on) { mb.on = false; Send(mb, "OnDisable"); }
                    StopRoutines(mb, null);
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                components.RemoveAll(c => c.owner == go);
                objects.Remove(go);
            }
        }

        public static IReadOnlyList<GameObject> Objects { get { return objects; } }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in objects)
                if (go.name == name) return go;
            return null;
        }

        // ----- the frame -----

        static void Frame()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            Input.up.Clear(); Input.up.UnionWith(Input.pending); Input.pending.Clear();

            List<KeyValuePair<float, Action>> due = scheduled.FindAll(s => s.Key <= Time.unscaledTime);
            scheduled.RemoveAll(s => s.Key <= Time.unscaledTime);
            foreach (KeyValuePair<float, Action> s in due) Guard(s.Value);

            RunStarts();
            // Triggers are checked once per frame, just before Update, and only their enter is
            // reported; there is no FixedUpdate, OnTriggerStay or OnTriggerExit as in Unity's
            // physics step.
            Triggers();
            Each("Update");
            foreach (Routine r in routines.ToArray())
                if (!r.done && r.frame < FrameCount && Time.time >= r.resumeAt) Advance(r);
            routines.RemoveAll(r => r.done);
            foreach (Component c in components.ToArray())
                if (c.owner.activeInHierarchy) c.Tick();
            Each("LateUpdate");
            GUI.Reset();
            // OnGUI is sent once per frame here, while Unity may call it several times a frame,
            // once for each GUI event.
            Each("OnGUI");
        }

        static void RunStarts()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.on && !mb.started) { mb.started = true; Send(mb, "Start"); }
            }
        }

        static void Each(string message)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.on && mb.started) Send(mb, message);
            }
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.owner.activeInHierarchy) Send(mb, message, args);
            }
        }

        // ----- lifecycle -----

        /// <summary>Brings the messages of every component under this object up to date.</summary>
        internal static void Refresh(GameObject root)
        {
            foreach (GameObject go in root.Hierarchy())
                foreach (Component c in go.components.ToArray()) Sync(c);
        }

        internal static void Sync(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!IsPlaying || mb == null) return;
            bool active = mb.owner.activeInHierarchy;
            if (active && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            bool on = mb.enabled && mb.owner.activeInHierarchy;
            if (on && !mb.on) { mb.on = true; Send(mb, "OnEnable"); }
            else if (!on && mb.on) { mb.on = false; Send(mb, "OnDisable"); }
            if (!mb.owner.activeInHierarchy) StopRoutines(mb, null);
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            if (method != null) Guard(() => method.Invoke(target, args));
        }

        static MethodInfo FindMessage(Type type, string message, int argc)
        {
            string key = type.FullName + ":" + message + argc;
            MethodInfo found;
            if (messages.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == message && m.GetParameters().Length == argc) { found = m; break; }
            messages[key] = found;
            return found;
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Errors.Add(e);
                Print("Exception: " + e);
            }
        }

        // ----- coroutines -----

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
            public bool done;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        static void Advance(Routine r)
        {
            r.frame = FrameCount;
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more) { r.done = true; return; }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            // Only a WaitForSeconds is told apart; any other yielded value resumes the coroutine
            // on the next frame after Update, whereas Unity treats some waits differently, such as
            // end-of-frame waits, which resume at the end of the same frame.
            r.resumeAt = wait != null ? Time.time + wait.seconds : 0;
        }

        /// <summary>Stops the owner's coroutines: all of them when body is null.</summary>
        internal static void StopRoutines(MonoBehaviour owner, IEnumerator body)
        {
            foreach (Routine r in routines)
                if (r.owner == owner && (body == null || r.body == body)) r.done = true;
        }

        // ----- physics -----

        internal static IEnumerable<SphereCollider> ActiveColliders()
        {
            foreach (Component c in components)
            {
                SphereCollider s = c as SphereCollider;
                if (s != null && s.enabled && s.owner.activeInHierarchy) yield return s;
            }
        }

        /// <summary>OnTriggerEnter once when an overlap of a trigger with a Rigidbody's collider begins.</summary>
        static void Triggers()
        {
            List<SphereCollider> all = new List<SphereCollider>(ActiveColliders());
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    SphereCollider a = all[i], b = all[j];
                    if (a.owner == b.owner || Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
                    long key = ((long)a.seq << 32) | (uint)b.seq;
                    now.Add(key);
                    bool body = a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null;
                    if (!overlaps.Contains(key) && (a.isTrigger || b.isTrigger) && body)
                    {
                        SendAll(a.owner, "OnTriggerEnter", b);
                        SendAll(b.owner, "OnTriggerEnter", a);
                    }
                }
            overlaps = now;
        }

        static void SendAll(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb.on) Send(mb, message, arg);
        }
    }

    /// <summary>Fills serialized fields as Unity's serializer does, and copies them for Instantiate.</summary>
    internal static class Serializer
    {
        internal static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)))
                        yield return f;
        }

        static bool IsEngine(Type t) { return t.Assembly == typeof(Host).Assembly; }

        internal static bool IsData(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>A null array or List becomes empty, a null [Serializable] class a new instance.</summary>
        internal static void Fill(object target, int depth = 0)
        {
            if (IsEngine(target.GetType()) || depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType(), false))
            {
                object value = f.GetValue(target);
                Type t = f.FieldType;
                if (value == null && t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (value == null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsData(t))
                {
                    if (value == null) { value = Activator.CreateInstance(t, true); f.SetValue(target, value); }
                    Fill(value, depth + 1);
                }
            }
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            bool engine = IsEngine(from.GetType());
            foreach (FieldInfo f in Fields(from.GetType(), engine))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            Object obj = value as Object;
            if (obj != null) { Object mapped; return map.TryGetValue(obj, out mapped) ? mapped : obj; }
            Type t = value.GetType();
            if (t.IsArray)
            {
                Array source = (Array)value, copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (IsData(t))
            {
                object copy = Activator.CreateInstance(t, true);
                Copy(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            Component asComponent = original as Component;
            GameObject source = asComponent != null ? asComponent.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> sources = source.Hierarchy();
            foreach (GameObject go in sources)
            {
                // Clone keeps every name unchanged, while Unity's Instantiate adds a (Clone)
                // suffix to the new root's name.
                GameObject copy = go.transform is RectTransform ? new GameObject(go.name, typeof(RectTransform)) : new GameObject(go.name);
                map[go] = copy;
                if (!go.activeSelf) copy.SetActive(false);
                foreach (Component c in go.components) map[c] = copy.AddCopy(c.GetType());
            }
            foreach (GameObject go in sources)
            {
                GameObject copy = (GameObject)map[go];
                if (go != source) copy.transform.SetParent((Transform)map[go.transform.parent], false);
                copy.transform.CopyFrom(go.transform);
                foreach (Component c in go.components)
                {
                    if (c is Transform) continue;
                    Serializer.Copy(c, map[c], map);
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.enabled) ((Behaviour)map[c]).enabled = false;
                }
            }
            GameObject root = (GameObject)map[source];
            if (source.transform.parent == null) root.transform.position = source.transform.position;
            Host.Refresh(root);
            return map[original];
        }
    }
}
