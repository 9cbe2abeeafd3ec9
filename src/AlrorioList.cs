/*
 * Keeps static per-type registries of instances. Units gets every instance once its Awake runs,
 * and ActiveUnits tracks which ones are currently enabled through OnEnable and OnDisable.
 * Subclasses that override these methods must call the base versions.
 */
using System.Collections.Generic;
using UnityEngine;


public abstract class AlrorioList <T> : Alrorio where T : AlrorioList<T>
{
    public static List<T> Units { get; private set; }
    public static List<T> ActiveUnits { get; private set; }
    public static int Cnt { get { return AlrorioList<T>.Units.Count; } }


    protected override void Awake()
    {
        base.Awake();

        // The first instance of each closed type T creates that type's lists, because every T gets
        // its own static fields.
        if (Units == null)
        {
            Units = new List<T>();
            ActiveUnits = new List<T>();
        }

        Units.Add((T)this);
    }


    protected virtual void OnEnable()
    {
        ActiveUnits.Add((T)this);
    }


    protected virtual void OnDisable()
    {
        ActiveUnits.Remove((T)this);
    }
}
