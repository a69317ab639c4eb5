/*
 * Keeps one persistent manager that reads the current sale from the sales handler, picks a window
 * prefab for it, creates that window under the sales camera the first time and caches it, hides
 * the other windows and asks the popup manager to open the sales trigger. Checks come from Update
 * every 60 frames, from a delayed check after Start or after resuming from pause, from a global
 * show event and from store close. CheckIn must refresh currentSale before ShowCurrentSale reads
 * it. Awake keeps only the first instance and registers the event listener, which OnDestroy
 * removes.
 */
using Com.EpixCode.Util.Events.EpixEvents;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This object is supposed to be static.
/// It initializes instances of all the preexisting windows + ensures smooth transitions between them.
/// </summary>
public class SaleWindowManager : MonoSingleton<SaleWindowManager>
{
    /// <summary>
    /// Global event that Awake binds to ShowOnClick and OnDestroy unbinds.
    /// </summary>
    public const string ShowSaleWindowEvent = "OnShowSaleWindow";
    /// <summary>
    /// Resources path prefix that LoadSaleWindow joins with a prefab name, for example
    /// "prefabs/SaleWindows/SaleWindow_" followed by the window type.
    /// </summary>
    public const string folder = "prefabs/SaleWindows/";

    /// <summary>
    /// Parent of every created window; HideAll searches only its children, and new windows take its
    /// layer.
    /// </summary>
    [SerializeField] GameObject salesCamera;
    /// <summary>
    /// Background that is activated when any window is active
    /// </summary>
    [SerializeField, Tooltip("Background that is activated when any window is active")]
    public UIPanel background = null;
    
    /// <summary>
    /// Written only by CheckIn; when it is null, ShowCurrentSale does nothing.
    /// </summary>
    Sale currentSale;
    SaleWindow currentWindow;

    /// <summary>
    /// Windows already created, keyed by prefab name; an entry whose object was destroyed compares
    /// equal to null and gets loaded again.
    /// </summary>
    Dictionary<string, SaleWindow> saleWindows;
    /// <summary>
    /// Set by SetSaleAndShow and cleared after one ShowCurrentSale; its negation is the second
    /// argument to EnableWindow.
    /// </summary>
    bool forceOverMonolith;
    int currentFrame = 0;
    static bool simulateForceShow = false;
    /// <summary>
    /// Static, so it outlives scene loads; any later instance sees true in Awake and destroys
    /// itself.
    /// </summary>
    static bool initialized = false;
    bool isLobby { get { return Game.currentScene == Game.GameScenes.mainMenu; } }

    public void UpdateProgression()
    {
        CheckIn();
        // Shows the sale only if it is unseen and the main menu is the current scene.
        ShowOnlyIfNewSale();
    }

    public void ShowCurrentSale(int priority = 110)
    {
        // Picking the window comes before HideAll so the chosen window stays open; if the pick is
        // null, HideAll hides every window and the method returns.
        if (currentSale != null)
        {
            currentWindow = PickWindowForSale(currentSale);
            HideAll(currentWindow);

            if (currentWindow == null)
            {
                return;
            }

            currentWindow.SetCurrentSale(currentSale);
            currentWindow.CheckIn();

            ConnectionlessPopupManager.EnableWindow<SalesTrigger>(priority, !forceOverMonolith);
            forceOverMonolith = false;
        }
    }

    public void SetSaleAndShow(SaleType saleType, bool forceOverMonolith = false, int priority = 110, float price = 0)
    {
        this.forceOverMonolith = forceOverMonolith;
        // The forced sale is read back through CheckIn before showing, so currentSale matches it.
        DefaultHandler<SalesHandler>.Instance.ForceSpecificSale(saleType, price);
        CheckIn();
        ShowCurrentSale(priority);
    }

    public void SaleExpired()
    {
        UpdateProgression();
    }

    public void ShowOnClick(IEventObject evento = null)
    {
        ShowCurrentSale(110);
    }

