/*
 * Tests for the rhythm mini-game. Notes built from a LevelConfiguration chart scroll toward a
 * touch zone, and pointer down and up at the zone are graded. A recorder turns key presses into a
 * chart, which is saved, loaded back and laid out again. Build assembles the field, the
 * ChallengeGenerator and the TouchManager, and it sets _notes and _zone. Frame does the physics
 * step: it moves every Rigidbody2D by its velocity and, once a zone exists, sends trigger enter
 * and exit messages by box overlap, keeping state in _inZone between frames. Until runs Frame
 * until a chosen note nears the zone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.SuratPendek;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SuratPendekTests : GameTest
    {
        /// <summary>
        /// X position of the touch zone's centre. Its trigger reaches one unit either side, from 4
        /// to 6.
        /// </summary>
        private const float ZoneX = 5f;
        /// <summary>
        /// Four separate sprite objects, so Assert.Same can tell the grades apart.
        /// </summary>
        private readonly Sprite _perfect = new Sprite(), _great = new Sprite(), _bad = new Sprite(), _miss = new Sprite();
        private readonly AudioClip _surat = AudioClip.Create("surat", 30f);
        /// <summary>
        /// Colliders now overlapping the zone. Enter and exit messages are sent only when a box
        /// joins or leaves this set.
        /// </summary>
        private readonly HashSet<Collider2D> _inZone = new HashSet<Collider2D>();
        private TouchManager _zone;
        private Transform _notes;
        private readonly LevelConfiguration _config; // the level asset, the same object on each load of the scene

        public SuratPendekTests()
        {
            // Each test starts from a reset Surat Pendek scene.
            Engine.Reset("Surat Pendek");
            // Six chart entries, of which only the fifth is a hold. With the hold prefab, the
            // field is expected to hold seven children, as the first test checks.
            _config = new LevelConfiguration { Speed = 2f, Offset = 1f, SuratAudio = new AudioDetail { Clip = _surat },
                NoteDataList = new List<NoteData> { new NoteData(1, false), new NoteData(2, false), new NoteData(3, false),
                    new NoteData(4, false), new NoteData(5, true), new NoteData(6, false) } };
        }

        /// <summary>
        /// A UI note with an Image and an Index text, for the RecordManager layout, which numbers
        /// the notes and shows the hold sprite.
        /// </summary>
        private static GameObject RecordedNote(string name, Sprite sprite)
        {
            var note = Engine.Prefab(name);
            Host.Add<Image>(note).sprite = sprite;
            Host.Add<Rigidbody2D>(note);
            Host.Add<Mover>(note);
            Host.Add<Note>(note);
            Host.Text(note.transform, "Index");
            return note;
        }

        /// <summary>
        /// A world-space note. Frame reads its box offset and size to decide when it touches the
        /// zone.
        /// </summary>
        private static GameObject Note(string name, Vector2 offset, Vector2 size)
        {
            var note = Engine.Prefab(name);
            Host.Add<SpriteRenderer>(note, "_sprite", new Sprite());
            Host.Add<Rigidbody2D>(note);
            Host.Add<Mover>(note);
            Host.Add<Note>(note);
            var box = Host.Add<BoxCollider2D>(note);
            box.offset = offset;
            box.size = size;
            return note;
        }

        /// <summary>
        /// The level's chart as the recorder writes it: taps at 1, 2 and 3, a press at 4 held to 5,
        /// a tap at 6; notes come at 2 units a second to the zone 5 units from the first pointer.
        /// </summary>
        private void Build()
        {
            var ui = MiniGameScene.Build("surat-pendek");
            var canvas = ui.Canvas;

            // The field holds the note holder, the first pointer and the touch zone, all placed
            // along x.
            var field = Host.Root("Field");
            _notes = Host.Child(field.transform, "Notes").transform;
            var pointer = Host.Child(field.transform, "First Pointer");
            Host.Add<Rigidbody2D>(pointer);
            var zone = Host.Child(field.transform, "Touch Zone");
            // Placed at ZoneX, so the grading distances used in Until are measured from x = 5.
            zone.transform.position = new Vector3(ZoneX, 0, 0);
            Host.Add<SpriteRenderer>(zone);
            Host.Add<TouchView>(zone, "_changeColorSpeed", 1f);

            var game = Host.Root("Game Manager");
            Host.Add<NormalScoringSystem>(game, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 0.75f));
            var generator = Host.Add<ChallengeGenerator>(game, ArcadeScene.With(ui.BaseFields,
                "_noteHolder", _notes, "_touchManagerTransform", zone.transform, "_firstPointer", Host.Add<Mover>(pointer),
                "_notePrefab", Note("Note", Vector2.zero, new Vector2(0.5f, 0.5f)), "_noteHoldPrefab", Note("Hold End", Vector2.zero, new Vector2(0.5f, 0.5f)),
                "_holdPrefab", Note("Hold", new Vector2(0.005f, 0), new Vector2(0.01f, 0.5f)), "_isPositifDirection", true,
                "_defaultConfiguration", _config, "_starTracker", ui.StarTracker(), "_score", ArcadeScene.ScoreView<DefaultScoreView>(canvas, "Score")));

            var tapStatus = Host.Add<TapStatus>(Host.Child(canvas, "Tap Status"), "_tapStatusImage", Host.Add<Image>(Host.Child(canvas, "Grade")),
                "_perfect", _perfect, "_great", _great, "_bad", _bad, "_miss", _miss, "_fadeSpeed", 1f);
            _zone = Host.Add<TouchManager>(zone, "_challengeGenerator", generator, "_tapStatus", tapStatus,
                "_circleAC", Host.Add<CircleAnimatorController>(zone, "_circleAnimator", Host.Add<Animator>(Host.Child(zone.transform, "Circle"))),
                "_drumAC", Host.Add<DrumKitAnimatorController>(zone, "_drumAnimator", Host.Add<Animator>(Host.Child(zone.transform, "Drum"))),
                "_onHoldSprite", new Sprite(), "_perfectAndGreatParticle", Host.Child(zone.transform, "Particle"));

            // The field and the game manager are played together once every reference is wired.
            ui.Play(field, game);
        }

        /// <summary>
        /// The engine's part for one frame: bodies move by their velocity, and the zone's trigger
        /// (one unit either side of its centre) hears the notes whose boxes come in and go out.
        /// </summary>
        private void Frame()
        {
            // The engine frame runs first, then the bodies move by velocity times deltaTime.
            Engine.Frame();
            foreach (var body in UnityEngine.Object.FindObjectsOfType<Rigidbody2D>())
                body.transform.position += (Vector3)body.velocity * Time.deltaTime;
            // Before Build there is no zone, so only motion happens; the recorder test relies on
            // this.
            if (_zone == null) return;
            // Destroyed notes compare equal to null and are dropped, so no exit is sent for them.
            _inZone.RemoveWhere(c => c == null);
            foreach (var box in _notes.GetComponentsInChildren<BoxCollider2D>())
            {
                // Example: a 0.5-wide box at x 4.8 with a local scale of 1 has a half-width of
                // 0.25 and spans 4.55 to 5.05, which overlaps the range 4 to 6.
                float centre = box.transform.TransformPoint(box.offset).x, half = box.size.x * box.transform.localScale.x / 2;
                bool inside = centre + half >= ZoneX - 1 && centre - half <= ZoneX + 1;
                // HashSet.Add returns false for a box already inside, so the enter message is sent
                // once per entry.
                if (inside && _inZone.Add(box)) _zone.SendMessage("OnTriggerEnter2D", box);
                else if (!inside && _inZone.Remove(box)) _zone.SendMessage("OnTriggerExit2D", box);
            }
        }

        /// <summary>Runs frames until the note is the given distance before the zone's centre.</summary>
        private void Until(string note, float distance)
        {
            // Notes are found by their index names. The loop assumes the note's x is rising and
            // does nothing if the note is already that close.
            var t = _notes.Find(note);
            while (t.position.x < ZoneX - distance) Frame();
        }

        /// <summary>
        /// Reads the grade image's current sprite from whichever TapStatus is in the scene.
        /// </summary>
        private static Sprite Grade { get { return Host.Get<Image>(UnityEngine.Object.FindObjectOfType<TapStatus>(), "_tapStatusImage").sprite; } }

        [Fact]
        public void TapsAndHoldsAreGradedMissesCountAndTheResultShowsStarsOutOfTenThousand()
        {
            Build();
            Assert.Equal(7, _notes.childCount);

            // Half a unit out, the verse's audio is already expected to be playing.
            Until("0", 0.5f);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip == _surat && s.isPlaying);
            // A tap with the note at the zone's centre is graded perfect.
            Until("0", 0f);
            _zone.OnPointerDown();
            _zone.OnPointerUp();
            Assert.Same(_perfect, Grade);
            // Notes move 2 units a second, so 0.6 units early is 0.3 s early, which is graded
            // great.
            Until("1", 0.6f);
            _zone.OnPointerDown();
            _zone.OnPointerUp();
            Assert.Same(_great, Grade);
            // 1.1 units early is 0.55 s early, which is graded bad.
            Until("2", 1.1f);
            _zone.OnPointerDown();
            _zone.OnPointerUp();
            Assert.Same(_bad, Grade);

            // A press while note 3 is at the centre, held until note 4 arrives, is graded perfect.
            Until("3", 0f);
            _zone.OnPointerDown();
            Until("4", 0f);
            _zone.OnPointerUp();
            Assert.Same(_perfect, Grade);

            while (_notes.childCount > 0) Frame();
            Assert.Same(_miss, Grade);
            MiniGameScene.AssertResult(2, "5200", 2.5f);
        }

        [Fact]
        public void ARetryLaysTheNotesOutAsTheFirstPlay()
        {
            // The menu hands the level over through GameData, which keeps it for the retry.
            GameData.Instance.LevelConfiguration = _config;
            // The handler is hooked before Build, so the reload that the retry button starts is
            // seen.
            bool reloaded = false;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, mode) => reloaded = true;
            Build();
            // X positions of the first layout, in child order.
            var first = _notes.Cast<Transform>().Select(n => n.position.x).ToArray();

            while (_notes.childCount > 0) Frame();
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 2.5f));
            Host.Tap(Host.Get<Button>(MiniGameScene.Result, "_retryButton"));
            Assert.True(Engine.RunUntil(() => reloaded, 5f));
            // Build reuses the same _config object. Any change the first play made to its chart
            // would show up here as different positions.
            Build();
            Assert.Equal(first, _notes.Cast<Transform>().Select(n => n.position.x));
        }
    
        /// <summary>
        /// Holds the key for about the given seconds in 1/30 s frames, then runs one more frame so
        /// the release is read.
        /// </summary>
        private void Hold(KeyCode key, float seconds)
        {
            Input.Press(key);
            for (float t = 0; t < seconds; t += 1f / 30f) Frame();
            Input.Release(key);
            Frame();
        }

        [Fact]
        public void AChartIsRecordedFromKeysSavedLoadedBackAndLaidOutForTheVerse()
        {
            var recorderGo = Host.Root("Recorder");
            Host.Add<Rigidbody2D>(recorderGo);
            var source = Host.Add<AudioSource>(recorderGo);
            var state = Host.Text(recorderGo.transform, "State");
            var recorder = Host.Add<InputRecordManager>(recorderGo, "_inputStateText", state, "_speed", 1f, "_suratAudio", new AudioDetail { Clip = _surat });
            recorderGo.SetActive(true);
            // Some frames pass before the recorder's audio source is playing.
            for (int i = 0; i < 31; i++) Frame();
            Assert.True(source.isPlaying);
            Hold(KeyCode.Space, 0.1f);
            for (int i = 0; i < 27; i++) Frame();
            // After a short Space press and a 1 s LeftControl hold, the recorder is idle again and
            // holds three entries, of which only the last is a hold.
            Hold(KeyCode.LeftControl, 1f);
            Assert.Equal("Idle", state.text);
            Assert.Equal(new[] { false, false, true }, recorder.InputInfo.Select(n => n.IsHold));

            string cwd = Environment.CurrentDirectory;
            List<NoteData> loaded;
            try
            {
                // NoteIO writes under a relative path, so the working directory is moved to the
                // test data directory; the finally block restores it even if saving or loading
                // throws.
                Environment.CurrentDirectory = DataDir;
                Directory.CreateDirectory("Assets/_Resources");
                NoteIO.SaveNote(recorder.InputInfo, "an-nas");
                loaded = NoteIO.LoadNote("an-nas");
            }
            finally { Environment.CurrentDirectory = cwd; }
            // Positions come back rounded to two decimal places, so the saved chart keeps two
            // places.
            Assert.Equal(recorder.InputInfo.Select(n => (float)Math.Round(n.Position, 2)), loaded.Select(n => n.Position));
            Assert.Equal(new[] { false, false, true }, loaded.Select(n => n.IsHold));
            // The recorder is removed so its body no longer moves during the layout part below.
            UnityEngine.Object.Destroy(recorderGo);

            var holdEnd = new Sprite();
            var line = Host.Root("Record");
            var notes = Host.Child(line.transform, "Notes").transform;
            var pointer = Host.Child(line.transform, "First Pointer");
            Host.Add<Rigidbody2D>(pointer);
            var area = Host.Child(line.transform, "Touch Area");
            // The touch area sits at y = 3 and the line moves at speed 1 with a 0.5 offset.
            area.transform.position = new Vector3(0, 3, 0);
            Host.Add<RecordManager>(line, "_data", new LevelConfiguration { Speed = 1f, Offset = 0.5f, NoteDataList = loaded, SuratAudio = new AudioDetail { Clip = _surat } },
                "_noteHolder", notes, "_isPositifDirection", true, "_notePrefab", RecordedNote("Note", new Sprite()), "_noteHoldPrefab", RecordedNote("Hold End", holdEnd),
                "_firstPointer", Host.Add<Mover>(pointer), "_touchArea", area.transform);
            line.SetActive(true);
            Engine.Frame();
            // One text per note, numbered in child order.
            Assert.Equal(new[] { "0", "1", "2" }, notes.GetComponentsInChildren<Text>().Select(t => t.text));
            Assert.Equal(0f, notes.GetChild(0).position.y, 2);
            Assert.Equal(loaded[0].Position - loaded[1].Position, notes.GetChild(1).position.y, 2); // the positions are turned round for the positive direction, on a copy
            Assert.True(notes.GetChild(1).GetComponent<Note>().IsHold);
            Assert.Same(holdEnd, notes.GetChild(1).GetComponent<Image>().sprite);

            // The verse plays through the shared AudioManager, not the recorder's own source.
            var music = GARRETRA.AudioManager.Instance;
            while (pointer.transform.position.y < 2.5f) Frame();
            Frame();
            Assert.Contains(music.GetComponents<AudioSource>(), s => s.clip == _surat && s.isPlaying);
        }
    }
}
