using System;
using System.Collections.Generic;

/// <summary>
/// Holds actions scheduled before the game has started and runs them once SetActive is called;
/// after that, an action scheduled runs at once.
/// </summary>
public static class DeferredDispatcher
{
    private static readonly List<Action> m_pending = new List<Action>();
    private static bool m_active;

    public static void Schedule(Action p_action)
    {
        if (m_active)
        {
            p_action();
        }
        else
        {
            m_pending.Add(p_action);
        }
    }

    public static void SetActive()
    {
        m_active = true;
        List<Action> pending = new List<Action>(m_pending);
        m_pending.Clear();
        foreach (Action action in pending)
        {
            action();
        }
    }
}
