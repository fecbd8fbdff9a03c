/*
 * Initializes the Xplode SDK on start with the credential pair for the running platform; other
 * platforms skip initialization.
 */
using UnityEngine;
using Iddiction;


public class XplodeInitialize : MonoBehaviour {

	public string applicationHandle;
	public string clientSecretKey;
	/// <summary>
	/// Inspector values saved on the component override these field initializers.
	/// </summary>
	public string applicationHandleAndroid = "YOUR_XPLODE_APP_HANDLE";
	public string clientSecretAndroid = "YOUR_XPLODE_CLIENT_SECRET";
	// Use this for initialization
	void Start () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// A null error passed to the callback means success; any other string is logged as the
			// failure reason.
			Xplode.Initialize(applicationHandle, clientSecretKey, (string error) => {
				if (error != null) {
					Debug.Log("Xplode Initialization failed. Reason: " + error);
				}else{
					Debug.Log("Xplode Initialization complete.");
				}
			});
		} else if(Application.platform == RuntimePlatform.Android){
			Xplode.Initialize(applicationHandleAndroid, clientSecretAndroid, (string error) => {
				if (error != null) {
					Debug.Log("Xplode Initialization failed. Reason: " + error);
				}else{
					Debug.Log("Xplode Initialization complete.");
				}
			});
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
