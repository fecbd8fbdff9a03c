// Stand-in for Unibill (in-app billing): Unibiller, PurchasableItem, PurchaseEvent, UnibillState,
// Unibill.Impl.BillerState. There is no store behind it, so it answers unpaid: a purchase ends in
// onPurchaseCancelled on the next frame. Only a test's own call to Host.CompleteUnibillPurchase
// completes one.
// The purchasable items come from the resource "unibillInventory.json"
// (src/Resources/unibillInventory.json.txt), shaped:
//   {"purchasableItems": {"<id>": {"name": "100 Coins", "localizedPriceString": "$0.99"}, ...}}
// Other keys in an item are ignored.
using System;
using System.Collections.Generic;
using UnityEngine;
using Unibill.Impl;

namespace Unibill.Impl
{
	public enum BillerState
	{
		INITIALISING,
		INITIALISED,
		INITIALISED_WITH_ERROR,
		INITIALISED_WITH_CRITICAL_ERROR,
	}
}

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR,
}

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }
	public string localizedPriceString { get; private set; }

	internal PurchasableItem(string id, string name, string localizedPriceString)
	{
		Id = id;
		this.name = name;
		this.localizedPriceString = localizedPriceString;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }

	internal PurchaseEvent(PurchasableItem purchasedItem)
	{
		PurchasedItem = purchasedItem;
	}
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	static Dictionary<string, PurchasableItem> items;
	static Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
	static PurchasableItem pendingPurchase;

	static Unibiller()
	{
		Host.onReset += Reset;
	}

	// True once the biller is ready (the frame after Initialise).
	public static bool Initialised { get; private set; }

	public static BillerState State { get; private set; }

	// Reads the inventory now; the biller is ready on the next frame.
	public static void Initialise()
	{
		Host.Log("Unibill: connecting to the store with " + Items().Count + " purchasable items");
		State = BillerState.INITIALISING;
		NextFrame.Run(() => {
			Initialised = true;
			State = BillerState.INITIALISED;
			Host.Log("Unibill: biller ready");
			if (onBillerReady != null)
				onBillerReady(UnibillState.SUCCESS);
		});
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		PurchasableItem item;
		return id != null && Items().TryGetValue(id, out item) ? item : null;
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		int count;
		return item != null && purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
	}

	// Nobody pays here: the purchase is cancelled on the next frame (failed if the biller is not
	// ready), unless a test completes it first.
	public static void initiatePurchase(PurchasableItem item)
	{
		if (item == null)
		{
			Host.Log("Unibill: purchase of an unknown item ignored");
			return;
		}
		Host.Log("Unibill: would show the store's purchase dialog for " + item.Id + " (" + item.localizedPriceString + ")");
		pendingPurchase = item;
		bool ready = Initialised;
		NextFrame.Run(() => {
			if (pendingPurchase != item)
				return;
			pendingPurchase = null;
			if (ready)
			{
				Host.Log("Unibill: purchase of " + item.Id + " cancelled (not paid)");
				if (onPurchaseCancelled != null)
					onPurchaseCancelled(item);
			}
			else
			{
				Host.Log("Unibill: purchase of " + item.Id + " failed (biller not ready)");
				if (onPurchaseFailed != null)
					onPurchaseFailed(item);
			}
		});
	}

	internal static void CompletePurchase(string itemId)
	{
		PurchasableItem item = GetPurchasableItemById(itemId);
		if (item == null)
			throw new ArgumentException("No purchasable item with id " + itemId + " in unibillInventory.json");
		if (pendingPurchase == item)
			pendingPurchase = null;
		purchaseCounts[item.Id] = GetPurchaseCount(item) + 1;
		Host.Log("Unibill: purchase of " + item.Id + " completed");
		if (onPurchaseCompleteEvent != null)
			onPurchaseCompleteEvent(new PurchaseEvent(item));
	}

	static Dictionary<string, PurchasableItem> Items()
	{
		if (items != null)
			return items;
		items = new Dictionary<string, PurchasableItem>();
		TextAsset inventory = Resources.Load("unibillInventory.json") as TextAsset;
		if (inventory == null)
			return items;
		var root = (Dictionary<string, object>)MiniJSON.Json.Deserialize(inventory.text);
		foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)root["purchasableItems"])
		{
			var fields = (Dictionary<string, object>)entry.Value;
			items[entry.Key] = new PurchasableItem(entry.Key, Field(fields, "name"), Field(fields, "localizedPriceString"));
		}
		return items;
	}

	static string Field(Dictionary<string, object> fields, string key)
	{
		object value;
		return fields.TryGetValue(key, out value) ? value as string : null;
	}

	static void Reset()
	{
		onBillerReady = null;
		onTransactionsRestored = null;
		onPurchaseCancelled = null;
		onPurchaseFailed = null;
		onPurchaseCompleteEvent = null;
		items = null;
		purchaseCounts.Clear();
		pendingPurchase = null;
		Initialised = false;
		State = BillerState.INITIALISING;
	}
}

namespace UnityEngine
{
	public static partial class Host
	{
		// A test's own call: the store reports that the item was paid for. Raises
		// Unibiller.onPurchaseCompleteEvent at once and counts the purchase.
		public static void CompleteUnibillPurchase(string itemId)
		{
			Unibiller.CompletePurchase(itemId);
		}
	}
}
