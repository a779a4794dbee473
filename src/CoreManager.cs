using UnityEngine;
using Fenvatec.Farm.Components;

/// <summary>
/// Starts the farm: rebuilds the saved map and its items, or generates a new map.
/// </summary>
public class CoreManager : MonoBehaviour
{
    public static CoreManager instance;

    public ItemsSaveManager saveManager;
    public MapGenerator mapGenerator;
    public FarmUiManager farmUiManager;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        farmUiManager.SetMenuToStartPos();

        // MapSave.LoadGeneratedMap ends by restoring the items through ItemsSaveManager.LoadBlocks.
        if (PlayerPrefs.HasKey("MapSavedParts"))
        {
            MapSave.instance.LoadGeneratedMap();
        }
        else
        {
            mapGenerator.BuildAll();
        }
    }
}
