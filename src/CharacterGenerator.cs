using UnityEngine;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

/// <summary>
/// Builds the pet from a configuration: one CharacterElement for each category (socket), chosen from
/// the element data in Resources/CharacterElementDatabase.json. The elements' assets load when
/// they are asked for (PreLoad, ConfigReady); Generate builds the character from them.
/// </summary>
public class CharacterGenerator
{
	const string databaseName = "CharacterElementDatabase";
	const string configurationFileName = "MPBClothingConfigurationData.json";

	// Category (socket) -> its elements, in the data's order; the first is the socket's default.
	static Dictionary<string, List<CharacterElement>> database;
	static List<string> rigs;

	/// <summary>
	/// Category -> the element equipped there, every category of the data, in the data's order.
	/// </summary>
	public Dictionary<string, CharacterElement> currentConfiguration;

	/// <summary>
	/// The skin of the character built last, holding one material per equipped element.
	/// </summary>
	public SkinnedMeshRenderer currentSkinRenederer;

	string rig;

	// A socket that is not retained -> the element it held when retain was turned off; saving
	// writes that element for the socket instead of the one equipped.
	Dictionary<string, CharacterElement> unretained = new Dictionary<string, CharacterElement>();

	CharacterGenerator(string rig)
	{
		this.rig = rig;
		currentConfiguration = new Dictionary<string, CharacterElement>();
	}

	/// <summary>
	/// True once the element data is loaded; the first use loads it.
	/// </summary>
	public static bool ReadyToUse
	{
		get { return Database != null; }
	}

	static Dictionary<string, List<CharacterElement>> Database
	{
		get
		{
			if (database == null)
			{
				LoadDatabase();
			}
			return database;
		}
	}

	static void LoadDatabase()
	{
		TextAsset jsonFile = Resources.Load(databaseName) as TextAsset;
		if (jsonFile == null)
		{
			Debug.LogError("CharacterGenerator: no " + databaseName + " in Resources");
			return;
		}

		Dictionary<string, object> data = Json.Deserialize(jsonFile.text) as Dictionary<string, object>;
		rigs = new List<string>();
		foreach (object rigName in (List<object>)data["rigs"])
		{
			rigs.Add((string)rigName);
		}

		database = new Dictionary<string, List<CharacterElement>>();
		foreach (KeyValuePair<string, object> category in (Dictionary<string, object>)data["elements"])
		{
			List<CharacterElement> elements = new List<CharacterElement>();
			foreach (object elementName in (List<object>)category.Value)
			{
				elements.Add(new CharacterElement((string)elementName));
			}
			database[category.Key] = elements;
		}
	}

	/// <summary>
	/// A generator for that rig with a random element in every category.
	/// </summary>
	public static CharacterGenerator CreateWithRandomConfig(string rig)
	{
		CharacterGenerator generator = new CharacterGenerator(rig);
		foreach (KeyValuePair<string, List<CharacterElement>> category in Database)
		{
			generator.currentConfiguration[category.Key] = category.Value[Random.Range(0, category.Value.Count)];
		}
		return generator;
	}

	/// <summary>
	/// A generator with the configuration SaveConfigurationToPersistantStore wrote to that file in
	/// persistentDataPath. A category the file does not name, or names an unknown element for, gets
	/// its default element; a file without a rig gets the data's first rig.
	/// </summary>
	public static CharacterGenerator CreateFromPersistantStore(string fileName)
	{
		string path = Application.persistentDataPath + "/" + fileName;
		Dictionary<string, object> saved = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
		Dictionary<string, List<CharacterElement>> data = Database;

		CharacterGenerator generator = new CharacterGenerator(saved.ContainsKey("rig") ? (string)saved["rig"] : rigs[0]);
		Dictionary<string, object> savedElements = (Dictionary<string, object>)saved["elements"];
		foreach (KeyValuePair<string, List<CharacterElement>> category in data)
		{
			object elementName;
			CharacterElement element = null;
			if (savedElements.TryGetValue(category.Key, out elementName))
			{
				element = category.Value.Find(e => e.name == (string)elementName);
			}
			generator.currentConfiguration[category.Key] = element ?? category.Value[0];
		}
		return generator;
	}

	/// <summary>
	/// Loads the assets of every equipped element that is not loaded.
	/// </summary>
	public void PreLoad()
	{
		foreach (CharacterElement element in currentConfiguration.Values)
		{
			element.Load();
		}
	}

	/// <summary>
	/// True when every equipped element is loaded; loads those that are not first.
	/// </summary>
	public bool ConfigReady
	{
		get
		{
			bool ready = true;
			foreach (CharacterElement element in currentConfiguration.Values)
			{
				if (!element.Load())
				{
					ready = false;
				}
			}
			return ready;
		}
	}

	/// <summary>
	/// A new character: a copy of the rig's prefab, named after the rig, built by Generate(root).
	/// </summary>
	public GameObject Generate()
	{
		GameObject root = (GameObject)Object.Instantiate(Resources.Load(rig, typeof(GameObject)));
		root.name = rig;
		return Generate(root);
	}

