/*
 * Builds a bare game in code and checks the clock, the money, saved money and a DataManager round
 * trip through PlayerPrefs. BuildGame passes freshPrefs: false so that prefs a test writes before
 * the build survive the load. For that reason each test clears prefs itself first with
 * Stage.FreshPrefs.
 */
using System.Collections.Generic;
using Fenvatec.Farm;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class CoreTests
    {
        static Game BuildGame(int startingMoney)
        {
            Game game = null;
            Stage.Load(() =>
            {
                var camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.AddComponent<Camera>();
                new GameObject("EventSystem").AddComponent<EventSystem>();
                new GameObject("Mouse").AddComponent<Mouse>();
                game = new GameObject("Game").AddComponent<Game>();
                game.StartingMoney = startingMoney;
                game.Rain = new GameObject("Rain");
            }, freshPrefs: false);
            return game;
        }

        [Fact]
        public void GameStartsTheClockAndTheMoney()
        {
            Stage.FreshPrefs();
            // With isNormal off and minutes and seconds zeroed, the clock must read 12:00 at start
            // and show a later 12:0x time after ten seconds.
            Clock.isNormal = false;
            Clock.Minutes = 0;
            Clock.Seconds = 0;
            BuildGame(750);
            Assert.Equal("12:00", Clock.AsString());
            Assert.Equal(750, Money.Value);

            Stage.Run(10);
            Assert.StartsWith("12:0", Clock.AsString());
            Assert.NotEqual("12:00", Clock.AsString());
        }

        [Fact]
        public void SavedMoneyWinsOverStartingMoney()
        {
            Stage.FreshPrefs();
            // This is written before the game is built, which is why BuildGame keeps the prefs.
            PlayerPrefs.SetInt("MONEY", 42);
            BuildGame(750);
            Assert.Equal(42, Money.Value);
        }

        [Fact]
        public void DataManagerRoundTripsSwappedBlocks()
        {
            Stage.FreshPrefs();
            var swaps = new List<BlocksSwap>
            {
                new BlocksSwap { swappedBlockName = "12", newBlockPrefabName = "Plowed Dirt", newBlockName = "Plowed Dirt(Clone)", position = new Vector3(3, 4, 5), rotation = Vector3.zero, newBlockGrowth = 7.5f, hasSprinkler = true }
            };
            DataManager.SaveData(key: "blocksVal", swaps);
            // Saving and then reloading makes the load go through the stored form of the list.
            PlayerPrefs.Save();
            PlayerPrefs.Reload();

            var loaded = DataManager.LoadData<List<BlocksSwap>>(key: "blocksVal");
            Assert.Single(loaded);
            Assert.Equal("12", loaded[0].swappedBlockName);
            Assert.Equal("Plowed Dirt", loaded[0].newBlockPrefabName);
            // The loaded position is a type that has to be converted to Vector3 before the
            // comparison.
            Assert.Equal(new Vector3(3, 4, 5), (Vector3)loaded[0].position);
            Assert.Equal(7.5f, loaded[0].newBlockGrowth);
            Assert.True(loaded[0].hasSprinkler);
        }
    }
}
