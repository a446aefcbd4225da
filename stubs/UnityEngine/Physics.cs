// Stand-in for the Unity engine: plain physics. Rigidbodies move by velocity with drag each fixed step;
// collisions and triggers are not simulated (the host or a test sends OnCollisionEnter/OnTriggerEnter);
// ray and sphere casts test SphereColliders in the plane of the table (the camera looks along +z).
using System;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force * (1f / (mass > 0f ? mass : 1f));   // an impulse
    }

    public sealed class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
    }

    public class Collider : Component
    {
        PhysicMaterial _material;
        public bool isTrigger { get; set; }
        public PhysicMaterial material => _material ??= new PhysicMaterial();
    }

    public sealed class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point) { this.point = point; }
        public Vector3 point { get; }
    }

    // What the host or a test hands to OnCollisionEnter, as the engine would.
    public class Collision
    {
        public Collision(GameObject gameObject, ContactPoint[] contacts) { this.gameObject = gameObject; this.contacts = contacts; }
        public GameObject gameObject { get; }
        public ContactPoint[] contacts { get; }
    }

    public class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Cast(ray.origin, 0f, ray.direction, out hitInfo);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) =>
            Cast(origin, radius, direction, out hitInfo, maxDistance);

        // The cast meets each collider where it crosses the collider's plane (z of its centre), or at its
        // origin when it runs in that plane; it hits when the xy distance is within the radii and the cast comes
        // within the radii of that plane by maxDistance. Nearest hit wins.
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || !DetectsCollisions(go.transform)) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is SphereCollider sc) || sc.destroyed) continue;
                    Vector3 centre = sc.transform.TransformPoint(sc.center);
                    float t = 0f;
                    if (Math.Abs(dir.z) > 1e-6f)
                    {
                        t = (centre.z - origin.z) / dir.z;
                        if (t < 0f) continue;
                    }
                    Vector3 p = origin + dir * t;
                    float dx = p.x - centre.x, dy = p.y - centre.y;
                    float reach = sc.radius * Math.Abs(sc.transform.lossyScale.x) + radius;
                    if (dx * dx + dy * dy > reach * reach || t >= best || t - reach > maxDistance) continue;
                    best = t;
                    hitInfo.collider = sc;
                }
            }
            return !(hitInfo.collider is null);
        }

        static bool DetectsCollisions(Transform t)
        {
            for (; !(t is null); t = t._parent)
            {
                var rb = t.go.GetComponent<Rigidbody>();
                if (!(rb is null)) return rb.detectCollisions;
            }
            return true;
        }

        // One fixed step for every non-kinematic body of an active object.
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is Rigidbody rb) || rb.isKinematic || rb.destroyed) continue;
                    rb.velocity *= Math.Max(0f, 1f - rb.drag * dt);
                    go.transform.position += rb.velocity * dt;
                }
            }
        }
    }
}
