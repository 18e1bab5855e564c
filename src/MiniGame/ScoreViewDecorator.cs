/*
 * A base for score view decorators. It requires a ScoreView on the same object, fetches it in
 * Awake, and forwards both Score and UpdateView to it. Subclasses that override Awake or OnDestroy
 * must call base, or _decoratedScoreView stays unset or lingers.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    [RequireComponent(typeof(ScoreView))]
    public abstract class ScoreViewDecorator : MonoBehaviour, IView
    {
        /* Fields */
        protected ScoreView _decoratedScoreView;

        public int Score { get => _decoratedScoreView.Score; set => _decoratedScoreView.Score = value; }

        protected virtual void Awake()
        {
            _decoratedScoreView = GetComponent<ScoreView>();
        }

        protected virtual void OnDestroy()
        {
            _decoratedScoreView = null;
        }

        public virtual void UpdateView()
        {
            _decoratedScoreView.UpdateView();
        }
    }
}
