using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Runs a minigame's round: lives, score and enemy count, and the events the states and game
	/// scripts hang on. The game is won when the last enemy dies and lost when the lives run out.
	/// Callers use the static members; the state lives on the scene's BaseGameManager (one is
	/// created when the scene has none), so a level load starts from a fresh count.
	/// </summary>
	public class BaseGameManager : MonoBehaviour {
		public delegate void OnGameStart();
		public delegate void OnGameOver(bool victory);
		public delegate void OnPlayerOutOfBounds(BasePlayer player, string id);
		public delegate void OnPlayerDeath(int livesLeft);

		public static event OnGameStart onGameStart;
		public static event OnGameOver onGameOver;
		public static event OnPlayerOutOfBounds onPlayerOutOfBounds;
		public static event OnPlayerDeath onPlayerDeath;

		public int startLives = 3;

		int m_lives = 0;
		int m_score = 0;
		int m_enemies = 0;
		bool m_started = false;
		bool m_gameOver = false;

		static BaseGameManager s_instance;

		public BaseGameManager()
		{
		}

		static BaseGameManager instance
		{
			get
			{
				if(s_instance == null)
				{
					s_instance	=	(BaseGameManager)FindObjectOfType(typeof(BaseGameManager));
					if(s_instance == null)
					{
						s_instance	=	new GameObject("BaseGameManager").AddComponent<BaseGameManager>();
					}
				}
				return s_instance;
			}
		}

		/// <summary>
		/// Starts the round: full lives, zero score, both sent to the frame, then onGameStart.
		/// The enemy count is kept, since enemies add themselves when the level loads.
		/// </summary>
		public static void startGame()
		{
			BaseGameManager gm	=	instance;
			gm.m_lives		=	gm.startLives;
			gm.m_score		=	0;
			gm.m_started	=	true;
			gm.m_gameOver	=	false;
			sendScore(gm.m_score);
			sendLives(gm.m_lives);
			if(onGameStart != null)
			{
				onGameStart();
			}
		}

		/// <summary>
		/// True between startGame and the game over.
		/// </summary>
		public static bool isPlaying()
		{
			BaseGameManager gm	=	instance;
			return gm.m_started && !gm.m_gameOver;
		}

		public static void addEnemy()
		{
			instance.m_enemies++;
		}

		public static void removeEnemy()
		{
			BaseGameManager gm	=	instance;
			if(gm.m_enemies > 0)
			{
				gm.m_enemies--;
			}
		}

		/// <summary>
		/// Scores the dead enemy's points; when no enemy is left the game is won. Ignored outside
		/// play.
		/// </summary>
		public static void enemyDeath(Damagable d)
		{
			if(!isPlaying())
			{
				return;
			}
			if(d)
			{
				addScore(d.points);
			}
			if(instance.m_enemies <= 0)
			{
				gameOver(true);
			}
		}

		public static void addScore(int points)
		{
			BaseGameManager gm	=	instance;
			gm.m_score	+=	points;
			sendScore(gm.m_score);
		}

		/// <summary>
		/// Tells the listeners (the balls) that the player's piece left the play area; id names
		/// the area it went into.
		/// </summary>
		public static void playerOutOfBounds(BasePlayer player, string id)
		{
			if(onPlayerOutOfBounds != null)
			{
				onPlayerOutOfBounds(player, id);
			}
		}

		/// <summary>
		/// Takes a life and sends the lives left; the last one ends the game as a loss. Ignored
		/// outside play.
		/// </summary>
		public static void playerDie()
		{
			if(!isPlaying())
			{
				return;
			}
			BaseGameManager gm	=	instance;
			gm.m_lives--;
			sendLives(gm.m_lives);
			if(onPlayerDeath != null)
			{
				onPlayerDeath(gm.m_lives);
			}
			if(gm.m_lives <= 0)
			{
				gameOver(false);
			}
		}

		/// <summary>
		/// Ends the round once; later calls do nothing until the next startGame.
		/// </summary>
		public static void gameOver(bool victory)
		{
			BaseGameManager gm	=	instance;
			if(gm.m_gameOver)
			{
				return;
			}
			gm.m_gameOver	=	true;
			Debug.Log("BaseGameManager game over, victory: " + victory);
			if(onGameOver != null)
			{
				onGameOver(victory);
			}
		}

		public static void sendScore(int score)
		{
			NUBroadcastMessenger<string>.Broadcast("MinigameScoreUpdate", score.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
		}

		public static void sendLives(int lives)
		{
			NUBroadcastMessenger<string>.Broadcast("MinigameLivesUpdate", lives.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
}
