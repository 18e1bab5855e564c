/*
 * Serializable data for one movement, filled in the inspector and read by the game manager. The Id
 * is both the dictionary key and the value compared with the expected sequence. The button is what
 * the player taps, and the panel and audio play after a correct pick. The sprite fills the result
 * popup, the answer slot and the description image, and the description text is shown with it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Wudhu
{
    [System.Serializable]
    public class WudhuMovement
    {
        [SerializeField]
        private string _id;
        [SerializeField]
        private Button _buttonAction;
        [SerializeField]
        private GameObject _animationPanel;
        [SerializeField]
        private Sprite _successSymbol;
        [SerializeField]
        private AudioDetail _audio;
        [SerializeField]
        private string _title;
        [SerializeField]
        [TextArea]
        private string _description;
        /// <summary>
        /// Not serialized, so each instance starts accessible; the game manager sets it false once
        /// the movement is completed.
        /// </summary>
        private bool _isAccessable = true;

        public bool IsAccessable
        {
            get { return _isAccessable; }
            set { _isAccessable = value; }
        }
        public AudioDetail Audio
        {
            get { return _audio; }
            set { _audio = value; }
        }
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public Button ButtonAction
        {
            get { return _buttonAction; }
            set { _buttonAction = value; }
        }
        public GameObject AnimationPanel
        {
            get { return _animationPanel; }
            set { _animationPanel = value; }
        }
        public Sprite SuccessSymbol
        {
            get { return _successSymbol; }
            set { _successSymbol = value; }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
}
