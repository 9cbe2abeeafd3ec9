// Stand-in for the vehicle physics package's car controller: while readUserInput, W drives and S
// brakes, then reverses once stopped; it sets its Rigidbody's velocity along the body's forward and
// turns the body by steerInput in proportion to speed. No wheels, grip or gears.
using System;
using UnityEngine;

public class CarControl : MonoBehaviour
{
    private const float ACCELERATION = 6;
    private const float BRAKING = 12;
    private const float ROLLING = 1.5f;
    private const float TOP_SPEED = 15;
    private const float TOP_REVERSE_SPEED = 5;
    private const float DEGREES_PER_METRE = 15;

    public float steerInput;
    public float motorInput;
    public float brakeInput;
    public int gearInput;
    public bool readUserInput;

    private void Update()
    {
        if (readUserInput)
        {
            motorInput = Input.GetKey(KeyCode.W) ? 1 : 0;
            brakeInput = Input.GetKey(KeyCode.S) ? 1 : 0;
        }
        Rigidbody body = rigidbody;
        if (body.isKinematic)
            return;

        float step = Time.deltaTime;
        float speed = Vector3.Dot(body.velocity, transform.forward);
        if (brakeInput > 0 && speed > 0)
            speed = Math.Max(0, speed - BRAKING * brakeInput * step);
        else if (brakeInput > 0 && readUserInput)
            speed = Math.Max(-TOP_REVERSE_SPEED, speed - ACCELERATION * step);
        else if (motorInput > 0)
            speed = Math.Min(TOP_SPEED, speed + (speed < 0 ? BRAKING : ACCELERATION) * motorInput * step);
        else
            speed = speed > 0 ? Math.Max(0, speed - ROLLING * step) : Math.Min(0, speed + ROLLING * step);

        transform.Rotate(0, steerInput * speed * step * DEGREES_PER_METRE, 0);
        body.velocity = transform.forward * speed;
    }
}
