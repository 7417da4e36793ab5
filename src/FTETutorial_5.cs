/*
 * Runs the ability tutorial as a state machine polled from Update. It quits at once if the
 * tutorial is disabled. Otherwise it waits until an ability is unlocked, then after a delay points
 * a tapping finger at the player HUD location. The state parks in Wait between steps, and timed
 * steps run through coroutines that either set the state or run an action later. A click in
 * OpenMenu opens the equip menu on its second tab and completes the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FTETutorial_5 : MonoBehaviour {

	static readonly string prefabName = "FTETutorial_5";

	public GameObject screenBlocker = null;

	public RectTransform ParentRect;
	public RectTransform ActionFingerLoc;
	public CanvasGroup rootCG = null;
	public CanvasGroup ActionFinger = null;
	public Animation MainAnimator = null;

	UIAbilityTab abilityTab = null;
	UIAbilityInfoPopup infoPopup = null;
	Button equipButton = null;

	enum TutState {
		Wait,
		Init,
		WaitForAbilityUnlock,
		FingerToMenu,
		OpenMenu,
		OpenAbilityInfo,
		EquipButton,
		ChooseSlot
	}

	/// <summary>
	/// Starts in Init so the first Update runs the enable check.
	/// </summary>
	TutState state = TutState.Init;

	/// <summary>
	/// LeanTween id of the finger fade; -1 means no fade has started yet.
	/// </summary>
	int actionFingerTween = -1;

	public static bool CreateTutorial(bool force = false) {
		return UITutorialManager.Instance.ShowTutorial(prefabName, force);
	}

	void Update() {
		switch (state) {

			// Idle state: Update does nothing until a delayed callback or a click moves the state
			// on.
			case TutState.Wait: break;

			// decide what we are going to tell them.
			case TutState.Init:
			{
				// Leaving Init first means this block runs only once.
				state = TutState.Wait;
				if (!TutorialController.IsTutorialEnabled(TutorialType.FTE5_ability)) {
					KillTutorial();
					break;
				}

				// see if they've unlocked the ability...
				state = TutState.WaitForAbilityUnlock;
			}
			break;

			case TutState.WaitForAbilityUnlock:
			{
				AbilityType abilityType;
				// Polled every frame: the ability watched is PotionOfStrength if the player has
				// prestiged or biome index 3 is open, otherwise Drill.
				if (PrestigeController.Level > 0 || GameData.biomesUnlocked[3]) {
					abilityType = AbilityType.PotionOfStrength;
				} else {
					abilityType = AbilityType.Drill;
				}

				if (AbilityController.AbilityCollection[abilityType].IsUnlocked()) {
					state = TutState.Wait;
					// Parking in Wait stops this check from repeating while the 5 s delay runs.
					AdvanceStateAfterDelay(TutState.FingerToMenu, 5.0f);
				}
			} break;

			case TutState.FingerToMenu:
				state = TutState.Wait;
				Vector2 loc = UIUtility.SwitchToRectTransform(UIHUDController.Instance.playerLoc, ParentRect);
				// Offsets the finger by 90% of its own size from the player location; with size
				// (100, 100) and location (200, 50) it lands at (290, 140).
				ActionFingerLoc.anchoredPosition = new Vector2(
					loc.x + ActionFingerLoc.sizeDelta.x * 0.9f,
					loc.y + ActionFingerLoc.sizeDelta.y * 0.9f
				);
				MainAnimator.Play("FTE2_2ActionFingerTapLoop");
				ActionAfterDelay(() => {
					AlphaTweenCanvas(ActionFinger, 1.0f, 1.0f, ref actionFingerTween);
				}, 1.5f);
				// Timing: at 1.0 s clicks start to count and the blocker appears, and from 1.5 s
				// the finger fades in over 1 s.
				AdvanceStateAfterDelay(TutState.OpenMenu, 1.0f);
				ActionAfterDelay(() => {
					screenBlocker.SetActive(true);
				}, 1.0f);
				break;
		}
	}

	public void ScreenClick() {
		switch (state) {
			// Only OpenMenu and ChooseSlot react; clicks in any other state are ignored.
			case TutState.OpenMenu:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0.0f, 0.5f, ref actionFingerTween);	
				UIScreenManager.Instance.Show("PlayerEquipMenu");
				var tabbedWindow = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();

				if (null != tabbedWindow) {
					tabbedWindow.ShowTabIndex(1);
				}

				abilityTab = tabbedWindow.tabChildren[1].GetComponent<UIAbilityTab>();

				CompleteTutorial();
				
				break;

			case TutState.ChooseSlot:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0.0f, 0.5f, ref actionFingerTween);
				CompleteTutorial();
				break;
		}

	}

	/// <summary>
	/// Marks the tutorial done, logs it and resets the HUD button highlights before destroying this
	/// object.
	/// </summary>
	void CompleteTutorial() {
		TutorialController.MarkTutorialComplete(TutorialType.FTE5_ability);
		Analytics.LogTutorial ( TutorialType.FTE5_ability );
		UIHUDController.Instance.ClearAllButtonStates();
		KillTutorial();
	}

	void KillTutorial() {
		// Destroying the object also stops its pending delay coroutines, so queued steps never
		// fire afterwards.
		UnityEngine.Object.Destroy(gameObject);
	}

	void ActionAfterDelay(System.Action callback, float delay, TutState? stateCheck = null) {
		StartCoroutine(_actionAfterDelayRoutine(callback, delay, stateCheck));
	}

	void AdvanceStateAfterDelay(TutState toState, float delay, TutState? stateCheck = null) {
		StartCoroutine(_actionAfterDelayRoutine(() => state = toState, delay, stateCheck));
	}

	IEnumerator _actionAfterDelayRoutine(System.Action callback, float delay, TutState? stateCheck = null) {
		yield return new WaitForSeconds(delay);
		// With stateCheck set, the callback runs only if the state still matches after the delay;
		// without it the callback always runs.
		if (null == stateCheck || state == stateCheck) {
			callback();
		}
	}

	void AlphaTweenCanvas(CanvasGroup cg, float to, float time, ref int tweenTracker) {
		// Cancelling the running tween first keeps a fade-out from competing with an unfinished
		// fade-in; the new id is written back through tweenTracker.
		if (LeanTween.isTweening(tweenTracker)) {
			LeanTween.cancel(tweenTracker);
		}
		tweenTracker = LeanTween.alphaCanvas(cg, to, time).uniqueId;
	}
}
