/*
 * Drives the store screen. It opens the store on a tab and fills the item slots from
 * StoreController. It queues the store's windows (notifications, out of credits, VIP, receipts,
 * scratch cards) through StoreWindowManager so they appear one at a time. GetInstance checks for a
 * StoreViewUI in the scene and otherwise asks StoreRootOnDemand to find or load the store root,
 * logging an error when neither exists. The close and out-of-credits buttons hand control back to
 * StoreController, and closing clears the OOCFlow.Showing flag that ShowOutOfCredits sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreViewUI : MonoSingleton<StoreViewUI> {
    [SerializeField] private GameObject storeCamera;
    [SerializeField] private UIButton closeButton;
    [SerializeField] private ItemDisplay[] itemDisplays = new ItemDisplay[0];
    [SerializeField] private GameObject outOfCreditsWindow;
    [SerializeField] private UIButton outOfCreditsButton;
    [SerializeField] private GameObject notificationWindow;
    [SerializeField] private UILabel notificationLabel;
    [SerializeField] private GameObject vipWindow;
    [SerializeField] private StoreReceiptDisplay receiptDisplay;
    [SerializeField] private StoreClubReceiptDisplay clubReceipt;
    [SerializeField] private StoreReceiptConsolidated consolidatedReceipt;
    [SerializeField] private GameObject idolBonusReceipt;
    [SerializeField] private GameObject scratchCardWindow;
    [SerializeField] private UILabel scratchCardLabel;

    public StatViewReplicator statViewReplicator;
    public string specialMode = "none";

    /// <summary>
    /// The tab RefreshTabs reads; OpenStore sets it, and it starts on credits.
    /// </summary>
    private Consumable currentTab = Consumable.credits;

    // The store view, loading the store root on demand.
    public static StoreViewUI GetInstance() {
        // The && consults StoreRootOnDemand, which may clone the store root prefab, only when no
        // StoreViewUI is found; the result is still read from Instance afterwards.
        if (Instance == null && StoreRootOnDemand.Instance == null) {
            Debug.LogError("StoreViewUI: no store in the scene nor in Resources");
        }
        return Instance;
    }

    void Awake() {
        // The buttons are wired once here, so both serialized references must be assigned or Awake
        // throws.
        UIEventListener.Get(closeButton.gameObject).onClick += OnCloseClicked;
        UIEventListener.Get(outOfCreditsButton.gameObject).onClick += OnOutOfCreditsClicked;
    }

    public void OpenStore(Consumable tab = Consumable.credits) {
        currentTab = tab;
        NGUITools.SetActive(storeCamera, true);
        RefreshTabs();
    }

    public void RefreshTabs() {
        // At most one package is requested per slot, and slots past the returned count are hidden;
        // for example, 6 slots and 4 packages hide the last two.
        List<PurchaseModel> packages = StoreController.GetDisplayPurchases(currentTab, itemDisplays.Length);
        for (int i = 0; i < itemDisplays.Length; i++) {
            if (i < packages.Count) {
                itemDisplays[i].Show(packages[i]);
            } else {
                NGUITools.SetActive(itemDisplays[i].gameObject, false);
            }
        }
    }

    public bool StoreCameraActive() {
        return storeCamera.activeInHierarchy;
    }

    public void ShowNotification(string message, PromptType prompt, bool messageIsLocalizationKey) {
        notificationLabel.text = messageIsLocalizationKey ? Localization.Localize(message) : message;
        // The window is queued rather than shown, so it waits behind any store window already
        // open.
        StoreWindowManager.Instance.Add(notificationWindow);
    }

    public void ShowOutOfCredits() {
        // The flag is raised before the window is queued; OnCloseClicked lowers it.
        OOCFlow.Showing = true;
        if (StoreClosedContextHandler.Instance != null) {
            StoreClosedContextHandler.Instance.Context = StoreOpenedContext.OUT_OF_CREDITS;
        }
        StoreWindowManager.Instance.Add(outOfCreditsWindow);
    }

    public void ShowPurchaseFailed() {
        ShowNotification("purchase_failed", PromptType.OK, true);
    }

    public void ShowVipWindow() {
        StoreWindowManager.Instance.Add(vipWindow);
    }

    public void ShowReceipts(PurchaseModel purchased) {
        // The receipt shows the first non-zero amount of the purchase; when there is none, it uses
        // the purchase type's icon with an amount of 0.
        PurchaseModel.EasyAmount amount = purchased.FirstNonZeroEasyAmount();
        if (amount != null) {
            receiptDisplay.Show(amount.Key, amount.Value, 1, ReceiptType.PURCHASE);
        } else {
            receiptDisplay.Show(purchased.PurchaseType, 0m, 1, ReceiptType.PURCHASE);
        }
        StoreWindowManager.Instance.Add(receiptDisplay.gameObject);
        if (purchased.ClubsApplied) {
            // Club points appear only when clubs applied, with the contribution truncated to an
            // int.
            clubReceipt.ShowPointsGained((int)purchased.ClubsContribution);
        }
    }

    public void ShowConsolidatedReceipts(PurchaseModel purchased) {
        consolidatedReceipt.PrepReceipt();
        consolidatedReceipt.ShowReceipt(purchased);
    }

    public void ShowPharaohsIdolBonusReceipt() {
        if (PharaohsIdolBonusReceipt.IsDisplayable) {
            StoreWindowManager.Instance.Add(idolBonusReceipt);
        }
    }

    public void ShowScratchCard(PurchaseModel purchased, string type) {
        // For example, amount 1 and type "gold" give "1 x " followed by the localized
        // "scratch_card_gold".
        scratchCardLabel.text = purchased.ScratchCardAmount + " x " + Localization.Localize("scratch_card_" + type);
        StoreWindowManager.Instance.Add(scratchCardWindow);
    }

    void OnOutOfCreditsClicked(GameObject sender) {
        NGUITools.SetActive(outOfCreditsWindow, false);
        // Hides only this window, then hands control back to StoreController.
        StoreController.Instance.ResumeAfterOutOfCredits();
    }

    void OnCloseClicked(GameObject sender) {
        NGUITools.SetActive(storeCamera, false);
        OOCFlow.Showing = false;
        StoreController.Instance.HandleStoreClose();
    }
}
