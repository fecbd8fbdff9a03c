/*
 * Runs the title screen. Awake routes NGUI's generic events here and starts the storefront
 * (initialize, then Synchronize). Start records a Title_Screen engagement and slides the brainling
 * and two buttons into place. ManageGUIEvent dispatches button presses by name and hands unknown
 * names to the shared handler.
 */
using UnityEngine;
using Parse;
using Holoville.HOTween;

public class LandingPageManager : Manager 
{
	public Transform content;

	private NUItemInventory inventory;
	public UIAtlas atlas;
	
	#region UNITY EVENT LIFECYCLE
	void Awake()
	{

		UICamera.genericEventHandler = gameObject;
		gm = GameManager.Instance;
		inventory = NUSingleton<NUItemInventory>.Instance;

		NUSingleton<NUStorefront>.Instance.initialize();
		NUSingleton<NUStorefront>.Instance.Synchronize();
	}
	//--------------------------------------------------------------------------------
	void Start()
	{
		Apptentive.Engage ("Title_Screen");
		InitAnimation();
		Debug.Log("LandingPageManager : Start");
	}

	void InitAnimation()
	{
		Debug.Log("LandingPageManager : InitAnimation");
		
		Transform large_brainling = content.FindChild("large_brainling");
		Debug.Log(large_brainling);
		Vector3 large_brainling_init_pos = large_brainling.localPosition;
		// Each element is moved off its resting spot and tweened back to it. The brainling starts
		// 350 units left and moves after 1 s. The play button starts 500 units below and moves
		// after 1.5 s, and the coin button after 1.6 s, giving a staggered entrance.
		large_brainling.localPosition = new Vector3( large_brainling_init_pos.x - 350, large_brainling_init_pos.y, large_brainling_init_pos.z );
		TweenParms invparms = new TweenParms();
		invparms.Prop( "localPosition", new Vector3(large_brainling_init_pos.x , large_brainling_init_pos.y, large_brainling_init_pos.z));
		invparms.Ease(EaseType.EaseOutCubic);
		invparms.Delay(1f);
		HOTween.To ( large_brainling , 0.85f, invparms  );

		Transform btn_play = content.FindChild("btn_play");
		Vector3 btn_play_init_pos = btn_play.localPosition;
		btn_play.localPosition = new Vector3( btn_play_init_pos.x, btn_play_init_pos.y - 500, btn_play_init_pos.z );
		TweenParms btn_parms = new TweenParms();
		btn_parms.Prop( "localPosition", new Vector3(btn_play_init_pos.x , btn_play_init_pos.y, btn_play_init_pos.z));
		btn_parms.Ease(EaseType.EaseOutBack);
		btn_parms.Delay(1.5f);
		HOTween.To ( btn_play , 0.7f, btn_parms  );

		Transform btn_buyCoins = content.FindChild("btn_buyCoins");
		Vector3 btn_buyCoins_init_pos = btn_buyCoins.localPosition;
		btn_buyCoins.localPosition = new Vector3( btn_buyCoins_init_pos.x, btn_buyCoins_init_pos.y - 500, btn_buyCoins_init_pos.z );
		TweenParms buyCoinsParms = new TweenParms();
		buyCoinsParms.NewProp( "localPosition", new Vector3(btn_buyCoins_init_pos.x , btn_buyCoins_init_pos.y, btn_buyCoins_init_pos.z));
		buyCoinsParms.Ease(EaseType.EaseOutBack);
		buyCoinsParms.Delay(1.6f);
		HOTween.To ( btn_buyCoins , 0.7f, buyCoinsParms  );
	}
	#endregion
	//--------------------------------------------------------------------------------
	protected override void ManageGUIEvent( Transform button )
	{
		string button_name = button.name;
		switch (button_name)
		{
			case "btn_play":
				// The scene manager loads the level after this frame, so the ad and music calls
				// below still run.
				NUBroadcastMessenger<string>.Broadcast("LoadScene", "MainScene");
				NUSingleton<FuseScript>.Instance.ShowAd("PRESS_PLAY");

			NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayBackgroundTrack(
			"Audio/Music/main_music");
				break;
			// The parents and info buttons are rebroadcast as gui_clicked with the button name,
			// for a listener elsewhere to handle.
			case "btn_parents":
				Debug.Log ( "button clicked : btn parents" );
				NUBroadcastMessenger<string>.Broadcast ("gui_clicked" , "btn_parents" );
				break;
			case "btn_moreFun":
				Debug.Log ( "button clicked : btn more fun" );
				// Opens the promotion for the StartPage placement.
				Iddiction.Xplode.PresentPromotion("StartPage", null);
				break;
			case "btn_info":
				Debug.Log ( "button clicked : btn info" );
				NUBroadcastMessenger<string>.Broadcast ("gui_clicked" , "btn_info" );
				break;
			default:
				// Names not matched above go to the shared handler.
				ManageSharedGUIEvent( button );
				break;
		}
	}
	#region UPDATE
	void Update()
	{
		
	}
	#endregion
}
