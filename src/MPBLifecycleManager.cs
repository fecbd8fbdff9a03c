/*
 * Runs a character's simulated life: four stats (health, hunger, joy, energy) held in one avatar
 * state object, an age measured from the wall clock, and a set of emotions scored from those
 * stats. Initialize must run first, because it creates the lists and hooks Consume to the
 * "UseItem" message. LoadLifecycleFromPersistanStore then either restores the saved JSON or, when
 * no file exists, calls Populate to roll fresh stats and default emotions. Each frame, Update
 * decays or restores stats, fires quest and emotion broadcasts on timers and flags birthdays,
 * while item use flows through Consume into ApplyItemStatsToCharacter. Consume, Populate,
 * CelebrateBirthday and the timed stat tick each end in SaveLifecycle, which rewrites the whole
 * file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System.IO;
using Parse;

/// Here for global style access.
public class MPBLifecycleManager : NUSingletonMonoBehaviour<MPBLifecycleManager>
{
    private Dictionary<string, float> m_lProperties;
    private List<MPBConsumptionQueueItem> m_lConsumptionQueue;
    private List<MPBEmotionQueueItem> m_lEmotionQueue;
    private List<MPBEmotion> m_lEmotions;
    /// <summary>
    /// Starting these countdowns near zero makes the first emotion and stat updates fire on the
    /// first active frame once isActive is true and the current scene is not the runner minigame.
    /// </summary>
    private float TimeTillNextEmotionUpdate = 0.01f;
    private float TimeTillNextAvatarStateUpdate = 0.01f;
    /// <summary>
    /// Counts down in Update whatever MLMstate is; when it expires the meters are rebroadcast and
    /// it resets to one second.
    /// </summary>
    private float TimeTillMeterUpdate = 1.0f;
    private float TimeTillNextQuest = 60.0f; // dont start generating quests for first minute
    private MPBEmotionalResponceState CurrentEmotionalResponceState;
    private MPBAvatarState CurrentAvatarState;
    public bool isActive { get; set; }
    public bool IsFirstLaunch = false;

    // in years
    public double BonusAgeYears = 0.0;
    /// <summary>
    /// Holds the result of the last GetAgeInSeconds call, or the value read from the save file;
    /// RestoreAge reads it.
    /// </summary>
    private double AgeInSeconds = 0.01;
    /// <summary>
    /// Seconds from the fixed reference date to birth. The 0.01 placeholder stays until a load or
    /// the first save replaces it; the save only replaces values below 1.
    /// </summary>
    private double RelativeBirthSeconds = 0.01;
    /// <summary>
    /// Seconds per age "year": GetAgeInYears divides by it and BonusAgeYears is multiplied by it,
    /// so 172800 seconds of age reads as 2.0 years.
    /// </summary>
    private double AgeScalar = 86400;
    private double ActiveAgeScaler = 0.5;
    /// <summary>
    /// Added to every age calculation; RestoreAge sets it to between 0 and ActiveAgeScaler (0.5).
    /// </summary>
    private double LastInactiveTime = 0.01;
    public double Dirtyness = 0.0;
    /// <summary>
    /// Last whole-year age already seen; Update and the loader compare the floored current age
    /// against it to raise ShouldCelebrateBirthday.
    /// </summary>
    private int OldAge = 0;
    public bool ShouldCelebrateBirthday = false;
    public String BrainlingState = "IDLE";
    /// <summary>
    /// Update only runs timers, decay and birthday checks while this is exactly "active".
    /// </summary>
    public String MLMstate = "active";
    public bool canInteract = true;
    public int CurrentAnimationState = 0;

    /// <summary>
    /// Must run before Populate or LoadLifecycleFromPersistanStore, since both add to m_lEmotions
    /// and Consume reads m_lConsumptionQueue.
    /// </summary>
    public void Initialize()
    {
        ShouldCelebrateBirthday = false;

        NUBroadcastMessenger<NUItem>.AddListener("UseItem", Consume);
        m_lConsumptionQueue = new List<MPBConsumptionQueueItem>();
        m_lEmotionQueue = new List<MPBEmotionQueueItem>();
        m_lEmotions = new List<MPBEmotion>();
    }

    public void RestoreAge()
    {
        TimeSpan diff = System.DateTime.Now - new System.DateTime(2010, 1, 1);
        // get today's date, subtract age to get the epoch seconds - which is when the brainling was born
        double EpochSeconds = diff.TotalSeconds - RelativeBirthSeconds;
        // The gap between the stored age and the elapsed time since birth is clamped to 0..1 and
        // then halved. For example, a stored age of 1000.3 s against 1000 s elapsed gives 0.3 ×
        // 0.5 = 0.15. A stored age that lags behind elapsed time clamps to 0.
        LastInactiveTime = System.Convert.ToDouble(Mathf.Clamp(System.Convert.ToSingle(AgeInSeconds - (EpochSeconds)), 0.0f, 1.0f)) * ActiveAgeScaler;
    }

    public void CelebrateBirthday() { 
        // The age is sent as a fractional year string (for example 3.25), not the floored integer;
        // the flag is cleared and saved so the celebration is not repeated after a restart.
        NUBroadcastMessenger <string, string>.Broadcast("AnalyticsEvent", "Player Level Up", System.Convert.ToString(GetAgeInYears()), MessengerMode.DONT_REQUIRE_LISTENER);
        ShouldCelebrateBirthday = false;
        SaveLifecycle();
    }
    //Returns age in seconds
    public double GetAgeInSeconds()
    {
        //Want to get current timet hen subtract host timestamp then subtrat the relativebirthdate
        TimeSpan diff = System.DateTime.Now - new System.DateTime(2010, 1, 1);
        // Also caches the result in AgeInSeconds, which the save and RestoreAge read. Born two
        // reference-days ago with no bonus: 172800 + LastInactiveTime seconds.
        AgeInSeconds = diff.TotalSeconds - RelativeBirthSeconds + LastInactiveTime;
        AgeInSeconds += BonusAgeYears * AgeScalar;
        return AgeInSeconds;
    }

    //Returns age in years
    public double GetAgeInYears() {
        return GetAgeInSeconds() / AgeScalar;
    }

    public int GetIntAgeInYears() {
        // Floors after converting to float, so 2.99 years gives 2.
        return Mathf.FloorToInt(System.Convert.ToSingle(GetAgeInYears()));
    }

    public void Populate() // Fill up the Emotions list
    {
        // Runs before the emotions are built so that CurrentAvatarState exists when SaveLifecycle
        // serializes it at the end.
        GenerateAvatarState(); // first pass of state

        // Each emotion is scored from one or more stat dimensions: a stat at or below maxNegative
        // counts as negative, one at or above minPositive counts as positive, and anything between
        // is neutral. HungryStuffed reads both Food and Energy.
        MPBEmotion HungerFullnessEmotion = new MPBEmotion();
        HungerFullnessEmotion.name = "HungryStuffed";
        HungerFullnessEmotion.priority = 0.6f;
        HungerFullnessEmotion.priorityBiasEvolutionRate = 0.02f;
        MPBEmotionRanger HungerFullnessDim = new MPBEmotionRanger();
        HungerFullnessDim.maxNegative = 0.4f;
        HungerFullnessDim.minPositive = 0.7f; 
        HungerFullnessDim.name = "Food";
        HungerFullnessEmotion.emotionalDims.Add(HungerFullnessDim);
        MPBEmotionRanger HungerEnergyRangeDim = new MPBEmotionRanger();
        HungerEnergyRangeDim.maxNegative = 0.2f;
        HungerEnergyRangeDim.minPositive = 0.8f;
        HungerEnergyRangeDim.name = "Energy";
        HungerFullnessEmotion.emotionalDims.Add(HungerEnergyRangeDim);
        m_lEmotions.Add(HungerFullnessEmotion);

        /////
        MPBEmotion HealthSickEmotion = new MPBEmotion();
        HealthSickEmotion.name = "SickHealth";
        HealthSickEmotion.priority = 0.8f;
        HealthSickEmotion.priorityBiasEvolutionRate = 0.03f;
        MPBEmotionRanger HealthDim = new MPBEmotionRanger();
        HealthDim.maxNegative = 0.3f;
        HealthDim.minPositive = 0.6f;
        HealthDim.name = "Health";
        HealthSickEmotion.emotionalDims.Add(HealthDim);
        m_lEmotions.Add(HealthSickEmotion);

        //////
        MPBEmotion EnergyTiredEmotion = new MPBEmotion();
        EnergyTiredEmotion.name = "TiredRested";
        EnergyTiredEmotion.priority = 0.7f;
        EnergyTiredEmotion.priorityBiasEvolutionRate = 0.03f;
        MPBEmotionRanger EnergyDim = new MPBEmotionRanger();
        EnergyDim.maxNegative = 0.4f;
        EnergyDim.minPositive = 0.75f;
        EnergyDim.name = "Energy";
        EnergyTiredEmotion.emotionalDims.Add(EnergyDim);
        m_lEmotions.Add(EnergyTiredEmotion);

        ////
        MPBEmotion JoyHappyEmotion = new MPBEmotion();
        JoyHappyEmotion.name = "SadHappy";
        JoyHappyEmotion.priority = 0.8f;
        JoyHappyEmotion.priorityBiasEvolutionRate = 0.03f;
        MPBEmotionRanger JoyDim = new MPBEmotionRanger();
        JoyDim.maxNegative = 0.3f;
        JoyDim.minPositive = 0.6f;
        JoyDim.name = "Joy";
        JoyHappyEmotion.emotionalDims.Add(JoyDim);
        // SadHappy also reads Health, so a single health change moves both SickHealth and
        // SadHappy.
        MPBEmotionRanger HealthDimJoy = new MPBEmotionRanger();
        HealthDimJoy.maxNegative = 0.2f;
        HealthDimJoy.minPositive = 0.5f;
        HealthDimJoy.name = "Health";
        JoyHappyEmotion.emotionalDims.Add(HealthDimJoy);
        m_lEmotions.Add(JoyHappyEmotion);

        //Save MLM State
        SaveLifecycle();
    }

    /// <summary>
    /// Adds the amount to the named stat with no clamping; names are case-sensitive lowercase, and
    /// an unknown name changes nothing. Throws if no avatar state has been created or loaded yet.
    /// </summary>
    public void UpdateGetMPBAvatarState(string stat, float amount) {
        if (stat == "health") {
            CurrentAvatarState.health += amount;
        } else if (stat == "energy") {
            CurrentAvatarState.energy += amount;
        } else if (stat == "joy") {
            CurrentAvatarState.joy += amount;
        } else if (stat == "hunger") {
            CurrentAvatarState.hunger += amount;
        }
    }

    public MPBAvatarState GetMPBAvatarState() {
        return CurrentAvatarState;
    }

    /// <summary>
    /// evaluateItem itself broadcasts when the item has been used five or more times, so in that
    /// case listeners receive the state twice.
    /// </summary>
    public void HowDoYouFeelAboutThis(NUItem item)
    {
        NUBroadcastMessenger<MPBEmotionalResponceState>.Broadcast("AvatarEmotionalStateUpdate", evaluateItem(item));
    }

	public void UseItem(NUItem item, int amount){
	}

	/// <summary>
	/// Returns the last cached state, set by EvaluateEmotionFromStats, Consume or
	/// GenerateEmotionResponceState; it is null before any of those run.
	/// </summary>
	public MPBEmotionalResponceState HowDoYouFeel() {
        //Eval based on current Emotional States... this should have been updated when they were evalutated last.
        return CurrentEmotionalResponceState;
    }

    /// <summary>
    /// For each emotion, sums a score per band (Positive, Neutral, Negative) over its dimensions,
    /// picks the largest band, averages it over the dimension count and scales it by the emotion's
    /// priority.
    /// </summary>
    public MPBEmotionalResponceState EvaluateEmotionFromStats() {
        MPBEmotionalResponceState ret = new MPBEmotionalResponceState();
        // loop through the full list of emotions that the character can display
        foreach (MPBEmotion emotion in m_lEmotions)
        {
            // the sum of all the feelings engulfed by this emotion
            Dictionary<string, float> emotionWeights = new Dictionary<string, float>();
            emotionWeights.Add("Positive", 0.0f);
            emotionWeights.Add("Neutral", 0.0f);
            emotionWeights.Add("Negative", 0.0f);
            // Used as the divisor so that emotions with two dimensions are averaged rather than
            // summed.
            int numberDims = emotion.emotionalDims.Count;
            foreach (MPBEmotionRanger dim in emotion.emotionalDims)
            {
                // get the state for the range of Health 
                if (dim.name == "Health")
                {
                    if (CurrentAvatarState.health >= dim.minPositive)
                    {
                        // Distance above minPositive relative to the remaining range. For health
                        // 0.9 with minPositive 0.6: 0.3 / 0.45 ≈ 0.667.
                        float value = (CurrentAvatarState.health - dim.minPositive) / (1.0f- (dim.minPositive)+0.05f);
                        emotionWeights["Positive"] += value;

                    }
                    // negative
                    else if (CurrentAvatarState.health <= dim.maxNegative)
                    {
                        // For health 0.1 with maxNegative 0.3: 0.2 / 0.35 ≈ 0.571.
                        float value = (dim.maxNegative - CurrentAvatarState.health) / (dim.maxNegative + 0.05f);
                        emotionWeights["Negative"] += value;
                    }
                    else
                    {
                        // This neutral score can go below zero. For Energy bounds 0.2/0.8 at
                        // energy 0.5: (0.5 + 0.2 − 0.8) / 0.65 ≈ −0.154. For Food bounds 0.4/0.7
                        // at hunger 0.5 it is 0.2 / 0.35 ≈ 0.571.
                        float value = (CurrentAvatarState.health + dim.maxNegative - dim.minPositive) / (dim.minPositive - dim.maxNegative + 0.05f);
                        emotionWeights["Neutral"] += value;
                    }
                }
                else if (dim.name == "Food")
                {
                    if (CurrentAvatarState.hunger >= dim.minPositive)
                    {
                        float value = (CurrentAvatarState.hunger - dim.minPositive) / (1.0f - (dim.minPositive) + 0.05f);
                        emotionWeights["Positive"] += value;
                    }
                    // negative
                    else if (CurrentAvatarState.hunger <= dim.maxNegative)
                    {
                        float value = (dim.maxNegative - CurrentAvatarState.hunger) / (dim.maxNegative + 0.05f);
                        emotionWeights["Negative"] += value;
                    }
                    else
                    {
                        float value = (CurrentAvatarState.hunger + dim.maxNegative - dim.minPositive) / (dim.minPositive - dim.maxNegative + 0.05f);
                        emotionWeights["Neutral"] += value;
                    }
                }
                else if (dim.name == "Joy")
                {
                    if (CurrentAvatarState.joy >= dim.minPositive)
                    {
                        float value = (CurrentAvatarState.joy - dim.minPositive) / (1.0f - (dim.minPositive) + 0.05f);
                        emotionWeights["Positive"] += value;
                    }
                    // negative
                    else if (CurrentAvatarState.joy <= dim.maxNegative)
                    {
                        float value = (dim.maxNegative - CurrentAvatarState.joy) / (dim.maxNegative + 0.05f);
                        emotionWeights["Negative"] += value;
                    }
                    else
                    {
                        float value = (CurrentAvatarState.joy + dim.maxNegative - dim.minPositive) / (dim.minPositive - dim.maxNegative + 0.05f);
                        emotionWeights["Neutral"] += value;
                    }
                }
                else if (dim.name == "Energy")
                {
                    if (CurrentAvatarState.energy >= dim.minPositive)
                    {
                        float value = (CurrentAvatarState.energy - dim.minPositive) / (1.0f - (dim.minPositive) + 0.05f);
                        emotionWeights["Positive"] += value;
                    }
                    // negative
                    else if (CurrentAvatarState.energy <= dim.maxNegative)
                    {
                        float value = (dim.maxNegative - CurrentAvatarState.energy) / (dim.maxNegative + 0.05f);
                        emotionWeights["Negative"] += value;
                    }
                    else
                    {
                        float value = (CurrentAvatarState.energy + dim.maxNegative - dim.minPositive) / (dim.minPositive - dim.maxNegative + 0.05f);
                        emotionWeights["Neutral"] += value;
                    }
                }
            }
            string emotionType = null;
            // so based on the sum of all the factions collected, lets evaluate an emotional dimension
            // 'clamp' this value with the relative weight of the overall emotion e.g. 'Food' may lighten the reading by 'weight'%
            float resultEmotionFactor = 0.0f;

            // On ties, Positive wins over Negative, which wins over Neutral; one of the three
            // branches is always taken, because whichever band is largest satisfies its own test.
            if (emotionWeights["Positive"] >= emotionWeights["Negative"] && emotionWeights["Positive"] >= emotionWeights["Neutral"])
            {
                emotionType = emotion.name + ".Positive";
                // Worked case for HungryStuffed at hunger 0.85 and energy 0.5: Positive 0.429
                // beats Neutral −0.154, giving 0.429 / 2 = 0.214.
                resultEmotionFactor = emotionWeights["Positive"] / numberDims;
            }
            else if (emotionWeights["Positive"] <= emotionWeights["Negative"] && emotionWeights["Negative"] >= emotionWeights["Neutral"])
            {
                emotionType = emotion.name + ".Negative";
                resultEmotionFactor = emotionWeights["Negative"] / numberDims;
            }
            else if (emotionWeights["Positive"] <= emotionWeights["Neutral"] && emotionWeights["Neutral"] >= emotionWeights["Negative"])
            {
                emotionType = emotion.name + ".Neutral";
                resultEmotionFactor = emotionWeights["Neutral"] / numberDims;
            }
            // Continuing the example: 0.214 × priority 0.6 ≈ 0.129. The result never falls below
            // 0.01, so every emotion appears with some weight.
            resultEmotionFactor = Mathf.Clamp(resultEmotionFactor * emotion.priority,0.01f,1.0f);
            // Keys take the form "EmotionName.Band", for example "HungryStuffed.Positive".
            ret.PrioritizedEmotions.Add(emotionType, resultEmotionFactor);
        }
        // Cached so that HowDoYouFeel can return it without recomputing.
        CurrentEmotionalResponceState = ret;
        return ret;
    }

	/// <summary>
	/// Records repeated use of each item by name in a short queue, refuses an item once it has been
	/// used five times while still queued, and otherwise applies its stats, rescores the emotions
	/// and removes one unit from the inventory.
	/// </summary>
	public void Consume (NUItem item) {
		// Items tagged "permanent" are skipped entirely: they are not queued, their stats are not
		// applied and nothing is saved.
		if (item.ItemHasTag("permanent"))
				return;
		int amount = 1;
		MPBConsumptionQueueItem result = null;
		// Matches on item.name, not id, so items that share a name share one count.
		foreach (MPBConsumptionQueueItem cq in m_lConsumptionQueue) {
			if (cq.itemId == item.name) {
				result = cq;
				break;
			}           
		}
		if (result == null) {
			result = new MPBConsumptionQueueItem ();
			result.itemId = item.name;
			result.amount = amount;
			result.itemAffinity = 1.0f;
			m_lConsumptionQueue.Add (result);

		} else {
			result.amount += amount;
			// Each repeat lowers the entry's affinity by 0.1; ApplyItemStatsToCharacter below is
			// called with full affinity either way.
			result.itemAffinity -= 0.1f;
		}
		// current emotional state is reset
		CurrentEmotionalResponceState = new MPBEmotionalResponceState();

		// apply negative emotional feeeling on person sick of the item
		if (result.amount >= 5) {
			
			CurrentEmotionalResponceState.PrioritizedEmotions.Add("SickHealthNegative", 0.5f);
            NUBroadcastMessenger<NUItem>.Broadcast("ItemUseFailed", item);

            // play a sound for not being able to use it anymore
            NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxBuzzer");


        }
		else {
			ApplyItemStatsToCharacter(item.stats, false);
			// set emotion state for current response
			NUBroadcastMessenger<MPBEmotionalResponceState>.Broadcast("AvatarEmotionalStateUpdate", EvaluateEmotionFromStats());

            NUBroadcastMessenger<NUItem>.Broadcast("UseItemComplete", item, MessengerMode.DONT_REQUIRE_LISTENER);
            NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent(item.id);
            // Inventory is only reduced on a successful use; a refused item is not consumed.
            NUSingleton<NUItemInventory>.Instance.ConsumeItem(item, 1);
        }
		

		// cap the queue at 5 items
		if (m_lConsumptionQueue.Count > 5) {
			m_lConsumptionQueue.RemoveAt(0);
		}

        // Logged once for every "food" category on the item, on both the refused and the
        // successful path.
        foreach(NUInventoryCategory n in item.categories) { 
            if(n.id == "food") { 
                NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("brainling_ate");
            }
        }

        SaveLifecycle();


    }

    /// This function applies a list of item affects to the avatar state
    public void ApplyItemStatsToCharacter(List<NUItemStat> stats, bool AffinityLow)
    {
        float affinity = 1.0f;
        if (AffinityLow)
            affinity = 0.1f;
        
        foreach (NUItemStat stat in stats)
        {
            if (stat.id == NUItemStat.Identifier.Health)
            {
                CurrentAvatarState.health = CurrentAvatarState.health + (stat.amount * 0.01f * affinity);
                CurrentAvatarState.health = Mathf.Clamp(CurrentAvatarState.health, 0.0f, 1.0f);
            }
            else if (stat.id == NUItemStat.Identifier.Food)
            {
                CurrentAvatarState.hunger = CurrentAvatarState.hunger + (stat.amount * 0.01f * affinity);
                CurrentAvatarState.hunger = Mathf.Clamp(CurrentAvatarState.hunger, 0.0f, 1.0f);
            }
            else if (stat.id == NUItemStat.Identifier.Energy)
            {
                CurrentAvatarState.energy = CurrentAvatarState.energy + (stat.amount * 0.01f * affinity);
                CurrentAvatarState.energy = Mathf.Clamp(CurrentAvatarState.energy, 0.0f, 1.0f);
            }
            else if (stat.id == NUItemStat.Identifier.Joy)
            {
                CurrentAvatarState.joy = CurrentAvatarState.joy + (stat.amount * 0.01f * affinity);
                CurrentAvatarState.joy = Mathf.Clamp(CurrentAvatarState.joy, 0.0f, 1.0f);
            }
            else if (stat.id == NUItemStat.Identifier.Age)
            {
                // Age is not clamped. An amount of 50 adds 0.5 year, which GetAgeInSeconds turns
                // into 43200 extra seconds.
                BonusAgeYears += stat.amount * 0.01f * affinity;
            }
        }
        MPBAvatarState state = GetMPBAvatarState();
        // GetMPBAvatarState returns the same object that was just modified, so listeners see the
        // updated values.
        NUBroadcastMessenger<MPBAvatarState>.Broadcast("AvatarPropertiesStateUpdate", state);
    }


    /// <summary>
    /// Only reads the consumption queue; it changes neither the queue nor the cached emotional
    /// state.
    /// </summary>
    public MPBEmotionalResponceState evaluateItem(NUItem item)
    {
        MPBConsumptionQueueItem result = null;
        foreach (MPBConsumptionQueueItem cq in m_lConsumptionQueue)
        {
            if (cq.itemId == item.name)
            {
                result = cq;
                break;
            }
        }

        // apply negative emotional feeeling on person sick of the item
        MPBEmotionalResponceState ret = new MPBEmotionalResponceState();
        if (result != null &&
            result.amount >= 5)
        {
            ret.PrioritizedEmotions.Add("SadHappy.Negative", 1.0f);

            NUBroadcastMessenger<MPBEmotionalResponceState>.Broadcast("AvatarEmotionalStateUpdate", ret);

        }
        else
        {
            ret.PrioritizedEmotions.Add("BoredExcitedPositive", 1.0f);
        }
        return ret;
        
    }

    /// <summary>
    /// Replaces the cached emotional state with one to three distinct, randomly chosen emotions,
    /// each given a random band and a random weight.
    /// </summary>
    public void GenerateEmotionResponceState()
    {
        List<int> emotionList = new List<int>();
        CurrentEmotionalResponceState = new MPBEmotionalResponceState();
        // The integer overload of Random.Range excludes its upper bound, so this yields 1, 2 or 3.
        int randNum = UnityEngine.Random.Range(1, 4);
        // The picks are also limited to 1 to 3 and repeats are skipped, so the loop ends once
        // enough distinct values have been drawn.
        while (emotionList.Count < randNum)
        {
            int randEmotion = UnityEngine.Random.Range(1, 4);
            bool repeat;
            repeat = false;
            string rString = "error";
            foreach (int i in emotionList)
            {
                if (i == randEmotion)
                {
                    repeat = true;
                }
            }
            if (!repeat)
            {
                switch (randEmotion)
                {
                    case 1:
                        rString = "TiredRested";
                        break;
                    case 2:
                        rString = "SadHappy";
                        break;
                    case 3:
                        rString = "HungryStuffed";
                        break;
                    case 4:
                        rString = "SickHealth";
                        break;
                    case 5:
                        rString = "BoredExcited";
                        break;
                    case 6:
                        rString = "ImpatientPatient";
                        break;
                    case 7:
                        rString = "AggressivePassive";
                        break;
                    case 8:
                        rString = "LonelyLoved";
                        break;
                }
                // Again gives 1 to 3: 1 is Neutral, 2 is Negative, 3 is Positive.
                int randpospole = UnityEngine.Random.Range(1, 4);
                switch (randpospole)
                {
                    case 3:
                        rString += ".Positive";
                        break;
                    case 1:
                        rString += ".Neutral";
                        break;
                    case 2:
                        rString += ".Negative";
                        break;
                }
                // The float overload includes both ends, so weights fall between 0.1 and 1.0.
                float randFloat = UnityEngine.Random.Range(0.1f, 1.0f);
                CurrentEmotionalResponceState.PrioritizedEmotions.Add(rString, randFloat);
                emotionList.Add(randEmotion);
            }
        }
    }
    
    /// <summary>
    /// Rolls every stat between 0.8 and 1.0 and replaces the current state object outright.
    /// </summary>
    public void GenerateAvatarState()
    {   
        MPBAvatarState state = new MPBAvatarState();
        state.health = UnityEngine.Random.Range(0.8f, 1.0f);
        state.hunger = UnityEngine.Random.Range(0.8f, 1.0f);
        state.joy = UnityEngine.Random.Range(0.8f, 1.0f);
        state.energy = UnityEngine.Random.Range(0.8f, 1.0f);
        state.age = 1;
        CurrentAvatarState = state;
    }

    public float GetAverageEmotionalState()
    {
        // A plain mean of the four stats; with all four at 0.8 it returns 0.8.
        return (CurrentAvatarState.health + CurrentAvatarState.hunger + CurrentAvatarState.joy + CurrentAvatarState.energy) / 4.0f;
    }

    // Use this for initialization
    void Start()
    {

    }    


    /// <summary>
    /// Runs only when the app resumes, not when it pauses.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (!paused) {
            GoStatLimiter();
        }
    }

    /// <summary>
    /// Raises stats to minimum floors after a resume or a load. Energy is not clamped; instead it
    /// gets a random boost with no upper cap, so 0.2 can become as much as 0.45.
    /// </summary>
    private void GoStatLimiter() {
        if (CurrentAvatarState != null) {
            //Lower bounce of stats
            //Health - 20%
            CurrentAvatarState.health = Mathf.Clamp(CurrentAvatarState.health, 0.20f, 1.0f);
            //Hunger 15%
            CurrentAvatarState.hunger = Mathf.Clamp(CurrentAvatarState.hunger, 0.15f, 1.0f);
            //Joy - 10%
            CurrentAvatarState.joy = Mathf.Clamp(CurrentAvatarState.joy, 0.10f, 1.0f);
            //Energy - 25% - Thats all you'd need... plus a random value
            if (CurrentAvatarState.energy < 0.25f) {
                CurrentAvatarState.energy += UnityEngine.Random.Range(0.15f, 0.25f);
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        TimeTillMeterUpdate -= Time.deltaTime;
        if (TimeTillMeterUpdate < 0)
        {
            // The meters are rebroadcast every second, even while MLMstate is not "active".
            BroadcastStateUpdate();
            TimeTillMeterUpdate = 1.0f;
        }

        if (MLMstate == "active")
        {
            TimeTillNextEmotionUpdate -= Time.deltaTime;
            TimeTillNextAvatarStateUpdate -= Time.deltaTime;
            // The timers and age are advanced before the minigame check, so during the minigame
            // the emotion and stat timers keep running down and fire on the first frame after it.
            int lastAgeInt = Mathf.FloorToInt(System.Convert.ToSingle(GetAgeInYears()));

            if (NUSingletonMonoBehaviour<NUSceneManager>.Instance.CurScene == "RunnerMiniGame") {
                // dont do any of this logic when playing the brainling game so update is a watered down function.
                return;
            }                

            // Only moves upward; a rise of one or more whole years sets the flag once, until
            // CelebrateBirthday clears it.
            if (OldAge < lastAgeInt) {
                OldAge = lastAgeInt;
                ShouldCelebrateBirthday = true;
            }
                

            // quest updater
            TimeTillNextQuest -= Time.deltaTime;
            // This timer only runs outside the minigame; when it expires while isActive is false,
            // it stays at or below zero and fires on the first active frame.
            if (TimeTillNextQuest <= 0 && isActive)
            {
                // regenerate a quest
                TimeTillNextQuest = UnityEngine.Random.Range(60.0f, 90.0f); // as such 1-1.5 mins until next quest
				NUBroadcastMessenger.Broadcast("GenerateQuest", MessengerMode.DONT_REQUIRE_LISTENER);
            }

            // update responces based on randomish schedule
            if (TimeTillNextEmotionUpdate <= 0 && isActive)
            {
                // Values can be as small as 0, so emotion broadcasts come on a random schedule of
                // up to 12 seconds.
                TimeTillNextEmotionUpdate = UnityEngine.Random.Range(0f, 12.0f);
                NUBroadcastMessenger<MPBEmotionalResponceState>.Broadcast("AvatarEmotionalStateUpdate", EvaluateEmotionFromStats());
            }

            // update state over time
            if (TimeTillNextAvatarStateUpdate <= 0 && isActive)
            {
                // The stat tick runs every 10 seconds of active, non-minigame time.
                TimeTillNextAvatarStateUpdate = 10.0f;// x seconds

                //	-----------------PLAYTEST ITEM CODE---------------

                float healthMultiplier = 1.0f, hungerMultiplier = 1.0f, happieMultiplier = 1.0f, energyMultiplier = 1.0f;
                // Each multiplier defaults to 1.0 unless the tester returns a string; a string
                // that is not a number makes Convert.ToSingle throw, which stops this tick before
                // anything is saved.
                string a_healthString = NUSingleton<MPBABTester>.Instance.GetValueForKey("HEALTH_MULTIPLIER");
                string a_hungerString = NUSingleton<MPBABTester>.Instance.GetValueForKey("HUNGER_MULTIPLIER");
                string a_joyString = NUSingleton<MPBABTester>.Instance.GetValueForKey("HAPPIENESS_MULTIPLIER");
                string a_energyString = NUSingleton<MPBABTester>.Instance.GetValueForKey("ENERGY_MULTIPLIER");
                if (a_healthString != null) {
                    healthMultiplier = Convert.ToSingle(a_healthString);
                }

                if (a_hungerString != null) {
                    hungerMultiplier = Convert.ToSingle(a_hungerString);
                }

                if (a_joyString != null) {
                    happieMultiplier = Convert.ToSingle(a_joyString);
                }

                if (a_energyString != null) {
                    energyMultiplier = Convert.ToSingle(a_energyString);
                }
                // normal behaviors
                MPBAvatarState state = GetMPBAvatarState();
                if (BrainlingState != "SLEEPING")
                {
                    // While awake, with multipliers of 1, health drops by about 0.0061 per tick,
                    // so a full bar empties in roughly 164 ticks, or about 27 minutes of active
                    // time.
                    state.health -= 0.00609756097f * healthMultiplier;
                    state.hunger -= 0.006578947f * hungerMultiplier;
                    state.joy -= 0.00609756097f * happieMultiplier;
                    state.energy -= 0.00495049505f * energyMultiplier;
                    
                }
                else 
                {               

                    // While sleeping, health, hunger and joy fall far more slowly and energy
                    // refills instead.
                    state.health -= 0.00013888889f * healthMultiplier;
                    state.hunger -= 0.00006944444f * hungerMultiplier;
                    state.joy -= 0.00013888889f * happieMultiplier;
                    // Reads the same state through the singleton: energy below 0.1 refills at
                    // twice the normal rate, 0.05 per tick.
                    if (NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().energy < 0.1f) {
                        state.energy += 0.05f * energyMultiplier;
                    } else {
                        state.energy += 0.025f * energyMultiplier;
                    }
                }               

                // Clamped after the changes so that decay and refill both stay within 0..1.
                state.health = Mathf.Clamp(state.health, 0.0f, 1.0f);
                state.hunger = Mathf.Clamp(state.hunger, 0.0f, 1.0f);
                state.joy = Mathf.Clamp(state.joy, 0.0f, 1.0f);
                state.energy = Mathf.Clamp(state.energy, 0.0f, 1.0f);

                // Convert.ToInt16 rounds to the nearest value, with ties going to even, so an age
                // of 2.5 years is stored as 2 and 2.6 as 3.
                state.age = System.Convert.ToInt16(GetAgeInYears());

                // broadcast update
                NUBroadcastMessenger<MPBAvatarState>.Broadcast("AvatarPropertiesStateUpdate", state);

                // save the state on each update for presist
                SaveLifecycle();
            }
        }
    }

    /// <summary>
    /// Overwrites the file with one JSON object holding the serialized emotions, the stat state,
    /// the current age and the birth offset.
    /// </summary>
    public void SaveLifecycleToPersistantStore(string fileName)
    {
        Dictionary<string, object> jsonSaveData = new Dictionary<string, object>();
        List<object> emotions = new List<object>();

        // Write the property out to a file
        String fullPath = Application.persistentDataPath + "/" + fileName;
        // File.CreateText truncates any existing file before anything is written.
        StreamWriter writer = File.CreateText(fullPath);

        foreach (MPBEmotion emotion in m_lEmotions)
        {
            emotions.Add(emotion.SerializeToJSON());
        }
        jsonSaveData["LifecycleEmotions"] = emotions;
        // Each emotion and the stat state are stored as values from their own SerializeToJSON; the
        // loader casts them back to strings.
        jsonSaveData["LifecycleStatState"] = CurrentAvatarState.SerializeToJSON();
        // The age is computed before the birth offset is filled in below, so on the very first
        // save it is measured from the 0.01 placeholder and can be far larger than the real age.
        jsonSaveData["AgeInSeconds"] = GetAgeInSeconds();
        if (RelativeBirthSeconds < 1)
        {
            TimeSpan diff = System.DateTime.Now - new System.DateTime(2010, 1, 1);
            RelativeBirthSeconds = diff.TotalSeconds;
		}
		// BonusAgeYears is folded into the saved birth offset by moving birth earlier. The
		// in-memory offset is unchanged, so repeated saves do not subtract the bonus twice; after
		// a reload the age stays the same while BonusAgeYears starts again at 0.
		jsonSaveData["RelativeBirthSeconds"] = RelativeBirthSeconds - (BonusAgeYears * AgeScalar);

		string jsonSaveDataString = Json.Serialize(jsonSaveData);
        writer.WriteLine(jsonSaveDataString);
        writer.Close();
    }

    public void SaveLifecycle()
    {
        // Every save goes to this single file name under the persistent data path.
        SaveLifecycleToPersistantStore("MPBLifecycleData.json");
    }

    public void BroadcastStateUpdate()
    {
        // Sends the current state object itself, so listeners that keep it see later changes.
        NUBroadcastMessenger<MPBAvatarState>.Broadcast("AvatarPropertiesStateUpdate", CurrentAvatarState);
    }

	/// <summary>
	/// With no file, this is treated as a first launch and Populate builds and saves a fresh
	/// character; otherwise it restores the emotions, stats, age and birth offset, reconciles the
	/// birthday counter and applies the stat floors.
	/// </summary>
	public void LoadLifecycleFromPersistanStore (string fileName) {
		// read the property file in..
		String fullPath = Application.persistentDataPath + "/" + fileName;
		string jsonTxtLoad = null;
		if (File.Exists(fullPath)){
			jsonTxtLoad = File.ReadAllText (fullPath);
		}
        if (jsonTxtLoad == null) {
            IsFirstLaunch = true;
            Populate();
        } 
        else 
        {
            Dictionary<string, object> jsonSaveData = Json.Deserialize(jsonTxtLoad) as Dictionary<string, object>;
            // A present file must contain the LifecycleEmotions and LifecycleStatState keys; the
            // two age keys are optional.
            List<object> emotions = (List<object>)jsonSaveData["LifecycleEmotions"];
        
            foreach (object emotion in emotions)
            {
                MPBEmotion savedEmotion = MPBEmotion.DeserializeFromJSON((string)emotion);
                // Loaded emotions are appended, so this should run once, after Initialize, on an
                // empty list.
                m_lEmotions.Add(savedEmotion);
                
            }
            String statString = ((string)jsonSaveData["LifecycleStatState"]);
            CurrentAvatarState = MPBAvatarState.DeserializeFromJSON(statString);
            if (jsonSaveData.ContainsKey("AgeInSeconds"))
            {
                AgeInSeconds = ((double)jsonSaveData["AgeInSeconds"]);
                // Seeds OldAge from the saved age so that birthdays reached while the app was
                // closed can be detected below.
                OldAge = Mathf.FloorToInt(System.Convert.ToSingle(AgeInSeconds / AgeScalar));
            }

            if (jsonSaveData.ContainsKey("RelativeBirthSeconds"))
            {

                RelativeBirthSeconds = ((double) jsonSaveData["RelativeBirthSeconds"]);
            }
            else
            {
                // a no spawn enviroment, start the BL now
                TimeSpan diff = System.DateTime.Now - new System.DateTime(2010, 1, 1);
                RelativeBirthSeconds = diff.TotalSeconds;
            }

            int ageInYears = Mathf.FloorToInt(System.Convert.ToSingle(GetAgeInYears()));
            // Pulls OldAge down when the saved age exceeds the real one, as after the very first
            // save. Otherwise a false high value would block birthday detection for a long time.
            if (OldAge > ageInYears)
            {
                OldAge = ageInYears;
            }
            if (OldAge < ageInYears)
            {
                OldAge = ageInYears;
                // One or more whole years passed since the save, so a celebration is queued;
                // several missed years still produce a single flag.
                ShouldCelebrateBirthday = true;
            }

        	// Applies the same stat floors as resuming from a pause, so a character that was
        	// neglected while the app was closed does not load with stats near zero.
        	GoStatLimiter ();
        }	
	}

}

/// <summary>
/// A data holder for a quest's requested item, reward item, text, age bonus and category; callers
/// fill in its public fields directly.
/// </summary>
public class MPBQuest {
    public enum QType{FUN,FOOD,HEALTH,CLOTHING,ARCADE,BATH,INTERACTION,SLEEP}
    public NUItem questItem, rewardItem;
    public String id;
    public String description;
    public float ageBonus;
    float TimeToCompleteQuest;
    float TimeLeftToCompleteQuest;
    public QType type;
    float QuestStartedAtTime;
   

    public MPBQuest() {
    }

    private float RemainingTimeForQuest() {
        return 0.0f;
    }
}
