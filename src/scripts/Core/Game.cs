/*
 * Bootstraps the scene and wires the static singletons. Awake publishes itself through Common.Game
 * and Entity.Game, builds Clock and Weather, and loads the money. Each frame, Update drives Mouse
 * and Clock and LateUpdate drives Weather. Rain is re-rolled every 120 seconds by a coroutine that
 * restarts itself.
 */
using System.Collections;
using Fenvatec.Farm.Components;
using UnityEngine;

namespace Fenvatec.Farm
{
  public class Game : MonoBehaviour
  {
    [Header("Variables")]
    [Tooltip("Hide OS Cursor in when running the game in Editor")]
    public bool EditorHideCursor;

    public int StartingMoney;
    public ClockSpeeds Speed;
    public Amount RainFrequency;

    [Header("References")]
    public Components.Block PlowedDirt;
    public Components.Block Dirt;
    public GameObject Day;
    public GameObject Night;
    public GameObject Rain;

    Mouse mouse;
    Clock clock;
    Weather weather;
    Money money;

    void Awake() {
      // Must run before Weather is constructed, because its constructor already reads Game.Rain
      // through Common.Game.
      Common.Game = this;
      this.mouse = FindObjectOfType<Mouse>();
      this.clock = new Clock();
      this.weather = new Weather();

      // A saved "MONEY" value takes priority over StartingMoney.
      if (!PlayerPrefs.HasKey("MONEY")) {
        this.money = new Money(StartingMoney);
      } else {
        Money.Value = PlayerPrefs.GetInt("MONEY");
      }

      if (Application.isEditor) {
        // In the editor the balance is always overwritten to 100000, saved or not.
        Money.Value = 100000;
      }

      Entity.Game = this;
    }

    void Start() {
      StartCoroutine(WeatherRandomize());
    }

    void Update() {
      this.mouse.Update();
      this.clock.Update();
    }

    void LateUpdate() {
      // Running here lets weather see the hour that Clock set during this frame's Update.
      this.weather.Update();
    }

    IEnumerator WeatherRandomize() {
      yield return new WaitForSeconds(120.0f);
      weather.RandomizeWeather();
      StartCoroutine(WeatherRandomize());
    }
  }
}
