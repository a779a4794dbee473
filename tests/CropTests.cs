/*
 * Checks crop growth and withering, sprinkler and rain watering, the day and night sprite, and the
 * weather rules. LoadFarm clears prefs, seeds Random, loads scene 1 with a 16x8x16 map and steps
 * 0.1 s to generate it. It then turns rain off so that watering stays under the test's control.
 * The helpers find a block by exact position, find a column's top block by raycasting down onto
 * the MAP layer, and pick a top grass block that has a neighbour at every given offset. SmallGame
 * instead builds a bare game in code with a chosen rain frequency and seed.
 */
using System.Linq;
using Codes.Elnevan.IntVectors;
using Fenvatec.Farm;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CropTests
    {
        static void LoadFarm()
        {
            Stage.FreshPrefs();
            // The fixed seed keeps the generated map the same on every run, so the helpers pick
            // the same blocks each time.
            UnityEngine.Random.InitState(9);
            Player.Scenes.Register();
            Engine.LoadScene(1);
            // Bounds is set before any frame is stepped.
            Object.FindObjectOfType<MapGenerator>().Bounds = new Vector3i(16, 8, 16);
            Stage.Run(0.1f);
            Common.Game.Rain.SetActive(false);
        }

        static Block BlockAt(Vector3 position) => Object.FindObjectsOfType<Block>().FirstOrDefault(b => b.transform.position == position);

        static Block Top(Vector3 column) =>
            Physics.Raycast(new Vector3(column.x, 100, column.z), Vector3.down, out var hit, 200, LayerMask.GetMask("MAP")) ? hit.collider.GetComponent<Block>() : null;

        static Block Grass(params Vector3[] around) =>
            Object.FindObjectsOfType<Block>().First(b => b.Name == "Grass" && Top(b.transform.position) == b && around.All(d => BlockAt(b.transform.position + d) != null));

        [Fact]
        public void WateredCropGrowsThroughItsTiersAndDryCropWithersToPlowedDirt()
        {
            LoadFarm();
            var ground = Grass();
            var at = ground.transform.position;
            var first = ground.name;
            ground.Replace(Object.FindObjectOfType<PlaceCrop>().Crop);
            Stage.Run(0.1f);
            var wheat = BlockAt(at);
            var plant = wheat.GetComponentInChildren<Crop>();
            Assert.Equal("Wheat", wheat.Name);
            // A freshly placed crop starts at growth 10.
            Assert.Equal(10f, wheat.Growth);

            // Three seconds add 9 growth, or 3 per second, and take 3 * 18 * 0.3 / 30 = 0.54 off
            // the hydration, leaving 99.46.
            Stage.Run(3);
            Assert.Equal(19f, wheat.Growth, 3);
            Assert.Equal(100f - 3 * 18 * 0.3f / 30, wheat.Hydration, 3);
            Assert.True(plant.transform.Find("Sprout").gameObject.activeSelf);

            // From 49, one second reaches 52. By then the Ripe model has replaced the Sprout, and
            // the y scale is growth / 100, here 0.52.
            wheat.Growth = 49;
            Stage.Run(1);
            Assert.Equal(52f, wheat.Growth, 3);
            Assert.False(plant.transform.Find("Sprout").gameObject.activeSelf);
            Assert.True(plant.transform.Find("Ripe").gameObject.activeSelf);
            Assert.Equal(0.52f, plant.transform.localScale.y, 3);

            // UpdateGrowthAfterLoad must take growthSee as the growth and rescale the plant, so 80
            // gives a scale of 0.8.
            wheat.growthSee = 80;
            wheat.UpdateGrowthAfterLoad();
            Assert.Equal(80f, wheat.Growth);
            Assert.Equal(0.8f, plant.transform.localScale.y, 3);

            // With no water the growth falls from 2 to 1 in one second and the plant takes
            // DryColor. One more second removes the crop and puts Plowed Dirt in its place.
            wheat.Hydration = 0;
            wheat.Growth = 2;
            Stage.Run(1);
            Assert.Equal(1f, wheat.Growth);
            Assert.Equal(wheat.DryColor.r, plant.GetComponent<MeshRenderer>().material.color.r, 3);
            Stage.Run(1);
            // A destroyed Unity object converts to false, so this checks that the wheat block is
            // gone.
            Assert.False(wheat);
            Assert.Equal("Plowed Dirt", BlockAt(at).Name);
            // Only one swap is recorded; it is still listed under the original grass block's name
            // but now points at Plowed Dirt.
            var swap = Assert.Single(ItemsSaveManager.instance.blockSwapList);
            Assert.Equal(first, swap.swappedBlockName);
            Assert.Equal("Plowed Dirt", swap.newBlockPrefabName);
        }

        [Fact]
        public void SprinklerWatersOnlyBlocksWithinItsRadiusAndRainWatersAll()
        {
            LoadFarm();
            // The near offsets lie at distances 1.41 and 2 and must get water; the far ones lie at
            // 3 and 2.83 and must not.
            var near = new[] { new Vector3(1, 0, 1), new Vector3(2, 0, 0) };
            var far = new[] { new Vector3(3, 0, 0), new Vector3(2, 0, 2) };
            var ground = Grass(near.Concat(far).ToArray());
            var at = ground.transform.position;
            Mouse.Block = ground;
            var tool = Object.FindObjectOfType<PlaceSprinkler>();
            tool.Perform();
            var sprinkler = ground.GetComponentInChildren<Sprinkler>();
            Assert.True(ground.HasSprinkler);
            Assert.False(sprinkler.GetComponentInChildren<Projector>().enabled);
            Assert.Equal(3f, sprinkler.GetComponentInChildren<Projector>().orthographicSize);

            // Choosing the sprinkler tool must show the placed sprinkler's projector while the
            // brush's preview sprinkler stays disabled with its particles stopped. Switching to
            // the Inspector hides the projector again and destroys the preview.
            Brush.Set(tool);
            var preview = Object.FindObjectOfType<Brush>().GetComponentInChildren<Sprinkler>();
            Assert.True(sprinkler.GetComponentInChildren<Projector>().enabled);
            Assert.False(preview.enabled);
            Assert.False(preview.GetComponentInChildren<ParticleSystem>().isPlaying);
            Brush.Set(Object.FindObjectOfType<Inspector>());
            Stage.Run(0.1f);
            Assert.False(sprinkler.GetComponentInChildren<Projector>().enabled);
            Assert.False(preview);

            // Every block is dried first, so any watered block in the next half second can only
            // come from the sprinkler.
            foreach (var b in Object.FindObjectsOfType<Block>()) b.Hydration = 0;
            Stage.Run(0.5f);
            Assert.True(ground.IsWatered);
            Assert.All(near, d => Assert.True(BlockAt(at + d).IsWatered));
            Assert.All(far, d => Assert.False(BlockAt(at + d).IsWatered));

            Common.Game.Rain.SetActive(true);
            Stage.Run(1.1f);
            Assert.All(Object.FindObjectsOfType<Block>(), b => Assert.True(b.IsWatered));
        }

        [Fact]
        public void GameTimePastSixPmShowsTheNightSprite()
        {
            LoadFarm();
            var display = Object.FindObjectOfType<WeatherDisplay>().GetComponent<Image>();
            Assert.True(Clock.isNormal);
            // The ChangeTime button turns isNormal off before the clock is set by hand.
            GameObject.Find("ChangeTime").GetComponent<Button>().onClick.Invoke();
            Assert.False(Clock.isNormal);
            Clock.Hours = 17;
            Clock.Minutes = 59;
            Clock.Seconds = 0;
            Stage.Run(0.2f);
            Assert.Equal("Day", display.sprite.name);

            // From 17:59:59, 0.2 s must roll the clock over to 18:00 and switch the sprite to
            // Night. Rain then changes it to NightRain.
            Clock.Seconds = 59;
            Stage.Run(0.2f);
            Assert.Equal("18:00", Clock.AsString());
            Assert.Equal("Night", display.sprite.name);
            Common.Game.Rain.SetActive(true);
            Stage.Run(0.1f);
            Assert.Equal("NightRain", display.sprite.name);

            var fast = GameObject.Find("SpeedFast").GetComponent<SpeedControlButton>();
            fast.OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.Equal(ClockSpeeds.Fast, Common.Game.Speed);
        }

        static Game SmallGame(Amount rain, int seed)
        {
            Game game = null;
            UnityEngine.Random.InitState(seed);
            Stage.Load(() =>
            {
                new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
                new GameObject("EventSystem").AddComponent<EventSystem>();
                new GameObject("Mouse").AddComponent<Mouse>();
                game = new GameObject("Game").AddComponent<Game>();
                game.RainFrequency = rain;
                game.Rain = new GameObject("Rain");
            });
            return game;
        }

        [Fact]
        public void DayAndNightSwitchOnlyStrictlyPastTheHourBounds()
        {
            SmallGame(Amount.Zero, 0);
            var weather = new Weather();
            // Hours 18 and 6 both count as day while 19, 5 and 4 are night, so night needs an hour
            // past 18 or before 6.
            foreach (var step in new[] { (18f, Weather.DayNight.DayTime), (19f, Weather.DayNight.NightTime), (5f, Weather.DayNight.NightTime), (6f, Weather.DayNight.DayTime), (4f, Weather.DayNight.NightTime) })
            {
                Clock.Hours = step.Item1;
                weather.Update();
                Assert.Equal(step.Item2, Weather.Status);
            }
        }

        [Fact]
        public void RainChanceFollowsRainFrequencyAndIsRolledAgainEveryTwoMinutes()
        {
            // The first roll is 10 with seed 39 and 1 with seed 35.
            SmallGame(Amount.Low, 39);
            Assert.False(Weather.IsRaining);
            // Low refuses the roll of 10 while Medium accepts it; VeryLow accepts the roll of 1
            // while Zero refuses it.
            SmallGame(Amount.Medium, 39);
            Assert.True(Weather.IsRaining);
            SmallGame(Amount.Zero, 35);
            Assert.False(Weather.IsRaining);

            var game = SmallGame(Amount.VeryLow, 35);
            Assert.True(Weather.IsRaining);
            game.RainFrequency = Amount.Zero;
            // The next roll falls due at 120 s. It is still raining at 119 s, and with the
            // frequency now Zero it is dry by 121 s.
            Stage.Run(119);
            Assert.True(Weather.IsRaining);
            Stage.Run(2);
            Assert.False(Weather.IsRaining);
        }
    }
}
