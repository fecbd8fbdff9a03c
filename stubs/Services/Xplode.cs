// Stand-in for the Xplode cross-promotion plug-in (Iddiction.Xplode). There is no promotion
// server: Initialize succeeds on the next frame and PresentPromotion shows nothing.
using System;
using UnityEngine;

namespace Iddiction
{
	public static class Xplode
	{
		// The callback gets null on success, or the reason it failed.
		public static void Initialize(string applicationHandle, string clientSecret, Action<string> callback)
		{
			Host.Log("Xplode: initialize " + applicationHandle);
			NextFrame.Run(() => callback(null));
		}

		public static void PresentPromotion(string breakpoint, Action onDismissed)
		{
			Host.Log("Xplode: would present the promotion for breakpoint \"" + breakpoint + "\" (nothing to show)");
		}
	}
}
