// Stand-in for NGUI's UIDragDropItem: an object the player can drag and drop. The host drives a
// drag with Host.Drop, which ends it by calling OnDragDropRelease.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	/// <summary>Called when the item is released over surface (null when over nothing). The
	/// item never moved here, so there is nothing to put back.</summary>
	protected internal virtual void OnDragDropRelease(GameObject surface)
	{
	}
}
