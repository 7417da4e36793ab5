/*
 * Runs the game's app lifecycle from one Unity component. Awake sets up the singleton, tween
 * slots, motion tuning for the pickaxe and static data. Start then loads the save and registers
 * repeating timers for passive block hits, local saves, achievement checks and cloud saves. When
 * loading finishes, OnLoadComplete starts the PlayFab login, the balance load and the delayed
 * PlayFab checks. A pause saves the game and records the time; a resume waits one second and uses
 * the elapsed unbiased time to refresh cooldowns, reload after a backward clock jump,
 * re-authenticate services and grant idle gains.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using PlayFab;

public class GameLogic : MonoBehaviour
{
    private const int LEANTWEEN_SLOTS = 3000;

    public static GameLogic Instance
    {
        get
        {
            return _instance;
        }
    }
    private static GameLogic _instance = null;

    /// <summary>
    /// Intervals in seconds for the repeating TimerController timers and for the delayed PlayFab
    /// calls.
    /// </summary>
    private const float SAVEINTERVAL = 31f;
    private const float ACHIEVEMENTINTERVAL = 60f;
    private const float ACHIEVEMENTBLOCKPICKINTERVAL = 30f;
    private const float PASSIVE_HIT_INTERVAL_S = 0.25f;
    private const float PLAYFAB_CHECKS_DELAY = 3.0f;
    private const float PLAYFAB_PERIODIC_SAVE_INTERVAL = 300;

    /// <summary>
    /// Measures the gap between Update calls; frames whose gap reaches two seconds earn no picks.
    /// </summary>
    private Stopwatch PPS_stopwatch = new Stopwatch();
    /// <summary>
    /// Set in Start and again at each pause; DelayedIdleDelayLogic measures time away from this
    /// value.
    /// </summary>
    private DateTime lastResumeTime;
    /// <summary>
    /// Lets OnApplicationPause ignore pause events that arrive before Start has finished.
    /// </summary>
    private bool hasAppStarted = false;

    private void Awake()
    {
        // Destroy only takes effect at the end of the frame, so the rest of Awake still runs for a
        // duplicate.
        if (_instance != null)
        { // Prevent multiple instances
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }

        LeanTween.init(LEANTWEEN_SLOTS);
        initPlatform();
        BiomeController.Init();

        // Struct inits order of ops
        GameData.InitStructData();
    }

    // Use this for initialization
    void Start()
    {
        GameData.UpdateFrameRate();

        // Subscribed before SaveSystem.Init and Load so the completion event cannot fire before a
        // handler exists.
        SaveSystem.LoadCompletedEvent += OnLoadComplete;

        lastResumeTime = UnbiasedTime.Instance.UtcNow();
        PPS_stopwatch.Start();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        SaveSystem.Init();
        Load();

        AmplitudeLogger.Init();
        KochavaLogger.Init();
        PluginController.FacebookInit();

        SocialEvent.clearLocalNotifications();

        // Each timer repeats: its first delay and its period are the same value.
        TimerController.AddStartTimer("Idle_blockhit", PASSIVE_HIT_INTERVAL_S, PASSIVE_HIT_INTERVAL_S, true, Idle_blockhit);

        TimerController.AddStartTimer("SaveRoutine", SAVEINTERVAL, SAVEINTERVAL, true, SaveRoutine);

        TimerController.AddStartTimer("AchievementCheck", ACHIEVEMENTINTERVAL, ACHIEVEMENTINTERVAL, true, AchievementCheck);

        TimerController.AddStartTimer("AchievementPickBlock", ACHIEVEMENTBLOCKPICKINTERVAL, ACHIEVEMENTBLOCKPICKINTERVAL, true, AchievementPickBlock);

        TimerController.AddStartTimer("PFSaveRoutine", PLAYFAB_PERIODIC_SAVE_INTERVAL, PLAYFAB_PERIODIC_SAVE_INTERVAL, true, PFSaveRoutine);

        // Set only after every timer is registered, so the pause handler skips any earlier pause.
        hasAppStarted = true;
        DeferredDispatcher.SetActive();
    }

    void OnLoadComplete()
    {
        if (GameData.loadExceptionOccured)
        {
            UISimplePopup.CreatePopup("UI_POPUP/SAVE_ERROR_808229_TITLE", "UI_POPUP/SAVE_ERROR_808229_BODY");
        }

        // A stored CustomID forces a login instead of an optional one.
        bool forceLogin = !string.IsNullOrEmpty(GameData.CustomID);
        PlayFabInit(forceLogin);

        if (GameData.batterySaverEnabled)
        {
            GameData.UpdateFrameRate();
        }

        Achievements.InitPlatform();

        StartCoroutine(PlayFabBalanceLoad());
        Invoke("PlayFabChecks", PLAYFAB_CHECKS_DELAY);
    }

    // Update is called once per frame
    void Update()
    {
        // Earns deltaTime times picksPS; for example, a 0.016 s frame at 50 picks per second earns
        // 0.8 picks. On both paths the stopwatch restarts, so each check covers only one frame
        // gap.
        if (PPS_stopwatch.ElapsedMilliseconds < 2000) // 2 second
        {
            // A negative elapsed value restarts the stopwatch and skips earning for this frame.
            if (PPS_stopwatch.ElapsedMilliseconds < 0) // Cross checking for unity / .net thread bug
            {
                PPS_stopwatch.Reset();
                PPS_stopwatch.Start();
                return;
            }

            double multiplier = UnityEngine.Time.deltaTime;

            GameData.EarnPicks(multiplier * GameData.picksPS);
        }
        PPS_stopwatch.Reset();
        PPS_stopwatch.Start();
    }

    void OnApplicationQuit()
    {
        if (UIReturnRewardScreen.RewardGUIActive)
        {
            UIReturnRewardScreen.ForceClose();
        }

        Save(true);
        SocialEvent.publishLocalNotifications();
        PickaxePowerController.StopTimer();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!hasAppStarted)
        {
            return;
        }

        if (pauseStatus)
        {
            if (UIReturnRewardScreen.RewardGUIActive)
            {
                UIReturnRewardScreen.ForceClose();
            }

            Save(true);
            // Records the moment of pausing; on resume, the time away is measured from here.
            lastResumeTime = UnbiasedTime.Instance.UtcNow();
            SocialEvent.publishLocalNotifications();
            AbilityController.SetupResumeCooldowns();
            PFCloudSave.AttemptSave(true);
        }
        else
        {
            if (Screen.orientation != ScreenOrientation.Portrait)
            {
                Screen.orientation = ScreenOrientation.Portrait;
            }
            Achievements.InitPlatform();
            SocialEvent.clearLocalNotifications();
            // Resume work runs one second later through Invoke, which looks the method up by name,
            // so renaming DelayedIdleDelayLogic breaks this call.
            Invoke("DelayedIdleDelayLogic", 1);
        }
    }

    private void DelayedIdleDelayLogic()
    {
        TimeSpan timeDifference = UnbiasedTime.Instance.UtcNow() - lastResumeTime;

        // 864,000,000,000 ticks of 100 ns each is 86,400 seconds, so a clock that moved back by
        // more than a day raises the time-travel count and reloads the save instead of updating
        // timers.
        if (timeDifference.Ticks < -864000000000)
        {
            GameData.timeTravelCount++;
            Load();

            Analytics.LogTimeTraveler();
        }
        else
        {
            AbilityController.UpdateCooldownsFromResume(lastResumeTime);
            PickaxePowerController.UpdateCooldownFromResume(lastResumeTime);
            ChestController.instance.UpdateTimersFromResume(lastResumeTime);
            FurnaceController.Instance.SetupBoostFromResume(lastResumeTime);
        }

        // The thresholds stack. For example, 100 seconds away triggers re-authentication and idle
        // gains but not the PlayFab checks, which need more than 480 seconds.
        if (timeDifference.TotalSeconds > 60)
        {
            if (UIReturnRewardScreen.RewardGUIActive)
            {
                UIReturnRewardScreen.ForceClose();
            }

            if (GameData.UserAchievementAuth)
            {
                Achievements.AState = Achievements.AchievementState.NotLoaded;
                Achievements.Authenticate();
            }
            if (PluginController.IsFacebookInitialized())
            {
                PluginController.OnFBInitComplete();
            }
            else
            {
                PluginController.FacebookInit();
            }

            PlayFabInit(false);
        }
        if (timeDifference.TotalSeconds > 5)
        {
            GameData.HandleIdlePPSgain(lastResumeTime, BiomeController.CurrentBiome.biomeLocation);
        }
        if (timeDifference.TotalSeconds > 480)
        {
            // Looked up by name through Invoke, like the call in OnLoadComplete.
            Invoke("PlayFabChecks", PLAYFAB_CHECKS_DELAY);
        }
    }

    private void Save(bool isClosing = false)
    {
        SaveSystem.Save(Application.persistentDataPath, isClosing);
    }

    private void Load()
    {
        // The loading flag and the save path are set before SaveSystem.Load reads the save.
        GameData.isLoading = true;
        GameData.InitPath();

        SaveSystem.Load();
    }

    /// <summary>
    /// A public coroutine that waits one second before checking whether to show the rating popup.
    /// </summary>
    public System.Collections.IEnumerator BiomeSwitchPopupChecks()
    {
        yield return new WaitForSeconds(1f);

        SocialEvent.RatePopUpCheck();
    }

    private void Idle_blockhit()
    {
        // Runs every 0.25 s from the Idle_blockhit timer; zero or negative damage hits nothing.
        if (IdleDamageController.currentIdleHitDamage > 0)
        {
            BlockLevelManager.Instance.BlockLevelHit(IdleDamageController.currentIdleHitDamage, true);
        }
    }

    public void SaveRoutine()
    {
        Save();
    }

    /// <summary>
    /// Runs every 300 seconds but uploads only when the account is synced through Facebook.
    /// </summary>
    private void PFSaveRoutine()
    {
        if (GameData.accountSyncedFB)
            PFCloudSave.AttemptSave();
    }

    private void AchievementPickBlock()
    {
        Achievements.EventTotalPick(RecordsController.GetDoubleRecord(Record.LifetimePicks));
        Achievements.EventTruePick(RecordsController.GetDoubleRecord(Record.LifetimeTrueSwings));
        Achievements.AchievementEventBlock(RecordsController.GetDoubleRecord(Record.LifetimeBlocks));
        Achievements.BookItemsCheck();
    }

    /// <summary>
    /// When the user is authenticated, this completes the first achievement that was earned locally
    /// but not yet on the platform, then returns, so each 60-second tick pushes at most one.
    /// </summary>
    public void AchievementCheck()
    {
        int achievementsTriggered = 0;
        if (GameData.UserAchievementAuth)
        {
            for (int i = 0; i < GameData.achievementsEarned.Length; i++)
            {
                if (GameData.achievementsEarned[i] && !GameData.GachievementsEarned[i])
                {
                    Achievements.CompletePendingAC(i);
                    return;
                }
            }
        }
        foreach (bool ac in GameData.achievementsEarned)
        {
            if (ac)
            {
                achievementsTriggered++;
            }
        }
    }

    private void initPlatform()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (SystemInfo.supportsGyroscope)
        {
            Input.gyro.enabled = true;
        }
        // Defaults are a filter of 0.1 and a minimum impact of 1.5. iPhone raises the filter to
        // 0.3, and Android lowers the minimum impact to 1.15.
        float filterValue = 0.1f;
        float impactMin = 1.5f;

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                filterValue = 0.3f;
                break;
            case RuntimePlatform.Android:
                filterValue = 0.1f;
                impactMin = 1.15f;
                break;
            case RuntimePlatform.OSXEditor:
                break;
            case RuntimePlatform.WindowsEditor:
                break;
            default:
                break;
        }

        PickaxeGO_Controller.AccelFilterValue = filterValue;
        PickaxeGO_Controller.AccelImpactMin = impactMin;

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
    }

    /// <summary>
    /// Runs the action after the delay in a coroutine on this component, so the call stops if this
    /// object is disabled or destroyed first.
    /// </summary>
    public void StartCoroutineWithDelay(Action actionCall, float delay)
    {
        StartCoroutine(startCoroutineWithDelayWrapper(actionCall, delay));
    }

    private System.Collections.IEnumerator startCoroutineWithDelayWrapper(Action actionCall, float delay)
    {
        yield return new WaitForSeconds(delay);
        actionCall();
    }

    private void PlayFabInit(bool forceLogin)
    {
        // Without a PlayFab title id, login is skipped; in the editor, play is also paused.
        if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
        {
            if (Application.isEditor)
            {
                UnityEngine.Debug.Break();
            }
            return;
        }

        // The version check runs only in the callback, after authentication has completed.
        PFAuthController.PlayFabAuth(forceLogin, () =>
        {
            PFVersionCheck.ExecuteCheck(false);
        });
    }

    private void PlayFabChecks()
    {
        PFUserData.CheckVirtualCurrencies(false);
        PFUserData.UpdateUserStats(false);
        PFUserData.CheckPFSegements(false);

        PluginController.RegisterForAndroidPushNotification();
        PluginController.PushRemoteTokenCheck();

    }

    private System.Collections.IEnumerator PlayFabBalanceLoad()
    {
        // The local balance is applied at once; the cloud balance is checked three seconds later.
        GameBalance.CheckLocalBalance();

        yield return new WaitForSeconds(PLAYFAB_CHECKS_DELAY);

        GameBalance.CheckCloudBalance(false);
    }
}
