/*
 * Stores a named dimension with two float bounds and converts it to and from a flat JSON object;
 * MPBEmotion embeds the serialized string inside its own emotionalDims list.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class MPBEmotionRanger {
	public string name;
	public float maxNegative;
	public float minPositive;

	public string SerializeToJSON(){
		Dictionary<string,object> jsonDict = new Dictionary<string, object>();
		jsonDict["name"] = name;
		jsonDict["maxNegative"] = maxNegative;
		jsonDict["minPositive"] = minPositive;
		return Json.Serialize(jsonDict);
	}

	public static MPBEmotionRanger DeserializeFromJSON(string jsonString){
		Dictionary<string,object> jsonDict = Json.Deserialize(jsonString) as Dictionary<string,object>;
		// A missing key throws KeyNotFoundException.
		return new MPBEmotionRanger(){
			name = (string) jsonDict["name"],
			maxNegative = Convert.ToSingle(jsonDict["maxNegative"]),
			minPositive = Convert.ToSingle(jsonDict["minPositive"])
		};
	}
}
