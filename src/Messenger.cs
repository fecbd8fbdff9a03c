/*
 * Callback delegates of up to three arguments, a mode saying whether a broadcast needs a listener,
 * and the checks kept around one shared event table. Adding registers an event type with a null
 * entry and refuses a delegate type differing from the listeners already there. Removing throws
 * for an unknown type, an empty entry or a differing type. Broadcasting in REQUIRE_LISTENER mode
 * throws when the type has no entry. Failures surface as ListenerException or BroadcastException.
 */
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public enum MessengerMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

/// <summary>
/// The rules every arity of NUBroadcastMessenger shares, over the one event table.
/// </summary>
static public class MessengerInternal {
	// One table for every arity, never replaced, so the messengers' copies of the reference stay valid.
	static public readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	// A broadcast needs a listener unless it says DONT_REQUIRE_LISTENER.
	static public readonly MessengerMode DEFAULT_MODE = MessengerMode.REQUIRE_LISTENER;

	/// <summary>
	/// A new type gets a null entry, so the caller can combine onto eventTable[eventType]. The
	/// check compares whole delegate types, so Callback&lt;string&gt; and Callback&lt;int&gt; under
	/// one name clash.
	/// </summary>
	static public void OnListenerAdding(string eventType, Delegate listenerBeingAdded) {
		if (!eventTable.ContainsKey(eventType)) {
			eventTable.Add(eventType, null);
		}

		Delegate d = eventTable[eventType];
		if (d != null && d.GetType() != listenerBeingAdded.GetType()) {
			throw new ListenerException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
		}
	}

	static public void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved) {
		if (!eventTable.ContainsKey(eventType)) {
			throw new ListenerException(string.Format("Attempting to remove listener for type {0} but Messenger doesn't know about this event type.", eventType));
		}

		Delegate d = eventTable[eventType];
		if (d == null) {
			throw new ListenerException(string.Format("Attempting to remove listener with for event type {0} but current listener is null.", eventType));
		} else if (d.GetType() != listenerBeingRemoved.GetType()) {
			throw new ListenerException(string.Format("Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}", eventType, d.GetType().Name, listenerBeingRemoved.GetType().Name));
		}
	}

	/// <summary>
	/// The caller stores the shortened delegate first; a null entry means the last listener left,
	/// so the key is dropped and a later REQUIRE_LISTENER broadcast throws.
	/// </summary>
	static public void OnListenerRemoved(string eventType) {
		if (eventTable[eventType] == null) {
			eventTable.Remove(eventType);
		}
	}

	static public void OnBroadcasting(string eventType, MessengerMode mode) {
		if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType)) {
			throw new BroadcastException(string.Format("Broadcasting message {0} but no listener found.", eventType));
		}
	}

	/// <summary>
	/// Returned rather than thrown, so the caller throws it.
	/// </summary>
	static public BroadcastException CreateBroadcastSignatureException(string eventType) {
		return new BroadcastException(string.Format("Broadcasting message {0} but listeners have a different signature than the broadcaster.", eventType));
	}
}

public class BroadcastException : Exception {
	public BroadcastException(string msg)
		: base(msg) {
	}
}

public class ListenerException : Exception {
	public ListenerException(string msg)
		: base(msg) {
	}
}
