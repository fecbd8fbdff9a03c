/*
 * Holds one stat change carried by an item: which stat it affects, how the change is applied and
 * by how much. Both enums are stored as their integer values in JSON. Deserialization maps those
 * integers back to enum members one case at a time.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;
using System;

public class NUItemStat  {
	public enum Identifier
	{
		Health,
		Food,
		Agility,
		Intelligence,
		Energy,
		Age,
		Joy,
		LvlRequired
	}
	public enum Modifier
		{
			Added,
			Percent,
			Level
	}
	public Identifier id;
	public Modifier modifier;
	public int amount;
	
	public NUItemStat () {
	}
	
	
	public string SerializeToJSON() {
		Dictionary<string, System.Object> jsonData = new Dictionary<string,System.Object>();
		
		// Stored as the enum's integer: Health is 0 and LvlRequired is 7.
		jsonData["id"] = (int)id;
		jsonData["modifier"] = (int)modifier;
		jsonData["amount"] = amount;
		
		return Json.Serialize(jsonData);
	}
	public static NUItemStat DeserializeFromJSON(string jsonString){
		
		Dictionary<string,System.Object> jsonData =  Json.Deserialize(jsonString) as Dictionary<string,System.Object>;
		NUItemStat stat = new NUItemStat();
		// The value is cast straight to long, which matches MiniJSON returning integers as long.
		// An id outside 0–7 matches no branch and leaves the default, Health.
		long identifier =  (long)jsonData["id"];
		if(identifier == 0) { stat.id = Identifier.Health; }
		else if(identifier == 1){ stat.id = Identifier.Food; }
		else if(identifier == 2) { stat.id = Identifier.Agility; }
		else if(identifier == 3) { stat.id = Identifier.Intelligence; }
		else if(identifier == 4){stat.id = Identifier.Energy; }
		else if(identifier == 5) { stat.id = Identifier.Age; }
		else if(identifier == 6) { stat.id = Identifier.Joy; }
		else if(identifier == 7) {stat.id = Identifier.LvlRequired; }

		// "modifier" is optional. When it is absent or outside 0–2, the stat keeps Modifier.Added.
		if(jsonData.ContainsKey("modifier")) {
			long modifierValue = System.Convert.ToInt64(jsonData["modifier"]);
			if(modifierValue == 0) { stat.modifier = Modifier.Added; }
			else if(modifierValue == 1) { stat.modifier = Modifier.Percent; }
			else if(modifierValue == 2) { stat.modifier = Modifier.Level; }
		}

		// "amount" is required and must be an integer. A value of 5 stored in JSON comes back as
		// 5.
		stat.amount = System.Convert.ToInt32((long)jsonData["amount"]);
		return stat;
	}

	
}
