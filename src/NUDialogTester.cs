/*
 * Test component that shows a new empty dialog through the manager on OnClick.
 */
using UnityEngine;

public class NUDialogTester : MonoBehaviour 
{
	private NUDialogManager dm;

	void Start () 
	{
		dm = NUDialogManager.Instance;
	}
	
	void Update () 
	{
	
	}
	
	void OnClick()
	{
		Debug.Log ("show dialog : onclick");
	
		dm.ShowDialog (new NUDialogItem());
	}
}
