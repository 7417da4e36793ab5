/*
 * Shows details for a chest and drives its unlock and purchase actions. It works in two modes:
 * SetChestData binds an owned chest and listens to its timer event so the countdown refreshes,
 * while SetIAPChestSize clears the chest and shows a size offered for purchase. UpdateView
 * rebuilds the whole display for the current mode, including drop lines, price and buttons, and
 * then fades the canvas in if it is hidden. The button handlers start a timer, may unlock
 * instantly, spend runic dust or ender pearls, or turn to an IAP purchase when runic is short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using M8;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;


public class UIChestInfoPopup : UIScreenManager.UIScreen
{
  public CanvasGroup rootCanvas;
  public RectTransform layoutRoot;
  public LayoutGroup layoutGroup;
  public Image chestIcon;
  public Image runicIcon;
  public Image seasonalIcon;
  public Sprite runicSprite;
  public Sprite enderSprite;
  public TextMeshProUGUI runicCostText;
  public TextMeshProUGUI openNowRunic;
  public TextMeshProUGUI startUnlockText;
  public Localize chestNameLoc;
  public Localize chestDescLoc;
  public Localize unlockTimeLoc;
  public LocalizationParamsManager unlockTimeLocParam;
  public Button runicOpenNowButton;
  public Button startCountdownButton;

  public GameObject guaranteeDropsArea;
  public UIChestDropInfoLine g_blockLine;
  public UIChestDropInfoLine g_rareBlockLine;
  public UIChestDropInfoLine g_abilLine;
  public UIChestDropInfoLine g_artLine;
  public UIChestDropInfoLine g_specificBlockLine;
  public UIChestDropInfoLine g_seasonlLine;



  public GameObject maybeDropsArea;
  public UIChestDropInfoLine m_blockLine;
  public UIChestDropInfoLine m_rareBlockLine;
  public UIChestDropInfoLine m_abilLine;
  public UIChestDropInfoLine m_artLine;
  public UIChestDropInfoLine m_specificBlockLine;
  public UIChestDropInfoLine m_seasonlLine;
  public UIChestDropInfoLine m_pickLine;
  public UIChestDropInfoLine m_runicLine;



  private ChestData m_targetChest;
  private ChestSize m_targetSize;
  private string m_unlockTimeTerm;

  protected void Awake()
  {
    // Starts invisible so that DelayTransitionIn's fade-in runs on the first UpdateView.
    rootCanvas.alpha = 0;
    // The unlock time's own term, put back after a chest that shows no unlock time.
    m_unlockTimeTerm = unlockTimeLoc.Term;
  }

  public override void Hide()
  {
    try
    {
      // Resetting alpha to zero lets the next UpdateView fade the popup in again.
      rootCanvas.alpha = 0;
      base.Hide();
    }
    catch
    {

    }
  }

  public override void Show()
  {
    base.Show();
    AudioManager.Play(ResourceManager.AudioLabel.DetailPopup);
  }

  void OnDisable()
  {
    if (m_targetChest != null)
      m_targetChest.OnTimerChangeEvent -= OnChestTimer;
  }

  public void SetChestData(ChestData p_data)
  {
    // The previous chest's handler is removed first, so handlers never pile up while the popup
    // stays enabled.
    if (m_targetChest != null)
      m_targetChest.OnTimerChangeEvent -= OnChestTimer;
    m_targetChest = p_data;
    m_targetChest.OnTimerChangeEvent += OnChestTimer;
    UpdateView();
  }

  public void SetIAPChestSize(ChestSize p_size)
  {
    // Clearing the chest switches UpdateView into purchase-menu mode; its handler goes with it.
    if (m_targetChest != null)
      m_targetChest.OnTimerChangeEvent -= OnChestTimer;
    m_targetChest = null;
    m_targetSize = p_size;
    UpdateView();
  }

  public void UpdateView()
  {
    // A bound chest decides the size; with no bound chest, the size from SetIAPChestSize is used.
    ChestSize targetSize = (m_targetChest != null) ? m_targetChest.chestSize : m_targetSize;

    ChestDropData dropData = GameBalance.gameBalance.ChestDef.ChestDropsBySize[targetSize];
    bool isFreeChest = ChestController.IsFreeChest(targetSize);
    bool isCountingChest = (m_targetChest != null && m_targetChest.chestState == ChestData.ChestState.Timer);
    // Free chests hide the open-now button, and the open-now label appears only for an owned
    // chest.
    runicOpenNowButton.gameObject.SetActive(!isFreeChest);
    openNowRunic.gameObject.SetActive(null != m_targetChest);
    ChestDisplayData displayData = ChestController.instance.GetDisplayDataForSize(targetSize);
    chestIcon.sprite = displayData.sprite;
    // Free chests other than the basic free size get the active season badge; other chests hide it.
    seasonalIcon.gameObject.SetActive(false);
    if (isFreeChest && targetSize != ChestSize.free && GameData.ACTIVE_SEASON != 0)
    {
      seasonalIcon.sprite = GameData.activeSeasonImage;
      seasonalIcon.gameObject.SetActive(true);
    }

    chestNameLoc.SetTerm(Localizer.GetTermKey(targetSize));
    chestDescLoc.SetTerm("CHEST_OPEN/DESCRIPTION_" + targetSize.ToString().ToUpper());

    //calculate total unlock time for display (if is timer based)
    if (m_targetChest != null)
    {
      unlockTimeLoc.SetTerm(m_unlockTimeTerm);
      // A running timer shows its live countdown; an idle paid chest shows its full unlock
      // duration (for example, 5400 seconds as 01:30:00); a free chest shows no unlock time.
      if (m_targetChest.chestState == ChestData.ChestState.Timer)
      {
        unlockTimeLocParam.SetParameterValue(Localizer.NUM_KEY, m_targetChest.GetTimeCountdownString());
      }
      else if (!m_targetChest.isFreeChest)
      {
        TimeSpan unlockDuration = TimeSpan.FromSeconds(dropData.UNLOCK_DURATION);
        unlockTimeLocParam.SetParameterValue(Localizer.NUM_KEY, string.Format("{0:D2}:{1:D2}:{2:D2}", unlockDuration.Hours, unlockDuration.Minutes, unlockDuration.Seconds));
      }
      else
      {
        unlockTimeLoc.SetTerm(Localizer.EMPTY_TERM);
      }
    }
    else
    {
      unlockTimeLoc.SetTerm(Localizer.EMPTY_TERM);
    }

    // Fills in the countdown at once instead of waiting for the next timer event; it does nothing
    // unless the chest is counting.
    OnChestTimer();

    // Guaranteed drops are listed only for IAP chests, while the possible-drops area is shown for
    // every chest.
    if (ChestController.IsIAPChest(targetSize))
    {
      guaranteeDropsArea.SetActive(true);
      maybeDropsArea.SetActive(true);
    }
    else
    {
      guaranteeDropsArea.SetActive(false);
      maybeDropsArea.SetActive(true);
    }

    //guarantees
    if (guaranteeDropsArea.activeSelf)
    {
      g_blockLine.UpdateView(targetSize);
      g_rareBlockLine.UpdateView(targetSize);
      g_abilLine.UpdateView(targetSize);
      g_artLine.UpdateView(targetSize);
      g_specificBlockLine.UpdateView(targetSize);
      g_seasonlLine.UpdateView(targetSize);
    }
    //maybe
    if (maybeDropsArea.activeSelf)
    {
      // Each possible-drop line is given its guaranteed counterpart; those g_ lines are refreshed
      // just above only when the guarantee area is active.
      m_blockLine.UpdateMaybeViewBasedOnGuarantee(targetSize, g_blockLine);
      m_rareBlockLine.UpdateMaybeViewBasedOnGuarantee(targetSize, g_rareBlockLine);
      m_abilLine.UpdateMaybeViewBasedOnGuarantee(targetSize, g_abilLine);
      m_artLine.UpdateMaybeViewBasedOnGuarantee(targetSize, g_artLine);
      m_specificBlockLine.UpdateMaybeViewBasedOnGuarantee(targetSize, g_specificBlockLine);
      m_seasonlLine.UpdateMaybeViewBasedOnGuarantee(targetSize, g_seasonlLine);

      m_pickLine.UpdateView(targetSize);
      m_runicLine.UpdateView(targetSize);

      // When both the pick and runic lines show, but the specific-block and seasonal lines are not
      // both shown, the specific-block line's own transform is moved to the end of its sibling
      // order.
      if (m_pickLine.isActiveAndEnabled && m_runicLine.isActiveAndEnabled)
      {
        if (m_specificBlockLine.isActiveAndEnabled && m_seasonlLine.isActiveAndEnabled)
        {
          //SKIP
        }
        else
        {
          var lineToBottom = m_specificBlockLine.GetComponentInParent<Transform>();
          if (lineToBottom != null)
            lineToBottom.SetAsLastSibling();
        }
      }

    }


    bool isMenuChest = (null == m_targetChest);
    // The start button appears only for an owned, non-free chest whose timer isn't running. When
    // no timer slot is free, it stays visible but non-interactable, with the max-unlock label.
    bool showStartCountdownButton = (!isMenuChest) && !isFreeChest && !isCountingChest;
    startCountdownButton.gameObject.SetActive(showStartCountdownButton);
    startCountdownButton.interactable = ChestController.instance.CanStartChestTimer();

    if (showStartCountdownButton)
    {
      bool reachedCap = !ChestController.instance.CanStartChestTimer();
      string termStr = reachedCap ? "CHEST_OPEN/UNLOCK_MAX" : "CHEST_OPEN/START_UNLOCK";
      startUnlockText.text = ScriptLocalization.Get(termStr);
    }


    if (!isMenuChest)
    {
      //we are an actual chest from the chest menu

      if (GetRunicCostForTimeRemaining() <= 0 && m_targetChest.chestState == ChestData.ChestState.Timer)
      {
        runicCostText.text = "FREE";
        runicIcon.enabled = false;
      }
      else
      {
        runicCostText.text = GetRunicCostForTimeRemaining().ToString();
        runicIcon.enabled = true;
      }
      runicIcon.sprite = runicSprite;
    }
    else
    {
      //this is a menu display for a new chest IAP
      bool isPearlChest = (m_targetSize == ChestSize.ender);
      runicIcon.enabled = true;
      if (isPearlChest)
      {
        runicCostText.text = GameBalance.gameBalance.enderChestCost.ToString();
      }
      else
        runicCostText.text = ChestController.instance.GetRunicCostForIAPChestSize(m_targetSize).ToString();

      runicIcon.sprite = (isPearlChest) ? enderSprite : runicSprite;
    }


    // Started on every call, but it only animates while the canvas is still invisible.
    StartCoroutine(DelayTransitionIn());
  }


  public void OnStartUnlockButton()
  {
    ChestData chest = m_targetChest;
    bool isFree = chest.isFreeChest;
    // Only an Active, not yet counting, paid chest can start unlocking; chests in other states are
    // left as they are.
    if (chest.chestState == ChestData.ChestState.Active && !isFree)
    {
      if (ChestController.instance.CanStartChestTimer())
      {

        if (StatController.CalculatedStats[Stat.ChestInstantUnlockChance] > 0)
        {
          // The stat is a percentage: a value of 25 gives 0.25, and a NextDouble roll at or below
          // that opens the chest at once instead of starting its timer.
          double instantUnlockChance = StatController.CalculatedStats[Stat.ChestInstantUnlockChance] / 100.0f;
          if (ResourceManager.rand.NextDouble() <= instantUnlockChance)
          {
            //Instant Unlock
            AudioManager.Play(ResourceManager.AudioLabel.ChestInstantUnlock);
            if (chest.chestState == ChestData.ChestState.Active || chest.chestState == ChestData.ChestState.Timer)
              chest.ForceToOpen(); //prepare timestamp of latest ob

            chest.OpenChest();
            UpdateView();
            Hide();
            return;
          }
        }
        //Normal Unlock
        AudioManager.Play(ResourceManager.AudioLabel.ChestStartUnlock);
        chest.StartChestTimer();
        UpdateView();
        GameData.CheckForNotifPrompt();
        Hide();
      }
      else
      {
        // With no free timer slot, the player is told the slot limit and the popup closes.
        UISimplePopup.CreatePopupWithParam("UI_POPUP/MAX_CHEST_SLOTS_TITLE", "UI_POPUP/MAX_CHEST_SLOTS_BODY", Localizer.NUM_KEY, ChestController.MAX_TIMER_SLOTS.ToString());
        Hide();
      }
    }
  }

  public void OnRunicOpenNowButton()
  {
    // No bound chest means purchase mode: the ender size costs pearls, and every other size costs
    // runic dust.
    if (m_targetChest == null)
    {
      if (m_targetSize == ChestSize.ender)
      {
        if (EnderPearls.Spend(GameBalance.gameBalance.enderChestCost, "ender_chest"))
        {
          ChestController.instance.StartChestOpen(ChestSize.ender, false);
          Hide();
        }
        else
        {
          UISimplePopup.CreatePopup("UI_POPUP/NOT_ENOUGH_ENDER_TITLE", "UI_POPUP/NOT_ENOUGH_ENDER_BODY");
        }
      }
      else
      {
        // With 100 or more artifacts, the player first sees a two-button popup whose confirm
        // action makes the purchase; below that count, the purchase goes straight through.
        if (ArtifactController.instance.GetAllArtifacts().Count >= 100)
        {
          UISimplePopup.CreatePopup_TwoButton("UI_POPUP/ARTIFACT_MAX_TITLE", "UI_POPUP/ARTIFACT_MAX_BODY", false,
            () => { SpendRunicToBuyChest(); },
            null, string.Empty, string.Empty, true, false, string.Empty, string.Empty);
        }
        else
        {
          SpendRunicToBuyChest();
        }
      }
    }
    else
    {
      
      // The same artifact-count confirmation comes before an owned chest is opened early.
      if (ArtifactController.instance.GetAllArtifacts().Count >= 100)
      {
        UISimplePopup.CreatePopup_TwoButton("UI_POPUP/ARTIFACT_MAX_TITLE", "UI_POPUP/ARTIFACT_MAX_BODY", false,
          () => { SpendRunicToEarlyOpenChest(); },
          null, string.Empty, string.Empty, true, false, string.Empty, string.Empty);
      }
      else
      {
        SpendRunicToEarlyOpenChest();
      }
    }
  }

  private void SpendRunicToEarlyOpenChest()
  {
    // A positive cost is spent as runic dust tagged with the chest size; if the spend fails, a
    // popup offers to buy more through OnBuyMoreRunic.
    if (GetRunicCostForTimeRemaining() > 0)
    {
      if (RunicDust.Spend(GetRunicCostForTimeRemaining(), "ChestEarlyOpen-" + m_targetChest.chestSize.ToString()))
      {
        OpenTargetChest();
        Hide();
      }
      else
      {
        UISimplePopup.CreatePopup_TwoButton("UI_POPUP/NOT_ENOUGH_RUNIC_TITLE", "UI_POPUP/NOT_ENOUGH_RUNIC_BODY", true,
          OnBuyMoreRunic, null, string.Empty, string.Empty, true, true, string.Empty, string.Empty);
      }
    }
    else
    {
      OpenTargetChest(); //runic cost was zero, we're free to open
    }

    Hide();
  }


  private void SpendRunicToBuyChest()
  {
    if (RunicDust.Spend(ChestController.instance.GetRunicCostForIAPChestSize(m_targetSize), Localizer.GetTermKey(m_targetSize)))
    {
      // A successful spend grants a chest of that size; the spend is tagged with the size's term
      // key.
      GameData.AwardIAPChest(m_targetSize);
      Hide();
    }
    else
    {
      UISimplePopup.CreatePopup_TwoButton("UI_POPUP/NOT_ENOUGH_RUNIC_TITLE", "UI_POPUP/NOT_ENOUGH_RUNIC_BODY", true, OnBuyMoreRunic, null, string.Empty, string.Empty, true, true, string.Empty, string.Empty);
    }
  }

  private void OnBuyMoreRunic()
  {
    int playerRunic = RunicDust.GetCount();
    // The shortfall uses the same price the failed spend used: the remaining-time cost for an
    // owned chest, or the IAP size price otherwise.
    int runicCost = (m_targetChest != null) ? GetRunicCostForTimeRemaining() : ChestController.instance.GetRunicCostForIAPChestSize(m_targetSize);
    int missingRunicCount = runicCost - playerRunic;

    //loop all IAPS to find smallest amount giving equal or more runic than the missing runic
    int iapCount = System.Enum.GetNames(typeof(Struts.IAP)).Length;
    int chosenPackRunic = Struts.RunicRewardForIAP(Struts.IAP.RunicXXLarge);
    Struts.IAP runicIAP = Struts.IAP.RunicXXLarge;
    // Walks every IAP enum value by index and keeps the smallest runic reward that still covers
    // the shortfall. For example, with rewards of 100, 300 and 1000 and 250 missing, the 300 pack
    // wins. If no smaller pack covers the gap, XXLarge stays chosen.
    for (int i = 0; i < iapCount; i++)
    {
      int packRunic = Struts.RunicRewardForIAP((Struts.IAP)i);
      if (packRunic < chosenPackRunic && packRunic >= missingRunicCount)
      {
        chosenPackRunic = packRunic;
        runicIAP = (Struts.IAP)i;
      }
    }

    // A purchase is only attempted when the network is reachable; the popup closes either way.
    if (Application.internetReachability != NetworkReachability.NotReachable)
    {
      IAPController.Purchase(runicIAP);
    }
    else
    {
      UISimplePopup.CreatePopup("UI_POPUP/ERROR_NET_TITLE", "UI_POPUP/ERROR_NET_BODY");
    }
    Hide();
  }

  void OpenTargetChest()
  {

    // Chests that are Active or on a Timer are forced open before OpenChest; chests in any other
    // state go straight to OpenChest.
    if (m_targetChest.chestState == ChestData.ChestState.Active || m_targetChest.chestState == ChestData.ChestState.Timer)
      m_targetChest.ForceToOpen(); //prepare timestamp of latest ob

    m_targetChest.OpenChest();

  }


  /// <summary>
  /// Handles the timer event and is also called from UpdateView; it refreshes the countdown
  /// parameter only while the bound chest is counting.
  /// </summary>
  private void OnChestTimer()
  {
    if (m_targetChest != null && m_targetChest.chestState == ChestData.ChestState.Timer)
    {
      unlockTimeLocParam.SetParameterValue(Localizer.NUM_KEY, m_targetChest.GetTimeCountdownString());
    }
  }


  int GetRunicCostForTimeRemaining()
  {
    //one runic per 12 minutes remaining
    int secondsRemaining = (m_targetChest.chestState == ChestData.ChestState.Timer) ? m_targetChest.remainDurationSeconds : m_targetChest.GetTotalUnlockDuration();
    // The remaining seconds, or the full duration when the chest isn't counting, are divided by
    // SECONDS_PER_RUNIC and rounded to the nearest whole number. So 2.6 becomes 3, while 0.3
    // rounds to 0 and is raised to the minimum of 1.
    float exactCost = secondsRemaining * 1.0f / ChestData.SECONDS_PER_RUNIC;
    int finalCost = Mathf.RoundToInt(exactCost);
    if (finalCost <= 0) finalCost = 1;

    return finalCost;
  }


  /// <summary>
  /// Runs only while the canvas is invisible: it rebuilds the layout immediately, turns the layout
  /// group off for a frame and back on, waits another frame, and then fades alpha to 1 over 0.1
  /// seconds.
  /// </summary>
  System.Collections.IEnumerator DelayTransitionIn()
  {
    if (rootCanvas.alpha == 0)
    {
      LayoutRebuilder.ForceRebuildLayoutImmediate(layoutRoot);
      layoutGroup.enabled = false;
      var wait = new WaitForEndOfFrame();
      yield return wait;
      layoutGroup.enabled = true;
      yield return wait;
      LeanTween.alphaCanvas(rootCanvas, 1f, 0.1f).setEase(LeanTweenType.easeInCirc);
    }
  }
}
