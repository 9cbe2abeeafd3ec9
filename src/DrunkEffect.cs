/*
 * Wobbles a child transform's view around this transform's forward direction. A 2D point drifts
 * toward a random target inside a circle of radius 0.9, using a clamped velocity that accelerates
 * toward the target. The child looks at that point placed ten units ahead, and each frame its
 * rotation is pulled back toward the parent's. A coroutine picks a new target every 3 to 9
 * seconds. Disabling the effect stops the coroutine and straightens the child.
 */
using UnityEngine;
using System.Collections;

public class DrunkEffect : AlrorioSingleton<DrunkEffect>
{
    const float WOBBLE_SIZE = 0.9f;
    const float SWAY_SPEED = 0.01f;
    const float DAMPENER = 2f;
    const float MAX_SPEED = 3;

    Vector2 _velocity;
    Vector2 _randPointTarget;
    Vector2 _randPointCurrent;
    Transform _child;

    protected override void Awake()
    {
        base.Awake();
        _child = ThisT.GetChild(0);
    }

    void OnEnable()
    {
        StartCoroutine(CR_CaclulateRandomLookAtPointLoop());

        // Both axes start with the same random speed, between 0 and 3.
        _velocity = new Vector2(MAX_SPEED,MAX_SPEED) * Random.value;
        _randPointCurrent = CalculateRandomLookAtPoint();
    }

    void OnDisable()
    {
        StopAllCoroutines();
        _child.rotation = ThisT.rotation;
    }

    IEnumerator CR_CaclulateRandomLookAtPointLoop()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(Random.Range(3,10));
            // The return value is ignored, since the call only sets _randPointTarget.
            CalculateRandomLookAtPoint();
        }
    }

    Vector3 CalculateRandomLookAtPoint()
    {
        _randPointTarget = Random.insideUnitCircle * WOBBLE_SIZE;
        return _randPointTarget;
    }

    Vector3 PutInFrontOfCamera(Vector3 point)
    {
        // Turns the 2D point into a direction in this transform's space, then offsets it ten units
        // forward from its position to get a world point.
        point = ThisT.TransformDirection(point);
        return point + ThisT.position + ThisT.forward * 10;
    }

    void Update()
    {
        // On each axis, velocity moves 0.01 per frame toward the target, so the point tends to
        // overshoot and swing back instead of stopping.
        if (_randPointCurrent.x < _randPointTarget.x)
            _velocity.x += SWAY_SPEED;
        else
            _velocity.x -= SWAY_SPEED;

        if (_randPointCurrent.y < _randPointTarget.y)
            _velocity.y += SWAY_SPEED;
        else
            _velocity.y -= SWAY_SPEED;
        
        _velocity.x = Mathf.Clamp(_velocity.x, -MAX_SPEED, MAX_SPEED);
        _velocity.y = Mathf.Clamp(_velocity.y, -MAX_SPEED, MAX_SPEED);
        
        // At the clamp of 3 and 60 fps, the point moves 3 × 1/60 × 0.5 = 0.025 per frame.
        Vector2 velocity = _velocity * Time.deltaTime * 0.5f;

        _randPointCurrent += velocity;

        _child.LookAt(PutInFrontOfCamera(_randPointCurrent));
        // Lerping by deltaTime × 2 pulls the child part of the way back to the parent's rotation
        // each frame, which damps the wobble.
        _child.rotation = Quaternion.Lerp(_child.rotation,ThisT.rotation,Time.deltaTime * DAMPENER);
    }
}
