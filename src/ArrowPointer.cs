/*
 * Singleton arrow that starts disabled. While enabled, it turns every frame to face
 * ParkingChecker's transform and grows with its distance from it. Enabling it shows its child
 * renderers and disabling it hides them.
 */
using UnityEngine;

public class ArrowPointer : AlrorioSingleton<ArrowPointer>
{
    const float SCALE = 0.001f;
    Renderer[] _renderers;

    protected override void Awake()
    {
        base.Awake();

        _renderers = GetComponentsInChildren<Renderer>();
        enabled = false;
    }

    void Update()
    {
        ThisT.LookAt(ParkingChecker.I.ThisT);
        // The scale is 0.001 × (0.4 × distance + 10), so at distance 50 each axis is 0.03.
        ThisT.localScale = new Vector3(SCALE, SCALE, SCALE) * (Vector3.Distance(ThisT.position, ParkingChecker.I.ThisT.position) * 0.4f + 10);
    }

    void OnEnable()
    {
        foreach (Renderer r in _renderers)
            r.enabled = true;

        // Update runs once at once, so the arrow is posed and scaled before its first shown frame.
        Update();
    }

    void OnDisable()
    {
        foreach (Renderer r in _renderers)
            r.enabled = false;
    }
}
