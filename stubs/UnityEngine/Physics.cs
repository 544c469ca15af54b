// The stand-in for Unity's engine: plain physics in world space (bodies, sphere and box colliders, casts, contacts).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints { FreezePositionZ = 8 }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector3 velocity;
        internal Vector3 angularVelocity;
        public RigidbodyConstraints constraints;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        /// <summary>
        /// Always the transform's position here; Unity derives the centre of mass from the attached
        /// colliders unless it is set explicitly.
        /// </summary>
        public Vector3 worldCenterOfMass => transform.position;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            velocity += mode == ForceMode.Force ? force / mass * dt : mode == ForceMode.Acceleration ? force * dt : force / mass;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);

        /// <summary>
        /// The torque is divided by mass here, whereas Unity divides torque by the body's inertia
        /// tensor.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque)
        {
            angularVelocity += transform.TransformDirection(torque) / mass * Time.fixedDeltaTime;
        }

        /// <summary>
        /// This step adds no gravity to the velocity, though Unity's rigidbodies fall under gravity
        /// by default.
        /// </summary>
        internal void Step(float dt)
        {
            velocity *= Math.Max(0, 1 - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                velocity.z = 0;
            }
            transform.position += velocity * dt;
            angularVelocity *= Math.Max(0, 1 - angularDrag * dt);
            if (angularVelocity.magnitude > 7)
            {
                angularVelocity = angularVelocity.normalized * 7;
            }
            float speed = angularVelocity.magnitude;
            if (speed > 0)
            {
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal Vector3 Center => transform.TransformPoint(center);

        // The nearest point of the collider to p (p itself when inside).
        internal virtual Vector3 Closest(Vector3 p) => p;

        internal bool Contains(Vector3 p) => (Closest(p) - p).magnitude < 1e-4f;

        // Distance along a unit ray to this collider grown by radius; -1 when missed.
        internal virtual float Cast(Vector3 origin, Vector3 dir, float radius) => -1;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - Center;
            return d.magnitude <= radius ? p : Center + d.normalized * radius;
        }

        internal override float Cast(Vector3 origin, Vector3 dir, float r)
        {
            Vector3 m = origin - Center;
            float b = Vector3.Dot(m, dir), c = Vector3.Dot(m, m) - (radius + r) * (radius + r);
            float disc = b * b - c;
            if (disc < 0)
            {
                return -1;
            }
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : -1;
        }
    }

    // An axis-aligned box.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = Center, h = size / 2;
            return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
        }

        internal override float Cast(Vector3 origin, Vector3 dir, float r)
        {
            Vector3 c = Center, h = size / 2 + new Vector3(r, r, r);
            float near = 0, far = float.MaxValue;
            float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z }, d = { dir.x, dir.y, dir.z }, e = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (Math.Abs(o[i]) > e[i])
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform => collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;

        public GameObject gameObject => collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        internal static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        static List<Collider> Colliders() => Host.ActiveComponents<Collider>().Where(c => c.enabled).ToList();

        // The nearest collider in the mask met along the ray, passing over triggers and any collider holding the start.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int mask)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                // Triggers are always passed over here; Unity's queries hit triggers by default
                // unless Physics.queriesHitTriggers is turned off.
                if (c.isTrigger || (mask & (1 << c.gameObject.layer)) == 0 || c.Contains(origin))
                {
                    continue;
                }
                float t = c.Cast(origin, dir, radius);
                if (t >= 0 && t <= best)
                {
                    best = t;
                    Vector3 at = origin + dir * t;
                    hit = new RaycastHit { collider = c, distance = t, point = radius > 0 ? c.Closest(at) : at };
                }
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Cast(origin, direction, 0, out _, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) => Cast(origin, direction, 0, out hit, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers) => Cast(ray.origin, ray.direction, 0, out hit, maxDistance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) => Cast(origin, direction, radius, out hit, maxDistance, layerMask);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask) => Cast(ray.origin, ray.direction, radius, out hit, maxDistance, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers) => Cast(start, end - start, 0, out hit, (end - start).magnitude, layerMask);

        // Moves the bodies, then sends the trigger and collision messages and pushes colliding bodies apart.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Host.ActiveComponents<Rigidbody>())
            {
                rb.Step(dt);
            }
            List<Collider> colliders = Colliders();
            var seen = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.Alive || !b.Alive)
                    {
                        continue;
                    }
                    if (!Touch(a, b, out Vector3 normal, out float gap, out Vector3 point))
                    {
                        continue;
                    }
                    seen.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger, entered = !contacts.ContainsKey((a, b));
                    contacts[(a, b)] = trigger;
                    if (trigger)
                    {
                        Tell(a, b, entered ? "OnTriggerEnter" : "OnTriggerStay", b);
                        Tell(b, a, entered ? "OnTriggerEnter" : "OnTriggerStay", a);
                        continue;
                    }
                    Separate(ra, rb, normal, Math.Max(0, -gap));
                    // Only OnCollisionEnter is sent here; Unity also sends OnCollisionStay while
                    // the bodies keep touching and OnCollisionExit when they part.
                    if (entered)
                    {
                        Tell(a, b, "OnCollisionEnter", new Collision { collider = b, contacts = new[] { new ContactPoint { point = point } } });
                        Tell(b, a, "OnCollisionEnter", new Collision { collider = a, contacts = new[] { new ContactPoint { point = point } } });
                    }
                }
            }
            foreach (var pair in contacts.Keys.Where(k => !seen.Contains(k)).ToList())
            {
                if (contacts[pair] && pair.Item1.Alive && pair.Item2.Alive)
                {
                    Tell(pair.Item1, pair.Item2, "OnTriggerExit", pair.Item2);
                    Tell(pair.Item2, pair.Item1, "OnTriggerExit", pair.Item1);
                }
                contacts.Remove(pair);
            }
            foreach (ParticleSystem ps in Host.ActiveComponents<ParticleSystem>())
            {
                // Particle collision is approximated by one ray along the system's forward axis,
                // reaching start speed times lifetime; Unity tests the individual particles and
                // sends this message only when the collision module has its messages turned on.
                float reach = ps.startSpeed * ps.startLifetime;
                if (ps.isPlaying && ps.enableEmission && ps.emissionRate > 0 && reach > 0 && Cast(ps.transform.position, ps.transform.forward, 0, out RaycastHit hit, reach, DefaultRaycastLayers))
                {
                    Host.Send(ps.gameObject, "OnParticleCollision", hit.collider.gameObject);
                }
            }
        }

        // Whether a touches b: the normal from b to a, the gap between them (below 0 where they overlap), a point of contact.
        static bool Touch(Collider a, Collider b, out Vector3 normal, out float gap, out Vector3 point)
        {
            if (a is BoxCollider && b is SphereCollider)
            {
                bool touch = Touch(b, a, out normal, out gap, out point);
                normal = -normal;
                return touch;
            }
            Vector3 ca = a.Center, cb = b.Center;
            if (a is SphereCollider sa)
            {
                Vector3 p = b.Closest(ca);
                if ((ca - p).magnitude > 1e-4f)
                {
                    normal = (ca - p).normalized;
                    gap = (ca - p).magnitude - sa.radius;
                }
                else if (b is SphereCollider sb)
                {
                    normal = (ca - cb).normalized;
                    gap = (ca - cb).magnitude - sa.radius - sb.radius;
                }
                else
                {
                    LeastOverlap(ca - cb, ((BoxCollider)b).size / 2, out normal, out gap);
                    gap -= sa.radius;
                }
                point = ca - normal * sa.radius;
            }
            else
            {
                LeastOverlap(ca - cb, ((BoxCollider)a).size / 2 + ((BoxCollider)b).size / 2, out normal, out gap);
                point = (ca + cb) / 2;
            }
            return gap <= 0.05f;
        }

        // For an offset d between two boxes' centres and their summed half sizes h: the axis along which they overlap least.
        static void LeastOverlap(Vector3 d, Vector3 h, out Vector3 normal, out float gap)
        {
            float ox = h.x - Math.Abs(d.x), oy = h.y - Math.Abs(d.y), oz = h.z - Math.Abs(d.z);
            if (ox <= oy && ox <= oz)
            {
                normal = new Vector3(d.x >= 0 ? 1 : -1, 0, 0);
                gap = -ox;
            }
            else if (oy <= oz)
            {
                normal = new Vector3(0, d.y >= 0 ? 1 : -1, 0);
                gap = -oy;
            }
            else
            {
                normal = new Vector3(0, 0, d.z >= 0 ? 1 : -1);
                gap = -oz;
            }
        }

        // a's body moves out of b by depth along normal; the speed into each other is shared as in a plastic impact.
        static void Separate(Rigidbody ra, Rigidbody rb, Vector3 normal, float depth)
        {
            float wa = ra == null ? 0 : 1 / ra.mass, wb = rb == null ? 0 : 1 / rb.mass;
            if (ra != null)
            {
                ra.transform.position += normal * depth * wa / (wa + wb);
            }
            if (rb != null)
            {
                rb.transform.position -= normal * depth * wb / (wa + wb);
            }
            float closing = Vector3.Dot((ra == null ? Vector3.zero : ra.velocity) - (rb == null ? Vector3.zero : rb.velocity), normal);
            if (closing < 0)
            {
                float j = closing / (wa + wb);
                if (ra != null)
                {
                    ra.velocity -= normal * j * wa;
                }
                if (rb != null)
                {
                    rb.velocity += normal * j * wb;
                }
            }
        }

        // The contact call reaches the collider's object and, where it is another, its body's object.
        static void Tell(Collider self, Collider other, string message, object value)
        {
            Host.Send(self.gameObject, message, value);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
            {
                Host.Send(rb.gameObject, message, value);
            }
        }
    }
}
