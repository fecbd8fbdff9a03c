/*
 * A physics ball that only runs while a BrickoutGameScript exists and is not game over. Each frame
 * it advances resizing, counts down its fire timer and renormalizes its velocity to a fixed speed
 * on the horizontal plane, always pinning y to its Awake height. While enabled it listens for the
 * out-of-bounds event and, when the event names its own object, deactivates itself and reports a
 * player death. Collisions damage Damagable targets, and repeated exits from the bad-bounce layer
 * rotate a velocity running nearly along the x axis by a random angle.
 */
using UnityEngine;

namespace QuaneTro
{
    public class Ball  : ResizableObject {

		public int damagePerHit = 1;
		public float ballSpeed = 45f;
		public Vector3 rotationSpeed = Vector3.zero;
		public float minBounceAngle = 25f;
		public float maxBounceAngle = 45f;
	
		Vector3 m_initalPos;
		public GameObject fireBallGO;
		GameObject m_fireObject;
		/// <summary>
		/// Multiplier used by moveAtConstantSpeed while m_hasHitPaddle is false.
		/// </summary>
		float m_speedScalarBeforeHittingPaddle =1f;
	
		bool m_hasHitPaddle = false;
		public float m_maxFireTTL = 5f;
		float m_fireBallTTL = 0f;
		public int m_extraDamage = 0;
	
		bool m_inUse = false;
		public Vector3 startVelocity;
	
		float m_initalY;

		public void OnEnable()
		{
			BaseGameManager.onPlayerOutOfBounds+= onPlayerOutOfBounds;
		}

		public void OnDisable()
		{
			BaseGameManager.onPlayerOutOfBounds-= onPlayerOutOfBounds;
		}

		public void onPlayerOutOfBounds(BasePlayer bp, string id)
		{
			// Only the ball whose own GameObject is the out-of-bounds player reacts to the event.
			if( bp.gameObject == gameObject)
			{
				setInUse(false);

				BaseGameManager.playerDie();
			}
		}

		public override void Awake()
		{
			// The position is captured before base.Awake and the height after it; reset restores
			// the former, and Update pins y to the latter.
			m_initalPos =transform.position;
			base.Awake();
			m_initalY = transform.position.y;
		}

		public void setInUse(bool inUse)
		{
			m_inUse = inUse;
			// Deactivating the GameObject triggers OnDisable, which also unsubscribes from the
			// out-of-bounds event.
			gameObject.SetActive(inUse);
		}

		public bool isInUse()
		{
			return m_inUse;
		}

		public void reset()
		{
			setInUse(true);
			m_hasHitPaddle =false;
			transform.position = m_initalPos;
			// Velocities are written only when physics, not a kinematic driver, moves the body.
			if( !rigidbody.isKinematic)
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = rotationSpeed;
				
			}
		}

		public void fire()
		{
		
			BrickoutGameScript bis = (BrickoutGameScript) GameObject.FindObjectOfType(typeof(BrickoutGameScript));
			if( bis && !bis.isGameOver())
			{
				if( !rigidbody.isKinematic)
				{
					// Only the direction of startVelocity is used: (1,0,1) becomes about
					// (31.8,0,31.8) at speed 45.
					rigidbody.velocity = startVelocity.normalized * ballSpeed;
				}
			}
		}

        private void Update()
        {
			// The game script is searched for every frame; with none, or after game over, a
			// dynamic ball is stopped.
			BrickoutGameScript bis = (BrickoutGameScript) GameObject.FindObjectOfType(typeof(BrickoutGameScript));
			if( bis && !bis.isGameOver())
			{
				resizeUpdate(Time.deltaTime);
				fireUpdate(Time.deltaTime);
				moveAtConstantSpeed();
			}
			else
			{
				if( !rigidbody.isKinematic)
				{
					rigidbody.velocity = Vector3.zero;
				}
			}

			// The y clamp runs even when the game is over, keeping the ball on its starting plane.
			Vector3 pos = transform.position;
			pos.y = m_initalY;
			transform.position = pos;
        }

