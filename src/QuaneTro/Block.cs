/*
 * Registers each block as an enemy with BaseGameManager on Awake; onDeath unregisters it and
 * reports its death, but only if a Damagable component was found.
 */
using UnityEngine;


namespace QuaneTro
{
    public class Block : MonoBehaviour
    {
        Damagable m_damagable;
        public void Awake()
        {
            BaseGameManager.addEnemy();
            m_damagable = gameObject.GetComponent<Damagable>();
            
        }

        

        public void onDeath(Damagable dam)
        {
            if (m_damagable)
            {
                BaseGameManager.removeEnemy();

                BaseGameManager.enemyDeath(m_damagable);
            }
        }

	
    }
}
