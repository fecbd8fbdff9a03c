/*
 * Spreads a row of line objects between this object and a named bone, mapping the bone's screen
 * position into the GUI camera's world space. Start finds the bone and picks the last camera that
 * carries a UICamera, and Update recomputes both end points every frame.
 */
using UnityEngine;
using System;

public class MBPCommunicationBubblesAttachements : MonoBehaviour {

	public string boneName;
	public GameObject[] lineObjects;

	public Transform fromTransform;
	public Transform toTransform;

	public Vector3 fromPositionPoint;
	public Vector3 toPositionPoint;

	private Camera GUICamera;

	public string socketName;
	public bool isVisible;

	private bool HadBeenInitialiezed = false;

	public MBPCommunicationBubblesAttachements()
	{
	}

	// Use this for initialization
	void Start () 
	{
		fromPositionPoint = gameObject.transform.position;

		toTransform = GameObject.Find(boneName).transform;
		Vector3 partPosition = Camera.main.WorldToScreenPoint(toTransform.position);

		Camera[] gameCameras = Camera.allCameras;
		foreach(var item in gameCameras) {
			if(item.GetComponent<UICamera>() != null) {
				toPositionPoint = item.ScreenToWorldPoint(partPosition);
				GUICamera = item;
			}
		}
	}
	
	void Update () 
	{
		fromPositionPoint = gameObject.transform.position;
		fromPositionPoint = new Vector3(fromPositionPoint.x, fromPositionPoint.y, 0);

		Vector3 partPosition = Camera.main.WorldToScreenPoint(toTransform.position);
		toPositionPoint = GUICamera.ScreenToWorldPoint(partPosition);
		toPositionPoint = new Vector3(toPositionPoint.x, toPositionPoint.y, 0);

		int itNum = 0;
		foreach (GameObject toProp in lineObjects) {
			// Fractions run from 0 up to but not including 1: with 4 objects they are 0, 0.25, 0.5
			// and 0.75, so the first sits on this object and none reaches the bone.
			float interpValue = Convert.ToSingle(itNum) / Convert.ToSingle(lineObjects.Length);
			toProp.transform.position = Vector3.Lerp (fromPositionPoint, toPositionPoint, interpValue);
			// Each object keeps this object's z, so the row stays on its depth plane.
			toProp.transform.position = new Vector3(toProp.transform.position.x, toProp.transform.position.y, gameObject.transform.position.z);
			itNum++;
		}
	}
}
