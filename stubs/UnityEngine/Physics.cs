// Stand-in for Unity's engine (UnityEngine): sphere and box colliders, ray casts and overlaps, written from the calls the game makes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        internal abstract bool Contains(Vector3 point);
        internal abstract bool Overlaps(Vector3 center, float radius);
        // Distance along the ray to where it enters the collider, or -1.
        internal abstract float Cast(Ray ray);
    }

    /// <summary>
    /// Has no center offset, so the sphere always sits on the transform's position; Unity's
    /// SphereCollider also has a center field that shifts it.
    /// </summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal override bool Contains(Vector3 point)
        {
            return Vector3.Distance(point, transform.position) <= WorldRadius;
        }

        internal override bool Overlaps(Vector3 center, float radius)
        {
            return Vector3.Distance(center, transform.position) <= WorldRadius + radius;
        }

        internal override float Cast(Ray ray)
        {
            Vector3 m = ray.origin - transform.position;
            float b = Vector3.Dot(m, ray.direction), c = m.sqrMagnitude - WorldRadius * WorldRadius;
            float discriminant = b * b - c;
            if (discriminant < 0 || (c > 0 && b > 0))
                return -1;
            return Mathf.Max(0, -b - Mathf.Sqrt(discriminant));
        }
    }

    /// <summary>
    /// Likewise has no center offset: the box is centred on the transform, while Unity's
    /// BoxCollider can be shifted by its center field.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        private Vector3 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return 0.5f * new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z));
            }
        }

        private Vector3 ToLocal(Vector3 point)
        {
            return Quaternion.Inverse(transform.rotation) * (point - transform.position);
        }

        internal override bool Contains(Vector3 point)
        {
            Vector3 p = ToLocal(point), h = HalfSize;
            return Mathf.Abs(p.x) <= h.x && Mathf.Abs(p.y) <= h.y && Mathf.Abs(p.z) <= h.z;
        }

        internal override bool Overlaps(Vector3 center, float radius)
        {
            Vector3 p = ToLocal(center), h = HalfSize;
            Vector3 closest = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
            return Vector3.Distance(p, closest) <= radius;
        }

        internal override float Cast(Ray ray)
        {
            Vector3 o = ToLocal(ray.origin), d = Quaternion.Inverse(transform.rotation) * ray.direction, h = HalfSize;
            float enter = 0, exit = float.MaxValue;
            float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, half = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(direction[i]) < 1e-8f)
                {
                    if (Mathf.Abs(origin[i]) > half[i])
                        return -1;
                    continue;
                }
                float t1 = (-half[i] - origin[i]) / direction[i], t2 = (half[i] - origin[i]) / direction[i];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            return enter <= exit ? enter : -1;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
                if ((layerMask & (1 << collider.gameObject.layer)) != 0)
                    yield return collider;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider collider in Colliders(layerMask))
                if (collider.Overlaps(position, radius))
                    found.Add(collider);
            return found.ToArray();
        }

        // A collider that holds the ray's origin is not hit, so a ship or turret can cast from inside its own.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = -1)
        {
            Ray ray = new Ray(origin, direction);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Colliders(layerMask))
            {
                float distance = collider.Contains(origin) ? -1 : collider.Cast(ray);
                if (distance >= 0 && distance <= maxDistance)
                    hits.Add(new RaycastHit { collider = collider, distance = distance });
            }
            return hits.ToArray();
        }

        /// <summary>
        /// The default mask of -1 takes every layer, layer 2 included, while Unity's default skips
        /// its Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (RaycastHit candidate in RaycastAll(origin, direction, maxDistance, layerMask))
                if (!hit || candidate.distance < hitInfo.distance)
                {
                    hitInfo = candidate;
                    hit = true;
                }
            return hit;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }
    }
}
