/*
 * Tests drive the pet page's quests, tutorial and speech and emotion bubbles inside a hosted
 * scene. Page builds the task_item row prefab and the scene objects, boots the pet, steps once and
 * sets its four stats to 0.5. Each test then broadcasts the page's messages (GenerateQuest,
 * UseItem, TutorialEvent, EmotionFelt and others) and advances time with Host.Step and Host.Run
 * before checking quests, labels, alphas and which tutorial hands are visible. The bubble, speech,
 * emotion and emote fields are filled only inside Page, so every test calls Page before reading
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Issue: the pet's life — quests, the tutorial, bubbles.
public class QuestTests : PetTest
{
    // The tour: event (a TutorialEvent, "Poke", or an item used), the state it leads to, the hand shown, seconds to wait.
    static readonly string[] tour = {
        "Poke ClickedRoomSelector TapSceneSelect 0", "SceneSelectorTapped ClikedRestaurantButton TapRestaurant 0",
        "RestaurantSceneTapped FeedApple TapRestaurant 3", "m2ogZeP2SD ClickedRoomSelectorMyRoom TapSceneSelect 0",
        "SceneSelectorTapped ClickDressingButton TapDressingRoom 0", "DressingSceneTapped DressBrainling ClickOnCategorySelector 8",
        "ClothingCategorySelectorTapped SelectDressCategory ClickOnCategory 0", "ClothingCategorySelected PlaceClothingOnBrainling ClickOnCategory 3",
        "bwX6mGtkGs ShowArcade SwipeLeft 8", "FunSceneTapped PlayArcade TapJoystick 0", "JoystickTapped PlayGame TapBrainBash 0",
        "ArcadeGamePlayed FinishedArcade PokeBrainling 2", "BrainlingMadeDirty BrainlingDirty SwipeLeft 4",
        "ShowerSceneTapped ShowerBrainling RubberDuckie 0", "DuckTapped CleanBrainling CleanBrainling 0",
        "BrainlingCleaned CleanedBrainling SwipeRight 4" };
    /// <summary>
    /// The third word of each tour step with repeats removed. Page makes one hand object for each
    /// entry, and HandsShown reports them in this order. For example, TapRestaurant appears in two
    /// steps but yields a single hand.
    /// </summary>
    static readonly string[] hands = tour.Select(s => s.Split(' ')[2]).Distinct().ToArray();
    /// <summary>
    /// Assigned inside Page's Place callback and null until Page has run.
    /// </summary>
    UIWidget bubble, emotion;
    UILabel speech;
    UI2DSprite emote;

    /// <summary>
    /// Passing active as false leaves the child hidden, which Page does for the labels a row
    /// reveals only on completion or cancel and for each tutorial hand.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>The pet page's quest panel (the task_item prefab's children), bubbles and tutorial hands.</summary>
    MPBLifecycleManager Page()
    {
        // Rows are later found by quest id and then by these child names (see Part), so renaming a
        // child here breaks those lookups. The close button's status of "cancelled" is what makes
        // a click on it count as a cancel in the third test.
        Host.SetPrefab("task_item", () =>
        {
            var row = new GameObject("task_item");
            row.AddComponent<UI2DSprite>();
            Child(row, "task_label").AddComponent<UILabel>();
            Child(row, "task_icon").AddComponent<UI2DSprite>();
            Child(row, "task_happy_down", false).AddComponent<UILabel>();
            GameObject up = Child(row, "task_age_up", false);
            up.AddComponent<UILabel>();
            Child(up, "task_stat_up").AddComponent<UILabel>();
            Child(row, "coin_up", false).AddComponent<UILabel>();
            GameObject timer = Child(row, "task_timer");
            timer.AddComponent<TaskScript>().timebarGO = Child(timer, "timebar");
            GameObject close = Child(row, "btn_close_task");
            close.AddComponent<BoxCollider>();
            close.AddComponent<MPBCloseTaskButton>().status = "cancelled";
            return row;
        });
        Host.Place(() =>
        {
            new GameObject("particles_coins_burst").AddComponent<ParticleSystem>();
            new GameObject("task_container").AddComponent<TaskContainerScript>();
            GameObject b = new GameObject("speech_bubble");
            bubble = b.AddComponent<UISprite>();
            speech = Child(b, "speech_label").AddComponent<UILabel>();
            b.AddComponent<SpeechBubbleHelper>().textLabelGameObject = speech;
            GameObject e = new GameObject("emotion_bubble");
            emotion = e.AddComponent<UISprite>();
            GameObject icon = Child(e, "emotion_icon");
            emote = icon.AddComponent<UI2DSprite>();
            e.AddComponent<EmotionBubbleHelper>().IconGameObject = icon;
            // Every hand starts with its "hand" child inactive, so HandsShown is empty until the
            // tutorial turns one on.
            foreach (string h in hands)
            {
                var hand = new GameObject("hand_" + h).AddComponent<MPBTutorialHandScript>();
                hand.tutorialEvent = h;
                hand.tutorialHandObject = Child(hand.gameObject, "hand", false);
            }
        });
        var pet = Boot();
        // One step lets the placed objects start before stats are set. At 0.5 the later asserts
        // have room on both sides: hunger rises from 0.5, and joy falls into 0.35–0.45 on a
        // cancel.
        Host.Step();
        SetStats(pet.GetMPBAvatarState(), 0.5f, 0.5f, 0.5f, 0.5f);
        return pet;
    }

    /// <summary>
    /// This is the manager's own list, so tests call Clear on it to drop the active quest between
    /// asks.
    /// </summary>
    static List<MPBQuest> Quests { get { return MPBQuestManager.Instance.GetActiveQuests(); } }

    /// <summary>
    /// Seeding Random before the broadcast makes the quest chosen for a given seed repeat from run
    /// to run. SingleOrDefault gives null when the request is refused and throws if more than one
    /// quest is active.
    /// </summary>
    static MPBQuest Ask(int seed)
    {
        UnityEngine.Random.seed = seed;
        NUBroadcastMessenger.Broadcast("GenerateQuest");
        return Quests.SingleOrDefault();
    }

    /// <summary>
    /// Finds the row by its object name (the quest id) and then a child path under it; it throws
    /// once the row has been destroyed.
    /// </summary>
    static T Part<T>(string row, string name) where T : Component { return GameObject.Find(row).transform.Find(name).GetComponent<T>(); }

    static IEnumerable<string> HandsShown() { return hands.Where(h => GameObject.Find("hand_" + h).transform.Find("hand").gameObject.activeSelf); }

    /// <summary>
    /// Seed 20 yields a FOOD quest for a restaurant item. Using that item ends the quest, raises
    /// hunger by about 0.1 plus the item's food, adds bonus age and coins, and removes the row
    /// after 1.6 s.
    /// </summary>
    [Fact]
    public void AQuestIsAskedForShownAsARowAndCompletedByUsingItsItem()
    {
        var pet = Page();
        MPBQuest q = Ask(20);
        Assert.Equal(MPBQuest.QType.FOOD, q.type);
        Assert.Contains("restaurant", q.questItem.tags);
        Assert.Equal("Me so hungry. Feed me " + q.questItem.name + "!", speech.text);
        // The row is built on the step after the quest is made, so its label can be read only
        // after this step.
        Host.Step();
        Assert.Equal("Consume " + q.questItem.name, Part<UILabel>(q.id, "task_label").text);

        var inv = NUItemInventory.Instance;
        inv.AddItem(q.questItem);
        // Total of the item's Food stat amounts. With a total of 20, the hunger range below is
        // 0.75–0.85.
        int food = q.questItem.stats.Where(s => s.id == NUItemStat.Identifier.Food).Sum(s => s.amount);
        NUBroadcastMessenger<NUItem>.Broadcast("UseItem", q.questItem);
        Assert.Empty(Quests);
        Assert.InRange(pet.GetMPBAvatarState().hunger, 0.55f + food / 100f, 0.65f + food / 100f);
        Assert.InRange(pet.BonusAgeYears, 0.05, 0.15);
        // The reward lies between 1.5 and 3.5 times the item's cost, with 1 of slack on each side.
        // A cost of 10 allows 14 to 36 credits.
        Assert.InRange(inv.GetNumberOfCredits(), q.questItem.cost * 1.5f - 1, q.questItem.cost * 3.5f + 1);
        // The coin_up label must show the same number as the total credits.
        Assert.Equal("+" + inv.GetNumberOfCredits() + "COINS", Part<UILabel>(q.id, "coin_up").text);
        Assert.True(GameObject.Find("particles_coins_burst").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal("We make a perfect team...kinda!", speech.text);
        Host.Run(1.6f);
        Assert.Null(GameObject.Find(q.id));
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// A first quest arrives between 59 and 61 s of running. A second request is ignored while one
    /// is active, and 80 seeds between them produce all 8 quest types. Requests are refused while
    /// the pet sleeps, while joy is low, and while the tutorial is active.
    /// </summary>
    [Fact]
    public void QuestsOfEveryKindComeAfterAMinuteOfActiveTimeOneAtATimeAndNotWhileAsleepUnhappyOrInTheTutorial()
    {
        var pet = Page();
        Host.Run(59);
        Assert.Empty(Quests);
        Host.Run(2);
        MPBQuest q = Quests.Single();
        for (int i = 0; i < 20; i++) Ask(i);
        Assert.Same(q, Quests.Single());
        // At 0.4 dirtiness, shower (HEALTH) quests are possible. Clearing the list before each ask
        // lets every seed produce its own quest.
        pet.Dirtyness = 0.4;
        var asked = Enumerable.Range(0, 80).Select(i => { Quests.Clear(); return Ask(i); }).ToList();
        Assert.Equal(8, asked.Select(x => x.type).Distinct().Count());
        Assert.Contains(asked, x => x.id == "SkeetballMiniGame");
        Quests.Clear();
        // A clean pet asks for no shower item.
        pet.Dirtyness = 0.1;
        // The seed that produced a HEALTH quest at 0.4 dirtiness yields no quest at 0.1.
        Assert.Null(Ask(asked.FindIndex(x => x.type == MPBQuest.QType.HEALTH)));
        // Using or cancelling by an item passes over a quest that asked for no item.
        q = Ask(asked.FindIndex(x => x.type == MPBQuest.QType.INTERACTION));
        // An item in the database, passed here to a quest that names no item.
        NUItem apple = NUItemDatabase.Instance.GetItemById("m2ogZeP2SD");
        MPBQuestManager.Instance.HandleQuestItemActionListener(apple);
        MPBQuestManager.Instance.HandleQuestCancelListener(apple);
        Assert.Same(q, Quests.Single());
        Quests.Clear();
        // Found by seed again; using the quest's own item completes it and empties the list.
        q = Ask(asked.FindIndex(x => x.type == MPBQuest.QType.FOOD));
        MPBQuestManager.Instance.HandleQuestItemActionListener(q.questItem);
        Assert.Empty(Quests);
        pet.BrainlingState = "SLEEPING";
        for (int i = 0; i < 20; i++) Assert.Null(Ask(i));
        pet.BrainlingState = "IDLE";
        // Low joy makes the request fail and triggers the unhappy line below instead.
        pet.GetMPBAvatarState().joy = 0.1f;
        Assert.Null(Ask(1));
        Assert.Equal("See this face? Do I look happy?", speech.text);
        pet.GetMPBAvatarState().joy = 0.5f;
        // Setting the flag directly, without starting the tutorial, is enough to block new quests.
        NUSingletonMonoBehaviour<MPBTutorialManager>.Instance._isTutorialActive = true;
        Assert.Null(Ask(1));
    }

    /// <summary>
    /// A click on the close button cancels the quest, and a timer that runs out fails it. Each one
    /// takes 0.05–0.15 of joy and shows its own speech line.
    /// </summary>
    [Fact]
    public void TheCancelButtonCancelsAQuestAndATimedOutQuestFailsBothLoweringJoy()
    {
        var pet = Page();
        MPBQuest q = Ask(1);
        Host.Step();
        Host.Click(GameObject.Find(q.id).transform.Find("btn_close_task").gameObject);
        Assert.Empty(Quests);
        float joy = pet.GetMPBAvatarState().joy;
        Assert.InRange(joy, 0.35f, 0.45f);
        // The label's percentage must be a whole number from 5 to 15, matching the joy drop range
        // above.
        Assert.Matches("^-([5-9]|1[0-5])% HAPPIENESS$", Part<UILabel>(q.id, "task_happy_down").text);
        Assert.Equal("Someone is cranky today.", speech.text);
        Host.Run(1.1f);
        Assert.Null(GameObject.Find(q.id));

        // The task length is read from the game config. This override, together with the seed set
        // below, gives the short timer that the waits in this test rely on.
        FuseScript.Instance.gameConfig["TASK_DURATION_SECONDS"] = "-9.9";
        q = Ask(2);
        Host.Step();
        UnityEngine.Random.seed = 816; // the new row's TaskScript draws first: 0.575 s to complete
        Host.Step();
        // Real time passes here, not host time. After 100 ms of a 0.575 s timer, the bar has
        // shrunk below 0.95.
        Thread.Sleep(100);
        Host.Step();
        Assert.True(Part<Transform>(q.id, "task_timer/timebar").localScale.x < 0.95f);
        // About 700 ms have now passed, which is more than 0.575 s, so the quest has failed by the
        // next step.
        Thread.Sleep(600);
        Host.Step();
        Assert.Empty(Quests);
        Assert.InRange(pet.GetMPBAvatarState().joy, joy - 0.15f, joy - 0.05f);
        Assert.Equal("Where did the time go?", speech.text);
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// Starting the tutorial gives one of each tour item, speaks its opening lines and sets the
    /// BrainlingInteraction quest. Each tour step must move it to the listed state and show only
    /// the listed hand. Finishing marks achievement 21 and ends the tutorial about 2 s later.
    /// </summary>
    [Fact]
    public void TheTutorialGivesItsItemsAndMovesOnlyOnTheExpectedEventsShowingItsHandsAndWords()
    {
        Page();
        var tut = NUSingletonMonoBehaviour<MPBTutorialManager>.Instance;
        Host.Step();
        tut.StartTutorial();
        Assert.Equal(1, NUItemInventory.Instance.GetNumberOfItemsByItemId("m2ogZeP2SD"));
        Assert.Equal(1, NUItemInventory.Instance.GetNumberOfItemsByItemId("bwX6mGtkGs"));
        // The opening line has appeared 2.1 s after the start, and the poke quest and prompt 4.1 s
        // after that.
        Host.Run(2.1f);
        Assert.Equal("Oh No! You just adopted me!", speech.text);
        Host.Run(4.1f);
        Assert.Equal("BrainlingInteraction", Quests.Single().id);
        Assert.Equal("Don't be shy. Say hi by poking my belly.", speech.text);
        // Random quests, speech and emotions wait; an event out of turn does nothing.
        NUBroadcastMessenger.Broadcast("GenerateQuest");
        NUBroadcastMessenger<string, float>.Broadcast("BrainlingSpeechBubble", "Not now", 5f);
        NUBroadcastMessenger<string, string>.Broadcast("EmotionFelt", "SadHappy", "Positive");
        NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "SceneSelectorTapped");
        // SceneSelectorTapped belongs to a later step, so the state stays at Poke.
        Assert.Equal("Poke", tut._state);
        Assert.Single(Quests);
        Assert.Equal("Don't be shy. Say hi by poking my belly.", speech.text);
        Assert.Null(emote.sprite2D);
        Assert.Equal(new[] { "PokeBrainling" }, HandsShown());

        // Each step is dispatched by its first word. Poke sends both messages a poke produces, a
        // word the item database knows is used as an item, and any other word goes out as a
        // TutorialEvent.
        foreach (string[] step in tour.Select(s => s.Split(' ')))
        {
            if (step[0] == "Poke")
            {   // what the page sends on a poke
                NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "Poke");
                NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast("quest_update", "completed", "BrainlingInteraction", MPBQuest.QType.INTERACTION);
            }
            else if (NUItemDatabase.Instance.GetItemById(step[0]) != null)
                NUBroadcastMessenger<NUItem>.Broadcast("UseItem", NUItemDatabase.Instance.GetItemById(step[0]));
            else NUBroadcastMessenger<string>.Broadcast("TutorialEvent", step[0]);
            // The step's own wait plus 0.2 s of margin. FeedApple, for example, waits 3.2 s.
            Host.Run(float.Parse(step[3]) + 0.2f);
            Assert.Equal(step[1], tut._state);
            Assert.Equal(new[] { step[2] }, HandsShown());
            // In these two states the tutorial's active quest is named after the item that the
            // next step uses.
            if (step[1] == "FeedApple" || step[1] == "DressBrainling") Assert.Equal(step[1] == "FeedApple" ? "m2ogZeP2SD" : "bwX6mGtkGs", Quests.Single().id);
        }
        Assert.Equal("Swipe right to go to the bedroom!", speech.text);
        NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "BedroomSceneTapped");
        Host.Run(0.2f);
        Assert.Equal("ZzZ...zzz", speech.text);
        Assert.Empty(HandsShown());
        // Completing the tour awards achievement 21 at once. The tutorial is still active until
        // the further 2.2 s wait below.
        Assert.Contains("21", NUAchievementDatabase.Instance.awardedAchievements); // tutorial_complete
        Host.Run(2.2f);
        Assert.False(tut.IsTutorialActive());
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// A speech bubble is fully visible 0.5 s after it is sent and gone after its duration. An
    /// emotion sent meanwhile stays hidden. Once the speech has gone, the emotion shows the emote
    /// of its dimension, swaps it at once for a new emotion and fades within 4 s.
    /// </summary>
    [Fact]
    public void SpeechBubblesFadeInAndOutAndHoldEmotionBubblesBackWhichShowTheEmoteOfTheirDimension()
    {
        Page();
        NUBroadcastMessenger<string, float>.Broadcast("BrainlingSpeechBubble", "Hello!", 2f);
        Assert.Equal("Hello!", speech.text);
        Host.Run(0.5f);
        Assert.Equal(1f, bubble.alpha);
        NUBroadcastMessenger<string, string>.Broadcast("EmotionFelt", "HungryStuffed", "Negative");
        Host.Run(0.5f);
        // The speech bubble is still up, so the emotion bubble stays transparent and has no
        // sprite.
        Assert.Equal(0f, emotion.alpha);
        Assert.Null(emote.sprite2D);
        Host.Run(2.1f);
        Assert.Equal(0f, bubble.alpha);

        // The speech bubble has faded, so this second emotion is shown.
        NUBroadcastMessenger<string, string>.Broadcast("EmotionFelt", "HungryStuffed", "Negative");
        Host.Run(0.5f);
        Assert.Equal(1f, emotion.alpha);
        Assert.Equal("hungry-emote", emote.sprite2D.name);
        // A new emotion replaces the sprite with no wait; SickHealth with Positive gives the
        // healthy emote.
        NUBroadcastMessenger<string, string>.Broadcast("EmotionFelt", "SickHealth", "Positive");
        Assert.Equal("healthy-emote", emote.sprite2D.name);
        Host.Run(4f);
        Assert.Equal(0f, emotion.alpha);
        Assert.Empty(Host.exceptions);
    }
}
