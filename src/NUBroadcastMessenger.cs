/*
 * Event messenger keyed by event name, in four arities that all share one dictionary owned by
 * MessengerInternal. Adding a listener runs MessengerInternal's check, then combines the handler
 * into the stored delegate; removing subtracts it and calls a post-removal hook. Broadcast runs a
 * hook with the mode, then invokes the stored delegate only if it is the calling arity's callback
 * type, and throws a signature exception otherwise. An event name with no entry is skipped without
 * error.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Extenstion of Messenger allows broadcast to everyone.
/// </summary>
public static class NUBroadcastMessenger {
    /// <summary>
    /// Holds a reference to the shared table rather than a copy, so listeners added here are
    /// visible to every other arity and to MessengerInternal.
    /// </summary>
    static Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;
	
	//No parameters
	static public void AddListener(string eventType, Callback handler) {
		MessengerInternal.OnListenerAdding(eventType, handler);
		// The indexer throws KeyNotFoundException on an absent key, so the entry must exist once
		// OnListenerAdding returns; combining with a null entry yields just the handler.
		eventTable[eventType] = (Callback)eventTable[eventType] + handler;
	}
	
	//No parameters
	static public void RemoveListener(string eventType, Callback handler) {
		MessengerInternal.OnListenerRemoving(eventType, handler);	
		// Removing a handler that is not present leaves the delegate unchanged, and removing the
		// last one leaves null in the table before OnListenerRemoved runs.
		eventTable[eventType] = (Callback)eventTable[eventType] - handler;
		MessengerInternal.OnListenerRemoved(eventType);
	}
	
	//No parameters
	static public void Broadcast(string eventType) {
		Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
	}
	
	//No parameters
	static public void Broadcast(string eventType, MessengerMode mode) {
		MessengerInternal.OnBroadcasting(eventType, mode);
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d))
		{
			// A null entry, or one stored by another arity, fails this as-cast. Example: a
			// listener added through NUBroadcastMessenger<string> for an event, then a
			// parameterless Broadcast of that event, throws.
			Callback callback = d as Callback;
			if (callback != null)
			{
				callback();
			} 
			else 
			{
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
	}
}

public class NUBroadcastMessenger<T>
{
    /// <summary>
    /// Each closed generic type gets its own static field, but all of them reference the same
    /// shared table.
    /// </summary>
    static Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    //Single parameter
    static public void AddListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // The cast throws InvalidCastException if the event already holds a delegate of another
        // arity or argument type.
        eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
    }

    //Single parameter
    static public void RemoveListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    //Single parameter
    static public void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    //Single parameter
    static public void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback<T> callback = d as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

public static class NUBroadcastMessenger<T, U>
{
    /// <summary>
    /// Same pattern as the one-parameter form, with both type arguments forming part of the
    /// delegate type stored under the event name.
    /// </summary>
    static Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    //Two parameters
    static public void AddListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
    }

    //Two parameters
    static public void RemoveListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    //Two parameters
    static public void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }

    //Two parameters
    static public void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback<T, U> callback = d as Callback<T, U>;
            if (callback != null)
            {
                callback(arg1, arg2);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

public static class NUBroadcastMessenger<T, U, V>
{
    static Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    //Three parameters
    static public void AddListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
    }

    //Three parameters
    static public void RemoveListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
        // OnListenerRemoved runs after the subtraction, so it sees the updated entry, which may be
        // null.
        MessengerInternal.OnListenerRemoved(eventType);
    }

    //Three parameters
    static public void Broadcast(string eventType, T arg1, U arg2, V arg3)
    {
        Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
    }

    //Three parameters
    static public void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // As in the other arities, handlers run synchronously in subscription order on the
            // broadcasting thread, and an exception from one stops the rest.
            Callback<T, U, V> callback = d as Callback<T, U, V>;
            if (callback != null)
            {
                callback(arg1, arg2, arg3);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}
