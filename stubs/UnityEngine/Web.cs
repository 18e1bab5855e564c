// Stand-in for the Unity engine's WWW: opens no socket, hands the URL to the game-server stand-in. Not the engine.
using System;
using GameServerStandIn;

namespace UnityEngine
{
    /// <summary>The answer is there on the frame after the request, as a download takes at least a frame.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Answer _answer;
        private readonly int _frame;

        public WWW(string url)
        {
            this.url = url;
            _frame = Time.frameCount;
            _answer = GameServer.Request(url);
        }

        public string url { get; }
        public bool isDone { get { return Time.frameCount > _frame; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? _answer.Error : null; } }
        public string text { get { return isDone && _answer.Error == null ? _answer.Text : ""; } }
        public byte[] bytes { get { return isDone && _answer.Error == null ? _answer.Body : new byte[0]; } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(4, 4) { name = url };
                t.LoadImage(bytes);
                return t;
            }
        }

        /// <summary>The downloaded image is put into the texture, which takes its name from the URL.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.name = url;
            texture.LoadImage(bytes);
        }

        public AssetBundle assetBundle { get { return isDone && _answer.Error == null ? new AssetBundle { name = url } : null; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }

        public void Dispose() { }
    }
}

// Named by a using in src; nothing in it is called.
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
