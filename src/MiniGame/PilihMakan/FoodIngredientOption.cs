using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.PilihMakan
{
    public class FoodIngredientOption : MonoBehaviour
    {
        [SerializeField]
        private FoodIngredient _foodIngredientItem;

        public FoodIngredient FoodIngredientItem
        {
            set
            {
                // Only the Type is copied, and the option stays draggable.
                _foodIngredientItem.Type = value.Type;
                _foodIngredientItem.EnableGraphicComponent();
                _foodIngredientItem.SetInteractable(true);                
            }
            get
            {
                return _foodIngredientItem;
            }
        }

        /// <summary>
        /// Mengubah warna pada component image milik gameObject ini(script ini terpasang di dalam object) jika object yang terpasang tidak interactable atau jika object sudah siap digunakan(Option yang bisa digunakan)
        /// </summary>
        private void Update()
        {
            // Non-interactable options are greyed to 65% brightness. Alpha stays 1 either way.
            if (_foodIngredientItem.IsInteractable == false)
                GetComponent<Image>().color = new Color(0.65f, 0.65f, 0.65f, 1f);
            else
                GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
    }
}
