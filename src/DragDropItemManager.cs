/*
 * Runs the drag-and-drop item slot of the room HUD. Awake finds the NGUI switcher widgets,
 * subscribes to broadcast messages and loads the items tagged with the current room. The selected
 * index lives in GameManager.currentInventoryItem, which other screens share; ManageItemAmount
 * clamps it, redraws the icon and count, and removes an item whose amount is not positive. A drop
 * checks the avatar's energy, snaps the icon back and spawns smoke, then either counts the item
 * down or, for permanent items, schedules a bonus-age popup. OnDestroy removes the listeners added
 * in AddEvents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DragDropItemManager : MonoBehaviour
{
	#region GUI ELEMENTS
	/// <summary>
	/// This is the switcher in use. SetupReferences and the non-dressing-room branch of SwitchRooms
	/// set it to the prop switcher. The drag handlers read it to choose which icon to store and
	/// move back.
	/// </summary>
	private GameObject active_item_switcher;
	private GameObject prop_item_switcher;
	private GameObject clothing_item_switcher;
	/// <summary>
	/// World position of the dragged icon when the drag starts, restored on drop.
	/// </summary>
	private Vector3 dragItemInitPos;
	private UI2DSprite prop_icon;
	private UI2DSprite clothing_icon;
	private UILabel item_count;
	#endregion

	/// <summary>
	/// Backing field for propActive, cleared by KillProp and DestroyCurrentConsumable.
	/// </summary>
	private bool _propActive = false;
	private bool _isDraggingItem = false;
	
	/// <summary>
	/// The items the switcher cycles through, indexed by gm.currentInventoryItem. ManageItemAmount
	/// and DragItemDroppedHandler clamp that index to Count-1 before reading.
	/// </summary>
	private List<NUItem> inventory_items ;
	private string activeItemName = string.Empty;
	private GameObject _currentConsumable = null;
	private GameObject ngui_root;

	private RoomManager roomManager;
	private GameManager gm;
	/// <summary>
	/// The item last drawn by ManageItemAmount, sent with the UseItem broadcast on a successful
	/// drop.
	/// </summary>
	private NUItem cItem;

	#region INITIALIZATION
	void Awake()
	{
		Init();
	}
	//--------------------------------------------------------------------------------
	public void Init()
	{
		gm = GameManager.Instance;
		roomManager = gameObject.GetComponent<RoomManager>();
		cItem = null;
		// Order matters: SetupReferences must fill the widget fields before ManageItemAmount or
		// EnableSwitcherFunctionality touch them.
		SetupReferences();
		AddEvents();

		// GET INVENTORY ITEMS
		inventory_items = gm.inventory.GetItemsByTag(gm.currentRoom);
		
		// INITIALIZE CURRENT INVENTORY ITEM
		if (inventory_items.Count > 0)
		{
			Debug.Log("::::::::::::::::::::::::::::::::::::::DragAndDropManager : Awake : currentInventoryItem: " + gm.currentInventoryItem);
			// With items present the shared index is reused and clamped inside ManageItemAmount.
			// With none, the arrows and icon are hidden instead.
			ManageItemAmount( gm.currentInventoryItem );
		}
		else
		{
			// NO ITEMS
			EnableSwitcherFunctionality( false );
		}
	}
	//--------------------------------------------------------------------------------
	void Start()
	{
		
	}
	//--------------------------------------------------------------------------------
    void AnimationEventHandler(AnimationEvent ae)
    {
        // Animation events can arrive while no prop is spawned, and they are ignored then.
        if (currentConsumable == null)
        {
            return;
        }

        // The prop's child named effect carries an Effect component. A fire event calls its Fire,
        // while destroy_prop removes the prop even when it has no effect child. Other event names
        // do nothing.
        var effect = currentConsumable.transform.FindChild("effect");
        if (ae.stringParameter == "destroy_prop")
        {
            Destroy(currentConsumable);
            currentConsumable = null;
            propActive = false;
        }
        else if (effect != null)
        {
            switch (ae.stringParameter)
            {
                case "fire":
                    effect.GetComponent<Effect>().Fire();
                    break;
                default:
                    break;
            }
        }
    }
    //--------------------------------------------------------------------------------
    void OnDestroy()
    {
		// Mirrors AddEvents so the messenger stops calling handlers on this destroyed object.
		NUBroadcastMessenger<float>.RemoveListener("DragItemDropped", DragItemDroppedHandler);
		NUBroadcastMessenger<float>.RemoveListener("DragItemStart", DragItemStartHandler);
		NUBroadcastMessenger<AnimationEvent>.RemoveListener("animation_event", AnimationEventHandler);
		NUBroadcastMessenger.RemoveListener( "kill_prop", KillProp );
    }
    //--------------------------------------------------------------------------------
	void Update()
	{
		
	}
	//--------------------------------------------------------------------------------
	Transform FindChildTransformRecursive(string name, Transform t)
	{
		// Depth-first search: it checks the node itself, then each child subtree in order, and
		// returns the first match or null.
		if (t.name == name)
			return t;
		foreach (Transform childTransform in t)
		{
			Transform foundTransform = this.FindChildTransformRecursive(name, childTransform);
			if (foundTransform != null)
			{
				return foundTransform;
			}
		}
		return null;
	}
	//--------------------------------------------------------------------------------
	void SetupReferences()
	{
		ngui_root = GameObject.Find("UI Root (2D)");
		// If either switcher is missing under the UI root, the null result makes the .gameObject
		// access throw.
		prop_item_switcher = FindChildTransformRecursive("prop_item_switcher", ngui_root.transform).gameObject;
		clothing_item_switcher = FindChildTransformRecursive ("clothing_item_switcher", ngui_root.transform).gameObject;
		active_item_switcher = prop_item_switcher;
		prop_icon = prop_item_switcher.transform.Find("prop_icon").GetComponent<UI2DSprite>();
		clothing_icon = clothing_item_switcher.transform.Find("clothing_icon").GetComponent<UI2DSprite> ();
		// The count label is taken from the prop switcher, even for clothing categories.
		item_count = prop_item_switcher.transform.Find("item_count").GetComponent<UILabel>();
		
	}
	//--------------------------------------------------------------------------------
	void AddEvents()
	{
		// Drag start and drop arrive as float messages, and the handlers ignore the value.
		NUBroadcastMessenger<float>.AddListener("DragItemDropped", DragItemDroppedHandler);
		NUBroadcastMessenger<float>.AddListener("DragItemStart", DragItemStartHandler);
		NUBroadcastMessenger<AnimationEvent>.AddListener("animation_event", AnimationEventHandler);
		NUBroadcastMessenger.AddListener( "kill_prop", KillProp );
	}
	//--------------------------------------------------------------------------------
	void KillProp()
	{
		// Forgets the prop without destroying it, unlike DestroyCurrentConsumable.
		_propActive = false;
		_currentConsumable = null;
	}
	#endregion
	//--------------------------------------------------------------------------------
	public bool propActive
	{
		get{ return _propActive; }
		set{ _propActive = value; }
	}
	//--------------------------------------------------------------------------------
	public bool isDraggingItem{ get{ return _isDraggingItem; } }
	//--------------------------------------------------------------------------------
	public GameObject currentConsumable
	{
		get{ return _currentConsumable; }
		set{ _currentConsumable = value; }
	}
	//--------------------------------------------------------------------------------
	public void DestroyActiveObject()
	{
		// Destroys the prop but, unlike DestroyCurrentConsumable, leaves propActive unchanged.
		Destroy( currentConsumable );
		currentConsumable = null;
	}
	//--------------------------------------------------------------------------------
	void DragItemStartHandler(float val)
	{
		// Stores the icon's start position, chosen by switcher name, so the drop handler can snap
		// it back.
		_isDraggingItem = true; 
		//--------------------------------------------------------------------------------
		// STORE PROP INITIAL POSITION
		if (active_item_switcher.name == "clothing_item_switcher")
		{
			dragItemInitPos = clothing_icon.transform.position;
		} else {
			dragItemInitPos = prop_icon.transform.position;
		}
		//--------------------------------------------------------------------------------
		NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play( "Audio/sfxDragItem" );
	}
	//--------------------------------------------------------------------------------
	void DragItemDroppedHandler(float val)
	{
		//--------------------------------------------------------------------------------
		// CHECK ENERGY
		bool hasEnough = true;
		// Items in the energy category may still be used when the avatar's energy is below 0.05.
		bool energyItem = false;
		// Clamps the shared index in case the list shrank: with 3 items, index 5 becomes 2. With
		// an empty list it becomes -1 and the lookup below throws.
		if(gm.currentInventoryItem > inventory_items.Count-1)
		{
			gm.currentInventoryItem = inventory_items.Count-1;
		}
		NUItem provItem = inventory_items[gm.currentInventoryItem];
		foreach( NUInventoryCategory cat in provItem.categories)
		{
			if(cat.id=="energy")
			{
				energyItem = true;
				break;
			}
		}


		// Example: energy 0.03 with a non-energy item gives hasEnough false, while the same energy
		// with an energy item proceeds.
		if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().energy < 0.05f && !energyItem )
		{
			// CANCEL USE
			hasEnough = false;
		}
		//--------------------------------------------------------------------------------
		// RESET DRAG ITEM POSITION	
		if (active_item_switcher == prop_item_switcher)
		{
			// The icon returns to its start position whether or not the use goes through.
			prop_icon.transform.position = dragItemInitPos;
		} else {
			clothing_icon.transform.position = dragItemInitPos;
		}
		//--------------------------------------------------------------------------------
		// EMIT SMOKE
		GameObject smoke = (GameObject) Instantiate( Resources.Load("smoke_pop_particle_emitter") );	
		// The smoke is destroyed after 1.5 seconds, whatever the outcome.
		Destroy( smoke, 1.5f );
		
		smoke.transform.localPosition = Vector3.zero;

		// The icon's position is passed through ScreenToWorldPoint, then z is forced to -2 so the
		// smoke sits at a fixed depth.
		smoke.transform.position = Camera.main.ScreenToWorldPoint(prop_icon.transform.position);
		Vector3 temp_pos = new Vector3(smoke.transform.position.x , smoke.transform.position.y , -2 );
		smoke.transform.position = temp_pos;

		// FINISHED DRAGGING
		_isDraggingItem = false;
		
		//--------------------------------------------------------------------------------
		// Load New Item
		Debug.Log ( "prop to load : " + gm.currentInventoryItem );
		Debug.Log( "inventory size : " + inventory_items.Count );

		activeItemName = inventory_items[gm.currentInventoryItem].id;

		Debug.Log("ITEM NAME XXXXXXXXXXX : " + activeItemName);
		// The item is looked up again by id through the inventory, and the tags of this lookup
		// decide the permanent handling below.
		NUItem item = gm.inventory.GetItemById(activeItemName);
		string itemName  = inventory_items[gm.currentInventoryItem].id;
		Debug.Log("ITEM NAME to load XXXXXXXXXXX : " + itemName);

		Vector3 touch_pos =  new Vector3(Input.GetTouch(0).position.x,Input.GetTouch(0).position.y);

		//--------------------------------------------------------------------------------
		// DONT LOAD PROP IF NO ENERGY
		if(!hasEnough)
		{		
			// Without enough energy the drop ends here: a speech bubble shows for 5 seconds, a
			// buzzer plays and nothing is counted down.
			NUBroadcastMessenger<string, float>.Broadcast("BrainlingSpeechBubble", "I just don't feel like it, sorry!", 5, MessengerMode.DONT_REQUIRE_LISTENER);
			
			// PLAY SOUND
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play( "Audio/sfxBuzzer" );

			return;
		}

		// TUTORIAL USE ITEM

		NUBroadcastMessenger<NUItem>.Broadcast("UseItem", cItem);


		// PLAY SOUND
		NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play( "Audio/sfxNewRecord" );

		// DECREMENT ITEM COUNTER IF NOT A PERMANENT ITEM
		if( !item.ItemHasTag("permanent") && hasEnough)
		{
			
			// For a non-permanent item, ManageItemAmount re-reads the amount, redraws the count
			// and, when it is zero, removes the item and moves the selection.
			ManageItemAmount( gm.currentInventoryItem );
			
		}
		else if (item.ItemHasTag("permanent") && hasEnough)
		{
			// Permanent items are not counted down, and the bonus popup follows after 0.5 seconds.
			Invoke("ClothDropHandler",0.5f);
		}
		//--------------------------------------------------------------------------------
	}
	//--------------------------------------------------------------------------------
	public void ClothDropHandler()	
	{
		// CancelInvoke with no arguments cancels every pending Invoke on this component.
		base.CancelInvoke();
		GameObject ClothEffect = (GameObject) Instantiate( Resources.Load("ItemHUDStatPopup") );
		ItemStatFloatScript popupScript = ClothEffect.GetComponent<ItemStatFloatScript>();
		Destroy( ClothEffect, 5f );
		// The integer Random.Range excludes its maximum, so the bonus is 1, 2 or 3. For example, 2
		// shows +2% and adds 0.02 to BonusAgeYears.
		int  ageRandomiser = UnityEngine.Random.Range(1,4);
		popupScript.InitIcon("brain_age_brain");
		popupScript.InitLabel("+" + System.Convert.ToString(ageRandomiser) + "%");
		NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BonusAgeYears += System.Convert.ToSingle(ageRandomiser)*0.01f;

	}
	//--------------------------------------------------------------------------------
	private void ManageItemAmount( int currentItem )
	{
		//--------------------------------------------------------------------------------
		// UPDATING ITEM SPRITE
		UI2DSprite currentSprite = prop_icon;
		//--------------------------------------------------------------------------------
		Debug.Log("ManageItemAmount : currentItem : " + currentItem);
		// MANAGE CURRENT IT CHANGE
		if (currentItem > inventory_items.Count-1) currentItem = inventory_items.Count - 1;
		// The clamp above changes only the local parameter, and gm.currentInventoryItem keeps its
		// old value.
		NUItem item = inventory_items[ currentItem ] ;
		cItem = item;//i need to store the item so it can be used later...:')
		//--------------------------------------------------------------------------------
		activeItemName = inventory_items[currentItem].id;
		
		// TUTORIAL: CHECK FOR APPLE
		if( NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive() && NUSingletonMonoBehaviour<MPBTutorialManager>.Instance._state == "FeedApple" )
		{
			// In the FeedApple tutorial step, the indicator shows only while the item with this id
			// is selected.
			if(activeItemName == "m2ogZeP2SD")
			{
				NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "FeedApple", "show");
			}
			else
			{
				NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "FeedApple", "hide");
			}
		}
		else if( NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive() && NUSingletonMonoBehaviour<MPBTutorialManager>.Instance._state == "PlaceClothingOnBrainling" )
		{
			// The clothing step uses the FeedApple indicator name with its own item id.
			if(activeItemName == "bwX6mGtkGs")
			{
				NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "FeedApple", "show");
			}
			else
			{
				NUBroadcastMessenger<string, string>.Broadcast("TutorialIndicatorUpdate", "FeedApple", "hide");
			}
		}
		//--------------------------------------------------------------------------------
		//ENABLE DRAG DROP
		if( !currentSprite.enabled )
		{
			// Turns the icon and its drag component back on if the sprite was disabled.
			currentSprite.GetComponent<UIDragDropItem>().enabled = true;
			currentSprite.enabled = true;
		}
		//--------------------------------------------------------------------------------
		currentSprite.transform.localScale = Vector3.zero;
		// Each time an item is drawn, the icon pops from scale zero to one over 0.35 s with a
		// bounce ease.
		TweenParms invparms = new TweenParms();
		invparms.Prop( "localScale", Vector3.one );
		invparms.Ease(EaseType.EaseOutBounce);
		HOTween.To( currentSprite.transform , 0.35f, invparms  );
		//--------------------------------------------------------------------------------
		int amount = gm.inventory.GetItemAmount(inventory_items[currentItem]);
		UIDragDropItem dragDrop = currentSprite.GetComponent<UIDragDropItem>();
		//--------------------------------------------------------------------------------
		if( amount > 0 )
		{
			//--------------------------------------------------------------------------------
			// UPDATE IMAGE
			foreach( NUAssetContainer asset in item.assets )
			{
				// Only an icon asset stored as an atlas is loaded. The sprite is sized at 1.5
				// times its texture, so 64x64 becomes 96x96.
				if( asset.id == NUAssetContainer.Identifier.Icon && asset.type == NUAssetContainer.Type.Atlas )
				{
					Debug.Log( "DragDropItemManager : ManageItem : load icon : " + asset.assetRef );
					currentSprite.sprite2D = Resources.Load<Sprite>(asset.assetRef);
					currentSprite.width = (int)(currentSprite.sprite2D.texture.width * 1.5f);
					currentSprite.height = (int)(currentSprite.sprite2D.texture.height * 1.5f);
					currentSprite.MarkAsChanged();
				}
			}
			//--------------------------------------------------------------------------------
			if(!dragDrop.enabled){ dragDrop.enabled = true; }
			item_count.text = gm.inventory.GetItemAmount(inventory_items[currentItem]).ToString(); 
		} 
		else 
		{
			// In the empty state the inventory_empty sprite is shown, the count reads 0 and
			// dragging is disabled.
			currentSprite.sprite2D = Resources.Load<Sprite>("inventory_empty");
			currentSprite.width = (int)(currentSprite.sprite2D.texture.width * 1.5f);
			currentSprite.height = (int)(currentSprite.sprite2D.texture.height * 1.5f);
			currentSprite.MarkAsChanged();
			item_count.text = "0"; 
			dragDrop.enabled = false;

			// The used-up item is removed and the list is reloaded by the current room's tag.
			// SwitchItem(0) then takes its left branch: it moves the shared index back one (or
			// wraps from 0 to the last item) and redraws. If the reloaded list is empty, it
			// returns without drawing.
			gm.inventory.RemoveItem( inventory_items[currentItem] );
			inventory_items = gm.inventory.GetItemsByTag(gm.currentRoom);

			SwitchItem(0);
		}
	}
	//--------------------------------------------------------------------------------
	private void  DestroyCurrentConsumable()
	{
		// Clears propActive as well as destroying the prop, unlike DestroyActiveObject.
		_propActive = false;
		Destroy( currentConsumable );
		currentConsumable = null;
	}
	//--------------------------------------------------------------------------------
	public void ChangeItemTypeByTag( string item_category , string item_tag)
	{

		Debug.Log ( "DragAndDropManager : ChangeItemTypeByTag : item_category : " + item_category );
		Debug.Log ( "DragAndDropManager : ChangeItemTypeByTag : item_tag : " + item_tag );
		
		//--------------------------------------------------------------------------------
		// TUTORIAL: CELEBRATE "FIND BRAINLING CLOTHES" SCENARIO
		NUBroadcastMessenger<string>.Broadcast( "TutorialEvent", "ClothingCategorySelected" );
		//--------------------------------------------------------------------------------

		inventory_items = gm.inventory.GetItemsByCategoryAndTag(item_category,item_tag);

		Debug.Log("FETCHED INVENTORY ITEMS : " + inventory_items.Count);
		
		// Any spawned prop is removed before the new list is shown.
		DestroyCurrentConsumable();
		if (inventory_items.Count > 0)
		{
			// Shows the first item of the new list. gm.currentInventoryItem is not reset here, so
			// SwitchItem continues from the previous shared index.
			ManageItemAmount( 0 );		
			EnableSwitcherFunctionality ( true );
		}
		else
		{
			EnableSwitcherFunctionality ( false );
		}
	}
	//--------------------------------------------------------------------------------
	public void ChangeItemType( string item_category)
	{
		// Unlike ChangeItemTypeByTag, this keeps the shared index and lets ManageItemAmount clamp
		// it.
		inventory_items = gm.inventory.GetItemsByTag(item_category);
		
		DestroyCurrentConsumable();
		if (inventory_items.Count > 0)
		{
			ManageItemAmount( gm.currentInventoryItem );
			
			EnableSwitcherFunctionality ( true );
		}
		else
		{
			EnableSwitcherFunctionality ( false );
		}
	}
	//--------------------------------------------------------------------------------
	void EnableSwitcherFunctionality( bool active )
	{
		// The arrows and icon are looked up by name under the prop switcher on every call. The
		// count label is hidden only in the dressing room.
		GameObject larrow = prop_item_switcher.transform.Find("larrow_btn").gameObject;
		GameObject rarrow = prop_item_switcher.transform.Find("rarrow_btn").gameObject;
		GameObject propIcon = prop_item_switcher.transform.Find("prop_icon").gameObject;
		
		if(gm.currentRoom != "dressingroom" )
		{
			prop_item_switcher.transform.Find("item_count").gameObject.SetActive(true);
		}
		else
		{
			prop_item_switcher.transform.Find("item_count").gameObject.SetActive(false);
		}


		// With active false, the switcher shows no arrows and no icon.
		larrow.SetActive( active );
		rarrow.SetActive( active );
		propIcon.SetActive( active );
	}
	//--------------------------------------------------------------------------------
	public void SwitchRooms( string room)
	{

		// The dressing room shows shirts from the clothing category. Every other room lists items
		// tagged with gm.currentRoom, not with the room argument.
		switch(  room)
		{
		case "dressingroom":


			ChangeItemTypeByTag("clothing", "shirt");
			break;
			
		default:
			item_count.text = string.Empty;
			active_item_switcher = prop_item_switcher;
			ChangeItemType( gm.currentRoom );  
			break;
		}
	}
	//--------------------------------------------------------------------------------
	public void SwitchItem( int val )
	{
		// An empty list leaves the index and display unchanged.
		if( inventory_items.Count == 0 ) return;
		
		
		// A val of 1 moves right and any other value moves left, and both ends wrap. With 4 items,
		// index 3 goes right to 0, and index 0 goes left to 3.
		if( val == 1 ) //Right
		{
			if( gm.currentInventoryItem < inventory_items.Count - 1 )
			{
				gm.currentInventoryItem++;
			}
			else
			{
				gm.currentInventoryItem = 0;
			}
		}
		else //Left
		{
			if( gm.currentInventoryItem > 0 )
			{
				gm.currentInventoryItem--;
			}
			else
			{
				gm.currentInventoryItem = inventory_items.Count - 1;
			}
		}
		ManageItemAmount( gm.currentInventoryItem );
		
	}
}
