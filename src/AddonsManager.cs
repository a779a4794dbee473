using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps what the addon input fields hold in PlayerPrefs, each under its field's name.
/// </summary>
public class AddonsManager : MonoBehaviour
{
    public static AddonsManager instance;

    public List<InputField> addonInputs = new List<InputField>();

    private void Awake()
    {
        instance = this;
    }

    public void SaveAddons()
    {
        foreach (InputField input in addonInputs)
        {
            PlayerPrefs.SetString(input.name, input.text);
        }
        PlayerPrefs.Save();
    }
}
