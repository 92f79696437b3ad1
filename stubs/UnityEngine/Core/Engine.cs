// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // IsSerializable / IsNotSerialized: the [Serializable] / [NonSerialized] marks Unity reads

namespace UnityEngine
{
    // The player loop: object lifetimes, message methods, the frame, destroys, scene loads. EngineHost drives it.
    internal static class Engine
    {
        internal const int DontDestroyScene = -1, AssetScene = -2;
        internal static readonly List<GameObject> Roots = new List<GameObject>();       // roots of the loaded scenes
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> Operations = new List<AsyncOperation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<GameObject> batchRoots = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int batch;
        internal static int ActiveSceneHandle;
        internal static int frameCount;
        /// <summary>
        /// Every frame advances time, deltaTime and realtimeSinceStartup by this fixed step (one
        /// thirtieth of a second by default), so WaitForSeconds(1) resumes after 30 frames; in
        /// Unity these follow the wall clock and differ from frame to frame.
        /// </summary>
        internal static float time, deltaTime, realtime, step = 1f / 30f;
        internal static bool endOfFrame, quitRequested, quitSent;

        internal static void Reset()
        {
            foreach (GameObject go in Roots.ToArray()) DestroyNow(go);
            Roots.Clear(); Behaviours.Clear(); Coroutines.Clear(); Operations.Clear(); destroyQueue.Clear(); batchRoots.Clear();
            batch = 0; ActiveSceneHandle = 0; frameCount = 0; time = deltaTime = realtime = 0f;
            endOfFrame = quitRequested = quitSent = false;
        }

        // ---- lifetimes ----------------------------------------------------------------------------
        internal static void BeginBatch() { batch++; }
        internal static void EndBatch(GameObject go)
        {
            if (go != null && !batchRoots.Contains(go)) batchRoots.Add(go);
            if (--batch > 0) return;
            GameObject[] list = batchRoots.ToArray();
            batchRoots.Clear();
            foreach (GameObject g in list) if (!g.destroyed) Refresh(g);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) Behaviours.Add(mb);
            Refresh(c);
        }

