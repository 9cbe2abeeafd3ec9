// Stand-in for the engine's coroutine yields (UnityEngine). Engine runs the routines: null waits a
// frame, WaitForSeconds waits game time (so a time scale of 0 holds it), WaitForEndOfFrame waits for
// the frame's end, a Coroutine waits until that routine ends, WWW and AssetBundleRequest until done.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal object Wait;
        internal float Until;
        internal int Frame;
        internal int Pass;
        internal bool Done;
    }
}
