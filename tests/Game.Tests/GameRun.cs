using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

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
    /// The first second of a start, with the first-time tutorials done so they leave the screens
    /// and the tab bar alone.
    /// </summary>
    public void Begin()
    {
        Run(1f);
        for (int i = 0; i < GameData.tutorialsCompleted.Length; i++)
        {
            GameData.tutorialsCompleted[i] = true;
        }
        UITutorialManager.Instance.DestroyTutorials();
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

    /// <summary>
    /// Frames as the engine steps them, each as long as the clock time since the one before, with
    /// short real pauses between them: a worker thread's or a server's answer arrives and is
    /// handled meanwhile. They go on until p_done holds or p_seconds of clock time have passed.
    /// </summary>
    public static bool RunClock(Func<bool> p_done, double p_seconds)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        double last = 0;
        while (!p_done() && clock.Elapsed.TotalSeconds < p_seconds)
        {
            Thread.Sleep(10);
            double now = clock.Elapsed.TotalSeconds;
            PlayerLoop.Step((float)(now - last));
            last = now;
        }
        return p_done();
    }

    /// <summary>
    /// Waits until p_done holds, allowing a busy machine 30 s of clock time.
    /// </summary>
    public static void WaitFor(Func<bool> p_done)
    {
        Assert.True(RunClock(p_done, 30), "no answer within 30 s");
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    private static readonly Dictionary<string, string> s_tabButtons = new Dictionary<string, string>()
    {
        { "InventoryMenu", "InventoryButton" }, { "StoreScreen", "StoreButton" }, { "PlayerEquipMenu", "PlayerButton" },
        { "ChestScreen", "ChestButton" }, { "BiomeScreen", "BiomeButton" }, { "SocialScreen", "SettingsButton" },
    };

    /// <summary>
    /// A press on a uGUI button as a player makes it: the button is on screen, interactable, under
    /// no canvas group that takes presses away, no click blocker and no modal screen of another.
    /// </summary>
    public static void Press(Button p_button)
    {
        Assert.True(p_button.gameObject.activeInHierarchy, p_button.name + " is not on screen");
        Assert.True(p_button.interactable, p_button.name + " is not interactable");
        for (Transform t = p_button.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            Assert.True(group == null || group.blocksRaycasts && group.interactable, t.name + " takes the press");
        }
        Assert.False(UIScreenManager.Instance.clickBlocker.activeSelf, "clicks are blocked");
        UIScreenManager.UIScreen top = UIScreenManager.Instance.GetActiveScreenComponent<UIScreenManager.UIScreen>();
        bool onScreens = p_button.transform.IsChildOf(UIScreenManager.Instance.screenRoot);
        Assert.True(!onScreens || !top.isModal || p_button.transform.IsChildOf(top.transform), top.name + " stands over " + p_button.name);
        p_button.onClick.Invoke();
    }

    /// <summary>
    /// A press and release at a point in GUI coordinates (origin top left), as IMGUI buttons are
    /// pressed, with the mouse button given.
    /// </summary>
    public static void Tap(Vector2 p_guiPoint, int p_button = 0)
    {
        Vector2 point = new Vector2(p_guiPoint.x, Screen.height - p_guiPoint.y);
        Input.SetPointer(point, true, p_button);
        PlayerLoop.Step(0.1f);
        Input.SetPointer(point, false, p_button);
        PlayerLoop.Step(0.1f);
    }

    /// <summary>
    /// The middle of the lower-left quarter of an IMGUI popup box that spans p_top..p_bottom of the
    /// screen's height: the confirm button of SpendRunicPopup, the OK of an info popup.
    /// </summary>
    public static void Confirm(float p_top, float p_bottom)
    {
        Tap(new Vector2(Screen.width * 0.3f, Screen.height * (p_bottom - (p_bottom - p_top) / 8f)));
    }

    public static void Press(Component p_parent, string p_button)
    {
        Press(p_parent.transform.Find(p_button).GetComponent<Button>());
    }

    /// <summary>
    /// The screen of a tab of the HUD's bar (p_screen), opened with its button unless it is open.
    /// </summary>
    public static UIScreenManager.UIScreen Tab(string p_screen)
    {
        Dismiss();
        if (UIScreenManager.Instance.GetActiveScreenName() != p_screen)
        {
            Press(UIHUDController.Instance, "ButtonBar/" + s_tabButtons[p_screen]);
        }
        Assert.Equal(p_screen, UIScreenManager.Instance.GetActiveScreenName());
        return UIScreenManager.Instance.GetActiveScreenComponent<UIScreenManager.UIScreen>();
    }

    /// <summary>
    /// The simple popups showing (a sign-in offer, a notice) closed with their cancel button, or
    /// their only one.
    /// </summary>
    public static void Dismiss()
    {
        UISimplePopup popup;
        for (int i = 0; i < 5 && (popup = UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>()) != null; i++)
        {
            Press((popup.cancelButton.activeSelf ? popup.cancelButton : popup.goodButton).GetComponent<Button>());
        }
    }

    /// <summary>
    /// Back to the game: the open tab's button pressed again.
    /// </summary>
    public static void Home()
    {
        Press(UIHUDController.Instance, "ButtonBar/" + s_tabButtons[UIScreenManager.Instance.GetActiveScreenName()]);
        Assert.Equal("Main", UIScreenManager.Instance.GetActiveScreenName());
    }

    /// <summary>
    /// A page of a HUD tab's screen, shown with its header.
    /// </summary>
    public static T Page<T>(string p_screen, int p_index) where T : Component
    {
        UITabbedWindow window = (UITabbedWindow)Tab(p_screen);
        Press(window, "Header" + p_index);
        return window.tabChildren[p_index].GetComponent<T>();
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