        // Brings the component's messages in line with its object's state: Awake on first activity, OnEnable/OnDisable.
        internal static void Refresh(GameObject go)
        {
            if (batch > 0) { if (!batchRoots.Contains(go)) batchRoots.Add(go); return; }
            foreach (Transform t in new List<Transform>(go.tf.Descendants()))
                foreach (Component c in t.go.components.ToArray()) Refresh(c);
        }
        internal static void Refresh(Component c)
        {
            if (c.destroyed || c.go.scene == AssetScene) return;
            if (batch > 0) { if (!batchRoots.Contains(c.go)) batchRoots.Add(c.go); return; }
            if (c.go.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                if (c.GetType().Assembly != typeof(Object).Assembly)
                    try { Fields.Fill(c); } catch (Exception e) { LogException(e); }
                Send(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed) return;
            bool want = c.go.activeInHierarchy && b.enabled && c.awoken;
            if (want && !c.enabledSent) { c.enabledSent = true; Send(c, "OnEnable"); }
            else if (!want && c.enabledSent) { c.enabledSent = false; Send(c, "OnDisable"); }
            if (!c.go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutine(mb, null);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            obj.destroyPending = true;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in new List<Transform>(go.tf.Descendants()))
                    foreach (Component c in t.go.components.ToArray()) DestroyComponent(c);
                if (go.tf.parentTf != null) go.tf.parentTf.children.Remove(go.tf); else Roots.Remove(go);
                foreach (Transform t in new List<Transform>(go.tf.Descendants())) t.go.destroyed = true;
            }
            else if (obj is Transform) Debug.Emit("Destroying the transform component is not allowed.", "", LogType.Error);
            else if (obj is Component c) { DestroyComponent(c); c.go.components.Remove(c); }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledSent) { c.enabledSent = false; Send(c, "OnDisable"); }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour mb) { StopCoroutine(mb, null); Behaviours.Remove(mb); }
        }

        // ---- messages -----------------------------------------------------------------------------
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            return methods[key] = found;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, args.Length == 0 ? null : args);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
        }

        internal static void LogException(Exception e)
        {
            Debug.Emit(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        // ---- the frame ----------------------------------------------------------------------------
        internal static void Frame()
        {
            frameCount++;
            deltaTime = step; time += step; realtime += step;
            Input.NextFrame();
            foreach (MonoBehaviour mb in Behaviours.ToArray())
                if (!mb.destroyed && !mb.started && mb.live) { mb.started = true; Send(mb, "Start"); }
            Each("Update");
            RunCoroutines();
            Each("LateUpdate");
            endOfFrame = true;
            RunCoroutines();
            endOfFrame = false;
            foreach (AsyncOperation op in Operations.ToArray()) op.Tick();
            Operations.RemoveAll(op => op.isDone);
            for (int i = 0; i < destroyQueue.Count; i++)
                if (destroyQueue[i].Value <= time) { Object o = destroyQueue[i].Key; destroyQueue.RemoveAt(i--); if (!o.destroyed) DestroyNow(o); }
            SceneManagement.SceneManager.LoadPending();
            if (quitRequested && !quitSent)
            {
                quitSent = true;
                foreach (MonoBehaviour mb in Behaviours.ToArray()) if (!mb.destroyed) Send(mb, "OnApplicationQuit");
            }
        }
        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.live && FindMethod(mb.GetType(), message, 0) != null) Send(mb, message);
        }

        // ---- coroutines ---------------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.go.activeInHierarchy)
            {
                Debug.Emit("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", "", LogType.Error);
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        // Stops one coroutine of the owner, or all of them when `which` is null.
        internal static void StopCoroutine(MonoBehaviour owner, Coroutine which)
        {
            foreach (Coroutine c in Coroutines.ToArray())
                if (c.owner == (object)owner && (which == null || c == which)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            Coroutines.Remove(c);
            foreach (Coroutine w in c.waiters.ToArray())
                if (!w.done && w.wait == c)
                {
                    if (w.owner.destroyed || !w.owner.go.activeInHierarchy) Finish(w);
                    else Step(w);
                }
        }

        // Runs the body to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            c.wait = y; c.frame = frameCount; c.until = 0f;
            if (y is WaitForSeconds s) c.until = time + s.seconds;
            else if (y is WaitForEndOfFrame) { if (endOfFrame) c.frame = frameCount + 1; }
            else if (y is Coroutine co) { if (co.done) c.wait = null; else co.waiters.Add(c); }
            else if (y is IEnumerator e && !(y is CustomYieldInstruction))
            {
                Coroutine child = StartCoroutine(c.owner, e);
                if (child == null || child.done) c.wait = null;
                else { c.wait = child; child.waiters.Add(c); }
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c)) Step(c);
            }
        }
        static bool Ready(Coroutine c)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame && frameCount >= c.frame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return time >= c.until;
            if (w is Coroutine) return false;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Networking.UnityWebRequest rq) return rq.isDone;
            return frameCount > c.frame;
        }

        // ---- finding ------------------------------------------------------------------------------
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject root in Roots.ToArray())
            {
                if (root.destroyed) continue;
                foreach (Transform t in root.tf.Descendants())
                {
                    if (!includeInactive && !t.go.activeInHierarchy) continue;
                    if (type.IsInstanceOfType(t.go)) yield return t.go;
                    foreach (Component c in t.go.components.ToArray())
                        if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static Component PlaceholderAdd(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            Component c = go.AddComponent(type);
            c.placeholder = true;
            return c;
        }

        // ---- Instantiate --------------------------------------------------------------------------
        internal static Object Instantiate(Object original, Transform parent, bool worldStays)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.go;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                Object copy = (Object)Fields.Copy(original, map, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = null;
            BeginBatch();
            try
            {
                clone = CloneTree(srcGo, map);
                foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                    if (kv.Key is Component c && !(c is Transform)) Fields.CopyComponent(c, (Component)kv.Value, map);
                clone.name = srcGo.name + "(Clone)";
                if (parent != null) clone.tf.SetParent(parent, worldStays);
            }
            finally { EndBatch(clone); }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject g, Dictionary<object, object> map)
        {
            GameObject c = new GameObject(g.name, g.tf is RectTransform) { placeholder = g.placeholder };
            c.active = g.active; c.tag = g.tag;
            map[g] = c; map[g.tf] = c.tf;
            c.tf.CopyLocal(g.tf);
            foreach (Component comp in g.components.ToArray())
            {
                if (comp is Transform || comp.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(comp.GetType(), true);
                cc.go = c; cc.placeholder = comp.placeholder;
                c.components.Add(cc);
                map[comp] = cc;
                if (cc is MonoBehaviour mb) Behaviours.Add(mb);
            }
            foreach (Transform child in g.tf.children.ToArray())
            {
                if (child.go.destroyed) continue;
                GameObject cc = CloneTree(child.go, map);
                Roots.Remove(cc);
                cc.tf.parentTf = c.tf;
                c.tf.children.Add(cc.tf);
            }
            return c;
        }
    }

    // Serialized fields as Unity sees them: copying for Instantiate, and filling the null ones before Awake.
    internal static class Fields
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        // Instance fields Unity would serialize; for the engine's own types, all of their state.
        internal static FieldInfo[] Of(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (t == typeof(MonoBehaviour)) continue;
                    if (t.Assembly == engine ? typeof(Delegate).IsAssignableFrom(f.FieldType)
                        : f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engine
                || (t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);
        }

        internal static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            foreach (FieldInfo f in Of(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, false));
        }

        // Deep copy of serialized data; engine objects map to their clones, or stay shared when outside the copy.
        internal static object Copy(object v, Dictionary<object, object> map, bool root)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (!root && v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Events.UnityEventBase) return map[v] = Activator.CreateInstance(t, true);  // runtime listeners stay behind
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, false), i);
                return na;
            }
            if (IsList(t))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(Copy(e, map, false));
                return nl;
            }
            if (t.IsValueType && t.Assembly == engine) return v;
            if (!(root || t.Assembly == engine || (t.IsSerializable && t.Assembly != typeof(object).Assembly))) return v;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (bt != typeof(Object)) f.SetValue(copy, Copy(f.GetValue(v), map, false));
            if (copy is Object oc) oc.placeholder = ((Object)v).placeholder;
            return copy;
        }

        // Before Awake: null engine-object fields get the scene's object of that type (or a blank placeholder);
        // null arrays, lists and strings get empty ones, as the Inspector leaves them.
        internal static void Fill(Component c)
        {
            foreach (FieldInfo f in Of(c.GetType()))
            {
                Type ft = f.FieldType;
                if (!ReferenceEquals(f.GetValue(c), null)) continue;
                if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (IsList(ft)) f.SetValue(c, Activator.CreateInstance(ft));
                else if (ft == typeof(string)) f.SetValue(c, "");
                else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, SceneObjectOrPlaceholder(ft, f.Name, c));
            }
        }

        static string Norm(string n)
        {
            n = n.ToLowerInvariant();
            if (n.StartsWith("m_")) n = n.Substring(2);
            return n.Replace("_", "").Replace(" ", "");
        }

        // A GameObject or Transform is matched by name (any object would do otherwise); other components by type,
        // the one with the field's name first.
        static Object SceneObjectOrPlaceholder(Type ft, string field, Component owner)
        {
            bool byName = ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform) || ft == typeof(Object);
            Object first = null;
            string want = Norm(field);
            foreach (Object o in Engine.FindObjects(ft, true))
            {
                if (o == (object)owner) continue;
                if (Norm(o.name) == want) return o;
                if (first == null && !byName) first = o;
            }
            if (first != null) return first;
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract && ft != typeof(Component)) return null;
                GameObject go = new GameObject(field, true) { placeholder = true };
                go.tf.SetParent(owner.transform, false);
                if (ft == typeof(GameObject)) return go;
                if (ft == typeof(Component) || typeof(Transform).IsAssignableFrom(ft)) return ft == typeof(RectTransform) ? go.AddComponent<RectTransform>() : go.tf;
                return Engine.PlaceholderAdd(go, ft);
            }
            return Blank(ft);
        }

        internal static Object Blank(Type t)
        {
            if (t.IsAbstract) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { o = (Object)RuntimeHelpers.GetUninitializedObject(t); }
            o.placeholder = true;
            return o;
        }
    }
}
