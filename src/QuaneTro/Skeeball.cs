using UnityEngine;

namespace QuaneTro
{
	/// <summary>
	/// The skee-ball: the player rolls it up the lane; when it drops out of play after reaching
	/// the score area it scores by the ring it fell in (its distance from target). It keeps the
	/// score and the balls left in the rack and sends them to the frame; when the last ball has
	/// left play the game is over.
	/// </summary>
	public class Skeeball : MonoBehaviour
	{
		public enum SkeeballState
		{
			READY,
			ROLLING,
			OVER
		};

		public int balls = 9;
		public KeyCode rollKey = KeyCode.Space;
		public Vector3 rollDirection = Vector3.forward;
		public float rollSpeed = 20.0f;
		// centre of the rings; ringRadii go from the centre out and ringPoints match them
		public Transform target;
		public float[] ringRadii = new float[] { 0.5f, 1.0f, 1.5f, 2.0f, 2.5f };
		public int[] ringPoints = new int[] { 50, 40, 30, 20, 10 };
		// the rack icons; found in the scene when not set
		public BallHolder ballHolder;

		private Vector3 m_initalPos;
		private int m_balls;
		private int m_score = 0;
		private bool m_inScoreArea = false;
		private SkeeballState m_state = SkeeballState.READY;

		private void Awake()
		{
			m_initalPos = transform.position;
			m_balls = balls;
		}

		private void Start()
		{
			if(ballHolder == null)
			{
				ballHolder = (BallHolder)FindObjectOfType(typeof(BallHolder));
			}
			BaseGameManager.sendScore(m_score);
			BaseGameManager.sendLives(m_balls);
		}

		private void OnEnable()
		{
			BaseGameManager.onGameStart += onGameStart;
		}

		private void OnDisable()
		{
			BaseGameManager.onGameStart -= onGameStart;
		}

		/// <summary>
		/// A new round: a full rack and zero score, sent after the manager's own lives. The ball
		/// cannot be rolled before the start, so it is not moved.
		/// </summary>
		private void onGameStart()
		{
			m_balls = balls;
			m_score = 0;
			BaseGameManager.sendScore(m_score);
			BaseGameManager.sendLives(m_balls);
		}

		private void Update()
		{
			if(m_state == SkeeballState.READY && m_balls > 0 && BaseGameManager.isPlaying() && Time.timeScale != 0)
			{
				if(rollRequested())
				{
					roll();
				}
			}
		}

		/// <summary>
		/// On a phone any new touch rolls; otherwise rollKey.
		/// </summary>
		private bool rollRequested()
		{
			if(Misc.isMobilePlatform())
			{
				for(int i = 0; i < Input.touchCount; ++i)
				{
					if(Input.GetTouch(i).phase == TouchPhase.Began)
					{
						return true;
					}
				}
				return false;
			}
			return Input.GetKeyDown(rollKey);
		}

		/// <summary>
		/// Takes a ball from the rack (one icon hidden, the balls left sent) and rolls it.
		/// </summary>
		public void roll()
		{
			m_balls--;
			BaseGameManager.sendLives(m_balls);
			if(ballHolder)
			{
				ballHolder.HideBall();
			}
			m_inScoreArea = false;
			m_state = SkeeballState.ROLLING;
			rigidbody.velocity = rollDirection.normalized * rollSpeed;
		}

		/// <summary>
		/// The rolling ball made it up the lane into the rings.
		/// </summary>
		public void onScoreAreaEntered()
		{
			if(m_state == SkeeballState.ROLLING)
			{
				m_inScoreArea = true;
			}
		}

		/// <summary>
		/// The rolling ball is out of play: it scores its ring if it reached the score area, then
		/// the next ball is readied, or the game ends after the last one.
		/// </summary>
		public void onLeavePlayArea()
		{
			if(m_state != SkeeballState.ROLLING)
			{
				return;
			}
			if(m_inScoreArea)
			{
				m_score += getRingPoints(transform.position);
				BaseGameManager.sendScore(m_score);
			}
			if(m_balls <= 0)
			{
				m_state = SkeeballState.OVER;
				rigidbody.velocity = Vector3.zero;
				BaseGameManager.gameOver(true);
			}
			else
			{
				resetBall();
			}
		}

		/// <summary>
		/// Points of the innermost ring that holds pos; 0 outside all rings or without a target.
		/// </summary>
		private int getRingPoints(Vector3 pos)
		{
			if(target == null)
			{
				return 0;
			}
			float d = Vector3.Distance(pos, target.position);
			for(int i = 0; i < ringRadii.Length && i < ringPoints.Length; ++i)
			{
				if(d <= ringRadii[i])
				{
					return ringPoints[i];
				}
			}
			return 0;
		}

		private void resetBall()
		{
			transform.position = m_initalPos;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			m_inScoreArea = false;
			m_state = SkeeballState.READY;
		}
	}
}
