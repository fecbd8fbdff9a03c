using UnityEngine;

/// <summary>
/// One piece of the character for one socket, named "socket_socket_part" (e.g. "hat_socket_cap02").
/// Its asset is the material the character's skin shows for it. Load loads the asset from
/// Resources; Unload lets it go.
/// </summary>
[System.Serializable]
public class CharacterElement
{
	public string name;

	[System.NonSerialized]
	Material loadedMaterial;

	public CharacterElement(string name)
	{
		this.name = name;
	}

	public bool IsLoaded
	{
		get { return loadedMaterial != null; }
	}

	/// <summary>
	/// The element's material, or null while it is not loaded.
	/// </summary>
	public Material material
	{
		get { return loadedMaterial; }
	}

	/// <summary>
	/// Loads the element's asset unless it is loaded. True if it is loaded.
	/// </summary>
	public bool Load()
	{
		if (!IsLoaded)
		{
			loadedMaterial = (Material)Resources.Load(name, typeof(Material));
		}
		return IsLoaded;
	}

	/// <summary>
	/// Lets the asset go; what was built with it keeps it. A later Load loads it again.
	/// </summary>
	public void Unload()
	{
		loadedMaterial = null;
	}
}
