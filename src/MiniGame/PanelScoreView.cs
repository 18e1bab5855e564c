/*
 * A score view decorator that refreshes the attached ScoreView and then activates a panel, so
 * every UpdateView call also shows that panel. Subclasses must call base in Awake and OnDestroy.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class PanelScoreView : ScoreViewDecorator
    {
        [SerializeField]
        private GameObject _panel;

        public GameObject Panel { get => _panel; set => _panel = value; }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _panel = null;
        }

        public override void UpdateView()
        {
            base.UpdateView();
            _panel.SetActive(true);
        }
    }
}
