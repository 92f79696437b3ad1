// Replacement for Thread Ninja (CielaSpike): StartCoroutineAsync runs the body on the frame loop as an
// ordinary coroutine; Ninja.JumpBack and Ninja.JumpToUnity change nothing; Task.Wait() waits for the body.
using System;
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
    public static class Ninja
    {
        internal sealed class Jump { }

        public static readonly object JumpBack = new Jump();
        public static readonly object JumpToUnity = new Jump();
    }

    public enum TaskState { Init, Running, Done, Error }

    public class Task
    {
        public TaskState State { get; internal set; }

        public object Wait()
        {
            return new WaitUntil(() => State == TaskState.Done || State == TaskState.Error);
        }

        internal IEnumerator Run(IEnumerator body)
        {
            State = TaskState.Running;
            while (true)
            {
                bool moved;
                try
                {
                    moved = body.MoveNext();
                }
                catch (Exception)
                {
                    State = TaskState.Error;
                    throw;
                }
                if (!moved) break;
                // Jump markers are skipped without yielding, so the body goes on in the same frame
                // on the main thread, where Thread Ninja would switch threads.
                if (body.Current is Ninja.Jump) continue;
                yield return body.Current;
            }
            State = TaskState.Done;
        }
    }

    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
        {
            task = new Task();
            return behaviour.StartCoroutine(task.Run(routine));
        }

        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            return behaviour.StartCoroutineAsync(routine, out _);
        }
    }
}
