/*
 * Starts the pet's lifecycle manager the way its page does, on a fresh data directory, with the
 * scene manager disabled so that no level loads. It then checks stats decay, emotion evaluation,
 * item use, and age and birthdays. PetTest.Boot records every state and emotion broadcast in the
 * props and moods lists. Relaunch wipes the host and the messenger table so that a second Boot
 * acts like a new process reading the saved JSON file. WritePet writes that file directly, which
 * lets tests choose the pet's age and birth time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

/// <summary>Starts the pet as its page does (BrainlingCharacterManager.Init); the boot scene manager is there, disabled.</summary>
public abstract class PetTest : GameTest
{
    /// <summary>
    /// Every AvatarPropertiesStateUpdate broadcast, in order. Tests clear this list before the step
    /// they want to count.
    /// </summary>
    internal readonly List<MPBAvatarState> props = new List<MPBAvatarState>();
    internal readonly List<MPBEmotionalResponceState> moods = new List<MPBEmotionalResponceState>();

    internal MPBLifecycleManager Boot()
    {
        // Disabled so the boot scene manager cannot load levels while the pet runs. CurScene is
        // set by hand to the pet's scene.
        var scenes = NUSingletonMonoBehaviour<NUSceneManager>.Instance;
        scenes.enabled = false;
        scenes.CurScene = "MainScene";
        // Listeners are added only when the table lacks the event. A second Boot in the same run
        // therefore does not add the lists twice. After Relaunch clears the table, the listeners
        // are added again, still pointing at the same lists.
        if (!MessengerInternal.eventTable.ContainsKey("AvatarPropertiesStateUpdate"))
        {
            NUBroadcastMessenger<MPBAvatarState>.AddListener("AvatarPropertiesStateUpdate", props.Add);
            NUBroadcastMessenger<MPBEmotionalResponceState>.AddListener("AvatarEmotionalStateUpdate", moods.Add);
        }
        var pet = NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance;
        pet.Initialize();
        pet.LoadLifecycleFromPersistanStore("MPBLifecycleData.json");
        // Age is restored, the pet is made active, and one state update is broadcast, so props and
        // moods hold the starting state before the test steps.
        pet.RestoreAge();
        pet.isActive = true;
        pet.BroadcastStateUpdate();
        return pet;
    }

    internal static void SetStats(MPBAvatarState s, float health, float hunger, float joy, float energy)
    {
        s.health = health; s.hunger = hunger; s.joy = joy; s.energy = energy;
    }

    /// <summary>
    /// Resets the host on the same data directory, so the saved file survives, and drops every
    /// messenger listener as a restarted process would.
    /// </summary>
    internal void Relaunch() { Host.Reset(dataDir); MessengerInternal.eventTable.Clear(); }
}

// Issue: the pet's life — stats, emotions, item use, age and birthdays.
public class LifeTests : PetTest
{
    Dictionary<string, object> SavedPet() { return (Dictionary<string, object>)Json.Deserialize(Saved(dataDir, "MPBLifecycleData.json")); }

    /// <summary>A pet saved when it was savedDays old, born nowDays ago (a "year" of age is a day).</summary>
    void WritePet(double savedDays, double nowDays)
    {
        // Seconds from a fixed epoch up to now. Subtracting nowDays × 86400 gives a birth time
        // nowDays ago. For example, WritePet(0.6, 1.2) saves a pet aged 0.6 days that was born 1.2
        // days ago.
        double now = (DateTime.Now - new DateTime(2010, 1, 1)).TotalSeconds;
        File.WriteAllText(Path.Combine(dataDir, "MPBLifecycleData.json"), Json.Serialize(new Dictionary<string, object> {
            { "LifecycleEmotions", new List<object>() }, { "LifecycleStatState", new MPBAvatarState { joy = 0.5f }.SerializeToJSON() },
            { "AgeInSeconds", savedDays * 86400 + 0.5 }, { "RelativeBirthSeconds", now - nowDays * 86400 + 0.5 } }));
    }

    [Fact]
    public void FirstLaunchCreatesAndSavesThePetAndARelaunchLoadsItBack()
    {
        var pet = Boot();
        Assert.True(pet.IsFirstLaunch);
        MPBAvatarState s = pet.GetMPBAvatarState();
        Assert.All(new[] { s.health, s.hunger, s.joy, s.energy }, v => Assert.InRange(v, 0.8f, 1f));
        // A first launch saves four emotion entries straight away.
        Assert.Equal(4, ((List<object>)SavedPet()["LifecycleEmotions"]).Count);
        s.joy = 0.33f;
        pet.SaveLifecycle();

        Relaunch();
        var again = Boot();
        Assert.False(again.IsFirstLaunch);
        Assert.Equal(new[] { s.health, 0.33f }, new[] { again.GetMPBAvatarState().health, again.GetMPBAvatarState().joy });
        Assert.Equal(4, again.EvaluateEmotionFromStats().PrioritizedEmotions.Count);
        // The relaunch happens at once, so the restored age is under a minute.
        Assert.InRange(again.GetAgeInSeconds(), 0, 60);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void StatsFallEveryTenActiveSecondsLessAsleepAreBroadcastAndSavedAndResumeRaisesLowOnes()
    {
        var pet = Boot();
        MPBAvatarState s = pet.GetMPBAvatarState();
        SetStats(s, 0.5f, 0.5f, 0.5f, 0.5f);
        props.Clear();
        Host.Step();
        // The first frame already applies one decay tick: health and joy fall by 1/164, hunger by
        // 1/152 and energy by 1/202.
        Assert.Equal(new[] { 0.5f - 1 / 164f, 0.5f - 1 / 152f, 0.5f - 1 / 164f, 0.5f - 1 / 202f }, new[] { s.health, s.hunger, s.joy, s.energy });
        Host.Run(9.5f);
        // About one broadcast per frame over 9.5 seconds.
        Assert.InRange(props.Count, 9, 11);
        Host.Run(0.6f);
        // The second tick arrives only once ten seconds have passed, so health has fallen by two
        // ticks in all.
        Assert.Equal(0.5f - 2 / 164f, s.health, 5);
        Assert.Equal(s.health, Convert.ToSingle(((Dictionary<string, object>)Json.Deserialize((string)SavedPet()["LifecycleStatState"]))["health"]));
        pet.isActive = false;
        // An inactive pet does not decay at all.
        Host.Run(10f);
        Assert.Equal(0.5f - 2 / 164f, s.health, 5);

        pet.isActive = true;
        pet.BrainlingState = "SLEEPING";
        Host.Run(10f);
        // While asleep, ten seconds cost health only 1/7200, and energy rises by 0.025.
        Assert.Equal(0.5f - 2 / 164f - 1 / 7200f, s.health, 5);
        Assert.Equal(0.5f - 2 / 202f + 0.025f, s.energy, 5);
        s.energy = 0.05f;
        Host.Run(10f);
        // From an energy of 0.05, ten seconds asleep brings it up to 0.1.
        Assert.Equal(0.1f, s.energy, 5);

        SetStats(s, 0.05f, 0.05f, 0f, 0.1f);
        Host.Pause(false);
        // Resuming from pause raises low stats. Health goes 0.05 → 0.2, hunger 0.05 → 0.15 and joy
        // 0 → 0.1, and energy ends between 0.25 and 0.35.
        Assert.Equal(new[] { 0.2f, 0.15f, 0.1f }, new[] { s.health, s.hunger, s.joy });
        Assert.InRange(s.energy, 0.25f, 0.35f);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void EmotionalStateIsEvaluatedFromTheStats()
    {
        var pet = Boot();
        SetStats(pet.GetMPBAvatarState(), 0.1f, 0.9f, 0.45f, 0.9f);
        moods.Clear();
        Host.Step();
        var e = moods.Single().PrioritizedEmotions;
        // The keys are compared in order, so the priority order of the emotions is checked along
        // with their names.
        Assert.Equal(new[] { "HungryStuffed.Positive", "SickHealth.Negative", "TiredRested.Positive", "SadHappy.Neutral" }, e.Keys);
        Assert.Equal((0.2f / 0.35f + 0.1f / 0.25f) / 2 * 0.6f, e["HungryStuffed.Positive"], 4);
        Assert.Equal(0.2f / 0.35f * 0.8f, e["SickHealth.Negative"], 4);
        Assert.Equal(0.15f / 0.3f * 0.7f, e["TiredRested.Positive"], 4);
        Assert.Equal(0.15f / 0.35f / 2 * 0.8f, e["SadHappy.Neutral"], 4);
    }

    [Fact]
    public void UsingAnItemAppliesItsStatsConsumesItLogsAchievementsAndTheFifthUseIsRefused()
    {
        var pet = Boot();
        var inv = NUItemInventory.Instance;
        var events = NUAchievementDatabase.Instance.achievementEventsList;
        NUItem apple = NUItemDatabase.Instance.GetItemById("m2ogZeP2SD"), nightLight = NUItemDatabase.Instance.GetItemById("stars_galaxy");
        for (int i = 0; i < 6; i++) inv.AddItem(apple);
        inv.AddItem(nightLight);
        var refused = new List<NUItem>();
        NUBroadcastMessenger<NUItem>.AddListener("ItemUseFailed", refused.Add);
        MPBAvatarState s = pet.GetMPBAvatarState();
        SetStats(s, 0.5f, 0.2f, 0.5f, 0.5f);

        NUBroadcastMessenger<NUItem>.Broadcast("UseItem", apple);
        // One apple adds 0.05 to health and 0.15 to hunger, and takes one of the six apples.
        Assert.Equal(new[] { 0.55f, 0.35f }, new[] { s.health, s.hunger });
        Assert.Equal(5, inv.GetItemAmount(apple));
        Assert.Equal(new[] { 1, 1 }, new[] { events["m2ogZeP2SD"], events["brainling_ate"] });
        for (int i = 0; i < 3; i++) NUBroadcastMessenger<NUItem>.Broadcast("UseItem", apple);
        Assert.Empty(refused);
        NUBroadcastMessenger<NUItem>.Broadcast("UseItem", apple);
        // The fifth use is refused while two apples are still in the inventory, so the refusal
        // does not come from running out. The apple's achievement count stays at 4.
        Assert.Same(apple, refused.Single());
        Assert.Equal(2, inv.GetItemAmount(apple));
        Assert.Equal(4, events["m2ogZeP2SD"]);

        NUBroadcastMessenger<NUItem>.Broadcast("UseItem", nightLight);
        Assert.Equal(1, inv.GetItemAmount(nightLight));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void AgeComesFromTheClockAndBonusYearsAndEachNewYearShowsTheBirthdayPanel()
    {
        // Saved at 1.1 days old and now 1.2: both fall in the same year of age, so no birthday is
        // due.
        WritePet(1.1, 1.2);
        Assert.False(Boot().ShouldCelebrateBirthday);
        Relaunch();
        WritePet(0.6, 1.2); // turned 1 while away
        GameObject info = null, gift = null;
        Host.Place(() =>
        {
            info = new GameObject("BirthdayInfoPanel"); info.SetActive(false);
            gift = new GameObject("BirthdayGiftPanel"); gift.SetActive(false);
            var c = new GameObject("SceneEventCoordinator").AddComponent<SceneEventCoordinator>();
            c.BirthdayInfoPanel = info; c.BirthdayGiftPanel = gift;
        });
        var pet = Boot();
        // The age comes from the birth time, not from the saved age: about 1.2 years.
        Assert.InRange(pet.GetAgeInYears(), 1.199, 1.201);
        Host.Step();
        Assert.True(info.activeSelf);
        // The birthday panel opens on the first frame and deactivates the pet until the gift
        // dialog is closed.
        Assert.False(pet.isActive);
        Assert.Equal(new[] { "11" }, NUAchievementDatabase.Instance.awardedAchievements); // brainling_age_1

        // The show-gift button clears the pending birthday and swaps the info panel for the gift
        // panel. Closing the gift reactivates the pet.
        NUBroadcastMessenger<string, string>.Broadcast("button_clicked", "show_gift_dialog", "");
        Assert.False(pet.ShouldCelebrateBirthday);
        Assert.True(gift.activeSelf && !info.activeSelf);
        NUBroadcastMessenger<string, string>.Broadcast("button_clicked", "close_gift_dialog", "");
        Assert.True(pet.isActive && !gift.activeSelf);
        Host.Run(3);
        Assert.False(info.activeSelf);

        // Six bonus years on top of an age of 1.2 make 7 whole years. That is a new year, so the
        // info panel opens again within two frames.
        pet.BonusAgeYears = 6;
        Assert.Equal(7, pet.GetIntAgeInYears());
        Host.Step(2);
        Assert.True(info.activeSelf);
        Assert.Contains("12", NUAchievementDatabase.Instance.awardedAchievements); // brainling_age_7
        Assert.Empty(Host.exceptions);
    }
}
