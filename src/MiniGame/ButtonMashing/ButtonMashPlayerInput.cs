/*
 * Turns taps on the left and right buttons into calls to Runner.Tap and plays a sound for the side
 * that tapped. Button clicks go through TapLeft and TapRight, which set a side flag that Tap
 * consumes and clears. Press and release hooks set the hold flags. While a button is held, Update
 * fires an automatic tap each time more than holdTapDelay has built up. Every frame Update also
 * pushes the enabled state and hold state into each button's Animator.
 */
using GARRETRA.Utility;
using UnityEngine.UI;
using UnityEngine;

namespace GARRETRA.MiniGame.ButtonMashing
{
    public class ButtonMashPlayerInput : MonoBehaviour
    {
        private Runner _runner;

        /// <summary>
        /// Side flags that mark which tap sound the next Tap call should play. Tap clears each flag
        /// after playing its sound.
        /// </summary>
        private bool leftTap;
        private bool rightTap;

        public Button LeftButton;
        public Button RightButton;

        public int MaxFingers = 2;
        public AudioDetail OnLeftTapSFX;
        public AudioDetail OnRightTapSFX;

        /// <summary>
        /// Seconds a button must be held before each automatic tap. The counter resets after every
        /// automatic tap, so taps repeat about every 0.2 seconds.
        /// </summary>
        private float holdTapDelay = .2f;

        private bool buttonHeld = false;
        private bool buttonHeldLeft = false;
        private bool buttonHeldRight = false;
        private float counter = 0;

        void Start()
        {
            _runner = GetComponent<Runner>();

            LeftButton.onClick.AddListener(delegate { TapLeft(); });
            RightButton.onClick.AddListener(delegate { TapRight(); });
        }

        private void Update()
        {
            // GetComponent runs on every frame here, and each button must have an Animator with
            // IsActive and IsHold parameters.
            LeftButton.GetComponent<Animator>().SetBool("IsActive", GameManager.Instance.Enabled);
            RightButton.GetComponent<Animator>().SetBool("IsActive", GameManager.Instance.Enabled);

            LeftButton.GetComponent<Animator>().SetBool("IsHold", buttonHeldLeft);
            RightButton.GetComponent<Animator>().SetBool("IsHold", buttonHeldRight);

            if (buttonHeld)
            {
                counter += Time.deltaTime;
                if (counter > holdTapDelay)
                {
                    if (!leftTap)
                    {
                        leftTap = true;
                        Tap();
                        // Resetting the counter after each automatic tap starts the next hold
                        // interval from zero.
                        counter = 0;
                        rightTap = true;
                    }
                    else if (!rightTap)
                    {
                        rightTap = true;
                        Tap();
                        counter = 0;
                        leftTap = true;
                    }
                }
            }
        }

        void OnDestroy()
        {
            LeftButton = null;
            RightButton = null;
            OnLeftTapSFX = null;
            OnRightTapSFX = null;
            _runner = null;
        }

        /// <summary>
        /// The runner moves first, then the flagged side's sound plays and its flag is cleared.
        /// </summary>
        private void Tap()
        {
            _runner.Tap();

            if (leftTap)
            {
                AudioManager.Instance.PlaySFX(OnLeftTapSFX,false);
                leftTap = false;
            }
            if (rightTap)
            {
                AudioManager.Instance.PlaySFX(OnRightTapSFX,false);
                rightTap = false;
            }

        }

        private void TapLeft()
        {
            leftTap = true;
            Tap();
        }

        private void TapRight()
        {
            rightTap = true;
            Tap();
        }

        /// <summary>
        /// Hold changes are ignored while both buttons are non-interactable.
        /// </summary>
        public void HoldButtonLeft()
        {
            if (LeftButton.IsInteractable() || RightButton.IsInteractable())
            {
                buttonHeld = true;
                buttonHeldLeft = true;
            }
        }

        /// <summary>
        /// buttonHeld is one flag shared by both sides, so releasing either button stops automatic
        /// taps even if the other is still held.
        /// </summary>
        public void UnholdButtonLeft()
        {
            if (LeftButton.IsInteractable() || RightButton.IsInteractable())
            {
                buttonHeld = false;
                buttonHeldLeft = false;
            }
        }

        public void HoldButtonRight()
        {
            if (LeftButton.IsInteractable() || RightButton.IsInteractable())
            {
                buttonHeld = true;
                buttonHeldRight = true;
            }
        }

        public void UnholdButtonRight()
        {
            if (LeftButton.IsInteractable() || RightButton.IsInteractable())
            {
                buttonHeld = false;
                buttonHeldRight = false;
            }
        }

        public void EnableButton(bool enabled)
        {
            LeftButton.interactable = enabled;
            RightButton.interactable = enabled;
        }

        /// <summary>
        /// Besides stopping both sounds, this clears buttonHeld so automatic taps stop even when
        /// the buttons are already non-interactable and the release hooks would ignore a release.
        /// </summary>
        public void StopTapSFX()
        {
            AudioManager.Instance.StopSFX(OnLeftTapSFX);
            AudioManager.Instance.StopSFX(OnRightTapSFX);
            leftTap = false;
            rightTap = false;
            buttonHeld = false;
        }
    }
}
