/*
 * Plain record of an item id, an amount and an affinity value.
 */
using UnityEngine;

public class MPBConsumptionQueueItem {

	public string itemId;
	public int amount;
	public float itemAffinity;

}
