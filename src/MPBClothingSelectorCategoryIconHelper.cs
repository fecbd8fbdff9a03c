/*
 * Switches this sprite to the large category icon for the clothing part named in each
 * "clothing_selector_item_clicked" broadcast. It registers the handler in Start and removes it in
 * OnDestroy.
 */
using UnityEngine;

public class MPBClothingSelectorCategoryIconHelper : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		NUBroadcastMessenger<string,string>.AddListener("clothing_selector_item_clicked", ItemClickHandlr);
	}

    private void ItemClickHandlr(string category, string part) {
		UISprite iconSprite = gameObject.GetComponent<UISprite>();
		string categoryIconName = "categoryicon_belts";
		
		// Any part name not listed falls back to the chest icon, so the belts name set above is
		// replaced on every path and is shown only for "belt".
		switch(part) {
			case "hat": categoryIconName = "categoryicon_hats"; break;
			case "glasses": categoryIconName = "categoryicon_glasses"; break;
			case "gloves": categoryIconName = "categoryicon_hands"; break;
			case "mouth": categoryIconName = "categoryicon_mouth"; break;
			case "pants": categoryIconName = "categoryicon_legs"; break;
			case "shirt": categoryIconName = "categoryicon_chest"; break;
			case "shoes": categoryIconName = "categoryicon_feet"; break;
			case "belt": categoryIconName = "categoryicon_belts"; break;
			default: categoryIconName = "categoryicon_chest"; break;
		}
		
		iconSprite.spriteName = categoryIconName;
    }
	
	void Update () {
	}

    void OnDestroy()
    {
		NUBroadcastMessenger<string, string>.RemoveListener("clothing_selector_item_clicked", ItemClickHandlr);
    }
}
