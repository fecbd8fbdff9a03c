/*
 * Pauses play by setting Time.timeScale to 0 and entering its own menu state, triggered by Escape
 * or a "PauseGame" button message. Resume, restart and quit messages restore regularTimeScale
 * before leaving. The button listener and onGameOver subscription exist only between OnEnable and
 * OnDisable. Once game over fires, Escape no longer pauses.
 */
using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Base pause state.
	/// </summary>
	public class BasePauseState : BaseMenuState {
		public int			levelSceneIndex;
		public Texture	 	backgroundTexture;
		public GameObject	playState;

		/// <summary>
		/// Set by onGameOver and never cleared here, so Escape pausing stays off until the object
		/// is recreated, such as by a level reload.
		/// </summary>
		private bool		m_gameover	=	false;

		public string restartSTR		=	"Restart level";
		public string resumeSTR			=	"Resume";
		public string mainMenuSTR		=	"Main Menu";

		/// <summary>
		/// Scale restored on leaving pause; 1.0 is normal speed.
		/// </summary>
		public float regularTimeScale	=	1.0f;

		public BasePauseState()
		{
		}

		public override void OnEnable()
		{
			NUBroadcastMessenger<string, string>.AddListener("button_clicked", new Callback<string, string> (LevelEventHndlr));

			BaseGameManager.onGameOver += onGameOver;

			base.OnEnable();
		}

		public override void OnDisable()
		{
			NUBroadcastMessenger<string, string>.RemoveListener("button_clicked", new Callback<string, string> (LevelEventHndlr));

			BaseGameManager.onGameOver -= onGameOver;

			base.OnDisable();
		}

		public void onGameOver(bool vic)
		{
			m_gameover	=	true;
		}

		public void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape) && !m_gameover)
			{
				Time.timeScale		=	0.0f;

				MenuStateManager.enterState(m_stateID);
			}
		}

		public void unapuseGame()
		{
			Time.timeScale		=	regularTimeScale;
		}

		public void LevelEventHndlr(string evnt, string action)
		{
			if (evnt == "MinigameButtonPressed" && action == "PauseGame") {
				Time.timeScale		=	0.0f;
				MenuStateManager.enterState(m_stateID);
			}
			else if (evnt == "MinigameButtonPressed" && action == "UnPauseGame") {
				// Each exit path restores time first; Time.timeScale is global and survives scene
				// loads, so a reload or scene change from here would otherwise stay frozen at 0.
				unapuseGame();

				MenuStateManager.enterStateUsingGameObject(playState);
			}
			else if (evnt == "MinigameButtonPressed" && action == "GameRestart") {
				Debug.Log("BasePauseState Load level restart");
				unapuseGame();
				Application.LoadLevel(Application.loadedLevel);
			}
			else if (evnt == "MinigameButtonPressed" && action == "GameQuit") {
				unapuseGame();
				GameObject go	=	GameObject.Find("_PlayedOnce");
				if(go!=null)
				{
					Destroy(go);
				}
				NUBroadcastMessenger<string>.Broadcast("LoadScene", "MainScene");
			}
		}

		public override void onGUI()
		{
		}
	}
}
