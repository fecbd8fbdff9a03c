/*
 * Caches downloaded asset bundles by URL in one static dictionary shared by every instance.
 * downloadAssetBundle is a coroutine that fetches a bundle through Unity's cache and stores it.
 * getAssetBundle and GetAssetFromBundleAsynch read from that cache, and Unload releases a bundle
 * and drops its entry, so a bundle must be downloaded before it is read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NUAssetBundleManager : NUSingleton<NUAssetBundleManager> {

	/// <summary>
	/// Static and filled by the static constructor, so it exists before any instance method runs.
	/// </summary>
	private static Dictionary<string , AssetBundleRef> dictAssetBundleRefs;


	static NUAssetBundleManager () {
		dictAssetBundleRefs = new Dictionary <string , AssetBundleRef> ();
	}


	public AssetBundle getAssetBundle (string url) {
		string keyName = url;
		AssetBundleRef abRef;
		if (dictAssetBundleRefs.TryGetValue(keyName, out abRef)) {
			return abRef.assetBundle;
		}

		return null;
	}

	public IEnumerator downloadAssetBundle (string url) {
		Debug.Log ("Downloaded Started");

		string keyName = url;

		// An already cached URL yields once and ends without downloading.
		if (dictAssetBundleRefs.ContainsKey (keyName)) {
			Debug.Log ("Downloaded URL NULL");
			yield return null;	
		} else {
			// Version 0 is passed to the cache lookup; a failed download throws instead of storing
			// anything.
			using (WWW www = WWW.LoadFromCacheOrDownload(url,0)) {
				yield return www;	                
				if(www.error != null) {
					Debug.Log ("Downloaded Error" + url);
					throw new Exception("WWW download:" + www.error);
				}

				// Another download of the same URL may have finished while this one waited.
				if (!dictAssetBundleRefs.ContainsKey (keyName)) {
					AssetBundleRef abRef = new AssetBundleRef (url);
					abRef.assetBundle = www.assetBundle;
					dictAssetBundleRefs.Add (keyName, abRef);
				}

				Debug.Log ("Downloaded");
			} // memory is freed from the web stream (www.Dispose() gets called implicitly)
		}
	}

	public void Unload(string url, bool allObjects) {
		string keyName = url;
		AssetBundleRef abRef;
		if (dictAssetBundleRefs.TryGetValue(keyName, out abRef)) {
			// Passing true also destroys objects already loaded from the bundle; the entry is
			// removed, so a later download fetches the bundle again.
			abRef.assetBundle.Unload(allObjects);
			abRef.assetBundle = null;
			dictAssetBundleRefs.Remove(keyName);
		}
	}
	
	/// <summary>
	/// bundleName is the URL key used by downloadAssetBundle; the asObjectType value is not read,
	/// and only T selects the asset type.
	/// </summary>
	public AssetBundleRequest GetAssetFromBundleAsynch<T> (string bundleName, string objectName, T asObjectType) {


		AssetBundle bundle = NUSingleton <NUAssetBundleManager>.Instance.getAssetBundle(bundleName);
		AssetBundleRequest asyncRequest = bundle.LoadAsync (objectName,typeof(T));

		return  asyncRequest;
	}

	public string AssetbundleBaseURL {
		get {  return "file:///"; }
	}

	public IEnumerator LoadSceneAsync(string name) {
		AsyncOperation async = Application.LoadLevelAsync (name);
		Debug.Log ("Loading Level Progress:" + async.progress);
		yield return async;
		
		Debug.Log ("Loading complete");
		
	}

	private class AssetBundleRef {
		public AssetBundle assetBundle;
		public int version;
		public string url;
		public AssetBundleRef (string strUrlIn) {
			url = strUrlIn;
		}
	}
}
