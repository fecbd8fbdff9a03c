/*
 * Result screen shown when the game ends: a BaseGameManager.onGameOver event broadcasts
 * "MinigameEvent"/"LevelFinished" and enters this state. Button messages are acted on only while
 * time runs, and "GameRestart" reloads the current level. The game-over subscription spans
 * OnEnable to OnDisable, while the button listener is removed only in OnDestroy.
 */
using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Base result state.
	/// </summary>
	public class BaseResultState : BaseMenuState {
		private BaseGameScript	m_gameScript;

		public string gameOverSTR 		=	"Gameover!";
		public string restartSTR		=	"Restart";
		public string mainMenuSTR		=	"Main Menu";
		public string nextLevelSTR		=	"Next Game!";

		public BaseResultState()
		{
		}

		public void Start()
		{
			m_gameScript	=	(BaseGameScript)FindObjectOfType(typeof(BaseGameScript));
		}

		public override void OnEnable()
		{
			NUBroadcastMessenger<string, string>.AddListener("button_clicked", new Callback<string, string> (LevelEventHndlr));

			BaseGameManager.onGameOver += onGameOver;

			base.OnEnable();

		}

		public override void OnDisable()
		{
			BaseGameManager.onGameOver -= onGameOver;

			base.OnDisable();
		}

		public void OnDestroy()
		{
			NUBroadcastMessenger<string, string>.RemoveListener("button_clicked", new Callback<string, string> (LevelEventHndlr));
		}

		private void onGameOver(bool vic)
		{
			NUBroadcastMessenger<string>.Broadcast("MinigameEvent", "LevelFinished");
			MenuStateManager.enterState(m_stateID);
		}

		public void LevelEventHndlr(string evnt, string action)
		{
			// Ignores buttons while time is frozen at 0, as the pause state sets it, so a
			// GameRestart sent while paused is handled by BasePauseState alone rather than by
			// both.
			if (Time.timeScale == 0.0f)
			{
				return;
			}

			if (evnt == "MinigameButtonPressed" && action == "GameRestart") {
				Debug.Log("BaseResultState Load level restart");
				Application.LoadLevel(Application.loadedLevel);
			}
			else if (evnt == "MinigameButtonPressed" && action == "GameQuit") {
			}
		}

		public override void onGUI()
		{
		}
	}
}
