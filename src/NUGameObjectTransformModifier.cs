using UnityEngine;

/// <summary>
/// Adopts a scene object found by name as a child at the local origin, and puts it back under its
/// old parent on destroy.
/// </summary>
[System.Serializable]
public class NUGameObjectTransformModifier : MonoBehaviour 
{
	private GameObject movedObject;
	
	public string name; 
	public Transform transform;
	public GameObject placeHolder;
	
	private string originalParentName;
	
	private Vector3 originalPositions;
	private Quaternion originalRotation;
	private Vector3 originalScale;
	
	void Start () 
	{
		movedObject = GameObject.Find(name);
		
		if(movedObject!= null)
		{
			//move it over. An object at the scene root has no parent name: "" marks it for the root.
			originalParentName = movedObject.transform.parent != null ? movedObject.transform.parent.name : "";
			
			originalPositions = movedObject.transform.localPosition;
			originalRotation = movedObject.transform.localRotation;
			originalScale = movedObject.transform.localScale;
			
			// Here transform is this class's public field, set in the inspector, not the
			// component's own transform.
			movedObject.transform.parent = transform;
			movedObject.transform.localPosition = Vector3.zero;
			movedObject.transform.localRotation = Quaternion.identity;
			movedObject.transform.localScale = Vector3.one;
		}
		else if(placeHolder != null)
		{
			//create a new place holder at the spot.
			movedObject = Instantiate(placeHolder) as GameObject;
			movedObject.transform.parent = transform;
			movedObject.transform.localPosition = Vector3.zero;
			movedObject.transform.localRotation = Quaternion.identity;
			movedObject.transform.localScale = Vector3.one;
		}
	}
	
	void Update () 
	{
	
	}
	
	void OnDestroy()
	{
		// The object is restored only if an object with the saved parent name still exists, or to
		// the scene root if it came from there.
		GameObject original = GameObject.Find(originalParentName);
		
		if(original != null || originalParentName == "")
		{
			movedObject.transform.parent = original != null ? original.transform : null;
			movedObject.transform.localPosition = originalPositions;
			movedObject.transform.localRotation = originalRotation;
			movedObject.transform.localScale = originalScale;
		}
	}
}
