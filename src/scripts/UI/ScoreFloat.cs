/*
 * Spawns short-lived number labels over world positions by cloning a template Text under this
 * object.
 */
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;

namespace Fenvatec.Farm.UI
{
  public class ScoreFloat : MonoBehaviour {
    static ScoreFloat Instance;
    static Text _text;
    public Text Text;

    void Start () {
      // Print relies on these statics, so it works only after this Start has run.
      ScoreFloat.Instance = this;
      ScoreFloat._text = this.Text;
    }

    static public void Print(int value, Vector3 position) {
      Text text = Instantiate<Text>(_text);
      text.transform.SetParent(ScoreFloat.Instance.transform);
      text.text = value.ToString();
      // Converts the world point to screen pixels for placement on the UI.
      text.transform.position = Camera.main.WorldToScreenPoint(position);
      // Each label is destroyed after 5 seconds.
      Destroy(text.gameObject, 5);
    }
  }
}