	/// <summary>
	/// Builds the configuration onto root (a new character when root is null): one child named after
	/// each equipped element, with a MeshRenderer showing its material, replacing the children of
	/// elements built before; an Animator; and a SkinnedMeshRenderer whose materials are the equipped
	/// elements' materials in category order. The elements must be loaded (ConfigReady).
	/// </summary>
	public GameObject Generate(GameObject root)
	{
		if (root == null)
		{
			return Generate();
		}

		foreach (Transform child in root.transform)
		{
			if (IsElementName(child.name))
			{
				Object.DestroyImmediate(child.gameObject);
			}
		}

		List<Material> materials = new List<Material>();
		foreach (CharacterElement element in currentConfiguration.Values)
		{
			GameObject part = new GameObject(element.name);
			part.transform.parent = root.transform;
			part.transform.localPosition = Vector3.zero;
			part.transform.localRotation = Quaternion.identity;
			part.AddComponent<MeshRenderer>().material = element.material;
			materials.Add(element.material);
		}

		if (root.GetComponent<Animator>() == null)
		{
			root.AddComponent<Animator>();
		}
		currentSkinRenederer = root.GetComponent<SkinnedMeshRenderer>();
		if (currentSkinRenederer == null)
		{
			currentSkinRenederer = root.AddComponent<SkinnedMeshRenderer>();
		}
		currentSkinRenederer.materials = materials.ToArray();
		return root;
	}

	static bool IsElementName(string name)
	{
		foreach (List<CharacterElement> elements in database.Values)
		{
			if (elements.Exists(e => e.name == name))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Equips the category's element "category_socket_part". An unknown category or part is logged
	/// and changes nothing. Each element has one material and the part names it, so material and
	/// next change nothing here.
	/// </summary>
	public void ChangeElement(string category, string part, int material, bool next)
	{
		List<CharacterElement> elements;
		if (!Database.TryGetValue(category, out elements))
		{
			Debug.LogWarning("CharacterGenerator: no category " + category);
			return;
		}
		string elementName = category + "_socket_" + part;
		CharacterElement element = elements.Find(e => e.name == elementName);
		if (element == null)
		{
			Debug.LogWarning("CharacterGenerator: no element " + elementName);
			return;
		}
		currentConfiguration[category] = element;
	}

	/// <summary>
	/// Moves to the data's next (or previous) rig, wrapping around; the elements stay, as every rig
	/// has the same sockets.
	/// </summary>
	public void ChangeCharacter(bool next)
	{
		int index = rigs.IndexOf(rig) + (next ? 1 : -1);
		rig = rigs[(index % rigs.Count + rigs.Count) % rigs.Count];
	}

	/// <summary>
	/// The name of the element equipped in that socket, or null for an unknown socket.
	/// </summary>
	public string GetSocketEquipped(string socket)
	{
		CharacterElement element;
		return currentConfiguration.TryGetValue(socket, out element) ? element.name : null;
	}

	/// <summary>
	/// A socket is retained unless this turned it off. While it is off, saving writes the element the
	/// socket held when it was turned off (so a previewed element is not saved); turning it on again
	/// saves the equipped element once more.
	/// </summary>
	public void SetSocketRetain(string socket, bool retain)
	{
		if (retain)
		{
			unretained.Remove(socket);
		}
		else if (!unretained.ContainsKey(socket) && currentConfiguration.ContainsKey(socket))
		{
			unretained[socket] = currentConfiguration[socket];
		}
	}

	/// <summary>
	/// Saves the configuration to MPBClothingConfigurationData.json, the file the dress-up
	/// controller reads back at start.
	/// </summary>
	public void SaveConfiguration()
	{
		SaveConfigurationToPersistantStore(configurationFileName);
	}

	/// <summary>
	/// Writes {"rig": rig, "elements": {category: element name}} to that file in persistentDataPath.
	/// </summary>
	public void SaveConfigurationToPersistantStore(string fileName)
	{
		Dictionary<string, object> elements = new Dictionary<string, object>();
		foreach (KeyValuePair<string, CharacterElement> entry in currentConfiguration)
		{
			CharacterElement kept;
			elements[entry.Key] = (unretained.TryGetValue(entry.Key, out kept) ? kept : entry.Value).name;
		}

		Dictionary<string, object> saved = new Dictionary<string, object>();
		saved["rig"] = rig;
		saved["elements"] = elements;
		File.WriteAllText(Application.persistentDataPath + "/" + fileName, Json.Serialize(saved));
	}

	/// <summary>
	/// Unloads every loaded element; characters already built keep what they were built with, and
	/// ConfigReady loads the equipped ones again.
	/// </summary>
	public void UnloadCharacterElements()
	{
		foreach (List<CharacterElement> elements in Database.Values)
		{
			foreach (CharacterElement element in elements)
			{
				element.Unload();
			}
		}
	}
}
