using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PilihMakanGameManager = GARRETRA.MiniGame.Masak.MasakGameManager;

namespace GARRETRA.MiniGame.PilihMakan
{
    /// <summary>
    /// The CanvasGroup lets SetInteractable switch off both interaction and raycast blocking.
    /// </summary>
    [RequireComponent(typeof(Image), typeof(CanvasGroup))]
    public class FoodIngredient : DragHandler
    {
        #region SERIALIZABLE MEMBER

        [Header("Food Ingredient")]
        [SerializeField]
        protected int Type_;

        [SerializeField]
        protected Image TickImage;

        [SerializeField]
        protected Sprite TransparentImage;

        [SerializeField]
        protected Sprite MyImageToDisplay;

        [SerializeField]
        protected string AppearAnimName;

        [SerializeField]
        protected string CorrectAnswerAnimName;
        #endregion

        #region PRIVATE MEMBER
        protected int OldSiblingIndex;

        protected FoodIngredient TemporaryPlaceholder;

        protected Vector3 OldPosition;
        #endregion

        #region PUNYA GAME MANAGER

        protected int Quantity_;

        protected bool IsInteractable_;

        protected static LevelConfigurations LevelConfig_;

        public static LevelConfigurations LevelConfig
        {
            get { return LevelConfig_; }
            set { LevelConfig_ = value; }
        }

        public static int IngredientTypeCount
        {
            get
            {
                return LevelConfig_.FoodCount();
            }
        }

        public int Type
        {
            get { return Type_; }
            set
            {              
                // Values at or above the configured food count are ignored, so the type and image
                // stay unchanged.
                if (value < IngredientTypeCount)
                {
                    Type_ = value;
                    GetComponent<Image>().sprite = LevelConfig.GetFoodImage(value);
                    // The sprite is cached so EnableGraphicComponent can restore it after
                    // DisableGraphicComponent swaps in the transparent image.
                    MyImageToDisplay = GetComponent<Image>().sprite;
                }
            }
        }

        public int Quantity
        {
            get { return Quantity_; }
            set
            {
                if (Quantity_ < 0)
                    return;
                Quantity_ = value;
            }
        }

        public bool IsInteractable
        {
            get
            {
                return IsInteractable_;
            }
        }

        /// <summary>
        /// Methode ketika drag item dihentikan
        /// Jika dihentikan di piring, cocokan makanan dengan food goal
        /// Code ini tidak akan cocok jika harus spawn banyak item
        /// </summary>
        protected virtual void ProccessOnEndDrag(PointerEventData eventData)
        {

            // The drop target is matched by name against the plate, so the plate object's name
            // must be unique under the pointer.
            if (eventData.pointerEnter != null && eventData.pointerEnter.name == (PilihMakanGameManager.Instance.Plate.name))
            {
                bool isCorrect = PilihMakanGameManager.Instance.CheckFoodIngredientValidity(this);

                if (isCorrect)
                {
                    PilihMakanGameManager.Instance.Success();
                    SetInteractable(false);
                }
            }

            // The item always returns to its original slot, whether or not the drop was correct.
            transform.SetParent(MyOldParent);
            transform.SetSiblingIndex(OldSiblingIndex);
            transform.localPosition = OldPosition;           
        }


        /// <summary>
        /// Memainkan animasi berdasarkan nama animasi
        /// </summary>
        /// <param name="animationName">nama animasi</param>
        protected void PlayAnimation(string animationName)
        {
            // The Animator is enabled only here, just before playing, so it stays idle until an
            // animation is requested.
            Animator animator = this.GetComponent<Animator>();
            //Animation mulai diplay
            animator.enabled = true;
            animator.Play(animationName);
        }


        #endregion

