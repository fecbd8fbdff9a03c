/*
 * Shows one inventory item as an icon and an owned count, using the child objects item_count and
 * item_image looked up in Awake.
 */
using UnityEngine;

public class NUInventoryComponent : MonoBehaviour {

	public NUItem item;
	private NUItemInventory inventory;

	private UILabel item_count;
	private UI2DSprite icon;

	void Awake () {
		
		item_count = transform.Find ("item_count").GetComponent <UILabel>();
		icon = transform.Find ("item_image").GetComponent <UI2DSprite>();
		inventory = NUSingleton<NUItemInventory>.Instance;
		UIEventListener.Get(this.gameObject).onClick += OnButtonClick;

	}

	private void OnButtonClick(GameObject go){
	}


	// Use this for initialization
	void Start () {
	
	}
	
	public void populateItem(){

		// An item with no assets is skipped, leaving the icon and count unchanged. Otherwise the
		// first asset's assetRef is loaded from Resources, whatever its id or type.
		if(item.assets.Count>0){
			Debug.Log("::::::::::::::::::::::::::::::::::::::::::::::::: NUInventoryComponent : populateItem: ");
			icon.sprite2D = Resources.Load<Sprite>(item.assets[0].assetRef);
			item_count.text = inventory.GetItemAmount(item)+"";

			icon.MakePixelPerfect();
			icon.MarkAsChanged();
		}

	}


	// Update is called once per frame
	void Update () {

	}
}
