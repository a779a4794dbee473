/*
 * Saves and rebuilds the generated map layout as records of prefab name, position and object name.
 * LoadGeneratedMap runs a timed sequence: read the records, clear the generator, instantiate every
 * part under mapParent, start the nav mesh rebuild, then hand off to ItemsSaveManager to reapply
 * player changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fenvatec.Farm.Components;
using System.Collections;

/// <summary>
/// prefName selects a prefab in mapPartPrefList by name, and newName is restored as the instance
/// name.
/// </summary>
[System.Serializable]
public class MapPartsToSave
{
    public SerializableVector3 positon;
    public string prefName;

    public string newName;
}

public class MapSave : MonoBehaviour
{
    public List<GameObject> mapPartPrefList = new List<GameObject>();
    public List<MapPartsToSave> mapPartsToSaveList = new List<MapPartsToSave>();

    public static MapSave instance;

    public Transform mapParent;
    private void Awake()
    {
        instance = this;
    }

    public void SaveGeneratedMap()
    {
        if(mapPartsToSaveList != null)
        {
            DataManager.SaveData(key: "MapSavedParts", mapPartsToSaveList);
        }
    }

    public void LoadGeneratedMap()
    {
        StartCoroutine(LoadMap());
    }

    IEnumerator LoadMap()
    {
        MapGenerator gen = FindObjectOfType<MapGenerator>();

        DeserializeMapSave();

        // Pauses are in scaled time; ItemsSaveManager.LoadBlocks comes last because it scans the
        // rebuilt parts and matches them by name.
        yield return new WaitForSeconds(.3f);

        gen.ClearAll();

        BuildMap();

        yield return new WaitForSeconds(.3f);

        // SetNavMesh is started as a coroutine on the generator and not awaited; items load 0.1
        // seconds later.
        gen.StartCoroutine(gen.SetNavMesh());

        yield return new WaitForSeconds(.1f);

        ItemsSaveManager.instance.LoadBlocks();
    }

    private void DeserializeMapSave()
    {
        mapPartsToSaveList =  DataManager.LoadData<List<MapPartsToSave>>(key: "MapSavedParts");
    }

    private void BuildMap()
    {
        // A record whose prefName matches no prefab is skipped, and one matching several prefabs
        // is built once per match.
        foreach (var item in mapPartsToSaveList)
        {
            foreach (var prefab in mapPartPrefList)
            {
                if(prefab.name == item.prefName)
                {
                    GameObject newPart = Instantiate(prefab, new Vector3(item.positon.x, item.positon.y, item.positon.z), Quaternion.identity);
                    // Restoring the name matters because saved block and tree records are matched
                    // to scene objects by name.
                    newPart.name = item.newName;
                    newPart.transform.parent = mapParent;

                    if(prefab.name == "Grass")
                    {
                        // Grass parts get an empty Tier array on their child Crop.
                        newPart.GetComponentInChildren<Crop>().Tiers = new Crop.Tier[0];
                    }
                }
            }
        }
    }
}
