using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BigWinTests {

    // Thresholds generated from the cheapest credit package (10,000 credits) for the first three machines.
    static readonly decimal[] M1 = { 50, 100, 300, 1200, 6000, 12000 };
    static readonly decimal[] M2 = { 75, 225, 900, 4500, 9000, 27000 };
    static readonly decimal[] M3 = { 100, 400, 2000, 4000, 12000, 48000 };

    readonly List<GameObject> scene = new List<GameObject>();
    LevelManager levelManager;
    GameObject[] barStars, barDiamonds;
    GameObject barBox, barExtender;

    // A new start of the game against the PlayerPrefs as they are: the statics of a run are gone.
    void Launch(params string[] machines) {
        foreach (GameObject go in scene) Object.DestroyImmediate(go);
        scene.Clear();
        BigWinCollectionsManager.isReady = false;
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        ((IList)typeof(BigWinCollectionsManager).GetField("collectionDataList", flags).GetValue(null)).Clear();
        ((IDictionary)typeof(BigWinCollectionsManager).GetField("nameToData", flags).GetValue(null)).Clear();
        App.Tracker.Tracked.Clear();

        levelManager = Root("LevelManager").AddComponent<LevelManager>();
        levelManager.levels = machines.Select(Level).ToArray();
        Root("BigWins").AddComponent<BigWinCollectionsManager>();
        Host.RunFrame(0.1f);
    }

    GameObject Root(string name) {
        GameObject go = new GameObject(name);
        scene.Add(go);
        return go;
    }

    static LevelDefinition Level(string levelName) {
        LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
        level.levelName = levelName;
        level.displayName = "Pretty " + levelName;
        return level;
    }

    static GameObject Child(GameObject parent, string name) {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static T[] Many<T>(GameObject parent, string name) where T : Component {
        return Enumerable.Range(0, 3).Select(i => Child(parent, name + i).AddComponent<T>()).ToArray();
    }

    void BuildSideBar() {
        GameObject root = Root("SideBar");
        root.SetActive(false);
        BigWinCollectionInGameSideBar bar = root.AddComponent<BigWinCollectionInGameSideBar>();
        bar.stars = barStars = Many<Transform>(root, "Star").Select(t => t.gameObject).ToArray();
        bar.diamonds = barDiamonds = Many<Transform>(root, "Diamond").Select(t => t.gameObject).ToArray();
        bar.diamondExtenderArea = barExtender = Child(root, "Extender");
        bar.bgBoxButton = barBox = Child(root, "Box");
        bar.bgBoxScaleTween = barBox.AddComponent<TweenScale>();
        root.SetActive(true);
    }

    // The info window prefab that ConnectionlessPopupManager loads from Resources.
    static void RegisterInfoWindow() {
        GameObject window = new GameObject("InfoWindow");
        window.SetActive(false);
        BigWinCollectionInfoWindow info = window.AddComponent<BigWinCollectionInfoWindow>();
        info.bestBigWinLabel = Child(window, "Best").AddComponent<UILabel>();
        info.machineNameLabel = Child(window, "Machine").AddComponent<UILabel>();
        info.howToGetStuffLabel = Child(window, "HowTo").AddComponent<UILabel>();
        info.biggestBigWin = Child(window, "Biggest").AddComponent<UILabel>();
        GameObject display = Child(window, "Display");
        BigWinCollectionDisplay d = info.collectionDisplay = display.AddComponent<BigWinCollectionDisplay>();
        d.starHolderGroup = Child(display, "Stars");
        d.diamondHolderGroup = Child(display, "Diamonds");
        d.stars = Many<UISprite>(d.starHolderGroup, "Star");
        d.starChecks = Many<UISprite>(d.starHolderGroup, "Check");
        d.starLables = Many<UILabel>(d.starHolderGroup, "Label");
        d.diamonds = Many<UISprite>(d.diamondHolderGroup, "Diamond");
        d.diamondChecks = Many<UISprite>(d.diamondHolderGroup, "Check");
        d.diamondLabels = Many<UILabel>(d.diamondHolderGroup, "Label");
        Resources.Register("BigWinCollectionInfoWindow", window);
    }

    static int Active(GameObject[] objects) {
        return objects.Count(o => o.activeSelf);
    }

    [Fact]
    public void ThresholdsAreGeneratedOnFirstLaunchAndReloadedWithTheWinsOnTheNext() {
        Host.Reset();
        Launch("m1", "m2", "m3");
        Assert.Equal(M2, BigWinCollectionsManager.getValuesForMachine("m2"));
        Assert.Equal(M3, BigWinCollectionsManager.getValuesForMachine("m3"));
        Assert.Contains("\"m3\"", PlayerPrefs.GetString(BigWinCollectionsManager.BWC_Thresholds_KEY));
        BigWinCollectionsManager.saveWin("m2", 1000m);

        Launch("m1", "m2", "m3", "m4");
        Assert.Equal(1000m, BigWinCollectionsManager.getLastSavedBigWin("m2"));
        Assert.Equal(2, BigWinCollectionsManager.getClosestLevelFromAmount("m2", 1000m));
        Assert.Equal(M1, BigWinCollectionsManager.getValuesForMachine("m1"));
        Assert.Equal("Pretty m2", BigWinCollectionsManager.getPrettyNameForMachine("m2"));
        // The machine that the rebuilt level list announces is added and saved.
        Assert.Equal(new decimal[] { 125, 625, 1250, 3750, 15000, 75000 }, BigWinCollectionsManager.getValuesForMachine("m4"));
        Assert.Contains("\"m4\"", PlayerPrefs.GetString(BigWinCollectionsManager.BWC_Thresholds_KEY));
    }

    [Fact]
    public void OldCommaSeparatedPrefsAreConvertedMovingTheWinToTheNewThreshold() {
        Host.Reset();
        PlayerPrefs.SetString(BigWinCollectionsManager.BWC_Thresholds_KEY, "m1,50,150,700,900,1000,5000");
        PlayerPrefs.SetString(BigWinCollectionsManager.BWC_BigWins_KEY, "m1,800");
        Launch("m1", "m3");

        Assert.Equal(M1, BigWinCollectionsManager.getValuesForMachine("m1"));
        // 800 had reached the old third threshold (700): it becomes the new third one.
        Assert.Equal(300m, BigWinCollectionsManager.getLastSavedBigWin("m1"));
        Assert.Equal(M2, BigWinCollectionsManager.getValuesForMachine("m3"));
        Assert.Equal(2, PlayerPrefs.GetInt("BWC_Conv"));
        Assert.Contains("\"m1\":300", PlayerPrefs.GetString(BigWinCollectionsManager.BWC_BigWins_KEY));
    }

    [Fact]
    public void SavingAWinKeepsTheBiggestTracksEachLevelCrossedAndRefreshesTheSideBar() {
        Host.Reset();
        Launch("m1", "m2");
        BuildSideBar();
        Assert.Equal(0, Active(barStars));

        BigWinCollectionsManager.saveWin("m1", 40m);
        Assert.Equal(0, Active(barStars));
        Assert.Empty(App.Tracker.Tracked);

        BigWinCollectionsManager.saveWin("m1", 350m);
        Assert.Equal(3, App.Tracker.Tracked.Count(e => e == "Big Win Star"));
        Assert.Equal(3, Active(barStars));
        Assert.True(barExtender.activeSelf);
        Assert.Equal(0, Active(barDiamonds));

        BigWinCollectionsManager.saveWin("m1", 200m);
        Assert.Equal(350m, BigWinCollectionsManager.getLastSavedBigWin("m1"));

        BigWinCollectionsManager.saveWin("m1", 7000m);
        Assert.Equal(5, App.Tracker.Tracked.Count);
        Assert.Equal(2, Active(barDiamonds));
        Assert.Contains("\"m1\":7000", PlayerPrefs.GetString(BigWinCollectionsManager.BWC_BigWins_KEY));

        // Level boundaries: below the first threshold, on it, between, on and beyond the last.
        Assert.Equal(-1, BigWinCollectionsManager.getClosestLevelFromAmount("m1", 49.99m));
        Assert.Equal(0, BigWinCollectionsManager.getClosestLevelFromAmount("m1", 50m));
        Assert.Equal(2, BigWinCollectionsManager.getClosestLevelFromAmount("m1", 1199m));
        Assert.Equal(5, BigWinCollectionsManager.getClosestLevelFromAmount("m1", 12000m));
        Assert.Equal(5, BigWinCollectionsManager.getClosestLevelFromAmount("m1", 1e9m));
    }

    [Fact]
    public void TheSideBarClickOpensTheInfoWindowWithStarsOrDiamonds() {
        Host.Reset();
        Launch("m1", "m2");
        BuildSideBar();
        RegisterInfoWindow();
        BigWinCollectionsManager.saveWin("m1", 150m);
        Assert.Equal(2, Active(barStars));
        Assert.False(barExtender.activeSelf);

        UICamera.Notify(barBox, "OnClick", null);
        BigWinCollectionInfoWindow info = ConnectionlessPopupManager.GetWindow<BigWinCollectionInfoWindow>();
        Assert.True(info.gameObject.activeSelf);
        Assert.Equal("150", info.bestBigWinLabel.text);
        Assert.Equal("Pretty m1", info.machineNameLabel.text);
        Assert.Equal("BIGGEST WIN", info.biggestBigWin.text);
        Assert.EndsWith("earn the stars.", info.howToGetStuffLabel.text);
        BigWinCollectionDisplay d = info.collectionDisplay;
        Assert.True(d.starHolderGroup.activeSelf);
        Assert.False(d.diamondHolderGroup.activeSelf);
        Assert.Equal(new[] { true, true, false }, d.starChecks.Select(c => c.enabled));
        Assert.Equal("300", d.starLables[2].text);

        info.gameObject.SetActive(false);
        BigWinCollectionsManager.saveWin("m2", 5000m);
        BigWinCollectionsManager.showCollectionInfo("m2");
        Assert.True(d.diamondHolderGroup.activeSelf);
        Assert.False(d.starHolderGroup.activeSelf);
        Assert.Equal(new[] { true, false, false }, d.diamondChecks.Select(c => c.enabled));
        Assert.Equal(new[] { "9K", "27K" }, new[] { d.diamondLabels[1].text, d.diamondLabels[2].text });
        Assert.EndsWith("earn the diamonds.", info.howToGetStuffLabel.text);

        info.gameObject.SetActive(false);
        BigWinCollectionsManager.showCollectionInfo("m3");
        Assert.Equal("No Collection Wins! Get Spinning!", info.bestBigWinLabel.text);
    }
}
