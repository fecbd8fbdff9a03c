using UnityEngine;

public class NUStorefront : NUSingleton<NUStorefront> {

	// Use this for initialization
	public void initialize () {
			// Synchronize copies from whatever virtualProducts holds at the moment it is called.
			NUSingleton<NDSEconomy>.Instance.RefreshVirtualProducts ();
			NUSingleton<NDSEconomy>.Instance.RefreshRealProducts ();
	}


	// This function synchronizes your items with the ones online. Use this when metadata changes in the backend.
	public void Synchronize()
	{
		foreach(NDSVirtualProduct product in NUSingleton<NDSEconomy>.Instance.virtualProducts)
		{
			NUItem found_item = (NUItem)NUSingleton<NUItemDatabase>.Instance.GetItemById(product.id);
			// Products with no local item are skipped. Local items missing online keep their old
			// values.
			if(found_item != null)
			{
				found_item.name = product.name;
				found_item.description = product.description;
				found_item.cost = product.cost;
			}
		}
	}
}
