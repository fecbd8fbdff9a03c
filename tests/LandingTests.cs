/*
 * Boots the game from its root object on a fresh host, builds the landing page's content whenever
 * that level loads, and checks the landing page's buttons and ads, the analytics and promotion SDK
 * calls made at launch, and the first-launch intro movie. Each test reads the results from the
 * host's log, its exception list and the loaded level name. Level-specific objects come from
 * builders chained onto the pages delegate, which the host's level-loaded event calls with each
 * level's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue: the landing page, ads, the SDKs started at launch, the first-launch movie.
public class LandingTests : GameTest
{
    const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";
    /// <summary>
    /// Builders for level content, chained with +=; each one is called with every loaded level's
    /// name and returns at once for levels it does not build.
    /// </summary>
    Action<string> pages;

    /// <summary>
    /// Host.onLevelLoaded is static, so Dispose detaches this instance's handler; otherwise it
    /// would keep building pages in later tests.
    /// </summary>
    public LandingTests() { Host.onLevelLoaded += Load; }
    void Load(string level) { if (pages != null) pages(level); }
    public override void Dispose() { Host.onLevelLoaded -= Load; base.Dispose(); }

    // The player's GameRoot, then page_landing's content.
    NUSceneManager BootToLanding()
    {
        // The landing content is built only when page_landing loads. LandingPageManager gets its
        // content transform last, after the pet and the five buttons are children of it.
        pages += level => {
            if (level != "page_landing") return;
            Transform content = new GameObject("content").transform;
            new GameObject("large_brainling").transform.parent = content;
            foreach (string name in new[] { "btn_play", "btn_buyCoins", "btn_parents", "btn_info", "btn_moreFun" })
            {
                GameObject button = new GameObject(name);
                button.transform.parent = content;
                // Each button's rest position is (10, 20, 0), so the slide-in test can check that
                // the button comes back to exactly this layout.
                button.transform.localPosition = new Vector3(10, 20, 0);
                button.AddComponent<BoxCollider>();
                button.AddComponent<UIButton>();
            }
            new GameObject("LandingPageManager").AddComponent<LandingPageManager>().content = content;
        };
        Host.Place(() => Program.Place("GameRoot"));
        NUSceneManager scenes = GameObject.Find("SceneManager").GetComponent<NUSceneManager>();
        // The loop gives the boot sequence at most 100 frames to reach the landing page; if it
        // never gets there, the assert fails instead of the loop running forever.
        for (int i = 0; i < 100 && Application.loadedLevelName != "page_landing"; i++) Host.Step();
        Assert.Equal("page_landing", Application.loadedLevelName);
        return scenes;
    }

    static void Click(string name)
    {
        Host.Click(GameObject.Find(name));
        Host.Step(2);
    }

    /// <summary>
    /// Returns the line's index in the host log, so callers can check that one call came before
    /// another by comparing indexes.
    /// </summary>
    static int Logged(string line)
    {
        int i = Host.log.IndexOf(line);
        Assert.True(i >= 0, "not logged: " + line);
        return i;
    }

    /// <summary>
    /// Calls made through the Java bridge are logged with the "Java: com." prefix, so callers pass
    /// only the rest of the call.
    /// </summary>
    static int Java(string call) { return Logged("Java: com." + call); }

    [Fact]
    public void LandingSlidesInItsButtonsWorkAndPlayGoesToThePetPageWithAnAdAndBack()
    {
        NUSceneManager scenes = BootToLanding();
        Host.Step();
        Transform pet = GameObject.Find("large_brainling").transform, play = GameObject.Find("btn_play").transform;
        // One frame after loading, the pet is offset 350 to the left and the play button 480 down.
        // After three seconds both are back at their rest positions.
        Assert.Equal((-350f, -480f), (pet.localPosition.x, play.localPosition.y));
        Host.Run(3f);
        Assert.Equal((Vector3.zero, new Vector3(10, 20, 0)), (pet.localPosition, play.localPosition));

        var clicked = new List<string>();
        NUBroadcastMessenger<string>.AddListener("gui_clicked", clicked.Add);
        Click("btn_parents");
        Click("btn_info");
        Click("btn_moreFun");
        // Only the parents and info buttons broadcast gui_clicked. The more-fun click is checked
        // through the log instead, where a promotion request for the StartPage breakpoint must
        // appear.
        Assert.Equal(new[] { "btn_parents", "btn_info" }, clicked);
        Logged("Xplode: would present the promotion for breakpoint \"StartPage\" (nothing to show)");

        Click("btn_play");
        // Play loads the pet page and shows the PRESS_PLAY ad, which the host reports as having
        // nothing to show.
        Assert.Equal(("page_brainling", "MainScene"), (Application.loadedLevelName, scenes.CurScene));
        Logged("Fuse: show ad for zone PRESS_PLAY -> nothing to show");
        // The back key on the pet page goes back to the landing page.
        Host.PressKey(KeyCode.Escape);
        Host.Step(2);
        // On the pet page, Escape must not request a quit.
        Assert.False(Host.quitRequested);
        Assert.Equal(("page_landing", "LandingScene"), (Application.loadedLevelName, scenes.CurScene));

        Click("btn_buyCoins");
        Assert.Equal(("page_shop", "StoreScene", 2), (Application.loadedLevelName, scenes.CurScene, GameManager.Instance.storeState));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void AdsShowOnlyUntilTheFirstRealMoneyPurchase()
    {
        // The store bridge is placed before the inventory is read, and a fresh data directory
        // starts it with zero real-money purchases.
        Host.Place(() => new GameObject("StoreBridge").AddComponent<AIStoreBridge>());
        Host.Step(2);
        Assert.Equal(0, NUItemInventory.Instance.GetTotalNumberOfIAP());
        // Nobody pays: the purchase is cancelled and ads go on.
        NUBroadcastMessenger<string>.Broadcast("PurchaseRealProduct", "zL9lvgywQ8");
        Host.Step(2);
        NUSingleton<FuseScript>.Instance.ShowAd("BIRTHDAY");
        Logged("Fuse: show ad for zone BIRTHDAY -> nothing to show");

        NUBroadcastMessenger<string>.Broadcast("PurchaseRealProduct", "zL9lvgywQ8");
        // This time the purchase completes, so the count becomes 1. After that, asking for an ad
        // must log no show line at all for that zone.
        Host.CompleteUnibillPurchase("zL9lvgywQ8");
        Assert.Equal(1, NUItemInventory.Instance.GetTotalNumberOfIAP());
        NUSingleton<FuseScript>.Instance.ShowAd("EXIT_MINIGAME");
        Assert.DoesNotContain(Host.log, l => l.StartsWith("Fuse: show ad for zone EXIT_MINIGAME"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void LaunchObjectsStartFlurryComScoreAndXplodeThroughTheJavaBridge()
    {
        Host.Place(() => Program.Place("GameRoot"));
        Host.Step(2);
        // Each comparison uses log indexes. The launch event has to come after the session start,
        // and the customer id has to come after the app context.
        Assert.True(Java("flurry.android.FlurryAgent.logEvent(\"App Launched\")")
            > Java("flurry.android.FlurryAgent.onStartSession(" + Activity + ", \"YOUR_FLURRY_API_KEY\")"));
        Assert.True(Java("comscore.analytics.comScore.setCustomerC2(\"YOUR_COMSCORE_C2\")") > Java("comscore.analytics.comScore.setAppContext(" + Activity + ")"));
        Java("comscore.analytics.comScore.setPublisherSecret(\"YOUR_COMSCORE_PUBLISHER_SECRET\")");
        Assert.True(Logged("Xplode Initialization complete.") > Logged("Xplode: initialize YOUR_XPLODE_APP_HANDLE"));

        // Pausing and then resuming must log leaving the foreground first and entering it again
        // after that.
        Host.Pause(true);
        Host.Pause(false);
        Assert.True(Java("comscore.analytics.comScore.onEnterForeground()") > Java("comscore.analytics.comScore.onExitForeground()"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void MoviePlaysOnFirstLaunchAndWhenPlayVideoIsClicked()
    {
        const string played = "Handheld: would play movie intro.mp4 full screen (CancelOnInput)";
        // The lifecycle is loaded from the fresh, empty data directory before boot, so this counts
        // as a first launch.
        MPBLifecycleManager life = NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance;
        life.Initialize();
        life.LoadLifecycleFromPersistanStore("MPBLifecycleData.json");
        pages += level => {
            if (level != "page_brainling") return;
            new GameObject("movie").AddComponent<PlayMovieTexture>().videoFilename = "intro.mp4";
            GameObject button = new GameObject("btn_video");
            button.AddComponent<BoxCollider>();
            // The name field set here is the event name the generic button sends when clicked, as
            // the minigame frame also uses it; the object itself keeps its btn_video name for
            // Host.Click.
            button.AddComponent<NUGenericButton>().name = "PlayVideoClicked";
        };
        BootToLanding();
        Click("btn_play");
        Click("btn_video");
        // Two plays: one when the pet page loads on a first launch, and one from the video button.
        Assert.Equal(2, Host.log.Count(l => l == played));

        // Not a first launch (a saved lifecycle was loaded): the movie waits for the button.
        life.IsFirstLaunch = false;
        Host.PressKey(KeyCode.Escape);
        Host.Step(2);
        Click("btn_play");
        // With the first-launch flag cleared, loading the pet page again leaves the play count at
        // 2.
        Assert.Equal(("page_brainling", 2), (Application.loadedLevelName, Host.log.Count(l => l == played)));
        Assert.Empty(Host.exceptions);
    }
}
