/*
 * A score view decorator that adds nothing and simply forwards UpdateView to the attached
 * ScoreView.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class DefaultScoreView : ScoreViewDecorator
    {
        public override void UpdateView()
        {
            base.UpdateView();
        }
    }
}
