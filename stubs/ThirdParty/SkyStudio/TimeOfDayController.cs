// Stand-in for Funly SkyStudio's TimeOfDayController: no sky is drawn; it keeps the day audio
// object active while skyTime (the fraction of the day) lies in the day hours.
using UnityEngine;

namespace Funly.SkyStudio
{
    public class TimeOfDayController : MonoBehaviour
    {
        public static TimeOfDayController instance;
        public float skyTime;
        public GameObject dayAudio;
        public GameObject nightAudio;
        public float sunriseTime = 5f / 24f;
        public float sunsetTime = 18f / 24f;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            float t = Mathf.Repeat(skyTime, 1);
            bool day = t > sunriseTime && t < sunsetTime;
            if (dayAudio != null && dayAudio.activeSelf != day) dayAudio.SetActive(day);
            if (nightAudio != null && nightAudio.activeSelf == day) nightAudio.SetActive(!day);
        }
    }
}
