/*
 * Remove-clothing button that hides itself while the slot named by message holds "default" and
 * shows itself otherwise, checking the inventory's equipped slots every frame. A click broadcasts
 * "button_clicked" with name and message only while the button is shown.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class MPBRemoveClothingButtonScript : MonoBehaviour 
{

    public string name;
    public string message;
    private bool broadcastEnabled = false;
	
	public MPBRemoveClothingButtonScript () 
	{
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		
		UI2DSprite thisSprite = gameObject.GetComponent<UI2DSprite>();
 		UIButton thisButton = gameObject.GetComponent<UIButton>();
		
 		// A slot missing from equipedSlotsSimple counts as not default, so the button is shown for
 		// it.
 		if (NUSingleton<NUItemInventory>.Instance.equipedSlotsSimple.ContainsKey(message) 
		    && NUSingleton<NUItemInventory>.Instance.equipedSlotsSimple[message] == "default")
		{
 			thisSprite.alpha = 0.0f;
			broadcastEnabled = false;
			thisButton.enabled = false;
 			thisSprite.enabled = false;
 		}
 		else
 		{
 			thisSprite.alpha = 1.0f;
			broadcastEnabled = true;
			thisButton.enabled = true;
			thisSprite.enabled = true;
 		}
	}
	
	void OnClick() 
	{
		Debug.Log ("MPBRemoveClothingButtonScript | name : " + name + " | message: " + message);
		
		if (broadcastEnabled == true)
		{
			NUBroadcastMessenger<string,string>.Broadcast("button_clicked", name, message);
		}
	}
}
