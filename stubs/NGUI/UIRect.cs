// Stand-in for NGUI's UIRect: the base of widgets and panels, holding the anchor points the
// scripts set. Nothing is laid out; the values are kept as set.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor: a fraction of the target's size plus a pixel offset.</summary>
	public class AnchorPoint
	{
		public float relative;
		public int absolute;
	}

	public AnchorPoint topAnchor = new AnchorPoint { relative = 1f };
}
