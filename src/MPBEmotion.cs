/*
 * Models a named emotion whose priority grows geometrically and which owns a list of
 * MPBEmotionRanger dimensions, saved as nested JSON. Each ranger is serialized to its own JSON
 * string and stored as a string element, so loading parses twice: first the outer object, then
 * each element through MPBEmotionRanger.DeserializeFromJSON.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class MPBEmotion {
	public string name;
	//get probability of condition as a function of emotion
	public List<MPBEmotionRanger> emotionalDims;

	//how influential this emotion is.
	public float priority;
	//how quickly to slide the priority...
	public float priorityBiasEvolutionRate;

	public MPBEmotion(){
		emotionalDims = new List<MPBEmotionRanger>();
	}

	public void EvolveEmotion(){
		// Multiplies priority by (1 + rate) on each call: priority 2 with rate 0.1 becomes 2.2,
		// then 2.42; a rate of 0 leaves it unchanged and a negative rate shrinks it.
		priority = priority + (priority * priorityBiasEvolutionRate); 
	}

	public string SerializeToJSON(){
		Dictionary<string,object> jsonDict = new Dictionary<string,object>();
		jsonDict["name"] = name;
		jsonDict["priority"] = priority;
		jsonDict["priorityBiasEvolutionRate"] = priorityBiasEvolutionRate;
		
		List<object> dims = new List<object>();
		foreach(MPBEmotionRanger ranger in emotionalDims){
			dims.Add(ranger.SerializeToJSON());
		}
		jsonDict["emotionalDims"] = dims;
		return Json.Serialize(jsonDict);
	}

	public static MPBEmotion DeserializeFromJSON(string jsonString){
		Dictionary<string,object> jsonDict = Json.Deserialize(jsonString) as Dictionary<string,object>;
		MPBEmotion emotion = new MPBEmotion();
		emotion.name = (string) jsonDict["name"];
		emotion.priority = Convert.ToSingle(jsonDict["priority"]);
		emotion.priorityBiasEvolutionRate = Convert.ToSingle(jsonDict["priorityBiasEvolutionRate"]);

		List<object> dims = (List<object>)jsonDict["emotionalDims"];
		if(dims != null){
			foreach(object s in dims){
				string str = (string)s;
				emotion.emotionalDims.Add(MPBEmotionRanger.DeserializeFromJSON(str));
			}
		}
	
		return emotion;
	}
}
