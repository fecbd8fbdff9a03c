/*
 * Plain data holder for a real-money product, filled from a dictionary of named fields by a static
 * factory that copies the required keys and two optional ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Parse;

public class NDSRealProduct {
	public string id;
	public string name;
	public string description;
	public int currencyAmount;
	public int discountCost;
	public bool development;
	public bool published;
	public bool sale;
	public bool consumable;
	public string category;
	public string type;
	public string storeIdData;
	public String userData;
	
	public NDSRealProduct(){
	
	}
	
	public static NDSRealProduct DeserializeFromJSON(Dictionary<string, System.Object> dict){
		// ProductId is read here before the object is built, so a dictionary without that key
		// throws KeyNotFoundException at this log line.
		Debug.Log("Processing Product " + (string)dict["ProductId"]);
		NDSRealProduct realProd = new NDSRealProduct();
		realProd.id = (string)dict["ProductId"];
		realProd.name = (string)dict["Name"];
		realProd.description = (string)dict["Description"];
		realProd.category = (string)dict["Category"];
		realProd.type = (string)dict["Type"];
		
		// CAmount is read only when the row has a Consumable key and a CAmount key.
		if(dict.ContainsKey("Consumable") && dict.ContainsKey("CAmount") && dict["CAmount"] != null){
			// The value must be a boxed long for the unboxing cast to succeed, and values beyond
			// int range make ToInt32 throw OverflowException.
			realProd.currencyAmount = System.Convert.ToInt32((long)dict["CAmount"]);
		}
		
		realProd.development = (bool)dict["Development"];
		realProd.published = (bool)dict["Published"];
		if(dict.ContainsKey("Consumable")){
			realProd.consumable = (bool)dict["Consumable"];
		}
		
		return realProd;
	}
}
