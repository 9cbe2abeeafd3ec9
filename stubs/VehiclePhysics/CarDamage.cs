// Stand-in for the vehicle physics package's damage component: no body is dented here, so only the
// repair speed is kept.
using UnityEngine;

public class CarDamage : MonoBehaviour
{
    public float bounceSpeed;
}
