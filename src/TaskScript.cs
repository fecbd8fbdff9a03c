/*
 * Counts down a task's time limit on the wall clock, shrinks a bar to match, and broadcasts a
 * single timeout quest_update when it runs out.
 */
using UnityEngine;
using System;

public class TaskScript : MonoBehaviour {
	DateTime startDateTime;

	public GameObject timebarGO;
	
	float timeToComplete;
	bool isAlive;

	void Start () {
		startDateTime = DateTime.Now;		
		isAlive = true;
		
		//base time to complete + how old the brain is
		float ageMod = 120f/(Convert.ToSingle(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetAgeInYears()) + 1);

		string tasktime = NUSingleton<MPBABTester>.Instance.GetValueForKey("TASK_DURATION_SECONDS");
		if(tasktime != null)
		{
			ageMod = Convert.ToSingle(tasktime);
		}

		// With no override, age 3 gives ageMod 120/4 = 30, so the limit is 40 to 55 seconds times
		// 1.2, or 48 to 66; a numeric override from the A/B tester replaces ageMod itself.
		timeToComplete = UnityEngine.Random.Range(10+ageMod,25+ageMod);		
		timeToComplete = timeToComplete * 1.2f;
	}
	
	// Update is called once per frame
	void Update () {
		if(isAlive){
			TimeSpan timeSpan = DateTime.Now-startDateTime;
			
			float elapsedSeconds = Convert.ToSingle(timeSpan.TotalSeconds);
			float barPercent = 1 - (elapsedSeconds/timeToComplete);

			timebarGO.transform.localScale = new Vector3(barPercent, 1, 1);
			
			if(barPercent <=0 ){
				isAlive = false;
				
				//send fail to task conatiner
				NUBroadcastMessenger<string,string, MPBQuest.QType>.Broadcast("quest_update","timeout",this.gameObject.transform.parent.name, MPBQuest.QType.INTERACTION);
			}
		}
	}
}
