/*
 * Tests for assorted popups and widgets. Each test resets the host, builds its objects by hand,
 * drives frames or sends messages, and then checks labels, active states, preferences and sounds.
 * Objects are usually created inactive and wired through Set or public fields before activation,
 * so that their components wake with their references already in place.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ScreensTests {

    // A private [SerializeField] as the scene sets it.
    static void Set(object target, string field, object value) {
        // Only private instance fields are found, so a public or inherited field would make
        // GetField return null.
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
    }

    static UILabel Label(Transform parent) {
        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        label.transform.parent = parent;
        return label;
    }

    [Fact]
    public void EmailPopupSavesAValidAddressAndAdvancesItsChallenge() {
        Host.Reset();
        // The challenge's goal is 1, so a single accepted address should complete it.
        int id = ChallengeTracker.Instance.addChallenge(ChallengeType.RecordEmailAdded, "OnEmailGoal", 1, 0, string.Empty, true, true);
        GameObject go = new GameObject("EmailPopup");
        // The popup is wired while inactive, so on activation it hides the error and shows its
        // placeholder text.
        go.SetActive(false);
        EmailCollectionPopUp popup = go.AddComponent<EmailCollectionPopUp>();
        UILabel error = Label(go.transform), input = Label(go.transform);
        Set(popup, "errorMessageLabel", error);
        Set(popup, "emailInputLabel", input);
        go.SetActive(true);
        Assert.False(error.gameObject.activeSelf);
        Assert.Equal("Email Address", input.text);

        // Every entry but the last is rejected. For each entry the error shows exactly while the
        // popup stays open, and the challenge stays incomplete until the popup closes.
        foreach (string address in new[] { "", "player@example", "player..one@example.com", ".player@example.com", "player@-example.com", "First.Last+slots@Mail.Example.org" }) {
            // New input hides any earlier error before the save is tried.
            go.SendMessage("OnEmailLabelInput", address, SendMessageOptions.DontRequireReceiver);
            Assert.False(error.gameObject.activeSelf);
            EventExtension.DispatchGlobalEvent("OnClickUpdateMail");
            Assert.Equal(go.activeSelf, error.gameObject.activeSelf);
            Assert.Equal(go.activeSelf, !ChallengeTracker.Instance.getChallenge(id).isComplete());
        }
        Assert.False(go.activeSelf);
        // The test expects a newly constructed Player to report the accepted address, which shows
        // that it was persisted.
        Assert.Equal("First.Last+slots@Mail.Example.org", new Player().Email);
    }

    static ErrorPopup NewsFlashShown(string expiration, int level) {
        Host.Reset();
        // The news flash is read from the knobs preference as JSON with a message and an
        // expiration.
        PlayerPrefs.SetString("knobs", "{\"news_flash\": {\"message\": \"Double credits!\", \"expiration\": \"" + expiration + "\"}}");
        App.Player.level = level;
        // Player stats are cleared so that no earlier read mark suppresses the flash.
        App.Player.PLAYER_STATS.Clear();
        GameObject prefab = new GameObject("ErrorPopup");
        prefab.SetActive(false);
        ErrorPopup popup = prefab.AddComponent<ErrorPopup>();
        popup.titleLabel = Label(prefab.transform);
        popup.messageLabel = Label(prefab.transform);
        popup.okButton = Label(prefab.transform).gameObject;
        popup.okButton.SetActive(false);
        Resources.Register("ErrorPopup", prefab);
        NewsFlash.DataReady();
        // This returns null when DataReady decided not to show the popup.
        return Object.FindObjectOfType<ErrorPopup>();
    }

    [Fact]
    public void NewsFlashShowsOnceToPlayersPastTheFirstLevel() {
        // The round-trip "o" format writes an ISO 8601 time two days ahead.
        string later = System.DateTime.UtcNow.AddDays(2).ToString("o");
        ErrorPopup shown = NewsFlashShown(later, 5);
        Assert.Equal("News Flash!|Double credits!|True", shown.titleLabel.text + "|" + shown.messageLabel.text + "|" + shown.okButton.activeSelf);
        NewsFlash.MarkAsRead();
        // Marking the flash as read stores a hash in player_stats, and that hash is what blocks a
        // repeat.
        Assert.Contains("new_flash_hash", PlayerPrefs.GetString("player_stats"));
        shown.gameObject.SetActive(false);
        NewsFlash.DataReady();
        Assert.Null(Object.FindObjectOfType<ErrorPopup>());

        // No flash shows to a level-1 player, for a past expiration, or for an expiration that
        // does not parse as a date.
        Assert.Null(NewsFlashShown(later, 1));
        Assert.Null(NewsFlashShown("2001-01-01", 5));
        Assert.Null(NewsFlashShown("next friday", 5));
    }

    [Fact]
    public void LevelUpWindowQueuesShakesPlaysItsSoundAndCloses() {
        Host.Reset();
        SlotsSounds sounds = new GameObject("Sounds").AddComponent<SlotsSounds>();
        sounds.rewards.levelUp = new AudioClip();
        GameObject go = new GameObject("LevelUp");
        go.SetActive(false);
        LevelUpEffect effect = go.AddComponent<LevelUpEffect>();
        effect.oldLevel = Label(go.transform);
        effect.newLevel = Label(go.transform);
        effect.reward = Label(go.transform);
        effect.shaker = new GameObject("Shaker").AddComponent<shake>();
        effect.SetInfo(4, 5, 2500);
        Assert.Equal("4 5 +2500", effect.oldLevel.text + " " + effect.newLevel.text + " " + effect.reward.text);

        // The current count is taken so that only sounds played by this window are checked.
        int played = SoundManager.played.Count;
        effect.ShowLevelUp();
        Host.RunFrame(0.1f);
        Assert.True(go.activeSelf);
        Assert.NotEqual(Vector3.zero, effect.shaker.transform.localPosition);
        // After one frame the window is open and shaking, but its sound has not played yet.
        Assert.Equal(played, SoundManager.played.Count);
        for (int i = 0; i < 6; i++) Host.RunFrame(0.1f);
        Assert.Equal(Vector3.zero, effect.shaker.transform.localPosition);
        // About 0.7 seconds in, the shake has ended and the level-up clip has been played as the
        // next sound.
        Assert.Same(sounds.rewards.levelUp, SoundManager.played[played]);
        effect.CloseWindow();
        Assert.False(go.activeSelf);
    }

    /// <summary>
    /// It appends the messages it receives in arrival order, so got records their sequence.
    /// </summary>
    public class ProgressReceiver : MonoBehaviour {
        public string got = "";
        void OnMaxUpReached() { got += "max "; }
        void OnProgressTweenComplete() { got += "done"; }
    }

    [Fact]
    public void SliderTweensUpThroughMaxUpsAndSetsDownAtOnce() {
        Host.Reset();
        UISlider slider = new GameObject("Slider").AddComponent<UISlider>();
        SmoothUISlider smooth = slider.gameObject.AddComponent<SmoothUISlider>();
        SliderParticleEffect particles = new GameObject("Particles").AddComponent<SliderParticleEffect>();
        particles.effect = new GameObject("Sparks");
        Set(smooth, "sliderParticleEffect", particles);
        ProgressReceiver receiver = new GameObject("Receiver").AddComponent<ProgressReceiver>();
        smooth.SetSlider(0.2f);

        // The target is below the start and one max-up is requested, so the tween rises from 0.2
        // to the top, sends OnMaxUpReached, and then continues from zero to 0.6.
        smooth.SetSliderValue(0.6f, 1, receiver.gameObject);
        Host.RunFrame(0.5f);
        Assert.True(particles.effect.activeSelf);
        Assert.InRange(slider.sliderValue, 0.3f, 0.9f);
        Host.RunFrame(0.5f);
        Assert.Equal("max ", receiver.got);
        Host.RunFrame(0.5f);
        // Between 0.01 and 0.59 means the slider has wrapped past the top and is still rising
        // toward 0.6.
        Assert.InRange(slider.sliderValue, 0.01f, 0.59f);
        Host.RunFrame(0.5f);
        Assert.Equal("max done", receiver.got);
        // On completion the value is exactly 0.6 and the sparks are turned off.
        Assert.Equal(0.6f, slider.sliderValue);
        Assert.False(particles.effect.activeSelf);

        smooth.sliderValue = 0.3f;
        Assert.Equal(0.3f, slider.sliderValue);
        slider.gameObject.SetActive(false);
        // Setting the value bypasses the tween and applies at once, even while the slider is
        // inactive.
        smooth.sliderValue = 0.9f;
        Assert.Equal(0.9f, slider.sliderValue);
    }

    [Fact]
    public void LineRunsThroughItsPointsFadesAndRedrawsOnResize() {
        Host.Reset();
        LineMaker line = new GameObject("Line").AddComponent<LineMaker>();
        line.points = new[] { new GameObject("A").transform, new GameObject("B").transform };
        line.points[1].position = new Vector3(10f, 5f, 0f);
        line.lineDotHighlight = new GameObject("Dot").AddComponent<ParticleSystem>();
        Host.RunFrame(0.1f);
        Assert.False(line.gameObject.activeSelf);
        Assert.Equal(new[] { Vector3.zero, new Vector3(10f, 5f, 0f) }, line.myLine.points3);
        Assert.Same(line.transform, line.myLine.vectorObject.transform.parent);
        // 768 / 129 is integer division giving 5, so the expected width is 10.
        Assert.Equal(2f * (768 / 129), line.myLine.lineWidth);

        line.LineActive(true);
        // Switching on places the highlight dot at the first point, one unit toward the camera.
        Assert.Equal(new Vector3(0f, 0f, -1f), line.lineDotHighlight.transform.position);
        Host.RunFrame(1f);
        // The fade-in is about halfway after one second and complete after 2.1 seconds.
        Assert.InRange(line.myLine.color.a, 0.4f, 0.6f);
        Host.RunFrame(1.1f);
        Assert.Equal(1f, line.myLine.color.a);
        Screen.SetResolution(1920, 1290, false);
        Host.RunFrame(0.1f);
        // The new height gives 1290 / 129 = 10, and the width of 20 is twice that.
        Assert.Equal(20f, line.myLine.lineWidth);

        line.LineActive(false);
        // After switching off, the line fades to zero within three seconds and then deactivates
        // itself.
        for (int i = 0; i < 3; i++) Host.RunFrame(1f);
        Assert.Equal(0f, line.myLine.color.a);
        Assert.False(line.gameObject.activeSelf);
    }

    [Fact]
    public void GlowBallsCopyWithTheirColourAndEaseTowardTheirTargets() {
        Host.Reset();
        GameObject parent = new GameObject("Glow");
        UISprite sprite = new GameObject("Ball").AddComponent<UISprite>();
        sprite.transform.parent = parent.transform;
        Color gold = new Color(1f, 0.8f, 0.2f, 0.7f);
        sprite.color = gold;
        FloatyGlowBall ball = sprite.gameObject.AddComponent<FloatyGlowBall>();
        ball.numberOfDuplicates = 3;
        // The duplicates appear within the first two frames.
        Host.RunFrame(0.02f);
        Host.RunFrame(0.02f);
        int balls = 0;
        foreach (Transform t in parent.transform) {
            balls++;
            Assert.Equal(gold, t.GetComponent<UISprite>().color);
            Assert.InRange(t.localScale.x, 20f, 250f);
            Assert.InRange(t.localPosition.magnitude, 0f, 3f);
        }
        // The three children include the original ball, so numberOfDuplicates counts it.
        Assert.Equal(3, balls);
        ball.colorChange = true;
        for (int i = 0; i < 50; i++) Host.RunFrame(0.02f);
        Assert.NotEqual(gold, sprite.color);

        GameObject spinner = new GameObject("Spinner");
        spinner.AddComponent<rotate>().rotateSpeed = 90f;
        GameObject particles = new GameObject("Particles");
        particles.AddComponent<ParticleSystem>();
        Material shared = new Material(Shader.Find("Particles/Additive"));
        particles.AddComponent<Renderer>().sharedMaterial = shared;
        particles.AddComponent<SetParticleRenderQueue>().renderQue = 3100;
        Host.RunFrame(1f);
        // At 90 degrees per second, one second turns the spinner exactly 90 degrees about z.
        Assert.Equal(Quaternion.Euler(0f, 0f, 90f), spinner.transform.localRotation);
        // The queue is written onto the shared material, not onto a per-renderer copy.
        Assert.Equal(3100, shared.renderQueue);
    }

    [Fact]
    public void DownloadedTextureIsShownPixelPerfect() {
        Host.Reset();
        string path = Path.Combine(Path.GetTempPath(), "download_texture_test.png");
        // A PNG's signature and IHDR chunk: 120 x 60 pixels.
        File.WriteAllBytes(path, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 120, 0, 0, 0, 60, 8, 6, 0, 0, 0 });
        GameObject go = new GameObject("Logo");
        go.AddComponent<UITexture>();
        go.AddComponent<DownloadTexture>().url = new System.Uri(path).AbsoluteUri;
        // The load is asynchronous, so this polls for up to 50 frames, with short sleeps, until
        // the scale leaves 1. Pixel-perfect means the scale then equals the texture's size.
        for (int i = 0; i < 50 && go.transform.localScale.x == 1f; i++) {
            Host.RunFrame(0.1f);
            System.Threading.Thread.Sleep(10);
        }
        Assert.Equal(new Vector3(120f, 60f, 1f), go.transform.localScale);
        File.Delete(path);
    }

    [Fact]
    public void DropsOnTheSurfaceLeaveCopiesOfTheirPrefab() {
        Host.Reset();
        GameObject root = new GameObject("DragDropRoot");
        root.AddComponent<DragDropRoot>();
        Assert.Same(root.transform, DragDropRoot.root);
        GameObject surface = new GameObject("Surface");
        surface.AddComponent<DragDropSurface>().rotatePlacedObject = true;
        GameObject item = new GameObject("DraggedChip"), plain = new GameObject("Plain");
        item.AddComponent<DragDropItem>().prefab = new GameObject("Chip");

        UICamera.lastHit = new RaycastHit { point = new Vector3(3f, 0f, 4f), normal = new Vector3(0f, 0f, -1f) };
        UICamera.Notify(surface, "OnDrop", plain);
        UICamera.Notify(surface, "OnDrop", item);
        Host.RunFrame(0.1f);
        // A drop of an object with no DragDropItem leaves it alone, while the dragged item itself
        // is destroyed.
        Assert.True(plain && !item);
        Transform placed = surface.transform.Find("Chip(Clone)");
        Assert.Equal(new Vector3(3f, 0f, 4f), placed.position);
        // The copy is placed at the last hit point and faces along the hit normal, turned 90
        // degrees about x because rotatePlacedObject is set.
        Assert.Equal(Quaternion.LookRotation(new Vector3(0f, 0f, -1f)) * Quaternion.Euler(90f, 0f, 0f), placed.rotation);
    }

    [Fact]
    public void CleanerUnloadsAtMostOncePerTwoSecondsAndNotWhileQuitting() {
        Host.Reset();
        int before = Resources.unloadCount;
        SLCWrapper.isQuitting = true;
        ResourceCleaner.Instance.Release();
        // While the app is quitting, Release does nothing.
        Assert.Equal(before, Resources.unloadCount);
        SLCWrapper.isQuitting = false;
        ResourceCleaner.Instance.Release();
        ResourceCleaner.Instance.Release();
        Host.RunFrame(0.1f);
        ResourceCleaner.Instance.Release();
        Host.RunFrame(0.1f);
        // Three releases within two frames cause only one unload.
        Assert.Equal(before + 1, Resources.unloadCount);

        Assert.False(LoadingDialogPlugin.isLocked());
        // The loading dialog starts unlocked with a tap count of "0", and hide must not throw.
        Assert.Equal("0", LoadingDialogPlugin.getTaps());
        LoadingDialogPlugin.hide();
    }
}
