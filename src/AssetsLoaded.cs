/*
 * After Start, waits through three end-of-frame yields and then tells GameManager that all assets
 * are loaded.
 */
using UnityEngine;
using System.Collections;

public class AssetsLoaded : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        GameManager.I.OnAllAssetsLoaded();
    }
}
