/*
 * Runs the brainling page HUD. It shows the coin count and the age, animates four vital jars
 * (hunger, health, joy, energy) from avatar state, and swaps the room-specific buttons and panels
 * when the room changes. It also reacts to broadcast messages for item use, character pokes,
 * swipes and scene actions. Awake calls Init, which finds UI objects by name under "UI Root (2D)",
 * registers the selector icons and applies the current room; it then adds listeners and, after a
 * mini game, schedules delayed quest, achievement and bonus-credit calls.
 * currentEmotionalStateValues keeps the last vitals shown, so each update can tint the jars by how
 * much a value rose or fell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BrainlingPageHUDManager : MonoBehaviour, IRoomSwitch
{
	public UIWidget selection_menu;
	public UILabel coin_amount;
	public UILabel age;

	public UIPanel panel_liquidClip;
	
	public GameObject joystick;
	public GameObject scrub_brush;
	
	public Transform brainlingActionButtons;
	public Transform inventoryButtons;
	
	/// <summary>
	/// OpenCloseSelectionMenu flips this before its tween starts, so while the scale animation runs
	/// it already holds the target state; menuOpen exposes it read-only.
	/// </summary>
	public bool _menuOpen = false;
	public bool menuOpen {
		get { return _menuOpen; }
	}
	

	/// <summary>
	/// Found by name in SetupReferences, which zeroes its y and z scale so the menu starts
	/// collapsed.
	/// </summary>
	public UIWidget selection_menu_items;
	/// <summary>
	/// Filled by SetupGUI with the selector children whose names start with "icon";
	/// SelectorAnimationCallback switches their colliders on or off when a menu tween finishes.
	/// </summary>
	public List<Transform> icons;

	/// <summary>
	/// Keys are "hunger", "health", "joy" and "energy", the same keys as
	/// currentEmotionalStateValues; each value is a jar root holding green_liquid, green_liquid_top
	/// and jar children.
	/// </summary>
	public Dictionary<string, Transform> vitals;
	/// <summary>
	/// Seeded to 1 for every vital in SetupReferences and overwritten by each
	/// UpdateGUIBasedOnBrainlingEmotionalState call. Example: if a first update brings hunger 0.8,
	/// the change is -0.2 and the hunger jar flashes red.
	/// </summary>
	private Dictionary<string, float> currentEmotionalStateValues = new Dictionary<string, float>();
	
	public GameManager gm;
	public Transform ngui_root;

	// Item Switchers
	public Transform arcade_game_selector;
	public Transform clothes_item_switcher;
	public Transform remove_items;
	public Transform clothing_category_selector;
	public Transform prop_item_switcher;
	public Transform active_item_switcher;

	//Brainling Vitals
	public Transform hunger;
	public Transform health;
	public Transform joy;
	public Transform energy;

	/// <summary>
	/// These liquid tops are moved on y, while the liquid transforms above are scaled on y.
	/// </summary>
	public Transform hunger_t;
	public Transform health_t;
	public Transform joy_t;
	public Transform energy_t;


	/// <summary>
	/// Holds the one particle object for an emotional rise; UpdateGUIBasedOnBrainlingEmotionalState
	/// only creates one while this is null, and DestroyEmotionParticles clears it 1.5 s later.
	/// </summary>
	public GameObject emotion_particles;

	public GameObject sleepParticles;

	/// <summary>
	/// Starts false and is flipped by ToggleInteractions 0.5 s after Awake; only
	/// InteractWithCharacterHDLR reads it.
	/// </summary>
	bool interactionsEnbaled=false;

	/// <summary>
	/// Init runs before the four listeners are added, and OnDestroy removes the same four. The
	/// mini-game branch runs only when PrevScene is one of the six arcade scene names.
	/// </summary>
	void Awake()
	{
		Init();
		NUBroadcastMessenger<NUItem>.AddListener("UseItemComplete", ShowItemStatPopup);

		NUBroadcastMessenger<string>.AddListener("CharacterInteraction", InteractWithCharacterHDLR);
		NUBroadcastMessenger<string>.AddListener("SceneInteraction", InteractWithScene);
		NUBroadcastMessenger<string>.AddListener("SceneAction", SceneActionHdlr);

		if( NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="MemoryMiniGame" || 
			NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="RunnerMiniGame" ||
			NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="BrainmashMiniGame" ||
		    NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="Match2MiniGame"   ||
		    NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="PinballMiniGame"  ||
		    NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="SkeetballMiniGame")
		{
			// The event name is the scene name plus " Played", for example "PinballMiniGame
			// Played", and the second value is the age in years as a string.
			NUBroadcastMessenger<string,string>.Broadcast("AnalyticsEvent",NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene + " Played",System.Convert.ToString(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears()),MessengerMode.DONT_REQUIRE_LISTENER);

			Debug.LogWarning("PREV SCENE:" + NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene);

			// Invoke finds CheckArcadeTasks and LogAchievements by name string, so renaming either
			// method means these delayed calls no longer reach it.
			Invoke("CheckArcadeTasks",0.1f);
			Invoke("LogAchievements",0.1f);

			// The "+N" label is built here from the pending bonus, and AddBonusCoins credits and
			// resets that bonus 0.5 s later. The label is therefore made before the reset, so a
			// bonus of 150 shows "+150".
			if (NUSingleton<NUItemInventory>.Instance.GetBonusCreditAmount() > 0)
			{
				Invoke("AddBonusCoins", 0.5f);
				GameObject bonus_points = (GameObject)GameObject.Instantiate(Resources.Load("arcade_bonus_points"));
				UILabel lbl = bonus_points.GetComponentInChildren<UILabel>();
				lbl.text = "+" + System.Convert.ToString( NUSingleton<NUItemInventory>.Instance.GetBonusCreditAmount() );
				// GameObject.Find only returns an active object with exactly this name; if there
				// is none, coins is null and the next line throws.
				GameObject coins = GameObject.Find("particles_coins_burst");

				ParticleSystem par = coins.GetComponent<ParticleSystem>();
				par.Play();
			}
			
		}

		// ToggleInteractions flips the flag, so this single call at 0.5 s turns pokes on; a second
		// call would turn them off again.
		Invoke("CheckAchievements", 0.2f); 

		Invoke("ToggleInteractions", 0.5f);
	}

	/// <summary>
	/// Sends the previous scene name as the quest key with type ARCADE and status "completed".
	/// </summary>
	public void CheckArcadeTasks()
	{
		NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast("quest_update", "completed", NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene, MPBQuest.QType.ARCADE);
	}

	void ToggleInteractions()
	{
		interactionsEnbaled=!interactionsEnbaled; // Ignores taps and swipes for first half second before the transition completes
	}

	/// <summary>
	/// Logs one achievement event per known mini-game scene; any other PrevScene value logs
	/// nothing.
	/// </summary>
	public void LogAchievements()
	{

		if(NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="BrainmashMiniGame")
		{
			Apptentive.Engage("Exit_Mini_Game_Brain_Bash");
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("played_game_brainbash");
		}
		else if(NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="Match2MiniGame")
		{
			Apptentive.Engage("Exit_Mini_Game_Skull_Match");
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("played_game_match2");
		}
		else if(NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="SkeetballMiniGame")
		{
			Apptentive.Engage("Exit_Mini_Game_Skee_Brain");
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("played_game_skeeball");
			NUBroadcastMessenger<string,string>.Broadcast("AnalyticsEvent","SkeetballMiniGame","Empty",MessengerMode.DONT_REQUIRE_LISTENER);
			
		}
		else if(NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="RunnerMiniGame")
		{
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("played_game_dash");
		}
		else if(NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="MemoryMiniGame")
		{
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("played_game_memory");
		}
		else if(NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene=="PinballMiniGame")
		{
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("played_game_pinball");
		}
	}

	/// <summary>
	/// Any action other than "Sleep" hides the sleep particles. Update also forces them off
	/// whenever the animation state is not 4.
	/// </summary>
	public void SceneActionHdlr(string action)
	{
		if(action=="Sleep")
		{
			sleepParticles.SetActive(true);
		}else
			sleepParticles.SetActive(false);
	}

	/// <summary>
	/// Runs only while IsFirstLaunch is set and clears it, so the "game_starts" event and popup
	/// happen once. The popup label is fixed text and the popup is destroyed after 5 s.
	/// </summary>
	void CheckAchievements()
	{
		if( NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.IsFirstLaunch)
		{
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("game_starts");

			NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.IsFirstLaunch=false;

			GameObject ach_coins = (GameObject)Instantiate(Resources.Load("ItemHUDStatPopup"));
			ItemStatFloatScript comp = ach_coins.GetComponent<ItemStatFloatScript>();
			Destroy(ach_coins,5.0f);
			comp.InitIcon("achievement_coin"); 
			comp.InitLabel("+ 3000"); 
		}
	}

	/// <summary>
	/// Adds the pending bonus to the credits and then zeroes it, so the next return from a mini
	/// game starts from no bonus.
	/// </summary>
	void AddBonusCoins()
	{
		if (NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene != null)
		{

			string game_name;
			switch (NUSingletonMonoBehaviour<NUSceneManager>.Instance.PrevScene)
			{
			case  "BrainmashMiniGame":
				game_name = "Brain Bash";
				break;

			case "Match2MiniGame":
				game_name = "Skull Match";
				break;
				
			case "RunnerMiniGame":
				game_name = "Gas Dash";
				break;		
				
			case "PinballMiniGame":
				game_name = "Piiinball";
				break;

			case "MemoryMiniGame":
				game_name = "Brainlius Says";
				break;
				
			case "SkeetballMiniGame":
				game_name = "Skee-Brain";
				break;

			default:
				game_name = "Brain Bash";
				break;
			}

			NUSingleton<NUItemInventory>.Instance.AddCredits(NUSingleton<NUItemInventory>.Instance.GetBonusCreditAmount());
			NUSingleton<NUItemInventory>.Instance.ResetBonusCredits();
		}
	}

	/// <summary>
	/// Each RemoveListener must use the same message name and method as its AddListener in Awake;
	/// otherwise that handler stays registered after this object is destroyed.
	/// </summary>
	void OnDestroy()
	{
		NUBroadcastMessenger<string>.RemoveListener("CharacterInteraction", InteractWithCharacterHDLR);
		NUBroadcastMessenger<NUItem>.RemoveListener("UseItemComplete", ShowItemStatPopup);
		NUBroadcastMessenger<string>.RemoveListener("SceneInteraction", InteractWithScene);
		NUBroadcastMessenger<string>.RemoveListener("SceneAction", SceneActionHdlr);
	}

	/// <summary>
	/// The order is required. gm must be set first because SetupReferences reads gm.inventory and
	/// SwitchRooms reads gm.currentRoom. SetupReferences fills selection_menu_items, which SetupGUI
	/// walks, and the button groups and selectors that SwitchRooms toggles.
	/// </summary>
	public void Init()
	{
		Debug.Log("BrainlingHUDManager : " + selection_menu_items);
		
		gm = GameManager.Instance;

		SetupReferences( );
		SetupGUI();
		SwitchRooms(gm.currentRoom);
	}
	
	void Start()
	{
		// The age is floored to whole years, so 3.7 shows "3".
		age.text = System.Convert.ToString(Mathf.FloorToInt( System.Convert.ToSingle( NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears())));
	}

	/// <summary>
	/// The coin label is refreshed every frame. The sleep particles are off unless the animation
	/// state is 4; in that state they turn on only when BrainlingState is "SLEEPING".
	/// </summary>
	void Update()
	{
		coin_amount.text = gm.inventory.GetNumberOfCredits().ToString();

		if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.CurrentAnimationState!=4)
		{
			sleepParticles.SetActive(false);
		}
		else if( NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.CurrentAnimationState==4)
		{
			if(!sleepParticles.activeSelf && NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BrainlingState=="SLEEPING")
			{
				sleepParticles.SetActive(true);
			}
		}
	}

	void SetupReferences()
	{
		// Every lookup below searches under this root by exact name. A name that is not found
		// gives null, and the lines that call GetComponent or FindChild on that result then throw.
		ngui_root = GameObject.Find("UI Root (2D)").transform;
		brainlingActionButtons = FindChildTransformRecursive("brainling_actions", ngui_root);
		inventoryButtons = FindChildTransformRecursive("inventory", ngui_root);
		
		currentEmotionalStateValues["hunger"] = 1f;
		currentEmotionalStateValues["health"] = 1f;
		currentEmotionalStateValues["joy"] = 1f;
		currentEmotionalStateValues["energy"] = 1f;
		
		remove_items = FindChildTransformRecursive("remove_items", ngui_root);
		arcade_game_selector = FindChildTransformRecursive("gameselector", ngui_root);
		panel_liquidClip = FindChildTransformRecursive("panel_liquidClip", ngui_root).GetComponent<UIPanel>();
		
		prop_item_switcher = FindChildTransformRecursive("prop_item_switcher", ngui_root);
		clothes_item_switcher = FindChildTransformRecursive("clothing_item_switcher", ngui_root);
		clothing_category_selector = FindChildTransformRecursive("clothing_category_selector", ngui_root);
		active_item_switcher = prop_item_switcher;

		selection_menu_items = FindChildTransformRecursive("selector_items", ngui_root).GetComponent<UIWidget>();
		
		// Keeps x, collapses y and z to 0 so the selector starts closed; OpenCloseSelectionMenu
		// tweens it open.
		selection_menu_items.transform.localScale = new Vector3(selection_menu_items.transform.localScale.x,0,0);
		
		icons = new List<Transform>();

		coin_amount.text = gm.inventory.GetNumberOfCredits().ToString();


		vitals = new Dictionary<string, Transform>();
		// Add throws on a duplicate key, so this setup must run only once per instance.
		vitals.Add("hunger",FindChildTransformRecursive("vitals_hunger",ngui_root));
		vitals.Add("health",FindChildTransformRecursive("vitals_health",ngui_root));
		vitals.Add("joy",FindChildTransformRecursive("vitals_joy",ngui_root));
		vitals.Add("energy",FindChildTransformRecursive("vitals_energy",ngui_root));

		// Every vital jar needs a child named green_liquid (scaled), green_liquid_top (moved) and
		// jar (tinted, used in UpdateGUIBasedOnBrainlingEmotionalState).
		hunger = vitals["hunger"].transform.FindChild("green_liquid");
		Debug.Log("hunger green liquid : " + hunger);
		health = vitals["health"].transform.FindChild("green_liquid");
		joy = vitals["joy"].transform.FindChild("green_liquid");
		energy = vitals["energy"].transform.FindChild("green_liquid");
		
		
		hunger_t = vitals["hunger"].transform.FindChild("green_liquid_top");
		health_t = vitals["health"].transform.FindChild("green_liquid_top");
		joy_t = vitals["joy"].transform.FindChild("green_liquid_top");
		energy_t = vitals["energy"].transform.FindChild("green_liquid_top");
	}

	/// <summary>
	/// Searches depth-first and checks t itself before its children. Among duplicate names, the
	/// first match in child order wins; if nothing matches, it returns null.
	/// </summary>
	Transform FindChildTransformRecursive(string name, Transform t)
	{
		if (t.name == name)
		{
			return t;
		}
		foreach (Transform child_t in t)
		{
			Transform matching_t = FindChildTransformRecursive(name, child_t);
			if (matching_t != null)
				return matching_t;
		}
		return null;
	}

	/// <summary>
	/// Each icon button is enabled, but its collider stays off until an opening tween completes in
	/// SelectorAnimationCallback.
	/// </summary>
	void SetupGUI()
	{
		foreach (Transform child in selection_menu_items.transform)
		{
			if (child.name.Substring(0,4) == "icon")
			{
				icons.Add (child);
				UIButton button = child.GetComponent<UIButton>();
				button.enabled = true;
				child.GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	/// <summary>
	/// "SwipeRight" asks for gm.prevRoom and "SwipeLeft" for gm.nextRoom. The actual switch is left
	/// to listeners of "SceneSwitchRooms", and any other type is ignored.
	/// </summary>
	public void InteractWithScene(string type)
	{
		Debug.Log("SWIPE SCENE INTERATION ACTIVATED*****8"+type);

		if (type == "SwipeRight")
		{
			NUBroadcastMessenger<string>.Broadcast("SceneSwitchRooms", gm.prevRoom());
		}
		else if (type == "SwipeLeft")
		{
			NUBroadcastMessenger<string>.Broadcast("SceneSwitchRooms",gm.nextRoom());
		}
	}
	
	/// <summary>
	/// Pokes that arrive before interactions are enabled are dropped, not queued.
	/// </summary>
	public void InteractWithCharacterHDLR(string type)
	{
		if(interactionsEnbaled)
		{
			if (type == "Poke")
			{	
				// Only the pending poke is dropped, so several pokes within 0.3 seconds yield a
				// single popup.
				CancelInvoke("DeferredPokeHandler");
				Invoke("DeferredPokeHandler",0.3f);
			}
		}
	}

	/// <summary>
	/// With Dirtyness at or below 0.2, joy rises by 2 or 3 percent, since the integer Random.Range
	/// excludes its upper bound; a roll of 3 shows "+3%" and adds 0.03. Otherwise health falls by 1
	/// or 2 percent; a roll of 2 shows "-2%" and adds -0.02.
	/// </summary>
	public void DeferredPokeHandler()
	{
		GameObject hud_stat_popup = (GameObject)Instantiate(Resources.Load("ItemHUDStatPopup"));
		ItemStatFloatScript comp = hud_stat_popup.GetComponent<ItemStatFloatScript>();
		Destroy(hud_stat_popup,5.0f);

		if (NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness <= 0.2f)
		{	
			int amount = UnityEngine.Random.Range(2, 4);
			comp.InitIcon( "item_icon_happieness" );
			comp.InitLabel("+" + System.Convert.ToString(amount) + "%" );
			NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.UpdateGetMPBAvatarState("joy", System.Convert.ToSingle(amount) * 0.01f);
			NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","HAHAHA!",5f);
		}
		else
		{
			int amount = UnityEngine.Random.Range(1, 3);
			comp.InitIcon( "item_icon_health" );
			comp.InitLabel("-" + System.Convert.ToString(amount) + "%" );
			NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.UpdateGetMPBAvatarState("health", System.Convert.ToSingle(amount) * -1f * 0.01f);
			NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","I need a shower.",5f);
		}
	}
	
	
	/// <summary>
	/// The coroutine runs on this MonoBehaviour, so it stops if this object is destroyed or
	/// deactivated partway through.
	/// </summary>
	public void ShowItemStatPopup(NUItem item)
	{
		StartCoroutine(ShowItemStatPopupCoroutine(item));
	}

	public IEnumerator ShowItemStatPopupCoroutine(NUItem item)
	{
		// Makes one popup per stat, except LvlRequired, 0.5 s apart. A stat id not listed below
		// gets no icon. An amount of 10 shows "+10%", -5 shows "-5%" and 0 shows "0%".
		foreach (NUItemStat stat in item.stats)
		{
			if (stat.id != NUItemStat.Identifier.LvlRequired)
			{
				GameObject hud_stat_popup = (GameObject)Instantiate(Resources.Load("ItemHUDStatPopup"));
				ItemStatFloatScript comp = hud_stat_popup.GetComponent<ItemStatFloatScript>();
				Destroy(hud_stat_popup,5.0f);

				if (stat.id == NUItemStat.Identifier.Health)comp.InitIcon( "item_icon_health" );
				else if (stat.id == NUItemStat.Identifier.Food)comp.InitIcon( "item_icon_hunger" );
				else if (stat.id == NUItemStat.Identifier.Energy)comp.InitIcon( "item_icon_energy" );
				else if (stat.id == NUItemStat.Identifier.Joy)comp.InitIcon( "item_icon_happiness" );
				else if (stat.id == NUItemStat.Identifier.Age)comp.InitIcon( "brain_age_brain" );
				
				if (stat.amount > 0) comp.InitLabel("+" + System.Convert.ToString( stat.amount) + "%" );
				else comp.InitLabel(System.Convert.ToString(stat.amount) + "%" );
				
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
	
	// -------------------------------------
	public void UpdateGUIBasedOnBrainlingEmotionalState (MPBAvatarState avatar_properties)
	{
		float scale_duration = 0.5f;

		// 1. Update HUD AGE \\
		age.text = System.Convert.ToString( Mathf.FloorToInt(System.Convert.ToSingle(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears())) );
		// This is the fractional part of the age in years; 3.5 years gives 0.5.
		float age_decimal = System.Convert.ToSingle(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears()) - Mathf.Floor(System.Convert.ToSingle(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears()));

		// Maps the fraction into 0.2 to 0.47; 0.5 becomes 0.335.
		age_decimal = 0.2f + (age_decimal * 0.27f);

		UIRect.AnchorPoint anchor_point = new UIRect.AnchorPoint();

		float jar_liquid_height = 30f + (100f * age_decimal);
		
		panel_liquidClip.topAnchor.absolute = 0;
		// With age_decimal 0.335 this is 0.21 + 0.3015 = 0.5115. Across the full range it goes
		// from 0.39 to 0.633.
		panel_liquidClip.topAnchor.relative = 0.21f + (0.9f * age_decimal);
		
		HOTween.To(hunger, scale_duration, new TweenParms().Prop("localScale", new Vector3(1, avatar_properties.hunger, 1)).Ease(EaseType.EaseOutBack));
		HOTween.To(health, scale_duration, new TweenParms().Prop("localScale", new Vector3(1, avatar_properties.health, 1)).Ease(EaseType.EaseOutBack));
		HOTween.To(joy, scale_duration, new TweenParms().Prop("localScale", new Vector3(1, avatar_properties.joy, 1)).Ease(EaseType.EaseOutBack));
		HOTween.To(energy, scale_duration, new TweenParms().Prop("localScale", new Vector3(1, avatar_properties.energy, 1)).Ease(EaseType.EaseOutBack));
		
		
		// The top's y is value*61-35: 1 gives 26, 0.5 gives -4.5 and 0 gives -35, following the
		// liquid's y scale above.
		HOTween.To(hunger_t,scale_duration, new TweenParms().Prop("localPosition", new Vector3(1,avatar_properties.hunger*61-35,1)).Ease(EaseType.EaseOutBack));
		HOTween.To(health_t,scale_duration, new TweenParms().Prop("localPosition", new Vector3(1,avatar_properties.health*61-35,1)).Ease(EaseType.EaseOutBack));
		HOTween.To(joy_t,scale_duration, new TweenParms().Prop("localPosition", new Vector3(1,avatar_properties.joy*61-35,1)).Ease(EaseType.EaseOutBack));
		HOTween.To(energy_t,scale_duration, new TweenParms().Prop("localPosition", new Vector3(1,avatar_properties.energy*61-35,1)).Ease(EaseType.EaseOutBack));
		
		// Changes are measured against the stored values before they are overwritten below, so
		// these lines must stay above the stores. They use the unclamped new values: a stored 0
		// and a new -0.1 give -0.1, a red flash.
		float hunger_mod = avatar_properties.hunger - currentEmotionalStateValues["hunger"];
		float health_mod = avatar_properties.health - currentEmotionalStateValues["health"];
		float joy_mod = avatar_properties.joy - currentEmotionalStateValues["joy"];
		float energy_mod = avatar_properties.energy - currentEmotionalStateValues["energy"];

		TweenVitalsColourBasedOnEmotionalChange(vitals["hunger"].transform.FindChild("jar"),hunger_mod);
		TweenVitalsColourBasedOnEmotionalChange(vitals["health"].transform.FindChild("jar"),health_mod);
		TweenVitalsColourBasedOnEmotionalChange(vitals["joy"].transform.FindChild("jar"),joy_mod);
		TweenVitalsColourBasedOnEmotionalChange(vitals["energy"].transform.FindChild("jar"),energy_mod);

		// Only the low end is clamped; values above 1 are stored as given.
		if (avatar_properties.hunger < 0)avatar_properties.hunger = 0;
		if (avatar_properties.health < 0)avatar_properties.health = 0;
		if (avatar_properties.joy < 0)avatar_properties.joy = 0;
		if (avatar_properties.energy < 0)avatar_properties.energy = 0;

		currentEmotionalStateValues["hunger"] = avatar_properties.hunger;
		currentEmotionalStateValues["health"] = avatar_properties.health;
		currentEmotionalStateValues["joy"] = avatar_properties.joy;
		currentEmotionalStateValues["energy"] = avatar_properties.energy;

		// Picks the largest change, and ties go to the earlier vital because of the strict >. With
		// changes of hunger -0.1, health 0.05, joy 0.05 and energy 0, health wins and
		// "emotions/emotion_health" is loaded.
		string dominant_positive_emotional_change = "hunger";
		float current = hunger_mod;
		if (health_mod > current){dominant_positive_emotional_change = "health";current = health_mod;}
		if (joy_mod > current){dominant_positive_emotional_change = "joy";current = joy_mod;}
		if (energy_mod > current){dominant_positive_emotional_change = "energy";}

		// If any change is positive, the chosen one is positive too. While a particle object is
		// alive, further rises spawn nothing.
		if (hunger_mod > 0 || health_mod > 0 || joy_mod > 0 || energy_mod > 0)
		{
			if (emotion_particles == null)
			{
				emotion_particles = (GameObject)Instantiate(Resources.Load("emotions/emotion_" + dominant_positive_emotional_change));
				Invoke("DestroyEmotionParticles",1.5f);
			}
		}
	}
	
	/// <summary>
	/// Returns the key with the highest stored value, or an empty string when no value is above 0.
	/// Ties keep the first key met in dictionary enumeration.
	/// </summary>
	private string GetDominantEmotion ()
	{
		string current_dominant_emotion = string.Empty;
		float current_dominant_value = 0f;

		foreach (KeyValuePair<string,float> pair in currentEmotionalStateValues)
		{
			if (pair.Value > current_dominant_value)
			{
				current_dominant_value = pair.Value;
				current_dominant_emotion = pair.Key;
			}
		}
		return current_dominant_emotion;
	}
	
	/// <summary>
	/// A change of exactly 0 starts no tween and leaves the colour alone. A rise tints green and a
	/// fall tints red, each over 1 s with a bounce, and ColourFadeComplete then fades the jar back
	/// to white.
	/// </summary>
	void TweenVitalsColourBasedOnEmotionalChange(Transform jar, float plusMinus)
	{
		UIWidget widget = jar.GetComponent<UIWidget>();
		
		TweenParms fill_colour_tween = new TweenParms();
		fill_colour_tween.OnComplete(ColourFadeComplete,widget);
		fill_colour_tween.Ease(EaseType.EaseOutBounce);
		
		if (plusMinus > 0)
		{
			fill_colour_tween.Prop("color",new Color(0.0f, 1.0f, 0.0f, 1.0f));
			HOTween.To(widget, 1.0f, fill_colour_tween);
		}
		else if (plusMinus < 0)
		{
			fill_colour_tween.Prop("color",new Color(1.0f, 0.0f, 0.0f, 1.0f));
			HOTween.To(widget, 1.0f, fill_colour_tween);
		}
	}
	
	void ColourFadeComplete (TweenEvent e)
	{
		// parms holds the objects given to OnComplete in TweenVitalsColourBasedOnEmotionalChange;
		// index 0 is the widget.
		UIWidget widget = (UIWidget)((object[])e.parms)[0];
		TweenParms fill_colour_tween = new TweenParms();
		fill_colour_tween.Prop("color",new Color(1, 1, 1, 1));
		HOTween.To(widget, 1.0f, fill_colour_tween);
	}
	
	void DestroyEmotionParticles ()
	{
		Destroy(emotion_particles);
		emotion_particles = null;
	}
	
	/// <summary>
	/// The target comes from the state before the flip. A closed menu tweens y up to 1.534508, an
	/// open one collapses y to 0, and the callback gets the new state. The tutorial event and sound
	/// fire on every call.
	/// </summary>
	public void OpenCloseSelectionMenu()
	{
		TweenParms tween_params = new TweenParms();
		tween_params.Prop("localScale", new Vector3(1.534508f, this._menuOpen ? 0.0f : 1.534508f, 1.534508f));
		tween_params.Ease(EaseType.EaseOutCubic);
		
		this._menuOpen = !this._menuOpen;
		
		tween_params.OnComplete(SelectorAnimationCallback,_menuOpen);
		HOTween.To(selection_menu_items.transform, 0.4f, tween_params);
		
		// TUTORIAL HOOK: OpenedSceneSelector
		NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "SceneSelectorTapped");
		
		NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxMenuPopup");
	}
	
	/// <summary>
	/// Shows only the child whose name matches exactly and hides all the others; a name that
	/// matches nothing, such as string.Empty, hides them all.
	/// </summary>
	void showIconInGroup (Transform parent_grp, string icon_name_to_show)
	{
		int count = parent_grp.childCount;
		for (int i = 0; i < count; i++)
		{
			Transform child = parent_grp.GetChild(i);
			if (child.name == icon_name_to_show)
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	// we pass on the possiblility to have not room here 
	// => e.G. for the room selector icons that shouldn't switch rooms
	public void SwitchRooms(string room = "")
	{
		
		ChangeItemSwitcher( prop_item_switcher );
		
		if (clothing_category_selector.gameObject.activeSelf)
		{
			clothing_category_selector.gameObject.SetActive(false);
		}
		if (remove_items.gameObject.activeSelf)
		{
			remove_items.gameObject.SetActive(false);
		}
		
		NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxMenuPopdown");
		
		bool ignore_speech_bubble = false;
		// Random.Range(0, 3) returns 0, 1 or 2, and the bubble below is shown when this flag is
		// true.
		if (UnityEngine.Random.Range(0, 3) == 0)
		{// 33% chance of a speech bubble popping up
			ignore_speech_bubble = true;
		}
		
		switch (room)
		{
		case "shower":
			// TUTORIAL HOOK: OnShowerSceneTapped
			
			NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "ShowerSceneTapped", MessengerMode.DONT_REQUIRE_LISTENER);
			showIconInGroup(inventoryButtons, "btn_inventory_shower");
			showIconInGroup(brainlingActionButtons, "btn_scrubbrush");

			if (ignore_speech_bubble)
			{NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","Don't forget the soap.",5f,MessengerMode.DONT_REQUIRE_LISTENER);}
				// This runs whether or not the bubble was shown; the if body ends at the closing
				// brace above.
				NUBroadcastMessenger<string>.Broadcast("RoomChanged","Shower",MessengerMode.DONT_REQUIRE_LISTENER);
			
			
			break;
			
		case "fun":
			// TUTORIAL HOOK: OnFunSceneTapped
			
			NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "FunSceneTapped", MessengerMode.DONT_REQUIRE_LISTENER);
			showIconInGroup(inventoryButtons, "btn_inventory_games");
			showIconInGroup(brainlingActionButtons, "btn_joystick");
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("visited_party_room");
			
			if (ignore_speech_bubble)
			{NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","Pick what game you want to play.",5f,MessengerMode.DONT_REQUIRE_LISTENER);}

			NUBroadcastMessenger<string>.Broadcast("RoomChanged","Fun",MessengerMode.DONT_REQUIRE_LISTENER);
			
			break;
			
		case "control":
			// TUTORIAL HOOK: OnControlSceneTapped
			
			NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "BedroomSceneTapped", MessengerMode.DONT_REQUIRE_LISTENER);
			showIconInGroup(inventoryButtons, "btn_inventory_control");
			showIconInGroup(brainlingActionButtons, "btn_lightswitch");
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("brainling_slept");
			
			if (ignore_speech_bubble)
			{NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","ZZZ zzz ZZZ zzz",5f,MessengerMode.DONT_REQUIRE_LISTENER);}

			NUBroadcastMessenger<string>.Broadcast("RoomChanged","Control",MessengerMode.DONT_REQUIRE_LISTENER);
			
			break;
			
		case "restaurant":
			// TUTORIAL HOOK: OnRestaurantSceneTapped
			
			NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "RestaurantSceneTapped", MessengerMode.DONT_REQUIRE_LISTENER);
			showIconInGroup(inventoryButtons, "btn_inventory_food");
			showIconInGroup(brainlingActionButtons,string.Empty);
			
			if (ignore_speech_bubble)
			{NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","My stomach is growling!",5f,MessengerMode.DONT_REQUIRE_LISTENER);}

			NUBroadcastMessenger<string>.Broadcast("RoomChanged","Restaurant",MessengerMode.DONT_REQUIRE_LISTENER);
			
			break;
			
		case "dressingroom":
			// TUTORIAL HOOK: OnDressingSceneTapped
			
			NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "DressingSceneTapped");
			showIconInGroup(inventoryButtons, "btn_inventory_dressingroom");
			showIconInGroup(brainlingActionButtons, "btn_getdressed");
			// ChangeItemSwitcher has an empty body, so this call and the one at the top of
			// SwitchRooms change nothing.
			ChangeItemSwitcher( clothes_item_switcher );
			
			if (ignore_speech_bubble)
			{NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","Is it time to play dress up?",5f,MessengerMode.DONT_REQUIRE_LISTENER);}

			// This class also listens for SceneAction, so its SceneActionHdlr runs with "Dressup"
			// and hides the sleep particles.
			NUBroadcastMessenger<string>.Broadcast("SceneAction", "Dressup", MessengerMode.DONT_REQUIRE_LISTENER);
			NUBroadcastMessenger<string>.Broadcast("RoomChanged","DressingRoom",MessengerMode.DONT_REQUIRE_LISTENER);
			// The top of SwitchRooms has just hidden the removal buttons, so this toggle shows them.
			this.GetComponent<BrainlingPageHUDManager>().ShowHideClothingRemovalButtons();
			
			break;
		}
	}
	
	/// <summary>
	/// Flips the removal buttons' active state; SwitchRooms depends on this being a toggle and not
	/// a plain show.
	/// </summary>
	public void ShowHideClothingRemovalButtons()
	{
		if (this.remove_items.gameObject.activeSelf)
		{
			this.remove_items.gameObject.SetActive(false);
		}
		else
		{
			this.remove_items.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Flips the category selector, whose state SwitchRooms also resets to hidden on every room
	/// change, and plays the popup sound.
	/// </summary>
	public void ShowHideClothingCategorySelector ()
	{
		Debug.Log("BrainlingPageHUDManager: ShowHideClothingCategorySelector");
		
		if (this.clothing_category_selector.gameObject.activeSelf)
		{
			this.clothing_category_selector.gameObject.SetActive(false);
		}
		else
		{
			this.clothing_category_selector.gameObject.SetActive(true);
		}
		NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxMenuPopup");
	}
	
	
	void ChangeItemSwitcher (Transform which_switcher)
	{
	}
	
	/// <summary>
	/// Flips the arcade game selector; SwitchRooms does not hide it, so it stays as it was across
	/// room changes.
	/// </summary>
	public void ShowGameSelector()
	{
		if (this.arcade_game_selector.gameObject.activeSelf)
		{
			this.arcade_game_selector.gameObject.SetActive(false);
		}
		else
		{
			this.arcade_game_selector.gameObject.SetActive(true);
		}
	}
	
	public void ShowClothingSelector()
	{
		Debug.Log("BrainlingPageHUDManager : ShowClothingSelector ");
	}

	/// <summary>
	/// parms[0] is the bool passed in OpenCloseSelectionMenu, the menu state after the flip.
	/// Colliders therefore turn on once opening finishes and off once closing finishes.
	/// </summary>
	void SelectorAnimationCallback (TweenEvent e)
	{
		foreach (Transform t in icons)
		{
			t.GetComponent<BoxCollider>().enabled = (bool)((object[])e.parms)[0];
		}
	}
}
