/*
 * Runs a slide-in achievement panel driven by broadcast messages. A "ShowDialog" broadcast whose
 * item type matches this panel's type tweens the panel to visiblePosition over one second, fills
 * its title, text and icon from the item, plays a sound and schedules a hide four seconds later.
 * Both hide paths play the coin particle burst and tween the panel back to the position captured
 * in Awake. The active flag links show and hide so that only the first hide after a show takes
 * effect.
 */
using UnityEngine;
using Holoville.HOTween;

public class AchievementsDialogBox : MonoBehaviour
{
    /// <summary>
    /// Matched against NUDialogItem.type, so only broadcasts carrying this exact string show this
    /// panel.
    /// </summary>
    public string type;
    public Vector3 visiblePosition;
    /// <summary>
    /// Taken from the scene layout in Awake, so the panel must sit in its hidden spot when it
    /// wakes.
    /// </summary>
    private Vector3 startPosition;
    /// <summary>
    /// Set on show and cleared by whichever hide runs first, so a later broadcast or timed hide
    /// does nothing.
    /// </summary>
    private bool active = false;
    
    // Data storage
    private UILabel dialog_title;
    private UILabel dialog_text;
    private UI2DSprite dialog_icon;
    
    private NUDialogItem _item;

    void Awake()
    {
        NUBroadcastMessenger<NUDialogItem>.AddListener("ShowDialog", ShowDialog);
        NUBroadcastMessenger<NUDialogItem>.AddListener("HideDialog", HideDialog);
        
        startPosition = transform.localPosition;
        
        // Children named "text", "icon" and "title" must exist: Find returns null otherwise and
        // the GetComponent call throws.
        dialog_text = transform.Find("text").GetComponent<UILabel>();
        dialog_icon = transform.Find("icon").GetComponent<UI2DSprite>();
        dialog_title = transform.Find("title").GetComponent<UILabel>();
    }
    
    void ShowDialog( NUDialogItem item )
    {
        if( item.type == type )
        {
            active = true;
            
            TweenParms tp = new TweenParms();
            tp.Ease(EaseType.Linear);
            tp.Prop( "localPosition", new Vector3( visiblePosition.x, visiblePosition.y, visiblePosition.z ) );
            HOTween.To(transform, 1f, tp);
            
            dialog_text.text = item.description;
            dialog_title.text = item.name;
            // Resources.Load returns null when no sprite exists at iconRef, which leaves the icon
            // blank.
            dialog_icon.sprite2D = Resources.Load<Sprite>(item.iconRef);
            dialog_icon.MarkAsChanged();
            
            NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/achievement");
            
            // Invoke can only call methods without parameters, so this reaches the parameterless
            // HideDialog overload.
            Invoke("HideDialog", 4);
        }
    }
    
    /// <summary>
    /// Runs for any HideDialog broadcast; the burst plays only when this panel is showing.
    /// </summary>
    void HideDialog( NUDialogItem item )
    {        
        _item = item;    
        
        if( active )
        {
            // GameObject.Find returns null if no active object has this name, so the burst object
            // must be in the scene while the panel hides.
            GameObject particles = GameObject.Find("particles_coins_burst");
            ParticleSystem particleSystem = particles.GetComponent<ParticleSystem>();
            
            particleSystem.Play();
            
            active = false;
        
            TweenParms tp = new TweenParms();
            tp.Ease(EaseType.Linear);
            tp.Prop( "localPosition", new Vector3( startPosition.x, startPosition.y, startPosition.z ) );
            
            
            HOTween.To(transform, 1f, tp);
        }
    }
    
    /// <summary>
    /// Target of the timed Invoke; it does the same as the broadcast hide but tweens back in half a
    /// second.
    /// </summary>
    void HideDialog()
    {
        if( active )
        {
            GameObject particles = GameObject.Find("particles_coins_burst");
            ParticleSystem particleSystem = particles.GetComponent<ParticleSystem>();
            
            particleSystem.Play();
            
            active = false;
        
            TweenParms tp = new TweenParms();
            tp.Ease(EaseType.Linear);
            tp.Prop( "localPosition", new Vector3( startPosition.x, startPosition.y, startPosition.z ) );
            HOTween.To(transform, .5f, tp);            
        }        
    }    
        
    void Update()
    {
    }
    
    /// <summary>
    /// Unregisters both handlers so the messenger stops calling into a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        NUBroadcastMessenger<NUDialogItem>.RemoveListener("ShowDialog", ShowDialog);        
        NUBroadcastMessenger<NUDialogItem>.RemoveListener("HideDialog", HideDialog);
    }
}
