// Stand-in for the vehicle physics package's free-look camera: while enabled and the left mouse
// button is held, moving the pointer across the screen turns the object.
using UnityEngine;

public class CamFreeView : MonoBehaviour
{
    private const float DEGREES_PER_SCREEN = 360;
    private float _lastX;

    private void Update()
    {
        float x = Input.mousePosition.x;
        if (Input.GetMouseButton(0))
            transform.Rotate(0, (x - _lastX) / Screen.width * DEGREES_PER_SCREEN, 0);
        _lastX = x;
    }
}
