/*
 * Gift-claim button that, on its first click, broadcasts "gift_update" with its status and its
 * parent's name, switches to the checkbox sprite and disables its collider. Update also switches
 * to the checkbox sprite once the gift manager's giftsTaken reaches lastRating. The toUpdate flag
 * lets each path run at most once, so after Update has fired, clicks no longer broadcast.
 */
using UnityEngine;

public class MPBCloseGiftButton : MonoBehaviour {

	public string status;
	private bool toUpdate;
	
	public MPBCloseGiftButton()
	{
	}
	
	// Use this for initialization
	void Start () 
	{
		toUpdate = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if (NUSingletonMonoBehaviour<MPBGiftManager>.Instance.giftsTaken >= NUSingletonMonoBehaviour<MPBGiftManager>.Instance.lastRating && toUpdate)
		{
			UI2DSprite icon = gameObject.GetComponent<UI2DSprite>();
			icon.sprite2D = Resources.Load<Sprite>("present_btn_checkbox");
			icon.MakePixelPerfect ();
			icon.MarkAsChanged ();

			toUpdate = false;
		}		
	}
	
	void OnClick()
	{
		if (toUpdate) {
			NUBroadcastMessenger<string, string>.Broadcast ("gift_update", status, gameObject.transform.parent.name);

			UI2DSprite icon = gameObject.GetComponent<UI2DSprite>();
			icon.sprite2D = Resources.Load<Sprite>("present_btn_checkbox");
			icon.MakePixelPerfect ();
			icon.MarkAsChanged ();

			BoxCollider gameobjectBoxCollider = gameObject.GetComponent<BoxCollider>();
			gameobjectBoxCollider.enabled = false;

			toUpdate = false;
		}
	}
}
