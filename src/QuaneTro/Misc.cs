using UnityEngine;

namespace QuaneTro
{
	public static class Misc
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

		/// <summary>
		/// Places a copy of prefab at pos (prefab's rotation) and destroys it after lifetime
		/// seconds, for one-off effects. Returns the copy, or null when there is no prefab.
		/// </summary>
		public static GameObject createAndDestroyGameObject(GameObject prefab, Vector3 pos, float lifetime)
		{
			if(prefab == null)
			{
				return null;
			}
			GameObject go = (GameObject)Object.Instantiate(prefab, pos, prefab.transform.rotation);
			Object.Destroy(go, lifetime);
			return go;
		}
	}
}
