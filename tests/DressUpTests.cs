/*
 * Covers dressing the pet. Boot seeds Unity's random generator, loads GameRoot, where
 * PlaceGameRoot adds the dress-up controller and the rig prefab, and keeps a reference to the
 * controller. Clothing changes are sent as broadcasts and read back in three ways: the material
 * names on the pet's skinned mesh, the inventory's map of equipped slots, and the saved clothing
 * file read by Kept. BirthdayTests also uses the static Add and PlaceGameRoot to build its scene.
 * Tests that need UI objects place them through Host.Place after booting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

// Issue 6: dress-up (MPBDressUpController, CharacterGenerator, the clothing menu, remove buttons).
public class DressUpTests : GameTest
{
    MPBDressUpController dress;

    /// <summary>
    /// Makes a named GameObject, parents it when a parent is given (null leaves it at the root),
    /// and adds each listed component type in order.
    /// </summary>
    internal static GameObject Add(GameObject parent, string name, params Type[] comps)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        foreach (Type t in comps) go.AddComponent(t);
        return go;
    }

    // GameRoot holds the dress-up controller (unless the player places it); the rig prefab holds the bones it looks up.
    internal static void PlaceGameRoot(string level)
    {
        if (level != "GameRoot") return;
        // A controller is added only when none exists, so a level that already has one does not
        // get a second.
        if (UnityEngine.Object.FindObjectOfType<MPBDressUpController>() == null) Add(null, "DressUpController").AddComponent<MPBDressUpController>();
        // The rig holds only bones that are looked up by name; headend is also where the hat's
        // dotted line attaches.
        Host.SetPrefab("brainling_rigtest01", () =>
        {
            var rig = new GameObject("brainling_rigtest01");
            foreach (string b in new[] { "headend", "l_toeball", "r_toeball" }) Add(rig, b);
            return rig;
        });
    }

    /// <summary>
    /// Hook is kept separate so the restart test can register the same handlers again after
    /// resetting the host.
    /// </summary>
    public DressUpTests() { Hook(); }

    void Hook()
    {
        Host.levels.AddRange(Program.Levels);
        Host.onLevelLoaded += Program.Place;
        Host.onLevelLoaded += PlaceGameRoot;
    }

    public override void Dispose() { Host.onLevelLoaded -= Program.Place; Host.onLevelLoaded -= PlaceGameRoot; base.Dispose(); }

    void Boot()
    {
        // A fixed seed makes the random starting outfit the same on every run.
        UnityEngine.Random.seed = 3;
        Application.LoadLevel("GameRoot");
        Host.Run(1);
        dress = UnityEngine.Object.FindObjectOfType<MPBDressUpController>();
    }

    GameObject Pet { get { return GameObject.Find("brainling_rigtest01"); } }
    string[] Skin { get { return Pet.GetComponent<SkinnedMeshRenderer>().materials.Select(m => m.name).ToArray(); } }
    Dictionary<string, string> Slots { get { return NUItemInventory.Instance.equipedSlotsSimple; } }
    /// <summary>
    /// Reads one socket's entry from the saved clothing file, for example hat_socket_fedora01 for
    /// the hat.
    /// </summary>
    object Kept(string socket)
    {
        var saved = (Dictionary<string, object>)Json.Deserialize(Saved(dataDir, "MPBClothingConfigurationData.json"));
        return ((Dictionary<string, object>)saved["elements"])[socket];
    }

    void Wear(string category, string part)
    {
        NUBroadcastMessenger<string, string>.Broadcast("ChangeClothing", category, part);
        // Two frames let the change reach both the pet and the save file.
        Host.Step(2);
    }

    [Fact]
    public void PetIsBuiltFromARandomConfigurationWithItsManagerAndSlots()
    {
        Boot();
        Assert.NotNull(Pet.GetComponent<BrainlingCharacterManager>());
        Assert.Equal("BrainlingController", Pet.GetComponent<Animator>().runtimeAnimatorController.name);
        var config = dress.generator.currentConfiguration;
        // The material names follow the configuration's element names in order.
        Assert.Equal(config.Values.Select(e => e.name), Skin);
        Assert.Equal("Corus/BRDF", Pet.GetComponent<SkinnedMeshRenderer>().materials[2].shader.name);
        // Each element name is the socket, then _socket_, then the part. Skipping the socket name
        // and the 8 characters of _socket_ leaves the part, so hat_socket_fedora01 must be stored
        // as fedora01.
        foreach (var slot in config) Assert.Equal(slot.Value.name.Substring(slot.Key.Length + 8), Slots[slot.Key]);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void WornClothesAreSavedRebuiltAndComeBackAfterARestart()
    {
        Boot();
        GameObject pet = Pet;
        Assert.NotEqual("hat_socket_fedora01", dress.generator.GetSocketEquipped("hat"));
        Wear("hat", "fedora01");
        // Changing clothes keeps the same rig object.
        Assert.Same(pet, Pet);
        Assert.Contains("hat_socket_fedora01", Skin);
        Assert.Equal("hat_socket_fedora01", Kept("hat"));
        // The host is reset on the same data directory and the messenger table is emptied, so the
        // second boot starts fresh but still finds the saved outfit.
        Host.Reset(dataDir);
        MessengerInternal.eventTable.Clear();
        Hook();
        Boot();
        Assert.Contains("hat_socket_fedora01", Skin);
        Assert.Equal("fedora01", Slots["hat"]);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void RemoveButtonsPutSocketsBackToDefaultAndHideWithTheirLinesOnADefaultSlot()
    {
        Boot();
        Wear("hat", "cap02");
        Wear("lhand", "labglove01");
        Wear("rhand", "labglove01");
        GameObject hat = null, gloves = null, line = null;
        Host.Place(() =>
        {
            foreach (string slot in new[] { "hat", "gloves" })
            {
                // One remove button per slot, whose message names the slot it clears.
                var b = Add(null, slot, typeof(UI2DSprite), typeof(UIButton), typeof(BoxCollider)).AddComponent<MPBRemoveClothingButtonScript>();
                b.name = "remove_clothing";
                b.message = slot;
            }
            hat = GameObject.Find("hat");
            gloves = GameObject.Find("gloves");
            Add(null, "Main Camera", typeof(Camera)).tag = "MainCamera";
            Add(null, "UI Camera", typeof(Camera), typeof(UICamera));
            line = Add(null, "hat_line");
            var dots = line.AddComponent<RemoveItemDotLineAttachement>();
            dots.boneName = "headend";
            dots.socketName = "hat";
            dots.lineObjects = new[] { Add(line, "dot0"), Add(line, "dot1") };
        });
        Func<bool[]> shown = () => line.transform.Cast<Transform>().Select(t => t.gameObject.activeSelf).ToArray();
        Host.Step(2);
        // With a hat worn, both dots of the hat line are shown.
        Assert.Equal(new[] { true, true }, shown());

        Host.Click(hat);
        Host.Click(gloves);
        Host.Step(2);
        // The gloves button clears both hands, and the hat button disables its own sprite once its
        // slot is back to default.
        Assert.Equal(new[] { "default", "default", "default" }, new[] { Slots["hat"], Slots["lhand"], Slots["rhand"] });
        Assert.Equal("rhand_socket_default", Kept("rhand"));
        Assert.Contains("hat_socket_default", Skin);
        Assert.False(hat.GetComponent<UI2DSprite>().enabled);
        // The dots hide along with the default hat and stay hidden on the next frame.
        Assert.Equal(new[] { false, false }, shown());
        Host.Step();
        Assert.Equal(new[] { false, false }, shown());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void StorePreviewPutsAnItemOnWithoutSavingItAndRestorePutsTheOldPartsBack()
    {
        Boot();
        Wear("lfoot", "default");
        Wear("rfoot", "default");
        Wear("hat", "default");
        // A second hat tried on before the preview closes takes the first one's place.
        foreach (string id in new[] { "clothing_sneakers", "hat_cap", "hat_fedora" })
            NUBroadcastMessenger<NUItem>.Broadcast("PreviewClothing", NUItemDatabase.Instance.GetItemById(id));
        Host.Step(2);
        // The sneakers appear on the pet and the fedora has replaced the cap, yet the saved file
        // still holds the defaults.
        Assert.Contains("rfoot_socket_shoe01", Skin);
        Assert.Contains("hat_socket_fedora01", Skin);
        Assert.Equal(("lfoot_socket_default", "hat_socket_default"), (Kept("lfoot"), Kept("hat")));
        // Restore brings back the parts worn before the preview, and a real change made afterwards
        // is saved again.
        NUBroadcastMessenger.Broadcast("RestoreClothing");
        Host.Step(2);
        Assert.Contains("rfoot_socket_default", Skin);
        Assert.Contains("hat_socket_default", Skin);
        Wear("lfoot", "shoe01");
        Assert.Equal("lfoot_socket_shoe01", Kept("lfoot"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ClothingMenuOpensClosesAndItsIconsWaitForAnOwnedItem()
    {
        GameObject menu = null, items = null, blocker = null, icon = null, category = null;
        Boot();
        Host.Place(() =>
        {
            menu = Add(null, "clothing_category_selector", typeof(BoxCollider));
            Add(menu, "active_sprite", typeof(UISprite));
            items = Add(menu, "selection_menu_items", typeof(UIWidget));
            icon = Add(items, "icon_hat", typeof(UI2DSprite), typeof(UIButton), typeof(BoxCollider));
            var sel = icon.AddComponent<MPBClothingSelectorIconScript>();
            sel.socketCategory = "headgear";
            sel.socketName = "hat";
            blocker = Add(null, "selection_blocker");
            category = Add(null, "category_icon", typeof(UISprite), typeof(MPBClothingSelectorCategoryIconHelper));
            var helper = menu.AddComponent<MPBClothingCategoryMenuHelper>();
            helper.selection_menu_items = items.GetComponent<UIWidget>();
            helper.selectionBlocker = blocker;
        });
        var sent = new List<string>();
        NUBroadcastMessenger<string, string>.AddListener("clothing_selector_item_clicked", (c, p) => sent.Add(c + "/" + p));
        NUBroadcastMessenger<string>.AddListener("TutorialEvent", e => sent.Add(e));
        Host.Step();
        // Opening the menu scales the item list to full height within half a second and switches
        // the blocker on.
        Host.Click(menu);
        Host.Run(0.5f);
        Assert.Equal(1f, items.transform.localScale.y);
        Assert.True(blocker.activeSelf && icon.GetComponent<BoxCollider>().enabled);
        // With no hat owned, the icon is dimmed to 0.3, and a click on it only sends the tutorial
        // event.
        Assert.Equal(0.3f, icon.GetComponent<UI2DSprite>().alpha);
        Host.Click(icon);
        Assert.Equal(new[] { "ClothingCategorySelectorTapped" }, sent);

        // Once a hat is owned, a click sends the category and socket, updates both category
        // sprites and closes the menu.
        NUItemInventory.Instance.AddItem(NUItemDatabase.Instance.GetItemById("hat_cap"));
        Host.Step();
        Host.Click(icon);
        Host.Run(0.5f);
        Assert.Equal("headgear/hat", sent.Last());
        Assert.Equal("categoryicon_hats", category.GetComponent<UISprite>().spriteName);
        Assert.Equal("categoryicon_hats_small", menu.transform.Find("active_sprite").GetComponent<UISprite>().spriteName);
        Assert.Equal(0f, items.transform.localScale.y);
        Assert.False(blocker.activeSelf || icon.GetComponent<BoxCollider>().enabled);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void PokingDirtiesAndCleaningCleansThePetWithinBoundsOnItsSkin()
    {
        Boot();
        Material[] skin = Pet.GetComponent<SkinnedMeshRenderer>().materials;
        Func<string, int, double> act = (a, n) =>
        {
            for (int i = 0; i < n; i++) NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", a);
            return MPBLifecycleManager.Instance.Dirtyness;
        };
        // One poke gives 0.1, but twenty more stop at 0.45 instead of climbing by 0.1 each; every
        // skin material's _Dirt follows that value.
        Assert.Equal(0.1, act("Poke", 1), 3);
        Assert.Equal(0.45, act("Poke", 20), 3);
        Assert.All(skin, m => Assert.Equal(0.45f, m.GetFloat("_Dirt"), 3));
        // Thickness on the first material is 0.15 minus health.
        Assert.Equal(0.15f - MPBLifecycleManager.Instance.GetMPBAvatarState().health, skin[0].GetFloat("_Thickness"), 3);
        // One left clean takes 0.05 off, and ten right cleans end at 0.1.
        Assert.Equal(0.40, act("CleanLeft", 1), 3);
        Assert.Equal(0.1, act("CleanRight", 10), 3);
        Assert.All(skin, m => Assert.Equal(0.1f, m.GetFloat("_Dirt"), 3));
        Assert.Empty(Host.exceptions);
    }
}
