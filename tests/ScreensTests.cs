using System.IO;
using System.Reflection;
using UnityEngine;
using Vectrosity;
using Xunit;

public class ScreensTests {

    // A private [SerializeField] as the scene sets it.
    static void Set(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    static System.Collections.Generic.List<Transform> Children(Transform parent) {
        System.Collections.Generic.List<Transform> children = new System.Collections.Generic.List<Transform>();
        foreach (Transform t in parent) children.Add(t);
        return children;
    }

    static UILabel Label(string name, Transform parent) {
        UILabel label = new GameObject(name).AddComponent<UILabel>();
        label.transform.parent = parent;
        return label;
    }

    [Fact]
    public void EmailPopupSavesAValidAddressAndAdvancesItsChallenge() {
        Host.Reset();
        int id = ChallengeTracker.Instance.addChallenge(ChallengeType.RecordEmailAdded, "OnEmailGoal", 1, 0, string.Empty, true, true);
        GameObject go = new GameObject("EmailPopup");
        go.SetActive(false);
        EmailCollectionPopUp popup = go.AddComponent<EmailCollectionPopUp>();
        UILabel error = Label("Error", go.transform), input = Label("Input", go.transform);
        Set(popup, "errorMessageLabel", error);
        Set(popup, "emailInputLabel", input);
        go.SetActive(true);
        Assert.False(error.gameObject.activeSelf);
        Assert.Equal("Email Address", input.text);

        foreach (string bad in new[] { "", "player@example", "player..one@example.com", ".player@example.com", "player@-example.com", "player example@example.com" }) {
            go.SendMessage("OnEmailLabelInput", bad, SendMessageOptions.DontRequireReceiver);
            Assert.False(error.gameObject.activeSelf);
            EventExtension.DispatchGlobalEvent("OnClickUpdateMail");
            Assert.True(error.gameObject.activeSelf, bad);
            Assert.True(go.activeSelf);
        }
        Assert.False(ChallengeTracker.Instance.getChallenge(id).isComplete());

        go.SendMessage("OnEmailLabelInput", "First.Last+slots@Mail.Example.org", SendMessageOptions.DontRequireReceiver);
        EventExtension.DispatchGlobalEvent("OnClickUpdateMail");
        Assert.False(go.activeSelf);
        Assert.Equal("First.Last+slots@Mail.Example.org", new Player().Email);
        Assert.True(ChallengeTracker.Instance.getChallenge(id).isComplete());
    }

    static ErrorPopup NewsScene(string expiration, int level) {
        Host.Reset();
        PlayerPrefs.SetString("knobs", "{\"news_flash\": {\"message\": \"Double credits all weekend!\", \"expiration\": \"" + expiration + "\"}}");
        App.Player.level = level;
        App.Player.experience = level > 1 ? 500 : 0;
        App.Player.PLAYER_STATS.Clear();
        GameObject prefab = new GameObject("ErrorPopup");
        prefab.SetActive(false);
        ErrorPopup popup = prefab.AddComponent<ErrorPopup>();
        popup.titleLabel = Label("Title", prefab.transform);
        popup.messageLabel = Label("Message", prefab.transform);
        popup.okButton = new GameObject("Ok");
        popup.okButton.transform.parent = prefab.transform;
        popup.okButton.SetActive(false);
        Resources.Register("ErrorPopup", prefab);
        return popup;
    }

    static ErrorPopup Shown() {
        return Object.FindObjectOfType<ErrorPopup>();
    }

    [Fact]
    public void NewsFlashShowsOnceToPlayersPastTheFirstLevel() {
        NewsScene(System.DateTime.UtcNow.AddDays(2).ToString("o"), 5);
        NewsFlash.DataReady();
        ErrorPopup shown = Shown();
        Assert.Equal("News Flash!", shown.titleLabel.text);
        Assert.Equal("Double credits all weekend!", shown.messageLabel.text);
        Assert.True(shown.okButton.activeSelf);

        NewsFlash.MarkAsRead();
        Assert.Contains("new_flash_hash", PlayerPrefs.GetString("player_stats"));
        shown.gameObject.SetActive(false);
        NewsFlash.DataReady();
        Assert.Null(Shown());

        NewsScene(System.DateTime.UtcNow.AddDays(2).ToString("o"), 1);
        NewsFlash.DataReady();
        Assert.Null(Shown());
        NewsScene("2001-01-01", 5);
        NewsFlash.DataReady();
        Assert.Null(Shown());
        NewsScene("next friday", 5);
        NewsFlash.DataReady();
        Assert.Null(Shown());
    }

    [Fact]
    public void LevelUpWindowQueuesShakesPlaysItsSoundAndCloses() {
        Host.Reset();
        SlotsSounds sounds = new GameObject("Sounds").AddComponent<SlotsSounds>();
        sounds.rewards.levelUp = new AudioClip();
        GameObject go = new GameObject("LevelUp");
        go.SetActive(false);
        LevelUpEffect effect = go.AddComponent<LevelUpEffect>();
        effect.oldLevel = Label("Old", go.transform);
        effect.newLevel = Label("New", go.transform);
        effect.reward = Label("Reward", go.transform);
        effect.shaker = new GameObject("Shaker").AddComponent<shake>();
        effect.SetInfo(4, 5, 2500);
        Assert.Equal(new[] { "4", "5", "+2500" }, new[] { effect.oldLevel.text, effect.newLevel.text, effect.reward.text });

        int played = SoundManager.played.Count;
        effect.ShowLevelUp();
        Assert.True(go.activeSelf);
        Host.RunFrame(0.1f);
        Assert.NotEqual(Vector3.zero, effect.shaker.transform.localPosition);
        Assert.Equal(played, SoundManager.played.Count);
        for (int i = 0; i < 6; i++) Host.RunFrame(0.1f);
        Assert.Equal(Vector3.zero, effect.shaker.transform.localPosition);
        Assert.Same(sounds.rewards.levelUp, SoundManager.played[played]);
        effect.CloseWindow();
        Assert.False(go.activeSelf);
    }

    public class ProgressReceiver : MonoBehaviour {
        public int maxUps, completes;
        void OnMaxUpReached() { maxUps++; }
        void OnProgressTweenComplete() { completes++; }
    }

    [Fact]
    public void SliderTweensUpThroughMaxUpsAndSetsDownAtOnce() {
        Host.Reset();
        GameObject go = new GameObject("Slider");
        UISlider slider = go.AddComponent<UISlider>();
        SmoothUISlider smooth = go.AddComponent<SmoothUISlider>();
        SliderParticleEffect particles = new GameObject("Particles").AddComponent<SliderParticleEffect>();
        particles.effect = new GameObject("Sparks");
        Set(smooth, "sliderParticleEffect", particles);
        ProgressReceiver receiver = new GameObject("Receiver").AddComponent<ProgressReceiver>();
        smooth.SetSlider(0.2f);

        smooth.SetSliderValue(0.6f, 1, receiver.gameObject);
        Host.RunFrame(0.5f);
        Assert.True(particles.effect.activeSelf);
        Assert.InRange(slider.sliderValue, 0.3f, 0.9f);
        Host.RunFrame(0.5f);
        Assert.Equal(1, receiver.maxUps);
        Assert.Equal(0, receiver.completes);
        Host.RunFrame(0.5f);
        Assert.InRange(slider.sliderValue, 0.01f, 0.59f);
        Host.RunFrame(0.5f);
        Assert.Equal(1, receiver.completes);
        Assert.Equal(0.6f, slider.sliderValue);
        Assert.False(particles.effect.activeSelf);

        smooth.sliderValue = 0.3f;
        Assert.Equal(0.3f, slider.sliderValue);
        go.SetActive(false);
        smooth.sliderValue = 0.9f;
        Assert.Equal(0.9f, slider.sliderValue);
    }

    [Fact]
    public void LineRunsThroughItsPointsFadesAndRedrawsOnResize() {
        Host.Reset();
        GameObject parent = new GameObject("Panel");
        parent.layer = 8;
        GameObject go = new GameObject("Line");
        go.transform.parent = parent.transform;
        LineMaker line = go.AddComponent<LineMaker>();
        line.points = new Transform[2];
        for (int i = 0; i < 2; i++) {
            line.points[i] = new GameObject("Point").transform;
            line.points[i].position = new Vector3(i * 10f, 5f, 0f);
        }
        line.fadeDuration = 1f;
        line.lineDotHighlight = new GameObject("Dot").AddComponent<ParticleSystem>();
        Host.RunFrame(0.1f);
        Assert.False(go.activeSelf);
        Assert.Equal(new[] { new Vector3(0f, 5f, 0f), new Vector3(10f, 5f, 0f) }, line.myLine.points3);
        Assert.Same(go.transform, line.myLine.vectorObject.transform.parent);
        Assert.Equal(8, line.myLine.vectorObject.layer);
        Assert.Equal(2f * (768 / 129), line.myLine.lineWidth);

        line.LineActive(true);
        Assert.Equal(new Vector3(0f, 5f, -1f), line.lineDotHighlight.transform.position);
        Assert.Equal(Color.green, line.lineDotHighlight.startColor);
        Host.RunFrame(0.5f);
        Assert.InRange(line.myLine.color.a, 0.4f, 0.6f);
        Host.RunFrame(0.6f);
        Assert.Equal(1f, line.myLine.color.a);

        Screen.SetResolution(1920, 1290, false);
        Host.RunFrame(0.1f);
        Assert.Equal(20f, line.myLine.lineWidth);

        line.LineActive(false);
        for (int i = 0; i < 12; i++) Host.RunFrame(0.1f);
        Assert.Equal(0f, line.myLine.color.a);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void GlowBallsCopyWithTheirColourAndEaseTowardTheirTargets() {
        Host.Reset();
        GameObject parent = new GameObject("Glow");
        GameObject go = new GameObject("Ball");
        go.transform.parent = parent.transform;
        UISprite sprite = go.AddComponent<UISprite>();
        Color gold = new Color(1f, 0.8f, 0.2f, 0.7f);
        sprite.color = gold;
        FloatyGlowBall ball = go.AddComponent<FloatyGlowBall>();
        ball.numberOfDuplicates = 3;
        Host.RunFrame(0.02f);
        Host.RunFrame(0.02f);
        Assert.Equal(3, Children(parent.transform).Count);
        foreach (Transform t in parent.transform) {
            Assert.Equal(gold, t.GetComponent<UISprite>().color);
            Assert.InRange(t.localScale.x, 20f, 250f);
            Assert.InRange(t.localPosition.magnitude, 0f, 3f);
            Assert.Equal(0f, t.localPosition.z);
        }

        ball.colorChange = true;
        for (int i = 0; i < 50; i++) Host.RunFrame(0.02f);
        Assert.NotEqual(gold, sprite.color);
        Assert.InRange(go.transform.localPosition.magnitude, 0f, 3f);

        GameObject spinner = new GameObject("Spinner");
        spinner.AddComponent<rotate>().rotateSpeed = 90f;
        GameObject particles = new GameObject("Particles");
        particles.AddComponent<ParticleSystem>();
        Renderer renderer = particles.AddComponent<Renderer>();
        Material shared = new Material(Shader.Find("Particles/Additive"));
        renderer.sharedMaterial = shared;
        particles.AddComponent<SetParticleRenderQueue>().renderQue = 3100;
        Host.RunFrame(1f);
        Assert.Equal(Quaternion.Euler(0f, 0f, 90f), spinner.transform.localRotation);
        Assert.Equal(3100, shared.renderQueue);
    }

    [Fact]
    public void DownloadedTextureIsShownPixelPerfect() {
        Host.Reset();
        string path = Path.Combine(Path.GetTempPath(), "download_texture_test.png");
        byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 120, 0, 0, 0, 60, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
        File.WriteAllBytes(path, png);
        GameObject go = new GameObject("Logo");
        UITexture texture = go.AddComponent<UITexture>();
        go.AddComponent<DownloadTexture>().url = new System.Uri(path).AbsoluteUri;
        for (int i = 0; i < 50 && texture.mainTexture == null; i++) {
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
        DragDropSurface dropSurface = surface.AddComponent<DragDropSurface>();
        GameObject prefab = new GameObject("Chip");
        GameObject item = new GameObject("DraggedChip");
        item.AddComponent<DragDropItem>().prefab = prefab;
        GameObject plain = new GameObject("Plain");

        UICamera.lastHit = new RaycastHit { point = new Vector3(3f, 0f, 4f), normal = new Vector3(0f, 0f, -1f) };
        UICamera.Notify(surface, "OnDrop", plain);
        UICamera.Notify(surface, "OnDrop", item);
        Host.RunFrame(0.1f);
        Assert.False(item);
        Assert.True(plain);
        Assert.Equal(1, Children(surface.transform).Count);
        Transform placed = Children(surface.transform)[0];
        Assert.Equal(new Vector3(3f, 0f, 4f), placed.position);
        Assert.Equal(Quaternion.identity, placed.rotation);

        dropSurface.rotatePlacedObject = true;
        item = new GameObject("DraggedChip");
        item.AddComponent<DragDropItem>().prefab = prefab;
        UICamera.Notify(surface, "OnDrop", item);
        placed = Children(surface.transform)[1];
        Assert.Equal(Quaternion.LookRotation(new Vector3(0f, 0f, -1f)) * Quaternion.Euler(90f, 0f, 0f), placed.rotation);
    }

    [Fact]
    public void CleanerUnloadsAtMostOncePerTwoSecondsAndNotWhileQuitting() {
        Host.Reset();
        ResourceCleaner cleaner = ResourceCleaner.Instance;
        int before = Resources.unloadCount;
        SLCWrapper.isQuitting = true;
        cleaner.Release();
        Assert.Equal(before, Resources.unloadCount);
        SLCWrapper.isQuitting = false;
        cleaner.Release();
        cleaner.Release();
        Host.RunFrame(0.1f);
        cleaner.Release();
        Host.RunFrame(0.1f);
        Assert.Equal(before + 1, Resources.unloadCount);

        Assert.False(LoadingDialogPlugin.isLocked());
        Assert.Equal("0", LoadingDialogPlugin.getTaps());
        LoadingDialogPlugin.hide();
    }
}
