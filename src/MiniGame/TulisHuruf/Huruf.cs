using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TulisHuruf
{
    /// <summary>
    /// The letter a set of dots writes; its image is shown when the set is written right.
    /// </summary>
    public class Huruf : MonoBehaviour
    {
        [SerializeField]
        Image _hurufImage;

        public Image HurufImage
        {
            get { return _hurufImage; }
        }
    }
}
