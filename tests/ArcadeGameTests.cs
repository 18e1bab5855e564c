using GARRETRA.MiniGame.ButtonMashing;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ArcadeGameTests : GameTest
    {
        [Fact]
        public void ButtonMashingTappingPastTheAIRivalScoresTheTimeLeft()
        {
            var scene = ButtonMashingScene.Build(RivalType.AI);
            scene.Ui.Play();
            scene.Mash(100);
            float left = scene.Timer.GetCurrentTimer();
            Assert.InRange(left, 17f, 19f);
            Assert.Equal(("Star Score Result 3 Star", ((int)(left * 10000f / 2.25f)).ToString()), ArcadeScene.Result());
        }

        [Fact]
        public void ButtonMashingCatchingThePaperScoresAndLettingItGoGivesNoStar()
        {
            var scene = ButtonMashingScene.Build(RivalType.Paper);
            scene.Ui.Play();
            scene.Mash(56);
            Assert.True(Engine.RunUntil(() => ArcadeScene.Result().Name != null, 15f));
            Assert.Equal("Star Score Result 3 Star", ArcadeScene.Result().Name);

            Engine.Reset();
            scene = ButtonMashingScene.Build(RivalType.Paper);
            scene.Ui.Play();
            scene.Mash(20);
            Assert.True(Engine.RunUntil(() => ArcadeScene.Result().Name != null, 30f));
            Assert.Equal(("Star Score Result 0 Star", "0"), ArcadeScene.Result());
        }
    }
}
