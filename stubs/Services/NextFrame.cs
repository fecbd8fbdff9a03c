// Shared by the service and device stand-ins in this folder (not a stand-in itself): runs an
// answer on the next frame, the way an outside service calls back a little after it is asked.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class NextFrame
{
	static List<Action> pending = new List<Action>();

	static NextFrame()
	{
		Host.onFrame += RunPending;
		Host.onReset += () => pending.Clear();
	}

	public static void Run(Action action)
	{
		pending.Add(action);
	}

	static void RunPending(float deltaTime)
	{
		if (pending.Count == 0)
			return;
		List<Action> due = pending;
		pending = new List<Action>();
		foreach (Action action in due)
		{
			// An exception in a callback is logged and the other answers still go out.
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
