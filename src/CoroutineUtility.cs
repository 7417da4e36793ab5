using System;
using System.Collections;

/// <summary>
/// Small coroutines that run an action after a delay or after a frame.
/// </summary>
public static class CoroutineUtility
{
    public static IEnumerator SimpleTimer(float p_seconds, Action p_action)
    {
        throw new NotImplementedException();
    }

    public static IEnumerator SimpleWaitFrame(Action p_action)
    {
        throw new NotImplementedException();
    }
}
