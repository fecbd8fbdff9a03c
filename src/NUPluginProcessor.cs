using UnityEngine;

// 
// This handles the core framework of the game.  These are funcitons that everygame shoudl likely call upon.
//
public class NUPluginProcessor : MonoBehaviour
{
    //
    // Babygate
    //
    private bool IsMoreFunBabygateOn;
    /// <summary>
    /// Neither gate flag is read or written in the shown code.
    /// </summary>
    private bool IsParentSectionBabygateOn;
    
    public void Babygate_SetColors(float textColorR, float textColorG, float textColorB, float textColorA, float directionTextColorR, float directionTextColorG, float directionTextColorB, float directionTextColorA){
        Debug.Log("Babygate called");
    }
   
    /// <summary>
    /// Always returns true no matter what actionId is.
    /// </summary>
    public bool Babygate_Show(int actionId){
        return true;
    }
    
    public bool Babygate_Passed(){
        return true;
    }
    
    public bool Babygate_IsVisible(){
        return true;
    }
    
    // 
    // About us section
    // 
    private bool AboutUs_Show(){
        return true;
    }
    
    private bool AboutUs_IsVisible(){
        return true;
    }
    
    private void AboutUs_SetColors(float textColorR, float textColorG, float textColorB, float textColorA, float BGColorR, float BGColorG, float BGTextColorB, float BGTextColorA){
       
       
    }

    void Start()
    {
        // The type argument must be string so it matches how "gui_clicked" is broadcast; a
        // different arity under that name throws.
        NUBroadcastMessenger<string>.AddListener("gui_clicked", BabygateHdlr);
        
        
        // Parents Section
        //This method expects 8 floats for RGBA for the text, containing the colors 
        AboutUs_SetColors(1f, 1f, 1f, 1f, 0.5f, 0.5f, 0.5f, 0.5f);
        
        // Analytics are started before the first event is logged.
        Flurry.AnalyticsInitialize("YOUR_FLURRY_API_KEY");
        Flurry.AnalyticsLogEvent("App Launched");
    }

    // Update is called once per frame
    void Update()
    {
 
    }
	
	// respond to babygate events
	void BabygateHdlr(string msg)
	{
		// Messages other than these two button names are ignored. "btn_morefun" does nothing for
		// now.
		if(msg == "btn_parents")
		{
			AboutUs_Show();
		
		}else if(msg == "btn_morefun")
		{
		}
	}
}
