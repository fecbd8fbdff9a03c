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
		// The list is emptied at once and replaced later by the async callback, so readers see an
		// empty list until it finishes.
		virtualProducts.Clear();
		// The OR of the two queries keeps rows that are either out of development or published. A
		// row that is both in development and unpublished is left out.
		var query   = ParseObject.GetQuery("VEProducts").WhereEqualTo ("Development", false);
		ParseQuery<ParseObject> query2   = ParseObject.GetQuery("VEProducts").WhereEqualTo ("Published", true);
		ParseQuery<ParseObject> newquery = ParseObject.GetQuery("VEProducts").Or(new[] { query2, query });

			// ContinueWith runs on a worker thread: it fills a list of its own and then puts it in
			// place whole, so readers on the main thread never see it half filled.
			newquery.FindAsync ().ContinueWith (t => {
				if(t.IsFaulted){
					Debug.LogError ("Virtual products query failed: " + t.Exception);
					return;
				}
				IEnumerable<ParseObject> results   = t.Result;
				List<NDSVirtualProduct> products = new List<NDSVirtualProduct>();
				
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
												
					products.Add (product);				
				}			
				virtualProducts = products;
			});
	}

	public void ProcessRealProducts(){
		// Same clear-then-async-replace pattern as the virtual products.
		realProducts.Clear();
		var query   	 = ParseObject.GetQuery("REProducts").WhereEqualTo ("Development", false);
		ParseQuery<ParseObject> query2   = ParseObject.GetQuery("REProducts").WhereEqualTo ("Published", true);
		ParseQuery<ParseObject> newquery = ParseObject.GetQuery("REProducts").Or(new[] { query2, query});

		newquery.FindAsync ().ContinueWith (t => {
			if(t.IsFaulted){
				Debug.LogError ("Real products query failed: " + t.Exception);
				return;
			}
			IEnumerable<ParseObject> results   = t.Result;
			List<NDSRealProduct> products = new List<NDSRealProduct>();
			
			foreach (ParseObject i in results) {
				NDSRealProduct product = new NDSRealProduct();
				product.id = (string)i["ProductId"];
				product.name = (string)i["Name"];
				product.description = (string)i["Description"];
				product.category = (string)i["Category"];
				product.type =(string)i["Type"];
				// CAmount is read only when the row has a Consumable key and a CAmount key; otherwise
				// currencyAmount stays 0.
				if(i.ContainsKey("Consumable") && i.ContainsKey("CAmount") && (object)i["CAmount"] != null){
					product.currencyAmount = System.Convert.ToInt32((long)i["CAmount"]);
				}
				
				product.development = (bool)i["Development"];
				product.published = (bool)i["Published"];
				// Without a Consumable key, consumable stays false.
				if(i.ContainsKey("Consumable")){
					product.consumable = (bool)i["Consumable"];
				}
							
				products.Add (product);				
			}			
			realProducts = products;
		});
	}
}
