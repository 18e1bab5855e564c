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
        private static GameObject Prefab(string name, params System.Type[] components)
        {
            var go = Engine.Prefab(name);
            go.AddComponent<RectTransform>();
            foreach (var c in components) go.AddComponent(c);
            return go;
        }

        /// <summary>A verse piece as its prefab holds it: image, canvas group, drag handler, verse player with its symbols, and a tap trigger.</summary>
        private static GameObject PiecePrefab()
        {
            var piece = Prefab("Piece", typeof(Image), typeof(CanvasGroup), typeof(MiniGame1DragHandler), typeof(EventTrigger));
            Host.Add<PlayVerseManager>(piece, "_myImage", Host.Add<Image>(Host.Child(piece.transform, "Verse")),
                "_rightSymbol", Host.Child(piece.transform, "Right", false), "_wrongSymbol", Host.Child(piece.transform, "Wrong", false));
            return piece;
        }

        /// <summary>Three slots of a two-row prayer; two pieces start at spawn points, the third is a clue.</summary>
        private static LevelConfiguration Level()
        {
            var level = new LevelConfiguration { Title = "Doa Sebelum Makan", TerjemahanText = "Ya Allah, berkahilah", TerjemahanAudio = DragDropScene.Sound("terjemahan", 3f) };
            for (int row = 0; row < 2; row++)
                level.RowAnswerList.Add(new RowAnswer { ColumnAnswerList = { new ColumnAnswer { PositionType = ColumnAnswer.Position.Head }, new ColumnAnswer() } });
            for (int i = 0; i < 3; i++)
                level.PieceOfVerseList.Add(new PieceOfVerse { RectData = new Rect(i * 120, 0, 100, 60), VerseAudio = DragDropScene.Sound("verse " + i) });
            level.SpawnPointList.Add(new Vector2(0, -200));
            level.SpawnPointList.Add(new Vector2(150, -200));
            return level;
        }

        [Fact]
        public void FilledSlotsAreJudgedWrongPiecesGoBackAndAllRightShowsTheTranslationAndStars()
        {
            var canvas = DragDropScene.Canvas();
            var score = Host.Add<DefaultScoreView>(Host.Child(canvas, "Score"));
            Host.Add<ScoreView>(score.gameObject, "_scoreText", Host.Text(canvas, "Score Text"));
            var bonus = Prefab("Bonus");
            Host.Text(bonus.transform, "Text");
            var panel = Host.Child(canvas, "Drop Zone Panel").transform;
            var spawns = Host.Child(canvas, "Spawn Points").transform;
            var translation = Host.Text(canvas, "Terjemahan");
            var root = DragDropScene.GameManager(canvas, out DoaHarianGame game,
                "_dropZonePanel", panel, "_columnAnswer", Host.Child(canvas, "Column Answer").transform, "_spawnPointHolder", spawns,
                "_playAllVerseButton", Host.Child(canvas, "Play All").transform, "_scoreHolder", score.transform,
                "_playAllVerse", Host.Add<PlayVerseManager>(Host.Child(canvas, "Play All Verse")), "_titleText", Host.Text(canvas, "Title"),
                "_terjemahanTextHolder", translation, "_defaultConfiguration", Level(), "_score", score,
                "_aliAnim", Host.Add<Animator>(Host.Child(canvas, "Ali")), "_rowPrefab", Prefab("Row"),
                "_headHolderPrefab", Prefab("Head", typeof(LayoutElement)), "_bodyHolderPrefab", Prefab("Body", typeof(LayoutElement)),
                "_tailHolderPrefab", Prefab("Tail", typeof(LayoutElement)), "_dropZonePrefab", Prefab("Slot"), "_dragItemPrefab", PiecePrefab(),
                "_spawnPointPrefab", Prefab("Spawn Point"), "_bonusScoreFX", bonus, "_onCorrectFX", Prefab("Correct FX").AddComponent<ParticleSystem>(),
                "_onWrongFX", Prefab("Wrong FX").AddComponent<ParticleSystem>(), "_wrongSFX", DragDropScene.Sound("wrong"));
            var scoring = Host.Add<BeethovenGoogleScoringSystem>(root, "_scoreToStartConverter", DragDropScene.Stars());
            root.AddComponent<Timer>();
            DragDropScene.Start(canvas, root);

            var a = spawns.GetChild(0).GetChild(0);
            var b = spawns.GetChild(1).GetChild(0);
            Transform Home(Transform piece) { return panel.GetChild(piece.GetComponent<VerseID>().Id); }
            Host.Drag(a, Home(b));
            Host.Drag(b, Home(a));
            Assert.True(Engine.RunUntil(() => a.parent.parent == spawns && b.parent.parent == spawns, 10f));
            Assert.Equal(0, scoring.Score);
            Assert.False(a.Find("Wrong").gameObject.activeSelf);

            Host.Drag(b, Home(b));
            Host.Drag(a, Home(a));
            Assert.True(Engine.RunUntil(() => DragDropScene.Result() != null, 20f));
            Assert.Equal("Ya Allah, berkahilah", translation.text);
            Assert.Equal(a.parent, Home(a));
            var result = DragDropScene.Result();
            Assert.Equal("Star Score Result 3 Star", result.name);
            Assert.Equal(scoring.Score.ToString(), Host.Get<Text>(result.GetComponent<ScoreView>(), "_scoreText").text);
            Assert.InRange(scoring.Score, 9001, 10000);
        }
    }
}
