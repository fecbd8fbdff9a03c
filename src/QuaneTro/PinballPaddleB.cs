/*
 * Drives one pinball flipper. Each frame it turns keyboard or touch input into a pressed flag, and
 * each physics step it turns the rigidbody toward either its starting rotation or a rotated one.
 * Touches are sorted by screen third, so a flipper only reacts to touches in the third that
 * matches its side. A ball that hits the flipper is pushed along the contact normal with a
 * slightly random strength.
 */
using UnityEngine;

namespace QuaneTro
{
	public class PinballPaddleB : MonoBehaviour
	{
		public enum ScreenSide
		{
			LEFT,
			RIGHT,
			MID
		};
		
		public KeyCode keyCode;
		public float paddleRotation = 50.0f;
		public float paddleSpeed = 30.0f;
		public float velocityScalar = 2.0f;
		private bool pressed = false;
		private bool[] touchPositions = new bool[3];
		private Vector3 initalRotation;
		
		public ScreenSide side;
		
		// Use this for initialization
		private void Start ()
		{
			initalRotation = transform.rotation.eulerAngles;
		}
		
		// Update is called once per frame
		private void Update ()
		{
			if(Misc.isMobilePlatform())
			{
				handleMoblieInput();
			}
			else
			{
				handleNormalInput();
			}
		}
		
        public PinballPaddleB.ScreenSide getMouseSide(Vector2 px)
		{
			// Only x decides the result; e.g. x=900 on a 1500-pixel-wide screen gives 0.6, which
			// falls in MID.
			px.x /= Screen.width;
			px.y /= Screen.height;
			
            PinballPaddleB.ScreenSide rValue = ScreenSide.LEFT;
			if(px.x > 0.333f && px.x < 0.66666f)
			{
				rValue =  ScreenSide.MID;
			}
			else if(px.x > 0.66666)
			{
				rValue = ScreenSide.RIGHT;
			}
			return rValue;
		}
		
		private void setSpringTargetPos(bool tp)
		{
			pressed = tp;
		}
		
		private void handleMoblieInput()
		{
			// These flags are rebuilt every frame and indexed by ScreenSide; several touches in
			// one third set the same flag.
			bool[] tp = new bool[3];
			tp[0] = false;
			tp[1] = false;
			tp[2] = false;
			int c = Input.touchCount;
			for( int i = 0; i < c; ++i)
			{
				Touch touch = Input.GetTouch(i);
				ScreenSide ss = getMouseSide(touch.position);
				int index = (int)ss;
				tp[index] |= true;
			}
			
			int mSide = (int)side;
			pressed = false;
			// Checking last frame's touchPositions makes the bumper sound play only on the frame a
			// touch first lands in this flipper's third.
			if(tp[mSide] == true && touchPositions[mSide] == false)
			{	
				pressed = true;
				if(Time.timeScale != 0)
				{
					NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/Minigames/pinball bumper");
				}
			}
			else if(tp[mSide] == true && touchPositions[mSide] == true)
			{	
				pressed = true;
			}
			else if(tp[mSide] == false && touchPositions[mSide] == true)
			{	
				pressed = false;
			}
			// The current flags become the previous-frame state for the next call.
			touchPositions = tp;
		}
		
		private void handleNormalInput()
		{
			if(Input.GetKeyDown(keyCode))
			{
				pressed = true;
				if(Time.timeScale != 0)
				{
					NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/Minigames/pinball bumper");
				}
			}
			else if(Input.GetKeyUp(keyCode))
			{
				pressed = false;
			}
		}
		
		private void OnCollisionEnter(Collision collision)
		{
			Pinball ball = collision.gameObject.GetComponent<Pinball>();
			if(ball)
			{
				Vector3 normalDir = -collision.contacts[0].normal;
				Debug.DrawRay(ball.transform.position, normalDir * 10.0f, Color.red);
				// The force is velocityScalar plus or minus up to a third of it; e.g. with 2 it
				// lies between about 1.33 and 2.67.
				ball.gameObject.rigidbody.AddForce(normalDir *
					(velocityScalar + Random.Range(-velocityScalar/3.0f, velocityScalar/3.0f)));
			}
		}
		
		private void FixedUpdate()
		{
			Vector3 pRotation = initalRotation;
			if (pressed)
			{
				// Left flippers turn by -paddleRotation around y and the others by
				// +paddleRotation, always measured from the start rotation so the angle never
				// builds up.
				pRotation.y += (side == ScreenSide.LEFT) ? (-paddleRotation) : (paddleRotation);
			}

			// Slerp uses t = paddleSpeed * fixedDeltaTime; e.g. 30 * 0.02 = 0.6, which closes 60%
			// of the remaining angle each step.
			transform.rigidbody.MoveRotation(
				Quaternion.Slerp(transform.rotation, Quaternion.Euler(pRotation), paddleSpeed * Time.fixedDeltaTime));
		}
	}
}
