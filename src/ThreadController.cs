using System;
using System.Threading;

/// <summary>
/// Runs work off the main thread.
/// </summary>
public static class ThreadController
{
    /// <summary>
    /// Runs the work on a pool thread; it posts its results back through UnityMainThreadDispatcher.
    /// </summary>
    public static void QueueThread(Action p_work)
    {
        ThreadPool.QueueUserWorkItem(state => p_work());
    }
}
