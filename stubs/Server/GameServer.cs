// Stand-in for the game's PHP server, in process: not that server. The fixed address in src/Settings.cs is never contacted.
using System;
using System.IO;

namespace GameServerStandIn
{
    /// <summary>What the server answered: a status, the body, or the error a client sees.</summary>
    public class Answer
    {
        public int Status;
        public byte[] Body = new byte[0];
        public string Error;
        public string Text { get { return System.Text.Encoding.UTF8.GetString(Body); } }
    }

    /// <summary>
    /// Answers the requests the web stand-in hands it. Static files (version_check.json, images)
    /// come from the folder named by GAME_SERVER_ROOT, else the www folder shipped beside this file.
    /// </summary>
    public static class GameServer
    {
        /// <summary>Host part: false makes every request fail as an unreachable host does.</summary>
        public static bool Online { get; set; } = true;

        public static string Root
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("GAME_SERVER_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Server", "www") : root;
            }
        }

        public static void Reset() { Online = true; }

        public static Answer Request(string url)
        {
            if (!Online) return new Answer { Status = 0, Error = "Cannot resolve destination host" };
            var path = new Uri(url).AbsolutePath.TrimStart('/');
            var file = Path.GetFullPath(Path.Combine(Root, Uri.UnescapeDataString(path)));
            if (!file.StartsWith(Path.GetFullPath(Root)) || !File.Exists(file))
                return new Answer { Status = 404, Error = "404 Not Found" };
            return new Answer { Status = 200, Body = File.ReadAllBytes(file) };
        }
    }
}
