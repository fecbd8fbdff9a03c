/*
 * Shows a processing panel while a real-money purchase runs, and adds currency when the messenger
 * reports "RealProductStatus" with "Success". On "Started" the handler sets the status text and
 * fades the panel in. Every end state sets its own text and fades the panel out half a second
 * later. FadeWidgetOut then deactivates the panel once its 0.5 second alpha tween ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseProcessingContainerScript : MonoBehaviour {
	public GameObject processingPanel;
	public UILabel statusLabel;
	private static Dictionary<string, int> purchaseHardrankmap;
	
	void Awake () {
		
		NUBroadcastMessenger<string, string>.AddListener("RealProductStatus", new Callback<string, string>(this.PurchaseStatusNotificationHDLR));	
	}
	
	void Start () {
	
	}
	
	public void FadeWidgetOut() {			
		Holoville.HOTween.HOTween.To(processingPanel.GetComponent<UIWidget>(),0.5f,new Holoville.HOTween.TweenParms().Prop("alpha", 0f));
		// The 0.5 second delay matches the tween length, so the panel is deactivated only after it
		// reaches zero alpha.
		Invoke("disablePanel", 0.5f);
	}
	
	public void disablePanel() {
		
		processingPanel.SetActive(false);
	}
	
	public void FadeWidgetIn() {
		// The panel is activated before the tween starts so the rise in alpha is visible.
		processingPanel.SetActive(true);
		Holoville.HOTween.HOTween.To(processingPanel.GetComponent<UIWidget>(),0.5f,new Holoville.HOTween.TweenParms().Prop("alpha", 1f));
	}
	
	public void PurchaseStatusNotificationHDLR(string productId, string status) {
		switch (status) {
			case "Started": 
				statusLabel.text = "Processing";
				FadeWidgetIn();
					break;
			case "Success":
				bool veriicationPending = true;
				// Every economy product whose userData equals the id adds its currencyAmount, so
				// two matching entries would each add credits.
				foreach (NDSRealProduct product in NUSingleton<NDSEconomy>.Instance.realProducts)
				{	
					if(product.userData == productId) {
						NUSingleton<NUItemInventory>.Instance.AddCredits(product.currencyAmount);
						veriicationPending = false;
					}
				}
				
				statusLabel.text = "Purchase Complete";	
				
				// When no economy entry matched, a fixed amount is chosen by id; an id not in this
				// list adds nothing but still shows "Purchase Complete".
				if(veriicationPending) {
					if(productId == "zL9lvgywQ8") {
						NUSingleton<NUItemInventory>.Instance.AddCredits(2500);
					} else if (productId == "U40Ll06wkz") {
						NUSingleton<NUItemInventory>.Instance.AddCredits(5000);	
					} else if (productId == "smYgbs1CZK") {
						NUSingleton<NUItemInventory>.Instance.AddCredits(15000);	
					} else if (productId == "qoeTL9L6Dk") {
						NUSingleton<NUItemInventory>.Instance.AddCredits(25000);
					} else if (productId == "2136978316") {
						NUSingleton<NUItemInventory>.Instance.AddCredits(50000);	
					} 
				}
				
				Invoke("FadeWidgetOut", 0.5f);
					break;
			case "Cancelled":
				statusLabel.text = "Purchase Cancelled";
				Invoke("FadeWidgetOut", 0.5f);
					break;
			case "Failed":
			// "Failed" and any unrecognised status fall through to the same failure text and
			// fade-out.
			default:
					statusLabel.text = "Purchase Failed";
					Invoke("FadeWidgetOut", 0.5f);
					break;
		}
	}
	
	/// <summary>
	/// Depth-first search that checks t itself first, then each child subtree in order, returning
	/// the first transform with that name or null if none matches.
	/// </summary>
	Transform FindChildTransformRecursive( string name, Transform t )
	{
	    if ( t.name == name ) { return t; }
	    foreach ( Transform child in t )
	    {
	        Transform result = FindChildTransformRecursive( name, child );
	        if ( result != null ) { return result; }
	    }
	    return null;
	}
	
	void OnDestroy() {
		NUBroadcastMessenger<string, string>.RemoveListener("RealProductStatus", new Callback<string, string>(this.PurchaseStatusNotificationHDLR));	
	}
	
	void Update () {
	
	}
}
