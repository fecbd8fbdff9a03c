/*
 * Runs the first-play tutorial as a string state machine. Broadcast events and item use move
 * _state forward, and the RunTutorial coroutine watches _state to show speech bubbles and
 * indicators and to request tutorial quests from MPBQuestManager. StartTutorial grants the two
 * tutorial items, sets "Welcome" and starts the coroutine. Each handler advances only from the one
 * state it expects, so events that arrive out of order change nothing. At "BrainlingSleep" the
 * coroutine logs completion and clears _isTutorialActive, which lets MPBQuestManager generate
 * random quests again.
 */
using UnityEngine;
using System.Collections;

public class MPBTutorialManager : NUSingletonMonoBehaviour<MPBTutorialManager> {
	
    /// <summary>
    /// Read by MPBQuestManager.GenerateQuest to hold back random quests; StartTutorial and
    /// ResumeTutorial set it, and only the end of RunTutorial clears it.
    /// </summary>
    public bool _isTutorialActive;
    /// <summary>
    /// A state written by a handler must match a case label letter for letter; otherwise the switch
    /// matches nothing and the coroutine idles in that state.
    /// </summary>
    public string _state;
    
    
	
  
	
	/// <summary>
	/// Start resets _state to "None", so StartTutorial must run after it or "Welcome" is
	/// overwritten.
	/// </summary>
	public void Start () {
         _state = "None";
        NUBroadcastMessenger<string>.AddListener("CharacterInteraction", InteractWithCharacterHDLR);
        NUBroadcastMessenger<string>.AddListener("TutorialEvent", TutorialEventHDLR);
        NUBroadcastMessenger<NUItem>.AddListener("UseItem", HandleItemConsumption);
       
	}
    