        #region UNITY UI METHODS
        public override void OnBeginDrag(PointerEventData eventData)
        {
            //member dari PUNYA DRAGHANDLER
            OldSiblingIndex = transform.GetSiblingIndex();
            // The parent, sibling index and position are captured before base.OnBeginDrag, because
            // the drag handler may reparent the item.
            Transform oldPlaceholderParent = transform.parent;
            OldPosition = transform.localPosition;            
            base.OnBeginDrag(eventData);


            //member dari PUNYA FOOD INGREDIENT
            TemporaryPlaceholder = Instantiate(this);
            TemporaryPlaceholder.transform.SetParent(oldPlaceholderParent, false);
            TemporaryPlaceholder.transform.SetSiblingIndex(OldSiblingIndex);
            TemporaryPlaceholder.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

        }

        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);
        }
        public override void OnEndDrag(PointerEventData eventData)
        {
            // The placeholder is removed before the item returns, so the sibling index is restored
            // into an unchanged layout.
            Destroy(TemporaryPlaceholder.gameObject);
            TemporaryPlaceholder = null;

            //member dari PUNYA DRAGHANDLER
            base.OnEndDrag(eventData);

            //member dar PUNYA FOOD INGREDIENT
            ProccessOnEndDrag(eventData);
        }
        #endregion

        #region PUBLIC METHOD

        /// <summary>
        /// Untuk dipakai di game manager
        /// </summary>
        public void EnableGraphicComponent()
        {
            gameObject.GetComponent<Image>().enabled = true;
            gameObject.GetComponent<Image>().sprite = MyImageToDisplay;
            gameObject.GetComponentInChildren<Text>().enabled = true;
            SetInteractable(true);
        }

        /// <summary>
        /// Untuk dipakai di game manager
        /// </summary>
        public void DisableGraphicComponent()
        {
            // The Image stays enabled so its event triggers still receive pointer events. Only the
            // sprite becomes transparent.
            gameObject.GetComponent<Image>().enabled = true; //biarkan tetap enabled supaya eventTrigger di component ini tidak hilang                                    
            gameObject.GetComponent<Image>().sprite = TransparentImage;
            gameObject.GetComponentInChildren<Text>().enabled = false;
            SetInteractable(false);
        }

        /// <summary>
        /// Memainkan animasi memudar atau hilang
        /// </summary>
        public void PlayVanishingAnim()
        {
            // Reverse animations must be named as the appear animation name plus "Reversed".
            PlayAnimation(AppearAnimName + "Reversed"); //nama reverse animasi selalu di tambah kata reversed
        }

        /// <summary>
        /// Memainkan animasi correctDelicousAnim
        /// </summary>
        public void PlayCorrectAnim()
        {
            PlayAnimation(CorrectAnswerAnimName);
        }

        /// <summary>
        /// Memainkan animasi muncul
        /// </summary>
        public void PlayEntranceAnim()
        {
            PlayAnimation(AppearAnimName);
        }

        /// <summary>
        /// Mengubah tingkat interkatif dari component food ingredient
        /// </summary>
        /// <param name="value">true untuk interactable, false untuk disengaged</param>
        public void SetInteractable(bool value)
        {
            IsInteractable_ = value;
            CanvasGroup cg = GetComponent<CanvasGroup>();
            cg.interactable = value;
            // blocksRaycasts goes off together with interactable, so a disabled item can't be
            // picked up by a drag.
            cg.blocksRaycasts = value;
        }

        /// <summary>
        /// Set centang apakah berhasil atau tidak
        /// </summary>
        /// <param name="value">true berhasil, false gagal</param>
        public void SetTickVisibility(bool value)
        {
            // Showing the tick also plays the correct-answer animation. Hiding it plays nothing.
            TickImage.gameObject.SetActive(value);

            //Mulai correctDelicousAnim
            if (value == true)
                PlayCorrectAnim();
        }

        /// <summary>
        /// Perlokalan dan efek visual jika di press
        /// Sayangnya, DragHandle old parent jadi null. Yaaaah daripada sakit perut efek visual ini di hapus saja :D
        /// </summary>
        public void OnPointerDown()
        {
        }

        /// <summary>
        /// Perlokalan dan efek visual jika di press
        /// Sayangnya, DragHandle old parent jadi null. Yaaaah daripada sakit perut efek visual ini di hapus saja :D
        /// </summary>
        public void OnPointerUp()
        {
        }
        #endregion
    }   
}
