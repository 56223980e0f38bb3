// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. The lifecycle itself runs in Host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>A deep copy of the object's hierarchy, as Unity instantiates a prefab.</summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        /// <summary>
        /// Gives the bare name, whereas Unity's Object.ToString adds the type in parentheses after
        /// the name.
        /// </summary>
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;

        public Transform transform { get; private set; }

        /// <summary>Listing typeof(RectTransform) makes it a UI object, as in Unity.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            Host.objects.Add(this);
            foreach (Type t in components)
                if (t != typeof(RectTransform)) AddComponent(t);
        }

        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Host.Refresh(this);
        }

        void Attach(Component c)
        {
            c.owner = this;
            c.seq = Host.nextSeq++;
            components.Add(c);
            Host.components.Add(c);
        }

        internal Component AddCopy(Type type)
        {
            Component c = type == typeof(Transform) || type == typeof(RectTransform) ? transform : (Component)Activator.CreateInstance(type, true);
            if (c != transform) Attach(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in r.types)
                    if (GetComponent(required) == null) AddComponent(required);
            Component c = (Component)Activator.CreateInstance(type, true);
            Serializer.Fill(c);
            Attach(c);
            Host.Sync(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Hierarchy())
                if (includeInactive || go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>This object and every descendant, parents before children.</summary>
        internal List<GameObject> Hierarchy()
        {
            List<GameObject> list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
            return list;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal int seq;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Engine-side work each frame, for the stand-in components that keep time.</summary>
        internal virtual void Tick() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; Host.Sync(this); } }
        public bool isActiveAndEnabled { get { return _enabled && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Host.StopRoutines(this, routine); }
        public void StopAllCoroutines() { Host.StopRoutines(this, null); }
    }

    public class Transform : Component
    {
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            if (_parent != null) _parent.children.Remove(this);
            _parent = newParent;
            if (_parent != null) _parent.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
        }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }

        public Vector3 position
        {
            // The stub keeps no scale, so only the parents' position and rotation are applied
            // here; Unity also applies the parents' scale to the local position.
            get { return _parent == null ? _localPosition : _parent.position + _parent.rotation * _localPosition; }
            set { _localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void LookAt(Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction.magnitude > 1e-5f) rotation = Quaternion.LookRotation(direction);
        }

        internal virtual void CopyFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
        }
    }

    /// <summary>The transform of every UI object: a size around its position, pivot in the centre.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// This is a plain field, unconnected to position; in Unity, setting anchoredPosition moves
        /// the transform relative to its anchors.
        /// </summary>
        public Vector2 anchoredPosition;

        /// <summary>
        /// The rect is always centred on the position with size sizeDelta. In Unity the pivot can
        /// be moved, and sizeDelta equals the size only when the anchors meet at one point.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, as Unity orders them.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            // The corners ignore rotation and scale, which Unity applies when it computes world
            // corners.
            Vector3 p = position;
            float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
            corners[0] = new Vector3(p.x - w, p.y - h, p.z);
            corners[1] = new Vector3(p.x - w, p.y + h, p.z);
            corners[2] = new Vector3(p.x + w, p.y + h, p.z);
            corners[3] = new Vector3(p.x + w, p.y - h, p.z);
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            RectTransform r = other as RectTransform;
            if (r != null) { sizeDelta = r.sizeDelta; anchoredPosition = r.anchoredPosition; }
        }
    }
}
