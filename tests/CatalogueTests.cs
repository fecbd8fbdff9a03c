/*
 * Exercises the item catalogue, the player's wallet and inventory with their save file,
 * achievements, the broadcast messenger and room cycling, each through its singleton or a fresh
 * instance. Several tests write through one instance and read back through a new one, so what they
 * check is the saved state rather than the copy in memory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue: items, wallet and achievements; the messenger; rooms.
public class CatalogueTests : GameTest
{
    [Fact]
    public void CatalogueLoadsFromResourceSortsAndAnswersQueries()
    {
        var db = NUItemDatabase.Instance;
        Assert.Equal("Apple", db.GetItemById("m2ogZeP2SD").name);
        Assert.Contains(db.GetItemsByCategory("food"), i => i.id == "m2ogZeP2SD");
        Assert.All(db.GetItemsByTag("dressingroom"), i => Assert.Contains("dressingroom", i.tags));
        Assert.Contains(db.GetItemsByCategoryAndTag("clothing", "dressingroom"), i => i.id == "bwX6mGtkGs");
        Assert.Empty(db.GetItemsByCategoryAndTag("food", "dressingroom"));
        Assert.Contains("-- Item Name Rubber Duck", Host.log);  // the constructor's accessories listing
        // Sorted by orderID, then the dearer first.
        for (int i = 1; i < db.items.Count; i++)
            Assert.True(db.items[i - 1].orderID < db.items[i].orderID
                || (db.items[i - 1].orderID == db.items[i].orderID && db.items[i - 1].cost >= db.items[i].cost));
        // Twenty random picks at level 0 from the restaurant items; each must carry that tag and a
        // LvlRequired stat of 0.
        for (int n = 0; n < 20; n++)
        {
            NUItem pick = db.GetRandomItem(0, "restaurant");
            Assert.Contains("restaurant", pick.tags);
            Assert.Equal(0, (int)pick.stats.First(s => s.id == NUItemStat.Identifier.LvlRequired).amount);
        }
    }

    [Fact]
    public void SavedCatalogueTakesPriorityOverTheResource()
    {
        var db = NUItemDatabase.Instance;
        db.GetItemById("m2ogZeP2SD").name = "Green Apple";
        db.SaveDatabase();
        // Clearing the private singleton field makes the next Instance build a new database, which
        // must take the saved copy over the resource.
        typeof(NUSingleton<NUItemDatabase>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Assert.Equal("Green Apple", NUItemDatabase.Instance.GetItemById("m2ogZeP2SD").name);
    }

    [Fact]
    public void WalletAndInventorySaveAndLoadBack()
    {
        var inv = NUItemInventory.Instance;
        NUItem apple = NUItemDatabase.Instance.GetItemById("m2ogZeP2SD");
        inv.AddCredits(100);
        // 100 earned minus 30 spent leaves 70.
        inv.SubractCredits(30);
        inv.AddItem(apple);
        inv.AddItem(apple);
        inv.AddItem(apple);
        // Of three apples, two single uses succeed and leave one, so asking for five fails and the
        // count stays at 1.
        Assert.True(inv.ConsumeItem(apple, 1));
        Assert.True(inv.ConsumeItem(apple, 1));
        Assert.False(inv.ConsumeItem(apple, 5));
        Assert.Equal(70, inv.GetNumberOfCredits());
        Assert.Equal(1, inv.GetItemAmount(apple));
        // Bonus credits are counted separately from the wallet and reset to 0.
        inv.AddBonusCredits(15);
        Assert.Equal(15, inv.GetBonusCreditAmount());
        inv.ResetBonusCredits();
        Assert.Equal(0, inv.GetBonusCreditAmount());

        // A fresh inventory loaded from the save file must see the same credits and apple count
        // and the lifetime totals: 100 earned, 30 spent and 3 items bought.
        var again = new NUItemInventory();
        again.LoadInventoryFromPersistanStore("PlayerInventory.json");
        Assert.Equal(70, again.GetNumberOfCredits());
        Assert.Equal(1, again.GetItemAmount(again.GetItemById("m2ogZeP2SD")));
        Assert.Equal(new[] { 100, 30, 3 }, new[] { again.GetTotalNumberOfCreditsEarned(), again.GetTotalNumberOfCreditsSpent(), again.GetTotalNumberOfItemsPurchased() });
        // ConsumedItems is stored as a JSON string inside the file, so it is parsed twice;
        // MiniJSON reads whole numbers as long, hence 2L.
        var saved = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Saved(dataDir, "PlayerInventory.json"));
        Assert.Equal(2L, ((Dictionary<string, object>)MiniJSON.Json.Deserialize((string)saved["ConsumedItems"]))["m2ogZeP2SD"]);
        // After removal, looking the apple up in the inventory returns null.
        inv.RemoveItem(apple);
        Assert.Null(inv.GetItemById("m2ogZeP2SD"));
    }

    [Fact]
    public void EquipmentSlotsNeverEquippedReadEmpty()
    {
        var inv = NUItemInventory.Instance;
        // There are two accessory slots, but only the right arm gets the duck, so the empty left
        // slot is left out of the equipped lists and reads null.
        inv.equipmentSlots.Add(new NUInventorySlot { category = "accessories", id = "LeftArm", socket = "l_arm" });
        inv.equipmentSlots.Add(new NUInventorySlot { category = "accessories", id = "RightArm", socket = "r_arm" });
        NUItem duck = NUItemDatabase.Instance.GetItemById("health_duck");
        Assert.True(inv.EquipItemBySocket(duck, "r_arm"));
        Assert.Equal(new[] { duck }, inv.GetEquippedItems());
        Assert.Equal(new[] { duck }, inv.GetEquippedItemsByCagetory("accessories"));
        Assert.Null(inv.GetEquippedItemBySocket("l_arm"));
    }

    [Fact]
    public void RealProductWithoutCoinAmountReadsAsZero()
    {
        // The row has no coin amount key, and the parsed product takes 0.
        var row = new Dictionary<string, object> { { "ProductId", "bed" }, { "Name", "Pet Bed" }, { "Description", "" },
            { "Category", "" }, { "Type", "" }, { "Consumable", false }, { "Development", false }, { "Published", true } };
        NDSRealProduct product = NDSRealProduct.DeserializeFromJSON(row);
        Assert.Equal(("bed", 0, false), (product.id, product.currencyAmount, product.consumable));
    }

    [Fact]
    public void AchievementIsAwardedOnceWhenItsEventsAreMetAndSaved()
    {
        var awarded = new List<string>();
        NUBroadcastMessenger<List<NUAchievementItem>>.AddListener("AchievementAwardEvent", l => awarded.AddRange(l.Select(a => a.id)));
        var db = NUAchievementDatabase.Instance;
        // Logging the event twice awards achievement 21 only once, but both events are counted.
        db.LogAchivementEvent("tutorial_complete");
        db.LogAchivementEvent("tutorial_complete");
        Assert.Equal(new[] { "21" }, awarded);
        Assert.Contains("21", db.awardedAchievements);
        Assert.True(db.GetAchievementItemById("21").rewards.ContainsKey("reward_coins"));

        // A new database reads both the award and the count of 2 back from its save.
        var reloaded = new NUAchievementDatabase();
        Assert.Contains("21", reloaded.awardedAchievements);
        Assert.Equal(2, reloaded.achievementEventsList["tutorial_complete"]);
    }

    [Fact]
    public void MessengerDeliversInOrderRemovesAndEnforcesItsRules()
    {
        var got = new List<string>();
        Callback a = () => got.Add("a");
        Callback b = () => got.Add("b");
        // Listeners run in the order they were added.
        NUBroadcastMessenger.AddListener("ping", a);
        NUBroadcastMessenger.AddListener("ping", b);
        NUBroadcastMessenger<int, string>.AddListener("two", (i, s) => got.Add(s + i));
        NUBroadcastMessenger<int, string, bool>.AddListener("three", (i, s, f) => got.Add(s + i + f));
        NUBroadcastMessenger.Broadcast("ping");
        NUBroadcastMessenger<int, string>.Broadcast("two", 2, "x");
        NUBroadcastMessenger<int, string, bool>.Broadcast("three", 3, "y", true);
        Assert.Equal(new[] { "a", "b", "x2", "y3True" }, got);

        // Removing the last listener deletes the event's entry; after that, a plain broadcast
        // throws unless DONT_REQUIRE_LISTENER is given.
        NUBroadcastMessenger.RemoveListener("ping", a);
        NUBroadcastMessenger.RemoveListener("ping", b);
        Assert.False(MessengerInternal.eventTable.ContainsKey("ping"));
        Assert.Throws<BroadcastException>(() => NUBroadcastMessenger.Broadcast("ping"));
        NUBroadcastMessenger.Broadcast("ping", MessengerMode.DONT_REQUIRE_LISTENER);

        // An event keeps the signature of its first listener, so adding to or broadcasting "two"
        // with a single string argument throws.
        Assert.Throws<ListenerException>(() => NUBroadcastMessenger<string>.AddListener("two", s => { }));
        Assert.Throws<BroadcastException>(() => NUBroadcastMessenger<string>.Broadcast("two", "z"));
    }

    [Fact]
    public void RoomsWrapAtBothEnds()
    {
        var gm = GameManager.Instance;
        // Next from dressingroom wraps to fun, and previous from fun wraps to dressingroom.
        // Because next from fun then gives control, prevRoom did not move currentRoom to
        // dressingroom.
        gm.currentRoom = "dressingroom";
        Assert.Equal("fun", gm.nextRoom());
        gm.currentRoom = "fun";
        Assert.Equal("dressingroom", gm.prevRoom());
        Assert.Equal("control", gm.nextRoom());
    }
}
