/*
 * Exposes three native functions, bound through "__Internal" so they resolve in code linked into
 * the app binary, as static calls that initialize with an API key, open the message center or
 * engage a named event.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class Apptentive : NUSingleton<Apptentive>  {

		[DllImport ("__Internal")]
		private static extern void Apptentive_Initialize(string app_api_key);
		
		[DllImport ("__Internal")]
		private static extern void Apptentive_PresentMessageCenter();

		[DllImport ("__Internal")]
		private static extern void Apptentive_Engage(string event_name);

		public static void Initialize(string appid)
		{
			Apptentive_Initialize (appid);
		}

		public static void PresentMessageCenter ()
		{
			Apptentive_PresentMessageCenter ();
		}

		public static void Engage (string event_name)
		{
			Apptentive_Engage (event_name);
		}
}
