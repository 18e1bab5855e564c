// Starts the program: does the engine's part for the boot scene, runs frames and prints the route taken.
// Options: --version X.Y.Z (the build's version), --offline (the server does not answer).
using System;
using System.Linq;
using GARRETRA;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Engine.Reset(BootScene.Name);
            // IndexOf finds only the first "--version", and gives -1 when the flag is absent.
            int v = Array.IndexOf(args, "--version");
            // A value is taken only when one follows the flag. For args {"--version"}, v is 0 and
            // v+1 is 1, which is not less than the length 1, so the version stays as it was.
            if (v >= 0 && v + 1 < args.Length) Application.version = args[v + 1];
            // The server counts as online unless "--offline" appears anywhere in args.
            GameServer.Online = !args.Contains("--offline");
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
            MainMenuScene menu = null;
            MainMenuScene.SeedServer();
            // menu stays null unless the main menu scene is built, and the check further down
            // relies on that.
            MainMenuScene.BuildOnLoad(built => menu = built);
            BootScene.BuildOnLoad();

            Console.WriteLine("build version: " + Application.version);
            var boot = BootScene.Build();
            string route = null;
            // The assignment inside the condition keeps the first non-null route. RunUntil keeps
            // running frames until that happens or 30 seconds pass.
            Engine.RunUntil(() => (route = Route(boot)) != null, 30f);

            Console.WriteLine("route: " + (route ?? "none within 30 s"));
            Console.WriteLine("active scene: " + SceneManager.GetActiveScene().name);
            Console.WriteLine("saved ResetData/GuestMode/ReviewStatus: {0}/{1}/{2}",
                PlayerPrefs.GetInt("ResetData"), PlayerPrefs.GetInt("GuestMode"), PlayerPrefs.GetInt("ReviewStatus"));
            // Without a main menu, the exit code is 0 if any route was reached (update,
            // maintenance or connection dialog) and 1 if none was.
            if (menu == null) return route == null ? 1 : 0;

            // An empty CurrentState means the menu's transition has not started yet.
            bool opened = Engine.RunUntil(() => menu.Transition.CurrentState != "", 30f);
            Console.WriteLine("main menu opened: " + (opened ? menu.Transition.CurrentState : "nothing within 30 s"));
            Console.WriteLine("content: {0} seasons, {1} arcs", ContentDataManager.Instance.Seasons.Count, ContentDataManager.Instance.Arcs.Count);
            Console.WriteLine("player: " + (GameData.Instance.GuestMode == 1 ? "guest" : PlayerDataManager.Instance.Parent.PlayingChild.Name));
            return opened ? 0 : 1;
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins, so a loaded MainMenu is
        /// reported even if a panel is also active. Null means nothing has happened yet.
        /// </summary>
        private static string Route(BootScene boot)
        {
            if (SceneManager.GetActiveScene().name == "MainMenu") return "MainMenu loaded through the loading screen";
            if (boot.OutDatedPanel.activeSelf) return "update panel (this build is older than the server's)";
            if (boot.MaintenancePanel.activeSelf) return "maintenance message: " + boot.MaintenanceMessage.text;
            var connection = UnityEngine.Object.FindObjectOfType<ConnectionManager>();
            // There may be no ConnectionManager at all. Its "_panel" field is read through
            // Host.Get.
            if (connection != null && Host.Get<GameObject>(connection, "_panel").activeSelf) return "connection dialog with retry";
            return null;
        }
    }
}
