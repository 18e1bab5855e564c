/*
 * Plays Simon Says through SimonSaysScene to check the flow the mini-games share: the tutorial
 * count kept in PlayerPrefs, the countdown, pausing and the exit popup, the scene the game returns
 * to, and the result panel with its rewards. The constructor resets the engine to the game's scene
 * before each test. ReplayFromMenu and PlayFromStory set the shared GameData for the two ways a
 * game is entered and must run before the scene is built. StartPlaying marks the tutorial as seen,
 * builds the scene and ends the countdown; WatchSequence records which of the four characters jump
 * while a sequence is shown.
 */
using System.Collections.Generic;
using System.IO;
using com.kleberswf.lib.core;
using Example;
using GARRETRA;
using GARRETRA.Data;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;
using Xunit;

namespace Tests
{
    public class MiniGameTests : GameTest
    {
        /// <summary>
        /// The same key MiniGameScene.Build writes: the prefix followed by the game id.
        /// </summary>
        private const string HasPlayedKey = "MiniGames_HasPlayed_guest_simon-says";

        public MiniGameTests()
        {
            Engine.Reset(SimonSaysScene.Name);
        }

        /// <summary>The main menu starts a replay of the game; it comes back to MainMenu.</summary>
        private static void ReplayFromMenu()
        {
            var gameData = Singleton<GameData>.Instance;
            gameData.CurrentMiniGame = new MiniGameData { Id = "simon-says", MongoId = "m-simon" };
            gameData.NextSceneLoaded = "MainMenu";
        }

        /// <summary>An episode starts the game from its room and resumes at a block when it is done.</summary>
        private static void PlayFromStory()
        {
            var gameData = Singleton<GameData>.Instance;
            gameData.CurrentMiniGame = new MiniGameData { Id = "simon-says", MongoId = "m-simon" };
            gameData.TempProgress.EpisodeData = new EpisodeData { Id = "ep-1", Title = "Bersuci" };
            gameData.TempProgress.LastSceneLoaded = "Room Bersuci";
            gameData.NextSceneLoaded = "Room Bersuci";
            gameData.OnMiniGameDoneBlock = "After SimonSays";
        }

        private static SimonSaysScene StartPlaying()
        {
            // A count of 3 skips the tutorial, as the first test shows.
            PlayerPrefs.SetInt(HasPlayedKey, 3);
            var scene = SimonSaysScene.Build();
            Engine.Frame();
            MiniGameScene.FinishCountDown();
            Engine.Frame();
            return scene;
        }

