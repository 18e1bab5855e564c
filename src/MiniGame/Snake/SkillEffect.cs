/*
 * Shows the snake's active item effects: two fill bars for the speed and drug timers, and a combo
 * badge for stacked speed boosters. SnakeManager writes the public values every frame, and Update
 * redraws from them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Snake
{
    public class SkillEffect : MonoBehaviour
    {
        public Image HotImage;
        public Image DrugImage;
        public SpriteRenderer HotComboUI;
        public GameObject HotComboGameObject;

        public Sprite[] HotComboSprite;

        [HideInInspector]
        public float HotEffectiveness;
        public float DrugEffectiveness;

        public float MaxHotEffectiveness;
        public float MaxDrugEffectiveness;

        public int CurrentHotLevel;

        bool _IsOnLevel2;
        bool _IsOnLevel3;

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            SpriteSetting();
        }

        private void OnDestroy()
        {
            HotImage = null;
            DrugImage = null;
            HotComboUI = null;
            HotComboGameObject = null;
            HotComboSprite = null;
        }

        void SpriteSetting()
        {
            // Fill is remaining time over maximum, so 2.5 of 5 seconds gives 0.5; a maximum of 0
            // gives a non-finite fill.
            HotImage.fillAmount = HotEffectiveness / MaxHotEffectiveness;
            DrugImage.fillAmount = DrugEffectiveness / MaxDrugEffectiveness;
            HotComboEffect();
        }

        private void HotComboEffect()
        {
            // The flags make each badge change apply once when a level is reached, not every
            // frame.
            if (CurrentHotLevel == 2 && !_IsOnLevel2)
            {
                HotComboUI.sprite = HotComboSprite[0];
                HotComboGameObject.SetActive(true);
                _IsOnLevel2 = true;
            }

            if (CurrentHotLevel == 3 && !_IsOnLevel3)
            {
                HotComboGameObject.SetActive(false);
                HotComboUI.sprite = HotComboSprite[1];
                HotComboGameObject.SetActive(true);
                _IsOnLevel3 = true;
            }

            // Any other level hides the badge and clears both flags, so reaching level 2 or 3
            // again shows it anew.
            if (CurrentHotLevel != 2 && CurrentHotLevel != 3)
            {
                HotComboGameObject.SetActive(false);
                _IsOnLevel2 = false;
                _IsOnLevel3 = false;
            }
        }
    }
}
