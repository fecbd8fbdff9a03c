using UnityEngine;

/// <summary>
/// Adopts a scene object found by name as a child at the local origin, and puts it back under its
/// old parent on destroy.
/// </summary>
[System.Serializable]
public class NUGameObjectTransformModifier : MonoBehaviour 
{
	private GameObject o;
	
	public string name; 
	public Transform transform;
	public GameObject placeHolder;
	
	private string originalParentName;
	
	private Vector3 originalPositions;
	private Quaternion originalRotation;
	private Vector3 originalScale;
	
	void Start () 
	{
		o = GameObject.Find(name);
		
		if(o!= null)
		{
			//move it over. An object at the scene root has no parent name: "" marks it for the root.
			originalParentName = o.transform.parent != null ? o.transform.parent.name : "";
			
			originalPositions = o.transform.localPosition;
			originalRotation = o.transform.localRotation;
			originalScale = o.transform.localScale;
			
			// Here transform is this class's public field, set in the inspector, not the
			// component's own transform.
			o.transform.parent = transform;
			o.transform.localPosition = Vector3.zero;
			o.transform.localRotation = Quaternion.identity;
			o.transform.localScale = Vector3.one;
		}
		else if(placeHolder != null)
		{
			//create a new place holder at the spot.
			o = Instantiate(placeHolder) as GameObject;
			o.transform.parent = transform;
			o.transform.localPosition = Vector3.zero;
			o.transform.localRotation = Quaternion.identity;
			o.transform.localScale = Vector3.one;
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
			o.transform.parent = original != null ? original.transform : null;
			o.transform.localPosition = originalPositions;
			o.transform.localRotation = originalRotation;
			o.transform.localScale = originalScale;
		}
	}
}
