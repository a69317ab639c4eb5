using System.Reflection;
using UnityEngine;
using Xunit;

public class DoubleUpTests {

    // The double-up screen as the game scene holds it: the HUD singletons, the card prefab and the
    // manager's object, inactive until the double-up button opens it.
    class Scene {
        public DoubleUpManager manager;
        public UILabel credits, lastWin, take;
        public GameObject secondChance;

        public Scene(decimal lastAward, decimal playerCredits) {
            App.Player.credits = playerCredits;
            Game.DubZilch.last_awarded_amount = lastAward;
            DefaultHandler<TimedSalesHandler>.Instance.QAHACK_resetAllLTO();
            PlayerScore score = new GameObject("PlayerScore").AddComponent<PlayerScore>();
            credits = score.creditsLabel = new GameObject("Credits").AddComponent<UILabel>();
            score.levelLabel = new GameObject("Level").AddComponent<UILabel>();
            GameControlUI controls = new GameObject("GameControlUI").AddComponent<GameControlUI>();
            controls.doubleUpButton = new GameObject("DoubleUpButton");
            lastWin = new GameObject("LastWin").AddComponent<UILabel>();
            lastWin.gameObject.AddComponent<LastWinLabel>();
            new GameObject("SlotsSounds").AddComponent<SlotsSounds>();

            GameObject root = new GameObject("DoubleUp");
            root.SetActive(false);
            manager = root.AddComponent<DoubleUpManager>();
            manager.spawnPoint = Child(root, "Spawn").transform;
            manager.cardParent = Child(root, "Cards");
            manager.cardPrefab = CardPrefab();
            manager.winningLabel = Child(root, "Winning").AddComponent<UILabel>();
            manager.winningLabel.gameObject.AddComponent<CountUpLabel>();
            manager.twoTimesWinningLabel = Child(root, "Two").AddComponent<UILabel>();
            manager.fourTimesWinningLabel = Child(root, "Four").AddComponent<UILabel>();
            manager.showLost = Child(root, "Lost");
            manager.showWin = Child(root, "Win");
            manager.showRetry = Child(root, "Retry");
            secondChance = Set(manager, "secondChanceButton", Child(root, "SecondChance"));
            take = Set(manager, "takeLabel", Child(root, "Take").AddComponent<UILabel>());
            Host.RunFrame(0.1f);
            root.SetActive(true);
            Host.RunFrame(0.1f);
        }

        static GameObject CardPrefab() {
            GameObject card = new GameObject("Card");
            DoubleUpCard c = card.AddComponent<DoubleUpCard>();
            c.perspectiveCard = Child(card, "Perspective");
            c.tiltedCard = Child(card, "Tilted");
            c.tiltedCard.SetActive(false);
            c.cardFront = Child(c.perspectiveCard, "Front").AddComponent<UISprite>();
            c.suits = new[] { Child(c.tiltedCard, "Suit1").AddComponent<UISprite>(), Child(c.tiltedCard, "Suit2").AddComponent<UISprite>() };
            c.cardBG = Child(c.tiltedCard, "BG").AddComponent<UISprite>();
            c.anim = card.AddComponent<Animation>();
            c.anim.clip = new AnimationClip { length = 0.3f };
            c.lagPos = card.AddComponent<LagPosition>();
            c.lagPos.enabled = false;
            return card;
        }

        // A choice button's message, then the frames of the draw, the flip and the check.
        public void Choose(string choice) {
            manager.gameObject.SendMessage(choice);
            for (int i = 0; i < 25; i++) {
                Host.RunFrame(0.1f);
            }
        }

        public DoubleUpCard[] Cards() {
            return manager.cardParent.GetComponentsInChildren<DoubleUpCard>();
        }

        public void AssertAmount(decimal amount) {
            Assert.Equal(amount, Game.DubZilch.last_awarded_amount);
            Assert.Equal(amount.ToString("#,##0"), manager.winningLabel.text);
            Assert.Equal((amount * 2).ToString("#,##0"), manager.twoTimesWinningLabel.text);
            Assert.Equal((amount * 4).ToString("#,##0"), manager.fourTimesWinningLabel.text);
        }
    }

