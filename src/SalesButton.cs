/*
 * Drives a sale button that hides its children when there is no sale and, when a sale exists,
 * shows them, styles them for the sale type and, in the main menu, shows a countdown. OnEnable
 * records whether the scene is the main menu and, after 2 s, starts a once-a-second SlowRefresh;
 * OnDisable cancels it. In the main menu each refresh also calls
 * SaleWindowManager.UpdateProgression.
 */
using Com.EpixCode.Util.Events.EpixEvents;
using System;
using UnityEngine;

public class SalesButton : MonoBehaviour
{
    /// <summary>
    /// Days, hours, minutes and seconds in two digits each; 1 day 2 h 3 min 4 s shows
    /// "01:02:03:04".
    /// </summary>
    private const string daysformat = "{0:00}:{1:00}:{2:00}:{3:00}";
    /// <summary>
    /// Hours are always shown as "00" and only minutes and seconds are filled in, so 1 h 5 min 9 s
    /// shows "00:05:09".
    /// </summary>
    private const string format = "00:{0:00}:{1:00}";

    [SerializeField] GameObject otherSalesLabelGroup;
    [SerializeField] UILabel countdownLabel;
    [SerializeField] UILabel saleLabel;
    [SerializeField] UISprite background;

    [SerializeField] GameObject seasonalSalesLabelGroup;
    [SerializeField] UISprite seasonalSaleIcon;
    [SerializeField] UILabel seasonalCountdownLabel;
    [SerializeField] UILabel seasonalSaleLabel;
    [SerializeField] Color labelOutLineDefault;
    [SerializeField] Color labelOutLineBlackFriday;

    private bool isLobbyButton;
    private bool updateSaleLabel;
    /// <summary>
    /// The sale type last styled; UpdateButtonStyle returns at once while the current sale has this
    /// type.
    /// </summary>
    private SaleType saleType;
    /// <summary>
    /// Chosen by UpdateButtonStyle; while it is null, no countdown is written.
    /// </summary>
    private UILabel currentCountdownLabel;
    private TimeSpan diff;

    void Start()
    {
        // The sale label text is replaced only when the label is assigned and subscriptions are
        // enabled.
        updateSaleLabel = saleLabel != null && App.StoreConfig.SubscriptionsEnabled;
    }

    void OnDisable()
    {
        CancelInvoke("SlowRefresh");
    }

    void OnEnable()
    {
        NGUITools.SetActiveChildren(gameObject, false);
        isLobbyButton = (Game.currentScene == Game.GameScenes.mainMenu);

        MonoSingletonSelfGenerating<AsyncExecution>.Instance.Async(() => StartUpdate(), 2f);
    }

    void StartUpdate()
    {
        // The first refresh comes 0.1–0.3 s after the 2 s delay, then repeats every second.
        InvokeRepeating("SlowRefresh", UnityEngine.Random.Range(0.1f, 0.3f), 1.0f);
    }

    void SlowRefresh()
    {
        if (DefaultHandler<SalesHandler>.Instance == null) { return; }
        Sale currentSale = DefaultHandler<SalesHandler>.Instance.GetCurrentSale();

        if (currentSale != null)
        {
            UpdateButtonStyle(currentSale);

            if (isLobbyButton && currentCountdownLabel != null)
            {
                diff = currentSale.RemainingTime;

                if(currentSale.IsSeasonalSale)
                {
                    // Seasonal sales show days as well; other sales use the shorter format.
                    currentCountdownLabel.text = string.Format(daysformat, diff.Days, diff.Hours, diff.Minutes, diff.Seconds);
                }
                else
                {
                    currentCountdownLabel.text = string.Format(format, diff.Minutes, diff.Seconds);
                }
            }
            NGUITools.SetActiveChildren(gameObject, true);
            // In the main menu the button triggers the manager's check every second, in addition
            // to the manager's own Update.
            if (isLobbyButton && SaleWindowManager.Instance != null) { SaleWindowManager.Instance.UpdateProgression(); }
        }
        else
        {
            NGUITools.SetActiveChildren(gameObject, false);
        }
    }

    void UpdateButtonStyle(Sale currentSale)
    {
        if (currentSale.saleType == saleType) { return; }

        if (isLobbyButton)
        {
            CheckAndActivateSeasonalSaleLabel(currentSale);
        }

        if (isLobbyButton && currentSale.IsSeasonalSale)
        {
            SeasonalSaleHandler defHolder = DefaultHandler<SalesHandler>.Instance.seasonalHandler;

            // This returns before saleType is recorded, so styling is tried again on the next
            // refresh.
            if (defHolder == null) { return; }

            seasonalSaleLabel.text = Localization.Localize("sale_upper");
            seasonalSaleLabel.effectColor = labelOutLineDefault;
            seasonalCountdownLabel.effectColor = labelOutLineDefault;

            //BACKGROUND COLOR
            if (defHolder.saleDefinition.saleButtonCustomColor)
            {
                background.color = defHolder.saleDefinition.saleButtonColor;
            }
            else
            {
                background.gameObject.GetComponent<ApplyGameColorTheme>().ApplyColorTheme();
            }

            //ICON
            seasonalSaleIcon.spriteName = defHolder.saleDefinition.saleButtonSpriteName;
            seasonalSaleIcon.MakePixelPerfect();

            // In the main menu a seasonal sale counts down on the seasonal label; elsewhere the
            // countdown label is left as it was.
            currentCountdownLabel = seasonalCountdownLabel;
        }

        //NON SEASONAL
        if (!currentSale.IsSeasonalSale)
        {
            currentCountdownLabel = countdownLabel;
            if (background)
            {
                background.gameObject.GetComponent<ApplyGameColorTheme>().ApplyColorTheme();
            }

            if (updateSaleLabel)
            {
                // Subscriptions show the "deal_upper" text, with "DEAL" as fallback; every other
                // sale type shows "sale_upper".
                saleLabel.text = currentSale.saleType == SaleType.subscription ? Localization.Localize("deal_upper", "DEAL") : Localization.Localize("sale_upper");
            }
        }

        // Recorded last, so the early return above leaves the type unrecorded.
        this.saleType = currentSale.saleType;
    }

    void CheckAndActivateSeasonalSaleLabel(Sale currentSale)
    {
        // Does nothing unless both label groups are assigned; otherwise exactly one group is
        // active.
        if (otherSalesLabelGroup == null || seasonalSalesLabelGroup == null) { return; }

        if (currentSale.IsSeasonalSale)
        {
            otherSalesLabelGroup.SetActive(false);
            seasonalSalesLabelGroup.SetActive(true);
        }
        else
        {
            otherSalesLabelGroup.SetActive(true);
            seasonalSalesLabelGroup.SetActive(false);
        }
    }
}
