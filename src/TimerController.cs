/*
 * A static registry of named timers, shared by every caller. Any call that goes through GetTimer
 * creates a missing timer. AddTimer only sets the interval and one-shot flag. StartTimer starts a
 * timer with a full interval. AddStartTimer does both, subscribes the callback and starts the
 * timer after a delay. Update on the scene's TimerController counts down on Time.deltaTime and
 * fires the subscribers. Awake clears the registry, so any timer added before that object wakes is
 * lost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named game-time timers: each fires its subscribers every interval, once or repeatedly. A timer
/// counts as running while it is started and has subscribers. The ticking is done by the scene's
/// TimerController object, on game time.
/// </summary>
public class TimerController : MonoBehaviour
{
    private class Timer
    {
        public float interval;
        public float remaining;
        public bool oneShot;
        public bool started;
        public Action subscribers;
    }

    /// <summary>
    /// Static, so the registry outlives any one component instance.
    /// </summary>
    private static readonly Dictionary<string, Timer> m_timers = new Dictionary<string, Timer>();

    private static Timer GetTimer(string p_name)
    {
        Timer timer;
        if (!m_timers.TryGetValue(p_name, out timer))
        {
            timer = new Timer();
            m_timers[p_name] = timer;
        }
        return timer;
    }

    public static void AddTimer(string p_name, float p_interval, bool p_oneShot)
    {
        Timer timer = GetTimer(p_name);
        timer.interval = p_interval;
        timer.oneShot = p_oneShot;
    }

    public static void AddStartTimer(string p_name, float p_delay, float p_interval, bool p_repeat, Action p_callback)
    {
        AddTimer(p_name, p_interval, !p_repeat);
        Timer timer = GetTimer(p_name);
        // The callback is removed before it is added, so repeated calls leave it subscribed once.
        timer.subscribers -= p_callback;
        timer.subscribers += p_callback;
        timer.started = true;
        timer.remaining = p_delay;
    }

    public static void StartTimer(string p_name)
    {
        Timer timer = GetTimer(p_name);
        // Starting a timer that is already running leaves its countdown as it is.
        if (!timer.started)
        {
            timer.started = true;
            timer.remaining = timer.interval;
        }
    }

    public static bool IsRunning(string p_name)
    {
        Timer timer;
        // An unknown name gives false and is not added to the registry.
        return m_timers.TryGetValue(p_name, out timer) && timer.started && timer.subscribers != null;
    }

    public static void SubscribeToTimer(string p_name, Action p_callback)
    {
        GetTimer(p_name).subscribers += p_callback;
    }

    public static void UnsubscribeToTimer(string p_name, Action p_callback)
    {
        Timer timer;
        if (m_timers.TryGetValue(p_name, out timer))
        {
            timer.subscribers -= p_callback;
        }
    }

    public static void StopAndUnsubscribe(string p_name, Action p_callback)
    {
        Timer timer;
        if (m_timers.TryGetValue(p_name, out timer))
        {
            timer.subscribers -= p_callback;
            // Stopping affects every subscriber, not only the callback that was removed.
            timer.started = false;
        }
    }

    void Awake()
    {
        // A new scene starts with no timers of the last one.
        m_timers.Clear();
    }

    void Update()
    {
        // Update iterates over a copy of the timers, so a callback that adds a timer does not
        // break the loop.
        foreach (Timer timer in new List<Timer>(m_timers.Values))
        {
            if (!timer.started)
            {
                continue;
            }
            timer.remaining -= Time.deltaTime;
            // A long frame fires once per interval that passed.
            while (timer.started && timer.remaining <= 0f)
            {
                if (timer.oneShot)
                {
                    timer.started = false;
                }
                // For example, with interval 2 and remaining -4.5, the timer fires three times: at
                // -2.5, -0.5 and 1.5. The 0.0001 floor keeps a zero interval from looping forever.
                timer.remaining += Mathf.Max(timer.interval, 0.0001f);
                if (timer.subscribers != null)
                {
                    timer.subscribers();
                }
            }
        }
    }
}
