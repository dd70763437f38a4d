// Stand-in for the Unity engine: colliders, the character controller and ray casts against the scene and the ground.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;

    }

    /// <summary>Layers by name: Unity's built-in ones and the game's.</summary>
    public struct LayerMask
    {
        private static readonly string[] _names = new string[32];

        static LayerMask()
        {
            _names[0] = "Default";
            _names[1] = "TransparentFX";
            _names[2] = "Ignore Raycast";
            _names[4] = "Water";
            // The user layers are fixed in this stub to these two names at 8 and 9. Unity reads
            // them from the project's settings.
            _names[8] = "Player";
            _names[9] = "Enemy";
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < _names.Length; i++)
                if (_names[i] != null && _names[i] == layerName) return i;
            return -1;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        /// <summary>The nearest hit on an enabled collider of the scene, or on the ground (y = 0, layer Default).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (ray.direction.sqrMagnitude < 1e-12f) return false;
            bool found = false;
            float best = distance;

            // Unlike Unity, which has no built-in ground, a downward ray starting at or above y =
            // 0 also hits an endless plane there. That hit reports a null collider and is tested
            // against the Default bit of the mask only.
            if ((layerMask & 1) != 0 && ray.direction.y < 0f && ray.origin.y >= 0f)
            {
                float t = -ray.origin.y / ray.direction.y;
                if (t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo.point = ray.GetPoint(t);
                    hitInfo.point.y = 0f;
                    hitInfo.normal = Vector3.up;
                    hitInfo.collider = null;
                }
            }

            foreach (Collider c in Scene.FindAll<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                Vector3 normal;
                if (c.Intersect(ray, out t, out normal) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo.point = ray.GetPoint(t);
                    hitInfo.normal = normal;
                    hitInfo.collider = c;
                }
            }
            return found;
        }

        // First entry of a ray into a sphere; false when the ray starts inside or misses.
        internal static bool RaySphere(Ray ray, Vector3 centre, float radius, out float t)
        {
            Vector3 oc = ray.origin - centre;
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - radius * radius;
            t = 0f;
            if (c <= 0f) return false;
            float disc = b * b - c;
            if (disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return t >= 0f;
        }

        // A vertical capsule: a segment from bottom to top, swept by radius.
        internal static bool RayCapsule(Ray ray, Vector3 bottom, Vector3 top, float radius, out float tHit, out Vector3 normal)
        {
            tHit = float.MaxValue;
            normal = Vector3.up;
            Vector3 o = ray.origin, d = ray.direction;
            // Origin inside: no hit, as in Unity.
            float oy = Mathf.Clamp(o.y, bottom.y, top.y);
            if ((o - new Vector3(bottom.x, oy, bottom.z)).sqrMagnitude <= radius * radius) return false;

            bool hit = false;
            float a = d.x * d.x + d.z * d.z;
            if (a > 1e-9f)
            {
                float ox = o.x - bottom.x, oz = o.z - bottom.z;
                float b = 2f * (ox * d.x + oz * d.z);
                float c = ox * ox + oz * oz - radius * radius;
                float disc = b * b - 4f * a * c;
                if (disc >= 0f)
                {
                    float t = (-b - Mathf.Sqrt(disc)) / (2f * a);
                    float y = o.y + d.y * t;
                    if (t >= 0f && y >= bottom.y && y <= top.y)
                    {
                        tHit = t;
                        Vector3 p = ray.GetPoint(t);
                        normal = new Vector3(p.x - bottom.x, 0f, p.z - bottom.z).normalized;
                        hit = true;
                    }
                }
            }
            float ts;
            if (RaySphere(ray, bottom, radius, out ts) && ts < tHit)
            {
                tHit = ts;
                normal = (ray.GetPoint(ts) - bottom).normalized;
                hit = true;
            }
            if (RaySphere(ray, top, radius, out ts) && ts < tHit)
            {
                tHit = ts;
                normal = (ray.GetPoint(ts) - top).normalized;
                hit = true;
            }
            return hit;
        }
    }

    public class Collider : Component
    {
        private bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        // A collider without a shape of its own: a unit sphere at its transform.
        internal virtual bool Intersect(Ray ray, out float t, out Vector3 normal)
        {
            normal = Vector3.up;
            if (!Physics.RaySphere(ray, transform.position, 0.5f, out t)) return false;
            normal = (ray.GetPoint(t) - transform.position).normalized;
            return true;
        }
    }

    /// <summary>Treated as a vertical capsule whatever its direction.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override bool Intersect(Ray ray, out float t, out Vector3 normal)
        {
            return Capsule.Intersect(transform, center, radius, height, ray, out t, out normal);
        }
    }

    internal static class Capsule
    {
        internal static bool Intersect(Transform tr, Vector3 center, float radius, float height, Ray ray, out float t, out Vector3 normal)
        {
            Vector3 c = tr.TransformPoint(center);
            float half = Mathf.Max(0f, height * 0.5f - radius);
            return Physics.RayCapsule(ray, c - Vector3.up * half, c + Vector3.up * half, radius, out t, out normal);
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>Moves its object; the ground (y = 0) stops it.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        public bool isGrounded { get; private set; }

        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            Vector3 p = start + motion;
            CollisionFlags flags = CollisionFlags.None;
            // Only the ground at y = 0 stops the motion. Unity's controller also collides with
            // other colliders and handles slopes and step height, but here Sides and Above are
            // never set.
            if (p.y <= 0f)
            {
                p.y = 0f;
                flags |= CollisionFlags.Below;
            }
            transform.position = p;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            return flags;
        }

        internal override bool Intersect(Ray ray, out float t, out Vector3 normal)
        {
            return Capsule.Intersect(transform, center, radius, height, ray, out t, out normal);
        }
    }

    /// <summary>Present for the game's checks; nothing simulates bodies here (the game moves its actors itself).</summary>
    public class Rigidbody : Component
    {
    }
}
