/*
 * Runs the first tutorial as a state machine keyed on the integer tutState. It waits for game data
 * to load, then either starts the tutorial or discards itself if the tutorial is disabled. Taps
 * reaching ScreenClick, block breaks reaching BlockBreakEvent and the Update loop each move the
 * state on, often through AdvanceStateAfterDelay, which sets a new state after a wait. On mobile
 * the flow is: tap, break two blocks, tap to open the inventory, tap to close it, then swing the
 * device. It then marks itself complete, hands off to FTETutorial_2 and destroys its object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FTETutorial_1 : MonoBehaviour 
{
    private static readonly string prefabName = "FTETutorial_1";

    /// <summary>
    /// Asks the tutorial manager to show this prefab without forcing it and returns the manager's
    /// answer.
    /// </summary>
    public static bool CreateTutorial() 
    {
        return UITutorialManager.Instance.ShowTutorial(prefabName, false);
    }

    public GameObject BackgroundFade;
    public CanvasGroup BackgroundFadeGroup;
    public CanvasGroup TapFingerGroup;
    public CanvasGroup TitleText;
    public CanvasGroup BottomText;
    public CanvasGroup KeepClickingText;
    public CanvasGroup NiceCheckInvText;
    public CanvasGroup DismissHelper;

    public CanvasGroup DeviceSwingImg;
    public CanvasGroup DeviceSwingText;
    public CanvasGroup NiceSwing;

    public Animation TapFingerAni;
    public Image FingerImg;
    public Image FingerOverlayImg;

    public Sprite FingerSprite;
    public Sprite MouseSprite;
    public Sprite MouseSpriteClicked;
    private bool mouseClicked;

    private bool isMobile;
    private bool didSwing;
    private bool didInteract;
    /// <summary>
    /// Tutorial step. 0 waits for the first tap, 1 for two block breaks, 2 for the inventory tap, 3
    /// for the closing tap, 4 for a device swing. 10 starts the outro, 11 hands off, 12 aborts, 13
    /// waits out the outro, and -1 ignores taps.
    /// </summary>
    private int tutState = 0;
    private bool loopCheck = true;
    private int blocksBroken;
    /// <summary>
    /// LeanTween id of the latest delayed fade, kept so the next step can cancel it before it
    /// fires; -1 means none yet.
    /// </summary>
    private int currentTween = -1;
    /// <summary>
    /// Baseline of the LifetimeTrueSwings record, taken on the first frame spent in state 4; -1
    /// marks it as not yet taken.
    /// </summary>
    private double truePickHolder = -1;

    private void Start()
    {
        isMobile = true;
        if (!isMobile)
        {
            FingerImg.sprite = MouseSprite;
            FingerOverlayImg.sprite = MouseSpriteClicked;
        }
    }

    private void Update()
    {
        if (loopCheck)
        { // prevents us from performing an action on the first frame
            // Until the load succeeds, every frame stops here and no later step runs.
            if (!GameData.loadSucceeded) { }
            else
            {
                loopCheck = false;
                // A load exception or a disabled tutorial skips to state 12, which calls
                // CheckForIncompleteFTE and destroys the object on the next frame.
                if (!GameData.loadExceptionOccured && TutorialController.IsTutorialEnabled(TutorialType.FTE1_swing))
                    BeginTutorial();
                else
                {
                    TutorialController.Instance.CheckForIncompleteFTE();
                    tutState = 12;
                }
            }
            // The frame that makes this decision also returns, so the later steps start on the
            // next frame.
            return;
        }

        if (isMobile && tutState == 4)
        {
            // Swing detection polls the record: the first pass stores the current count, and any
            // later rise, say from 40 to 41, counts as a swing and jumps to state 10.
            if (truePickHolder < 0)
                truePickHolder = RecordsController.GetDoubleRecord(Record.LifetimeTrueSwings);
            else if (RecordsController.GetDoubleRecord(Record.LifetimeTrueSwings) > truePickHolder)
            {
                didSwing = true;
                tutState = 10;
            }
        }

        if (tutState == 10)
        {
            // State 13 is set before CompleteTutorial so this block runs only once; 13 has no
            // Update handling and just waits for the delayed switch to 11.
            tutState = 13;
            CompleteTutorial();
        }

        if (tutState == 11)
        {
            tutState = -1;
            // Analytics logs the tutorial only if the player tapped at least once in state 0.
            if (didInteract)
                Analytics.LogTutorial(TutorialType.FTE1_swing);
            FTETutorial_2.CreateTutorial(true);
            Destroy(gameObject);
        }
        else if (tutState == 12)
        {
            tutState = -1;
            Destroy(gameObject);
        }
    }

    private void BeginTutorial()
    {
        BackgroundFade.SetActive(true); // fade in the background first
        // Disables every HUD menu button; only the inventory button is cleared again, once two
        // blocks break.
        UIHUDController.Instance.SetButtonStatus(UIHUDController.MenuButtonDisabledState.All);

        LeanTween.alphaCanvas(BackgroundFadeGroup, 0.5f, 0.1f);
        LeanTween.alphaCanvas(TitleText, 1f, 0.5f);
        LeanTween.alphaCanvas(TapFingerGroup, 1f, 1.5f);
        // Only the delayed bottom-text fade is tracked, because a tap within its half-second delay
        // has to cancel it.
        currentTween = LeanTween.alphaCanvas(BottomText, 1f, 1f).setDelay(0.5f).uniqueId;
    }

    private void CompleteTutorial()
    {
        // Wait before state 11 is 1 second, or 3 after a swing, so the 0.5 s fade-in, 1 s hold and
        // 0.5 s fade-out of NiceSwing can finish.
        float outroDelay = 1f;

        // The swing prompt is faded out only if it was shown, which happens only in the mobile
        // branch of state 3.
        if (DeviceSwingImg.alpha > 0)
        {
            LeanTween.alphaCanvas(DeviceSwingImg, 0, 0.5f);
            LeanTween.alphaCanvas(DeviceSwingText, 0, 0.5f);
        }

        if (didSwing)
        {
            outroDelay += 2;
            LeanTween.alphaCanvas(NiceSwing, 1, 0.5f).setOnComplete(() =>
            {
                LeanTween.alphaCanvas(NiceSwing, 0, 0.5f).setDelay(1.0f);
            });
        }

        UITextInfoModal.CreateModal("Alright!\nBack to digging!", 0.25f, false);

        // Completion is recorded at once; only the handoff to the next tutorial waits for
        // outroDelay seconds.
        TutorialController.MarkTutorialComplete(TutorialType.FTE1_swing);
        AdvanceStateAfterDelay(11, outroDelay);
    }

    private void OnDestroy()
    {
        // The handler is added to the manager in state 0, so it must be removed here or a
        // destroyed tutorial would still receive block breaks.
        BlockLevelManager.Instance.OnBlockBreak -= BlockBreakEvent;
    }

    /// <summary>
    /// Passes a tap on to the game as a normal pick hit, so mining keeps working under the tutorial
    /// overlay.
    /// </summary>
    private void TapHit()
    {
        GameData.touchPick();
    }

    public void ScreenClick()
    {
        // Each state decides whether a tap advances the tutorial, passes through to TapHit or is
        // ignored.
        switch (tutState) {
            case -1: // Do nothing
                break;

            case 0:
                didInteract = true;
                TapHit();

                // Cancelling the tracked tween stops the bottom text from fading in after it has
                // just been faded out.
                if (LeanTween.isTweening(currentTween)) LeanTween.cancel(currentTween);
                LeanTween.alphaCanvas(TitleText, 0f, 1f);
                LeanTween.alphaCanvas(BottomText, 0f, 1f);
                LeanTween.alphaCanvas(BackgroundFadeGroup, 0f, 1f);
                currentTween = LeanTween.alphaCanvas(KeepClickingText, 1f, 1f).setDelay(0.5f).uniqueId;

                TapFingerAni.CrossFade("FTUE_2_fingerMoveDown", 0.3f);

                // Six dirt blocks are queued and the break handler is attached only now, so blocks
                // broken before the first tap are not counted.
                BlockLevelManager.AddBlocksToStack(BlockIndex.Dirt, 6);
                BlockLevelManager.Instance.OnBlockBreak += BlockBreakEvent;

                // wait for click check
                tutState = 1;
                break;

            case 1:
            case 4:
            case 10:
            case 11:
            case 13:
                // In the waiting states taps still mine, so the player keeps playing during the
                // tutorial.
                TapHit();
                break;

            case 2:
                if (LeanTween.isTweening(currentTween)) LeanTween.cancel(currentTween);
                LeanTween.alphaCanvas(NiceCheckInvText, 0f, 1f);

                if (isMobile || (UIScreenManager.Instance.GetActiveScreenName() != "InventoryMenu"))
                { // Open Inventory on Mobile, or on Desktop when not already open
                    UIScreenManager.Instance.Show("InventoryMenu");
                    // switch to block tab
                    UITabbedWindow tabbedWindow = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
                    if (null != tabbedWindow)
                        tabbedWindow.ShowTabIndex(0);
                }

                if (isMobile)
                { // play animation on mobile
                    TapFingerAni.Stop();
                    TapFingerAni.Play("FTUE_6_fingerToBlocks");
                }

                // Setting -1 swallows taps during the one-second wait; after it, mobile moves to 3
                // to wait for the closing tap, while desktop goes straight to 10.
                tutState = -1;
                AdvanceStateAfterDelay(isMobile ? 3 : 10, 1f);

                // show help arrow
                currentTween = LeanTween.alphaCanvas(DismissHelper, 1f, 1f).setDelay(5f).uniqueId;
                break;

            case 3:
                // Returning to the root screen closes the inventory opened in state 2.
                UIScreenManager.Instance.BackToRoot();

                if (LeanTween.isTweening(currentTween)) LeanTween.cancel(currentTween);
                if (DismissHelper.alpha > 0) LeanTween.alphaCanvas(DismissHelper, 0f, 0.5f);

                if (isMobile)
                {
                    LeanTween.alphaCanvas(DeviceSwingImg, 1, 1f);
                    LeanTween.alphaCanvas(DeviceSwingText, 1, 1f);
                    tutState = 4;
                    // The break counter restarts, so two fresh breaks in state 4 also finish the
                    // tutorial, without the swing praise, since didSwing stays false.
                    blocksBroken = 0;
                    // Ten-second fallback: if nothing has moved the state past 4 by then, it
                    // becomes 10; the stateCheck of 4 turns it into a no-op otherwise.
                    AdvanceStateAfterDelay(10, 10f, 4);
                }
                else
                    tutState = 10;

                break;
        }
    }

    private void BlockBreakEvent(BlockIndex block)
    {
        blocksBroken++;

        // The counter starts at 0, so it is the second break in state 1 that triggers this step.
        if (blocksBroken > 1 && tutState == 1)
        {
            tutState = -1;
            if (!isMobile)
                FingerImg.sprite = FingerSprite;
            // Only the inventory button is re-enabled, so the player can follow the finger to it.
            UIHUDController.Instance.ClearButtonState(UIHUDController.MenuButtonDisabledState.Inventory);

            var animStr = isMobile ? "FTUE_4_fingerToInv" : "FTUE_4_fingerToInvLandscape";
            TapFingerAni.CrossFade(animStr, 0.3f);

            if (LeanTween.isTweening(currentTween)) LeanTween.cancel(currentTween);
            LeanTween.alphaCanvas(KeepClickingText, 0f, 1f);
            currentTween = LeanTween.alphaCanvas(NiceCheckInvText, 1f, 1f).setDelay(0.5f).uniqueId;

            // One second later, state 2 starts accepting the inventory tap.
            AdvanceStateAfterDelay(2, 1f);
        }

        if (blocksBroken > 1 && tutState == 4)
        {
            tutState = 10;
        }

        if (!isMobile && (blocksBroken == 1))
        { // open up inventory after the first broken block on Desktop
            UIScreenManager.Instance.Show("InventoryMenu");
            // switch to block tab
            UITabbedWindow tabbedWindow = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
            if (null != tabbedWindow)
                tabbedWindow.ShowTabIndex(0);
        }
    }

    /// <summary>
    /// The coroutine runs on this component, so a pending change is dropped if the object is
    /// destroyed first.
    /// </summary>
    private void AdvanceStateAfterDelay(int state, float delay, int? stateCheck = null) {
        StartCoroutine(StateChangeAfter(state, delay, stateCheck));
    }

    private IEnumerator StateChangeAfter(int state, float delay, int? stateCheck = null) {
        yield return new WaitForSeconds(delay);
        // With stateCheck set, the switch happens only if tutState still equals it after the wait;
        // for example, (10, 10f, 4) does nothing once a swing has moved the state past 4.
        if (stateCheck.HasValue && this.tutState != stateCheck.Value) {
            yield break;
        }
        this.tutState = state;
    }
}
