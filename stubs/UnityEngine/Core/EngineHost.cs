// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Host-facing API (not Unity's): what the Unity player would do, for the host program and the tests.
    //   RegisterScene(buildIndex, name, build)  a scene: `build` makes its root objects (Awake/OnEnable run after it returns)
    //   RegisterResource(path, asset)           an asset that Resources.Load(path) returns
    //   Prefab(path, build) -> GameObject       builds a prefab (kept out of the scene, no messages) and registers it;
    //                                           its objects are placeholders: they make missing children and components,
    //                                           except those that build passes to Filled(go)
    //   Filled(go) -> GameObject                a prefab's object that the code fills itself (a list's content): it makes
    //                                           no missing children, so the code finds none of the entries it has not made
    //   LoadScene(buildIndex)                   loads a scene now (boot)
    //   Frame()                                 runs a frame; each advances game time by FrameTime (fixed, so runs repeat)
    //   Run(action)                             runs host code (a click) as an event handler: exceptions are logged
    //   Roots()                                 the live root objects of the loaded scene and DontDestroyOnLoad, in order
    //   PathOf(go) / Find(path)                 "Root/Child/Grandchild" of an object, and the object at such a path
    //                                           (Find takes "Child[2]" for the second of the children called Child)
    //   QuitRequested                           Application.Quit() was called
    //   Pointer(position, held)                 the mouse: where it is (screen pixels) and whether its left button is held,
    //                                           from the next frame on (a drag, for the code that reads Input)
    //   Reset()                                 destroys everything, forgets scenes, resources, prefs cache, log handlers
    //   Log                                     where Debug output goes (stderr unless set; null for none)
    //   Identifier, Version, DeviceId, InternetReachability   plain settings (UNITY_APP_IDENTIFIER, UNITY_APP_VERSION,
    //                                           UNITY_DEVICE_ID); Application.persistentDataPath is UNITY_PERSISTENT_DATA_PATH
    public static class EngineHost
    {
        public static TextWriter Log = Console.Error;
        public static string Identifier = Setting("UNITY_APP_IDENTIFIER", "com.example.game");
        public static string Version = Setting("UNITY_APP_VERSION", "1.0");
        public static string DeviceId = Setting("UNITY_DEVICE_ID", "0123456789abcdef0123456789abcdef");
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static float FrameTime { get { return Engine.step; } set { Engine.step = value; } }
        public static bool QuitRequested { get { return Engine.quitRequested; } }

        static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            SceneManagement.SceneManager.Scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }
        public static void RegisterResource(string path, Object asset) { Resources.Registered[path] = asset; }

        public static GameObject Prefab(string path, Action<GameObject> build)
        {
            GameObject root = NewAsset(Path.GetFileName(path), true);
            Engine.BeginBatch();
            try { build(root); }
            finally { Engine.EndBatch(null); }
            foreach (Transform t in root.tf.Descendants()) t.go.placeholder = !filled.Contains(t.go);
            filled.Clear();
            RegisterResource(path, root);
            return root;
        }
        static readonly HashSet<GameObject> filled = new HashSet<GameObject>();
        public static GameObject Filled(GameObject go) { filled.Add(go); return go; }
        internal static GameObject NewAsset(string name, bool rect)
        {
            GameObject go = new GameObject(name, rect);
            Engine.Roots.Remove(go);
            go.sceneHandle = Engine.AssetScene;
            return go;
        }

        public static void LoadScene(int buildIndex) { SceneManagement.SceneManager.LoadNow(buildIndex); }
        public static void Frame() { Engine.Frame(); }

        // Runs host-side code such as a click as the engine runs an event handler: an exception is logged, not thrown.
        public static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Engine.LogException(e); }
        }

        public static void Pointer(Vector3 position, bool held)
        {
            Input.mouse = position;
            if (held) Input.held.Add(-1); else Input.held.Remove(-1);
        }

        public static GameObject[] Roots() { return Engine.Roots.FindAll(g => !g.destroyed).ToArray(); }

        public static string PathOf(GameObject go)
        {
            StringBuilder sb = new StringBuilder(go.name);
            for (Transform t = go.transform.parent; t != null; t = t.parent) sb.Insert(0, t.name + "/");
            return sb.ToString();
        }
        // A part NAME[n] names the n-th (from 1) of the children called NAME, as same-named clones are.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject root in Roots())
                if (root.name == parts[0])
                {
                    Transform t = root.transform;
                    for (int i = 1; t != null && i < parts.Length; i++)
                    {
                        string name = parts[i];
                        if (name.Length == 0) continue;
                        int n = 1, open = name.LastIndexOf('[');
                        if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out n))
                            name = name.Substring(0, open);
                        else
                            n = 1;
                        Transform found = null;
                        foreach (Transform c in t.children)
                            if (!c.go.destroyed && c.go.name == name && --n == 0) { found = c; break; }
                        t = found;
                    }
                    if (t != null) return t.gameObject;
                }
            return null;
        }

        public static void Reset()
        {
            Engine.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Input.Reset();
        }
    }
}
