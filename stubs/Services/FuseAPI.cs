// Stand-in for the Fuse plug-in's FuseAPI (sessions and ads). There is no ad server: the session
// starts on the next frame, an availability check answers "no ad" on the next frame, and ads show
// nothing.
using System;
using UnityEngine;

public static class FuseAPI
{
	public static event Action SessionStartReceived;
	// (isAdAvailable, hasError), each 0 or 1.
	public static event Action<int, int> AdAvailabilityResponse;
	public static event Action AdWillClose;

	static FuseAPI()
	{
		Host.onReset += () => {
			SessionStartReceived = null;
			AdAvailabilityResponse = null;
			AdWillClose = null;
		};
	}

	public static void StartSession(string gameId)
	{
		Host.Log("Fuse: start session " + gameId);
		NextFrame.Run(() => {
			if (SessionStartReceived != null)
				SessionStartReceived();
		});
	}

	public static void PreLoadAd(string adZone)
	{
		Host.Log("Fuse: preload ad for zone " + adZone + " (none available)");
	}

	public static void CheckAdAvailable(string adZone = null)
	{
		Host.Log("Fuse: check ad available" + (adZone == null ? "" : " for zone " + adZone) + " -> no ad");
		NextFrame.Run(() => {
			if (AdAvailabilityResponse != null)
				AdAvailabilityResponse(0, 0);
		});
	}

	public static void ShowAd(string adZone = null)
	{
		Host.Log("Fuse: show ad" + (adZone == null ? "" : " for zone " + adZone) + " -> nothing to show");
	}
}
