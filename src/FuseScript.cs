using UnityEngine;
using System.Collections.Generic;


public class FuseScript : NUSingleton<FuseScript>{

	private string logOutput = "";
	
    		public Dictionary<string,string> gameConfig;
    		/// <summary>
    		/// Work done in the constructor runs once, when the singleton instance is first made.
    		/// </summary>
    		public FuseScript(){
    		
    		    // Handlers are registered before StartSession so SessionStartReceived is not
    		    // missed.
    		    RegisterActions();
    		    
    		    // StartSession registers and initializes fuseAPI
    		    FuseAPI.StartSession("YOUR_FUSE_API_KEY");
    		    
    		    // Note that pre-load ads is optional, for limited devices.
                FuseAPI.PreLoadAd("PRESS_PLAY");
                FuseAPI.PreLoadAd("EXIT_MINIGAME");
    		    FuseAPI.PreLoadAd("BIRTHDAY");
                gameConfig = new Dictionary<string,string>();
    		}
    		
    		
		/// <summary>
		/// Runs only when the garbage collector finalizes the instance. The static FuseAPI events
		/// hold references to this object, so while they are attached this may never run.
		/// </summary>
		~FuseScript(){

            UnRegisterActions();
		}
		
		
		void RegisterActions()
		{
		    FuseAPI.SessionStartReceived += sessionStarted;
		    FuseAPI.AdAvailabilityResponse += adAvailabilityResponse;
		    FuseAPI.AdWillClose += adWillClose;
		}
		
		// Called by fuseAPI when session has started, signaling that fuse API can start calling other APIs
        private void sessionStarted ()
        {       
            // Start checking whether Ad is available
            FuseAPI.CheckAdAvailable();
        }
		
		
        /// <summary>
        /// Both arguments are ints used as flags; only 1 counts as available, and hasError is only
        /// logged.
        /// </summary>
        private void adAvailabilityResponse(int isAdAvailable, int hasError)
        {
            if (isAdAvailable == 1) {
                // logOutput only grows and is never read in this file.
                logOutput +=
                    "Ad availability response: " +
                        "isAdAvailable = " + isAdAvailable + 
                        ", hasError = " + hasError + "\n";

                //! We should have already PreLoad, based on the policy we could call this anytime.
                FuseAPI.ShowAd();
            }
		}
		
        private void adWillClose ()
        {
        }

		void UnRegisterActions()
		{
		    FuseAPI.SessionStartReceived -= sessionStarted;
		    FuseAPI.AdAvailabilityResponse -= adAvailabilityResponse;
		    FuseAPI.AdWillClose -= adWillClose;
		}
		
		public void CheckAdAvailable(string adZone)
		{
		    FuseAPI.CheckAdAvailable(adZone);
		}
		
		public void ShowAd(string adZone)
		{
		    // Ads only show to players with no in-app purchases; a count of zero or less allows
		    // them.
		    if(NUSingleton<NUItemInventory>.Instance.GetTotalNumberOfIAP() <= 0){
		    	FuseAPI.ShowAd(adZone);
		    }
		}
}
