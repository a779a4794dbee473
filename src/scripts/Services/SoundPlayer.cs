/*
 * Plays clips through an owned AudioSource or, when there is none, through a temporary object at
 * the main camera. Playback is throttled by TimeBetweenPlay, and a pick from a pool never repeats
 * the previous pick.
 */
using System.Collections.Generic;
using System.Linq;
using Fenvatec.Farm.Mixins;
using UnityEngine;

namespace Fenvatec.Farm.Services
{
  /**
   * This class provides for the AudioSource functionality and management of sound playing.
   */
  public class SoundPlayer
  {
    public AudioSource Source;
    public float TimeBetweenPlay = 0.0f;
    private float lastPlayedTime = 0.0f;

    private AudioClip exclude;

    public void Stop() {
      if (this.Source != null) {
        this.Source.Stop();
      }
    }

    public void Play(IList<AudioClip> pool, float volume = 1.0f) {
      // An empty pool plays nothing.
      if (pool.Count == 0) return;

      if (pool.Count > 1) {
        // Only the previous pick is excluded, so with clips A, B and C, after A the choice is
        // between B and C. The exclusion is recorded even if the throttle then skips playback.
        var chosenClip = pool.Where(x => !Compare(x, this.exclude)).ToArray().Sample();
        this.exclude = chosenClip;
        this.Play(chosenClip, volume);
      } else {
        this.Play(pool.FirstOrDefault(), volume);
      }
    }
    public void Play(AudioClip clip, float volume = 1.0f) {
      // The comparison is strict, so even with TimeBetweenPlay at 0, a second call in the same
      // frame (same Time.time) is skipped. The time is stamped before the null checks, so a null
      // clip still uses up the slot.
      if (Time.time > this.lastPlayedTime + this.TimeBetweenPlay) {
        this.lastPlayedTime = Time.time;
      } else {
        return;
      }
      
      if (this.Source != null) {
        if (clip != null) {
          this.Source.clip = clip;
          // PlayOneShot lets several clips overlap on one source.
          this.Source.PlayOneShot(clip, volume);
        }
      } else if (clip != null) {
        SoundPlayer.PlayClipAt(clip, Camera.main.transform.position, volume);
      }
    }

    public SoundPlayer(AudioSource source) {
      this.Source = source;
    }

    public SoundPlayer(MonoBehaviour source) {
      // Each use of this constructor adds another AudioSource component.
      this.Source = source.gameObject.AddComponent<AudioSource>();
    }

    public SoundPlayer() {}

    static public void PlayClip(AudioClip clip, float volume = 1.0f) {
      SoundPlayer.PlayClipAt(clip, Camera.main.transform.position, volume);
    }

    static AudioSource PlayClipAt(AudioClip clip, Vector3 pos, float volume) {
      var tempGO = new GameObject("TempAudio");
      tempGO.transform.position = pos;
      var audioSource = tempGO.AddComponent<AudioSource>();
      audioSource.clip = clip;
      // The sound is fully 2D, so the object's position does not affect volume. The object is
      // destroyed once the clip's length has passed.
      audioSource.spatialBlend = 0.0f;
      audioSource.volume = volume;
      audioSource.Play();
      Object.Destroy(tempGO, clip.length);

      return audioSource;
    }

    private bool Compare<T>(T x, T y) {
      return EqualityComparer<T>.Default.Equals(x, y);
    }
  }
}
