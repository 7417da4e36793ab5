/*
 * Guides the player to upgrade the pickaxe. After an enable check it shows a tapping finger over
 * the HUD inventory location, and from 1 s on a screen click opens the inventory on its second
 * tab. One second later it moves the finger over that tab's upgrade button. A second click presses
 * that button for the player and completes the tutorial. The state parks in Wait between steps,
 * and delayed steps run through coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PickaxeUpgradeTutorial : MonoBehaviour {

	static readonly string prefabName = "PickaxeUpgradeTutorial";

	public GameObject screenBlocker = null;

	public RectTransform ParentRect;
	public RectTransform ActionFingerLoc;
	public CanvasGroup rootCG = null;
	public CanvasGroup ActionFinger = null;
	public Animation MainAnimator = null;

	/// <summary>
	/// Found on the pickaxe tab after the menu opens; stays null if the tab or button is missing.
	/// </summary>
	Button pickUpgradeButton = null;

	enum TutState {
		Wait,
		Init,
		OpenMenu,
		UpgradePick
	}

	TutState state = TutState.Init;

	int actionFingerTween = -1;

	public static bool CreateTutorial(bool force = false) {
		return UITutorialManager.Instance.ShowTutorial(prefabName, force);
	}

	void Update() {
		switch (state) {

			case TutState.Wait: break;

			// decide what we are going to tell them.
			case TutState.Init:
			{
				// Leaving Init first makes this setup run only once.
				state = TutState.Wait;
				if (!TutorialController.IsTutorialEnabled(TutorialType.PickaxeUpgrade)) {
					KillTutorial();
					break;
				}

				Vector2 loc = UIUtility.SwitchToRectTransform(UIHUDController.Instance.invLoc, ParentRect);
				// Offsets the finger by 90% of its size: a 100×100 finger over a location at (200,
				// 50) goes to (290, 140).
				ActionFingerLoc.anchoredPosition = new Vector2(
					loc.x + ActionFingerLoc.sizeDelta.x * 0.9f,
					loc.y + ActionFingerLoc.sizeDelta.y * 0.9f
				);
				MainAnimator.Play("FTE2_2ActionFingerTapLoop");
				AlphaTweenCanvas(ActionFinger, 1.0f, 1.0f, ref actionFingerTween);
				// Clicks are ignored for the first second while the finger fades in.
				AdvanceStateAfterDelay(TutState.OpenMenu, 1.0f);
			}
			break;
		}
	}

	public void ScreenClick() {
		switch (state) {
			case TutState.OpenMenu:
				// Parks in Wait so further clicks are ignored until the button lookup below
				// finishes 1 s later.
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0.0f, 0.5f, ref actionFingerTween);	
				UIScreenManager.Instance.Show("InventoryMenu");
				var tabbedWindow = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
				if (null != tabbedWindow) {
					tabbedWindow.ShowTabIndex(1);
				}
				ActionAfterDelay(() => {
					UIPickaxeInventoryTab pickInv = tabbedWindow.tabChildren[1].GetComponent<UIPickaxeInventoryTab>();
					if (null != pickInv) {
						pickUpgradeButton = pickInv.upgradeButton;
						if (null != pickUpgradeButton) {
							RectTransform rt = pickUpgradeButton.GetComponent<RectTransform>();
							if (null != rt) {
								Vector2 loc = UIUtility.SwitchToRectTransform(rt, ParentRect);
								// Smaller offsets than at the HUD: with size (100, 100) and the
								// button at (300, 40) the finger sits at (320, 120).
								ActionFingerLoc.anchoredPosition = new Vector2(
									loc.x + ActionFingerLoc.sizeDelta.x * 0.2f,
									loc.y + ActionFingerLoc.sizeDelta.y * 0.8f
								);
							}
						}
					}
					AlphaTweenCanvas(ActionFinger, 1.0f, 0.5f, ref actionFingerTween);
					// Set last, so the second click is only accepted once the finger has moved.
					state = TutState.UpgradePick;
				}, 1.0f);
				break;

			case TutState.UpgradePick:
				state = TutState.Wait;
				AlphaTweenCanvas(ActionFinger, 0.0f, 0.5f, ref actionFingerTween);
				if ((null != pickUpgradeButton)) {
					// The click on the overlay is forwarded as a press of the real upgrade button;
					// if the button wasn't found, the tutorial still completes.
					pickUpgradeButton.onClick.Invoke();
				}
				CompleteTutorial();
				break;
		}
	}

	void CompleteTutorial() {
		TutorialController.MarkTutorialComplete(TutorialType.PickaxeUpgrade);
		Analytics.LogTutorial ( TutorialType.PickaxeUpgrade );
		KillTutorial();
	}

	void KillTutorial() {
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// Pending coroutines stop when KillTutorial destroys this object.
	/// </summary>
	void ActionAfterDelay(System.Action callback, float delay, TutState? stateCheck = null) {
		StartCoroutine(_actionAfterDelayRoutine(callback, delay, stateCheck));
	}

	void AdvanceStateAfterDelay(TutState toState, float delay, TutState? stateCheck = null) {
		StartCoroutine(_actionAfterDelayRoutine(() => state = toState, delay, stateCheck));
	}

	IEnumerator _actionAfterDelayRoutine(System.Action callback, float delay, TutState? stateCheck = null) {
		yield return new WaitForSeconds(delay);
		if (null == stateCheck || state == stateCheck) {
			callback();
		}
	}

	void AlphaTweenCanvas(CanvasGroup cg, float to, float time, ref int tweenTracker) {
		if (LeanTween.isTweening(tweenTracker)) {
			LeanTween.cancel(tweenTracker);
		}
		tweenTracker = LeanTween.alphaCanvas(cg, to, time).uniqueId;
	}
}
