using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

// Issue 5: the pet page (page_brainling): rooms, poke, items, sleep, shower, arcade, reactions, storefront.
public class PetPageTests : GameTest
{
    /// <summary>
    /// UI is the NGUI root prefix, Props the item switcher under it, and Rig the prefab name of the
    /// pet's rig.
    /// </summary>
    const string UI = "UI Root (2D)/", Props = UI + "prop_item_switcher/", Rig = "brainling_rigtest01";
    /// <summary>
    /// Objects built by Make, keyed by their full slash path, so a path and its parents are created
    /// once and reused.
    /// </summary>
    readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
    /// <summary>
    /// Each recorded broadcast as text, such as "Speech HAHAHA!" or "LoadScene StoreScene", checked
    /// with Sent.
    /// </summary>
    readonly List<string> sent = new List<string>();
    /// <summary>
    /// Both filled by PlaceLevel once the rig has been built.
    /// </summary>
    Collider capsule;
    Animator anim;
    // Where the scene holds the switcher's icon; a drop puts it back there.
    static readonly Vector3 IconAt = new Vector3(-0.4f, -0.8f, 0);
    /// <summary>
    /// Found again on each read, since the icon is moved by drags; GameObject.Find returns only
    /// active objects.
    /// </summary>
    static Vector3 IconPos => Obj("prop_icon").transform.position;

    static GameManager gm => GameManager.Instance;
    static NUItemInventory inv => NUItemInventory.Instance;
    static MPBLifecycleManager life => NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance;
    static MPBAvatarState stats => life.GetMPBAvatarState();
    static NUItem Item(string id) => NUItemDatabase.Instance.GetItemById(id);
    static int Has(string id) => inv.GetItemAmount(Item(id));
    /// <summary>
    /// Looks the event up by name in the achievement database's event list.
    /// </summary>
    static int Logged(string e) => NUAchievementDatabase.Instance.achievementEventsList[e];
    static GameObject Obj(string name) => GameObject.Find(name);
    /// <summary>
    /// GameObject.Find skips inactive objects, so this is false for a hidden object as well as a
    /// missing one.
    /// </summary>
    static bool Active(string name) => Obj(name) != null;
    static void Tap(string name) => Host.Click(Obj(name));
    static void Give(string id, int n = 1) { for (int i = 0; i < n; i++) inv.AddItem(Item(id)); }
    void Sent(string s) => Assert.Contains(s, sent);
    /// <summary>
    /// Read through the made cache rather than Find, so it still works when the icon is disabled;
    /// it reads as sprite name, space, count label, for example "ball 1".
    /// </summary>
    string Icon => made[Props + "prop_icon"].GetComponent<UI2DSprite>().sprite2D.name + " " + made[Props + "item_count"].GetComponent<UILabel>().text;

    // Makes the object at that path (its parents too, once each) with those components.
    GameObject Make(string path, params Type[] comps)
    {
        // A cached path skips creation, but the components below are still added on every call, so
        // asking twice for the same component adds it twice.
        if (!made.TryGetValue(path, out GameObject go))
        {
            int i = path.LastIndexOf('/');
            // For "a/b/c" the object is named "c" and parented to Make("a/b"), which recurses to a
            // root "a" where LastIndexOf gives -1 and there is no parent.
            go = made[path] = new GameObject(path.Substring(i + 1));
            if (i > 0) go.transform.parent = Make(path.Substring(0, i)).transform;
        }
        foreach (Type t in comps) go.AddComponent(t);
        return go;
    }

    // Every job runs clean: no message threw.
    public override void Dispose()
    {
        // Copied before base teardown, and asserted only afterwards so teardown always runs even
        // when a message threw.
        var thrown = Host.exceptions.ToList();
        Host.onLevelLoaded -= Program.Place;
        Host.onLevelLoaded -= PlaceLevel;
        base.Dispose();
        Assert.Empty(thrown);
    }

