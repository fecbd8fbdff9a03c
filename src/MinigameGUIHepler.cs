/*
 * Drives a minigame's overlay UI. Awake fills the labels from inspector strings, decides whether
 * to show the start screen, and subscribes to messenger events. Handlers then update the score,
 * lives and time bar, switch between the start, pause and end overlays, and award coins once when
 * the level finishes. On the first run, Start creates a persistent object named "_PlayedOnce" and
 * keeps it across scene loads. On later runs Awake hides the start screen, and DelayedPlay
 * broadcasts the same PlayGame click a player would send. OnDestroy removes each listener that
 * Awake added.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MinigameGUIHepler : MonoBehaviour {

	public string gameTitle = "Replace";
	public string gameInstructions = "Replace";
	public string gameHiscore = "Replace";
	public string gameLivesTitle = "Replace";
	public int gameLivesAmount = 3;
	public UILabel gameTitleLabelGO;
	public UILabel gameInstructionsLabelGO;
	public UILabel gameHiscoreLabelGO;
	public UILabel livesTitleLabelGO;
	public UILabel livesAmountLabelGO;
	


	public UILabel scoreLabelGO;
	public int gameScoreAmount = 0;
	public float gameStartTimeAmount = 60.0f;

	public UI2DSprite timebarGO;
	public GameObject blocker;
	public GameObject startScreen;
	public GameObject pauseScreen;
	public GameObject endScreen;
	public GameObject pauseButton;

	public GameObject timebarRootGO;
	public GameObject livesRootGO;
	public GameObject scoreRootGO;

	public UILabel CompleteTitle;
	public UILabel CompleteCoinAmount;

	/// <summary>
	/// Divisor that turns the final score into coins when the level finishes; integer division
	/// drops the remainder.
	/// </summary>
	public int CoinConversionRate = 0;
	public bool IsTimerActive = false;
	public bool IsLivesActive = false;
	public bool IsScoreActive = false;
	/// <summary>
	/// Latch set after the first LevelFinished, so coins are added and the end screen is shown only
	/// once per instance.
	/// </summary>
	public bool HaveBonusCreaditsBeenAwarded = false;
	

	void Awake () {
		gameTitleLabelGO.text = gameTitle;
		gameInstructionsLabelGO.text = gameInstructions;
		gameHiscoreLabelGO.text = gameHiscore;

		// lives
		if (livesTitleLabelGO != null) {
			livesTitleLabelGO.text = gameLivesTitle;
		}

		if (livesAmountLabelGO != null) {
			livesAmountLabelGO.text = Convert.ToString(gameLivesAmount);
		}

		if (scoreLabelGO != null) {
			scoreLabelGO.text = Convert.ToString(gameScoreAmount);
		}

		// Awake runs before Start, so on the very first run the marker does not exist yet and the
		// start screen with the grayscale camera effect is shown.
		GameObject _PlayedOnce = GameObject.Find("_PlayedOnce");
		if (_PlayedOnce) {
			startScreen.SetActive(false);
			blocker.SetActive(false);
		} else {
			startScreen.SetActive(true);
			blocker.SetActive(true);
			GrayscaleEffect _effect = Camera.main.gameObject.AddComponent<GrayscaleEffect>();
			_effect.enabled = true;
		}

		
		pauseScreen.SetActive(false);
		endScreen.SetActive(false);

		NUBroadcastMessenger<string>.AddListener("MinigameEvent", new Callback<string>(this.MinigameEventHndlr));
 		NUBroadcastMessenger<string>.AddListener("MinigameScoreUpdate", new Callback<string>(this.MinigameScoreHdlr));
		NUBroadcastMessenger<string>.AddListener("MinigameLivesUpdate", new Callback<string>(this.MinigameLivesHdlr));
		
		NUBroadcastMessenger<string, string>.AddListener("button_clicked", new Callback<string, string>(this.LevelEventHndlr));

 		NUBroadcastMessenger<float>.AddListener("MinigameTimeUpdate", new Callback<float>(this.MinigameTimeHdlr));
		// The timer root is shown only when IsTimerActive is set, and unlike the lives and score
		// roots it has no null check, so it must be assigned.
		timebarRootGO.SetActive(IsTimerActive);

		if (livesRootGO != null) {
			livesRootGO.SetActive(IsLivesActive);
		}

		if (scoreRootGO != null) {
			scoreRootGO.SetActive(IsScoreActive);
		}
	}

	/// <summary>
	/// Sends the PlayGame click through the messenger, so LevelEventHndlr and any other
	/// "button_clicked" listener react as if the play button had been pressed.
	/// </summary>
	public void DelayedPlay() {
		NUBroadcastMessenger<string, string>.Broadcast("button_clicked", "MinigameButtonPressed", "PlayGame");
	}

	void Start () {
	
		GameObject _PlayedOnce = GameObject.Find("_PlayedOnce");
		if (_PlayedOnce) {
			// On a repeat run the time scale is reset to 1 and play starts 0.01 seconds later
			// through Invoke, without waiting on the start screen.
			Time.timeScale = 1.0f;
			Invoke("DelayedPlay", 0.01f);
		} else {
			// This marker is never destroyed in this file, so it survives scene reloads and every
			// later Awake and Start finds it.
			DontDestroyOnLoad(new GameObject(){name = "_PlayedOnce"});;
		}


		
	}

  	/// <summary>
  	/// Scales the time bar horizontally by the fraction of time left, e.g. 30 seconds left of a 60
  	/// second start gives an x scale of 0.5; y and z stay at 1.
  	/// </summary>
  	public void MinigameTimeHdlr(float timeLeft) {
		float newScaleAmount = timeLeft/gameStartTimeAmount;
		timebarGO.transform.localScale = new Vector3(newScaleAmount, 1.0f, 1.0f);
	}

	public void MinigameEventHndlr(string evnt)
	{
		if(evnt == "LevelFinished" && HaveBonusCreaditsBeenAwarded == false) {
			// Example: a score of 250 with a rate of 100 gives 2 coins, shown as "+2 COINS".
			int bonusCreaditsAmount = gameScoreAmount / CoinConversionRate;
			CompleteCoinAmount.text = "+" + bonusCreaditsAmount + " COINS";
			NUSingleton<NUItemInventory>.Instance.AddBonusCredits(bonusCreaditsAmount);
			blocker.SetActive(true);
			startScreen.SetActive(false);
			pauseScreen.SetActive(false);
			endScreen.SetActive(true);

			if (pauseButton != null) {
				pauseButton.SetActive(false);
			}
			
			NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/Minigames/GameOver");
			HaveBonusCreaditsBeenAwarded = true;
		}
	}

	public void LevelEventHndlr(string evnt, string action)
	{
	

		// Events other than "MinigameButtonPressed" with one of these three actions are ignored.
		// PlayGame and UnPauseGame leave the same state, with every overlay and the blocker
		// hidden, and the time scale is not changed here.
		if(evnt == "MinigameButtonPressed" && action == "PlayGame") {
			blocker.SetActive(false);
			startScreen.SetActive(false);
			pauseScreen.SetActive(false);
			endScreen.SetActive(false);
		} else if (evnt == "MinigameButtonPressed" && action == "PauseGame") {
			blocker.SetActive(true);
			startScreen.SetActive(false);
			pauseScreen.SetActive(true);
			endScreen.SetActive(false);
		} else if (evnt == "MinigameButtonPressed" && action == "UnPauseGame") {
			blocker.SetActive(false);
			startScreen.SetActive(false);
			pauseScreen.SetActive(false);
			endScreen.SetActive(false);
		}	
	}

	public void MinigameScoreHdlr(string score) {

		if (scoreLabelGO != null) {
			scoreLabelGO.text = score;
		}
		// Keeps the numeric score for the coin award; Convert.ToInt32 throws FormatException on
		// non-numeric text and returns 0 for null.
		gameScoreAmount = Convert.ToInt32(score);
	}

	/// <summary>
	/// Lives arrive as text and are only displayed; no count is kept here.
	/// </summary>
	public void MinigameLivesHdlr(string lives) {

		if (livesAmountLabelGO != null) {
			livesAmountLabelGO.text = lives;
		}
	}
	
	void OnDestroy() {
		NUBroadcastMessenger<string>.RemoveListener("MinigameEvent", new Callback<string>(this.MinigameEventHndlr));
		NUBroadcastMessenger<string>.RemoveListener("MinigameScoreUpdate", new Callback<string>(this.MinigameScoreHdlr));
		NUBroadcastMessenger<float>.RemoveListener("MinigameTimeUpdate", new Callback<float>(this.MinigameTimeHdlr));
		NUBroadcastMessenger<string>.RemoveListener("MinigameLivesUpdate", new Callback<string>(this.MinigameLivesHdlr));

		NUBroadcastMessenger<string, string>.RemoveListener("button_clicked", new Callback<string, string>(this.LevelEventHndlr));
	}
}
