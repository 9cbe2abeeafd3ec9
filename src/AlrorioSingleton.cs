/*
 * Exposes the one instance of T through the static I, which is set in Awake. A second instance
 * throws, and so does a subclass whose T is not its own type, because the as-cast then gives null.
 */
using UnityEngine;

public abstract class AlrorioSingleton <T> : Alrorio where T : MonoBehaviour
{
    public static T I { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        if (I != null)
            throw new System.Exception("You have two or more " + GetType() + " instances in your hierarchy, one in " + name + " and one in " + I.name);

        I = this as T;

        if (I == null)
            throw new System.Exception(this + " is derived from AlrorioSingleton<" + typeof(T) + "> when it should be derived from AlrorioSingleton<" + GetType() + ">");            
    }
}
