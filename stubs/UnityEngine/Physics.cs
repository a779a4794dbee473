// Stand-in for Unity's physics: box colliders in world space, raycasts, overlaps and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] internal bool enabledFlag = true;
        public bool isTrigger;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal override void OnAdded() => Engine.colliders.Add(this);
        internal override void OnRemoved() => Engine.colliders.Remove(this);

        internal bool Live => enabledFlag && !destroyed && gameObject.activeInHierarchy && !gameObject.InPrefab;

        internal virtual Bounds WorldBounds => new Bounds(transform.position, Vector3.zero);

        // Disabled colliders report empty bounds, as Unity's do.
        public Bounds bounds => enabledFlag && gameObject.activeInHierarchy ? WorldBounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public Vector3 extents { get { return size / 2; } set { size = value * 2; } }

        int stamp = -1;
        Vector3 stampCenter, stampSize;
        Bounds cached;

        internal override Bounds WorldBounds
        {
            get
            {
                int now = transform.Stamp;
                if (now == stamp && center == stampCenter && size == stampSize) return cached;
                stamp = now;
                stampCenter = center;
                stampSize = size;
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return cached = new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        internal override void OnAdded() => all.Add(this);
        internal override void OnRemoved() => all.Remove(this);

        public float drag;
        public bool isKinematic;
        public Vector3 velocity;

        /// <summary>
        /// Every ForceMode adds force × deltaTime to velocity, ignoring mode and mass, unlike
        /// Unity, where Force divides by mass and Impulse and VelocityChange apply without
        /// deltaTime.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += force * Time.deltaTime;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider == null ? null : collider.transform;
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        const float ContactOffset = 0.01f;

        static List<Collider> Live(int layerMask) =>
            Engine.colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hit = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (var c in Live(layerMask))
            {
                var b = c.WorldBounds;
                // The ray is tested against the collider's axis-aligned world bounds, not the
                // rotated box, unlike Unity, which hits the collider's actual shape.
                if (!b.IntersectRay(ray, out float d) || d > maxDistance || d >= best) continue;
                best = d;
                hit.collider = c;
                hit.distance = d;
                hit.point = ray.GetPoint(d);
                hit.normal = Normal(b, hit.point);
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

        static Vector3 Normal(Bounds b, Vector3 p)
        {
            var d = p - b.center;
            var n = new Vector3(d.x / Math.Max(b.extents.x, 1e-6f), d.y / Math.Max(b.extents.y, 1e-6f), d.z / Math.Max(b.extents.z, 1e-6f));
            if (Math.Abs(n.x) >= Math.Abs(n.y) && Math.Abs(n.x) >= Math.Abs(n.z)) return new Vector3(Math.Sign(n.x), 0, 0);
            return Math.Abs(n.y) >= Math.Abs(n.z) ? new Vector3(0, Math.Sign(n.y), 0) : new Vector3(0, 0, Math.Sign(n.z));
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = -1)
        {
            // The orientation argument is ignored and the box stays axis-aligned, unlike Unity,
            // which rotates the query box.
            var box = new Bounds(center, halfExtents * 2);
            return Live(layerMask).Where(c => c.WorldBounds.Intersects(box)).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Live(layerMask).Where(c => (c.WorldBounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        static bool Touch(Bounds a, Bounds b) =>
            a.min.x <= b.max.x + ContactOffset && a.max.x >= b.min.x - ContactOffset &&
            a.min.y <= b.max.y + ContactOffset && a.max.y >= b.min.y - ContactOffset &&
            a.min.z <= b.max.z + ContactOffset && a.max.z >= b.min.z - ContactOffset;

        // Collision messages for touching colliders where either side has a Rigidbody.
        internal static void Step()
        {
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            var bodies = Rigidbody.all.Where(r => !r.destroyed && r.gameObject.activeInHierarchy && !r.gameObject.InPrefab).ToList();
            var live = bodies.Count == 0 ? new List<Collider>() : Live(-1).Where(c => !c.isTrigger).ToList();
            foreach (var a in bodies.SelectMany(r => r.GetComponentsInChildren<Collider>()).Where(c => c.Live && !c.isTrigger))
            {
                var body = a.attachedRigidbody;
                var ab = a.WorldBounds;
                foreach (var b in live)
                {
                    if (a == b || b.attachedRigidbody == body) continue;
                    if (b.attachedRigidbody != null && now.Contains(new KeyValuePair<Collider, Collider>(b, a))) continue;
                    if (Touch(ab, b.WorldBounds)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            }
            foreach (var pair in now)
            {
                var message = touching.Contains(pair) || touching.Contains(new KeyValuePair<Collider, Collider>(pair.Value, pair.Key)) ? "OnCollisionStay" : "OnCollisionEnter";
                Notify(pair.Key, pair.Value, message);
                Notify(pair.Value, pair.Key, message);
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Key.Live && p.Value.Live))
            {
                Notify(pair.Key, pair.Value, "OnCollisionExit");
                Notify(pair.Value, pair.Key, "OnCollisionExit");
            }
            touching = now;
        }

        static void Notify(Collider self, Collider other, string message)
        {
            if (self.destroyed || other.destroyed) return;
            var collision = new Collision { collider = other };
            Engine.SendToObject(self.gameObject, message, collision);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, message, collision);
        }
    }
}
