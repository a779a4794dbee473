// Stand-in for Unity's NavMeshSurface component: BuildNavMesh makes the uncovered tops of the
// scene's static colliders walkable.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshSurface : MonoBehaviour
    {
        public LayerMask layerMask = -1;
        NavMeshDataInstance instance;

        /// <summary>
        /// The walkable area is just the top of each qualifying collider's bounding box, unlike
        /// Unity's bake, which voxelizes the geometry with agent size and slopes.
        /// </summary>
        public void BuildNavMesh()
        {
            var solid = FindObjectsOfType<Collider>()
                .Where(c => c.enabled && !c.isTrigger && c.attachedRigidbody == null && c.GetComponentInParent<NavMeshAgent>() == null
                            && (layerMask.value & (1 << c.gameObject.layer)) != 0)
                .Select(c => c.bounds).ToList();
            var data = new NavMeshData();
            foreach (var b in solid)
            {
                var top = new Vector3(b.center.x, b.max.y, b.center.z);
                bool covered = solid.Any(o => Mathf.Abs(o.min.y - top.y) < 0.05f && o.min.x <= top.x && o.max.x >= top.x && o.min.z <= top.z && o.max.z >= top.z);
                if (!covered) data.faces.Add(new Bounds(top, new Vector3(b.size.x, 0, b.size.z)));
            }
            instance.Remove();
            instance = NavMesh.AddNavMeshData(data);
        }

        void OnDisable() => instance.Remove();
    }
}
