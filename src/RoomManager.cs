/*
 * Scrolls the room backgrounds sideways to the selected room and dims the control room at bedtime.
 * Each known room name maps to an x offset in backgroundPositions, which is tweened to over 0.5 s.
 * Awake finds the control-room sprite and jumps to gm.currentRoom.
 */
using UnityEngine;
using Holoville.HOTween;

public class RoomManager : MonoBehaviour, IRoomSwitch 
{

	private GameManager gm;
	/// <summary>
	/// Offsets are in room order fun, control, restaurant, shower, dressingroom, each 36 units
	/// apart.
	/// </summary>
	int[] backgroundPositions = new int[] {-11, -47, -83, -119, -155};
	float xPos;
    private Transform inventory_icons;
    public GameObject backgrounds;
	string _currentRoom;
	
	private SpriteRenderer control_room_background;

	void Awake()
	{
		control_room_background = backgrounds.transform.Find("control_room").GetComponent<SpriteRenderer>();
		Init();
	}
	//--------------------------------------------------------------------------------
	// Use this for initialization
	void Start () 
	{
	
	}
	//--------------------------------------------------------------------------------
	public void Init()
	{
		gm = GameManager.Instance;
		GoToInitRoom();
		AddEventListeners();
	}
	//--------------------------------------------------------------------------------
	void AddEventListeners()
	{
	}
	//--------------------------------------------------------------------------------
	void Update () 
	{
	}
	private void GoToInitRoom()
	{
		// -1 means no target yet, so an unknown starting room triggers no tween.
		xPos = -1;
		SwitchRooms( gm.currentRoom ); 
	}
	public void GoToBed(bool val)
	{
		if(val)
		{
			// Bedtime tints the control-room sprite half gray, and false restores white.
			control_room_background.material.color = new Color(0.5f, 0.5f, 0.5f);
			Debug.Log("go to bed : dim lights in control room");
		}
		else
		{
			control_room_background.material.color = Color.white;
		}
	}
	//--------------------------------------------------------------------------------
	public void SwitchRooms( string room = "")
	{
		Debug.Log( "RoomManager: SwitchRooms : room: " + room );

		switch(room)
		{	
			case "restaurant":
				xPos = backgroundPositions[2];
				break;
			case "fun":
				xPos = backgroundPositions[0];
				break;
			case "shower":
				xPos = backgroundPositions[3];
				break;
		 	case "control":
		 		xPos = backgroundPositions[1]; 
		 		break;
			case "dressingroom":
				xPos = backgroundPositions[4];
				break; 
		}		
		// An unknown room keeps the previous xPos, so once a known room has been chosen, the tween
		// goes back there.
		if( xPos != - 1)
		{
			TweenParms invparms = new TweenParms();
			invparms.Prop( "localPosition", new Vector3(xPos , 24, 21));
			invparms.Ease(EaseType.EaseOutBack);
			HOTween.To( backgrounds.transform , 0.5f, invparms  );
		}
	}
}
