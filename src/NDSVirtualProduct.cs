/*
 * Plain data holder for a virtual product, plus a static factory that fills all ten of its fields
 * from a dictionary keyed by field name.
 */
using System; 
using System.Collections.Generic;
using Parse;
using UnityEngine;

public class NDSVirtualProduct {
	public string id;
	public string name;
	public string description;
	public int cost;
	public int discountCost;
	public bool development;
	public bool published;
	public bool sale;
	public string category;
	public int OrderId;
	
	public NDSVirtualProduct(){
	
	}
	
	public static NDSVirtualProduct DeserializeFromJSON(Dictionary<string, System.Object> dict){
		NDSVirtualProduct product = new NDSVirtualProduct();
		product.id = (string)dict["ProductId"];
		// Numbers must arrive as boxed long: a boxed int or double fails the unboxing cast with
		// InvalidCastException, and ToInt32 throws on values outside int range.
		product.OrderId = System.Convert.ToInt32((long)dict["OrderId"]);
			
		product.name = (string)dict["Name"];
		product.description = (string)dict["Description"];
		product.category = (string)dict["Category"];
		
		product.cost = System.Convert.ToInt32((long)dict["Cost"]);
		product.discountCost = System.Convert.ToInt32((long)dict["DiscountCost"]);
		 						
		product.development = (bool)dict["Development"];
		product.published = (bool)dict["Published"];
		product.sale = (bool)dict["Sale"];
		
		return product;
	}
}
