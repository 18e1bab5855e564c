/*
 * Drives the three match-three game managers through built scenes and checks the board, score and
 * result after each move. Each test builds a scene with MatchThreeScene and starts it through its
 * UI. It then loops: it reads the board, asks a helper for a move (a swap, a drag path or a
 * tappable group), plays it with simulated input, and runs frames until the manager takes input
 * again. After each move it checks that the score rose and the board is full again, and the loop
 * ends once a result panel exists, whose name carries the star count.
 */
using System.Linq;
using Example;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.MatchThree;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using H1 = GARRETRA.MiniGame.MatchThree.Hijaiyah1;
using H2 = GARRETRA.MiniGame.MatchThree.Hijaiyah2;
using H3 = GARRETRA.MiniGame.MatchThree.Hijaiyah3;

namespace Tests
{
    public class MatchThreeTests : GameTest
    {
        /// <summary>
        /// Only four letters, so the board holds many same-letter neighbours for the move finders;
        /// compare AllLetters below.
        /// </summary>
        private static LevelConfiguration Level() { return new LevelConfiguration { HijaiyahList = MatchThreeScene.MakeLetters("alif", "ba", "ta", "tsa") }; }

        /// <summary>All 28 letters, so tiles dealt at random seldom line up.</summary>
        private static LevelConfiguration AllLetters() { return new LevelConfiguration { HijaiyahList = MatchThreeScene.MakeLetters(Enumerable.Range(0, 28).Select(i => "huruf " + i).ToArray()) }; }

        /// <summary>The engine sends a tap on a tile's collider to the tile, while the collider is on.</summary>
        private static void Click(Component tile)
        {
            // A disabled collider gets no tap from the engine, so nothing is sent then; a click
            // while tiles are busy does nothing, as in play.
            if (!tile.GetComponent<Collider2D>().enabled) return;
            // Press first and release second, the order the engine delivers them for one tap.
            tile.SendMessage("OnMouseDown");
            tile.SendMessage("OnMouseUp");
        }

        /// <summary>Every cell holds a shown tile, sitting in its cell of the 8 by 8 board of 100 cells around the middle.</summary>
        private static void AssertBoardFull<T>(MatchThreeScene scene) where T : BaseMatchThreeHijaiyahObject
        {
            var board = scene.Board<T>();
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 8; y++)
                {
                    // Cell (0,0) must sit at (-350,-350) and cell (7,7) at (350,350): 100 units
                    // per cell, centred on the origin.
                    Assert.True(board[x, y] != null && board[x, y].gameObject.activeInHierarchy);
                    Assert.Equal(new Vector3(-350 + 100 * x, -350 + 100 * y, 0), board[x, y].transform.position);
                }
        }

        [Fact]
        public void Hijaiyah1SwappingATileIntoARowClearsItRefillsTheBoardAndTheTargetEndsWithStars()
        {
            // The field pair sets _matchAmountToFinish to 2, which keeps the loop below short.
            var scene = MatchThreeScene.Build<H1.GameManager, MatchThreeScoringSystem>(Level(), MatchThreeScene.Hijaiyah1Tile(),
                new[] { 0.3f, 0.6f, 0.9f, 300f }, "_matchAmountToFinish", 2);
            scene.Ui.Play();
            var game = (H1.GameManager)scene.Game;
            AssertBoardFull<H1.MatchObject>(scene);

            int score = 0;
            while (scene.Result == null)
            {
                // The board is read afresh each pass because clearing replaces tile objects.
                var swap = MatchThreeScene.FindSwap(scene.Read<H1.MatchObject>());
                var board = scene.Board<H1.MatchObject>();
                Click(board[swap[0].x, swap[0].y]);
                Click(board[swap[1].x, swap[1].y]);
                // Right after the second click the manager refuses more swaps while tiles move,
                // which shows the swap was taken.
                Assert.False(game.IsCanSwap);
                Assert.True(scene.RunUntil(() => game.IsCanSwap || scene.Result != null));
                // Each move must add at least 150; longer matches or refills that line up can add
                // more, so this is a lower bound.
                Assert.True(int.Parse(scene.Score.text) >= score + 150);
                score = int.Parse(scene.Score.text);
                AssertBoardFull<H1.MatchObject>(scene);
            }
            Assert.Equal("Star Score Result 3 Star", scene.Result.name);
        }

