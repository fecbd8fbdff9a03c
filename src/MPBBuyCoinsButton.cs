/*
 * Greys out and disables the buy-coins button until the Unibill billing system is initialised,
 * polling its state every frame.
 */
using UnityEngine;
using Unibill.Impl;

public class MPBBuyCoinsButton : MonoBehaviour {
	
	// store components
	UISprite uisprite;
	UIButton uibutton;
	BoxCollider collider;
	
	public MPBBuyCoinsButton()
	{
	}
	
	
	
	// Use this for initialization
	void Start () 
	{
		uisprite = gameObject.GetComponent<UISprite>();
		// if the sprite is nested inside
		if (uisprite == null)
		{
			uisprite = gameObject.GetComponentInChildren<UISprite>();
		}
		
		
		uibutton = gameObject.GetComponent<UIButton>();
		collider = gameObject.GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The button is fully enabled only when billing is initialised, no longer initialising and
		// without errors. If it is initialised with an error, neither branch runs, so the button
		// keeps whatever state it last had.
		if (Unibiller.Initialised && Unibiller.State != BillerState.INITIALISING && Unibiller.State != BillerState.INITIALISED_WITH_CRITICAL_ERROR && Unibiller.State != BillerState.INITIALISED_WITH_ERROR)
		{
			uisprite.alpha = 1.0f;
			uibutton.enabled = true;
			collider.enabled = true;
		}
		else if(Unibiller.Initialised == false)
		{
			uisprite.alpha = 0.25f;			
			collider.enabled = false;
			uibutton.enabled = false;
		}
	}
	
	void OnClick()
	{
	}
}
