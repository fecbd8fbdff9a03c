/// <summary>
/// NUSceneManager.cs
/// 
/// The NUSceneManager class is intended to be a solution for 
/// handling switching between scenes within a Unity app. 
/// 
/// Triggers can also be set up to switch between scenes. Each scene node
/// holds a load trigger and the scene file that is loaded when the 
/// trigger is broadcast.
/// </summary>
using UnityEngine;
using System.Collections;

public class NUSceneManager : NUSingletonMonoBehaviour <NUSceneManager>
{

	//a node class to store the the scene node data
	[System.Serializable]
	public class NUSceneNode 
	{
		public string id;
		public string loadTrigger;
		public string sceneFileRef;
		public string[] assetLoadingList;
	}

	//the scene nod structure
	public NUSceneNode[] nodes;

	//gameobjects to be destroyed
	public Transform[] destroyOnLoad;

	//The Coroutine
	private IEnumerator WaitUntilObjectDestroyed (Object o) 
	{
		// A destroyed Unity object tests false, so this loop ends once the object is destroyed,
		// checking once per fixed update.
		while (o) 
		{
			yield return new WaitForFixedUpdate ();
	    }
	}

	// internal variables
	private bool characterReady = false;
	private bool preCacheDone = false;
	private bool gameStarted = false;
	public CharacterGenerator generator = null;
	public string CurScene;
	public string PrevScene;
	private int selection = -1;

	private void ChangeControls()
	{

		Application.LoadLevel(nodes[selection].sceneFileRef);
		if(nodes[selection].assetLoadingList != null)
		{
			
		}

	}

	/// <summary>
	/// Start:
	/// 
	/// Initial Boostrap for the game.
	/// 2 Things Happen Here
	/// 
	/// * Sets up the Character
	/// * Loads the First "Splash" Scene
	/// </summary>
	IEnumerator Start()
	{

		// The loading screen stays up while the character generator gets ready.
		Application.LoadLevel("page_loading");
		// first build the characterGenerator


		while (!CharacterGenerator.ReadyToUse) 
		{
				yield return 0;				
		}

		//This will create our character with a random configuration.
		generator = CharacterGenerator.CreateWithRandomConfig ("brainling_rigtest01");

		// Update sets this after ConfigReady and then calls PreLoad a second time.
		characterReady = false;
		generator.PreLoad ();

		// Scene changes are requested by broadcasting a trigger on "LoadScene".
		NUBroadcastMessenger<string>.AddListener ("LoadScene", LoadScene);

		// CurScene holds trigger names, not scene files, because LoadScene compares incoming
		// triggers against it.
		CurScene = "LandingScene";
		PrevScene = "None";

		NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayBackgroundTrack ("Audio/Music/start_music");

		// Keeps this manager, its listener and the back-key handling alive across level loads.
		DontDestroyOnLoad(gameObject);
	}


	/// <summary>
	/// LoadScene
	/// Listens for the load trigger for each scene, based on
	/// the scene management node that has been set up.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	private void LoadScene(string trigger)
	{

		// PrevScene is public, so it may be cleared from outside; "None" keeps the log readable.
		if (PrevScene == null) 
		{
			PrevScene = "None";
		}

		for(int i = 0; i < nodes.Length; i++)
		{
			// The first node with a matching trigger wins. A trigger equal to the current scene
			// does nothing, so broadcasting it again does not reload.
			if(nodes[i].loadTrigger == trigger && trigger != CurScene)
			{
				Debug.Log ("LOADING LEVEL TRIG:"+trigger+" CUR:"+CurScene+" PREV: "+PrevScene);
				PrevScene = string.Copy(CurScene);
				CurScene = trigger;

				if(trigger == "LandingScene")
				{
					//change background music....
					if(Random.Range(0,2) == 0)
					{
						NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayBackgroundTrack ("Audio/Music/main_music");
					}
					else
					{
						NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayBackgroundTrack ("Audio/Music/store_music");
					}

				}
				else if(trigger == "MainScene")
				{
					if(Random.Range(0,2) == 0)
					{
						NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayBackgroundTrack ("Audio/Music/main_music");
					}
					else
					{
						NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayBackgroundTrack ("Audio/Music/store_music");
					}

				}
				else if(trigger == "StoreScene")
				{
					//change background music....
					NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayBackgroundTrack ("Audio/Music/main_music2");

				}
				else if(trigger == "AchievementsScene" || trigger == "SettingsScene")
				{
					//change background music....
					NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayBackgroundTrack ("Audio/Music/start_music");

				}
				else
				{
					// Every other trigger, such as a minigame, gets the minigame track.
					NUSingletonMonoBehaviour<NUSoundManager>.Instance.PlayBackgroundTrack ("Audio/Music/minigame_music");
				}

				Application.LoadLevel(nodes[i].sceneFileRef);
				break;
			}
		}
	}

	/// <summary>
	/// OnDisable:
	/// 
	/// Automatically gets called when this behaviour is disabled.
	/// </summary>
	void OnDisable()
	{
	}


	/// <summary>
	/// Update
	/// Listens for character config to be ready.... since it runs async.
	/// </summary>
	void Update()
	{
		// Until the character config is ready, Update returns early, so the back key is ignored
		// too.
		if (!gameStarted) 
		{  
			if(generator == null) return;

			if(!generator.ConfigReady) return;
			
			if(!characterReady)
			{						
				generator.PreLoad();
				characterReady = true;
			}
		}

		if(!gameStarted && characterReady)
		{
			// gameStarted makes the landing page load only once.
			Application.LoadLevelAsync("page_landing");
			gameStarted = true;
		}

		// Escape is also the Android back key. Landing quits the app. Other scenes not listed here
		// ignore it.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
            //some back buttons...
			if(CurScene == "LandingScene")
			{
				Application.Quit();
			}
			else if (CurScene == "MainScene")
			{
				LoadScene("LandingScene");
			}
			else if(CurScene == "StoreScene")
			{
				LoadScene("MainScene");
			}
			else if(CurScene == "AchievementsScene" || CurScene == "SettingsScene")
			{
				LoadScene("MainScene");
			}

		}
	}
}
