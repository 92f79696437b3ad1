// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool active = true;
        internal int sceneHandle;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components) : this(name, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            Engine.BeginBatch();
            try { if (components != null) foreach (Type t in components) AddComponent(t); }
            finally { Engine.EndBatch(this); }
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tf = rect ? new RectTransform() : new Transform();
            tf.go = this;
            components.Add(tf);
            sceneHandle = Engine.ActiveSceneHandle;
            Engine.Roots.Add(this);
        }

        public Transform transform { get { return tf; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tf.parentTf == null || tf.parentTf.go.activeInHierarchy); } }
        /// <summary>
        /// Any tag string is accepted and stored here, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }
        internal int scene { get { return tf.root.go.sceneHandle; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (!(tf is RectTransform) && componentType == typeof(RectTransform)) tf.ReplaceWith(new RectTransform());
                return tf;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            c.name = name;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // When nothing matches, Unity returns null. Here a placeholder object instead gets a
            // new component of the asked type added through Engine.PlaceholderAdd and returns it.
            return placeholder ? Engine.PlaceholderAdd(this, type) : null;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in Walk(includeInactive)) if (type.IsInstanceOfType(c)) return c;
            if (!placeholder) return null;
            // A hidden placeholder finds the component that it was given before rather than a new one each time.
            foreach (Component c in Walk(true)) if (type.IsInstanceOfType(c)) return c;
            return Engine.PlaceholderAdd(this, type);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Component c in Walk(includeInactive)) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = tf; t != null; t = t.parent)
                if (t.go.activeInHierarchy)
                    foreach (Component c in t.go.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return placeholder ? Engine.PlaceholderAdd(this, type) : null;
        }

        // Components of this object and its descendants, depth first; inactive objects only when asked.
        internal IEnumerable<Component> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in components.ToArray()) if (!c.destroyed) yield return c;
            foreach (Transform child in tf.children.ToArray())
                if (includeInactive || child.go.active)
                    foreach (Component c in child.go.Walk(includeInactive)) yield return c;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                if (root.destroyed || !root.active) continue;
                if (name.Contains("/"))
                {
                    string p = name.StartsWith("/") ? name.Substring(1) : name;
                    int slash = p.IndexOf('/');
                    if (root.name == p.Substring(0, slash))
                    {
                        Transform t = root.tf.Find(p.Substring(slash + 1));
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                    if (name.StartsWith("/")) continue;
                    foreach (Transform t in root.tf.Descendants())
                        if (t.go.activeInHierarchy && t.go != root)
                        {
                            int s = p.IndexOf('/');
                            if (t.name == p.Substring(0, s)) { Transform f = t.FindExisting(p.Substring(s + 1)); if (f != null && f.go.activeInHierarchy) return f.go; }
                        }
                }
                else
                    foreach (Transform t in root.tf.Descendants())
                        if (t.name == name && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// An undefined tag only gives an empty array in this stub. Unity throws when the tag is
        /// not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in Engine.Roots.ToArray())
                if (!root.destroyed)
                    foreach (Transform t in root.tf.Descendants())
                        if (t.go.tagName == tag && t.go.activeInHierarchy) list.Add(t.go);
            return list.ToArray();
        }
    }
}
