/*
 * Checks the boot path and what it leaves running. Boot registers the levels and Program.Place,
 * loads ObbLoader and runs the host for two units; the tests then read the loaded level, the log
 * order, the music, the scene name and the achievement count. Later tests move between scenes with
 * LoadScene broadcasts and the Escape key. The last test exercises the sound manager's pool of
 * channels, its music and its mute switches on their own.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue: the start, from the OBB loader to the landing page; scene changes; sound.
public class BootTests : GameTest
{
    void Boot()
    {
        Host.levels.AddRange(Program.Levels);
        Host.onLevelLoaded += Program.Place;
        Application.LoadLevel("ObbLoader");
        Host.Run(2);
    }

    /// <summary>
    /// Path of the main expansion file as the downloader resolves it; it is non-null once the file
    /// is in place.
    /// </summary>
    static string ObbPath() { return GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()); }

    [Fact]
    public void BootFetchesTheObbThenReachesTheLandingPage()
    {
        Boot();
        Assert.Equal("page_landing", Application.loadedLevelName);
        Assert.NotNull(ObbPath());
        // The download must appear in the log before GameRoot loads, and page_loading must load
        // before page_landing.
        int fetched = Host.log.FindIndex(l => l.Contains("downloading the main expansion file"));
        Assert.True(fetched >= 0 && fetched < Host.log.IndexOf("LoadLevel GameRoot"));
        Assert.True(Host.log.IndexOf("LoadLevel page_loading") < Host.log.IndexOf("LoadLevel page_landing"));
        // Booting logs ADB_Booted exactly once.
        Assert.Equal(1, NUAchievementDatabase.Instance.achievementEventsList["ADB_Booted"]);
        var sound = NUSingletonMonoBehaviour<NUSoundManager>.Instance;
        Assert.Equal("start_music", sound.music.clip.name);
        Assert.True(sound.music.isPlaying && sound.music.loop);
        Assert.Equal("LandingScene", NUSingletonMonoBehaviour<NUSceneManager>.Instance.CurScene);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void BootWithTheObbPresentFetchesNothing()
    {
        // Fetching first puts the expansion file in place, and clearing the log leaves only the
        // boot's own lines to check.
        GooglePlayDownloader.FetchOBB();
        Host.Step();
        Host.log.Clear();
        Boot();
        Assert.DoesNotContain(Host.log, l => l.Contains("downloading"));
        Assert.Equal("page_landing", Application.loadedLevelName);
    }

    [Fact]
    public void LoadSceneTriggersAndTheBackKeyMoveBetweenScenes()
    {
        Boot();
        var scenes = NUSingletonMonoBehaviour<NUSceneManager>.Instance;
        var music = NUSingletonMonoBehaviour<NUSoundManager>.Instance.music;
        NUBroadcastMessenger<string>.Broadcast("LoadScene", "MainScene");
        Host.Step();
        Assert.Equal("page_brainling", Application.loadedLevelName);
        Assert.Equal(("MainScene", "LandingScene"), (scenes.CurScene, scenes.PrevScene));
        Assert.Contains(music.clip.name, new[] { "main_music", "store_music" });

        // Asking for the scene that is already current loads no level, so the LoadLevel count does
        // not change.
        int loads = Host.log.Count(l => l.StartsWith("LoadLevel"));
        NUBroadcastMessenger<string>.Broadcast("LoadScene", "MainScene");
        Host.Step();
        Assert.Equal(loads, Host.log.Count(l => l.StartsWith("LoadLevel")));

        NUBroadcastMessenger<string>.Broadcast("LoadScene", "StoreScene");
        Host.Step();
        // The shop switches the music to main_music2, and Escape from there returns to MainScene.
        Assert.Equal(("page_shop", "main_music2"), (Application.loadedLevelName, music.clip.name));
        Host.PressKey(KeyCode.Escape);
        Host.Step(2);
        Assert.Equal(("MainScene", "page_brainling"), (scenes.CurScene, Application.loadedLevelName));
        NUBroadcastMessenger<string>.Broadcast("LoadScene", "PinballMiniGame");
        Host.Step();
        Assert.Equal("minigame_music", music.clip.name);
        Assert.Equal("minigame_pinball", Application.loadedLevelName);
        NUBroadcastMessenger<string>.Broadcast("LoadScene", "SettingsScene");
        Host.Step();
        // Escape from settings goes back to MainScene, not to the pinball game opened before it.
        // Escape from MainScene goes to LandingScene, and only a further Escape on the landing
        // scene requests quit.
        Host.PressKey(KeyCode.Escape);
        Host.Step(2);
        Assert.Equal("MainScene", scenes.CurScene);
        Host.PressKey(KeyCode.Escape);
        Host.Step(2);
        Assert.Equal("LandingScene", scenes.CurScene);
        Assert.False(Host.quitRequested);
        Host.PressKey(KeyCode.Escape);
        Host.Step(2);
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void SoundTakesAFreeChannelOrTheOldestAndMutes()
    {
        NUSoundManager sound = null;
        Host.Place(() =>
        {
            // A volume setter that wakes first reads the sound manager before its own Awake.
            new GameObject("jingle", typeof(AudioSource), typeof(QuaneTro.AudioVolume));
            sound = new GameObject("Sound").AddComponent<NUSoundManager>();
        });
        Host.Step();
        Assert.True(sound != null);
        // The early read must not leave a second manager: Instance is the one placed here.
        Assert.Same(sound, NUSingletonMonoBehaviour<NUSoundManager>.Instance);
        var channels = sound.GetComponents<AudioSource>().Where(s => s != sound.music).ToArray();
        // One step between plays gives each channel a different start time, so which channel is
        // oldest is clear.
        for (int i = 0; i < channels.Length; i++) { sound.Play("Audio/sfx" + i); Host.Step(); }
        Assert.All(channels, c => Assert.True(c.isPlaying));
        // With every channel busy, the oldest one, channel 0, is reused, and channel 1 keeps sfx1.
        sound.Play("Audio/extra");
        Assert.Equal("extra", channels[0].clip.name);
        Assert.Equal("sfx1", channels[1].clip.name);

        sound.PlayBackgroundTrack("Audio/Music/main_music");
        Assert.True(sound.music.loop && sound.music.isPlaying);
        // Muting music leaves sound effects alone, while muting sfx mutes every channel.
        NUBroadcastMessenger<string, bool>.Broadcast("MuteSound", "music", true);
        Assert.True(sound.music.mute && sound.musicMute);
        Assert.False(channels[0].mute);
        NUBroadcastMessenger<string, bool>.Broadcast("MuteSound", "sfx", true);
        Assert.All(channels, c => Assert.True(c.mute));

        int sources = sound.GetComponents<AudioSource>().Length;
        // Starting and stopping a loop twice must not add audio sources.
        for (int i = 0; i < 2; i++) { sound.StartLoop("Audio/engine"); sound.StopLoop("Audio/engine"); Host.Step(); }
        Assert.Equal(sources, sound.GetComponents<AudioSource>().Length);
    }
}
