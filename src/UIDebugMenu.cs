/*
 * Debug panel whose public methods trigger test actions in other controllers, and which copies
 * every Unity log message into a text field. While enabled it receives
 * Application.logMessageReceived; messages that look like exceptions raised outside Debug logging
 * also queue a modal popup with the trace. TestArtifactLoad waits for 100 SaveSystem load
 * completions, and WaitForArtifactControllerDeserialize snapshots artifact count, level sum and
 * seed sum after each one, halting the editor when a snapshot differs from the previous one. The
 * coroutine and handler coordinate through loadCompleted and iterator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using M8;
using UnityEngine.UI;

public class UIDebugMenu : MonoBehaviour
{

    public GUITest guiTest;
    public GameObject menuRoot;

    public Sprite testPopSprite;
    public bool testPopOversize;

    public string[] testStrings;
    public Sprite[] testSprites;
    public int[] testInts;

    public BlockIndex testBlockIndex;
    public int testInt;

    private string logs = "";
    public Text logText;

    private int currArtLevels = 0;
    private int currArtSeeds = 0;
    private int currArtCount = 0;
    private int totalArtifactLevels = 0;
    private int totalArtifactSeed = 0;
    private int totalArtifactNumber = 0;
    private bool loadCompleted = false;
    private int iterator = 0;

    void Awake()
    {
        // The menu root always starts hidden, since displayDebug is fixed to false.
        var displayDebug = false;
        if(null != menuRoot)
        {
            menuRoot.SetActive(displayDebug);
        }
    }

    void OnEnable()
    {
        Application.logMessageReceived += handleUnityLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= handleUnityLog;
    }

    public void AddArtifact()
    {
        ArtifactController.instance._debugAddArtifact();
    }

    public void TestInventoryPop()
    {
        ResourceManager.inventoryPop.AddPop(testPopSprite.texture, 1, testPopOversize);
    }

    public void TestInventoryPopCanvas()
    {
        Rect pos = new Rect(0, 120, 50, 50);
        ResourceManager.inventoryPop.TweenIntoPopCanvas(testPopSprite, pos, 0.8f, 0.0f, LeanTweenType.easeInSine, false);
    }

    public void TestKillFeed()
    {
        ResourceManager.inventoryPop.TweenKillFeedPopCanvas(testBlockIndex, testInt);
    }

    public void LogChestOrderRoll()
    {
        ChestController.instance._debugLogchestOrder();
    }

    public void DiscoverChest()
    {
        // Sets the wall goal to 1, then feeds one Dirt break straight into the controller's
        // block-break handler.
        ChestDiscoverController.instance.SetTempWallGoal(1);
        ChestDiscoverController.instance.BlockLevelManager_instance_OnBlockBreak(BlockIndex.Dirt);
    }

    public void OpenPumpkinChest()
    {
        ChestController.instance.StartChestOpen(ChestSize.pumpkin, false);
    }

    public void TestArtifactLoading()
    {
        StartCoroutine(TestArtifactLoad());
    }

    private IEnumerator TestArtifactLoad()
    {
        // The loop starts no loads itself; each pass waits for the next load raised elsewhere
        // through LoadCompletedEvent.
        int reps = 100;
        iterator = 0;

        SaveSystem.LoadCompletedEvent += OnLoadComplete;
        for(int i = 0; i < reps; i++)
        {
            Debug.Log("Load iteration: " + i);
            // Reset once seen, so each iteration waits for a load of its own.
            while(!loadCompleted)
            {
                yield return null;
            }
            loadCompleted = false;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(1.0f);
            // iterator counts finished passes; the handler compares snapshots only once it exceeds
            // 1.
            iterator++;
        }
        // After 100 passes the handler is removed, so later loads are not checked.
        SaveSystem.LoadCompletedEvent -= OnLoadComplete;
    }

    private void OnLoadComplete()
    {
        StartCoroutine(WaitForArtifactControllerDeserialize());
    }

    private IEnumerator WaitForArtifactControllerDeserialize()
    {
        // Waits for SkillController.Instance to exist, plus two more frames, before reading
        // artifacts.
        while(null == SkillController.Instance)
        {
            yield return null;
        }
        yield return null;
        yield return null;

        // Setting the flag here releases the waiting loop in TestArtifactLoad.
        loadCompleted = true;
        var allArts = ArtifactController.instance.GetAllArtifacts();
        currArtLevels = GetArtifactLevelSum(allArts);
        currArtSeeds = GetArtifactSeedSum(allArts);
        currArtCount = allArts.Count;
        Debug.Log("Load complete. Artifact count: " + currArtCount);

        // With iterator 0 or 1 the totals are only stored as a baseline; from iterator 2 on, each
        // snapshot is checked against the one before, and any mismatch pauses the editor with
        // Debug.Break.
        if(iterator > 1)
        {
            var hasError = false;
            if(currArtLevels != totalArtifactLevels)
            {
                Debug.Log("Artifact levels not equal: " + currArtLevels + "/" + totalArtifactLevels);
                hasError = true;
            }

            if(totalArtifactSeed != currArtSeeds)
            {
                Debug.Log("Artifact seeds not equal: " + currArtSeeds + "/" + totalArtifactSeed);
                hasError = true;
            }

            if(currArtCount != totalArtifactNumber)
            {
                Debug.Log("Artifact number not equal: " + currArtCount + "/" + totalArtifactNumber);
                hasError = true;
            }

            if(hasError)
            {
                Debug.Break();
            }
        }

        // Stored whether or not they matched, so each load is compared with the one just before
        // it, not with the first.
        totalArtifactLevels = currArtLevels;
        totalArtifactSeed = currArtSeeds;
        totalArtifactNumber = currArtCount;
    }

    private void PauseGame()
    {
    }

    private int GetArtifactLevelSum(List<ArtifactData> allArts)
    {
        // Plain sum over the list; an empty list gives 0, and equal sums on two loads count as
        // unchanged data.
        int sum = 0;
        for(int artCount = 0; artCount < allArts.Count; artCount++)
        {
            var art = allArts[artCount];
            sum = sum + art.basePowerLevel;
        }

        return sum;
    }

    private int GetArtifactSeedSum(List<ArtifactData> allArts)
    {
        int result = 0;
        for(int artCount = 0; artCount < allArts.Count; artCount++)
        {
            var art = allArts[artCount];
            result += art.randomSeedValue;
        }
        return result;
    }

    public void ClearLog()
    {

        // Only clears the buffer; logText keeps its old text until the next log message rewrites
        // it.
        logs = "";
    }

    public void LogLoginDetails()
    {
        PFAuthController.PlayFabAuth(false);
    }
    void handleUnityLog(string logString, string stackTrace, LogType type)
    {
        // One substring of the trace is replaced before the trace is stored, shown or copied.
        string newStackTrace = stackTrace.Replace("exampledeveloper", "exdev");

        // Every message and trace is appended, so logText shows the full history since the last
        // ClearLog.
        logs = logs + logString + "\n" + newStackTrace + "\n";

        this.logText.text = logs;
        // Only messages containing Exception qualify, and traces from Debug logging calls or print
        // are excluded, so Debug.Log text that mentions an exception raises no popup.
        if(!newStackTrace.Contains("UnityEngine.Debug") && !newStackTrace.Contains("MonoBehaviour:print") 
            && logString.Contains("Exception"))
        {
            // The modal goes through UnityMainThreadDispatcher; its setup callback fills the popup
            // text, and the popup's cancel action copies the trace to the system clipboard.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                UIScreenManager.Instance.QueueModal(
                    new UIPopupQueueData("ExceptionPopup", 
                        () => 
                        {
                            UISimplePopup screen = UIScreenManager.Instance.GetScreenComponent<UISimplePopup>();
                            if(null != screen)
                            {
                                screen.onCancelAction = () => 
                                {
                                    GUIUtility.systemCopyBuffer = newStackTrace;
                                };
                                screen.messageText.text = logString + "\n" + newStackTrace;
                            }
                        }), false);
            });
        }
    }
}
