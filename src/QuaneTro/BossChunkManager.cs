using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// Boss chunk manager.
	/// </summary>
	public class BossChunkManager : ChunkManager {
		/// <summary>
		/// Adds no members of its own and behaves exactly as ChunkManager.
		/// </summary>
		public BossChunkManager() {
			
		}		
	}
}
