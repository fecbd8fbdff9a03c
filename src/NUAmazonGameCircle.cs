/*
 * Starts the GameCircle client and attaches both readiness handlers before Init is called; each
 * handler only writes a log line.
 */
using UnityEngine;

public class NUAmazonGameCircle : MonoBehaviour{
	
	void Start(){	
		AGSClient.ServiceReadyEvent += serviceReadyHandler;
		AGSClient.ServiceNotReadyEvent += serviceNotReadyHandler;
		bool explicitFailures = true;
		bool enableLogging = false;
		bool testMode = false;
		
		// Arguments are positional: explicit failures, then logging, then test mode.
		AGSClient.Init(explicitFailures, enableLogging, testMode);
	}
	
	private void serviceNotReadyHandler(string error){
		Debug.Log ("Service is not ready");
	}
	
	private void serviceReadyHandler(){
		Debug.Log ("Service is ready");
	}
}
