/*
 * Reports awarded achievements to Google Play Games through Unity's Social API. Start activates
 * the Play Games platform and subscribes to button clicks and achievement awards. A button click
 * shows the achievements screen when signed in and otherwise starts sign-in. Every successful
 * sign-in and every resume from pause gathers all achievements the local database marks as awarded
 * and reports them again, so awards made while signed out reach the service later. Reports made
 * while signed out are dropped, not queued.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;

public class NUSocialManager : NUSingletonMonoBehaviour<NUSocialManager> {
	
	// Use this for initialization
	void Start () {
		PlayGamesPlatform.Activate();
		NUBroadcastMessenger<string, string>.AddListener("button_clicked", GameCenterButtonHDLR);
		NUBroadcastMessenger<List<NUAchievementItem>>.AddListener("AchievementAwardEvent", LogAchievement);

		if(Social.localUser.authenticated) {
			// The object survives scene loads only if the user is already signed in when Start
			// runs; otherwise it goes away with its scene.
			DontDestroyOnLoad(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDestroy(){
		// Removes the same two delegates added in Start, so the messenger keeps no handler
		// pointing at this destroyed object.
		NUBroadcastMessenger<string, string>.RemoveListener("button_clicked", GameCenterButtonHDLR);
		NUBroadcastMessenger<List<NUAchievementItem>>.RemoveListener ("AchievementAwardEvent", LogAchievement);
	}

	void GameCenterButtonHDLR(string name, string msg)
	{
		// Other button names on the shared channel are ignored. When signed out, a click starts
		// sign-in but does not open the achievements screen afterwards, so a second click is
		// needed.
		if(name == "game_center_button_clicked")
		{
				if(Social.localUser.authenticated) {
					Social.ShowAchievementsUI();
				} else {
					AuthenticateUser();
				}
		}
	}

	//AUTHENTICATE THEM
	void AuthenticateUser(){
		//you should do this early in the application process to make sure that user is logged in
		
		Social.localUser.Authenticate(success => {
			ProcessAuthentication(success);
		});
	}

	//CHECK FOR AUTHENTICATION
	void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log ("Authenticated, checking achievements");

			// Request loaded achievements, and register a callback for processing them
			Social.LoadAchievements (ProcessLoadedAchievements);

				//SYNCHRONIZE ACHIEVEMENTS THAT WERE MADE WHILE OFFLINE OR BEFORE AUTHENTICATION WAS ESTABLISHED
				SynchAwardedAchievement();

			
		}
		else
			Debug.Log ("Failed to authenticate");
	}
	
	void OnApplicationPause(bool paused){
		if(!paused){
			SynchAwardedAchievement();
		}
	}


	//SEND ACHIEVEMENTS TO GOOGLE
	 void LogAchievement(List<NUAchievementItem> achievementAwarded){
	 
	 // While signed out the whole list is skipped; the resync on sign-in or resume covers it.
	 if(Social.localUser.authenticated) 
	 {
				//LIST OF ACHIEVEMENTS THAT ARE BEING LOGGED
				foreach(NUAchievementItem achievement in achievementAwarded){
						//Map the local achievement numbers to the service achievement ids

						string realID = achievement.id;
						// Local ids "1" to "21" map to service ids; any other id is sent as it is.
						switch(achievement.id)
						{
								case "1":
										realID = "YOUR_ACHIEVEMENT_ID_1";
								break;
								case "2":
				        		realID = "YOUR_ACHIEVEMENT_ID_2";
				       	break;
								case "3":
				        		realID = "YOUR_ACHIEVEMENT_ID_3";
				        break;
								case "4":
				        		realID = "YOUR_ACHIEVEMENT_ID_4";
				        break;
								case "5":
				        		realID = "YOUR_ACHIEVEMENT_ID_5";
				        break;
								case "6":
				        		realID = "YOUR_ACHIEVEMENT_ID_6";
				        break;
								case "7":
				        		realID = "YOUR_ACHIEVEMENT_ID_7";
				        break;
								case "8":
				        		realID = "YOUR_ACHIEVEMENT_ID_8";
				        break;
								case "9":
				        		realID = "YOUR_ACHIEVEMENT_ID_9";
				        break;
								case "10":
				        		realID = "YOUR_ACHIEVEMENT_ID_10";
				        break;
								case "11":
				        		realID = "YOUR_ACHIEVEMENT_ID_11";
				        break;
								case "12":
				        		realID = "YOUR_ACHIEVEMENT_ID_12";
				        break;
								case "13":
				        		realID = "YOUR_ACHIEVEMENT_ID_13";
				        break;
								case "14":
				        		realID = "YOUR_ACHIEVEMENT_ID_14";
				        break;
								case "15":
				        		realID = "YOUR_ACHIEVEMENT_ID_15";
				        break;
								case "16":
				        		realID = "YOUR_ACHIEVEMENT_ID_16";
				        break;
								case "17":
				        		realID = "YOUR_ACHIEVEMENT_ID_17";
				        break;
								case "18":
				        		realID = "YOUR_ACHIEVEMENT_ID_18";
				        break;
								case "19":
				        		realID = "YOUR_ACHIEVEMENT_ID_19";
				        break;
								case "20":
				        		realID = "YOUR_ACHIEVEMENT_ID_20";
				        break;
								case "21":
				        		realID = "YOUR_ACHIEVEMENT_ID_21";
				       break;
				       
						}
							
						
						//Log each acheivemnt
						Debug.Log("Achievement: " + realID + " Logged");
						// 100 marks the achievement fully unlocked. The callback only logs, so a
						// failed report is sent again only by the next resync.
						Social.ReportProgress(realID, 100.0f, (result) => {
		    				if (result) {
		        				Debug.Log("Successfully reported achievement progress");
		    				}
		    				else {
		        				Debug.Log("Failed to report achievement");
		    				}
						});
				}
		 }
}
	
	//Go through list of achievements that were awarded offline and syncronyze them with Google
	void SynchAwardedAchievement(){
	
			// The list also holds achievements already reported, so each resync repeats all of
			// them.
			List<NUAchievementItem> temp_list_ach = new List<NUAchievementItem>();
			foreach(NUAchievementItem current_ach in NUSingleton<NUAchievementDatabase>.Instance.achievements){
				if(NUSingleton<NUAchievementDatabase>.Instance.HasAchievementBeenAwarded(current_ach)){
						temp_list_ach.Add(current_ach);
				}
			}
			
			LogAchievement(temp_list_ach);
	}

	void ProcessLoadedAchievements (IAchievement[] achievements)
	{
		// An empty result is only logged as an error; nothing is stored.
		if (achievements.Length == 0) {
				Debug.Log ("Error: no achievements found");
			} else {
				Debug.Log ("Got " + achievements.Length + " achievements");
			}
	}
}
