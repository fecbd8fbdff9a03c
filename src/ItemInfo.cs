using UnityEngine;

/// <summary>
/// Holds one NUItem so GUI scripts can pass it along attached to an object.
/// </summary>
public class ItemInfo : MonoBehaviour 
{
	//INFO PER INVENTORY ITEM
	public NUItem item{ get; set; }


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//*****
	// created to be a place holder for passing items amongst GUI scripts

	
}
