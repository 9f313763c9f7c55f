// Stand-in of the game engine (UnityEngine): physics from the colliders' axis-aligned bounds: bodies move by their velocity and stop
// against solid colliders (no rotation, friction or bounce); queries and contacts.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static readonly HashSet<Pair> ignored = new HashSet<Pair>();
        static readonly HashSet<int> ignoredLayers = new HashSet<int>(); // the project's layer collision matrix: pairs that never touch
        static Dictionary<Pair, bool> contacts = new Dictionary<Pair, bool>(); // pair -> is a trigger contact

        // An unordered pair of colliders, compared by reference.
        readonly struct Pair : System.IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) => (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        static List<Collider> Live()
        {
            var l = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.Live) l.Add(c);
            return l;
        }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return;
            if (ignore) ignored.Add(new Pair(a, b)); else ignored.Remove(new Pair(a, b));
        }

        // Set by the host as the project's settings (layers whose colliders never touch); queries are not affected.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int k = System.Math.Min(layer1, layer2) * 32 + System.Math.Max(layer1, layer2);
            if (ignore) ignoredLayers.Add(k); else ignoredLayers.Remove(k);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            if (direction.sqrMagnitude < 1e-12f) return false;
            Vector3 d = direction.normalized;
            bool any = false;
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!c.bounds.Slab(origin, d, out float t, out Vector3 n, false) || t > maxDistance) continue;
                if (any && t >= hitInfo.distance) continue;
                any = true;
                hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
            }
            return any;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var r = new List<Collider>();
            foreach (var c in Live())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) r.Add(c);
            return r.ToArray();
        }

        static bool Ignored(Pair p)
        {
            int la = p.a.gameObject.layer, lb = p.b.gameObject.layer;
            return ignored.Contains(p) || ignoredLayers.Contains(System.Math.Min(la, lb) * 32 + System.Math.Max(la, lb));
        }

        // Called by the frame loop after each FixedUpdate pass: bodies move, then trigger and collision messages from overlapping bounds.
        public static void Simulate(float step)
        {
            var cols = Live();
            var bodies = new Rigidbody[cols.Count];
            for (int i = 0; i < cols.Count; i++) bodies[i] = cols[i].attachedRigidbody;
            Move(cols, bodies, step);
            var boxes = new Bounds[cols.Count];
            for (int i = 0; i < cols.Count; i++) boxes[i] = cols[i].bounds;
            var now = new Dictionary<Pair, bool>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra != null && ReferenceEquals(ra, rb)) continue;
                    bool trigger = cols[i].isTrigger || cols[j].isTrigger;
                    if (!trigger && !(ra != null && !ra.isKinematic || rb != null && !rb.isKinematic)) continue;
                    var p = new Pair(cols[i], cols[j]);
                    if (Ignored(p) || !boxes[i].Intersects(boxes[j])) continue;
                    now[p] = trigger;
                }
            var before = contacts;
            contacts = now;
            // Trigger messages first (a trigger around a body is entered before the body is reached).
            foreach (var kv in now.OrderBy(kv => !kv.Value))
                Send(kv.Key, kv.Value, before.TryGetValue(kv.Key, out bool was) && was == kv.Value ? "Stay" : "Enter");
            foreach (var kv in before)
                if (!now.TryGetValue(kv.Key, out bool t) || t != kv.Value) Send(kv.Key, kv.Value, "Exit");
        }

        // Every non-kinematic body gains gravity (when it uses it) and moves by its velocity; each of its solid colliders is then pushed
        // out of the other solid colliders it overlaps, along the axis of least overlap, and the velocity into them on that axis stops.
        static void Move(List<Collider> cols, Rigidbody[] bodies, float step)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * step;
                rb.position += rb.velocity * step;
                for (int i = 0; i < cols.Count; i++)
                {
                    if (!ReferenceEquals(bodies[i], rb) || cols[i].isTrigger) continue;
                    for (int j = 0; j < cols.Count; j++)
                        if (!ReferenceEquals(bodies[j], rb) && !cols[j].isTrigger && !Ignored(new Pair(cols[i], cols[j]))) PushOut(rb, cols[i].bounds, cols[j].bounds);
                }
            }
        }

        static void PushOut(Rigidbody rb, Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            var o = new[] { e.x - System.Math.Abs(d.x), e.y - System.Math.Abs(d.y), e.z - System.Math.Abs(d.z) };
            if (o[0] <= 1e-5f || o[1] <= 1e-5f || o[2] <= 1e-5f) return;
            int k = o[0] <= o[1] && o[0] <= o[2] ? 0 : o[1] <= o[2] ? 1 : 2;
            float side = d[k] >= 0 ? 1 : -1;
            var push = Vector3.zero; push[k] = side * o[k];
            rb.position += push;
            var v = rb.velocity;
            if (v[k] * side < 0) { v[k] = 0; rb.velocity = v; }
        }

        static void Send(Pair p, bool trigger, string phase)
        {
            if (phase != "Exit" && !(p.a.Live && p.b.Live)) return; // a collider turned off by an earlier message this step
            if (trigger) { Tell(p.a, "OnTrigger" + phase, p.b); Tell(p.b, "OnTrigger" + phase, p.a); return; }
            Tell(p.a, "OnCollision" + phase, MakeCollision(p.a, p.b));
            Tell(p.b, "OnCollision" + phase, MakeCollision(p.b, p.a));
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            var col = new Collision { collider = other, rigidbody = other ? other.attachedRigidbody : null };
            var cp = new ContactPoint();
            if (self && other)
            {
                Bounds a = self.bounds, b = other.bounds;
                cp.point = b.ClosestPoint(a.center);
                Vector3 n = a.center - cp.point;
                cp.normal = n.sqrMagnitude > 1e-12f ? n.normalized : Vector3.up;
            }
            col.contacts = new[] { cp };
            return col;
        }

        // To the collider's object and, if another, the object of its Rigidbody; no receiver required.
        static void Tell(Collider c, string message, object arg)
        {
            if (!c || !c.gameObject) return;
            var rb = c.attachedRigidbody;
            Deliver(c.gameObject, message, arg);
            if (rb && !ReferenceEquals(rb.gameObject, c.gameObject)) Deliver(rb.gameObject, message, arg);
        }

        static void Deliver(GameObject go, string message, object arg)
        {
            if (!go || !go.activeInHierarchy) return;
            try { go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); }
            catch (System.Exception e) { Debug.LogException(e); }
        }
    }
}