    /// <summary>
    /// Item use ends two steps: the FeedApple item during "FeedApple" moves to
    /// "ClickedRoomSelectorMyRoom", and the clothing item during "PlaceClothingOnBrainling" moves
    /// to "ShowArcade".
    /// </summary>
    public void HandleItemConsumption(NUItem item)
    {
        
        if(item.id == "m2ogZeP2SD" && _state == "FeedApple")
        {
            
            _state = "ClickedRoomSelectorMyRoom";
            
        }
        
         if(item.id == "bwX6mGtkGs" && _state == "PlaceClothingOnBrainling")
        {
            _state = "ShowArcade";
            
        }
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    
    /// <summary>
    /// "SceneSelectorTapped" appears twice: from "ClickedRoomSelector" it leads toward the
    /// restaurant, and from "ClickedRoomSelectorMyRoom" toward the dressing room, so the current
    /// state decides which step the tap completes.
    /// </summary>
    public void TutorialEventHDLR(string type)
    {
        
        if(type == "SceneSelectorTapped" && _state == "ClickedRoomSelector")
        {
            _state = "ClikedRestaurantButton";
            
            
            
        } else if(type == "RestaurantSceneTapped" && _state == "ClikedRestaurantButton")
        {
            _state = "FeedApple";
            
        }
        else if(type == "SceneSelectorTapped" && _state == "ClickedRoomSelectorMyRoom")
        {
            _state = "ClickDressingButton";
            
        }
        else if(type == "DressingSceneTapped" && _state == "ClickDressingButton")
        {
            _state = "DressBrainling";
            
        } else if(type == "ClothingCategorySelectorTapped" && _state == "DressBrainling")
        {
            _state = "SelectDressCategory";
            
        }
         else if(type == "ClothingCategorySelected" && _state == "SelectDressCategory")
        {
            _state = "PlaceClothingOnBrainling";
            
        } else if(type == "FunSceneTapped" && _state == "ShowArcade")
        {
            _state = "PlayArcade";   
        }
        
        else if(type == "JoystickTapped" && _state == "PlayArcade")
        {
            _state = "PlayGame";   
        }
        
        else if(type == "ArcadeGamePlayed" && _state == "PlayGame")
        {
            _state = "FinishedArcade";   
        }
        
         else if(type == "BrainlingMadeDirty" && _state == "FinishedArcade")
        {
            _state = "BrainlingDirty";   
        }
        
        else if(type == "ShowerSceneTapped" && _state == "BrainlingDirty")
        {
            _state = "ShowerBrainling";   
        }
        
        else if(type == "DuckTapped" && _state == "ShowerBrainling")
        {
            _state = "CleanBrainling";   
        }
        
        else if(type == "BrainlingCleaned" && _state == "CleanBrainling")
        {
            _state = "CleanedBrainling";   
        }
        
        else if(type == "BedroomSceneTapped" && _state == "CleanedBrainling")
        {
            _state = "BrainlingSleep";   
        }
        
       
        
        
        
    }
    
    /// <summary>
    /// Only a "Poke" interaction while _state is "Poke" advances; any other interaction, or a poke
    /// at a later step, changes nothing.
    /// </summary>
    public void InteractWithCharacterHDLR(string type)
    {
        if(type == "Poke" && _state == "Poke")
        {
            _state = "ClickedRoomSelector";
        }
            
    }
    
    /// <summary>
    /// Writes any state without a check; the coroutine acts on it at its next pass through the
    /// switch.
    /// </summary>
    public void SetState(string state)
    {
        _state = state;
    }
    
    /// <summary>
    /// Grants both tutorial items before starting so the feeding and dressing steps have something
    /// to use. Unlike ResumeTutorial, it does not stop running coroutines first.
    /// </summary>
    public void StartTutorial()
    {
        NUSingleton<NUItemInventory>.Instance.AddItem(NUSingleton<NUItemDatabase>.Instance.GetItemById("bwX6mGtkGs"));
        NUSingleton<NUItemInventory>.Instance.AddItem(NUSingleton<NUItemDatabase>.Instance.GetItemById("m2ogZeP2SD"));
        
        _isTutorialActive = true;
        _state = "Welcome";
        StartCoroutine(RunTutorial());
    }
    
    public void ResumeTutorial()
    {
        // Stopping first leaves a single RunTutorial loop; _state is kept, so the tutorial
        // continues from the current step, or idles if that step is "None".
        StopAllCoroutines();
         _isTutorialActive = true;
        StartCoroutine(RunTutorial());
    }
    
    public bool IsTutorialActive()
    {
        return _isTutorialActive;
    }
    
    
    
    /// <summary>
    /// Each pass handles the current state once; most cases then wait on WaitForFixedUpdate until a
    /// handler changes _state. The loop exits only when _isTutorialActive is false.
    /// </summary>
    public IEnumerator RunTutorial()
    {
        while(_isTutorialActive)
        {
        
            switch(_state)
            {
                case "None":
                    // Idles until SetState or StartTutorial supplies a step.
                    yield return new WaitForFixedUpdate();
                    break;
                case "Welcome":
                    // welcome 
                    yield return new WaitForSeconds(2.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Oh No! You just adopted me!", 3.0f);
                    yield return new WaitForSeconds(4.0f);
                    // Welcome advances by itself after about six seconds instead of waiting for an
                    // event.
                    _state = "Poke";
                    break;
                 case "Poke":
                    // GenerateTutorialQuest does not map "Poke", so it builds an INTERACTION
                    // quest, still subject to its one-active-quest and recent-id gates.
                    NUSingleton<MPBQuestManager>.Instance.GenerateTutorialQuest(_state);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Don't be shy. Say hi by poking my belly.", 4.0f);
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "PokeBrainling", "show");
                    while (_state == "Poke"){
                        yield return new WaitForFixedUpdate();
                    }
                 break;
                case "ClickedRoomSelector":
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Now that we're BFFs, let's get something to eat.", 4.0f);
                    if(_state == "ClickedRoomSelector"){
                        
                        NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "TapSceneSelect", "show");
                    }
                     while (_state == "ClickedRoomSelector"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                // This case has no wait loop, so the outer while re-enters it every fixed step and
                // rebroadcasts the indicator until "RestaurantSceneTapped" arrives.
                case "ClikedRestaurantButton":
                    
                    if(_state == "ClikedRestaurantButton"){
                        
                        NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "TapRestaurant", "show");
                    }
                    break;
                case "FeedApple":
                    // Passing "FeedApple" requests a FOOD quest for the fixed item;
                    // HandleItemConsumption ends the step when that item is used.
                    NUSingleton<MPBQuestManager>.Instance.GenerateTutorialQuest(_state);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", " I got apples on the mind, just saying.", 3.0f);
                    yield return new WaitForSeconds(3.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Drag the apple into my mouth.", 3.0f);
                    while (_state == "FeedApple"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
                case "ClickedRoomSelectorMyRoom":
                    // Shows the scene-selector indicator again, this time waiting for the tap that
                    // leads to the dressing room.
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "\tYummy in my tummy! Come check out my room.", 4.0f);
                    
                        NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "TapSceneSelect", "show");
                    
                     while (_state == "ClickedRoomSelectorMyRoom"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
               
                case "ClickDressingButton":
                    
                        NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "TapDressingRoom", "show");
                    
                     while (_state == "ClickDressingButton"){
                        yield return new WaitForFixedUpdate();
                    }
                    break; 
                      
                     case "DressBrainling":
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "This is really embarrassing, but I just realized I'm not wearing any clothes.", 6.0f);
                    yield return new WaitForSeconds(5.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "How good would I look in some blue undies right now?", 4.0f);
                    // The clothing quest is requested about five seconds into the step, after the
                    // first two lines.
                    NUSingleton<MPBQuestManager>.Instance.GenerateTutorialQuest(_state);
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "ClickOnCategorySelector", "show");
                    yield return new WaitForSeconds(3.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Want to see how Brainlings get dressed? Tap that magic looking thing in front of me.", 6.0f);
                    
                   
                    while (_state == "DressBrainling"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                case "SelectDressCategory":
                   
                        NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "ClickOnCategory", "show");
                    
                    while (_state == "SelectDressCategory"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
                case "PlaceClothingOnBrainling":
                    // GenerateTutorialQuest does not map "PlaceClothingOnBrainling", so this
                    // requests an INTERACTION quest; while the clothing quest from
                    // "DressBrainling" is still active, the one-active-quest gate refuses it.
                    NUSingleton<MPBQuestManager>.Instance.GenerateTutorialQuest(_state);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Don't make this weird.", 3.0f);
                    yield return new WaitForSeconds(3.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Drag the Blue Undies on me.", 3.0f);
                    
                     while (_state == "PlaceClothingOnBrainling"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
                    
                    
                // Reached through item use rather than a broadcast event; the left-swipe indicator
                // appears five seconds in.
                case "ShowArcade":
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Was I right, or was I right? Watch out, hot stuff coming through!", 4.0f);
                    yield return new WaitForSeconds(5.0f);
                    
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "SwipeLeft", "show");
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "I'm bored. Have I shown you the arcade yet?", 4.0f);
                    yield return new WaitForSeconds(3.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Swipe left to switch to the Arcade.", 4.0f);
                    
                    while (_state == "ShowArcade"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
                   
                // Advances on "JoystickTapped"; the next case then waits for "ArcadeGamePlayed".
                case "PlayArcade":
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "TapJoystick", "show");
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Tap that joystick and let's do this!", 3.0f);
                  
                    while (_state == "PlayArcade"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
                case "PlayGame":
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "TapBrainBash", "show");
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Go on. Play a game!", 3.0f);
                    
                    while (_state == "PlayGame"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                
                
                // Only a "BrainlingMadeDirty" event ends this step; taps on the pet reach
                // InteractWithCharacterHDLR, which reacts only in state "Poke".
                case "FinishedArcade":
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "If you thought that was fun, check out this game.", 3.0f);
                    yield return new WaitForSeconds(2.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Tap me until you get tired. Seriously.", 3.0f);
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "PokeBrainling", "show");
                      while (_state == "FinishedArcade"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
                
                
                
                
                
                
                case "BrainlingDirty":
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Looks like we made a mess...of me!", 3.0f);
                    yield return new WaitForSeconds(2.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Shower time!", 3.0f);
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "SwipeLeft", "show");
                    yield return new WaitForSeconds(2.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Swipe left until you get to the Shower.", 4.0f);
                     while (_state == "BrainlingDirty"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
               
                case "ShowerBrainling":
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Tap my rubber duckie!", 3.0f);
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "RubberDuckie", "show");
                    
                   while (_state == "ShowerBrainling"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
                  
                case "CleanBrainling":
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "CleanBrainling", "show");
                     NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "I can't see. Get these bubbles off of me please!", 3.0f);
                   while (_state == "CleanBrainling"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
                case "CleanedBrainling":
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "All this playing has made me tired.", 3.0f);
                    yield return new WaitForSeconds(2.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Let's have a power nap.", 3.0f);
                    yield return new WaitForSeconds(2.0f);
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "Swipe right to go to the bedroom!", 3.0f);
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "SwipeRight", "show");
                   while (_state == "CleanedBrainling"){
                        yield return new WaitForFixedUpdate();
                    }
                    break;
                    
                
                
                
                
                
                // Hides the indicator by passing an empty name, logs "tutorial_complete", then
                // after two seconds resets to "None" and clears _isTutorialActive so the while
                // loop ends.
                case "BrainlingSleep":
                    
                    NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", string.Empty, "hide");
                    NUBroadcastMessenger<string, float>.Broadcast("BrainlingTutorialSpeechBubble", "ZzZ...zzz", 3.0f);
                    NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("tutorial_complete");
                    yield return new WaitForSeconds(2.0f);
                     _state = "None";
                    _isTutorialActive = false;
                    break;
            }
            // Every pass yields at least once, so a case without its own wait cannot loop within a
            // single frame.
            yield return new WaitForFixedUpdate();
        }
    }
}
