using System; 
using System.Collections.Generic;
using System.Collections;
using Parse;
using UnityEngine;


public class NDSEconomy : NUSingleton<NDSEconomy> {

	public List<NDSVirtualProduct> virtualProducts;
	public List<NDSRealProduct> realProducts;
				
	public NDSEconomy(){
		virtualProducts = new List<NDSVirtualProduct>();
		realProducts = new List<NDSRealProduct>();
	}
	
	public void Initialize(){
		
	}
	
	public void RefreshEconomy(){
		
	}
	
	public void RefreshVirtualProducts(){
		ProcessVirtualProducts();
	}
	
	public void RefreshRealProducts(){
		ProcessRealProducts();
	}
	
	/// <summary>
	/// Linear scan that returns the first match, or null when no product has this id.
	/// </summary>
	public NDSVirtualProduct GetItemById(string id){
		foreach (NDSVirtualProduct prod in virtualProducts){
			if(prod.id == id){
				return prod;
			}
		}
		
		return null;
	}

	public void ProcessVirtualProducts(){
		// The list is emptied at once but refilled later by the async callback, so readers see an
		// empty or partly filled list until it finishes.
		virtualProducts.Clear();
		// The OR of the two queries keeps rows that are either out of development or published. A
		// row that is both in development and unpublished is left out.
		var query   = ParseObject.GetQuery("VEProducts").WhereEqualTo ("Development", false);
		ParseQuery<ParseObject> query2   = ParseObject.GetQuery("VEProducts").WhereEqualTo ("Published", true);
		ParseQuery<ParseObject> newquery = ParseObject.GetQuery("VEProducts").Or(new[] { query2, query });

			// ContinueWith runs on a worker thread. Adding to the list there is not synchronized
			// with readers on the main thread, and a failed query throws on t.Result.
			newquery.FindAsync ().ContinueWith (t => {
				IEnumerable<ParseObject> results   = t.Result;
				
				foreach (ParseObject i in results) {
					NDSVirtualProduct product = new NDSVirtualProduct();
					product.id = (string)i["ProductId"];
					product.name = (string)i["Name"];
					product.description = (string)i["Description"];
					product.category = (string)i["Category"];
					
					// Parse returns whole numbers as long. Convert.ToInt32 throws
					// OverflowException above int range, and the unboxing cast throws if the field
					// is missing or not a long.
					product.cost = System.Convert.ToInt32((long)i["Cost"]);
					product.discountCost = System.Convert.ToInt32((long)i["DiscountCost"]);
					 						
					product.development = (bool)i["Development"];
					product.published = (bool)i["Published"];
					product.sale = (bool)i["Sale"];
												
					virtualProducts.Add (product);				
				}			
			});
	}

	public void ProcessRealProducts(){
		// Same clear-then-async-refill pattern as the virtual products.
		realProducts.Clear();
		var query   	 = ParseObject.GetQuery("REProducts").WhereEqualTo ("Development", false);
		ParseQuery<ParseObject> query2   = ParseObject.GetQuery("REProducts").WhereEqualTo ("Published", true);
		ParseQuery<ParseObject> newquery = ParseObject.GetQuery("REProducts").Or(new[] { query2, query});

		newquery.FindAsync ().ContinueWith (t => {
			IEnumerable<ParseObject> results   = t.Result;
			
			foreach (ParseObject i in results) {
				NDSRealProduct product = new NDSRealProduct();
				product.id = (string)i["ProductId"];
				product.name = (string)i["Name"];
				product.description = (string)i["Description"];
				product.category = (string)i["Category"];
				product.type =(string)i["Type"];
				// CAmount is read only when the row has a Consumable key; otherwise currencyAmount
				// stays 0.
				if(i.ContainsKey("Consumable") && (object)i["CAmount"] != null){
					product.currencyAmount = System.Convert.ToInt32((long)i["CAmount"]);
				}
				
				product.development = (bool)i["Development"];
				product.published = (bool)i["Published"];
				// Without a Consumable key, consumable stays false.
				if(i.ContainsKey("Consumable")){
					product.consumable = (bool)i["Consumable"];
				}
							
				realProducts.Add (product);				
			}			
		});
	}
}
