/*
 * Singleton that keeps a catalog of dialog items, a display queue and the current dialog.
 * ShowDialog broadcasts "ShowDialog" and appends to the queue. Only NextDialog sets currentDialog,
 * by taking the queue's front. HideDialog broadcasts and clears it. The catalog is saved as a
 * "DialogItems" array of per-item JSON strings under the persistent data path. Loading reads that
 * file, or the "DialogBoxes" resource if the file is absent, and appends the items to the catalog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

public class NUDialogManager : NUSingleton<NUDialogManager> 
{
	public List<NUDialogItem> dialogItems;
	public List<NUDialogItem> dialogDisplayQueue;
	public NUDialogItem currentDialog;

	public NUDialogManager()
	{
		dialogItems = new List<NUDialogItem>();
		dialogDisplayQueue = new List<NUDialogItem>();
	}
	
	public void ShowDialog(NUDialogItem dialog)
	{
		// Reference comparison: showing the current dialog again does nothing, while another
		// dialog first hides the current one.
		if(currentDialog != dialog)
		{
			if(currentDialog != null)
			{
				HideDialog();
			}
			
			NUBroadcastMessenger<NUDialogItem>.Broadcast("ShowDialog", dialog, MessengerMode.DONT_REQUIRE_LISTENER);
			dialogDisplayQueue.Add(dialog);
		}
	}

	public void HideDialog()
	{
		// Unlike ShowDialog, this passes no messenger mode.
		NUBroadcastMessenger<NUDialogItem>.Broadcast("HideDialog", currentDialog);
		currentDialog = null;
	}
	
	
	public void NextDialog()
	{
		if(dialogDisplayQueue.Count > 0)
		{
			currentDialog = dialogDisplayQueue[0];
			// Example: queue [A, B] makes A current and leaves [B]; an empty queue leaves
			// currentDialog unchanged.
			dialogDisplayQueue.Remove(currentDialog);
		}
	}
	
	public NUDialogItem GetDialogItemById(string id)
	{
		foreach(NUDialogItem item in dialogItems)
		{
			// Returns the first match, so later items with a duplicate id are never found.
			if(item.id == id)
			{
				return item;
			}
		}
		
		return null;
	}
	
	public void AddDialogItem(NUDialogItem item)
	{
		dialogItems.Add(item);
	}
	
	public void RemoveDialogItemById(string id)
	{
		NUDialogItem item = GetDialogItemById(id);
		// Removes only the first item with that id; with no match, Remove receives null.
		dialogItems.Remove(item);
	}
	
	public void SaveDatabaseToPersistantStore (string fileName)
	{
		Dictionary<string,object> root = new Dictionary<string, object>();
		List<object> items = new List<object>();
		
		string fileDest = Application.persistentDataPath + "/"+ fileName;
		// Creates the file or overwrites an existing one.
		StreamWriter writer = File.CreateText(fileDest);
		
		Debug.Log("File Saved:"+ fileName);
		Debug.Log("File Content:"+ fileDest);
		
		foreach(NUDialogItem item in dialogItems)
		{
			// Each item is stored as a string, which the load method casts back before
			// deserializing.
			items.Add(item.SerializeToJSON());
		}	

		root["DialogItems"] = items;
		
		string jsonString = Json.Serialize(root);
		
		writer.WriteLine(jsonString);
		
		Debug.Log(jsonString);
		
		writer.Close();
	}
	
	public void SaveAchievementsDatabase()
	{
		Debug.Log("DialogBoxes");
		SaveDatabaseToPersistantStore("DialogBoxes.json");
	}
	
	public void LoadAchievementsDatabaseFromPersistanStore(string fileName)
	{
		Debug.Log("File Reading file");
		
		string fileDest = Application.persistentDataPath + "/"+ fileName;
		
		string text = null;
		if (File.Exists (fileDest))
		{
			text = File.ReadAllText (fileDest);
		}
		
		if(text == null)
		{
			// Fallback used only when the saved file does not exist.
			TextAsset txt =  Resources.Load("DialogBoxes") as TextAsset;
			text = txt.text;
		}

		Debug.Log("File Read:"+ fileDest);
		Debug.Log("File Content:"+ text);
		
		Dictionary<string, object> objDict = Json.Deserialize(text) as Dictionary<string,object>;

		List<object> jsonItems = (List<object>) objDict["DialogItems"];
		
		foreach(object item in jsonItems)
		{
			NUDialogItem dialog = NUDialogItem.DeserializeFromJSON((string) item);
			// The list is not cleared first, so loading twice appends the items twice.
			dialogItems.Add(dialog);
		}
	}
}
