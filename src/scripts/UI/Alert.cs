using Fenvatec.Farm.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Fenvatec.Farm.UI
{
  /// <summary>
  /// Single on-screen message. Post shows it, and Update hides it when the countdown ends.
  /// </summary>
  public class Alert : MonoBehaviour
  {
    Text text;
    static Alert instance;
    float eraseTimer = 0.0f;

    void Awake() {
      Alert.instance = this;
      this.text = GetComponentInChildren<Text>();
    }

    void Update() {
      if (this.eraseTimer > 0) {
        this.eraseTimer -= Time.deltaTime;
      } else {
        this.text.text = "";
        instance.SetVisible(false);
      }
    }

    /// <summary>
    /// Does nothing until an Alert has woken. A new post replaces the message and restarts the
    /// countdown.
    /// </summary>
    static public void Post(string message, float duration = 2.0f) {
      if (Alert.instance != null) {
        Alert.instance.SetVisible();
        Alert.instance.text.text = message;
        Alert.instance.eraseTimer = duration;
      }
    }

    /// <summary>
    /// Toggles the children, not this object, so Update keeps running while hidden.
    /// </summary>
    void SetVisible(bool toggle = true) {
      foreach (Transform child in this.transform) {
        child.gameObject.SetActive(toggle);
      }
    }
  }
}
