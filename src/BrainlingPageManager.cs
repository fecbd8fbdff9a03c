/*
 * Drives the brainling room scene. It reads raw touches and turns them into poke, swipe, tap and
 * bubble-popping events, and it maps UI button clicks to room switches, item browsing, lights,
 * showering and mini-game loading. Awake wires up the sibling managers and the emotion listeners.
 * Start resumes or starts the tutorial, puts every manager in the stored room, and then listens
 * for button clicks and room-switch requests. A room change flows through RoomChangeHdlr, which
 * resets the room via HandleMainMenuClick and then sets day or night lighting, and OnDestroy
 * removes each listener added here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity adds these four components alongside this one, so the GetComponent calls in Awake find
/// them on the same object.
/// </summary>
[RequireComponent(typeof(RoomManager))]
[RequireComponent(typeof(BrainlingPageHUDManager))]
[RequireComponent(typeof(BrainlingShowerManager))]
[RequireComponent(typeof(DragDropItemManager))]

public class BrainlingPageManager:Manager
{
	DragDropItemManager itemManager;
	RoomManager roomManager;
	BrainlingShowerManager showerManager;
	BrainlingPageHUDManager hudManager;
	Light main_light;
	Projector star_projector;
	bool isItemBeingDraggedByUser = false;	
	
	Vector2 startSwipePosition = Vector2.zero;
	Vector2 endSwipePosition = Vector2.zero;
	
	static Dictionary<string, int> CLOTHES_TAG;
	static Dictionary<string, int> HEADGEAR_TAG;
		
	void Awake()
	{ 
		UICamera.genericEventHandler = this.gameObject;
		gm = GameManager.Instance;
		GameObject light_obj  = GameObject.Find("Directional light");
		GameObject star_proj  = GameObject.Find("star_projector");
		
		// The light and projector are looked up by scene object name. HandleMainMenuClick and
		// LightsOutInControlroom use both fields, so the scene is expected to contain objects with
		// these names.
		if(light_obj != null)
		{
			main_light = light_obj.GetComponent<Light>();	
		}
		
		if(star_proj != null)
		{
			star_projector  = star_proj.GetComponent<Projector>();
		}
					
		itemManager = this.GetComponent<DragDropItemManager>();
		roomManager = this.GetComponent<RoomManager>();
		showerManager = this.GetComponent<BrainlingShowerManager>();
		hudManager = this.GetComponent<BrainlingPageHUDManager>();
	
		HandleEmotionEvents();
		
		// Pokes are accepted only while canInteract is true. The joystick button clears it, and
		// closing the game selector sets it again.
		NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.canInteract = true;
		
		NUSingleton<NUStorefront>.Instance.initialize();
		
		// Synchronize storefront data
        NUSingleton<NUStorefront>.Instance.Synchronize();    
	}
	
	void Start ()
	{
		// An active tutorial is resumed. Otherwise a first launch starts it, and a later launch
		// logs the "tutorial_complete" event as long as the achievement with id "21" has not been
		// awarded.
		if(NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive())
		{
			NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.ResumeTutorial();
		}
		else
		{
			 if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.IsFirstLaunch)
				NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.StartTutorial();
			else
			{
				if(!NUSingleton<NUAchievementDatabase>.Instance.HasAchievementBeenAwarded(NUSingleton<NUAchievementDatabase>.Instance.GetAchievementItemById("21")))
				{
					NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("tutorial_complete");
							
				}
			}
		}
		
		
		// RoomChangeHdlr already switches each manager and sets the lights for the stored room;
		// the four SwitchRooms calls after it run the switch once more for that same room.
		RoomChangeHdlr(gm.currentRoom);

		itemManager.SwitchRooms(gm.currentRoom);
		showerManager.SwitchRooms(gm.currentRoom);
		hudManager.SwitchRooms(gm.currentRoom);
		roomManager.SwitchRooms(gm.currentRoom);
		
		// The two listeners are added only after the initial room setup, so click and room-switch
		// messages sent before Start are not handled here.
		NUBroadcastMessenger<string>.Broadcast("RoomChanged", gm.currentRoom, MessengerMode.DONT_REQUIRE_LISTENER);
		NUBroadcastMessenger<string, string>.AddListener("button_clicked", ButtonClickHdlr);		
		NUBroadcastMessenger<string>.AddListener("SceneSwitchRooms", RoomChangeHdlr);
	}
	
	void Update()
	{ 
		// Only the first touch is read. Began fires a poke raycast, every phase other than
		// Canceled and Ended pops shower bubbles, Ended classifies the gesture from the stored
		// start point, and Canceled does nothing.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			Ray ray = Camera.main.ScreenPointToRay(touch.position);					

			if (touch.phase == TouchPhase.Began) 
		    {	
				startSwipePosition = touch.position;
				ManageRaycastTouch(ray); 
		    }
			else if(touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
			{ 
				ManageRaycasthit(ray);
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				endSwipePosition = touch.position;
				ManageSwipe(startSwipePosition, endSwipePosition);
			}
		}
	}
	
	/// <summary>
	/// Horizontal travel is checked first: above 180 pixels it is a scene swipe, otherwise a total
	/// distance above 10 is a character swipe, and anything shorter is a tap. For example,
	/// (100,200) to (350,220) gives dx 250, a SwipeRight, while (100,200) to (100,260) gives dx 0
	/// and distance 60, a character Swipe.
	/// </summary>
	void ManageSwipe(Vector2 ss, Vector2 es)
	{
		float swipeDistance = Vector2.Distance(es, ss);
		
		float differenceX = (es.x - ss.x);
		Debug.Log("mouse up, swipe distance : " + swipeDistance);
		Debug.Log("mouse up, swipe distance : " + swipeDistance);
	
		if(Mathf.Abs(differenceX) > Mathf.Abs(180))
		{
			bool left = es.x < ss.x ? true : false;	
			if(left)
			{
				NUBroadcastMessenger<string>.Broadcast("SceneInteraction", "SwipeLeft");
			}
			else
			{
				NUBroadcastMessenger<string>.Broadcast("SceneInteraction", "SwipeRight");
			}	
		} 
		else if(swipeDistance > Mathf.Abs(10))
		{
			NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "Swipe");
		}
		else
		{
			NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "Tap");
		}
	}
	
	void ManageRaycastTouch(Ray ray)
	{
		Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> POKE STARTED");
		
		RaycastHit hit;
		
		// The ray reaches 500 units, and a hit counts only on the object named
		// "brainling_collision_capsule" while interaction is allowed.
		if (Physics.Raycast(ray, out hit, 500) && NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.canInteract )
		{		
			if(hit.transform.name == "brainling_collision_capsule" )
			{					
				GameObject pokeGO;
				// Above 0.25 dirtiness the dirt variant of the tap effect is spawned. The effect
				// is destroyed after 1.5 seconds and is placed at the hit point moved 2 units
				// along negative z.
				if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness > 0.25f)
				{
        			pokeGO = (GameObject)Instantiate(Resources.Load("tap_particle_dirt_emitter"));
				}
				else
				{
					pokeGO = (GameObject)Instantiate(Resources.Load("tap_particle_emitter"));
				}
				Destroy(pokeGO, 1.5f);
				pokeGO.transform.localPosition = Vector3.zero;
				pokeGO.transform.position = hit.point;
								
				Vector3 offsetVector = new Vector3(0,0,-2); 
				pokeGO.transform.position = pokeGO.transform.position + offsetVector;
				
				Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> POKE STARTED" + pokeGO.transform.position);
				Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> POKING THIS :  " + hit.transform.name);
				
				NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "Poke");	
				
				NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast("quest_update", "completed", "BrainlingInteraction", MPBQuest.QType.INTERACTION);
		
			}
		}
	}
	
	void ManageRaycasthit(Ray ray)
	{
		RaycastHit hit;
		
		// Popping works only in the shower room and only on objects named "bubble_brainling", the
		// name that BrainlingShowerManager.AddSoap gives its bubbles.
		if (Physics.Raycast(ray, out hit, 500) && gm.currentRoom == "shower")
		{		
			if(hit.transform.name == "bubble_brainling" )
			{					
				showerManager.DestroyBubble(hit);
			}
		}
	}
	
	void OnDestroy()
	{
		// Removes the four listeners added in Awake and Start, so the messenger no longer calls
		// into this destroyed object.
		NUBroadcastMessenger<MPBAvatarState>.RemoveListener("AvatarPropertiesStateUpdate", AvatarPropertiesStateChangeHandler);
		NUBroadcastMessenger<MPBEmotionalResponceState>.RemoveListener("AvatarEmotionalStateUpdate", AvatarEmotionalStateChangeHandler);
		
		NUBroadcastMessenger<string, string>.RemoveListener("button_clicked", ButtonClickHdlr);		
		NUBroadcastMessenger<string>.RemoveListener("SceneSwitchRooms", RoomChangeHdlr);
		
		NUSingleton<NDSEconomy>.Instance.RefreshEconomy();
	}
	
    void HandleEmotionEvents() 
	{
        NUBroadcastMessenger<MPBAvatarState>.AddListener("AvatarPropertiesStateUpdate", AvatarPropertiesStateChangeHandler);
		NUBroadcastMessenger<MPBEmotionalResponceState>.AddListener("AvatarEmotionalStateUpdate", AvatarEmotionalStateChangeHandler);
    }

    /// <summary>
    /// Ignored while a prop is active; otherwise the active object is removed and the strongest
    /// emotion is picked.
    /// </summary>
    public void AvatarEmotionalStateChangeHandler(MPBEmotionalResponceState avatar_emotions) 
	{
		if(itemManager.propActive)
			return;
	
		itemManager.DestroyActiveObject();
		
		// PrioritizedEmotions must be a collection of string-to-float pairs. The loop keeps the
		// largest value, starting from 0, so an entry must exceed 0 to be chosen, and on a tie the
		// earlier entry stays.
		IEnumerator entries = ((ICollection)avatar_emotions.PrioritizedEmotions).GetEnumerator();					
		entries.Reset();
		
		KeyValuePair<string, float> pair = new KeyValuePair<string, float>();
		while( entries.MoveNext() ) 
		{
			KeyValuePair<string, float> entry = (KeyValuePair<string, float>)entries.Current;	
			if(entry.Value > pair.Value )
			{
				pair = entry;	
			}		
		}
		
		string response = string.Empty;
		// Each emotion key maps to a response word. Any other key picks "neutral01", "neutral02"
		// or "neutral03", because the integer Random.Range excludes its upper bound of 4.
		switch(pair.Key.ToString()) 
		{
            case "SadHappyPositive":
                response = "happy";
                break;
			case "SadHappyNegative":
                response = "sad";
                break;
            case "HungryStuffedPositive":
                response = "full";
                break;
			case "HungryStuffedNegative":
                response = "hungry";
                break;
			case "TiredRestedNegative":
                response = "tired";
                break;
            case "TiredRestedPositive":
                response = "rested";
                break;
			default:
				int val = UnityEngine.Random.Range(1,4);
				response = "neutral0" + val;
				break;
			}	
	}

    public void AvatarPropertiesStateChangeHandler(MPBAvatarState avatar_properties) 
	{
        hudManager.UpdateGUIBasedOnBrainlingEmotionalState(avatar_properties);
    }
	
	
	/// <summary>
	/// Names are normalized first. Names starting with "clothescategory" become
	/// "clothingcategory_click" and names starting with "icon" become "icon_clicked", so a single
	/// case handles each family, and unknown names go to ManageSharedGUIEvent.
	/// </summary>
	protected override void ManageGUIEvent(Transform button)
	{
		string buttonName = button.name;
		string prefix4 = buttonName.Length >= 4 ? buttonName.Substring(0,4): string.Empty;
		string prefix7 = buttonName.Length >= 7 ? buttonName.Substring(0,7): string.Empty;
		string prefix15 = buttonName.Length >= 15 ? buttonName.Substring(0,15): string.Empty;
		
		NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxMenuPopup");				
		
		
		// Every clothes-category button (a name that starts with "clothescategory") is folded into
		// one case. Its category is read later from the name after the 16th character.
		if(prefix15 == "clothescategory")
        {
            buttonName = "clothingcategory_click";
   			Debug.Log("CHANGE CLOTHES CATEGORY");	
        }
        else if(prefix4 == "icon")
        {
			buttonName = "icon_clicked";
        }
		
		switch(buttonName)
		{
			case "btn_getdressed":
				Debug.Log("Set brainling in T-Pos so he can get dressed");
			break;
			case "icon_clicked":
				// Icon names carry the room after a five-character prefix, so "icon_shower"
				// requests the "shower" room through the same SceneSwitchRooms message, and the
				// selection menu is then closed.
				string room_name = button.name.Substring(5, button.name.Length-5);
				NUBroadcastMessenger<string>.Broadcast("SceneSwitchRooms", room_name);
				hudManager.OpenCloseSelectionMenu();
			break;
			case "larrow_btn":
				itemManager.SwitchItem(-1);
			break;
			case "rarrow_btn":
				itemManager.SwitchItem(1);
			break;
			case "selector_highlight":
				hudManager.OpenCloseSelectionMenu();
			break;
			case "lightswitch":
			{
				// The light's current state decides the toggle. Turning it off also sends Sleep
				// and completes the sleep quest 2.5 seconds later through DelayedSleep. Turning it
				// on sends Wakeup with no quest.
				if(main_light.enabled == true)
				{	
					LightsOutInControlroom(button, true);
					NUBroadcastMessenger<string>.Broadcast("SceneAction", "Sleep");
					Invoke("DelayedSleep", 2.5f);			
				}
				else
				{
					LightsOutInControlroom(button, false);
					NUBroadcastMessenger<string>.Broadcast("SceneAction", "Wakeup");	
				}
			break;
			}
			case "btn_scrubbrush":
				NUBroadcastMessenger<string>.Broadcast("SceneAction", "Shower");
				NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast("quest_update", "completed", "ShowerBrainling", MPBQuest.QType.HEALTH);
			
				if(NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive())
				{
					NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "DuckTapped", MessengerMode.DONT_REQUIRE_LISTENER);	
				}
			break;
			case "btn_inventory_dressingroom":
				hudManager.ShowHideClothingCategorySelector();
				Debug.Log(":::::::::::::::::::::::SHOW DRESSING ROOM CATEGORIES");
			break;
			case "btn_inventory_control":
			case "btn_inventory_food":
			case "btn_inventory_games":
			case "btn_inventory_shower":
				ManageSharedGUIEvent(button);
			break;
			
			case "btn_joystick":
				NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast("quest_update", "completed", "PlayArcadeGame", MPBQuest.QType.ARCADE, MessengerMode.DONT_REQUIRE_LISTENER);
				NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "JoystickTapped");
				hudManager.ShowGameSelector();
				NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.canInteract = false;
			break;
			case "gameselector_close":
				hudManager.ShowGameSelector();
			NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.canInteract = true;
			break;
			case "game":
				string game_name = button.name.Substring(4, button.name.Length-4);
				NUBroadcastMessenger<string>.Broadcast("LoadScene", "game"+game_name);				
			break;
			case "btn_clothescategory":
				hudManager.ShowClothingSelector();		
			break;
			case "clothingcategory_click":
				// "hat", "glasses" and "mouth" are headgear; every other category is treated as
				// clothing.
				string category = button.name.Substring(16, button.name.Length-16);
           	 	if(category == "hat" || category == "glasses" || category == "mouth") 
				{
               		 itemManager.ChangeItemTypeByTag("headgear", category);
           		} 
				else 
				{
                	itemManager.ChangeItemTypeByTag("clothing", category);
            	}
				
			break;
			case "btn_game_brainmash":
				NUBroadcastMessenger<string>.Broadcast("LoadScene", "BrainmashMiniGame");
				NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "ArcadeGamePlayed");
			break;
			case "btn_game_runner":
				NUBroadcastMessenger<string>.Broadcast("LoadScene", "RunnerMiniGame");
				NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "ArcadeGamePlayed");
			break;
			case "btn_game_match2":
				NUBroadcastMessenger<string>.Broadcast("LoadScene", "Match2MiniGame");
				NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "ArcadeGamePlayed");
			break;
			case "btn_game_memory":
				NUBroadcastMessenger<string>.Broadcast("LoadScene", "MemoryMiniGame");
				NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "ArcadeGamePlayed");
			break;
			case "btn_game_pinball":
				NUBroadcastMessenger<string>.Broadcast("LoadScene", "PinballMiniGame");
				NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "ArcadeGamePlayed");
			break;
			case "btn_game_skeetball":
				NUBroadcastMessenger<string>.Broadcast("LoadScene", "SkeetballMiniGame");
				NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "ArcadeGamePlayed");
			break;
			default:
				ManageSharedGUIEvent(button);
			break;
		}
	}


	public void DelayedSleep()
	{
		NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast("quest_update", "completed", "SleepBrainling", MPBQuest.QType.SLEEP);
	}

	/// <summary>
	/// HandleMainMenuClick first resets the room and turns the daylight on. In "control" the lights
	/// then go out, the brainling sleeps with a snoring sound and the sleep quest completes at
	/// once. Any other room gets day lighting and a Wakeup.
	/// </summary>
	public void RoomChangeHdlr(string roomName)
	{
 		HandleMainMenuClick(roomName);
		 
		if(roomName == "control")
		{
			GameObject light_switch = GameObject.Find("lightswitch");
	
			if(light_switch != null)
			{
				// The switch visuals change only if an object named "lightswitch" exists, but
				// Sleep or Wakeup is broadcast either way.
				LightsOutInControlroom(GameObject.Find("lightswitch").transform, true);
			}
			
			NUBroadcastMessenger<string>.Broadcast("SceneAction", "Sleep");
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/snoring_loud");
			NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast("quest_update", "completed", "SleepBrainling", MPBQuest.QType.SLEEP);

		}
		else
		{
			GameObject light_switch = GameObject.Find("lightswitch");
	
			if(light_switch != null)
			{
				LightsOutInControlroom(GameObject.Find("lightswitch").transform, false);
			}
			NUBroadcastMessenger<string>.Broadcast("SceneAction", "Wakeup");
		}
	}

	void HandleMainMenuClick(string roomName)
	{ 
		// The inventory index goes back to 0, so browsing starts at the new room's first item. The
		// HUD is switched before gm.currentRoom is updated, and the room, item and shower managers
		// are switched after it.
		gm.currentInventoryItem = 0;
		
		hudManager.SwitchRooms(roomName);
		gm.currentRoom = roomName;
		roomManager.SwitchRooms(roomName);
		
		main_light.enabled = true;
		star_projector.enabled = false;

		itemManager.SwitchRooms(roomName);
		showerManager.SwitchRooms(roomName);
	}
	
	
	/// <summary>
	/// A val of true means night: the night switch image shows, the brainling goes to bed, the main
	/// light goes off and the star projector comes on. A val of false reverses all four. The button
	/// needs children named "lightswitch_day" and "lightswitch_night".
	/// </summary>
	void LightsOutInControlroom(Transform button, bool val)
	{
		Transform light_day = button.Find("lightswitch_day");
		Transform light_night = button.Find("lightswitch_night");	
		
		if(!val)
		{
			light_day.gameObject.SetActive(true);
			light_night.gameObject.SetActive(false);
			roomManager.GoToBed(false);
			main_light.enabled = true;
			star_projector.enabled = false;		
		}
		else
		{
			light_day.gameObject.SetActive(false);
			light_night.gameObject.SetActive(true);
			roomManager.GoToBed(true);
			main_light.enabled = false;
			star_projector.enabled = true;			
		}
	}
		
}
