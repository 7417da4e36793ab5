using System;
using UnityEngine;

/// <summary>
/// Named game-time timers: each fires its subscribers every interval, once or repeatedly.
/// </summary>
public class TimerController : MonoBehaviour
{
    public static void AddTimer(string p_name, float p_interval, bool p_oneShot)
    {
        throw new NotImplementedException();
    }

    public static void AddStartTimer(string p_name, float p_delay, float p_interval, bool p_repeat, Action p_callback)
    {
        throw new NotImplementedException();
    }

    public static void StartTimer(string p_name)
    {
        throw new NotImplementedException();
    }

    public static bool IsRunning(string p_name)
    {
        throw new NotImplementedException();
    }

    public static void SubscribeToTimer(string p_name, Action p_callback)
    {
        throw new NotImplementedException();
    }

    public static void UnsubscribeToTimer(string p_name, Action p_callback)
    {
        throw new NotImplementedException();
    }

    public static void StopAndUnsubscribe(string p_name, Action p_callback)
    {
        throw new NotImplementedException();
    }
}
