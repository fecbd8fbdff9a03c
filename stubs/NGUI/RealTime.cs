// Stand-in for NGUI's RealTime: time that runs whatever Time.timeScale is.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	/// <summary>The last frame's unscaled length in seconds.</summary>
	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
