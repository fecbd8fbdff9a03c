/*
 * Runs the store scene as a Manager subclass. Awake caches widgets, singletons and the hidden
 * preview window. Start fills guiElements and opens the page given by gm.storeState, so
 * CreateButtonReferences has to run before SetStoreState. Store state 0 is the shop page, 1 a
 * category item list and 2 the coin page; SetStoreState toggles pages and buttons, tweens the
 * header icon and frame heights, and refreshes the coin label. Clicks arrive through
 * ManageGUIEvent, which handles navigation, clothing previews and coin purchases and passes other
 * names to ManageSharedGUIEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;


public class StorePageManager : Manager
{

	public UIAnchor anchor;
	public GameObject item_prefab;
	public int activeStoreState;
	public int activeCategory;
	public UIAtlas atlas;


	private GameObject activePage;
	private GameObject activeCategoryTitle;

	public GameObject background_gradient;
	public GameObject foreground_frame;

	private UISprite frameWidget;
	private UISprite backgroundWidget;

	/// <summary>
	/// SetStoreState indexes entries 0 to 2 as the shop, category list and coin pages, so three
	/// entries are needed.
	/// </summary>
	public GameObject[] storePages;
	public GameObject[] storeTitles;
	

	private int initialYPos = -475;
	private int initialXPos = 450;

	private Dictionary<string, Transform> guiElements = new Dictionary<string, Transform > ();
	public UILabel coin_amount;
	private Animation coin_amount_anim;

	private NUItemDatabase itemDB;
	private NUItemInventory inventory;

	private GameObject preview_window;

	public Vector4[] clippingPanelScale;
	/// <summary>
	/// Indexed by store state: x is the frame height and y the background height that ExpandFrame
	/// tweens to.
	/// </summary>
	public Vector2[] frameScales;

	private Transform ngui_root;
	private UIScrollView item_container;
	private UIDragScrollView store_itemShop;

	public ParticleSystem burstCoinEmitter;

	void Awake()
	{

		// gm is set here because the inherited drag, drop and shared button handlers read it.
		gm = GameManager.Instance;
		
		// Makes this object NGUI's generic event handler, so the inherited OnClick, OnDragStart
		// and OnDrop receive events.
		UICamera.genericEventHandler = gameObject;
	
		frameWidget = foreground_frame.GetComponent<UISprite> ();
		backgroundWidget = background_gradient.GetComponent<UISprite> ();

		itemDB = NUSingleton<NUItemDatabase>.Instance;
		inventory = NUSingleton<NUItemInventory>.Instance;
		
		ngui_root = GameObject.Find ("storeGUI").transform;
		preview_window = FindChildTransformRecursive ("preview_window", ngui_root).gameObject;
		// The preview stays hidden until the item_image of a clothing or headgear item is clicked.
		preview_window.SetActive (false);

		coin_amount_anim = coin_amount.transform.parent.GetComponent<Animation> ();


	}

	void Start ()
	{
		CreateButtonReferences ();
		SetStoreState (gm.storeState);

		NUBroadcastMessenger<string, string>.AddListener ("RealProductStatus", PurchaseStatusNotificationHDLR);
	
	}

	void OnDestroy ()
	{
		NUBroadcastMessenger<string, string>.RemoveListener ("RealProductStatus", PurchaseStatusNotificationHDLR);
	}

	public void PurchaseStatusNotificationHDLR (string productId, string status)
	{
		switch (status) {
		// Only a successful real-money purchase triggers the coin burst and sound; "Started",
		// "Cancelled" and "Failed" are ignored here.
		case "Success":
			burstCoinEmitter.Play ();
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play ("Audio/SFX/SFX/sfxCoins");
			break;
		default:
			break;

		}
	}

	private void CreateButtonReferences ()
	{
		// Paths are relative to the anchor. SetStoreState, TransitionHeader and ManageGUIEvent
		// read these keys directly from the dictionary.
		guiElements ["back_button"] = anchor.transform.FindChild ("foregroundImages/btn_back");
		guiElements ["close_button"] = anchor.transform.FindChild ("foregroundImages/btn_close");
		guiElements ["coins_button"] = anchor.transform.FindChild ("foregroundImages/btn_buyCoins");
		guiElements ["store_titles"] = anchor.transform.FindChild ("foregroundImages/store_titles");
		guiElements ["cart_button"] = anchor.transform.FindChild ("foregroundImages/btn_cart");
		guiElements ["store_item"] = FindChildTransformRecursive ("store_item", ngui_root);
		guiElements ["item_list"] = FindChildTransformRecursive ("item_list", ngui_root);
		store_itemShop = FindChildTransformRecursive ("store_itemShop", ngui_root).GetComponent<UIDragScrollView> ();

		guiElements ["shop_header"] = anchor.transform.FindChild ("foregroundImages/headers/header_shop");
		guiElements ["coins_header"] = anchor.transform.FindChild ("foregroundImages/headers/header_coins");


		guiElements ["shop_icon"] = anchor.transform.FindChild ("foregroundImages/headers/header_shop/icon");
		guiElements ["coins_icon"] = anchor.transform.FindChild ("foregroundImages/headers/header_coins/icon");
	}

	public void SetStoreState (int storeState, string category = "")
	{

		switch (storeState) {
		case 0:
		case 2:
			// For state 0 only page 0 shows and for state 2 only page 2; page 1 is hidden in both
			// cases.
			storePages [0].SetActive (storeState == 0 ? true : false);
			storePages [1].SetActive (storeState == 0 ? false : false);
			storePages [2].SetActive (storeState == 0 ? false : true);

			guiElements ["back_button"].gameObject.SetActive (false);
			guiElements ["store_titles"].gameObject.SetActive (false);
			// The cart button shows only on the coin page and leads back to the shop through
			// ManageGUIEvent.
			guiElements ["cart_button"].gameObject.SetActive (storeState == 2 ? true : false);
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play ("Audio/coinShop");
			break;
		case 1:
			storePages [0].SetActive (false);
			storePages [1].SetActive (true);
			storePages [2].SetActive (false);
			guiElements ["back_button"].gameObject.SetActive (true);
			guiElements ["store_titles"].gameObject.SetActive (true);
			guiElements ["cart_button"].gameObject.SetActive (false);
			SetItemCategory (category);
			break;
		}

		// States outside 0 to 2 match no case, so the pages stay as they were while the header,
		// frame and label still update.
		TransitionHeader (storeState);
		ExpandFrame (storeState);
		coin_amount.text = inventory.GetNumberOfCredits ().ToString ();
		
	}

	public void SetItemCategory (string category = "")
	{
		// Looks up the child "title_" + category, e.g. "title_hats" for "hats". The previous title
		// is hidden so only one title shows at a time.
		GameObject cat = guiElements ["store_titles"].FindChild ("title_" + category).gameObject;
		if (activeCategoryTitle != null) {
			activeCategoryTitle.SetActive (false);
		}

		cat.SetActive (true);
		activeCategoryTitle = cat;
		
		Debug.Log ("Populate items!!! : " + category) ;

		PopulateItems (category);

	}

	void Update ()
	{
		// The label is refreshed every frame, so credit changes made elsewhere also show.
		coin_amount.text = inventory.GetNumberOfCredits ().ToString ();

	}




	private void PopulateItems (string cat)
	{
		List<NUItem> items = itemDB.GetItemsByCategory (cat);

		int i = 0;
		float ypos = 120;

		foreach (Transform child in guiElements["item_list"]) {
			// Old rows are removed before the new list is built, and the scroll view is reset to
			// its start.
			GameObject.Destroy (child.gameObject);
		}

		guiElements ["item_list"].GetComponent<UIScrollView> ().ResetPosition ();
			

		foreach (NUItem item in items) {
			GameObject go = (GameObject)GameObject.Instantiate (item_prefab, Vector3.zero, Quaternion.identity);			
			NUItemComponent nuItem = go.GetComponent<NUItemComponent> ();
			

			// When the A/B tester has a value for this item id, it replaces the shared item's cost
			// before the row is populated. The row and later purchases then use that cost.
			string newCost = NUSingleton<MPBABTester>.Instance.GetValueForKey (item.id);
			if (newCost != null) item.cost =  System.Convert.ToInt16( newCost );


			nuItem.item = item;
			nuItem.PopulateItem ();


			
			go.transform.parent = guiElements ["item_list"].transform;
			go.transform.localScale = Vector3.one;
			

			// Rows stack downward 120 units apart: i runs 0, -1, -2, which gives y positions 0,
			// -120 and -240.
			go.transform.localPosition = new Vector3 (0, i * ypos, 0);
			i --;



		}

		guiElements ["item_list"].GetComponent<UIPanel> ().Refresh ();

	
	}
	
	protected override void ManageGUIEvent (Transform button)
	{

		string category = "";
		string btn_name = button.name;
		string btn_code = string.Empty;

		// btn_code holds the first eight characters. For "category_hats" it is "category", and the
		// category "hats" is taken from index 9, past the separator.
		if (btn_name.Length > 7) {
			btn_code = btn_name.Substring (0, 8);
		}

		if (btn_name == "btn_back") {
			SetStoreState (0);						
		}
		else if (btn_code == "category") {
			category = btn_name.Substring (9, btn_name.Length-9);
			SetStoreState (1, category);


		}
		else if (btn_name == "btn_buyCoins") {

			SetStoreState (2);
		}
		else if (btn_name == "btn_buyNow") {

		}
		else if (btn_name == "btn_cart") {
			SetStoreState (0);
		}
		else if (btn_name == "btn_close_preview") {

			preview_window.SetActive(false);
			NUBroadcastMessenger.Broadcast("RestoreClothing");

		}
		else if (btn_name == "item_image") {

			// An item_image's parent row carries the NUItemComponent with the item.
			NUItemComponent i = button.transform.parent.GetComponent<NUItemComponent> ();

			bool isClothing = false;
			// A match on either "clothing" or "headgear" in any category opens the preview.
			foreach (NUInventoryCategory c in i.item.categories) {
				if (c.id == "clothing" || c.id == "headgear") {
					isClothing = true;
				}
			}
		

			if (isClothing) {
				preview_window.SetActive (true);
				Debug.Log("SHOW PREVIEW WINDOW");
				NUBroadcastMessenger<NUItem>.Broadcast ("PreviewClothing", i.item);
			}
			


		}
		else if (btn_name == "btn_buy") {
			Debug.Log ("buy button clicked");
			string parent_name = button.transform.parent.name;

			NUItemComponent i = button.transform.parent.GetComponent<NUItemComponent> ();


			// The item is bought only when the credits cover its cost. It is added, the cost is
			// deducted and achievement events are logged; otherwise a buzzer plays. In both cases
			// the label refreshes and its animation replays.
			if (inventory.GetNumberOfCredits () >= i.item.cost) {

				NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play ("Audio/purchaseItem");
				inventory.AddItem (i.item);
				inventory.SubractCredits (i.item.cost);
				NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent ("coins_spent", i.item.cost);

										foreach (NUInventoryCategory c in i.item.categories) {
											if (c.id == "clothing") {
													NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent ("clothing_bought");
											}

											if (c.id == "headgear") {
													NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent ("brailing_purchased_headgear");
											}
										}
						
												// For an owned item tagged "permanent", the row's
												// buy button is destroyed at once.
												if ( inventory.GetNumberOfItemsByItemId (i.item.id) > 0  && i.item.ItemHasTag("permanent") ) {
													DestroyImmediate (button.gameObject);
												}

			} else {
				NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play ("Audio/sfxBuzzer");
			}

			coin_amount.text = inventory.GetNumberOfCredits ().ToString ();
			coin_amount_anim.Rewind ();
			coin_amount_anim.Play ();
			
			
		}else {
			// Remaining names such as btn_close or btn_inventory go to the shared handler in
			// Manager.
			ManageSharedGUIEvent (button);
		
		}


	}


	

	/// <summary>
	/// Depth-first search that checks t itself and then each child in order. It returns the first
	/// match, or null when none exists.
	/// </summary>
	Transform FindChildTransformRecursive (string name, Transform t)
	{
		if (t.name == name) {
			return t;
		}


		foreach (Transform child in t) {
			Transform result = FindChildTransformRecursive (name, child);
			
			if (result != null) {
				return result;
			}
		}



		return null;
	}



	void frameTweenUpdate (TweenEvent data)
	{


	}



	void TransitionPages (int storeState = 0)
	{

		ExpandFrame (storeState);


	}

	void ExpandFrame (int storeState = 0)
	{

		// Both the frame and the background ease to the state's heights, cast to int, over 0.5
		// seconds.
		TweenParms parms = new TweenParms ().Prop ("height", (int) frameScales [storeState].x).Ease (EaseType.EaseOutBack);
		HOTween.To (frameWidget, 0.5f, parms);

		TweenParms parms2 = new TweenParms ().Prop ("height", (int) frameScales [storeState].y).Ease (EaseType.EaseOutBack);
		HOTween.To (backgroundWidget, 0.5f, parms2);
	}

	void TransitionHeader (int storeState = 0)
	{
		
		Transform activeIcon = null;

		if (storeState == 0 || storeState == 1) {

			// Returns early when the shop header is already showing, so moving between states 0
			// and 1 does not replay the icon tween.
			if( guiElements ["shop_header"].gameObject.activeInHierarchy) return;

			guiElements ["shop_header"].gameObject.SetActive (true);
			activeIcon = guiElements ["shop_icon"];

			guiElements ["coins_header"].gameObject.SetActive (false);
			
		} else {
			guiElements ["shop_header"].gameObject.SetActive (false);
			guiElements ["coins_header"].gameObject.SetActive (true);
			
			activeIcon = guiElements ["coins_icon"];
		}

		// The active icon restarts from zero scale and bounces to full size over 0.85 seconds.
		activeIcon.localScale = Vector3.zero;

		TweenParms parms = new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBounce);
		HOTween.To(activeIcon, 0.85f, parms);
			
	}

}
