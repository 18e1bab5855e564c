/*
 * Open makes one button from the prefab under the holder for each child, labelled with its name,
 * then shows the popup; a tap closes it and passes that child's list index to selectAction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// One button for each of the account's children; choosing one closes the list.
    /// </summary>
    public class UISelectChild : UIPopup
    {
        [SerializeField] private Button _childButtonPrefab;
        [SerializeField] private RectTransform _holder;

        public void Open(List<PlayerProgress> childs, UnityAction<int> selectAction)
        {
            for (int i = 0; i < childs.Count; i++)
            {
                // A copy made in each pass, because a lambda capturing i would see its last value,
                // childs.Count, on every button.
                int index = i;
                Button button = Instantiate(_childButtonPrefab);
                button.transform.SetParent(_holder, false);
                button.GetComponentInChildren<Text>().text = childs[i].Name;
                button.onClick.AddListener(delegate
                {
                    Close();
                    selectAction(index);
                });
            }
            Open();
        }
    }
}
