/*
 * Holds a category's id and description and round-trips them through a two-key MiniJSON object;
 * NUItem embeds each category as such a string.
 */
using System;
using System.Xml.Serialization;
using MiniJSON;
using System.Collections.Generic;

[Serializable]
public class NUInventoryCategory {

	public String id;
	public String description;

	public NUInventoryCategory(){
	}

	public String SerializeToJSON() {
		Dictionary<string, object> jsonObj = new Dictionary<string, object>();

		jsonObj ["id"] = this.id;
		jsonObj ["description"] = this.description;

		String jsondataString;
		jsondataString = Json.Serialize(jsonObj);
		return(jsondataString);
	}
	
	public static NUInventoryCategory DeserializeFromJSON(string jsonString) {
		Dictionary<string, object> dataObj;
		dataObj = Json.Deserialize(jsonString) as Dictionary<string, object>;
		
		NUInventoryCategory result = new NUInventoryCategory();
		// Both keys must be present, because the indexer throws on a missing key and the cast
		// throws on a non-string value.
		result.id = (string)dataObj["id"];
		result.description = (string)dataObj["description"];
		
		return result;
	}

}
