/*
 * Empty MonoBehaviour that BCManager adds to host BC coroutines; it is pooled between runs.
 */
using UnityEngine;

public class BCMB : MonoBehaviour
{
}
