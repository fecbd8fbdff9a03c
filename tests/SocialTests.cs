/*
 * Tests cover the achievements screen, saved achievements with large numbers, dialog boxes with
 * their blocker and reward popup, saved dialogs, and social sign-in and reporting. Make builds
 * named objects with components, Find resolves a root or root/child path from an active object,
 * and Text reads a label's text. Most tests build their scene inside Host.Place, step the host so
 * it starts, then assert on positions, labels, the log and the reports the host records.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue: the achievements screen, dialogs, social sign-in.
public class SocialTests : GameTest
{
    static GameObject Make(string name, GameObject parent, params System.Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        foreach (System.Type type in components) go.AddComponent(type);
        return go;
    }

    // "object" or "object/child", found from an active root object.
    static T Find<T>(string path) where T : Component
    {
        // GameObject.Find only returns active objects, and only the first two path parts are used,
        // so a deeper path resolves to the first child.
        string[] parts = path.Split('/');
        Transform t = GameObject.Find(parts[0]).transform;
        return (parts.Length > 1 ? t.Find(parts[1]) : t).GetComponent<T>();
    }

    static string Text(string path) { return Find<UILabel>(path).text; }

    /// <summary>
    /// Every achievement gets a row, stacked down the grid in id order. Each row shows its name,
    /// description, reward and icon, and only awarded rows have their lock hidden.
    /// </summary>
    [Fact]
    public void AchievementsScreenShowsOneRowPerAchievementWithTheAwardedUnlocked()
    {
        // Awarding this before the layout is built makes row 21 appear unlocked.
        NUAchievementDatabase.Instance.LogAchivementEvent("tutorial_complete");
        Host.SetPrefab("achievements/achievement_item", () => {
            GameObject item = Make("achievement_item", null);
            foreach (string label in new[] { "name", "description", "coin_reward" }) Make(label, item, typeof(UILabel));
            Make("icon", item, typeof(UI2DSprite));
            Make("lock", item, typeof(UIWidget));
            item.AddComponent<NUAchievementComponent>();
            return item;
        });
        Host.Place(() => {
            // With a vertical arrangement and 120-unit cells, row n sits at y −120·(n−1); row 21,
            // for example, sits at −2400.
            UIGrid grid = Make("grid", null, typeof(UIGrid)).GetComponent<UIGrid>();
            (grid.arrangement, grid.cellHeight) = (UIGrid.Arrangement.Vertical, 120);
            Make("layout", null, typeof(NUAchievementLayout)).GetComponent<NUAchievementLayout>().achievementsContainer = grid.transform;
        });
        Host.Step();

        // Keyed by achievement id; a repeated id would make ToDictionary throw.
        var rows = GameObject.Find("grid").GetComponentsInChildren<NUAchievementComponent>().ToDictionary(c => c.achievement.id, c => c.transform);
        Assert.Equal(21, rows.Count);
        // One row a cell, down the grid in the database's order (ids 1 to 21).
        Assert.All(rows, r => Assert.Equal(new Vector3(0, -120 * (int.Parse(r.Key) - 1), 0), r.Value.localPosition));
        Transform graduate = rows["21"];
        Assert.Equal(new[] { "Graduate", "Finish the tutorial.", "500" }, new[] { "name", "description", "coin_reward" }.Select(l => graduate.Find(l).GetComponent<UILabel>().text));
        Assert.Equal("achievement_21", graduate.Find("icon").GetComponent<UI2DSprite>().sprite2D.name);
        // Row 21 is awarded, so its lock is transparent; row 1 is not, so its lock stays opaque.
        Assert.Equal((0f, 1f), (graduate.Find("lock").GetComponent<UIWidget>().alpha, rows["1"].Find("lock").GetComponent<UIWidget>().alpha));
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// A saved database holding one achievement that needs 50000 coins spent and gives 40000 loads
    /// with those values. Logging 50000 spent awards it, so counts above 32767 are kept intact.
    /// </summary>
    [Fact]
    public void ASavedAchievementAskingForMoreThan32767CoinsLoadsAndIsAwarded()
    {
        // Requirements and rewards are JSON strings nested inside the item, which is itself stored
        // as a JSON string in the list.
        string item = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "id", "15" }, { "name", "Big Spender" }, { "description", "" },
            { "requirements", "{\"coins_spent\":50000}" }, { "rewards", "{\"reward_coins\":40000}" }, { "assets", null } });
        System.IO.File.WriteAllText(System.IO.Path.Combine(dataDir, "AchievementDatabase.json"), MiniJSON.Json.Serialize(new Dictionary<string, object> {
            { "Achievements", new List<object> { item } }, { "AwardedAchievements", null }, { "AchievementsEvents", null } }));
        NUAchievementDatabase.Instance.LogAchivementEvent("coins_spent", 50000);
        Assert.Equal(new[] { "15" }, NUAchievementDatabase.Instance.awardedAchievements);
        Assert.Equal(40000, NUAchievementDatabase.Instance.achievements[0].rewards["reward_coins"]);
    }

    /// <summary>
    /// A general dialog slides from y 800 to 0 with the blocker on, and a tap on the blocker sends
    /// it back and pays 3000 coins with a burst. The achievement box slides to y −300 and back by
    /// itself. A blocker tap with no dialog shown does nothing, and the tester's blank dialog turns
    /// on only the blocker.
    /// </summary>
    [Fact]
    public void DialogsSlideInWithTheirTextATapOnTheBlockerHidesThemAndTheAchievementBoxClosesItself()
    {
        Host.SetPrefab("ItemHUDStatPopup", () => {
            GameObject popup = Make("ItemHUDStatPopup", null);
            ItemStatFloatScript stat = popup.AddComponent<ItemStatFloatScript>();
            stat.stat_icon = Make("icon", popup, typeof(UISprite)).GetComponent<UISprite>();
            stat.stat_label = Make("label", popup, typeof(UILabel)).GetComponent<UILabel>();
            return popup;
        });
        // A general box up at y 800, the achievements box down at y -800, the blocker behind them.
        GameObject general = null, achievement = null;
        Host.Place(() => {
            Make("particles_coins_burst", null, typeof(ParticleSystem));
            Make("blocker", null, typeof(BoxCollider), typeof(UI2DSprite), typeof(Blocker));
            Make("dialog_tester", null, typeof(BoxCollider), typeof(NUDialogTester));
            general = Make("dialog_box", null);
            general.transform.localPosition = new Vector3(0, 800, 0);
            Make("dialog_text", general, typeof(UILabel));
            Make("dialog_icon", general, typeof(UI2DSprite));
            general.AddComponent<DialogBox>().type = "general";
            achievement = Make("achievement_box", null);
            achievement.transform.localPosition = new Vector3(0, -800, 0);
            foreach (string label in new[] { "title", "text" }) Make(label, achievement, typeof(UILabel));
            Make("icon", achievement, typeof(UI2DSprite));
            AchievementsDialogBox box = achievement.AddComponent<AchievementsDialogBox>();
            box.type = "achievement";
            box.visiblePosition = new Vector3(0, -300, 0);
        });
        Host.Step();
        BoxCollider blocker = Find<BoxCollider>("blocker");
        System.Func<(float, float)> heights = () => (general.transform.localPosition.y, achievement.transform.localPosition.y);
        // The blocker starts switched off.
        Assert.False(blocker.enabled);

        NUDialogManager.Instance.ShowDialog(new NUDialogItem { type = "general", description = "Welcome back!", iconRef = "dialogs/hello" });
        Host.Run(0.6f);
        Assert.Equal((0f, -800f), heights());
        Assert.Equal("Welcome back!", Text("dialog_box/dialog_text"));
        Assert.True(blocker.enabled && Find<UI2DSprite>("blocker").enabled);
        // This tap hides the dialog and triggers the reward checked below.
        Host.Click(blocker.gameObject);
        Host.Run(0.6f);
        Assert.Equal((800f, -800f), heights());
        Assert.False(blocker.enabled);
        Assert.True(Find<ParticleSystem>("particles_coins_burst").isPlaying);
        Assert.Equal("+ 3000", Text("ItemHUDStatPopup(Clone)/label"));

        NUDialogManager.Instance.ShowDialog(new NUDialogItem { type = "achievement", name = "Graduate", description = "Finish the tutorial.", iconRef = "achievements/icons/achievement_21" });
        Host.Run(1.1f);
        Assert.Equal((800f, -300f), heights());
        Assert.Equal(("Graduate", "Finish the tutorial."), (Text("achievement_box/title"), Text("achievement_box/text")));
        Assert.Equal("achievement_21", Find<UI2DSprite>("achievement_box/icon").sprite2D.name);
        // Showing the achievement box logs a line ending in " plays achievement".
        Assert.Contains(Host.log, l => l.EndsWith(" plays achievement"));
        Host.Run(3.5f);
        // The achievement box has gone back down with no tap.
        Assert.Equal((800f, -800f), heights());

        // A tap on the blocker with no dialog shown: no coins burst, no reward popup.
        ParticleSystem burst = Find<ParticleSystem>("particles_coins_burst");
        // The burst is stopped first so that isPlaying below can only become true from this tap.
        burst.Stop();
        Host.Click(blocker.gameObject);
        Assert.False(burst.isPlaying || GameObject.Find("ItemHUDStatPopup(Clone)") != null);
        // The tester's blank dialog brings up the blocker only.
        Host.Click(GameObject.Find("dialog_tester"));
        // The blocker turns on while both boxes stay where they are.
        Host.Run(1.1f);
        Assert.True(blocker.enabled);
        Assert.Equal((800f, -800f), heights());
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// Dialogs added and saved are found by id after loading DialogBoxes.json, so the save is
    /// written under that name. Loading a name that was never saved reads the bundled list, which
    /// is empty.
    /// </summary>
    [Fact]
    public void SavedDialogsLoadBackByIdAndANewDeviceReadsTheBundledList()
    {
        NUDialogManager dialogs = NUDialogManager.Instance;
        dialogs.AddDialogItem(new NUDialogItem { id = "hello", name = "Hello", description = "Welcome back!", type = "general" });
        dialogs.AddDialogItem(new NUDialogItem { id = "graduate", name = "Graduate", description = "Finish the tutorial.", type = "achievement", iconRef = "achievements/icons/achievement_21" });
        dialogs.SaveAchievementsDatabase();
        // The list is emptied so that the dialogs asserted next can only come from the file.
        dialogs.dialogItems.Clear();

        dialogs.LoadAchievementsDatabaseFromPersistanStore("DialogBoxes.json");
        NUDialogItem graduate = dialogs.GetDialogItemById("graduate");
        Assert.Equal(("Welcome back!", "achievement", "achievements/icons/achievement_21"), (dialogs.GetDialogItemById("hello").description, graduate.type, graduate.iconRef));
        dialogs.dialogItems.Clear();
        // No saved file of this name: the bundled list, which holds no dialogs.
        dialogs.LoadAchievementsDatabaseFromPersistanStore("NeverSaved.json");
        Assert.Empty(dialogs.dialogItems);
    }

    /// <summary>
    /// Before sign-in the service logs that it is not ready and reports nothing. The first click
    /// signs in and reports the achievement awarded earlier at 100, and a later award is reported
    /// as it happens. Once signed in, a resume reports both awarded again and a click shows the
    /// achievements screen.
    /// </summary>
    [Fact]
    public void GameCenterButtonSignsInReportsTheAwardedThenShowsTheAchievements()
    {
        NUAchievementDatabase.Instance.LogAchivementEvent("brainling_ate");
        GameObject button = null;
        Host.Place(() => {
            Make("SocialManager", null, typeof(NUSocialManager));
            Make("GameCircle", null, typeof(NUAmazonGameCircle));
            button = Make("game_center", null, typeof(BoxCollider), typeof(NUGenericButton));
            button.GetComponent<NUGenericButton>().name = "game_center_button_clicked";
            button.GetComponent<NUGenericButton>().message = "achievements";
        });
        var clicks = new List<string>();
        NUBroadcastMessenger<string, string>.AddListener("button_clicked", (name, message) => clicks.Add(name + "/" + message));
        Host.Step(2);
        Assert.Contains("Service is not ready", Host.log);
        // Pause(false) is the resume; before the click it still reports nothing.
        Host.Pause(false);
        Host.Step(2);
        Assert.Empty(Host.socialReports);

        // Signing in reports what was awarded before; a new award is reported as it comes.
        Host.Click(button);
        Host.Step(3);
        // The button broadcasts its name and message on each click.
        Assert.Equal(new[] { "game_center_button_clicked/achievements" }, clicks);
        Assert.Equal(new Dictionary<string, double> { { "YOUR_ACHIEVEMENT_ID_2", 100.0 } }, Host.socialReports);
        NUAchievementDatabase.Instance.LogAchivementEvent("brainling_photo_taken");
        Host.Step(2);
        Assert.Equal(100.0, Host.socialReports["YOUR_ACHIEVEMENT_ID_20"]);
        // The first click only signs in and does not open the achievements screen.
        Assert.DoesNotContain(Host.log, l => l.StartsWith("Social: would show"));

        // Signed in: a resume reports all awarded again, and the button shows the achievements.
        Host.log.Clear();
        Host.Pause(false);
        Host.Click(button);
        Host.Step(2);
        // One report line for each of the two awarded achievements.
        Assert.Equal(2, Host.log.Count(l => l.StartsWith("Social: report progress")));
        Assert.Contains(Host.log, l => l.StartsWith("Social: would show the achievements screen"));
        Assert.Empty(Host.exceptions);
    }
}
