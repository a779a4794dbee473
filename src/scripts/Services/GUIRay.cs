/*
 * Finds a component of type T on the UI element under the mouse, using the current EventSystem.
 */
using System.Collections.Generic;
using System.Linq;
using Fenvatec.Farm.Mixins;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenvatec.Farm.Services
{
  public class GUIRay : MonoBehaviour
  {
    public static T HitObject<T>() {
      PointerEventData data = new PointerEventData(EventSystem.current).Tap(x => x.position = Input.mousePosition);
      List<RaycastResult> results = new List<RaycastResult>();
      EventSystem.current.RaycastAll(data, results);
 
      // Only the first result is used, which the event system sorts to the front. No result, or no
      // T on it, gives default.
      return results.Count() > 0 ? results.First().gameObject.GetComponent<T>() : default(T);
    }
  }
}
