/*
 * Brush tool that clears what was built on a tile. A sprinkler on the block is destroyed, and the
 * hasSprinkler flag on the tile's swap entry is cleared if such an entry exists. A fence or road
 * block is replaced with dirt. Requirements allows it only where one of these three is present,
 * and every use ends with a full save.
 */
using UnityEngine;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;

namespace Fenvatec.Farm.UI
{
    public class Demolish : Paint<Block>
    {
        public int cost;

        public override int Cost => cost;

        public override void Perform()
        {
            if (Mouse.Block.HasSprinkler)
            {
                Destroy(Mouse.Block.GetComponentInChildren<Sprinkler>().gameObject);
                // Only replaced tiles have a swap entry. A tile never changed has none to clear.
                if (ItemsSaveManager.instance.blockSwapList.Exists(x => x.position == Mouse.Block.transform.position))
                    ItemsSaveManager.instance.blockSwapList[ItemsSaveManager.instance.blockSwapList.FindIndex(x => x.position == Mouse.Block.transform.position)].hasSprinkler = false;
            }
              

            // The sprinkler branch does not return, so one use can remove a sprinkler and also
            // revert a fence or road.
            if (Mouse.Block.GetComponent<Fence>() != null)
                Mouse.Block.Replace(Game.Dirt);
            if (Mouse.Block.Name == "Road")
                Mouse.Block.Replace(Game.Dirt);

            CoreManager.instance.saveManager.SaveAll();
        }

        public override bool Requirements()
        {
            return Mouse.Block.HasSprinkler || Mouse.Block.GetComponent<Fence>() != null || Mouse.Block.Name == "Road";
        }
    }
}
