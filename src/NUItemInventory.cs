/*
 * Keeps the player's item stacks, equipment slots, credit balance and lifetime counters, and
 * writes them to one JSON file after each change. Item stacks live in two matching collections:
 * the items list and itemCounts. Every method that adds, removes or consumes items updates both,
 * then calls SaveInventory. Equipped items are a slot-to-item map that lookups reach by slot
 * category or socket. The map and the slots are not saved, so they last only for the session.
 * Loading rebuilds stacks by looking up stored ids in NUItemDatabase, and it does this only when
 * the inventory is still empty.
 */
using UnityEngine;
using MiniJSON;
using System.IO;
using System.Collections.Generic;
using System;


	public class NUItemInventory : NUSingleton<NUItemInventory>{

	/// <summary>
	/// One entry per distinct item. How many of it the player holds is kept in itemCounts, not by
	/// repeating the entry.
	/// </summary>
	public System.Collections.Generic.List<NUItem > items;
	public System.Collections.Generic.List<NUInventorySlot > equipmentSlots;
	/// <summary>
	/// Slot-to-item map. A slot that was unequipped keeps its key with a null value. Not written by
	/// SaveInventoryToPersistantStore.
	/// </summary>
	private Dictionary<NUInventorySlot , NUItem> equipedItems;
	public Dictionary<String , string> equipedSlotsSimple;
	/// <summary>
	/// Amount held per item. Keys must match the entries in items, because RemoveItem and
	/// LoadInventoryFromPersistanStore change both together.
	/// </summary>
	private Dictionary<NUItem , int> itemCounts; 
	/// <summary>
	/// Running total consumed per item id. It is saved and loaded with the inventory.
	/// </summary>
	private Dictionary<string , int> consumedItems; 
	private int _credits;
	private int _totalCreditsEarned;
	private int _totalCreditsSpent;
	private int _totalNumberOfIAP;
	private int _totalNumberOfItemsPurchased;
	/// <summary>
	/// Kept apart from _credits and not written to the save file, so it resets whenever the object
	/// is rebuilt.
	/// </summary>
	private int _bonusCredits;
		public NUItemInventory(){
			items = new List<NUItem>();
			equipmentSlots = new List<NUInventorySlot>();
			equipedItems = new Dictionary<NUInventorySlot , NUItem>();
			itemCounts = new Dictionary<NUItem , int>();
			consumedItems = new Dictionary<string, int>();
			equipedSlotsSimple 	= new Dictionary<string , string>();		
			// Subscribed once, at construction. Purchase results arriving before this object
			// exists are not counted.
			NUBroadcastMessenger<string,string>.AddListener("RealProductStatus", PurchaseStatusNotificationHDLR);
		}

	// Helper Functions
	public void RunUnitTest(){
		// Assumes the data from PopulateTestDataSet is present. If food01 or an item in the r_arm
		// socket is missing, the lookup returns null and the following .name read throws.
		Debug.Log("---------------------------");
		Debug.Log("--- INVENTORY UNIT TEST ---");
		Debug.Log("---------------------------");
		Debug.Log("---------------------------");
		Debug.Log("--- CATEGORY:ACCESSORIES---");
		Debug.Log("---------------------------");
		foreach(NUItem item in  GetItemsByCategory("Accessories")){
			Debug.Log("-- Item Name "+item.name);
		}
		
		Debug.Log("---------------------------");
		Debug.Log("--- FOOD TEST           ---");
		Debug.Log("---------------------------");
		NUItem food_item1 = GetItemById("food01");
		Debug.Log("Number of "+food_item1.name+":"+GetItemAmount(food_item1));
		ConsumeItem(food_item1,2);
		Debug.Log("Number of "+food_item1.name+" - 2:"+GetItemAmount(food_item1));
		
		Debug.Log("---------------------------");
		Debug.Log("--- EQUIP TEST          ---");
		Debug.Log("---------------------------");
		foreach(NUItem item in  GetEquippedItemsByCagetory("Accessories")){
			Debug.Log("-- Item Name "+item.name);
		}
		
		Debug.Log("---------------------------");
		Debug.Log("--- EQUIP TEST LEFT ARM ---");
		Debug.Log("---------------------------");
		NUItem leftArmWeapon =GetEquippedItemBySocket("r_arm");
		Debug.Log("-- Item Name "+leftArmWeapon.name);
	}
	
	
	/// <summary>
	/// Edits the tags, name and id of the objects returned by NUItemDatabase, then adds each one.
	/// Every AddItem also broadcasts a purchase event, raises the purchase counter and rewrites the
	/// save file.
	/// </summary>
	public void PopulateTestDataSet(){
		NUItemDatabase items_db = NUItemDatabase.Instance;
			NUItem food01 = items_db.GetItemById("food01");
			NUItem food02 = items_db.GetItemById("food02");
			NUItem food03 = items_db.GetItemById("food03");
			NUItem food04 = items_db.GetItemById("food04");
			NUItem food05 = items_db.GetItemById("food05");
			NUItem food06 = items_db.GetItemById("food06");
			food01.tags.Add("restaurant");
		food01.name="food01";
			food01.id="food01";
		food02.tags.Add("restaurant");
		food02.name="food02";
			food02.id="food02";
		food03.tags.Add("restaurant");
		food03.name="food03";
			food03.id="food03";
		food04.tags.Add("restaurant");
		food04.name="food04";
			food04.id="food04";
		food05.tags.Add("restaurant");
		food05.name="food05";
			food05.id="food05";
		food06.tags.Add("restaurant");
		food06.name="food06";
			food06.id="food06";
			AddItem(food01);
			AddItem(food02);
			AddItem(food03);
			AddItem(food04);
			AddItem(food05);
			AddItem(food06);
			
			NUItem accessories01 = items_db.GetItemById("accessories01");
			NUItem accessories02 = items_db.GetItemById("accessories02");
			NUItem accessories03 = items_db.GetItemById("accessories03");
			NUItem accessories04 = items_db.GetItemById("accessories04");
			NUItem accessories05 = items_db.GetItemById("accessories05");
			NUItem accessories06 = items_db.GetItemById("accessories06");
			NUItem accessories07 = items_db.GetItemById("accessories07");
			NUItem accessories08 = items_db.GetItemById("accessories08");
			NUItem accessories09 = items_db.GetItemById("accessories09");
			NUItem accessories10 = items_db.GetItemById("accessories10");
			accessories01.tags.Add("fun");
		accessories01.name="blaster01";
			accessories01.id="accessories01";
		accessories02.tags.Add("fun");
		accessories02.name="blaster02";
			accessories02.id="accessories02";
		accessories03.tags.Add("fun");
		accessories03.name="blaster03";
			accessories03.id="accessories03";
		accessories04.tags.Add("fun");
		accessories04.name="blaster04";
			accessories04.id="accessories04";
		accessories05.tags.Add("fun");
		accessories05.name="blaster05";
			accessories05.id="accessories05";
		accessories06.tags.Add("fun");
		accessories06.name="blaster06";
			accessories06.id="accessories06";
		accessories07.tags.Add("fun");
		accessories07.name="blaster07";
			accessories07.id="accessories07";
		accessories08.tags.Add("fun");
		accessories08.name="blaster08";
			accessories08.id="accessories08";
		accessories09.tags.Add("fun");
		accessories09.name="blaster09";
			accessories09.id="accessories09";
		accessories10.tags.Add("fun");
		accessories10.name="blaster10";
			accessories10.id="accessories10";
			AddItem(accessories01);
			AddItem(accessories02);
			AddItem(accessories03);
			AddItem(accessories04);
			AddItem(accessories05);
			AddItem(accessories06);
			AddItem(accessories07);
			AddItem(accessories08);
			AddItem(accessories09);
			AddItem(accessories10);
			
			// The slot has to be in equipmentSlots before EquipItemBySocket is called. Otherwise
			// no socket matches and the call returns false.
			NUInventorySlot AccessoriesLeftArm = new NUInventorySlot();
			AccessoriesLeftArm.category = "Accessories";
			AccessoriesLeftArm.id = "LeftArm";
			AccessoriesLeftArm.socket = "l_arm";
			equipmentSlots.Add(AccessoriesLeftArm);
			EquipItemBySocket(accessories01,"l_arm");
			
			// Adding the same object again only raises its count in itemCounts. When the database
			// returns a different object, a second stack is created instead.
			accessories01 = items_db.GetItemById("accessories01");
			AddItem(accessories01);
			
			//Allow weapons in both arms
			AccessoriesLeftArm = new NUInventorySlot();
			AccessoriesLeftArm.category = "Accessories";
			AccessoriesLeftArm.id = "RightArm";
			AccessoriesLeftArm.socket = "r_arm";
			equipmentSlots.Add(AccessoriesLeftArm);
			// The same item object now fills both the l_arm and r_arm slots.
			EquipItemBySocket(accessories01,"r_arm");
	}

	/// <summary>
	/// Only the exact status string "Success" is counted. The item id is ignored, and any other
	/// status leaves the counter unchanged.
	/// </summary>
	public void PurchaseStatusNotificationHDLR(string itemId, string status){
		if(status == "Success"){
			_totalNumberOfIAP++;
		}
	}
	public int GetTotalNumberOfIAP() { return _totalNumberOfIAP; }
	public int GetTotalNumberOfItemsPurchased() { return _totalNumberOfItemsPurchased; }
	public int GetTotalNumberOfCreditsEarned() { return _totalCreditsEarned; }
	public int GetTotalNumberOfCreditsSpent() { return _totalCreditsSpent; }
	public int GetNumberOfCredits() { return _credits;}
	public void AddBonusCredits(int credits){ _bonusCredits +=credits; }
	public void ResetBonusCredits() { _bonusCredits =0; }
	public int GetBonusCreditAmount() { return _bonusCredits;}
	/// <summary>
	/// Raises the balance and the lifetime-earned total by the same amount, reports it as an
	/// achievement event, then saves.
	/// </summary>
	public void AddCredits( int credits)
	{
		Debug.LogWarning ("ADDED Credits: " + credits);
		this._totalCreditsEarned += credits;
		this._credits +=credits;
		NUAchievementDatabase.Instance.LogAchivementEvent("coins_collected",credits);
		SaveInventory();
	}
	/// <summary>
	/// The balance is not checked first. With 30 credits, SubractCredits(50) leaves -20 and raises
	/// the spent total by 50.
	/// </summary>
	public void SubractCredits( int credits){
		_totalCreditsSpent += credits;
		this._credits -=credits;
		SaveInventory();
	}

	/// <summary>
	/// Linear scan that returns the first item whose id matches, or null if none does.
	/// </summary>
	public NUItem GetItemById(string id){
		foreach(NUItem item in items) {
			if(item.id == id){
				return item;
			}
		}
		return null;
	}
	/// <summary>
	/// An item is added once for each of its categories whose id matches. An item that lists the
	/// same category twice appears twice in the result.
	/// </summary>
	public List<NUItem> GetItemsByCategory(string category){
		List<NUItem> items_r = new List<NUItem>();
		foreach(NUItem item in items) {
			foreach(NUInventoryCategory item_cat in item.categories) {
				if(category == item_cat.id ){
					items_r.Add(item);
				}
			}
		}
		return items_r;
	}
	public List<NUItem> GetItemsByTag(string tag){
		List<NUItem> items_r = new List<NUItem>();
		foreach(NUItem item in items) {
			foreach(string item_tag in item.tags) {
				if(item_tag == tag ){
					items_r.Add(item);
				}
			}
		}
		return items_r;
	}
	/// <summary>
	/// Adds the item once for each matching category and tag pair. One matching category with two
	/// equal tags gives two copies.
	/// </summary>
	public List<NUItem> GetItemsByCategoryAndTag(string category, string tag){
		List<NUItem> items_r = new List<NUItem>();
		foreach(NUItem item in items) {
			foreach(NUInventoryCategory item_cat in item.categories) {
				if(category == item_cat.id ){
					foreach(string item_tag in item.tags) {
						if(item_tag == tag ){
							items_r.Add(item);
						}
					}
				}
			}
		}
		return items_r;
	}
	/// <summary>
	/// Counts entries in items, not held amounts. An item added three times through AddItem is one
	/// entry, so this returns 1 while GetItemAmount returns 3.
	/// </summary>
	public int GetNumberOfItemsByItemId(string id){
		int total = 0;
		foreach(NUItem item in items) {
			if(item.id == id){
				total++;
			}
		}
		return total;
	}

	/// <summary>
	/// Counts matching category entries across all items. An item that lists the category twice
	/// adds 2.
	/// </summary>
	public int GetNumberOfItemsByCategoryId(string id){
		int total = 0;
		foreach(NUItem item in items) {
			foreach(NUInventoryCategory itemCat in item.categories) {
				if(id == itemCat.id){
					total++;
				}
			}
			
		}
		return total;
	}
	/// <summary>
	/// Returns the first slot with this category. Another slot with the same category, such as a
	/// second arm, is never returned here.
	/// </summary>
	public NUInventorySlot GetItemSlot(string category){
		foreach(NUInventorySlot slot in equipmentSlots) {
			if(slot.category == category){
				return slot;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Tries the item's categories in order and equips it into the first slot found for any of
	/// them, replacing whatever that slot held. Returns false when the id is unknown or no category
	/// has a slot.
	/// </summary>
	public bool EquipeItemWithId(string id){
		NUItem item = GetItemById(id);
		if(item != null){
			foreach(NUInventoryCategory itemCat in item.categories) {
				NUInventorySlot slot = GetItemSlot(itemCat.id);
				if(slot != null){
					equipedItems[slot] = item;
					return true;	
				}
			}
		}
		return false;
	}
	
	public List<NUItem> GetEquippedItems(){
		List<NUItem> equips_r = new List<NUItem>();
		// This is not the order you fill in the order that it was configured in the item database
		foreach(NUInventorySlot slot in equipmentSlots) {
			// A slot that was never equipped has no key and reads as empty.
			NUItem equipped = equipedItems.ContainsKey(slot) ? equipedItems[slot] : null;
			if(equipped != null){
				equips_r.Add(equipped);
			}
		}
		return equips_r;
	}
	
	/// <summary>
	/// Same walk as GetEquippedItems, limited to slots whose category equals the argument.
	/// </summary>
	public List<NUItem> GetEquippedItemsByCagetory(string id){

		List<NUItem> equips_r = new List<NUItem>();
		// This is not the order you fill in the order that it was configured in the item database
		foreach(NUInventorySlot slot in equipmentSlots) {
			if(slot.category == id){
			NUItem equipped = equipedItems.ContainsKey(slot) ? equipedItems[slot] : null;
			if(equipped != null){
					equips_r.Add(equipped);
				}
			}
		}
		return equips_r;
	}
	/// <summary>
	/// Clears every slot with this socket by storing null rather than removing the key. The getters
	/// read a null value as an empty slot.
	/// </summary>
	public void RemoveEquippedItemBySocket(string id){
			foreach(NUInventorySlot slot in equipmentSlots) {
				if(slot.socket == id){
				equipedItems[slot] = null;
			}
		}
	}
	/// <summary>
	/// Returns the item in the first matching slot that is not empty. A matching slot that was
	/// cleared is skipped.
	/// </summary>
	public NUItem GetEquippedItemBySocket(string id){
		foreach(NUInventorySlot slot in equipmentSlots) {
			if(slot.socket == id){
				NUItem equipped = equipedItems.ContainsKey(slot) ? equipedItems[slot] : null;
				if(equipped != null){
					return equipped;
				}
			}
		}
		return null;
	}
		
	/// <summary>
	/// Fills only the first slot whose socket matches, without checking the item's category against
	/// the slot. Returns false when no slot has that socket.
	/// </summary>
	public bool EquipItemBySocket(NUItem item, string socketId){
			foreach(NUInventorySlot slot in equipmentSlots) {
				if(slot.socket == socketId){
						equipedItems[slot] = item;
							return true;
				}
			}
		return false;
	}
	
	/// <summary>
	/// True when the slot's socket equals the given id.
	/// </summary>
	private static bool SlotCompareIdPredicate(NUInventorySlot slot, string socketId){
		if(slot.socket == socketId){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Matches by id, while AddItem and RemoveItem work with the object itself.
	/// </summary>
	private bool ItemExist(string itemId){
		foreach(NUItem addedItem in items)
		{
			if(addedItem.id == itemId)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// An item already keyed in itemCounts only has its count raised. A new item is appended to
	/// items with a count of 1, so adding X twice gives one entry with count 2. Both paths raise
	/// the purchase counter, broadcast an analytics event and save.
	/// </summary>
	public void AddItem(NUItem item){
		if(itemCounts.ContainsKey(item)){
			itemCounts[item]++;
		}else{
			items.Add(item);
			itemCounts.Add(item,1);
		}
		// Every add is counted and reported as a purchase, including test data and duplicates.
		_totalNumberOfItemsPurchased++;
		NUBroadcastMessenger<string,string>.Broadcast("AnalyticsEvent", "Item Purchased", item.name,MessengerMode.DONT_REQUIRE_LISTENER );
		SaveInventory();
	}
	/// <summary>
	/// Drops the whole stack at once. An item held with a count of 5 is gone after one call, while
	/// its entry in consumedItems is kept.
	/// </summary>
	public void RemoveItem(NUItem item){
		if(ItemExist(item.id)){
			items.Remove(item);
		}
		if(itemCounts.ContainsKey(item)){
			itemCounts.Remove(item);
		}
		SaveInventory();
	}
	

	/// <summary>
	/// Accumulates per id. Calling it with 2 and then 3 for food01 stores 5.
	/// </summary>
	public void AddToConsumptionList(string id, int amount){
		consumedItems[id] = (consumedItems.ContainsKey(id) ? consumedItems[id] : 0) + amount;
	}
	
	/// <summary>
	/// On success the count drops, but the item stays in items even at 0. For example, 3 minus 2
	/// leaves 1, and consumedItems gains 2.
	/// </summary>
	public bool ConsumeItem(NUItem item, int amount){
		if(CanConsumeItem(item,amount)){
			AddToConsumptionList(item.id, amount);
			itemCounts[item] -=amount;
			SaveInventory();
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only when the item has a count entry of at least amount. An item that was never added,
	/// or was removed, gives false.
	/// </summary>
	public bool CanConsumeItem(NUItem item, int amount){
		if(this.itemCounts.ContainsKey(item)&&this.itemCounts[item] >= amount){
			SaveInventory();
			return true;
		}
		return false;
	}
	

	/// <summary>
	/// Reports 0 for unknown items instead of throwing.
	/// </summary>
	public int GetItemAmount(NUItem item){
		if(this.itemCounts.ContainsKey(item)){
			return itemCounts[item];
		}
		return 0;
	}

	// InventorySave
	public void SaveInventoryToPersistantStore(string fileName){
		
		// Top-level keys hold the credit and purchase counters. The item counts and consumption
		// totals are each serialized to a JSON string first and stored as string values.
		Dictionary<string, System.Object> inventory = new Dictionary<string,System.Object>();
		List<System.Object> itemsJsonList = new List<System.Object>();
		List<System.Object> itemCategoryJsonList = new List<System.Object>();

		// Save File
		string filePath = Application.persistentDataPath + "/" + fileName;
		// CreateText overwrites any earlier save of the same name.
		StreamWriter sw = File.CreateText(filePath);
		inventory["InventoryCredits"] = _credits;
		inventory["TotalInventoryCreditsEarned"] = _totalCreditsEarned;
		inventory["TotalInventoryCreditsSpent"] = _totalCreditsSpent;
		inventory["TotalNumberOfIAP"] = _totalNumberOfIAP;
		inventory["TotalNumberOfItemsPurchased"] = _totalNumberOfItemsPurchased;
		Dictionary<string,int> storeItems = new Dictionary<string, int>();
		foreach (KeyValuePair<NUItem,int> entry in itemCounts){
			// Stacks are stored by item id. Two stacks whose items share an id end up as one key
			// holding the count of the last stack written.
			storeItems[entry.Key.id] = entry.Value;
		}
		// Nested as a string, which is why loading has to deserialize this value a second time.
		inventory["InventoryItems"] = Json.Serialize(storeItems);
		inventory["ConsumedItems"] = Json.Serialize(consumedItems);
		string saveString = Json.Serialize(inventory);
		sw.WriteLine(saveString);
		Debug.Log(saveString);
		sw.Close();
	}

	public void SaveInventory(){
		SaveInventoryToPersistantStore("PlayerInventory.json");
	}

	public void LoadInventoryFromPersistanStore(string fileName){
		
		// Loads only into an empty inventory. If items already has entries, the file is not read
		// and nothing changes.
		if(items.Count > 0 )
		{ return; }
		Debug.Log("File Reading file");
		string path = Application.persistentDataPath + "/" + fileName;
		string dataAsJson = null;
		if(File.Exists(path)){
			dataAsJson = File.ReadAllText(path);
		}else 
		{ //NO FILE
			return;
		}
		Debug.Log("File Read"+dataAsJson);
		
		// MiniJSON returns integers as long, so each counter goes through Convert.ToInt32.
		Dictionary<string,System.Object> inventory =  Json.Deserialize(dataAsJson) as Dictionary<string,System.Object>;
		if(inventory.ContainsKey("InventoryCredits")){
			this._credits =  System.Convert.ToInt32(inventory["InventoryCredits"]);
		}
		if(inventory.ContainsKey("TotalInventoryCreditsEarned")){
			this._totalCreditsEarned =  System.Convert.ToInt32(inventory["TotalInventoryCreditsEarned"]);
		}
		if(inventory.ContainsKey("TotalInventoryCreditsSpent")){
			this._totalCreditsSpent =  System.Convert.ToInt32(inventory["TotalInventoryCreditsSpent"]);
		}
		if(inventory.ContainsKey("TotalNumberOfIAP")){
			this._totalNumberOfIAP =  System.Convert.ToInt32(inventory["TotalNumberOfIAP"]);
		}
		if(inventory.ContainsKey("TotalNumberOfItemsPurchased")){
			this._totalNumberOfItemsPurchased =  System.Convert.ToInt32(inventory["TotalNumberOfItemsPurchased"]);
		}
		// Unlike the counters, this key is read without a presence check, so it has to be present
		// in the file.
		string storeItems = (string)inventory["InventoryItems"];
		Debug.Log("VVVEEEnumberOfItems"+storeItems);
		Dictionary<string,System.Object> storeItemsJsonList =  Json.Deserialize(storeItems) as Dictionary<string,System.Object>;
		foreach(KeyValuePair<string,System.Object> entry in storeItemsJsonList){
					// Each stored id is turned back into an item through the database, so the
					// objects in items come from NUItemDatabase.
					NUItem item = NUItemDatabase.Instance.GetItemById( entry.Key);
					items.Add(item);
					itemCounts.Add(item, System.Convert.ToInt32(entry.Value));
		}
		// When the key is absent, consumedItems keeps whatever it already held. When it is
		// present, the dictionary is replaced.
		if(inventory.ContainsKey("ConsumedItems")){
			string consumedItemsLoaded = (string)inventory["ConsumedItems"];
			Dictionary<string,System.Object> consumedItemsJson = Json.Deserialize(consumedItemsLoaded) as Dictionary<string,System.Object>;
			this.consumedItems = new Dictionary<string, int>();
			if(consumedItemsJson != null) {
				foreach(KeyValuePair<string,System.Object> consumed in consumedItemsJson){
					this.consumedItems[consumed.Key] = System.Convert.ToInt32(consumed.Value);
				}
			}
		}
	}

}
