/*
 * Drives one shop-catalog entry. Awake caches child widgets and wires the buy button, PopulateItem
 * draws name, cost, stats, ownership state and icon, and Update refreshes the owned count and
 * affordability each frame. PopulateItem must run after Awake and after item is assigned. Owned
 * counts come from the GameManager's inventory, while credits come from the NUItemInventory
 * singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NUItemComponent : MonoBehaviour {

	private NUItemInventory inventory;		
	
	//The item in the inventory being handled by this game object
	public NUItem item = new NUItem();

	//Representation of item in the scene
	private UILabel coinCount;
	private UI2DSprite icon;
	private UILabel name;
	private UIButton buy;
	private UILabel percent;
	private UISprite up_arrow;
	
	private Transform age_lock;
	private Transform icon_green;
	private Transform icon_purple;

	private UILabel item_count;

	private Animation icon_purple_pulse;
	private UILabel txt_age;
	private UILabel ageLabel;

	private List<EventDelegate> event_delegate_list = new List<EventDelegate>();
	private GameManager gm;
	
	private Transform icon_checkmark;

	// Use this for initialization
	void Awake () {
		gm = GameManager.Instance;
		// Children are found by fixed names and paths, so renaming one in the prefab makes Find
		// return null and the chained GetComponent throw here.
		name = transform.Find ("item_name").GetComponent <UILabel>();
		coinCount = transform.FindChild ("cost").GetComponent <UILabel>();

		icon_checkmark = transform.Find ("checkmark");
		
		icon_green = transform.Find ("item_status/icon_green");
		icon_purple = transform.Find ("item_status/icon_purple");
		icon_purple_pulse = icon_purple.GetComponent <Animation>();
		age_lock = transform.Find ("item_status/age_lock");
		txt_age = age_lock.transform.Find ("txt_age").GetComponent <UILabel>();
		item_count = icon_purple.transform.Find ("item_count").GetComponent <UILabel>();
		icon = transform.FindChild ("item_image").GetComponent <UI2DSprite>();
		buy = transform.FindChild ("btn_buy").GetComponent <UIButton>();
		ageLabel = transform.FindChild ("age").GetComponent <UILabel>();
		percent = transform.FindChild ("percent").GetComponent <UILabel>();
		up_arrow = transform.FindChild ("up_arrow").GetComponent <UISprite>();
		inventory = NUSingleton<NUItemInventory>.Instance;


		// All status icons start hidden, and PopulateItem decides which to show.
		icon_green.gameObject.SetActive (false);
		icon_purple.gameObject.SetActive (false);
		age_lock.gameObject.SetActive (false);

		UIEventListener.Get(buy.gameObject).onClick += OnBuyClick;
	}
	

	private void OnBuyClick(GameObject go)
	{
        // Read after the purchase has been counted elsewhere, so a permanent item owned once
        // removes its buy button, and an unowned item whose buy failed keeps its status icon.
        int currentInventory = gm.inventory.GetItemAmount (item);
		// Icons are switched only the first time the item becomes owned. Once purple is active,
		// later clicks just refresh the count and replay the pulse.
		if(!icon_purple.gameObject.activeSelf && currentInventory > 0){
			icon_green.gameObject.SetActive (false);
			icon_purple.gameObject.SetActive (true);
			age_lock.gameObject.SetActive (false);
		}	
		if(item.ItemHasTag("permanent") && currentInventory>0){
			buy.gameObject.SetActive (false);
			// After destruction, Unity's overloaded null comparison makes buy equal null, which is
			// what keeps Update from touching it.
			DestroyImmediate(buy.gameObject);
		}
		item_count.text = currentInventory+"";
		Debug.Log("ITEM PURCHASED -- SHOW PULSING ANIMATION");
		icon_purple_pulse.Rewind ();
		icon_purple_pulse.Play();
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	public void PopulateItem()
	{
		float percentGainedFromItem = 0;
		List<string> statusBars = new List<string>();
		string statusBarsName = string.Empty;
		int statusInc = 1;


		buy.GetComponent<UISprite>().depth = 30;

		up_arrow.gameObject.SetActive (false);
		ageLabel.gameObject.SetActive (false);
		percent.gameObject.SetActive (false);
		
		
		//convert item name to all caps

		name.text = item.name.ToUpper ();
		coinCount.text = item.cost.ToString ();
		percent.text = percentGainedFromItem.ToString ();

		foreach(var stat in item.stats){
			
			// When the player's age in years is below the required amount, the item is locked. For
			// example, amount 8 with age 6 shows the lock labelled 8 and hides buy, the green icon
			// and the checkmark. Convert.ToInt16 rounds the float to the nearest integer.
			if(stat.id == NUItemStat.Identifier.LvlRequired && txt_age!=null){
				int age = Convert.ToInt16(stat.amount);
				if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetIntAgeInYears() < age ){
					
					age_lock.gameObject.SetActive (true);
					txt_age.text = Convert.ToString(age);
					
					icon_green.gameObject.SetActive (false);
					buy.gameObject.SetActive (false);
					icon_checkmark.gameObject.SetActive (false);
				}
			
							
			}else if(stat.id == NUItemStat.Identifier.Age){
				// An Age stat shows as a percentage; for example, amount 12.6 rounds to 13 and
				// displays "+13%".
				int displayAgeInt = Convert.ToInt16(stat.amount);
				percent.text = "+" + displayAgeInt + "%";
				up_arrow.gameObject.SetActive (true);
				ageLabel.gameObject.SetActive (true);
				percent.gameObject.SetActive (true);

			}
		} 
		
		foreach(var stat in item.stats){

			if(stat.id != NUItemStat.Identifier.LvlRequired && stat.id != NUItemStat.Identifier.Age){
					
				// The remaining stats fill numbered slots in order. For example, Health,
				// LvlRequired, Joy put health in icon01 and happiness in icon02. The prefab
				// therefore needs one slot per such stat, or the chained GetComponent throws.
				UISprite uIbar = transform.FindChild("icon0"+statusInc).GetComponent <UISprite>();
				uIbar.gameObject.SetActive (true);
				statusInc++;
				percentGainedFromItem += stat.amount;
				
				if(stat.id == NUItemStat.Identifier.Health && uIbar!=null){
					uIbar.spriteName = "item_icon_health";
				}else if(stat.id == NUItemStat.Identifier.Joy && uIbar!=null){
					uIbar.spriteName = "item_icon_happiness";
				}else if(stat.id == NUItemStat.Identifier.Energy && uIbar!=null){
					uIbar.spriteName = "item_icon_energy";
				}else if(stat.id == NUItemStat.Identifier.Food && uIbar!=null ){
					uIbar.spriteName = "item_icon_hunger";							
				}

			}

		}

		/** 
		 *  Code to check status of Items and disable corresponding UI and colliders. 
		 **/	
		
		int currentInventory = gm.inventory.GetItemAmount (item);
		// Owned permanent items lose the buy button; owned consumables show the purple count;
		// unowned items show green unless age-locked.
		if (currentInventory > 0)
		{
			if(item.ItemHasTag("permanent")){
				DestroyImmediate(buy.gameObject);
			}else{
				Debug.Log(item.name.ToUpper()+"has been purchased: "+currentInventory+" times");
				icon_purple.gameObject.SetActive (true);
				Debug.Log ("is purple icon active : "+icon_purple.gameObject.activeSelf);

				item_count.text = currentInventory+"";
			}
		} else if (!age_lock.gameObject.activeSelf) {
			icon_green.gameObject.SetActive (true);
		}


		/** 
		 *  Set the Image for the Catalog Item 
		 **/

		foreach(var asset in item.assets){
			
			// Because every deserialized type is Atlas, any Icon asset qualifies, and if several
			// do, the last one wins. Resources.Load returns null for a missing path, leaving the
			// sprite empty.
			if(asset.id == NUAssetContainer.Identifier.Icon && asset.type == NUAssetContainer.Type.Atlas){
				icon.sprite2D = Resources.Load<Sprite>(asset.assetRef);
				icon.MakePixelPerfect();
				icon.MarkAsChanged();
			}
		}
		
	} 
	
	// Update is called once per frame
	void Update () 	
	{
		// Runs every frame, so the shown count follows purchases made anywhere.
		int currentInventory = gm.inventory.GetItemAmount (item);
		item_count.text = currentInventory+"";

		// Dims the buy button to 0.25 alpha and hides the checkmark while credits are below cost;
		// nothing here reverses this. The null test skips items whose button was destroyed.
		if (inventory.GetNumberOfCredits () < item.cost && buy != null)
		{
			UIWidget localUIWidget = buy.GetComponent<UIWidget>();
			localUIWidget.alpha = .25f;
			BoxCollider buyBoxCollider = buy.GetComponent<BoxCollider>();
			
			icon_checkmark.gameObject.SetActive(false);
		}	
		
	}
}
