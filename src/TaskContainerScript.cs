/*
 * Keeps one on-screen task row per active quest from MPBQuestManager and settles each row's reward
 * or penalty when its quest ends. Update creates a row named by the quest id for each quest that
 * has none and stacks all rows under this object. HandleQuestStatus is subscribed to quest_update
 * in Start and removed in OnDestroy. It finds the row whose name matches the id, changes an avatar
 * stat, shows result labels, drops the quest from the active list and destroys the row after a
 * delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskContainerScript : MonoBehaviour {

	/// <summary>
	/// Rows currently shown, in display order; Update adds them and HandleQuestStatus removes them,
	/// and each row's GameObject name equals its quest id.
	/// </summary>
	List<GameObject> taskObjects;
	GameObject particleEmitterContainer;
	/// <summary>
	/// Vertical spacing between stacked rows in local units: rows sit at y 0, -80, -160 and so on.
	/// </summary>
	float yOffset = 80f;

	void Start() {
		taskObjects = new List<GameObject>();

		particleEmitterContainer = GameObject.Find("particles_coins_burst");
		// Handlers receive the status text, the quest id and the quest type.
		NUBroadcastMessenger<string,string,MPBQuest.QType>.AddListener("quest_update", HandleQuestStatus);

	}

	/// <summary>
	/// Depth-first search that checks t itself before its children and returns the first transform
	/// called name, or null; callers read .gameObject on the result directly, so a row prefab
	/// missing the child causes a NullReferenceException.
	/// </summary>
	Transform FindChildTransformRecursive(string name, Transform t) {
		if (t.name == name) {
			return t;
		}

		foreach (Transform child in t) {
			Transform tt = FindChildTransformRecursive(name, child);
			if (tt != null) {
				return tt;
			}
		}
		return null;
	}

	//questName is actually the quest id.
	void HandleQuestStatus(string status, string questName, MPBQuest.QType type){
		// Cancelled and timeout run the same penalty steps and differ only in the speech line; any
		// other status does nothing.
		if(status == "cancelled"){
			foreach(GameObject taskGO in taskObjects){
				if(questName == taskGO.name){
					NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/QuestFail");
					
					GameObject taskHappyDownGO = FindChildTransformRecursive("task_happy_down", taskGO.transform).gameObject;
					UILabel happyDownLabel = taskHappyDownGO.GetComponent<UILabel>();
					// Random.Range with a float argument returns a float from 5 to 15 inclusive;
					// the stat drops by rando/100 while the label shows it rounded, so rando 7.6
					// lowers the stat by 0.076 and reads -8%.
					float rando = UnityEngine.Random.Range(5,15f);

					//deduct score
					string downString;
					// SLEEP maps to energy, FOOD to hunger, HEALTH and BATH to health, and any
					// other type to joy; Update picks background sprites with the same grouping.
					// No clamping is done here.
					if(type == MPBQuest.QType.SLEEP){
						downString = "-" + System.Convert.ToInt16(rando) + "% ENERGY";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().energy -= rando/100f;
					} else if(type == MPBQuest.QType.FOOD){
						downString = "-" + System.Convert.ToInt16(rando) + "% FOOD";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().hunger -= rando/100f;
					} else if(type == MPBQuest.QType.HEALTH || type == MPBQuest.QType.BATH){
						downString = "-" + System.Convert.ToInt16(rando) + "% HEALTH";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().health -= rando/100f;
					} else {
						downString = "-" + System.Convert.ToInt16(rando) + "% HAPPIENESS";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().joy -= rando/100f;
					}

					happyDownLabel.text = downString;
					taskHappyDownGO.SetActive(true);

					NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BroadcastStateUpdate();
					NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","Someone is cranky today.",5f);
					
					// Removing from the list being enumerated invalidates the enumerator, so the
					// break right after is required; only the first row with a matching name is
					// handled.
					taskObjects.Remove(taskGO);
					NUSingleton<MPBQuestManager>.Instance.RemoveActiveQuestByName(questName);

					// The row leaves taskObjects now but stays in the scene for one more second,
					// so the label activated above remains visible until then.
					GameObject.Destroy(taskGO, 1f);
					break;
				}
			}
		}
		else if(status == "completed"){
			foreach(GameObject taskGO in taskObjects){
				if(questName == taskGO.name){
					
					NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxCheers");
					
					//happy age_up
					GameObject taskAgeUpGO = FindChildTransformRecursive("task_age_up", taskGO.transform).gameObject;
					UILabel ageUpLabel = taskAgeUpGO.GetComponent<UILabel>();
					// Drawn independently of statRando and used for the age bonus: rando 10 adds
					// 0.1 to BonusAgeYears and shows +10% AGE.
					float rando = UnityEngine.Random.Range(5,15f);

					//stat_up
					GameObject taskStatUpGO = FindChildTransformRecursive("task_stat_up", taskGO.transform).gameObject;
					UILabel statUpLabel = taskStatUpGO.GetComponent<UILabel>();
					float statRando = UnityEngine.Random.Range(5, 15f);

					//increase score
					string upString;
					if(type == MPBQuest.QType.SLEEP){
						upString = "+" + System.Convert.ToInt16(statRando) + "% ENERGY";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().energy += statRando/100f;
					} else if(type == MPBQuest.QType.FOOD){
						upString = "+" + System.Convert.ToInt16(statRando) + "% FOOD";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().hunger += statRando/100f;
					} else if(type == MPBQuest.QType.HEALTH || type == MPBQuest.QType.BATH){
						upString = "+" + System.Convert.ToInt16(statRando) + "% HEALTH";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().health += statRando/100f;
					} else {
						upString = "+" + System.Convert.ToInt16(statRando) + "% HAPPINESS";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().joy += statRando/100f;
					}

					statUpLabel.text = upString;
					ageUpLabel.text = "+" + System.Convert.ToInt16(rando) + "% AGE";
					taskAgeUpGO.SetActive(true);

					NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","We make a perfect team...kinda!",5f);

					NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BonusAgeYears += rando/100f;
					NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BroadcastStateUpdate();
					
					taskObjects.Remove(taskGO);
					// Looked up before RemoveActiveQuestByName and used below for the coin reward;
					// a null result makes quest.questItem throw.
					MPBQuest quest = NUSingleton<MPBQuestManager>.Instance.GetQuestByName(questName);
					NUSingleton<MPBQuestManager>.Instance.RemoveActiveQuestByName(questName);

					//coin_up
					GameObject coinGO = FindChildTransformRecursive("coin_up", taskGO.transform).gameObject;
					UILabel coinUpLabel = coinGO.GetComponent<UILabel>();
					// Without a quest item the reward is 10 to 35 coins; with one it is cost times
					// 1.5 to 3.5, so cost 20 with multiplier 2 gives 40. Convert.ToInt16 rounds it
					// for the label and the credits, and throws OverflowException above 32767.
					float coinRando = UnityEngine.Random.Range(10,35f);
					if(quest.questItem != null){
						coinRando = quest.questItem.cost * UnityEngine.Random.Range(1.5f,3.5f);
					}
	
					coinUpLabel.text = "+" + System.Convert.ToInt16(coinRando) + "COINS";
					coinGO.SetActive(true);

					NUSingleton<NUItemInventory>.Instance.AddCredits(System.Convert.ToInt16(coinRando));

					ParticleSystem pm = particleEmitterContainer.GetComponent<ParticleSystem>();
					pm.Play();

					// Kept half a second longer than on the failure paths, while the age, stat and
					// coin labels are showing.
					GameObject.Destroy(taskGO, 1.5f);
					break;
				}
			}
		}


		// TaskScript sends this status with type INTERACTION, which falls through to the joy
		// branch below.
		if(status == "timeout"){
			foreach(GameObject taskGO in taskObjects){
				if(questName == taskGO.name){
					NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/QuestFail");
					
					GameObject taskHappyDownGO = FindChildTransformRecursive("task_happy_down", taskGO.transform).gameObject;
					UILabel happyDownLabel = taskHappyDownGO.GetComponent<UILabel>();
					float rando = UnityEngine.Random.Range(5,15f);

					//deduct score
					string downString;
					if(type == MPBQuest.QType.SLEEP){
						downString = "-" + System.Convert.ToInt16(rando) + "% ENERGY";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().energy -= rando/100f;
					} else if(type == MPBQuest.QType.FOOD){
						downString = "-" + System.Convert.ToInt16(rando) + "% FOOD";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().hunger -= rando/100f;
					} else if(type == MPBQuest.QType.HEALTH || type == MPBQuest.QType.BATH){
						downString = "-" + System.Convert.ToInt16(rando) + "% HEALTH";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().health -= rando/100f;
					} else {
						downString = "-" + System.Convert.ToInt16(rando) + "% HAPPIENESS";
						NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().joy -= rando/100f;
					}

					happyDownLabel.text = downString;
					taskHappyDownGO.SetActive(true);

					NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BroadcastStateUpdate();
					NUBroadcastMessenger<string,float>.Broadcast("BrainlingSpeechBubble","Where did the time go?",5f);
					
					taskObjects.Remove(taskGO);
					NUSingleton<MPBQuestManager>.Instance.RemoveActiveQuestByName(questName);

					GameObject.Destroy(taskGO, 1f);
					break;
				}
			}
		}
	}

	void OnDestroy() {
		NUBroadcastMessenger<string,string,MPBQuest.QType>.RemoveListener("quest_update", HandleQuestStatus);
	}
	
	// Update is called once per frame
	void Update () {

	    	// Rows are created and laid out only while 1 to 4 quests are active; with none, or
	    	// with five or more, this frame does nothing and rows already shown stay where they
	    	// are.
	    	if(NUSingleton<MPBQuestManager>.Instance.GetActiveQuests().Count > 0 && NUSingleton<MPBQuestManager>.Instance.GetActiveQuests().Count < 5){
				foreach(MPBQuest qu in NUSingleton<MPBQuestManager>.Instance.GetActiveQuests()){
		    		//do we already have a task
		    		bool doitalready = false;
		    		foreach(GameObject taskGO in taskObjects){
		    			if(qu.id == taskGO.name){
		    				doitalready = true;
		    				break;
		    			}
		    		}
		    		if(doitalready == false){
				    	GameObject task = Instantiate(Resources.Load("task_item")) as GameObject;
				    	// HandleQuestStatus matches against this name, so it must stay equal to
				    	// the quest id.
				    	task.name = qu.id;
				    
				    	GameObject taskLabelGO = FindChildTransformRecursive("task_label", task.transform).gameObject;
				    	UILabel labell = taskLabelGO.GetComponent<UILabel>();
				    	if(qu.questItem != null) {
				    		labell.text = qu.description + qu.questItem.name;
				    	} else {
				    		labell.text = qu.description;
				    	}
				    	taskObjects.Add(task);

				    	UI2DSprite ui2d = task.GetComponent<UI2DSprite>();
						if(qu.type == MPBQuest.QType.SLEEP){
							ui2d.sprite2D = Resources.Load<Sprite>("tasks/task_energy");
						} else if(qu.type == MPBQuest.QType.FOOD){
							ui2d.sprite2D = Resources.Load<Sprite>("tasks/task_hunger");
						} else if(qu.type == MPBQuest.QType.HEALTH || qu.type == MPBQuest.QType.BATH){
							ui2d.sprite2D = Resources.Load<Sprite>("tasks/task_health");
						} else {
							ui2d.sprite2D = Resources.Load<Sprite>("tasks/task_happiness");
						}
				    	ui2d.MarkAsChanged();

				    	//ICON
				    	GameObject taskIconGO = FindChildTransformRecursive("task_icon", task.transform).gameObject;
				    	// Known quest ids get fixed sprites; any other id takes its icon from the
				    	// quest item's assets.
				    	UI2DSprite iconSprite = taskIconGO.GetComponent<UI2DSprite>();
				    	//set image dynamically
				    	if(qu.id == "PlayArcadeGame"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("tasks/joystick");
				    	} else if(qu.id == "ShowerBrainling"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("tasks/rubber_duck");
				    	} else if(qu.id == "SleepBrainling"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("tasks/electrostatic");
				    	} else if(qu.id == "ShopBrainling"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("tasks/cart_btn02");
				    	} else if(qu.id == "BrainlingInteraction"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("tasks/brain_age_brain");
				    	} else if(qu.id == "RunnerMiniGame"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("arcade/selectGame_gasDash");
				    	} else if(qu.id == "Match2MiniGame"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("arcade/selectGame_skullMatch");
				    	} else if(qu.id == "MemoryMiniGame"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("arcade/selectGame_brainliusSays");
				    	} else if(qu.id == "PinballMiniGame"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("arcade/selectGame_piiinball");
				    	} else if(qu.id == "SkeetballMiniGame"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("arcade/selectGame_skeebrain");
				    	} else if(qu.id == "BrainmashMiniGame"){
				    		iconSprite.sprite2D = Resources.Load<Sprite>("arcade/selectGame_brainBash");
				    	} else {
				    		// Fallback icon: the item's Atlas asset whose id is Icon. This needs
				    		// questItem to be set.
				    		foreach (NUAssetContainer asset in qu.questItem.assets) {
		    					// If several assets match, the last one loaded wins; if none
		    					// match, the prefab's own sprite stays.
		    					if(asset.id == NUAssetContainer.Identifier.Icon) {
		    						if(asset.type == NUAssetContainer.Type.Atlas) {
		    							iconSprite.sprite2D = UnityEngine.Resources.Load<Sprite>(asset.assetRef);
		    							iconSprite.MakePixelPerfect();
		    							iconSprite.MarkAsChanged();
		    						}
		    					}
		    				}
				    	}
				    	iconSprite.MakePixelPerfect();
				    	iconSprite.MarkAsChanged();
		    		}

					//stack all the tasks downward, yOffset apart
					float offset = 0;
					// This layout sits inside the per-quest loop, so it repeats once per active
					// quest each frame; positions follow list order, so rows below a removed one
					// move up on the next pass.
					foreach(GameObject taskGO in taskObjects){
						Transform trans = taskGO.transform;
				    	trans.parent = this.gameObject.transform;
						trans.transform.localPosition = new Vector3( 0, offset , 0);
						trans.localRotation = Quaternion.identity;
						trans.localScale = Vector3.one;
						taskGO.layer = this.gameObject.layer;

						offset -= yOffset;
					}
				}
			}
	}
}
