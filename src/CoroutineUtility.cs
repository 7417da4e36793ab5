using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small coroutines that run an action after a delay or after a frame.
/// </summary>
public static class CoroutineUtility
{
    public static IEnumerator SimpleTimer(float p_seconds, Action p_action)
    {
        yield return new WaitForSeconds(p_seconds);
        p_action();
    }

    public static IEnumerator SimpleWaitFrame(Action p_action)
    {
        yield return null;
        p_action();
    }
}
