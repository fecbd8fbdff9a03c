using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One piece of the character for one socket, named "socket_socket_part" (e.g. "hat_socket_cap02").
/// Its asset is the material the character's skin shows for it. Load asks for the asset, which
/// arrives once the frame's updates have run, as a download would. Unload lets it go.
/// </summary>
[System.Serializable]
public class CharacterElement
{
	public string name;

	[System.NonSerialized]
	Material loadedMaterial;

	// Elements asked for and not loaded yet; they load at the end of the frame's updates.
	static readonly List<CharacterElement> loading = new List<CharacterElement>();

	static CharacterElement()
	{
		Host.onFrame += FinishLoading;
		Host.onReset += () => loading.Clear();
	}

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
	/// Asks for the element's asset unless it is loaded or already asked for. True if it is loaded.
	/// </summary>
	public bool Load()
	{
		if (IsLoaded)
		{
			return true;
		}
		if (!loading.Contains(this))
		{
			loading.Add(this);
		}
		return false;
	}

	/// <summary>
	/// Lets the asset go; what was built with it keeps it. A later Load loads it again.
	/// </summary>
	public void Unload()
	{
		loadedMaterial = null;
	}

	static void FinishLoading(float deltaTime)
	{
		foreach (CharacterElement element in loading)
		{
			element.loadedMaterial = (Material)Resources.Load(element.name, typeof(Material));
		}
		loading.Clear();
	}
}
