using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test gets a new engine world and an empty saved-data folder; the folder is one for the
    /// whole run, as a device has one (the game keeps its path once read).
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected static readonly string DataDir = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));

        static GameTest()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true); };
        }

        protected GameTest()
        {
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Environment.SetEnvironmentVariable("GAME_SERVER_ROOT", null);
            Engine.Reset(Example.BootScene.Name);
        }

        /// <summary>Serves the given version_check.json from a server folder of this test's own.</summary>
        protected void ServeVersionCheck(string json)
        {
            var root = Path.Combine(DataDir, "www");
            Directory.CreateDirectory(Path.Combine(root, "akuanaksholeh"));
            File.WriteAllText(Path.Combine(root, "akuanaksholeh", "version_check.json"), json);
            Environment.SetEnvironmentVariable("GAME_SERVER_ROOT", root);
        }

        public void Dispose()
        {
            Engine.Reset(Example.BootScene.Name);
            Environment.SetEnvironmentVariable("GAME_SERVER_ROOT", null);
        }
    }
}
