/*
 * Keeps the in-memory item catalog, filled once when the singleton is constructed, and answers
 * lookups by id, category, tag and level. The constructor loads items, sorts them by orderID then
 * descending cost, registers seven category ids and logs two category listings. Saving writes the
 * same {"db": [...]} layout that loading reads, with each element being an item's own JSON string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using MiniJSON;
using System.Resources;

//Singleton Class that serves as the main repository for Items

public class NUItemDatabase : NUSingleton<NUItemDatabase>
{

	public List<NUItem> items;
	public List<NUInventoryCategory> categories;
	public List<NUItemStat> stats;

	public NUItemDatabase()
	{
		items = new List<NUItem>();
		categories = new List<NUInventoryCategory>();
		stats = new List<NUItemStat>();

		// Loading appends into items, so the lists must be created first.
		PopulateTestDataSet();
		SortItemDBBy(true, true);

		//****************************************
		//*** List all Valid Inventory Categories
		//****************************************

		NUInventoryCategory tmpInventoryCategory =  new NUInventoryCategory();
		// These categories get ids only, so their descriptions stay null.
		tmpInventoryCategory.id = "food";
		categories.Add(tmpInventoryCategory);

		tmpInventoryCategory =  new NUInventoryCategory();
		tmpInventoryCategory.id = "clothing";
		categories.Add(tmpInventoryCategory);

		tmpInventoryCategory =  new NUInventoryCategory();
		tmpInventoryCategory.id = "blasters";
		categories.Add(tmpInventoryCategory);

		tmpInventoryCategory =  new NUInventoryCategory();
		tmpInventoryCategory.id = "accessories";
		categories.Add(tmpInventoryCategory);

		tmpInventoryCategory =  new NUInventoryCategory();
		tmpInventoryCategory.id = "headgear";
		categories.Add(tmpInventoryCategory);

		tmpInventoryCategory =  new NUInventoryCategory();
		tmpInventoryCategory.id = "health";
		categories.Add(tmpInventoryCategory);

		tmpInventoryCategory =  new NUInventoryCategory();
		tmpInventoryCategory.id = "energy";
		categories.Add(tmpInventoryCategory);



		RunUnitTest();
	}


	public void RunUnitTest(){

		Debug.Log ("---------------------------");
		Debug.Log ("--- ITEMDB UNIT TEST    ---");
		Debug.Log ("---------------------------");
		
		Debug.Log ("--- CATEGORY:FOOD       ---");
		Debug.Log ("---------------------------");

		foreach (NUItem item in GetItemsByCategory ("food"))
		{
			Debug.Log ("-- Item Name "+item.name);
		}
		
		Debug.Log ("---------------------------");
		Debug.Log ("--- CATEGORY:ACCESSORIES---");
		Debug.Log ("---------------------------");
		foreach (NUItem item in GetItemsByCategory("accessories"))
		{
			Debug.Log ("-- Item Name "+item.name);
		}
	}

	public void PopulateTestDataSet(){
		LoadDatabaseFromPersistanStore ("ItemDatabase.json");
	}

	/// <summary>
	/// With both flags true, items sort by ascending orderID, with ties giving higher cost first.
	/// With cost alone, higher cost comes first; otherwise the sort is by ascending orderID. For
	/// example, (orderID, cost) pairs (1,50), (1,100), (0,10) sort to (0,10), (1,100), (1,50).
	/// List.Sort is not stable, so items equal on every compared key may come out in any order.
	/// </summary>
	public void SortItemDBBy(bool ordinal, bool cost) {
		items.Sort(delegate(NUItem p1, NUItem p2)
		{
			if(ordinal == true && cost == true){
				int x = p1.orderID.CompareTo(p2.orderID);
				if(x==0){
					return p2.cost.CompareTo(p1.cost);
				}
			
			}else if(cost == true){
				return p2.cost.CompareTo(p1.cost);
			}

			return p1.orderID.CompareTo(p2.orderID);

		});
	}



	public NUItem GetRandomItem(int maxLevel, string tag)
	{

		List<NUItem> tmpItemList = new List<NUItem>();
		
		// An item enters the pool once per matching tag and once per LvlRequired stat at or below
		// maxLevel, so duplicates weight the draw. Items without a LvlRequired stat never qualify.
		// Random.Range excludes its upper bound, and an empty pool makes index 0 throw.
		foreach (NUItem item in GetItemsByTag (tag))
		{
			foreach (var stat in item.stats)
			{
				if(stat.id == NUItemStat.Identifier.LvlRequired){
					int level = Convert.ToInt16(stat.amount);
					if(level <= maxLevel){
						tmpItemList.Add(item);
					}
				}

			}
			
		}
		return tmpItemList[UnityEngine.Random.Range(0, tmpItemList.Count)];
	}
	

	public NUItem GetRandomItem(int maxLevel)
	{				
		// Draws uniformly from every item; an empty database throws.
		return (items[UnityEngine.Random.Range(0, items.Count)]);		
	}


	public List<NUItem> GetItemsByCategory(string category){		
		List<NUItem> tmpItemList = new List<NUItem>();
		
		foreach(NUItem item in items){
			foreach(var itemCategory in item.categories){	
				if(category == itemCategory.id){
					tmpItemList.Add(item);
				}
			}
		}
		return tmpItemList;
	}

	public List<NUItem> GetItemsByTag(string tag){		
		List<NUItem> tmpItemList = new List<NUItem>();
		
		foreach(NUItem item in items){
			foreach(var itemTag in item.tags){	
				if(tag == itemTag){
					tmpItemList.Add(item);
				}
			}
		}
		return tmpItemList;
	}



	public List<NUItem> GetItemsByCategoryAndTag(string category, string tag){		
		List<NUItem> tmpItemList = new List<NUItem>();
		
		foreach(NUItem item in items){
			// An item is added once per matching category and tag pair; for example, two matching
			// tags add it twice.
			foreach(var itemCategory in item.categories){	
				if(category == itemCategory.id){
					foreach(var itemTag in item.tags){	
						if(tag == itemTag){
							tmpItemList.Add(item);
						}
					}
				}
			}
		}
		return tmpItemList;
	}
	
	/// <summary>
	/// Linear search that returns the first item with this id, or null.
	/// </summary>
	public NUItem GetItemById(string id){
		foreach(NUItem item in items){
			if(item.id == id){
				return item;
			}
		}
		return null;
	}

	public void AddItemToDB(NUItem item){
		items.Add (item);
	}

	public void RemoveItemById(string id){
		// When no item has the id, Remove receives null and leaves the list unchanged.
		NUItem item = GetItemById (id);
		items.Remove(item);
	}

	public void SaveDatabaseToPersistantStore(string fileName)
	{		
		Dictionary<string, object> jsonObj = new Dictionary<string, object>();
		List<object> jsonList = new List<object>();

		// File.CreateText overwrites any existing file at this path.
		string path = Application.persistentDataPath+"/"+fileName;
		StreamWriter writer = File.CreateText (path);
		Debug.Log("File Saved:"+fileName);
		Debug.Log ("File Content:"+path);

		foreach(NUItem itemObj in items) {
			jsonList.Add(itemObj.SerializeToJSON());
		}

		jsonObj["db"] = jsonList;
		
		String jsondataString = Json.Serialize(jsonObj);

		writer.WriteLine (jsondataString);
		Debug.Log(jsondataString);
		writer.Close();
	}

	public void SaveDatabase(){
		Debug.Log ("SavingFiles");
		SaveDatabaseToPersistantStore("ItemDatabase.json");	
	}
	
	public void LoadDatabaseFromPersistanStore(string fileName)
	{			
		Debug.Log ("File Reading file");

		string path = Application.persistentDataPath+"/"+fileName;
		string datastr = null;

		
		if (System.IO.File.Exists (path)) 
		{
			datastr = System.IO.File.ReadAllText (path);
		}

		if (datastr==null)
		{	//load the contents from Resources Folder if the persistant file is null
			// Used only when no persistent copy exists. The resource must be a TextAsset named
			// ItemDatabase, or filedata is null and the next line throws.
			TextAsset filedata = Resources.Load ("ItemDatabase") as TextAsset;
			datastr = filedata.text;
		}
	


		Debug.Log ("File Read:"+path);
		Debug.Log ("File Content:"+datastr);

		Dictionary<string, object> dataObj;
		dataObj = Json.Deserialize(datastr) as Dictionary<string, object>;
		
		// Expects a top-level "db" list of item JSON strings, as SaveDatabaseToPersistantStore
		// writes them; items are appended without clearing the list.
		List<object> dbs = (List<object>)dataObj["db"];

		foreach(var itemData in dbs)
		{
			NUItem item = NUItem.DeserializeFromJSON((string)itemData);
			items.Add(item);
		}	


	}

}
