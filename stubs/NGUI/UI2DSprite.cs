// Stand-in for NGUI's UI2DSprite: a widget showing a Unity Sprite; it keeps the sprite.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	[SerializeField] private Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; }
	}

	/// <summary>Sizes the widget to its sprite's texture.</summary>
	public override void MakePixelPerfect()
	{
		if (mSprite == null || mSprite.texture == null) return;
		width = mSprite.texture.width;
		height = mSprite.texture.height;
	}
}
