/*
 * Sets an Image's sprite to one of four icons for day or night, with or without rain. Day or night
 * comes from whether the time-of-day controller's day audio object is active, and rain from
 * Weather.IsRaining. LateUpdate makes this check every frame and only assigns a sprite when it
 * differs from the current one.
 */
using UnityEngine;
using Fenvatec.Farm.Services;
using UnityEngine.UI;
using Funly;
using Funly.SkyStudio;

namespace Fenvatec.Farm.UI
{
    public class WeatherDisplay : MonoBehaviour
    {
        public Sprite Day;
        public Sprite Night;
        public Sprite DayRain;
        public Sprite NightRain;

        private Timer timer;
        private Image image;

        void Start()
        {
            image = GetComponent<Image>();
        }

        void LateUpdate()
        {
            if (TimeOfDayController.instance.dayAudio.activeSelf)
            {
                if (image.sprite != DayRain && Weather.IsRaining)
                {
                    image.sprite = DayRain;
                }
                if (image.sprite != Day && !Weather.IsRaining)
                {
                    image.sprite = Day;
                }
            }
            else
            {
                if (image.sprite != NightRain && Weather.IsRaining)
                {
                    image.sprite = NightRain;
                }
                if (image.sprite != Night && !Weather.IsRaining)
                {
                    image.sprite = Night;
                }
            }
        }
    }
}
