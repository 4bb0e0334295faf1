// Stand-in for Unity's physics: box colliders, raycasts against them and trigger overlaps.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// Only BoxCollider overrides this, so other collider shapes are never hit here, while
        /// Unity raycasts against every shape.
        /// </summary>
        internal virtual bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            distance = 0;
            return false;
        }

        internal virtual bool Overlaps(Collider other) => false;
    }

    /// <summary>An oriented box: centre and size in the object's space, scale ignored.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 WorldCenter => transform.position + transform.rotation * center;

        /// <summary>Slab test in the box's own space; a ray starting inside hits at distance 0.</summary>
        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (origin - WorldCenter), d = inv * direction;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            float near = 0, far = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-7f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return false;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }

        Vector3 Extents()
        {
            Quaternion r = transform.rotation;
            Vector3 a = r * new Vector3(size.x / 2, 0, 0), b = r * new Vector3(0, size.y / 2, 0), c = r * new Vector3(0, 0, size.z / 2);
            return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
        }

        /// <summary>Compares the boxes' world-aligned bounds.</summary>
        internal override bool Overlaps(Collider other)
        {
            if (!(other is BoxCollider box)) return false;
            Vector3 d = WorldCenter - box.WorldCenter, e = Extents() + box.Extents();
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }
    }

    /// <summary>
    /// An empty component here: unlike Unity's Rigidbody, it has no mass, velocity or simulation.
    /// </summary>
    public class Rigidbody : Component { }

    public class Collision2D { }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

        /// <summary>The nearest enabled collider of an active object within maxDistance, triggers included.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            direction = direction.normalized;
            // A ray starting inside a box hits it at distance 0 here; Unity's Physics.Raycast does
            // not report colliders that contain the ray's origin.
            foreach (Collider c in Engine.colliders)
                if (c.enabled && c.gameObject.activeInHierarchy && c.Raycast(origin, direction, out float d) && d <= maxDistance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = d };
            return hitInfo.collider != null;
        }
    }
}
