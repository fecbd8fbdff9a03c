/*
 * Plain field holder pairing a name with four float tuning values.
 */
using UnityEngine;

public class MPBAvatarStatPreferences {
	public string name;
	public float priority;
	public float maxStatDropAmount;
	public float minStatThreshold;
	public float priorityBiasEvolutionRate; 
	
}
