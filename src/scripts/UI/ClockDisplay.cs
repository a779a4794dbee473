/*
 * Shows the clock's "HH:MM" text in a child Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenvatec.Farm.UI
{
  public class ClockDisplay : MonoBehaviour
  {
    Text text;
 
    void Start() {
      this.text = GetComponentInChildren<Text>();
    }

    void OnGUI () {
      // OnGUI can run several times per frame, and each pass writes the same text again.
      text.text = Clock.AsString();
    }
  }
}
