using UnityEngine;

/// <summary>
/// Asset type that only stores an array of strings in content.
/// </summary>
public class StringHolder : ScriptableObject
{
	public string[] content;


	
}
