/*
 * Runs the point-and-click episode scene through whole scenarios and checks what the player sees
 * and what gets saved. Each test calls EpisodeScene.Build, then adds flowchart blocks made of
 * commands whose fields are given as name and value pairs. It moves time with Engine.Run,
 * Engine.Frame or Engine.RunUntil and presses buttons with Host.Tap. Progress is judged through
 * scene.Ran, which gets a block's name each time that block reaches a Noted entry, so the order
 * and count of names show which blocks went on and when. Shared state such as GameData.Instance,
 * PlayerPrefs, Time.timeScale and Resources is prepared inside each test.
 */
using Example;
using GARRETRA;
using GARRETRA.PAC;
using GARRETRA.PAC.Commands;
using GARRETRA.Data;
using GARRETRA.MarketingTool;
using System.Collections.Generic;
using System.IO;
using GARRETRA.AssetBundleSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Narration, dialog, hints, popups and the quiz in an episode.</summary>
    public class EpisodeTextTests : GameTest
    {
        /// <summary>
        /// Builds one narration line. A positive voice length gives the line an audio clip of that
        /// many seconds, which sets the typing pace. Zero or less leaves Clip null, so the line has
        /// no voice.
        /// </summary>
        private static NarrativeInfo Line(string text, float voice = 0f)
        {
            // The clip takes the line's own text as its name, so each voiced line gets its own
            // distinguishable clip.
            return new NarrativeInfo { Text = text, Audio = new AudioDetail { Clip = voice > 0 ? AudioClip.Create(text, voice) : null } };
        }

        [Fact]
        public void NarrationTypesInStepWithItsVoiceAndSkipCompletesThenAdvances()
        {
            var scene = EpisodeScene.Build();
            // Both lines belong to one narration command, so Start's Noted entry can only run
            // after the second line is dismissed.
            scene.Block("Start", scene.Command<NarrativeCommand>("_texts", new[] { Line("Assalamualaikum", 3f), Line("Hi") }), scene.Noted());

            // Half of the 3 second voice is gone, and "Assalamualaikum" has 15 letters, so about
            // 7.5 of them should be typed. The range 6 to 8 allows for frame rounding.
            Engine.Run(1.5f);
            Assert.InRange(scene.NarrationText.text.Length, 6, 8);
            Assert.StartsWith(scene.NarrationText.text, "Assalamualaikum");
            // The first tap during typing only finishes the current line. The one frame that
            // follows is enough to show the whole word.
            Host.Tap(scene.NarrationSkip);
            Engine.Frame();
            Assert.Equal("Assalamualaikum", scene.NarrationText.text);

            // A tap on a finished line moves to the next one. "Hi" has no voice, so one second is
            // enough for it to appear in full.
            Host.Tap(scene.NarrationSkip);
            Engine.Run(1f);
            Assert.Equal("Hi", scene.NarrationText.text);
            // The block is still held while its last line is on screen.
            Assert.Empty(scene.Ran);
            Host.Tap(scene.NarrationSkip);
            Engine.Run(0.2f);

            Assert.Equal(new[] { "Start" }, scene.Ran);
            // After the final tap the displayer closes as well as letting the block go on.
            Assert.False(NarrativeTextDisplayer.Instance.IsOpen);
        }

        [Fact]
        public void WithAutoDialogALineAdvancesThreeSecondsAfterItEnds()
        {
            var scene = EpisodeScene.Build();
            // Auto dialog is switched on before the block is added, so the first line already runs
            // under it.
            GameData.Instance.AutoDialog = true;
            scene.Block("Start", scene.Command<NarrativeCommand>("_texts", new[] { Line("Hi") }), scene.Noted());

            // At 2.5 seconds the short voiceless line has ended but its 3 second wait has not, so
            // nothing has moved. One more second crosses that mark.
            Engine.Run(2.5f);
            Assert.Empty(scene.Ran);
            Engine.Run(1f);
            Assert.Equal(new[] { "Start" }, scene.Ran);
        }

        [Fact]
        public void ANarrationThatComesWhileTheBoxIsOpenWaitsItsTurnAndBothBlocksGoOn()
        {
            var scene = EpisodeScene.Build();
            scene.Block("Start", scene.Command<NarrativeCommand>("_texts", new[] { Line("First") }), scene.Noted());
            // Other holds a second narration, then a Noted entry, then a command that waits for
            // dialog and narration to finish, then another Noted entry. "Other" should therefore
            // appear twice once it completes.
            scene.Block("Other", scene.Command<NarrativeCommand>("_texts", new[] { Line("Second") }), scene.Noted(),
                scene.Command<WaitDialogAndNarrativeCompleted>(), scene.Noted());
            Engine.Run(1f);

            // Other starts while Start's narration box is still open, so its line has to queue.
            scene.Game.Flowchart.ExecuteBlock("Other");
            Engine.Run(1f);
            // The queued line does not replace the one already shown.
            Assert.Equal("First", scene.NarrationText.text);
            Host.Tap(scene.NarrationSkip);
            Engine.Run(1f);

            Assert.Equal("Second", scene.NarrationText.text);
            // Closing the first line lets Start go on at once. Other stays held by its own
            // narration.
            Assert.Equal(new[] { "Start" }, scene.Ran);
            Host.Tap(scene.NarrationSkip);
            Engine.Run(0.2f);
            Assert.Equal(new[] { "Start", "Other", "Other" }, scene.Ran);
        }

        [Fact]
        public void ANarrationThatDoesNotWaitGoesOnAtOnceAndItsTurnLaterDoesNotMoveItsBlockAgain()
        {
            var scene = EpisodeScene.Build();
            scene.Block("Start", scene.Command<NarrativeCommand>("_texts", new[] { Line("First") }), scene.Noted());
            // With _waitUntilFinished false, Other passes its narration straight away and then
            // stops at the wait command. That leaves one Noted entry for it.
            scene.Block("Other", scene.Command<NarrativeCommand>("_texts", new[] { Line("Second") }, "_waitUntilFinished", false),
                scene.Command<WaitDialogAndNarrativeCompleted>(), scene.Noted());
            Engine.Run(1f);
            scene.Game.Flowchart.ExecuteBlock("Other");
            Engine.Run(1f);

            Host.Tap(scene.NarrationSkip);
            Engine.Run(1f);
            Assert.Equal("Second", scene.NarrationText.text);
            // Other is still parked on the wait command while "Second" is on screen.
            Assert.Equal(new[] { "Start" }, scene.Ran);
            Host.Tap(scene.NarrationSkip);
            Engine.Run(0.5f);

            // Only one "Other" appears, from the Noted entry after the wait. Closing its narration
            // later does not move the block past a second point.
            Assert.Equal(new[] { "Start", "Other" }, scene.Ran);
        }

        [Fact]
        public void DialogShowsTheSpeakersNameAndFaceMakesThemTalkAndPlacesTheGridBubble()
        {
            var scene = EpisodeScene.Build();
            var face = new Sprite { name = "smile" };
            // The profile maps the icon name "happy" to the face sprite. It is used both for the
            // normal dialog icon and for the grid bubble icon.
            Host.Add<CharacterProfile>(scene.Jana.gameObject, "_name", "Jana", "_icons", new[] { new CharacterProfile.CharacterIcon { Name = "happy", Icon = face, GridIcon = face } });
            var line = new DialogInfo { Speaker = scene.Jana, Icon = "happy", Text = "Halo", Audio = new AudioDetail() };
            // DefaultDialog false sends this line to the grid bubble instead of the normal dialog
            // box. Grid and CurugPos pick where the panel and its pointer are placed.
            var bubble = new DialogInfo { DefaultDialog = false, Grid = UIGridDialog.Grid.TopRight, CurugPos = UIGridDialog.CurugPos.BottomLeft, Speaker = scene.Jana, Text = "Ayo", Audio = new AudioDetail() };
            scene.Block("Start", scene.Command<DialogCommand>("_dialogs", new[] { line, bubble }), scene.Noted());
            var skeleton = scene.Jana.CharacterSkeletonAnimation;

            Engine.Run(0.2f);
            Assert.Equal("Jana", scene.DialogName.text);
            Assert.Same(face, scene.DialogIcon.sprite);
            // While Jana speaks, track 0 of the skeleton plays the "talk" animation.
            Assert.Equal("talk", skeleton.state.GetCurrent(0).Name);
            Engine.Run(1f);
            Assert.Equal("Halo", scene.DialogText.text);
            Host.Tap(scene.DialogSkip);
            Engine.Run(1f);

            Assert.Equal("Ayo", scene.GridText.text);
            // TopRight is expected to put the bubble panel at (176, 105) and BottomLeft to put the
            // Curug child at (-91, -57).
            Assert.Equal(new Vector2(176f, 105f), scene.Grid.transform.Find("Panel").GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(new Vector2(-91f, -57f), scene.Grid.transform.Find("Panel/Curug").GetComponent<RectTransform>().anchoredPosition);
            Host.Tap(scene.GridSkip);
            Engine.Run(0.2f);
            Assert.Equal(new[] { "Start" }, scene.Ran);
            // Once the grid line is tapped away, the game reports no text displayer open.
            Assert.False(scene.Game.IsTextDisplayerOpen);
        }

        [Fact]
        public void AHintShowsItsTextAndContinuesWhenClosed()
        {
            var scene = EpisodeScene.Build();
            scene.Block("Start", scene.Command<HintCommand>("_text", "Cari lampu"), scene.Noted());

            // The hint is checked after two seconds, so the panel is expected to be up by then.
            Engine.Run(2f);
            Assert.True(scene.HintPanel.activeSelf);
            Assert.Equal("Cari lampu", scene.HintText.text);
            // Closing the hint is enough for the block to go on within the same frame.
            Host.Tap(scene.HintSkip);
            Engine.Frame();

            Assert.False(scene.HintPanel.activeSelf);
            Assert.Equal(new[] { "Start" }, scene.Ran);
        }

        [Theory]
        [InlineData("Yes", "Skip")]
        [InlineData("No", "Play")]
        public void TheTutorialConfirmationLeadsYesAndNoToTheirBlocks(string answer, string block)
        {
            var scene = EpisodeScene.Build();
            // The popup command is the only entry in Start, so the only names in Ran come from the
            // block each answer leads to.
            scene.Block("Start", scene.Command<ShowTutorialConfirmationPopupCommand>("YesBlock", "Skip", "NoBlock", "Play"));
            scene.Block("Skip", scene.Noted());
            scene.Block("Play", scene.Noted());
            Engine.Run(0.2f);

            // The Yes and No buttons are found as children of the UIConfirm object by the answer's
            // name.
            Host.Tap(Object.FindObjectOfType<UIConfirm>().transform.Find(answer).GetComponent<Button>());
            Engine.Run(0.2f);

            Assert.Equal(new[] { block }, scene.Ran);
            // Answering also destroys the popup.
            Assert.Null(Object.FindObjectOfType<UIConfirm>());
        }

        [Fact]
        public void TheSuspendPopupPausesTheEpisodeUntilItIsClosedThenTheBlockGoesOn()
        {
            var scene = EpisodeScene.Build();
            scene.Block("Start", scene.Command<ShowSuspendPopupCommand>(), scene.Noted());
            Engine.Run(0.5f);
            // While the suspend popup is open, game time is frozen and the block waits.
            Assert.Equal(0f, Time.timeScale);
            Assert.Empty(scene.Ran);

            // Closing through Yes puts timeScale back to 1 and releases the block.
            Host.Tap(Object.FindObjectOfType<UIConfirm>().transform.Find("Yes").GetComponent<Button>());
            Engine.Run(0.2f);

            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(new[] { "Start" }, scene.Ran);
        }

        [Fact]
        public void TheQuizAsksTheArcsEvaluationRecordsTheAnswerShowsItWrongAndRunsItsBlock()
        {
            var scene = EpisodeScene.Build();
            var evaluation = new MarketingEvaluationData();
            // Host.Set fills private fields of the evaluation. Answer index 1 is the correct one.
            Host.Set(evaluation, "_id", "Q1");
            Host.Set(evaluation, "_question", "Siapa nabi terakhir?");
            Host.Set(evaluation, "_answers", new[] { "Nabi Isa", "Nabi Muhammad" });
            Host.Set(evaluation, "_answer", 1);
            var arc = new ArcData();
            Host.Set(arc, "_evaluations", new[] { evaluation });
            // The quiz looks up its question in the current arc's evaluations by Id. This is why
            // the arc data and an empty arc progress are installed first.
            GameData.Instance.TempProgress.ArcData = arc;
            GameData.Instance.TempProgress.ArcProgress = new PlayerProgress.ArcProgress();
            // The quiz only carries the Id and one block per answer. Index 0 leads to Wrong and
            // index 1 to Right, in the order of the evaluation's answers.
            var quiz = new QuizCommand.Quiz { Id = "Q1", AnswerList = new[] { new QuizCommand.QuizAnswer { Block = "Wrong" }, new QuizCommand.QuizAnswer { Block = "Right" } } };
            scene.Block("Start", scene.Command<QuizCommand>("quiz", quiz), scene.Noted());
            scene.Block("Wrong", scene.Noted());
            scene.Block("Right", scene.Noted());
            Engine.Run(0.2f);
            var panel = Object.FindObjectOfType<UIQuiz>();
            // The question and answer texts come from the evaluation, not from the quiz command.
            // "Answer 1/Text" shows the second answer.
            Assert.Equal("Siapa nabi terakhir?", panel.transform.Find("Question").GetComponent<Text>().text);
            Assert.Equal("Nabi Muhammad", panel.transform.Find("Answer 1/Text").GetComponent<Text>().text);

            var wrong = panel.transform.Find("Answer 0").GetComponent<Button>();
            Host.Tap(wrong);
            // Half a second after the tap the chosen button shows the "wrong" sprite, and no block
            // has run yet.
            Engine.Run(0.5f);
            Assert.Equal("wrong", wrong.image.sprite.name);
            Assert.Empty(scene.Ran);
            Engine.Run(1f);

            // After the feedback delay the chosen answer's block runs before Start continues to
            // its own Noted entry, hence "Wrong" before "Start".
            Assert.Equal(new[] { "Wrong", "Start" }, scene.Ran);
            // The answer is recorded against the evaluation Id Q1 as false, meaning it was not
            // correct.
            Assert.False(GameData.Instance.TempProgress.ArcProgress.EvaluationAnswers["Q1"]);
        }

        [Fact]
        public void TheAutoDialogToggleIsSavedAndShowsTheOtherButton()
        {
            var scene = EpisodeScene.Build();
            // One frame lets the scene set up its toggle buttons before the tap.
            Engine.Frame();

            Host.Tap(scene.AutoOn);

            Assert.True(GameData.Instance.AutoDialog);
            // The choice is kept both in GameData and in PlayerPrefs as 1.
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.AutoDialog));
            Assert.False(scene.AutoOn.gameObject.activeSelf);
            Assert.True(scene.AutoOff.gameObject.activeSelf);
        }

        [Fact]
        public void PlayingAMiniGameFromTheEpisodeSetsItUpAndLoadsItsSceneToComeBackToTheDoneBlock()
        {
            var scene = EpisodeScene.Build();
            var configuration = new ScriptableObject();
            // The level configuration is found in Resources under a path built from the game's
            // MainIdentifier and ConfigurationIdentifier.
            Resources.Add(ResourcePaths.MiniGameLevelConfigurationPath("SimonSays", "Level1"), configuration);
            var game = new MiniGameData { Id = "simon", MainIdentifier = "SimonSays", ConfigurationIdentifier = "Level1", SceneName = "SimonSays" };
            Host.Set(ContentDataManager.Instance, "_miniGames", new List<MiniGameData> { game });
            GameData.Instance.TempProgress.EpisodeData = new EpisodeData { Title = "Bersuci" };
            // The value given as _title is "simon", which matches the mini game's Id. _onDoneBlock
            // names the block that should run after returning.
            scene.Block("Start", scene.Command<PlayMiniGameCommand>("_title", "simon", "_onDoneBlock", "After Game"));

            Engine.Run(0.2f);

            Assert.Same(game, GameData.Instance.CurrentMiniGame);
            Assert.Same(configuration, GameData.Instance.LevelConfiguration);
            Assert.Equal("After Game", GameData.Instance.OnMiniGameDoneBlock);
            // The episode scene is recorded as the last scene so the game can return to it. The
            // mini game scene then has up to ten seconds to become active.
            Assert.Equal(EpisodeScene.Name, GameData.Instance.TempProgress.LastSceneLoaded);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SimonSays", 10f));
        }

        [Fact]
        public void ReadingAComicFromTheEpisodeDownloadsItUnlocksItAndLoadsItsScene()
        {
            var scene = EpisodeScene.Build();
            var comic = new ComicData { Id = "Wudhu", SceneName = "Comic Wudhu", Online = true };
            Host.Set(ContentDataManager.Instance, "_comics", new List<ComicData> { comic });
            var progress = new PlayerProgress.EpisodeProgress { Id = "ep1" };
            GameData.Instance.TempProgress.EpisodeProgress = progress;
            GameData.Instance.TempProgress.ArcProgress = new PlayerProgress.ArcProgress { MongoId = "arc1" };
            // The fake bundle file is written under a www folder, at the asset bundle server URL's
            // path plus comics/wudhu. The GAME_SERVER_ROOT variable then points at that www
            // folder.
            var bundle = Path.Combine(DataDir, "www", new System.Uri(ServerSettings.AssetBundleServerUrl).AbsolutePath.TrimStart('/'), "comics", "wudhu");
            Directory.CreateDirectory(Path.GetDirectoryName(bundle));
            File.WriteAllText(bundle, "bundle");
            System.Environment.SetEnvironmentVariable("GAME_SERVER_ROOT", Path.Combine(DataDir, "www"));
            scene.Block("Start", scene.Command<PlayComicCommand>("_title", "Wudhu", "_onDoneBlock", "After Comic"));

            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Comic Wudhu", 10f));
            // The download has to register the bundle under comics/wudhu before the comic scene
            // counts as loaded.
            Assert.NotNull(AssetBundleManager.Instance.GetAssetBundle("comics/wudhu"));
            Assert.Same(comic, GameData.Instance.CurrentComic);
            // The comic reuses OnMiniGameDoneBlock for the block to return to.
            Assert.Equal("After Comic", GameData.Instance.OnMiniGameDoneBlock);
            // Playing the comic unlocks it in the current episode progress.
            Assert.False(progress.Comic.IsLock);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheKartuKebaikanEffectRisesWithTheCardOnlyWhileItIsLockedThenTheCardIsCollected(bool locked)
        {
            var scene = EpisodeScene.Build();
            // The effect prefab is assembled by hand: a Card child with the sprite renderer, an
            // animator, and Shine and Trail particle systems.
            var effect = Engine.Prefab("Kartu Kebaikan Effect");
            var card = EpisodeScene.Obj(effect, "Card");
            Host.Add<UIKartuKebaikanEffect>(effect, "_sprite", Host.Add<SpriteRenderer>(card), "_animator", Host.Add<Animator>(effect),
                "_shine", Host.Add<ParticleSystem>(EpisodeScene.Obj(effect, "Shine")), "_trail", Host.Add<ParticleSystem>(EpisodeScene.Obj(effect, "Trail")));
            // The command loads the effect from this Resources path.
            Resources.Add("P&C/Kartu Kebaikan Effect", effect);
            var icon = new Sprite { name = "jujur" };
            Resources.Add(ResourcePaths.KartuKebaikanIconPath("Jujur"), icon);
            Resources.Add(ResourcePaths.KartuKebaikanExplanationPath("Jujur"), new TextAsset("Selalu berkata benar"));
            Host.Set(ContentDataManager.Instance, "_kartuKebaikans", new List<KartuKebaikanData> { new KartuKebaikanData { Id = "Jujur", Name = "Jujur" } });
            // No lock key counts as locked. Storing 0 marks the card as already collected.
            if (!locked) PlayerPrefs.SetInt(PlayerPrefsKey.KartuKebaikanLock("Jujur"), 0);
            // The spawn point sits at height 1, and Distance is 2, so the rising card should end
            // at height 1 + 2 = 3.
            var spawn = EpisodeScene.Obj(null, "Spawn", 1f, 1f).transform;
            scene.Block("Start", scene.Command<ShowKartuKebaikanEffect>("KartuKebaikanName", "Jujur", "SpawnPoint", spawn, "Distance", 2f), scene.Noted());

            Engine.Run(0.5f);
            var shown = GameObject.Find("Kartu Kebaikan Effect(Clone)");
            // Only a locked card spawns the effect. An unlocked one lets the block go straight on.
            Assert.Equal(locked, shown != null);
            if (!locked) { Assert.Equal(new[] { "Start" }, scene.Ran); return; }
            Assert.Same(icon, shown.GetComponentInChildren<SpriteRenderer>().sprite);
            Assert.Empty(scene.Ran);
            // The block stays held until the effect finishes, within three seconds.
            Assert.True(Engine.RunUntil(() => scene.Ran.Count == 1, 3f));
            Assert.Equal(3f, shown.transform.position.y, 3);
            Assert.Equal(Vector3.one, shown.transform.localScale);
            Assert.True(shown.transform.Find("Shine").GetComponent<ParticleSystem>().isPlaying);
            // Collecting the card opens the encyclopedia on its explanation text.
            Assert.True(scene.Ensiklopedia.IsOpen);
            Assert.Equal("Selalu berkata benar", scene.Ensiklopedia.transform.Find("Kartu Kebaikan/Explanation").GetComponent<Text>().text);
            // The lock key ends at 0, the same value the unlocked case starts with.
            Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKey.KartuKebaikanLock("Jujur")));
        }

        [Fact]
        public void TheEpisodeOpensWithItsTitleCardAndItsCompletionEarnsTheBookTrophyOnceAndOpensTheNextEpisode()
        {
            var scene = EpisodeScene.Build();
            var episode = new EpisodeData { EpisodeId = "ep1", Title = "Bersuci", SceneNames = new[] { EpisodeScene.Name } };
            var progress = new PlayerProgress.EpisodeProgress();
            var arcProgress = new PlayerProgress.ArcProgress();
            arcProgress.EpisodesDict["ep2"] = new PlayerProgress.EpisodeProgress { Id = "ep2" };
            var temp = GameData.Instance.TempProgress;
            temp.EpisodeData = episode;
            temp.EpisodeProgress = progress;
            // The arc lists ep1 and then ep2, so completing ep1 makes ep2 the next episode.
            temp.ArcData = new ArcData { Episodes = new List<EpisodeData> { episode, new EpisodeData { EpisodeId = "ep2" } } };
            temp.ArcProgress = arcProgress;
            // The block holds only the completion command, so the test watches the panels and
            // saved keys, not scene.Ran.
            scene.Block("Start", scene.Command<SetCompleteEpisodeCommand>());
            Engine.Frame();
            // The id of the episode being played is saved by the first frame, before the
            // completion finishes.
            Assert.Equal("ep1", PlayerPrefs.GetString(PlayerPrefsKey.EpisodeBeingPlayedId()));
            Engine.Run(0.5f);

            // What the main menu shows when the child comes back: one trophy, the next episode new.
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.EpisodeBeingPlayedTrophy()));
            // ep2 is saved as the new episode and unlocked in the arc progress.
            Assert.Equal("ep2", PlayerPrefs.GetString(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode()));
            Assert.False(arcProgress.GetEpisodeProgress("ep2").IsLock);
            // Finishing the episode removes the in-progress key that leaving through pause sets.
            Assert.False(PlayerPrefs.HasKey(PlayerPrefsKey.InProgress));

            Assert.True(scene.TitleCard.IsOpen);
            // The title card shows the episode title wrapped in quotes, while the trophy panel
            // shows it bare.
            Assert.Equal("\"Bersuci\"", scene.TitleCard.transform.Find("Title").GetComponent<Text>().text);
            Assert.True(progress.BookTrophyCompleted);
            Assert.True(scene.Trophies.IsOpen);
            Assert.Equal("Bersuci", scene.Trophies.transform.Find("Book/Title").GetComponent<Text>().text);
            // The title card closes on its own within six seconds.
            Assert.True(Engine.RunUntil(() => !scene.TitleCard.IsOpen, 6f));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(2, false)]
        public void BackFromTheEpisodesMiniGameItsNewStarsAreItsTrophy(int keptStars, bool shown)
        {
            var scene = EpisodeScene.Build();
            // These values make the scene act as if it were just returning from a mini game that
            // scored 2 stars.
            GameData.Instance.LastSceneType = SceneType.MiniGame;
            GameData.Instance.CurrentMiniGame = new MiniGameData { MongoId = "mg1", Title = "Simon Says" };
            GameData.Instance.LastMiniGameStar = 2;
            // The stored progress is matched by MongoId mg1. With one kept star, 2 is an
            // improvement; with two kept stars it is not.
            var miniGame = new PlayerProgress.MiniGameProgress { MongoId = "mg1", EpisodeStar = keptStars };
            GameData.Instance.TempProgress.EpisodeProgress = new PlayerProgress.EpisodeProgress { MiniGames = new[] { miniGame } };

            Engine.Run(0.2f);

            Assert.Equal(shown, scene.Trophies.IsOpen);
            // In both cases the stored star count becomes 2. Only an improvement opens the trophy
            // panel and adds a trophy.
            Assert.Equal(2, miniGame.EpisodeStar);
            Assert.Equal(shown ? 1 : 0, PlayerPrefs.GetInt(PlayerPrefsKey.EpisodeBeingPlayedTrophy()));
            if (shown) Assert.Equal("Simon Says", scene.Trophies.transform.Find("Mini Game/Title").GetComponent<Text>().text);
            // After handling the return, the last scene type is reset to point-and-click.
            Assert.Equal(SceneType.PointAndClick, GameData.Instance.LastSceneType);
        }

        [Fact]
        public void PauseAsksToGoBackToTheMenuAndLeavingKeepsTheSceneForThePlayButton()
        {
            EpisodeScene.Build();
            GameData.Instance.TempProgress.EpisodeData = new EpisodeData { EpisodeId = "ep1", SceneNames = new[] { EpisodeScene.Name } };
            Engine.Frame();
            // The pause button is read from a private field of UIPACManager.
            var pause = Host.Get<Button>(UIPACManager.Instance, "_pauseButton");
            var exit = UIGeneral.Instance.Exit;

            // Each tap takes effect at once, with no frame run in between. Pausing opens the exit
            // dialog and freezes time, and cancelling reverses both.
            Host.Tap(pause);
            Assert.True(exit.IsOpen);
            Assert.Equal(0f, Time.timeScale);
            Host.Tap(Host.Get<Button>(exit, "_cancelExitBtn"));
            Assert.False(exit.IsOpen);
            Assert.Equal(1f, Time.timeScale);

            Host.Tap(pause);
            Host.Tap(Host.Get<Button>(exit, "_confirmExitBtn"));
            // Confirming marks the episode as in progress and saves its scene name, then loads
            // MainMenu within five seconds.
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.InProgress));
            Assert.Equal(EpisodeScene.Name, PlayerPrefs.GetString(PlayerPrefsKey.LastSceneLoaded));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5f));
        }
    }
}
