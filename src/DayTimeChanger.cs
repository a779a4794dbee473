/*
 * Drives the sky controller's time from the game clock every frame, and a button toggles between
 * minute steps and a mode that also adds seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Funly.SkyStudio;
using Fenvatec.Farm;

public class DayTimeChanger : MonoBehaviour
{
    public Button changeTimeBttn;
    public TimeOfDayController timeOfDayController;
    void Start()
    {
        timeOfDayController = FindObjectOfType<TimeOfDayController>();
        
        changeTimeBttn.onClick.AddListener
            (
            
                () =>
                {
                    Clock.isNormal = !Clock.isNormal;
                }
            
            );

        // Start always leaves minute-step mode on, whatever value the flag had before.
        Clock.isNormal = true;
    }

    void Update()
    {
        if (Clock.isNormal)
        {
            // skyTime is a fraction of a day: hours/24 plus minutes at 1/1440 each, so 6:30 gives
            // 0.25 + 0.0208 = 0.2708.
            timeOfDayController.skyTime = (Clock.Hours / 24f) +
                (0.00069444444f * Clock.Minutes);
        }
        else
        {
            // Seconds add 1/86400 each, so the sky moves between whole minutes.
            timeOfDayController.skyTime = (Clock.Hours / 24f) +
                (0.00069444444f * Clock.Minutes) +
                (0.00001157407f * Clock.Seconds);
        }
    }
}
