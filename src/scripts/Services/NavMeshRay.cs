/*
 * Moves a point onto the nav mesh of a named area, searching within 5 units.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Fenvatec.Farm.Services
{
  public class NavMeshRay
  {
    public static Vector3 HitPoint(Vector3 point, string layer = "Default", string area = "Walkable") {
      NavMeshHit hit;
      if(NavMesh.SamplePosition(point, out hit, 5, 1 << NavMesh.GetAreaFromName(area))) {
        return hit.position;
      }

      // Vector3.zero is returned when no position in that area lies within 5 units.
      return Vector3.zero;
    }
  }
}
