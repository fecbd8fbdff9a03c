using UnityEngine;
using System.Collections.Generic;

namespace QuaneTro {
	/// <summary>
	/// Switches between the minigame's menu states: entering a state turns it on and every other
	/// known state off. The states add themselves while enabled.
	/// </summary>
	public class MenuStateManager {
		static List<BaseMenuState> s_states = new List<BaseMenuState>();

		public static void addState(BaseMenuState state)
		{
			if(!s_states.Contains(state))
			{
				s_states.Add(state);
			}
		}

		public static void removeState(BaseMenuState state)
		{
			s_states.Remove(state);
		}

		/// <summary>
		/// Turns on the first known state whose m_stateID is id. When none has that id, nothing
		/// changes.
		/// </summary>
		public static void enterState(string id)
		{
			BaseMenuState next	=	null;
			foreach(BaseMenuState state in s_states)
			{
				if(state != null && state.m_stateID == id)
				{
					next	=	state;
					break;
				}
			}
			turnOn(next, id);
		}

		/// <summary>
		/// Turns on the state that sits on go. When go is null or holds no known state, nothing
		/// changes.
		/// </summary>
		public static void enterStateUsingGameObject(GameObject go)
		{
			BaseMenuState next	=	null;
			if(go != null)
			{
				next	=	go.GetComponent<BaseMenuState>();
			}
			turnOn(next, go != null ? go.name : "null");
		}

		static void turnOn(BaseMenuState next, string what)
		{
			// Destroyed states compare equal to null; they are dropped here.
			s_states.RemoveAll(s => s == null);

			if(next == null || !s_states.Contains(next))
			{
				Debug.LogWarning("MenuStateManager: no state for " + what);
				return;
			}

			foreach(BaseMenuState state in s_states)
			{
				state.setOn(state == next);
			}
		}
	}
}
