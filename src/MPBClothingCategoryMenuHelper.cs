/*
 * Drives the clothing category selector: a drop-down menu of icon buttons that opens and closes
 * with a scale tween, plus a small sprite showing the chosen category. The selector slides up when
 * a "RoomChanged" broadcast names the dressing room, and slides down when leaving it, closing the
 * menu first. Clicking the selector toggles the menu and sends a tutorial event, while a
 * "clothing_selector_item_clicked" broadcast updates the sprite and toggles the menu again.
 */
using UnityEngine;
using System;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using System.Collections.Generic;

public class MPBClothingCategoryMenuHelper : MonoBehaviour {

	public UIWidget selection_menu_items;
	public UIWidget selectorIcon;
	public GameObject selectionBlocker;

	private List<Transform> icons;

	private bool _menuOpen;
	private bool broadcastEnabled=false;
	private   UISprite active_sprite;
	public UIAtlas atlas;
	private string current_room=string.Empty;

	void Awake()
	{
		// Starts with the menu collapsed to zero height, so the first OpenCloseSelectionMenu call
		// opens it.
		selection_menu_items.transform.localScale = new Vector3(selection_menu_items.transform.localScale.x, 0f, 0f);
		
		active_sprite = transform.Find ("active_sprite").GetComponent<UISprite>();
		
		icons = new List<Transform>();
		
		NUBroadcastMessenger<string,string>.AddListener("clothing_selector_item_clicked", ItemClickHandlr);
		NUBroadcastMessenger<string>.AddListener("RoomChanged", RoomChangedHandler);
	}

    void Start()
    {
        SetupGUI();
    }

    void Update()
    {
	}

	private void RoomChangedHandler(string room)
	{
		// Room names compare case-insensitively, and current_room only ever holds "dressingroom"
		// or an empty string.
		string room_lower=room.ToLower();
		if(room_lower=="dressingroom" && current_room!="dressingroom"){
			current_room="dressingroom";
			TweenParms parms = new TweenParms ();
			parms.Prop ("localPosition", new Vector3 (36, -370, 0.0f));
			parms.Ease (EaseType.EaseOutCubic);
			
			HOTween.To (transform, 0.4f, parms);
		}else if(current_room=="dressingroom" && room_lower == "dressingroom"){
			Debug.Log("MPBClothingCategoryMenuHelper : ROOM CHANGED : KEEP CURRENT STATE");
		}else if(current_room=="dressingroom"){
			if(_menuOpen){      
				OpenCloseSelectionMenu();
			}
			current_room=string.Empty;
			TweenParms parms = new TweenParms ();
			parms.Prop ("localPosition", new Vector3 (36, -500, 0.0f));
			parms.Ease (EaseType.EaseOutCubic);
			
			HOTween.To (transform, 0.4f, parms);
		}
	}


	private void ItemClickHandlr(string category, string part) {
		// Parts not listed keep the previous sprite name, but the menu still toggles.
		switch (part) {
			case  "pants":	active_sprite.spriteName = "categoryicon_legs_small"; break;
			case "shirt":	active_sprite.spriteName = "categoryicon_chest_small"; break;
			case "hat":		active_sprite.spriteName = "categoryicon_hats_small"; break;
			case "mouth":	active_sprite.spriteName = "categoryicon_mouth_small"; break;
			case "glasses": active_sprite.spriteName = "categoryicon_glasses_small"; break;
			case "gloves": active_sprite.spriteName = "categoryicon_hands_small"; break;
			case "belt": active_sprite.spriteName = "categoryicon_belts_small"; break;
			case "shoes": active_sprite.spriteName = "categoryicon_feet_small"; break;
		}
	 	
		active_sprite.MakePixelPerfect ();
		active_sprite.MarkAsChanged ();
		
		OpenCloseSelectionMenu ();
    }

    void OnClick()
    {
		if(broadcastEnabled) {
		}
            
		OpenCloseSelectionMenu();
        NUBroadcastMessenger<string>.Broadcast ("TutorialEvent", "ClothingCategorySelectorTapped");
    }

    private void SetupGUI()
    {
        foreach (Transform item in selection_menu_items.transform)
        {
            // Icon children start with their colliders off and become clickable only when the
            // opening tween completes.
            if (item.name.Substring(0, 4) == "icon")
            {
                icons.Add (item);
                UIButton button = item.GetComponent<UIButton>();
                button.enabled = true;

                item.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    public void OpenCloseSelectionMenu()
    {
		// Interaction elsewhere is allowed again when the menu was open and is now closing, and
		// blocked while it opens.
		NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.canInteract = _menuOpen;

        TweenParms parms = new TweenParms();
        parms.Prop("localScale", new Vector3(1f, _menuOpen ? 0f : 1f, 1f));
        parms.Ease(EaseType.EaseOutCubic);

        // The flag is flipped before the callback is registered, so the callback receives the new
        // open state.
        _menuOpen = _menuOpen ? false : true;

        parms.OnComplete(SelectorAnimationCallback, _menuOpen);
        HOTween.To(selection_menu_items.transform, 0.4f, parms); 

        //Enable the tapblocker if the menu is opened
        if (_menuOpen)
        {
            selectionBlocker.SetActive(true);
        }
        else
        {
            selectionBlocker.SetActive(false);
        }
    }

    private void SelectorAnimationCallback(TweenEvent e)
    {
        foreach (Transform item in icons)
        {
            // The tween's first parameter is that new state, so icons turn clickable after opening
            // finishes and stop when closing finishes.
            item.GetComponent<BoxCollider>().enabled = (bool)((object[])e.parms)[0];
        }
    }

    void OnDestroy()
    {
        NUBroadcastMessenger<string, string>.RemoveListener("clothing_selector_item_clicked", ItemClickHandlr);
		NUBroadcastMessenger<string>.RemoveListener("RoomChanged", RoomChangedHandler);
    }

}
