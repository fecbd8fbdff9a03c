/*
 * Builds a minigame scene in code: a camera, a GUI helper wired to start, pause and end screens
 * with their labels, HUD roots, four menu state objects, a game manager and generic buttons. Tests
 * then drive the menu state machine through clicks and broadcasts. MinigameSceneTest rebuilds a
 * new frame every time the minigame level loads, which is how a restart reload can be seen. It
 * also records LoadScene broadcasts. The frame tests cover the start screen, pausing, restart,
 * quit, coin payout at game over, the time bar and the audio helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneTro;
using UnityEngine;
using Xunit;

/// <summary>What every minigame scene holds: camera, GUI helper with screens and labels, the four menu states,
/// the game manager and NGUI buttons (NUGenericButton "MinigameButtonPressed", message).</summary>
public class MinigameFrame
{
    public MinigameGUIHepler gui;
    public GameObject start, pause, end, blocker, pauseBtn, play, resume, restart, quit, endRestart;
    /// <summary>
    /// Init, play, pause and result, in that order; index 2 is the pause state and index 1 the play
    /// state.
    /// </summary>
    public BaseMenuState[] states;

    /// <summary>
    /// Creates the object, parents it when a parent is given, and adds each component type in turn.
    /// </summary>
    public static GameObject Add(GameObject parent, string name, params Type[] comps)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        foreach (Type t in comps) go.AddComponent(t);
        return go;
    }

    static UILabel Label(GameObject parent) { return Add(parent, "label", typeof(UILabel)).GetComponent<UILabel>(); }

    /// <summary>
    /// The object is named after its message, so a click sends MinigameButtonPressed with that
    /// message. A box collider is added first so that the host's click can hit the object.
    /// </summary>
    static GameObject Button(GameObject parent, string message)
    {
        var go = Add(parent, message, typeof(BoxCollider));
        var b = go.AddComponent<NUGenericButton>();
        b.name = "MinigameButtonPressed";
        b.message = message;
        return go;
    }

    public static MinigameFrame Build()
    {
        var f = new MinigameFrame();
        // Tagged MainCamera so that Camera.main finds it.
        Add(null, "Main Camera", typeof(Camera)).tag = "MainCamera";
        var root = Add(null, "UI Root");
        var hud = Add(root, "hud");
        var g = f.gui = Add(root, "MinigameGUI").AddComponent<MinigameGUIHepler>();
        g.blocker = f.blocker = Add(root, "blocker");
        g.startScreen = f.start = Add(root, "start");
        g.pauseScreen = f.pause = Add(root, "pause");
        g.endScreen = f.end = Add(root, "end");
        g.pauseButton = f.pauseBtn = Button(hud, "PauseGame");
        f.play = Button(f.start, "PlayGame");
        f.resume = Button(f.pause, "UnPauseGame");
        f.restart = Button(f.pause, "GameRestart");
        f.quit = Button(f.pause, "GameQuit");
        f.endRestart = Button(f.end, "GameRestart");
        // These texts are what the start screen and HUD labels should show once the scene starts.
        g.gameTitle = "Piiinball"; g.gameInstructions = "Tap"; g.gameHiscore = "Best 900"; g.gameLivesTitle = "Balls";
        g.gameTitleLabelGO = Label(f.start); g.gameInstructionsLabelGO = Label(f.start); g.gameHiscoreLabelGO = Label(f.start);
        g.livesTitleLabelGO = Label(g.livesRootGO = Add(hud, "lives"));
        g.livesAmountLabelGO = Label(g.livesRootGO);
        g.scoreLabelGO = Label(g.scoreRootGO = Add(hud, "score"));
        g.timebarGO = Add(g.timebarRootGO = Add(hud, "timebar"), "bar", typeof(UI2DSprite)).GetComponent<UI2DSprite>();
        g.CompleteCoinAmount = Label(f.end);
        // At a rate of 10, a score of 400000 pays 40000 coins at game over.
        g.CoinConversionRate = 10;
        g.IsLivesActive = g.IsScoreActive = g.IsTimerActive = true;
        // Creates one object per state type, named after the type, and keeps the added component
        // cast to BaseMenuState.
        f.states = new[] { typeof(BaseInitState), typeof(BasePlayState), typeof(BasePauseState), typeof(BaseResultState) }
            .Select(t => (BaseMenuState)Add(null, t.Name, t).GetComponent(t)).ToArray();
        ((BasePauseState)f.states[2]).playState = f.states[1].gameObject;
        Add(null, "GameManager", typeof(BaseGameManager));
        return f;
    }

    /// <summary>
    /// Single throws unless exactly one state reports that it is on. Each call therefore also
    /// checks that the states are exclusive.
    /// </summary>
    public string On() { return states.Single(s => s.isOn()).name; }
}

/// <summary>Opens a minigame level holding the frame and, when given, the game's own objects.</summary>
public abstract class MinigameSceneTest : GameTest
{
    protected MinigameFrame f;
    protected readonly List<string> scenes = new List<string>();
    Action game;

    /// <summary>
    /// Runs on every level load, but builds only for the minigame level. Each reload makes a new
    /// frame and reruns the game's own builder.
    /// </summary>
    void PlaceLevel(string name) { if (name == "minigame") { f = MinigameFrame.Build(); if (game != null) game(); } }

    protected void Open(Action game = null)
    {
        this.game = game;
        // The handler and the LoadScene listener are attached before the level loads, so the first
        // load builds the frame. Two steps let the scene's objects start.
        Host.onLevelLoaded += PlaceLevel;
        NUBroadcastMessenger<string>.AddListener("LoadScene", s => scenes.Add(s));
        Application.LoadLevel("minigame");
        Host.Step(2);
    }

    /// <summary>
    /// Opens the level, clicks play and steps once, so tests begin in the play state.
    /// </summary>
    protected void Play(Action game = null) { Open(game); Host.Click(f.play); Host.Step(); }

    /// <summary>
    /// Detaches the static load handler so that later tests do not build frames.
    /// </summary>
    public override void Dispose() { Host.onLevelLoaded -= PlaceLevel; base.Dispose(); }
}

// Issue 12: the minigame frame.
public class MinigameFrameTests : MinigameSceneTest
{
    [Fact]
    public void StartScreenShowsTheGameAndPlayStartsIt()
    {
        Open();
        var g = f.gui;
        Assert.Equal(("Piiinball", "Tap", "Best 900"), (g.gameTitleLabelGO.text, g.gameInstructionsLabelGO.text, g.gameHiscoreLabelGO.text));
        Assert.Equal(("Balls", "3", "0"), (g.livesTitleLabelGO.text, g.livesAmountLabelGO.text, g.scoreLabelGO.text));
        Assert.True(f.start.activeSelf && f.blocker.activeSelf && g.timebarRootGO.activeSelf);
        Assert.False(f.pause.activeSelf || f.end.activeSelf);
        // Starting the scene puts a grayscale effect on the main camera.
        Assert.NotNull(Camera.main.GetComponent<GrayscaleEffect>());
        Host.Run(2);
        // Two seconds pass without a click, and the init state is still on.
        Assert.Equal("BaseInitState", f.On());
        Assert.False(BaseGameManager.isPlaying());
        Host.Click(f.play);
        Assert.Equal("BasePlayState", f.On());
        Assert.True(BaseGameManager.isPlaying());
        Assert.False(f.start.activeSelf || f.blocker.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestoresIt()
    {
        Play();
        Host.Click(f.pauseBtn);
        // Pausing stops time completely.
        Assert.Equal((0f, "BasePauseState"), (Time.timeScale, f.On()));
        Assert.True(f.pause.activeSelf && f.blocker.activeSelf);
        Host.Click(f.resume);
        Assert.Equal((1f, "BasePlayState"), (Time.timeScale, f.On()));
        Assert.False(f.pause.activeSelf || f.blocker.activeSelf);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal((0f, "BasePauseState"), (Time.timeScale, f.On()));
    }

    [Fact]
    public void RestartReloadsTheLevelAndTheReplayStartsByItself()
    {
        Play();
        MinigameFrame first = f;
        Host.Click(f.pauseBtn);
        Host.Click(f.restart);
        Host.Step();
        // The reload ran PlaceLevel again, so f is a new frame. The replay skips the start screen
        // and blocker.
        Assert.NotSame(first, f);
        Assert.False(f.start.activeSelf || f.blocker.activeSelf);
        Host.Step(2);
        Assert.Equal((1f, "BasePlayState"), (Time.timeScale, f.On()));
        Assert.True(BaseGameManager.isPlaying());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void QuitGoesBackToTheMainSceneAndForgetsTheReplay()
    {
        Play();
        Host.Click(f.pauseBtn);
        Host.Click(f.quit);
        Host.Step();
        Assert.Equal(new[] { "MainScene" }, scenes);
        Assert.Equal(1f, Time.timeScale);
        // After quitting, no _PlayedOnce object may remain, so the next open is not treated as a
        // replay.
        Assert.Null(GameObject.Find("_PlayedOnce"));
    }

    [Fact]
    public void GameOverPaysTheScoreAsBonusCoinsOnce()
    {
        Play();
        BaseGameManager.addScore(400000);
        BaseGameManager.gameOver(false);
        Assert.Equal("BaseResultState", f.On());
        Assert.True(f.end.activeSelf && f.blocker.activeSelf);
        Assert.False(f.pauseBtn.activeSelf);
        // 400000 points divided by the rate of 10 gives 40000 coins, shown on the end screen and
        // added as bonus credit.
        Assert.Equal("+40000 COINS", f.gui.CompleteCoinAmount.text);
        Assert.Equal(40000, NUItemInventory.Instance.GetBonusCreditAmount());
        Assert.Contains(Host.log, l => l.EndsWith("plays GameOver"));
        NUBroadcastMessenger<string>.Broadcast("MinigameEvent", "LevelFinished");
        // A later LevelFinished event does not pay the coins a second time.
        Assert.Equal(40000, NUItemInventory.Instance.GetBonusCreditAmount());
        // No pause once the game is over; the end screen's restart works.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal((1f, "BaseResultState"), (Time.timeScale, f.On()));
        Host.Click(f.endRestart);
        Host.Step(3);
        Assert.Equal("BasePlayState", f.On());
    }

    [Fact]
    public void TimeBarFollowsTheTimeLeft()
    {
        // Score and lives labels follow the games' own updates in ArcadeTests.
        Play();
        NUBroadcastMessenger<float>.Broadcast("MinigameTimeUpdate", 15f);
        // A broadcast of 15 seconds left scales the bar's width to 0.25.
        Assert.Equal(0.25f, f.gui.timebarGO.transform.localScale.x, 3);
    }

    [Fact]
    public void AudioHelpersFollowVolumeQueueAndMute()
    {
        PlayerPrefs.SetFloat("AudioVolume", 0.5f);
        GameObject go = null;
        Host.Place(() => (go = MinigameFrame.Add(null, "voice", typeof(AudioSource))).AddComponent<AudioVolume>().volScalar = 0.8f);
        // The saved volume of 0.5 times the scalar of 0.8 gives 0.4. After the saved volume
        // changes to 1, one frame brings it to 0.8.
        Assert.Equal(0.4f, go.audio.volume, 3);
        PlayerPrefs.SetFloat("AudioVolume", 1f);
        Host.Step();
        Assert.Equal(0.8f, go.audio.volume, 3);

        var q = go.AddComponent<SoundQueue>();
        // At pitch 2 a one-second clip is over in half a second.
        go.audio.pitch = 2f;
        q.playSoundInQueue(new AudioClip { name = "ready", length = 1f }, false);
        q.playSoundInQueue(new AudioClip { name = "go", length = 1f }, false);
        Host.Run(0.45f);
        Assert.Equal("ready", go.audio.clip.name);
        // The first clip ends half a second in, and the queue then switches to the second.
        Host.Run(0.1f);
        Assert.Equal("go", go.audio.clip.name);

        UnityEngine.Random.seed = 3;
        var o = go.AddComponent<OneLiners>();
        o.audioClips = new[] { new AudioClip { name = "a" }, new AudioClip { name = "b" } };
        o.playRandomClip();
        o.playRandomClip();
        NUSingletonMonoBehaviour<NUSoundManager>.Instance.sfxMute = true;
        o.playRandomClip();
        // The seed fixes the random choices. The two unmuted plays log clips a and b, compared
        // sorted so their order does not matter. The muted third play logs nothing.
        Assert.Equal(new[] { "a", "b" }, Host.log.Where(l => l.StartsWith("AudioSource voice plays once")).Select(l => l.Split(' ').Last()).OrderBy(x => x));
    }
}
