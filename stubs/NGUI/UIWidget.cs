// Stand-in for NGUI's UIWidget: keeps the colour, size and depth the scripts set. Nothing is
// drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>The colour's alpha channel.</summary>
	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>Asks for a redraw; nothing is drawn here.</summary>
	public void MarkAsChanged()
	{
	}

	/// <summary>Sizes the widget to its image's pixel size; a plain widget has no image.</summary>
	public virtual void MakePixelPerfect()
	{
	}
}
