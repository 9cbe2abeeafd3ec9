/*
 * Caches the component's Transform in ThisT during Awake, for subclasses to reuse.
 */
using UnityEngine;


public class Alrorio : MonoBehaviour
{
    // MEMBERS
    [HideInInspector] public Transform ThisT;
		
	
	
    protected virtual void Awake()
    {
        ThisT = transform;
    }
}
