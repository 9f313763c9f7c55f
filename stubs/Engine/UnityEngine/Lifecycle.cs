// Stand-in of the game engine (UnityEngine): the scripts' lifecycle calls and messages, found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        static int deferDepth;
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();

        // Methods of that name on the script's class and its bases (most derived first).
        internal static MethodInfo[] Methods(Type t, string name)
        {
            if (cache.TryGetValue((t, name), out var ms)) return ms;
            var list = new List<MethodInfo>();
            for (var b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType)
                foreach (var m in b.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            return cache[(t, name)] = list.ToArray();
        }
        internal static MethodInfo FindMethod(Type t, string name, int argc) => Methods(t, name).FirstOrDefault(m => m.GetParameters().Length == argc);

        // Arguments for calling m with the given values (types as written), or null when they don't fit.
        internal static object[] Fit(MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            if (ps.Length == args.Length && ps.Zip(args, (p, a) => a == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a)).All(x => x)) return args;
            if (ps.Length == 1 && ps[0].ParameterType == typeof(object[])) return new object[] { args };
            if (ps.Length == 0) return new object[0];
            if (ps.Length == 1 && args.Length == 0) return new[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
            return null;
        }

        // Calls m on the script; exceptions are logged; an IEnumerator result runs as a coroutine.
        internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            object r;
            try { r = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
            catch (Exception e) { Debug.LogException(e); return; }
            // Any IEnumerator result runs as a coroutine here, one from Awake too, while Unity
            // does not run an IEnumerator Awake as a coroutine.
            if (r is IEnumerator routine && mb.gameObject != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
        }
        internal static void Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m != null) Call(mb, m, null);
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.children.ToArray())
                foreach (var g in Hierarchy(c.go)) yield return g;
        }

        internal static Component Add(GameObject go, Type t)
        {
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError("AddComponent: not a component type: " + t); return null; }
            if (t == typeof(Transform)) return go.transform;
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in r.types)
                    if (need != null && go.GetComponent(need) == null) Add(go, need);
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) { mb.bornFrame = Time.frameCount; Activate(mb); }
            return c;
        }

        // Builds objects with Awake/OnEnable held back until the end (as a scene's objects get theirs after loading).
        internal static void Deferred(Action build)
        {
            deferDepth++;
            try { build(); }
            finally
            {
                if (--deferDepth == 0)
                {
                    var list = deferred.ToArray();
                    deferred.Clear();
                    foreach (var mb in list) Activate(mb);
                }
            }
        }
        internal static void Defer(MonoBehaviour mb) { if (!deferred.Contains(mb)) deferred.Add(mb); }

        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy) return;
            if (deferDepth > 0) { Defer(mb); return; }
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (!mb.enableSent && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.enableSent = true; Message(mb, "OnEnable"); }
        }
        internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (mb.enableSent) { mb.enableSent = false; Message(mb, "OnDisable"); }
            if (stopCoroutines) Coroutines.Stop(mb, c => true);
        }
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.go == null || mb.destroyed) return;
            if (mb.enabled) Activate(mb); else Deactivate(mb, false);
        }
        internal static void ActiveChanged(List<GameObject> all, List<bool> was)
        {
            for (int i = 0; i < all.Count; i++)
            {
                bool now = all[i].activeInHierarchy;
                if (now == was[i]) continue;
                foreach (var mb in all[i].components.OfType<MonoBehaviour>().ToArray())
                    if (now) Activate(mb); else Deactivate(mb, true);
            }
        }
    }

    internal static class Messages
    {
        // Sends to every script on the active objects given; a missing receiver is an error unless not required.
        internal static void Send(IList<GameObject> targets, string name, object value, SendMessageOptions o) =>
            Send(targets, name, value == null ? new object[0] : new[] { value }, o == SendMessageOptions.RequireReceiver);

        internal static bool Send(IList<GameObject> targets, string name, object[] args, bool require)
        {
            bool found = false;
            foreach (var go in targets)
            {
                if (go == null || !go.activeInHierarchy) continue;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed) continue;
                    var ms = Lifecycle.Methods(mb.GetType(), name);
                    var fits = ms.Select(m => (m, a: Lifecycle.Fit(m, args))).Where(x => x.a != null).ToList();
                    if (fits.Count == 0) continue;
                    found = true;
                    var best = fits.FirstOrDefault(x => x.m.GetParameters().Length == args.Length);
                    if (best.m == null) best = fits[0];
                    Lifecycle.Call(mb, best.m, best.a);
                }
            }
            if (!found && require)
                Debug.LogError("SendMessage " + name + " has no receiver!" + (targets.Count > 0 && targets[0] != null ? " (" + targets[0].name + ")" : ""));
            return found;
        }
    }
}
