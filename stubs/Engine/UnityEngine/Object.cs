// Stand-in of the game engine (UnityEngine): Object, the base of everything the engine tracks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        string _name = "";
        internal bool destroyed;
        static int nextId;
        int id = ++nextId;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string v) { _name = v ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        internal Object CloneShallow() { var c = (Object)MemberwiseClone(); c.id = ++nextId; return c; }
        /// <summary>
        /// This gives the type's short name, as "Cube (GameObject)", while Unity prints the full
        /// name, as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => id;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) Scene.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) Scene.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => Scene.FindArray(type, false);
        public static T[] FindObjectsOfType<T>() where T : Object => Scene.Find(typeof(T), false).Cast<T>().ToArray();

        // What the engine throws when a script uses a destroyed object through the reference it kept.
        internal T Alive<T>(T value) => destroyed ? throw new MissingReferenceException("The object of type '" + GetType().Name
            + "' has been destroyed but you are still trying to access it.") : value;
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }
}
