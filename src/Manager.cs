/*
 * Base class for scene managers driven by NGUI events. Start subscribes ButtonClickHdlr to
 * "button_clicked" broadcasts and maps them to scene loads, a screen capture and an achievement
 * event. OnClick forwards hits on UIButton objects to the virtual ManageGUIEvent; subclasses
 * override it and can fall back to ManageSharedGUIEvent for buttons shared across pages. Drag and
 * drop of "prop_icon" are rebroadcast only while gm.currentRoomState is neither "store" nor
 * "inventory". gm is not assigned in this class, so a subclass must set it before the drag, drop
 * or shared handlers run.
 */
using UnityEngine;

public class Manager : MonoBehaviour
{

	/// <summary>
	/// Shared GameManager whose currentRoomState and storeState are read and written by the drag,
	/// drop and shared button handlers.
	/// </summary>
	protected GameManager gm;

	void Awake()
	{
		
	}

	void Start ()
	{
		NUBroadcastMessenger<string, string>.AddListener ("button_clicked", ButtonClickHdlr);
	}

	void Update ()
	{
	}

	void OnDestroy ()
	{
		NUBroadcastMessenger<string, string>.RemoveListener ("button_clicked", ButtonClickHdlr);
	}

	protected void OnClick ()
	{
		if (UICamera.lastHit.transform != null) {
			// Only hits whose collider carries a UIButton reach ManageGUIEvent; other clicks are
			// ignored.
			if (UICamera.lastHit.collider.transform.GetComponent<UIButton> () != null) {
				ManageGUIEvent (UICamera.lastHit.collider.transform);
			}
		}
	}

	protected void OnDragStart ()
	{
		// The drag of "prop_icon" starts under the same rule as its drop.
		if (gm.currentRoomState != "store" && gm.currentRoomState != "inventory" && UICamera.lastHit.collider.name == "prop_icon") {
			NUBroadcastMessenger<float>.Broadcast ("DragItemStart", 1f);
		}
	}

	protected void OnDrop (GameObject go)
	{

		if (gm.currentRoomState != "store" && gm.currentRoomState != "inventory" && go.name == "prop_icon") {
			NUBroadcastMessenger<float>.Broadcast ("DragItemDropped", 1f);
		}
	}

	protected virtual void ManageGUIEvent (Transform button)
	{
		
	}

	protected void ButtonClickHdlr (string name, string message)
	{
		switch (name) {
		case "settings":
			NUBroadcastMessenger<string>.Broadcast ("LoadScene", "SettingsScene");
			break;
		case "picture":
			NUBroadcastMessenger<string>.Broadcast ("ScreenCaptureAction", "CaptureToAlbum");
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent ("brainling_photo_taken");
			break;
		case "achievements":
			NUBroadcastMessenger<string>.Broadcast ("LoadScene", "AchievementsScene");
			break;
		case "close_settings":
			NUBroadcastMessenger<string>.Broadcast ("LoadScene", "MainScene");
			break;
		case "close_achievements":
			NUBroadcastMessenger<string>.Broadcast ("LoadScene", "MainScene");
			break;

		}
	}

	protected void ManageSharedGUIEvent (Transform button)
	{


		string btn_name = button.name;

		// Any name starting with "btn_inventory", for example "btn_inventory_3", collapses to
		// "btn_inventory". The length check keeps Substring from throwing on shorter names.
		if (btn_name.Length >= 13) {
			if (btn_name.Substring (0, 13) == "btn_inventory") {
				btn_name = "btn_inventory";
			}
		}

		switch (btn_name) {
		case "btn_close":
			gm.currentRoomState = string.Empty;
			NUBroadcastMessenger<string>.Broadcast ("LoadScene", "MainScene");
			break;
		case "btn_inventory":
			gm.currentRoomState = "inventory";
			NUBroadcastMessenger<string>.Broadcast ("LoadScene", "InventoryScene");
			break;
		case "btn_cart":
			gm.currentRoomState = "store";
			// While "page_shop" is already loaded the scene load is skipped, but currentRoomState
			// is still set to "store".
			if (Application.loadedLevelName != "page_shop") {
				// storeState 0 makes StorePageManager open on the shop page when it starts, and
				// the 2 below makes it open on the coin page.
				gm.storeState = 0;
				NUBroadcastMessenger<string>.Broadcast ("LoadScene", "StoreScene");
			}
			break;
		case "btn_arcade":
			NUBroadcastMessenger<string>.Broadcast ("LoadScene", "ArcadeScene");
			break;
		case "btn_buyCoins":

			if (Application.loadedLevelName != "page_shop") {
				gm.storeState = 2;
				NUBroadcastMessenger<string>.Broadcast ("LoadScene", "StoreScene");
			}
			break;

		}
	}
}
