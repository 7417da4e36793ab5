using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game as the start command makes it: the main scene loaded on a fresh engine,
/// with its data folder. Errors and exceptions logged during the run are kept. Each start runs in a
/// load context of its own (Start.Launch), so the game's statics begin fresh, as they do when the
/// app is launched again.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly List<string> Errors = new List<string>();

    public GameRun(string p_dataPath)
    {
        Application.persistentDataPath = p_dataPath;
        Application.logMessageReceived += OnLog;
        PlayerLoop.LoadScene(MainScene.Build);
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            Errors.Add(condition + "\n" + stackTrace);
        }
    }

    /// <summary>
    /// Steps game time in frames of p_frame seconds.
    /// </summary>
    public void Run(float p_seconds, float p_frame = 0.1f)
    {
        PlayerLoop.Advance(p_seconds, p_frame);
    }

    /// <summary>
    /// The phone is put away for p_time of clock time (the app paused, the clock moved) and taken
    /// up again; then p_after seconds of game run.
    /// </summary>
    public void Away(TimeSpan p_time, float p_after = 2f)
    {
        PlayerLoop.SendApplicationPause(true);
        UnbiasedTime.Instance.Advance(p_time);
        PlayerLoop.SendApplicationPause(false);
        Run(p_after);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }
}

/// <summary>
/// Runs a test's start of the game in a load context of its own, with fresh copies of the game,
/// the engine stand-in and this assembly: a second call is a second launch of the app.
/// </summary>
public static class Start
{
    private sealed class LaunchContext : AssemblyLoadContext
    {
        public LaunchContext() : base("launch", true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            bool own = name.Name == "Game" || name.Name == "Stubs" || name.Name == typeof(Start).Assembly.GetName().Name;
            return own ? LoadFromAssemblyPath(path) : null;
        }
    }

    /// <summary>
    /// Calls the static method p_method of p_class in a fresh launch, with p_args.
    /// </summary>
    public static void Launch(Type p_class, string p_method, params object[] p_args)
    {
        LaunchContext context = new LaunchContext();
        try
        {
            Assembly tests = context.LoadFromAssemblyName(typeof(Start).Assembly.GetName());
            MethodInfo method = tests.GetType(p_class.FullName).GetMethod(p_method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            method.Invoke(null, p_args);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    private static readonly List<string> s_dataPaths = new List<string>();

    /// <summary>
    /// A data folder of the test's own, removed when the test run ends.
    /// </summary>
    public static string NewDataPath()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        if (s_dataPaths.Count == 0)
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => s_dataPaths.ForEach(p => Directory.Delete(p, true));
        }
        s_dataPaths.Add(path);
        return path;
    }
}
