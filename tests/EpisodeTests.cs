/*
 * Checks an episode room's behaviour through the EpisodeScene builder. Taps and direct Interact
 * calls play the part of the player, and Fungus blocks made of commands drive the game manager.
 * The engine is advanced by frames or by seconds before positions, flags and saved state are
 * asserted. Tests that rebuild the scene within one test expect saved progress and PlayerPrefs to
 * carry over between builds until ResetTemporaryProgressInEpisode clears the episode. The second
 * class starts at the main menu instead, builds the episode each time its scene loads, and follows
 * it into a mini-game and back.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.Data;
using GARRETRA.PAC;
using GARRETRA.Utility;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EpisodeTests : GameTest
    {
        [Fact]
        public void TappingTheGroundWalksThePlayerThereShowingTheMarkUntilArrival()
        {
            var scene = EpisodeScene.Build();
            // One frame lets the scene start before the tap.
            Engine.Frame();

            // Tapping (4, 2) on the ground must show the mark there after one frame and walk the
            // player. The mark must hide on arrival within 5 seconds, with the player standing
            // exactly at (4, 2).
            scene.Tap(new Vector3(4, 2, 0));
            Engine.Frame();

            Assert.True(scene.Mark.activeSelf);
            Assert.Equal(new Vector2(4, 2), (Vector2)scene.Mark.transform.position);
            Assert.True(Engine.RunUntil(() => !scene.Mark.activeSelf, 5f));
            Assert.Equal(new Vector2(4, 2), (Vector2)scene.Player.transform.position);
        }

        [Fact]
        public void ComingFromAnotherRoomThePlayerAppearsWhereThatRoomsWayLeads()
        {
            var scene = EpisodeScene.Build();
            // This is set before the first frame, so the spawn choice sees Room B. The player must
            // then appear at that entry's (5, -1), facing right.
            GameData.Instance.TempProgress.LastSceneLoaded = "Room B";
            Engine.Frame();

            Assert.Equal(new Vector2(5f, -1f), (Vector2)scene.Player.transform.position);
            Assert.True(scene.Player.FaceDirectionIsRight);
        }

        [Fact]
        public void WhileThePlayersActionIsOffTappingTheGroundDoesNotWalk()
        {
            var scene = EpisodeScene.Build();
            // Start turns the player's action off on the first frame. A tap followed by a second
            // of play must then leave the mark hidden and the player still at the origin.
            scene.Block("Start", scene.Command<SetEnablePlayerActionCommand>("_status", false));
            Engine.Frame();

            scene.Tap(new Vector3(4, 2, 0));
            Engine.Run(1f);

            Assert.False(scene.Mark.activeSelf);
            Assert.Equal(Vector2.zero, (Vector2)scene.Player.transform.position);
        }

        [Fact]
        public void MoveCommandsWalkThePlayerAndAnNpcAndContinueOnArrival()
        {
            var scene = EpisodeScene.Build();
            var spot = EpisodeScene.Obj(null, "Spot", 3, 1).transform;
            var npcSpot = EpisodeScene.Obj(null, "Npc Spot", -2, -2).transform;
            // The note follows both move commands, so it runs only once both walkers have arrived.
            // After 0.3 seconds nothing has run. Within 5 more seconds both stand on their
            // targets: the player at (3, 1), and Jana at (-2, -2) after starting from (2, -2).
            scene.Block("Start", scene.Command<PlayerMoveToCommand>("_targetList", new[] { spot }),
                scene.Command<NPCMoveToCommand>("_npcMoveController", scene.Jana, "_targetList", new[] { npcSpot }), scene.Noted());

            Engine.Run(0.3f);
            Assert.Empty(scene.Ran);
            Assert.True(Engine.RunUntil(() => scene.Ran.Count == 1, 5f));
            Assert.Equal((Vector2)spot.position, (Vector2)scene.Player.transform.position);
            Assert.Equal((Vector2)npcSpot.position, (Vector2)scene.Jana.transform.position);
        }

        [Fact]
        public void TappingADecorationPlaysItAndKeepsItsState()
        {
            var scene = EpisodeScene.Build();
            Engine.Frame();

            // The tap is checked without another frame. The window's Enable flag must be on and
            // saved under a key built from the scene and object names, here
            // TwoStateDecorationObject_Enable_Room A_Window.
            scene.Tap(scene.Window.transform.position);

            Assert.True(scene.Window.GetBool("Enable"));
            Assert.Equal(1, PlayerPrefs.GetInt("TwoStateDecorationObject_Enable_" + EpisodeScene.Name + "_Window"));
        }

        [Fact]
        public void TheCurrentMissionStartsAndTappingItsBalloonWalksThePlayerThereWhereCompletingItRunsItsSuccessBlock()
        {
            var scene = EpisodeScene.Build();
            // The mission's start block is set before Start makes Light the current mission, so
            // Find Lamp is the first block recorded.
            scene.Mission.OnStartBlock = "Find Lamp";
            scene.Block("Start", scene.Command<SetCurrentMainMissionCommand>("_missionId", "Light"));
            scene.Block("Find Lamp", scene.Noted());
            scene.Block("Lamp Clicked", scene.Command<SetCompleteMainMissionCommand>("_missionId", "Light", "_missionObjectIndex", 0));
            scene.Block("Lit", scene.Noted());
            Engine.Frame();

            // Tapping the lamp's balloon walks the player to the lamp's walk target at (-5, 0),
            // one unit right of the lamp. The mission does not complete until the player reaches
            // the balloon's trigger.
            scene.Tap(scene.Lamp.transform.Find("Balloon").position);
            var walkTarget = scene.Lamp.transform.Find("Walk Target").position;
            Assert.True(Engine.RunUntil(() => (Vector2)scene.Player.transform.position == (Vector2)walkTarget, 5f));
            Assert.Equal(new[] { "Find Lamp" }, scene.Ran);

            // The trigger runs Lamp Clicked, whose command completes object 0 of Light, and Lit is
            // expected to follow. The lamp must then be inactive and its mission object complete.
            scene.PlayerReaches(scene.Lamp);
            Engine.Run(0.5f);

            Assert.Equal(new[] { "Find Lamp", "Lit" }, scene.Ran);
            Assert.False(scene.Lamp.Active);
            Assert.True(scene.Mission.MissionObjects[0].Complete);
        }

        [Fact]
        public void ASideMissionIsActivatedAndCompletedByItsCommands()
        {
            var scene = EpisodeScene.Build();
            // Start switches side mission 0 off, and Wake later switches it back on.
            scene.Block("Start", scene.Command<SetActiveSideMissionCommand>("_index", 0, "_active", false));
            scene.Block("Cat Clicked", scene.Command<SetCompleteSideMissionCommand>("_index", 0), scene.Noted());
            scene.Block("Wake", scene.Command<SetActiveSideMissionCommand>("_index", 0, "_active", true));
            Engine.Run(0.2f);
            Assert.False(scene.Cat.Active);

            scene.Game.Flowchart.ExecuteBlock("Wake");
            Engine.Run(0.2f);
            // Interact is called directly, with the player transform set beforehand instead of
            // walking there. It must run Cat Clicked, which completes the side mission and leaves
            // the cat inactive.
            scene.Cat.Player = scene.Player.transform;
            scene.Cat.Interact();
            Engine.Run(0.2f);

            Assert.Equal(new[] { "Cat Clicked" }, scene.Ran);
            Assert.True(scene.SideMission.Complete);
            Assert.False(scene.Cat.Active);
        }

        [Fact]
        public void ALockedDoorRunsItsHintAnUnlockedOneItsSuccessBlockAndAClosedOneNothing()
        {
            var scene = EpisodeScene.Build();
            scene.Block("Locked", scene.Noted());
            scene.Block("Go Out", scene.Noted());
            scene.Block("Unlock", scene.Command<SetLockDoorCommand>("_index", 0, "_lockState", false));
            scene.Block("Close", scene.Command<SetActiveDoorCommand>("_index", 0, "_active", false));
            Engine.Frame();
            scene.Gate.Player = scene.Player.transform;

            // Runs three rounds: locked with no block run first, then after Unlock, then after
            // Close. Each round runs its block, waits, interacts and waits again. Only the first
            // two rounds may add a note, so a closed door must run nothing.
            foreach (var block in new[] { null, "Unlock", "Close" })
            {
                if (block != null) scene.Game.Flowchart.ExecuteBlock(block);
                Engine.Run(0.2f);
                scene.Gate.Interact();
                Engine.Run(0.2f);
            }

            Assert.Equal(new[] { "Locked", "Go Out" }, scene.Ran);
        }

        [Fact]
        public void TheSavedBlockObjectsAndCameraResumeTheEpisodeUntilItIsStartedAgain()
        {
            var scene = EpisodeScene.Build();
            // Start completes the lamp, points the camera at the gate without waiting, makes Later
            // the current block and saves. Lit is declared empty so that the mission's success
            // block exists.
            scene.Block("Start", scene.Command<SetCompleteMainMissionCommand>("_missionId", "Light", "_missionObjectIndex", 0),
                scene.Command<SetTargetCameraCommand>("_cameraTarget", scene.Gate.transform, "_waitUntilFinished", false),
                scene.Command<SetCurrentBlockCommand>("_block", "Later"), scene.Command<SaveCommand>());
            scene.Block("Lit");
            Engine.Run(0.5f);

            // The rebuilt scene must resume at the saved block Later instead of Start, with the
            // lamp still done and the camera at the gate's x of 6.
            scene = Restart();
            Assert.Equal(new[] { "Later" }, scene.Ran);
            Assert.False(scene.Lamp.Active);
            Assert.Equal(6f, scene.Camera.transform.position.x, 3);

            // Clearing the episode's temporary progress for this scene name makes the next build
            // start from Start again, with the lamp active.
            GameManager.ResetTemporaryProgressInEpisode(new EpisodeData { SceneNames = new[] { EpisodeScene.Name } });
            scene = Restart();
            Assert.Equal(new[] { "Start" }, scene.Ran);
            Assert.True(scene.Lamp.Active);
        }

        [Fact]
        public void AStagedObjectKeepsWhereItWasPutWhenTheSceneStartsAgain()
        {
            var scene = EpisodeScene.Build();
            var shelf = EpisodeScene.Obj(null, "Shelf", 3f, 2f).transform;
            // The box is saved object 0; it is moved to the shelf at (3, 2) and staged there. A
            // fresh build must then put it back at (3, 2).
            scene.Block("Start", scene.Command<SetTransformGameObjectCommand>("_gameObject", scene.Box, "_newTransform", shelf),
                scene.Command<StageSavedObjectCommand>("Index", 0));
            Engine.Run(0.2f);

            scene = EpisodeScene.Build();
            Engine.Run(0.2f);

            Assert.Equal(new Vector2(3f, 2f), (Vector2)scene.Box.transform.position);
        }

        private static EpisodeScene Restart()
        {
            // Builds with Start and Later both defined as note blocks and plays for half a second,
            // so Ran shows which of the two the saved state chose.
            var scene = EpisodeScene.Build();
            scene.Block("Start", scene.Noted());
            scene.Block("Later", scene.Noted());
            Engine.Run(0.5f);
            return scene;
        }

        [Fact]
        public void CameraCommandsMoveAndZoomThenContinue()
        {
            var scene = EpisodeScene.Build();
            // The camera move and the zoom each take 1 second, so after 0.9 seconds the note has
            // not run. Within 3 more seconds the camera must be at the gate's x of 6 and, after a
            // zoom multiple of 0.5, at orthographic size 2.5.
            scene.Block("Start", scene.Command<SetTargetCameraCommand>("_cameraTarget", scene.Gate.transform, "_animating", true, "_duration", 1f),
                scene.Command<ZoomCameraCommand>("_multiple", 0.5f, "_duration", 1f), scene.Noted());

            Engine.Run(0.9f);
            Assert.Empty(scene.Ran);
            Assert.True(Engine.RunUntil(() => scene.Ran.Count == 1, 3f));
            Assert.Equal(6f, scene.Camera.transform.position.x, 3);
            Assert.Equal(2.5f, scene.Camera.Camera.orthographicSize, 3);
        }

        [Fact]
        public void CharacterCommandsAnimateTurnSortAndDressTheCharacter()
        {
            var scene = EpisodeScene.Build();
            // The wave animation is given a length of 1 second, so it is still the current
            // animation at 0.5 seconds and the block finishes only after it.
            Spine.AnimationState.Durations["wave"] = 1f;
            scene.Block("Start", scene.Command<PlaySpineAnimCommand>("_characterController", scene.Jana, "_animationName", "wave"),
                scene.Command<SetCharacterLookAtCommand>("_characterSpineMoveController", scene.Jana, "_lookAtRight", true),
                scene.Command<SetCharacterSortingOrderCommand>("_characterController", scene.Jana, "_sortingLayer", "Front", "_sortingOrder", 5),
                scene.Command<SetSkinCommand>("Character", scene.Jana, "Skin", "batik"), scene.Noted());
            var skeleton = scene.Jana.CharacterSkeletonAnimation;

            Engine.Run(0.5f);
            Assert.Equal("wave", skeleton.state.GetCurrent(0).Name);
            Assert.True(Engine.RunUntil(() => scene.Ran.Count == 1, 2f));
            // One more frame runs after the note before the test checks that Jana is back on idle.
            Engine.Frame();

            Assert.Equal("idle", skeleton.state.GetCurrent(0).Name);
            Assert.True(scene.Jana.FaceDirectionIsRight);
            Assert.Equal("Front", skeleton.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(5, skeleton.GetComponent<Renderer>().sortingOrder);
            Assert.Equal("batik", scene.Jana.Skin.Name);
            // The skin must also be saved in PlayerPrefs under the key for the character named
            // Jana.
            Assert.Equal("batik", PlayerPrefs.GetString(PlayerPrefsKey.CharacterSkin("Jana")));
        }

        [Fact]
        public void DuniaMimpiSwitchesToTheDreamWorldWhichTheSceneComesBackInUntilTheEpisodeStartsAgain()
        {
            var scene = EpisodeScene.Build();
            // Start switches to the dream world and saves. A rebuilt scene must come back in the
            // dream world, and after the episode's progress is reset the normal world is active
            // again.
            scene.Block("Start", scene.Command<DuniaMimpiCommand>(), scene.Command<SaveCommand>());
            Engine.Run(0.2f);
            Assert.True(scene.DreamWorld.activeSelf);
            Assert.False(scene.NormalWorld.activeSelf);

            scene = EpisodeScene.Build();
            Engine.Run(0.2f);
            Assert.True(scene.DreamWorld.activeSelf);

            GameManager.ResetTemporaryProgressInEpisode(new EpisodeData { SceneNames = new[] { EpisodeScene.Name } });
            scene = EpisodeScene.Build();
            Engine.Run(0.2f);
            Assert.True(scene.NormalWorld.activeSelf);
        }

        [Fact]
        public void AnOnlineMiniGameThatCannotBeDownloadedClosesTheLoadingScreenAndTheEpisodeGoesOn()
        {
            var scene = EpisodeScene.Build();
            // The content list is replaced by one online mini-game, and the server is set offline
            // so the mini-game cannot be downloaded.
            Host.Set(ContentDataManager.Instance, "_miniGames", new System.Collections.Generic.List<MiniGameData> { new MiniGameData { Id = "crane", MainIdentifier = "Crane", SceneName = "Crane", Online = true } });
            GameServer.Online = false;
            scene.Block("Start", scene.Command<PlayMiniGameCommand>("_title", "crane"), scene.Noted());
            Engine.Run(0.5f);

            // Start must still reach its note, the loading panel must end closed, and the reminder
            // must be able to open.
            Assert.Equal(new[] { "Start" }, scene.Ran);
            Assert.False(Host.Get<GameObject>(UIGeneral.Instance.Loading, "_loadingPanel").activeSelf);
            Assert.True(UIGeneral.Instance.Reminder.CanOpenReminder);
        }

        [Fact]
        public void AudioAndFadeCommandsPlayTheMusicFadeItAndTheScreenThenContinue()
        {
            var scene = EpisodeScene.Build();
            // The BGM is chosen by its title, Pagi. Its volume then goes to 0.2 over 1 second
            // while the block waits, and afterwards the screen fades to alpha 1 over 0.5 seconds.
            // So at 0.5 seconds the music is playing but the note has not run.
            scene.Block("Start", scene.Command<PlayBGMCommand>("Title", "Pagi"),
                scene.Command<SetBGMVolumeCommand>("EndValue", 0.2f, "Duration", 1f, "WaitUntilFinished", true),
                scene.Command<FadeScreenCommand>("_targetAlpha", 1f, "_duration", 0.5f), scene.Noted());
            // The BGM source is read from the audio manager's private field.
            var music = Host.Get<AudioSource>(AudioManager.Instance, "_bgmSource");

            Engine.Run(0.5f);
            Assert.Equal("pagi", music.clip.name);
            Assert.True(music.isPlaying);
            Assert.Empty(scene.Ran);
            Assert.True(Engine.RunUntil(() => scene.Ran.Count == 1, 3f));
            Assert.Equal(0.2f, music.volume, 3);
            Assert.Equal(1f, Host.Get<UnityEngine.UI.Image>(scene.TopFade, "_fadeImage").color.a, 3);
        }
    

        [Fact]
        public void GotasFreezeHoldsHerLiftsTheCameraAndSwitchesTheWorldForTheEffectsLength()
        {
            var scene = EpisodeScene.Build();
            var effect = Engine.Prefab("Dream Effect");
            // The effect's animator holds one clip with a length of 1 second, which the test uses
            // as the effect's length. So 1.1 seconds of play is just past it.
            Host.Add<Animator>(effect).runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { length = 1f } } };
            var skeleton = scene.Player.CharacterSkeletonAnimation;
            // A bone named hand at (0.5, 1) is added so the freeze event's string has a bone to
            // name.
            skeleton.Skeleton.Bones.Add(new Spine.Bone("hand", 0.5f, 1f));
            // Two skills are given: jump with no effect, and dream with the effect prefab.
            Host.Add<GotaSkill>(scene.Player.gameObject, "_skeleton", skeleton,
                "_skills", new[] { new Skill { AnimationName = "jump" }, new Skill { AnimationName = "dream", Prefab = effect } });
            Engine.Frame();
            float cameraY = scene.Camera.transform.position.y;

            skeleton.state.SetAnimation(0, "dream", false);
            // Firing freeze with the bone name hand while dream plays must stop the skeleton (time
            // scale 0), turn on the dream world and lift the camera 10 units. After the effect,
            // the time scale and the camera height must both return.
            skeleton.state.Fire(new Spine.Event("freeze") { stringValue = "hand" });
            Engine.Frame();

            Assert.Equal(0f, skeleton.timeScale);
            Assert.True(scene.DreamWorld.activeSelf);
            Assert.Equal(cameraY + 10f, scene.Camera.transform.position.y, 3);
            Engine.Run(1.1f);
            Assert.Equal(1f, skeleton.timeScale);
            Assert.Equal(cameraY, scene.Camera.transform.position.y, 3);
        }

        [Fact]
        public void AFreezeOnTwoBonesStillLetsGotaGoOnWhereSheWasAfterTheEffect()
        {
            var scene = EpisodeScene.Build();
            var effect = Engine.Prefab("Jump Effect");
            Host.Add<Animator>(effect).runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { length = 1f } } };
            var skeleton = scene.Player.CharacterSkeletonAnimation;
            skeleton.Skeleton.Bones.Add(new Spine.Bone("hand", 0.5f, 1f));
            skeleton.Skeleton.Bones.Add(new Spine.Bone("foot", 0.5f, 0f));
            Host.Add<GotaSkill>(scene.Player.gameObject, "_skeleton", skeleton, "_skills", new[] { new Skill { AnimationName = "jump", Prefab = effect } });
            Engine.Frame();
            var position = scene.Player.transform.position;

            skeleton.state.SetAnimation(0, "jump", false);
            // The event names two bones separated by a semicolon. After the 1-second effect the
            // skeleton must run again and the player must not have moved.
            skeleton.state.Fire(new Spine.Event("freeze") { stringValue = "hand;foot" });
            Engine.Run(1.1f);

            Assert.Equal(1f, skeleton.timeScale);
            Assert.Equal(position, scene.Player.transform.position);
        }

        [Fact]
        public void AmbientBehavioursSwayTheGrassAndRaiseDustWhereAFootSteps()
        {
            var scene = EpisodeScene.Build();
            var dust = Engine.Prefab("Dust");
            Host.Add<ParticleSystem>(dust).duration = 0.5f;
            var manager = Engine.Prefab("Walk Dust Manager");
            // All four curves are default linear functions, and the manager is registered under
            // the resources path P&C/Walk Dust Manager.
            Host.Add<WalkDustManager>(manager, "_dustPrefab", dust, "_emissionFunction", new LinearFunction(), "_startSpeedFuntion", new LinearFunction(),
                "_startLifeTimeFunction", new LinearFunction(), "_sizeOverLifeTimeFunction", new LinearFunction());
            Resources.Add("P&C/Walk Dust Manager", manager);
            var grassGo = EpisodeScene.Obj(null, "Grass");
            var grass = Host.Add<Spine.Unity.SkeletonAnimation>(grassGo);
            // The grass's playing and idle ranges are fixed at 1 and 2 seconds, so the timing is
            // exact. After the first frame it idles at time scale 0, and after 2.1 seconds it
            // plays at 1.
            Host.Add<GrassBehaviour>(grassGo, "_skeleton", grass, "_playingTime", new RangeValueFloat(1f, 1f), "_idleTime", new RangeValueFloat(2f, 2f));
            var skeleton = scene.Player.CharacterSkeletonAnimation;
            skeleton.Skeleton.Bones.Add(new Spine.Bone("foot", 0.5f, 0f));
            Engine.Frame();

            Assert.Equal(0f, grass.timeScale);
            Engine.Run(2.1f);
            Assert.Equal(1f, grass.timeScale);

            // A dust_walk event naming the foot bone at (0.5, 0) must start a dust particle at
            // that bone's world x. The dust's duration is 0.5 seconds, so the particle must be
            // inactive after 0.6 seconds.
            skeleton.state.Fire(new Spine.Event("dust_walk") { stringValue = "foot" });
            var spawned = System.Array.Find(Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("Dust"));
            Assert.True(spawned.isPlaying);
            Assert.Equal(skeleton.transform.TransformPoint(new Vector3(0.5f, 0f, 0f)).x, spawned.transform.position.x, 3);
            Engine.Run(0.6f);
            Assert.False(spawned.gameObject.activeSelf);
        }
    }

    /// <summary>The first episode as a guest plays it: chosen on the menu, its scene built each time it loads.</summary>
    public class EpisodeFromMenuTests : MainMenuTest
    {
        /// <summary>
        /// Holds the latest episode scene built on load. Tests set it to null to wait for the next
        /// build.
        /// </summary>
        private EpisodeScene _episode;

        private void PlayEpisode(System.Action<EpisodeScene> blocks)
        {
            // The load handler is registered before the menu opens. So the episode scene is built
            // when it loads, and the test's blocks are added to it before play begins.
            EpisodeScene.BuildOnLoad("Perkenalan 1", built => { blocks(built); _episode = built; });
            OpenMenu();
            Host.Tap(_menu.PlayButton);
            Host.Tap(Find("Item-0"));
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UISelectSeason>() != null, 10f));
            Host.Tap(Host.Get<ScrollRect>(Object.FindObjectOfType<UISelectSeason>(), "_itemListScrollRect").content.GetComponentInChildren<Button>());
            _menu.TransitionEvents.RaiseEvent("EnableAction");
            Host.Tap(Find("Perkenalan_Malik dan Gota"));
            // Waits up to 10 seconds for the episode scene to be built.
            Assert.True(Engine.RunUntil(() => _episode != null, 10f));
        }

        [Fact]
        public void ThePlayReminderShowsInTheEpisodeAndPausesIt()
        {
            PlayEpisode(scene => { });
            // The episode has no blocks and plays for up to 1800 seconds of game time until the
            // reminder shows. The reminder must pause the game with a time scale of 0.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UISelamat>() != null, 1800f, 1f));
            Assert.Equal(0f, Time.timeScale);
        }

        /// <summary>The episode's first block plays its mini-game, whose scene is built when it loads; the episode goes on at "After Game".</summary>
        private SimonSaysScene PlayEpisodesMiniGame()
        {
            SimonSaysScene game = null;
            // The Simon Says scene is built each time a scene with its name loads.
            SceneManager.sceneLoaded += (s, mode) => { if (s.name == SimonSaysScene.Name) game = SimonSaysScene.Build(); };
            PlayEpisode(scene =>
            {
                // The mini-game list is taken from the episode's own data so that simon-says can
                // be found. Start plays it, and when it is done the episode goes on at the empty
                // After Game block.
                Host.Set(ContentDataManager.Instance, "_miniGames", GameData.Instance.TempProgress.EpisodeData.MiniGames);
                scene.Block("Start", scene.Command<PlayMiniGameCommand>("_title", "simon-says", "_onDoneBlock", "After Game"));
                scene.Block("After Game");
            });
            Assert.True(Engine.RunUntil(() => game != null, 10f));
            // _episode is cleared once the mini-game has loaded, so later waits detect the episode
            // being built again on return.
            _episode = null;
            Engine.Frame();
            return game;
        }

        [Fact]
        public void BackFromItsMiniGameTheEpisodesPauseLeadsToTheMenu()
        {
            var game = PlayEpisodesMiniGame();
            // Exiting from the mini-game's pause must return to the episode. Exiting from the
            // episode's pause must then lead to the main menu scene.
            Host.Tap(game.PauseButton);
            Host.Tap(Host.Get<Button>(UIGeneral.Instance.Exit, "_confirmExitBtn"));
            Assert.True(Engine.RunUntil(() => _episode != null, 10f));
            Engine.Frame();

            Host.Tap(Host.Get<Button>(UIPACManager.Instance, "_pauseButton"));
            Host.Tap(Host.Get<Button>(UIGeneral.Instance.Exit, "_confirmExitBtn"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == MainMenuScene.Name, 10f));
        }

        [Fact]
        public void StarsWonInTheEpisodesMiniGameShowItsTrophyBackInTheEpisode()
        {
            var game = PlayEpisodesMiniGame();
            // The tutorial is closed, the countdown finished and the sequence repeated. Three
            // wrong presses then end the game with a result.
            Host.Tap(Host.Get<Button>(game.Tutorial, "_confirmBtn"));
            MiniGameScene.FinishCountDown();
            game.RepeatSequence();
            for (int i = 0; i < 3; i++) game.PressWrong();
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 3f));
            Host.Tap(Host.Get<Button>(MiniGameScene.Result, "_nextButton"));

            // Next must lead back to the episode, which opens its trophies showing the mini-game's
            // title.
            Assert.True(Engine.RunUntil(() => _episode != null && _episode.Trophies.IsOpen, 10f));
            Assert.Equal("Simon Says", _episode.Trophies.transform.Find("Mini Game/Title").GetComponent<Text>().text);
        }

        [Fact]
        public void TheEpisodesQuizAsksThePublishedEvaluationOfItsArc()
        {
            // The published arcs are the menu content with evaluation Q1, which has two answers,
            // inserted after the arc whose code is 01.
            GameServer.PublishedArcs = MainMenuScene.Content.Replace(@"""Kode"": ""01"",", @"""Kode"": ""01"", ""Evaluations"": [ { ""Id"": ""Q1"",
                ""Question"": ""Siapa nabi terakhir?"", ""Answers"": [ ""Nabi Isa"", ""Nabi Muhammad"" ], ""Answer"": 1 } ],");
            // The quiz only names Q1 and has two empty answers. The panel must take its question
            // and answer texts from the published evaluation.
            var quiz = new QuizCommand.Quiz { Id = "Q1", AnswerList = new[] { new QuizCommand.QuizAnswer(), new QuizCommand.QuizAnswer() } };
            PlayEpisode(scene => scene.Block("Start", scene.Command<QuizCommand>("quiz", quiz)));
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UIQuiz>() != null, 1f));

            var panel = Object.FindObjectOfType<UIQuiz>().transform;
            Assert.Equal("Siapa nabi terakhir?", panel.Find("Question").GetComponent<Text>().text);
            Assert.Equal(new[] { "Nabi Isa", "Nabi Muhammad" }, new[] { 0, 1 }.Select(i => panel.Find("Answer " + i + "/Text").GetComponent<Text>().text));
        }
    }
}
