// Stand-in for the Standard Assets image effect GrayscaleEffect: a camera component that would
// draw the camera's picture in grey. Nothing is drawn here; it logs when it is switched on.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
	void OnEnable()
	{
		Host.Log("GrayscaleEffect: camera " + gameObject.name + " draws in grey");
	}
}
