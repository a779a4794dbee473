// Stand-in for Unity's UnityEngine.AI navigation: the nav mesh is the set of walkable top faces that
// NavMeshSurface builds; an agent is put on its nearest point, then walks straight to its destination across it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
        public bool hit;
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
        public Vector3[] corners = new Vector3[0];
    }

    // Walkable top faces: each a rectangle in x and z at the height y.
    public class NavMeshData : Object
    {
        public readonly List<Bounds> faces = new List<Bounds>();
    }

    public struct NavMeshDataInstance
    {
        internal NavMeshData data;
        public bool valid => data != null && NavMesh.data.Contains(data);
        public void Remove() => NavMesh.RemoveNavMeshData(this);
    }

    public static class NavMesh
    {
        internal static readonly List<NavMeshData> data = new List<NavMeshData>();
        internal const float OnMesh = 1f;

        public static NavMeshDataInstance AddNavMeshData(NavMeshData navMeshData)
        {
            data.Add(navMeshData);
            return new NavMeshDataInstance { data = navMeshData };
        }

        public static void RemoveNavMeshData(NavMeshDataInstance instance) => data.Remove(instance.data);

        public static int GetAreaFromName(string areaName) => areaName == "Walkable" ? 0 : areaName == "Not Walkable" ? 1 : areaName == "Jump" ? 2 : -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { distance = float.PositiveInfinity };
            if ((areaMask & 1) == 0) return false;
            foreach (var face in data.SelectMany(d => d.faces))
            {
                var p = new Vector3(Mathf.Clamp(sourcePosition.x, face.min.x, face.max.x), face.center.y, Mathf.Clamp(sourcePosition.z, face.min.z, face.max.z));
                float d = Vector3.Distance(p, sourcePosition);
                if (d <= maxDistance && d < hit.distance) hit = new NavMeshHit { position = p, distance = d, hit = true };
            }
            return hit.hit;
        }

        /// <summary>
        /// Gives only a straight two-corner path between the ends, each snapped within one unit;
        /// Unity routes around unwalkable space and can report PathPartial.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.status = NavMeshPathStatus.PathInvalid;
            path.corners = new Vector3[0];
            if (!SamplePosition(sourcePosition, out var from, OnMesh, areaMask) || !SamplePosition(targetPosition, out var to, OnMesh, areaMask)) return false;
            path.status = NavMeshPathStatus.PathComplete;
            path.corners = new[] { from.position, to.position };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        internal static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();
        public float speed = 3.5f;
        public float stoppingDistance;
        public int areaMask = -1;
        Vector3 destination;
        bool onMesh;

        public bool hasPath { get; private set; }
        /// <summary>
        /// Always false here, while Unity computes paths over later frames, so it can be true just
        /// after SetDestination.
        /// </summary>
        public bool pathPending => false;
        public Vector3 velocity { get; private set; }
        /// <summary>
        /// Straight-line distance to the destination here; Unity gives the length left along the
        /// path's corners.
        /// </summary>
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        internal override void OnAdded() => all.Add(this);
        internal override void OnRemoved() => all.Remove(this);

        public bool SetDestination(Vector3 target)
        {
            var path = new NavMeshPath();
            if (!CalculatePath(target, path)) return false;
            destination = path.corners[1];
            hasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) => NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        internal static void Step(float deltaTime)
        {
            foreach (var agent in all.ToArray())
            {
                if (!agent.isActiveAndEnabled || agent.gameObject.InPrefab) continue;
                if (!agent.onMesh && NavMesh.SamplePosition(agent.transform.position, out var near, NavMesh.OnMesh, agent.areaMask))
                {
                    agent.transform.position = near.position;
                    agent.onMesh = true;
                }
                if (!agent.hasPath) continue;
                var from = agent.transform.position;
                // Moves at constant speed straight toward the destination, with none of the
                // acceleration, turning or avoidance that Unity's agents apply.
                var to = Vector3.MoveTowards(from, agent.destination, agent.speed * deltaTime);
                agent.transform.position = to;
                agent.velocity = (to - from) / deltaTime;
                if (Vector3.Distance(to, agent.destination) <= Mathf.Max(agent.stoppingDistance, 0.01f)) agent.ResetPath();
            }
        }
    }
}
