/*
 * Drives the pet character's Animator from broadcast messages. Init, run from Awake, loads the
 * saved inventory and lifecycle data, marks the lifecycle active and subscribes the handlers that
 * OnDestroy later unsubscribes. Most actions follow one pattern: set the "ActionType" integer,
 * fire "ActionStateStartTrigger", then run a coroutine that fades Animator layer 2 in and either
 * back out after a hold (ping-pong) or leaves it at the new weight (transition). Items, emotions,
 * pokes, scene actions and quests all drive that one layer, so a later coroutine can overwrite a
 * weight an earlier one is still fading. Update copies ActionType into the lifecycle manager every
 * frame.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Init looks up the Animator and DragDropItemManager on this same GameObject.
/// </summary>
public class BrainlingCharacterManager : MonoBehaviour, IRoomSwitch {

	public Transform brainling;
	public Animator anim;
	private MPBAvatarState avatar_state;
	private string EmotionFelt = "none";
	private MPBLifecycleManager life_cycle;
	private List<GameObject> soap_emitters;
	private float EmotionStrength;
	private DragDropItemManager itemManager;
	
	private GameManager gm;

	public bool ItemFailed = false;
	
	/// <summary>
	/// False while a ping-pong coroutine runs. Shower refuses to start while it is false. It
	/// becomes true again when the coroutine ends, or when "run" stops all coroutines.
	/// </summary>
	private bool pingPongAnimationFinished = true;
	
	public void Init() {
		
		gm = GameManager.Instance;
		itemManager = this.GetComponent<DragDropItemManager>();
		
		NUItemInventory.Instance.LoadInventoryFromPersistanStore("PlayerInventory.json");
		
		life_cycle = NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance;
		life_cycle.Initialize();
		life_cycle.LoadLifecycleFromPersistanStore("MPBLifecycleData.json");
		life_cycle.RestoreAge();
		life_cycle.isActive = true;
		life_cycle.BroadcastStateUpdate();
		
	
		
		brainling = this.gameObject.transform;
		anim = this.gameObject.GetComponent<Animator>();
		
		// Listeners are added last, after brainling and anim are set. The lifecycle broadcast
		// above therefore reaches none of these handlers.
		AddEvents();
	}
	
	
	/// <summary>
	/// Each registration here has a matching RemoveListener in OnDestroy, nine in total. A new one
	/// needs its removal added there too.
	/// </summary>
	void AddEvents()
	{
		NUBroadcastMessenger<List<NUAchievementItem>>.AddListener("AchievementAwardEvent", AchievementHDLR);
		NUBroadcastMessenger<NUItem>.AddListener ("UseItem", NUItemHdr);
		NUBroadcastMessenger<MPBEmotionalResponceState>.AddListener("AvatarEmotionalStateUpdate", AvatarEmotionalStateChangeHandler);
		NUBroadcastMessenger<string>.AddListener("CharacterInteraction", InteractWithCharacterHDLR);
		NUBroadcastMessenger<string>.AddListener("SceneAction", SceneActionHdlr);
		NUBroadcastMessenger<string>.AddListener("SceneSwitchRooms", SwitchSceneHdlr);
		NUBroadcastMessenger<NUItem>.AddListener ("ItemUseFailed", ItemUseFailed);	
		NUBroadcastMessenger<string, string, MPBQuest.QType>.AddListener("quest_update", TaskComplete);
		NUBroadcastMessenger<string>.AddListener("DoGamePlayAction", GamePlayAction);
	}
	
	public void TaskComplete(string status, string questName, MPBQuest.QType type) {
		// A sleeping pet does not cheer: the cheer would replace ActionType 4, which Wakeup needs.
		if(status=="completed" && NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BrainlingState != "SLEEPING") {
			
			anim.SetInteger ("ActionType", 102);
			anim.SetTrigger ("ActionStateStartTrigger");
			
			// Layer 2 fades in over 20 fixed updates, holds at full weight for 1 second, then
			// fades out.
			StartCoroutine(FastTweenMecanimLayerWeightPingPong(0,1,2,1));	
		
		}
	}

	/// <summary>
	/// ActionType codes are 100 for run, 101 for jump and 102 for cheer. Unknown strings are
	/// ignored.
	/// </summary>
	public void GamePlayAction(string action) {
		switch(action) {
		case "run":
			anim.ResetTrigger("ActionStateEndTrigger");
			// Stops any ping-pong running on layer 2 so it can't fade the run layer back out. A
			// stopped ping-pong never marks itself finished, so that is done here.
			StopAllCoroutines();
			pingPongAnimationFinished = true;
			anim.SetInteger("ActionType", 100);
			anim.SetTrigger ("ActionStateStartTrigger");
			anim.SetLayerWeight(2, 1.0f);			
			break;
		case "jump":
			anim.SetInteger("ActionType", 101);
			anim.SetTrigger ("ActionStateStartTrigger");
			anim.SetLayerWeight(2, 1.0f);			
			break;
		// Drops the layer weight at once without a tween and leaves ActionType at its last value,
		// such as 100 or 101.
		case "stop":
			anim.SetTrigger("ActionStateEndTrigger");
			anim.SetLayerWeight(2, 0);
			
			break;
		case "cheer":
			

			anim.SetInteger("ActionType", 102);
			anim.SetTrigger ("ActionStateStartTrigger");
			
			StartCoroutine(FastTweenMecanimLayerWeightPingPong(0,1,2,1));			
			break;
		}
	}
	
	/// <summary>
	/// Depth-first search that tests the node itself before its children. Searching for the root's
	/// own name returns the root. The first match in child order wins, and null means no match.
	/// </summary>
	Transform FindChildTransformRecursive(string name,Transform t){
		if(t.name==name){
			return t;
		}foreach (Transform child in t)
		{
			Transform res=  FindChildTransformRecursive(name,child);
			if(res!=null) return res;
			
		}
		return null;
	}

	/// <summary>
	/// When ItemUseFailed has set ItemFailed, every effect is skipped. The flag is cleared at the
	/// end either way, so one failure suppresses only the next use.
	/// </summary>
	public void NUItemHdr (NUItem item) {
		
		
		if(!ItemFailed) {
			Transform bone = null;
			GameObject prefab = null;
			string attachmentPoint = null;
			string animation = null;
			float item_duration = 2.0f;
			ParticleSystem eatingParticle = null;
			
			bool isEquippable = false;
			
			//Look for duration, initiliaze locally
			foreach(KeyValuePair<string, string> kvp in item.attributes) {
				// A "lifetime" of "3.5" sets both the hold time and the prefab's lifetime to 3.5
				// seconds. Without that attribute, both are 2.
				if(kvp.Key == "lifetime") {
					item_duration = Convert.ToSingle(kvp.Value);
				}
			}
			
			//Loop for swapping clothing custom sprites, they must start with the same key name i.e. "clothingHead" for head mount points
			
			foreach(NUInventoryCategory category in item.categories) {
				// Every attribute except lifetime becomes a ChangeClothing broadcast. An item
				// listed under both categories broadcasts each attribute twice.
				if(category.id == "clothing" || category.id == "headgear") {
					foreach(KeyValuePair<string, string> attributes in item.attributes) {
						if(attributes.Key != "lifetime") {
							NUBroadcastMessenger<string, string>.Broadcast("ChangeClothing", attributes.Key, attributes.Value);	
						}
					}
					isEquippable = true;
				}
			}
			
			//Loop for mount points, particle systems, and animations
			foreach(NUAssetContainer asset in item.assets) {
				// If several Bone assets exist, the last one found sets the mount point.
				if(asset.id == NUAssetContainer.Identifier.Bone) {
					attachmentPoint = asset.assetRef;
					bone = FindChildTransformRecursive(attachmentPoint, this.gameObject.transform);
				}	
				if(asset.id == NUAssetContainer.Identifier.Prefab) {
					// The instance is created right away, before any bone is known. It is parented
					// below only when a bone was also found.
					prefab = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(asset.assetRef));
				}
				if(asset.id == NUAssetContainer.Identifier.Animtion) {
	                animation = asset.assetRef;
				}
				if(asset.id == NUAssetContainer.Identifier.Sound) {
					NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play(asset.assetRef);
				}
			}
			
			// The animation asset ref is parsed as a number, so "7" gives ActionType 7. Without an
			// animation asset, 2 is used.
			int action_type = 2;
			if(animation != null) {
				action_type = Convert.ToInt16(animation);
			}
			
			anim.SetInteger("ActionType", action_type);
			anim.SetTrigger ("ActionStateStartTrigger");
			StartCoroutine(FastTweenMecanimLayerWeightPingPong(0,1,2,item_duration));
			
			//Attach prefab to mount point
			if(bone != null && prefab != null) {
				prefab.transform.parent = bone;
				prefab.transform.localPosition = Vector3.zero;
				prefab.transform.localRotation = Quaternion.identity;
				prefab.transform.localScale = Vector3.one;
				foreach(Transform childobject in prefab.transform){
					childobject.localRotation = Quaternion.identity;
					childobject.localScale = Vector3.one;
				}
				
			}
			
			// The timer starts now, not after the 20-update fade-in. With a lifetime of 2, the
			// prefab disappears during the 2-second hold, before layer 2 fades out.
			GameObject.Destroy(prefab, item_duration);	
		}
		
		this.ItemFailed = false;
	}
	
	/// <summary>
	/// Plays ActionType 99 with a 2-second hold and sets the flag that NUItemHdr reads.
	/// </summary>
	public void ItemUseFailed(NUItem item) {
		this.ItemFailed = true;
			anim.SetInteger("ActionType", 99);
			anim.SetTrigger ("ActionStateStartTrigger");
			StartCoroutine(FastTweenMecanimLayerWeightPingPong(0,1,2,2));			
	}
	
		
	private void AchievementDismissHDLR() {
	}
	
	/// <summary>
	/// Coins are credited for every achievement in the list, but the dialog shows only the first
	/// entry's name, description and first asset icon.
	/// </summary>
	private void AchievementHDLR(List<NUAchievementItem> achievementAwarded) {

		foreach(NUAchievementItem item in achievementAwarded) {
			Debug.Log(item.id + "THIS IS THE ACHIEVEMNETA AWARDED ++++++++______");
			//achievements reward in coins.
			NUSingleton<NUItemInventory>.Instance.AddCredits(item.rewards["reward_coins"]);
		}
		NUDialogItem diItem = new NUDialogItem();
		
		diItem.id = "testd1";
		diItem.name = achievementAwarded[0].name;
		diItem.description = achievementAwarded[0].description;
		diItem.iconRef = achievementAwarded[0].assets[0].assetRef;
		diItem.type = "achievement";
		
		NUSingleton<NUDialogManager>.Instance.ShowDialog(diItem);
		
	}	
	/// <summary>
	/// The scan keeps the highest value. The comparison is strictly greater, so on a tie the
	/// earlier entry in enumeration order stays dominant. Keys are split on '.' into an emotion and
	/// a direction, such as "SadHappy.Positive".
	/// </summary>
	public void AvatarEmotionalStateChangeHandler(MPBEmotionalResponceState avatar_emotions) {
			
			var entries = avatar_emotions.PrioritizedEmotions.GetEnumerator(); 
	
			entries.MoveNext();
	
			var mostDominantEmotion = entries.Current;
            while (entries.MoveNext())
            {
                var current = entries.Current;
                if (current.Value > mostDominantEmotion.Value)
                {
                    mostDominantEmotion = current;
                }
            }
	
			// If the same emotion wins again, a different key (when there is one) is picked at
			// random so repeated updates still vary. EmotionStrength is not updated on this path
			// and keeps its previous value.
			if(mostDominantEmotion.Key.ToString() == EmotionFelt){
				UnityEngine.Random rnd = new UnityEngine.Random();
				int key_count = avatar_emotions.PrioritizedEmotions.Keys.Count;
				string[] keys = new string[key_count];
				avatar_emotions.PrioritizedEmotions.Keys.CopyTo(keys,0);
					while(key_count > 1) {
						string random_key = keys[UnityEngine.Random.Range(0, key_count)];
						if(random_key != EmotionFelt) {
							EmotionFelt = random_key;
							break;							
						}
					}
			} else {
				EmotionFelt = mostDominantEmotion.Key.ToString();
				EmotionStrength = mostDominantEmotion.Value;
			}
				
				string emotiondirection = string.Empty;
				string[] SplitEmotion = EmotionFelt.Split('.');
				string emotion = SplitEmotion[0];
				string direction = SplitEmotion[1];
			
			
				NUBroadcastMessenger<string, string>.Broadcast("EmotionFelt", emotion, direction, MessengerMode.DONT_REQUIRE_LISTENER);
				
				// For a strength from 0 to 1, Negative maps to 0–0.5 and Positive to 0.5–1. Any
				// other direction gets 0.25 added. For example, strength 0.6 gives 0.8 when
				// Positive, 0.3 when Negative and 0.55 otherwise.
				float emotional_strength_offset = EmotionStrength * 0.50f;
				
				if(direction == "Positive") {
					emotional_strength_offset += 0.50f;
				} else if(direction == "Negative") {
					emotional_strength_offset += 0.00f;
				} else {
					emotional_strength_offset += 0.25f;	
				}
				
				switch(emotion) {
				case "SadHappy":
					anim.SetFloat("SadHappy", emotional_strength_offset);
					break;
				case "HungryStuffed":
					anim.SetFloat("HungryStuffed", emotional_strength_offset);
					break;
				case "TiredRested":
					anim.SetFloat("TiredRested", emotional_strength_offset);
					break;
				case "SickHealth":
					// The Animator parameter here is "SickHealthy", while the emotion key is
					// "SickHealth".
					anim.SetFloat("SickHealthy", emotional_strength_offset);
					break;
				default:
					break;
				}

				// Each idle blend coordinate drifts from its current value to a random point in
				// [-1, 1] over 100 fixed updates.
				StartCoroutine(TweenMecanim(anim.GetFloat("IdleX"), UnityEngine.Random.Range(-1f, 1f), "IdleX"));
				StartCoroutine(TweenMecanim(anim.GetFloat("IdleY"), UnityEngine.Random.Range(-1f, 1f), "IdleY"));
			
			// Integer Random.Range excludes its upper bound, so EnvAction is 0–5 and
			// LifeCycleActionType is 0–2.
			anim.SetInteger("EnvAction", UnityEngine.Random.Range(0, 6));
			anim.SetTrigger("EnvTrigger");
			
			anim.SetInteger("LifeCycleActionType", UnityEngine.Random.Range(0, 3));
			anim.SetTrigger("EmotionStateTrigger");
			anim.SetTrigger("IdleStateTrigger");
			anim.SetTrigger("LifeCycleTrigger");
	}
	
	/// <summary>
	/// Every poke plays the sound and logs the achievement event. The animation starts only when
	/// layer 2 weight is exactly 0, so a poke never interrupts another layered action.
	/// </summary>
	public void InteractWithCharacterHDLR(string action) {
		if(action == "Poke") {
			
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxPoke2");
			
			NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("brainling_tickled");
			if(anim.GetLayerWeight(2) == 0)	{
				
				// Picks one of eight interaction clips, 0–7, and holds layer 2 for 0.5 seconds.
				anim.SetInteger("InteractionAction", UnityEngine.Random.Range(0,8));
				anim.SetTrigger("InteractionTrigger");
				StartCoroutine(FastTweenMecanimLayerWeightPingPong(0,1,2,.5f));
			}
			
		} else if(action == "CleanLeft" || action == "CleanRight") {
			// Cleaning acts only while layer 2 is in the "Washing" state. It pushes
			// InterationWeight to a random 0.2–1, then tweens it back to 0 over 100 fixed updates.
			if(anim.GetCurrentAnimatorStateInfo(2).IsName("Washing")) {
				
				StartCoroutine(TweenMecanim(UnityEngine.Random.Range(0.20f, 1f), 0, "InterationWeight"));
				NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxPoke1");
			}
		}
	}
	
	/// <summary>
	/// Resets ActionType to 0 and fades layer 2 from its current weight to 0. Coroutines that are
	/// already running are not stopped and can still write to the layer.
	/// </summary>
	public void SwitchSceneHdlr(string action) {
		
		anim.SetInteger("ActionType", 0);
		anim.SetTrigger("ActionStateEndTrigger");
		
	
		NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BrainlingState = "IDLE";

		StartCoroutine(FastTweenMecanimLayerWeightTransition(anim.GetLayerWeight(2), 0, 2, .5f));
		
		
	}
	
	/// <summary>
	/// Dressup (5) and Sleep (4) use a transition, which leaves layer 2 at weight 1 until Wakeup or
	/// a scene switch fades it out. Shower (3) uses a ping-pong.
	/// </summary>
	public void SceneActionHdlr(string action) {
		
		Debug.Log("THIS IS THE ANimaTION ACTION TO PLAY " + action);
		if(action == "Dressup") {
			anim.ResetTrigger("ActionStateEndTrigger");
			
			anim.SetInteger("ActionType", 5);
			anim.SetTrigger("ActionStateStartTrigger");
			
			StartCoroutine(FastTweenMecanimLayerWeightTransition(0,1,2,.5f));	
			
		} else if (action == "Sleep") {
			anim.ResetTrigger("ActionStateEndTrigger");
			
			anim.SetInteger("ActionType", 4);
			anim.SetTrigger("ActionStateStartTrigger");
			
			StartCoroutine(FastTweenMecanimLayerWeightTransition(0,1,2,.5f));
			
			NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BrainlingState = "SLEEPING";
		} else if (action == "Wakeup") {
			// Wakeup does nothing unless ActionType is still the 4 that Sleep set.
			if(anim.GetInteger("ActionType") == 4) {
				anim.ResetTrigger("ActionStateEndTrigger");
				
				anim.SetTrigger("ActionStateEndTrigger");
				
				StartCoroutine(FastTweenMecanimLayerWeightTransition(1,0,2,.5f));
				
				NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BrainlingState = "IDLE";
			}
		}
		else if (action == "Shower") {
			// Showering needs Dirtyness above 0.25 and no ping-pong in progress. It holds for 5
			// seconds and zeroes InterationWeight so the Clean actions can tween it.
			if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness > .25 && pingPongAnimationFinished) {
				anim.ResetTrigger("ActionStateEndTrigger");
				
				anim.SetInteger("ActionType", 3);
				anim.SetTrigger("ActionStateStartTrigger");
				
				StartCoroutine(FastTweenMecanimLayerWeightPingPong(0,1,2, 5));			
				anim.SetFloat ("InterationWeight", 0);
			}
			
		}
	}
	
	
	/// <summary>
	/// Steps t by 0.01 each fixed update, about 100 steps. Mathf.Lerp clamps t, so a final t
	/// slightly above 1 still lands on toValue. Two tweens on one property both write every step.
	/// </summary>
	public IEnumerator TweenMecanim(float fromValue, float toValue, string property) {
		
		float t = 0;
		
		while(t < 1) {
			t += .01f;
			anim.SetFloat(property, Mathf.Lerp(fromValue, toValue, t ));
			yield return new WaitForFixedUpdate();	
			
		}
		
	}
	
	
	
	/// <summary>
	/// For example, a length of 2 gives 20 fixed updates fading from → to, 2 seconds at toValue,
	/// then 20 fixed updates back.
	/// </summary>
	public IEnumerator FastTweenMecanimLayerWeightPingPong(float fromValue, float toValue, int layer, float length) {
		pingPongAnimationFinished = false;
		float t = 0;
		
		while(t < 1) {
			t += .05f;
			anim.SetLayerWeight(layer, Mathf.Lerp(fromValue, toValue, t ));
			yield return new WaitForFixedUpdate();	
		}
		
		yield return new WaitForSeconds(length);
		
		t = 0;
		
		while(t < 1) {
			
			t += .05f;
			anim.SetLayerWeight(layer, Mathf.Lerp(toValue, fromValue, t ));
			yield return new WaitForFixedUpdate();	
			
		}
		
		pingPongAnimationFinished = true;
	}
	
	/// <summary>
	/// Fades over 20 fixed updates and leaves the weight at toValue. It does not touch
	/// pingPongAnimationFinished.
	/// </summary>
	public IEnumerator FastTweenMecanimLayerWeightTransition(float fromValue, float toValue, int layer, float length) {
		float t = 0;
		
		while(t < 1) {
			t += .05f;
			anim.SetLayerWeight(layer, Mathf.Lerp(fromValue, toValue, t ));
			yield return new WaitForFixedUpdate();	
		}
	}
	
	
	/// <summary>
	/// A move longer than 10 pixels counts as a Swipe, anything shorter as a Tap. Beyond a third of
	/// the screen width, which uses integer division (1080 gives 360), the pet also turns 90
	/// degrees: leftwards adds 90, rightwards subtracts 90.
	/// </summary>
	void HandleSwipe(Vector2 ss, Vector2 es) {
		float distance = Vector2.Distance(es, ss);
		if(distance > Mathf.Abs(10)) {
			
			NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "Swipe");
			
		} else {
			NUBroadcastMessenger<string>.Broadcast("CharacterInteraction", "Tap");	
		}
		if(Mathf.Abs(distance) > (Screen.width/3))
		{
			Debug.Log("swipe distance: " + distance);
			bool leftwards = ((es.x < ss.x) ? true : false);
			yRotation += (leftwards ? 90 : -90);
			RotateBrainling(yRotation);
		}
	}
	
	/// <summary>
	/// Looks only among the brainling's direct children by name. It returns null for an unknown key
	/// or a missing child.
	/// </summary>
	public Transform GetMountPoint(string mp) {
		Transform mountPoint = null;
		switch (mp) {
		case "head":
			mountPoint = brainling.transform.FindChild ("headmp");
			break;
		case "lhand":
			mountPoint = brainling.transform.FindChild ("l_handmp");
			break;
		case "rhand":
			mountPoint = brainling.transform.FindChild ("r_handmp");
			break;
		case "mouth":
			mountPoint = brainling.transform.FindChild ("mouthmp");
			break;
		}
		return mountPoint;
	}
	
	/// <summary>
	/// The accumulated target angle starts at 180 and is never wrapped. Two left swipes give 360,
	/// then 450.
	/// </summary>
	private float yRotation = 180;
 			
	/// <summary>
	/// Running Init here subscribes the handlers before any Start method in the scene runs.
	/// </summary>
	void Awake() {
		gm = GameManager.Instance;
		Init();
	}
	
	
	void Start() {
	}
	
	public Animator characterAnimator { get { return anim; } }


	
	/// <summary>
	/// Marks the lifecycle inactive and removes every listener AddEvents registered, so broadcasts
	/// stop reaching a destroyed component.
	/// </summary>
	void OnDestroy() {
		life_cycle.isActive = false;
		NUBroadcastMessenger<MPBEmotionalResponceState>.RemoveListener("AvatarEmotionalStateUpdate", AvatarEmotionalStateChangeHandler);
		NUBroadcastMessenger<List<NUAchievementItem>>.RemoveListener("AchievementAwardEvent", AchievementHDLR);
		NUBroadcastMessenger<NUItem>.RemoveListener("UseItem", NUItemHdr);
		NUBroadcastMessenger<string>.RemoveListener("CharacterInteraction", InteractWithCharacterHDLR);
		NUBroadcastMessenger<string>.RemoveListener("SceneSwitchRooms", SwitchSceneHdlr);
		NUBroadcastMessenger<string>.RemoveListener("DoGamePlayAction", GamePlayAction);
		NUBroadcastMessenger<string>.RemoveListener("SceneAction", SceneActionHdlr);
		NUBroadcastMessenger<NUItem>.RemoveListener ("ItemUseFailed", ItemUseFailed);
		NUBroadcastMessenger<string, string, MPBQuest.QType>.RemoveListener("quest_update", TaskComplete);
	}
	
	/// <summary>
	/// Tweens from the current rotation to an absolute yaw over 1 second with a back-overshoot
	/// ease.
	/// </summary>
	public void RotateBrainling(float y_amount) {
		
		Quaternion b = Quaternion.Euler( new Vector3(0,y_amount,0) );
		TweenParms parms = new TweenParms();
		parms.Prop("localRotation", b);
		parms.Ease(EaseType.EaseOutBack);
		
		HOTween.To(brainling, 1f, parms);
	}
	
	/// <summary>
	/// Returns early when the first clip on base layer 0 already has that name. A positive fadeTime
	/// crossfades, and 0 or less switches at once.
	/// </summary>
	public void PlayAnimation(string animationToPlay, float fadeTime = 0) {
		var animationState = anim.GetCurrentAnimationClipState(0);
		if(animationState != null && animationState.Length > 0 &&
			animationState[0].clip.name == animationToPlay) { return; }
		
		if(fadeTime > 0) anim.CrossFade(animationToPlay, fadeTime);
		else anim.Play(animationToPlay);
	}
	
	/// <summary>
	/// Sets the rotation instantly but leaves yRotation unchanged, so the next large swipe
	/// continues from the stored angle.
	/// </summary>
	public void ResetBrainlingPosition(float y_amount) {
		brainling.localRotation = Quaternion.Euler( new Vector3(0,y_amount,0) );		
	}
	
	/// <summary>
	/// The room argument is ignored, and the base "idle" state always plays.
	/// </summary>
	public void SwitchRooms(string room = "") {
		anim.Play("idle");
	}
	
	/// <summary>
	/// Forwards Animator clip events to other systems as "animation_event".
	/// </summary>
	public void AniEvent(AnimationEvent ae) {
		NUBroadcastMessenger<AnimationEvent>.Broadcast ("animation_event", ae);
	
	}
	void Update() {
		// Publishes the current ActionType every frame, so the lifecycle manager reads values such
		// as 4 while asleep or 0 after a scene switch.
		NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.CurrentAnimationState = anim.GetInteger("ActionType");
	}
}
