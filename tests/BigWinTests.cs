/*
 * Checks the big-win collections: thresholds generated per machine and saved to PlayerPrefs, the
 * best win saved per machine, conversion of old comma-separated prefs, and the side bar and info
 * window that show stars and diamonds. Launch stands in for a fresh start of the game: it destroys
 * the objects of the last launch, clears isReady and two private static collections by reflection,
 * empties the tracker, then builds a LevelManager with the named machines and a
 * BigWinCollectionsManager and runs a frame. PlayerPrefs outlive Launch, so a test can save and
 * relaunch; each test calls Host.Reset itself first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static BigWinCollectionsManager;
using static ScenePart;

public class BigWinTests {

    // Thresholds generated from the cheapest credit package (10,000 credits) for the first three machines.
    static readonly decimal[] M1 = { 50, 100, 300, 1200, 6000, 12000 };
    static readonly decimal[] M2 = { 75, 225, 900, 4500, 9000, 27000 };

    /// <summary>
    /// Filled in order LevelManager, BigWins, SideBar; BuildSideBar uses index 2, so it must follow
    /// Launch.
    /// </summary>
    readonly List<GameObject> scene = new List<GameObject>();
    BigWinCollectionInGameSideBar bar;

    // A new start of the game against the PlayerPrefs as they are: the statics of the last run are gone.
    void Launch(params string[] machines) {
        foreach (GameObject go in scene) Object.DestroyImmediate(go);
        scene.Clear();
        isReady = false;
        // The field names must match the manager's private statics: GetField returns null for a
        // missing name, and the cast and Clear then throw.
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        ((IList)typeof(BigWinCollectionsManager).GetField("collectionDataList", flags).GetValue(null)).Clear();
        ((IDictionary)typeof(BigWinCollectionsManager).GetField("nameToData", flags).GetValue(null)).Clear();
        App.Tracker.Tracked.Clear();

        scene.Add(new GameObject("LevelManager"));
        // Each machine's display name is "Pretty " plus its name, which the tests read back
        // through getPrettyNameForMachine and the info window.
        scene[0].AddComponent<LevelManager>().levels = machines.Select(name => {
            LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
            level.levelName = name;
            level.displayName = "Pretty " + name;
            return level;
        }).ToArray();
        scene.Add(new GameObject("BigWins"));
        scene[1].AddComponent<BigWinCollectionsManager>();
        Host.RunFrame(0.1f);
    }

    void BuildSideBar() {
        scene.Add(new GameObject("SideBar"));
        scene[2].SetActive(false);
        // The bar is filled while inactive so its fields are set before Unity's rules let its
        // Awake and OnEnable run.
        Fill(bar = scene[2].AddComponent<BigWinCollectionInGameSideBar>());
        scene[2].SetActive(true);
    }

    // The info window prefab that ConnectionlessPopupManager loads from Resources.
    static void RegisterInfoWindow() {
        GameObject window = new GameObject("InfoWindow");
        window.SetActive(false);
        Fill(window.AddComponent<BigWinCollectionInfoWindow>());
        Resources.Register("BigWinCollectionInfoWindow", window);
    }

    static int Active(GameObject[] objects) {
        return objects.Count(o => o.activeSelf);
    }

    [Fact]
    public void ThresholdsAreGeneratedOnFirstLaunchAndReloadedWithTheWinsOnTheNext() {
        Host.Reset();
        Launch("m1", "m2", "m3");
        Assert.Equal(M2, getValuesForMachine("m2"));
        // m3, third of the launch, gets a third set of thresholds, and the saved string lists
        // machines as quoted names.
        Assert.Equal(new decimal[] { 100, 400, 2000, 4000, 12000, 48000 }, getValuesForMachine("m3"));
        Assert.Contains("\"m3\"", PlayerPrefs.GetString(BWC_Thresholds_KEY));
        // Saved before the relaunch so the next Launch must reload it from PlayerPrefs.
        saveWin("m2", 1000m);

        Launch("m1", "m2", "m3", "m4");
        Assert.Equal(1000m, getLastSavedBigWin("m2"));
        Assert.Equal("Pretty m2", getPrettyNameForMachine("m2"));
        // The machine that the rebuilt level list announces is added and saved.
        Assert.Equal(new decimal[] { 125, 625, 1250, 3750, 15000, 75000 }, getValuesForMachine("m4"));
        Assert.Contains("\"m4\"", PlayerPrefs.GetString(BWC_Thresholds_KEY));
    }

    [Fact]
    public void OldCommaSeparatedPrefsAreConvertedMovingTheWinToTheNewThreshold() {
        Host.Reset();
        // Old format: the machine name, then its six values, comma-separated; its win of 800 lies
        // between the old third (700) and fourth (900) thresholds.
        PlayerPrefs.SetString(BWC_Thresholds_KEY, "m1,50,150,700,900,1000,5000");
        PlayerPrefs.SetString(BWC_BigWins_KEY, "m1,800");
        Launch("m1", "m3");

        Assert.Equal(M1, getValuesForMachine("m1"));
        // 800 had reached the old third threshold (700): it becomes the new third one.
        Assert.Equal(300m, getLastSavedBigWin("m1"));
        Assert.Equal(M2, getValuesForMachine("m3"));
        // The conversion leaves BWC_Conv at 2 and rewrites the wins in the new quoted form.
        Assert.Equal(2, PlayerPrefs.GetInt("BWC_Conv"));
        Assert.Contains("\"m1\":300", PlayerPrefs.GetString(BWC_BigWins_KEY));
    }

    [Fact]
    public void SavingAWinKeepsTheBiggestTracksEachLevelCrossedAndRefreshesTheSideBar() {
        Host.Reset();
        Launch("m1", "m2");
        BuildSideBar();

        // 40 is below m1's first threshold of 50: no star and no event.
        saveWin("m1", 40m);
        Assert.Equal(0, Active(bar.stars));
        Assert.Empty(App.Tracker.Tracked);

        // 350 crosses 50, 100 and 300, so three star events and three stars; the diamond area
        // opens, but no diamond is earned until 1,200.
        saveWin("m1", 350m);
        Assert.Equal(3, App.Tracker.Tracked.Count(e => e == "Big Win Star"));
        Assert.Equal(3, Active(bar.stars));
        Assert.True(bar.diamondExtenderArea.activeSelf);
        Assert.Equal(0, Active(bar.diamonds));

        // A smaller win leaves the saved best at 350.
        saveWin("m1", 200m);
        Assert.Equal(350m, getLastSavedBigWin("m1"));

        // 7,000 crosses 1,200 and 6,000, two more events for five in all, and two of the three
        // diamonds.
        saveWin("m1", 7000m);
        Assert.Equal(5, App.Tracker.Tracked.Count);
        Assert.Equal(2, Active(bar.diamonds));
        Assert.Contains("\"m1\":7000", PlayerPrefs.GetString(BWC_BigWins_KEY));

        // Level boundaries: below the first threshold, on it, between, on and beyond the last.
        Assert.Equal(new[] { -1, 0, 2, 5, 5 }, new[] { 49.99m, 50m, 1199m, 12000m, 1e9m }.Select(win => getClosestLevelFromAmount("m1", win)));
    }

    [Fact]
    public void TheSideBarClickOpensTheInfoWindowWithStarsOrDiamonds() {
        Host.Reset();
        Launch("m1", "m2");
        BuildSideBar();
        RegisterInfoWindow();
        // 150 crosses 50 and 100, two stars, and stays short of the diamonds.
        saveWin("m1", 150m);
        Assert.Equal(2, Active(bar.stars));
        Assert.False(bar.diamondExtenderArea.activeSelf);

        UICamera.Notify(bar.bgBoxButton, "OnClick", null);
        BigWinCollectionInfoWindow info = ConnectionlessPopupManager.GetWindow<BigWinCollectionInfoWindow>();
        Assert.True(info.gameObject.activeSelf);
        Assert.Equal("150", info.bestBigWinLabel.text);
        Assert.Equal("Pretty m1", info.machineNameLabel.text);
        Assert.Equal("BIGGEST WIN", info.biggestBigWin.text);
        Assert.EndsWith("earn the stars.", info.howToGetStuffLabel.text);
        BigWinCollectionDisplay d = info.collectionDisplay;
        Assert.True(d.starHolderGroup.activeSelf);
        Assert.False(d.diamondHolderGroup.activeSelf);
        // Checks follow the same two thresholds; the third star's label shows its threshold, 300.
        Assert.Equal(new[] { true, true, false }, d.starChecks.Select(c => c.enabled));
        Assert.Equal("300", d.starLables[2].text);

        info.gameObject.SetActive(false);
        // With M2's thresholds 5,000 reaches 4,500, the first diamond level, so only the first
        // diamond is checked; the other two show 9,000 and 27,000 shortened to 9K and 27K.
        saveWin("m2", 5000m);
        showCollectionInfo("m2");
        Assert.True(d.diamondHolderGroup.activeSelf);
        Assert.Equal(new[] { true, false, false }, d.diamondChecks.Select(c => c.enabled));
        Assert.Equal(new[] { "9K", "27K" }, new[] { d.diamondLabels[1].text, d.diamondLabels[2].text });
        Assert.EndsWith("earn the diamonds.", info.howToGetStuffLabel.text);

        info.gameObject.SetActive(false);
        // m3 is not among this launch's machines and has no saved win, so the window shows the
        // no-wins text.
        showCollectionInfo("m3");
        Assert.Equal("No Collection Wins! Get Spinning!", info.bestBigWinLabel.text);
    }
}
