/*
 * Soaps the brainling in the shower room and clears the soap away. A "Shower" SceneAction with
 * dirtiness above 0.25 starts AddSoap, which spreads bubbles over the body's bones across several
 * frames and schedules DestroyAllBubbles after 5 seconds; a cleaner brainling gets a speech bubble
 * instead. DestroyBubble pops bubbles one at a time, and once 70% of them are gone the rest are
 * cleared. The cleaningBrainling flag blocks a second wash until DestroyAllBubbles resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrainlingShowerManager:MonoBehaviour {
	
	public GameObject shower_stuff;
	public Transform brainlingBody;
	Transform headMount;
	Transform chestMount;
	Transform hipMount;
	List<GameObject> soapParticles = new List<GameObject>();
	int maxParticleIns = 100;
	GameObject soapBubblesParticles;
	GameObject soap;
	List<GameObject> soapBubbles = new List<GameObject>();
	ParticleSystem loopingBubbleParticles;
	ParticleSystem shineParticles;
	Transform steam;
	int destroyedSoapCount;
	
	List<GameObject>scatteredSoapBubbles;

	bool isPosed = false;
	GameObject prev_bubbles;
	GameManager gm; 
	bool cleaningBrainling;
	
	void Awake()
	{
		NUBroadcastMessenger<string>.AddListener("SceneAction", WashBrainling);
		
		Init();
	}
	
	
	void Start ()
	{
		
	}
	
	/// <summary>
	/// Runs from Awake. It needs a scene object named "brainling" with a SkinnedMeshRenderer, and
	/// children of shower_stuff named "looping_bubbles", "shine" and "steam".
	/// </summary>
	public void Init()
	{	
		gm = GameManager.Instance;
		brainlingBody = GameObject.Find("brainling").transform;
		headMount = FindChildTransformRecursive("head", brainlingBody);
		chestMount = FindChildTransformRecursive("chestspine", brainlingBody);
		soap = (GameObject)Resources.Load("shower/soap_bubbles");
		loopingBubbleParticles = shower_stuff.transform.Find("looping_bubbles").GetComponent<ParticleSystem>();
		shineParticles = shower_stuff.transform.Find("shine").GetComponent<ParticleSystem>();
		steam = shower_stuff.transform.Find("steam");
		
		loopingBubbleParticles.enableEmission = false;
		
		soapBubblesParticles = shower_stuff.transform.Find("looping_bubbles").gameObject;
	}
	
	void WashBrainling(string action)
	{
		if(action == "Shower" && !cleaningBrainling && NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness > 0.25f)
		{		
			Invoke("DestroyAllBubbles",5);
			cleaningBrainling = true;
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxPickup");
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/SFX/sfxEnergyDrop");
			StartCoroutine(AddSoap());
		}
		else if(action == "Shower" && NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness <= 0.25f)
		{
			NUBroadcastMessenger<string, float>.Broadcast("BrainlingSpeechBubble","When you're this clean, who needs a shower?", 2.5f);
			DestroyAllBubbles();
		}
	}
	
	/// <summary>
	/// Searches depth-first, checking the node itself before its children. It returns the first
	/// node whose name contains the text, or null when none does; FindChildTransformRecursive does
	/// the same with an exact name match.
	/// </summary>
	Transform FindSubStringTransformRecursive(string name, Transform t)
	{
		
		if (t.name.Contains(name))
		{
			return t;	
		}   
       	
		foreach (Transform child in t)
		{
			Transform ret = FindSubStringTransformRecursive(name, child);
			if (ret != null)
			{
				return ret;
			}
		}
		return null;
	}
	
	
	Transform FindChildTransformRecursive(string name, Transform t)
	{
		if (t.name == name)
		{
			return t;	
		}   
       	
		foreach (Transform child in t)
		{
			Transform ret = FindChildTransformRecursive(name, child);
			if (ret != null)
			{
				return ret;
			}
		}
		return null;
	}
	
	
	public IEnumerator AddSoap()
	{
		destroyedSoapCount = 0;
		scatteredSoapBubbles = new List<GameObject>();
		
		Mesh mesh = null;
		SkinnedMeshRenderer skinnedMesh = null;
		BoneWeight[] bWeights = null;
		
		mesh = brainlingBody.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		skinnedMesh = brainlingBody.GetComponent<SkinnedMeshRenderer>();
		
		gm.currentRoomState = "cleaning";
		
		Vector3[] verts = mesh.vertices;
		Vector3[] normals = mesh.normals;
		
		// The divisor is redrawn between 35 and 74 for every vertex, so bubbles land at irregular
		// vertices; vertex 0 always gets one, since 0 modulo any divisor is 0.
		for(int i = 0; i < verts.Length; i++)
		{	
			if(i % UnityEngine.Random.Range(35,75) == 0)
			{	
				Quaternion rot = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(0f,359f),UnityEngine.Random.Range(0f,359f),UnityEngine.Random.Range(0f,359f)));				
				Vector3 pos = skinnedMesh.bones[mesh.boneWeights[i].boneIndex0].TransformPoint(verts[i]);
				
				GameObject my_soap = (GameObject)GameObject.Instantiate(soap, pos,  Quaternion.LookRotation(normals[i]));
				my_soap.name = "bubble_brainling";
		
				my_soap.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.5f,2);
				// The bubble is parented to the vertex's main bone with its local position zeroed,
				// so it ends at that bone's origin and follows its animation.
				my_soap.transform.parent = skinnedMesh.bones[mesh.boneWeights[i].boneIndex0];
				my_soap.transform.localPosition = Vector3.zero;
				
				soapBubbles.Add(my_soap);
				
				Destroy(my_soap, UnityEngine.Random.Range(2.5f, 5));
				
				// A one-in-five chance to wait for the end of the frame spreads the spawning over
				// several frames.
				if(UnityEngine.Random.Range(0,5) == 1)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}
	
	void AddFloorSoap()
	{
		// Spawns 10 to 19 patches at x from -12 to 12 and z from -2 to 2. They join soapBubbles,
		// so DestroyAllBubbles removes them too.
		int max_wet_patches = UnityEngine.Random.Range(10,20);
		
		for(int i = 0; i < max_wet_patches; i++)
		{
			
			Quaternion rot = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(0f,359f),0,UnityEngine.Random.Range(0f,359f)));
			
			Vector3 pos = new Vector3(UnityEngine.Random.Range(-12f, 12f),0,UnityEngine.Random.Range(-2f,2f));
			
			GameObject my_soap = (GameObject)GameObject.Instantiate(soap, pos,  rot);
			my_soap.name = "bubble_floor";
			
			soapBubbles.Add(my_soap);
			
			my_soap.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.5f,4);
		}
	}
	
	
	public void DestroyBubble(RaycastHit hit)
	{
		// First determine the orientation of the brainling
		// Then determine the left or right side of the tap
		// and send the appropriate clean text.
		Vector2 screenPos;
		screenPos = Camera.main.WorldToScreenPoint(hit.point);	
		Debug.Log("bubble hit screen pos : " + screenPos);
		
		// The side comes from the hit's screen x compared with half the screen width, and any
		// nonzero y rotation of the body swaps the sides. For example, on a 1024-pixel screen a
		// tap at x 300 sends CleanLeft when the body is turned and CleanRight when it is not. Only
		// right-half taps schedule ShowUpJoy.
		if(screenPos.x <= Screen.width / 2 ) //Left side
		{
			if(brainlingBody.localRotation.y != 0)
			{
				NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "CleanLeft");
				Debug.Log("cleaning left");
			}
			else
			{
				NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "CleanRight");
				Debug.Log("cleaning right");
			}
		}
		else
		{
			if(brainlingBody.localRotation.y != 0)
			{
				NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "CleanRight");
				Debug.Log("cleaning right");
			}
			else
			{
				NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "CleanLeft");
				Debug.Log("cleaning left");
			}
			Invoke("ShowUpJoy", 0.25f);
		}	
		
		if(NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive())
		{
			NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "BrainlingCleaned", MessengerMode.DONT_REQUIRE_LISTENER);	
		}
		
		Destroy(hit.transform.gameObject);
		destroyedSoapCount ++;
		
		// The count is compared against every bubble added this wash, popped or expired, so with
		// 40 bubbles the rest is cleared at the 28th pop.
		if(destroyedSoapCount >= soapBubbles.Count * 0.7f)
		{
			Debug.Log("USER DESTROYED ENOUGH BUBBLES, REMOVE THE REST"); 
			DestroyAllBubbles();
		}
		
		GenerateBubbles(hit);
	}
	
	void ShowUpJoy()
	{
		// Only the other pending ShowUpJoy calls are cancelled, so quick pops give one popup and
		// the pending DestroyAllBubbles and KillShine calls still run.
		CancelInvoke("ShowUpJoy");		
		GameObject popup_prop = (GameObject)Instantiate(Resources.Load("ItemHUDStatPopup"));
		ItemStatFloatScript popup_script = popup_prop.GetComponent<ItemStatFloatScript>();
		Destroy(popup_prop, 5);
		
		// The integer Random.Range excludes its upper bound, so the modifier is 1: the popup reads
		// "+1%" and joy rises by 0.01.
		int item_stat_modifier = UnityEngine.Random.Range(1,2);  
		popup_script.InitIcon("item_icon_happieness");
		popup_script.InitLabel("+" + Convert.ToString(item_stat_modifier) + "%");
		NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.UpdateGetMPBAvatarState("joy", Convert.ToSingle(item_stat_modifier)*0.01f);
	}
	

	void OnDestroy()
	{
		NUBroadcastMessenger<string>.RemoveListener("SceneAction", WashBrainling);
	}

	void DestroyAllBubbles()
	{
		// The flag is cleared before the null check, so a new wash can always start. KillShine
		// then broadcasts "kill_prop" two seconds after the bubbles are removed.
		cleaningBrainling = false;
		if(soapBubbles == null)
		{
			return;
		}
		
		loopingBubbleParticles.enableEmission = false;
		
		Debug.Log("remove all soap!");
		foreach(GameObject s in soapBubbles)
		{
			Destroy(s);
		}
		soapBubbles.Clear();

		Invoke("KillShine", 2);
	}
	
	void KillShine()
	{
		NUBroadcastMessenger.Broadcast("kill_prop");	
	}
	
	public void SwitchRooms(string room)
	{
			
		ParticleSystem steamps = steam.GetComponent<ParticleSystem>();
		// Only the shower room shows the steam, on layer 0. Leaving the shower clears any bubbles
		// and stops both steam and shine emission.
		if(room == "shower")
		{
			steam.gameObject.SetActive(true);
			steam.gameObject.layer = 0;
			steamps.enableEmission = true;
		}
		else
		{
			DestroyAllBubbles();
			steam.gameObject.SetActive(false);
			steamps.enableEmission = false;
			shineParticles.enableEmission = false;

		}
		
	}

	void Update () 
	{
	
	}
	
	IEnumerator CheckHit()
	{
		yield return new WaitForSeconds(0.3f);
		StartCoroutine("CheckHit");	
	}
	
	
	void GenerateBubbles(RaycastHit hit)
	{
		// Keeps soapParticles at no more than maxParticleIns (100) entries by removing and
		// destroying the first entry before each add.
		if(soapParticles.Count >= maxParticleIns)
		{
			
			GameObject oldest = soapParticles[0];
			soapParticles.RemoveAt(0);
			Destroy(oldest);
			oldest = null;
		}
		
		soapParticles.Add(soap);
	}
}
