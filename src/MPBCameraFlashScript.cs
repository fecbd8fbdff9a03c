using UnityEngine;
using System.Collections;
using Holoville.HOTween.Core;
using Holoville.HOTween;

/// <summary>
/// Shows the flash object for one second each time a screen capture is announced.
/// </summary>
public class MPBCameraFlashScript : MonoBehaviour {
	public GameObject flashObject;

	public MPBCameraFlashScript()
	{
	}
	
	// Use this for initialization
	void Start () 
	{
		NUBroadcastMessenger<string>.AddListener ("ScreenCaptureAction", ScreenCaptureHDLR);
	}
	
	void ScreenCaptureHDLR(string action)
	{
		// A flash still running is stopped, so the new one lasts its full second.
		StopAllCoroutines();
		StartCoroutine(RunFlash());
	}
	
	public IEnumerator RunFlash()
	{
		flashObject.SetActive (true);
		yield return new WaitForSeconds (1);
		flashObject.SetActive (false);
	}	
	
	// Update is called once per frame
	void Update () 
	{
	}

	
	void OnDestroy()
	{
		NUBroadcastMessenger<string>.RemoveListener ("ScreenCaptureAction", ScreenCaptureHDLR);
	}
}
