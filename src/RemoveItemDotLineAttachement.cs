/*
 * Draws a dotted line from this object to a named bone while the inventory slot socketName holds a
 * non-"default" item. Start hides the dots, finds the bone and the UI camera. Update shows or
 * hides the dots when the slot changes. While the dots are visible, it projects the bone through
 * the main camera into UI space and spaces the dots between the two points.
 */
using UnityEngine;
using System;
public class RemoveItemDotLineAttachement : MonoBehaviour {

	public string boneName;
	public GameObject[] lineObjects;

	public Transform fromTransform;
	public Transform toTransform;

	public Vector3 fromPositionPoint;
	public Vector3 toPositionPoint;
	private Camera GUICamera;
	public string socketName;
	public bool isVisible = false;
	private bool HadBeenInitialiezed = false;
	void Start () {
		isVisible = false;
		foreach (Transform child in transform) {
			child.active = false;
		}

		fromPositionPoint = this.gameObject.transform.position;
		// GameObject.Find needs an active object with exactly this name at Start, otherwise
		// reading .transform throws a NullReferenceException.
		toTransform = GameObject.Find(boneName).transform;
				

		Vector3 toGUIPositionPoint = Camera.main.WorldToScreenPoint (toTransform.position);
		
		Camera[] cams = Camera.allCameras;
		// The last camera carrying a UICamera component becomes GUICamera and sets the initial
		// target point.
		foreach (Camera cam in cams) {
			if (cam.GetComponent<UICamera>() != null) {
				toPositionPoint = cam.ScreenToWorldPoint(toGUIPositionPoint);
				GUICamera = cam;
			}
		}
	}
	
	void Update () {
		
		// When the slot is absent only the flag is cleared; the children keep whatever active
		// state they had.
		if(NUSingleton<NUItemInventory>.Instance.equipedSlotsSimple.ContainsKey(socketName)  == false) {
			isVisible = false;
		} else if(NUSingleton<NUItemInventory>.Instance.equipedSlotsSimple[socketName] == "default" && isVisible == true) {
			isVisible = false;
			foreach (Transform child in transform) {
				child.active = false;
			}
		} else if(isVisible == false && NUSingleton<NUItemInventory>.Instance.equipedSlotsSimple[socketName] != "default"){ 
			foreach (Transform child in transform) {
				child.active = true;
			}
			isVisible = true;
		}
		
		if(isVisible == true) {
			fromPositionPoint = this.gameObject.transform.position;
			fromPositionPoint = new Vector3(fromPositionPoint.x, fromPositionPoint.y, 0.0f);
	
			Vector3 toGUIPositionPoint = Camera.main.WorldToScreenPoint (toTransform.position);
			toPositionPoint = GUICamera.ScreenToWorldPoint(toGUIPositionPoint);
			toPositionPoint = new Vector3(toPositionPoint.x, toPositionPoint.y, 0.0f);
			
			int position = 0;
			foreach (GameObject line in lineObjects) {
				// The fraction runs from 0 up to (n-1)/n, e.g. 4 dots sit at 0, 0.25, 0.5 and 0.75
				// of the way, so no dot lands on the bone end.
				float pos = Convert.ToSingle(position) / Convert.ToSingle(lineObjects.Length);
				line.transform.position = Vector3.Lerp(fromPositionPoint, toPositionPoint, pos);
				// Both ends were flattened to z 0 for the interpolation; each dot then takes this
				// object's z.
				line.transform.position = new Vector3(line.transform.position.x,line.transform.position.y, this.gameObject.transform.position.z);
				position++;
			}
		}
	}
	
}
