/*
 * Holds a color as hue, saturation and value so it can be adjusted, and converts back with Unity's
 * helpers.
 */
using UnityEngine;

namespace Fenvatec.Farm.Services {
  public class HSVColor
  {
    public float h;
    public float s;
    public float v;

    public HSVColor(Color color) {
      Color.RGBToHSV(color, out this.h, out this.s, out this.v);
    }

    public Color ToColor() {
      // Alpha is not kept, so the result is opaque.
      return Color.HSVToRGB(this.h, this.s, this.v);
    }
  }
}
