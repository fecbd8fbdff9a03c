using UnityEngine;

public class Flurry : NUSingletonMonoBehaviour<Flurry> {
	
	private static void Initialize(string appid)
	{
			#if UNITY_IPHONE
                Debug.LogWarning("Flurry not implemented for iOS");
			#endif

			#if UNITY_ANDROID
			using (var flurry = new AndroidJavaClass("com.flurry.android.FlurryAgent"))
			{
					using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
							using (var context = player.GetStatic<AndroidJavaObject>("currentActivity"))
							{
									flurry.CallStatic("onStartSession", context, appid);
							}	
					}
			}
			#endif
	}

	private static void Complete()
	{
			#if UNITY_IPHONE
                Debug.LogWarning("Flurry not implemented for iOS");
			#endif

			#if UNITY_ANDROID
			using (var flurry = new AndroidJavaClass("com.flurry.android.FlurryAgent"))
			{
					using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
							using (var context = player.GetStatic<AndroidJavaObject>("currentActivity"))
							{
									flurry.CallStatic("onEndSession", context);
							}	
					}
			}
			#endif
	}


	private static void LogEvent(string event_name)
	{
			#if UNITY_IPHONE
                Debug.LogWarning("Flurry not implemented for iOS");
			#endif

			#if UNITY_ANDROID
			using (var flurry = new AndroidJavaClass("com.flurry.android.FlurryAgent"))
			{
				flurry.CallStatic("logEvent", event_name);
			}
			#endif
	}

	private static void LogEventWithValue(string event_name, string value)
	{
			#if UNITY_IPHONE
                Debug.LogWarning("Flurry not implemented for iOS");
			#endif
	}

	public static void AnalyticsInitialize (string appid)
	{
				Initialize (appid);
	}

	public static void AnalyticsLogEvent (string event_name)
	{
				LogEvent (event_name);
	}

	public static void AnalyticsLogEventWithValue (string event_name,string value)
	{
				LogEventWithValue(event_name,value);
	}
	


		public static void AnalyticsComplete()
		{
				Complete();
		}
}
