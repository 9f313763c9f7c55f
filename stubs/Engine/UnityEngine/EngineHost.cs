// Stand-in of the game engine (UnityEngine): EngineHost, the frame loop and scene registry that the Player and the tests drive.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Game seconds per frame.
        public static float FrameTime { get; set; } = 0.02f;

        public static void RegisterScene(string name, Action build)
        {
            if (!Scene.scenes.ContainsKey(name)) Scene.order.Add(name);
            Scene.scenes[name] = build;
        }

        // Keeps the object out of the scene as a prefab (active, never updated or found, not destroyed by loads) to Instantiate from.
        public static GameObject Prefab(GameObject go)
        {
            if (go.transform.parent != null) go.transform.SetParent(null);
            var all = Lifecycle.Hierarchy(go).ToList();
            var was = all.ConvertAll(g => g.activeInHierarchy);
            go.prefab = true;
            Lifecycle.ActiveChanged(all, was);
            go.SetActiveFlag(true);
            return go;
        }

        // One frame: Start for new scripts, FixedUpdate steps (each followed by Physics.Simulate), Update, Invoke,
        // coroutines, LateUpdate, end of frame (its coroutines, destroys, level loads).
        public static void Frame()
        {
            Scene.inFrame = true;
            try
            {
                Time.frameCount++;
                Time.Advance(FrameTime);
                Starts();
                var dt = Time.deltaTime;
                while (Time.NextFixedStep())
                {
                    Pass("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                Time.deltaTime = dt;
                Starts();
                Pass("Update");
                Invokes.Run();
                Coroutines.Run(Coroutine.Wait.Frame);
                Pass("LateUpdate");
                Coroutines.Run(Coroutine.Wait.EndOfFrame);
                Scene.RunDestroys();
                Scene.RunLoads();
            }
            finally { Scene.inFrame = false; }
        }

        // The project's script execution order: in a frame, scripts of a type with a higher number start after the others (0 when not set).
        public static readonly System.Collections.Generic.Dictionary<Type, int> ScriptOrder = new System.Collections.Generic.Dictionary<Type, int>();

        static void Starts()
        {
            foreach (var mb in Scene.Behaviours().OrderBy(mb => ScriptOrder.TryGetValue(mb.GetType(), out var o) ? o : 0))
                if (!mb.started && mb.bornFrame < Time.frameCount && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    Lifecycle.Message(mb, "Start");
                }
        }
        static void Pass(string name)
        {
            foreach (var mb in Scene.Behaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Lifecycle.Message(mb, name);
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        // As many frames as make that many seconds at FrameTime.
        public static void RunSeconds(float gameSeconds) => RunFrames((int)Math.Ceiling(gameSeconds / FrameTime - 1e-4));
        // Runs frames (sleeping a little between them, so that outside work such as HTTP can finish) until done or the real-time timeout.
        public static bool RunUntil(Func<bool> done, float realSecondsTimeout = 10)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > realSecondsTimeout) return false;
                Frame();
                Thread.Sleep(2);
            }
            return true;
        }

        // The message to every active GameObject, no receiver required (Photon's callbacks).
        public static void SendToAll(string message, params object[] args) =>
            Messages.Send(Scene.Live().ToList(), message, args ?? new object[] { null }, false);

        // Destroys every object and clears PlayerPrefs, Input, Resources, time, screen and scene state, and seeds Random; registered scenes stay (for tests).
        public static void Reset()
        {
            Scene.Reset();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Screen.Reset();
            Resources.Clear();
            Time.Reset();
            Random.Reset();
        }
    }
}
