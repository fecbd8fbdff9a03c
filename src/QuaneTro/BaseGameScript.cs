using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Base of a minigame's own script: follows BaseGameManager's round, so the game's pieces can
	/// ask whether the game is over.
	/// </summary>
	public class BaseGameScript : MonoBehaviour {
		protected bool m_gameOver = false;
		protected bool m_victory = false;

		public BaseGameScript()
		{
		}

		public virtual void OnEnable()
		{
			BaseGameManager.onGameStart += onGameStart;
			BaseGameManager.onGameOver += onGameOver;
		}

		public virtual void OnDisable()
		{
			BaseGameManager.onGameStart -= onGameStart;
			BaseGameManager.onGameOver -= onGameOver;
		}

		public virtual void onGameStart()
		{
			m_gameOver	=	false;
			m_victory	=	false;
		}

		public virtual void onGameOver(bool victory)
		{
			m_gameOver	=	true;
			m_victory	=	victory;
		}

		/// <summary>
		/// False until the round ends, and false again when a new round starts.
		/// </summary>
		public bool isGameOver()
		{
			return m_gameOver;
		}
	}
}
