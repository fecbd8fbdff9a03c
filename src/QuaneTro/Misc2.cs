using UnityEngine;

namespace QuaneTro
{
	public class Misc2
	{
		/// <summary>
		/// True on phones and tablets (Android, iOS), where input comes from touches instead of
		/// the keyboard.
		/// </summary>
		public static bool isMobilePlatform()
		{
			return Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer;
		}
	}
}
