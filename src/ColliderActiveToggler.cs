using UnityEngine;
using System;

[Serializable]
public class ColliderActiveToggler : MonoBehaviour
{
	//Because game objects can disable themselves, we need to reenable it when the script is destroyed
	bool colliderState;
	public bool SetEnabled;	//The user chose state
	public string GameObjectName;
	public ColliderActiveToggler()
	{
   	
		
	}

	// Use this for initialization
	void Start ()
	{
		GameObject aQuestObj = GameObject.Find (GameObjectName);
		if (aQuestObj != null) {
			var collider = aQuestObj.GetComponent<CapsuleCollider> ();
			if (collider != null) {
				colliderState = collider.enabled;
				collider.enabled = SetEnabled;
			}
		}

	}

	void OnDestroy ()
	{
		// The object is looked up again by name, so nothing is restored if it was renamed or
		// removed meanwhile.
		GameObject aQuestObj = GameObject.Find (GameObjectName);
		if (aQuestObj != null) {
			var collider = aQuestObj.GetComponent<CapsuleCollider> ();
			if (collider != null) {
				collider.enabled = colliderState;
			}
		}
	}
}
