/*
 * Tracks day or night from Clock.Hours and sets rain by enabling or disabling Game's Rain object,
 * whose active flag is itself the raining state. The constructor starts in daytime and rolls rain
 * once. After that, Game calls Update every LateUpdate and RandomizeWeather every 120 seconds.
 */
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Interfaces;
using Fenvatec.Farm.Services;
using UnityEngine;

namespace Fenvatec.Farm
{
  public class Weather : Common
  {
    public enum DayNight
    {
      DayTime,
      NightTime
    }

    static public DayNight Status;
    public static bool IsRaining { get { return Game.Rain.activeSelf; } }
    Timer timer;

    public Weather() {
      SetTime(DayNight.DayTime);
      RandomizeWeather();
    }

    public void Update() {
      // Neither check switches at exactly 5 or 18. Since Hours moves in whole steps, night starts
      // when it reaches 19 and day returns at 6.
      if (Weather.Status == DayNight.DayTime) {
        if (Clock.Hours > 18 || Clock.Hours < 5) {
          SetTime(DayNight.NightTime);
        }
      }

      if (Weather.Status == DayNight.NightTime && Clock.Hours > 5 && Clock.Hours < 18) {
        SetTime(DayNight.DayTime);
      }
    }

    void SetTime(DayNight status) {
      Weather.Status = status;
    }

    public void RandomizeWeather() {
      // Integer Random.Range excludes 100 and yields 0–99, so Medium's 15 rains on 15 of 100
      // outcomes, a 15 percent chance.
      Game.Rain.SetActive(Random.Range(0, 100) < RainFrequencyValue());
      Debug.Log(Game.Rain.activeSelf.ToString() + " RAIN");
    }

    private int RainFrequencyValue() {
      switch (Game.RainFrequency) {
        case Amount.VeryLow:
          return 5;
        case Amount.Low:
          return 10;
        case Amount.Medium:
          return 15;
        case Amount.High:
          return 30;
        case Amount.VeryHigh:
          return 50;
        default:
          // Any unlisted setting yields 0, so it never rains.
          return 0;
      }
    }
  }
}
