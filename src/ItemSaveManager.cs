/*
 * Saves and restores player-made changes on a generated farm map: swapped ground blocks, cows, cut
 * trees, the house position and money. Records live in lists filled through SaveDeletedTreeToList,
 * SaveHouse and the public blockSwapList, and SaveAll refreshes block and cow records from the
 * live objects under newMapObjects before writing everything through DataManager. LoadBlocks
 * rebuilds in a fixed order: collect the base map's trees and blocks, read the stored lists, then
 * destroy cut trees, replace swapped blocks, spawn cows and place the house. Stored records are
 * matched to scene objects by name, so names must stay the same between save and load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Fenvatec.Farm;
using Fenvatec.Farm.Components;

/// <summary>
/// Plain float fields make this vector serializable; the implicit conversions let it be assigned
/// from and to Vector3 without casts.
/// </summary>
[Serializable]
public struct SerializableVector3
{
    public float x, y, z;

    public SerializableVector3(float rX, float rY, float rZ)
    {
        x = rX;
        y = rY;
        z = rZ;
    }

    public static implicit operator Vector3(SerializableVector3 rValue)
    {
        return new Vector3(rValue.x, rValue.y, rValue.z);
    }

    public static implicit operator SerializableVector3(Vector3 rValue)
    {
        return new SerializableVector3(rValue.x, rValue.y, rValue.z);
    }
}

/// <summary>
/// One replaced ground block: swappedBlockName names the base-map block to remove,
/// newBlockPrefabName selects a prefab in blockToBuy, and rotation holds Euler angles.
/// </summary>
[Serializable]
public class BlocksSwap
{
    public string swappedBlockName,
                  newBlockPrefabName,
                  newBlockName;

    public SerializableVector3 rotation, position;

    public float newBlockGrowth;

    public bool hasSprinkler;
}

/// <summary>
/// Saved cow state; cowName is also the key used to find the live cow when saving.
/// </summary>
[Serializable]
public class CowsToSave
{
    public string cowName;
    public float cowGrowth, cowSatiation;

    public SerializableVector3 cowPosition;
}

[Serializable]
public class TreesToDelete
{
    public string treeName;
}

[Serializable]
public class HousePosClass
{
    public SerializableVector3 housePos;
}

public class ItemsSaveManager : MonoBehaviour
{
    public List<Transform> trees = new List<Transform>();
    public List<Transform> blocks = new List<Transform>();
    public List<CowsToSave> cows = new List<CowsToSave>();
    public List<TreesToDelete> treesToDelete = new List<TreesToDelete>();
    public List<BlocksSwap> blockSwapList = new List<BlocksSwap>();
    public List<GameObject> blockToBuy = new List<GameObject>();
    public List<HousePosClass> housePosList = new List<HousePosClass>();

    /// <summary>
    /// Singleton reference set in Awake, so the last instance to wake is the one used.
    /// </summary>
    public static ItemsSaveManager instance;

    public BuildHouse buildHouse;
    public GameObject map, newMapObjects, sprinkler, cowPrefab, housePrefab;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // LoadHouse dereferences this, so a BuildHouse must exist in the scene whenever a house
        // position is stored.
        buildHouse = FindObjectOfType<BuildHouse>();
    }

    public void StartMap()
    {
        SetMapItemsToLists();
    }

    private void SetMapItemsToLists()
    {
        // Includes map's own Transform and skips inactive objects; entries are appended without
        // clearing, so every call adds them again.
        foreach (var item in map.GetComponentsInChildren<Transform>())
        {
            // Tree is checked first, so an object with both components is listed only as a tree.
            if (item.GetComponent<Tree>() != null)
            {
                trees.Add(item);
            }
            else
            {
                if (item.GetComponent<Block>() != null)
                {
                    blocks.Add(item);
                }
            }
        }
    }

    #region DeleteTrees

    public void SaveDeletedTreeToList(GameObject treeObject)
    {
        // Only the name is kept, and LoadDeletedTrees removes every base-map tree carrying that
        // name.
        treesToDelete.Add(new TreesToDelete
        {
            treeName = treeObject.name
        });
    }

    private void SerializeDeletedTrees()
    {
        if (treesToDelete != null)
        {
            DataManager.SaveData(key: "TreesToDelete", treesToDelete);
        }
    }

    private void DeserializeDeletedTrees()
    {
        // When nothing is stored yet, the in-memory list is kept as it is.
        if (PlayerPrefs.HasKey("TreesToDelete"))
        {
            treesToDelete = DataManager.LoadData<List<TreesToDelete>>(key: "TreesToDelete");
        }
    }

    private void LoadDeletedTrees()
    {
        // Destroy takes effect at the end of the frame, so trees[i] stays usable for the rest of
        // the inner loop.
        for (int i = 0; i < trees.Count; i++)
        {
            foreach (var item in treesToDelete)
            {
                if (item.treeName == trees[i].name)
                {
                    Destroy(trees[i].gameObject);
                }
            }
        }
    }

    #endregion DeleteTrees

    #region SaveRegion

    public void SaveAll()
    {
        StartCoroutine(SaveBlocksIe());
    }

    public void LoadBlocks()
    {
        StartCoroutine(LoadBlocksIe());
    }

    /// <summary>
    /// Runs over several frames: refreshes records from live objects, pauses, writes all lists,
    /// then flushes PlayerPrefs.
    /// </summary>
    IEnumerator SaveBlocksIe()
    {
        // Saving money
        PlayerPrefs.SetInt("MONEY", Money.Value);

        // Saving new Blocks
        foreach (Transform item in newMapObjects.GetComponentsInChildren<Transform>())
        {
            // Each object under newMapObjects, the root included, is matched to swap records by
            // position and to cow records by name.
            foreach (BlocksSwap swap in blockSwapList)
            {


                // swap.position converts to Vector3, so Unity's approximate Vector3 equality
                // decides the match; a block must still sit where it was when its record was made.
                if (swap.position == item.position)
                {
                    Debug.Log("done");
                    if (item.GetComponent<Block>() != null)
                    {
                        // Only growth and sprinkler state are refreshed; prefab name and rotation
                        // keep their recorded values.
                        swap.newBlockGrowth = item.GetComponent<Block>().growthSee;
                        swap.hasSprinkler = item.GetComponent<Block>().hasSprinkler;
                        Debug.Log($"{item.GetComponent<Block>().hasSprinkler}{item.name}");
                    }
                }
                
            }

            foreach (CowsToSave cow in cows)
            {
                if (cow.cowName == item.name)
                {
                    // A name match assumes the object carries a Livestock component.
                    cow.cowGrowth = item.GetComponent<Livestock>().growth;
                    cow.cowSatiation = item.GetComponent<Livestock>().Satiation;
                    // Position is read live, so a cow that wandered reloads where it stood at save
                    // time.
                    cow.cowPosition = item.position;
                }
            }

        }

        // The writes below happen after this 0.4 second pause in scaled game time.
        yield return new WaitForSeconds(0.4f);

        PlayerPrefs.SetInt("MONEY", Money.Value);
        SerializeDeletedTrees();

        SaveSerializedData();

        yield return new WaitForSeconds(0.1f);
        // PlayerPrefs.Save flushes the pending values to disk.
        PlayerPrefs.Save();
    }

    private void SaveSerializedData()
    {
        if (blockSwapList != null)
        {
            // An empty swap list is not written, so a previously stored list stays in place; the
            // cow list is written even when empty.
            if (blockSwapList.Count > 0)
            {
                DataManager.SaveData(key: "blocksVal", blockSwapList);
            }
        }

        if (cows != null)
        {
            DataManager.SaveData(key: "cowVal", cows);
        }
    }

    /// <summary>
    /// The base map must already be built under map, since StartMap collects its trees and blocks
    /// for the name matching below.
    /// </summary>
    IEnumerator LoadBlocksIe()
    {
        // Setting up map items
        StartMap();

        yield return new WaitForSeconds(0.05f);

        // Loading data
        LoadSerializedData();

        // After the pause, all scene changes happen in one frame in this order.
        yield return new WaitForSeconds(0.5f);

        // Loading map items

        LoadDeletedTrees();

        LoadBlocksList();

        LoadCowsList();

        LoadHouse();
    }

    private void LoadSerializedData()
    {
        // Each list is replaced only when its key exists; otherwise the in-memory list is kept.
        if (PlayerPrefs.HasKey("blocksVal"))
        {
            blockSwapList = DataManager.LoadData<List<BlocksSwap>>(key: "blocksVal");
        }

        if (PlayerPrefs.HasKey("cowVal"))
        {
            cows = DataManager.LoadData<List<CowsToSave>>(key: "cowVal");
        }

        DeserializeDeletedTrees();
    }

    private void LoadCowsList()
    {
        if (cows != null)
        {
            if (cows.Count > 0)
            {
                foreach (CowsToSave item in cows)
                {
                    // Parented under newMapObjects with its saved name, so the next SaveAll finds
                    // it again by name.
                    GameObject cow = Instantiate(cowPrefab, item.cowPosition, Quaternion.identity);
                    cow.transform.parent = newMapObjects.transform;
                    cow.transform.position = item.cowPosition;
                    cow.name = item.cowName;
                    cow.GetComponent<Livestock>().growth = item.cowGrowth;
                    // BONUSS is set after the first cow processed without it: with three cows and
                    // no flag, the first gets Satiation 100 and the other two get their saved
                    // values, and later loads use saved values for all.
                    if (PlayerPrefs.HasKey("BONUSS"))
                    {
                        cow.GetComponent<Livestock>().Satiation = item.cowSatiation;
                    }
                    else
                    {
                        cow.GetComponent<Livestock>().Satiation = 100;
                        PlayerPrefs.SetFloat("BONUSS", 1);
                    }

                }
            }
        }
    }

    private void LoadBlocksList()
    {
        if(blockSwapList != null)
        {
            foreach (BlocksSwap item in blockSwapList)
            {
                // Two name matches: the record to its base-map block, then newBlockPrefabName to a
                // prefab in blockToBuy.
                foreach (Transform block in blocks)
                {
                    if(item.swappedBlockName == block.name)
                    {
                        foreach(GameObject prefab in blockToBuy)
                        {
                            if(item.newBlockPrefabName == prefab.name)
                            {
                                // Placed at the original block's position, not the recorded one;
                                // rotation is rebuilt from the saved Euler angles.
                                GameObject newBlock = Instantiate(prefab, block.transform.position, Quaternion.identity);
                                newBlock.transform.parent = newMapObjects.transform;
                                newBlock.transform.rotation = Quaternion.Euler(item.rotation);
                                Debug.Log($"Instantiated {newBlock.name}");

                                if (newBlock.GetComponent<Block>() != null)
                                {
                                    // Growth is written before UpdateGrowthAfterLoad is called, so
                                    // the block refreshes from the loaded value.
                                    newBlock.GetComponent<Block>().growthSee = item.newBlockGrowth;
                                    newBlock.GetComponent<Block>().UpdateGrowthAfterLoad();
                                }

                                if (item.hasSprinkler)
                                {
                                    // The sprinkler is created without a parent, given its radius,
                                    // then attached through PlaceOn to the new block's Block.
                                    GameObject sprink = Instantiate(sprinkler);
                                    sprink.GetComponent<Sprinkler>().UpdateSprinklerRadius();
                                    sprink.GetComponent<Sprinkler>().PlaceOn(newBlock.GetComponent<Block>());
                                    
                                }

                                // Destruction is deferred to the end of the frame, so the name can
                                // still be read on the next line; the blocks list keeps the
                                // destroyed reference.
                                Destroy(block.gameObject);
                                Debug.Log($"Destroyed { block.gameObject.name}");
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion SaveRegion

    public void SaveHouse(Vector3 pos)
    {
        // Appends and writes the whole list at once, rather than waiting for SaveAll.
        housePosList.Add(new HousePosClass
        {
            housePos = pos
        });

        DataManager.SaveData(key: "HousePos", housePosList);
    }
    private void LoadHouse()
    {
        if (PlayerPrefs.HasKey("HousePos"))
        {
            housePosList = DataManager.LoadData<List<HousePosClass>>(key: "HousePos");

            // Only the first stored position is used, so the stored list must be non-empty.
            Vector3 housePos = housePosList[0].housePos;
            GameObject house = Instantiate(housePrefab, housePos, Quaternion.identity, newMapObjects.transform);
            HouseMain houseMain = house.GetComponent<HouseMain>();
            // Marks the house as built: grounds get houseBuild, the footprint is hidden, the house
            // goes on the MAP layer and the build button is disabled.
            buildHouse.houseGrounds = houseMain.houseGrounds;
            house.transform.position = housePos;
            house.layer = LayerMask.NameToLayer("MAP");
            house.transform.GetComponentInChildren<HouseFootprint>().Hide();
            foreach (var item in buildHouse.houseGrounds)
            {
                item.houseBuild = true;
            }
            buildHouse.houseIsBuilded = true;
            buildHouse.GetComponent<Button>().interactable = false;
        }
    }
}
