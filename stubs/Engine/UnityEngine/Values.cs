// Stand-in of the game engine (UnityEngine): value types Rect, Bounds, Ray, RaycastHit, LayerMask and Random.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Small engine value types. Rect and Bounds hold plain numbers, and Bounds also gives the slab
    /// ray test that raycasts use. Ray keeps its direction normalised, LayerMask hands out layer
    /// numbers by name, and Random draws from one shared generator that Reset reseeds.
    /// </summary>
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() => string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }
        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 a = min, b = max;
            return new Vector3(System.Math.Clamp(p.x, a.x, b.x), System.Math.Clamp(p.y, a.y, b.y), System.Math.Clamp(p.z, a.z, b.z));
        }
        // From inside the box the distance is the (negative) one back to where the line enters it.
        public bool IntersectRay(Ray ray, out float distance) => Slab(ray.origin, ray.direction, out distance, out _, true);

        // Slab test. Physics' raycasts pass inside = false: no hit from inside a collider, as in the engine.
        internal bool Slab(Vector3 o, Vector3 d, out float t, out Vector3 normal, bool inside)
        {
            t = 0; normal = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
            Vector3 a = min, b = max;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? a.x : i == 1 ? a.y : a.z, hi = i == 0 ? b.x : i == 1 ? b.y : b.z;
                if (System.Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = di > 0 ? -1 : 1; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0 || (!inside && (axis < 0 || tmin < 0))) return false;
            t = tmin;
            if (axis >= 0) normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            return true;
        }
        public override string ToString() => string.Format("Center: {0}, Extents: {1}", center, extents);
    }

    public struct Ray
    {
        Vector3 dir;
        public Vector3 origin;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
        public override string ToString() => string.Format("Origin: {0}, Dir: {1}", origin, dir);
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; set; }
        /// <summary>
        /// This is always the collider's transform here, where Unity gives the attached rigidbody's
        /// transform when the collider has one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct LayerMask
    {
        // The project's layer table is not available: the engine's built-in layers, and each other name
        // gets the next free user layer (8..31) the first time it is asked for.
        static readonly List<string> names = new List<string>(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" });
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            lock (names)
            {
                int i = names.IndexOf(name);
                if (i >= 0) return i;
                if (names.Count >= 32) return -1;
                names.Add(name);
                return names.Count - 1;
            }
        }
        public static string LayerToName(int layer) { lock (names) return layer >= 0 && layer < names.Count ? names[layer] : ""; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        // For EngineHost.Reset: the same numbers in every test.
        internal static void Reset() => rng = new System.Random(0);
        // float: both ends included; int: max excluded (min when max <= min).
        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(0, 16777217) / 16777216.0);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.x * v.x + v.y * v.y <= 1f) return v;
                }
            }
        }
    }
}
