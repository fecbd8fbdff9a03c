using UnityEngine;

namespace QuaneTro
{
	public class GUIHelper
	{
		/// <summary>
		/// Turns a rectangle given in screen fractions (0..1) into pixels: x and width scale with
		/// Screen.width, y and height with Screen.height.
		/// </summary>
		public static Rect screenRect(Rect r)
		{
			float sw = Screen.width;
			float sh = Screen.height;
			return new Rect(r.x * sw, r.y * sh, r.width * sw, r.height * sh);
		}
	}
}
