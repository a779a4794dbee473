/*
 * Replaces the block under the mouse with the PlowedDirt block when the block is plowable and the
 * brush touches no Tree.
 */
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;

namespace Fenvatec.Farm.UI
{
    public class Plow : Paint<Block>
    {
        public int cost;
        public Block PlowedDirt;

        public override int Cost => cost;

        public override void Perform()
        {
            Mouse.Block.Replace(PlowedDirt);
        }

        public override bool Requirements()
        {
            return !Brush.IsCollidingWith<Tree>() && Mouse.Block.IsPlowable;
        }
    }
}
