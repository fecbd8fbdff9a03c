/*
 * Singleton declaring a statically linked native initializer taking an application id and client
 * key.
 */
using Parse;
using UnityEngine;

public class NDSCore : NUSingleton<NDSCore>
{
	[System.Runtime.InteropServices.DllImport("__Internal")]
	private static extern void NDSCORE_Initialize(string applicationId, string clientKey);
	public NDSCore(){

	}
	
	public void Initialize(string applicationId, string clientKey)
	{
	}
}
