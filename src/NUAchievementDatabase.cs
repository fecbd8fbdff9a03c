/*
 * Keeps achievement definitions, per-event counters and the ids already awarded, and saves all
 * three as one JSON file under Application.persistentDataPath. Gameplay code reports events
 * through LogAchivementEvent, which adds to a counter and checks every achievement's requirements
 * against the counters. It then broadcasts newly met achievements as "AchievementAwardEvent" and
 * rewrites the file. NUAchievementItem converts each definition to and from a JSON string, and
 * NUAchievementLayout builds one UI entry per loaded achievement when its scene object starts.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class NUAchievementDatabase : NUSingleton<NUAchievementDatabase> {

	/// <summary>
	/// Definitions in load order; lookups and the award check walk this list in that order.
	/// </summary>
	public List<NUAchievementItem> achievements;
	/// <summary>
	/// Ids awarded so far; an id in this list stops that item from being awarded again.
	/// </summary>
	public List<string> awardedAchievements;
	/// <summary>
	/// Running total per event name, compared against each item's requirement thresholds.
	/// </summary>
	public Dictionary<string, int> achievementEventsList;
	
	/// <summary>
	/// Loading happens in the constructor, so the collections must exist first; the loader appends
	/// to them rather than replacing them.
	/// </summary>
	public NUAchievementDatabase () {
		achievements = new List<NUAchievementItem> ();
		awardedAchievements = new List<string> ();
		achievementEventsList = new Dictionary<string, int> ();

		LoadAchievementsDatabaseFromPersistanStore ("AchievementDatabase.json");
	}

	/// <summary>
	/// Counts the requirements whose event total has reached the threshold and returns true once
	/// that count equals the number of requirements. Example: requirements {kills: 5, jumps: 2}
	/// with totals {kills: 7, jumps: 2} reach 2 of 2, so the result is true; with jumps at 1 the
	/// count stays at 1 of 2 and the result is false. An item with no requirements never enters the
	/// loop and is never awarded.
	/// </summary>
	public bool ShouldAwardAchievement (NUAchievementItem item) {
		if (HasAchievementBeenAwarded (item)) {
			return false;
		}
		
		int requirementsMetCount = 0;
		int requirementsCount = item.requirements.Keys.Count;
		foreach (KeyValuePair<string, int> entry in item.requirements) {
			if (achievementEventsList.ContainsKey (entry.Key.ToString ()) && 
			    achievementEventsList [entry.Key.ToString ()] >= entry.Value) {
				requirementsMetCount++;
			}
			
			if (requirementsMetCount >= requirementsCount) {
				return true;
			}
				
		}
		return false;
	}


	/// <summary>
	/// Marks each newly qualifying item as awarded during the same pass, so later calls skip it;
	/// listeners get one broadcast carrying every item awarded in this pass.
	/// </summary>
	public  void EvaluateAchievementAwards () {
		List<NUAchievementItem> awardItems = new List<NUAchievementItem>();
		foreach (NUAchievementItem item in achievements) {
			if (ShouldAwardAchievement (item)) {
				awardItems.Add (item);
				awardedAchievements.Add (item.id);
			}
		}

		// Nothing is broadcast when no new item qualified.
		if (awardItems.Count > 0) {
			NUBroadcastMessenger<List<NUAchievementItem>>.Broadcast ("AchievementAwardEvent",awardItems, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}	
	

	/// <summary>
	/// Linear scan over the awarded ids, so its cost grows with the number already awarded.
	/// </summary>
	public bool HasAchievementBeenAwarded (NUAchievementItem item) {

		foreach (string awardedItem in this.awardedAchievements) {
			if (item.id.CompareTo (awardedItem) == 0) {
				return true;
			}
		}
			
		return false;
	}

	/// <summary>
	/// Shorthand that adds one occurrence of the event.
	/// </summary>
	public void LogAchivementEvent (string achievementEvent) {
		LogAchivementEvent (achievementEvent, 1);
	}


	/// <summary>
	/// Adds amount to the event's total, or creates the total at amount on first use. Every call
	/// then re-evaluates all achievements and rewrites the whole save file, so each logged event
	/// costs one file write.
	/// </summary>
	public void LogAchivementEvent ( string achievementEvent, int amount) {
		if (achievementEventsList.ContainsKey (achievementEvent)) 
				achievementEventsList [achievementEvent] += amount;
		else {
			achievementEventsList [achievementEvent] =  amount;
		}
		
		EvaluateAchievementAwards ();
		SaveAchievementsDatabase();
	}

	/// <summary>
	/// Returns the first item whose id matches, or null when none does.
	/// </summary>
	public NUAchievementItem GetAchievementItemById( string id) {
		foreach (NUAchievementItem item in achievements) {
			if (item.id == id) {
				return item;
			} 
		}
		
		return null;
	}

	public void AddAchievementItemToDB(NUAchievementItem item) {
		achievements.Add (item);
	}

	/// <summary>
	/// Looks the item up by id and removes that instance from the list; nothing is saved here.
	/// </summary>
	public void RemoveAchievementItemById(string id) {
		NUAchievementItem item = GetAchievementItemById (id);
		achievements.Remove (item);
	}



	/// <summary>
	/// Builds one dictionary with the keys Achievements, AwardedAchievements and AchievementsEvents
	/// and writes it as a single JSON line. Each achievement goes in as its own JSON string, which
	/// is why the loader casts the entries back to string.
	/// </summary>
	public void SaveDatabaseToPersistantStore(string fileName ) {
										  

		Dictionary<string, object> dicDB = new Dictionary<string, object> ();	
		List<object> JSONachievements = new List<object> ();
		
		string saveFilePath = Application.persistentDataPath + "/" + fileName;	
		// CreateText creates the file or empties an existing one before any data is serialized.
		StreamWriter outStream = System.IO.File.CreateText(saveFilePath);
		
	
		Debug.Log ("File Saved:" + fileName);
		Debug.Log ("File Content:" + saveFilePath);
		

		for (int i =0; i < achievements.Count; i++) {
			JSONachievements.Add (achievements[i].SerializeToJSON());
		}
		 
		dicDB ["Achievements"] = JSONachievements;
		dicDB ["AwardedAchievements"] = awardedAchievements;
		dicDB ["AchievementsEvents"] = achievementEventsList;


		
		string saveData = MiniJSON.Json.Serialize (dicDB);
	 	outStream.WriteLine (saveData);
		outStream.Close ();
	}
	
	public void SaveAchievementsDatabase() {
		Debug.Log("SavingAchievementFiles");
		SaveDatabaseToPersistantStore ("AchievementDatabase.json");
	}


	/// <summary>
	/// Prefers the saved copy in persistentDataPath and falls back to the bundled
	/// AchievementDatabase text asset in Resources, so a first run starts from the shipped
	/// definitions. Parsed items, awarded ids and event totals are appended to the current
	/// collections.
	/// </summary>
	public void LoadAchievementsDatabaseFromPersistanStore(string fileName) {

		Debug.Log ("File Reading file");

		string saveFilePath = Application.persistentDataPath + "/" + fileName;	
		string saveData = null;	
		
		if (System.IO.File.Exists (saveFilePath)) {
			saveData = System.IO.File.ReadAllText (saveFilePath);
			
		}
		
		if (saveData == null) {
			TextAsset jsonFile = Resources.Load("AchievementDatabase") as TextAsset;
			saveData = jsonFile.text;
		}
		
		Debug.Log ("File Read:" + saveFilePath);
		Debug.Log ("File Content:" + saveData);

		Dictionary<string, object> dicDB = MiniJSON.Json.Deserialize (saveData) as Dictionary<string, object>;	


		// This value is cast without a null check, so the JSON must contain an Achievements array;
		// each of its entries is a nested JSON string.
		List<object> JSONachievements  = (List<object>)dicDB ["Achievements"];

		foreach (object achievementDB in JSONachievements) {
			NUAchievementItem item = NUAchievementItem.DeserializeFromJSON((string)achievementDB);
			achievements.Add(item);
		}

		List<object> JSONAwardedAchievements  = (List<object>)dicDB ["AwardedAchievements"];

		// A JSON null under this key leaves the awarded list unchanged.
		if (JSONAwardedAchievements != null) {
			foreach (object achievementDB in JSONAwardedAchievements) {
				awardedAchievements.Add ((string)achievementDB);
			}
		}

		Dictionary<string, object> JSONAchievementEvents  = (Dictionary<string, object>)dicDB ["AchievementsEvents"];  
		if (JSONAchievementEvents != null) {
			foreach (KeyValuePair<string, object> achievementDB in JSONAchievementEvents) {
				// MiniJSON returns numbers as boxed numeric types, so each total is converted to
				// int here.
				achievementEventsList[achievementDB.Key] = Convert.ToInt32(achievementDB.Value);
			}
		}

	}
}

/// <summary>
/// Definition of one achievement: event thresholds that must all be reached, rewards keyed by name,
/// and asset containers.
/// </summary>
public class NUAchievementItem {
	public string id;
	public string name;
	public string description;
	public Dictionary<string,int> requirements;
	public Dictionary<string,int> rewards;
	public List<NUAssetContainer> assets;

	
	public NUAchievementItem() {
		this.requirements = new Dictionary<string, int>(); 
		this.rewards = new Dictionary<string, int>(); 
		this.assets = new List<NUAssetContainer>();
	}


	/// <summary>
	/// Produces one JSON object whose requirements and rewards fields are themselves JSON strings
	/// and whose assets field is an array of the containers' JSON strings; DeserializeFromJSON
	/// expects exactly this nesting.
	/// </summary>
	public string SerializeToJSON() {
	
		Dictionary<string, object> dicAchievementItem = new Dictionary<string, object> ();	
		dicAchievementItem ["id"] = id;
		dicAchievementItem ["name"] = name;
		dicAchievementItem ["description"] = description;
		dicAchievementItem ["requirements"] = MiniJSON.Json.Serialize(requirements);
		dicAchievementItem ["rewards"] = MiniJSON.Json.Serialize(rewards);
		
		List<object> JSONassets = new List<object> ();
		foreach (NUAssetContainer container in assets) {
			JSONassets.Add (container.SerializeToJSON());
		}
		
		dicAchievementItem ["assets"] = JSONassets;
		
		return MiniJSON.Json.Serialize (dicAchievementItem);
	
	}

	/// <summary>
	/// Reverses SerializeToJSON: id, name and description are read directly, and requirements and
	/// rewards are parsed a second time from their string fields, with values converted to int.
	/// Assets are rebuilt from their strings only when that array is present.
	/// </summary>
	public static NUAchievementItem DeserializeFromJSON(string jsonString ) {
		Dictionary<string, object> dicAchievementItem = MiniJSON.Json.Deserialize (jsonString) as Dictionary<string, object>;	
		
		NUAchievementItem item =  new NUAchievementItem ();
		item.id =  (string)dicAchievementItem ["id"];	
		item.name =  (string)dicAchievementItem ["name"];	
		item.description =  (string)dicAchievementItem ["description"];	
		
		string jsonRequirements =  (string)dicAchievementItem ["requirements"];
		Dictionary<string, object> dicRequirementsItem = (Dictionary<string, object>)MiniJSON.Json.Deserialize(jsonRequirements);
		foreach(KeyValuePair<string, object> entry in dicRequirementsItem) {
			item.requirements[entry.Key] = Convert.ToInt32(entry.Value);
		}
		
		string jsonRewards =  (string)dicAchievementItem ["rewards"];
		Dictionary<string, object> dicRewardsItem = (Dictionary<string, object>)MiniJSON.Json.Deserialize(jsonRewards);	
		foreach(KeyValuePair<string, object> entry in dicRewardsItem) {
			item.rewards[entry.Key] = Convert.ToInt32(entry.Value);
		}
		
		List<object> JSONassets  = (List<object>)dicAchievementItem ["assets"];
		if (JSONassets != null) {
			foreach (object assetContainerJson in JSONassets) {
				String jsonAssetString = (String)assetContainerJson;
				item.assets.Add (NUAssetContainer.DeserializeFromJSON (jsonAssetString));	
			}
		}
		
		return item;

	}
}

/// <summary>
/// Scene component that fills achievementsContainer with one entry per loaded achievement when the
/// object starts.
/// </summary>
public class NUAchievementLayout : MonoBehaviour {

	public Transform achievementsContainer;

	void Start () {
		PopulateAchievementGrid ();
	}

	private  void PopulateAchievementGrid() {
		for (int i =0; i < NUSingleton <NUAchievementDatabase>.Instance.achievements.Count; i++) {
			// Each entry is a new copy of the achievements/achievement_item prefab loaded from
			// Resources, and that prefab must carry an NUAchievementComponent.
			GameObject achievementItem = (GameObject)Instantiate (Resources.Load ("achievements/achievement_item"), Vector3.zero,Quaternion.identity);
			
			NUAchievementComponent component = achievementItem.GetComponent<NUAchievementComponent> ();
			
			Debug.Log ("ach : " + component);
			
			// The component receives its achievement before populateItem runs, so the entry has
			// data to show.
			component.achievement = NUSingleton <NUAchievementDatabase>.Instance.achievements[i];
			
			component.populateItem();

			
			// Setting transform.parent keeps the world scale, so the local scale is reset to 1
			// afterwards to match the container.
			achievementItem.transform.parent = achievementsContainer.transform;
			achievementItem.transform.localScale = new Vector3 (1,1,1);
		}
		
		// Reposition runs once, after all entries are added, so the grid lays them out together.
		achievementsContainer.GetComponent<UIGrid> ().Reposition ();
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
