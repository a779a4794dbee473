using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh world for each test, with PlayerPrefs in a file of its own.
    /// </summary>
    public static class Stage
    {
        public static string FreshPrefs()
        {
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "farm-test-" + Guid.NewGuid().ToString("N"), "prefs");
            PlayerPrefs.Reload();
            return PlayerPrefs.FilePath;
        }

        public static void Load(Action build, bool freshPrefs = true)
        {
            if (freshPrefs) FreshPrefs();
            Engine.Load(build);
        }

        public static void Run(float seconds) => Engine.Run(seconds);
    }
}
