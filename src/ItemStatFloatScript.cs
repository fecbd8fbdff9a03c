using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class ItemStatFloatScript : MonoBehaviour {
	public UISprite stat_icon;
	public UILabel stat_label;

	public ItemStatFloatScript () {

	}
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Shows the named atlas sprite at its native pixel size.
	/// </summary>
	public void InitIcon(string icon)
	{
		stat_icon.spriteName = icon;
		stat_icon.enabled = true;
		stat_icon.MakePixelPerfect ();
	}
	
	public void InitLabel(string txt)
	{
		stat_label.text = txt;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
}
