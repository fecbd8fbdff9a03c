using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Chunk manager: the base that BossChunkManager derives from.
	/// </summary>
	public class ChunkManager : MonoBehaviour {
		public ChunkManager() {
			
		}
	}
}
