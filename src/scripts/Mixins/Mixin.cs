/*
 * Extension helpers used across the project: child listing, yaw-only rotation and facing tests,
 * and string prettifying. It also covers null-skipping chaining, NavMeshAgent arrival checks,
 * enumeration helpers, random picks and vector math that ignores height. Try and Tap return null,
 * without calling their delegate, when the receiver is null.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using UnityEngine.AI;
using UnityEngine;

namespace Fenvatec.Farm.Mixins
{
  static public class Mixin {
    public static IEnumerable<GameObject> Children(this MonoBehaviour obj) {
      // Copies only direct children, not deeper descendants, into a new list.
      List<GameObject> children = new List<GameObject>();

      foreach (Transform child in obj.transform) {
        children.Add(child.gameObject);
      }

      return children;
    }

    public static void LerpRotate(this Transform transform, Vector3 target, float t) {
      // A zero target means no target and leaves the rotation untouched.
      if (target != Vector3.zero) {
        // So the object doesn't fly when actor in the air
        Vector3 flatTarget = Mixin.FlatVector(transform.position, target);
        Vector3 direction = flatTarget - transform.position;

        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), t);
      }
    }

    public static bool IsFacing(this Transform transform, Vector3 target) {
      // Facing means within half a degree, measured on the horizontal plane only.
      float targetAngle = 0.5f;
      Vector3 direction = Mixin.FlatVector(transform.position, target) - transform.position;
      return Vector3.Angle(transform.forward, direction) < targetAngle;
    }

    private static Vector3 FlatVector(Vector3 source, Vector3 target) {
      return new Vector3(target.x, source.y, target.z);
    }

    public static string ToSentence(this string the_string) {
      if (!string.IsNullOrEmpty(the_string)) {
        // Inserts a space before each capital that follows a word character, then capitalizes the
        // first letter: "plowedDirt" becomes "Plowed Dirt". Null or empty input returns "".
        var converted = Regex.Replace(the_string, "(?<=\\w)(?=[A-Z])", " ");
        return converted.Substring(0, 1).ToUpper() + converted.Substring(1);
      }

      return "";
    }

    /// <summary>
    /// Works as a null-propagating call: the evaluator runs only for a non-null receiver.
    /// </summary>
    public static TResult Try<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator) 
      where TInput : class 
      where TResult : class {
      if (o == null) {
        return null;
      }

      return evaluator.Invoke(o);
    }

    /// <summary>
    /// Runs the action for its side effect and returns the same object so calls can chain.
    /// </summary>
    public static TInput Tap<TInput>(this TInput o, Action<TInput> action)
      where TInput : class {
      if (o == null) {
        return null;
      }

      action.Invoke(o);
      return o;
    }

    public static bool IsFinished(this NavMeshAgent agent) {
      // The agent counts as arrived when no path is still being computed, it is within stopping
      // distance, and it holds no path.
      return !agent.pathPending && (agent.remainingDistance <= agent.stoppingDistance && !agent.hasPath);
    }

    public static void EachWithIndex<T>(this IEnumerable<T> ie, Action<T, int> action) {
      var i = 0;

      foreach (var e in ie) {
        action.Invoke(e, i++);
      }
    }

    /// <summary>
    /// Returns default(T) when the value is not a T, so a value-type T gives, for example, 0
    /// instead of throwing.
    /// </summary>
    public static T As<T>(this object o) {
      return !(o is T) ? default(T) : (T) o;
    }

    public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action) {
      foreach (T item in enumeration) {
        action.Invoke(item);
      }
    }

    public static IEnumerable<IEnumerable<T>> Split<T>(this T[] array, int size) {
      // Float division keeps the last partial chunk: length 7 with size 3 runs i = 0, 1 and 2,
      // giving chunks of 3, 3 and 1. Size must be positive. Chunks are lazy, and each one re-skips
      // from the start.
      for (var i = 0; i < (float) array.Length / size; i++) {
        yield return array.Skip(i * size).Take(size);
      }
    }

    public static IEnumerable<T> Compact<T>(this IEnumerable<T> enumeration) {
      return enumeration.Where(x => x != null);
    }

    public static T Sample<T>(this IList<T> pool) {
      // Integer Random.Range excludes its maximum, so every index from 0 to Count − 1 can be
      // picked. An empty list fails on index 0.
      return pool[UnityEngine.Random.Range(0, pool.Count)];
    }

    public static float Percent(this int value) {
      // 25 becomes 0.25.
      return value * 0.01f;
    }

    public static bool CloseTo(this Vector3 origin, Vector3 target, float threshold = 0.01f) {
      return Vector3.Distance(origin, target) < threshold;
    }

    public static void AddForceTerminal(this Rigidbody rb, Vector3 direction, float acceleration, float topSpeed) {
      // Setting drag to acceleration divided by top speed makes the speed level off near topSpeed:
      // acceleration 10 with topSpeed 5 gives drag 2.
      rb.drag = acceleration / topSpeed;
      rb.AddForce(direction * acceleration, ForceMode.Acceleration);
    }

    public static Vector3 Y_Vector(this Vector3 v) {
      return new Vector3(0.0f, v.y, 0.0f);
    }

    public static Vector3 XZ_Vector(this Vector3 v, float height = 0.0f) {
      return new Vector3(v.x, height, v.z);
    }

    public static Vector3 Snap(this Vector3 v, float n = 1.0f) {
      // Rounds each axis to the nearest multiple of n: with n = 0.5, (1.26, 0, 2.74) becomes (1.5,
      // 0, 2.5).
      return new Vector3(Mathf.Round(v.x / n) * n, 
                         Mathf.Round(v.y / n) * n, 
                         Mathf.Round(v.z / n) * n);
    }

    public static Vector3 HDirection(this Vector3 from, Vector3 to) {
      // Gives the horizontal unit direction. Points with the same x and z give a zero vector.
      return (to.XZ_Vector() - from.XZ_Vector()).normalized;
    }

    public static float HDistance(this Vector3 from, Vector3 to) {
      return Vector3.Distance(from.XZ_Vector(), to.XZ_Vector());
    }

    public static float HAngle(this Vector3 from, Vector3 to) {
      // Measures the angle between the two positions as vectors from the world origin after
      // flattening, not the heading from one to the other.
      return Vector3.Angle(from.XZ_Vector(), to.XZ_Vector());
    }
  }
}
