// Stand-in for the engine's physics (UnityEngine API) on axis-aligned boxes, rotation ignored: colliders,
// the character controller, rigidbodies, ray and box queries, and trigger and collision messages. No engine code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public LayerMask includeLayers;
        public LayerMask excludeLayers;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;

        internal Vector3 Center(Vector3 position) => position + Vector3.Scale(transform.lossyScale, LocalCenter);
        internal Vector3 HalfSize
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize) / 2f;
                return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }
        internal Vector3 Min => Center(transform.position) - HalfSize;
        internal Vector3 Max => Center(transform.position) + HalfSize;
        internal bool Active => m_Enabled && !destroyed && gameObject.inScene && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Vector3 LocalCenter => center;
        /// <summary>
        /// Unity's CharacterController collides as a capsule, but here it is a box 2*radius wide
        /// and max(height, 2*radius) tall.
        /// </summary>
        internal override Vector3 LocalSize => new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius);

        /// <summary>Moves by motion one axis at a time, stopping at solid colliders; resting on the top of one
        /// below sets isGrounded.</summary>
        public void Move(Vector3 motion)
        {
            // Unlike Unity's Move, this returns no CollisionFlags and has no slope limit, step
            // offset or skin width; it only slides along each axis and stops at what it hits.
            Vector3 start = transform.position;
            Vector3 position = start;
            isGrounded = false;
            var solids = Physics.Solids(this);
            for (int axis = 0; axis < 3; axis++)
            {
                int a = axis == 0 ? 0 : axis == 1 ? 2 : 1;
                if (motion[a] == 0) continue;
                position[a] += motion[a];
                foreach (var other in solids)
                {
                    Vector3 min = Center(position) - HalfSize, max = Center(position) + HalfSize;
                    if (!Physics.Overlaps(min, max, other.Min, other.Max)) continue;
                    float offset = Center(position)[a] - position[a];
                    position[a] = motion[a] > 0 ? other.Min[a] - HalfSize[a] - offset : other.Max[a] + HalfSize[a] - offset;
                    if (a == 1 && motion.y < 0) isGrounded = true;
                }
            }
            transform.position = position;
            velocity = (position - start) / Time.deltaTime;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Only velocity, gravity and the kinematic flag are simulated here, with no mass, drag or
        /// forces as on Unity's Rigidbody.
        /// </summary>
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        readonly ContactPoint contact;
        internal Collision(Collider other, ContactPoint contact)
        {
            collider = other;
            this.contact = contact;
        }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        /// <summary>
        /// The index is ignored and the one stored contact always comes back, where Unity reads the
        /// index from its list of contacts.
        /// </summary>
        public ContactPoint GetContact(int index) => contact;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> collisions = new HashSet<(Collider, Collider)>();
        const float Skin = 1e-4f;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(origin, direction, out _, maxDistance, layerMask);

        /// <summary>Hits the nearest enabled non-trigger collider in the mask, never one the ray starts inside.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            if (direction == Vector3.zero) return false;
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (var c in All())
            {
                // Triggers are always skipped here, while Unity's raycasts also hit triggers under
                // the default queriesHitTriggers setting.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 min = c.Min, max = c.Max;
                if (Inside(origin, min, max)) continue;
                float near = 0, far = maxDistance;
                int hitAxis = -1;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    if (Mathf.Abs(dir[a]) < 1e-8f)
                    {
                        miss = origin[a] < min[a] || origin[a] > max[a];
                        continue;
                    }
                    float t1 = (min[a] - origin[a]) / dir[a], t2 = (max[a] - origin[a]) / dir[a];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near) { near = t1; hitAxis = a; }
                    far = Mathf.Min(far, t2);
                    miss = near > far;
                }
                if (miss || hitAxis < 0 || (found && near >= hitInfo.distance)) continue;
                Vector3 normal = Vector3.zero;
                normal[hitAxis] = dir[hitAxis] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { point = origin + dir * near, normal = normal, distance = near, collider = c };
                found = true;
            }
            return found;
        }

        /// <summary>The colliders touching the box (the axis-aligned box around it when turned).</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = DefaultRaycastLayers)
        {
            Vector3 min = center, max = center;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z);
                Vector3 p = center + orientation * corner;
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return All().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Overlaps(min, max, c.Min, c.Max)).ToArray();
        }

        internal static IEnumerable<Collider> All()
        {
            foreach (var go in Host.Objects.ToArray())
                foreach (var c in go.GetComponents<Collider>())
                    if (c.Active) yield return c;
        }

        internal static bool Overlaps(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
            => aMin.x < bMax.x - Skin && aMax.x > bMin.x + Skin && aMin.y < bMax.y - Skin && aMax.y > bMin.y + Skin
               && aMin.z < bMax.z - Skin && aMax.z > bMin.z + Skin;

        static bool Inside(Vector3 p, Vector3 min, Vector3 max)
            => p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        /// <summary>The enabled non-trigger colliders that stop the given body's collider.</summary>
        internal static List<Collider> Solids(Collider self)
            => All().Where(c => !c.isTrigger && !SameBody(self, c) && Allowed(self, c)).ToList();

        static bool SameBody(Collider a, Collider b)
        {
            for (Transform t = a.transform; t != null; t = t.parent) if (t == b.transform) return true;
            for (Transform t = b.transform; t != null; t = t.parent) if (t == a.transform) return true;
            return false;
        }

        static bool Allowed(Collider a, Collider b)
            => (a.excludeLayers & (1 << b.gameObject.layer)) == 0 && (b.excludeLayers & (1 << a.gameObject.layer)) == 0;

        static bool IsBody(Collider c) => c is CharacterController || c.attachedRigidbody != null;

        internal static void Reset()
        {
            triggers.Clear();
            collisions.Clear();
        }

        /// <summary>One physics step: rigidbodies move (gravity, velocity) and stop at what they hit, then
        /// trigger and collision messages go out for pairs that began or ended.</summary>
        internal static void Simulate()
        {
            float dt = Time.deltaTime;
            foreach (var go in Host.Objects.ToArray())
            {
                var body = go.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic || !go.activeInHierarchy) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                MoveBody(body, body.velocity * dt);
            }

            var colliders = All().ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((!a.isTrigger && !b.isTrigger) || !(IsBody(a) || IsBody(b)) || SameBody(a, b) || !Allowed(a, b)) continue;
                    if (Overlaps(a.Min, a.Max, b.Min, b.Max)) touching.Add(Key(a, b));
                }
            // Only enter and exit trigger messages exist here; Unity also sends OnTriggerStay for
            // pairs that stay touching.
            foreach (var (a, b) in touching.Where(p => !triggers.Contains(p)).ToList())
                Send(a, b, b, a, "OnTriggerEnter");
            foreach (var (a, b) in triggers.Where(p => !touching.Contains(p)).ToList())
                if (a.Active && b.Active) Send(a, b, b, a, "OnTriggerExit");
            triggers.Clear();
            triggers.UnionWith(touching);
            // No OnCollisionStay or OnCollisionExit is sent, unlike Unity; a pair is dropped once
            // either side is inactive or it is more than 0.01 apart, so the same pair can send
            // OnCollisionEnter again later.
            collisions.RemoveWhere(p => !p.Item1.Active || !p.Item2.Active || !Overlaps(p.Item1.Min - Vector3.one * 0.01f, p.Item1.Max + Vector3.one * 0.01f, p.Item2.Min, p.Item2.Max));
        }

        static void MoveBody(Rigidbody body, Vector3 motion)
        {
            var own = body.GetComponentsInChildren<Collider>().Where(c => c.Active && !c.isTrigger)
                .Select(c => (mine: c, solids: Solids(c))).ToList();
            int steps = Mathf.Max(1, Mathf.CeilToInt(motion.magnitude / 0.1f));
            for (int s = 0; s < steps; s++)
            {
                body.transform.position += motion / steps;
                foreach (var (mine, solids) in own)
                    foreach (var other in solids)
                    {
                        if (!Overlaps(mine.Min, mine.Max, other.Min, other.Max)) continue;
                        body.transform.position -= motion / steps;
                        // On any hit the body steps back and its whole velocity is zeroed, with
                        // none of the bounce, friction or sliding that Unity's solver gives.
                        body.velocity = Vector3.zero;
                        if (collisions.Add(Key(mine, other)))
                        {
                            Vector3 point = Vector3.Min(Vector3.Max(mine.Center(mine.transform.position), other.Min), other.Max);
                            Vector3 normal = FaceNormal(mine, other);
                            Send(mine, new Collision(other, new ContactPoint { point = point, normal = normal }),
                                other, new Collision(mine, new ContactPoint { point = point, normal = -normal }));
                        }
                        return;
                    }
            }
        }

        /// <summary>The normal of the face of other that mine, just outside it, is beside.</summary>
        static Vector3 FaceNormal(Collider mine, Collider other)
        {
            Vector3 normal = Vector3.zero;
            for (int a = 0; a < 3; a++)
            {
                if (mine.Max[a] <= other.Min[a] + Skin) { normal[a] = -1; return normal; }
                if (mine.Min[a] >= other.Max[a] - Skin) { normal[a] = 1; return normal; }
            }
            return Vector3.up;
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.id < b.id ? (a, b) : (b, a);

        /// <summary>Sends to the scripts on each collider's object and on the object of the Rigidbody above it.</summary>
        static void Send(Collider first, object toFirst, Collider second, object toSecond, string message = "OnCollisionEnter")
        {
            foreach (var (c, argument) in new[] { (first, toFirst), (second, toSecond) })
            {
                var targets = new List<GameObject> { c.gameObject };
                var body = c.attachedRigidbody;
                if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
                foreach (var go in targets)
                    foreach (var script in go.GetComponents<MonoBehaviour>())
                        Host.Call(script, message, argument);
            }
        }
    }
}
