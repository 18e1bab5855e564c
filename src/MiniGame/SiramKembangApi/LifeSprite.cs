/*
 * Shows the remaining lives as a sprite indexed by the life count, so a life passed in must lie
 * between 0 and Length - 1; the last entry is shown at start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.SiramKembangApi
{
    [RequireComponent(typeof(Image))]
    public class LifeSprite : MonoBehaviour
    {
        [SerializeField] private Sprite[] _lifeSprites;

        private Image _img;

        private void Start()
        {
            _img = GetComponent<Image>();
            _img.sprite = _lifeSprites[_lifeSprites.Length - 1];
        }

        public void ChangeSprite(int life)
        {
            _img.sprite = _lifeSprites[life];
        }
    }
}
