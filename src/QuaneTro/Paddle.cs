using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// The brick-out paddle: slides along x between minX and maxX while the game is played. On
	/// the keyboard it follows the Horizontal axis; on a phone a touch on the left half of the
	/// screen moves it left and one on the right half moves it right.
	/// </summary>
	public class Paddle : ResizableObject {
		public float speed = 30.0f;
		public float minX = -10.0f;
		public float maxX = 10.0f;

		public Paddle()
		{
		}

		void Update()
		{
			float dt	=	Time.deltaTime;
			resizeUpdate(dt);

			if(!BaseGameManager.isPlaying())
			{
				return;
			}

			float dir	=	0.0f;
			if(Misc.isMobilePlatform())
			{
				for(int i = 0; i < Input.touchCount; ++i)
				{
					Touch touch	=	Input.GetTouch(i);
					dir	+=	(touch.position.x < Screen.width * 0.5f) ? -1.0f : 1.0f;
				}
				dir	=	Mathf.Clamp(dir, -1.0f, 1.0f);
			}
			else
			{
				dir	=	Input.GetAxis("Horizontal");
			}

			Vector3 pos	=	transform.position;
			pos.x	=	Mathf.Clamp(pos.x + dir * speed * dt, minX, maxX);
			transform.position	=	pos;
		}
	}
}
