using System;

/// <summary>
/// Holds actions scheduled before the game has started and runs them once SetActive is called.
/// </summary>
public static class DeferredDispatcher
{
    public static void Schedule(Action p_action)
    {
        throw new NotImplementedException();
    }

    public static void SetActive()
    {
        throw new NotImplementedException();
    }
}
