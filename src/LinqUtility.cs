/*
 * Extension methods that pick a random element or find an element's index in any sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LinqUtility {
    public static T Rand<T>(this IEnumerable<T> collection) {
        List<T> items = collection.ToList();
        // The integer Range excludes its upper bound, so the index runs from 0 to Count - 1; an
        // empty sequence makes index 0 throw.
        return items[UnityEngine.Random.Range(0, items.Count)];
    }

    public static T RandOrDefault<T>(this IEnumerable<T> collection) where T : class {
        List<T> items = collection.ToList();
        // Returns null instead of throwing when the sequence is empty.
        return items.Any() ? items[UnityEngine.Random.Range(0, items.Count)] : default(T);
    }

    public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate) {
        if (items == null) throw new ArgumentNullException("items");
        if (predicate == null) throw new ArgumentNullException("predicate");

        int retVal = 0;
        foreach (var item in items) {
            // Zero-based position of the first match, or -1 if nothing matches.
            if (predicate(item)) return retVal;
            retVal++;
        }
        return -1;
    }

    public static int IndexOf<T>(this IEnumerable<T> items, T item)  {
        // Default equality also matches null items.
        return items.FindIndex(i => EqualityComparer<T>.Default.Equals(item, i));
    }
}
