using UnityEngine;

public class MPBCloseTaskButton : MonoBehaviour {

	public string status;
	public MPBQuest quest;
	
	public MPBCloseTaskButton()
	{
	}
	
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
			
	}
	
	/// <summary>
	/// Reports the task named by the parent object as an interaction quest update, with this
	/// button's status.
	/// </summary>
	void OnClick()
	{
		NUBroadcastMessenger<string, string, MPBQuest.QType>.Broadcast ("quest_update", status, gameObject.transform.parent.name, MPBQuest.QType.INTERACTION);
	}
}
