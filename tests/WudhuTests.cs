/*
 * Tests a game where the steps of a sequence must be tapped in order after an opening intention
 * step. Build wires three steps, the intention step, a three-slot answer sequence, the right and
 * wrong result views, the continue button and the description text into the game manager, then
 * plays it. Press waits until a button is active and no animation is playing before tapping.
 * Continue waits for the continue text before tapping. The fact taps one step out of order, then
 * all of them in order, checking the description, the panels, the filled answer slot and the final
 * result.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.Wudhu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using WudhuGame = GARRETRA.MiniGame.Wudhu.GameManager;

namespace Tests
{
    public class WudhuTests : GameTest
    {
        private WudhuGame _game;
        private WudhuMovement[] _steps;
        private Button _continue;
        private MiniGameScene _ui;

        /// <summary>
        /// xUnit constructs the class for every fact, so the engine is reset before each test.
        /// </summary>
        public WudhuTests()
        {
            Engine.Reset("Wudhu");
        }

        /// <summary>
        /// A step named by id. Its description text is "Membasuh " + id, which the fact compares
        /// with the shown description.
        /// </summary>
        private static WudhuMovement Step(Component canvas, string id)
        {
            var button = Host.Button(canvas, id);
            return new WudhuMovement { Id = id, ButtonAction = button, AnimationPanel = Host.Child(canvas, id + " Panel"),
                SuccessSymbol = MiniGameScene.Picture(id), Description = "Membasuh " + id, Audio = MiniGameScene.Sound(id, 1f) };
        }

        /// <summary>
        /// The result view's panel is created with false passed to Host.Child. The fact checks the
        /// panel's activeSelf to tell which view was shown.
        /// </summary>
        private static ChoiceResultView ResultView(Component canvas, string name)
        {
            var go = Host.Child(canvas, name);
            var panel = Host.Child(go.transform, "Panel", false);
            return Host.Add<ChoiceResultView>(go, "_panel", panel, "_imageHolder", Host.Add<Image>(panel));
        }

        private void Build()
        {
            _ui = MiniGameScene.Build("wudhu");
            var canvas = _ui.Canvas;
            // The array order wajah, tangan, kaki is the order the fact taps as right.
            _steps = new[] { Step(canvas, "wajah"), Step(canvas, "tangan"), Step(canvas, "kaki") };
            var holder = Host.Child(canvas, "Description");
            var fade = Host.Child(canvas, "Fade");
            var progress = Host.Child(canvas, "Progress");
            Host.Add<Slider>(progress);
            _continue = Host.Button(canvas, "Continue");

            var game = Host.Root("Game Manager");
            Host.Add<WudhuScoringSytem>(game, "_maxScore", 1200, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 0.75f));
            _game = Host.Add<WudhuGame>(game, ArcadeScene.With(_ui.BaseFields,
                "_wudhuMovements", _steps, "_wudhuSequences", MiniGameScene.Structs(typeof(WudhuGame), "AnswerHolder", 3,
                    i => new object[] { "Answer", Host.Add<Image>(Host.Child(canvas, "Answer " + i)), "Check", Host.Add<Image>(Host.Child(canvas, "Check " + i)) }), "_mainPanel", Host.Child(canvas, "Main"),
                "_niatMovement", Step(canvas, "niat"), "_continueButton", _continue, "_continueTextObject", Host.Child(canvas, "Continue Text"),
                "_rightResultView", ResultView(canvas, "Right"), "_wrongResultView", ResultView(canvas, "Wrong"),
                "_starTracker", _ui.StarTracker(), "_progressBar", Host.Add<ProgressBar>(progress),
                "_fadeScreenCanvas", Host.Add<FadeScreenCanvas>(fade, "_fadeImage", Host.Add<Image>(fade)), "_score", ArcadeScene.ScoreView<DefaultScoreView>(canvas, "Score"),
                "_descriptionHolder", holder, "_description", Host.Text(holder.transform, "Text"), "_holderImage", Host.Add<Image>(Host.Child(holder.transform, "Image"))));
            _ui.Play(game);
        }

        /// <summary>Waits for the button to be shown and tappable, then taps it.</summary>
        private void Press(Button button)
        {
            // Waits up to 10 s for the button to be active and enabled while the manager's
            // _isAnimationPlaying flag is false.
            Assert.True(Engine.RunUntil(() => button.isActiveAndEnabled && !Host.Get<bool>(_game, "_isAnimationPlaying"), 10f));
            Host.Tap(button);
        }

        /// <summary>Continue answers once its text shows.</summary>
        private void Continue()
        {
            // Taps continue only once its text object is active, waiting up to 10 s.
            Assert.True(Engine.RunUntil(() => Host.Get<GameObject>(_game, "_continueTextObject").activeSelf, 10f));
            Host.Tap(_continue);
        }

        private string Description { get { return Host.Get<Text>(_game, "_description").text; } }

        [Fact]
        public void AfterTheIntentionTheStepsAreTappedInOrderEachExplainedAndTheLastShowsTheResult()
        {
            Build();
            // Before the first continue, the intention step's description is shown and no step
            // button is active.
            Assert.Equal("Membasuh niat", Description);
            Assert.All(_steps, s => Assert.False(s.ButtonAction.gameObject.activeSelf));

            Continue();
            // Tapping tangan first is out of order and shows the wrong view. Tapping wajah next
            // shows the right view.
            Press(_steps[1].ButtonAction);
            Assert.True(Host.Get<GameObject>(Host.Get<ChoiceResultView>(_game, "_wrongResultView"), "_panel").activeSelf);
            Press(_steps[0].ButtonAction);
            Assert.True(Host.Get<GameObject>(Host.Get<ChoiceResultView>(_game, "_rightResultView"), "_panel").activeSelf);
            Assert.True(Engine.RunUntil(() => Host.Get<GameObject>(_game, "_continueTextObject").activeSelf, 10f));
            Assert.Equal("Membasuh wajah", Description);
            Assert.True(_steps[0].AnimationPanel.activeSelf);
            Assert.False(_steps[0].ButtonAction.gameObject.activeSelf);
            // The first sequence slot's Answer image now shows the wajah picture.
            var slot = ((System.Array)Host.Get<object>(_game, "_wudhuSequences")).GetValue(0);
            Assert.Equal("wajah", ((Image)slot.GetType().GetField("Answer").GetValue(slot)).sprite.name);
            Assert.Null(MiniGameScene.Result);

            // The remaining steps are tapped in order, each after a continue, and a final continue
            // leads to the result, expected as 3 and "1167".
            foreach (var step in _steps.Skip(1))
            {
                Continue();
                Press(step.ButtonAction);
            }
            Continue();
            MiniGameScene.AssertResult(3, "1167", 10f);
        }
    }
}
