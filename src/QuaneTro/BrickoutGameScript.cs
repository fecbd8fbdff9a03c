using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Brick-out: serves the ball when the game starts, and again serveDelay seconds after each
	/// lost ball while lives are left.
	/// </summary>
	public class BrickoutGameScript : BaseGameScript {
		// found in the scene when not set
		public Ball ball;
		public float serveDelay = 1.0f;

		public BrickoutGameScript()
		{
		}

		public void Start()
		{
			// Looked up while the ball is still active; a ball that went out is inactive and
			// FindObjectOfType would miss it.
			if(ball == null)
			{
				ball	=	(Ball)FindObjectOfType(typeof(Ball));
			}
		}

		public override void OnEnable()
		{
			base.OnEnable();
			BaseGameManager.onPlayerDeath += onPlayerDeath;
		}

		public override void OnDisable()
		{
			BaseGameManager.onPlayerDeath -= onPlayerDeath;
			base.OnDisable();
		}

		public override void onGameStart()
		{
			base.onGameStart();
			CancelInvoke("serveBall");
			serveBall();
		}

		public override void onGameOver(bool victory)
		{
			base.onGameOver(victory);
			CancelInvoke("serveBall");
		}

		public void onPlayerDeath(int livesLeft)
		{
			if(livesLeft > 0 && !m_gameOver)
			{
				Invoke("serveBall", serveDelay);
			}
		}

		/// <summary>
		/// Puts the ball back at its start and fires it.
		/// </summary>
		public void serveBall()
		{
			if(ball && !m_gameOver)
			{
				ball.reset();
				ball.fire();
			}
		}
	}
}
