/*
 * Destroys its GameObject in Awake unless Application.absoluteURL contains the fixed substring.
 */
using UnityEngine;

public class DeleteIfNotBratalin : MonoBehaviour
{
    void Awake()
    {
        if (!Application.absoluteURL.Contains("bratalin"))
            Destroy(gameObject);
    }
}
