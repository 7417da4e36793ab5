/*
 * Runs the chest tutorial as a state machine. Init sets a temporary wall-break goal and subscribes
 * to chest discovery; in portrait it points at the spin arrow until the chest-discover panel is
 * shown. Once a chest is discovered, or a tutorial chest already exists, OnChestDiscovered points
 * the finger at the HUD chest button. ScreenClick then walks the player through the chest screen,
 * the chest info popup and the unlock countdown. While the pickaxe power is active, Update hides
 * the overlay and restores it afterwards. Completion schedules FTETutorial_5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FTETutorial_4 : MonoBehaviour
{
	public GameObject screenBlocker = null;
	public RectTransform ParentRect = null;
	public RectTransform ActionFingerLoc = null;
	public CanvasGroup rootCG = null;
	public CanvasGroup TapFingerCorner = null;
	public CanvasGroup ActionFinger = null;
	public Animation MainAnimator = null;

	static readonly string prefabName = "FTETutorial_4";
	/// <summary>
	/// The order of these values matters: Update compares the state with OpenMenu and OpenChestInfo
	/// using &gt;= and &lt;.
	/// </summary>
	enum TutState : int { Wait, Init, CheckForWallCountTab, BeginBreaksWait, WaitForWallBreaks, OpenMenu, OpenChestInfo, UnlockChest }
	TutState state = TutState.Init;
	bool alphaChecksOn = true;
	/// <summary>
	/// Wall-break count at which a chest is discovered; Init raises it so at least 5 more breaks
	/// are always needed.
	/// </summary>
	int wallTarget = 30;
	UIChestStoreTab chestTab = null;
	UIChestInfoPopup infoPopup = null;
	Button startUnlockButton = null;
	/// <summary>
	/// Chest array slot chosen in the OpenMenu step and read in OpenChestInfo; it stays 0 if no
	/// tutorial chest widget matched.
	/// </summary>
	int chestIndex;
	/// <summary>
	/// Remembers that the pickaxe power was active, so the restore branch runs once after it ends.
	/// </summary>
	bool fireCheckOverride = false;

	int actionFingerTween = -1;
	int fingerCornerTween = -1;

	public static bool CreateTutorial(bool force = false)
	{
		return UITutorialManager.Instance.ShowTutorial(prefabName, force);
	}

	void Start()
	{
		if (GUIextensions.IsLandscape) {
			alphaChecksOn = false;
		}
	}

	void Update()
	{
		switch (state) {
			case TutState.Init:
				// Wait is set first; every path below either destroys the tutorial, hands off to
				// OnChestDiscovered, or schedules a later state.
				state = TutState.Wait;
				if (!TutorialController.IsTutorialEnabled(TutorialType.FTE4_chest)) {
					KillTutorial();
					return;
				}
				// An existing tutorial chest skips the wall breaking and starts the chest steps at
				// once.
				for (int i = 0; i < ChestController.instance.chests.Length; i++) {
					if (ChestController.instance.chests[i].chestSize == ChestSize.tutorial) {
						OnChestDiscovered(ChestSize.tutorial);
						return;
					}
				}

				// Example: at 28 breaks, 33 >= 30, so the goal becomes 33; at 10 breaks it stays
				// 30.
				if (ChestDiscoverController.instance.wallBrokenProgress + 5 >= wallTarget) {
					wallTarget = ChestDiscoverController.instance.wallBrokenProgress + 5;
				}
				ChestDiscoverController.instance.SetTempWallGoal(wallTarget);
				// Removing the handler before adding it keeps it from being subscribed twice.
				ChestDiscoverController.instance.OnChestDiscovered -= OnChestDiscovered;
				ChestDiscoverController.instance.OnChestDiscovered += OnChestDiscovered;

				// Landscape skips the arrow hint and starts the break wait after 1 second.
				if (GUIextensions.IsLandscape) {
					AdvanceStateAfterDelay(TutState.BeginBreaksWait, 1f);
					break;
				}
				if (UIChestDiscover.Instance.m_shown) {
					state = TutState.BeginBreaksWait;
					break;
				}
				// The finger sits 0.9 of its own size beyond the spin arrow's position.
				Vector2 posInParentRectTransform = UIUtility.SwitchToRectTransform(UIChestDiscover.Instance.spinArrow.rectTransform, ParentRect);
				ActionFingerLoc.anchoredPosition = new Vector2(
					posInParentRectTransform.x + ActionFingerLoc.sizeDelta.x * 0.9f,
					posInParentRectTransform.y + ActionFingerLoc.sizeDelta.y * 0.9f);
				MainAnimator.Play("FTE2_2ActionFingerTapLoop");
				ActionAfterDelay(delegate () {
					AlphaTweenCanvas(ActionFinger, 1, 1, ref actionFingerTween);
				}, 1.5f);
				AdvanceStateAfterDelay(TutState.CheckForWallCountTab, 2.5f);
				break;
			case TutState.CheckForWallCountTab:
				// This reduces to: the panel is shown, or progress is within 4 of the goal.
				// Example: with a goal of 30, 26 breaks opens the panel without a tap.
				if (UIChestDiscover.Instance.m_shown || (ChestDiscoverController.instance.wallBrokenProgress + 4 >= wallTarget && !UIChestDiscover.Instance.m_shown)) {
					if (!UIChestDiscover.Instance.m_shown) {
						UIChestDiscover.Instance.Show();
					}
					AlphaTweenCanvas(ActionFinger, 0, 0.5f, ref actionFingerTween);
					state = TutState.BeginBreaksWait;
				}
				break;
			case TutState.BeginBreaksWait:
				state = TutState.WaitForWallBreaks;
				// The corner hint appears only if no chest has been discovered within 30 seconds.
				ActionAfterDelay(delegate () {
					AlphaTweenCanvas(TapFingerCorner, 1, 1, ref fingerCornerTween);
				}, 30f, TutState.WaitForWallBreaks);
				break;
		}

		if (alphaChecksOn) {
			if (UIScreenManager.Instance.HasActiveNonRootScreen()) {
				if (rootCG.alpha != 0) {
					rootCG.alpha = 0;
				}
			} else if (rootCG.alpha != 1) {
				rootCG.alpha = 1;
			}
		}

		// While the power is active, the blocker and overlay are hidden every frame and alpha
		// checks stay off.
		if (PickaxePowerController.IsActive) {
			fireCheckOverride = true;
			if (screenBlocker.activeSelf) {
				screenBlocker.SetActive(false);
			}
			alphaChecksOn = false;
			if (rootCG.alpha != 0) {
				rootCG.alpha = 0;
			}
		} else if (fireCheckOverride) {
			fireCheckOverride = false;
			// Once the chest steps have begun, the blocker returns after 1 second.
			if (state >= TutState.OpenMenu) {
				ActionAfterDelay(delegate () { screenBlocker.SetActive(true); }, 1f);
			}
			// Alpha checks resume only before the chest info step, and never in landscape.
			if (state < TutState.OpenChestInfo && !GUIextensions.IsLandscape) {
				alphaChecksOn = true;
			} 
		}
	}

	public void ScreenClick()
	{
		switch (state) {
			case TutState.OpenMenu:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0, 0.5f, ref actionFingerTween);
				UIScreenManager.Instance.Show("ChestScreen");
				// Alpha checks are stopped so the overlay stays visible over the chest screen.
				alphaChecksOn = false;
				ActionAfterDelay(delegate () {
					chestTab = UIScreenManager.Instance.GetActiveScreenComponent<UIChestStoreTab>();
					if (chestTab != null && chestTab.chestWidgets != null) {
						// Keeps the last regular widget whose chest is the tutorial chest, and that
						// chest's slot in the chest array; both stay 0 if none matches.
						int widgetIndex = 0;
						for (int i = 0; i < chestTab.chestWidgets.Length; i++) {
							if (!chestTab.chestWidgets[i].isFreeChest && ChestController.instance.chests[chestTab.chestWidgets[i].chestIndex].chestSize == ChestSize.tutorial) {
								widgetIndex = i;
								chestIndex = chestTab.chestWidgets[i].chestIndex;
							}
						}
						// When no widget matched, the finger points at widget 0.
						RectTransform rt = chestTab.chestWidgets[widgetIndex].GetComponent<RectTransform>();
						if (rt != null) {
							Vector2 posInParentRectTransform = UIUtility.SwitchToRectTransform(rt, ParentRect);
							ActionFingerLoc.anchoredPosition = new Vector2(
								posInParentRectTransform.x + ActionFingerLoc.sizeDelta.x * 0.8f,
								posInParentRectTransform.y + ActionFingerLoc.sizeDelta.y * 1.1f);
						}
						AlphaTweenCanvas(ActionFinger, 1, 0.5f, ref actionFingerTween);
					}
					// OpenChestInfo is set even when the chest tab was not found.
					state = TutState.OpenChestInfo;
				}, 1f);
				break;
			case TutState.OpenChestInfo:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0, 0.5f, ref actionFingerTween);
				UIScreenManager.Instance.Show("ChestOpenPopup");
				infoPopup = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
				// The popup is filled with the chest picked in the OpenMenu step.
				infoPopup.SetChestData(ChestController.instance.chests[chestIndex]);
				ActionAfterDelay(delegate () {
					if (infoPopup != null) {
						startUnlockButton = infoPopup.startCountdownButton;
						if (startUnlockButton != null) {
							RectTransform rt = startUnlockButton.GetComponent<RectTransform>();
							if (rt != null) {
								Vector2 posInParentRectTransform = UIUtility.SwitchToRectTransform(rt, ParentRect);
								ActionFingerLoc.anchoredPosition = new Vector2(
									posInParentRectTransform.x + ActionFingerLoc.sizeDelta.x * 0.8f,
									posInParentRectTransform.y + ActionFingerLoc.sizeDelta.y * 0.8f);
							}
							AlphaTweenCanvas(ActionFinger, 1, 0.5f, ref actionFingerTween);
						}
					}
					state = TutState.UnlockChest;
				}, 1f);
				break;
			case TutState.UnlockChest:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0, 0.5f, ref actionFingerTween);
				if (startUnlockButton != null) {
					// Invoking onClick starts the unlock countdown for the player, because the
					// overlay takes the actual tap.
					startUnlockButton.onClick.Invoke();
				}
				CompleteTutorial();
				break;
		}
	}

	/// <summary>
	/// Unsubscribes so that a destroyed tutorial is not called on later discoveries; the null check
	/// covers a controller that has already gone.
	/// </summary>
	void OnDestroy()
	{
		if (ChestDiscoverController.instance != null) {
			ChestDiscoverController.instance.OnChestDiscovered -= OnChestDiscovered;
		}
	}

	/// <summary>
	/// The handler removes itself, so it runs once; it then hides the discover panel after 1 second
	/// and moves the finger to the HUD chest button.
	/// </summary>
	void OnChestDiscovered(ChestSize sz)
	{
		ChestDiscoverController.instance.OnChestDiscovered -= OnChestDiscovered;
		screenBlocker.SetActive(true);
		ActionAfterDelay(delegate () { UIChestDiscover.Instance.Hide(); }, 1f);

		if (TapFingerCorner.alpha > 0) {
			AlphaTweenCanvas(TapFingerCorner, 0, 1, ref fingerCornerTween);
		}

		Vector2 posInParentRectTransform = UIUtility.SwitchToRectTransform(UIHUDController.Instance.chestLoc, ParentRect);
		ActionFingerLoc.anchoredPosition = new Vector2(
			posInParentRectTransform.x + ActionFingerLoc.sizeDelta.x * 0.9f,
			posInParentRectTransform.y + ActionFingerLoc.sizeDelta.y * 0.9f);

		MainAnimator.Play("FTE2_2ActionFingerTapLoop");
		ActionAfterDelay(delegate () {
			AlphaTweenCanvas(ActionFinger, 1, 1, ref actionFingerTween);
		}, 1.5f);
		// Taps are ignored until OpenMenu is set after 1 second; the finger fades in at 1.5
		// seconds.
		AdvanceStateAfterDelay(TutState.OpenMenu, 1);
	}

	void CompleteTutorial()
	{
		TutorialController.MarkTutorialComplete(TutorialType.FTE4_chest);
		Analytics.LogTutorial(TutorialType.FTE4_chest);
		UIHUDController.Instance.ClearAllButtonStates();
		// Scheduled on GameLogic because this object is destroyed immediately after.
		GameLogic.Instance.StartCoroutineWithDelay(delegate {
			FTETutorial_5.CreateTutorial(true);
		}, 2f);
		KillTutorial();
	}

	void KillTutorial()
	{
		Destroy(gameObject);
	}

	void ActionAfterDelay(Action callback, float delay, TutState? stateCheck = null)
	{
		StartCoroutine(_actionAfterDelayRoutine(callback, delay, stateCheck));
	}

	void AdvanceStateAfterDelay(TutState toState, float delay, TutState? stateCheck = null)
	{
		StartCoroutine(_actionAfterDelayRoutine(delegate () { state = toState; }, delay, stateCheck));
	}

	/// <summary>
	/// Waits the delay, then runs the callback unless a stateCheck was given and the state has
	/// changed since.
	/// </summary>
	IEnumerator _actionAfterDelayRoutine(Action callback, float delay, TutState? stateCheck = null)
	{
		yield return new WaitForSeconds(delay);
		if (stateCheck != null && state != stateCheck) {
			yield break;
		}
		callback();
	}

	/// <summary>
	/// Cancelling first keeps two fades from fighting over the same canvas group; the new tween id
	/// is written back through the ref field.
	/// </summary>
	void AlphaTweenCanvas(CanvasGroup cg, float to, float time, ref int tweenTracker)
	{
		if (LeanTween.isTweening(tweenTracker)) {
			LeanTween.cancel(tweenTracker);
		}
		tweenTracker = LeanTween.alphaCanvas(cg, to, time).uniqueId;
	}
}
