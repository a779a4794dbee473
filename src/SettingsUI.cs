/*
 * Declares serializable data holders for a settings screen, so buttons, toggles, sliders and their
 * callbacks can be set up in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using Fenvatec.Farm;

/// <summary>
/// Concrete subclasses of the generic UnityEvent types, so they can be serialized and shown in the
/// Inspector.
/// </summary>
[Serializable]
public class InteractionEvent : UnityEvent<bool>
{
}

[Serializable]
public class SliderEvent : UnityEvent<float>
{
}

[Serializable]
public class Buttons
{
    public Button button;
    public GameObject panelToOpen;
}

/// <summary>
/// A toggle setting: its button, current and default values, label text, and an event that receives
/// the bool.
/// </summary>
[Serializable]
public class BoolsToSave
{
    public Button boolSwitchBttn;
    public bool boolToSave, defaultBoolStatus;

    public Text boolOnOffText;
    public InteractionEvent bollFunctionToLoad;
}

/// <summary>
/// A slider with its range, default value and a callback that receives the float.
/// </summary>
[Serializable]
public class Sliders
{
    public Slider slider;
    public float sliderMinValue, sliderMaxValue, defaultSliderValue;

    public SliderEvent sliderFunction;
    
}

[Serializable]
public class SoundValues
{
    public string soundVal;
    public bool isFocus;

    public bool isOn, isOff;
}
