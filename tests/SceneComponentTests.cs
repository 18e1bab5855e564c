/*
 * Exercises scene components that only the engine drives, each on a small object tree of its own:
 * a sound player fired by an animation event, a scrolling loading track, a frame-rate display that
 * persists across scenes, and a view pool. Each test sets the components' inspector fields by name
 * and runs frames or simulated seconds, then reads the resulting state.
 */
using System.Linq;
using Example;
using GARRETRA;
using LansaRen.Cangkulan.View.Multiplayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Scene components that nothing in src calls: the scene holds them and the engine runs them.</summary>
    public class SceneComponentTests : GameTest
    {
        [Fact]
        public void SFXPlayerPlaysTheSoundAtTheIndexAnAnimationEventGives()
        {
            var bell = new AudioDetail { Clip = AudioClip.Create("bell", 1f) };
            // Index 0 holds an empty AudioDetail, so only index 1 can play the bell clip.
            var player = Host.Add<SFXPlayer>(new GameObject("Bell"), "_SFXList", new[] { new AudioDetail(), bell });

            Host.AnimationEvent(player, "PlaySFX", 1);
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip == bell.Clip);
        }

        [Fact]
        public void LoadingTrackScrollsLeftAndPutsATrackThatLeftTheCanvasBehindTheRightmost()
        {
            var canvas = Host.Child(Host.Root("Canvas").transform, "Loading").GetComponent<RectTransform>();
            // The canvas and each track are 1000 wide, and the second track starts right where the
            // first ends.
            canvas.sizeDelta = new Vector2(1000, 600);
            var tracks = new[] { Host.Child(canvas, "Track 1"), Host.Child(canvas, "Track 2") }.Select(t => t.GetComponent<RectTransform>()).ToArray();
            tracks[0].sizeDelta = tracks[1].sizeDelta = new Vector2(1000, 100);
            tracks[1].anchoredPosition = new Vector2(1000, 0);
            Host.Add<LoadingTrack>(canvas.gameObject, "_canvas", canvas, "_tracks", tracks, "_scrollSpeed", 100f);
            // Activating the root lets the track component start updating.
            canvas.transform.root.gameObject.SetActive(true);

            Engine.Run(5f);
            // 5 s at 100 units a second moves the first track about 500 to the left.
            Assert.InRange(tracks[0].anchoredPosition.x, -510f, -490f);
            // At about 10.2 s the first track has passed -1000, fully off the canvas, and is moved
            // to 1000 right of the second track.
            Engine.Run(5.2f);
            Assert.Equal(tracks[1].anchoredPosition.x + 1000, tracks[0].anchoredPosition.x, 2);
            Assert.True(tracks[0].anchoredPosition.x > tracks[1].anchoredPosition.x);
        }

        [Fact]
        public void PerformanceManagerShowsTheFrameRateAndStaysOnceAcrossScenes()
        {
            var fps = Host.Text(Host.Root("Canvas").transform, "FPS");
            var first = Host.Add<PerformanceManager>(new GameObject("Performance"), "_fpsText", fps);
            Engine.Frame();
            Assert.StartsWith("FPS : ", fps.text);
            // Substring(6) skips the six-character "FPS : " prefix, leaving a frame count above
            // zero.
            Assert.True(int.Parse(fps.text.Substring(6)) > 0);

            // The first manager survives the scene load. A second one added afterwards does not
            // remain, so exactly one instance exists.
            SceneManager.LoadScene("MainMenu");
            Engine.Frame();
            new GameObject("Performance").AddComponent<PerformanceManager>();
            Engine.Frame();
            Assert.Same(first, Assert.Single(Object.FindObjectsOfType<PerformanceManager>()));
        }

        [Fact]
        public void OneQueueViewFactoryHandsOutGivenBackViewsBeforeMakingNewOnes()
        {
            var root = Host.Root("Views");
            var pool = Host.Child(root.transform, "Pool");
            var prefab = Host.Prefab("Item");
            var factory = Host.Add<OneQueueViewFactory>(root, "_itemPrefab", prefab, "_poolLocation", pool.transform);
            root.SetActive(true);

            // With the pool empty, a new copy of the prefab is made.
            var made = factory.InstansiateItem();
            Assert.NotSame(prefab, made);
            made.GetComponent<RectTransform>().anchoredPosition = new Vector2(40, 40);
            // Returning a view reparents it under the pool and resets its anchored position to
            // zero.
            factory.AddPoll(made);
            Assert.Same(pool.transform, made.transform.parent);
            Assert.Equal(Vector2.zero, made.GetComponent<RectTransform>().anchoredPosition);

            // The pooled view is handed out first. Once the pool is empty again, a fresh one is
            // made.
            Assert.Same(made, factory.InstansiateItem());
            Assert.NotSame(made, factory.InstansiateItem());
        }
    }
}
