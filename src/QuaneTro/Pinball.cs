using UnityEngine;

namespace QuaneTro
{
	/// <summary>
	/// The pinball (its object is named "pinball"): the player fires it from the launch lane, the
	/// paddles push it, bumpers and drop targets score, and a drain costs a ball. It keeps the
	/// score and the balls left and sends them to the frame; losing the last ball ends the game.
	/// Broadcasts "pinballFired" when launched and "pinballReset" when put back in the lane.
	/// </summary>
	public class Pinball : MonoBehaviour
	{
		public enum PinballState
		{
			IDLE,
			PLAY,
			OVER
		};

		public int balls = 3;
		public KeyCode fireKey = KeyCode.Space;
		public Vector3 launchDirection = Vector3.forward;
		public float launchSpeed = 40.0f;
		// a trigger with this tag is the drain
		public string outOfBoundsTag = "OutOfBounds";
		public string bumperTag = "Bumper";
		public int bumperPoints = 100;
		// points for each hit on a drop target (PinballMoveableBlocker)
		public int targetPoints = 250;
		// the ball icons, one hidden per lost ball; found in the scene when not set
		public BallHolder ballHolder;

		private Vector3 m_initalPos;
		private int m_balls;
		private int m_score = 0;
		private PinballState m_state = PinballState.IDLE;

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
		/// A new round: all balls and zero score, sent after the manager's own lives so the frame
		/// shows balls. The ball cannot leave the lane before the start, so it is not moved.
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
			// No launch behind the start or pause screen.
			if(m_state == PinballState.IDLE && BaseGameManager.isPlaying() && Time.timeScale != 0)
			{
				if(fireRequested())
				{
					fire();
				}
			}
		}

		/// <summary>
		/// On a phone a new touch in the middle third of the screen fires (the sides work the
		/// paddles); otherwise fireKey.
		/// </summary>
		private bool fireRequested()
		{
			if(Misc.isMobilePlatform())
			{
				for(int i = 0; i < Input.touchCount; ++i)
				{
					Touch touch = Input.GetTouch(i);
					float x = touch.position.x / Screen.width;
					if(touch.phase == TouchPhase.Began && x > 0.333f && x < 0.66666f)
					{
						return true;
					}
				}
				return false;
			}
			return Input.GetKeyDown(fireKey);
		}

		public void fire()
		{
			rigidbody.velocity = launchDirection.normalized * launchSpeed;
			m_state = PinballState.PLAY;
			NUBroadcastMessenger.Broadcast("pinballFired", MessengerMode.DONT_REQUIRE_LISTENER);
		}

		/// <summary>
		/// The ball rests in the launch lane and can be fired again.
		/// </summary>
		public void setIdle()
		{
			if(m_state == PinballState.OVER)
			{
				return;
			}
			m_state = PinballState.IDLE;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}

		private void OnCollisionEnter(Collision collision)
		{
			if(m_state != PinballState.PLAY || collision.gameObject == null)
			{
				return;
			}
			if(collision.gameObject.CompareTag(bumperTag))
			{
				addScore(bumperPoints);
			}
			else if(collision.gameObject.GetComponent<PinballMoveableBlocker>() != null)
			{
				addScore(targetPoints);
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if(m_state == PinballState.PLAY && other.gameObject.CompareTag(outOfBoundsTag))
			{
				loseBall();
			}
		}

		private void addScore(int points)
		{
			m_score += points;
			BaseGameManager.sendScore(m_score);
		}

		/// <summary>
		/// One ball fewer; the last one ends the game as a loss, otherwise the ball goes back to
		/// the lane.
		/// </summary>
		private void loseBall()
		{
			m_balls--;
			BaseGameManager.sendLives(m_balls);
			if(ballHolder)
			{
				ballHolder.HideBall();
			}
			if(m_balls <= 0)
			{
				m_state = PinballState.OVER;
				rigidbody.velocity = Vector3.zero;
				BaseGameManager.gameOver(false);
			}
			else
			{
				resetBall();
			}
		}

		private void resetBall()
		{
			transform.position = m_initalPos;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			m_state = PinballState.IDLE;
			NUBroadcastMessenger.Broadcast("pinballReset", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
}
