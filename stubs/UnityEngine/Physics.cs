// Engine stand-in (not Unity): plain physics. Bodies move in fixed steps with gravity onto a flat floor
// at y = 0; sphere colliders that come to overlap report OnCollisionEnter once to each side and are
// pushed apart; rays are cast against the colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
        public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
        /// <summary>
        /// The position argument is ignored, so no torque results; Unity's AddForceAtPosition also
        /// turns the body when the point lies off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);
        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);
        public void AddTorque(Vector3 torque) => angularVelocity += torque / mass * Time.fixedDeltaTime;
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; !(t is null); t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider.attachedRigidbody ? collider.attachedRigidbody.transform : collider.transform;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Radar", "Invisible", "Building" };
        public static int NameToLayer(string name) => System.Array.IndexOf(names, name);
    }

    public static class Physics
    {
        static readonly HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        static List<SphereCollider> Colliders()
        {
            var list = new List<SphereCollider>();
            // Only enabled SphereColliders take part in contacts and rays in this stub, while
            // Unity also tests box, capsule, mesh and other collider shapes.
            foreach (var go in Engine.Objects) { var c = go.GetComponent<SphereCollider>(); if (c && c.enabled) list.Add(c); }
            return list;
        }

        internal static void Step(float dt)
        {
            foreach (var go in Engine.Objects)
            {
                var rb = go.GetComponent<Rigidbody>();
                if (!rb) continue;
                if (rb.useGravity) rb.velocity.y -= 9.81f * dt;
                var p = rb.transform.position + rb.velocity * dt;
                if (p.y < 0) { p.y = 0; if (rb.velocity.y < 0) rb.velocity.y = 0; }
                rb.transform.position = p;
            }
            var cols = Colliders();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    SphereCollider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == rb) continue;
                    Vector3 d = b.transform.position - a.transform.position;
                    float dist = d.magnitude, overlap = a.radius + b.radius - dist;
                    // Moving apart only clears the pair, so a later overlap reports again; unlike
                    // Unity, this stub never sends OnCollisionStay or OnCollisionExit.
                    if (overlap < -0.1f) { touching.Remove((a, b)); continue; }
                    if (overlap <= 0) continue;
                    Vector3 n = dist > 1e-5f ? d / dist : Vector3.right;
                    Vector3 va = ra ? ra.velocity : Vector3.zero, vb = rb ? rb.velocity : Vector3.zero;
                    if (touching.Add((a, b)))
                    {
                        var contact = new[] { new ContactPoint { point = a.transform.position + n * a.radius, normal = -n } };
                        Send(a, b, va - vb, contact);
                        Send(b, a, vb - va, contact);
                    }
                    float ia = ra ? 1 / ra.mass : 0, ib = rb ? 1 / rb.mass : 0;
                    if (ia + ib <= 0) continue;
                    if (ra) ra.transform.position -= n * (overlap * ia / (ia + ib));
                    if (rb) rb.transform.position += n * (overlap * ib / (ia + ib));
                    float closing = Vector3.Dot(vb - va, n);
                    if (closing < 0)
                    {
                        // The fixed 1.2 factor gives every pair the same small bounce, whereas
                        // Unity takes bounciness from the colliders' physic materials.
                        float impulse = -1.2f * closing / (ia + ib);
                        if (ra) ra.velocity -= n * (impulse * ia);
                        if (rb) rb.velocity += n * (impulse * ib);
                    }
                }
        }

        static void Send(Collider self, Collider other, Vector3 relative, ContactPoint[] contacts)
        {
            var body = self.attachedRigidbody;
            var target = body ? body.gameObject : self.gameObject;
            var col = new Collision
            {
                collider = other,
                transform = other.attachedRigidbody ? other.attachedRigidbody.transform : other.transform,
                relativeVelocity = relative,
                contacts = contacts
            };
            foreach (var m in target.GetComponents<MonoBehaviour>()) if (m.awoken) Engine.CallWith(m, "OnCollisionEnter", col);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) =>
            Cast(origin, direction, maxDistance, ~(1 << 2), out hit);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) =>
            Cast(start, end - start, (end - start).magnitude, layerMask, out _);

        // Nearest collider along the ray, leaving out one the ray starts inside.
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int mask, out RaycastHit hit)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Colliders())
            {
                if ((mask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 oc = origin - c.transform.position;
                float cc = oc.sqrMagnitude - c.radius * c.radius;
                if (cc <= 0) continue;
                float b = Vector3.Dot(oc, dir), disc = b * b - cc;
                if (disc < 0) continue;
                float t = -b - (float)System.Math.Sqrt(disc);
                if (t < 0 || t > maxDistance || t >= best) continue;
                best = t;
                Vector3 p = origin + dir * t;
                hit = new RaycastHit { point = p, normal = (p - c.transform.position).normalized, distance = t, collider = c };
            }
            return best < float.MaxValue;
        }
    }
}
