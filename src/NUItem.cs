/*
 * Models a catalog item and converts it to and from MiniJSON. Nested categories, assets and stats
 * are each serialized to their own JSON string, and these are stored as strings inside the item
 * object. Attributes likewise become one embedded string, so DeserializeFromJSON parses these
 * strings a second time. Only id, name, description, cost, attributes, categories, tags, assets,
 * stats and orderID are written; properties, animation, metaData and type are not.
 */
using System;
using System.Xml.Serialization;
using MiniJSON;
using System.Collections.Generic;

[Serializable]
public class NUItem {

	public String id;
	public String name;
	public String description;
	public Dictionary<string, float> properties;
	public int cost;
	public String animation;
	public int orderID;

	public List<NUInventoryCategory> categories;
	public List<NUItemStat> stats;
	public List<String> tags;
	public List<String> metaData;
	public List<String> type;
	public Dictionary<String, String> attributes;
	public List<NUAssetContainer> assets;

	/// <summary>
	/// Every collection starts empty rather than null, so the loops here and in other classes
	/// iterate without null checks.
	/// </summary>
	public NUItem(){
		this.properties = new Dictionary<string, float>();
		this.categories = new List<NUInventoryCategory>();
		this.tags = new List<String>();
		this.metaData = new List<String>();
		this.type = new List<String>();
		this.assets = new List<NUAssetContainer>();
		this.attributes = new Dictionary<String, String>();
		this.stats = new List<NUItemStat>();
		this.orderID = 0;
	}
	
	/// <summary>
	/// Uses ordinal, case-sensitive comparison, and a null argument returns false.
	/// </summary>
	public bool ItemHasTag(string tag)
	{
		foreach(string tagVar in this.tags)
		{
			if(tagVar.Equals(tag))
				return true;
		}
		
		return false;
	}

	public String SerializeToJSON() {
		Dictionary<string, object> jsonObj = new Dictionary<string, object>();
		jsonObj["id"] = this.id;
		jsonObj["name"] = this.name;
		jsonObj["description"] = this.description;
		jsonObj["cost"] = this.cost;
		// Stored as a nested JSON string rather than an object, for example
		// "attributes":"{\"size\":\"L\"}". Deserialization expects exactly that form.
		jsonObj["attributes"] = Json.Serialize(this.attributes);

		List<Object> jsonList = new List<Object>();
		foreach(NUInventoryCategory cat in this.categories) {
			jsonList.Add(cat.SerializeToJSON());
		}	

		jsonObj["categories"] = jsonList;
		jsonObj["tags"] = this.tags;

		List<Object> assetsList = new List<Object>();
		foreach(NUAssetContainer asset in this.assets) {
			assetsList.Add(asset.SerializeToJSON());
		}	

		jsonObj["assets"] = assetsList;

		List<Object> statsList = new List<Object>();
		foreach(NUItemStat stat in this.stats) {
			statsList.Add(stat.SerializeToJSON());
		}	
		jsonObj["stats"] = statsList;
		jsonObj["orderID"] = this.orderID;
		String jsondataString;
		jsondataString = Json.Serialize(jsonObj);
		return(jsondataString);
	}
	
	public static NUItem DeserializeFromJSON(string jsonString) {
		Dictionary<string, object> dataObj;
		dataObj = Json.Deserialize(jsonString) as Dictionary<string, object>;
				
		NUItem result = new NUItem();
		// Every key except cost and orderID is required, because the indexer throws when one is
		// missing. A JSON null is still accepted for attributes and the lists.
		result.id = (string)dataObj["id"];
		result.name = (string)dataObj["name"];
		result.description = (string)dataObj["description"];
		List<Object> categories = (List<Object>)dataObj["categories"];
		string strAttr = (string)dataObj["attributes"];

		if(strAttr != null) {
			Dictionary<string, object> dictAttr = (Dictionary<string, Object>) Json.Deserialize(strAttr);
			if(dictAttr != null) {
				foreach(KeyValuePair<string, object> entry in dictAttr) {	
					// Each attribute value must be a string; a number in the embedded JSON makes
					// this cast throw.
					result.attributes[entry.Key] = (string)entry.Value;		
				}
			}
		}

		if(categories != null) {
			foreach(var categoriesString in categories) {
				// Each entry must be a JSON string holding a whole category object, as
				// SerializeToJSON writes it.
				string newString = (string) categoriesString;
				result.categories.Add(NUInventoryCategory.DeserializeFromJSON(newString));
			}
		}

		List<Object> tags = (List<Object>)dataObj["tags"];
		if(tags != null) {
			foreach(var tag in tags) {
				result.tags.Add((string)tag);
			}
		}

		List<Object> assets = (List<Object>)dataObj["assets"];
		if(assets != null) {
			foreach(var assetsString in assets) {
				string newString = (string) assetsString;
				result.assets.Add(NUAssetContainer.DeserializeFromJSON(newString));
			}
		}
				
		List<Object> stats = (List<Object>)dataObj["stats"];
		if(stats != null) {
			foreach(var statsString in stats) {
				string newString = (string) statsString;
				result.stats.Add(NUItemStat.DeserializeFromJSON(newString));
			}
		}
		
		// Convert.ToInt32 accepts the long or double that MiniJSON produces, rounding a fraction
		// to the nearest integer. When the key is absent, cost stays 0.
		if(dataObj.ContainsKey("cost")) {
			result.cost = Convert.ToInt32(dataObj["cost"]);
		}

		if(dataObj.ContainsKey("orderID")) {
			result.orderID = Convert.ToInt32(dataObj["orderID"]);
		}
		
		return result;
	}	

}
