using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// The mark on the ground where the player was sent by a tap, shown until the player arrives.
    /// </summary>
    public class ClickMark : Singleton<ClickMark>
    {
        [SerializeField] private GameObject _mark;

        public void ShowMark(Vector3 position)
        {
            _mark.transform.position = position;
            _mark.SetActive(true);
        }

        public void HiddenMark()
        {
            _mark.SetActive(false);
        }
    }
}
