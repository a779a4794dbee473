/*
 * Provides an interval gate that frame code polls.
 */
using UnityEngine;

namespace Fenvatec.Farm.Services
{
  public class Timer
  {
    public float Delay;
    public float LastTime;

    public Timer(float delay = 0.5f) {
      this.Delay = delay;
    }

    // Returns true if delay is done
    public bool Update {
      get {
        // A read that returns true also resets the interval, so each read uses up a ready state.
        // LastTime starts at 0, so the first read is true once Time.time passes Delay.
        var result = Time.time > this.LastTime + this.Delay;

        if (result) {
          this.LastTime = Time.time;
        }

        return result;
      }
    }
  }
}
