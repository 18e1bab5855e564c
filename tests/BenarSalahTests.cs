/*
 * Drives the benar-salah picture quiz end to end. Ask builds questions whose first picture is the
 * right one. Build wires a level, two answer holders, a countdown timer, star scoring and the game
 * manager into a scene and starts it. Pick then taps by picture. Build must run first, since it
 * fills the fields that Pick and the assertions read.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.BenarSalah;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BenarSalahGame = GARRETRA.MiniGame.BenarSalah.GameManager;

namespace Tests
{
    public class BenarSalahTests : GameTest
    {
        private AnswerHolder[] _holders;
        private Text _questionText;

        /// <summary>A question as the level asset holds it; the first picture is the right one.</summary>
        private static Question Ask(string text, params string[] pictures)
        {
            var question = new Question();
            Host.Set(question, "questionText", text);
            // Only index 0 gets isAnswer, so the argument order decides the right picture. Pick
            // matches holders on the sprite's name, so it relies on Picture naming the sprite
            // after p.
            Host.Set(question, "answers", pictures.Select((p, i) =>
            {
                var answer = new Answer();
                Host.Set(answer, "isAnswer", i == 0);
                Host.Set(answer, "answerSprite", MiniGameScene.Picture(p));
                return answer;
            }).ToArray());
            return question;
        }

        /// <summary>The scene with two picture holders, played; each right pick is worth 10.</summary>
        private void Build(float duration, params Question[] questions)
        {
            var scene = MiniGameScene.Build("benar-salah");
            var level = new LevelConfiguration();
            Host.Set(level, "defaultQuestionText", "Pilih gambar yang benar");
            Host.Set(level, "questions", questions);
            _questionText = MiniGameScene.Animated<Text>(scene.Canvas, "Question");
            // Pick finds each holder by its image's sprite, not by its side, so the tests do not
            // depend on where each picture lands.
            _holders = new[] { "Left", "Right" }.Select(n => Host.Add<AnswerHolder>(Host.Child(scene.Canvas, n),
                "_answerImage", MiniGameScene.Animated<Image>(scene.Canvas, n + " Image"), "_answerButton", Host.Button(scene.Canvas, n + " Button"))).ToArray();

            var go = Host.Root("Game Manager");
            Host.Add<Timer>(go, "_isCountDown", true);
            Host.Add<NormalScoringSystem>(go, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 1f));
            Host.Add<BenarSalahGame>(go, scene.BaseFields.Concat(new object[] {
                "_starTracker", scene.StarTracker(), "_defaultConfiguration", level, "_duration", duration, "_questionCount", 10,
                "_scoreOnCorrect", 10, "_backgroundHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Background")),
                "_questionHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Question Holder")), "_questionText", _questionText,
                "_answerHolder", _holders, "_tutorialHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Tutorial Picture")),
                "_UITimerHolder", MiniGameScene.Animated<Image>(scene.Canvas, "Timer Holder"), "_UITimer", Host.Text(scene.Canvas, "Timer"),
                "_rightFX", MiniGameScene.Effect("Right FX"), "_wrongFX", MiniGameScene.Effect("Wrong FX"),
                "_rightSFX", MiniGameScene.Sound("right"), "_wrongSFX", MiniGameScene.Sound("wrong"), "_timeUpSFX", MiniGameScene.Sound("time up") }).ToArray());
            scene.Play(go);
        }

        /// <summary>Waits for the answers to take taps again, then taps the holder showing the picture.</summary>
        private void Pick(string picture)
        {
            // Waiting up to five seconds for every button to be enabled keeps a tap from landing
            // between questions. Single fails unless exactly one holder shows the picture.
            Assert.True(Engine.RunUntil(() => _holders.All(h => h.AnswerButton.enabled), 5f));
            Host.Tap(_holders.Single(h => Host.Get<Image>(h, "_answerImage").sprite.name == picture).AnswerButton);
        }

        [Fact]
        public void EachRightPickScoresAndTheLastQuestionShowsTheResult()
        {
            Build(60f, Ask("Mana yang suci?", "air", "lumpur"), Ask("", "bersih", "kotor"), Ask(null, "wudhu", "tidur"));
            Assert.Equal("Mana yang suci?", _questionText.text);

            // Two right picks at 10 each, then a wrong one on the last question, give the 20 the
            // result expects.
            Pick("air");
            Pick("bersih");
            // The third question's text is null, so the level's default text is shown instead.
            Assert.Equal("Pilih gambar yang benar", _questionText.text);
            Pick("tidur");

            MiniGameScene.AssertResult(2, "20", 5f);
        }

        [Fact]
        public void TheResultShowsWhenTimeIsUp()
        {
            Build(5f, Ask("Mana yang suci?", "air", "lumpur"), Ask("", "bersih", "kotor"));
            // After one pick the five-second timer ends the round, so the result shows the single
            // 10 within the ten seconds allowed.
            Pick("air");

            MiniGameScene.AssertResult(1, "10", 10f);
        }
    }
}
