/*
 * Describes one asset attached to an item and converts it to and from a flat MiniJSON object. Both
 * enums are written as their int values. When reading, id is mapped back through explicit cases,
 * and type is set to a fixed value instead of the stored one.
 */
using System;
using System.Xml.Serialization;
using MiniJSON;
using System.Collections.Generic;

[Serializable]
public class NUAssetContainer {

    /// <summary>
    /// Serialized ids are these member positions, 0 for Icon through 8 for Bone, so inserting or
    /// reordering members changes what stored data means.
    /// </summary>
    public enum Identifier {
		Icon,
        ABundle,
		Prefab,
        Textr,  
        Partcl,
        Animtion,
        Sound,
        FBX,
        Bone
    };


	public enum Type {
        Local,
        Streaming,
        Atlas
    };
	
    public Identifier id;
    public Type type;
	public String filename;
	public String path;
	public String tag;
	public String assetRef;

	public NUAssetContainer(){
	}

	public String SerializeToJSON() {
		Dictionary<string, object> jsonObj = new Dictionary<string, object>();

		// Cast to int so the JSON holds a number; for example, Prefab is written as 2.
		jsonObj ["id"] = ((int)this.id);
		jsonObj ["type"] = ((int)this.type);
		jsonObj ["filename"] = this.filename;
		jsonObj ["path"] = this.path;
		jsonObj ["tag"] = this.tag;
		jsonObj ["assetRef"] = this.assetRef;	
	


		String jsondataString;
		jsondataString = Json.Serialize(jsonObj);
		return(jsondataString);
	}
	
	public static NUAssetContainer DeserializeFromJSON(string jsonString) {
		Dictionary<string, object> dataObj;
		dataObj = Json.Deserialize(jsonString) as Dictionary<string, object>;
		
		NUAssetContainer result = new NUAssetContainer();
		
		// MiniJSON yields whole numbers as long, so this unboxing throws if the key is absent or
		// the value is not an integer. Any value outside 0 to 8 matches no branch and leaves id at
		// its default, Icon.
		long longValue = (long)dataObj["id"];	
		if(longValue == 0)result.id = NUAssetContainer.Identifier.Icon;
        else if(longValue == 1)result.id = NUAssetContainer.Identifier.ABundle;
        else if(longValue == 2)result.id = NUAssetContainer.Identifier.Prefab;
        else if(longValue == 3)result.id = NUAssetContainer.Identifier.Textr;
        else if(longValue == 4)result.id = NUAssetContainer.Identifier.Partcl;
        else if(longValue == 5)result.id = NUAssetContainer.Identifier.Animtion;
        else if(longValue == 6)result.id = NUAssetContainer.Identifier.Sound;
        else if(longValue == 7)result.id = NUAssetContainer.Identifier.FBX;
        else if(longValue == 8)result.id = NUAssetContainer.Identifier.Bone;

		// The stored type is not read back, so every deserialized container is Atlas. That is the
		// type NUItemComponent requires when it picks an icon.
		result.type = NUAssetContainer.Type.Atlas;
		result.filename = (string)dataObj["filename"];
		result.path = (string)dataObj["path"];
		result.tag = (string)dataObj["tag"];
		result.assetRef = (string)dataObj["assetRef"];

		return result;
	}

}