    public void ShowWindow()
    {
        if (currentWindow)
        {
            currentWindow.Show();
        }
        else
        {
            // With no window assigned, it posts OnSalesClosed and logs an error instead of
            // showing.
            NotificationCenter.DefaultCenter.PostNotification(this, "OnSalesClosed");
            Debug.LogError("SaleWindowManager.ShowWindow() called but no current sale window is assigned! CurrentSale: " + (currentSale == null ? "null" : currentSale.saleType.ToString()));
        }
    }

    public void CloseCurrentWindow()
    {
        if (currentWindow) { currentWindow.Hide(); }
    }

    public void Purchase()
    {
        // Hides every window, the current one too, then buys using the current sale's purchase id.
        HideAll(null);
        PurchaseProxy.PurchaseSale(SalesHandler.GetPurchaseIdBySale(currentSale));
    }

    public static void SimulateStart(bool forceShow = false)
    {
        if (SaleWindowManager.Instance == null) { Debug.LogWarning("CS:::null"); return; }
        simulateForceShow = forceShow;
        // Adds 3 s to the 2 s base delay in DoAsync, so the check runs after 5 s.
        MonoSingleton<SaleWindowManager>.Instance.DoAsync(3f);
    }

    void CheckIn(IEventObject evento = null)
    {
        currentSale = DefaultHandler<SalesHandler>.Instance.GetCurrentSale();
    }

    private void ShowOnlyIfNewSale()
    {
        if (currentSale != null && !currentSale.seen && isLobby)
        {
            ShowCurrentSale(110);
        }
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        // Only resuming (pauseStatus false) schedules a check; pausing does nothing.
        if (!pauseStatus)
            DoAsync();
    }

    private void DoAsync(float simulatedDelay = 0)
    {
        // The check runs after 2 s plus simulatedDelay.
        MonoSingletonSelfGenerating<AsyncExecution>.Instance.Async(() => InvokedCheckIn(), 2f + simulatedDelay);
    }

    private void InvokedCheckIn()
    {
        //Catch deeplink sale purchase
        if(DeeplinkComponent.Promo != SaleType.none)
        {
            // A pending deeplink promo is shown at priority 115; then Promo is reset to none and
            // the price to 1.99, so the promo is consumed once.
            this.SetSaleAndShow(DeeplinkComponent.Promo, false, 115, DeeplinkComponent.PromoPrice);
            DeeplinkComponent.Promo = SaleType.none;
            DeeplinkComponent.PromoPrice = 1.99f;
        }
        this.CheckIn();
        this.ShowOnlyIfNewSale();
    }

    public void ShowBackground(bool state)
    {
        if (background) { NGUITools.SetActive(background.gameObject, state); }
    }

    public void OnStoreClose(PurchaseModel currentPurchase)
    {
        // Reacts only when the closed purchase carries the Show_Sale_After_Store instruction.
        if(!currentPurchase.ContainsInstruction(PurchaseCommands.Show_Sale_After_Store))
            return;

        CheckIn();
        ShowCurrentSale(110);
    }

