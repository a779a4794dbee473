/*
 * Casts rays from a screen point through the main camera against a single named layer, up to 300
 * units. Callers get the hit, its point, its GameObject or a component on it.
 */
using UnityEngine;

namespace Fenvatec.Farm.Services
{
  public class CastRay
  {
    public static Vector3 HitPoint(Vector3 point, string layer = "Default") {
      // With no hit, the default RaycastHit gives a zero point.
      return CastRay.GetRayHit(point, layer).point;
    }

    public static GameObject HitObject(Vector3 point, string layer = "Default") {
      RaycastHit hit = CastRay.GetRayHit(point, layer);
      if (hit.transform != null) return CastRay.GetRayHit(point, layer).transform.gameObject;

      return null;
    }

    public static T HitObject<T>(Vector3 point, string layer = "Default") {
      var go = CastRay.HitObject(point, layer);
      // Also gives null or default when the object has no T.
      return go != null ? go.GetComponent<T>() : default(T);
    }

    public static RaycastHit GetRayHit(Vector3 point, string layer) {
      RaycastHit hit;
      // The mask keeps only the one named layer.
      LayerMask mask = 1 << LayerMask.NameToLayer(layer);
      Physics.Raycast(Camera.main.ScreenPointToRay(point), out hit, 300f, mask);

      return hit;
    }
  }
}
