/*
 * Counts logged actions per id in eventQueue and, after each log, checks every event. Events whose
 * requirement counters all reach their thresholds are broadcast together as one "GameplayEvent"
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class NUGameplayEventManager : NUSingleton<NUGameplayEventManager>
{
	public List<NUGameplayEvent> events;
	public Dictionary<string, int> eventQueue;
	
	public NUGameplayEventManager()
	{
		events = new List<NUGameplayEvent>();
		eventQueue = new Dictionary<string, int>();
	}
	
	public bool ShouldFireEvent(NUGameplayEvent e)
	{
		int passedCounter = 0;
		// An event with no requirements never enters the loop and so never fires.
		int totalReq = e.requirements.Keys.Count;

		foreach(KeyValuePair<string, int> pair in e.requirements)
		{
			if(eventQueue.ContainsKey(pair.Key.ToString()) && eventQueue[pair.Key.ToString()] >= pair.Value)
			{
				passedCounter ++;
			}

			// Example: requirements {a:2, b:1} with counters {a:3, b:1} pass both checks, so this
			// returns true.
			if(passedCounter >= totalReq)
			{
				return true;
			}
		}
		return false;
	}
	
	public void EvaluateGameplayEvents()
	{
		List<NUGameplayEvent> eventList = new List<NUGameplayEvent>();
		
		foreach(NUGameplayEvent e in events)
		{
			if(ShouldFireEvent(e))
			{
				eventList.Add(e);
				
				if(e.WillResetQueue)
				{
					// The reset happens mid-loop, so a later event sharing a counter sees zero in
					// the same pass.
					foreach(KeyValuePair<string, int> pair in e.requirements)
					{
						eventQueue[pair.Key.ToString()] = 0;
					}
				}
			}
		}
		
		if(eventList.Count > 0)
		{
			NUBroadcastMessenger<List<NUGameplayEvent>>.Broadcast("GameplayEvent", eventList);
		}
	}
	
	public void LogEventAction (string id)
	{
		LogEventAction (id, 1);
	}
	
	public void LogEventAction(string id, int amount)
	{
		
		if(eventQueue.ContainsKey(id))
		{
			// Example: counter 2 plus amount 3 gives 5.
			eventQueue[id] += amount;
		}
		else
		{
			eventQueue[id] = amount;
		}
		
		EvaluateGameplayEvents();
	}
}
