/*
 * Brush tool that turns the block under the mouse into a road. It instantiates the road prefab at
 * the block's position with the configured rotation, parents it under the save manager's
 * new-objects container and names it after the prefab. It replaces any swap entry at that position
 * but keeps the original block name, adds a new entry, destroys the old block and saves. It may
 * only be used on plowed dirt that can take a crop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Wugner.Localize;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;
using Fenvatec.Farm.Mixins;

namespace Fenvatec.Farm.UI
{
    public class BuildRoad : Paint<Block>
    {
        public GameObject roadPrefab;
        public Vector3 Rotation;
        public int cost;

        public override int Cost => cost;

        public override void Perform()
        {
            var block = Mouse.Block.gameObject;
            var road = Instantiate(roadPrefab);

            road.transform.position = block.transform.position;
            road.transform.parent = ItemsSaveManager.instance.newMapObjects.transform;
            road.transform.eulerAngles = Rotation;
            // Every road gets the prefab's name, so newBlockName does not tell roads apart;
            // entries are told apart by position.
            road.name = roadPrefab.name;

            var swappedBlockName = "";
            if (ItemsSaveManager.instance.blockSwapList.Exists(x => x.position == road.transform.position))
            {
                swappedBlockName = ItemsSaveManager.instance.blockSwapList[ItemsSaveManager.instance.blockSwapList.FindIndex(x => x.position == road.transform.position)].swappedBlockName;
                ItemsSaveManager.instance.blockSwapList.RemoveAt(ItemsSaveManager.instance.blockSwapList.FindIndex(x => x.position == road.transform.position));
            }
            else
            {
                // If there is no earlier swap, the replaced block's own name is recorded as the
                // swapped block name.
                swappedBlockName = block.name;
            }

            ItemsSaveManager.instance.blockSwapList.Add(new BlocksSwap
            {
                swappedBlockName = swappedBlockName,
                newBlockPrefabName = roadPrefab.name,
                newBlockName = road.name,
                position = road.transform.position,
                rotation = Rotation,
                newBlockGrowth = 0,
                hasSprinkler = false
            });

            Destroy(block);
            CoreManager.instance.saveManager.SaveAll();
        }

        public override bool Requirements()
        {
            return Mouse.Block.IsPlowedDirt && Mouse.Block.CanBePlaceCrop;
        }
    }
}
