// Stand-in of the game engine (UnityEngine): the scene's objects, destroys at the end of the frame, and level loading from the registry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Engine bookkeeping behind the scene: objects holds every GameObject. Destroy calls are
    /// queued in destroys, and RunDestroys carries them out once they are due. DestroyNow tears
    /// down a whole hierarchy: it deactivates the behaviours, sends OnDestroy to the awoken ones
    /// and stops their coroutines and invokes. Load builds a registered scene at once, or queues it
    /// for RunLoads while a frame or another build is running. A non-additive load first removes
    /// the roots not kept, then sends OnLevelWasLoaded.
    /// </summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> order = new List<string>();
        internal static readonly List<(string name, bool additive, AsyncOperation op)> loads = new List<(string, bool, AsyncOperation)>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static bool inFrame, building;

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.inScene).ToArray();
        internal static IEnumerable<GameObject> Roots() => Live().Where(g => g.transform.parent == null);
        internal static IEnumerable<MonoBehaviour> Behaviours() => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        // An array of the type asked for (so that `as T[]` works on it, as callers expect).
        internal static Object[] FindArray(Type type, bool all)
        {
            var found = Find(type, all).ToArray();
            var a = (Object[])Array.CreateInstance(type, found.Length);
            found.CopyTo(a, 0);
            return a;
        }
        internal static IEnumerable<Object> Find(Type type, bool all)
        {
            foreach (var g in all ? objects.ToArray() : Live())
            {
                if (!all && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        internal static void ScheduleDestroy(Object o, float t) => destroys.Add((o, Time.time + t));
        internal static void RunDestroys()
        {
            var due = destroys.Where(d => d.at <= Time.time).ToList();
            destroys.RemoveAll(d => d.at <= Time.time || !d.obj);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = Lifecycle.Hierarchy(g).ToList();
                var mbs = all.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList();
                foreach (var x in all) x.destroying = true;
                foreach (var mb in mbs) Lifecycle.Deactivate(mb, true);
                foreach (var mb in mbs) if (mb.awoken && !mb.destroyed) Lifecycle.Message(mb, "OnDestroy");
                foreach (var mb in mbs) { Coroutines.Stop(mb, c => true); Invokes.Cancel(mb, null); }
                g.transform._parent?.children.Remove(g.transform);
                foreach (var x in all) { foreach (var c in x.components) c.destroyed = true; x.destroyed = true; objects.Remove(x); }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Lifecycle.Deactivate(mb, true);
                    if (mb.awoken) Lifecycle.Message(mb, "OnDestroy");
                    Invokes.Cancel(mb, null);
                }
                c.destroyed = true;
                c.go?.components.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static string NameOf(int index) => index >= 0 && index < order.Count ? order[index] : null;

        internal static AsyncOperation Load(string name, bool additive, AsyncOperation op)
        {
            if (name == null || !scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the scene registry.");
                return op;
            }
            if (inFrame || building) loads.Add((name, additive, op));
            else Build(name, additive, op);
            return op;
        }
        internal static void RunLoads()
        {
            var list = loads.ToArray();
            loads.Clear();
            foreach (var l in list) Build(l.name, l.additive, l.op);
        }
        static void Build(string name, bool additive, AsyncOperation op)
        {
            if (!additive)
                foreach (var r in Roots().ToList())
                    if (!r.dontDestroy && (r.hideFlags & HideFlags.DontSave) == 0) DestroyNow(r);
            building = true;
            try { Lifecycle.Deferred(scenes[name]); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = false; }
            if (op != null) op.isDone = true;
            if (additive) return;
            Application.loadedLevelName = name;
            Application.loadedLevel = order.IndexOf(name);
            Messages.Send(Live().ToList(), "OnLevelWasLoaded", new object[] { Application.loadedLevel }, false);
        }

        internal static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); destroys.Clear(); loads.Clear(); Coroutines.all.Clear(); Invokes.Clear();
            Application.loadedLevelName = ""; Application.loadedLevel = -1;
        }
    }
}
