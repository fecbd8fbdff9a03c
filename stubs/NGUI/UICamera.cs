// Stand-in for NGUI's UICamera: the component on a UI camera that sends touch events (OnClick,
// OnDragStart, OnDrop) to the object whose collider a touch hits, and to the generic event
// handler. Touches here come from the host: Host.Click and Host.Drop say what was hit.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>An object that receives a copy of every event sent to another object.</summary>
	public static GameObject genericEventHandler;

	/// <summary>What the last event's touch hit.</summary>
	public static RaycastHit lastHit;

	static UICamera()
	{
		Host.onReset += () =>
		{
			genericEventHandler = null;
			lastHit = new RaycastHit();
		};
	}

	/// <summary>The enabled collider on go when go is active: what a touch on go hits; else null.</summary>
	internal static Collider HitCollider(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return null;
		Collider c = go.GetComponent<Collider>();
		return c != null && c.enabled ? c : null;
	}

	internal static void SetLastHit(Collider c)
	{
		lastHit = new RaycastHit();
		lastHit.collider = c;
		lastHit.point = c.transform.position;
	}

	/// <summary>Sends the message to go, then to the generic event handler if it is another object.</summary>
	internal static void Notify(GameObject go, string message, object value)
	{
		if (go == null || !go.activeInHierarchy) return;
		go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != go)
			genericEventHandler.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}
}

namespace UnityEngine
{
	public static partial class Host
	{
		/// <summary>
		/// A tap on go: when go is active and has an enabled collider (what NGUI's touches hit), sets
		/// UICamera.lastHit to that collider and sends OnClick to go and to UICamera.genericEventHandler.
		/// Otherwise the tap hits nothing and no message is sent.
		/// </summary>
		public static void Click(GameObject go)
		{
			Press(go, "Click on", "OnClick");
		}

		// A touch on go (the tap of Click, the drag start of Drop): when it hits go's collider, sets
		// UICamera.lastHit to it and sends message; otherwise logs that it hits nothing. True if it hit.
		static bool Press(GameObject go, string touch, string message)
		{
			Collider c = UICamera.HitCollider(go);
			if (c == null)
			{
				Log(touch + " " + (go == null ? "null" : go.name) + " hits nothing (no enabled collider on an active object)");
				return false;
			}
			UICamera.SetLastHit(c);
			UICamera.Notify(go, message, null);
			return true;
		}

		/// <summary>
		/// Drags dragged (which must be active with an enabled collider): sets UICamera.lastHit to its
		/// collider and sends OnDragStart to it and to UICamera.genericEventHandler. Then releases it
		/// over target: when target is active with an enabled collider, sets UICamera.lastHit to it
		/// and sends OnDrop(dragged) to target and to UICamera.genericEventHandler; then an enabled
		/// UIDragDropItem on dragged gets OnDragDropRelease with what it was released over (null for
		/// nothing).
		/// </summary>
		public static void Drop(GameObject dragged, GameObject target)
		{
			if (!Press(dragged, "Drag of", "OnDragStart")) return;
			Collider c = UICamera.HitCollider(target);
			GameObject surface = c != null ? target : null;
			if (c != null)
			{
				UICamera.SetLastHit(c);
				UICamera.Notify(target, "OnDrop", dragged);
			}
			UIDragDropItem item = dragged.GetComponent<UIDragDropItem>();
			if (item != null && item.enabled) item.OnDragDropRelease(surface);
		}
	}
}