    static GameObject Child(GameObject parent, string name) {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    internal static T Set<T>(object target, string field, T value) {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        return value;
    }

    static string Sprite(int suit) {
        return suit == Game.DubZilch.SPADE ? "doubleUp_card_spade" : suit == Game.DubZilch.HEART ? "doubleUp_card_heart"
            : suit == Game.DubZilch.CLUB ? "doubleUp_card_club" : "doubleUp_card_diamond";
    }

    // Plays a choice until it loses, checking each draw's payout and the card that flipped in.
    static decimal PlayUntilLoss(Scene scene, string choice, int guess, int multiplier) {
        for (int round = 0; round < 100; round++) {
            decimal before = Game.DubZilch.last_awarded_amount;
            scene.Choose(choice);
            DoubleUpCard[] cards = scene.Cards();
            Assert.Equal(5, cards.Length);
            DoubleUpCard drawn = cards[4];
            Assert.Equal(Game.DubZilch.cardDrawn, drawn.cardSuit);
            Assert.Equal(Sprite(drawn.cardSuit), drawn.suits[0].spriteName);
            Assert.True(drawn.tiltedCard.activeSelf);
            Assert.False(drawn.perspectiveCard.activeSelf);
            Assert.True(scene.manager.isReadyForInput);
            if ((guess & drawn.cardSuit) == 0) {
                scene.AssertAmount(0);
                return before;
            }
            scene.AssertAmount(before * multiplier);
            Assert.False(scene.manager.showLost.activeSelf);
        }
        Assert.Fail("no loss in 100 draws");
        return 0;
    }

    [Fact]
    public void OpeningTakesTheWinDealsFiveCardsAndTakingPaysItBack() {
        Host.Reset();
        Scene scene = new Scene(1000m, 5000m);

        Assert.Equal(4000m, App.Player.credits);
        Assert.Equal("4,000", scene.credits.text);
        scene.AssertAmount(1000m);
        Assert.Equal(5, scene.Cards().Length);
        foreach (DoubleUpCard card in scene.Cards()) {
            Assert.True(card.tiltedCard.activeSelf);
            Assert.Contains(card.suits[1].spriteName, new[] { "doubleUp_card_spade", "doubleUp_card_heart", "doubleUp_card_club", "doubleUp_card_diamond" });
        }
        Assert.Equal("DOUBLEUP_TAKE", scene.take.text);
        Assert.False(scene.secondChance.activeSelf);

        Game.DubZilch.CheatToggle();
        scene.Choose("chooseRed");
        scene.Choose("chooseSpade");
        Game.DubZilch.CheatToggle();
        scene.AssertAmount(8000m);
        Assert.Equal(Game.DubZilch.SPADE, scene.Cards()[4].cardSuit);

        scene.manager.gameObject.SendMessage("takeWinnings");
        scene.manager.gameObject.SendMessage("takeWinnings", null, SendMessageOptions.DontRequireReceiver);
        Host.RunFrame(0.5f);
        Assert.Equal(12000m, App.Player.credits);
        Assert.Equal("12,000", scene.credits.text);
        Assert.False(scene.manager.gameObject.activeSelf);
        Assert.Equal("0", scene.lastWin.text);
    }

    [Fact]
    public void ColoursPayDoubleAndSuitsPayFourTimes() {
        string[] choices = { "chooseBlack", "chooseRed", "chooseHeart", "chooseClub", "chooseDiamond" };
        int[] guesses = { Game.DubZilch.BLACK, Game.DubZilch.RED, Game.DubZilch.HEART, Game.DubZilch.CLUB, Game.DubZilch.DIAMOND };
        for (int i = 0; i < choices.Length; i++) {
            Host.Reset();
            Scene scene = new Scene(1000m, 5000m);
            PlayUntilLoss(scene, choices[i], guesses[i], i < 2 ? 2 : 4);
            Assert.True(scene.manager.showLost.activeSelf);
            Assert.Equal(4000m, App.Player.credits);
        }
    }

    [Fact]
    public void ALossWithoutTheTimedSaleOffersTheSecondChanceWhichEndsUnpaid() {
        Host.Reset();
        Game.currentScene = Game.GameScenes.game;
        Scene scene = new Scene(1000m, 5000m);
        SalesTests.Lobby lobby = new SalesTests.Lobby();

        PlayUntilLoss(scene, "chooseSpade", Game.DubZilch.SPADE, 4);
        Assert.True(scene.secondChance.activeSelf);
        Assert.Equal("EXIT", scene.take.text);

        scene.manager.gameObject.SendMessage("ShowBuyLimitedOffer");
        Assert.False(scene.secondChance.activeSelf);
        SaleWindow offer = lobby.Window("SaleWindow_LimitedTimeOffers");
        Assert.True(offer.gameObject.activeSelf);

        SaleWindowManager.Instance.Purchase();
        Assert.False(offer.gameObject.activeSelf);
        Assert.True(scene.secondChance.activeSelf);
        Assert.Equal(4000m, App.Player.credits);
        Game.currentScene = Game.GameScenes.mainMenu;
    }

    [Fact]
    public void ALossWithTheTimedSaleRetriesOnceThenCloses() {
        Host.Reset();
        Scene scene = new Scene(1000m, 5000m);
        DefaultHandler<TimedSalesHandler>.Instance.GiveFreePerk(SaleType.TimedSale3_DoubleUp, 60, false);

        decimal retried = PlayUntilLoss(scene, "chooseHeart", Game.DubZilch.HEART, 4);
        Assert.False(scene.manager.showLost.activeSelf);
        Assert.True(scene.manager.showRetry.activeSelf);
        Assert.False(scene.secondChance.activeSelf);
        for (int i = 0; i < 30; i++) {
            Host.RunFrame(0.1f);
        }
        Assert.False(scene.manager.showRetry.activeSelf);
        scene.AssertAmount(retried);

        PlayUntilLoss(scene, "chooseHeart", Game.DubZilch.HEART, 4);
        Assert.True(scene.manager.showLost.activeSelf);
        Assert.False(scene.manager.showRetry.activeSelf);
        Assert.Equal("0", scene.lastWin.text);
        Assert.True(scene.manager.gameObject.activeSelf);
        for (int i = 0; i < 30; i++) {
            Host.RunFrame(0.1f);
        }
        Assert.False(scene.manager.gameObject.activeSelf);
        Assert.Equal(4000m, App.Player.credits);
    }

    [Fact]
    public void APaidPurchaseWithTheSaleActiveShowsRetry() {
        Host.Reset();
        Scene scene = new Scene(1000m, 5000m);
        decimal lost = PlayUntilLoss(scene, "chooseClub", Game.DubZilch.CLUB, 4);
        DefaultHandler<TimedSalesHandler>.Instance.GiveFreePerk(SaleType.TimedSale3_DoubleUp, 60, false);

        App.Purchases.Paid = true;
        App.Purchases.Purchase(new NativePurchase("sale_199"));
        App.Purchases.Paid = false;
        for (int i = 0; i < 45; i++) {
            Host.RunFrame(0.1f);
        }
        Assert.True(scene.manager.showRetry.activeSelf);
        for (int i = 0; i < 40; i++) {
            Host.RunFrame(0.1f);
        }
        Assert.False(scene.manager.showRetry.activeSelf);
        scene.AssertAmount(lost);
    }
}
