using Example;
using GARRETRA;
using GARRETRA.PAC;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Narration, dialog and hints in an episode.</summary>
    public class EpisodeTextTests : GameTest
    {
        private static NarrativeInfo Line(string text, float voice = 0f)
        {
            return new NarrativeInfo { Text = text, Audio = new AudioDetail { Clip = voice > 0 ? AudioClip.Create(text, voice) : null } };
        }

        [Fact]
        public void NarrationTypesInStepWithItsVoiceAndSkipCompletesThenAdvances()
        {
            var scene = EpisodeScene.Build();
            scene.Block("Start", scene.Command<NarrativeCommand>("_texts", new[] { Line("Assalamualaikum", 3f), Line("Hi") }), scene.Noted());

            Engine.Run(1.5f);
            Assert.InRange(scene.NarrationText.text.Length, 6, 8);
            Assert.StartsWith(scene.NarrationText.text, "Assalamualaikum");
            Host.Tap(scene.NarrationSkip);
            Engine.Frame();
            Assert.Equal("Assalamualaikum", scene.NarrationText.text);

            Host.Tap(scene.NarrationSkip);
            Engine.Run(1f);
            Assert.Equal("Hi", scene.NarrationText.text);
            Assert.Empty(scene.Ran);
            Host.Tap(scene.NarrationSkip);
            Engine.Run(0.2f);

            Assert.Equal(new[] { "Start" }, scene.Ran);
            Assert.False(NarrativeTextDisplayer.Instance.IsOpen);
        }

        [Fact]
        public void WithAutoDialogALineAdvancesThreeSecondsAfterItEnds()
        {
            var scene = EpisodeScene.Build();
            GameData.Instance.AutoDialog = true;
            scene.Block("Start", scene.Command<NarrativeCommand>("_texts", new[] { Line("Hi") }), scene.Noted());

            Engine.Run(2.5f);
            Assert.Empty(scene.Ran);
            Engine.Run(1f);
            Assert.Equal(new[] { "Start" }, scene.Ran);
        }

        [Fact]
        public void ANarrationThatComesWhileTheBoxIsOpenWaitsItsTurnAndBothBlocksGoOn()
        {
            var scene = EpisodeScene.Build();
            scene.Block("Start", scene.Command<NarrativeCommand>("_texts", new[] { Line("First") }), scene.Noted());
            scene.Block("Other", scene.Command<NarrativeCommand>("_texts", new[] { Line("Second") }), scene.Noted(),
                scene.Command<WaitDialogAndNarrativeCompleted>(), scene.Noted());
            Engine.Run(1f);

            scene.Game.Flowchart.ExecuteBlock("Other");
            Engine.Run(1f);
            Assert.Equal("First", scene.NarrationText.text);
            Host.Tap(scene.NarrationSkip);
            Engine.Run(1f);

            Assert.Equal("Second", scene.NarrationText.text);
            Assert.Equal(new[] { "Start" }, scene.Ran);
            Host.Tap(scene.NarrationSkip);
            Engine.Run(0.2f);
            Assert.Equal(new[] { "Start", "Other", "Other" }, scene.Ran);
        }

        [Fact]
        public void DialogShowsTheSpeakersNameAndFaceMakesThemTalkAndPlacesTheGridBubble()
        {
            var scene = EpisodeScene.Build();
            var face = new Sprite { name = "smile" };
            Host.Add<CharacterProfile>(scene.Jana.gameObject, "_name", "Jana", "_icons", new[] { new CharacterProfile.CharacterIcon { Name = "happy", Icon = face, GridIcon = face } });
            var line = new DialogInfo { Speaker = scene.Jana, Icon = "happy", Text = "Halo", Audio = new AudioDetail() };
            var bubble = new DialogInfo { DefaultDialog = false, Grid = UIGridDialog.Grid.TopRight, CurugPos = UIGridDialog.CurugPos.BottomLeft, Speaker = scene.Jana, Text = "Ayo", Audio = new AudioDetail() };
            scene.Block("Start", scene.Command<DialogCommand>("_dialogs", new[] { line, bubble }), scene.Noted());
            var skeleton = scene.Jana.CharacterSkeletonAnimation;

            Engine.Run(0.2f);
            Assert.Equal("Jana", scene.DialogName.text);
            Assert.Same(face, scene.DialogIcon.sprite);
            Assert.Equal("talk", skeleton.state.GetCurrent(0).Name);
            Engine.Run(1f);
            Assert.Equal("Halo", scene.DialogText.text);
            Host.Tap(scene.DialogSkip);
            Engine.Run(1f);

            Assert.Equal("Ayo", scene.GridText.text);
            Assert.Equal(new Vector2(176f, 105f), scene.Grid.transform.Find("Panel").GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(new Vector2(-91f, -57f), scene.Grid.transform.Find("Panel/Curug").GetComponent<RectTransform>().anchoredPosition);
            Host.Tap(scene.GridSkip);
            Engine.Run(0.2f);
            Assert.Equal(new[] { "Start" }, scene.Ran);
            Assert.False(scene.Game.IsTextDisplayerOpen);
        }

        [Fact]
        public void AHintShowsItsTextAndContinuesWhenClosed()
        {
            var scene = EpisodeScene.Build();
            scene.Block("Start", scene.Command<HintCommand>("_text", "Cari lampu"), scene.Noted());

            Engine.Run(2f);
            Assert.True(scene.HintPanel.activeSelf);
            Assert.Equal("Cari lampu", scene.HintText.text);
            Host.Tap(scene.HintSkip);
            Engine.Frame();

            Assert.False(scene.HintPanel.activeSelf);
            Assert.Equal(new[] { "Start" }, scene.Ran);
        }
    }
}
