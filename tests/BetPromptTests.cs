/*
 * Drives the bet prompt through a BetPromptScene built with a credit amount and a purchaser flag,
 * then reads its labels, buttons, layers and the engine's bet. OpenPrompt calls Host.Reset before
 * setting the player's level, VIP points and economy level, so each test starts from the same
 * statics even though App.Player, PlayerPrefs, SlotsEngine.Instance and LevelManager.CurrentLevel
 * are shared. Timed steps are advanced with Host.RunFrame, and Reopen hides and shows the root so
 * the prompt sets itself up again after a test changes the level, the bet or PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class BetPromptTests {

    /// <summary>
    /// vipPoints defaults to 0 and purchaserMode to true; the layout test expects true to show the
    /// five-bet container and false the four-bet one.
    /// </summary>
    static BetPromptScene OpenPrompt(decimal credits, int vipPoints = 0, bool purchaserMode = true) {
        Host.Reset();
        App.Player.level = 1;
        App.Player.VipPoints = vipPoints;
        Economy.setLevel(1);
        BetPromptScene scene = new BetPromptScene(credits, purchaserMode);
        Host.RunFrame(0.1f);
        return scene;
    }

    // As the game's bet button opens it again.
    static void Reopen(BetPromptScene scene) {
        // The root must go inactive before it goes active again: setting it active while it
        // already is would not count as a fresh open.
        scene.root.SetActive(false);
        scene.root.SetActive(true);
        Host.RunFrame(0.1f);
    }

    /// <summary>
    /// Only the first expected.Length labels are compared, so extra labels go unchecked; fewer
    /// labels than expected values throws out of range.
    /// </summary>
    static void AssertLabels(UILabel[] labels, params string[] expected) {
        for (int i = 0; i < expected.Length; i++) {
            Assert.Equal(expected[i], labels[i].text);
        }
    }

    [Fact]
    public void TiersFollowTheCreditsAndClickingOneSetsThatBet() {
        BetPromptScene scene = OpenPrompt(10000m);

        // Level 1 offers bets 1, 2.5, 5, 10, 25, 50 and 100, priced 100 times that. BetPrompt's rule for
        // 10,000 credits: each tier is the last price below 5%, 15%, 35% and 70% of the credits (500,
        // 1,500, 3,500, 7,000), at least one bet above the previous tier: 250, 1,000, 2,500 and 5,000
        // (bets 2.5, 10, 25, 50); the max bet is 10,000.
        AssertLabels(scene.prompt.BetLabel, "250", "1,000", "2,500", "5,000", "10,000");

        // The test expects the clicked tier's bet to arrive two frames later: right after the
        // click the panel is hidden and the bet is 2.5, the lowest tier's bet (250 / 100), and
        // then it becomes 25, buttons[2]'s price of 2,500 divided by 100.
        UICamera.Notify(scene.buttons[2], "OnClick", null);
        Host.RunFrame(0.1f);
        Assert.False(scene.root.transform.Find("BetPanel").gameObject.activeSelf);
        Assert.Equal(2.5m, SlotsEngine.Instance.betLevelSelection);
        Host.RunFrame(0.1f);
        Host.RunFrame(0.1f);

        Assert.Equal(25m, SlotsEngine.Instance.betLevelSelection);
        Assert.False(scene.root.activeSelf);
    }

    [Fact]
    public void WithLowCreditsTheTiersAreTheFourLowestBets() {
        // At 50 credits every threshold (2.5 up to 35) lies below the cheapest price, so each tier
        // takes the next bet up: 100, 250, 500, 1,000 (bets 1, 2.5, 5, 10).
        AssertLabels(OpenPrompt(50m).prompt.BetLabel, "100", "250", "500", "1,000", "10,000");
    }

    [Fact]
    public void WithHighCreditsTheTiersAreCappedSoAllFitTheLadder() {
        // At 1,000,000 credits all four thresholds exceed 10,000, so the tiers are pushed down
        // until each is still one bet above the last: the top four prices of the seven-bet ladder.
        AssertLabels(OpenPrompt(1000000m).prompt.BetLabel, "1,000", "2,500", "5,000", "10,000", "10,000");
    }

    [Fact]
    public void AnOutsideTouchClosesAndReopeningSelectsTheLowestTierInTheMachineColours() {
        BetPromptScene scene = OpenPrompt(10000m);
        // Layer 20 while the prompt is open, 16 once it closes. A touch hovering buttons[1],
        // inside the prompt, keeps it open; the same touch on the bet button closes it.
        Assert.Equal(20, scene.betButton.layer);
        Input.SetTouchCount(1);
        UICamera.hoveredObject = scene.buttons[1];
        Host.RunFrame(0.1f);
        Assert.True(scene.root.activeSelf);

        UICamera.hoveredObject = scene.betButton;
        Host.RunFrame(0.1f);
        Assert.False(scene.root.activeSelf);
        Assert.Equal(16, scene.betButton.layer);

        Input.SetTouchCount(0);
        // The bet is moved to 100 and the level's button colour set to red while closed, so
        // reopening must select the lowest tier again (bet 2.5) and tint both the first tier
        // button and the panel's sprite red.
        SlotsEngine.Instance.SetBetLevel(100m);
        Color red = new Color(1f, 0f, 0f, 1f);
        LevelManager.CurrentLevel.buttons = red;
        Reopen(scene);
        Assert.Equal(20, scene.betButton.layer);

        Assert.Equal(2.5m, SlotsEngine.Instance.betLevelSelection);
        Assert.Equal(red, scene.buttons[0].GetComponent<UISprite>().color);
        Assert.Equal(red, scene.root.transform.Find("BetPanel").GetComponentInChildren<UISprite>().color);
    }

    [Fact]
    public void EachTierShowsItsJackpotAndAZeroJackpotShowsNoJackpot() {
        BetPromptScene scene = OpenPrompt(10000m);
        Reopen(scene);
        // The level's seed, 1,234,567, is the jackpot at bet 1.
        AssertLabels(scene.jackpot.JackpotLabel, "$3,086,418", "$12,345,670", "$30,864,175", "$61,728,350", "$123,456,700");

        // A zero seed hides every jackpot label and its parent and shows the no-jackpot label;
        // restoring the seed must bring back label 0 with its parent, as activeInHierarchy checks.
        LevelManager.CurrentLevel.jackpotSeed = 0;
        Reopen(scene);
        for (int i = 0; i < BetPromptScene.ButtonNames.Length; i++) {
            Assert.False(scene.jackpot.JackpotLabel[i].gameObject.activeSelf);
            Assert.False(scene.jackpot.JackpotLabel[i].transform.parent.gameObject.activeSelf);
            Assert.True(scene.jackpot.NoJackpotLabel[i].gameObject.activeSelf);
        }

        LevelManager.CurrentLevel.jackpotSeed = 1234567;
        Reopen(scene);
        Assert.True(scene.jackpot.JackpotLabel[0].gameObject.activeInHierarchy);
        Assert.False(scene.jackpot.NoJackpotLabel[0].gameObject.activeSelf);
    }

    [Fact]
    public void VipSevenUnlocksTheMaxBetAndBurnsTheLockedButtonAwayAndBelowNothingChanges() {
        // Both point totals show VIP level 7, but only 100,000 sets MaxBetStatus to 1 on opening;
        // each pass calls OpenPrompt, which resets everything first.
        foreach (int vipPoints in new int[] { 40000, 100000 }) {
            BetPromptScene scene = OpenPrompt(10000m, vipPoints);
            bool unlocked = vipPoints == 100000;
            GameObject locked = scene.displayMode.LockedButtonGO;
            Assert.Equal(unlocked ? 1 : 0, PlayerPrefs.GetInt("MaxBetStatus"));
            Assert.Equal("7", scene.vip.VIPLevelLabel.text);
            Assert.False(scene.effects.particleContainer.activeSelf);
            // 40 frames of 0.1 seconds, four seconds in all, after which an unlock has shown the
            // particles, faded the locked label to alpha 0, shrunk the locked button to zero and
            // shown button 4; without an unlock all of these stay as they were.
            for (int i = 0; i < 40; i++) {
                Host.RunFrame(0.1f);
            }
            Assert.Equal(unlocked, scene.effects.particleContainer.activeSelf);
            Assert.Equal(unlocked ? 0f : 1f, locked.GetComponentInChildren<UILabel>().alpha);
            Assert.Equal(unlocked ? Vector3.zero : Vector3.one, locked.transform.localScale);
            Assert.Equal(unlocked, scene.buttons[4].activeSelf);
        }
    }

    [Fact]
    public void LayoutsFollowTheModeAndTheMaxBetStatus() {
        BetPromptScene scene = OpenPrompt(10000m);
        Assert.True(scene.displayMode.FiveBetsContainer.activeSelf);
        Assert.False(scene.displayMode.FourBetsContainer.activeSelf);
        Assert.True(scene.displayMode.LockedButtonGO.activeSelf);
        Assert.False(scene.buttons[4].activeSelf);

        // Setting MaxBetStatus by hand and reopening swaps the locked button for button 4 without
        // any VIP points.
        PlayerPrefs.SetInt("MaxBetStatus", 1);
        Reopen(scene);
        Assert.False(scene.displayMode.LockedButtonGO.activeSelf);
        Assert.True(scene.buttons[4].activeSelf);

        scene = OpenPrompt(10000m, 0, false);
        Assert.False(scene.displayMode.FiveBetsContainer.activeSelf);
        Assert.True(scene.displayMode.FourBetsContainer.activeSelf);
        Assert.False(scene.displayMode.HighRollerJackpot.activeSelf);
    }
}
