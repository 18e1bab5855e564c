/*
 * Tests for the verse-continuation quiz. Build makes a level with a time limit and three verses
 * cut into fragments, along with three answer holders and a question holder. Continue waits until
 * every answer button is enabled, then taps a holder whose Latin text is, or is not, the
 * continuation of the question on show, using the Continuations lookup. A right pick plays the
 * verse's recitation and shows the verse in full. A test ends when the questions run out or when
 * time is up.
 */
using System.Collections.Generic;
using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.TebakAyat;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using TebakAyatGame = GARRETRA.MiniGame.TebakAyat.GameManager;

namespace Tests
{
    public class TebakAyatTests : GameTest
    {
        /// <summary>Each verse's opening and its continuation, as the player knows them.</summary>
        private static readonly Dictionary<string, string> Continuations = new Dictionary<string, string>
        {
            { "Qul huwallahu", "ahad" }, { "Allahus", "samad" }, { "Lam yalid", "wa lam yulad" }, { "Qul a'udzu", "bi rabbil falaq" },
        };

        private AnswerHolder[] _holders;
        private Text _question;
        /// <summary>
        /// One 3 s clip is shared by every verse, so Reciting cannot tell the verses apart.
        /// </summary>
        private AudioDetail _recitation = MiniGameScene.Sound("al-ikhlas", 3f);

        /// <summary>
        /// Sets the private fields that hold the shown Latin text and its expected answer.
        /// </summary>
        private static Ayat Fragment(string latin)
        {
            var ayat = new Ayat();
            Host.Set(ayat, "latin", latin);
            Host.Set(ayat, "answerLatin", Continuations[latin]);
            return ayat;
        }

        private QuestionData Verse(string full, params string[] fragments)
        {
            var verse = new QuestionData();
            Host.Set(verse, "latinFull", full);
            Host.Set(verse, "ayatVoice", _recitation);
            Host.Set(verse, "questionData", fragments.Select(Fragment).ToArray());
            return verse;
        }

        /// <summary>Three answer holders; the first verse asks one of its two fragments.</summary>
        private void Build(float duration)
        {
            var scene = MiniGameScene.Build("tebak-ayat");
            var level = new LevelConfiguration();
            Host.Set(level, "duration", duration);
            // Four fragments across three verses; only the first verse has two.
            Host.Set(level, "ayats", new[] { Verse("Qul huwallahu ahad, Allahus samad", "Qul huwallahu", "Allahus"),
                Verse("Lam yalid wa lam yulad", "Lam yalid"), Verse("Qul a'udzu bi rabbil falaq", "Qul a'udzu") });
            _holders = new[] { "A", "B", "C" }.Select(n => Host.Add<AnswerHolder>(Host.Child(scene.Canvas, n),
                "_answerArab", Host.Add<Image>(Host.Child(scene.Canvas, n + " Arab")), "_answerLatin", Host.Text(scene.Canvas, n + " Latin"),
                "_answerButton", Host.Button(scene.Canvas, n + " Button"), "_answerAnim", Host.Add<Animator>(Host.Child(scene.Canvas, n + " Anim")))).ToArray();
            var questionGo = Host.Child(scene.Canvas, "Question", false);
            Host.Add<Animator>(questionGo);
            _question = Host.Text(questionGo.transform, "Latin");
            var questionHolder = Host.Add<QuestionHolder>(questionGo, "_arabic", Host.Add<Image>(Host.Child(questionGo.transform, "Arab")), "_latin", _question);

            var go = Host.Root("Game Manager");
            // A countdown timer runs down from the level's duration; the time-up test depends on
            // it.
            Host.Add<Timer>(go, "_isCountDown", true);
            Host.Add<TebakGambarScoringSystem>(go, "_scoreToStartConverter", new ScoreToStarConverter());
            Host.Add<TebakAyatGame>(go, scene.BaseFields.Concat(new object[] {
                "_answerHolders", _holders, "_questionHolder", questionHolder, "_spriteHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Character")),
                "_background", Host.Add<Image>(Host.Child(scene.Canvas, "Background")), "_rightSFX", MiniGameScene.Sound("right"),
                "_wrongSFX", MiniGameScene.Sound("wrong"), "_timeUpSFX", MiniGameScene.Sound("time up"), "_rightFX", MiniGameScene.Effect("Right FX"),
                "_UITimerHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Timer Holder")), "_UITimer", Host.Text(scene.Canvas, "Timer"),
                "_defaultConfiguration", level }).ToArray());
            scene.Play(questionGo, go);
        }

        /// <summary>Waits for the choices to take taps again, then picks the continuation of the verse shown (or another).</summary>
        private void Continue(bool right)
        {
            // Up to 10 s, since the recitation after a right pick comes before the next question.
            Assert.True(Engine.RunUntil(() => _holders.All(h => h.AnswerButton.enabled), 10f));
            // The comparison against right picks the first holder that shows the continuation when
            // right is true, and the first that does not when it is false.
            Host.Tap(_holders.First(h => (h.AnswerLatin.text == Continuations[_question.text]) == right).AnswerButton);
        }

        /// <summary>
        /// True when any AudioManager source is playing the shared recitation clip.
        /// </summary>
        private bool Reciting { get { return Singleton<AudioManager>.Instance.GetComponents<AudioSource>().Any(s => s.clip == _recitation.Clip && s.isPlaying); } }

        [Fact]
        public void ARightPickRecitesTheVerseAndTheLastQuestionShowsTheResult()
        {
            Build(60f);
            Continue(true);
            Engine.Frame();
            // After a right pick, the recitation plays and the question shows the whole verse.
            Assert.True(Reciting);
            Assert.Equal("Qul huwallahu ahad, Allahus samad", _question.text);

            Continue(false);
            // A wrong pick leaves the recitation off.
            Assert.False(Reciting);
            Continue(true);
            Continue(true);

            MiniGameScene.AssertResult(2, "8888", 10f);
        }

        [Fact]
        public void TheResultShowsWhenTimeIsUp()
        {
            // A 5 s limit ends the game after one right answer.
            Build(5f);
            Continue(true);

            // The result is waited for up to 15 s and is reached through time running out, not
            // through answers.
            MiniGameScene.AssertResult(0, "3333", 15f);
        }
    }
}
