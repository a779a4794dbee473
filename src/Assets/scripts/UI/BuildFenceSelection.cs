/*
 * Brush tool that replaces the block under the mouse with a fence and records the change for
 * saving. Perform spawns the fence at the block's position, under the save manager's new-objects
 * parent. It then looks up any swap entry at that position, keeps the name of the block originally
 * there and replaces that entry with a new one. Last, it destroys the old block and saves
 * everything. Requirements lets it act only while the brush touches no Interactable.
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
    public class BuildFenceSelection : Paint<Block>
    {
        public Vector3 Rotation;
        public GameObject FencePrefab;
        public int cost;

        public override int Cost => cost;
        /// <summary>
        /// Suffix for fence names, e.g. Fence0, then Fence1; it goes up after each placement and
        /// starts at 0 whenever this component is created.
        /// </summary>
        int fenceCounter = 0;
        
        public override void Perform()
        {
            var block = Mouse.Block.gameObject;
            var newFence = Instantiate(FencePrefab, block.transform.position, Quaternion.Euler(Rotation), ItemsSaveManager.instance.newMapObjects.transform);

            newFence.name = "Fence" + fenceCounter;
            // A new fence starts at its initial growth value and at full hydration of 100.
            newFence.GetComponent<Block>().growth = newFence.GetComponent<Block>().GrowStart;
            newFence.GetComponent<Block>().Hydration = 100;

            string swappedBlockName;

            // Entries are matched by position with Vector3 ==, which Unity treats as approximate
            // equality. Removing the old entry keeps one record per tile, and its swappedBlockName
            // is carried over so the save still knows the first block replaced there.
            if (ItemsSaveManager.instance.blockSwapList.Exists(x => x.position == newFence.transform.position))
            {
                swappedBlockName = ItemsSaveManager.instance.blockSwapList[ItemsSaveManager.instance.blockSwapList.FindIndex(x => x.position == newFence.transform.position)].swappedBlockName;
                ItemsSaveManager.instance.blockSwapList.RemoveAt(ItemsSaveManager.instance.blockSwapList.FindIndex(x => x.position == newFence.transform.position));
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
                newBlockPrefabName = FencePrefab.name,
                newBlockName = newFence.name,
                rotation = newFence.transform.eulerAngles,
                position = newFence.transform.position,
                newBlockGrowth = newFence.GetComponent<Block>().growthSee,
                hasSprinkler = false
            });

            fenceCounter++;

            // The block is destroyed only after the swap record is built, because the else branch
            // reads block.name.
            Destroy(block);
            CoreManager.instance.saveManager.SaveAll();
        
        }

        public override bool Requirements()
        {
            return !Brush.IsCollidingWith<Interactable>();
        }
    }
}
