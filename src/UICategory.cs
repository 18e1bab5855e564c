using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// A mini-game category in the category carousel.
    /// </summary>
    public class UICategory : MonoBehaviour
    {
        [SerializeField] private GameObject _selectedMark;

        public void SetSelected(bool selected)
        {
            _selectedMark.SetActive(selected);
        }
    }
}
