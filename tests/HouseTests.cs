/*
 * Checks house placement on the farm that LivestockTests.Field builds, driving the game with the
 * same Program command lines. HouseOver picks the house tool at a fixed screen point and hovers
 * the given block, and Footprint reads the colour of the placement projector.
 */
using System.Linq;
using Fenvatec.Farm;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.LivestockTests;

namespace Tests
{
    public class HouseTests
    {
        static BuildHouse HouseOver(Vector3 at)
        {
            Do("move 60 180", "click", $"over {at.x} {at.z}", "wait 0.2");
            return Object.FindObjectOfType<BuildHouse>();
        }

        static Color32 Footprint(BuildHouse build) => build.houseMain.houseFootprint.GetComponent<Projector>().material.color;

        [Fact]
        public void FootprintIsRedOnGrassAndGreenOnPlowedDirt()
        {
            var c = Field(plow: false);
            var build = HouseOver(c);
            // On unplowed grass the footprint is red, and a click saves no HousePos.
            Assert.Equal(new Color32(255, 0, 0, 155), Footprint(build));
            Do("click");
            Assert.False(PlayerPrefs.HasKey("HousePos"));

            // Plowing the four blocks under the 2x2 footprint turns it green. The click then saves
            // HousePos, moves houseMove to layer 10 and disables the build button.
            foreach (var block in new[] { Top(c.x, c.z), Top(c.x + 1, c.z), Top(c.x, c.z + 1), Top(c.x + 1, c.z + 1) })
                block.Replace(Entity.Game.PlowedDirt);
            Do("wait 0.2");
            Assert.Equal(new Color32(0, 165, 0, 155), Footprint(build));
            Do("click");
            Assert.True(PlayerPrefs.HasKey("HousePos"));
            Assert.Equal(10, build.houseMove.layer);
            Assert.False(build.GetComponent<Button>().interactable);
        }

        [Fact]
        public void BuiltHouseMakesItsBlocksUnplowable()
        {
            var c = Field();
            var under = new[] { Top(c.x, c.z), Top(c.x + 1, c.z), Top(c.x, c.z + 1), Top(c.x + 1, c.z + 1) };
            var beside = Top(c.x - 1, c.z);
            HouseOver(c);
            Do("click", "wait 0.2");
            // Blocks under the house refuse plowing and crops while the block just west of them
            // stays usable. The plow tool then reports no failure there and destroys none of them.
            Assert.All(under, b => Assert.False(b.IsPlowable || b.CanBePlaceCrop));
            Assert.True(beside.CanBePlaceCrop);

            Do("move 60 590", "click", $"over {c.x} {c.z}", "click");
            Assert.DoesNotContain("Unable to Plow", Program.Look());
            Assert.All(under, b => Assert.True(b != null));
        }
    }
}
