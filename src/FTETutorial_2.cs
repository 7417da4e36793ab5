/*
 * Runs the second tutorial: the player collects a target amount of dirt and is then guided by a
 * finger to the store's boots buy button. A TutState field drives it. Update handles Init and
 * FingerToMenu, BlockBreakEvent moves WaitForBreak on to FingerToMenu, and ScreenClick handles the
 * store taps. Delayed steps go through _actionAfterDelayRoutine, optionally guarded by a state
 * check, and finger fades go through AlphaTweenCanvas, so each canvas keeps one live tween. On
 * completion it marks the tutorial done, schedules FTETutorial_3 on GameLogic and destroys its own
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using I2.Loc;
using TMPro;

public class FTETutorial_2 : MonoBehaviour 
{
    private static readonly string prefabName = "FTETutorial_2";

    /// <summary>
    /// force is passed straight to the tutorial manager; FTETutorial_1 calls this with force set.
    /// </summary>
    public static bool CreateTutorial(bool force = false)
    {
        return UITutorialManager.Instance.ShowTutorial(prefabName, force);
    }

    /// <summary>
    /// Wait is the idle state: Update does nothing and ScreenClick ignores taps while it holds.
    /// </summary>
    private enum TutState
    {
        Wait,
        Init,
        WaitForBreak,
        FingerToMenu,
        OpenMenu,
        BuyBoots
    }

    public RectTransform ParentRect;
    public RectTransform ActionFingerLoc;
    public CanvasGroup TapFingerCorner;
    public CanvasGroup ActionFinger;
    public Animation MainAnimator;
    public LocalizationParamsManager collectParam;
    public CanvasGroup BlockProgressArea;
    public Image BlockProgressFillImg;
    public TextMeshProUGUI BlockProgressCount;

    private Button bootsBuy;

    private TutState state = TutState.Init;

    /// <summary>
    /// Last dirt count shown; -1 makes the first BlockBreakEvent call refresh the display.
    /// </summary>
    private int currentDirt = -1;
    private int dirtFillTween = -1;
    private int actionFingerTween = -1;
    private int fingerCornerTween = -1;

    /// <summary>
    /// Dirt count to reach; it stays 10 when the player has fewer, otherwise Init raises it to the
    /// current count plus 2.
    /// </summary>
    private int dirtTarget = 10;

    private static System.Action dfb;

    private void Start()
    {
        // Removing before adding keeps the handler from being attached twice to the manager's
        // event.
        BlockLevelManager.Instance.OnBlockBreak -= BlockBreakEvent;
        BlockLevelManager.Instance.OnBlockBreak += BlockBreakEvent;
    }

    private void OnDestroy()
    {
        BlockLevelManager.Instance.OnBlockBreak -= BlockBreakEvent;
    }

    private void Update()
    {
        switch (state)
        {
            case TutState.Init:
                // If the tutorial is disabled, the object destroys itself at once.
                if (!TutorialController.IsTutorialEnabled(TutorialType.FTE2_buy))
                {
                    state = TutState.Wait;
                    KillTutorial();
                    return;
                }

                // The store button is among those disabled here and is re-enabled only in
                // FingerToMenu.
                UIHUDController.Instance.SetButtonStatus(
                    UIHUDController.MenuButtonDisabledState.Store |
                    UIHUDController.MenuButtonDisabledState.Player |
                    UIHUDController.MenuButtonDisabledState.Chest |
                    UIHUDController.MenuButtonDisabledState.Biome |
                    UIHUDController.MenuButtonDisabledState.Settings);

                // Blocks are queued so the target can be reached: below 10 dirt, 6 blocks are
                // added; at 14 dirt, say, the target becomes 16 and 3 blocks are added.
                if (GameData.activeBlockInventory[(int)BlockIndex.Dirt] < dirtTarget)
                    BlockLevelManager.AddBlocksToStack(BlockIndex.Dirt, 6);
                else
                {
                    dirtTarget = GameData.activeBlockInventory[(int)BlockIndex.Dirt] + 2;
                    BlockLevelManager.AddBlocksToStack(BlockIndex.Dirt, 3);
                }
                // Puts the target into the localized collect text before the progress area fades
                // in.
                collectParam.SetParameterValue(Localizer.NUM_KEY, dirtTarget.ToString());
                state = TutState.WaitForBreak;
                // The state is switched first so this manual call passes the WaitForBreak check
                // and draws the starting count and fill.
                BlockBreakEvent(BlockIndex.Dirt);
                LeanTween.alphaCanvas(BlockProgressArea, 1f, 1f);

                // After ten seconds the corner finger hint fades in, but only if the state is
                // still WaitForBreak.
                ActionAfterDelay(() =>
                {
                    AlphaTweenCanvas(TapFingerCorner, 1f, 1f, ref fingerCornerTween);
                }, 10, TutState.WaitForBreak);
                break;


            case TutState.FingerToMenu:
                state = TutState.Wait;
                // The corner hint may never have faded in, so it is faded out only if visible.
                if (TapFingerCorner.alpha > 0)
                    AlphaTweenCanvas(TapFingerCorner, 0f, 0.5f, ref fingerCornerTween);

                // get position of menu button
                var storeBtn = UIHUDController.Instance.storeLoc;
                // The store button position is converted into ParentRect space, then the finger is
                // offset by 90% of its own size, e.g. by 90 and 45 for a 100 by 50 finger.
                Vector2 storeTarget = UIUtility.SwitchToRectTransform(storeBtn, ParentRect);
                ActionFingerLoc.anchoredPosition = new Vector2(storeTarget.x + ActionFingerLoc.sizeDelta.x * 0.9f, storeTarget.y + ActionFingerLoc.sizeDelta.y * 0.9f);

                MainAnimator.Play("FTE2_2ActionFingerTapLoop");
                AlphaTweenCanvas(ActionFinger, 1f, 1f, ref actionFingerTween);

                // The store button is enabled only now, and one second later taps count as opening
                // the store.
                UIHUDController.Instance.ClearButtonState(UIHUDController.MenuButtonDisabledState.Store);
                AdvanceStateAfterDelay(TutState.OpenMenu, 1f);
                break;
        }
    }

    public void ScreenClick()
    {
        switch (state) {
            case TutState.Wait:
            // Taps are ignored while idle or while the finger is being placed; WaitForBreak falls
            // to the default branch and mines.
            case TutState.FingerToMenu:
                break;

            case TutState.OpenMenu:
                // Wait blocks further taps until the delayed step below sets BuyBoots.
                state = TutState.Wait;
                AlphaTweenCanvas(ActionFinger, 0f, 0.5f, ref actionFingerTween);
                UIScreenManager.Instance.Show("StoreScreen");

                UITabbedWindow window = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
                if (null != window)
                    window.ShowTabIndex(0);

                // get finger onto boots
                ActionAfterDelay(() => {

                    // get boots buy button
                    var bootsComp = window.tabChildren[0].GetComponent<UIGearStoreTab>();
                    // If any lookup below returns null, the finger reappears at its earlier
                    // store-button position.
                    if (null != bootsComp) {
                        bootsBuy = bootsComp.bootsBuyButton;
                        if (null != bootsBuy) {
                            var bootsRect = bootsBuy.GetComponent<RectTransform>();
                            if (null != bootsRect)
                            {
                                var bootsTarget = UIUtility.SwitchToRectTransform(bootsRect, ParentRect);
                                ActionFingerLoc.anchoredPosition = new Vector2(bootsTarget.x + ActionFingerLoc.sizeDelta.x * 0.9f, bootsTarget.y + ActionFingerLoc.sizeDelta.y * 0.9f);
                            }
                        }
                    }

                    AlphaTweenCanvas(ActionFinger, 1f, 0.5f, ref actionFingerTween);

                    state = TutState.BuyBoots;
                }, 1, null);
                break;
            case TutState.BuyBoots:
                AlphaTweenCanvas(ActionFinger, 0f, 0.5f, ref actionFingerTween);
                // Any tap in this state counts as pressing the buy button, which is invoked
                // directly if it was found.
                if (null != bootsBuy)
                    bootsBuy.onClick.Invoke();
                state = TutState.Wait;
                CompleteTutorial();
                break;
            default:
                TapHit();
                break;
        }

    }

    private void CompleteTutorial()
    {
        TutorialController.MarkTutorialComplete(TutorialType.FTE2_buy);
        Analytics.LogTutorial(TutorialType.FTE2_buy);

        // The next tutorial is scheduled on GameLogic because this object is destroyed right
        // after, which would stop its own coroutines.
        GameLogic.Instance.StartCoroutineWithDelay(() =>
        {
            FTETutorial_3.CreateTutorial(true);
        }, 3f);

        KillTutorial();
    }

    private void KillTutorial()
    {
        Destroy(gameObject);
    }

    private void TapHit()
    {
        GameData.touchPick();
    }

    private void BlockBreakEvent(BlockIndex block)
    {
        if (state == TutState.WaitForBreak)
        {
            // Slot 0 of the inventory is compared with the shown value, so the pop animation and
            // the fill run only when the count changed.
            if (GameData.activeBlockInventory[0] != currentDirt)
            {
                currentDirt = GameData.activeBlockInventory[0];
                BlockProgressCount.text = currentDirt.ToString();
                if (MainAnimator.isPlaying)
                    MainAnimator.Stop();
                
                MainAnimator.Play("FTE2_1BlockPop");
                // lean fill
                if (LeanTween.isTweening(dirtFillTween))
                    LeanTween.cancel(dirtFillTween);

                // The fill tweens over 0.3 s to count divided by target, clamped to 0..1: 8 of 10
                // gives 0.8, 12 of 10 gives 1. The null check skips updates once the image is
                // destroyed.
                dirtFillTween = LeanTween.value(BlockProgressFillImg.fillAmount, Mathf.Clamp01((float)currentDirt / (float)dirtTarget), 0.3f).setOnUpdate((float val) =>
                    {
                        if (null != BlockProgressFillImg)
                            BlockProgressFillImg.fillAmount = val;
                    }).uniqueId;
            }

            // Reaching the target hands control to Update through FingerToMenu; the completion
            // callback sets the alpha to exactly 0.
            if (GameData.activeBlockInventory[0] >= dirtTarget)
            {
                state = TutState.FingerToMenu;
                LeanTween.alphaCanvas(BlockProgressArea, 0f, 1f).setOnComplete(()=> 
                {
                    BlockProgressArea.alpha = 0f;
                });
            }

        }
    }

    #region Helper gets

    private void ActionAfterDelay(System.Action callback, float delay, TutState? stateCheck = null)
    {
        StartCoroutine(_actionAfterDelayRoutine(callback, delay, stateCheck));
    }

    /// <summary>
    /// Same delayed routine, with a callback that only assigns the state.
    /// </summary>
    private void AdvanceStateAfterDelay(TutState toState, float delay, TutState? stateCheck = null)
    {
        StartCoroutine(_actionAfterDelayRoutine(() =>
            {
                state = toState;
            }, delay, stateCheck));
    }

    private IEnumerator _actionAfterDelayRoutine(System.Action callback, float delay, TutState? stateCheck = null)
    {
        yield return new WaitForSeconds(delay);
        // When stateCheck is given and state has moved away from it during the wait, the callback
        // is skipped.
        if (stateCheck.HasValue && state != stateCheck.Value)
        {
            yield break;
        }
        callback();
    }


    /// <summary>
    /// Cancels the tween recorded in tweenTracker before starting a new one, so a fade-out and a
    /// fade-in on the same canvas never run together; the ref stores the new id in the caller's
    /// field.
    /// </summary>
    private void AlphaTweenCanvas(CanvasGroup cg, float to, float time, ref int tweenTracker)
    {
        if (LeanTween.isTweening(tweenTracker))
            LeanTween.cancel(tweenTracker);
        tweenTracker = LeanTween.alphaCanvas(cg, to, time).uniqueId;
    }

    #endregion
}
