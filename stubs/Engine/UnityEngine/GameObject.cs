// Stand-in of the game engine (UnityEngine): GameObject, a named, tagged holder of components in the scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy, prefab, destroying;
        bool _active = true;
        public Transform transform { get; }
        /// <summary>
        /// Any string can be set as a tag here, while Unity throws a UnityException when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { go = this };
            this.components.Add(transform);
            Scene.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => _active;
        internal void SetActiveFlag(bool v) { _active = v; }
        // Active in the chain of parents, whether or not in the scene (prefabs are out of it).
        internal bool activeChain => _active && (transform.parent == null || transform.parent.go.activeChain);
        // An object being destroyed is out of it already while its scripts get OnDisable and OnDestroy.
        internal bool inScene => !destroyed && !destroying && !transform.root.go.prefab;
        public bool activeInHierarchy => activeChain && inScene;

        public void SetActive(bool value)
        {
            if (Alive(_active) == value) return;
            var all = Lifecycle.Hierarchy(this).ToList();
            var was = all.Select(g => g.activeInHierarchy).ToList();
            _active = value;
            Lifecycle.ActiveChanged(all, was);
        }

        public bool CompareTag(string t) => tag == t;

        public Component AddComponent(Type t) => Lifecycle.Add(this, t);
        public T AddComponent<T>() where T : Component => (T)Lifecycle.Add(this, typeof(T));

        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        IEnumerable<T> InChildren<T>(bool inactive) =>
            Lifecycle.Hierarchy(this).Where(g => inactive || g.activeChain).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>();
        public T GetComponentInChildren<T>() => InChildren<T>(false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var tr = transform; tr != null; tr = tr.parent)
                if (tr.go.activeChain)
                    foreach (var c in tr.go.components) if (c is T t && !c.destroyed) return t;
            return default;
        }

        public void SendMessage(string m) => SendMessage(m, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string m, object v) => SendMessage(m, v, SendMessageOptions.RequireReceiver);
        public void SendMessage(string m, SendMessageOptions o) => SendMessage(m, null, o);
        public void SendMessage(string m, object v, SendMessageOptions o) => Messages.Send(new[] { this }, m, v, o);
        public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        {
            var list = new List<GameObject>();
            for (var t = transform; t != null; t = t.parent) list.Add(t.go);
            Messages.Send(list, m, v, o);
        }
        public void SendMessageUpwards(string m, SendMessageOptions o) => SendMessageUpwards(m, null, o);
        public void BroadcastMessage(string m) => BroadcastMessage(m, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string m, object v) => BroadcastMessage(m, v, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string m, SendMessageOptions o) => BroadcastMessage(m, null, o);
        public void BroadcastMessage(string m, object v, SendMessageOptions o) => Messages.Send(Lifecycle.Hierarchy(this).Where(g => g.activeInHierarchy).ToList(), m, v, o);

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in Scene.Roots())
                    if (r.name == parts[0] && r.activeInHierarchy)
                    {
                        var t = r.transform.Find(parts[1]);
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            return Scene.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// A tag that is not defined in the project gives an empty array here, while Unity throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Scene.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
