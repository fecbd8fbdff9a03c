using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// The piece whose leaving the play area costs the player a life (in brick-out, the ball).
	/// Entering a trigger tagged outOfBoundsTag reports it through
	/// BaseGameManager.onPlayerOutOfBounds, with the area's name as the id.
	/// </summary>
	public class BasePlayer : MonoBehaviour {
		public string outOfBoundsTag = "OutOfBounds";

		public BasePlayer()
		{
		}

		void OnTriggerEnter(Collider other)
		{
			if(other.gameObject.CompareTag(outOfBoundsTag))
			{
				BaseGameManager.playerOutOfBounds(this, other.name);
			}
		}
	}
}
