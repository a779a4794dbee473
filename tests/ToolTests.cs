/*
 * Drives the farm tools through mouse commands and checks money, blocks, cursor and save lists
 * after each use. Farm resets prefs, loads scene 1 with a 20×8×20 map, seeds Random with 6 and
 * runs one second. Grass picks grass tiles away from trees, so tools act on a plain tile. Top and
 * NearestTree read the map directly, and On and Point steer the pointer. Costs are checked as
 * running sums against the starting $1000.
 */
using System.Linq;
using Fenvatec.Farm;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Mixins;
using Fenvatec.Farm.UI;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ToolTests
    {
        static void Farm()
        {
            Stage.FreshPrefs();
            Scenes.Register();
            Engine.LoadScene(1);
            Object.FindObjectOfType<MapGenerator>().Bounds = new Codes.Elnevan.IntVectors.Vector3i(20, 8, 20);
            Random.InitState(6);
            Stage.Run(1);
        }

        static void Do(params string[] lines)
        {
            // Unlike Play in SaveTests, command output is ignored here; failures show up only
            // through the later assertions.
            foreach (var line in lines) Program.Execute(line);
        }

        static Block Top(int x, int z) =>
            Object.FindObjectsOfType<Block>().Where(b => b.transform.position.x == x && b.transform.position.z == z).OrderBy(b => b.transform.position.y).LastOrDefault();

        /// <summary>
        /// First throws when the scene holds no tree.
        /// </summary>
        static Vector3 NearestTree(Vector3 p) => Object.FindObjectsOfType<Fenvatec.Farm.Components.Tree>().Select(t => t.transform.position).OrderBy(t => t.HDistance(p)).First();

        // Grass tiles with no tree anywhere near, "over X Z" for each.
        static string[] Grass() =>
            (from x in Enumerable.Range(0, 20) from z in Enumerable.Range(0, 20)
             let b = Top(x, z)
             where b != null && b.Name == "Grass" && NearestTree(b.transform.position).HDistance(b.transform.position) > 1.5f
             select $"over {x} {z}").ToArray();

        static Block On(string tile)
        {
            // The 0.1 second wait lets Mouse.Block catch up with the new pointer position before
            // it is read.
            Do(tile, "wait 0.1");
            return Mouse.Block;
        }

        static void Point(Vector3 world)
        {
            // Converts the world point to screen pixels; only x and y go into the move command.
            var p = Camera.main.WorldToScreenPoint(world);
            Do($"move {p.x} {p.y}");
        }

        [Fact]
        public void ChoosingAToolByItsButton()
        {
            Farm();
            Do("move 60 590");
            Assert.Contains("text \"Plow | Cost 5 | Turns ground into plowed dirt.\"", Program.Look());
            Do("move 60 635");
            Assert.Contains("text \"Select | Highlights what you point at.\"", Program.Look());

            Do("move 60 410", "click");
            // While the sprinkler tool is held a single Sprinkler exists, and it is gone once the
            // plow is chosen.
            Assert.IsType<PlaceSprinkler>(Brush.Paint);
            Assert.Equal("Click", Brush.Paint.GetComponent<AudioSource>().LastPlayed.name);
            Assert.Single(Object.FindObjectsOfType<Sprinkler>());
            Do("move 60 590", "click", Grass()[0]);
            Assert.IsType<Plow>(Brush.Paint);
            Assert.Empty(Object.FindObjectsOfType<Sprinkler>());
            Assert.Equal("Plow", MouseCursor.image.GetComponent<Image>().sprite.name);
            Assert.True(MouseCursor.image.activeSelf);

            // A right click always returns to the Inspector.
            Do("rclick");
            Assert.IsType<Inspector>(Brush.Paint);
        }

        [Fact]
        public void PlowPlantInspectAndSell()
        {
            Farm();
            var tile = Grass()[0];
            Do("move 60 545", "click", tile, "click");
            // Planting straight onto grass is refused; the tile must be plowed first.
            Assert.Contains("text \"Unable to PlaceCrop\"", Program.Look());
            Do("move 60 590", "click", tile, "click", "move 60 545", "click", tile, "click");
            var wheat = Mouse.Block;
            Assert.Equal("Wheat", wheat.Name);
            Assert.Equal(1000 - 5 - 10, Money.Value);

            Do("rclick", "wait 0.1");
            Assert.Contains("text \"Wheat | Growth 10 | Hydration 100 | Value $5\"", Program.Look());

            wheat.Growth = 70;
            Do("move 60 500", "click", tile, "click");
            // Selling at growth 70 pays 35 (985 + 35 = 1020) and drops growth to 20, so the crop
            // stays in place.
            Assert.Equal(985 + 35, Money.Value);
            Assert.Equal(20, wheat.Growth);
            Assert.Contains("text \"35\"", Program.Look());

            wheat.Growth = 70;
            // With DestroyOnHarvest set, the same sale leaves plowed dirt instead of the crop.
            wheat.DestroyOnHarvest = true;
            Do("click", "wait 0.1");
            Assert.True(Mouse.Block.IsPlowedDirt);
        }

        [Fact]
        public void HoldingTheButtonOverOneBlockUsesTheToolOnce()
        {
            Farm();
            var tile = Grass()[0];
            Do("move 60 590", "click", tile, "click", "move 60 545", "click", tile, "click");
            Mouse.Block.Growth = 70;
            // Half a second of holding over one tile pays only once and prints no refusal for the
            // repeated use.
            Do("move 60 500", "click", tile, "down", "wait 0.5", "up");
            Assert.Equal(985 + 35, Money.Value);
            Assert.DoesNotContain("Unable", Program.Look());
        }

        [Fact]
        public void SelectHighlightsATreeAndChopCutsItDown()
        {
            Farm();
            var tree = Object.FindObjectsOfType<Fenvatec.Farm.Components.Tree>().First();
            var renderer = tree.GetComponent<Renderer>();
            Do("move 60 635", "click");
            Point(tree.transform.position);
            Assert.Equal("InteractionGlow", renderer.sharedMaterial.name);
            Do(Grass()[0]);
            Assert.NotEqual("InteractionGlow", renderer.sharedMaterial.name);

            Do("move 60 455", "click");
            Point(tree.transform.position);
            Do("click");
            // Unity's bool conversion is false for a destroyed object; chopping costs 20, leaving
            // 980.
            Assert.False(tree);
            Assert.Equal(980, Money.Value);
            Assert.Contains(ItemsSaveManager.instance.treesToDelete, t => t.treeName == tree.name);
        }

        [Fact]
        public void BuildFenceRoadAndSprinklerThenDemolishThem()
        {
            Farm();
            var tiles = Grass();
            var fenceTab = Object.FindObjectOfType<BuildFenceOpenTab>().FenceTab;
            Do("move 60 275", "click");
            Assert.True(fenceTab.activeSelf);
            Do("move 170 275", "click", tiles[0], "click", "move 60 275", "click");
            Assert.False(fenceTab.activeSelf);
            Assert.Equal("Fence0", On(tiles[0]).name);
            Assert.Contains(ItemsSaveManager.instance.blockSwapList, s => s.newBlockName == "Fence0" && s.newBlockPrefabName == "Fence");

            Do("move 60 590", "click", tiles[1], "click", tiles[2], "click");
            Do("move 60 230", "click", "move 170 230", "click", tiles[1], "click", "wait 0.1");
            Assert.Equal("Road", Mouse.Block.Name);
            Assert.Contains(ItemsSaveManager.instance.blockSwapList, s => s.newBlockPrefabName == "Road");
            Do("move 60 410", "click", tiles[2], "click", "wait 0.1");
            Assert.True(Mouse.Block.HasSprinkler);
            // Running total: 1000 - 15 - 5 - 5 - 10 - 50 = 915.
            Assert.Equal(1000 - 15 - 5 - 5 - 10 - 50, Money.Value);

            Do("move 60 320", "click");
            foreach (var tile in tiles.Take(3)) Do(tile, "click", "wait 0.1");
            // Demolishing turns the fence and road back to dirt, and the sprinkler tile back to
            // plowed dirt; demolition costs 15 in all, leaving 900.
            Assert.Equal(new[] { "Dirt", "Dirt", "Plowed Dirt" }, tiles.Take(3).Select(t => On(t).Name));
            Assert.False(Mouse.Block.HasSprinkler);
            Assert.Equal(915 - 15, Money.Value);
        }

        [Fact]
        public void DemolishingASprinklerOnGrassTakesTheCostAndSaves()
        {
            Farm();
            var tile = Grass()[0];
            Do("move 60 410", "click", tile, "click", "move 60 320", "click", tile, "click", "wait 1");
            Assert.False(Mouse.Block.HasSprinkler);
            Assert.Equal(1000 - 50 - 5, Money.Value);
            // Demolition writes the money to PlayerPrefs straight away, so 945 is already saved.
            Assert.Equal(945, PlayerPrefs.GetInt("MONEY"));
        }

        [Fact]
        public void RefusalsChangeNothing()
        {
            Farm();
            var tree = NearestTree(Vector3.zero);
            var block = Top(Mathf.RoundToInt(tree.x), Mathf.RoundToInt(tree.z));
            Do("move 60 590", "click");
            // Aims at the block's top, offset 0.35 along tree.HDirection(...), and first checks
            // that the pointer really resolves to that block.
            Point(block.transform.position + Vector3.up / 2 + tree.HDirection(block.transform.position) * 0.35f);
            Assert.Same(block, Mouse.Block);
            Do("click");
            Assert.Contains("text \"Unable to Plow\"", Program.Look());
            Assert.Equal(1000, Money.Value);
            Assert.True(block);

            var tile = Grass()[0];
            Do(tile);
            var grass = Mouse.Block;
            var panel = GameObject.Find("FarmMenu");
            // Moving the menu panel under the pointer must make the click land on the UI, leaving
            // the grass untouched.
            panel.transform.position = Input.mousePosition;
            Do("click");
            Assert.True(grass);

            panel.SetActive(false);
            // A house put on the MAP layer over the tile blocks plowing there.
            var house = Object.Instantiate(Object.FindObjectOfType<BuildHouse>().housePrefab, grass.transform.position, Quaternion.identity);
            house.layer = LayerMask.NameToLayer("MAP");
            Do("click");
            Assert.True(grass);
            Object.Destroy(house);

            // With 4 left and the plow costing 5, the click is refused and the money is unchanged.
            Money.Value = 4;
            Do("wait 0.1", "click");
            Assert.Contains("text \"Not enough Cash to Plow\"", Program.Look());
            Assert.True(grass);
            Assert.Equal(4, Money.Value);
        }
    }
}
