/*
 * Drives the pet's birthday flow from start to finish. A save file makes the pet old enough for a
 * birthday, the game boots to the pet page, and the objects PlacePage builds there are checked:
 * the info panel, the gift panel, the gift manager, the event coordinator and the gift row prefab.
 * Birthday writes the save and boots, and Native captures what the process writes to standard
 * output while an action runs. The constructor's level hooks fire on every level load, so
 * PlacePage ignores every level but page_brainling, and Dispose removes the hooks again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using MiniJSON;
using UnityEngine;
using Xunit;

// Issue 7: birthdays and gifts (the birthday panel, the gift manager, the gift rows and their buttons).
public class BirthdayTests : GameTest
{
    /// <summary>
    /// These are set by PlacePage when page_brainling loads and stay null until then, so tests read
    /// them only after Birthday.
    /// </summary>
    GameObject info, gifts, show, shut;
    BirthdayDialogScript dialog;
    GiftContainerScript rows;

    /// <summary>
    /// Creates a child called name that holds only a T, and returns that component.
    /// </summary>
    static T Add<T>(GameObject parent, string name) where T : Component { return DressUpTests.Add(parent, name, typeof(T)).GetComponent<T>(); }
    /// <summary>
    /// Builds a clickable button: a child with a collider plus an NUGenericButton, so Host.Click
    /// has something to hit.
    /// </summary>
    static GameObject Button(GameObject parent, string name) { var b = Add<BoxCollider>(parent, name).gameObject; b.AddComponent<NUGenericButton>().name = name; return b; }

    public BirthdayTests()
    {
        // Handlers run in the order they are added, so PlacePage sees a level only after
        // Program.Place and PlaceGameRoot have set it up.
        Host.levels.AddRange(Program.Levels);
        Host.onLevelLoaded += Program.Place;
        Host.onLevelLoaded += DressUpTests.PlaceGameRoot;
        Host.onLevelLoaded += PlacePage;
    }

    public override void Dispose()
    {
        // Removing the same three handlers stops them from firing on levels loaded after this
        // test.
        Host.onLevelLoaded -= Program.Place; Host.onLevelLoaded -= DressUpTests.PlaceGameRoot; Host.onLevelLoaded -= PlacePage;
        base.Dispose();
    }

    // page_brainling's birthday objects: the gift manager, the event coordinator, both panels; the gift row prefab.
    void PlacePage(string level)
    {
        if (level != "page_brainling") return;
        Add<MPBGiftManager>(null, "GiftManager");
        dialog = Add<BirthdayDialogScript>(null, "birthday_info_panel");
        info = dialog.gameObject;
        dialog.RatingObject1Icon = Add<UI2DSprite>(info, "star1");
        dialog.RatingObject2Icon = Add<UI2DSprite>(info, "star2");
        dialog.RatingObject3Icon = Add<UI2DSprite>(info, "star3");
        dialog.BdayYearLabel = Add<UILabel>(info, "year");
        dialog.BdayPrizeLabel = Add<UILabel>(info, "prize");
        show = Button(info, "show_gift_dialog");
        // The info panel starts hidden, yet the first test expects it to be active after Birthday,
        // so the birthday flow must switch it on.
        info.SetActive(false);
        gifts = new GameObject("birthday_gift_panel");
        rows = Add<GiftContainerScript>(gifts, "gift_grid");
        rows.bonusCoinCount = Add<UILabel>(gifts, "coins").gameObject;
        rows.presentTryCount = Add<UILabel>(gifts, "tries").gameObject;
        shut = Button(gifts, "close_gift_dialog");
        gifts.SetActive(false);
        var events = Add<SceneEventCoordinator>(null, "SceneEventCoordinator");
        events.BirthdayInfoPanel = info;
        events.BirthdayGiftPanel = gifts;
        // Every gift row comes from this factory: an icon, a name label, a coin label that starts
        // inactive, and an open button that carries MPBCloseGiftButton.
        Host.SetPrefab("gift_item", () =>
        {
            var row = new GameObject("gift_item");
            Add<UI2DSprite>(row, "gift_icon");
            Add<UILabel>(row, "gift_label");
            Add<UILabel>(row, "gift_coins_gained").gameObject.SetActive(false);
            DressUpTests.Add(row, "btn_open", typeof(UI2DSprite), typeof(BoxCollider), typeof(MPBCloseGiftButton));
            return row;
        });
    }

    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int fd2);
    [DllImport("libc")] static extern int close(int fd);

    // What the native stand-in (Apptentive) prints while the action runs.
    string Native(Action action)
    {
        string file = Path.Combine(dataDir, "native.txt");
        // Keeps a copy of descriptor 1 so standard output can be restored afterwards.
        int stdout = dup(1);
        using (FileStream f = File.Create(file))
        {
            // Points descriptor 1 at the file, so anything native code writes to standard output
            // lands there.
            dup2((int)f.SafeFileHandle.DangerousGetHandle(), 1);
            // Restoring inside finally puts standard output back even if the action throws, and
            // the saved copy is then closed so it does not leak.
            try { action(); } finally { dup2(stdout, 1); close(stdout); }
        }
        // The file is read only after the using block has closed it.
        return File.ReadAllText(file);
    }

    // A saved pet now ageYears old, last seen 0.6 years younger, every stat at stat: boots and goes to the pet page.
    void Birthday(double ageYears, float stat)
    {
        // Fixes Unity's random sequence so the generated gifts are the same on every run.
        UnityEngine.Random.seed = 7;
        var state = new MPBAvatarState { health = stat, hunger = stat, joy = stat, energy = stat };
        var joy = new MPBEmotion { name = "SadHappy", priority = 1 };
        joy.emotionalDims.Add(new MPBEmotionRanger { name = "Joy", maxNegative = 0.3f, minPositive = 0.7f });
        // The test counts one year as 86400 seconds. For ageYears 5.01 the birth lies 432864
        // seconds before now, and the saved age is 381024 seconds, the age 0.6 years earlier; each
        // value also gets half a second added.
        double now = (DateTime.Now - new DateTime(2010, 1, 1)).TotalSeconds;
        File.WriteAllText(Path.Combine(dataDir, "MPBLifecycleData.json"), Json.Serialize(new Dictionary<string, object> {
            { "LifecycleEmotions", new List<object> { joy.SerializeToJSON() } }, { "LifecycleStatState", state.SerializeToJSON() },
            { "AgeInSeconds", (ageYears - 0.6) * 86400 + 0.5 }, { "RelativeBirthSeconds", now - ageYears * 86400 + 0.5 } }));
        // Boots through GameRoot for one second, then asks for MainScene, whose level is
        // page_brainling, so PlacePage runs; two more frames pass before the asserts.
        Application.LoadLevel("GameRoot");
        Host.Run(1);
        NUBroadcastMessenger<string>.Broadcast("LoadScene", "MainScene");
        Host.Step(2);
    }

    MPBGiftManager Gifts { get { return MPBGiftManager.Instance; } }
    /// <summary>
    /// Children of the grid in transform order; the tests expect this to match the order the gifts
    /// were generated in.
    /// </summary>
    List<GameObject> Rows { get { return rows.transform.Cast<Transform>().Select(t => t.gameObject).ToList(); } }
    /// <summary>
    /// Alpha of each rating star: 1 for a lit star and 0.3 for a dim one, as the asserts expect.
    /// </summary>
    float[] Stars { get { return new[] { dialog.RatingObject1Icon.alpha, dialog.RatingObject2Icon.alpha, dialog.RatingObject3Icon.alpha }; } }
    /// <summary>
    /// With no child name, the label is read from go itself.
    /// </summary>
    static string Text(GameObject go, string child = "") { return (child == "" ? go.transform : go.transform.Find(child)).GetComponent<UILabel>().text; }
    static void Open(GameObject row) { Host.Click(row.transform.Find("btn_open").gameObject); }

    [Fact]
    public void BirthdayPanelShowsTheRatingTheGiftsTheYearAndPlaysTheSound()
    {
        // Native wraps the whole boot so the birthday event printed on standard output is
        // captured. Stats of 0.9 earn three stars and three openings, while four gifts are
        // generated.
        string native = Native(() => Birthday(5.01, 0.9f));
        Assert.True(info.activeSelf);
        // The life cycle stays paused while the panel is open.
        Assert.False(MPBLifecycleManager.Instance.isActive);
        Assert.Equal("You can open 3 gifts this year!", dialog.BdayPrizeLabel.text);
        Assert.Equal(new[] { 1f, 1f, 1f }, Stars);
        Assert.Equal("5th", dialog.BdayYearLabel.text);
        Assert.Contains(Host.log, l => l.EndsWith("plays sfxBirthday"));
        Assert.Contains("engage event \"Brainling_Fifth_Birthday\"", native);
        Assert.Equal(4, Gifts.GetGeneratedGifts().Count);

        // Five years on with low stats: one star; then with two stats high: two.
        MPBAvatarState s = MPBLifecycleManager.Instance.GetMPBAvatarState();
        // Changing the state object in place is enough, because re-enabling the panel makes it
        // read the stats again.
        s.health = s.hunger = s.joy = s.energy = 0.1f;
        // Adding five years turns the fifth birthday into the tenth.
        MPBLifecycleManager.Instance.BonusAgeYears = 5;
        // Hiding and showing the panel reruns its setup, and stats of 0.1 drop it to one star and
        // one gift.
        native = Native(() => { info.SetActive(false); info.SetActive(true); });
        Assert.Equal("You can open 1 gift this year!", dialog.BdayPrizeLabel.text);
        Assert.Equal(new[] { 1f, .3f, .3f }, Stars);
        Assert.Equal("10th", dialog.BdayYearLabel.text);
        Assert.Contains("engage event \"Brainling_Tenth_Birthday\"", native);
        // High joy and energy with low health and hunger gives two stars.
        s.joy = s.energy = 0.9f;
        info.SetActive(false);
        info.SetActive(true);
        Assert.Equal(new[] { 1f, 1f, .3f }, Stars);
        // Ordinal rules: 11 to 13 and 111 take th, 21 and 22 take st and nd, and 0 gets no suffix.
        Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "22nd", "111th", "0" },
            new[] { 1, 2, 3, 4, 11, 12, 13, 21, 22, 111, 0 }.Select(dialog.GetYearLabel));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void GiftsAreDistinctRoomItemsWithoutOwnedPermanentOnesAndGetARowEach()
    {
        Birthday(3.01, 0.6f);
        var owned = NUItemDatabase.Instance.items.Where(i => i.ItemHasTag("permanent") && i.ItemHasTag("dressingroom")).ToList();
        // Owning every permanent dressing-room item gives the check below its meaning: none of
        // these items may come back as a gift.
        owned.ForEach(NUItemInventory.Instance.AddItem);
        for (int n = 0; n < 20; n++)
        {
            // Each of the twenty rounds starts from a cleared list of last gifts, so the random
            // choice is sampled twenty times.
            Gifts.ResetLastGifts();
            Gifts.GenerateGifts(4, 3);
            // Four picks with four distinct ids, so a round has no duplicates.
            Assert.Equal(4, Gifts.GetGeneratedGifts().Select(g => g.id).Distinct().Count());
            // Every gift carries at least one of the four room tags.
            Assert.All(Gifts.GetGeneratedGifts(), g => Assert.Contains(g.tags, new[] { "fun", "restaurant", "shower", "dressingroom" }.Contains));
            Assert.DoesNotContain(Gifts.GetGeneratedGifts(), owned.Contains);
        }
        List<string> ids = Gifts.GetGeneratedGifts().Select(g => g.id).ToList();
        // Showing the gift panel builds one row per gift, named by item id, in the order the gifts
        // were generated.
        Host.Click(show);
        Host.Step();
        Assert.Equal(ids, Rows.Select(r => r.name));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void GiftsOpenUpToTheRatingPayingCoinsAndGivingTheItemOncePerButton()
    {
        // Stats of 0.6 allow two openings, shown as 0/2 before any is used.
        Birthday(5.01, 0.6f);
        Host.Click(show);
        Host.Step(2);
        List<GameObject> r = Rows;
        var inv = NUItemInventory.Instance;
        int credits = inv.GetNumberOfCredits();
        Assert.Equal("0/2", Text(rows.presentTryCount));
        Open(r[0]);
        // One opening pays between 100 and 249 coins, shown on the row as +N coins and in the
        // bonus total.
        int paid = inv.GetNumberOfCredits() - credits;
        Assert.InRange(paid, 100, 249);
        Assert.Equal(1, inv.GetNumberOfItemsByItemId(r[0].name));
        Assert.Equal(NUItemDatabase.Instance.GetItemById(r[0].name).name, Text(r[0], "gift_label"));
        Assert.Equal("+" + paid + "coins", Text(r[0], "gift_coins_gained"));
        Assert.Equal("1/2", Text(rows.presentTryCount));
        Assert.Equal(paid.ToString(), Text(rows.bonusCoinCount));
        // The opening sound is the last entry in the log.
        Assert.EndsWith("plays openingpresent", Host.log.Last());

        // A second click on the row already opened counts for nothing, and the next row uses the
        // second try.
        Open(r[0]);
        Open(r[1]);
        Host.Step();
        Assert.Equal(1, inv.GetNumberOfItemsByItemId(r[1].name));
        Assert.Equal("2/2", Text(rows.presentTryCount));
        // With both tries used, a third row pays no coins and gives no item, and even the
        // untouched fourth row's button shows the checkbox sprite.
        credits = inv.GetNumberOfCredits();
        Open(r[2]);
        Assert.Equal(credits, inv.GetNumberOfCredits());
        Assert.Equal(0, inv.GetNumberOfItemsByItemId(r[2].name));
        Assert.Equal("present_btn_checkbox", r[3].transform.Find("btn_open").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ShowAndCloseGiftDialogCelebrateSaveSwitchPanelsAndPauseTheLife()
    {
        Birthday(5.01, 0.6f);
        var analytics = new List<string>();
        // Collects analytics events as strings of the form "event value".
        NUBroadcastMessenger<string, string>.AddListener("AnalyticsEvent", (e, v) => analytics.Add(e + " " + v));
        // Deleting the save file shows that the show click writes it again.
        File.Delete(Path.Combine(dataDir, "MPBLifecycleData.json"));
        Host.Click(show);
        Host.Step();
        Assert.False(MPBLifecycleManager.Instance.ShouldCelebrateBirthday);
        Assert.True(File.Exists(Path.Combine(dataDir, "MPBLifecycleData.json")));
        // Exactly one analytics event is sent, the level-up for the fifth birthday.
        Assert.StartsWith("Player Level Up 5", analytics.Single());
        // Showing the gifts hides the info panel, and the life cycle stays paused.
        Assert.False(info.activeSelf || MPBLifecycleManager.Instance.isActive);
        Assert.True(gifts.activeSelf);
        Host.Click(shut);
        // Three frames let the close finish, after which both panels are hidden and the life cycle
        // runs again.
        Host.Step(3);
        Assert.False(gifts.activeSelf || info.activeSelf);
        Assert.True(MPBLifecycleManager.Instance.isActive);
        Assert.Empty(Host.exceptions);
    }
}
