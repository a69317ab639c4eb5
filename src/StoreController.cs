/*
 * Singleton that forwards store actions to the store view: the buy window, the out-of-credits
 * flow, notifications, purchase results and receipts. TranslatePackages wraps each raw package in
 * a PurchaseModel, and the lookup helpers choose from that list by credits or price, relying on
 * its order. A handled purchase is kept as lastPurchase. HandleStoreClose later passes it to the
 * sale window manager when it carries the sale instruction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class StoreController : MonoSingleton<StoreController>
{
	[Tooltip("Turn on extended debug log information, and enable the many hotkeys (Q W E R T Y U I O P)")]
	[SerializeField]
	protected bool debug = false;

	public static bool LogDebug
	{
		get { return false; }
	}

	PurchaseModel lastPurchase;

	public const string FREE_PACKAGE_ID = "FREE_PACKAGE_1";

	/// <summary>
	/// Floor for the price target in GetDisplayPurchases, so a player whose last purchase was
	/// cheaper than this is centered on a package priced at least this much.
	/// </summary>
	static float minimumPreferredPurchase = 19.99f;

	bool ShowCouponAfterOOC = false;
	public static bool ShouldShowFreeItem
	{
		get
		{
			return false;
		}
	}

	bool ShowBuyWindowAfterOOC = false;

	/// <summary>
	/// Reads StoreRootOnDemand.Instance first and logs an error if it is null; Instance is returned
	/// either way.
	/// </summary>
	public static StoreController GetInstance()
	{
		if (StoreRootOnDemand.Instance == null)
			Debug.LogError("Failed to instantiate Store. :(");
		return Instance;
	}

	public static void UpdateStore()
	{
		if (StoreViewUI.Instance != null)
			StoreViewUI.Instance.RefreshTabs();
	}


	public void ShowBuyWindow(Consumable tab = Consumable.credits, string specialMode = "none")
	{
		StoreViewUI.GetInstance().specialMode = specialMode;
		StoreViewUI.GetInstance().OpenStore(tab);
	}

	public void ShowOutOfCreditsMessage(bool showCouponAfter = false, bool showBuyWindowAfter = false)
	{
		StoreViewUI.GetInstance().ShowOutOfCredits();
		// Sets the flag so the next ResumeAfterOutOfCredits opens the buy window on the credits
		// tab.
		ShowBuyWindowAfterOOC = true;
	}

	public void ResumeAfterOutOfCredits()
	{
		if (ShowBuyWindowAfterOOC)
		{
			ShowBuyWindow();
		}

		// Cleared after each resume, so a later resume without a new out-of-credits message opens
		// nothing.
		ShowBuyWindowAfterOOC = false;
	}

	public void ShowNotification(String message, PromptType prompt = PromptType.OK, bool messageIsLocalizationKey = false)
	{

		StoreViewUI.GetInstance().ShowNotification(message, prompt, messageIsLocalizationKey);
	}

	public void ShowVipWindow()
	{
		StoreViewUI.GetInstance().ShowVipWindow();
	}

	public static void HandlePurchaseFailed(ref PurchaseModel p)
	{
		Instance.lastPurchase = p;
		StoreViewUI.GetInstance().ShowPurchaseFailed();
	}


	public static void HandlePurchased(PurchaseModel p)
	{
		if (LogDebug)
		{
		}

		GetInstance().DoHandlePurchase(p);
    }

    IEnumerator WaitAndDoHandlePurchase(PurchaseModel p)
    {
        yield return new WaitForSeconds(1.0f);
        DoHandlePurchase(p);
    }

    void DoHandlePurchase(PurchaseModel p)
	{
		// Order matters: the purchase is stored and the tabs are refreshed before observers get
		// OnPurchaseCompleted and before receipts appear.
		lastPurchase = p;
		StoreViewUI.GetInstance().RefreshTabs();

		NotifyPurchaseCompleted();

		DisplayReceipts(p);
	}

	void NotifyPurchaseCompleted()
	{
		NotificationCenter.DefaultCenter.PostNotification(GetInstance(), "OnPurchaseCompleted");
	}




	public static PurchaseModel FindLastPurchase()
	{
		string purchaseId = App.Player.MaxItemPurchased;
		if (purchaseId == " ")
			return null;

		var package = PackagesManager.GetPackageById(purchaseId);
		if (package != null)
		{
			return new PurchaseModel(package);
		}

		return null;
	}

	public PurchaseModel GetFreeNewUserPackage()
	{
		// Takes the first credits package in list order, sets its sale price to zero and gives it
		// FREE_PACKAGE_ID; an empty credits list throws here.
		PurchaseModel firstPackage = TranslatePackages(Consumable.credits)[0];
		firstPackage.SalePrice = 0;
		firstPackage.Id = FREE_PACKAGE_ID;

		return firstPackage;
	}

	public void RedeemFreePackage(PurchaseModel freebie)
	{
		// Credits are added with no payment step. It then repeats a paid purchase's follow-up: the
		// free-item flag, scratch card processing, receipts, a server flush and a store refresh.
		App.Player.AddCredits(freebie.Credits);

		// mimicking Purchase()
		PlayerPrefs.SetInt("player_got_free_item", 1);
		PlayerPrefs.Save();

		ScratchCardHandler.Instance.ProcessPurchase(ref freebie);

		DisplayReceipts(freebie);

		ServerHandler.Instance.RequestDataFlush(false);

		UpdateStore();
	}

	public static List<PurchaseModel> GetDisplayPurchases(Consumable con, int numPackagesToGet, PackagePreference preference = PackagePreference.Default)
	{
		var packages = TranslatePackages(con);
		List<PurchaseModel> matchingPackages = new List<PurchaseModel>();

		switch (preference)
		{
			// grab the nearest package to the last one purchased, unless that's cheaper than minimumPreferredPurchase.
			case PackagePreference.Default:
				// Example: a last purchase of 4.99 gives a target of 19.99, while 49.99 stays
				// 49.99; any other preference leaves the list empty.
				matchingPackages = PullNearestPackagesFromList(packages, Mathf.Max(App.Player.LastPurchasePrice, minimumPreferredPurchase), numPackagesToGet);
				break;

		}

		if (LogDebug)
		{
			string str = string.Format("GetDisplayPackages({0}, {1}, {2}) returning [", con, numPackagesToGet, preference);
			foreach (var p in matchingPackages)
				str += p.ToString();
			str += "]";

		}

		return matchingPackages;
	}

	public static PurchaseModel GetNearestPackageToAmount(int credits)
	{
		var packages = TranslatePackages(Consumable.credits);
		// First package in list order with at least the requested credits. If none qualifies,
		// Aggregate keeps the one with the smallest absolute difference, the later one on a tie,
		// and an empty list throws.
		var pkg = packages.FirstOrDefault(p => p.Credits >= credits);
		if (pkg == null)
		{
			pkg = packages.Aggregate((x, y) => (Math.Abs(x.Credits - credits) < Math.Abs(y.Credits - credits)) ? x : y);
		}

		return pkg;
	}

    public static PurchaseModel GetTargetPackageToPrice(Consumable consumable, float priceTarget)
    {
        var packages = TranslatePackages(consumable);

        foreach (var package in packages)
        {
            // Returns the first package whose nonzero TargetSalePrice is above the target,
            // skipping packages with a zero target; otherwise the last package.
            if (package.TargetSalePrice != 0f && priceTarget < package.TargetSalePrice)
                return package;
        }

        return packages[packages.Count - 1];
    }

    public static float[] GetAvailablePricePoints(Consumable consumable)
    {
        var packages = TranslatePackages(consumable);
        List<float> pricepoints = new List<float>();

        foreach(var package in packages)
        {
            if (package.SalePrice > 0f)
                pricepoints.Add(package.SalePrice);
        }

        return pricepoints.ToArray();
    }

	public static System.Collections.Generic.List<PurchaseModel> GetNearestPackagesToPrice(Consumable consumable, float priceTarget, int numToReturn)
	{
		var packages = TranslatePackages(consumable);
		return PullNearestPackagesFromList(packages, priceTarget, numToReturn);
	}

	/// <summary>
	/// The highlight is the first package priced at or above the target, or else the closest by
	/// price. A window of numToDisplay packages is centered on it, or starts at it when
	/// preferredIsCheapestPackage is set, then moved inward until it fits. Example: 6 packages,
	/// highlight at index 5, 3 wanted: start 4 moves to 3, giving indices 3 to 5.
	/// </summary>
	static System.Collections.Generic.List<PurchaseModel> PullNearestPackagesFromList(System.Collections.Generic.List<PurchaseModel> packageCollection, float priceTarget, int numToDisplay, bool preferredIsCheapestPackage = false)
	{
		var highlightPackage = packageCollection.FirstOrDefault(p => p.SalePrice >= priceTarget);
		if (highlightPackage == null)
		{
			highlightPackage = packageCollection.Aggregate((x, y) => (Mathf.Abs(x.SalePrice - priceTarget) < Mathf.Abs(y.SalePrice - priceTarget)) ? x : y);
		}

		if (LogDebug)
		{
		}


		int targetIndex = packageCollection.IndexOf(highlightPackage);
		int end = targetIndex + (numToDisplay / 2);
		int start = targetIndex - (numToDisplay / 2);
		if (preferredIsCheapestPackage)
		{
			end = targetIndex + (numToDisplay);
			start = targetIndex;

			if (LogDebug)
			{
			}
		}

		// When no more packages exist than were asked for, the whole list is returned with no
		// reordering.
		if (numToDisplay < packageCollection.Count)
		{
			while (start < 0)
			{
				++start;
				++end;
			};
			while (start + numToDisplay > packageCollection.Count)
			{
				--start;
				--end;
			}

			if (LogDebug)
			{
			}
			var range = packageCollection.GetRange(start, numToDisplay);
			// The highlighted package is moved to the end of the range, so callers find it last.
			if (range.Contains(highlightPackage))
			{
				range.RemoveAt(range.IndexOf(highlightPackage));
				range.Add(highlightPackage);
			}
			return range;
		}

		if (LogDebug)
		{
		}
		return packageCollection;
	}

	protected void DisplayReceipts(PurchaseModel purchased)
	{
		if (LogDebug)
		{
		}

		// Separate receipts when neither club nor VIP points apply or more than one easy amount is
		// valid; otherwise one consolidated receipt.
		if ((!purchased.ClubsApplied && !purchased.VipApplied) || purchased.EasyAmountsValidCount() > 1)
			StoreViewUI.GetInstance().ShowReceipts(purchased);
		else
			StoreViewUI.GetInstance().ShowConsolidatedReceipts(purchased);

		if (purchased.ContainsInstruction(PurchaseCommands.Show_Remove_Ads_Message))
			StoreViewUI.Instance.ShowNotification("remove_ads_thank_you", PromptType.OK, true);

		StoreViewUI.Instance.ShowPharaohsIdolBonusReceipt();

		if (App.StoreConfig.scratchCardEnabled && purchased.ScratchCardAmount > 0)
		{
			StoreViewUI.GetInstance().ShowScratchCard(purchased, purchased.TypeOfScratchcard);
		}
	}

	public static System.Collections.Generic.List<PurchaseModel> TranslatePackages(Consumable c)
	{
		if (LogDebug)
		{
		}

		// The enum name is the lookup key; the packages keep their source order, which the
		// nearest-package helpers depend on.
		var src_packages = PackagesManager.GetPackages(c.ToString());
		if (src_packages == null)
		{
		}

		List<PurchaseModel> packages = new List<PurchaseModel>();

		foreach (pririto.storage.JsonDictionary package in src_packages)
		{
			PurchaseModel purchase = new PurchaseModel(package);

			packages.Add(purchase);
		}

		return packages;
	}

	public void HandleStoreClose()
	{
		// OnStoreClose goes out to observers such as StoreClosedContextHandler before the sale
		// check runs.
		NotificationCenter.DefaultCenter.PostNotification(this, "OnStoreClose");

		if (SaleWindowManager.Instance != null && lastPurchase != null && lastPurchase.ContainsInstruction(PurchaseCommands.Process_Sale))
		{
			SaleWindowManager.Instance.OnStoreClose(lastPurchase);
		}
	}


}
