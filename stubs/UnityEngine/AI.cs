// Stand-in for the engine's navigation (UnityEngine.AI API). The walkable surface is the top face of every
// enabled non-trigger BoxCollider on a static object; agents move straight toward their destination.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public Vector3 normal;
        public float distance;
        public bool hit;
    }

    public struct NavMeshQueryFilter
    {
        public int agentTypeID { get; set; }
        public int areaMask { get; set; }
    }

    public static class NavMesh
    {
        /// <summary>The nearest surface point within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, NavMeshQueryFilter filter)
        {
            hit = default;
            foreach (var (min, max) in Surfaces())
            {
                var point = new Vector3(Mathf.Clamp(sourcePosition.x, min.x, max.x), max.y, Mathf.Clamp(sourcePosition.z, min.z, max.z));
                float distance = Vector3.Distance(point, sourcePosition);
                if (distance > maxDistance || (hit.hit && distance >= hit.distance)) continue;
                hit = new NavMeshHit { position = point, normal = Vector3.up, distance = distance, hit = true };
            }
            return hit.hit;
        }

        /// <summary>The nearest point on the edge of the surface under the position.</summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, NavMeshQueryFilter filter)
        {
            hit = default;
            if (!SamplePosition(sourcePosition, out var under, Mathf.Infinity, filter)) return false;
            var (min, max) = Surfaces().First(s => s.max.y == under.position.y && Contains(s, under.position));
            Vector3 p = under.position;
            float[] gaps = { p.x - min.x, max.x - p.x, p.z - min.z, max.z - p.z };
            int side = System.Array.IndexOf(gaps, gaps.Min());
            Vector3 edge = p, normal = Vector3.zero;
            switch (side)
            {
                case 0: edge.x = min.x; normal = Vector3.right; break;
                case 1: edge.x = max.x; normal = Vector3.left; break;
                case 2: edge.z = min.z; normal = Vector3.forward; break;
                default: edge.z = max.z; normal = Vector3.back; break;
            }
            hit = new NavMeshHit { position = edge, normal = normal, distance = Vector3.Distance(edge, sourcePosition), hit = true };
            return true;
        }

        static bool Contains((Vector3 min, Vector3 max) s, Vector3 p) => p.x >= s.min.x && p.x <= s.max.x && p.z >= s.min.z && p.z <= s.max.z;

        static IEnumerable<(Vector3 min, Vector3 max)> Surfaces()
            => Physics.All().Where(c => c is BoxCollider && !c.isTrigger && c.gameObject.isStatic).Select(c => (c.Min, c.Max));
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public int agentTypeID;
        bool hasPath;

        /// <summary>
        /// Setting destination directly does not start a path in this stub, so the agent stays put;
        /// in the engine, setting it requests a path like SetDestination.
        /// </summary>
        public Vector3 destination { get; set; }
        /// <summary>
        /// Setting velocity here only stores a value that Advance overwrites; in the engine,
        /// setting it moves the agent at that velocity.
        /// </summary>
        public Vector3 velocity { get; set; }

        public bool SetDestination(Vector3 target)
        {
            if (!enabled) return false;
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() => hasPath = false;

        /// <summary>One frame: straight toward the destination at speed, turning toward the motion at
        /// angularSpeed, stopping on arrival; nothing while disabled.</summary>
        internal void Advance()
        {
            if (!enabled) return;
            if (!hasPath)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 toGo = destination - transform.position;
            Vector3 step = toGo.magnitude <= speed * Time.deltaTime ? toGo : toGo.normalized * speed * Time.deltaTime;
            transform.position += step;
            velocity = step / Time.deltaTime;
            hasPath = step != toGo;
            Vector3 flat = new Vector3(step.x, 0, step.z);
            if (flat != Vector3.zero)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
        }
    }
}
