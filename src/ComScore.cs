using UnityEngine;

public class ComScore : MonoBehaviour {
    
    public string CustomerC2;
    public string PublisherSecret;

	// Use this for initialization
	void Awake () 
    {    
        Initialize(CustomerC2, PublisherSecret);
	}
	
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            ExitForeground();
        else
            EnterForeground();
    }

    private static void Initialize(string customerC2, string publisherSecret)
    {
        #if UNITY_IOS
            Debug.LogWarning("ComScore not Implemented for iOS yet.");
        #endif

        #if UNITY_ANDROID
        
        using (var comscore = new AndroidJavaClass("com.comscore.analytics.comScore")){
            using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (var context = player.GetStatic<AndroidJavaObject>("currentActivity")) {
                    comscore.CallStatic("setAppContext", context);
                    comscore.CallStatic("setCustomerC2", customerC2);
                    comscore.CallStatic("setPublisherSecret", publisherSecret);
                }
            }
        }
        #endif
    }

    private static void EnterForeground()
    {
        #if UNITY_IOS
            Debug.LogWarning("ComScore not Implemented for iOS yet.");
        #endif
        
        #if UNITY_ANDROID
        using (var comscore = new AndroidJavaClass("com.comscore.analytics.comScore"))
        {
            using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var context = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    comscore.CallStatic("onEnterForeground");
                }
            }
        }
        #endif
    }

    private static void ExitForeground()
    {   
        #if UNITY_IOS
            Debug.LogWarning("ComScore not Implemented for iOS yet.");
        #endif
        
        #if UNITY_ANDROID
        using (var comscore = new AndroidJavaClass("com.comscore.analytics.comScore"))
        {
            using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var context = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    comscore.CallStatic("onExitForeground");
                }
            }
        }
        #endif
    }
}
