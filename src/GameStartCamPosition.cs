/*
 * Starts disabled; once enabled, it orbits this object around the car display spot about the world
 * Y axis at 10 degrees per second.
 */
using UnityEngine;

public class GameStartCamPosition : AlrorioSingleton<GameStartCamPosition> {
    private const float ROT_SPEED = 10;

    protected override void Awake() {
        base.Awake();
        enabled = false;
    }

    private void Update() {
        ThisT.RotateAround(AlrorioSingleton<GameStartPlayerPosition>.I.ThisT.position, new Vector3(0, 1, 0), Time.deltaTime * ROT_SPEED);
    }
}
