/*
 * Keeps the pet's active quest and a short list of recently finished quest ids, and changes both
 * in response to broadcast messages. The constructor subscribes GenerateQuest to "GenerateQuest"
 * and CheckConsume to "UseItem". GenerateQuest draws a random quest type and resolves either an
 * item or a fixed id for it. It adds the quest only after every gate passes, then speaks it
 * through a speech bubble. GenerateTutorialQuest builds the same kind of quest from a tutorial
 * step name instead of chance, and the removal methods record finished ids so
 * HasRecentlyBeenQuested can block them for a while.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Instance comes from NUSingleton, which creates the object with new on first read, so the
/// constructor and its listener registration run at that moment.
/// </summary>
public class MPBQuestManager : NUSingleton<MPBQuestManager>{
    /// <summary>
    /// In practice holds at most one quest, because both generators refuse to add while Count is
    /// already 1 or more.
    /// </summary>
    private List<MPBQuest> activeQuests;
    /// <summary>
    /// Quest ids in the order they finished; RemoveActiveQuestByName trims it to six, while the two
    /// Handle methods append without trimming.
    /// </summary>
    private List<string> completedQuests;
    
    float TimeTillNextQuest;
    
    /// <summary>
    /// Listeners are registered here, so no quest is generated or checked before the first Instance
    /// read.
    /// </summary>
    public MPBQuestManager()
    {
        activeQuests = new List<MPBQuest>();
        completedQuests = new List<string>();
        NUBroadcastMessenger.AddListener("GenerateQuest",   GenerateQuest);
        NUBroadcastMessenger<NUItem>.AddListener("UseItem", CheckConsume);
    }
    
    
    
    /// <summary>
    /// Returns the field itself, so a caller that changes the list changes the manager's state.
    /// </summary>
    public List<MPBQuest> GetActiveQuests()
    {
       return activeQuests;
    }
    
    /// <summary>
    /// Compares the used item's id with each active quest's id, so an item quest matches because
    /// its id was set to the item's id. It broadcasts "completed" with the quest type but leaves
    /// the quest in activeQuests, and at most one update goes out per use.
    /// </summary>
    public void CheckConsume(NUItem item)
    {
        foreach(MPBQuest quest in GetActiveQuests())
        {
            if(quest.id == item.id)
            {
                NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast("quest_update", "completed", item.id, quest.type);
                break;
            }
        }
    }
    
    /// <summary>
    /// Linear scan over the short recent-id list; true means GenerateQuest will refuse a quest with
    /// that id.
    /// </summary>
    public bool HasRecentlyBeenQuested(string name)
    {
        foreach(string questID in completedQuests)
        {
            if(questID == name)
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Moves the first quest with this id from active to completed.
    /// </summary>
    public void RemoveActiveQuestByName(string name)
    {
        foreach(MPBQuest quest in GetActiveQuests())
        {
            if(quest.id == name)
            {
                // Removing during foreach only works because the break below leaves the loop
                // before the enumerator advances; without it the next iteration would throw
                // InvalidOperationException.
                activeQuests.Remove(quest);
                completedQuests.Add(name);
                // Example: with six ids stored, adding a seventh makes Count 7, so index 0, the
                // oldest, is dropped and six remain.
                if(completedQuests.Count > 6)
                {
                    completedQuests.RemoveAt(0);
                }
                break;
            }
        }
    }
    
    /// <summary>
    /// Returns the first active quest whose id equals name, or null if none does.
    /// </summary>
    public MPBQuest GetQuestByName(string name)
    {
        foreach(MPBQuest quest in GetActiveQuests())
        {
            if(quest.id == name)
            {
                return quest;
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Gives up without a quest while the tutorial runs, or when joy is under 0.15; in the joy case
    /// it shows a five-second complaint bubble.
    /// </summary>
    public void GenerateQuest()
    {
        if(NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive())
        {
           return; 
        }
        
        if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().joy < 0.15f)
        {
            NUBroadcastMessenger<string, float>.Broadcast("BrainlingSpeechBubble", "See this face? Do I look happy?", 5.0f, MessengerMode.DONT_REQUIRE_LISTENER);
            return;
        }
        
        // Only the four item types (FUN, FOOD, HEALTH, CLOTHING) set questFound; the others leave
        // it false and skip the item lookup below.
        bool questFound = false;
        MPBQuest newQuest = new MPBQuest();
        
        // The int overload of Random.Range excludes the upper bound: any of the eight QType values.
        MPBQuest.QType questType = (MPBQuest.QType) UnityEngine.Random.Range(0, 8);
        
        // For item types questTags selects the item category; for the fixed types it also becomes
        // the quest id.
        string questTags      = null;
        string questResponse = null;
        newQuest.type = questType;
        // Item-type descriptions and responses end in a prefix; the item name is appended to the
        // response only after the quest is accepted.
        if(questType == MPBQuest.QType.FUN)
        {
            questTags           = "fun";
            newQuest.description = "Play with ";
            questFound  = true;
            questResponse = "It's fun time! Let's play with a ";
        }
        else if(questType == MPBQuest.QType.FOOD)
        {
            questTags           = "restaurant";
            newQuest.description = "Consume ";
            questFound  = true;
            questResponse = "Me so hungry. Feed me ";
        }
        else if(questType == MPBQuest.QType.HEALTH)
        {
            questTags           = "shower";
            newQuest.description = "Take ";
            questFound  = true;
             questResponse = "I could really go for ";
        }
        else if(questType == MPBQuest.QType.CLOTHING)
        {
            questTags            = "dressingroom";
            newQuest.description = "Put on ";
            questFound  = true;
            questResponse = "Dress to impress with  ";
        }
        else if(questType == MPBQuest.QType.ARCADE)
        {
            // Arcade quests carry no item: the drawn game sets both the spoken name and the id,
            // e.g. game 2 gives "Gas Dash" and id "RunnerMiniGame".
            string gameType;
            // Upper bound is exclusive, so game is 0 to 5; default is never reached here.
            int game = UnityEngine.Random.Range(0, 6);
            switch(game)
            {
                case 0:
                    gameType = "Brain Bash";
                    questTags = "BrainmashMiniGame";
                    break;
                case 1:
                    gameType = "Skull Match";
                    questTags = "Match2MiniGame";
                    break;
                case 2:
                    gameType = "Gas Dash";
                    questTags = "RunnerMiniGame";
                    break;
                case 3:
                    gameType = "Piiinball";
                    questTags = "PinballMiniGame";
                    break;
                case 4:
                    gameType = "Brainlius Says";
                    questTags = "MemoryMiniGame";
                    break;
                case 5:
                    gameType = "Skee-Brain";
                    questTags = "SkeetballMiniGame";
                    break;
                default:
                    gameType  = "Brain Bash";
                    questTags = "BrainmashMiniGame";
                    break;
            }
            
            newQuest.id         = questTags;
            newQuest.description= "Play " + gameType + ".";
            
            questResponse = "Lets go play " + gameType;
        }
        else if(questType == MPBQuest.QType.INTERACTION)
        {
            // Interaction, bath and sleep use their tag as a fixed id with no item, so their
            // response is spoken unchanged.
            questTags            = "BrainlingInteraction";
            newQuest.id          = questTags;
            newQuest.description = "Poke Brainling";
            
            questResponse       = "POKE ME!";
        }
        else if(questType == MPBQuest.QType.BATH)
        {
            questTags            = "ShowerBrainling";
            newQuest.id          = questTags;
            newQuest.description = "Clean Brainling";
            
            questResponse       = "I smell funny. Maybe it's time for a shower.";
        }
        else if(questType == MPBQuest.QType.SLEEP)
        {
            questTags = "SleepBrainling";
            newQuest.id = questTags;
            newQuest.description = "Put brainling to sleep";
            
            questResponse = "I need to catch some ZZZs.";
        }
       
       
        
        // Stays true unless the chosen item states a required level above the pet's age in whole
        // years.
        bool levelAppropriate = true;
        if(questTags != null && questFound)
        {
            int ageInYears = NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetIntAgeInYears();
       
            // The database receives the age and tag, and the returned item's id replaces the quest
            // id, so completion and recent-id checks work per item.
            newQuest.questItem = NUSingleton<NUItemDatabase>.Instance.GetRandomItem(ageInYears, questTags);
            if(newQuest.questItem != null)
            {
                foreach(NUItemStat stat in newQuest.questItem.stats)
                {
                    if(stat.id == NUItemStat.Identifier.LvlRequired)
                    {
                        // Every LvlRequired stat is checked; e.g. a requirement of 5 with a pet
                        // aged 3 makes the quest not level-appropriate.
                        int lvlReq = Convert.ToInt16( stat.amount );
                        if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetIntAgeInYears() < lvlReq)
                        {
                            levelAppropriate = false;
                        }
                    }
                }   
                newQuest.id = newQuest.questItem.id;
            }
       
       
       
        }
        
        // A clothing quest is dropped, before any other gate, when one of the item's attribute
        // pairs already equals the equipped value under the same key in equipedSlotsSimple.
        if(questType == MPBQuest.QType.CLOTHING && newQuest.questItem != null)
        {
            foreach(KeyValuePair<string, string> attrib in newQuest.questItem.attributes)
            {
                if(NUSingleton<NUItemInventory>.Instance.equipedSlotsSimple.ContainsKey(attrib.Key) && NUSingleton<NUItemInventory>.Instance.equipedSlotsSimple[attrib.Key] == attrib.Value)
                {
                    newQuest = null;
                    return;
                }
                
            }
            
        }
            
        // At most one active quest at a time; also skip recent ids, items above the pet's age, a
        // sleeping pet, and a shower request when Dirtyness is below 0.3.
        if(activeQuests.Count >= 1 || HasRecentlyBeenQuested(newQuest.id) || !levelAppropriate || NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BrainlingState == "SLEEPING" || (questType == MPBQuest.QType.HEALTH && NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness < 0.3f))
        {
            newQuest = null;
            return;
        }
        
        
        // The int overload returns 0 to 14, which is stored as a float bonus.
        newQuest.ageBonus = Convert.ToSingle( UnityEngine.Random.Range(0, 15) );
        activeQuests.Add(newQuest);
        
        
        // Only item quests get the name and "!" appended, e.g. FOOD with item X speaks "Me so
        // hungry. Feed me X!".
        if(newQuest.questItem != null)
        {
            questResponse = questResponse + newQuest.questItem.name + "!";
        }
        NUBroadcastMessenger<string, float>.Broadcast("BrainlingSpeechBubble", questResponse, 5.0f, MessengerMode.DONT_REQUIRE_LISTENER);
        
        
    }
    
    /// <summary>
    /// Completes the active quest that asked for this item; quests without an item are passed over.
    /// </summary>
    public void HandleQuestItemActionListener(NUItem item)
    {
        
        // Unlike CheckConsume, this matches on questItem, so itemless quests never match. On a
        // match it broadcasts the reward, records the item id as recent and removes the quest; the
        // break keeps the enumeration from continuing over the changed list.
        foreach(MPBQuest quest in activeQuests)
        {
            if(quest.questItem != null && quest.questItem.id == item.id)
            {
                NUBroadcastMessenger<NUItem>.Broadcast("QuestComplete", quest.rewardItem, MessengerMode.DONT_REQUIRE_LISTENER);
                completedQuests.Add(quest.questItem.id);
                activeQuests.Remove(quest);
                break;
            }
        }
    }
    
    
    /// <summary>
    /// Same matching and bookkeeping as HandleQuestItemActionListener, but it broadcasts
    /// "QuestCanceled". A canceled item also enters the recent list, so GenerateQuest rejects it
    /// while it stays there.
    /// </summary>
    public void HandleQuestCancelListener(NUItem item)
    {
        
        foreach(MPBQuest quest in activeQuests)
        {
            if(quest.questItem != null && quest.questItem.id == item.id)
            {
                NUBroadcastMessenger<NUItem>.Broadcast("QuestCanceled", quest.rewardItem, MessengerMode.DONT_REQUIRE_LISTENER);
                completedQuests.Add(quest.questItem.id);
                activeQuests.Remove(quest);
                break;
            }
        }
    }
    
    /// <summary>
    /// "Welcome" maps to INTERACTION, "FeedApple" to FOOD and "DressBrainling" to CLOTHING. Any
    /// other name, such as "Poke", keeps the INTERACTION default but leaves newQuest.type
    /// unassigned. It skips the tutorial check because RunTutorial is its caller.
    /// </summary>
    public void GenerateTutorialQuest(string state) {
        
        if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().joy < 0.15f)
        {
            NUBroadcastMessenger<string, float>.Broadcast("BrainlingSpeechBubble", "See this face? Do I look happy?", 5.0f, MessengerMode.DONT_REQUIRE_LISTENER);
            return;
        }
        
        bool questFound = false;
        MPBQuest newQuest = new MPBQuest();
        
        MPBQuest.QType questType = MPBQuest.QType.INTERACTION;
        
        if(state == "Welcome")
        {
            questType = MPBQuest.QType.INTERACTION;
            newQuest.type = questType;
        } else if(state == "FeedApple")
        {
            questType = MPBQuest.QType.FOOD;
          newQuest.type = questType;
        } else if(state == "DressBrainling")
        {
           questType = MPBQuest.QType.CLOTHING;
          newQuest.type = questType;
        }
        
        string questTags      = null;
        string questResponse = null;
        
        if(questType == MPBQuest.QType.FUN)
        {
            questTags           = "fun";
            newQuest.description = "Play with ";
            questFound  = true;
            questResponse = "It's fun time! Let's play with a ";
        }
        else if(questType == MPBQuest.QType.FOOD)
        {
            questTags           = "restaurant";
            newQuest.description = "Consume ";
            questFound  = true;
            questResponse = "Me so hungry. Feed me ";
        }
        else if(questType == MPBQuest.QType.HEALTH)
        {
            questTags           = "shower";
            newQuest.description = "Take a ";
            questFound  = true;
             questResponse = "I could really go for a ";
        }
        else if(questType == MPBQuest.QType.CLOTHING)
        {
            questTags            = "dressingroom";
            newQuest.description = "Put on ";
            questFound  = true;
            questResponse = "Dress to impress with  ";
        }
        else if(questType == MPBQuest.QType.ARCADE)
        {
            string gameType;
            int game = UnityEngine.Random.Range(0, 5);
            switch(game)
            {
                case 0:
                    gameType = "Brain Bash";
                    questTags = "BrainmashMiniGame";
                    break;
                case 1:
                    gameType = "Skull Match";
                    questTags = "Match2MiniGame";
                    break;
                case 2:
                    gameType = "Gas Dash";
                    questTags = "RunnerMiniGame";
                    break;
                case 3:
                    gameType = "Piiinball";
                    questTags = "PinballMiniGame";
                    break;
                case 4:
                    gameType = "Brainlius Says";
                    questTags = "MemoryMiniGame";
                    break;
                case 5:
                    gameType = "Skee-Brain";
                    questTags = "SkeetballMiniGame";
                    break;
                default:
                    gameType  = "Brain Bash";
                    questTags = "BrainmashMiniGame";
                    break;
            }
            
            newQuest.id         = questTags;
            newQuest.description= "Play" + gameType + ".";
            
            questResponse = "Lets go play " + gameType;
        }
        else if(questType == MPBQuest.QType.INTERACTION)
        {
            questTags            = "BrainlingInteraction";
            newQuest.id          = questTags;
            newQuest.description = "Poke Brainling";
            
            questResponse       = "POKE ME!";
        }
        else if(questType == MPBQuest.QType.BATH)
        {
            questTags            = "ShowerBrainling";
            newQuest.id          = questTags;
            newQuest.description = "Clean Brainling";
            
            questResponse       = "I smell funny. Maybe it’s time for a shower.";
        }
        else if(questType == MPBQuest.QType.SLEEP)
        {
            questTags = "SleepBrainling";
            newQuest.id = questTags;
            newQuest.description = "Put brainling to sleep";
            
            questResponse = "I need to catch some ZZZs.";
        }

        bool levelAppropriate = true;
        if(questTags != null && questFound)
        {
            // Uses fixed item ids instead of a random pick; they are the same ids that
            // MPBTutorialManager grants in StartTutorial and watches in HandleItemConsumption.
            if(state == "FeedApple")
            {
               newQuest.questItem = NUSingleton<NUItemDatabase>.Instance.GetItemById("m2ogZeP2SD");
            } else if(state == "DressBrainling")
            {
                newQuest.questItem = NUSingleton<NUItemDatabase>.Instance.GetItemById("bwX6mGtkGs");
            }
            if(newQuest.questItem != null)
            {
                foreach(NUItemStat stat in newQuest.questItem.stats)
                {
                    if(stat.id == NUItemStat.Identifier.LvlRequired)
                    {
                        int lvlReq = Convert.ToInt16( stat.amount );
                        if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetIntAgeInYears() < lvlReq)
                        {
                            levelAppropriate = false;
                        }
                    }
                }   
                newQuest.id = newQuest.questItem.id;
            }
       
       
       
        }
            
        // Same gates as the random path.
        if(activeQuests.Count >= 1 || HasRecentlyBeenQuested(newQuest.id) || !levelAppropriate || NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BrainlingState == "SLEEPING" || (questType == MPBQuest.QType.HEALTH && NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness < 0.3f))
        {
            newQuest = null;
            return;
        }
        
        
        // Stored with the same bonus range as GenerateQuest, but no speech bubble is sent; the
        // tutorial coroutine speaks its own lines.
        newQuest.ageBonus = Convert.ToSingle( UnityEngine.Random.Range(0, 15) );
        activeQuests.Add(newQuest);
        
        
        if(newQuest.questItem != null)
        {
            questResponse = questResponse + newQuest.questItem.name + "!";
        }
    }
  
}
