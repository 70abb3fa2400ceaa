// Stand-in for the Unity engine's player loop: the frame step, the life-cycle messages,
// coroutines, Time and the end-of-frame destroys. A plain replacement, no engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's part of the engine: what Unity's player would do for the game.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>One frame of 1/60 s times Time.timeScale.</summary>
        public static void Step()
        {
            Engine.Step();
        }

        /// <summary>Sends OnApplicationPause(paused) to every live behaviour.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (Behaviour b in Engine.LiveBehaviours())
            {
                Engine.Send(b, "OnApplicationPause", paused);
            }
        }

        /// <summary>Drops the whole scene and starts time again (for tests in one process).</summary>
        public static void Reset()
        {
            Engine.Reset();
        }
    }

    public static class Time
    {
        internal static double now;
        /// <summary>
        /// A public field that Step overwrites each frame with Time.timeScale / 60, so every frame
        /// counts as exactly 1/60 s of game time. In Unity, deltaTime is read-only and measured
        /// from the real frame time.
        /// </summary>
        public static float deltaTime = 1f / 60f;
        public static float timeScale = 1f;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool atEndOfFrame;
        internal bool done;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;
        private static bool inFrame;

        internal static void AddRoot(GameObject go)
        {
            if (!go.isRoot)
            {
                go.isRoot = true;
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go.isRoot)
            {
                go.isRoot = false;
                roots.Remove(go);
            }
        }

        /// <summary>Every object of the scene, depth first in hierarchy order.</summary>
        internal static List<GameObject> AllObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                AddTree(root.transform, all);
            }
            return all;
        }

        private static void AddTree(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t.children)
            {
                AddTree(child, all);
            }
        }

        internal static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> live = new List<Behaviour>();
            foreach (GameObject go in AllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b && b.isActiveAndEnabled)
                    {
                        live.Add(b);
                    }
                }
            }
            return live;
        }

        internal static void Added(Component c)
        {
            if (c is Collider2D collider)
            {
                colliders.Add(collider);
            }
        }

        /// <summary>
        /// Brings the life cycle of go's tree up to date: Awake and OnEnable for what became live,
        /// OnDisable for what stopped being live.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            bool live = go.activeInHierarchy;
            if (live != go.live || live)
            {
                go.live = live;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        RefreshBehaviour(b);
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            bool objectLive = !b.destroyed && b.gameObject.activeInHierarchy;
            if (objectLive && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool live = objectLive && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
            if (live && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Send(b, "OnEnable");
            }
            else if (!live && b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>Calls the message by name, private and inherited methods included.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == args.Length)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                methods[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a message is logged and the frame goes on.
                Debug.LogError(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.isActiveAndEnabled)
                {
                    Send(b, message, args);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the coroutine to its next yield and notes when it wants to go on.</summary>
        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame waits only one
            // frame in this stub, a Coroutine or nested IEnumerator included. Unity instead waits
            // until the nested coroutine has finished.
            object current = co.routine.Current;
            co.resumeFrame = frame + 1;
            co.resumeTime = 0;
            co.atEndOfFrame = false;
            if (current is WaitForSeconds wait)
            {
                co.resumeTime = Time.now + wait.seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                co.atEndOfFrame = true;
                co.resumeFrame = inFrame ? frame : frame + 1;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (co.atEndOfFrame == endOfFrame && frame >= co.resumeFrame && Time.now >= co.resumeTime - 1e-6)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Step()
        {
            frame++;
            inFrame = true;
            Time.deltaTime = Time.timeScale / 60f;
            Time.now += Time.deltaTime;
            Input.BeginFrame();

            for (bool again = true; again;)
            {
                again = false;
                foreach (Behaviour b in LiveBehaviours())
                {
                    if (!b.started && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        again = true;
                        Send(b, "Start");
                    }
                }
            }
            // Only Start and Update are sent in a frame here. This stub never sends FixedUpdate or
            // LateUpdate, which Unity calls on live behaviours.
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Send(b, "Update");
                }
            }
            RunCoroutines(false);
            // The Physics2D pass runs after Update and the first coroutine pass here. In Unity,
            // the physics step comes before Update within a frame.
            Physics2D.SendTriggers();
            RunCoroutines(true);
            DestroyPending();
            Input.EndFrame();
            inFrame = false;
        }

        private static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    if (o.destroyed)
                    {
                        continue;
                    }
                    if (o is GameObject go)
                    {
                        DestroyTree(go);
                        go.transform.Detach();
                        RemoveRoot(go);
                    }
                    else if (o is Component c)
                    {
                        DestroyComponent(c);
                        c.gameObject.components.Remove(c);
                    }
                    else
                    {
                        o.destroyed = true;
                    }
                }
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            // When a behaviour is destroyed, this stub sends only OnDisable and never OnDestroy.
            // Unity also calls OnDestroy on a destroyed behaviour.
            if (c is Behaviour b && b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, "OnDisable");
            }
            if (c is Collider2D collider)
            {
                colliders.Remove(collider);
            }
            c.destroyed = true;
        }

        internal static void Reset()
        {
            foreach (GameObject go in AllObjects())
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            colliders.Clear();
            Physics2D.Reset();
            frame = 0;
            Time.now = 0;
            Time.timeScale = 1f;
            Time.deltaTime = 1f / 60f;
            Input.Reset();
        }
    }
}
