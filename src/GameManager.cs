using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain lazy singleton, not a MonoBehaviour, so its state survives scene loads for the life of the
/// process.
/// </summary>
public class GameManager
{
	private static GameManager instance = null;
	private int store_state = 0;
	
	// ** for a better game design I wouldnt use current_inventory_item, selected_inventory_item 
	//  but a more compact object that holds info about the room, room state and item selection. 
	private int current_inventory_item = 0;

	private string current_room = "fun";
	
	private string current_room_state = string.Empty;//currently unused
	NUItemInventory _inventory;
	private Dictionary<string, int> room_item = new Dictionary<string, int>();
	
	// points to selected inventory item
	// for store use
	private int selected_inventory_item = 0;
	List<string> rooms ;
	
	/// <summary>
	/// The order here is the order nextRoom and prevRoom cycle through, wrapping at both ends.
	/// </summary>
	private GameManager()
	{
		_inventory = NUSingleton<NUItemInventory>.Instance;
		rooms = new List<string>();
		rooms.Add("fun");
		rooms.Add("control");
		rooms.Add("restaurant");
		rooms.Add("shower");
		rooms.Add("dressingroom");
	}
	
	public static GameManager Instance
	{
		get
		{
			// Not thread-safe; it is meant to be used only from the Unity main thread.
			if (instance == null) {
				instance = new GameManager ();
			}
			return instance;
		}
	}
	// currentInventoryItem tells the State manager what number
	// item you have selected from the playable list of props
	
	public int currentInventoryItem
	{
		get{return current_inventory_item;}
		set{current_inventory_item = value;}
	}
	
	public int selectedInventoryItem
	{
		get{return selected_inventory_item;}
		set{selected_inventory_item = value;}
	}
	
	public int storeState
	{
		get{return store_state;}
		set{store_state = value;}
	}

	public string nextRoom()
	{
		Debug.Log("Current Room is" + currentRoom);
				int i = 0;
				foreach(string room in rooms)
				{
					Debug.Log("Looking at Room is" + room);
					 // The last room wraps to the first; a name not in the list returns
					 // currentRoom unchanged.
					 if(room == currentRoom && rooms.Count >i+1)
					{
						Debug.Log("RETURNING Room is" + rooms[i+1]);
						return rooms[i+1];
					}
				else if(room == currentRoom && rooms.Count <=i+1)
					{
						return rooms[0];
					}
				i++;
				}
				return currentRoom;
	}
	
	public string prevRoom()
	{
		int i = 0;
		foreach(string room in rooms)
		{
			 // The first room wraps to the last; an unknown name returns currentRoom.
			 if(room == currentRoom && i-1>=0)
			{
				Debug.Log("RETURNING Room is" + rooms[i-1]);
				return rooms[i-1];
			}
		else if(room == currentRoom && i-1 <0)
			{
				return rooms[rooms.Count-1];
			}
			i++;
		}
		return currentRoom;
	}

	public string currentRoom
	{
		get{return current_room;}
		set
		{
			Debug.Log("GameManager : CURRENT ROOM: " + value );
			current_room = value;
		}
	}
	
	public string currentRoomState
	{
		get{return current_room_state;}
		set{current_room_state = value;}
	}
	
	public Dictionary<string, int> roomItem
	{
		get{return room_item;}
		set{room_item = value;}
	}
	
	public NUItemInventory inventory
	{
		get
		{
			return _inventory;
		}
	}
}
