/*
 * Spawner base class whose virtual spawn ignores its prefab and returns null.
 */
using UnityEngine;

namespace QuaneTro
{
    public class SpawnBase : MonoBehaviour
    {
        public SpawnBase()
        {
        }

        public virtual GameObject spawn(GameObject enemyPrefab) {
            return null;
        }
    }
}
