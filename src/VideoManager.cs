/*
 * Exposes one public VideoPlayer field and adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Video;

public class VideoManager : MonoBehaviour
{
    public VideoPlayer videoPlayer;
}
