/*
 * Acts as a click catcher behind dialogs. Any "ShowDialog" broadcast, whatever its type, turns on
 * the collider, sprite and widget so it draws and takes clicks. A click asks the dialog manager to
 * hide the dialog and turns all three components off again.
 */
using UnityEngine;

public class Blocker : MonoBehaviour
{
    private NUDialogManager dm;
    
    void Awake()
    {
        dm = NUSingleton<NUDialogManager>.Instance;
        NUBroadcastMessenger<NUDialogItem>.AddListener("ShowDialog", ShowDialog);
        
        // Starts invisible and unclickable until the first dialog is shown.
        gameObject.GetComponent<BoxCollider>().enabled = false;        
        gameObject.GetComponent<UI2DSprite>().enabled = false;
        gameObject.GetComponent<UIWidget>().enabled = false;
    }
    
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
    
    void ShowDialog( NUDialogItem item )
    {   
        gameObject.GetComponent<BoxCollider>().enabled = true;
        
        gameObject.GetComponent<UI2DSprite>().enabled = true;
        gameObject.GetComponent<UIWidget>().enabled = true;
    }
    
    void OnClick()
    {
        dm.HideDialog();
        gameObject.GetComponent<BoxCollider>().enabled = false;
        
        gameObject.GetComponent<UI2DSprite>().enabled = false;         
        gameObject.GetComponent<UIWidget>().enabled = false;
    }
    
    void OnDestroy()
    {
        // Only ShowDialog was registered in Awake, so only that listener is removed.
        NUBroadcastMessenger<NUDialogItem>.RemoveListener("ShowDialog", ShowDialog);
    }
}
