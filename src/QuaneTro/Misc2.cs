using UnityEngine;

namespace QuaneTro
{
	public class Misc2
	{
		/// <summary>
		/// The same test as Misc.isMobilePlatform, under the name the runner uses.
		/// </summary>
		public static bool isMobilePlatform()
		{
			return Misc.isMobilePlatform();
		}
	}
}
