/*
 * Shows one requested ingredient and its quantity label in the goal panel. Setting Food copies
 * only the given ingredient's Type onto the panel's own FoodIngredient, which swaps its sprite.
 * The ingredient is then shown but cannot be dragged, and its tick is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.PilihMakan
{
    public class FoodIngredientGoal : MonoBehaviour
    {
        [SerializeField]
        private FoodIngredient _foodIngredient;     

        [SerializeField]
        private Text _quantity;

        #region PUBLIC PROPERTY
        public FoodIngredient Food
        {
            set
            {
                _foodIngredient.Type = value.Type;
                _foodIngredient.EnableGraphicComponent();
                // This must come after EnableGraphicComponent, which turns interaction back on.
                _foodIngredient.SetInteractable(false);
                _foodIngredient.SetTickVisibility(false);
            }
            get
            {
                return _foodIngredient;
            }
        }
        #endregion

        #region PUBLIC METHOD
        public void SetQuantityText()
        {
            // Example: a quantity of 3 shows as x3.
            _quantity.text = "x" + _foodIngredient.Quantity;
        }

        public void SetQuantityText(int value)
        {
            _quantity.text = "x" + value;
        }

        public void SetQuantityText(string text)
        {
            _quantity.text = text;
        }
        #endregion
    }
}
