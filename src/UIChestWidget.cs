/*
 * Shows one chest slot's state and runs the opening flow when the slot is tapped. The chestData
 * property finds the slot in ChestController's arrays from isFreeChest and chestIndex. Activate
 * and Deactivate attach UpdateView to that chest's timer and open events and to the controller's
 * chest-added event. Opening runs OpenChest, then CheckArtifactLimit, then CheckFreeChestDoubler,
 * then OpenChestFinal, and popups can pause the chain at the artifact-limit and doubler steps. The
 * doubler's ad path uses static AdsController events, and the static s_adWidget records which
 * widget may act on a completed ad.
 */
using System;
using System.Collections;
using UnityEngine;
using M8;
using I2.Loc;
using UnityEngine.UI;
using TMPro;

public class UIChestWidget : MonoBehaviour
{
	// Serialized.
	public GameObject emptyRoot;
	public GameObject readyRoot;
	public GameObject timerRoot;
	public TextMeshProUGUI timerText;
	public Image mainSprite;
	public Localize chestSizeTitleLoc;

	public UIPlayAnimation playIntroAnimComponent;

	//Properties.
	public bool isFreeChest;

	/// <summary>
	/// Index into ChestController.instance.freeChests when isFreeChest is set, otherwise into
	/// chests; chestData hides the widget when the index fits neither.
	/// </summary>
	public int chestIndex;

	// State.
	private ChestData.ChestState m_prevState;
	// The widget whose doubler ad was shown last; only it opens its chest when the ad completes.
	private static UIChestWidget s_adWidget;

	/// <summary>
	/// Call only while chestData resolves, since the event access dereferences it without a null
	/// check, and pair each call with Deactivate so no handlers stay on the chest.
	/// </summary>
	public void Activate()
	{
		chestData.OnTimerChangeEvent += UpdateView;
		chestData.OnChestOpenEvent += UpdateView;
		ChestController.instance.OnChestAdded += UpdateView;
	}

	public void Deactivate()
	{
		chestData.OnTimerChangeEvent -= UpdateView;
		chestData.OnChestOpenEvent -= UpdateView;
		ChestController.instance.OnChestAdded -= UpdateView;
	}

	public void UpdateView()
	{

		if(chestData == null) return;

		// Cancels a pending delayed hide from SetDisplayRootsActive, so a chest that refills
		// within the second is not hidden by the old coroutine.
		this.StopAllCoroutines();

		var hasChest = chestData.chestState != ChestData.ChestState.Empty;

		// When a filled slot empties, the empty root shows at once but the ready and timer roots
		// hide only after the one-second coroutine; coroutines need an active GameObject, so an
		// inactive widget skips that hide.
		if(m_prevState != ChestData.ChestState.Empty && !hasChest)
		{
			emptyRoot.SetActive(!hasChest);
			if(gameObject.activeInHierarchy)
			{
				StartCoroutine(SetDisplayRootsActive(hasChest));
			}
		}
		else
		{
			emptyRoot.SetActive(!hasChest);

			readyRoot.SetActive(hasChest);
			timerRoot.SetActive(hasChest);

			if(null != timerText && timerText.gameObject.activeSelf)
			{
				timerText.text = chestData.GetTimeStatusString();
			}

			if(chestData.chestState == ChestData.ChestState.Timer)
			{
				timerText.color = ResourceManager.skillOrange;
			}
			else if(chestData.chestState == ChestData.ChestState.Ready)
			{
				timerText.color = ResourceManager.skillGreen;
			}
			else
			{
				timerText.color = Color.white;
			}

			// The intro animation plays only on the Empty to Active transition, which depends on
			// m_prevState being stored at the end of every call.
			if(m_prevState == ChestData.ChestState.Empty && chestData.chestState == ChestData.ChestState.Active)
			{
				playIntroAnimComponent.PlaySpecifiedAnimation();
			}
		}

		var chestDisplayData = ChestController.instance.GetDisplayDataForSize(chestData.chestSize);

		if(null != mainSprite)
		{
			mainSprite.sprite = chestDisplayData.sprite;
		}

		if(null != chestSizeTitleLoc && chestSizeTitleLoc.gameObject.activeSelf)
		{
			// Builds the term from the size name, e.g. ChestSize.pumpkin gives
			// CHEST_OPEN/SHORTNAME_PUMPKIN.
			chestSizeTitleLoc.SetTerm("CHEST_OPEN/SHORTNAME_" + chestData.chestSize.ToString().ToUpper());
		}

		m_prevState = chestData.chestState;
	}

	private IEnumerator SetDisplayRootsActive(bool p_doShowChest)
	{
		// Keeps the ready and timer roots visible for one second after the slot empties.
		yield return new WaitForSeconds(1f);

		readyRoot.SetActive(p_doShowChest);
		timerRoot.SetActive(p_doShowChest);
		if(null != timerText && timerText.gameObject.activeSelf)
		{
			timerText.text = chestData.GetTimeStatusString();
		}
	}

