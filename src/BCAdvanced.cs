/*
 * Coroutine handle that runs the base Stop and then calls OnComplete if the run ended on its own,
 * or OnFail if it was stopped early.
 */
using UnityEngine;

public class BCAdvanced : BC
{
    public System.Action OnComplete { get; set; }
    public System.Action OnFail { get; set; }

    public override void Stop(bool completed = false)
    {
        base.Stop(completed);

        if (completed && OnComplete != null) OnComplete();
        else if (!completed && OnFail != null) OnFail();
    }
}
