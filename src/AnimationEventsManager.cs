using UnityEngine;

public class AnimationEventsManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Animation events call this method by name, so renaming it breaks the clips. Listeners on
	/// "animation_event" need no reference to this object.
	/// </summary>
	public void AniEvent(AnimationEvent ae){
		Debug.Log("ANIMATION EVENT : " + ae.stringParameter);
		NUBroadcastMessenger<AnimationEvent>.Broadcast("animation_event",ae);
	}
}
