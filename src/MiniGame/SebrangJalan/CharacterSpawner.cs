/*
 * Creates a draggable character at the spawner's position as its child and gives it the
 * GameManager and the three warning popups it shows. GameManager calls this at start and after
 * each finished crossing.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SebrangJalan
{
    public class CharacterSpawner : MonoBehaviour
    {
        #region Fields

        [Header("PopUps")]
        [SerializeField] private GameObject _characterPrefabs;

        [SerializeField] private GameObject _zebraCrossText;
        [SerializeField] private GameObject _greenLightText;
        [SerializeField] private GameObject _carWarningText;

        [SerializeField] private GameManager _gameManager;

        #endregion

        #region Custom Function
        public void SpawnCharacter()
        {
            var character = Instantiate(_characterPrefabs);
            character.transform.position = transform.position;
            character.transform.SetParent(transform);

            // The prefab must carry a SebrangJalanDragHandler, because its fields are set right
            // after instantiation.
            var characterB = character.GetComponent<SebrangJalanDragHandler>();

            characterB.GameMgr = _gameManager;
            characterB.ZebraCrossText = _zebraCrossText;
            characterB.GreenLightText = _greenLightText;
            characterB.CarWarningText = _carWarningText;
        }
        #endregion
    }
}
