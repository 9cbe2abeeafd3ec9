/*
 * Loads one GameObject from an asset bundle as soon as an instance is constructed and hands it to
 * the callback, trying a local file first and then a backup host. CR_Get builds the file name and
 * URL. CR_WWW downloads through Unity's cache and then either loads the main asset or runs a
 * fallback. Every step runs on the coroutine held in _get.
 */
using System;
using System.Collections;
using UnityEngine;

public class InstantiateAssetBundle {
    private const int VERSION_NUMBER = 23;
    private const string UNITY_EXTENSION = ".unity3d";
    private const string BACKUP_URL = "http://www.backuphost.example/games/";
    private const string PRODUCT_NAME = "IMLDrunkParking";

    private readonly Action<GameObject> _functionOnGet;
    private readonly BCAdvanced _get;

    private WWW _www;

    public InstantiateAssetBundle(string assetName, Action<GameObject> functionOnGet, Action onFail, bool getLocally = true) {
        _functionOnGet = functionOnGet;
        // onFail runs if the coroutine fails, that is when the backup fetch fails too.
        BCManager.Begin(ref _get, CR_Get(assetName, getLocally), null, null, onFail, "??");
    }

    /// <summary>
    /// Reports 1 before a request exists and after it finishes; otherwise it reports the download
    /// fraction.
    /// </summary>
    public float Progress { get { return _www == null || _www.isDone ? 1 : _www.progress; } }

    private IEnumerator CR_Get(string assetName, bool getLocally) {

        // Appends ".unity3d" if it is missing and then prefixes PRODUCT_NAME, so "Level" becomes
        // PRODUCT_NAME + "Level.unity3d".
        if (!assetName.Contains(UNITY_EXTENSION)) assetName += UNITY_EXTENSION;

        assetName = PRODUCT_NAME + assetName;

        string url;
        
        url = Application.dataPath;
        url += "/" + assetName;

        // Tries the copy next to the player first, unless getLocally is false, and falls back to the
        // backup host.
        yield return
            _get.Bcmb.StartCoroutine(getLocally ?
                CR_WWW(url: url,
                    onFail: CR_GetBackUp(assetName)) : CR_GetBackUp(assetName));
    }

    private IEnumerator CR_GetBackUp(string assetName) {
        yield return _get.Bcmb.StartCoroutine(CR_WWW(url: BACKUP_URL + assetName));
    }

    private IEnumerator CR_WWW(string url, IEnumerator onSucceed = null, IEnumerator onFail = null) {

        Debug.Log("Fetching Asset Bundle: " + url);
        // A cached bundle is reused only when its stored version equals VERSION_NUMBER; otherwise
        // it is downloaded again.
        _www = WWW.LoadFromCacheOrDownload(url, VERSION_NUMBER);
        yield return _www;
        if (_www.error != null) {
            if (onFail != null) {
                Debug.Log("Asset Bundle not found!");
                yield return _get.Bcmb.StartCoroutine(onFail);
                yield break;
            }
            // With no fallback left, stopping the coroutine runs onFail.
            _get.Stop();
            yield break;
        }

        // After a short wait, loads the bundle's main asset asynchronously as a GameObject and
        // passes it to the constructor's callback.
        yield return new WaitForSeconds(0.5f);

        AssetBundle bundle = _www.assetBundle;
        AssetBundleRequest request = bundle.LoadAsync(bundle.mainAsset.name, typeof(GameObject));
        yield return request;
        _functionOnGet((GameObject)request.asset);

        if (onSucceed != null) yield return _get.Bcmb.StartCoroutine(onSucceed);
    }
}
