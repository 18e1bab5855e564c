/*
 * Marks one item the player must find. It keeps a string id and shows its picture through the
 * SpriteRenderer that RequireComponent guarantees. SetTargetItem sets the id and the rendered
 * sprite together. Anim looks up the Animator on every read and is null when the object has none.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PenglihatanSuper
{
    /// <summary>
    /// Target yang akan ditahan mana yang harus ditemukan pemain
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class TargetItem : MonoBehaviour
    {
        #region SERIALIZABLE FIELDS

        [SerializeField]
        private string _id = null;

        #endregion

        #region PUBLIC PROPERTIES

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public Sprite Sprite
        {
            get
            {
                return GetComponent<SpriteRenderer>().sprite;
            }
        }

        public Animator Anim
        {
            get
            {
                return GetComponent<Animator>();
            }
        }

        #endregion

        #region PUBLIC METHODS

        public void SetTargetItem(string id, Sprite sprite)
        {
            _id = id;
            GetComponent<SpriteRenderer>().sprite = sprite;
        }

        #endregion

    }
}
