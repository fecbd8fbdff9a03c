/*
 * Describes an event with requirements mapping an action id to the count it needs. The
 * requirements dictionary is nested as a JSON string inside the event's JSON. WillResetQueue is
 * not serialized, so deserialized events keep the constructor's false.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class NUGameplayEvent 
{
	public string id;
	public string name;
	public string description;
	public Dictionary<string, int> requirements;
	public bool WillResetQueue;

	public NUGameplayEvent()
	{
		requirements = new Dictionary<string, int>();
		WillResetQueue = false;
	}
	
	public string SerializeToJSON()
	{
		Dictionary<string, object> root = new Dictionary<string, object>();
		
		root["id"] = this.id;
		root["name"] = this.name;
		root["description"] = this.description;
		root["requirements"] = Json.Serialize(this.requirements);
		
		return Json.Serialize(root);
	}
	
	public static NUGameplayEvent DeserializeFromJSON(string jsonString)
	{
		Dictionary<string, object> objDict = Json.Deserialize(jsonString) as Dictionary<string,object>;

		Dictionary<string, object> reqDict = Json.Deserialize((string)objDict["requirements"]) as Dictionary<string, object>;
		// If the nested string is not a JSON object, requirements stays null instead of empty.
		Dictionary<string, int> reqs = null;
		if(reqDict != null)
		{
			reqs = new Dictionary<string, int>();
			foreach(KeyValuePair<string, object> pair in reqDict)
			{
				// Parsed values arrive as boxed objects, so each one is converted to int.
				reqs[pair.Key] = System.Convert.ToInt32(pair.Value);
			}
		}

		NUGameplayEvent item = new NUGameplayEvent{id=(string) objDict["id"], 
			name =(string) objDict["name"],
			description = (string) objDict["description"], 
			requirements = reqs };
		
		return item;
	}
}
