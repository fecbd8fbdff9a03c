/*
 * Toggles this panel on each click between its starting local position and a point 100 units to
 * the right, tweening over half a second with quadratic ease-out and turning its child "arrow" 180
 * degrees while open.
 */
using UnityEngine;
using Holoville.HOTween;

public class NUSlideout : MonoBehaviour {

	private bool open_close;
	private Vector3 close_position;
	private Vector3 open_position;
	private UIWidget settings_widget;

	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () 
	{
		close_position = this.transform.localPosition;
		// Only x changes: a panel closed at (20, 5, 0) opens at (120, 5, 0).
		open_position = new Vector3 (close_position.x + 100.0f, close_position.y, close_position.z);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick()
	{
	
			TweenParms parms = new TweenParms();

			// open_close starts false, so the first click opens and later clicks alternate.
			if(open_close)
			{
					Debug.Log ("OPEN SETTINGS");

					this.transform.Find("arrow").localRotation = Quaternion.Euler (0,0,0);

					open_close = false;
					parms.Prop("localPosition", close_position);
					parms.Ease(EaseType.EaseOutQuad); 
					HOTween.To(this.transform, 0.5f, parms);
			}
			else
			{
					Debug.Log ("CLOSE SETTINGS");

					this.transform.Find("arrow").localRotation = Quaternion.Euler (0,0,180);

					open_close = true;
					parms.Prop("localPosition", open_position);
					parms.Ease(EaseType.EaseOutQuad); 
					HOTween.To(this.transform, 0.5f, parms);
			}
	}
}
