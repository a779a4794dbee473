/*
 * Shows the balance in a child Text as "$" followed by the amount.
 */
using Fenvatec.Farm.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Fenvatec.Farm.UI
{
  public class MoneyDisplay : MonoBehaviour
  {
    Text text;
    Timer timer;
 
    void Start() {
      this.text = GetComponentInChildren<Text>();
      this.timer = new Timer(0.2f);
    }

    void OnGUI () {
      // OnGUI can run several times per frame; the 0.2-second Timer limits rewrites to about five
      // per second.
      if (this.timer.Update) {
        text.text = "$" + Money.Value.ToString();
      }
    }
  }
}
