// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour):
// a headless hierarchy whose scripts the frame loop in Engine.cs drives. Placeholders stand for
// scene and prefab content that no file holds (see DESIGN.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        public string name { get { return _name; } set { _name = value; } }

        // The engine's "fake null": a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            if (t > 0f) { Engine.Later(t, () => Destroy(obj)); return; }
            Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original)
        {
            if (original is GameObject) return ((GameObject)original).Clone(null, true);
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject g = c.gameObject.Clone(null, true);
                return g.GetComponent(c.GetType());
            }
            var o = (Object)original.MemberwiseClone();
            o.name = original.name + "(Clone)";
            return o;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.AllObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (typeof(T) == typeof(GameObject)) return g as T;
                T[] c = g.GetComponents<T>();
                if (c.Length > 0) return c[0];
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public new string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        internal virtual void CopyFrom(Component src)
        {
            // Every instance field is copied, private ones included, whereas Unity's Instantiate
            // copies only serialized state and leaves other fields at their defaults.
            for (Type t = GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(src);
                    // A clone's events start without the listeners added at run time, as in the engine.
                    if (v is Events.UnityEventBase) v = Activator.CreateInstance(v.GetType(), true);
                    f.SetValue(this, v);
                }
        }
    }

    public partial class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour && go != null && go.activeInHierarchy)
                    ((MonoBehaviour)this).SetLive(value);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keep;
        internal bool asset;
        /// <summary>Stands for scene or prefab content that no file holds: see DESIGN.md.</summary>
        public bool isPlaceholder;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        GameObject(string name, bool placeholder)
        {
            this.name = name;
            isPlaceholder = placeholder;
            Add(typeof(Transform), new Transform());
            Engine.Register(this);
        }

        /// <summary>A blank stand-in for scene or prefab content.</summary>
        public static GameObject Placeholder(string name, Transform parent = null)
        {
            var g = new GameObject(name, true);
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        // A prefab loaded as an asset: a placeholder kept out of play (inactive, kept across scenes);
        // its clones are live and active.
        public static GameObject Prefab(string name) { return new GameObject(name, true) { selfActive = false, keep = true, asset = true }; }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent) if (!t.go.selfActive) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool before = activeInHierarchy;
            selfActive = value;
            bool after = activeInHierarchy;
            if (before != after) transform.HierarchyActiveChanged(after);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            // RectTransform takes the place of the Transform, as in the engine.
            if (type == typeof(RectTransform))
            {
                if (components[0] is RectTransform) return components[0];
                Transform old = transform;
                var rt = new RectTransform();
                rt.CopyTransform(old);
                rt.parentT = old.parentT; rt.children = old.children;
                components[0] = rt; rt.go = this;
                foreach (Transform c in rt.children) c.parentT = rt;
                if (rt.parentT != null) rt.parentT.children[rt.parentT.children.IndexOf(old)] = rt;
                return rt;
            }
            var comp = (Component)Activator.CreateInstance(type, true);
            Add(type, comp);
            if (isPlaceholder) FillPlaceholderFields(comp);
            if (comp is MonoBehaviour && activeInHierarchy) ((MonoBehaviour)comp).Wake();
            return comp;
        }

        void Add(Type type, Component comp)
        {
            comp.go = this;
            comp.name = name;
            components.Add(comp);
            // Components that need a companion, as the engine adds them.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
        }

        // A script added to placeholder content finds the objects the scene would have linked.
        void FillPlaceholderFields(Component comp)
        {
            if (!(comp is MonoBehaviour)) return;
            // Unity leaves unassigned fields null; here each public GameObject field that is still
            // null gets a new placeholder child named after the field.
            foreach (var f in comp.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType == typeof(GameObject) && ReferenceEquals(f.GetValue(comp), null))
                    f.SetValue(comp, Placeholder(f.Name, transform));
            }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            // Unlike Unity, which gives null for a missing component, placeholder content adds one
            // on first request, so asking a placeholder for a concrete component kind creates it
            // and returns it.
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !destroyed)
                return TakeOver(AddComponent(type));
            return null;
        }

        // The content holds one component of the most derived kind asked for: a base-kind component
        // added earlier (a Button before its HDButton) hands its state over and goes.
        Component TakeOver(Component added)
        {
            Component old = components.FirstOrDefault(c => c != added && !(c is Transform) && c.GetType().IsAssignableFrom(added.GetType()));
            if (old == null) return added;
            for (Type t = old.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(added, f.GetValue(old));
            var m = old as MonoBehaviour;
            if (m != null) m.Sleep();
            old.destroyed = true;
            components.Remove(old);
            return added;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            foreach (GameObject g in transform.Walk(false))
                foreach (Component c in g.components) if (c is T && !c.destroyed) return (T)(object)c;
            // Placeholders fall back to GetComponent, which can add the component, whereas Unity
            // returns null when nothing in the hierarchy matches.
            return isPlaceholder ? GetComponent<T>() : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Walk(includeInactive).SelectMany(g => g.components).Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public void SendMessage(string method, object value = null)
        {
            // Each MonoBehaviour is called whether enabled or not; a method found on none of them
            // is ignored, where Unity's default options log an error for a message with no
            // receiver.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Engine.Call(c, method, value);
        }

        public static GameObject Find(string name)
        {
            // Matches the exact name only; Unity's Find also reads a slash-separated path, such as
            // a parent's name, a slash and then a child's name.
            foreach (GameObject g in Engine.AllObjects()) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        internal GameObject Clone(Transform parent, bool top)
        {
            var g = new GameObject(top ? name + "(Clone)" : name, isPlaceholder);
            // A clone of a Prefab asset is active even though the asset itself stays inactive; in
            // Unity a clone takes the original's own active flag.
            g.selfActive = selfActive || (top && asset);
            if (parent != null) g.transform.SetParent(parent, false);
            if (transform is RectTransform) g.AddComponent<RectTransform>();
            g.transform.CopyTransform(transform);
            var map = new Dictionary<Component, Component>();
            foreach (Component c in components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Add(c.GetType(), n);
                map[c] = n;
            }
            foreach (Transform child in transform.children.ToArray()) child.go.Clone(g.transform, false);
            foreach (var kv in map) { kv.Value.CopyFrom(kv.Key); kv.Value.go = g; if (kv.Value is Behaviour) ((Behaviour)kv.Value).RelinkTo(this, g); }
            if (top) foreach (GameObject o in g.transform.Walk(true).ToArray()) if (o.activeInHierarchy) foreach (var c in o.components.OfType<MonoBehaviour>().ToArray()) c.Wake();
            return g;
        }
    }

    public partial class Behaviour
    {
        // After a field-by-field copy, links into the original's hierarchy point at the clone's.
        internal void RelinkTo(GameObject from, GameObject to)
        {
            for (Type t = GetType(); t != typeof(Behaviour) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    if (v is GameObject || v is Component)
                    {
                        var mapped = Map((Object)v, from, to);
                        if (!ReferenceEquals(mapped, v)) f.SetValue(this, mapped);
                    }
                }
        }
        static Object Map(Object v, GameObject from, GameObject to)
        {
            GameObject g = v as GameObject ?? ((Component)v).go;
            if (g == null) return v;
            var path = new List<int>();
            Transform t = g.transform;
            while (t != null && t.go != from) { path.Insert(0, t.GetSiblingIndex()); t = t.parent; }
            if (t == null) return v;
            Transform r = to.transform;
            foreach (int i in path) { if (i >= r.childCount) return v; r = r.GetChild(i); }
            if (v is GameObject) return r.go;
            int k = g.components.IndexOf((Component)v);
            return k >= 0 && k < r.go.components.Count ? r.go.components[k] : v;
        }
    }
}
