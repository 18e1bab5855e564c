/*
 * Plays a 2x2 square jigsaw to the end. A blank 400x400 picture, an answer patch prefab and a
 * board go to the puzzle game manager, which spawns answer cells named CorrectPatch and pieces
 * named KepingPuzzle under the board. The test drops one piece on a wrong cell, then each piece on
 * the cell with its own Id. It checks the cell fills, the removal of the pieces and the star
 * result with the time-left bonus.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame.Puzzle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PuzzleTests : GameTest
    {
        [Fact]
        public void PiecesDroppedOnTheirCellsScoreAndTheLastOneEndsTheGameWithTheTimeBonus()
        {
            var scene = MiniGameScene.Build("puzzle");
            var field = Host.Root("Game Field");
            field.transform.SetParent(scene.Canvas.transform, false);
            var level = new LevelConfiguration();
            Host.Set(level, "_puzzleSprite", Sprite.Create(new Texture2D(400, 400), new Rect(0, 0, 400, 400), Vector2.zero));
            // Two patches a side gives 2 × 2 = 4 pieces, asserted below.
            Host.Set(level, "_countPatchAtSide", 2);
            Host.Set(level, "_squarePiece", true);
            var patch = Host.Prefab("Patch");
            Host.Add<CanvasGroup>(patch);
            Host.Add<PuzzleAnswerPatch>(patch, "_mask", Host.Add<Image>(Host.Child(patch.transform, "Mask")));
            var board = Host.Add<Image>(Host.Child(field.transform, "UI Game"));
            var picture = Host.Add<Image>(Host.Child(board.transform, "Completed Answer"));
            // The completed image matches the sprite's 400x400 size.
            picture.rectTransform.sizeDelta = new Vector2(400, 400);
            var root = Host.Root("Game Manager");
            var game = Host.Add<PuzzleGameManager>(root, scene.BaseFields.Concat(new object[] { "_defaultPuzzleLevelConfig", level, "_duration", 60,
                "_UIGame", board, "_backgroundImage", Host.Add<Image>(Host.Child(field.transform, "Background")), "_completedAnswerImage", picture,
                "_answerPatchPrefab", patch.GetComponent<PuzzleAnswerPatch>(), "_answerSpawnerPanel", Host.Add<GridLayoutGroup>(Host.Child(field.transform, "Spawner")),
                "_answerPatchSize", 1f, "_puzzleStarTracker", scene.StarTracker(), "_puzzleTimerText", Host.Text(field.transform, "Timer") }).ToArray());
            var scoring = Host.Add<PuzzleScoringSystem>(root, "_puzzleTimer", root.AddComponent<Timer>(), "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            scene.Play(field, root);
            // A short run lets the manager spawn the cells and pieces before they are looked up.
            Engine.Run(0.2f);

            var patches = board.GetComponentsInChildren<PuzzleAnswerPatch>();
            // Cells and pieces share Ids, and a cell is found by the Id of the piece meant for it.
            PuzzleAnswerPatch Cell(int id) { return patches.First(p => p.name.StartsWith("CorrectPatch") && p.Id == id); }
            var pieces = patches.Where(p => p.name.StartsWith("KepingPuzzle")).ToArray();
            Assert.Equal(4, pieces.Length);
            // A piece dropped on another piece's cell scores nothing, is not destroyed, and leaves
            // that cell's fill hidden.
            Host.Drag(pieces[0], Cell(pieces[1].Id));
            Engine.Frame();
            Assert.Equal(0, scoring.Score);
            Assert.True(pieces[0] != null);
            Assert.False(Host.Get<Image>(Cell(pieces[1].Id), "_fill").gameObject.activeSelf);

            // Each drop on the matching cell turns that cell's _fill image on.
            foreach (var piece in pieces) Host.Drag(piece, Cell(piece.Id));
            Assert.True(patches.Where(p => p.name.StartsWith("CorrectPatch")).All(p => Host.Get<Image>(p, "_fill").gameObject.activeSelf));
            // The pieces are gone only after a frame once the last one is placed.
            Engine.Frame();
            Assert.DoesNotContain(board.GetComponentsInChildren<PuzzleAnswerPatch>(), p => p.name.StartsWith("KepingPuzzle"));
            var result = MiniGameScene.Result;
            Assert.Equal("Star Score Result 3 Star", result.name);
            // The score is a range because the time-left bonus depends on the few frames that
            // passed since the game began.
            Assert.InRange(scoring.Score, 9550 + 590, 9550 + 600);
        }
    }
}
