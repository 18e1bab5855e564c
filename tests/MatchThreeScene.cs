/*
 * Builds the Match Three Hijaiyah scenes for tests and reads their boards back. Build makes a
 * camera, score view, star tracker, board holder and the child and letter animation managers. It
 * then adds a game manager of the chosen type with shared fields plus any the caller passes, and
 * switches the parts on last; BuildHijaiyah3 adds that game's objectives, timer and fireworks
 * before calling Build. After a build, Read turns the manager's board into letter indexes,
 * FindPath and FindSwap search those indexes for moves, and RunUntil drives frames while pushing
 * the big-letter animation on so play can continue.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.MatchThree;
using GARRETRA.Utility;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using H1 = GARRETRA.MiniGame.MatchThree.Hijaiyah1;
using H2 = GARRETRA.MiniGame.MatchThree.Hijaiyah2;
using H3 = GARRETRA.MiniGame.MatchThree.Hijaiyah3;

namespace Tests
{
    /// <summary>
    /// The host's part for the three Match Three Hijaiyah scenes: the board holder, the star tracker,
    /// the child and letter animations, the level's letters and the tile prefab of each game.
    /// </summary>
    public class MatchThreeScene
    {
        /// <summary>
        /// Filled by Build: the shared mini-game scene, the manager, the score text, the big
        /// letter's animator and the level's letter list, which Read uses to index tiles.
        /// </summary>
        public MiniGameScene Ui;
        public BaseGameManager Game;
        public Text Score;
        public Animator Letter;
        public List<GenerateMatchObject> Letters;


        /// <summary>The level's letters: each with its tile art, held art, letter animation and sound.</summary>
        public static List<GenerateMatchObject> MakeLetters(params string[] names)
        {
            // Each letter's sprites are named from it with suffixes, so "ba" gives "ba", "ba bg",
            // "ba held" and "ba big", plus a sound named "ba".
            return names.Select(n => new GenerateMatchObject { Hijaiyah = MiniGameScene.Picture(n), Background = MiniGameScene.Picture(n + " bg"), OnHold = MiniGameScene.Picture(n + " held"),
                HijaiyahAnimation = MiniGameScene.Picture(n + " big"), Audio = MiniGameScene.Sound(n, 0.2f) }).ToList();
        }

        /// <summary>
        /// Shared base of the three tile kinds: a background image, a letter image and a 100 by 100
        /// collider, the size of one board cell.
        /// </summary>
        private static GameObject TilePrefab(out Image background, out Image letter)
        {
            var tile = Host.Prefab("Match Object");
            background = Host.Add<Image>(Host.Child(tile.transform, "Background"));
            letter = Host.Add<Image>(Host.Child(tile.transform, "Letter"));
            Host.Add<BoxCollider2D>(tile).size = new Vector2(100, 100);
            return tile;
        }

        /// <summary>
        /// Hijaiyah 1 tiles add a frame renderer for the border.
        /// </summary>
        public static GameObject Hijaiyah1Tile()
        {
            var tile = TilePrefab(out var background, out var letter);
            Host.Add<H1.MatchObject>(tile, "_backgroundHolder", background, "_letterHolder", letter, "_borderRenderer", Host.Add<SpriteRenderer>(Host.Child(tile.transform, "Frame")));
            return tile;
        }

        /// <summary>
        /// Hijaiyah 2 tiles carry straight, half and curved line children.
        /// </summary>
        public static GameObject Hijaiyah2Tile()
        {
            var tile = TilePrefab(out var background, out var letter);
            Host.Add<H2.MatchObject>(tile, "_backgroundHolder", background, "_letterHolder", letter, "_straightLine", Host.Child(tile.transform, "Line"),
                "_straightHalfLine", Host.Child(tile.transform, "Half Line"), "_curveLine", Host.Child(tile.transform, "Curve"));
            return tile;
        }

        /// <summary>
        /// Hijaiyah 3 tiles take pointer input through an EventTrigger and have their own Animator.
        /// </summary>
        public static GameObject Hijaiyah3Tile()
        {
            var tile = TilePrefab(out var background, out var letter);
            Host.Add<H3.MatchObject>(tile, "_backgroundHolder", background, "_letterHolder", letter, "_eventTrigger", Host.Add<EventTrigger>(tile), "_animator", Host.Add<Animator>(tile));
            return tile;
        }

        /// <summary>
        /// Builds the scene around a game manager of type TGame on "Game Manager" with its scoring
        /// system; the board is 8 by 8 cells of 100 in an 800 by 800 holder.
        /// </summary>
        public static MatchThreeScene Build<TGame, TScoring>(LevelConfiguration level, GameObject tile, float[] stars, params object[] fields)
            where TGame : BaseGameManager where TScoring : BaseScoringSystem
        {
            var ui = MiniGameScene.Build("match-three");
            var canvas = ui.Canvas;
            var scene = new MatchThreeScene { Ui = ui, Letters = level.HijaiyahList };
            var cameraGo = Host.Root("Main Camera");
            cameraGo.tag = "MainCamera";
            // An orthographic size of half the screen height makes one world unit one screen
            // pixel, so world sizes such as the 100 collider match screen pixels.
            cameraGo.transform.position = new Vector3(0, 0, -10);
            Host.Add<Camera>(cameraGo).orthographicSize = Screen.height / 2f;
            cameraGo.SetActive(true);
            var score = ArcadeScene.ScoreView<DefaultScoreView>(canvas, "Score");
            scene.Score = score.transform.Find("Text").GetComponent<Text>();
            var tracker = ui.StarTracker();
            var holder = (RectTransform)Host.Child(canvas, "Board").transform;
            // 800 wide with zero padding and spacing leaves 100 per cell across eight cells.
            holder.sizeDelta = new Vector2(800, 800);
            Host.Child(canvas, "Border");

            // The animation roots start inactive and are only switched on after the manager has
            // its fields.
            var child = Host.Child(canvas, "Child Animation", false);
            var glare = Host.Child(child.transform, "Glare");
            Host.Add<Animator>(glare);
            var childSpine = Host.Child(child.transform, "Child");
            Host.Add<SkeletonGraphic>(childSpine);
            Host.Add<ChildAnimationManager>(child, "_glare", glare, "_background", Host.Child(child.transform, "Backdrop"), "_childSpine", childSpine);
            var letterAnimation = Host.Child(canvas, "Hijaiyah Animation", false);
            var letterGo = Host.Child(letterAnimation.transform, "Hijaiyah");
            Host.Add<Image>(letterGo);
            scene.Letter = Host.Add<Animator>(letterGo);
            // A controller with a single 0.3 s clip gives the letter's normalized time something
            // to run to; RunUntil relies on this.
            scene.Letter.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { length = 0.3f } } };
            Host.Add<HijaiyahAnimationManager>(letterAnimation, "_hijaiyahGameObject", letterGo, "_glare", Host.Child(letterAnimation.transform, "Glare"));

            var game = Host.Root("Game Manager");
            var thinkTimer = Host.Add<Timer>(Host.Child(game.transform, "Think Timer"));
            // stars holds three star thresholds followed by a maximum: a NormalScoringSystem takes
            // the maximum as MaxScore, and any other scoring system takes it as its _maxTask
            // field.
            var scoring = Host.Add<TScoring>(game, "_scoreToStartConverter", MiniGameScene.Stars(stars[0], stars[1], stars[2]));
            if (scoring is NormalScoringSystem normal) normal.MaxScore = (int)stars[3];
            else Host.Set(scoring, "_maxTask", (int)stars[3]);
            // The caller's extra fields are appended after the shared ones.
            scene.Game = Host.Add<TGame>(game, ui.BaseFields.Concat(new object[] { "_bgm", MiniGameScene.Sound("bgm", 0.2f), "_matchSFX", MiniGameScene.Sound("match", 0.2f),
                "_chessBoardPrefab", Engine.Prefab("Board Cell"), "_matchObjectPrefab", tile, "_matchObjectHolder", holder, "_uiStarTracker", tracker,
                "_childAnimationManager", child.GetComponent<ChildAnimationManager>(),
                "_hijaiyahAnimationManager", letterAnimation.GetComponent<HijaiyahAnimationManager>(), "_defaultConfiguration", level,
                "_padding", new RectOffset(), "_spacing", Vector2.zero, "_thinkTimer", thinkTimer, "_score", score }).Concat(fields).ToArray());

            child.SetActive(true);
            letterAnimation.SetActive(true);
            // The manager is switched on last, after the animation roots.
            game.SetActive(true);
            return scene;
        }

        /// <summary>
        /// A prefab with a Text child, used for the match and task score effects.
        /// </summary>
        private static GameObject EffectPrefab(string name)
        {
            var prefab = Host.Prefab(name);
            Host.Text(prefab.transform, "Text");
            return prefab;
        }

        /// <summary>
        /// The Hijaiyah 3 scene: the level's background and objectives (letter index, count), the
        /// game timer of the given seconds, the score board, fireworks and the score effects.
        /// </summary>
        public static MatchThreeScene BuildHijaiyah3(float seconds, params (int letter, int count)[] goals)
        {
            // Letters alif, ba and ta get indexes 0, 1 and 2, and each goal's letter is one of
            // those indexes.
            var level = new H3.LevelConfiguration { HijaiyahList = MakeLetters("alif", "ba", "ta"), Background = MiniGameScene.Picture("desert"),
                Objectives = goals.Select(g => new H3.LevelConfiguration.Objective { Id = g.letter, Number = g.count }).ToList() };
            var ui = Host.Root("Objectives");
            // One badge per goal, each with its image, letter, number, done mark and done particle
            // effect, wired into an Objective through its private _UI field.
            var objectives = goals.Select((g, i) =>
            {
                var badge = Host.Child(ui.transform, "Objective " + i);
                var done = Host.Add<ParticleSystem>(Host.Child(badge.transform, "Done Effect"));
                var objective = new H3.Objective();
                Host.Set(objective, "_UI", Host.Add<H3.UIObjective>(badge, "_background", Host.Add<Image>(badge), "_hijaiyah", Host.Add<Image>(Host.Child(badge.transform, "Letter")),
                    "_number", Host.Text(badge.transform, "Number"), "_doneSymbol", Host.Add<Image>(Host.Child(badge.transform, "Done")), "_doneEffect", done));
                return objective;
            }).ToArray();
            var timer = Host.Root("Game Timer");
            // A countdown Timer, with a Text beside it on the same object.
            Host.Add<Timer>(timer, "_isCountDown", true);
            Host.Add<Text>(timer);
            Host.Add<H3.GameTimerManager>(timer);
            var fireworks = Host.Root("Fireworks");
            // Three spawn spots, with a spawn count of 2 and a delay range of 0.1 to 0.2.
            var spots = Enumerable.Range(0, 3).Select(i => (RectTransform)Host.Child(fireworks.transform, "Spot " + i).transform).ToArray();
            Host.Add<H3.FireworkManager>(fireworks, "_fireworkSpawnLocation", spots, "_fireworkSpawnNum", 2,
                "_fireworkPrefabs", new[] { Engine.Prefab("Firework") }, "_spawnDelay", new RangeValueFloat(0.1f, 0.2f));
            var scoreBoard = Host.Root("Score Board");
            foreach (var go in new[] { ui, timer, fireworks, scoreBoard }) go.SetActive(true);

            // Thresholds of 0.3, 0.6 and 1, with the goal count as the maximum, so two goals give
            // a task maximum of 2.
            return Build<H3.GameManager, H3.ScoringSystem>(level, Hijaiyah3Tile(), new[] { 0.3f, 0.6f, 1f, goals.Length },
                "_objectives", objectives, "_gameDuration", seconds, "_bgHolder", Host.Add<Image>(Host.Child(ui.transform, "Background")),
                "_starExplotion", Engine.Prefab("Star Explosion"), "_pathParticlePrefab", Engine.Prefab("Path Particle"), "_scoreBoard", scoreBoard.transform,
                "_firework", fireworks.GetComponent<H3.FireworkManager>(), "_matchScoreEffectPrefab", EffectPrefab("Match Score"),
                "_completeTaskEffectPrefab", EffectPrefab("Task Score"));
        }

        /// <summary>
        /// Runs frames until the condition holds; each time the big letter shows, its clip plays on
        /// to its "Outro" state as the letter's animator controller does.
        /// </summary>
        public bool RunUntil(System.Func<bool> condition, float seconds = 60f)
        {
            return Engine.RunUntil(() =>
            {
                // When the shown letter's animator has no current state name and its clip has
                // reached its end, the helper moves it to Outro itself, then checks the condition.
                if (Letter.gameObject.activeInHierarchy && Letter.CurrentState == "" && Letter.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) Letter.Play("Outro");
                return condition();
            }, seconds);
        }

        /// <summary>
        /// Reads the manager's private _objectList, indexed [x, y].
        /// </summary>
        public T[,] Board<T>() where T : BaseMatchThreeHijaiyahObject { return Host.Get<T[,]>(Game, "_objectList"); }

        /// <summary>The letter index on each cell, as the player reads the board.</summary>
        public int[,] Read<T>() where T : BaseMatchThreeHijaiyahObject
        {
            var board = Board<T>();
            var kinds = new int[board.GetLength(0), board.GetLength(1)];
            for (int x = 0; x < board.GetLength(0); x++)
                for (int y = 0; y < board.GetLength(1); y++) kinds[x, y] = board[x, y] == null ? -1 : Letters.IndexOf(board[x, y].GeneratedMatchObject);
            return kinds;
        }

        private static bool Inside(int[,] k, int x, int y) { return x >= 0 && y >= 0 && x < k.GetLength(0) && y < k.GetLength(1); }

        /// <summary>Three cells of one letter in a path of neighbours (of the letter given, or any when -1); null if none.</summary>
        public static Vector2Int[] FindPath(int[,] k, int letter = -1)
        {
            // Only the four axis steps are used, so diagonals never count as neighbours.
            var steps = new[] { new Vector2Int(1, 0), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(0, -1) };
            for (int x = 0; x < k.GetLength(0); x++)
                for (int y = 0; y < k.GetLength(1); y++)
                {
                    // With a letter given, only that letter's cells are tried as the start.
                    if (letter >= 0 && k[x, y] != letter) continue;
                    var a = new Vector2Int(x, y);
                    foreach (var s1 in steps)
                        foreach (var s2 in steps)
                        {
                            var b = a + s1;
                            var c = b + s2;
                            // c == a drops paths that step back, so the three cells can lie in a
                            // line or bend at b, such as (0,0), (1,0), (1,1).
                            if (c == a || !Inside(k, b.x, b.y) || !Inside(k, c.x, c.y)) continue;
                            if (k[b.x, b.y] == k[x, y] && k[c.x, c.y] == k[x, y]) return new[] { a, b, c };
                        }
                }
            return null;
        }

        /// <summary>Two neighbours whose swap lines up three of a letter in a row or column.</summary>
        public static Vector2Int[] FindSwap(int[,] k)
        {
            // Only the right and upper neighbours are tried, so each adjacent pair is swapped
            // once.
            for (int x = 0; x < k.GetLength(0); x++)
                for (int y = 0; y < k.GetLength(1); y++)
                    foreach (var b in new[] { new Vector2Int(x + 1, y), new Vector2Int(x, y + 1) })
                    {
                        if (!Inside(k, b.x, b.y)) continue;
                        // The swap is tried on a copy, leaving the caller's board as it was.
                        var s = (int[,])k.Clone();
                        (s[x, y], s[b.x, b.y]) = (s[b.x, b.y], s[x, y]);
                        // Either moved cell may complete the line, so both are checked.
                        if (InRow(s, x, y) || InRow(s, b.x, b.y)) return new[] { new Vector2Int(x, y), b };
                    }
            return null;
        }

        private static bool InRow(int[,] k, int x, int y)
        {
            // Counts same-letter cells outward from (x, y) until a different one or the edge. For
            // example, letter 2 at (3,0) with 2 at (1,0) and (2,0) gives Count(-1,0) = 2, enough
            // for a row.
            int Count(int dx, int dy) { int n = 0; for (int i = 1; Inside(k, x + dx * i, y + dy * i) && k[x + dx * i, y + dy * i] == k[x, y]; i++) n++; return n; }
            return Count(1, 0) + Count(-1, 0) >= 2 || Count(0, 1) + Count(0, -1) >= 2;
        }

        /// <summary>Where the camera sees the tile on screen, for the pointer.</summary>
        public Vector3 OnScreen(Component tile) { return Camera.main.WorldToScreenPoint(tile.transform.position); }

        /// <summary>
        /// Passes through MiniGameScene.Result, which the tests wait on to become non-null.
        /// </summary>
        public StarPanelScoreView Result { get { return MiniGameScene.Result; } }
    }
}
