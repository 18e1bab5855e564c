using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PilihMakanGameManager = GARRETRA.MiniGame.Masak.MasakGameManager;
using GARRETRA.MiniGame.PilihMakan;


namespace GARRETRA.MiniGame.PilihMakan
{
    /// <summary>
    /// Menerima pengaturan dan logic dari FoodIngredient. Script ini punya logic FoodItem
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(Image))]
    public class FoodItem : FoodIngredient
    {
        #region SERIALIZABLE FIELD
        [Header("Food Item")]
        //Game Object tempat food item akan di letakkan
        [SerializeField]
        protected GameObject Piring;

        /// <summary>
        /// Static and shared by all FoodItems. ReplacePlate must run first to create it, because
        /// ClearPlate and ProccessOnEndDrag assume it exists.
        /// </summary>
        protected static List<FoodItem> FoodAvailableOnPlate;
        #endregion

        #region ENUM
        /// <summary>
        /// Enum Type startIdx yang pernah terjadi di dalam food ingredient
        /// harap di update jika ada penambahan baru, agar dapat menentukan spawn point yang akan dipilih jika drop area tidak tepat waktu
        /// </summary>        
        public enum FoodTypeStartIdx
        {
            /// <summary>
            /// Each value is the first type index of its group. Nasi is 0, Lauk is 1 to 6, SideDish
            /// is 7 to 9, and 10 and above is everything else.
            /// </summary>
            Nasi = 0,
            Lauk = 1,
            SideDish = 7,
            LainLain = 10
        }
        #endregion

        #region SPAWN METHOD
        /// <summary>
        /// Memudarkan makanan di plate dan menghapus makanan tersebut
        /// </summary>
        /// <returns></returns>
        public static IEnumerator ClearPlate()
        {
            // Every item starts its vanish animation first. Half a second later all of them are
            // destroyed together.
            int loopCount = FoodAvailableOnPlate.Count;
            for (int i = 0; i < loopCount; i++)
            {
                FoodAvailableOnPlate[i].PlayVanishingAnim();
            }

            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < loopCount; i++)
            {
                // The null check covers items that were destroyed elsewhere during the wait.
                if (FoodAvailableOnPlate[i] != null)
                    Destroy(FoodAvailableOnPlate[i].gameObject);
            }

            FoodAvailableOnPlate.Clear();
        }

        /// <summary>
        /// Menghapus makanan di plate
        /// </summary>
        /// <returns></returns>
        public static void ReplacePlate()
        {
            // The first call creates the list. Later calls destroy the items still on the plate
            // and empty it.
            if (FoodAvailableOnPlate == null)
            {
                FoodAvailableOnPlate = new List<FoodItem>();
            }
            else
            {
                int loopCount = FoodAvailableOnPlate.Count;
                for (int i = 0; i < loopCount; i++)
                {
                    if (FoodAvailableOnPlate[i] != null)
                        Destroy(FoodAvailableOnPlate[i].gameObject);
                }

                FoodAvailableOnPlate.Clear();
            }

        }
        #endregion

        #region RUNTIME MEMBER
        /// <summary>
        /// Methode ketika drag item dihentikan
        /// Jika dihentikan di piring, cocokan makanan dengan food goal
        /// Code ini tidak akan cocok jika harus spawn banyak item
        /// </summary>
        protected override void ProccessOnEndDrag(PointerEventData eventData)
        {
            Piring = GameObject.Find("Piring");

            if (eventData.pointerEnter != null)
            {
                if (eventData.pointerEnter.name == (PilihMakanGameManager.Instance.Plate.name))
                {
                    bool isCorrect = PilihMakanGameManager.Instance.CheckFoodIngredientValidity(this);

                    if (isCorrect)
                    {

                        //saat ini diperlukan operasi yang banyak
                        //sehingga tidak bisa menggunakan metode yang disediakan untuk mengupdate word              
                        PilihMakanGameManager.Instance.OnCorrectAnswer();
                        // A correct drop leaves the dragged item in place and puts a
                        // non-interactable clone on the plate, enlarged 1.35 times.
                        FoodItem clone = Instantiate(this);
                        GameObject spawnPoint = FindSpawnPoint();
                        clone.transform.SetParent(spawnPoint.transform, false);
                        clone.transform.position = spawnPoint.transform.position;
                        clone.SetInteractable(false);
                        clone.transform.localScale = new Vector2(1.35f, 1.35f);
                        FoodAvailableOnPlate.Add(clone);

                        // The dragged item is disabled and Success is reported only when Quantity_
                        // is 0.
                        if(Quantity_ == 0)
                        {
                        SetInteractable(false);
                        PilihMakanGameManager.Instance.Success();
                        }
                    }
                }
            }

            transform.SetParent(MyOldParent);
            transform.SetSiblingIndex(OldSiblingIndex);
            transform.localPosition = OldPosition;

            // The scale is reset to 1 in case the drag changed it.
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Mencari spawnpoint yang akan di gunakan
        /// Sementara thresholdnya agak acak karena noob sekali
        /// method ini menggunakan FoodTypeStartIdx sebagai threshold
        /// </summary>
        /// <returns>GameObject yang akan digunakan untuk spawn</returns>
        private GameObject FindSpawnPoint()
        {
            // Ranges come from FoodTypeStartIdx. For example, Type 8 falls in 7 to 9 and goes to
            // "Spawn SideDish".
            if (Type >= (int)FoodTypeStartIdx.Nasi && Type < (int)FoodTypeStartIdx.Lauk)
            {
                return GameObject.Find("Spawn Nasi");
            }
            else if (Type >= (int)FoodTypeStartIdx.Lauk && Type < (int)FoodTypeStartIdx.SideDish)
            {
                return GameObject.Find("Spawn Lauk");
            }
            else if (Type >= (int)FoodTypeStartIdx.SideDish && Type < (int)FoodTypeStartIdx.LainLain)
            {
                return GameObject.Find("Spawn SideDish");
            }
            else
            {
                // Every type at or above LainLain, and any type outside the ranges above, lands
                // here.
                return GameObject.Find("Spawn Lain-Lain");
            }
        }
        #endregion
    }
}
