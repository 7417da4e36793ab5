using System;
using UnityEngine;

//script called by both Restore and Backup page's event Methods.
public static class SaveSystem
{
    //call to LoadGame and SaveGame respectively
    public static event System.Action<string, bool> SaveEvent;
    public static event System.Action LoadEvent;
    public static event System.Action LoadCompletedEvent;
    public static event System.Action ResetGameEvent;

    /// <summary>
    /// Subscribes with +=, so each extra call adds the handlers again and every event then runs
    /// them more than once.
    /// </summary>
    public static void Init()
    {
        SaveEvent += MobileSaveSystem.Save;
        LoadEvent += MobileSaveSystem.Load;
        ResetGameEvent += MobileSaveSystem.ResetGame;
    }

    public static void Save(string path, bool isClosing = false)
    {
        if (SaveEvent != null)
        {
            SaveEvent(path, isClosing);
        }
    }

    public static void Load()
    {
        if (LoadEvent != null)
        {
            LoadEvent();
        }
    }

    //Typically called after the asynchronous LoadGame to finish any initializing upon load
    public static void LoadCompleted()
    {
        if (LoadCompletedEvent != null)
        {
            // Listeners are queued on the main thread because loading can finish on another thread
            // and Unity objects need the main thread.
            UnityMainThreadDispatcher.Instance().Enqueue(() => { LoadCompletedEvent(); });
        }
    }

    //For toggling what is reset-able upon game wipe
    public static void ResetGame()
    {
        if (ResetGameEvent != null)
        {
            ResetGameEvent();
        }
    }

    public static void DestructiveGameReset(bool skipTutorial = false)
    {
        try
        {
            //@ Reset all data to brand new default save.
            GameData.resetData();

            //@ Call reset game events to make sure we destroy all the stuff we need to
            ResetGame();

            //@ Save the blank slate default game data.
            Save(Application.persistentDataPath);

            // Cleared before the reload so code that checks it does not treat the wiped state as a
            // successful load.
            GameData.loadSucceeded = false;
            UIScreenManager.Instance.BackToRoot();
            UIScreenManager.Instance.DestroyAllScreens();
            UIScreenManager.Instance.DelayShow("Main");

            // The reload runs inside the fade callback, after the screens are torn down and "Main"
            // is queued.
            FadeGUI.Instance.LoadWithAnimation(() =>
            {
                //@ Load up the default data
                Load();

                //@ Force everything to be scoll synced to the default game data.
                ResourceManager.mainGUI.signalResetScrollViews();

                //Start Tutorial only after when prompted, skip on glitch recovery
                if (!skipTutorial)
                {
                    // A one-second delay lets the reload and scroll reset settle before the first
                    // tutorial is marked unfinished and started.
                    GameLogic.Instance.StartCoroutineWithDelay(delegate
                    {
                        //@ FTE 1
                        GameData.tutorialsCompleted[(int)TutorialType.FTE1_swing] = false;
                        UIScreenManager.Instance.BackToRoot();
                        FTETutorial_1.CreateTutorial();
                    }, 1);
                }
                else
                {
                    GUITest.resetGameEnabled = true;
                }
            });
        }
        catch (Exception e)
        {
            Analytics.LogError("GameReset-" + e.Message);
            // Any failure during the wipe quits the app rather than leaving a half reset game
            // running.
            Application.Quit();
        }
    }
}
