using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the start makes it: a fresh engine, a data folder of its own, the main
/// scene loaded. Errors and exceptions logged during the run are kept.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly List<string> Errors = new List<string>();
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GameRun()
    {
        PlayerLoop.Reset();
        Application.persistentDataPath = DataPath;
        Application.logMessageReceived += OnLog;
        PlayerLoop.LoadScene(MainScene.Build);
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            Errors.Add(condition);
        }
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        PlayerLoop.Reset();
        Directory.Delete(DataPath, true);
    }
}
