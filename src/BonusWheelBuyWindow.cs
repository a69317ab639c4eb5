/*
 * Lists three spin packs from SpinWheelPurchaseHandler.SpecialPurchases with their price and spin
 * count, and starts purchases for them or for the fourth, jackpot wedge entry. The wedge button
 * hides while buying and reappears when onPurchaseFail fires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class BonusWheelBuyWindow : MonoBehaviour
{
    public UILabel[] spins = new UILabel[3];
    public UILabel[] price = new UILabel[3];
    public GameObject buy2ndWedgeButton;
    private string[] packId = new string[3];

    /// <summary>
    /// Static, so one failure report reaches every live window, each subscribed in Awake.
    /// </summary>
    public static Action onPurchaseFail = () => { };

    private void Awake()
    {
        BonusWheelBuyWindow.onPurchaseFail += wedgePurchaseFailed;
    }

    private void OnDestroy()
    {
        BonusWheelBuyWindow.onPurchaseFail -= wedgePurchaseFailed;
    }

    private void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        // Entries 0 to 2 must have id, price and chances keys. packId keeps the ids for the
        // PurchasePack methods.
        for (int i=0; i < packId.Length; i++)
        {
            Dictionary<string, string> sp = SpinWheelPurchaseHandler.SpecialPurchases()[i];
            packId[i] = sp["id"];
            price[i].text = "$" + sp["price"];
            spins[i].text = sp["chances"] + " " + Localization.Localize("spins");
        }
    }

    void MakePurchase(string id)
    {
        SpinWheelPurchaseHandler.Purchase(id);
    }

    void PurchasePack1()
    {
        MakePurchase(packId[0]);
    }

    void PurchasePack2()
    {
        MakePurchase(packId[1]);
    }

    void PurchasePack3()
    {
        MakePurchase(packId[2]);
    }

    void JackpotWedgePurchase()
    {
        buy2ndWedgeButton.SetActive(false);
        MakePurchase(SpinWheelPurchaseHandler.SpecialPurchases()[3]["id"].ToString());
    }

    void wedgePurchaseFailed()
    {
        buy2ndWedgeButton.SetActive(true);
    }
}
