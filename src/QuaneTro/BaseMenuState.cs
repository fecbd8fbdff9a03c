using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// One screen of a minigame (init, play, pause, result). Every state stays enabled so it can
	/// hear its events; MenuStateManager turns exactly one of them on, and only the state that is
	/// on draws its GUI.
	/// </summary>
	public class BaseMenuState : MonoBehaviour {
		// the id MenuStateManager.enterState looks for; the object's name when left empty
		public string m_stateID;
		public GUISkin guiSkin0;

		protected bool m_on = false;

		public BaseMenuState()
		{
		}

		public virtual void Awake()
		{
			if(string.IsNullOrEmpty(m_stateID))
			{
				m_stateID	=	gameObject.name;
			}
		}

		/// <summary>
		/// An enabled state is known to MenuStateManager; a disabled or destroyed one is not.
		/// </summary>
		public virtual void OnEnable()
		{
			MenuStateManager.addState(this);
		}

		public virtual void OnDisable()
		{
			MenuStateManager.removeState(this);
		}

		public void setOn(bool on)
		{
			m_on	=	on;
		}

		public bool isOn()
		{
			return m_on;
		}

		public void OnGUI()
		{
			if(m_on)
			{
				if(guiSkin0)
				{
					GUI.skin	=	guiSkin0;
				}
				onGUI();
			}
		}

		/// <summary>
		/// Draws this state's screen; called from OnGUI only while the state is on.
		/// </summary>
		public virtual void onGUI()
		{
		}
	}
}
