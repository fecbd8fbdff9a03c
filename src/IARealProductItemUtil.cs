/*
 * Fills a store entry's sibling labels and turns clicks into purchase requests. Start scans the
 * parent's children. A "coinCount" label gets the currency amount of the economy's real product
 * whose id matches realProductID, and that product's userData is set to productID. A "price" label
 * gets Unibill's localized price for productID. OnClick broadcasts "PurchaseRealProduct" with
 * productID, which AIStoreBridge listens for.
 */
using UnityEngine;

public class IARealProductItemUtil : MonoBehaviour {

    public string productID;

    public string realProductID;

	// Use this for initialization
	void Start () {
        foreach ( Transform child in transform.parent )
        {
            if (child.name == "coinCount")
            {
                Debug.Log( "Found Cost Label " + child.name );
                foreach (NDSRealProduct rp in NUSingleton<NDSEconomy>.Instance.realProducts)
                {
                    Debug.Log( "Product For Coinsl " + rp.id );
                    Debug.Log( "CAmount" + rp.currencyAmount);
                    // If several real products share realProductID, each match rewrites the label
                    // and userData, so the last match wins.
                    if (rp.id == realProductID)
                    {
                        rp.userData = productID;
                        Debug.Log( "CAmount Set " + rp.currencyAmount);
                        UILabel text = child.GetComponent<UILabel>();
                        text.text = rp.currencyAmount.ToString();

                    }
                }
            } 
            if (child.name == "price")
            {
                PurchasableItem item = Unibiller.GetPurchasableItemById ( productID );
                // When Unibill has no item for productID, the price label keeps its existing text.
                if( item != null )
                {
                    UILabel text = child.GetComponent<UILabel>();
                    text.text = item.localizedPriceString;
                }
            }
                 
        }
	}
	
	// Update is called once per frame
	void Update () {
        
	}

	void OnClick()
	{
		Debug.Log ("AIRealProductItemUtil | ID : " + productID);
		NUBroadcastMessenger<string>.Broadcast ("PurchaseRealProduct", productID);
	}
}
