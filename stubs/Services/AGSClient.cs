// Stand-in for Amazon GameCircle's AGSClient. GameCircle needs Amazon's services on the device;
// there are none here, so the service never becomes ready: with explicit failures, Init answers
// ServiceNotReadyEvent on the next frame.
using System;
using UnityEngine;

public static class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	static AGSClient()
	{
		Host.onReset += () => {
			ServiceReadyEvent = null;
			ServiceNotReadyEvent = null;
		};
	}

	public static void Init(bool explicitFailures, bool enableLogging, bool testMode)
	{
		Host.Log("GameCircle: init (explicit failures " + explicitFailures + ", logging " + enableLogging + ", test mode " + testMode + ")");
		if (!explicitFailures)
			return;
		NextFrame.Run(() => {
			Host.Log("GameCircle: service not ready (no Amazon services on this device)");
			if (ServiceNotReadyEvent != null)
				ServiceNotReadyEvent("SERVICE_NOT_AVAILABLE");
		});
	}
}
