// The host's part of the UnityEngine stand-in, used by start/ and by tests: it loads a scene builder,
// steps frames (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, Destroy), runs
// in real time until Ctrl+C or Application.Quit, and sends OnApplicationPause and
// OnApplicationQuit. It also keeps the engine's bookkeeping: the live objects, activation and
// enabling with Awake/OnEnable/OnDisable, and destruction with OnDestroy.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        private static int s_Suspended;
        private static float s_FixedTime;
        private static volatile bool s_QuitRequested;

        // Runs after each frame's coroutines: for stand-ins that work on the loop (tweens, queues).
        internal static event Action Updated;

        // Runs on Reset: for stand-ins that keep state of their own.
        internal static event Action Cleared;

        // Clears every object, timer and coroutine, for a fresh start (tests call it between runs).
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray())
            {
                if (go.transform.parent == null && !go.m_Destroyed)
                {
                    DestroyNow(go);
                }
            }
            s_Objects.Clear();
            s_Destroys.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            s_FixedTime = 0f;
            Resources.ClearRegistered();
            Input.Reset();
            s_QuitRequested = false;
            Application.ResetQuit();
            Cleared?.Invoke();
        }

        // Builds a scene: the builder creates the root objects, which Awake as they are added.
        public static void LoadScene(Action build)
        {
            // Objects built by an earlier scene stay alive here, unlike a single-mode scene load
            // in Unity; only Reset removes them.
            build();
        }

        // One frame of the player loop, deltaTime seconds long.
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            var behaviours = ActiveBehaviours();
            foreach (var b in behaviours)
            {
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Messages.Invoke(b, "Start");
                }
            }
            while (s_FixedTime + Time.fixedDeltaTime <= Time.time)
            {
                s_FixedTime += Time.fixedDeltaTime;
                foreach (var b in behaviours)
                {
                    if (b.m_Started && b.isActiveAndEnabled)
                    {
                        Messages.Invoke(b, "FixedUpdate");
                    }
                }
            }
            foreach (var b in behaviours)
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Messages.Invoke(b, "Update");
                }
            }
            Invokes.Run();
            Coroutines.Run(false);
            Updated?.Invoke();
            foreach (var b in behaviours)
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Messages.Invoke(b, "LateUpdate");
                }
            }
            GUI.BeginFrame();
            foreach (var b in behaviours)
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    // OnGUI is called once a frame here, while Unity calls it once for each GUI
                    // event, at least for layout and for repaint.
                    Messages.Invoke(b, "OnGUI");
                }
            }
            Coroutines.Run(true);
            RunDestroys();
            Input.EndFrame();
        }

        // Steps frames of deltaTime until the given game time has passed.
        public static void Advance(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.time + seconds;
            while (Time.time < end - deltaTime * 0.001f)
            {
                Step(Math.Min(deltaTime, end - Time.time));
            }
        }

        // Runs in real time at about fps frames a second until Ctrl+C or Application.Quit, then
        // sends OnApplicationPause(true) and OnApplicationQuit.
        public static void Run(int fps = 60)
        {
            ConsoleCancelEventHandler onCancel = (sender, e) =>
            {
                e.Cancel = true;
                s_QuitRequested = true;
            };
            Console.CancelKeyPress += onCancel;
            var clock = Stopwatch.StartNew();
            double last = 0;
            double frame = 1.0 / fps;
            while (!s_QuitRequested && !Application.QuitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                double wait = frame - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
            Console.CancelKeyPress -= onCancel;
            Quit();
        }

        // What the engine sends as the application closes.
        public static void Quit()
        {
            SendApplicationPause(true);
            // No object is destroyed afterwards, so the OnDisable and OnDestroy that Unity sends
            // as the player shuts down never come here.
            Broadcast("OnApplicationQuit");
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in ActiveBehaviours())
            {
                if (b.isActiveAndEnabled && Messages.Has(b, "OnApplicationPause"))
                {
                    Messages.Invoke(b, "OnApplicationPause", paused);
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var b in ActiveBehaviours())
            {
                if (b.isActiveAndEnabled)
                {
                    Messages.Invoke(b, message);
                }
            }
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in s_Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.enabled)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return s_Objects.ToArray();
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        // While suspended (an Instantiate building its copy), no message is sent.
        internal static void Suspend(bool suspended)
        {
            s_Suspended += suspended ? 1 : -1;
        }

        internal static void ComponentAdded(Component component)
        {
            if (s_Suspended > 0 || !(component is MonoBehaviour mb) || !component.gameObject.activeInHierarchy)
            {
                return;
            }
            // Unlike Unity, null serialized engine references are first given placeholders, just
            // before Awake.
            Placeholders.Fill(mb);
            mb.m_Awoken = true;
            Messages.Invoke(mb, "Awake");
            if (mb.enabled && !mb.m_Destroyed && !mb.m_EnabledSent && mb.gameObject.activeInHierarchy)
            {
                mb.m_EnabledSent = true;
                Messages.Invoke(mb, "OnEnable");
            }
        }

        // Sends Awake/OnEnable or OnDisable to the objects under go whose active state changed.
        internal static void RefreshActivation(GameObject go)
        {
            if (s_Suspended > 0 || go.m_Destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now != go.m_WasActiveInHierarchy)
            {
                go.m_WasActiveInHierarchy = now;
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed)
                    {
                        continue;
                    }
                    if (now)
                    {
                        if (!mb.m_Awoken)
                        {
                            Placeholders.Fill(mb);
                            mb.m_Awoken = true;
                            Messages.Invoke(mb, "Awake");
                        }
                        if (mb.enabled && !mb.m_EnabledSent && go.activeInHierarchy)
                        {
                            mb.m_EnabledSent = true;
                            Messages.Invoke(mb, "OnEnable");
                        }
                    }
                    else
                    {
                        Coroutines.StopAll(mb);
                        if (mb.m_EnabledSent)
                        {
                            mb.m_EnabledSent = false;
                            Messages.Invoke(mb, "OnDisable");
                        }
                    }
                }
            }
            foreach (Transform child in go.transform)
            {
                RefreshActivation(child.gameObject);
            }
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (s_Suspended > 0 || !(b is MonoBehaviour mb) || !mb.m_Awoken || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled && !mb.m_EnabledSent)
            {
                mb.m_EnabledSent = true;
                Messages.Invoke(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.m_EnabledSent)
            {
                mb.m_EnabledSent = false;
                Messages.Invoke(mb, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            var due = s_Destroys.FindAll(d => d.Value <= Time.time);
            s_Destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due)
            {
                if (!d.Key.m_Destroyed)
                {
                    DestroyNow(d.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_EnabledSent)
                        {
                            mb.m_EnabledSent = false;
                            Messages.Invoke(mb, "OnDisable");
                        }
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components.ToArray())
                    {
                        DestroyComponent(c, false);
                    }
                    g.m_Destroyed = true;
                    s_Objects.Remove(g);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.m_Children.Remove(go.transform);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, true);
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, all);
            }
        }

        private static void DestroyComponent(Component c, bool disable)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (disable && mb.m_EnabledSent)
                {
                    mb.m_EnabledSent = false;
                    Messages.Invoke(mb, "OnDisable");
                }
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                if (mb.m_Awoken)
                {
                    Messages.Invoke(mb, "OnDestroy");
                }
            }
            c.m_Destroyed = true;
        }
    }
}
