/*
 * Holds one dialog entry and converts it to and from a JSON string. Each asset container is
 * serialized to its own JSON string and stored as a string element of the "assets" array, so the
 * JSON nests encoded strings, and deserializing reverses both layers.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class NUDialogItem
{
	public string id;
	public string name;
	public string description;
	public string iconRef;
	public List<NUAssetContainer> assets;
	public string type;

	public NUDialogItem()
	{
		assets = new List<NUAssetContainer>();
	}
	
	public string SerializeToJSON()
	{
		Dictionary<string, object> root = new Dictionary<string, object>();
		
		root["id"] = this.id;
		root["name"] = this.name;
		root["description"] = this.description;
		root["iconRef"] = this.iconRef;
		root["type"] = this.type;
		
		List<object> assetsList = new List<object>();
		
		foreach(NUAssetContainer container in assets)
		{
			assetsList.Add(container.SerializeToJSON());
		}
		
		root["assets"] = assetsList;
		
		return Json.Serialize(root);
	}
	
	/// <summary>
	/// Expects id, name, description, iconRef, type and assets all present, because a missing key
	/// throws from the dictionary indexer.
	/// </summary>
	public static NUDialogItem DeserializeFromJSON(string jsonString)
	{
		Dictionary<string, object> objDict = Json.Deserialize(jsonString) as Dictionary<string,object>;
		
		NUDialogItem item = new NUDialogItem();
		item.id = (string) objDict["id"];
		item.name = (string) objDict["name"];
		item.description = (string) objDict["description"];
		item.iconRef = (string) objDict["iconRef"];
		item.type = (string) objDict["type"];
		
		// If "assets" holds JSON null, the cast yields null, which the check below skips.
		List<object> jsonAssets = (List<object>) objDict["assets"];
		
		if(jsonAssets != null)
		{
			foreach(object asset in jsonAssets)
			{
				// Elements must be strings, matching SerializeToJSON; an inline JSON object here
				// fails the cast.
				string jsonAsset = (string) asset;
				item.assets.Add(NUAssetContainer.DeserializeFromJSON(jsonAsset));
			}
		}
		
		return item;
	}
}
