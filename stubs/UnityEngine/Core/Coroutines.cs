// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;          // what the body yielded last
        internal int frame;            // frame of that yield
        internal float until;          // game time a WaitForSeconds ends
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    // Completes at the end of a frame: after `frames` frames, and, for a scene load, only once activation is allowed
    // (progress holds at 0.9 until then).
    public class AsyncOperation : YieldInstruction
    {
        readonly int frames;
        readonly Action activate;
        readonly Func<bool> doneWhen;
        int ticks;
        bool done;
        float prog;

        internal AsyncOperation(int frames, Action activate)
        {
            this.frames = frames; this.activate = activate;
            allowSceneActivation = true;
            Engine.Operations.Add(this);
        }
        internal AsyncOperation(Func<bool> doneWhen) { this.doneWhen = doneWhen; allowSceneActivation = true; }
        public bool isDone { get { return done || (doneWhen != null && doneWhen()); } }
        public float progress { get { return isDone ? 1f : prog; } }
        public bool allowSceneActivation { get; set; }

        internal void Tick()
        {
            if (done) return;
            ticks++;
            prog = activate == null ? Math.Min(1f, (float)ticks / frames) : Math.Min(0.9f, 0.9f * ticks / frames);
            if (ticks < frames || (activate != null && !allowSceneActivation)) return;
            activate?.Invoke();
            prog = 1f;
            done = true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object loaded;
        internal ResourceRequest(Object asset) : base(1, null) { loaded = asset; }
        public Object asset { get { return loaded; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object loaded;
        internal AssetBundleRequest(Object asset) : base(1, null) { loaded = asset; }
        public Object asset { get { return loaded; } }
    }

    // No bundles are here: an asset asked of a bundle is found as Resources.Load finds it (registered, file, placeholder).
    public class AssetBundle : Object
    {
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return new AssetBundleRequest(Resources.Find(name, typeof(T))); }
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }
}
