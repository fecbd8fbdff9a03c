using UnityEngine;

public class NUGenericButton : MonoBehaviour {
	public string name;
	public string message;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick(){
		Debug.Log("NUGenericButton | name : "+name+" | message: "+message);
		// Listeners get this button's name and message as the two string arguments.
		NUBroadcastMessenger<string,string>.Broadcast("button_clicked",name,message);

	}
}
