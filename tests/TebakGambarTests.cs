/*
 * Drives a picture-naming mini-game through a scene built in code. Build assembles a level of
 * three questions, three answer holders and the game manager's fields, then starts play. Name
 * waits until every holder's button is enabled again, then taps a holder whose text matches, or
 * does not match, the name of the silhouette sprite on screen. Because Item builds each silhouette
 * from the same name it stores as the answer, comparing text to sprite name is enough to find the
 * right holder. One fact names every picture, with one wrong try first. The other lets the
 * countdown run out after one right answer.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.TebakGambar;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using TebakGambarGame = GARRETRA.MiniGame.TebakGambar.GameManager;

namespace Tests
{
    public class TebakGambarTests : GameTest
    {
        private AnswerHolder[] _holders;
        private Image _silhouette;

        /// <summary>
        /// Fills a question's private fields by name. The silhouette and the object image are both
        /// pictures made from the question's name, and Name relies on the silhouette's sprite name
        /// matching this objectName text.
        /// </summary>
        private static Question Item(string name)
        {
            var question = new Question();
            Host.Set(question, "objectName", name);
            Host.Set(question, "silhouette", MiniGameScene.Picture(name));
            Host.Set(question, "objectImage", MiniGameScene.Picture(name + " image"));
            return question;
        }

        /// <summary>Three answer holders and a level of three pictures, all asked.</summary>
        private void Build(float duration)
        {
            var scene = MiniGameScene.Build("tebak-gambar");
            var level = new LevelConfiguration();
            // The count equals the three questions given, so the level ends only after the third
            // picture is named right.
            Host.Set(level, "_questionCount", 3);
            Host.Set(level, "_duration", duration);
            Host.Set(level, "_questions", new[] { Item("Kucing"), Item("Sapi"), Item("Unta") });
            // Kept in a field because Name reads its current sprite to decide which holder is the
            // right one.
            _silhouette = MiniGameScene.Animated<Image>(scene.Canvas, "Silhouette");
            var answers = Host.Child(scene.Canvas, "Answers", false);
            _holders = new[] { "A", "B", "C" }.Select(n =>
            {
                var holder = Host.Child(answers.transform, n);
                Host.Add<Animator>(holder);
                // Each holder's frame is its own object, and its "Name" text is what Name compares
                // against the silhouette's sprite name.
                return Host.Add<AnswerHolder>(holder, "_answerFrame", holder, "_answerImage", MiniGameScene.Animated<Image>(holder.transform, "Image"),
                    "_answerStatus", MiniGameScene.Animated<Image>(holder.transform, "Status"), "_answerButton", Host.Button(holder.transform, "Button"),
                    "_answerText", Host.Text(holder.transform, "Name"));
            }).ToArray();
            var bubble = Host.Child(scene.Canvas, "Bubble");

            var go = Host.Root("Game Manager");
            // A counting-down timer. The duration passed to Build sets when time is up, as in the
            // 5-second fact.
            Host.Add<Timer>(go, "_isCountDown", true);
            Host.Add<TebakGambarScoringSystem>(go, "_scoreToStartConverter", new ScoreToStarConverter());
            // The scene's shared base fields are followed by this game's name/value pairs and
            // handed to Host.Add as one flat array.
            Host.Add<TebakGambarGame>(go, scene.BaseFields.Concat(new object[] {
                "_starTracker", scene.StarTracker(), "_answerHolders", _holders, "_correctStatus", MiniGameScene.Picture("correct"),
                "_wrongStatus", MiniGameScene.Picture("wrong"), "_currentQuestionStatus", Host.Text(scene.Canvas, "Progress"),
                "_questionHolder", Host.Add<QuestionHolder>(bubble, "_questionFrame", bubble, "_questionText", Host.Text(bubble.transform, "Text")),
                "_silhouetteImage", _silhouette, "_clearImage", MiniGameScene.Animated<Image>(scene.Canvas, "Clear"),
                "_spriteHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Character")), "_background", Host.Add<Image>(Host.Child(scene.Canvas, "Background")),
                "_rightSFX", MiniGameScene.Sound("right"), "_wrongSFX", MiniGameScene.Sound("wrong"), "_timeUpSFX", MiniGameScene.Sound("time up"),
                "_revealFX", MiniGameScene.Effect("Reveal FX"), "_rightFX", MiniGameScene.Effect("Right FX"), "_wrongFX", MiniGameScene.Effect("Wrong FX"),
                "_UITimerHolder", MiniGameScene.Animated<Image>(scene.Canvas, "Timer Holder"), "_UITimer", Host.Text(scene.Canvas, "Timer"),
                "_defaultConfiguration", level }).ToArray());
            scene.Play(answers, go);
        }

        /// <summary>Waits for the answers to take taps again, then taps the one named (or not named) as the silhouette.</summary>
        private void Name(bool right)
        {
            // After a tap the holders stop taking taps for a while, so this waits up to 5 s for
            // every button to be enabled before tapping again.
            Assert.True(Engine.RunUntil(() => _holders.All(h => h.AnswerButton.enabled), 5f));
            // With right true this picks the first holder whose text equals the silhouette's name.
            // With right false it picks the first holder whose text differs.
            Host.Tap(_holders.First(h => (Host.Get<Text>(h, "_answerText").text == _silhouette.sprite.name) == right).AnswerButton);
        }

        [Fact]
        public void EachSilhouetteNamedScoresLessForEachWrongTryAndTheLastShowsTheResult()
        {
            Build(60f);
            // One wrong tap on the first picture, then each of the three pictures named right. The
            // result is checked with the expected values 2 and "8888", with 5 passed as the wait.
            Name(false);
            Name(true);
            Name(true);
            Name(true);

            MiniGameScene.AssertResult(2, "8888", 5f);
        }

        [Fact]
        public void TheResultShowsWhenTimeIsUp()
        {
            // A 5-second level: only one picture is named before time runs out. The result check
            // is given 10 as its wait, longer than the level itself.
            Build(5f);
            Name(true);

            MiniGameScene.AssertResult(0, "3333", 10f);
        }
    }
}
