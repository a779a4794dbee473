/*
 * Plants a crop by replacing the block under the mouse with the Crop block; it charges that crop's
 * buy cost and needs plowed dirt that can take a crop.
 */
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;

namespace Fenvatec.Farm.UI
{
    public class PlaceCrop : Paint<Block>
    {
        public Block Crop;

        public override int Cost => Crop.BuyCost;

        public override void Perform()
        {
            Mouse.Block.Replace(Crop);
        }

        public override bool Requirements()
        {
            return Mouse.Block.IsPlowedDirt && Mouse.Block.CanBePlaceCrop;
        }
    }
}
