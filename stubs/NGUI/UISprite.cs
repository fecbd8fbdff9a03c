// Stand-in for NGUI's UISprite: a widget showing a named sprite from an atlas; it keeps the name.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] private string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}
