/*
 * Tests a whack-a-mole game on nine holes, each a button wired to its WhackAreaBehavior. Build
 * wires these holes, the score, buff and timer views, and the game manager with a 300-second
 * countdown. WhackUntil keeps running the game, tapping every mole that shows and recording
 * whether it was the king and how much the score rose, until a given condition holds. The fact
 * then checks combo scoring, the clock items that change the timer, the haste buff that halves the
 * spawn interval, and that the final result carries the score shown when time ran out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.WhackAMole;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using WhackAMoleGame = GARRETRA.MiniGame.WhackAMole.GameManager;

namespace Tests
{
    public class WhackAMoleTests : GameTest
    {
        private WhackMoleGameScene _scene;

        /// <summary>
        /// Bundles the objects the helpers need to reach after Build: holes, their buttons, the
        /// score text, the buff holder and the timer.
        /// </summary>
        private class WhackMoleGameScene
        {
            public WhackAMoleGame Game;
            public List<WhackAreaBehavior> Holes;
            public Dictionary<WhackAreaBehavior, Button> Buttons = new Dictionary<WhackAreaBehavior, Button>();
            public Text Score;
            public GameObject Buff;
            public Timer Timer;
        }

        /// <summary>A hole with its mole and items, hidden; its button is the hole's tap.</summary>
        private WhackAreaBehavior Hole(Component parent, int i)
        {
            var button = Host.Button(parent, "Hole " + i);
            // Each part is an animated child of the button, made inactive so it only shows when
            // the game turns it on.
            GameObject Hidden<T>(string name) where T : Component
            {
                var go = MiniGameScene.Animated<T>(button, name).gameObject;
                go.SetActive(false);
                return go;
            }
            var hole = Host.Add<WhackAreaBehavior>(button.gameObject, "_timeStay", 2f, "_mole", Hidden<Image>("Mole"),
                "_timeUp", Hidden<Image>("Clock"), "_timeDown", Hidden<Image>("Gota"), "_haste", Hidden<Image>("Haste"),
                "_moleStay", MiniGameScene.Picture("mole"), "_moleKingStay", MiniGameScene.Picture("king"));
            // Clicks on the button go to the hole's HandleClick, so Host.Tap on the button acts as
            // a tap on the hole.
            button.onClick.AddListener(hole.HandleClick);
            _scene.Buttons[hole] = button;
            return hole;
        }

        /// <summary>The scene: nine holes, a spawn every half second or so, five minutes of play.</summary>
        private MiniGameScene Build()
        {
            var scene = MiniGameScene.Build("whack-a-mole");
            _scene = new WhackMoleGameScene();
            var scoreGo = Host.Child(scene.Canvas, "Score");
            _scene.Score = Host.Text(scoreGo.transform, "Score Text");
            _scene.Buff = MiniGameScene.Animated<Image>(scene.Canvas, "Buff").gameObject;
            _scene.Buff.SetActive(false);
            var field = Host.Child(scene.Canvas, "Field");
            // Nine holes created under the field object, in order. Hole also records each one's
            // button in _scene.Buttons.
            _scene.Holes = Enumerable.Range(0, 9).Select(i => Hole(field.transform, i)).ToList();

            var go = Host.Root("Game Manager");
            _scene.Timer = Host.Add<Timer>(go, "_isCountDown", true);
            Host.Add<NormalScoringSystem>(go, "_maxScore", 500, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 1f));
            _scene.Game = Host.Add<WhackAMoleGame>(go, scene.BaseFields.Concat(new object[] {
                "_scoreView", Host.Add<ScoreView>(scoreGo, "_scoreText", _scene.Score, "_fillEmptyDigitWithZero", false),
                "_UITimer", Host.Text(scene.Canvas, "Timer"), "_buffHolder", _scene.Buff,
                "_buffDurationSlider", Host.Add<Slider>(Host.Child(scene.Canvas, "Buff Duration")), "_starTracker", scene.StarTracker(),
                "_comboTextHolder", MiniGameScene.Animated<Text>(scene.Canvas, "Combo").gameObject,
                "_duration", 300f, "_durationSpawn", 0.3f, "_whackList", _scene.Holes, "_onHitParticle", Engine.Prefab("Hit") }).ToArray());
            go.SetActive(true);
            return scene;
        }

        private static bool Shows(WhackAreaBehavior hole, string part)
        {
            // A part counts as shown only when its object is active and the hole itself is
            // enabled.
            return Host.Get<GameObject>(hole, part).activeSelf && Host.Get<bool>(hole, "_isEnabled");
        }

        /// <summary>
        /// The score text is parsed as a plain int. The score view is set not to pad empty digits
        /// with zeros.
        /// </summary>
        private int Score { get { return int.Parse(_scene.Score.text); } }

        /// <summary>
        /// Plays until the condition holds: taps each mole as it comes up and records what the tap
        /// scored and whether it was the king; leaves the items.
        /// </summary>
        private List<(bool King, int Points)> WhackUntil(Func<List<(bool King, int Points)>, bool> done)
        {
            var hits = new List<(bool King, int Points)>();
            // Each check taps every showing mole once and logs the score gained by that tap. The
            // run fails if done is still false after 100 s.
            Assert.True(Engine.RunUntil(() =>
            {
                foreach (var hole in _scene.Holes)
                {
                    if (!Shows(hole, "_mole")) continue;
                    // A king is recognised by its sprite being the picture named "king", which
                    // Hole gives as _moleKingStay.
                    bool king = Host.Get<GameObject>(hole, "_mole").GetComponent<Image>().sprite.name == "king";
                    int before = Score;
                    Host.Tap(_scene.Buttons[hole]);
                    hits.Add((king, Score - before));
                }
                return done(hits);
            }, 100f));
            return hits;
        }

        [Fact]
        public void MolesScoreWithCombosTheKingFiveTimesClocksChangeTheTimeHasteSpeedsSpawnsAndTheTimerEndsIt()
        {
            Build().Play();
            var hits = WhackUntil(h => h.Count(x => !x.King) >= 5 && h.Any(x => x.King));
            for (int n = 1; n <= hits.Count; n++)
            {
                // Expected points for the nth hit are 15 × max(1, n × 0.25), truncated. For
                // example, hits 1–4 give 15, hit 5 gives 18 (from 18.75) and hit 6 gives 22. A
                // king hit scores five times that.
                int points = (int)(15 * Math.Max(1f, n * 0.25f));
                Assert.Equal(hits[n - 1].King ? points * 5 : points, hits[n - 1].Points);
            }

            WhackUntil(_ => _scene.Holes.Any(h => Shows(h, "_timeUp")));
            float left = _scene.Timer.GetCurrentTimer();
            Host.Tap(_scene.Buttons[_scene.Holes.First(h => Shows(h, "_timeUp"))]);
            // Tapping the clock item adds 5 s to the remaining time.
            Assert.Equal(left + 5f, _scene.Timer.GetCurrentTimer(), 3);

            WhackUntil(_ => _scene.Holes.Any(h => Shows(h, "_timeDown")));
            left = _scene.Timer.GetCurrentTimer();
            Host.Tap(_scene.Buttons[_scene.Holes.First(h => Shows(h, "_timeDown"))]);
            // Tapping the "Gota" item takes 10 s off the remaining time.
            Assert.Equal(left - 10f, _scene.Timer.GetCurrentTimer(), 3);

            WhackUntil(_ => _scene.Holes.Any(h => Shows(h, "_haste")));
            Host.Tap(_scene.Buttons[_scene.Holes.First(h => Shows(h, "_haste"))]);
            Assert.True(_scene.Buff.activeSelf);
            // Haste shows the buff and halves the spawn interval to 0.15. After 5.5 s it is back
            // to 0.3.
            Assert.Equal(0.15f, Host.Get<float>(_scene.Game, "_durationSpawn"), 5);
            Engine.Run(5.5f);
            Assert.Equal(0.3f, Host.Get<float>(_scene.Game, "_durationSpawn"), 5);

            int score = Score;
            // Runs until the result appears, with a limit of 300 s. The result must match the
            // score shown just before.
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 300f, 0.25f));
            Assert.Equal(score.ToString(), MiniGameScene.ResultScore);
        }
    }
}
