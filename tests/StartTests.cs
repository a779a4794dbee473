/*
 * Checks what the main scene shows at start and how its buttons move between scenes. LoadMainScene
 * is shared with other tests: it resets prefs, releases button 0, loads scene 1 with a 12×8×12 map
 * and seeds Random, leaving it to callers to run frames. ClickAt presses and releases over two
 * frames.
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
    public class StartTests
    {
        internal static void LoadMainScene()
        {
            Stage.FreshPrefs();
            // Releasing button 0 first means no press left over from an earlier test reaches the
            // new scene.
            Engine.SetButton(0, false);
            Player.Scenes.Register();
            Engine.LoadScene(1);
            Object.FindObjectOfType<MapGenerator>().Bounds = new Vector3i(12, 8, 12);
            UnityEngine.Random.InitState(3);
        }

        internal static void ClickAt(float x, float y)
        {
            Engine.SetPointer(x, y);
            Engine.SetButton(0, true);
            // Press and release are each given their own frame, so the UI sees both edges of the
            // click.
            Engine.Frame();
            Engine.SetButton(0, false);
            Engine.Frame();
        }

        static string Shown(string parent) =>
            Object.FindObjectsOfType<Text>().Single(t => t.transform.parent.name == parent).text;

        [Fact]
        public void MainSceneShowsTheClockAndTheMoney()
        {
            LoadMainScene();
            Stage.Run(0.5f);
            Assert.Matches("^[0-2][0-9]:[0-5][0-9]$", Shown("Clock"));
            Assert.Equal(Clock.AsString(), Shown("Clock"));
            Assert.Equal("$1000", Shown("Money"));
        }

        [Fact]
        public void PlayLoadsMainSceneAfreshAndReturnLoadsTheCheck()
        {
            LoadMainScene();
            Stage.Run(0.2f);
            var first = Object.FindObjectOfType<CoreManager>();
            ClickAt(1130, 20);
            // Unity's overloaded == treats a destroyed object as null, which Assert.Null would
            // not, since it checks the real reference.
            Assert.True(first == null);
            Assert.NotNull(Object.FindObjectOfType<CoreManager>());

            ClickAt(1230, 20);
            Assert.NotNull(Object.FindObjectOfType<WindowsThemeManager>());
            Assert.Null(Object.FindObjectOfType<CoreManager>());
        }
    }
}
