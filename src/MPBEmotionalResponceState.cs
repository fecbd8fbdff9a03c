using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Current emotions keyed by name with their priorities; it starts empty.
/// </summary>
public class MPBEmotionalResponceState {


	//all the current emotions and their priority as the result of various inputs
	public Dictionary<string,float> PrioritizedEmotions;

	public MPBEmotionalResponceState(){
		PrioritizedEmotions = new Dictionary<string,float>();
	}

}
