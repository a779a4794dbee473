/*
 * A UI button that, when clicked, sets the game speed through Clock.RateName to its Rate and plays
 * a click sound.
 */
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenvatec.Farm.UI
{
  public class SpeedControlButton : MonoBehaviour, IPointerClickHandler
  {
    public ClockSpeeds Rate;
    private SoundPlayer soundPlayer;

    void Start () {
      this.soundPlayer = new SoundPlayer(this.gameObject.AddComponent<AudioSource>());
    }

    public void OnPointerClick (PointerEventData eventData)
    {
      Clock.RateName = Rate;
      // The clip is loaded from Resources on every click and goes through the SoundPlayer
      // throttle.
      this.soundPlayer.Play(Resources.Load<AudioClip>("Sounds/Click"));
    }
  }
}
