/*
 * Computes portion divided by max, keeping the raw result in Factor and a copy clamped to 0–1 in
 * Value.
 */
using UnityEngine;

namespace Fenvatec.Farm.Services
{
  // Normalizes value from 0 to 1.
  public class Normalize
  {
    public float Portion;
    public float Max;
    public float Factor;
    public float Value;

    public Normalize(float portion, float max) {
      this.Portion = portion;
      this.Max = max;
      this.Factor = this.Portion / this.Max;
      // Portion 30 with max 120 gives 0.25. Portion 150 gives Factor 1.25 but Value 1.
      this.Value = Mathf.Clamp(this.Factor, 0.0f, 1.0f);
    }

    public static float GetValue(float portion, float max) {
      // Computes the same clamped ratio without creating an instance.
      return Mathf.Clamp(portion / max, 0.0f, 1.0f);
    }
  }
}
