/*
 * Exercises the game screen's bet controls: OpenGame builds the objects a scene would hold, namely
 * a LevelManager with one level, the engine, the auto-spin button, sounds, PlayerScore, the
 * bet-changed tip panel and the BetList popup with its BetPopupList, then activates them and runs
 * a frame. The fields keep the parts the asserts read. Tests change the bet through popup.Press,
 * BetPlusButton and BetMinusButton, then check the engine's bet, the label's text and scale, the
 * sounds played, tracker events, PlayerPrefs, the tip panel and the average-bet bar.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BetsTests {

    /// <summary>
    /// Set by each OpenGame call; xUnit makes a new BetsTests instance for every test, so nothing
    /// here carries over between tests.
    /// </summary>
    BetPopupList list;
    UIPopupList popup;
    UILabel label;
    GameObject tipPanel;
    UILabel tipLabel;
    GameObject newBetAvailable;
    SlotsSounds sounds;

    // The game screen's bet parts, as a scene holds them.
    void OpenGame(int playerLevel = 1, bool isNew = false) {
        Host.Reset();
        // The tracker and played-sound lists are compared whole later, so they are emptied here;
        // metric display off makes bets read with commas, as in "1,000,000".
        Game.useMetricDisplay = false;
        App.Tracker.Tracked.Clear();
        SoundManager.played.Clear();
        App.Player.level = playerLevel;
        App.Player.isNew = isNew;
        Economy.setLevel(playerLevel);
        Make<LevelManager>("LevelManager").levels = new LevelDefinition[] { ScriptableObject.CreateInstance<LevelDefinition>() };
        Make<SlotsEngine>("SlotsEngine");
        Make<ButtonAutoSpin>("ButtonAutoSpin");
        sounds = Make<SlotsSounds>("SlotsSounds");
        sounds.controls.betRaised = new AudioClip();
        sounds.controls.betLowered = new AudioClip();

        // Each group is built inactive and activated only after its fields are wired, so by
        // Unity's rules the components' Awake and OnEnable already see labels, newBetAvailable and
        // the tip label set.
        GameObject score = new GameObject("PlayerScore");
        score.SetActive(false);
        PlayerScore playerScore = score.AddComponent<PlayerScore>();
        playerScore.creditsLabel = score.AddComponent<UILabel>();
        playerScore.levelLabel = Make<UILabel>("Level");
        playerScore.newBetAvailable = newBetAvailable = new GameObject("NewBet");
        score.SetActive(true);

        tipPanel = new GameObject("BetChangedPanel");
        tipPanel.SetActive(false);
        tipPanel.AddComponent<UIPanel>();
        tipPanel.AddComponent<UIChangeBetTipInfo>().betLabel = tipLabel = Make<UILabel>("TipBet");

        GameObject go = new GameObject("BetList");
        go.SetActive(false);
        label = Make<UILabel>("BetLabel");
        // This component is what the plus/minus test expects to shrink a seven-digit label to 6/7
        // of its width.
        label.gameObject.AddComponent<LimitIntLabelTextSize>();
        popup = go.AddComponent<UIPopupList>();
        popup.textLabel = label;
        list = go.AddComponent<BetPopupList>();
        list.betPopupLabel = label;
        list.betChangedPanelActivate = tipPanel.GetComponent<UIPanel>();
        list.betHighlight1 = go.AddComponent<TweenScale>();
        // Off at first so the first test can see choosing a bet turn the highlight on.
        list.betHighlight1.enabled = false;
        go.SetActive(true);
        Host.RunFrame(0.1f);
    }

    static T Make<T>(string name) where T : Component {
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void ChoosingABetSetsItHighlightsItClearsTheNewBetFlagAndTracksIt() {
        OpenGame(1, true);
        // Level 1's seven bets, 1 to 100, each shown as its price of 100 times the bet.
        Assert.Equal(new List<string> { "100", "250", "500", "1,000", "2,500", "5,000", "10,000" }, popup.items);
        Assert.False(list.betHighlight1.enabled);

        // Starting at 3, the count is expected to become 7, the number of bets in the list, once a
        // bet is chosen.
        PlayerPrefs.SetInt("seen_bet_count", 3);
        newBetAvailable.SetActive(true);
        // Pressing "1,000" gives bet 10, as the price is 100 times the bet.
        popup.Press("1,000");

        Assert.Equal(10m, SlotsEngine.Instance.betLevelSelection);
        Assert.Equal("1,000", label.text);
        Assert.True(list.betHighlight1.enabled);
        Assert.Equal(7, PlayerPrefs.GetInt("seen_bet_count"));
        Assert.False(newBetAvailable.activeSelf);
        popup.Press("2,500");
        Assert.Equal("2,500", label.text);
        // With isNew true the first change tracks "Change Bet FTUX" with the bet 10; the second
        // change tracks only "Gameplay Change Bet".
        Assert.Equal(new List<string> { "Change Bet FTUX 10", "Gameplay Change Bet" }, App.Tracker.Tracked);
        // App.Player is static, so the new-player flag is put back before the test ends.
        App.Player.isNew = false;
    }

    [Fact]
    public void PlusAndMinusWrapAtTheLadderEndsWithSoundTipAndAutoSpinCancelled() {
        // Level 100 opens on the lowest price, 100: plus gives 250 and shows the tip, minus
        // returns to 100, and after auto-spin starts a second minus wraps to the top.
        OpenGame(100);
        list.BetPlusButton();
        Assert.Equal("250", label.text);
        Assert.True(tipPanel.activeSelf);
        list.BetMinusButton();
        NotificationCenter.DefaultCenter.PostNotification(null, "OnAutoSpinStart");
        list.BetMinusButton();

        // Level 100 offers all 13 bets, 1 to 10,000: below the lowest comes the highest.
        Assert.Equal(10000m, SlotsEngine.Instance.betLevelSelection);
        Assert.Equal("1,000,000", label.text);
        Assert.False(SlotsEngine.Instance.HasState(SlotsEngine.State.AUTOSPIN));
        Assert.Equal("1,000,000", tipLabel.text);
        // Seven digits where six fit: the label shrinks.
        Assert.Equal(6f / 7f, label.transform.localScale.x, 4);

        list.BetPlusButton();
        Assert.Equal("100", label.text);
        // Plus from the top wraps to 100, and the three-digit label returns to full scale.
        Assert.Equal(1f, label.transform.localScale.x);
        // The first change after opening only sets the last bet; then each lower or higher bet sounds.
        Assert.Equal(new List<AudioClip> { sounds.controls.betLowered, sounds.controls.betRaised, sounds.controls.betLowered }, SoundManager.played);

        // Four seconds of frames; the tip panel is expected to have hidden itself by then.
        for (int i = 0; i < 40; i++) {
            Host.RunFrame(0.1f);
        }
        Assert.False(tipPanel.activeSelf);

        // From bet 1, minus wraps to 10,000 again, and with metric display on its 1,000,000 reads
        // "1M"; the flag is restored after because Game is static.
        Game.useMetricDisplay = true;
        list.BetMinusButton();
        Assert.Equal("1M", label.text);
        Game.useMetricDisplay = false;
    }

    [Fact]
    public void DuringAGameEventPlusAndMinusStepTheEventLevelsOneToTen() {
        OpenGame();
        // With an event running, the label shows event levels 1 to 10 rather than prices: from 10,
        // plus wraps to 1 and minus wraps back to 10.
        SlotsEngine.Instance.currentGameEvent = new GameEvent();
        SlotsEngine.Instance.AdjustBetLevel(10);
        list.BetPlusButton();
        Assert.Equal("1", label.text);
        list.BetMinusButton();
        Assert.Equal("10", label.text);
        list.BetMinusButton();
        Assert.Equal("9", label.text);
    }

    [Fact]
    public void TheAverageBetBarShowsAboveOrBelowAndFollowsTheBet() {
        OpenGame();
        // Bet 50 is chosen before the bar exists so the bar must read the current bet when it
        // wakes.
        popup.Press("5,000");
        GameObject go = new GameObject("AverageBetBar");
        go.SetActive(false);
        AverageBetBar bar = go.AddComponent<AverageBetBar>();
        bar.aboveAverage = Make<UILabel>("Above");
        bar.belowAverage = Make<UILabel>("Below");
        bar.checkmarks = new UISprite[] { Make<UISprite>("Check") };
        bar.downChevrons = new UISprite[] { Make<UISprite>("Chevron") };
        bar.tweenBar = Make<TweenPosition>("Bar");
        go.SetActive(true);

        // Level 1's bets average 27.64: a bet of 50 is above.
        Assert.True(bar.aboveAverage.enabled && bar.checkmarks[0].enabled);
        Assert.False(bar.belowAverage.enabled || bar.downChevrons[0].enabled);

        // Minus from 50 gives 25, below the average, so the below label and chevrons replace the
        // above label and checkmarks.
        list.BetMinusButton();
        Assert.False(bar.aboveAverage.enabled || bar.checkmarks[0].enabled);
        Assert.True(bar.belowAverage.enabled && bar.downChevrons[0].enabled);

        Host.RunFrame(0.1f);
        list.BetPlusButton();
        // go here uses the Unity Object bool conversion: the bar's object must still exist and
        // show above-average again after plus returns to 50.
        Assert.True(go && bar.aboveAverage.enabled);
    }
}
