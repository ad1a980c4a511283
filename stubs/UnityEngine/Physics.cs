// A stand-in for Unity: plain physics. Every collider is its world box (axis-aligned; only a box
// collider's box turns with its object, the round ones stay round); after each frame's Updates,
// overlapping boxes send trigger and collision messages (two spheres only when their centres are
// closer than their radii), bodies with gravity fall, and rays and spheres are tested against the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Ray directions are normalized, as in Unity; the colliders below are measured only as
    /// axis-aligned world boxes.
    /// </summary>
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The box's centre and half size in the object's space.</summary>
        internal abstract (Vector3 center, Vector3 half) LocalBox { get; }

        /// <summary>The world box, as its lowest and highest corners.</summary>
        internal (Vector3 min, Vector3 max) WorldBox
        {
            get
            {
                var (center, half) = LocalBox;
                Vector3 c = transform.TransformPoint(center);
                Vector3 s = transform.lossyScale;
                Vector3 h = new Vector3(Math.Abs(half.x * s.x), Math.Abs(half.y * s.y), Math.Abs(half.z * s.z));
                Quaternion r = this is BoxCollider ? transform.rotation : Quaternion.identity;
                Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
                Vector3 e = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return (c - e, c + e);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override (Vector3, Vector3) LocalBox => (center, size * 0.5f);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override (Vector3, Vector3) LocalBox => (center, Vector3.one * radius);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override (Vector3, Vector3) LocalBox =>
            (center, new Vector3(radius, Math.Max(height * 0.5f, radius), radius));
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override (Vector3, Vector3) LocalBox =>
            (center, new Vector3(radius, Math.Max(height * 0.5f, radius), radius));

        /// <summary>Moves the transform, stopping at the ground plane y = 0; velocity is the motion made over the frame.</summary>
        public void Move(Vector3 motion)
        {
            // Move returns nothing here, where Unity returns CollisionFlags, and only the plane y
            // = 0 stops it, so other colliders never block the motion.
            Vector3 start = transform.position;
            Vector3 p = start + motion;
            isGrounded = p.y <= 0f;
            if (isGrounded) p.y = 0f;
            velocity = Time.deltaTime > 0f ? (p - start) / Time.deltaTime : Vector3.zero;
            transform.position = p;
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> _layers = new Dictionary<string, int>();

        /// <summary>A name gets the next free layer from 8 on first use.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name gets a new layer here, where Unity returns -1 for a layer name that
            // is not defined.
            if (layerName == "Default") return 0;
            if (!_layers.TryGetValue(layerName, out int layer))
            {
                layer = 8 + _layers.Count;
                _layers[layerName] = layer;
            }
            return layer;
        }

        public static int GetMask(params string[] layerNames) =>
            layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));

        internal static void Reset() => _layers.Clear();
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Every layer, where Unity's default raycast mask leaves out the Ignore Raycast layer.
        /// </summary>
        const int AllLayers = ~0;

        static HashSet<(GameObject, Collider, bool)> _contacts = new HashSet<(GameObject, Collider, bool)>();

        internal static void Reset()
        {
            ClearContacts();
            gravity = new Vector3(0, -9.81f, 0);
        }

        internal static void ClearContacts() => _contacts = new HashSet<(GameObject, Collider, bool)>();

        static List<Collider> LiveColliders() =>
            Engine.AllGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.Components.OfType<Collider>()).Where(c => c.enabled).ToList();

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y &&
            a.min.z < b.max.z && b.min.z < a.max.z;

        /// <summary>
        /// Whether two spheres, given by their boxes (which do not turn), have centres closer than the
        /// sum of their scaled radii: each radius is its box's largest half size.
        /// </summary>
        static bool SpheresTouch((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            Vector3 halfA = (a.max - a.min) * 0.5f, halfB = (b.max - b.min) * 0.5f;
            float radii = Math.Max(halfA.x, Math.Max(halfA.y, halfA.z)) + Math.Max(halfB.x, Math.Max(halfB.y, halfB.z));
            return (a.min + halfA - (b.min + halfB)).magnitude < radii;
        }

        /// <summary>Falling bodies, then the trigger and collision messages of the overlaps.</summary>
        internal static void Simulate(float deltaTime)
        {
            foreach (var g in Engine.AllGameObjects().Where(g => g.activeInHierarchy).ToList())
            {
                var body = g.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * deltaTime;
                g.transform.position += body.velocity * deltaTime;
            }

            var colliders = LiveColliders();
            var boxes = colliders.Select(c => c.WorldBox).ToList();
            var moving = colliders.Select(c => c.GetComponent<Rigidbody>() != null || c.GetComponent<CharacterController>() != null).ToList();
            var now = new HashSet<(GameObject, Collider, bool)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(moving[i] || moving[j]) || !Overlap(boxes[i], boxes[j])) continue;
                    if (a is SphereCollider && b is SphereCollider && !SpheresTouch(boxes[i], boxes[j])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    now.Add((a.gameObject, b, trigger));
                    now.Add((b.gameObject, a, trigger));
                }

            var previous = _contacts;
            _contacts = now;
            foreach (var (receiver, other, trigger) in now.Where(k => !previous.Contains(k)).ToList())
            {
                if (trigger) Send(receiver, "OnTriggerEnter", other);
                else Send(receiver, "OnCollisionEnter", new Collision { collider = other });
            }
            // Only trigger contacts get an exit message here, and nothing is sent while contact
            // lasts, where Unity also sends OnCollisionExit and the Stay messages.
            foreach (var (receiver, other, trigger) in previous.Where(k => !now.Contains(k)).ToList())
                if (trigger) Send(receiver, "OnTriggerExit", other);
        }

        static void Send(GameObject receiver, string message, object argument)
        {
            if (receiver == null || !receiver.activeInHierarchy) return;
            foreach (var b in receiver.Components.OfType<Behaviour>().ToList())
                if (b._awoken && !b._destroyed) Engine.Send(b, message, argument);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, AllLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        /// <summary>The nearest box in the layer mask, triggers included; a ray that starts inside a box misses it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0f) return false;
            float best = maxDistance;
            bool found = false;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var (min, max) = c.WorldBox;
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    float o = k == 0 ? origin.x : k == 1 ? origin.y : origin.z;
                    float v = k == 0 ? d.x : k == 1 ? d.y : d.z;
                    float lo = k == 0 ? min.x : k == 1 ? min.y : min.z;
                    float hi = k == 0 ? max.x : k == 1 ? max.y : max.z;
                    if (Math.Abs(v) < 1e-9f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tMin) { tMin = t1; axis = k; }
                    tMax = Math.Min(tMax, t2);
                    miss = tMin > tMax;
                }
                if (miss || axis < 0 || tMin < 0f || tMin > best) continue;
                best = tMin;
                found = true;
                float sign = (axis == 0 ? d.x : axis == 1 ? d.y : d.z) > 0 ? -1f : 1f;
                hitInfo = new RaycastHit
                {
                    point = origin + d * tMin,
                    normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign),
                    collider = c
                };
            }
            return found;
        }

        /// <summary>Every box in the layer mask that the sphere touches.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).Where(c =>
            {
                var (min, max) = c.WorldBox;
                Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x),
                    Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return (nearest - position).sqrMagnitude <= radius * radius;
            }).ToArray();
    }
}
