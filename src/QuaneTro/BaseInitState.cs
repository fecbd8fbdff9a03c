/*
 * Start-screen state whose strings hold editable title, instruction, control and button text.
 * Start marks the state on, finds the play state object if none was assigned, and subscribes to
 * "button_clicked". A "MinigameButtonPressed"/"PlayGame" message enters that play state and then
 * calls BaseGameManager.startGame. OnDestroy removes the subscription.
 */
using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Base init state.
	/// </summary>
	public class BaseInitState : BaseMenuState {
		/// <summary>
		/// State entered on PlayGame; if left unassigned, Start fills it from a BasePlayState found
		/// in the scene, and it stays null if none is found.
		/// </summary>
		public GameObject	playGameStateGO;

		public string titleSTR				=	"Top Down Shooter";
		public string instructionsSTR		=	"Kill all the enemies";
		public string[] controls			=	new string[] {"WASD: Move",
												  	 		  "Left mouse button: fire weapon",
															  "Escape: Main Menu"
												  };
		public string[] mobile_controls		= 	new string[] {"WASD: Move",
												 		 	      "Left mouse button: fire weapon",
															      "Escape: Main Menu"
															 };
		public string mobileExtra2			=	"Triple Tap to bring up pause menu.";
		public string startButtonSTR		=	"Start!";

		public BaseInitState()
		{
			
		}

		public void Start()
		{
			m_on	=	true;

			if(playGameStateGO==null)
			{
				BasePlayState bps	=	(BasePlayState)FindObjectOfType(typeof(BasePlayState));

				if(bps)
				{
					playGameStateGO	=	bps.gameObject;
				}
			}

			NUBroadcastMessenger<string, string>.AddListener("button_clicked", new Callback<string, string> (LevelEventHndlr));
		}

		public void LevelEventHndlr(string evnt, string action)
		{
			if (evnt == "MinigameButtonPressed" && action == "PlayGame") {
				MenuStateManager.enterStateUsingGameObject(playGameStateGO);
				BaseGameManager.startGame();
			}
		}

		void OnDestroy()
		{
			// A new delegate for the same method and instance compares equal, so this removes the
			// one added in Start.
			NUBroadcastMessenger<string, string>.RemoveListener ("button_clicked", new Callback<string, string> (LevelEventHndlr));
		}
	}
}
