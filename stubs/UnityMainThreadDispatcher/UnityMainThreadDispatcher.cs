// Stand-in for the UnityMainThreadDispatcher script: any thread may Enqueue an action, and the
// actions run on the main thread in the dispatcher's next Update, in the order they came. The
// dispatcher is a MonoBehaviour on its own object, made by Instance() on first use (make that first
// call on the main thread, e.g. from the scene code, since it creates a GameObject). PlayerLoop.Reset
// drops the actions still queued.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static readonly object s_Lock = new object();
    private static readonly Queue<Action> s_Queue = new Queue<Action>();
    private static UnityMainThreadDispatcher s_Instance;

    static UnityMainThreadDispatcher()
    {
        PlayerLoop.Cleared += Clear;
    }

    public static UnityMainThreadDispatcher Instance()
    {
        lock (s_Lock)
        {
            if (s_Instance == null)
            {
                s_Instance = new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
            }
            return s_Instance;
        }
    }

    public void Enqueue(Action action)
    {
        lock (s_Lock)
        {
            s_Queue.Enqueue(action);
        }
    }

    // Runs the actions queued before this frame's Update; those they queue wait for the next one.
    private void Update()
    {
        Action[] actions;
        lock (s_Lock)
        {
            actions = s_Queue.ToArray();
            s_Queue.Clear();
        }
        foreach (var action in actions)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private void OnDestroy()
    {
        lock (s_Lock)
        {
            if (ReferenceEquals(s_Instance, this))
            {
                s_Instance = null;
            }
        }
    }

    private static void Clear()
    {
        lock (s_Lock)
        {
            s_Queue.Clear();
        }
    }
}
