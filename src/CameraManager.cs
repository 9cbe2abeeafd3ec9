/*
 * Camera singleton that caches its CamFreeView component in Awake. ZeroCam resets its local
 * position and rotation to the parent's origin.
 */
using UnityEngine;

public class CameraManager : AlrorioSingleton<CameraManager>
{
    public CamFreeView CamFreeView;

    protected override void Awake()
    {
        base.Awake();

        CamFreeView = GetComponent<CamFreeView>();
    }

    public void ZeroCam()
    {
        ThisT.localPosition = Vector3.zero;
        ThisT.localEulerAngles = Vector3.zero;
    }
}
