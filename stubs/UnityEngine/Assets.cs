// Stand-in for Unity's asset types (ScriptableObject, WWW's asset-bundle download, AssetBundle,
// AssetBundleRequest). The asset-bundle host answers from a local folder: a bundle is a folder, and the
// assets it holds are the files in it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    /// <summary>
    /// Only the asset-bundle download. The url is "file://" and a path, or a plain path; a path that is not an
    /// existing folder is looked up under Host.dataPath/AssetBundles. The download is done at once: the bundle,
    /// or an error when there is no such folder.
    /// </summary>
    public class WWW : IDisposable
    {
        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get; private set; }
        public AssetBundle assetBundle { get; private set; }

        WWW(string url) { this.url = url; }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var www = new WWW(url);
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (!Directory.Exists(path)) path = Path.Combine(Host.dataPath, "AssetBundles", path.TrimStart('/'));
            if (Directory.Exists(path)) www.assetBundle = new AssetBundle(path) { name = Path.GetFileName(path) };
            else www.error = "Couldn't open file " + path;
            Host.Log("WWW " + url + (www.error != null ? ": " + www.error : ": asset bundle loaded"));
            return www;
        }

        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        readonly string folder;
        readonly List<Object> loaded = new List<Object>();

        internal AssetBundle(string folder) { this.folder = folder; }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        /// <summary>
        /// The asset is the folder's file of that name (with or without its extension), or null. As a
        /// TextAsset (or an untyped load) it is the file's text; as another type it is a blank placeholder.
        /// </summary>
        public Object Load(string name, Type type)
        {
            string file = Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name);
            if (file == null) return null;
            Object o;
            if (type.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset { name = name, text = File.ReadAllText(file) };
            else
            {
                bool was = Host.creatingAsset;
                Host.creatingAsset = true;
                try
                {
                    if (type == typeof(GameObject)) o = new GameObject(name);
                    else if (typeof(Component).IsAssignableFrom(type)) o = new GameObject(name, type).GetComponent(type);
                    else { o = (Object)Activator.CreateInstance(type, true); o.name = name; }
                }
                finally { Host.creatingAsset = was; }
            }
            loaded.Add(o);
            return o;
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest { asset = Load(name, type), isDone = true };
        }

        /// <summary>With unloadAllLoadedObjects, the objects loaded from the bundle are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            Host.Log("AssetBundle " + name + " unloaded");
            if (unloadAllLoadedObjects) foreach (Object o in loaded) DestroyImmediate(o);
            loaded.Clear();
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
