using UnityEngine;

namespace QuaneTro
{
	public class Runner : MonoBehaviour
	{
		public float moveSpeed = 10.0f;
		public bool useHorz = true;
		public float horzScalar = 5.0f;
		public bool useVer = true;
		public float vertScalar = 5.0f;
		// when set, downward input is ignored
		public bool notUseNegVertical = false;

		// velocity along the runner's forward direction
		protected Vector3 m_forwardDir = Vector3.zero;
		// sideways speed along transform.right
		protected float m_horz = 0.0f;
		// upward speed along transform.up
		protected float m_verticalSpeed = 0.0f;
		// touch input on mobile, each axis -1..1
		protected Vector2 m_requestMove = Vector2.zero;

		private void Update()
		{
			if(Misc.isMobilePlatform())
			{
				updateRequestMove();
			}
			myUpdate(Time.deltaTime);
		}

		/// <summary>
		/// The first touch's position from the screen centre, scaled to -1..1 on each axis (right and
		/// up positive); with no touch there is no steering and the runner asks to go down, as the
		/// keyboard's no input does.
		/// </summary>
		protected void updateRequestMove()
		{
			if(Input.touchCount > 0)
			{
				Vector2 p = Input.GetTouch(0).position;
				float x = p.x / Screen.width * 2.0f - 1.0f;
				float y = p.y / Screen.height * 2.0f - 1.0f;
				m_requestMove = new Vector2(Mathf.Clamp(x, -1.0f, 1.0f), Mathf.Clamp(y, -1.0f, 1.0f));
			}
			else
			{
				m_requestMove = new Vector2(0.0f, -1.0f);
			}
		}

		/// <summary>
		/// Turns input into speeds: the forward speed is moveSpeed, the horizontal speed horzScalar
		/// times the horizontal input and the vertical speed vertScalar times the vertical input
		/// (never negative when notUseNegVertical is set). An axis that is not used has no speed.
		/// </summary>
		public virtual void handleInput()
		{
			m_forwardDir = transform.forward.normalized * moveSpeed;

			float hRaw = 0.0f;
			float vRaw = 0.0f;
			if(!Misc.isMobilePlatform())
			{
				hRaw = Input.GetAxis("Horizontal");
				vRaw = Input.GetAxis("Vertical");
			}
			else
			{
				hRaw = m_requestMove.x;
				vRaw = m_requestMove.y;
			}

			m_horz = useHorz ? horzScalar * hRaw : 0.0f;

			m_verticalSpeed = 0.0f;
			if(useVer)
			{
				m_verticalSpeed = vertScalar * vRaw;
				if(notUseNegVertical && m_verticalSpeed < 0.0f)
				{
					m_verticalSpeed = 0.0f;
				}
			}
		}

		/// <summary>
		/// Reads input, then moves the runner by its forward, horizontal and vertical speeds for dt
		/// seconds.
		/// </summary>
		public virtual void myUpdate(float dt)
		{
			handleInput();
			Vector3 velocity = m_forwardDir + transform.right * m_horz + transform.up * m_verticalSpeed;
			transform.position += velocity * dt;
		}
	}
}
