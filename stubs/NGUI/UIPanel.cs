// Stand-in for NGUI's UIPanel: the clipping area that draws its widgets. Nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	/// <summary>Rebuilds the panel's draw calls; nothing is drawn here.</summary>
	public void Refresh()
	{
	}
}
