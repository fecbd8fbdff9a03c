/*
 * Connects the game's broadcast messenger to Unibill purchases. Start first checks that the
 * inventory resource exists, then subscribes a "PurchaseRealProduct" listener and the Unibiller
 * event handlers, and finally initialises Unibill. A purchase request broadcasts
 * "RealProductStatus" with "Started". The Unibiller callbacks later broadcast "Success",
 * "Cancelled" or "Failed" for the same item id, so listeners such as the store page can react.
 * OnDestroy removes the handlers added in Start.
 */
using UnityEngine;

public class AIStoreBridge : MonoBehaviour {
  void Start () {
    // Without the resource, the object is deactivated and Start returns before any listener or
    // Unibiller handler is attached and before Unibill is initialised.
    if( Resources.Load("unibillInventory.json") == null )
    {
        Debug.LogError( "You must define your purchasable inventory within the inventory editor!" );
        gameObject.SetActive( false );
        return;
    }

    NUBroadcastMessenger<string>.AddListener ("PurchaseRealProduct", PurchaseItemById);

    // Attach all available event handlers.
    Unibiller.onBillerReady += onBillerReady;
    Unibiller.onTransactionsRestored += onTransactionsRestored;
    Unibiller.onPurchaseCancelled += onCancelled;
    Unibiller.onPurchaseFailed += onFailed;
    Unibiller.onPurchaseCompleteEvent += onPurchased;
    
    // Here we initialise Unibill. This may take some time, depending on the platform.
    Unibiller.Initialise();
  }

  void OnDestroy () {
    Unibiller.onBillerReady -= onBillerReady;
    Unibiller.onTransactionsRestored -= onTransactionsRestored;
    Unibiller.onPurchaseCancelled -= onCancelled;
    Unibiller.onPurchaseFailed -= onFailed;
    Unibiller.onPurchaseCompleteEvent -= onPurchased;
    NUBroadcastMessenger<string>.RemoveListener ("PurchaseRealProduct", PurchaseItemById);
  }

public void PurchaseItemById (string id ) 
{
    // "Started" is sent before the Unibiller call, so it comes ahead of any later status for this
    // id.
    NUBroadcastMessenger<string, string>.Broadcast ("RealProductStatus", id, "Started");
    Unibiller.initiatePurchase(Unibiller.GetPurchasableItemById( id ));
}

  private void onBillerReady(UnibillState state)
  {
    Debug.Log("onBillerReady:" + state);
  }

  private void onTransactionsRestored(bool success)
  {
    Debug.Log("Transactions restored.");
  }

  private void onPurchased(PurchaseEvent e)
  {
    Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
    Debug.Log(string.Format ("{0} has now been purchased {1} times.",
                             e.PurchasedItem.name,
                            Unibiller.GetPurchaseCount(e.PurchasedItem) ) );

    NUBroadcastMessenger<string, string>.Broadcast ("RealProductStatus", e.PurchasedItem.Id, "Success");
    // Unlike the status broadcast above, this analytics broadcast passes
    // MessengerMode.DONT_REQUIRE_LISTENER.
    NUBroadcastMessenger<string, string>.Broadcast ("AnalyticsEvent", "IAP Made", e.PurchasedItem.Id, MessengerMode.DONT_REQUIRE_LISTENER);


  }

  private void onCancelled(PurchasableItem item)
  {
    Debug.Log("Purchase cancelled: " + item.Id);
    NUBroadcastMessenger<string, string>.Broadcast ("RealProductStatus", item.Id, "Cancelled");
  }
              
  private void onFailed(PurchasableItem item)
  {
    Debug.Log("Purchase failed: " + item.Id);
      NUBroadcastMessenger<string, string>.Broadcast ("RealProductStatus", item.Id, "Failed");

  }
}
