/*
 * When the object named pinball touches it, it makes the blocker a trigger, disables itself and
 * sets the ball idle.
 */
using UnityEngine;


namespace QuaneTro
{
	public class ResetToIdle : MonoBehaviour {
		
		public Pinball pball;
		public CapsuleCollider ball_blocker;
		
		void OnCollisionStay(Collision colInfo)
		{
			if(colInfo.collider.name == "pinball")
			{

				ball_blocker.isTrigger = true;
				gameObject.SetActive(false);
				if(pball)
				{
					pball.setIdle();
				}
			}			
		}
	}
}
