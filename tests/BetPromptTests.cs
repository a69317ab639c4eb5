using UnityEngine;
using Xunit;

public class BetPromptTests {

    static BetPromptScene OpenPrompt(decimal credits) {
        Host.Reset();
        App.Player.level = 1;
        Economy.setLevel(1);
        BetPromptScene scene = new BetPromptScene(credits);
        Host.RunFrame(0.1f);
        return scene;
    }

    static void AssertLabels(BetPromptScene scene, params string[] expected) {
        for (int i = 0; i < expected.Length; i++) {
            Assert.Equal(expected[i], scene.prompt.BetLabel[i].text);
        }
    }

    [Fact]
    public void TiersFollowTheCreditsAndClickingOneSetsThatBet() {
        BetPromptScene scene = OpenPrompt(10000m);

        // Level 1 offers bets 1, 2.5, 5, 10, 25, 50 and 100, priced 100 times that. BetPrompt's rule for
        // 10,000 credits: each tier is the last price below 5%, 15%, 35% and 70% of the credits (500,
        // 1,500, 3,500, 7,000), at least one bet above the previous tier: 250, 1,000, 2,500 and 5,000
        // (bets 2.5, 10, 25, 50); the max bet is 10,000.
        AssertLabels(scene, "250", "1,000", "2,500", "5,000", "10,000");

        UICamera.Notify(scene.buttons[2], "OnClick", null);
        for (int i = 0; i < 3; i++) {
            Host.RunFrame(0.1f);
        }

        Assert.Equal(25m, SlotsEngine.Instance.betLevelSelection);
        Assert.False(scene.root.activeSelf);
    }

    [Fact]
    public void WithLowCreditsTheTiersAreTheFourLowestBets() {
        AssertLabels(OpenPrompt(50m), "100", "250", "500", "1,000", "10,000");
    }
}
