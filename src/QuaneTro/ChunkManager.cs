using UnityEngine;
using System.Collections.Generic;

namespace QuaneTro {
	/// <summary>
	/// Lays level chunks end to end along its forward direction ahead of the runner, and removes
	/// the chunks the runner has left behind.
	/// </summary>
	public class ChunkManager : MonoBehaviour {
		public GameObject[] chunkPrefabs;
		// length of one chunk along the forward direction
		public float chunkLength = 50.0f;
		// how far ahead, in chunks, the level is kept laid out
		public int chunksAhead = 3;
		// found in the scene when not set
		public Runner runner;

		List<GameObject> m_chunks = new List<GameObject>();
		// distance from this object at which the next chunk starts
		float m_nextDistance = 0.0f;

		public ChunkManager() {

		}

		public virtual void Start() {
			if (runner == null) {
				runner = (Runner)FindObjectOfType(typeof(Runner));
			}
		}

		public virtual void Update() {
			if (runner == null || chunkPrefabs == null || chunkPrefabs.Length == 0 || chunkLength <= 0.0f) {
				return;
			}
			float runnerDistance = Vector3.Dot(runner.transform.position - transform.position, transform.forward);

			while (m_nextDistance < runnerDistance + chunksAhead * chunkLength) {
				spawnChunk();
			}

			// the oldest chunk goes once the runner is a whole chunk past its end
			while (m_chunks.Count > 0) {
				float firstEnd = m_nextDistance - (m_chunks.Count - 1) * chunkLength;
				if (firstEnd >= runnerDistance - chunkLength) {
					break;
				}
				GameObject chunk = m_chunks[0];
				m_chunks.RemoveAt(0);
				if (chunk) {
					Destroy(chunk);
				}
			}
		}

		/// <summary>
		/// Places a random chunk prefab where the last one ended.
		/// </summary>
		void spawnChunk() {
			GameObject prefab = chunkPrefabs[Random.Range(0, chunkPrefabs.Length)];
			GameObject chunk = null;
			if (prefab != null) {
				chunk = (GameObject)Object.Instantiate(prefab, transform.position + transform.forward * m_nextDistance, transform.rotation);
			}
			m_chunks.Add(chunk);
			m_nextDistance += chunkLength;
		}
	}
}
