// Stand-in of the game engine (UnityEngine): coroutines, the yield instructions they wait on, and Invoke, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Waits while keepWaiting is true (WWW and AsyncOperation build on it).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    /// <summary>
    /// In this stub, AsyncOperation is a CustomYieldInstruction, so a coroutine that yields one
    /// pushes it as a nested enumerator. The coroutine then polls isDone once a frame and resumes
    /// in the first frame pass that finds it true. In Unity, AsyncOperation derives from
    /// YieldInstruction instead.
    /// </summary>
    public class AsyncOperation : CustomYieldInstruction
    {
        public bool isDone { get; internal set; }
        public override bool keepWaiting => !isDone;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Time, EndOfFrame, Other }
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal float until;
        internal int yieldFrame;
        internal Coroutine waitOn;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName) { this.owner = owner; this.root = root; this.methodName = methodName; stack.Push(root); }

        // Runs until the next yield that waits; false when finished.
        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; stack.Clear(); }
                if (!more)
                {
                    if (stack.Count > 0) stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                yieldFrame = Time.frameCount;
                waitOn = null;
                switch (top.Current)
                {
                    case null: wait = Wait.Frame; return;
                    case WaitForSeconds w: wait = Wait.Time; until = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
                    case Coroutine c: wait = Wait.Other; waitOn = c; if (c.done) continue; return;
                    case IEnumerator e: stack.Push(e); continue;
                    default: wait = Wait.Frame; return;
                }
            }
        }

        internal bool Ready(Wait phase)
        {
            if (done) return false;
            switch (wait)
            {
                case Wait.Frame: return phase == Wait.Frame && Time.frameCount > yieldFrame;
                case Wait.Time: return phase == Wait.Frame && Time.frameCount > yieldFrame && Time.time + 1e-4f >= until;
                case Wait.EndOfFrame: return phase == Wait.EndOfFrame;
                default: return phase == Wait.Frame && (waitOn == null || waitOn.done);
            }
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            all.Add(c);
            c.Step();
            if (c.done) all.Remove(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in all) if (c.owner == (object)owner && which(c)) c.done = true;
            all.RemoveAll(c => c.done);
        }

        internal static void Run(Coroutine.Wait phase)
        {
            foreach (var c in all.ToArray())
                if (c.Ready(phase)) c.Step();
            all.RemoveAll(c => c.done);
        }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour owner; public string method; public float at, repeat; }
        static readonly List<Entry> all = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat) =>
            all.Add(new Entry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        internal static void Cancel(MonoBehaviour owner, string method) => all.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        internal static void Clear() => all.Clear();

        internal static void Run()
        {
            foreach (var e in all.ToArray())
            {
                if (e.owner.destroyed) { all.Remove(e); continue; }
                if (e.at > Time.time + 1e-4f || !all.Contains(e)) continue; // inactive objects' invokes run too (their coroutines stop)
                if (e.repeat > 0) e.at += e.repeat; else all.Remove(e);
                var m = Lifecycle.FindMethod(e.owner.GetType(), e.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                else Lifecycle.Call(e.owner, m, null);
            }
        }
    }
}
