using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Something that takes hits. When its hit points reach zero its object gets onDeath(this) by
	/// SendMessage (Block reports the enemy to BaseGameManager), then the object is destroyed.
	/// </summary>
	public class Damagable : MonoBehaviour {
		public int hitPoints = 1;
		// score for killing it
		public int points = 10;
		// spawned where the killing hit landed, for effectLifetime seconds
		public GameObject deathEffectGO;
		public float effectLifetime = 1.0f;

		bool m_dead = false;

		public Damagable()
		{
		}

		/// <summary>
		/// Takes amount hit points (all of them when instantKill). Hits after death are ignored,
		/// so a second hit in the same frame does not report a second death.
		/// </summary>
		public void damage(int amount, Vector3 pos, bool instantKill)
		{
			if(m_dead)
			{
				return;
			}
			hitPoints	-=	instantKill ? hitPoints : amount;
			if(hitPoints <= 0)
			{
				m_dead	=	true;
				if(deathEffectGO)
				{
					Misc.createAndDestroyGameObject(deathEffectGO, pos, effectLifetime);
				}
				gameObject.SendMessage("onDeath", this, SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
			}
		}
	}
}
