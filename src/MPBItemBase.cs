using UnityEngine;

public class MPBItemBase : MonoBehaviour {
	// Use this for initialization
	void Start () {
    	// Requires an Animator on the same object with a "sad" state.
    	Animator animator = gameObject.GetComponent<Animator>();
		animator.Play("sad");
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ItemBeginUse(GameObject o, NUItem item) {
	}
}
