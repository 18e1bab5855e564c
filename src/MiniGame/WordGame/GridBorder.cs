/*
 * Forces the word-finding manager to evaluate whenever the pointer enters this object's collider.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.WordGame
{
    public class GridBorder : MonoBehaviour
    {
        void OnMouseEnter()
        {
            WordFindingGameManager.Instance.ForceEvaluate();
        }
    }
}
