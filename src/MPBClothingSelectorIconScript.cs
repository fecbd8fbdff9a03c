/*
 * Clothing slot icon that stays dimmed and inert until the inventory holds at least one item with
 * its category and tag. It then shows at full alpha and broadcasts its category and name when
 * clicked.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class MPBClothingSelectorIconScript : MonoBehaviour 
{
	public string socketCategory;
	public string socketName;
	
	private	bool iconEnabled = false;
	
	public MPBClothingSelectorIconScript () {
	}
	
	void Awake () {
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
		if (NUSingleton<NUItemInventory>.Instance.GetItemsByCategoryAndTag (socketCategory, socketName).Count > 0) {
			// Nothing here clears the flag, so once items have been seen the icon stays enabled
			// even if the count later drops to zero.
			iconEnabled = true;
		}
		
		UI2DSprite thisSprite = gameObject.GetComponent<UI2DSprite>();
		UIButton thisButton = gameObject.GetComponent<UIButton>();
		
		if (iconEnabled == false)
		{
			thisSprite.alpha = 0.3f;
			thisButton.enabled = false;
		}
		else
		{
			thisSprite.alpha = 1.0f;
			thisButton.enabled = true;
		}
	}
	
	void OnClick() 
	{
		if (iconEnabled == true)
		{
			NUBroadcastMessenger<string,string>.Broadcast("clothing_selector_item_clicked", socketCategory, socketName, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
}
