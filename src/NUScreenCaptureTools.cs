/*
 * Registers a listener for "ScreenCaptureAction" in Awake and removes it in OnDestroy. On each
 * message, it saves a screenshot to a relative path named by the current time. getScreenshot
 * renders every enabled camera not on layer 4 into one shared render texture and reads it into an
 * ARGB32 texture. CaptureCameraTo encodes that texture to PNG and passes the pinned bytes to
 * SaveMediaToAlbum.SaveImagetoAlbum. GetImageFromCamera renders a single camera into a texture of
 * screen size.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Runtime.InteropServices;
public class NUScreenCaptureTools : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
	{
		NUBroadcastMessenger<string>.AddListener("ScreenCaptureAction", ScreenCaptureHDLR);
	}
	
	private void ScreenCaptureHDLR(string action)
	{
		// The action argument is unused. The name holds the full date and time to the second.
		Application.CaptureScreenshot("../../../../DCIM/Camera/BrainlingPhoto_"+ DateTime.Now.ToString("yyyyMMdd_HHmmss")+".png");
	}
	
	private void CaptureCameraTo(Camera cam)
	{
		byte[] imageBytes = getScreenshot().EncodeToPNG();
		
		int length = imageBytes.Length;
		
		// Pinning keeps the array fixed in memory so the address stays valid during the native
		// call; it is freed right after.
		GCHandle imageHandle = GCHandle.Alloc(imageBytes, GCHandleType.Pinned);
		
		SaveMediaToAlbum.SaveImagetoAlbum(imageHandle.AddrOfPinnedObject (), length);
		
		imageHandle.Free();		
	}
	
	private Texture2D GetImageFromCamera(Camera cam)
	{
		int resWidth = Screen.width; 
        int resHeight = Screen.height; 
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        cam.targetTexture = rt;
		
		// ReadPixels reads from the active render texture, so it is switched to the camera's
		// target and the previous one restored afterwards.
		RenderTexture currentRT = RenderTexture.active;
        RenderTexture.active = cam.targetTexture;
		
		cam.Render(); 
        Texture2D image = new Texture2D(cam.targetTexture.width, cam.targetTexture.height); 
        image.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
		
		RenderTexture.active = currentRT;
		
		return image;
	}

	
	public static Texture2D getScreenshot ()
	{
	    List<Camera> cams = new List <Camera> ( Camera.allCameras);
	    int resWidth = Screen.width; 
		int resHeight = Screen.height;
	    RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
	    RenderTexture.active = rt;
	    // All cameras render into the same texture in Camera.allCameras order, so later ones draw
	    // over earlier ones.
	    foreach (Camera cam in cams) {
	      if (cam.enabled && cam.gameObject.layer != 4) {        
	        var fov = cam.fov;
	        cam.targetTexture = rt;
	        cam.Render ();
	        // Clearing the target returns the camera to rendering on screen.
	        cam.targetTexture = null;
	        cam.fov = fov;
	      }
	    }
	    Texture2D screenshot = new Texture2D (resWidth, resHeight,TextureFormat.ARGB32, false);
	    screenshot.ReadPixels(new Rect(0,0,resWidth,resHeight), 0,0, false);
	    // Apply uploads the read pixels so the texture can be used.
	    screenshot.Apply ();
	    RenderTexture.active = null;
	    Destroy(rt);
	    return screenshot;
	  }
	
	
	void OnDestroy()
	{
		NUBroadcastMessenger<string>.RemoveListener("ScreenCaptureAction", ScreenCaptureHDLR);
	}
}
