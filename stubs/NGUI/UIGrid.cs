// Stand-in for NGUI's UIGrid: lays its children out in cells. Nothing is drawn here, so the
// children keep the positions the scripts gave them.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public void Reposition()
	{
	}
}
