using System;

/// <summary>
/// Runs work off the main thread.
/// </summary>
public static class ThreadController
{
    public static void QueueThread(Action p_work)
    {
        throw new NotImplementedException();
    }
}
