/*
 * Keeps a game-wide time of day in the static Hours, Minutes and Seconds, which other code reads
 * directly. Game creates one instance in Awake and calls Update each frame. Update either advances
 * a simulated time or, when isNormal is set, copies the system clock. Game.Speed is reached
 * through the Common base, so Common.Game must be set before the speed-dependent rate is read.
 */
using System;
using UnityEngine;

namespace Fenvatec.Farm
{
  public class Clock : Common
  {
    static Clock instance;

    public static float Hours;
    public static float Minutes;
    public static float Seconds;

    public static bool isNormal;

    /// <summary>
    /// Gives a per-frame time step chosen by game speed. With no instance or an unlisted speed it
    /// falls back to the isNormal rate or to the fixed 0.03. At 60 frames per second (deltaTime
    /// about 0.0167), Fast gives about 0.13 and Hyper gives 0.4.
    /// </summary>
    static public float RateTime {
      get {
        if (instance != null && !isNormal) {
          switch (Game.Speed) {
            case ClockSpeeds.Normal:  return 0.001f * Time.deltaTime;
            case ClockSpeeds.Fast:    return 8f * Time.deltaTime;
            case ClockSpeeds.Hyper:   return 24f * Time.deltaTime;
          }
        }

        if (Clock.isNormal) {
          return 0.3f * Time.deltaTime;
        }

        return 0.03f;
      }
    }

    public static ClockSpeeds RateName {
      get { return Game.Speed; }
      set { Game.Speed = value; }
    }

    static public float DeltaTime {
      get { return 0.3f * Time.deltaTime; }
    }

    public Clock() {
      instance = this;
      Clock.Hours = 12;
    }

    public void Update() {
      if (!Clock.isNormal) {
        // Adds 18 game seconds per real second (0.3 × 60), so a game minute passes in about 3.3
        // real seconds and a game hour in about 200. At 60 the seconds reset to zero and drop any
        // overshoot. Minutes and hours change only in whole steps, so Hours stays a whole number.
        Clock.Seconds += Clock.DeltaTime * 60;

        if (Clock.Seconds >= 60) {
          Clock.Seconds = 0;
          Clock.Minutes++;
        }

        if (Clock.Minutes >= 60) {
          Clock.Minutes -= 60;
          Clock.Hours++;
        }

        if (Clock.Hours >= 24) {
          Clock.Hours -= 24;
        }
      } else {
        // "HH" is the 24-hour format, so 3 PM reads as 15.
        Clock.Hours = Convert.ToInt32(DateTime.Now.ToString("HH"));
        Clock.Minutes = DateTime.Now.Minute;
        Clock.Seconds = DateTime.Now.Second;
      }
    }

    /// <summary>
    /// Formats zero-padded hours and minutes only, truncating the floats: Hours 7 and Minutes 5
    /// give "07:05".
    /// </summary>
    public static string AsString() {
      return ((int) Clock.Hours).ToString().PadLeft(2, '0')
           + ':'
           + ((int) Clock.Minutes).ToString().PadLeft(2, '0')
           + "";
    }
  }
}
