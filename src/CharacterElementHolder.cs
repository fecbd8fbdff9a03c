/*
 * Holds a list of CharacterElement entries as a ScriptableObject asset.
 */
using UnityEngine;
using System.Collections.Generic;


public class CharacterElementHolder : ScriptableObject {

	public List<CharacterElement> content;
	
}
