/*
 * In-game state: when unassigned, Awake fills pauseStateGO from a BasePauseState in the scene, and
 * onGUI only applies guiSkin0. OnEnable and OnDisable defer to the base.
 */
using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Base play state.
	/// </summary>
	public class BasePlayState : BaseMenuState {
		public GameObject	pauseStateGO;

		public string mainMenuSTR	=	"Main Menu";

		public BasePlayState()
		{
		}

		public override void Awake()
		{
			base.Awake();
			// Runs after base.Awake; stays null if no BasePauseState is found.
			if(pauseStateGO==null)
			{
				BasePauseState bps	=	(BasePauseState)FindObjectOfType(typeof(BasePauseState));

				if(bps)
				{
					pauseStateGO	=	bps.gameObject;
				}
			}
		}

		public override void OnEnable()
		{
			base.OnEnable();
		}

		public override void OnDisable()
		{
			base.OnDisable();
		}

		public override void onGUI()
		{
			GUI.skin        =   guiSkin0;

			float wx    =   transform.position.x;
			float wy    =   transform.position.y;
		}
	}

}
