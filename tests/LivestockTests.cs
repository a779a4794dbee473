/*
 * Tests cows on a small generated farm by driving the game through Program command lines such as
 * move, click, over and wait. Field builds the farm and returns the centre of a level plowed
 * patch. Top finds a column's top block, and Do runs command lines in the order given. HouseTests
 * uses these helpers too.
 */
using System.Collections.Generic;
using System.Linq;
using Codes.Elnevan.IntVectors;
using Fenvatec.Farm;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.UI;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LivestockTests
    {
        // A 20x20 farm whose level 3x3 patch of plowed dirt is centred at the returned block.
        internal static Vector3 Field(bool plow = true)
        {
            Stage.FreshPrefs();
            Scenes.Register();
            Engine.LoadScene(1);
            Object.FindObjectOfType<MapGenerator>().Bounds = new Vector3i(20, 8, 20);
            // The seed fixes the terrain that the level check below depends on.
            Random.InitState(1);
            Stage.Run(1);
            // Index i maps to column (2 + i % 3, 1 + i / 3), so patch[4] is the centre at (3, 2).
            var patch = Enumerable.Range(0, 9).Select(i => Top(2 + i % 3, 1 + i / 3)).ToList();
            Assert.All(patch, b => Assert.Equal(patch[4].transform.position.y, b.transform.position.y));
            if (plow) patch.ForEach(b => b.Replace(Entity.Game.PlowedDirt));
            Stage.Run(0.1f);
            return patch[4].transform.position;
        }

        internal static Block Top(float x, float z) =>
            Physics.Raycast(new Vector3(x, 100, z), Vector3.down, out var hit, 200, LayerMask.GetMask("MAP")) ? hit.collider.GetComponentInParent<Block>() : null;

        internal static void Do(params string[] lines)
        {
            foreach (var line in lines) Program.Execute(line);
        }

        static Livestock PlaceCow(Vector3 at)
        {
            Do("move 60 365", "click", $"over {at.x} {at.z}", "click");
            // The last Livestock found is taken to be the one just placed; the result is null when
            // none exists.
            return Object.FindObjectsOfType<Livestock>().LastOrDefault();
        }

        [Fact]
        public void CowWalksOntoACropEatsItAndSells()
        {
            var c = Field();
            Top(c.x + 1, c.z).Replace(Object.FindObjectOfType<PlaceCrop>().Crop);
            Stage.Run(6);
            var wheat = Top(c.x + 1, c.z);
            float grown = wheat.Growth;
            var cow = PlaceCow(c);
            Stage.Run(5);

            // Within 5 s the cow must walk one block east onto the wheat, eat more than 5 growth
            // and be fully fed. Precision 1 compares x to one decimal place.
            Assert.Equal(c.x + 1, cow.transform.position.x, 1);
            Assert.True(wheat.Growth < grown - 5, $"wheat {grown} -> {wheat.Growth}");
            Assert.True(cow.Satiation > 99);

            int money = Money.Value, value = cow.SellValue();
            // Hovering the cow with the sell tool must make it glow. The click must then pay
            // exactly SellValue and drop the cow from the save list, and the cow is destroyed by
            // 0.1 s later.
            Do("move 60 500", "click", $"over {c.x + 1} {c.z}");
            Assert.Equal("InteractionGlow", cow.GetComponent<Renderer>().sharedMaterial.name);
            Do("click");
            Assert.Equal(money + value, Money.Value);
            Assert.Empty(ItemsSaveManager.instance.cows);
            Stage.Run(0.1f);
            Assert.True(cow == null);
        }

        [Fact]
        public void CowWithNoCropInReachGrazesACropSownLater()
        {
            var c = Field();
            var cow = PlaceCow(c);
            Stage.Run(1);
            Top(c.x + 1, c.z).Replace(Object.FindObjectOfType<PlaceCrop>().Crop);
            Stage.Run(6);
            var wheat = Top(c.x + 1, c.z);
            float grown = wheat.Growth;
            Stage.Run(30);

            Assert.Equal(c.x + 1, cow.transform.position.x, 1);
            Assert.True(wheat.Growth < grown, $"wheat {grown} -> {wheat.Growth}");
        }

        [Fact]
        public void CowStarvesToDeathWithNoCropInReach()
        {
            var c = Field();
            var cow = PlaceCow(c);
            // A huge Hunger empties satiation within 5 s and drags growth below 50. Within 20 s
            // more the cow dies and is gone from both the live list and the saved cowVal list.
            cow.Hunger = 20000;
            cow.BuyCost = 1;
            Stage.Run(5);
            Assert.Equal(0, cow.Satiation);
            Assert.True(cow.Growth < 50);
            Stage.Run(20);
            Assert.True(cow == null);
            Assert.Empty(ItemsSaveManager.instance.cows);
            Assert.Empty(DataManager.LoadData<List<CowsToSave>>("cowVal"));
        }

        [Fact]
        public void PlacementsCountOnAndAnOccupiedTileIsRefused()
        {
            var c = Field();
            PlayerPrefs.SetInt("CowsCounter", 3);
            var first = PlaceCow(c);
            // This screen point lies on the first cow's tile, so the click is refused and the
            // counter stays at 4.
            var beside = Camera.main.WorldToScreenPoint(c + new Vector3(0.35f, 0.5f, 0.35f));
            Do($"move {beside.x:F0} {beside.y:F0}", "click");
            Assert.Contains("Unable to PlaceLivestock", Program.Look());
            Assert.Equal(4, PlayerPrefs.GetInt("CowsCounter"));
            var second = PlaceCow(c + Vector3.left);

            // Names follow CowsCounter, so starting at 3 gives Cow3 and Cow4 and leaves the
            // counter at 5.
            Assert.Equal(new[] { "Cow3", "Cow4" }, new[] { first.name, second.name });
            Assert.Equal(new[] { "Cow3", "Cow4" }, ItemsSaveManager.instance.cows.Select(x => x.cowName));
            Assert.Equal(5, PlayerPrefs.GetInt("CowsCounter"));
        }
    }
}
