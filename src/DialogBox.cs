/*
 * Shows a typed dialog box. On a matching "ShowDialog" broadcast it tweens the box to
 * visiblePosition in half a second and fills its text and icon. On any "HideDialog" broadcast
 * after a show, it plays the coin burst, spawns a "+ 3000" achievement coin popup that lives five
 * seconds, and tweens back to the position recorded in Awake.
 */
using UnityEngine;
using Holoville.HOTween;

public class DialogBox : MonoBehaviour
{
    public string type;
    public Vector3 visiblePosition;
    private Vector3 startPosition;
    private bool active = false;
    
    // Data storage
    private UILabel dialog_text;
    private UI2DSprite dialog_icon;
    
    void Awake()
    {
        NUBroadcastMessenger<NUDialogItem>.AddListener("ShowDialog", ShowDialog);
        NUBroadcastMessenger<NUDialogItem>.AddListener("HideDialog", HideDialog);
        
        startPosition = transform.localPosition;
        
        // Children named "dialog_text" and "dialog_icon" must exist, or the GetComponent call on
        // the null Find result throws.
        dialog_text = transform.Find("dialog_text").GetComponent<UILabel>();
        dialog_icon = transform.Find("dialog_icon").GetComponent<UI2DSprite>();
    }
    
    void ShowDialog( NUDialogItem item )
    {
        if( item.type == type )
        {
            active = true;
            
            TweenParms tp = new TweenParms();
            // EaseOutBack overshoots the target slightly before settling, giving the box a bounce.
            tp.Ease(EaseType.EaseOutBack);
            tp.Prop( "localPosition", new Vector3( visiblePosition.x, visiblePosition.y, visiblePosition.z ) );
            HOTween.To(transform, .5f, tp);
            
            dialog_text.text = item.description;
            dialog_icon.sprite2D = Resources.Load<Sprite>(item.iconRef);
            dialog_icon.MarkAsChanged();
        }
    }
    
    void HideDialog( NUDialogItem item )
    {
        // The coins burst and popup play only when this box was shown.
        if( active )
        {
            GameObject particles = GameObject.Find("particles_coins_burst");
            ParticleSystem particleSystem = particles.GetComponent<ParticleSystem>();
            
            particleSystem.Play();
            
            // The "ItemHUDStatPopup" prefab must be in Resources and carry an ItemStatFloatScript.
            GameObject achieveCoin = (GameObject) GameObject.Instantiate(Resources.Load("ItemHUDStatPopup"));
            ItemStatFloatScript floatStatScript = achieveCoin.GetComponent<ItemStatFloatScript>();
            
            // The destroy is scheduled before initialisation, so the popup lives five seconds from
            // spawn.
            GameObject.Destroy(achieveCoin, 5f);
            floatStatScript.InitIcon("achievement_coin");
            // Only sets the popup's label text; nothing on this line adds coins.
            floatStatScript.InitLabel("+ 3000");
            
            active = false;
        
            TweenParms tp = new TweenParms();
            tp.Ease(EaseType.EaseOutBack);
            tp.Prop( "localPosition", new Vector3( startPosition.x, startPosition.y, startPosition.z ) );
            HOTween.To(transform, .5f, tp);
        }
    }
    
        
    void Update()
    {
    }
    
    void OnDestroy()
    {
        NUBroadcastMessenger<NUDialogItem>.RemoveListener("ShowDialog", ShowDialog);
        NUBroadcastMessenger<NUDialogItem>.RemoveListener("HideDialog", HideDialog);
    }
}
