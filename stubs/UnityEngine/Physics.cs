// Stand-in for the Unity engine's physics: it simulates nothing. A Rigidbody keeps the velocity
// that forces give it; OverlapSphere and Raycast are plain geometry on the enabled colliders of
// active objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force, Acceleration, Impulse, VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float maxAngularVelocity = 7f;
        public float mass = 1f;
        public bool useGravity = true;

        public Vector3 position { get { return transform.position; } }

        static Vector3 Change(Vector3 force, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return force * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
                case ForceMode.Impulse: return force / mass;
                default: return force;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode, mass); }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Torque is scaled by mass as if it were a force; Unity divides it by the body's
            // inertia tensor, so the spin rates differ from the engine's.
            angularVelocity += Change(torque, mode, mass);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        /// <summary>Pushes away from the centre, weaker with distance, nothing beyond the radius.</summary>
        public void AddExplosionForce(float force, Vector3 center, float radius, float upwardsModifier, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = position - (center - Vector3.up * upwardsModifier);
            float distance = Vector3.Distance(position, center);
            if (distance > radius) return;
            AddForce(away.normalized * force * (1 - distance / radius), mode);
        }
    }

    public class Collider : Behaviour
    {
        internal virtual Vector3 Extents { get { return Vector3.zero; } }
        internal Vector3 Center { get { return transform.position + Offset; } }
        internal virtual Vector3 Offset { get { return Vector3.zero; } }

        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = Center, e = Extents;
            return new Vector3(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y), Mathf.Clamp(p.z, c.z - e.z, c.z + e.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Offset { get { return center; } }
        /// <summary>
        /// The box stays axis-aligned, and neither the box nor its centre offset turns or scales
        /// with the transform; Unity's BoxCollider rotates and scales with its object.
        /// </summary>
        internal override Vector3 Extents { get { return size / 2; } }
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; private set; }
        public Rigidbody rigidbody { get { return gameObject.GetComponent<Rigidbody>(); } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders()
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled) yield return c;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Colliders())
                if (Vector3.Distance(c.ClosestPoint(position), position) <= radius) found.Add(c);
            return found.ToArray();
        }

        /// <summary>The nearest box the ray enters within maxDistance; boxes it starts in are passed through.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                Vector3 min = c.Center - c.Extents, max = c.Center + c.Extents;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int i = 0; i < 3; i++)
                {
                    if (System.Math.Abs(d[i]) < 1e-8f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                }
                if (near <= far && near > 0 && near <= best)
                {
                    best = near;
                    hit.point = ray.origin + ray.direction * near;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }
    }
}
