/*
 * On Awake, logs a boot achievement event and starts the Apptentive and MAT SDKs, recording an app
 * launch, a session and a start-session action.
 */
using UnityEngine;

public class MPBGameRootScript : MonoBehaviour
{
    // initialisation functions
    public MPBGameRootScript()
    {
    }

	void Awake()
	{
		NUSingleton<NUAchievementDatabase>.Instance.LogAchivementEvent("ADB_Booted");
		Apptentive.Initialize("YOUR_APPTENTIVE_API_KEY");
		Apptentive.Engage("AppLaunched");
		MATBinding.Init("YOUR_MAT_ADVERTISER_ID", "YOUR_MAT_CONVERSION_KEY");
		MATBinding.MeasureSession();
		MATBinding.MeasureAction("Start Session");
	}
	
    void Start()
    {
        
    }

    void Update()
    {
    }
}
