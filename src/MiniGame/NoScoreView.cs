/*
 * A decorator whose UpdateView does nothing, so the attached ScoreView's text is never refreshed
 * through it.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class NoScoreView : ScoreViewDecorator
    {
        public override void UpdateView()
        { }
    }
}