    // A returning pet (its saved lifecycle has two emotions) boots to the landing page, then opens MainScene.
    void PlacePage(string room, float stat = 0.6f)
    {
        // Two emotions, each with one ranger whose negative zone ends at 0.3 and positive zone
        // starts at 0.7, serialised for the save file.
        var emotions = new[] { ("SadHappy", "Joy"), ("HungryStuffed", "Food") }.Select(e => (object)new MPBEmotion { name = e.Item1, priority = 1,
            emotionalDims = { new MPBEmotionRanger { name = e.Item2, maxNegative = 0.3f, minPositive = 0.7f } } }.SerializeToJSON()).ToList();
        // Age is 2.5 days plus half a second, 216000.5 s; birth is set that far before now, in
        // seconds from a fixed epoch, plus one second.
        double age = 2.5 * 86400 + 0.5, born = (DateTime.Now - new DateTime(2010, 1, 1)).TotalSeconds - age + 1;
        File.WriteAllText(Path.Combine(dataDir, "MPBLifecycleData.json"), Json.Serialize(new Dictionary<string, object> {
            { "LifecycleEmotions", emotions }, { "AgeInSeconds", age }, { "RelativeBirthSeconds", born },
            { "LifecycleStatState", new MPBAvatarState { health = stat, hunger = stat, joy = stat, energy = stat }.SerializeToJSON() } }));
        // Set before loading so the page opens in this room.
        gm.currentRoom = room;
        Host.SetPrefab("ItemHUDStatPopup", () =>
        {
            var s = new GameObject("ItemHUDStatPopup", typeof(UISprite), typeof(UILabel)).AddComponent<ItemStatFloatScript>();
            (s.stat_icon, s.stat_label) = (s.GetComponent<UISprite>(), s.GetComponent<UILabel>());
            return s.gameObject;
        });
        Host.SetPrefab("arcade_bonus_points", () => new GameObject("arcade_bonus_points", typeof(UILabel)));
        Host.SetPrefab("shower/soap_bubbles", () => new GameObject("soap_bubbles", typeof(BoxCollider)));
        // The pet: GameRoot's dress-up controller builds it from this rig and gives it a BrainlingCharacterManager.
        Host.SetPrefab(Rig, () =>
        {
            // Paths under the rig build its bone chain: the right wrist is where a held prop
            // attaches, and hips is the skinned mesh's only bone.
            Make(Rig + "/hips/chestspine/r_wrist");
            Make(Rig + "/hips/head");
            Make(Rig + "/brainling_collision_capsule", typeof(CapsuleCollider));
            var skin = Make(Rig + "/brainling", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
            skin.bones = new[] { Make(Rig + "/hips").transform };
            // A 300-vertex mesh with forward normals and default bone weights, enough for the
            // dress-up code to read.
            skin.sharedMesh = new Mesh { vertices = new Vector3[300], normals = Enumerable.Repeat(Vector3.forward, 300).ToArray(), boneWeights = new BoneWeight[300] };
            return Make(Rig);
        });
        // What the page's other listeners (speech bubble, dress-up, task panel, dialog box) receive.
        foreach (string msg in new[] { "LoadScene", "ScreenCaptureAction", "RoomChanged", "CharacterInteraction" })
            NUBroadcastMessenger<string>.AddListener(msg, s => sent.Add(msg + " " + s));
        NUBroadcastMessenger<string, float>.AddListener("BrainlingSpeechBubble", (s, f) => sent.Add("Speech " + s));
        foreach (string msg in new[] { "ChangeClothing", "EmotionFelt" })
            NUBroadcastMessenger<string, string>.AddListener(msg, (a, b) => sent.Add(msg + " " + a + " " + b));
        NUBroadcastMessenger<string, string, MPBQuest.QType>.AddListener("quest_update", (st, q, t) => sent.Add("quest " + st + " " + q));
        NUBroadcastMessenger<NUDialogItem>.AddListener("ShowDialog", d => sent.Add("ShowDialog " + d.name));
        // Program's levels are added to the host's build list so GameRoot and the page can load by
        // name.
        Host.levels.AddRange(Program.Levels);
        Host.onLevelLoaded += Program.Place;
        // Program.Place is hooked first, so its objects exist before PlaceLevel adds the page's
        // own.
        Host.onLevelLoaded += PlaceLevel;
        Application.LoadLevel("GameRoot");
        Host.Run(1);
        // After GameRoot has run for a second, this broadcast asks it to open the main scene,
        // which brings up page_brainling.
        NUBroadcastMessenger<string>.Broadcast("LoadScene", "MainScene");
        Host.Run(1);
    }

    // The objects page_brainling holds: the names its managers look up, with the Inspector fields set.
    void PlaceLevel(string level)
    {
        if (level != "page_brainling") return;
        // Cleared on every page load so Make builds the page's objects again instead of returning
        // cached ones.
        made.Clear();
        Make("Main Camera", typeof(Camera)).tag = "MainCamera";
        Make("Directional light", typeof(Light));
        var stars = Make("star_projector", typeof(Projector)).GetComponent<Projector>();
        stars.material = new Material();
        stars.material.SetTexture("_ShadowTex", new Texture2D());
        stars.gameObject.AddComponent<MPBTilingStars>();
        Make("particles_coins_burst", typeof(ParticleSystem));
        // Space-separated groups of "parent/name1,name2":
        // "prop_item_switcher/larrow_btn,rarrow_btn" gives both arrows under the switcher, while a
        // group with no slash, such as "selector_highlight,btn_close,...", puts each name directly
        // under UI.
        foreach (string g in ("selector_items/icon_control,icon_restaurant,icon_dressingroom selector_highlight,btn_close,btn_cart,btn_arcade,btn_buyCoins,btn_clothescategory "
            + "prop_item_switcher/larrow_btn,rarrow_btn brainling_actions/btn_scrubbrush,btn_joystick brainling_actions/btn_lightswitch/lightswitch "
            + "gameselector/btn_game_brainmash,btn_game_pinball,gameselector_close inventory/btn_inventory_games,btn_inventory_control,btn_inventory_food").Split(' '))
            foreach (string b in g.Substring(g.LastIndexOf('/') + 1).Split(','))
                Make(UI + g.Substring(0, g.LastIndexOf('/') + 1) + b, typeof(UIButton), typeof(BoxCollider));
        // Four vitals, each with a liquid, its top and a jar: twelve widgets.
        foreach (string v in new[] { "hunger", "health", "joy", "energy" })
            foreach (string s in new[] { "green_liquid", "green_liquid_top", "jar" }) Make(UI + "vitals_" + v + "/" + s, typeof(UIWidget));
        foreach (string s in new[] { "remove_items", "clothing_category_selector", "lightswitch_day", "lightswitch_night" })
            Make(UI + (s.StartsWith("light") ? "brainling_actions/btn_lightswitch/lightswitch/" : "") + s);
        Make(UI + "selector_items", typeof(UIWidget));
        // The game selector starts hidden until the joystick opens it.
        Make(UI + "gameselector").SetActive(false);
        Make(UI + "panel_liquidClip", typeof(UIPanel));
        // The icon starts at IconAt, where a drop is expected to return it.
        Make(Props + "prop_icon", typeof(UI2DSprite), typeof(UIDragDropItem), typeof(BoxCollider)).transform.position = IconAt;
        Make(Props + "item_count", typeof(UILabel));
        Make(UI + "clothing_item_switcher/clothing_icon", typeof(UI2DSprite));
        Make("backgrounds/control_room", typeof(SpriteRenderer));
        foreach (string s in new[] { "looping_bubbles", "shine", "steam" }) Make("shower_stuff/" + s, typeof(ParticleSystem));

        var page = Make("BrainlingPage", typeof(BrainlingPageManager));
        // The HUD, room and shower managers are read from the page object, so they must already be
        // on it once BrainlingPageManager has been added.
        var hud = page.GetComponent<BrainlingPageHUDManager>();
        hud.coin_amount = Make(UI + "coins", typeof(UILabel)).GetComponent<UILabel>();
        hud.age = Make(UI + "age", typeof(UILabel)).GetComponent<UILabel>();
        hud.sleepParticles = Make("sleep_particles");
        page.GetComponent<RoomManager>().backgrounds = Make("backgrounds");
        page.GetComponent<BrainlingShowerManager>().shower_stuff = Make("shower_stuff");

        // The rig exists by now, built by GameRoot's dress-up controller from the registered
        // prefab.
        anim = Obj(Rig).GetComponent<Animator>();
        capsule = Obj("brainling_collision_capsule").GetComponent<Collider>();
    }

    /// <summary>
    /// The ray hit applies only during this one step and is cleared after it; every touch is at
    /// height 300.
    /// </summary>
    void Touch(float x, TouchPhase phase, Collider hit = null) { Host.rayHit = hit; Host.Touch(new Vector2(x, 300), phase); Host.Step(); Host.rayHit = null; }

    /// <summary>
    /// A right-to-left swipe, 600 to 300, moves from control to restaurant, and a left-to-right
    /// one, 100 to 400, moves back.
    /// </summary>
    void Swipe(float from, float to) { Touch(from, TouchPhase.Began); Touch(to, TouchPhase.Ended); Host.Run(1); }

    // Drags the item switcher's icon onto the pet (a finger is down while it drops).
    void DropOnPet(float wait = 1) { Touch(10, TouchPhase.Moved); Host.Drop(Obj("prop_icon"), capsule.gameObject); Host.Run(wait); }

    /// <summary>
    /// Half a second lets the room selector open before its room icon is tapped.
    /// </summary>
    void GoTo(string room) { Tap("selector_highlight"); Host.Run(0.5f); Tap("icon_" + room); Host.Run(1); }

    void PlayGame(string game) { Tap("btn_joystick"); Tap("btn_game_" + game); Host.Step(); Assert.Equal("minigame_" + game, Application.loadedLevelName); }

    [Fact]
    public void PageShowsTheRoomAndTheMenuOrASwipeMovesToAnother()
    {
        Give("toy_ball");
        Give("energy_milk", 2);
        PlacePage("fun");
        // The fun room shows the games inventory and the joystick but not the food inventory.
        Assert.True(Active("btn_inventory_games") && Active("btn_joystick") && !Active("btn_inventory_food"));
        // In the fun room the backgrounds sit at x -11; the control room sits at -47.
        Assert.Equal(("ball 1", -11f), (Icon, Obj("backgrounds").transform.localPosition.x));
        Sent("RoomChanged Fun");
        GoTo("control");
        Assert.True(Active("btn_lightswitch") && Active("btn_inventory_control") && !Active("btn_joystick"));
        Assert.Equal(("control", "milk 2", -47f), (gm.currentRoom, Icon, Obj("backgrounds").transform.localPosition.x));
        // Both events are checked as logged after the page opened in the fun room and then moved
        // to control.
        Assert.True(Logged("visited_party_room") > 0 && Logged("brainling_slept") > 0);
        Swipe(600, 300);
        Assert.Equal("restaurant", gm.currentRoom);
        Swipe(100, 400);
        Assert.Equal("control", gm.currentRoom);
    }

    [Fact]
    public void PokeMakesAPetLaughAndADirtyPetSicker()
    {
        PlacePage("fun");
        float joy = stats.joy;
        Touch(500, TouchPhase.Began, capsule);
        Host.Run(0.5f);
        // Rounded to four places and accepted as either of two gains.
        Assert.Contains(Math.Round(stats.joy - joy, 4), new[] { 0.02, 0.03 });
        Assert.True(Active("tap_particle_emitter(Clone)") && anim.GetBool("InteractionTrigger"));
        Sent("Speech HAHAHA!");
        Assert.Equal(1, Logged("brainling_tickled"));
        // Once the pet is dirty, a poke costs health and brings the dirt particles and the shower
        // line instead.
        life.Dirtyness = 0.4;
        float health = stats.health;
        Touch(500, TouchPhase.Began, capsule);
        Host.Run(0.5f);
        Assert.Contains(Math.Round(health - stats.health, 4), new[] { 0.01, 0.02 });
        Assert.True(Active("tap_particle_dirt_emitter(Clone)"));
        Sent("Speech I need a shower.");
    }

    [Fact]
    public void DroppingTheIconOnThePetUsesTheItemUntilNoneAreLeft()
    {
        Give("m2ogZeP2SD", 2);
        Give("food_banana");
        // Stats start at 0.5, so a +0.15 feed gives 0.65 hunger.
        PlacePage("restaurant", 0.5f);
        Assert.Equal("apple 2", Icon);
        Tap("rarrow_btn");
        Assert.Equal("banana 1", Icon);
        Tap("larrow_btn");
        float hunger = stats.hunger;
        int coins = inv.GetNumberOfCredits();
        DropOnPet();
        Assert.Equal(hunger + 0.15f, stats.hunger, 4);
        // The hunger jar's liquid scales on y to the stat itself: 0.65 hunger gives scale 0.65.
        Assert.Equal(stats.hunger, Obj("vitals_hunger").transform.Find("green_liquid").localScale.y, 4);
        Assert.Equal((1, "apple 1", IconAt), (Has("m2ogZeP2SD"), Icon, IconPos));
        // The pet eats it: the prop on its wrist bone, the eating animation, and the First Bite achievement paid.
        Assert.Equal(("r_wrist", 1), (Obj("apple(Clone)").transform.parent.name, anim.GetInteger("ActionType")));
        Assert.Equal(coins + 50, inv.GetNumberOfCredits());
        Sent("ShowDialog First Bite");
        DropOnPet();
        // The second drop uses the last of the first item, and the switcher moves on to the next.
        Assert.Equal((0, "banana 1"), (Has("m2ogZeP2SD"), Icon));
        DropOnPet();
        // With nothing left the icon shows the empty sprite with count 0.
        Assert.Equal("inventory_empty 0", Icon);
        Assert.False(Obj("prop_icon").GetComponent<UIDragDropItem>().enabled || Active("apple(Clone)"));
    }

    [Fact]
    public void ATiredPetTakesOnlyEnergyItemsAndAPermanentItemAddsAge()
    {
        Give("m2ogZeP2SD");
        Give("energy_soda");
        Give("stars_galaxy");
        PlacePage("restaurant");
        // Energy this low makes the pet refuse a non-energy item: the count stays and the icon
        // returns home.
        stats.energy = 0.01f;
        DropOnPet();
        Sent("Speech I just don't feel like it, sorry!");
        Assert.Equal((1, IconAt), (Has("m2ogZeP2SD"), IconPos));
        Tap("rarrow_btn");
        DropOnPet();
        // The energy item takes energy from 0.01 to 0.36.
        Assert.Equal((0, 0.36f), (Has("energy_soda"), (float)Math.Round(stats.energy, 3)));
        GoTo("control");
        Assert.Equal("nightlight_galaxy 1", Icon);
        double age = life.BonusAgeYears;
        DropOnPet();
        Assert.Contains(Math.Round(life.BonusAgeYears - age, 4), new[] { 0.01, 0.02, 0.03 });
        // The permanent item is still held after use; it changes the star texture and adds bonus
        // age.
        Assert.Equal(1, Has("stars_galaxy"));
        Assert.Equal("galaxy", Obj("star_projector").GetComponent<Projector>().material.GetTexture("_ShadowTex").name);
    }

    [Fact]
    public void LightSwitchPutsThePetToSleepAndWakesIt()
    {
        PlacePage("control");
        Light light = Obj("Directional light").GetComponent<Light>();
        // Opening in the control room starts the pet asleep: light off, stars on, night switch and
        // sleep particles shown.
        Assert.True(!light.enabled && Obj("star_projector").GetComponent<Projector>().enabled && Active("lightswitch_night") && Active("sleep_particles"));
        Assert.Equal("SLEEPING", life.BrainlingState);
        Sent("quest completed SleepBrainling");
        Tap("lightswitch");
        Host.Run(1);
        Assert.True(light.enabled && Active("lightswitch_day"));
        Assert.Equal("IDLE", life.BrainlingState);
        // Cleared so the empty check below shows the quest message is not sent within the first
        // second of sleep.
        sent.Clear();
        Tap("lightswitch");
        Host.Run(1);
        Assert.Equal("SLEEPING", life.BrainlingState);
        Assert.Empty(sent);
        Host.Run(2);
        // Three seconds after the lights went out, the sleep quest is reported again.
        Sent("quest completed SleepBrainling");
    }

    [Fact]
    public void ScrubBrushCoversADirtyPetInBubblesThatPopUnderTheFinger()
    {
        // A fixed seed keeps the number and placement of bubbles the same on every run.
        UnityEngine.Random.seed = 5;
        PlacePage("shower");
        Assert.True(Active("steam"));
        life.Dirtyness = 0.4;
        Tap("btn_scrubbrush");
        Host.Run(0.5f);
        Sent("quest completed ShowerBrainling");
        var bubbles = Bubbles();
        Assert.True(bubbles.Count > 2);
        Assert.All(bubbles, b => Assert.Equal("hips", b.transform.parent.name));
        // Touching 70 percent of the bubbles, rounded up, is enough to pop all of them: for 5
        // bubbles 4 are touched.
        foreach (var b in bubbles.Take((int)Math.Ceiling(bubbles.Count * 0.7))) Touch(700, TouchPhase.Moved, b);
        Host.Step();
        Assert.Empty(Bubbles());
        Assert.Contains(sent, l => l.StartsWith("CharacterInteraction Clean"));
        Assert.True(life.Dirtyness < 0.35, "dirt " + life.Dirtyness);
    }

    [Fact]
    public void AShowerStartsAgainAfterAPopOnTheRightOrARunMidWash()
    {
        UnityEngine.Random.seed = 5;
        PlacePage("shower");
        life.Dirtyness = 0.4;
        Tap("btn_scrubbrush");
        Host.Run(0.5f);
        // One bubble popped on the right half, and a run cuts the washing pose short.
        Touch(700, TouchPhase.Moved, Bubbles().First());
        // run then stop cuts the washing pose short partway through the wash.
        NUBroadcastMessenger<string>.Broadcast("DoGamePlayAction", "run");
        NUBroadcastMessenger<string>.Broadcast("DoGamePlayAction", "stop");
        // The other bubbles vanish on their own; the wash still ends, so the brush starts a new one.
        Host.Run(6);
        life.Dirtyness = 0.4;
        Tap("btn_scrubbrush");
        Host.Run(0.5f);
        Assert.NotEmpty(Bubbles());
        // The washing pose holds the action layer 5 s, so it is still fading out after the cheer has ended.
        Host.Run(6);
        // Layer 2 carries the action animations; a weight above 0 means it is still fading.
        Assert.True(anim.GetLayerWeight(2) > 0);
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so popped or hidden bubbles are not counted.
    /// </summary>
    static List<BoxCollider> Bubbles() => UnityEngine.Object.FindObjectsOfType<BoxCollider>().Where(c => c.name == "bubble_brainling").ToList();

    [Fact]
    public void AToyShowsJoyParticlesThatClearEvenIfThePetIsPoked()
    {
        Give("toy_ball");
        PlacePage("fun");
        DropOnPet(0.5f);
        // Joy rose most, so its particles show; a poke does not stop them clearing 1.5 s later.
        Assert.True(Active("emotion_joy(Clone)"));
        Touch(500, TouchPhase.Began, capsule);
        Host.Run(2);
        Assert.False(Active("emotion_joy(Clone)"));
    }

    [Fact]
    public void JoystickOpensTheGameSelectorAndAGameButtonLoadsTheGame()
    {
        PlacePage("fun");
        Tap("btn_joystick");
        // While the selector is open the pet takes no interaction.
        Assert.True(Active("gameselector") && !life.canInteract);
        Sent("quest completed PlayArcadeGame");
        Tap("gameselector_close");
        Assert.True(!Active("gameselector") && life.canInteract);
        PlayGame("pinball");
    }

    [Fact]
    public void BackFromAMinigameCompletesTheQuestLogsTheGameAndPaysTheBonus()
    {
        PlacePage("fun");
        PlayGame("brainmash");
        // Bonus credits earned in the minigame are moved into the main balance on return.
        inv.AddBonusCredits(120);
        int coins = inv.GetNumberOfCredits();
        NUBroadcastMessenger<string>.Broadcast("LoadScene", "MainScene");
        Host.Step();
        // The popup shows the bonus just added, alongside a coin burst.
        Assert.Equal("+120", Obj("arcade_bonus_points(Clone)").GetComponent<UILabel>().text);
        Assert.True(Obj("particles_coins_burst").GetComponent<ParticleSystem>().isPlaying);
        Host.Run(1);
        Sent("quest completed BrainmashMiniGame");
        Sent("ShowDialog Brain Basher");
        Assert.Equal(1, Logged("played_game_brainbash"));
        // The balance gains the 120 bonus plus the 50 the achievement pays, and the bonus is reset
        // to 0.
        Assert.Equal((coins + 120 + 50, 0), (inv.GetNumberOfCredits(), inv.GetBonusCreditAmount()));
    }

    [Fact]
    public void PetReactsToClothesMoodAndQuests()
    {
        Give("clothing_hoodie");
        PlacePage("fun");
        GoTo("dressingroom");
        Assert.StartsWith("hoodie", Icon);
        // The button that opens the category selector is no category: the switcher keeps its shirts.
        Tap("btn_clothescategory");
        Assert.True(Active("prop_icon"));
        DropOnPet(0.05f);
        // The hoodie goes to the jacket slot; ActionType 5 is the animation the change plays.
        Sent("ChangeClothing jacket hoodie01");
        Assert.Equal(5, anim.GetInteger("ActionType"));

        var mood = new MPBEmotionalResponceState();
        mood.PrioritizedEmotions.Add("SadHappy.Negative", 0.1f);
        mood.PrioritizedEmotions.Add("TiredRested.Positive", 0.6f);
        NUBroadcastMessenger<MPBEmotionalResponceState>.Broadcast("AvatarEmotionalStateUpdate", mood);
        // With TiredRested.Positive at 0.6, the animator's TiredRested float is expected at 0.8.
        Assert.Equal(0.8f, anim.GetFloat("TiredRested"), 3);
        Sent("EmotionFelt TiredRested Positive");
        // A lone emotion that wins twice in a row is felt again.
        var sad = new MPBEmotionalResponceState();
        sad.PrioritizedEmotions.Add("SadHappy.Negative", 1f);
        NUBroadcastMessenger<MPBEmotionalResponceState>.Broadcast("AvatarEmotionalStateUpdate", sad);
        NUBroadcastMessenger<MPBEmotionalResponceState>.Broadcast("AvatarEmotionalStateUpdate", sad);
        Assert.Equal(0.5f, anim.GetFloat("SadHappy"), 3);

        NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast("quest_update", "completed", "food_banana", MPBQuest.QType.FOOD);
        Host.Run(1.1f);
        // A completed food quest, after just over a second, sets ActionType 102 with the action
        // layer fully weighted.
        Assert.Equal((102, 1f), (anim.GetInteger("ActionType"), anim.GetLayerWeight(2)));
    }

    [Fact]
    public void SharedButtonsSetTheRoomStateAndLoadTheirScene()
    {
        PlacePage("fun");
        // Cleared so only LoadScene messages from these buttons are joined below.
        sent.Clear();
        Tap("btn_cart");
        Assert.Equal(("store", 0), (gm.currentRoomState, gm.storeState));
        Tap("btn_buyCoins");
        Assert.Equal(2, gm.storeState);
        Tap("btn_inventory_games");
        Assert.Equal("inventory", gm.currentRoomState);
        Tap("btn_arcade");
        Tap("btn_close");
        Assert.Equal("", gm.currentRoomState);
        // The picture button sends a screen capture, not a scene load, so five broadcasts add four
        // scenes to the joined list.
        foreach (string b in new[] { "settings", "picture", "achievements", "close_settings", "close_achievements" })
            NUBroadcastMessenger<string, string>.Broadcast("button_clicked", b, "");
        Assert.Equal("Store Store Inventory Arcade Main Settings Achievements Main Main",
            string.Join(" ", sent.Where(l => l.StartsWith("LoadScene ")).Select(l => l.Substring(10).Replace("Scene", ""))));
        Sent("ScreenCaptureAction CaptureToAlbum");
        Assert.Equal(1, Logged("brainling_photo_taken"));
    }

    [Fact]
    public void StorefrontFetchesTheProductsAndCopiesThemOntoTheCatalogue()
    {
        var economy = NUSingleton<NDSEconomy>.Instance;
        NUSingleton<NUStorefront>.Instance.initialize();
        // The server's answers arrive on a worker thread.
        for (int i = 0; i < 500 && (economy.virtualProducts.Count < 2 || economy.realProducts.Count < 5); i++) System.Threading.Thread.Sleep(10);
        NUSingleton<NUStorefront>.Instance.Synchronize();
        NUItem apple = Item("m2ogZeP2SD");
        Assert.Equal(("Apple", "A crunchy red apple.", 10), (apple.name, apple.description, apple.cost));
        Assert.Equal("Comfy blue underpants.", Item("bwX6mGtkGs").description);
        // The development row that is not published is left out.
        Assert.Equal(new[] { 2500, 5000, 15000, 25000, 50000 }, economy.realProducts.Select(p => p.currencyAmount).OrderBy(n => n));
    }
}
