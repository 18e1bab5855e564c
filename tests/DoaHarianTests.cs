/*
 * Plays the Doa Harian verse-ordering mini-game from start to finish. The scene and game field are
 * built with the host helpers, and the game manager gets its fields as name–value pairs. Pieces
 * are then dragged onto slots in two rounds. In the wrong round both pieces are swapped onto each
 * other's slots. In the right round the result screen, the translation text and the score are
 * checked once every piece sits in its own slot.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.DoaHarian;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using DoaHarianGame = GARRETRA.MiniGame.DoaHarian.GameManager;

namespace Tests
{
    public class DoaHarianTests : GameTest
    {
        /// <summary>
        /// Makes a prefab object of the given name and adds each listed component type in order.
        /// With no types the prefab stays bare, as for the row, slot and spawn point prefabs.
        /// </summary>
        private static GameObject Prefab(string name, params System.Type[] components)
        {
            var go = Host.Prefab(name);
            foreach (var c in components) go.AddComponent(c);
            return go;
        }

        /// <summary>A verse piece as its prefab holds it: image, canvas group, drag handler, verse player with its symbols, and a tap trigger.</summary>
        private static GameObject PiecePrefab()
        {
            var piece = Prefab("Piece", typeof(Image), typeof(CanvasGroup), typeof(MiniGame1DragHandler), typeof(EventTrigger));
            // The verse image sits on a child named Verse, and the symbols are children named
            // Right and Wrong. The test later looks up Wrong by name on a piece to check that the
            // wrong mark is not left showing.
            Host.Add<PlayVerseManager>(piece, "_myImage", Host.Add<Image>(Host.Child(piece.transform, "Verse")),
                "_rightSymbol", Host.Child(piece.transform, "Right", false), "_wrongSymbol", Host.Child(piece.transform, "Wrong", false));
            return piece;
        }

        /// <summary>Three slots of a two-row prayer; two pieces start at spawn points, the third is a clue.</summary>
        private static LevelConfiguration Level()
        {
            // The translation audio is given a length of 3 seconds. The translation text is what
            // the test reads back from the Terjemahan text once every slot is right.
            var level = new LevelConfiguration { Title = "Doa Sebelum Makan", TerjemahanText = "Ya Allah, berkahilah", TerjemahanAudio = MiniGameScene.Sound("terjemahan", 3f) };
            // Each of the two rows gets a head column followed by one column left at its default
            // position type.
            for (int row = 0; row < 2; row++)
                level.RowAnswerList.Add(new RowAnswer { ColumnAnswerList = { new ColumnAnswer { PositionType = ColumnAnswer.Position.Head }, new ColumnAnswer() } });
            // Piece rects step 120 along x with a width of 100 (x = 0, 120, 240), so the pieces
            // never overlap. Each piece gets its own verse sound.
            for (int i = 0; i < 3; i++)
                level.PieceOfVerseList.Add(new PieceOfVerse { RectData = new Rect(i * 120, 0, 100, 60), VerseAudio = MiniGameScene.Sound("verse " + i) });
            // There are only two spawn points for the three pieces, and the test drags only the
            // piece spawned at each of them.
            level.SpawnPointList.Add(new Vector2(0, -200));
            level.SpawnPointList.Add(new Vector2(150, -200));
            return level;
        }

        [Fact]
        public void FilledSlotsAreJudgedWrongPiecesGoBackAndAllRightShowsTheTranslationAndStars()
        {
            var scene = MiniGameScene.Build("doa-harian");
            var field = Host.Root("Game Field");
            field.transform.SetParent(scene.Canvas.transform, false);
            // The same score view object is given to the manager twice: its transform as
            // _scoreHolder and the view itself as _score.
            var score = Host.Add<DefaultScoreView>(Host.Child(field.transform, "Score"));
            Host.Add<ScoreView>(score.gameObject, "_scoreText", Host.Text(field.transform, "Score Text"));
            var bonus = Prefab("Bonus");
            Host.Text(bonus.transform, "Text");
            var panel = Host.Child(field.transform, "Drop Zone Panel").transform;
            var spawns = Host.Child(field.transform, "Spawn Points").transform;
            var translation = Host.Text(field.transform, "Terjemahan");
            var root = Host.Root("Game Manager");
            // The fields the scene builder supplies for every mini-game are joined with this
            // game's own. The whole list is one flat sequence of field names, each followed by its
            // value.
            var game = Host.Add<DoaHarianGame>(root, scene.BaseFields.Concat(new object[] {
                "_dropZonePanel", panel, "_columnAnswer", Host.Child(field.transform, "Column Answer").transform, "_spawnPointHolder", spawns,
                "_playAllVerseButton", Host.Child(field.transform, "Play All").transform, "_scoreHolder", score.transform,
                "_playAllVerse", Host.Add<PlayVerseManager>(Host.Child(field.transform, "Play All Verse")), "_titleText", Host.Text(field.transform, "Title"),
                "_terjemahanTextHolder", translation, "_defaultConfiguration", Level(), "_score", score,
                "_aliAnim", Host.Add<Animator>(Host.Child(field.transform, "Ali")), "_rowPrefab", Prefab("Row"),
                "_headHolderPrefab", Prefab("Head", typeof(LayoutElement)), "_bodyHolderPrefab", Prefab("Body", typeof(LayoutElement)),
                "_tailHolderPrefab", Prefab("Tail", typeof(LayoutElement)), "_dropZonePrefab", Prefab("Slot"), "_dragItemPrefab", PiecePrefab(),
                "_spawnPointPrefab", Prefab("Spawn Point"), "_bonusScoreFX", bonus, "_onCorrectFX", MiniGameScene.Effect("Correct FX"),
                "_onWrongFX", MiniGameScene.Effect("Wrong FX"), "_wrongSFX", MiniGameScene.Sound("wrong") }).ToArray());
            // Star thresholds 0.3, 0.6 and 0.9 are given to the scoring system, and the three-star
            // result asserted below depends on them.
            var scoring = Host.Add<BeethovenGoogleScoringSystem>(root, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            root.AddComponent<Timer>();
            scene.Play(field, root);

            // Once play has started, each spawn point holds one spawned piece as its first child,
            // and a and b are those pieces.
            var a = spawns.GetChild(0).GetChild(0);
            var b = spawns.GetChild(1).GetChild(0);
            // A piece's correct slot is the panel child at the index of its VerseID. So Home(b) is
            // a wrong target for a, and Home(a) is a wrong target for b.
            Transform Home(Transform piece) { return panel.GetChild(piece.GetComponent<VerseID>().Id); }
            Host.Drag(a, Home(b));
            Host.Drag(b, Home(a));
            // The wrong drops are checked by waiting up to 10 seconds for both pieces to sit under
            // a spawn point again. That means the piece's parent is a spawn point whose own parent
            // is the spawn holder.
            Assert.True(Engine.RunUntil(() => a.parent.parent == spawns && b.parent.parent == spawns, 10f));
            // Wrong drops add nothing to the score, and the wrong mark on a is off again once the
            // piece is back.
            Assert.Equal(0, scoring.Score);
            Assert.False(a.Find("Wrong").gameObject.activeSelf);

            // The right round drops b before a. After the last slot is filled, the result screen
            // must appear within 20 seconds.
            Host.Drag(b, Home(b));
            Host.Drag(a, Home(a));
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 20f));
            Assert.Equal("Ya Allah, berkahilah", translation.text);
            Assert.Equal(a.parent, Home(a));
            var result = MiniGameScene.Result;
            // The result object's name gives the star count, three here. The displayed result
            // score must equal the scoring system's score, which must fall between 9001 and 10000.
            Assert.Equal("Star Score Result 3 Star", result.name);
            Assert.Equal(scoring.Score.ToString(), MiniGameScene.ResultScore);
            Assert.InRange(scoring.Score, 9001, 10000);
        }
    }
}
