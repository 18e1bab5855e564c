/*
 * Tests for the story intro scene. The constructor starts the game from a start screen, checks
 * that the Story scene became active, then builds the scene's objects: a root, a tagged camera, a
 * skip button and a fade screen. Each test adds its stories under the root and then calls Play.
 * Play attaches a StoryManager wired to the fader, the skip button and the story list, activates
 * the root and runs one frame. The first test plays a spine story, skips it, and follows the
 * transition's fade into the scene named in GameData. The second test checks that a game story
 * loads the scene it names.
 */
using System.Collections.Generic;
using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GARRETRA;
using GARRETRA.Story;
using GARRETRA.Utility;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The story intro scene, loaded from the start screen, as the scene would hold it.</summary>
    public class StoryTests : GameTest
    {
        /// <summary>
        /// The root is only activated in Play, after the StoryManager exists, so anything added
        /// under it first is in place when the manager starts.
        /// </summary>
        private GameObject _root;
        private Button _skip;
        private FadeScreen _fader;

        /// <summary>The start screen loads the Story scene; the host part then makes its objects.</summary>
        public StoryTests()
        {
            // Resources are registered before the start screen runs, since starting the game loads
            // the Story scene.
            BootScene.AddResources();
            new GameObject("Start Screen").AddComponent<StartScreen>().StartGame();
            // One frame lets the scene load take effect before the active scene's name is checked.
            Engine.Frame();
            Assert.Equal("Story", SceneManager.GetActiveScene().name);

            _root = Host.Root("Story Manager");
            // The MainCamera tag lets a lookup of the main camera find this object.
            Host.Child(_root.transform, "Main Camera").tag = "MainCamera";
            Host.Add<Camera>(_root.transform.Find("Main Camera").gameObject);
            _skip = Host.Button(_root.transform, "Skip");
            var fade = Host.Child(_root.transform, "Fade");
            // The canvas group starts at alpha 0 with a 0.5 s fade. The checks after the skip
            // depend on these values: after 0.6 s the alpha is above 0.9.
            _fader = Host.Add<FadeScreen>(fade, "_canvasGroup", Host.Add<CanvasGroup>(fade, "m_Alpha", 0f), "_duration", 0.5f);
        }

        private void Play(params Story[] stories)
        {
            // ToList turns the params array into the list the story list field takes. The order of
            // the stories is the order they play in.
            Host.Add<StoryManager>(_root, "_screenFader", _fader, "_skipButton", _skip, "_storyList", stories.ToList());
            _root.SetActive(true);
            Engine.Frame();
        }


        [Fact]
        public void SpineStoryRunsItsEventsSkipFadesIntoTheTransitionThenTheNextSceneLoads()
        {
            // Set first, so that when the transition ends, the loading goes to MainMenu, which the
            // last assertion waits for.
            Singleton<GameData>.Instance.NextSceneLoaded = "MainMenu";
            var intro = Host.Child(_root.transform, "Intro");
            var skeleton = Host.Add<SkeletonGraphic>(Host.Child(intro.transform, "Jana"));
            var door = Host.Add<Animator>(Host.Child(intro.transform, "Door"));
            var balloon = Host.Child(intro.transform, "Balloon");
            // Kept in a variable so the assertion can match a playing AudioSource by this clip.
            var knock = MiniGameScene.Sound("knock", 1f);
            var events = new List<BaseStoryEvent>
            {
                Host.Add<SpineEvent>(intro, "_spineSkeleton", skeleton, "_animationName", "wave", "_isLoop", true),
                Host.Add<AnimationStoryEvent>(intro, "_animator", door, "_triggerKey", "Open"),
                Host.Add<DialogStoryEvent>(intro, "_balloonChat", balloon, "_audioChat", MiniGameScene.Sound("salam", 2f)),
                Host.Add<SFXEvent>(intro, "_sfx", knock),
            };
            var spineStory = Host.Add<SpineStory>(intro, "_eventList", events, "_isFadeIn", true);
            var transition = Host.Add<TransitionStory>(Host.Child(_root.transform, "Transition"), "_fadeScreen", _fader);
            // The spine story plays first. The transition waits inactive, as the next assertions
            // check.
            Play(spineStory, transition);

            Assert.True(intro.activeSelf);
            Assert.False(transition.gameObject.activeSelf);
            Assert.True(_skip.gameObject.activeSelf);

            // The intro's animation fires its events by index.
            for (int i = 0; i < events.Count; i++)
                Host.AnimationEvent(spineStory, "PlaySpineAnimation", i);
            // One frame after the events fire, the spine animation, the animator trigger, the
            // balloon and the knock sound are all live.
            Engine.Frame();
            Assert.Equal("wave", skeleton.AnimationState.GetCurrent(0).Name);
            Assert.Equal("Open", door.CurrentState);
            Assert.True(balloon.activeSelf);
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip == knock.Clip);
            // The dialog's sound is 2 s long, so after 2.1 s the balloon is expected to be hidden
            // again.
            Engine.Run(2.1f);
            Assert.False(balloon.activeSelf);

            // Skip covers the screen, then the transition fades in and out and the stories are done.
            Host.Tap(_skip);
            // A second tap before any frame runs; after it the skip button must be hidden.
            Host.Tap(_skip);
            Assert.False(_skip.gameObject.activeSelf);
            // 0.6 s is past the 0.5 s fade. The screen is covered, the intro is switched off and
            // the transition is on.
            Engine.Run(0.6f);
            Assert.False(intro.activeSelf);
            Assert.True(transition.gameObject.activeSelf);
            Assert.True(_fader.GetComponent<CanvasGroup>().alpha > 0.9f);
            // The transition fades back to an alpha of exactly 0, and the loading screen has
            // begun.
            Engine.Run(1.1f);
            Assert.Equal(0f, _fader.GetComponent<CanvasGroup>().alpha);
            Assert.True(Singleton<UIGeneral>.Instance.Loading.IsLoading);
            // RunUntil gives up after 5 s and returns false, which fails the assert.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5f));
        }

        [Fact]
        public void GameStoryLoadsTheSceneItNames()
        {
            var sceneName = new SceneDictionary();
            // The scene dictionary's private name field is set directly to the scene that should
            // load.
            Host.Set(sceneName, "_sceneName", "Room Bersuci");
            Play(Host.Add<GameStory>(Host.Child(_root.transform, "Go To Room"), "_sceneName", sceneName));
            // An extra frame after Play's own frame lets the requested scene become active.
            Engine.Frame();
            Assert.Equal("Room Bersuci", SceneManager.GetActiveScene().name);
        }
    }
}
