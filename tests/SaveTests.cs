/*
 * Checks that a farm built through player commands is restored from PlayerPrefs after the engine
 * quits and starts again. Start loads scene 1 with a 20×8×20 map and very high tree density, seeds
 * Random, and runs two seconds. Restart quits, reloads PlayerPrefs and starts with seed 99 instead
 * of the first seed. Anything that matches the earlier farm must therefore come from saved data
 * rather than from generation. Map and TopName read the result back through the look command and a
 * physics raycast.
 */
using System.Linq;
using Codes.Elnevan.IntVectors;
using Fenvatec.Farm;
using Fenvatec.Farm.Components;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        static void Start(int seed)
        {
            Player.Scenes.Register();
            Engine.LoadScene(1);
            var generator = Object.FindObjectOfType<MapGenerator>();
            generator.Bounds = new Vector3i(20, 8, 20);
            generator.TreeDensity = MapGenerator.Amount.VeryHigh;
            // The seed is set before Stage.Run generates the map, so a given seed fixes the random
            // draws the generator uses.
            Random.InitState(seed);
            Stage.Run(2);
        }

        static void Restart()
        {
            Engine.Quit();
            PlayerPrefs.Reload();
            Start(99);
        }

        static void Play(params string[] lines)
        {
            // Every command must print nothing, so any error text from a command fails the test at
            // once.
            foreach (var line in lines) Assert.Equal("", Player.Program.Execute(line));
        }

        static string Map()
        {
            var look = Player.Program.Execute("look");
            // Keeps only the text from "map (" onward; if that marker is missing, IndexOf gives -1
            // and Substring throws.
            return look.Substring(look.IndexOf("map ("));
        }

        /// <summary>
        /// Replaces with '?' every position where either map holds 'C', so those cells are ignored;
        /// for example "aCb" against "abC" gives "a??". other must be at least as long as map, or
        /// indexing throws.
        /// </summary>
        static string Masked(string map, string other) => new string(map.Select((c, i) => c == 'C' || other[i] == 'C' ? '?' : c).ToArray());

        static string TopName(int x, int z)
        {
            // Casts down from height 100 over 200 units, hitting only the MAP layer; if nothing is
            // hit, hit.collider is null and the next line throws.
            Physics.Raycast(new Vector3(x, 100, z), Vector3.down, out var hit, 200, LayerMask.GetMask("MAP"));
            return hit.collider.name;
        }

        [Fact]
        public void TheFarmComesBackAfterQuitAndStart()
        {
            Stage.FreshPrefs();
            Start(4);
            Assert.True(PlayerPrefs.HasKey("MapSavedParts"));
            Assert.Equal("T", Map().Split('\n')[5].Substring(14, 1));
            Play("move 60 590", "click", "over 4 3", "click", "over 5 3", "click", "over 6 3", "click",
                 "over 8 2", "click", "over 9 2", "click", "over 8 3", "click", "over 9 3", "click",
                 "move 60 545", "click", "over 4 3", "click", "over 5 3", "click", "wait 1",
                 "move 60 410", "click", "over 6 3", "click", "wait 1.5",
                 "move 60 455", "click", "over 10 15", "click",
                 "move 60 180", "click", "over 8 2", "wait 0.5", "click", "wait 1",
                 "move 60 365", "click", "over 5 2", "click", "wait 1");
            var before = Map();
            var money = Money.Value;
            // Expected total: 1000 - 35 - 20 - 50 - 20 - 100 = 775.
            Assert.Equal(1000 - 7 * 5 - 2 * 10 - 50 - 20 - 100, money);
            Assert.Contains("wwS", before);

            Restart();

            var after = Map();
            // Each map is masked with the other's 'C' cells, so both sides ignore the same set of
            // positions.
            Assert.Equal(Masked(before, after), Masked(after, before));
            Assert.Equal(money, Money.Value);
            Assert.Single(Object.FindObjectsOfType<Livestock>(), c => c.name == "Cow0");
            // The tree near (10, 15), the tile chopped with "over 10 15", must not be regenerated
            // by the different seed.
            Assert.DoesNotContain(Object.FindObjectsOfType<Fenvatec.Farm.Components.Tree>(), t => Vector3.Distance(t.transform.position, new Vector3(10, 3.4f, 15)) < 0.6f);
            Assert.False(Object.FindObjectOfType<BuildHouse>().GetComponent<Button>().interactable);
        }

        [Fact]
        public void AFenceOnANeverChangedTileComesBack()
        {
            Stage.FreshPrefs();
            Start(4);
            Play("move 60 275", "click", "move 170 275", "click", "over 4 3", "click", "wait 1");
            Assert.Equal(985, Money.Value);

            Restart();
            // The fence on (4, 3) must survive even though no earlier swap touched that tile.
            Assert.Equal("Fence(Clone)", TopName(4, 3));
            Assert.Equal(985, Money.Value);
        }

        [Fact]
        public void ASoldCowStaysSold()
        {
            var c = LivestockTests.Field();
            Play("move 60 365", "click", $"over {c.x} {c.z}", "click", "wait 1",
                 "move 60 500", "click", $"over {c.x} {c.z}", "click", "wait 1");
            Assert.Empty(Object.FindObjectsOfType<Livestock>());
            var money = Money.Value;

            Restart();
            Assert.Empty(Object.FindObjectsOfType<Livestock>());
            Assert.Equal(money, Money.Value);
        }

        [Fact]
        public void AKeptCowComesBackAsGrownAsItWas()
        {
            var c = LivestockTests.Field();
            Play("move 60 365", "click", $"over {c.x} {c.z}", "click", "wait 1");
            Object.FindObjectOfType<Livestock>().Growth = 80;
            Play($"over {c.x - 1} {c.z}", "click", "wait 1");

            Restart();
            // The range 80 to 81 allows one point of growth during the restart.
            Assert.InRange(Object.FindObjectsOfType<Livestock>().Single(x => x.name == "Cow0").Growth, 80, 81);
        }

        [Fact]
        public void ABlockSwappedTwiceKeepsTheFirstBlocksName()
        {
            Stage.FreshPrefs();
            Start(4);
            var first = TopName(4, 3);
            Play("move 60 590", "click", "over 4 3", "click", "move 60 545", "click", "over 4 3", "click");

            // Two swaps on one tile still leave one entry, and that entry keeps the name of the
            // generated block rather than the plowed one.
            var swap = Assert.Single(ItemsSaveManager.instance.blockSwapList);
            Assert.Equal(first, swap.swappedBlockName);
            Assert.Equal("Wheat", swap.newBlockPrefabName);
            Assert.Equal("Wheat(Clone)", TopName(4, 3));
        }
    }
}
