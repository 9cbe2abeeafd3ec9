/*
 * Persistent manager whose static methods start BC handles. Awake keeps the first instance and
 * destroys any later one. Begin stops the running handle passed by ref, replaces it with a new
 * handle for the enumerator, and starts it on a BCMB. That BCMB is taken from the pool or added to
 * this manager's GameObject. Continue runs the same start for a paused handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BCManager : MonoBehaviour
{
    public static BCManager I;

    public static GameObject ThisGo { get; private set; }
    public static List<BC> Running { get; set; }


    void Awake()
    {
        if (I != null)
        {
            Destroy(gameObject);
            return;
        }

        I = this;

        ThisGo = gameObject;

        // Keeps the GameObject, along with every BCMB added to it, across scene loads.
        DontDestroyOnLoad(this);

        Running = new List<BC>();
    }

    public static void Begin(ref BC bc, IEnumerator f, MonoBehaviour source, string name = "??")
    {
        // The old handle is stopped as not completed, so a BCAdvanced being replaced here fires
        // its OnFail.
        if (BcIsRunning(bc))
            bc.Stop();

        bc = new BC();
        bc.IE = f;

        StartBc(bc);
    }

    public static void Begin(ref BCAdvanced bca, IEnumerator f, MonoBehaviour source, System.Action onComplete = null, System.Action onFail = null, string name = "??")
    {
        if (BcIsRunning(bca))
            bca.Stop();

        bca = new BCAdvanced();
        bca.IE = f;
        bca.OnComplete = onComplete;
        bca.OnFail = onFail;

        StartBc(bca);
    }

    static void StartBc(BC bc)
    {
        CreateAndStartBCMB(bc);
    }

    static void CreateAndStartBCMB(BC bc)
    {
        bc.Bcmb = PoolerComponent<BCMB>.Get();

        // An empty pool means a new BCMB is added to the manager's GameObject. Pooled ones are
        // switched back on in the else branch.
        if (bc.Bcmb == null)
        {
            bc.Bcmb = ThisGo.AddComponent<BCMB>();
        }
        else
        {
            bc.Bcmb.enabled = true;
        }

        bc.Bcmb.StartCoroutine(bc.CR_YieldCoroutine(bc.Bcmb, bc.IE));
    }

    public static void Continue(BC bc)
    {
        CreateAndStartBCMB(bc);
    }

    public static bool BcIsRunning(BC bc)
    {
        return bc != null && bc.IsRunning;
    }
}