        [Fact]
        public void Hijaiyah1TakesTheNextSwapOnlyOnceEveryColumnHasRefilled()
        {
            // Three rows of eight with 250 padding top and bottom, and all 28 letters so the
            // refill seldom clears again.
            var scene = MatchThreeScene.Build<H1.GameManager, MatchThreeScoringSystem>(AllLetters(), MatchThreeScene.Hijaiyah1Tile(),
                new[] { 0.3f, 0.6f, 0.9f, 300f }, "_row", 3, "_padding", new RectOffset { top = 250, bottom = 250 });
            scene.Ui.Play();
            var game = (H1.GameManager)scene.Game;
            // Three rows of 100: letters 2 and 3 in turn, but column 0 is letters 0, 0, 1 from the
            // bottom and the top row starts 1, 0, 1, 1.
            var board = scene.Board<H1.MatchObject>();
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 3; y++) board[x, y].GeneratedMatchObject = scene.Letters[2 + (x + y) % 2];
            // Swapping (0,2) and (1,2) then makes column 0 read 0, 0, 0 and the top row read 0, 1,
            // 1, 1, two lines cleared at once.
            foreach (var (x, y, letter) in new[] { (0, 0, 0), (0, 1, 0), (0, 2, 1), (1, 2, 0), (2, 2, 1), (3, 2, 1) })
                board[x, y].GeneratedMatchObject = scene.Letters[letter];

