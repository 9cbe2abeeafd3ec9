/*
 * Parks spare MonoBehaviours in per-type FIFO queues and hands them back. Each closed generic type
 * has its own static queue. Pooler hides a parked object by deactivating its GameObject, while
 * PoolerComponent only disables the component.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Pooler<T> where T : MonoBehaviour
{
    private static readonly Queue<T> Pooled = new Queue<T>();

    public static T Get()
    {
        var t = default(T);
        while (Pooled.Count > 0)
        {
            t = Pooled.Dequeue();
	        // Unity's null check also rejects objects that were destroyed while queued. If every
	        // entry was destroyed, the last one dequeued is returned and still compares equal to
	        // null.
	        if (t != null)
	        {
		        break;
	        }
        }
        return t;
    }

    public static void Pool(T t)
    {
        t.gameObject.SetActive(false);
        Pooled.Enqueue(t);
    }
}

public static class PoolerComponent<T> where T : MonoBehaviour
{
    private static readonly Queue<T> Pooled = new Queue<T>();

    public static T Get()
    {
        var t = default(T);
        while (Pooled.Count > 0)
        {
            t = Pooled.Dequeue();
            if (t != null)
            {
                break;
            }
        }
        return t;
    }

    public static void Pool(T t)
    {
        t.enabled = false;
        Pooled.Enqueue(t);
    }
}
