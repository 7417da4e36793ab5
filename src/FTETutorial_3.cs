/*
 * Runs a skill-unlock tutorial as a state machine on a MonoBehaviour. Update handles the polling
 * states: it waits for a pick count, then for the skill popup. ScreenClick handles the tap-driven
 * states. Each state sets Wait first, and a delayed coroutine callback later writes the next
 * state, so taps and frames during a delay do nothing. Each step moves ActionFingerLoc next to a
 * button found through the HUD or the open screens, fades ActionFinger in or out, and on the next
 * tap invokes that button's onClick. Completion marks the tutorial done, logs it, schedules
 * FTETutorial_4 and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FTETutorial_3 : MonoBehaviour
{
	public GameObject screenBlocker = null;
	public RectTransform ParentRect = null;
	public RectTransform ActionFingerLoc = null;
	public CanvasGroup rootCG = null;
	public CanvasGroup TapFingerCorner = null;
	public CanvasGroup ActionFinger = null;
	public Animation MainAnimator = null;
	public CanvasGroup PicksProgressCG = null;
	public I2.Loc.LocalizationParamsManager collectParam = null;
	public UIBarFill ProgressBarFill = null;

	static readonly string prefabName = "FTETutorial_3";
	/// <summary>
	/// Wait is the parking state: neither Update nor ScreenClick reacts to it, so only a delayed
	/// callback moves the machine out of it.
	/// </summary>
	enum TutState : int { Wait, Init, CheckPicksTarget, WaitForMenuClose, OpenMenu, BuyPoint, FingerToIdleTree, OpenIdleTree, FingerToHopperSkill, OpenSkillInfo, SkillPopupActive, SkillUnlock }
	TutState state = TutState.Init;
	/// <summary>
	/// When true, Update hides rootCG while any non-root screen is open and shows it otherwise;
	/// Start turns this off in landscape, and it is turned off again once the pick target is
	/// reached.
	/// </summary>
	bool alphaChecksOn = true;
	/// <summary>
	/// Pick count the player must reach; Init raises it so at least 20 more picks are always
	/// needed.
	/// </summary>
	double picksTarget = 100;
	UISkillTab skillTab = null;
	Button buyPointButton = null;
	Button idleTreeButton = null;
	Button hopperSkillButton = null;
	Button skillUnlockButton = null;
	/// <summary>
	/// Last pick count drawn on the bar, so the bar is only refreshed when the count changes.
	/// </summary>
	double picksHolder = 0;

	/// <summary>
	/// LeanTween ids per canvas group, -1 meaning none yet; AlphaTweenCanvas uses them to cancel a
	/// running fade before starting a new one on the same group.
	/// </summary>
	int actionFingerTween = -1;
	int fingerCornerTween = -1;
	int progressAreaTween = -1;

	public static bool CreateTutorial(bool force = false)
	{
		// The prefab name and the force flag go to UITutorialManager, which returns the bool
		// result.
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
				// A disabled tutorial destroys itself without showing anything.
				if (!TutorialController.IsTutorialEnabled(TutorialType.FTE3_skill)) {
					state = TutState.Wait;
					KillTutorial();
					return;
				}
				// If the hopper skill is already unlocked, the tutorial counts as done and is
				// never shown.
				if (GameData.hopperUnlocked) {
					state = TutState.Wait;
					TutorialController.MarkTutorialComplete(TutorialType.FTE3_skill);
					KillTutorial();
					return;
				}
				// Player, chest, biome and settings HUD buttons stay disabled until the tutorial
				// clears them; the player button is freed once the finger points at it.
				UIHUDController.Instance.SetButtonStatus(UIHUDController.MenuButtonDisabledState.Player | UIHUDController.MenuButtonDisabledState.Chest | UIHUDController.MenuButtonDisabledState.Biome | UIHUDController.MenuButtonDisabledState.Settings);
				// Example: with 90 picks, 110 >= 100, so the target becomes 110; with 50 picks the
				// target stays 100.
				if (GameData.currentPicks + 20 >= picksTarget) {
					picksTarget = GameData.currentPicks + 20;
				}
				collectParam.SetParameterValue(Localizer.NUM_KEY, UIPickCount.CreatePicksString(picksTarget), true);
				state = TutState.CheckPicksTarget;
				AlphaTweenCanvas(PicksProgressCG, 1, 1, ref progressAreaTween);
				// The corner hint fades in only if the state is still CheckPicksTarget after 20
				// seconds, that is, if the target has not been reached yet.
				ActionAfterDelay(delegate () {
					AlphaTweenCanvas(TapFingerCorner, 1, 1, ref fingerCornerTween);
				}, 20, TutState.CheckPicksTarget);
				break;
			case TutState.CheckPicksTarget:
				if (GameData.currentPicks >= picksTarget) {
					// In portrait, a menu open over the HUD would cover the player button, so the
					// check waits until the menu closes.
					if (UIScreenManager.Instance.HasActiveNonRootScreen() && !GUIextensions.IsLandscape) {
						state = TutState.WaitForMenuClose;
						break;
					}
					state = TutState.Wait;
					screenBlocker.SetActive(true);
					// Alpha checks are stopped so the overlay stays visible from here on, even
					// over menus.
					alphaChecksOn = false;
					rootCG.alpha = 1;

					ProgressBarFill.SetBarFillPercent(1);
					if (TapFingerCorner.alpha > 0) {
						AlphaTweenCanvas(TapFingerCorner, 0, 1, ref fingerCornerTween);
					}
					AlphaTweenCanvas(PicksProgressCG, 0, 1.5f, ref progressAreaTween);

					Vector2 posInParentRectTransform = UIUtility.SwitchToRectTransform(UIHUDController.Instance.playerLoc, ParentRect);
					ActionFingerLoc.anchoredPosition = new Vector2(
						posInParentRectTransform.x + ActionFingerLoc.sizeDelta.x * 0.9f,
						posInParentRectTransform.y + ActionFingerLoc.sizeDelta.y * 0.9f);

					MainAnimator.Play("FTE2_2ActionFingerTapLoop");
					ActionAfterDelay(delegate () {
						AlphaTweenCanvas(ActionFinger, 1, 1, ref actionFingerTween);
						UIHUDController.Instance.ClearButtonState(UIHUDController.MenuButtonDisabledState.Player);
					}, 1.5f);
					// Taps are ignored until OpenMenu is set after 1 second; the finger itself
					// fades in at 1.5 seconds.
					AdvanceStateAfterDelay(TutState.OpenMenu, 1);
				} else if (picksHolder != GameData.currentPicks) {
					picksHolder = GameData.currentPicks;
					// Example: 55 picks against a target of 110 fills the bar to 0.5.
					ProgressBarFill.SetBarFillPercent((float)(picksHolder / picksTarget));
				}
				break;
			case TutState.WaitForMenuClose:
				if (!UIScreenManager.Instance.HasActiveNonRootScreen()) {
					state = TutState.CheckPicksTarget;
				}
				break;
			// ScreenClick sets this state after tapping the hopper skill; the 1-second delay lets
			// the info popup open before its upgrade button is looked up.
			case TutState.SkillPopupActive:
				state = TutState.Wait;
				ActionAfterDelay(delegate () {
					UISkillInfoPopup infoPopup = UIScreenManager.Instance.GetScreenComponent<UISkillInfoPopup>();
					if (infoPopup != null) {
						skillUnlockButton = infoPopup.upgradeButton;
						if (skillUnlockButton != null) {
							RectTransform rt = skillUnlockButton.GetComponent<RectTransform>();
							if (rt != null) {
								Vector2 posInParentRectTransform = UIUtility.SwitchToRectTransform(rt, ParentRect);
								ActionFingerLoc.anchoredPosition = new Vector2(
									posInParentRectTransform.x + ActionFingerLoc.sizeDelta.x * 0.6f,
									posInParentRectTransform.y + ActionFingerLoc.sizeDelta.y * 0.8f);
							}
						}
					}
					AlphaTweenCanvas(ActionFinger, 1, 0.5f, ref actionFingerTween);
					// SkillUnlock is set even if no button was found, so the next tap still
					// completes the tutorial.
					state = TutState.SkillUnlock;
				}, 1f);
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
	}

	/// <summary>
	/// Public entry for a tap on the overlay; only the tap-driven states respond, and the goto
	/// cases chain steps without waiting for another tap.
	/// </summary>
	public void ScreenClick()
	{
		switch (state) {
			case TutState.OpenMenu:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0, 0.5f, ref actionFingerTween);
				UIScreenManager.Instance.Show("PlayerEquipMenu");
				UITabbedWindow tabWindow = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
				if (null != tabWindow) {
					tabWindow.ShowTabIndex(0);
					skillTab = tabWindow.tabChildren[0].GetComponent<UISkillTab>();
				}
				// The buy-point step runs when the next point is affordable or no points are
				// pending; otherwise the flow jumps straight to the idle tree tab.
				if (SkillController.Instance.NextSkillPointCost <= GameData.currentPicks || GameData.skillPointsPending <= 0) {
					ActionAfterDelay(delegate () {
						if (skillTab != null) {
							buyPointButton = skillTab.UnlockButton;
							if (buyPointButton != null) {
								RectTransform rt = buyPointButton.GetComponent<RectTransform>();
								if (rt != null) {
									Vector2 posInParentRectTransform = UIUtility.SwitchToRectTransform(rt, ParentRect);
									ActionFingerLoc.anchoredPosition = new Vector2(
										posInParentRectTransform.x + ActionFingerLoc.sizeDelta.x * 0.2f,
										posInParentRectTransform.y + ActionFingerLoc.sizeDelta.y * 0.8f);
								}
							}
						}
						AlphaTweenCanvas(ActionFinger, 1, 0.5f, ref actionFingerTween);
						state = TutState.BuyPoint;
					}, 1f);
					break;
				}
				goto case TutState.FingerToIdleTree;
			case TutState.BuyPoint:
				AlphaTweenCanvas(ActionFinger, 0, 0.5f, ref actionFingerTween);
				if (buyPointButton != null) {
					// Invoking onClick performs the purchase for the player, because the overlay
					// takes the actual tap.
					buyPointButton.onClick.Invoke();
				}
				goto case TutState.FingerToIdleTree;
			case TutState.FingerToIdleTree:
				state = TutState.Wait;
				ActionAfterDelay(delegate () {
					// The skill tab is looked up again when the menu path did not find it, so the
					// finger can still be placed.
					if (skillTab == null) {
						UIScreenManager.Instance.Show("PlayerEquipMenu");
						UITabbedWindow tabWin = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
						if (null != tabWin) {
							tabWin.ShowTabIndex(0);
							skillTab = tabWin.tabChildren[0].GetComponent<UISkillTab>();
						}
					}
					// Tree tab index 2 needs at least three buttons; without it, the finger
					// reappears at its previous position.
					if (skillTab != null && skillTab.TreeTabButtons.Length > 2) {
						idleTreeButton = skillTab.TreeTabButtons[2];
						if (idleTreeButton != null) {
							RectTransform rt = idleTreeButton.GetComponent<RectTransform>();
							if (rt != null) {
								Vector2 posInParentRectTransform = UIUtility.SwitchToRectTransform(rt, ParentRect);
								ActionFingerLoc.anchoredPosition = new Vector2(
									posInParentRectTransform.x + ActionFingerLoc.sizeDelta.x * 0.8f,
									posInParentRectTransform.y + ActionFingerLoc.sizeDelta.y * 0.8f);
							}
						}
					}
					AlphaTweenCanvas(ActionFinger, 1, 0.5f, ref actionFingerTween);
					state = TutState.OpenIdleTree;
				}, 1f);
				break;
			case TutState.OpenIdleTree:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0, 0.5f, ref actionFingerTween);
				if (idleTreeButton != null) {
					idleTreeButton.onClick.Invoke();
				}
				goto case TutState.FingerToHopperSkill;
			case TutState.FingerToHopperSkill:
				state = TutState.Wait;
				ActionAfterDelay(delegate () {
					if (skillTab == null) {
						UIScreenManager.Instance.Show("PlayerEquipMenu");
						UITabbedWindow tabWin = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
						if (null != tabWin) {
							tabWin.ShowTabIndex(0);
							skillTab = tabWin.tabChildren[0].GetComponent<UISkillTab>();
						}
					}
					if (skillTab != null) {
						// Unlike the tree tab lookup, trees[2] is used without a length check.
						hopperSkillButton = skillTab.trees[2].GetTopMiddleSkillButton();
						if (hopperSkillButton != null) {
							RectTransform rt = hopperSkillButton.GetComponent<RectTransform>();
							if (rt != null) {
								Vector2 posInParentRectTransform = UIUtility.SwitchToRectTransform(rt, ParentRect);
								ActionFingerLoc.anchoredPosition = new Vector2(
									posInParentRectTransform.x + ActionFingerLoc.sizeDelta.x * 0.8f,
									posInParentRectTransform.y + ActionFingerLoc.sizeDelta.y * 0.8f);
							}
						}
					}
					AlphaTweenCanvas(ActionFinger, 1, 0.5f, ref actionFingerTween);
					state = TutState.OpenSkillInfo;
				}, 1f);
				break;
			case TutState.OpenSkillInfo:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0, 0.5f, ref actionFingerTween);
				if (hopperSkillButton != null) {
					hopperSkillButton.onClick.Invoke();
				}
				// Update picks up SkillPopupActive on the next frame and locates the upgrade
				// button.
				state = TutState.SkillPopupActive;
				break;
			case TutState.SkillUnlock:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0, 0.5f, ref actionFingerTween);
				if (skillUnlockButton != null) {
					skillUnlockButton.onClick.Invoke();
				}
				CompleteTutorial();
				break;
		}
	}

	/// <summary>
	/// The next tutorial is scheduled on GameLogic rather than on this object, because KillTutorial
	/// destroys this object right after.
	/// </summary>
	void CompleteTutorial()
	{
		TutorialController.MarkTutorialComplete(TutorialType.FTE3_skill);
		Analytics.LogTutorial(TutorialType.FTE3_skill);
		UIHUDController.Instance.ClearAllButtonStates();
		GameLogic.Instance.StartCoroutineWithDelay(delegate {
			FTETutorial_4.CreateTutorial(true);
		}, 3f);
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
		// The lambda captures toState, so the state written is the one passed in, whatever happens
		// during the delay.
		StartCoroutine(_actionAfterDelayRoutine(delegate () { state = toState; }, delay, stateCheck));
	}

	/// <summary>
	/// Waits the delay, then runs the callback unless a stateCheck was given and the state has
	/// changed since; coroutines on this object stop when it is destroyed.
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
