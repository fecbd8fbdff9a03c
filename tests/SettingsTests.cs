/*
 * Tests cover settings persistence, sound switches, the slideout panel, screenshots and camera
 * capture, the transform modifier, the prop spawn effect, the floating number, the collider
 * toggler, asset bundles, gameplay events and minigame data. Most tests build their objects inside
 * Host.Place, step the host so they start, and then assert on transforms, files in the test data
 * folders, Host.log and Host.exceptions. Child, Switch and Icons build and read small object
 * trees, and PngSize reads a saved image's dimensions from its bytes. Dispose clears the album
 * directory that the camera capture test sets, then runs the base cleanup.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue: settings and sound switches, photos, and the small helpers and managers.
public class SettingsTests : GameTest
{
    public override void Dispose() { Host.SetAlbumDir(null); base.Dispose(); }

    /// <summary>
    /// The components are added as the object is created, before it is parented.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params System.Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>The width and height of a PNG (its IHDR chunk).</summary>
    static (int, int) PngSize(byte[] png)
    {
        // A PNG file starts with one non-ASCII byte followed by the letters PNG. Anything else
        // fails the assert here.
        Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
        // The IHDR width and height are big-endian 32-bit values at offsets 16 and 20. Only their
        // two low bytes are combined, which covers sizes up to 65535. A width of 1024 is stored as
        // bytes 0x04 and 0x00, giving 4 << 8 | 0 = 1024.
        return (png[18] << 8 | png[19], png[22] << 8 | png[23]);
    }

    /// <summary>
    /// With no saved file, the bundled settings are loaded. Values set and saved are read back by a
    /// fresh instance, and a truncated save falls back to the bundled values.
    /// </summary>
    [Fact]
    public void SettingsAreReadFromTheResourceChangedSavedAndReadBack()
    {
        NUSettings settings = NUSettings.Instance;
        settings.LoadSettingsFromPersistanStore("AppSettings.json");
        Assert.Equal("False", settings.GetSettingsById("musicMute"));
        // Ids absent from the settings return null rather than throwing.
        Assert.Null(settings.GetSettingsById("language"));

        settings.SetSettingsForId("musicMute", "True");
        settings.SetSettingsForId("language", "fr");
        settings.SaveSetting();

        // A new instance shares no memory with the first, so these values can only come from the
        // saved file. sfxMute keeps its bundled value because it was never set.
        var back = new NUSettings();
        back.LoadSettingsFromPersistanStore("AppSettings.json");
        Assert.Equal(("True", "fr", "False"), (back.GetSettingsById("musicMute"), back.GetSettingsById("language"), back.GetSettingsById("sfxMute")));

        // A save cut short leaves part of the file: the bundled settings are read instead.
        File.WriteAllText(Path.Combine(Host.persistentDataPath, "AppSettings.json"), "{\"Settings\":{\"musicMute\":\"Tr");
        back.LoadSettingsFromPersistanStore("AppSettings.json");
        // The value comes from the bundled resource, not from the partial text.
        Assert.Equal("False", back.GetSettingsById("musicMute"));
    }

    /// <summary>
    /// The collider lets Host.Click reach the switch, and the checkbox's name picks the sound
    /// channel it controls.
    /// </summary>
    static GameObject Switch(string channel)
    {
        var go = new GameObject(channel + "_switch", typeof(BoxCollider));
        go.AddComponent<NUSettingsCheckbox>().name = channel;
        Child(go, "off", typeof(UI2DSprite));
        Child(go, "on", typeof(UI2DSprite));
        return go;
    }

    /// <summary>
    /// Gives (off icon enabled, on icon enabled). (false, true) means the channel is playing, and
    /// (true, false) means it is muted.
    /// </summary>
    static (bool, bool) Icons(GameObject sw)
    {
        return (sw.transform.Find("off").GetComponent<UI2DSprite>().enabled, sw.transform.Find("on").GetComponent<UI2DSprite>().enabled);
    }

    /// <summary>
    /// Each switch shows its channel's mute state: an unknown channel such as vibrate shows as
    /// unmuted. Muting music leaves the 8 effect channels alone, and each click on the sfx switch
    /// flips all 8 of them together.
    /// </summary>
    [Fact]
    public void SoundSwitchesShowTheirChannelAndClicksMuteOrUnmuteIt()
    {
        NUSoundManager sound = null;
        GameObject music = null, sfx = null, other = null;
        Host.Place(() =>
        {
            sound = new GameObject("sound").AddComponent<NUSoundManager>();
            sound.sfxMute = true;
            music = Switch("music");
            sfx = Switch("sfx");
            other = Switch("vibrate");
        });
        Host.Step();
        Assert.Equal((false, true), Icons(music));
        Assert.Equal((false, true), Icons(other));
        Assert.Equal((true, false), Icons(sfx));
        // All audio sources on the sound manager except the music one, which are the effect
        // channels.
        AudioSource[] channels = sound.GetComponents<AudioSource>().Where(a => a != sound.music).ToArray();
        Assert.Equal(8, channels.Length);

        Host.Click(music);
        Assert.Equal((true, false), Icons(music));
        Assert.True(sound.musicMute && sound.music.mute);
        Assert.All(channels, c => Assert.False(c.mute));

        Host.Click(sfx);
        Assert.Equal((false, true), Icons(sfx));
        Assert.False(sound.sfxMute);
        Host.Click(sfx);
        Assert.True(sound.sfxMute);
        Assert.All(channels, c => Assert.True(c.mute));
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// Starting at x −40, one click moves the panel 100 units to x 60 and turns the arrow to 180°.
    /// A second click brings both back, each move finishing within 0.6 s.
    /// </summary>
    [Fact]
    public void SlideoutSlidesOutAndBackTurningItsArrow()
    {
        GameObject panel = null;
        Host.Place(() =>
        {
            panel = new GameObject("settings_panel", typeof(BoxCollider), typeof(NUSlideout));
            panel.transform.localPosition = new Vector3(-40, 20, 0);
            Child(panel, "arrow");
        });
        Host.Step();
        Transform arrow = panel.transform.Find("arrow");

        Host.Click(panel);
        Host.Run(0.6f);
        Assert.Equal(new Vector3(60, 20, 0), panel.transform.localPosition);
        Assert.Equal(180f, arrow.localRotation.eulerAngles.z, 3);

        Host.Click(panel);
        Host.Run(0.6f);
        Assert.Equal(new Vector3(-40, 20, 0), panel.transform.localPosition);
        Assert.Equal(0f, arrow.localRotation.eulerAngles.z, 3);
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// A click on the picture button writes one PNG of the screen size into the camera folder and
    /// counts and saves the brainling_photo_taken event. It also turns the flash on, and a second
    /// click keeps the flash on for about a second more.
    /// </summary>
    [Fact]
    public void PictureButtonWritesAScreenshotFlashesAndLogsThePhoto()
    {
        // The device's layout: the app's files folder sits four levels under the shared storage.
        string storage = Path.Combine(dataDir, "storage");
        // The screenshot ends up in DCIM/Camera, reached from this files folder.
        Host.persistentDataPath = Directory.CreateDirectory(Path.Combine(storage, "Android/data/com.pet/files")).FullName;
        string camera = Directory.CreateDirectory(Path.Combine(storage, "DCIM/Camera")).FullName;
        GameObject button = null, flash = null;
        Host.Place(() =>
        {
            new GameObject("page").AddComponent<Manager>();
            button = new GameObject("btn_picture", typeof(BoxCollider));
            // The button's name is what selects the picture action.
            button.AddComponent<NUGenericButton>().name = "picture";
            new GameObject("capture", typeof(NUScreenCaptureTools));
            flash = new GameObject("flash");
            flash.SetActive(false);
            new GameObject("camera_flash").AddComponent<MPBCameraFlashScript>().flashObject = flash;
        });
        Host.Step();

        Host.Click(button);
        string shot = Assert.Single(Directory.GetFiles(camera));
        // The name holds the date and time to the second, so photos of other hours or days are kept.
        var taken = System.DateTime.ParseExact(Path.GetFileName(shot), "'BrainlingPhoto_'yyyyMMdd_HHmmss'.png'", null);
        // The time in the name must lie within the last minute.
        Assert.InRange((System.DateTime.Now - taken).TotalSeconds, 0, 60);
        // The image is the screen's size, read from its IHDR chunk.
        Assert.Equal((Screen.width, Screen.height), PngSize(File.ReadAllBytes(shot)));
        Assert.Equal(1, NUAchievementDatabase.Instance.achievementEventsList["brainling_photo_taken"]);
        // The achievement database is written to the persistent folder as soon as the event is
        // counted.
        Assert.Contains("brainling_photo_taken", Saved(Host.persistentDataPath, "AchievementDatabase.json"));
        Assert.True(flash.activeSelf);
        // Clicking again 0.5 s after the first click, the flash is still on 0.9 s later and is off
        // by 1.1 s after the second click.
        Host.Run(0.5f);
        Host.Click(button);
        Host.Run(0.9f);
        Assert.True(flash.activeSelf);
        Host.Run(0.2f);
        Assert.False(flash.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// Capturing the main camera renders only that camera into a 1024x768 render texture. It then
    /// clears the camera's target and the active render texture, and saves a PNG of the screen size
    /// as image_1.png in the album folder.
    /// </summary>
    [Fact]
    public void CameraCaptureRendersTheCamerasAndSavesThePngToTheAlbum()
    {
        string album = Path.Combine(dataDir, "album");
        Host.SetAlbumDir(album);
        GameObject capture = null;
        Camera main = null;
        Host.Place(() =>
        {
            main = new GameObject("Main Camera").AddComponent<Camera>();
            // Layer 4 takes this camera out of the capture, as the log assert below shows.
            new GameObject("Water Camera") { layer = 4 }.AddComponent<Camera>();
            capture = new GameObject("capture", typeof(NUScreenCaptureTools));
        });
        Host.Step();

        capture.SendMessage("CaptureCameraTo", main);
        // The rendered texture is 1024x768, while the saved PNG is checked against the screen size
        // below.
        Assert.Contains("Camera Main Camera renders into a 1024x768 RenderTexture", Host.log);
        Assert.DoesNotContain(Host.log, l => l.StartsWith("Camera Water Camera"));
        Assert.Null(main.targetTexture);
        Assert.Null(RenderTexture.active);
        Assert.Equal((Screen.width, Screen.height), PngSize(File.ReadAllBytes(Path.Combine(album, "image_1.png"))));
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// Modifiers move named objects under their transform, with zero local position and unit scale.
    /// A modifier whose object is missing instantiates its placeholder there instead. Destroying
    /// the modifiers' object puts each moved object back under its old parent with its old local
    /// position and scale.
    /// </summary>
    [Fact]
    public void TransformModifierAdoptsTheNamedObjectOrItsPlaceholderAndGivesItBack()
    {
        GameObject room = null, pet = null, holder = null, second = null, stool = null;
        Transform anchor = null, spot = null;
        GameObject placeholder = Host.SetPrefab("props/placeholder", () => new GameObject("placeholder"));
        Host.Place(() =>
        {
            room = new GameObject("room");
            pet = Child(room, "brainling");
            pet.transform.localPosition = new Vector3(5, 1, 0);
            pet.transform.localScale = new Vector3(2, 2, 2);
            anchor = new GameObject("stage").transform;
            anchor.position = new Vector3(100, 0, 0);
            holder = new GameObject("modifier");
            var m = holder.AddComponent<NUGameObjectTransformModifier>();
            m.name = "brainling";
            m.transform = anchor;
            stool = new GameObject("stool");
            // Two modifiers sit on the same object, so destroying holder undoes both.
            var s = holder.AddComponent<NUGameObjectTransformModifier>();
            s.name = "stool";
            s.transform = anchor;
            spot = new GameObject("spot").transform;
            second = new GameObject("modifier2");
            var p = second.AddComponent<NUGameObjectTransformModifier>();
            p.name = "lamp";
            p.transform = spot;
            p.placeHolder = placeholder;
        });
        Host.Step();
        // The stool had no parent before, so it returns to the root (null) below.
        Assert.Equal((anchor, anchor), (pet.transform.parent, stool.transform.parent));
        Assert.Equal((Vector3.zero, Vector3.one), (pet.transform.localPosition, pet.transform.localScale));
        Assert.Equal(1, spot.childCount);
        Transform made = spot.GetChild(0);
        // No lamp exists, so the placeholder prefab was instantiated under spot.
        Assert.Equal("placeholder(Clone)", made.name);

        Object.Destroy(holder);
        Host.Step();
        Assert.Equal((room.transform, null), (pet.transform.parent, stool.transform.parent));
        Assert.Equal((new Vector3(5, 1, 0), new Vector3(2, 2, 2)), (pet.transform.localPosition, pet.transform.localScale));
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// The spawn script adds the magic prefab as a child during Place, with the prop at zero scale.
    /// Smoke emits during the first 0.35 s, and every particle system has stopped by 0.55 s. The
    /// prop has grown to full scale by 1.05 s.
    /// </summary>
    [Fact]
    public void PropGrowsInWithItsSparkles()
    {
        GameObject magic = Host.SetPrefab("effects/magic", () =>
        {
            var m = new GameObject("magic");
            Child(m, "magic_smoke", typeof(ParticleSystem));
            Child(m, "dust", typeof(ParticleSystem));
            return m;
        });
        GameObject prop = null;
        Host.Place(() => { prop = new GameObject("prop"); prop.AddComponent<NUPropsSpawnMagic>()._magic = magic.transform; });
        // No step is needed before this check: the sparkles child already exists right after
        // Place.
        Assert.Equal(1, prop.transform.childCount);
        Transform sparkles = prop.transform.GetChild(0);
        ParticleSystem smoke = sparkles.Find("magic_smoke").GetComponent<ParticleSystem>();
        Assert.Equal(Vector3.zero, prop.transform.localScale);

        Host.Run(0.35f);
        Assert.Equal(Vector3.zero, prop.transform.localScale);
        Assert.True(smoke.enableEmission);
        Host.Run(0.2f);
        Assert.False(smoke.enableEmission || sparkles.Find("dust").GetComponent<ParticleSystem>().enableEmission);
        Host.Run(0.5f);
        Assert.Equal(Vector3.one, prop.transform.localScale);
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// The number rises and grows until it hides itself within 0.6 s. Enabling it again resets its
    /// scale at once but keeps its height, from which it goes on rising.
    /// </summary>
    [Fact]
    public void SlideNumberFloatsUpThenHidesAndStartsAfreshWhenShownAgain()
    {
        GameObject number = null;
        Host.Place(() => { number = new GameObject("coin_number", typeof(SlideNumber)); });
        Host.Run(0.3f);
        // After 0.3 s the number is at height 18 and scale 1.6.
        Assert.Equal(18f, number.transform.position.y, 3);
        Assert.Equal(1.6f, number.transform.localScale.x, 3);
        Host.Run(0.3f);
        Assert.False(number.activeSelf);
        float top = number.transform.position.y;
        Assert.InRange(top, 27f, 30.01f);

        number.SetActive(true);
        // OnEnable resets the scale before any step runs.
        Assert.Equal(Vector3.one, number.transform.localScale);
        Host.Step();
        Assert.Equal(top + 3f, number.transform.position.y, 3);
    }

    /// <summary>
    /// The toggler disables the CapsuleCollider on the object it names, and destroying the toggler
    /// enables it again.
    /// </summary>
    [Fact]
    public void ColliderTogglerSwitchesTheNamedColliderAndRestoresIt()
    {
        GameObject toggler = null;
        CapsuleCollider body = null;
        Host.Place(() =>
        {
            // The object also carries a BoxCollider; only the CapsuleCollider's state is checked.
            body = new GameObject("brainling", typeof(BoxCollider)).AddComponent<CapsuleCollider>();
            toggler = new GameObject("toggler");
            var t = toggler.AddComponent<ColliderActiveToggler>();
            t.GameObjectName = "brainling";
            t.SetEnabled = false;
        });
        Host.Step();
        Assert.False(body.enabled);
        Object.Destroy(toggler);
        Host.Step();
        Assert.True(body.enabled);
    }

    /// <summary>
    /// A bundle at a file URL is fetched once and served from cache after that. An asset loaded
    /// from it is destroyed on Unload(…, true), and a fresh download works afterwards. A missing
    /// URL throws and caches nothing. The scene load at the end needs its runner kept alive.
    /// </summary>
    [Fact]
    public void AssetBundleIsDownloadedOnceLoadedFromAndUnloaded()
    {
        string folder = Directory.CreateDirectory(Path.Combine(dataDir, "bundles/rooms")).FullName;
        File.WriteAllText(Path.Combine(folder, "room_fun.txt"), "fun room");
        string url = "file://" + folder;
        NUAssetBundleManager bundles = NUAssetBundleManager.Instance;
        ItemInfo runner = null;
        // Coroutines need a running component to host them, and ItemInfo is used only for that.
        Host.Place(() => { runner = new GameObject("loader").AddComponent<ItemInfo>(); });

        runner.StartCoroutine(bundles.downloadAssetBundle(url));
        Host.Step(2);
        runner.StartCoroutine(bundles.downloadAssetBundle(url));
        Host.Step(2);
        // The second download of the same URL makes no new WWW request.
        Assert.Single(Host.log, l => l.StartsWith("WWW "));
        Assert.NotNull(bundles.getAssetBundle(url));

        AssetBundleRequest request = bundles.GetAssetFromBundleAsynch(url, "room_fun", (TextAsset)null);
        var room = (TextAsset)request.asset;
        Assert.Equal("fun room", room.text);

        bundles.Unload(url, true);
        Assert.Null(bundles.getAssetBundle(url));
        // Unity's overloaded == reports the destroyed asset as null even though the reference is
        // still held.
        Assert.True(room == null);

        runner.StartCoroutine(bundles.downloadAssetBundle(url));
        // Two requests for the same URL started together must both finish without error.
        runner.StartCoroutine(bundles.downloadAssetBundle(url));
        Host.Step(2);
        Assert.Empty(Host.exceptions);
        Assert.NotNull(bundles.getAssetBundle(url));

        runner.StartCoroutine(bundles.downloadAssetBundle(url + "/missing"));
        Host.Step(2);
        Assert.Contains("WWW download:", Assert.Single(Host.exceptions).Message);
        Assert.Null(bundles.getAssetBundle(url + "/missing"));

        // Without this, loading the scene would destroy the runner and stop the coroutine before
        // it finishes.
        Object.DontDestroyOnLoad(runner.gameObject);
        runner.StartCoroutine(bundles.LoadSceneAsync("page_arcade"));
        Host.Step(2);
        Assert.Equal("page_arcade", Application.loadedLevelName);
        Assert.Contains("Loading complete", Host.log);
    }

    /// <summary>
    /// The event survives a JSON round trip. It fires once every requirement count is reached, and
    /// the counts are kept, so later actions fire it again. An event with WillResetQueue sets the
    /// counts it used back to zero.
    /// </summary>
    [Fact]
    public void GameplayEventFiresOnceEveryRequirementIsCountedAndMayResetTheCounts()
    {
        var stored = new NUGameplayEvent { id = "e1", name = "Feeder", description = "Feed twice and pet once" };
        stored.requirements["feed"] = 2;
        stored.requirements["pet"] = 1;
        NUGameplayEvent feeder = NUGameplayEvent.DeserializeFromJSON(stored.SerializeToJSON());
        Assert.Equal(("e1", "Feeder", 2, 1), (feeder.id, feeder.name, feeder.requirements["feed"], feeder.requirements["pet"]));

        NUGameplayEventManager events = NUGameplayEventManager.Instance;
        events.events.Add(feeder);
        var fired = new List<string>();
        // Each broadcast adds one entry: the ids of every event that fired, joined by commas.
        NUBroadcastMessenger<List<NUGameplayEvent>>.AddListener("GameplayEvent", l => fired.Add(string.Join(",", l.Select(e => e.id))));

        events.LogEventAction("feed");
        events.LogEventAction("pet");
        Assert.Empty(fired);
        // Feed reaches 2 and pet reaches 1, so e1 fires and the feed count stays at 2.
        events.LogEventAction("feed");
        Assert.Equal(new[] { "e1" }, fired);
        Assert.Equal(2, events.eventQueue["feed"]);

        var washer = new NUGameplayEvent { id = "e2", WillResetQueue = true };
        washer.requirements["wash"] = 2;
        events.events.Add(washer);
        fired.Clear();
        // Wash reaches 2. e1 is still met from before, so both fire in one broadcast, and then e2
        // resets wash to 0.
        events.LogEventAction("wash", 2);
        Assert.Equal(new[] { "e1,e2" }, fired);
        Assert.Equal(0, events.eventQueue["wash"]);
        // Wash is only 1, below e2's 2, so only e1 fires.
        events.LogEventAction("wash");
        Assert.Equal(new[] { "e1,e2", "e1" }, fired);
    }

    /// <summary>
    /// The bundled minigame data has 6 games and no high scores. A high score set for the launched
    /// game and one set by item are saved and read back by a fresh manager, along with the full
    /// list.
    /// </summary>
    [Fact]
    public void MinigameListAndHighScoresAreSavedAndLoadedBack()
    {
        NUMinigameManager games = NUMinigameManager.Instance;
        games.LoadDataFromPersistanStore("MinigameData.json");
        Assert.Equal(6, games.minigames.Count);
        NUMinigameItem bash = games.GetMinigameItemById("BrainmashMiniGame");
        Assert.Equal(("Brain Bash", "minigame_brainmash"), (bash.title, bash.scene));
        Assert.Empty(games.hiscores);

        // Launching makes this game the current one, which SetHighScoreForCurrentMinigame writes
        // to.
        games.LaunchMinigame(bash);
        games.SetHighScoreForCurrentMinigame(120);
        games.SetHighscoreForMinigame(games.GetMinigameItemById("RunnerMiniGame"), 40);
        games.SaveMinigameData();

        var back = new NUMinigameManager();
        back.LoadDataFromPersistanStore("MinigameData.json");
        Assert.Equal(games.minigames.Select(m => m.SerializeToJSON()), back.minigames.Select(m => m.SerializeToJSON()));
        Assert.Equal((120, 40, 2), (back.hiscores["BrainmashMiniGame"], back.hiscores["RunnerMiniGame"], back.hiscores.Count));
    }
}
