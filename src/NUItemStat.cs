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
		
		jsonData["id"] = (int)id;
		jsonData["modifier"] = (int)modifier;
		jsonData["amount"] = amount;
		
		return Json.Serialize(jsonData);
	}
	public static NUItemStat DeserializeFromJSON(string jsonString){
		
		Dictionary<string,System.Object> serializedString =  Json.Deserialize(jsonString) as Dictionary<string,System.Object>;
		NUItemStat item = new NUItemStat();
		// MiniJSON parses whole numbers as long, hence the direct long cast; an unlisted value
		// leaves id at its default Health.
		long identifier =  (long)serializedString["id"];
		if(identifier == 0) { item.id = Identifier.Health; }
		else if(identifier == 1){ item.id = Identifier.Food; }
		else if(identifier == 2) { item.id = Identifier.Agility; }
		else if(identifier == 3) { item.id = Identifier.Intelligence; }
		else if(identifier == 4){item.id = Identifier.Energy; }
		else if(identifier == 5) { item.id = Identifier.Age; }
		else if(identifier == 6) { item.id = Identifier.Joy; }
		else if(identifier == 7) {item.id = Identifier.LvlRequired; }

		// Modifier is optional and read through Convert, so a missing key keeps the default Added.
		if(serializedString.ContainsKey("modifier")) {
			long modifierValue = System.Convert.ToInt64(serializedString["modifier"]);
			if(modifierValue == 0) { item.modifier = Modifier.Added; }
			else if(modifierValue == 1) { item.modifier = Modifier.Percent; }
			else if(modifierValue == 2) { item.modifier = Modifier.Level; }
		}

		item.amount = System.Convert.ToInt32((long)serializedString["amount"]);
		return item;
	}

	
}
