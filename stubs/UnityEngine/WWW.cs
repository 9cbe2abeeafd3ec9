// Stand-in for the engine's WWW and asset bundles (UnityEngine): fetches an http address in the
// background, or reads a local file when the address has no scheme. A bundle's main asset is a blank
// GameObject named after the file (placeholder art).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly string _url;
        private readonly Task<string> _fetch;
        private AssetBundle _assetBundle;

        public WWW(string url)
        {
            _url = url;
            _fetch = Task.Run(() => url.Contains("://") ? Http.GetStringAsync(url) : File.ReadAllTextAsync(url));
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        public bool isDone
        {
            get { return _fetch.IsCompleted; }
        }

        public float progress
        {
            get { return isDone ? 1 : 0; }
        }

        /// <summary>
        /// Null until done, and after a fetch that worked.
        /// </summary>
        public string error
        {
            get { return _fetch.IsFaulted ? _fetch.Exception.InnerException.Message : null; }
        }

        public string text
        {
            get { return isDone && error == null ? _fetch.Result : ""; }
        }

        public AssetBundle assetBundle
        {
            get { return _assetBundle ?? (_assetBundle = new AssetBundle(Path.GetFileNameWithoutExtension(_url))); }
        }
    }

    public class AssetBundle
    {
        internal AssetBundle(string name)
        {
            mainAsset = new GameObject(name);
        }

        public Object mainAsset { get; private set; }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest(name == mainAsset.name && type.IsInstanceOfType(mainAsset) ? mainAsset : null);
        }
    }

    public class AssetBundleRequest : YieldInstruction
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; private set; }

        public bool isDone
        {
            get { return true; }
        }
    }
}
