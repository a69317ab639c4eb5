/*
 * Drives the double-up gamble screen through a scene built by hand and checks where the money
 * goes. Opening the screen moves the last win from the player's credits onto the table. Each
 * colour or suit choice flips a card that either multiplies the stake or loses it, and taking the
 * stake pays it back into credits. Each test calls Host.Reset and then builds a new Scene, whose
 * constructor sets credits and the last win before the manager's object is activated.
 * PlayUntilLoss repeats one choice until a draw misses and checks every payout against the drawn
 * card. The loss tests then cover the second-chance offer and the retry the timed sale gives.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static ScenePart;

public class DoubleUpTests {

    // The double-up screen as the game scene holds it: the HUD, the card prefab and the manager's
    // object, inactive until the double-up button opens it with the last win at stake.
    class Scene {
        /// <summary>
        /// The manager under test. Its root starts inactive, so every field below is set before the
        /// manager wakes.
        /// </summary>
        public DoubleUpManager m;
        /// <summary>
        /// Labels the tests read back: the score's credit label, the last-win label on the HUD, and
        /// the manager's private take label.
        /// </summary>
        public UILabel credits, lastWin, take;
        public GameObject secondChance, doubleUpButton;

        public Scene() {
            // These starting values feed the assertions. Opening with 1,000 at stake leaves the
            // credit label at 4,000, and a later take of 8,000 brings credits to 4,000 + 8,000 =
            // 12,000.
            App.Player.credits = 5000m;
            Game.DubZilch.last_awarded_amount = 1000m;
            // Resets the timed-sale state so that a loss takes the path without the double-up
            // sale, unless a test grants that perk afterwards.
            DefaultHandler<TimedSalesHandler>.Instance.QAHACK_resetAllLTO();
            // HUD objects created by name beside the screen: the score with its credit and level
            // labels, the game controls with the double-up button, the last-win label and the
            // sounds object.
            PlayerScore score = new GameObject("PlayerScore").AddComponent<PlayerScore>();
            credits = score.creditsLabel = new GameObject("Credits").AddComponent<UILabel>();
            score.levelLabel = new GameObject("Level").AddComponent<UILabel>();
            doubleUpButton = new GameObject("GameControlUI").AddComponent<GameControlUI>().doubleUpButton = new GameObject("DoubleUp");
            lastWin = new GameObject("LastWin").AddComponent<UILabel>();
            lastWin.gameObject.AddComponent<LastWinLabel>();
            new GameObject("SlotsSounds").AddComponent<SlotsSounds>();

            // The card prefab the manager clones for each dealt card. It has a perspective view
            // with the front sprite and a hidden tilted view with the suit sprite and background,
            // and the tests later read these sprites from the fifth card.
            GameObject card = new GameObject("Card");
            DoubleUpCard c = card.AddComponent<DoubleUpCard>();
            c.perspectiveCard = Child(card, "Perspective");
            c.tiltedCard = Child(card, "Tilted");
            c.tiltedCard.SetActive(false);
            c.cardFront = Child<UISprite>(c.perspectiveCard, "Front");
            c.suits = new[] { Child<UISprite>(c.tiltedCard, "Suit") };
            c.cardBG = Child<UISprite>(c.tiltedCard, "BG");
            c.anim = card.AddComponent<Animation>();
            // Gives the animation a clip with a short length, which the 2.5 s that Choose runs
            // covers many times over.
            c.anim.clip = new AnimationClip { length = 0.3f };
            c.lagPos = card.AddComponent<LagPosition>();
            c.lagPos.enabled = false;

            // The root is built inactive and only activated after one frame, so its setup runs
            // with all the fields below already set.
            GameObject root = new GameObject("DoubleUp");
            root.SetActive(false);
            m = root.AddComponent<DoubleUpManager>();
            m.spawnPoint = Child(root, "Spawn").transform;
            m.cardParent = Child(root, "Cards");
            m.cardPrefab = card;
            m.winningLabel = Child<UILabel>(root, "Winning");
            m.winningLabel.gameObject.AddComponent<CountUpLabel>();
            m.twoTimesWinningLabel = Child<UILabel>(root, "Two");
            m.fourTimesWinningLabel = Child<UILabel>(root, "Four");
            m.showLost = Child(root, "Lost");
            m.showWin = Child(root, "Win");
            m.showRetry = Child(root, "Retry");
            // The second-chance button and the take label are private serialized fields, so they
            // are set through Set by reflection.
            secondChance = Set(m, "secondChanceButton", Child(root, "SecondChance"));
            take = Set(m, "takeLabel", Child<UILabel>(root, "Take"));
            // One frame with the root still inactive lets the HUD objects start first. The frame
            // after activation runs the opening, which deals the five cards and takes the stake.
            Host.RunFrame(0.1f);
            root.SetActive(true);
            Host.RunFrame(0.1f);
        }

        // A choice button's message, then the frames of the draw, the flip, the check and the count.
        public void Choose(string choice) {
            // SendMessage calls the method of that name on the manager's components. Run(2.5f)
            // then steps 25 frames of 0.1 s.
            m.gameObject.SendMessage(choice);
            Run(2.5f);
        }

        /// <summary>
        /// Every card under the card parent. After a draw the tests expect five, with the newest at
        /// index 4.
        /// </summary>
        public DoubleUpCard[] Cards() {
            return m.cardParent.GetComponentsInChildren<DoubleUpCard>();
        }

        /// <summary>
        /// Checks the stake in four places: the game's last awarded amount and three labels with
        /// thousands separators. For a stake of 1000 the labels must read 1,000, 2,000 and 4,000.
        /// </summary>
        public void AssertAmount(decimal amount) {
            Assert.Equal(amount, Game.DubZilch.last_awarded_amount);
            Assert.Equal(amount.ToString("#,##0"), m.winningLabel.text);
            Assert.Equal((amount * 2).ToString("#,##0"), m.twoTimesWinningLabel.text);
            Assert.Equal((amount * 4).ToString("#,##0"), m.fourTimesWinningLabel.text);
        }
    }

    // A serialized private field, set as the scene would.
    internal static T Set<T>(object target, string field, T value) {
        // Looks for a private instance field on the target's runtime type. With a wrong name
        // GetField returns null and the call throws. The value is returned so a caller can assign
        // it and keep it in one expression.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        return value;
    }

    internal static void Run(float seconds) {
        // Steps one 0.1 s frame per tenth of a second, so Run(2.5f) runs 25 frames and Run(0.5f)
        // runs 5.
        for (int i = 0; i < seconds * 10; i++) {
            Host.RunFrame(0.1f);
        }
    }

    // Plays a choice until it loses, checking each payout and the card that flipped in; returns the amount lost.
    static decimal PlayUntilLoss(Scene scene, string choice, int guess, int multiplier) {
        // The round limit stops a choice that never loses from looping forever; reaching it fails
        // the test.
        for (int round = 0; round < 100; round++) {
            // The stake before this draw, which a win multiplies and a loss returns to the caller.
            decimal before = Game.DubZilch.last_awarded_amount;
            scene.Choose(choice);
            DoubleUpCard[] cards = scene.Cards();
            Assert.Equal(5, cards.Length);
            // The fifth card is the one just drawn, and its suit must match the draw the game
            // recorded.
            Assert.Equal(Game.DubZilch.cardDrawn, cards[4].cardSuit);
            // The card must have flipped to its tilted view, and the manager must accept input
            // again, before the payout is checked.
            Assert.True(cards[4].tiltedCard.activeSelf && scene.m.isReadyForInput);
            // A guess wins when it shares any bit with the drawn suit. The same test serves for
            // colours and for single suits.
            bool won = (guess & cards[4].cardSuit) != 0;
            // A win must show the stake times the multiplier, for example 1,000 becoming 2,000 on
            // a colour, and a loss must show zero.
            scene.AssertAmount(won ? before * multiplier : 0);
            if (!won) {
                return before;
            }
        }
        // Assert.Fail throws, so the return below is never reached; it is there only because the
        // method must return a value.
        Assert.Fail("no loss in 100 draws");
        return 0;
    }

    [Fact]
    public void OpeningTakesTheWinDealsFiveCardsAndTakingPaysItBackOnce() {
        Host.Reset();
        Scene scene = new Scene();
        // Opening has already taken the 1,000 stake off the 5,000 credits, hidden the double-up
        // button and set the take label to DOUBLEUP_TAKE.
        Assert.True(scene.credits.text == "4,000" && !scene.doubleUpButton.activeSelf && scene.take.text == "DOUBLEUP_TAKE");
        scene.AssertAmount(1000m);
        Assert.Equal(5, scene.Cards().Length);

        // With the cheat toggled on, red and then spade both win, so the stake goes from 1,000 to
        // 2,000 and then to 8,000.
        Game.DubZilch.CheatToggle();
        scene.Choose("chooseRed");
        scene.Choose("chooseSpade");
        // Toggles the cheat back so it is not left on after this test.
        Game.DubZilch.CheatToggle();
        scene.AssertAmount(8000m);
        Assert.Equal("doubleUp_card_spade", scene.Cards()[4].suits[0].spriteName);
        Assert.Equal("cardSpade_persp", scene.Cards()[4].cardFront.spriteName);

        // Taking twice must pay only once. The second message is sent without requiring a
        // receiver, and credits must still end at 12,000 while the last-win label reads 8,000.
        scene.m.gameObject.SendMessage("takeWinnings");
        scene.m.gameObject.SendMessage("takeWinnings", null, SendMessageOptions.DontRequireReceiver);
        // Half a second of frames for the screen to close and the credit label to update.
        Run(0.5f);
        Assert.Equal("12,000", scene.credits.text);
        Assert.True(App.Player.credits == 12000m && !scene.m.gameObject.activeSelf && scene.lastWin.text == "8,000");
    }

    [Fact]
    public void ColoursPayDoubleAndSuitsFourTimes() {
        // Choices are paired by index with their guess masks. The first two are colours and pay
        // double; the other three are single suits and pay four times.
        string[] choices = { "chooseBlack", "chooseRed", "chooseHeart", "chooseClub", "chooseDiamond" };
        int[] guesses = { Game.DubZilch.BLACK, Game.DubZilch.RED, Game.DubZilch.HEART, Game.DubZilch.CLUB, Game.DubZilch.DIAMOND };
        for (int i = 0; i < choices.Length; i++) {
            // A new host and scene for each choice, so every run starts from 5,000 credits and a
            // 1,000 stake.
            Host.Reset();
            Scene scene = new Scene();
            PlayUntilLoss(scene, choices[i], guesses[i], i < 2 ? 2 : 4);
            Assert.True(scene.m.showLost.activeSelf);
            // After the loss the stake is gone, and credits stay at the 4,000 left when the screen
            // opened.
            Assert.Equal(4000m, App.Player.credits);
        }
    }

    [Fact]
    public void ALossWithoutTheTimedSaleOffersTheSecondChance() {
        Host.Reset();
        // The current scene is set to the game for this test and set back to the main menu at its
        // end.
        Game.currentScene = Game.GameScenes.game;
        Scene scene = new Scene();
        // A lobby from the sales tests that records which sale windows are shown.
        SalesTests.Lobby lobby = new SalesTests.Lobby();

        // The scene reset the timed sale, so this loss offers the second-chance button and turns
        // the take label into EXIT.
        decimal lost = PlayUntilLoss(scene, "chooseSpade", Game.DubZilch.SPADE, 4);
        Assert.True(scene.secondChance.activeSelf);
        Assert.Equal("EXIT", scene.take.text);

        // Asking for the offer hides the button and shows only the double-up timed-sale window.
        scene.m.gameObject.SendMessage("ShowBuyLimitedOffer");
        Assert.False(scene.secondChance.activeSelf);
        Assert.Equal(new[] { "SaleWindow_LimitedTimeOffers" }, lobby.Shown());

        // An unpaid purchase closes the window, brings the second-chance button back and leaves
        // credits at 4,000.
        SaleWindowManager.Instance.Purchase();
        Assert.Empty(lobby.Shown());
        Assert.True(scene.secondChance.activeSelf);
        Assert.Equal(4000m, App.Player.credits);

        // Only test code makes the billing stand-in pay: a paid offer with the sale active retries.
        DefaultHandler<TimedSalesHandler>.Instance.GiveFreePerk(SaleType.TimedSale3_DoubleUp, 60, false);
        // Paid is set only for this one purchase and then cleared.
        App.Purchases.Paid = true;
        SaleWindowManager.Instance.Purchase();
        App.Purchases.Paid = false;
        // After 4.5 s the retry banner shows, and 4 s later the lost stake is back on the table.
        Run(4.5f);
        Assert.True(scene.m.showRetry.activeSelf);
        Run(4f);
        scene.AssertAmount(lost);
        Game.currentScene = Game.GameScenes.mainMenu;
    }

    [Fact]
    public void ALossWithTheTimedSaleRetriesOnceThenCloses() {
        Host.Reset();
        Scene scene = new Scene();
        // Granting the double-up sale before play makes the first loss retry instead of showing
        // the loss banner.
        DefaultHandler<TimedSalesHandler>.Instance.GiveFreePerk(SaleType.TimedSale3_DoubleUp, 60, false);

        decimal lost = PlayUntilLoss(scene, "chooseHeart", Game.DubZilch.HEART, 4);
        Assert.True(scene.m.showRetry.activeSelf && !scene.m.showLost.activeSelf);
        // After 3 s the retry banner is gone and the lost stake is restored.
        Run(3f);
        Assert.False(scene.m.showRetry.activeSelf);
        scene.AssertAmount(lost);

        // A second loss is final: the loss banner shows, the last win reads 0, and 3 s later the
        // screen closes with credits still at 4,000, so the retry is given only once.
        PlayUntilLoss(scene, "chooseHeart", Game.DubZilch.HEART, 4);
        Assert.True(scene.m.showLost.activeSelf && !scene.m.showRetry.activeSelf);
        Assert.Equal("0", scene.lastWin.text);
        Run(3f);
        Assert.False(scene.m.gameObject.activeSelf);
        Assert.Equal(4000m, App.Player.credits);
    }
}