		public int badBounceLayer =11;

		int m_badBounceCount =0;
		public int timesBeforeCorrectingBadBounce =2;

		void OnCollisionExit( Collision col )
		{
			if( col.gameObject.layer == badBounceLayer)
			{
				m_badBounceCount ++;
				// With the default of 2, the third consecutive exit from the bad-bounce layer
				// triggers a correction. The count is not cleared afterwards, so further
				// consecutive exits keep correcting until a different layer resets it.
				if( m_badBounceCount > timesBeforeCorrectingBadBounce)
				{
					Debug.Log("handle bad bounce!");
					handleBadBounce();
				}
			}
			else
			{
				m_badBounceCount =0;
			}


		}

		private void handleBadBounce()
		{
			Vector3 v =rigidbody.velocity.normalized;
			float randomBounceAngle = Random.Range( minBounceAngle,maxBounceAngle);
			// This acts only when the direction lies within about 25.8 degrees of the x axis. Each
			// branch turns the velocity about the up axis so that its existing z sign grows,
			// steering it further off the axis while keeping its magnitude.
			if( v.x >.9f)
			{

				if( v.z>=0)
				{
					rigidbody.velocity =Quaternion.AngleAxis(-randomBounceAngle, Vector3.up) * rigidbody.velocity;

				}
				else
				{
					rigidbody.velocity =Quaternion.AngleAxis(randomBounceAngle, Vector3.up) * rigidbody.velocity;
					
				}
			}
			
			
			if( v.x <-.9f)
			{
				
				if( v.z>=0)
				{
					rigidbody.velocity =Quaternion.AngleAxis(randomBounceAngle, Vector3.up) * rigidbody.velocity;
					
				}
				else
				{
					rigidbody.velocity =Quaternion.AngleAxis(-randomBounceAngle, Vector3.up) * rigidbody.velocity;
					
				}
			}

		}

		void OnCollisionEnter(Collision col)
        {
			Damagable d = col.gameObject.GetComponent<Damagable>();
			if( d)
			{
				d.damage(damagePerHit, d.transform.position, false); 
			}

			// If the hit collider has no Paddle, its parent is checked in case the collider is a
			// child object.
			Paddle p = col.gameObject.GetComponent<Paddle>(); 
			if( p ==null)
			{
				if( col.transform )
				{
					if( col.transform.parent)
					{
						p = col.transform.parent.GetComponent<Paddle>();
					}
						
				}
			}

        }



		void moveAtConstantSpeed()
        {
			float speedScale = (!m_hasHitPaddle)? m_speedScalarBeforeHittingPaddle:1f;

			Vector3 v = rigidbody.velocity;
			// Dropping y and normalizing keeps the speed constant: (3,2,4) becomes (0.6,0,0.8)*45
			// = (27,0,36). A zero velocity stays zero.
			v.y =0;
			if( !rigidbody.isKinematic)
			{
				rigidbody.velocity = speedScale * v.normalized  * ballSpeed;
			}
        }

		public void setOnFire(int extraDamage, float fireTTL)
		{
			m_maxFireTTL = fireTTL;
			m_fireBallTTL = fireTTL;
			m_extraDamage= extraDamage;
		
			// The fire effect is created once and parented to the ball; later calls only
			// reactivate it, while the timer and damage are reset on every call.
			if( m_fireObject ==null)
			{
				if( fireBallGO)
				{
					m_fireObject= (GameObject) Instantiate(fireBallGO,transform.position, Quaternion.identity);
					m_fireObject.transform.parent = transform;
				}
			}
			else
			{
				m_fireObject.SetActive(true);
			}
		}

		public void fireUpdate(float dt)
		{
			m_fireBallTTL-=dt;
			// The timer keeps decreasing after expiry, and once it is negative the effect is
			// hidden on every frame.
			if( m_fireBallTTL<0f)
			{
				if( m_fireObject )
				{
					m_fireObject.SetActive(false);
				}
							
			}
		}
    }
}
