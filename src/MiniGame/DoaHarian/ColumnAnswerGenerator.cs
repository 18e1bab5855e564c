/*
 * ColumnAnswer is serializable data pairing a Rect with a head, tail or body tag.
 * ColumnAnswerGenerator rebuilds a UI grid under _assetHolder. Generate removes the existing
 * children, then creates one row holder per _row entry, filled with as many cell prefabs as that
 * entry says. The first cell of each row is a head, the last is a tail, and the rest are bodies.
 * Finally it sizes _assetHolder from the widest row and the number of rows, using the prefabs'
 * preferred sizes and layout spacing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using GARRETRA.Repository;

namespace GARRETRA.MiniGame.DoaHarian
{
    /// <summary>
    /// Basic mapping data for Column Answer.
    /// </summary>
    [System.Serializable] public class ColumnAnswer
    {
        public enum Position
        {
            Head,
            Tail,
            Body
        }

        #region Private Variables

        [SerializeField]
        private Rect    _rectData   = new Rect(0f, 0f, 0f, 0f);

        /// <summary>
        /// Defaults to Tail and is exposed as PositionType.
        /// </summary>
        [SerializeField]
        private Position    _isHead = Position.Tail;
        #endregion

        #region Getter-Setter

        public Rect RectData
        {
            get
            {
                return _rectData;
            }

            set
            {
                _rectData = value;
            }
        }

        /// <summary>
        /// Position of the part (head, tail or body).
        /// </summary>
        public Position PositionType
        {
            get
            {
                return _isHead;
            }

            set
            {
                _isHead = value;
            }
        }
        #endregion
    }

    public class ColumnAnswerGenerator : MonoBehaviour
    {
        #region Init Member

        [SerializeField]
        private RectTransform           _assetHolder;

        /// <summary>
        /// Each element is the cell count of one row. An empty array makes the LINQ Max call in
        /// Generate throw InvalidOperationException.
        /// </summary>
        [SerializeField]
        private int[]                   _row;
        [SerializeField]
        private PrefabGeneratedHolder   _prefabHolder;

        #endregion

        #region Unity Lifecycle Event 

        private void OnDestroy()
        {
            _assetHolder    = null;
            _prefabHolder   = null;
        }

        #endregion

        #region Public Function(s);

        public void Generate()
        {
            Debug.LogFormat("Child Count : {0}", _assetHolder.childCount);

            //Destroying children
            int childLength = _assetHolder.childCount;

            // DestroyImmediate removes the child at once and shifts the rest down, so index 0 is
            // always the next child. The count is captured before the loop because childCount
            // shrinks as children are removed.
            for(int i = 0; i < childLength; i++)
            {
                var child = _assetHolder.GetChild(0).gameObject;

                DestroyImmediate(child);
            }

            //Get actual size
            int     rowLengthMax    = _row.Max();
            // Width is (widest row - 1) × (head width + row spacing) + tail width, using the head
            // width for every non-tail cell. Example: widest row 4, head width 50, spacing 10,
            // tail width 60 gives 3 × 60 + 60 = 240.
            float   actualWidth     = (rowLengthMax - 1) * (_prefabHolder.HeadHolderPrefab.GetComponent<LayoutElement>().preferredWidth 
            + _prefabHolder.RowHolderPrefab.GetComponent<HorizontalLayoutGroup>().spacing) + _prefabHolder.TailHolderPrefab.GetComponent<LayoutElement>().preferredWidth;

            //initiating layout
            int     RowLength   = _row.Length;
            float   Spacing     = _assetHolder.GetComponent<VerticalLayoutGroup>().spacing;

            // Height is rows × row height + spacing × (rows - 1). Example: 3 rows of height 40
            // with spacing 5 gives 120 + 10 = 130.
            float   actualHeight    = RowLength * _prefabHolder.RowHolderPrefab.GetComponent<LayoutElement>().preferredHeight + Spacing * (RowLength - 1);

            for(int i = 0; i < _row.Length; i++)
            {
                GameObject RowHolder    = Instantiate(_prefabHolder.RowHolderPrefab);
                RowHolder.name          = "Row" + i;

                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position.
                RowHolder.transform.SetParent(_assetHolder, false);

                // A one-cell row gets only a head, a two-cell row gets a head and a tail, and a
                // zero-cell row leaves an empty row holder.
                for(int j = 0; j < _row[i]; j++)
                {
                    //Return as head if iteration equal to 0
                    //Return as tail if iteration equal to max
                    //return as body if somewhere in between
                    GameObject instantiatedObj = (j == 0) ? Instantiate(_prefabHolder.HeadHolderPrefab) : 
                    ((j == (_row[i] - 1)) ? Instantiate(_prefabHolder.TailHolderPrefab) : 
                    Instantiate(_prefabHolder.BodyHolderPrefab));

                    instantiatedObj.name    = j.ToString();

                    instantiatedObj.transform.SetParent(RowHolder.transform, false);
                }
            }

            // Applied after building, so the holder matches the computed grid size rather than any
            // size left over from an earlier build.
            _assetHolder.sizeDelta = new Vector2(actualWidth, actualHeight);
        }
        
        #endregion
    }
}
