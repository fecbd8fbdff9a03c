using UnityEngine;

namespace QuaneTro
{
	public class SpawnerRound : MonoBehaviour
	{
		// spawned in turn, wrapping back to the first
		public GameObject[] objectPrefabs;
		// how many objects this round spawns
		public int numObjects = 10;
		// seconds before the first spawn and between spawns
		public float spawnDelay = 1.0f;
		// places the objects; when none is set or found, they appear at this round's position
		public SpawnBase spawner;

		int m_numSpawned = 0;
		float m_timer = 0.0f;

		public SpawnerRound()
		{
		}

		public virtual void Start()
		{
			if (spawner == null)
			{
				spawner = (SpawnBase)FindObjectOfType(typeof(SpawnBase));
			}
		}

		public virtual void Update()
		{
			if (isDone() || objectPrefabs == null || objectPrefabs.Length == 0)
			{
				return;
			}
			m_timer += Time.deltaTime;
			if (m_timer >= spawnDelay)
			{
				m_timer -= spawnDelay;
				spawnObject();
			}
		}

		/// <summary>
		/// True once the round has spawned all its objects.
		/// </summary>
		public bool isDone()
		{
			return m_numSpawned >= numObjects;
		}

		/// <summary>
		/// Spawns the next prefab through the spawner (which may give null) and hands the result
		/// to onPostObjectSpawn.
		/// </summary>
		public void spawnObject()
		{
			GameObject prefab = objectPrefabs[m_numSpawned % objectPrefabs.Length];
			GameObject go = null;
			if (spawner != null)
			{
				go = spawner.spawn(prefab);
			}
			else if (prefab != null)
			{
				go = (GameObject)Object.Instantiate(prefab, transform.position, transform.rotation);
			}
			m_numSpawned++;
			onPostObjectSpawn(go);
		}

		/// <summary>
		/// Called after each spawn with the new object, or null when nothing was spawned. The base
		/// round adds nothing to its objects; derived rounds do.
		/// </summary>
		public virtual void onPostObjectSpawn(GameObject go)
		{
		}
	}
}
