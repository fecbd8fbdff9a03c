/*
 * Builds the inventory page. Awake records screen metrics, routes NGUI's generic events to this
 * object and finds the category icon. Start shows the icon for the current room and lays out the
 * room's items. LayoutItems clears the holder, creates one inventory_item prefab per item tagged
 * with gm.currentRoom, names it item_<index> and places it in a three-column grid. Clicking a cell
 * parses that index from its name into GameManager.currentInventoryItem, and other buttons go to
 * ManageSharedGUIEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Parse;


public class InventoryPageManager : Manager 
{
	NUItemInventory inventory;
	public GameObject inventoryHolder;

	public Transform ngui;
	
	public int pivotX;
	private int pivotCount;
	public UIAtlas atlas;
	public Vector2 itemSpacing = Vector2.zero;
	public UILabel debug_txt;
	
	private UISprite itemSprite;
	private int scrollPos;
	private int categoryNum;
	private bool is_scrolling;
	private List<NUItem> inventory_items;
	/// <summary>
	/// Cells per grid row: LayoutItems starts a new row after column_count entries.
	/// </summary>
	private int column_count = 3;
	
	//--------------------------------------------------------------------------------
	private GameObject current_inventory_item;

	private float screen_width;
	private float screen_aspect_ratio;

	private Transform category_icon;
	//--------------------------------------------------------------------------------
	private Dictionary<string, string> categoryIconNames = new Dictionary<string, string>();
	//--------------------------------------------------------------------------------
	void Awake()
	{
		screen_width = Screen.width;
		// Height over width, so a 2048x1536 screen gives 0.75.
		screen_aspect_ratio = (float)Screen.height/ (float)Screen.width;

		UICamera.genericEventHandler = gameObject;
		gm = GameManager.Instance;

		category_icon = ngui.Find("Camera/Anchor/foregroundImages/category_icon");
	}
	//--------------------------------------------------------------------------------
	void Start()
	{
		SetupCategories();
		Debug.Log("CAMERA ASPECT RATION : " + screen_aspect_ratio);
		UIWidget w = inventoryHolder.GetComponent<UIWidget>() ;
		
		Rect box;
		
		box = new Rect();	


		// Only the child of category_icon named after the current room is switched on. A room
		// without such a child shows no icon.
		Transform current_category = category_icon.Find(gm.currentRoom);
		if(current_category != null)
		{
			category_icon.Find(gm.currentRoom).gameObject.SetActive(true);
		}

		inventory = NUSingleton<NUItemInventory>.Instance;
		
		// Items are read from the inventory assigned just above, so that assignment must stay
		// before this call.
		LayoutItems("Accessories");

	}
	private void SizeTest()
	{
	}
	//--------------------------------------------------------------------------------
	void OnDestroy()
	{
		Debug.Log ( "Inventory destroyed" );
	}
	//--------------------------------------------------------------------------------
	private void SetupCategories()
	{
		categoryIconNames.Add( "something", "footer_icon_building" );
		categoryIconNames.Add( "restaurant", "footer_icon_fork" );
		categoryIconNames.Add( "shower", "footer_icon_shower" );
		categoryIconNames.Add( "fun", "footer_icon_joystick" );
		categoryIconNames.Add( "control", "footer_icon_skull" );
	}
	
	protected override void ManageGUIEvent( Transform button )
	{
		string button_name = button.name;
		Debug.Log("InventoryManager : GUI EVENT : button : " + button_name);
		// Any button whose name contains item is treated as a grid cell. Its index is the text
		// after the first underscore, so item_4 gives 4. A name with no number in that position
		// makes the split lookup or int.Parse throw.
		if( button_name.Contains( "item" ) )
		{
			NUItem item = button.GetComponent<NUInventoryComponent>().item;
			Debug.Log( "ITEM CLICKED : " + item );

			// GET CURRENT ITEM INDEX			
			string[] split_name = button_name.Split( '_' );
			Debug.Log( "split_name : " + split_name[1] );
			int item_number =  int.Parse( split_name[1] );
			// Stores the choice in the shared index that DragDropItemManager reads.
			gm.currentInventoryItem = item_number;

		}
		else
		{			
			ManageSharedGUIEvent( button );
		}
	}
	
	private void ScrollCompleteHandler()
	{
		is_scrolling = false;
	}
	
	#region UPDATE
	void Update()
	{
		
	}
	#endregion
	//--------------------------------------------------------------------------------
	public void LayoutItems( string category )
	{
		// Old cells are removed first. Destroy takes effect at the end of the frame, so they stay
		// children until then.
		ClearCurrentItems();
		
		int countX = 0;
		int countY = 0;
		
		Vector2 itemSpacing = Vector2.zero;

		SwapFooterIcons();

		inventory_items = inventory.GetItemsByTag( gm.currentRoom );

		int count = 0;
		Debug.Log( "count x : " + countX + ", count y : " + countY );
		foreach( NUItem item  in inventory_items )
		{
			
			
			// CREATE INVENTORY ITEM
			GameObject inventory_item = (GameObject) Instantiate( Resources.Load("inventory_item"), Vector3.zero, Quaternion.identity);
			NUInventoryComponent inventory_component = inventory_item.AddComponent<NUInventoryComponent>() ;
			inventory_component.item = item;
			inventory_component.populateItem();
			inventory_item.transform.parent = inventoryHolder.transform;
			inventory_item.transform.localScale = new Vector3( 0.8f, 0.8f, 0.8f);

			// Cells sit 110 units apart, and the negative y makes rows go downward. The fifth item
			// (count 4) lands at column 1, row 1, which is (110, -110).
			inventory_item.transform.localPosition = new Vector3( countX * 110, -countY * 110, 0f) ;

			// The name carries the list index that ManageGUIEvent parses back.
			inventory_item.name = "item_" + count;
			count++;
			
			//----------------------------------------
			// LAYOUT LOGIC
			Debug.Log ( "countx : " + countX +  ", column count : " + column_count);

					// After the last column, x resets to 0 and y advances a row.
					if( countX == column_count -1 )
					{
						countX = 0;
						countY++;
					}
					else
					{
						countX++;
					}
			//----------------------------------------
		}
	}
	//--------------------------------------------------------------------------------
	private void SwapFooterIcons()
	{
	
	}
	//--------------------------------------------------------------------------------
	private void ClearCurrentItems()
	{
		// Removes every cell currently under the holder.
		foreach( Transform  inv_item in inventoryHolder.transform)
		{
			Destroy( inv_item.gameObject );
		}
	}
}
