/*
 * Drives the store and inventory screens end to end by building their GameObject hierarchies by
 * hand and then clicking through them with the shared Host, stepping frames between actions.
 * PlaceStore registers the row prefab, builds the store tree and wires a StorePageManager to its
 * pages, labels and coin emitter, then steps two frames before any assertion runs. Results are
 * read from label text, active flags, inventory and achievement counters, the log lines that
 * played sounds leave, and broadcast listeners. Credits, owned items, config overrides and
 * storeState are set before placement so the first frames already see them. Most tests end by
 * asserting that Host recorded no exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Issue 8: the store pages, buying with coins, the preview, coin packs bought with real money,
// and the inventory page.
public class StoreTests : GameTest
{
    /// <summary>
    /// Parents the new object so that slash paths such as "item_status/icon_purple" resolve through
    /// Transform.Find, and returns it so calls can nest to build deeper children.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Every tappable object gets a UIButton and a BoxCollider first; any extra component types are
    /// appended after them.
    /// </summary>
    static GameObject Btn(string name, GameObject parent, params Type[] more)
    { return Obj(name, parent, new[] { typeof(UIButton), typeof(BoxCollider) }.Concat(more).ToArray()); }

    /// <summary>
    /// Transform.Find returns null on a miss, so a wrong path here throws a NullReferenceException
    /// instead of failing an assertion.
    /// </summary>
    static string Text(Transform t, string path) { return t.Find(path).GetComponent<UILabel>().text; }
    static bool On(Transform t, string path) { return t.Find(path).gameObject.activeSelf; }
    /// <summary>
    /// Steps one frame after the click so the next assertion sees the page's reaction.
    /// </summary>
    static void Tap(Transform t, string path) { Host.Click(t.Find(path).gameObject); Host.Step(); }

    // The store_item prefab: the children NUItemComponent looks up.
    static GameObject ItemRow()
    {
        // Builds only the children the row component looks up; the tests read labels, status icons
        // and buttons by these names.
        var row = new GameObject("store_item", typeof(NUItemComponent));
        foreach (string n in new[] { "item_name", "cost", "age", "percent" }) Obj(n, row, typeof(UILabel));
        Obj("checkmark", row);
        var status = Obj("item_status", row);
        Obj("icon_green", status);
        Obj("item_count", Obj("icon_purple", status, typeof(Animation)), typeof(UILabel));
        Obj("txt_age", Obj("age_lock", status), typeof(UILabel));
        Btn("item_image", row, typeof(UI2DSprite));
        Btn("btn_buy", row, typeof(UISprite));
        Obj("up_arrow", row, typeof(UISprite));
        // The three stat icons start inactive, so only the icons a row turns on show up: the apple
        // row expects icon01 and icon02 on and icon03 off.
        for (int i = 1; i <= 3; i++) Obj("icon0" + i, row, typeof(UISprite)).SetActive(false);
        return row;
    }

    // The pet is born now (age 0); its own update belongs to the main page.
    static void NewbornPet()
    {
        var life = NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance;
        life.Initialize();
        life.LoadLifecycleFromPersistanStore("MPBLifecycleData.json");
        // Disabling the manager stops its own updates, so the pet stays at age 0 and any item with
        // a higher age stays locked, as the pizza row checks.
        life.enabled = false;
    }

    GameObject gui;
    StorePageManager store;
    // The coin packs the billing inventory sells, as page_coins shows them.
    static readonly string[] Packs = { "zL9lvgywQ8", "U40Ll06wkz", "smYgbs1CZK", "qoeTL9L6Dk", "2136978316" };

    GameObject Find(string path) { return gui.transform.Find(path).gameObject; }
    void Tap(string path) { Tap(gui.transform, path); }
    const string FG = "Anchor/foregroundImages/";
    /// <summary>
    /// One flag per page in storePages order (categories, items, coins), so { true, false, false }
    /// means the categories page is showing.
    /// </summary>
    bool[] Pages() { return store.storePages.Select(p => p.activeSelf).ToArray(); }

    // The objects page_shop holds, opened at storeState.
    void PlaceStore(int storeState, bool billing = true)
    {
        NewbornPet();
        // Set before the manager exists so its start-up reads it; the tests use 0, which the first
        // test shows opens the categories page, and 2 for the coin-pack test.
        GameManager.Instance.storeState = storeState;
        // Registers the row factory under "store_item" and returns the prefab, which the manager
        // then receives as item_prefab.
        GameObject prefab = Host.SetPrefab("store_item", ItemRow);
        Host.Place(() =>
        {
            gui = new GameObject("storeGUI");
            var anchor = Obj("Anchor", gui, typeof(UIAnchor));
            var fg = Obj("foregroundImages", anchor);
            Btn("btn_back", fg); Btn("btn_close", fg); Btn("btn_cart", fg);
            Btn("btn_buyCoins", fg, typeof(UISprite), typeof(MPBBuyCoinsButton));
            var titles = Obj("store_titles", fg);
            foreach (string c in new[] { "food", "clothing", "headgear" }) Obj("title_" + c, titles).SetActive(false);
            var headers = Obj("headers", fg);
            foreach (string h in new[] { "header_shop", "header_coins" }) Obj("icon", Obj(h, headers));
            var coins = Obj("coins", fg, typeof(Animation));
            Btn("btn_close_preview", Obj("preview_window", gui));
            // The array order becomes storePages order, which Pages() and storePages[0] depend on.
            var pages = new[] { Obj("page_categories", gui), Obj("page_items", gui), Obj("page_coins", gui) };
            foreach (string c in new[] { "food", "clothing", "headgear" }) Btn("category_" + c, pages[0]);
            // Rows are created under item_list; Row() and the food-row count of 7 read its
            // children.
            Obj("item_list", Obj("store_itemShop", pages[1], typeof(UIDragScrollView)), typeof(UIScrollView), typeof(UIPanel));
            foreach (string id in Packs)
            {
                var pack = Obj("pack_" + id, pages[2]);
                // Each pack button carries the product component with both ids set to the pack id,
                // and coinCount starts as "?", so the later numbers prove the page filled them in.
                var util = Btn("btn_pack", pack).AddComponent<IARealProductItemUtil>();
                util.productID = util.realProductID = id;
                Obj("coinCount", pack).AddComponent<UILabel>().text = "?";
                Obj("price", pack, typeof(UILabel));
            }
            var processing = Obj("processing", gui).AddComponent<PurchaseProcessingContainerScript>();
            (processing.processingPanel = Obj("panel", processing.gameObject, typeof(UIWidget))).SetActive(false);
            processing.statusLabel = Obj("status", processing.gameObject).AddComponent<UILabel>();

            store = new GameObject("StoreManager").AddComponent<StorePageManager>();
            store.anchor = anchor.GetComponent<UIAnchor>();
            store.item_prefab = prefab;
            store.storePages = pages;
            store.foreground_frame = Obj("frame", fg, typeof(UISprite));
            store.background_gradient = Obj("gradient", fg, typeof(UISprite));
            store.coin_amount = Obj("coin_amount", coins).AddComponent<UILabel>();
            store.frameScales = new[] { new Vector2(600, 700), new Vector2(900, 1000), new Vector2(500, 600) };
            store.burstCoinEmitter = Obj("burst", gui).AddComponent<ParticleSystem>();
            // Leaving billing off places no AIStoreBridge, which is what keeps the buy-coins
            // button disabled in the no-billing test.
            if (billing) new GameObject("StoreBridge").AddComponent<AIStoreBridge>();
        });
        // Two frames let the placed objects run their start-up before the tests assert.
        Host.Step(2);
    }

    Transform Row(string itemName)
    {
        // Row labels show names in uppercase, hence ToUpper; First throws if no row carries that
        // name.
        return Find("page_items/store_itemShop/item_list").transform.Cast<Transform>().First(r => Text(r, "item_name") == itemName.ToUpper());
    }

    /// <summary>
    /// A played sound shows up only as this warning line in the log, so the check is a plain
    /// substring match.
    /// </summary>
    bool Played(string sound) { return Host.log.Contains("Warning: Playing sound :" + sound); }

    [Fact]
    public void StoreButtonsSwitchBetweenCategoriesItemsAndCoinPacks()
    {
        // Credits are added before placement so coin_amount already reads "120" right after
        // PlaceStore.
        NUItemInventory.Instance.AddCredits(120);
        PlaceStore(0);
        Assert.Equal(new[] { true, false, false }, Pages());
        Assert.Equal("120", store.coin_amount.text);

        Tap("page_categories/category_food");
        Assert.Equal(new[] { false, true, false }, Pages());
        Assert.True(On(gui.transform, FG + "btn_back") && On(gui.transform, FG + "store_titles/title_food"));
        Assert.Equal(7, Find("page_items/store_itemShop/item_list").transform.childCount);

        Tap(FG + "btn_back");
        Assert.Equal(new[] { true, false, false }, Pages());
        // The coin button moves to the coins page and swaps the header, and the cart button later
        // returns to the categories page.
        Tap(FG + "btn_buyCoins");
        Assert.Equal(new[] { false, false, true }, Pages());
        Assert.True(On(gui.transform, FG + "headers/header_coins") && !On(gui.transform, FG + "headers/header_shop"));
        Tap(FG + "btn_cart");
        Assert.Equal(new[] { true, false, false }, Pages());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ItemRowsShowNameCostStatsOwnedCountAndAgeLock()
    {
        NUItem apple0 = NUItemDatabase.Instance.GetItemById("m2ogZeP2SD");
        // Adding the same item twice makes its row show an owned count of "2" with the purple
        // status icon.
        NUItemInventory.Instance.AddItem(apple0); NUItemInventory.Instance.AddItem(apple0);
        // The Banana row later shows a cost of "8", so this config value wins over the item's
        // usual cost.
        NUSingleton<FuseScript>.Instance.gameConfig["food_banana"] = "8";  // an A/B cost
        PlaceStore(0);
        Tap("page_categories/category_food");

        Transform apple = Row("Apple");
        Assert.Equal("10", Text(apple, "cost"));
        Assert.Equal(new[] { "item_icon_hunger", "item_icon_health" },
            new[] { "icon01", "icon02" }.Select(n => apple.Find(n).GetComponent<UISprite>().spriteName));
        Assert.True(On(apple, "icon02") && On(apple, "item_status/icon_purple"));
        Assert.False(On(apple, "icon03") || On(apple, "item_status/age_lock"));
        Assert.Equal("2", Text(apple, "item_status/icon_purple/item_count"));

        // Above the pet's age (1 year for the pizza): locked, no buy button. Unowned: green.
        Transform pizza = Row("Pizza Slice");
        Assert.True(On(pizza, "item_status/age_lock"));
        Assert.Equal("1", Text(pizza, "item_status/age_lock/txt_age"));
        Assert.False(On(pizza, "btn_buy") || On(pizza, "item_status/icon_green"));
        Assert.True(On(Row("Banana"), "item_status/icon_green"));
        Assert.Equal("8", Text(Row("Banana"), "cost"));
        Assert.Equal("+5%", Text(Row("Birthday Cupcake"), "percent"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void BuyingWithCoinsAddsTheItemAndSpendsOrBuzzesWhenShort()
    {
        var inv = NUItemInventory.Instance;
        var achievements = NUAchievementDatabase.Instance;
        inv.AddCredits(150);
        PlaceStore(0);
        Tap("page_categories/category_headgear");

        // Lab Goggles cost 150, all the coins; a permanent item loses its buy button.
        Tap(Row("Lab Goggles"), "btn_buy");
        Assert.Equal(0, inv.GetNumberOfCredits());
        Assert.Equal(1, inv.GetItemAmount(inv.GetItemById("glasses_goggles")));
        // Both counters move once per purchase: coins_spent by the 150 paid, the headgear counter
        // by 1.
        Assert.Equal(new[] { 150, 1 }, new[] { "coins_spent", "brailing_purchased_headgear" }.Select(e => achievements.achievementEventsList[e]));
        Assert.True(Played("Audio/purchaseItem"));
        // The buy button is removed, not hidden: Find returns null for it.
        Assert.Null(Row("Lab Goggles").Find("btn_buy"));

        // Clearing the log means Played only sees sounds from the next tap.
        Host.log.Clear();
        // With 0 coins left, the buy tap plays the buzzer, spends nothing and adds no item; the
        // button is dimmed to alpha 0.25 and the row stays green.
        Tap(Row("Chef Hat"), "btn_buy");
        Assert.True(Played("Audio/sfxBuzzer") && !Played("Audio/purchaseItem"));
        Assert.Equal(0, inv.GetNumberOfCredits());
        Assert.Null(inv.GetItemById("hat_chef"));
        Assert.Equal(0.25f, Row("Chef Hat").Find("btn_buy").GetComponent<UISprite>().alpha);
        Assert.True(On(Row("Chef Hat"), "item_status/icon_green") && !On(Row("Chef Hat"), "item_status/icon_purple"));
        Assert.Equal(150, achievements.achievementEventsList["coins_spent"]);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ClothingImageOpensThePreviewAndClosingRestores()
    {
        var sent = new List<string>();
        // The listeners record the broadcasts in order, so the final list proves that food images
        // send nothing and that clothing sends a preview and then a restore.
        NUBroadcastMessenger<NUItem>.AddListener("PreviewClothing", i => sent.Add("preview " + i.id));
        NUBroadcastMessenger.AddListener("RestoreClothing", () => sent.Add("restore"));
        PlaceStore(0);
        GameObject preview = Find("preview_window");
        Assert.False(preview.activeSelf);

        Tap("page_categories/category_food");
        Tap(Row("Apple"), "item_image");
        Assert.False(preview.activeSelf);
        Assert.Empty(sent);

        Tap(FG + "btn_back");
        Tap("page_categories/category_clothing");
        Tap(Row("Lab Coat"), "item_image");
        Assert.True(preview.activeSelf);
        Tap("preview_window/btn_close_preview");
        Assert.False(preview.activeSelf);
        Assert.Equal(new[] { "preview clothing_labcoat", "restore" }, sent);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void CoinPackShowsItsLabelsStaysUnpaidAndCreditsOnlyWhenCompleted()
    {
        NUStorefront.Instance.initialize();
        // SpinWait.SpinUntil returns false on timeout, so the test fails if the five real products
        // have not loaded within 5 seconds.
        Assert.True(SpinWait.SpinUntil(() => NDSEconomy.Instance.realProducts.Count == 5, 5000));
        var statuses = new List<string>();
        NUBroadcastMessenger<string, string>.AddListener("RealProductStatus", (id, s) => statuses.Add(s));
        var inv = NUItemInventory.Instance;
        PlaceStore(2);
        Transform pile = Find("page_coins/pack_zL9lvgywQ8").transform;
        Assert.Equal(new[] { "2500", "5000", "15000", "25000", "50000" }, Packs.Select(id => Text(Find("page_coins/pack_" + id).transform, "coinCount")));
        Assert.Equal("$0.99", Text(pile, "price"));
        GameObject panel = Find("processing/panel");

        // The click alone never completes, so after 1.5 seconds of run time the purchase reports
        // Cancelled, the panel hides and no credits or IAP are counted.
        Host.Click(pile.Find("btn_pack").gameObject);
        Assert.True(panel.activeSelf);
        Assert.Equal("Processing", Text(gui.transform, "processing/status"));
        Host.Run(1.5f);
        Assert.Equal(new[] { "Started", "Cancelled" }, statuses);
        Assert.Equal("Purchase Cancelled", Text(gui.transform, "processing/status"));
        Assert.False(panel.activeSelf);
        Assert.Equal(new[] { 0, 0 }, new[] { inv.GetNumberOfCredits(), inv.GetTotalNumberOfIAP() });

        // Paid (the test's own call): the economy's amount, once, after a scene reload made a new bridge.
        UnityEngine.Object.Destroy(GameObject.Find("StoreBridge"));
        // Unity destroys objects at the end of a frame, so the step lets the old bridge go before
        // the new one is created.
        Host.Step();
        new GameObject("StoreBridge").AddComponent<AIStoreBridge>();
        Host.Step();
        Host.Click(pile.Find("btn_pack").gameObject);
        // The test completes the purchase itself; the credits then match the economy's amount for
        // this pack, 2500, added once.
        Host.CompleteUnibillPurchase("zL9lvgywQ8");
        Host.Step();
        Assert.Equal(2500, inv.GetNumberOfCredits());
        Host.Click(Find("page_coins/pack_smYgbs1CZK/btn_pack"));
        Host.CompleteUnibillPurchase("smYgbs1CZK");
        // The second pack adds 15000, so the balance reaches 2500 + 15000 = 17500 with two IAPs
        // counted, and the coin label and burst emitter follow.
        Host.Run(1.5f);
        Assert.Equal(new[] { 17500, 2 }, new[] { inv.GetNumberOfCredits(), inv.GetTotalNumberOfIAP() });
        Assert.Equal("17500", store.coin_amount.text);
        Assert.True(store.burstCoinEmitter.isPlaying);
        // Each pack click reports Started, followed by Cancelled or Success.
        Assert.Equal(new[] { "Started", "Cancelled", "Started", "Success", "Started", "Success" }, statuses);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void BuyCoinsButtonStaysDisabledWithoutBilling()
    {
        PlaceStore(0, billing: false);
        GameObject buyCoins = Find(FG + "btn_buyCoins");
        // After a second without a bridge, the button has its collider disabled and alpha 0.25, so
        // the click below leaves the categories page showing.
        Host.Run(1f);
        Assert.False(buyCoins.GetComponent<BoxCollider>().enabled);
        Assert.Equal(0.25f, buyCoins.GetComponent<UISprite>().alpha);
        Host.Click(buyCoins); Host.Step();
        Assert.True(store.storePages[0].activeSelf);

        new GameObject("StoreBridge").AddComponent<AIStoreBridge>();
        // Once a bridge exists, three frames are enough for the button to turn its collider back
        // on and return to full alpha.
        Host.Step(3);
        Assert.True(buyCoins.GetComponent<BoxCollider>().enabled && buyCoins.GetComponent<UISprite>().alpha == 1f);
    }

    [Fact]
    public void InventoryPageLaysOutTheRoomsItemsSelectsAndCloses()
    {
        var gm = GameManager.Instance;
        // Six adds with one id repeated give four tiles, named in order item_0 to item_3, and the
        // first tile's count is "2".
        foreach (string id in new[] { "m2ogZeP2SD", "m2ogZeP2SD", "food_banana", "energy_milk", "food_pizza", "energy_soda" })
            NUItemInventory.Instance.AddItem(NUItemDatabase.Instance.GetItemById(id));
        // The current room decides which category_icon child is shown; the test expects the
        // restaurant icon to be active.
        gm.currentRoom = "restaurant";
        var scenes = new List<string>();
        NUBroadcastMessenger<string>.AddListener("LoadScene", s => scenes.Add(s));
        Host.SetPrefab("inventory_item", () =>
        {
            var tile = new GameObject("inventory_item", typeof(UIButton), typeof(BoxCollider));
            Obj("item_count", tile, typeof(UILabel)); Obj("item_image", tile, typeof(UI2DSprite));
            return tile;
        });
        GameObject holder = null, ngui = null;
        Host.Place(() =>
        {
            ngui = new GameObject("ngui");
            var icons = Obj("category_icon", Obj("foregroundImages", Obj("Anchor", Obj("Camera", ngui))));
            foreach (string room in new[] { "restaurant", "control" }) Obj(room, icons).SetActive(false);
            Btn("btn_close", ngui);
            holder = Obj("holder", ngui, typeof(UIWidget));
            var page = new GameObject("InventoryManager").AddComponent<InventoryPageManager>();
            page.ngui = ngui.transform;
            page.inventoryHolder = holder;
        });
        Host.Step();

        var tiles = holder.transform.Cast<Transform>().ToList();
        Assert.Equal(new[] { "item_0", "item_1", "item_2", "item_3" }, tiles.Select(t => t.name));
        Assert.Equal(new[] { "2", "1", "1", "1" }, tiles.Select(t => Text(t, "item_count")));
        // Pins the tile layout: the fourth tile sits at x 0, y -110.
        Assert.Equal(new Vector3(0, -110, 0), tiles[3].localPosition);
        Assert.True(On(ngui.transform, "Camera/Anchor/foregroundImages/category_icon/restaurant"));

        // Tapping a tile stores its index as currentInventoryItem, and closing broadcasts
        // LoadScene with "MainScene" exactly once.
        Tap(holder.transform, "item_2");
        Assert.Equal(2, gm.currentInventoryItem);
        Tap(ngui.transform, "btn_close");
        Assert.Equal(new[] { "MainScene" }, scenes);
        Assert.Empty(Host.exceptions);
    }
}