    void Start()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, "OnSaleStarted");
        DoAsync();
    }

    void OnDestroy()
    {
        EventExtension.RemoveGlobalEventListener(this, ShowSaleWindowEvent, ShowOnClick);
    }

    void Update()
    {
        currentFrame++;
        // Resets the counter at 60, so progression is checked once every 60 frames.
        if (currentFrame % 60 == 0) { currentFrame = 0; UpdateProgression(); }
    }

    void Awake()
    {
        if (!initialized)
        {
            DontDestroyOnLoad(this.gameObject);
            EventExtension.AddGlobalEventListener(this, ShowSaleWindowEvent, ShowOnClick, 1);
            // Only the first instance subscribes and creates the cache.
            if (saleWindows == null) { saleWindows = new Dictionary<string, SaleWindow>(); }
            initialized = true;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// The parameter hides the field of the same name; passing null hides every window under the
    /// sales camera.
    /// </summary>
    public void HideAll(SaleWindow currentWindow = null)
    {
        SaleWindow[] existingWins = salesCamera.GetComponentsInChildren<SaleWindow>();
        for (int i = 0; i < existingWins.Length; i++)
            if (existingWins[i] != currentWindow) { existingWins[i].Hide(); }
    }

    SaleWindow PickWindowForSale(Sale sale)
    {
        // Maps the sale to a prefab name, for example normal_sale with window type X to
        // "SaleWindow_X". The subscription case and unknown types return null.
        switch (sale.saleType)
        {
            case SaleType.normal_sale:
                return LoadSaleWindow("SaleWindow_" + sale.saleWindowType.ToString());
            case SaleType.non_purchasers_reminder:
            case SaleType.vip_reminder:
                // Appending the enum gives its name, so vip_reminder becomes
                // "ReminderWindow_vip_reminder".
                return LoadSaleWindow("ReminderWindow_" + sale.saleType);
            case SaleType.game_of_the_week:
                return LoadSaleWindow(sale.saleType.ToString());
            case SaleType.subscription:
                // The subscription window opens through the popup manager. The null return makes
                // ShowCurrentSale stop after hiding the other windows.
                ShowSubscriptionWindow();
                return null;
            default:
                if (sale.IsSeasonalSale)
                {
                    return LoadSaleWindow(sale.saleType.ToString());
                }
                else if (sale.IsTimedSale)
                {
                    return LoadSaleWindow("SaleWindow_LimitedTimeOffers");
                }
                else
                {
                    Debug.LogError("SaleWindowManager - PickWindowForSale: Error trying to load the GameObject window for sale " + sale.saleType, this);
                    return null;
                }
        }
    }

    private void ShowSubscriptionWindow()
    {
        HideAll(null);
        ConnectionlessPopupManager.EnableWindow<SubscriptionWindow>(128, true);
        // Marks the handler's current sale as seen and saves it, so ShowOnlyIfNewSale does not
        // reopen it.
        DefaultHandler<SalesHandler>.Instance.GetCurrentSale().seen = true;
        DefaultHandler<SalesHandler>.Instance.SaveCurrentSale();
    }

    SaleWindow LoadSaleWindow(string prefabName)
    {
        // A cached window is returned only while its object still exists.
        if (saleWindows.ContainsKey(prefabName) && saleWindows[prefabName] != null)
        {
            return saleWindows[prefabName];
        }
        else
        {
            GameObject saleWindowPrefab = Resources.Load<GameObject>(System.IO.Path.Combine(folder, prefabName));

            if (saleWindowPrefab == null)
            {
                D.LogClientError("NA", "default", this, "SalesHandler :: No  window prefab found for type ", prefabName, ". Skipping LoadPrefab and hoping it exists within some other window root. Check for other errors relating to type ", prefabName);
                return null;
            }

            // Returns null without creating anything if a child of this transform already has the
            // prefab's name.
            if (transform.Find(saleWindowPrefab.name))
                return null;

            var go = NGUITools.AddChild(salesCamera, saleWindowPrefab);
            // Copies the prefab's transform values and name onto the new instance.
            OnLoadedAsset(go, saleWindowPrefab);

            var saleWindow = go.GetComponent<SaleWindow>();

            if (saleWindow == null)
            {
                return null;
            }

            // Replaces a stale entry whose window was destroyed; otherwise adds a new one.
            if (saleWindows.ContainsKey(prefabName))
            {
                saleWindows[prefabName] = saleWindow;
            }
            else
            {
                saleWindows.Add(prefabName, saleWindow);
            }
            return saleWindow;
        }
    }

    void OnLoadedAsset(GameObject go, GameObject prefab)
    {
        Transform t = go.transform;
        t.localPosition = prefab.transform.localPosition;
        t.localRotation = prefab.transform.localRotation;
        t.localScale = prefab.transform.localScale;
        go.layer = salesCamera.layer;
        // Gives the instance the prefab name instead of the "(Clone)" name Unity gives new
        // instances.
        go.name = prefab.name;
    }
}
