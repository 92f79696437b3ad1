// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int index;
        public string name { get { return SceneManager.NameOf(index); } }
        public int buildIndex { get { return index; } }
    }

    // One scene is loaded at a time. Loading one destroys the roots not kept by DontDestroyOnLoad and calls the
    // builder that the host registered for it; LoadScene takes effect at the end of the frame.
    public static class SceneManager
    {
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> Scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static int pending = -1;

        internal static void Reset() { Scenes.Clear(); pending = -1; }
        internal static string NameOf(int index) { return Scenes.TryGetValue(index, out KeyValuePair<string, Action> s) ? s.Key : ""; }
        static int IndexOf(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> kv in Scenes) if (kv.Value.Key == name) return kv.Key;
            throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }
        static int Check(int index)
        {
            if (!Scenes.ContainsKey(index)) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
            return index;
        }

        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return new Scene { index = Engine.ActiveSceneHandle }; }

        public static void LoadScene(int sceneBuildIndex) { pending = Check(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { pending = IndexOf(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { int i = Check(sceneBuildIndex); return new AsyncOperation(3, () => LoadNow(i)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { int i = IndexOf(sceneName); return new AsyncOperation(3, () => LoadNow(i)); }

        // Only one scene is ever loaded, and Unity does not unload the last one: nothing to do but say so.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (NameOf(Engine.ActiveSceneHandle) == sceneName)
                Debug.Emit("Unloading the last loaded scene " + sceneName + " is not supported. Please use SceneManager.LoadScene() to switch to another scene.", "", LogType.Warning);
            return null;
        }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            int i = pending;
            pending = -1;
            LoadNow(i);
        }

        internal static void LoadNow(int index)
        {
            foreach (GameObject root in Engine.Roots.ToArray())
                if (root.sceneHandle != Engine.DontDestroyScene) Engine.DestroyNow(root);
            Engine.ActiveSceneHandle = index;
            Engine.BeginBatch();
            try { Scenes[index].Value?.Invoke(); }
            catch (Exception e) { Engine.LogException(e); }
            finally { Engine.EndBatch(null); }
        }
    }
}
