// Stand-in of the game engine (UnityEngine): Transform, position/rotation/scale in a parent-child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only local position, rotation and scale are stored. World values are worked out through the
    /// parent chain on every get and turned back into local values on every set. SetParent keeps
    /// the world pose unless told not to, refuses to make a cycle and reports activity changes for
    /// the moved subtree.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p?.Alive(p) == _parent) return;
            for (var t = p; t != null; t = t._parent) if (t == this) { Debug.LogError("Can't parent a transform to its own child"); return; }
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            var all = new List<GameObject>(Lifecycle.Hierarchy(go));
            var was = all.ConvertAll(g => g.activeInHierarchy);
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Lifecycle.ActiveChanged(all, was);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
