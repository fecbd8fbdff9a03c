// Stand-in for the MobileAppTracking plug-in's MATBinding (install and event measurement). There
// is no tracking server: each call logs what would be sent.
using UnityEngine;

public static class MATBinding
{
	public static void Init(string advertiserId, string conversionKey)
	{
		Host.Log("MAT: init advertiser " + advertiserId);
	}

	public static void MeasureSession()
	{
		Host.Log("MAT: measure session");
	}

	public static void MeasureAction(string eventName)
	{
		Host.Log("MAT: measure action \"" + eventName + "\"");
	}
}
