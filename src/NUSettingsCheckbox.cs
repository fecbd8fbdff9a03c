/*
 * Toggles a settings checkbox between an off icon and a check icon. Start reads the matching mute
 * flag from the sound manager, chosen by the name field, and each click flips the state and
 * broadcasts "MuteSound" with that name and the new mute value.
 */
using UnityEngine;

public class NUSettingsCheckbox : MonoBehaviour 
{
    private UI2DSprite x_icon;
    private UI2DSprite check_icon;
    private bool on_off = true;
    public string name;

    // Use this for initialization
    void Start () 
    {
        x_icon = transform.Find("off").GetComponent<UI2DSprite>();
        check_icon = transform.Find("on").GetComponent<UI2DSprite>();    
        
        if(name == "music")
        {
            on_off = NUSingletonMonoBehaviour<NUSoundManager>.Instance.musicMute;
        }   
        else if(name == "sfx")
        {
            on_off = NUSingletonMonoBehaviour<NUSoundManager>.Instance.sfxMute;
        }
        else
        {
            on_off = false;
        }

    
        // on_off ends up as the inverse of the mute flag, so true means sound on; any name other
        // than music or sfx ends up on, showing the check.
        if(on_off)
        {
            on_off = false;
            x_icon.enabled = true;
            check_icon.enabled = false;
        }
        else
        {
            on_off = true;
            x_icon.enabled = false;
            check_icon.enabled = true;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void OnClick()
    {   
        if(on_off)
        {
            on_off = false;
            x_icon.enabled = true;
            check_icon.enabled = false;
        }
        else
        {
            on_off = true;
            x_icon.enabled = false;
            check_icon.enabled = true;
        }



        // Sends the mute value, the opposite of on_off, so unchecking broadcasts true.
        NUBroadcastMessenger<string, bool>.Broadcast("MuteSound",name, !on_off);

    }

}
