/*
 * Tests a letter-tracing mini-game. Build registers two letter prefabs made by Letter, an
 * answer-status prefab and a row that gets one status per set, then starts the manager with three
 * sets worth 20 when right and 0 when wrong. Write finds the newly shown letter and traces its
 * strokes by faking pointer events on the dots. It can reverse the first stroke to produce a wrong
 * set. Mark reads the status picture left for a set. The facts compare that picture with the right
 * and wrong sprites, and check the final result, both after all sets and when time runs out.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame.TulisHuruf;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TulisHurufTests : GameTest
    {
        private Transform _answerRow;
        private Image _correctLetter;
        /// <summary>
        /// These exact Sprite instances are passed to the manager, so the Assert.Equal calls on
        /// Mark compare against them directly.
        /// </summary>
        private readonly Sprite _right = MiniGameScene.Picture("right");
        private readonly Sprite _wrong = MiniGameScene.Picture("wrong");

        /// <summary>A letter's set: its picture and its strokes, each with its dots in writing order.</summary>
        private static GameObject Letter(string name, params int[] strokes)
        {
            // Each number in strokes is a dot count. For example, Letter("Ba", 4, 1) gives "Stroke
            // 0" with dots 0–3 and "Stroke 1" with one dot. Write reads strokes and dots in this
            // child order as the writing order.
            var letter = Engine.Prefab(name);
            Host.Add<Huruf>(letter, "_hurufImage", Host.Add<Image>(Host.Child(letter.transform, "Image"), "m_Sprite", MiniGameScene.Picture(name)));
            for (int s = 0; s < strokes.Length; s++)
            {
                var stroke = Host.Child(letter.transform, "Stroke " + s);
                stroke.AddComponent<SetOfDotCoordinator>();
                for (int d = 0; d < strokes[s]; d++) Host.Child(stroke.transform, "Dot " + d).AddComponent<DotHijaiyah>();
            }
            return letter;
        }

        /// <summary>
        /// An overlay child passed false to Host.Child, carrying an Animator because the manager's
        /// overlay fields take Animators.
        /// </summary>
        private static Animator Overlay(Component canvas, string name) { return Host.Add<Animator>(Host.Child(canvas, name, false)); }

        /// <summary>Three sets to write from two letters; a right set is worth 20.</summary>
        private void Build(int seconds)
        {
            var scene = MiniGameScene.Build("tulis-huruf");
            var status = Engine.Prefab("Answer Status");
            status.AddComponent<Animator>();
            // The "Mark" image becomes AnswerImage, which Mark reads for each set.
            Host.Add<AnswerStatus>(status, "_answerImage", Host.Add<Image>(Host.Child(status.transform, "Mark")),
                "_answerBackground", Host.Add<Image>(Host.Child(status.transform, "Background")));
            // Statuses are added under this row in set order, so child index n is set n when Mark
            // looks them up.
            var row = Host.Add<HorizontalLayoutGroup>(Host.Child(scene.Canvas, "Answers"));
            _answerRow = row.transform;
            var correctLetter = Overlay(scene.Canvas, "Correct Letter");
            // The image on the correct-letter overlay. The first fact checks that it takes the
            // sprite of the letter just written right.
            _correctLetter = Host.Add<Image>(correctLetter.gameObject);

            var go = Host.Root("Game Manager");
            Host.Add<Timer>(go);
            // Three sets at 20 per right set and 0 per wrong set. Two right sets give "40" and one
            // gives "20", as the facts expect.
            Host.Add<TulisHurufManager>(go, scene.BaseFields.Concat(new object[] {
                "_UIGamePanel", Host.Child(scene.Canvas, "Game Panel"), "_dotsAndCoordinatorsHolderPrefabs", new[] { Letter("Alif", 3), Letter("Ba", 4, 1) },
                "_setCounts", 3, "_timeSeconds", seconds, "_scoreToAddIfCorrect", 20, "_scoreToAddIfWrong", 0, "_timerText", Host.Text(scene.Canvas, "Timer"),
                "_correctAnswerSprite", _right, "_wrongAnswerSprite", _wrong, "_transparentSprite", MiniGameScene.Picture("transparent"),
                "_correctAnswerAudio", MiniGameScene.Sound("correct"), "_wrongAnswerAudio", MiniGameScene.Sound("wrong"),
                "_finishedPanelOverlay", Overlay(scene.Canvas, "Finished"), "_correctPanelOverlay", Overlay(scene.Canvas, "Correct"),
                "_correctHijaiyahOverlay", correctLetter, "_correctShineEffectOverlay", Overlay(scene.Canvas, "Shine"),
                "_wrongPanelOverlay", Overlay(scene.Canvas, "Wrong"), "_wrongSymbolOverlay", Overlay(scene.Canvas, "Wrong Symbol"),
                "_panelAnswerStatusList", row, "_answerStatusPrefab", status.GetComponent<AnswerStatus>() }).ToArray());
            scene.Play(go);
        }

        /// <summary>Waits for the next letter, then draws each stroke over its dots: in order, or the first stroke backwards.</summary>
        private Huruf Write(Huruf previous, bool right)
        {
            Huruf letter = null;
            // Assigns inside the condition so letter holds the found Huruf. It must differ from
            // previous so a letter left over from the prior set is not traced again. The wait
            // limit is 5 s.
            Assert.True(Engine.RunUntil(() => (letter = Object.FindObjectOfType<Huruf>()) != null && letter != previous, 5f));
            foreach (var stroke in letter.GetComponentsInChildren<SetOfDotCoordinator>())
            {
                var dots = stroke.GetComponentsInChildren<DotHijaiyah>();
                // Only the first stroke is reversed. Setting right to true right after means every
                // later stroke is traced in order. For Alif's three dots, the wrong trace is dot
                // 2, 1, 0.
                if (!right) { dots = dots.Reverse().ToArray(); right = true; }
                // A press on the first dot, a pointer enter on each following dot, then a release
                // sent to that same first dot completes one stroke.
                dots[0].OnPointerDown(new PointerEventData(null));
                foreach (var dot in dots.Skip(1)) dot.OnPointerEnter(new PointerEventData(null));
                dots[0].OnPointerUp(new PointerEventData(null));
            }
            // One frame passes so the manager can judge the set before the caller reads Mark.
            Engine.Frame();
            return letter;
        }

        /// <summary>
        /// Reads the status image of the given set's entry in the answer row. It throws if that set
        /// has not been judged yet.
        /// </summary>
        private Sprite Mark(int set) { return _answerRow.GetChild(set).GetComponent<AnswerStatus>().AnswerImage.sprite; }

        [Fact]
        public void EachSetIsJudgedAsItsDotsAreConnectedAndTheLastSetShowsTheResult()
        {
            Build(60);
            var letter = Write(null, true);
            Assert.Equal(_right, Mark(0));
            // After a right set, the correct-letter overlay shows the picture of the letter that
            // was written.
            Assert.Equal(letter.HurufImage.sprite, _correctLetter.sprite);
            // The first stroke is traced backwards, so the second set is marked wrong. The third
            // set is then written correctly.
            letter = Write(letter, false);
            Assert.Equal(_wrong, Mark(1));
            Write(letter, true);
            Assert.Equal(_right, Mark(2));

            MiniGameScene.AssertResult(2, "40", 5f);
        }

        [Fact]
        public void TheResultShowsWhenTimeIsUp()
        {
            // With 5 seconds, only one set is written before time is up, so the expected result is
            // 1 and "20".
            Build(5);
            Write(null, true);

            MiniGameScene.AssertResult(1, "20", 10f);
        }
    }
}
