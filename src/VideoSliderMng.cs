/*
 * Binds a UI Slider to a video's playback position. Each frame it shows the current frame as a 0–1
 * fraction. On release it seeks the video to the frame the slider points at. The slide flag, set
 * by pointer down or drag, stops Update from overwriting the user's value mid-drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BitBenderGames;

public class VideoSliderMng : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    TouchInputController touchInputController;

    VideoManager video;
    bool slide;

    Slider slider;
    void Start()
    {
        touchInputController = FindObjectOfType<TouchInputController>();
        video = FindObjectOfType<VideoManager>();

        slider = GetComponent<Slider>();
    }
    void Update()
    {
        if (!slide && video.videoPlayer.isPlaying)
        {
            // For frame 150 of 300 this gives 0.5. The float cast avoids integer division, which
            // would give 0.
            slider.value = (float)video.videoPlayer.frame / video.videoPlayer.frameCount;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        touchInputController.OnEventTriggerPointerDown(eventData);
        slide = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        slide = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Maps the fraction back to a frame: 0.5 × 300 = 150, truncated by the long cast.
        float val = slider.value * video.videoPlayer.frameCount;

        video.videoPlayer.frame = (long)val;
        slide = false;
    }
}
