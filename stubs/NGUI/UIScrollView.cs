// Stand-in for NGUI's UIScrollView: a draggable area. Nothing scrolls here, so its content is
// always at its start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}
