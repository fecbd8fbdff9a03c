// Stand-in for NGUI's UIGrid: lays its active children out in cells, in child order, along a
// line of maxPerLine cells (0: one line), the next line below or beside it.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;

	/// <summary>Puts the n-th active child in its cell: cell (x, y) is at (cellWidth * x,
	/// -cellHeight * y), counting along the arrangement first; each child keeps its depth (z).</summary>
	public void Reposition()
	{
		int n = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			int along = maxPerLine > 0 ? n % maxPerLine : n, line = maxPerLine > 0 ? n / maxPerLine : 0;
			int x = arrangement == Arrangement.Horizontal ? along : line, y = arrangement == Arrangement.Horizontal ? line : along;
			child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
			n++;
		}
	}
}