	public void OnChestTap()
	{
		if(chestData == null) return;

		if(chestData.chestState == ChestData.ChestState.Empty)
		{
			UISimplePopup.CreatePopup("UI_POPUP/EMPTY_CHEST_SLOT_TITLE", "UI_POPUP/EMPTY_CHEST_SLOT_BODY", false);
		}
		else if(chestData.chestState == ChestData.ChestState.Ready)
		{
			// UpdateView runs right away, even if OpenChest stopped at a popup and the chest is
			// not open yet.
			OpenChest();
			UpdateView();
		}
		else
		{
			// The popup is shown first and then looked up to receive this chest's data.
			UIScreenManager.Instance.Show("ChestOpenPopup");
			var infoPopup = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();

			infoPopup.SetChestData(chestData);
		}
	}

	public void OpenChest()
	{
		if(chestData == null) return;
		
		CheckArtifactLimit();
	}

	private void CheckArtifactLimit()
	{
		if(chestData == null) return;

		// With 100 or more artifacts the player must confirm first; confirming a chest whose
		// isFreeChest flag is set goes to the doubler check, and any other chest goes straight to
		// OpenChestFinal.
		if(ArtifactController.instance.GetAllArtifacts().Count >= 100)
		{
			UISimplePopup.CreatePopup_TwoButton("UI_POPUP/ARTIFACT_MAX_TITLE", "UI_POPUP/ARTIFACT_MAX_BODY",
				false, () =>
				{
					if(chestData.isFreeChest)
					{
						CheckFreeChestDoubler();
					}
					else
					{
						OpenChestFinal();
					}
				});
		}
		else
		{
			CheckFreeChestDoubler();
		}
	}

	private void CheckFreeChestDoubler()
	{
		if(chestData == null) return;

		// Free sizes or flagged chests get the ad popup: its first action subscribes the ad
		// handlers and shows the ad, its second opens the chest without the ad.
		if(ChestController.IsFreeChest(chestData.chestSize) || chestData.isFreeChest)
		{
			UIScreenManager.Instance.Show("ChestDoublePopup");
			var popup = UIScreenManager.Instance.GetScreenComponent<UISimplePopup>();
			popup.SetupPopup("CHEST_OPEN/AD_DOUBLE_TITLE", "CHEST_OPEN/AD_DOUBLE_BODY",
				false, 
				() => 
				{
					// Clicks stay blocked until AdCleanup or OnAdClose unregisters the ChestAd
					// source.
					UIScreenManager.Instance.RegisterClickBlockSource("ChestAd");
					// Removing before adding keeps each handler subscribed at most once, even when
					// this widget requests another ad.
					AdsController.AdCompletedEvent -= OnAdSuccess;
					AdsController.AdClosedEvent -= OnAdClose;
					AdsController.AdFailedEvent -= AdCleanup;
					AdsController.AdCompletedEvent += OnAdSuccess;
					AdsController.AdClosedEvent += OnAdClose;
					AdsController.AdFailedEvent += AdCleanup;
					s_adWidget = this;
					AdsController.ShowAdForPlacement(AdsController.AdPlacements.ChestIncreaser);
				}, 
				() => 
				{
					OpenChestFinal();
				});
			popup.cancelButton.SetActive(true);
		}
		else
		{
			OpenChestFinal();
		}
	}

	private void OpenChestFinal()
	{
		if(chestData == null) return;

		// The chest opens through its data, then the screen manager returns to its root screen.
		chestData.OpenChest();	
		UIScreenManager.Instance.BackToRoot();
	}

	/// <summary>
	/// Undoes every subscription made before the ad and lifts the click block; it handles
	/// AdFailedEvent and also runs on success.
	/// </summary>
	private void AdCleanup()
	{
		AdsController.AdCompletedEvent -= OnAdSuccess;
		AdsController.AdClosedEvent -= OnAdClose;
		AdsController.AdFailedEvent -= AdCleanup;
		UIScreenManager.Instance.UnregisterClickBlockSource("ChestAd");
	}

	private void OnAdClose()
	{
		UIScreenManager.Instance.UnregisterClickBlockSource("ChestAd");
	}

	private void OnAdSuccess(AdsController.AdPlacements adPlacement)
	{
		// Ad events are shared, and a widget whose ad was closed early keeps its handlers, so only
		// this placement's completion of this widget's ad opens the chest.
		if(adPlacement == AdsController.AdPlacements.ChestIncreaser && s_adWidget == this)
		{
			AdCleanup();
			// Set before OpenChestFinal so it is already in place when the chest opens.
			GameData.chestRepeatRemaining = 1;
			OpenChestFinal();
		}
	}

	//Properties.

	private ChestData chestData
	{
		get
		{
			// A free-chest widget whose index is outside freeChests still falls through to the
			// chests range check. Out of range in both, the getter deactivates the widget as a
			// side effect and returns null, and callers that check for null return early.
			if(isFreeChest && chestIndex >= 0 && chestIndex < ChestController.instance.freeChests.Length)
			{
				return ChestController.instance.freeChests[chestIndex];
			}
			else if(chestIndex >= 0 && chestIndex < ChestController.instance.chests.Length)
			{
				return ChestController.instance.chests[chestIndex];
			}

			gameObject.SetActive(false);

			return null;
		}
	}
}
