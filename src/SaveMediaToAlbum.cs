using UnityEngine;
using System.Runtime.InteropServices;

public class SaveMediaToAlbum : NUSingletonMonoBehaviour<SaveMediaToAlbum> {
	
	[DllImport ("__Internal")]
	private static extern void _SaveImagetoAlbum(System.IntPtr byteArrayPtr, int lenght);

	//Take a bunch of bytes into memeory and save to the iphone
	public static void SaveImagetoAlbum(System.IntPtr byteArrayPtr, int lenght){
			// The caller must keep the buffer at byteArrayPtr alive and in place for this call,
			// and lenght gives its size.
			_SaveImagetoAlbum(byteArrayPtr, lenght);
	}
}