        [Fact]
        public void TutorialShowsOnTheFirstThreePlaysAndTheCountdownStartsPlay()
        {
            ReplayFromMenu();
            var scene = SimonSaysScene.Build();
            Engine.Frame();
            // The tutorial opens on the first frame with time stopped, and the played count goes
            // to 1.
            Assert.True(scene.Tutorial.Panel.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(1, PlayerPrefs.GetInt(HasPlayedKey));

            Host.Tap(Host.Get<Button>(scene.Tutorial, "_confirmBtn"));
            Assert.False(scene.Tutorial.Panel.activeSelf);
            Assert.Equal("Play", scene.CountDown.CurrentState);
            // No characters exist until the countdown ends; then there are four and time runs.
            Assert.Equal(0, scene.GameField.childCount);

            MiniGameScene.FinishCountDown();
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(4, scene.GameField.childCount);
            Engine.Frame();
            // A frame later the countdown object is gone.
            Assert.Null(scene.CountDown);
            scene.Press(); // the first sequence is shown and waits for the player

            // Second part: with the count already at 3 the tutorial stays hidden, the countdown
            // plays at once and the count is not raised.
            Engine.Reset(SimonSaysScene.Name);
            ReplayFromMenu();
            PlayerPrefs.SetInt(HasPlayedKey, 3);
            scene = SimonSaysScene.Build();
            Engine.Frame();
            Assert.False(scene.Tutorial.Panel.activeSelf);
            Assert.Equal("Play", scene.CountDown.CurrentState);
            Assert.Equal(3, PlayerPrefs.GetInt(HasPlayedKey));
        }

        [Fact]
        public void PauseOpensTheExitPopupCancelResumesAndConfirmGoesBackToTheMenu()
        {
            ReplayFromMenu();
            var scene = StartPlaying();
            var exit = Singleton<UIGeneral>.Instance.Exit;

            Host.Tap(scene.PauseButton);
            Assert.True(exit.IsOpen);
            Assert.Equal(0f, Time.timeScale);
            Host.Tap(Host.Get<Button>(exit, "_cancelExitBtn"));
            Assert.False(exit.IsOpen);
            Assert.Equal(1f, Time.timeScale);

            // Releasing Escape opens the same exit popup as the pause button.
            Input.Release(KeyCode.Escape);
            Engine.Frame();
            Assert.True(exit.IsOpen);
            Host.Tap(Host.Get<Button>(exit, "_confirmExitBtn"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5f));
            // Leaving a menu replay counts one play.
            Assert.Equal(1, Singleton<GameData>.Instance.MinigamePlayCount);
        }

        [Fact]
        public void LeavingAStoryGameRecordsTheDoneBlockAndReturnsToTheEpisode()
        {
            PlayFromStory();
            var scene = StartPlaying();
            Input.Release(KeyCode.Escape);
            Engine.Frame();
            Host.Tap(Host.Get<Button>(Singleton<UIGeneral>.Instance.Exit, "_confirmExitBtn"));

            // The done block is saved under the room's key and cleared from GameData.
            Assert.Equal("After SimonSays", PlayerPrefs.GetString("P&C_CurrentBlock_Room Bersuci"));
            Assert.Equal("", Singleton<GameData>.Instance.OnMiniGameDoneBlock);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Room Bersuci", 5f));
            // A game left from a story is not counted as a play.
            Assert.Equal(0, Singleton<GameData>.Instance.MinigamePlayCount);
        }

        [Fact]
        public void AMenuReplayWithStarsShowsItsResultPanelAndGivesEnergiKebaikan()
        {
            ReplayFromMenu();
            var scene = StartPlaying();
            // Two correct rounds, then three wrong presses that end the game on a wrong press.
            scene.RepeatSequence();
            scene.RepeatSequence();
            scene.PressWrong();
            scene.PressWrong();
            scene.PressWrong();

            var result = Object.FindObjectOfType<StarPanelScoreView>();
            Assert.Equal("Star Score Result 2 Star", result.name);
            Assert.True(result.Panel.activeSelf);
            Assert.Equal("30", Host.Get<Text>(result.GetComponent<ScoreView>(), "_scoreText").text);
            // A starred replay records the game's id and stars, gives 20 EnergiKebaikan, raises
            // the grinding counter and saves the player data file.
            Assert.Equal("m-simon", PlayerPrefs.GetString("MiniGamesGrinded"));
            Assert.Equal(2, PlayerPrefs.GetInt("MiniGamesGrinded_Star"));
            Assert.Equal(20, Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.EnergiKebaikan);
            Assert.Equal(1, Singleton<GameData>.Instance.CurrentMiniGameGrindingProgress.GrindingCounter);
            Assert.True(File.Exists(Path.Combine(DataDir, "PlayerData.dat")));

            // The EnergiKebaikan popup must be closed before the result's next button leads back
            // to the menu.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UIEnergiKebaikan>() != null, 3f));
            Host.Tap(Host.Get<Button>(Object.FindObjectOfType<UIEnergiKebaikan>(), "_closeBtn"));
            Host.Tap(Host.Get<Button>(result, "_nextButton"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5f));
        }

        [Fact]
        public void NoStarGivesNoRewardAndRetryPlaysTheSceneAgain()
        {
            ReplayFromMenu();
            // Rebuilds the scene's objects whenever the game scene loads, so the retry at the end
            // loads a playable scene.
            SceneManager.sceneLoaded += (s, mode) => { if (s.name == SimonSaysScene.Name) SimonSaysScene.Build(); };
            var scene = StartPlaying();
            scene.PressWrong();
            scene.PressWrong();
            scene.PressWrong();

            var result = Object.FindObjectOfType<StarPanelScoreView>();
            Assert.Equal("Star Score Result 0 Star", result.name);
            Assert.False(PlayerPrefs.HasKey("MiniGamesGrinded"));
            Assert.Equal(0, Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.EnergiKebaikan);

            Host.Tap(Host.Get<Button>(result, "_retryButton"));
            // The retry reloads the game scene and the old result panel is gone.
            Assert.True(Engine.RunUntil(() => SceneManager.LoadedScenes.Contains(SimonSaysScene.Name), 5f));
            Assert.Null(Object.FindObjectOfType<StarPanelScoreView>());
        }

        /// <summary>Runs frames while the sequence is shown; returns the characters that jumped, in order.</summary>
        private static List<int> WatchSequence(SimonSaysScene scene)
        {
            var jumped = new List<int>();
            var skeletons = new SkeletonGraphic[4];
            var last = new Spine.TrackEntry[4];
            for (int c = 0; c < 4; c++)
            {
                skeletons[c] = scene.GameField.GetChild(c).GetComponentInChildren<SkeletonGraphic>();
                // The current entry of each character is kept so only a new entry counts as a
                // jump.
                last[c] = skeletons[c].AnimationState.GetCurrent(0);
            }
            Assert.True(Engine.RunUntil(() =>
            {
                for (int c = 0; c < 4; c++)
                {
                    var entry = skeletons[c].AnimationState.GetCurrent(0);
                    // A new track entry whose name contains jump counts as one jump by that
                    // character.
                    if (entry != null && entry != last[c] && entry.Name.Contains("jump")) jumped.Add(c);
                    last[c] = entry;
                }
                // The watch ends when the game's private _inputEnabled turns true, meaning the
                // sequence has been shown.
                return Host.Get<bool>(scene.Game, "_inputEnabled");
            }, 10f));
            return jumped;
        }

        [Fact]
        public void TheJumpsGrowByOneEachRoundAWrongPressCostsALifeAndTheTimeRunningOutEndsWithStars()
        {
            ReplayFromMenu();
            var scene = StartPlaying();
            var first = WatchSequence(scene);
            Assert.Single(first);
            scene.Press(first.ToArray());
            var second = WatchSequence(scene);
            Assert.Equal(2, second.Count);
            // The second sequence repeats the first jump and adds one.
            Assert.Equal(first[0], second[0]);
            scene.Press(second.ToArray());
            Assert.Equal(3, WatchSequence(scene).Count);

            scene.PressWrong();
            // One wrong press leaves 2 lives, and the score stays at 30 from the two rounds.
            Assert.Equal("2", Host.Get<Text>(scene.Game, "_UILifes").text);
            Assert.Equal("000030", Host.Get<Text>(Host.Get<ScoreView>(scene.Game, "_scoreView"), "_scoreText").text);
            Assert.Null(Object.FindObjectOfType<StarPanelScoreView>());
            // Ten and a half more seconds run the time out, ending with two stars.
            Engine.Run(10.5f);
            Assert.Equal("Star Score Result 2 Star", Object.FindObjectOfType<StarPanelScoreView>().name);
        }

        [Fact]
        public void TheStepsAlreadyShownStayTheSameAsTheSequenceGrows()
        {
            ReplayFromMenu();
            var scene = StartPlaying();
            var shown = WatchSequence(scene);
            // Rounds 2 to 12: each sequence is one longer and begins with the whole previous one.
            for (int round = 2; round <= 12; round++)
            {
                scene.Press(shown.ToArray());
                var next = WatchSequence(scene);
                Assert.Equal(round, next.Count);
                Assert.Equal(shown, next.GetRange(0, shown.Count));
                shown = next;
            }
        }
    }
}
