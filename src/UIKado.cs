using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The gift box for newly unlocked seasons. Tapping it opens it (OnKadoOpened); its animation
    /// raises "Meledak" when it bursts (OnMeledak).
    /// </summary>
    public class UIKado : UIPopup
    {
        [SerializeField] private Button _kadoBtn;
        [SerializeField] private Animator _anim;

        public UnityAction OnKadoOpened;
        public UnityAction OnMeledak;

        public override void Init()
        {
            base.Init();
            GetComponent<AnimationEventBroadcaster>().OnEventRaises = OnEventRaises;
            UIUtility.SetButtonAction(_kadoBtn, delegate
            {
                _kadoBtn.interactable = false;
                _anim.SetTrigger("Open");
                if (OnKadoOpened != null)
                    OnKadoOpened();
            });
        }

        public void PlayBurst()
        {
            _anim.SetTrigger("Burst");
        }

        private void OnEventRaises(string key)
        {
            if (key == "Meledak" && OnMeledak != null)
                OnMeledak();
        }
    }
}
