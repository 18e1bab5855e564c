using com.kleberswf.lib.core;
using GARRETRA.Utility;
using Stores;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The store: it opens behind the parental gate unless bypass is set (the gate was passed
    /// already). Buying asks the app store; a paid purchase reloads the child, whose unlocked
    /// seasons then show in the gift box.
    /// </summary>
    public class UIPurchasing : UIPopup
    {
        [SerializeField] private Button _buyBtn;
        [SerializeField] private Button _closeBtn;
        [SerializeField] private string _productId;

        public override void Init()
        {
            base.Init();
            UIUtility.SetButtonAction(_buyBtn, Buy);
            UIUtility.SetButtonAction(_closeBtn, Close);
        }

        public void Open(bool bypass)
        {
            if (bypass)
            {
                Open();
                return;
            }

            UIParentalGate gate = MainMenuManager.ShowParentalGate(transform.parent);
            gate.OnCorrectAnswer = Open;
        }

        private void Buy()
        {
            Store.Purchase(_productId, delegate (bool paid)
            {
                if (paid)
                {
                    Close();
                    // The child reloads for the purchase, not for a new start of the menu.
                    Singleton<GameData>.Instance.IsDoingPurchase = true;
                    Singleton<MainMenuManager>.Instance.ForceReloadChild();
                }
                else
                {
                    UIUtility.ShowInfoPopup(transform.parent, "Pembelian belum berhasil.", null);
                }
            });
        }
    }
}
