using UnityEngine;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

/// <summary>
/// Holds app settings as string pairs. Loading replaces the whole dictionary, so any reference kept
/// to the old one goes stale.
/// </summary>
public class NUSettings : NUSingleton<NUSettings> {
		public Dictionary<string, string> settings = new Dictionary<string, string>();

		public string GetSettingsById (string id)
		{
				// Returns null both for an unknown id and for a key stored with a null value, so
				// callers cannot tell the two apart.
				if (settings.ContainsKey(id)) {
						return settings [id];
				}
				else
				{
						return null;
				}
		}

		//SHOULD BE NAMED SET SETTING BUT I'm REUSING THE ACHV CODE :(
		public void SetSettingsForId (string id, string value)
		{
				// Indexer assignment adds or overwrites, so setting an existing id replaces its
				// value.
				settings [id] = value;
		}

		public void RemoveAchievementItemById (string id)
		{
				settings.Remove (id);
		}

		public void SaveSettingsToPersistantStore (string fileName)
		{
				Dictionary<string, object> dict = new Dictionary<string, object>();

				string path = Application.persistentDataPath + "/" + fileName; 
                StreamWriter sw = File.CreateText(path);	//Make or Open a text file in the persistant data folder.
                Debug.Log("File Saved:" + fileName);
                Debug.Log("File Content:" + path);

				// Settings are nested under the "Settings" key, and loading reads that same key,
				// so both must change together.
				dict ["Settings"] = settings;			//Add to the dictionary

				string saveString = Json.Serialize(dict);	//serialize
				sw.WriteLine(saveString);		//write that to file
                Debug.Log(saveString);
				sw.Close ();
		}

		public void SaveSetting ()
		{
				Debug.Log ("SavingSettingsFiles");
				SaveSettingsToPersistantStore ("AppSettings.json");
		}

		public void LoadSettingsFromPersistanStore (string fileName)
		{
                Debug.Log("File Reading file");
                string path = Application.persistentDataPath + "/" + fileName;                  //get the path
                string content = null;

                // A missing file, or one whose text does not read as a JSON object (empty or cut
                // short by an interrupted save), falls back to the bundled "AppSettings" resource.
                if (File.Exists(path))
                {
                    content = File.ReadAllText(path);
                }

                Dictionary<string, object> dict = Json.Deserialize (content) as Dictionary<string, object>;

                //If no content or file exists, try and grab from resources
                if (dict == null)
                {
                    TextAsset res = Resources.Load("AppSettings") as TextAsset;
                    content = res.text;
                    dict = Json.Deserialize (content) as Dictionary<string, object>;
                }
                                             
                Debug.Log("File Read:" + path);
                Debug.Log("File Content:" + content);

				Dictionary<string, object> stored = dict ["Settings"] as Dictionary<string, object>;
				settings = new Dictionary<string, string>();
				if (stored != null) {
						foreach (KeyValuePair<string, object> pair in stored) {
								// Non-string JSON values are kept through ToString, e.g. 3 becomes
								// "3" and true becomes "True".
								settings [pair.Key] = pair.Value == null ? null : pair.Value.ToString ();
						}
				}
		}
}
