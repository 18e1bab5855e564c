/*
 * Marks a place on the stage where GameManager parks a HiddenObject. GameManager reads
 * SpawnSortingOrder to draw the item one order below this point. While the game is Enabled, Update
 * copies the chosen emerge direction into the attached item every frame. The int cast in Update
 * works because the enum's declaration order matches the cases of HiddenObject's direction switch.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PetakUmpet
{
    public class SpawnPoint : MonoBehaviour
    {
        #region SERIALIZABLE FIELDS

        [System.Serializable]
        private enum Direction { Up, Right, Down, Left };
        
        /// <summary>
        /// Direction enum value defines where the hidden object should emerge
        /// 
        /// 0 : Up
        /// 1 : Right
        /// 2 : Down
        /// 3 : Left
        /// </summary>
        [SerializeField]
        private Direction _showingDirection;
                
        /// <summary>
        /// GameManager.SpawnObject assigns this at run time, replacing any value set in the
        /// inspector.
        /// </summary>
        [SerializeField]
        private HiddenObject _attachedHiddenObject;

        #endregion

        #region PRIVATE MEMBERS

        private int _spawnSortingOrder;

        #endregion

        #region CONSTRUCTORS

        public SpawnPoint() : base()
        {
        }

        #endregion

        #region PUBLIC PROPERTIES

        public HiddenObject AttachedHiddenObject
        {
            get
            {
                return _attachedHiddenObject;
            }

            set
            {
                _attachedHiddenObject = value;
            }
        }

        public int SpawnSortingOrder
        {
            get
            {
                return _spawnSortingOrder;
            }
        }
        #endregion

        #region UNITY METHODS

        private void Start()
        {
            // GetComponentInParent checks this object itself before its ancestors, so a renderer
            // here is used first.
            _spawnSortingOrder = GetComponentInParent<SpriteRenderer>().sortingOrder;
        }

        private void Update()
        {
            if (GameManager.Instance.Enabled)
                if (_attachedHiddenObject != null)
                {
                    // The direction is pushed every frame, so a point that receives a new item
                    // hands it the direction right away.
                    _attachedHiddenObject.Direction = (int)_showingDirection;
                }
        }

        #endregion
    }
}
