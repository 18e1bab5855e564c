using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GARRETRA;
using GARRETRA.Comic;
using GARRETRA.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A comic scene as it would hold it: a 10 s animation skippable at its half, looping music
    /// (audio 0), a voice at 4 s (audio 1), an ambience that fades in at 1 s (audio 2, fade 0) and
    /// rain that fades in from 2 s to 8 s (audio 3, fade 1).
    /// </summary>
    public class ComicTests : GameTest
    {
        private readonly ComicManager _comic;
        private readonly Animator _animator;
        private readonly AudioDetail[] _audios;
        private readonly Button _skip;
        private readonly Button _pause;

        public ComicTests()
        {
            Engine.Reset("Comic Ramadhan");
            BootScene.AddResources();
            Host.EventSystem();
            var root = Host.Root("Comic Manager");
            var clip = new AnimationClip { name = "Comic", length = 10f };
            clip.events = new[]
            {
                new AnimationEvent { functionName = "PlayAudio", intParameter = 0, time = 0f },
                new AnimationEvent { functionName = "Fade", intParameter = 0, time = 1f },
                new AnimationEvent { functionName = "Fade", intParameter = 1, time = 2f },
                new AnimationEvent { functionName = "PlayAudio", intParameter = 1, time = 4f },
                new AnimationEvent { functionName = "StopAudio", intParameter = 1, time = 6f },
            };
            _animator = Host.Add<Animator>(root);
            _animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
            _audios = new[]
            {
                new AudioDetail { Clip = AudioClip.Create("music", 20f), Loop = true },
                new AudioDetail { Clip = AudioClip.Create("voice", 3f) },
                new AudioDetail { Clip = AudioClip.Create("ambience", 8f) },
                new AudioDetail { Clip = AudioClip.Create("rain", 20f) },
            };
            var fades = new[]
            {
                new FadeData { AudioIndex = 2, Duration = 1, From = 0f, To = 1f },
                new FadeData { AudioIndex = 3, Duration = 6, From = 0f, To = 1f },
            };
            _skip = Host.Button(root.transform, "Skip");
            _pause = Host.Button(root.transform, "Pause");
            _comic = Host.Add<ComicManager>(root, "_animator", _animator, "_isLandscape", true, "_jumpTimeList", new[] { 0.5f },
                "_audios", _audios, "_fadeData", fades, "_skipButton", _skip, "_pauseButton", _pause, "_stateName", "Comic");
            root.SetActive(true);
            Engine.Frame();
        }

        private AudioSource Source(int audio)
        {
            return Object.FindObjectsOfType<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip == _audios[audio].Clip);
        }

        [Fact]
        public void ItsSoundsPlayAndFadeSkipKeepsTheRightOnesAndTheEndLoadsTheQuiz()
        {
            var quiz = new MiniGameData { Id = "quiz" };
            Host.Set(Singleton<ContentDataManager>.Instance, "_quiz", quiz);

            Host.AnimationEvent(_comic, "PlayAudio", 0);
            Engine.Run(1f);
            Host.AnimationEvent(_comic, "Fade", 0);
            Engine.Run(0.5f);
            Assert.NotNull(Source(0));
            Assert.InRange(Source(2).volume, 0.3f, 0.7f);

            // At 0.5 the music has played 5 s, the voice 1 s, and the ambience's fade is long over.
            Host.Tap(_skip);
            Engine.Frame();
            Assert.InRange(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.5f, 0.51f);
            Assert.InRange(Source(0).time, 5f, 5.1f);
            Assert.InRange(Source(1).time, 1f, 1.1f);
            Assert.Null(Source(2));

            Host.AnimationEvent(_comic, "StopAudio", 1);
            Assert.Null(Source(1));

            Assert.True(Engine.RunUntil(() => Singleton<UIGeneral>.Instance.Loading.IsLoading, 5.1f));
            Assert.Same(quiz, Singleton<GameData>.Instance.CurrentMiniGame);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Quiz", 5f));
        }

        [Fact]
        public void ASkipIntoAFadeNotYetHeardStartsItsSoundThatFarInAndFadesOnFromThere()
        {
            // At 0.5 the rain has sounded 3 s of its 6 s fade.
            Host.Tap(_skip);
            Engine.Frame();
            Assert.InRange(Source(3).time, 3f, 3.1f);
            Assert.InRange(Source(3).volume, 0.5f, 0.55f);
            Engine.Run(1.5f);
            Assert.InRange(Source(3).volume, 0.7f, 0.8f);
        }

        [Fact]
        public void PauseOpensTheExitPopupEscapeResumesAndExitRecordsTheBlockAndGoesBack()
        {
            var gameData = Singleton<GameData>.Instance;
            gameData.TempProgress.EpisodeData = new EpisodeData { Id = "ep-1", Title = "Puasa" };
            gameData.TempProgress.LastSceneLoaded = "Room Puasa";
            gameData.NextSceneLoaded = "Room Puasa";
            gameData.OnMiniGameDoneBlock = "After Comic";
            var exit = Singleton<UIGeneral>.Instance.Exit;

            Host.Tap(_pause);
            Assert.True(exit.IsOpen);
            Assert.Equal(0f, Time.timeScale);
            Input.Release(KeyCode.Escape);
            Engine.Frame();
            Assert.False(exit.IsOpen);
            Assert.Equal(1f, Time.timeScale);

            Host.Tap(_pause);
            Host.Tap(Host.Get<Button>(exit, "_confirmExitBtn"));
            Engine.Frame();
            Engine.Frame();
            Assert.Equal("After Comic", PlayerPrefs.GetString("P&C_CurrentBlock_Room Puasa"));
            Assert.False(exit.IsOpen);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Room Puasa", 5f));
        }
    }
}