            // The swap clears column 0 whole, which only pops new tiles in, and the top of columns
            // 1 to 3, whose tiles slide down first; new tiles seldom line up for another clearing.
            Click(board[0, 2]);
            Click(board[1, 2]);
            // IsCanSwap turning true is the moment under test: it must not come before every
            // column has dropped and grown its new tiles.
            Assert.True(scene.RunUntil(() => game.IsCanSwap));
            // Every cell holds a tile grown to its full size.
            board = scene.Board<H1.MatchObject>();
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 3; y++)
                    Assert.True(board[x, y] != null && board[x, y].gameObject.activeInHierarchy && (Vector2)board[x, y].transform.localScale == Vector2.one);
        }

        [Fact]
        public void Hijaiyah1DealingTheBoardAgainLeavesOnlyTheNewTiles()
        {
            // One row of four: a deal seldom holds a move, so the board is dealt again until one does.
            var scene = MatchThreeScene.Build<H1.GameManager, MatchThreeScoringSystem>(AllLetters(), MatchThreeScene.Hijaiyah1Tile(),
                new[] { 0.3f, 0.6f, 0.9f, 300f }, "_row", 1, "_column", 4);
            scene.Ui.Play();
            // Exactly four tiles may be found, so no tile from a rejected deal can still be among
            // the found objects.
            Assert.Equal(4, Object.FindObjectsOfType<H1.MatchObject>().Length);
        }
    

        [Fact]
        public void Hijaiyah2DraggingThroughThreeOfALetterClearsThemAndTheTargetEndsTheGame()
        {
            // _layer gets mask value 1, which selects layer 0 only.
            var scene = MatchThreeScene.Build<H2.GameManager, MatchThreeScoringSystem>(Level(), MatchThreeScene.Hijaiyah2Tile(),
                new[] { 0.3f, 0.6f, 0.9f, 300f }, "_matchAmountToFinish", 2, "_layer", (LayerMask)1);
            scene.Ui.Play();
            var game = (H2.GameManager)scene.Game;

            // Presses on the first cell and runs a frame so the press is seen, moves over every
            // cell of the path (the first again included) one frame each, then releases; each step
            // needs its own frame because input is read per frame.
            void Drag(H2.MatchObject[,] board, params Vector2Int[] path)
            {
                Input.mousePosition = scene.OnScreen(board[path[0].x, path[0].y]);
                Input.Press(KeyCode.Mouse0);
                Engine.Frame();
                foreach (var cell in path)
                {
                    Input.mousePosition = scene.OnScreen(board[cell.x, cell.y]);
                    Engine.Frame();
                }
                Input.Release(KeyCode.Mouse0);
                Engine.Frame();
            }

            var first = MatchThreeScene.FindPath(scene.Read<H2.MatchObject>());
            var before = scene.Board<H2.MatchObject>();
            // A path of only two cells must not clear: after a second the score is still 0 and the
            // first cell still holds the same tile object.
            Drag(before, first[0], first[1]);
            Engine.Run(1f);
            Assert.Equal(0, int.Parse(scene.Score.text));
            Assert.Same(before[first[0].x, first[0].y], scene.Board<H2.MatchObject>()[first[0].x, first[0].y]);

            int score = 0;
            while (scene.Result == null)
            {
                var path = MatchThreeScene.FindPath(scene.Read<H2.MatchObject>());
                Drag(scene.Board<H2.MatchObject>(), path);
                // The manager's private _mouseState is read by reflection; its return to Up marks
                // the drag as fully handled.
                Assert.True(scene.RunUntil(() => Host.Get<H2.GameManager.MouseState>(game, "_mouseState") == H2.GameManager.MouseState.Up || scene.Result != null));
                // As with swaps, every cleared path must add at least 150.
                Assert.True(int.Parse(scene.Score.text) >= score + 150);
                score = int.Parse(scene.Score.text);
                AssertBoardFull<H2.MatchObject>(scene);
            }
            Assert.Equal("Star Score Result 3 Star", scene.Result.name);
        }
    

        /// <summary>A finger on the tile: down shows its group, then up and the click; returns how many tiles were shown.</summary>
        private static int Tap(MatchThreeScene scene, Vector2Int cell)
        {
            // The board is read when the finger goes down, so the counted group is the one this
            // press shows.
            var board = scene.Board<H3.MatchObject>();
            var trigger = board[cell.x, cell.y].GetComponent<EventTrigger>();
            trigger.OnPointerDown(new PointerEventData(null));
            // Counts tiles whose animator has Touch set between down and up, that is, the group
            // the press highlights.
            int shown = board.Cast<H3.MatchObject>().Count(t => t.GetComponent<Animator>().GetBool("Touch"));
            trigger.OnPointerUp(new PointerEventData(null));
            // Up then click, the order a real release on the same tile produces.
            trigger.OnPointerClick(new PointerEventData(null));
            return shown;
        }

        [Fact]
        public void Hijaiyah3TappingAGroupClearsItAndFinishingTheObjectivesEndsTheGame()
        {
            var scene = MatchThreeScene.BuildHijaiyah3(300, (0, 1));
            scene.Ui.Play();
            var game = (H3.GameManager)scene.Game;
            var badge = GameObject.Find("Objective 0").transform;
            // The badge text starts at 0/1 for objective 0.
            Assert.Equal("0/1", badge.Find("Number").GetComponent<Text>().text);

            int score = 0;
            Vector2Int[] group;
            // Keeps clearing groups of letters 1 or 2 until a group of letter 0 exists and at
            // least one move has scored, so the final tap always follows a normal move.
            while ((group = MatchThreeScene.FindPath(scene.Read<H3.MatchObject>(), 0)) == null || score == 0)
            {
                var other = MatchThreeScene.FindPath(scene.Read<H3.MatchObject>(), 1) ?? MatchThreeScene.FindPath(scene.Read<H3.MatchObject>(), 2);
                int size = Tap(scene, other[0]);
                Assert.True(size >= 3);
                // Worked score: a group of 3 adds 100 + 3 × 3 = 109 and a group of 4 adds 116,
                // checked exactly.
                Assert.Equal(score + 100 + size * size, int.Parse(scene.Score.text));
                score = int.Parse(scene.Score.text);
                // Waits for the manager's private _isBusy to clear, then half a second more so
                // refills settle before the board check.
                Assert.True(scene.RunUntil(() => !Host.Get<bool>(game, "_isBusy")));
                Engine.Run(0.5f);
                AssertBoardFull<H3.MatchObject>(scene);
                Assert.Null(scene.Result);
            }

            int last = Tap(scene, group[0]);
            // The finishing tap adds the same 100 + size² plus 500; a group of 3 gives 609.
            Assert.Equal(score + 100 + last * last + 500, int.Parse(scene.Score.text));
            Assert.Equal("Star Score Result 3 Star", scene.Result.name);
            Engine.Run(6f);
            // About six seconds after the result the badge shows its Done mark.
            Assert.True(badge.Find("Done").gameObject.activeSelf);
        }

        [Fact]
        public void Hijaiyah3EndsWithoutStarsWhenTheTimeRunsOut()
        {
            var scene = MatchThreeScene.BuildHijaiyah3(5, (0, 3));
            scene.Ui.Play();
            var clock = GameObject.Find("Game Timer").GetComponent<Text>();
            // A first argument of 5 shows as 5s on the game timer.
            Assert.Equal("5s", clock.text);
            // After four seconds the game is still running; within two more the result must appear
            // with the clock at 0s.
            Engine.Run(4f);
            Assert.Null(scene.Result);
            Assert.True(Engine.RunUntil(() => scene.Result != null, 2f));
            Assert.Equal("0s", clock.text);
            Assert.Equal("Star Score Result 0 Star", scene.Result.name);
        }
    }
}
