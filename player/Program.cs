// The start: does the Unity player's part and no more. It loads the first scene (the OBB loader),
// places the GameRoot scene's boot objects when that level loads, steps frames, and reads the
// player's input from stdin:
//   wait SECONDS   run the game for that long
//   key NAME       press a key (escape is the Android back key)
//   click NAME     tap the active object of that name (NGUI's click)
//   quit           stop
// Everything the game logs is printed.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static readonly string[] Levels = {
        "ObbLoader", "GameRoot", "page_loading", "page_landing", "page_brainling", "page_shop",
        "page_inventory", "page_arcade", "page_achievements", "page_settings",
        "minigame_brainmash", "minigame_match2", "minigame_runner", "minigame_pinball",
        "minigame_memory", "minigame_skeeball" };

    static int Main(string[] args)
    {
        // A device's storage: the app's files folder, and the camera folder that photos go to.
        string storage = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "pet-player");
        Directory.CreateDirectory(Path.Combine(storage, "DCIM", "Camera"));
        Host.echo = true;
        Host.Reset(Path.Combine(storage, "Android", "data", Application.bundleIdentifier, "files"));
        Host.levels.AddRange(Levels);
        Host.onLevelLoaded += Place;

        Application.LoadLevel("ObbLoader");
        Host.Step();
        // Boot until the landing page is up (the OBB may have to be fetched first).
        for (int i = 0; i < 600 && Application.loadedLevelName != "page_landing" && !Host.quitRequested; i++) Host.Step();

        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    Host.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "key":
                    Host.PressKey(arg);
                    Host.Step(2);
                    break;
                case "click":
                    GameObject go = GameObject.Find(arg);
                    if (go == null) Console.WriteLine("no active object named " + arg);
                    else { Host.Click(go); Host.Step(); }
                    break;
                case "quit":
                    Host.quitRequested = true;
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("unknown input: " + line);
                    break;
            }
        }
        Host.SendToAll("OnApplicationQuit");
        Console.WriteLine("level " + Application.loadedLevelName + ", quit");
        return 0;
    }

    /// <summary>The objects each scene would hold, with the Inspector values the code reads.</summary>
    public static void Place(string level)
    {
        if (level == "ObbLoader")
        {
            new GameObject("ObbLoader").AddComponent<ObbLoader>();
        }
        else if (level == "GameRoot")
        {
            new GameObject("GameRoot").AddComponent<MPBGameRootScript>();
            // The scene manager's object is kept through level loads: billing and comScore live on it.
            GameObject manager = new GameObject("SceneManager");
            NUSceneManager scenes = manager.AddComponent<NUSceneManager>();
            manager.AddComponent<AIStoreBridge>();
            ComScore comScore = manager.AddComponent<ComScore>();
            comScore.CustomerC2 = "YOUR_COMSCORE_C2";
            comScore.PublisherSecret = "YOUR_COMSCORE_PUBLISHER_SECRET";
            new GameObject("DressUpController").AddComponent<MPBDressUpController>();
            new GameObject("SocialManager").AddComponent<NUSocialManager>();
            new GameObject("XplodeInitialize").AddComponent<XplodeInitialize>();
            NDSCoreInitialize nds = new GameObject("NDSCoreInitialize").AddComponent<NDSCoreInitialize>();
            nds.applicationId = "YOUR_NDS_APPLICATION_ID";
            nds.clientKey = "YOUR_NDS_CLIENT_KEY";
            new GameObject("NUPluginProcessor").AddComponent<NUPluginProcessor>();
            scenes.nodes = new[] {
                Node("LandingScene", "page_landing"), Node("MainScene", "page_brainling"),
                Node("StoreScene", "page_shop"), Node("InventoryScene", "page_inventory"),
                Node("ArcadeScene", "page_arcade"), Node("AchievementsScene", "page_achievements"),
                Node("SettingsScene", "page_settings"),
                Node("BrainmashMiniGame", "minigame_brainmash"), Node("Match2MiniGame", "minigame_match2"),
                Node("RunnerMiniGame", "minigame_runner"), Node("PinballMiniGame", "minigame_pinball"),
                Node("MemoryMiniGame", "minigame_memory"), Node("SkeetballMiniGame", "minigame_skeeball") };
        }
    }

    static NUSceneManager.NUSceneNode Node(string trigger, string level)
    {
        return new NUSceneManager.NUSceneNode { id = level, loadTrigger = trigger, sceneFileRef = level };
    }
}
