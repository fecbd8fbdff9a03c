/*
 * Plays a full-screen movie from videoFilename on the app's first launch, and again whenever a
 * "button_clicked" broadcast names "PlayVideoClicked"; the listener is added in Start and removed
 * in OnDestroy.
 */
using UnityEngine;

public class PlayMovieTexture : MonoBehaviour {
	
	public string videoFilename;
	
	void Start () {	
		// This check only logs; the launch check below runs whether or not a tutorial is active.
		if(NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive ()) {
			Debug.Log ("Tutorial Instance");
		}
		
		if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.IsFirstLaunch) {
			PlayVideo();
		}
		
		NUBroadcastMessenger<string, string>.AddListener("button_clicked", new Callback<string, string>(this.ClickHDLR));
	}
	
	public void ClickHDLR(string name, string msg) {
		if(name == "PlayVideoClicked") {
			PlayVideo();
		}
	}
	
	public void PlayVideo() {
		// CancelOnInput lets a touch end the movie, and the black color fills the screen around
		// it.
		Handheld.PlayFullScreenMovie(videoFilename, Color.black, FullScreenMovieControlMode.CancelOnInput);
	}
	
	void OnDestroy() {
		NUBroadcastMessenger<string, string>.RemoveListener("button_clicked", new Callback<string, string>(this.ClickHDLR));
	}
	
	void Update () {
	
	}
}
