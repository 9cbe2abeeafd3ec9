/*
 * Handle for a coroutine that BCManager runs on a pooled BCMB component. IE holds the enumerator,
 * and the handle counts as running while it owns a BCMB. Pause returns the BCMB to the pool but
 * keeps IE, so Resume can start the same enumerator on another BCMB. Stop also clears IE and
 * removes the handle from BCManager.Running.
 */
using System.Collections;
using UnityEngine;

public class BC
{
    public delegate bool Predicate();


    public string Name { get; set;}
    public IEnumerator IE
    {
        get;
        set;
    }
    public BCMB Bcmb { get; set; }
    public bool IsRunning { get { return Bcmb != null; } }
    static GameObject _go;

    /// <summary>
    /// Wraps f so that Stop(completed: true) runs when f finishes on its own. Pause or Stop halts
    /// both coroutines through StopAllCoroutines, so that call is skipped.
    /// </summary>
    public IEnumerator CR_YieldCoroutine(BCMB bcmb, IEnumerator f)
    {
        yield return bcmb.StartCoroutine(f);
        Stop(completed:true);
    }

    public void Pause()
    {
        if (IE == null || Bcmb == null) 
            throw new System.Exception("BC never started but you are trying to pause! This message can occur if you've manually adjusted the run settings of the coroutine.");

        PoolBcmb();
    }

    public void Resume()
    {
        if (IE == null || IsRunning == true) 
            throw new System.Exception("BC either not created, or not paused! This message can occur if you've manually adjusted the run settings of the coroutine.");

        BCManager.Continue(this);
    }

    public virtual void Stop(bool completed = false)
    {
        PoolBcmb();
        IE = null;
        BCManager.Running.Remove(this);
    }

    protected void PoolBcmb()
    {
        if (IsRunning)
        {
            Bcmb.StopAllCoroutines();
            PoolerComponent<BCMB>.Pool(Bcmb);
            Bcmb = null;
        }
    }

    /// <summary>
    /// Calls action and then yields a new T, repeating while cond holds. Cond is checked before
    /// each pass, so if it starts false, action never runs.
    /// </summary>
    public static IEnumerator CR_DoWhileCond<T>(System.Action action, Predicate cond) where T : YieldInstruction, new()
    {
        while (cond())
        {
            action();
            yield return new T();
        }
    }
}
