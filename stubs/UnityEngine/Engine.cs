// Stand-in for the engine's player loop (UnityEngine): the frame, the life cycle's messages and the
// coroutines. Its public members are the host's side, used only by the example program and the
// tests: levels, frames, input, and clearing everything for a fresh scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame lasts exactly this long, so Time.deltaTime is fixed, whereas the engine
        /// measures every frame's real length.
        /// </summary>
        internal const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();
        private static readonly List<Coroutine> Routines = new List<Coroutine>();
        private static readonly List<GameObject> ToDestroy = new List<GameObject>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> Methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static int _frame;
        private static int _pass;

        public static void RegisterLevel(string name, Action build)
        {
            Levels[name] = build;
        }

        /// <summary>
        /// One frame of 1/60 s: clocks, pending Starts, physics, Update, coroutines, end of frame.
        /// </summary>
        public static void RunFrame()
        {
            _frame++;
            Time.Advance();
            foreach (var behaviour in Components.OfType<Behaviour>().ToList())
            {
                if (behaviour.Started || !behaviour.Live)
                    continue;
                behaviour.Started = true;
                var routine = behaviour.Deliver("Start") as IEnumerator;
                if (routine != null)
                    StartCoroutine((MonoBehaviour)behaviour, routine);
            }
            // Physics is stepped once a frame, before Update, whereas the engine steps it on its
            // own fixed time step, which may run several times or not at all in one frame.
            Physics.Step();
            foreach (var behaviour in Components.OfType<Behaviour>().ToList())
                if (behaviour.Started && behaviour.Live)
                    behaviour.Deliver("Update");
            RunRoutines(false);
            RunRoutines(true);
            foreach (var gameObject in ToDestroy.ToList())
                DestroyNow(gameObject);
            ToDestroy.Clear();
            Input.EndFrame();
        }

        public static void Press(KeyCode key)
        {
            Hold(key);
            Input.ReleaseAtEndOfFrame.Add(key);
        }

        public static void Hold(KeyCode key)
        {
            Input.Down.Add(key);
            Input.Held.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Input.Held.Remove(key);
        }

        /// <summary>
        /// The pointer's position in pixels, from the screen's bottom left corner.
        /// </summary>
        public static void MovePointer(float x, float y)
        {
            Input.Pointer = new Vector3(x, y, 0);
        }

        public static void SetMouseButton(bool held)
        {
            Input.Button = held;
        }

        /// <summary>
        /// Drops every object, routine, level and input, with no messages, so that a new scene can be
        /// built; objects kept from before compare equal to null.
        /// </summary>
        public static void Clear()
        {
            foreach (var gameObject in Objects)
                MarkDestroyed(gameObject);
            Objects.Clear();
            Components.Clear();
            Routines.Clear();
            ToDestroy.Clear();
            Levels.Clear();
            Physics.Clear();
            Input.Clear();
            Time.Clear();
            Screen.Clear();
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.Children.ToList())
                foreach (var gameObject in Subtree(child.gameObject))
                    yield return gameObject;
        }

        internal static IEnumerable<Component> FindComponents(Type type)
        {
            return Components.Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
        }

        internal static void Wake(Behaviour behaviour)
        {
            behaviour.Deliver("Awake");
            behaviour.Awoken = true;
            behaviour.UpdateLive();
        }

        internal static void ActivationChanged(GameObject root)
        {
            foreach (var gameObject in Subtree(root).ToList())
                foreach (var behaviour in gameObject.Components.OfType<Behaviour>().ToList())
                {
                    if (!gameObject.activeInHierarchy)
                        StopCoroutines(behaviour as MonoBehaviour);
                    if (!behaviour.Awoken && gameObject.activeInHierarchy)
                        Wake(behaviour);
                    else
                        behaviour.UpdateLive();
                }
        }

        internal static void DestroyAtEndOfFrame(GameObject gameObject)
        {
            ToDestroy.Add(gameObject);
        }

        private static void DestroyNow(GameObject root)
        {
            foreach (var gameObject in Subtree(root).ToList())
            {
                // A destroyed behaviour that was live gets OnDisable through UpdateLive, but no
                // OnDestroy, which the engine sends.
                MarkDestroyed(gameObject);
                foreach (var behaviour in gameObject.Components.OfType<Behaviour>())
                {
                    behaviour.UpdateLive();
                    StopCoroutines(behaviour as MonoBehaviour);
                }
                Objects.Remove(gameObject);
                Components.RemoveAll(c => ReferenceEquals(c.gameObject, gameObject));
            }
            root.transform.parent = null;
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.Destroyed = true;
            gameObject.transform.Destroyed = true;
            foreach (var component in gameObject.Components)
                component.Destroyed = true;
        }

        /// <summary>
        /// Calls a message by name whatever its access; an exception in it is logged, as the engine
        /// does.
        /// </summary>
        internal static object Invoke(MonoBehaviour target, string name, object argument)
        {
            var key = Tuple.Create(target.GetType(), name);
            MethodInfo method;
            if (!Methods.TryGetValue(key, out method))
            {
                for (Type type = key.Item1; method == null && type != null; type = type.BaseType)
                    method = type.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Methods[key] = method;
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { Owner = owner, Routine = routine };
            Routines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            Routines.RemoveAll(c => ReferenceEquals(c.Owner, owner));
        }

        private static void RunRoutines(bool endOfFrame)
        {
            _pass++;
            foreach (var coroutine in Routines.ToList())
                if (coroutine.Pass < _pass && Routines.Contains(coroutine) && Ready(coroutine, endOfFrame))
                    Step(coroutine);
        }

        private static bool Ready(Coroutine coroutine, bool endOfFrame)
        {
            object wait = coroutine.Wait;
            if (wait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (wait is WaitForSeconds)
                return Time.time >= coroutine.Until;
            if (wait is Coroutine)
                return ((Coroutine)wait).Done;
            if (wait is WWW)
                return ((WWW)wait).isDone;
            if (wait is AssetBundleRequest)
                return ((AssetBundleRequest)wait).isDone;
            return coroutine.Frame < _frame;
        }

        /// <summary>
        /// Runs the routine to its next yield. When it ends, the routines waiting on it go on at once;
        /// when it throws, the exception is logged and those routines wait for good.
        /// </summary>
        private static void Step(Coroutine coroutine)
        {
            coroutine.Pass = _pass;
            coroutine.Frame = _frame;
            bool more;
            try
            {
                more = coroutine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Routines.Remove(coroutine);
                return;
            }
            if (!Routines.Contains(coroutine))
                return;
            if (more)
            {
                coroutine.Wait = coroutine.Routine.Current;
                var seconds = coroutine.Wait as WaitForSeconds;
                if (seconds != null)
                    coroutine.Until = Time.time + seconds.Seconds;
                return;
            }
            coroutine.Done = true;
            Routines.Remove(coroutine);
            foreach (var waiter in Routines.Where(r => r.Wait == coroutine).ToList())
                if (Routines.Contains(waiter))
                    Step(waiter);
        }
    }
}
