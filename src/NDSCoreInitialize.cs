using Parse;

using UnityEngine;

public class NDSCoreInitialize : MonoBehaviour {

	/// <summary>
	/// Set in the Inspector. Start does not read them.
	/// </summary>
	public string applicationId;
	public string clientKey;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
