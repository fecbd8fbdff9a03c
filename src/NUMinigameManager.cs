/*
 * Keeps the list of minigames, the score stored for each minigame id and the minigame currently
 * launched. Saving writes each NUMinigameItem as its own JSON string inside a "Minigames" list,
 * along with a "Hiscores" map. Loading reverses this by deserializing each string again. When no
 * saved file exists, loading falls back to a "MinigameData" text asset from Resources.
 */
using UnityEngine;
using MiniJSON;
using System.IO;
using System.Collections.Generic;
using System;

public class NUMinigameItem {
	public string id;
	public string title;
	public string description;
	public string instructions;
	public string icon;
	public string scene;
	public string rewardIcon;
	public string rewardItemId;

	public NUMinigameItem () {
	}
	
	public string SerializeToJSON() {
		Dictionary<string, System.Object> jsonData = new Dictionary<string,System.Object>();
		
		jsonData["id"] = id;
		jsonData["title"] = title;
		jsonData["instructions"] = instructions;
		jsonData["description"] = description;
		jsonData["scene"] = scene;
		jsonData["icon"] = icon;
		jsonData["rewardIcon"] = rewardIcon;
		jsonData["rewardItemId"] = rewardItemId;
		return Json.Serialize(jsonData);
	}
	/// <summary>
	/// All eight keys are read without checks, so each one has to be present. A JSON null gives a
	/// null field.
	/// </summary>
	public static NUMinigameItem DeserializeFromJSON(string jsonString){
		
		Dictionary<string,System.Object> serializedString =  Json.Deserialize(jsonString) as Dictionary<string,System.Object>;
		NUMinigameItem minigameItem =  new NUMinigameItem();

		minigameItem.id = (string)serializedString["id"];
		minigameItem.title =  (string)serializedString["title"];
		minigameItem.instructions =  (string)serializedString["instructions"];
		minigameItem.description = (string)serializedString["description"];
		minigameItem.scene = (string)serializedString["scene"];
		minigameItem.icon = (string)serializedString["icon"];
		minigameItem.rewardIcon = (string)serializedString["rewardIcon"];
		minigameItem.rewardItemId = (string)serializedString["rewardItemId"];

		return minigameItem;
	}
}
public class NUMinigameManager : NUSingleton<NUMinigameManager>{
	public System.Collections.Generic.List<NUMinigameItem > minigames ; 
	public Dictionary<string, int > hiscores;
	/// <summary>
	/// Set by LaunchMinigame and read when a score is recorded for the minigame in play.
	/// </summary>
	NUMinigameItem currentMinigame; 
	public NUMinigameManager(){
		minigames = new List<NUMinigameItem>();
		hiscores = new Dictionary<string, int>();
	}

	public void LaunchMinigame (NUMinigameItem minigame) {
		currentMinigame = minigame;
	}
	/// <summary>
	/// Ignored until LaunchMinigame has been called. After that it overwrites the stored value: 50
	/// followed by 30 leaves 30.
	/// </summary>
	public void SetHighScoreForCurrentMinigame(int score) {
		if(currentMinigame != null){
			hiscores[currentMinigame.id] = score;
		}
	}
	/// <summary>
	/// Overwrites without comparing, the same way as SetHighScoreForCurrentMinigame.
	/// </summary>
	public void SetHighscoreForMinigame(NUMinigameItem minigame, int score){
		hiscores[minigame.id] = score;
		
	}
	public NUMinigameItem GetMinigameItemById(string id){
		foreach(NUMinigameItem item in minigames) {
			if(item.id == id){
				return item;
			}
		}
		return null;
	}
	
	public void SaveDataToPersistantStore(string fileName){
		Dictionary<string, System.Object> jsonString = new Dictionary<string,System.Object>();
		List<System.Object> minigameListString = new List<System.Object>();
		// Save File
		string filePath = Application.persistentDataPath + "/" + fileName;
		StreamWriter sw = File.CreateText(filePath);
		Debug.Log("File Saved:"+fileName);
		Debug.Log("File Content:"+filePath);
		foreach(NUMinigameItem item in minigames) {
			minigameListString.Add(item.SerializeToJSON());
		}
		jsonString["Minigames"] = minigameListString;
		// Stored as a plain object, not a string, so loading reads it directly as a dictionary.
		jsonString["Hiscores"] = hiscores;

		string saveString = Json.Serialize(jsonString);
		sw.WriteLine(saveString);
		Debug.Log(saveString);
		sw.Close();
	}
	public void SaveMinigameData(){
		Debug.Log("SavingAchievmentFiles");
		SaveDataToPersistantStore("MinigameData.json");
	}
	/// <summary>
	/// Appends to minigames without clearing it, so loading twice lists each minigame twice. The
	/// hiscores are replaced instead.
	/// </summary>
	public void LoadDataFromPersistanStore(string fileName){
		
		Debug.Log("File Reading file");
		string path = Application.persistentDataPath + "/" + fileName;
		string dataAsJson = null;
		if(File.Exists(path)){
			dataAsJson = File.ReadAllText(path);
		}
		
		// No saved file yet: the bundled Resources asset supplies the initial list.
		if(dataAsJson == null){
			TextAsset fileData= Resources.Load("MinigameData") as TextAsset;
			dataAsJson = fileData.text;
		}
		Debug.Log("File Read:"+path);
		Debug.Log("File Content:"+dataAsJson);
		
		Dictionary<string,System.Object> inventory =  Json.Deserialize(dataAsJson) as Dictionary<string,System.Object>;
		List<System.Object> itemsJsonList = (List<System.Object>)inventory["Minigames"];
		foreach(System.Object itmString in itemsJsonList){
			NUMinigameItem item = NUMinigameItem.DeserializeFromJSON((string)itmString);
			minigames.Add(item);
		}
		// If "Hiscores" is not an object, hiscores ends up empty.
		Dictionary<string,System.Object> hiscoresJson = inventory["Hiscores"] as Dictionary<string,System.Object>;
		hiscores = new Dictionary<string, int>();
		if(hiscoresJson != null){
			foreach(KeyValuePair<string,System.Object> entry in hiscoresJson){
				hiscores[entry.Key] = System.Convert.ToInt32(entry.Value);
			}
		}
	}

}
