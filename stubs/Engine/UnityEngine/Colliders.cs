// Stand-in of the game engine (UnityEngine): colliders (axis-aligned bounds only), Collision, PhysicMaterial, joints.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        PhysicMaterial _material;
        public PhysicMaterial material { get => _material ??= new PhysicMaterial(); set => _material = value; }

        // The nearest Rigidbody on this object or a parent.
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
        }

        // The world box of a local box (center, size), turned with the transform, as the engine's bounds.
        public Bounds bounds
        {
            // This box is computed even for a disabled collider or an inactive object, while Unity
            // returns empty bounds for them.
            get
            {
                LocalBox(out Vector3 c, out Vector3 s);
                var t = transform;
                Vector3 ls = LossyScale(t);
                Vector3 e = new Vector3(s.x * ls.x, s.y * ls.y, s.z * ls.z) * 0.5f;
                Quaternion q = t.rotation;
                Vector3 ax = q * new Vector3(e.x, 0, 0), ay = q * new Vector3(0, e.y, 0), az = q * new Vector3(0, 0, e.z);
                Vector3 ext = this is SphereCollider ? e : new Vector3(Abs(ax.x) + Abs(ay.x) + Abs(az.x), Abs(ax.y) + Abs(ay.y) + Abs(az.y), Abs(ax.z) + Abs(ay.z) + Abs(az.z));
                Vector3 wc = t.position + q * new Vector3(c.x * ls.x, c.y * ls.y, c.z * ls.z);
                return new Bounds(wc, ext * 2f);
            }
        }
        internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = new Vector3(1, 1, 1); }
        internal bool Live => enabled && gameObject != null && gameObject.activeInHierarchy;

        static float Abs(float f) => System.Math.Abs(f);
        internal static Vector3 LossyScale(Transform t)
        {
            Vector3 s = new Vector3(1, 1, 1);
            for (; t != null; t = t.parent) { var l = t.localScale; s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z); }
            return new Vector3(Abs(s.x), Abs(s.y), Abs(s.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            // A sphere stays round: its radius follows the largest scale axis.
            Vector3 ls = LossyScale(transform);
            float m = System.Math.Max(ls.x, System.Math.Max(ls.y, ls.z)), d = 2 * radius * m;
            c = center; s = new Vector3(d / ls.x, d / ls.y, d / ls.z);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            float d = 2 * radius, h = System.Math.Max(height, d);
            c = center; s = new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
        }
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction2 { get; set; }
        public float staticFriction2 { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    // What a receiver is told about the other side of a contact.
    public class Collision
    {
        /// <summary>
        /// This Collision has no relativeVelocity, impulse or transform, which Unity's Collision
        /// also reports.
        /// </summary>
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    /// <summary>
    /// These joints have no members here, while Unity's joints carry a connected body, anchors and
    /// break force and torque.
    /// </summary>
    public class Joint : Component { }
    public class CharacterJoint : Joint { }
}
