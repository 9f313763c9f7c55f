// Stand-in of the game engine (UnityEngine): Instantiate's copy of an object, its hierarchy and its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // The fields a copy takes: those of the object's own classes, not the engine's bookkeeping in Object/Component/Behaviour/MonoBehaviour/Transform.
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var fs)) return fs;
            var list = new List<FieldInfo>();
            // This takes private fields that carry no SerializeField attribute too, while Unity's
            // Instantiate copies only the fields its serializer keeps, so such fields keep their
            // initial values there.
            for (var b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(Component) && b != typeof(Behaviour)
                 && b != typeof(MonoBehaviour) && b != typeof(Transform); b = b.BaseType)
                list.AddRange(b.GetFields(Flags).Where(f => !f.IsNotSerialized && !f.IsInitOnly));
            return fieldCache[t] = list.ToArray();
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                var copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                map[original] = copy;
                foreach (var f in Fields(original.GetType())) Set(f, copy, Copy(f.GetValue(original), map, 0));
                return copy;
            }
            var pairs = new List<(Component from, Component to)>();
            Lifecycle.Deferred(() =>
            {
                foreach (var g in Lifecycle.Hierarchy(srcGo).ToList())
                {
                    var n = new GameObject(g == srcGo ? g.name + "(Clone)" : g.name) { tag = g.tag, layer = g.layer };
                    n.SetActiveFlag(g.activeSelf);
                    map[g] = n; map[g.transform] = n.transform;
                    var t = n.transform;
                    if (g == srcGo)
                    {
                        t.localPosition = position ?? g.transform.position;
                        t.localRotation = rotation ?? g.transform.rotation;
                    }
                    else
                    {
                        t._parent = (Transform)map[g.transform.parent];
                        t._parent.children.Add(t);
                        t.localPosition = g.transform.localPosition;
                        t.localRotation = g.transform.localRotation;
                    }
                    t.localScale = g.transform.localScale;
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is Transform || c.destroyed) continue;
                        var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                        nc.go = n;
                        n.components.Add(nc);
                        if (c is Behaviour b) ((Behaviour)nc).SetEnabledFlag(b.enabled);
                        if (nc is MonoBehaviour mb) mb.bornFrame = Time.frameCount;
                        map[c] = nc;
                        pairs.Add((c, nc));
                    }
                }
                foreach (var (from, to) in pairs)
                    foreach (var f in Fields(from.GetType())) Set(f, to, Copy(f.GetValue(from), map, 0));
                foreach (var (_, to) in pairs) if (to is MonoBehaviour mb) Lifecycle.Activate(mb);
            });
            return (Object)map[original];
        }

        // Other collections (dictionaries, sets ...) are not copied: the copy keeps the one its constructor made.
        static readonly object Keep = new object();
        static void Set(FieldInfo f, object target, object v) { if (v != Keep) f.SetValue(target, v); }
        static object Item(object v, Dictionary<object, object> map, int depth) { var n = Copy(v, map, depth); return n == Keep ? v : n; }

        // A field's value in the copy: objects of the hierarchy remapped, arrays and lists copied,
        // the game's own serializable classes copied, other references shared.
        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            var t = v.GetType();
            // A delegate is rebound to the copy here, while Unity does not copy plain delegate
            // fields at all.
            if (v is Delegate d) return Rebind(d, map);
            if (t.IsValueType || v is string || v is Type) return v;
            // An object reached twice is copied once here, so the clone shares it just as the
            // original did, while Unity's serializer copies plain classes by value and gives each
            // field its own copy.
            if (map.TryGetValue(v, out var done)) return done;
            if (depth > 16) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Item(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(Item(e, map, depth + 1));
                return nl;
            }
            if (v is IEnumerable) return Keep;
            if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
            {
                var nv = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = nv;
                for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (var f in b.GetFields(Flags)) if (!f.IsInitOnly) Set(f, nv, Copy(f.GetValue(v), map, depth + 1));
                return nv;
            }
            return v;
        }

        // A delegate bound to an object of the hierarchy is bound to its copy.
        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            Delegate r = null;
            foreach (var p in d.GetInvocationList())
                r = Delegate.Combine(r, p.Target != null && map.TryGetValue(p.Target, out var n) ? Delegate.CreateDelegate(p.GetType(), n, p.Method) : p);
            return r;
        }
    }
}
