/*
 * Checks which scene the loading step opens, depending on the VisualFXSetting value stored under
 * the current user's Explorer visual-effects registry key. Start writes the value under test, then
 * resets prefs, registers the scenes and loads scene 0. It runs one frame and hands the key and
 * the scene's WindowsThemeManager to a check. A finally block always puts back the value found
 * before the test, so the machine's real setting survives a failed assertion.
 */
using System;
using System.IO;
using Microsoft.Win32;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class LoadingTests
    {
        const string Effects = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\VisualEffects";

        static void Put(RegistryKey key, object value)
        {
            // DeleteValue with false does not throw when the value is already absent, so null
            // safely means "no value at all".
            if (value == null) key.DeleteValue("VisualFXSetting", false);
            else key.SetValue("VisualFXSetting", value);
        }

        static void Start(object value, Action<RegistryKey, WindowsThemeManager> check)
        {
            var key = Registry.CurrentUser.CreateSubKey(Effects);
            // Captured before Put so the finally block can restore it; a null result means the
            // value did not exist and gets deleted again.
            var saved = key.GetValue("VisualFXSetting");
            try
            {
                Put(key, value);
                Stage.FreshPrefs();
                Player.Scenes.Register();
                Engine.LoadScene(0);
                var manager = UnityEngine.Object.FindObjectOfType<WindowsThemeManager>();
                // One frame lets the loaded scene react to the registry value before the check
                // runs.
                Engine.Frame();
                check(key, manager);
            }
            finally
            {
                Put(key, saved);
            }
        }

        static string Scene => SceneManager.GetActiveScene().name;

        [Theory]
        [InlineData(null)]
        [InlineData(1)]
        public void NoValueOrOneLoadsMainSceneAtOnce(object value)
        {
            Start(value, (key, manager) => Assert.Equal("MainScene", Scene));
        }

        [Fact]
        public void AnotherValueShowsTheWrongSettingsPanel()
        {
            Start(2, (key, manager) =>
            {
                Assert.Equal("Loading", Scene);
                Assert.True(manager.wrongVSPanel.activeSelf);
                Assert.True(VSSingleton.Instance.wrongSettings);
                Assert.Equal("LOADING WALLPAPER...", manager.loadingText.text);
            });
        }

        [Fact]
        public void PollingLoadsMainSceneOnceTheValueTurnsOne()
        {
            // Prepends the stubs System32 folder to PATH, so any executable looked up through PATH
            // is found there before the real one.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Application.ProjectRoot, "stubs", "System32") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Start(2, (key, manager) =>
            {
                Player.Program.Execute("move 540 300");
                Player.Program.Execute("click");
                // The click at (540, 300) must hide the wrong-settings panel and switch the text
                // to the changing message.
                Assert.False(manager.wrongVSPanel.activeSelf);
                Assert.Equal("CHANGING VISUAL SETTINGS...", manager.loadingText.text);
                // After five seconds the text reads CHECKING but the scene stays on Loading while
                // the value is still 2.
                Stage.Run(5);
                Assert.Equal("CHECKING...", manager.loadingText.text);
                Assert.Equal("Loading", Scene);

                // Turning the value to 1 mid-test needs only one frame to reach MainScene, which
                // shows the value is polled rather than read once.
                key.SetValue("VisualFXSetting", 1);
                Engine.Frame();
                Assert.Equal("MainScene", Scene);
            });
        }
    }
}
