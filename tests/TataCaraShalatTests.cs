/*
 * Tests for the prayer-movement quiz. Build makes four movements and three answer buttons, each
 * with a wrong mark and a magnifier text, and wires them into the game manager through structs
 * made by reflection. The test checks the shown movement's texts and the Arabic image's aspect
 * ratio, then the Latin and Arabic switch, the recitation sound and the magnifier. It then picks a
 * wrong answer and the right ones until the result. Pick waits until every answer button is
 * enabled before tapping, so the test keeps pace with the game's own transitions.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.TataCaraShalat2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ShalatGame = GARRETRA.MiniGame.TataCaraShalat2.GameManager;

namespace Tests
{
    public class TataCaraShalatTests : GameTest
    {
        private GerakanShalat[] _movements;
        private Button[] _answers;
        private Image[] _wrongMarks;
        private Text[] _magnifiedNames;
        private ShalatGame _game;

        public TataCaraShalatTests()
        {
            Engine.Reset("Tata Cara Shalat");
        }

        /// <summary>A blank image of the given size, as the movement's Arabic text is drawn.</summary>
        private static Sprite Picture(int width, int height)
        {
            return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Each movement's button picture comes from MiniGameScene.Picture, which is how Pick finds
        /// its answer. With a height of 100, the Arabic widths give ratios of 3, 2, 4 and 1.
        /// </summary>
        private static GerakanShalat Movement(string name, int arabicWidth)
        {
            return new GerakanShalat { Id = name.ToLower(), NamaGerakan = name, DeskripsiGerakan = "Bacaan " + name, GerakanSprite = new Sprite(),
                GerakanButtonSprite = MiniGameScene.Picture(name), DeskripsiArab = Picture(arabicWidth, 100), BunyiBacaan = MiniGameScene.Sound(name, 2f) };
        }

        private void Build()
        {
            var ui = MiniGameScene.Build("tata-cara-shalat");
            var canvas = ui.Canvas;
            // The list order is the order asked: Takbir first, then Ruku, Sujud and Salam.
            _movements = new[] { Movement("Takbir", 300), Movement("Ruku", 200), Movement("Sujud", 400), Movement("Salam", 100) };
            _answers = Enumerable.Range(0, 3).Select(i => Host.Button(canvas, "Answer " + i)).ToArray();
            _wrongMarks = Enumerable.Range(0, 3).Select(i => Host.Add<Image>(Host.Child(canvas, "Wrong " + i))).ToArray();
            _magnifiedNames = Enumerable.Range(0, 3).Select(i => Host.Text(canvas, "Magnified Name " + i)).ToArray();
            var soundButton = Host.Button(canvas, "Sound");
            Host.Add<Animator>(soundButton.gameObject);
            var arabic = Host.Add<Image>(Host.Child(canvas, "Arabic Description"));
            // The Arabic image starts at 1:1, so the ratio of 3 checked later comes from the
            // fitter and not from this sprite.
            arabic.sprite = Picture(100, 100);
            var fade = Host.Child(canvas, "Fade");
            var progress = Host.Child(canvas, "Progress");
            Host.Add<Slider>(progress);

            var game = Host.Root("Game Manager");
            Host.Add<WudhuScoringSytem>(game, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 0.75f));
            _game = Host.Add<ShalatGame>(game, ArcadeScene.With(ui.BaseFields,
                "_answerButtonList", MiniGameScene.Structs(typeof(ShalatGame), "OptionButton", 3, i => new object[] { "ButtonHolder", Host.Button(_answers[i], "Holder"),
                    "AnswerButton", _answers[i], "AnswerImage", _answers[i].image, "ButtonAnimator", Host.Add<Animator>(_answers[i].gameObject) }),
                "_wrongIndicator", MiniGameScene.Structs(typeof(ShalatGame), "OptionIndicator", 3, i => new object[] { "WrongIndicator", _wrongMarks[i], "IndicatorAnimator", Host.Add<Animator>(_wrongMarks[i].gameObject) }),
                "_answerMagnifier", MiniGameScene.Structs(typeof(ShalatGame), "AnswerMagnifier", 3, i => new object[] { "AnswerImage", Host.Add<Image>(_magnifiedNames[i].gameObject), "NamaGerakan", _magnifiedNames[i] }),
                "_questionImageHolder", Host.Add<Image>(Host.Child(canvas, "Question")), "_helperImageHolder", Host.Add<Image>(Host.Child(canvas, "Helper")),
                "_latinHolder", Host.Child(canvas, "Latin").GetComponent<RectTransform>(), "_arabicHolder", Host.Child(canvas, "Arabic").GetComponent<RectTransform>(),
                "_textFitter", Host.Add<ImageTextFitter>(arabic.gameObject, "_ratioFitter", Host.Add<AspectRatioFitter>(arabic.gameObject)),
                "_switchButton", Host.Button(canvas, "Switch"), "_soundButton", soundButton,
                "_latinTitleTextHolder", Host.Text(canvas, "Latin Title"), "_descriptionTextHolder", Host.Text(canvas, "Description"),
                "_arabicTitleTextHolder", Host.Text(canvas, "Arabic Title"), "_descriptionImageHolder", arabic,
                "_starTracker", ui.StarTracker(), "_progressBar", Host.Add<ProgressBar>(progress),
                "_defaultConfiguration", new LevelConfiguration { GerakanShalats = _movements }, "_score", ArcadeScene.ScoreView<DefaultScoreView>(canvas, "Score"),
                "_fadeScreenCanvas", Host.Add<FadeScreenCanvas>(fade, "_fadeImage", Host.Add<Image>(fade))));
            // Only the game manager is played; the canvas parts are already in place.
            ui.Play(game);
        }

        /// <summary>
        /// Reads a private field of the game manager by name.
        /// </summary>
        private T Field<T>(string name) { return Host.Get<T>(_game, name); }

        private static bool Playing(AudioClip clip)
        {
            // True when any AudioManager source is playing this clip.
            return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.clip == clip && s.isPlaying);
        }

        /// <summary>Waits until the answers can be tapped, then taps the one that shows the movement's picture.</summary>
        private void Pick(GerakanShalat movement)
        {
            // Waits up to 5 s for every answer to be enabled. First then fails the test if no
            // answer shows this picture.
            Assert.True(Engine.RunUntil(() => _answers.All(a => a.enabled), 5f));
            Host.Tap(_answers.First(a => a.image.sprite == movement.GerakanButtonSprite));
        }

        [Fact]
        public void TheNextMovementIsPickedWithLanguageSoundAndMagnifierAndTheLastRecitationEndsInTheResult()
        {
            Build();
            Assert.Equal("Takbir", Field<Text>("_latinTitleTextHolder").text);
            Assert.Equal("Bacaan Takbir", Field<Text>("_descriptionTextHolder").text);
            // Takbir's Arabic image is 300 by 100, so the ratio is 3.
            Assert.Equal(3f, Host.Get<AspectRatioFitter>(Field<ImageTextFitter>("_textFitter"), "_ratioFitter").aspectRatio, 2);

            // Each tap of the switch swaps which holder is at scale one and which is at scale
            // zero.
            Host.Tap(Field<Button>("_switchButton"));
            Assert.Equal(Vector3.zero, Field<RectTransform>("_latinHolder").localScale);
            Assert.Equal(Vector3.one, Field<RectTransform>("_arabicHolder").localScale);
            Host.Tap(Field<Button>("_switchButton"));
            Assert.Equal(Vector3.one, Field<RectTransform>("_latinHolder").localScale);

            Host.Tap(Field<Button>("_soundButton"));
            Engine.Frame();
            Assert.True(Playing(_movements[0].BunyiBacaan.Clip));
            Assert.True(Field<Button>("_soundButton").GetComponent<Animator>().GetBool("IsPlaying"));

            // The magnifier is added to the parent of the first magnified name, and scale is
            // checked on that object.
            var magnifier = Host.Add<Magnifier>(_magnifiedNames[0].transform.parent.gameObject);
            Engine.Frame();
            magnifier.AddHoldDuration();
            // After 1.1 s of holding, the magnifier is at full scale and shows one of the movement
            // names.
            Engine.Run(1.1f);
            Assert.Equal(Vector3.one, magnifier.transform.localScale);
            Assert.Contains(_magnifiedNames[0].text, _movements.Select(m => m.NamaGerakan));
            magnifier.ResetHoldDuration();
            Assert.Equal(Vector3.zero, magnifier.transform.localScale);

            // A wrong pick: any movement other than Ruku whose button is on screen.
            Pick(_movements.First(m => m != _movements[1] && _answers.Any(a => a.image.sprite == m.GerakanButtonSprite)));
            Engine.Frame();
            // The wrong mark that lines up with the now non-interactable button turns opaque
            // white.
            Assert.Equal(new Color(1, 1, 1, 1), _wrongMarks[_answers.ToList().FindIndex(a => !a.interactable)].color);
            Pick(_movements[1]);
            // The right pick stops Takbir's recitation before the next question.
            Assert.False(Playing(_movements[0].BunyiBacaan.Clip));
            Assert.True(Engine.RunUntil(() => Field<Text>("_latinTitleTextHolder").text == "Ruku", 3f));
            Engine.Frame();
            // Ruku's Arabic image is 200 by 100, so the ratio is 2.
            Assert.Equal(2f, Host.Get<AspectRatioFitter>(Field<ImageTextFitter>("_textFitter"), "_ratioFitter").aspectRatio, 2);

            Pick(_movements[2]);
            Pick(_movements[3]);
            // The last right pick plays Salam's recitation, and the result stays hidden while it
            // plays.
            Assert.True(Engine.RunUntil(() => Playing(_movements[3].BunyiBacaan.Clip), 3f));
            Assert.Null(MiniGameScene.Result);
            MiniGameScene.AssertResult(3, "9966", 5f);
        }
    }
}
