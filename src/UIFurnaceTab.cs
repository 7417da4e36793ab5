/*
 * Drives the furnace crafting panel. On activation it subscribes to FurnaceController's static
 * events and draws the selected output block's recipe, batch size, craft time and progress; on
 * deactivation it unsubscribes and cancels its progress tween. RefreshOutputBlock is the central
 * redraw, and craft-size buttons, cancel, completion and boost changes all route back through it.
 * Progress is shown by one LeanTween that drains the fill bar, tracked in m_tweenID so a new one
 * starts only after the old one is cancelled. A rewarded ad blocks clicks while it plays, and on
 * completion starts a boost that halves the displayed craft times and recolours the timer texts.
 */
using System;
using M8;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UIFurnaceTab : UISubcanvas
{
	/// <summary>
	/// Block the craft button converts into; overwritten from FurnaceController.SelectedBlock on
	/// every SetupOutputBlock call.
	/// </summary>
	public BlockIndex outputBlock;
    //	exposed views
	public GameObject progressRoot;
	public GameObject footerRoot;
    public GameObject TimerRoot;
    public GameObject BoostTxtRoot;
    public GameObject CraftButtonOverlay;
	public Image OutputBlockImg;
	public Image progressFill;
	public Image progressBlock;
	public Image furnaceImg;
	public FurnaceIngredientWidget[] InputBlockImgs;
	public Button BlockInvButton;
	public Button CancelButton;
	public UISetActive setActiveCraftBtn;
	public UISetActive setActiveCancelBtn;
	public TextMeshProUGUI outputCount;
	public TextMeshProUGUI craftTimeText;
	public TextMeshProUGUI progressText;
	public TextMeshProUGUI progressRemainingCount;
    public TextMeshProUGUI boostTimerTxt;

    public I2.Loc.Localize boostButtonLoc;

	public AudioClip furnaceStartSFX;
	public AudioClip furnacefinishSFX;

    public CanvasGroup BoostBtnAvailCG;
    public CanvasGroup BoostBtnUnavailCG;

    private const string boostTerm = "UI_MENUS/FURNACE_AD_BOOST";
    private const string refreshTerm = "UI_MENUS/FURNACE_AD_REFRESH";

    public CanvasGroup[] lowerMultiSetCG;
    public GameObject[] lowerMultiSetOverlay;

    public RectTransform ConvertIconArea;
    public Vector2[] ConvertIconLocations;


    /// <summary>
    /// When true, every redraw recomputes m_multCount as the largest convertible quantity, floored
    /// at 1; SetCraftSize clears it.
    /// </summary>
    private bool m_makeMax;
	/// <summary>
	/// Batch size applied to ingredient counts, craft time and ConvertNum; starts at 1.
	/// </summary>
	private int m_multCount = 1;
	/// <summary>
	/// Id of the running fill-bar tween; null means none, which is what lets OnProgressTick start a
	/// new one.
	/// </summary>
	private int? m_tweenID;
	/// <summary>
	/// Whether the progress icon and queue count were written since the last Deactivate; reset
	/// there so reopening the panel redraws them.
	/// </summary>
	private bool m_progressBlockSet;

    /// <summary>
    /// Whether boosted styling is applied, so RefreshAdBoostStatus toggles roots, button term and
    /// colours only when the boost state changes.
    /// </summary>
    private bool m_furnaceBoostedUI;

    /// <summary>
    /// Failed craft attempts; successes do not reset it, and the fifth failure shows a popup and
    /// resets it to 0.
    /// </summary>
    private int craftErrorCount;

	protected override void Activate()
	{
		base.Activate();

		RefreshOutputBlock();
        RefreshAdBoostStatus();
        
        // Runs once before subscribing so an operation already in progress shows at once instead
        // of on the next timer tick.
        OnProgressTick();

		FurnaceController.FurnaceTimerTick += OnProgressTick;
		FurnaceController.FurnaceOpComplete += OnProgressOpComplete;
		FurnaceController.FurnaceConversionDone += OnProgressDone;
        FurnaceController.SelectedBlockChanged += RefreshOutputBlock;
        FurnaceController.FurnaceDupeEvent += OnDupeEvent;
        FurnaceController.FurnaceAnimationEvent += SpriteAnimation;

        // The boost tick is subscribed here only if a boost is already running; AdBoostReward
        // subscribes it when a boost starts while the panel is open.
        if (FurnaceController.Instance.FurnaceAdBoosted)
        {
            FurnaceController.FurnaceBoostTimerTick += RefreshAdBoostStatus;
        }
        if (!FurnaceController.FurnaceActive)
        {
            // When idle the furnace image rests on the first frame of the current sprite array;
            // while active, SpriteAnimation frames replace it.
            furnaceImg.sprite = FurnaceController.Instance.CurrentFurnaceSpiteArray()[0];
        }

        // Before the furnace is unlocked the multi-set controls are covered by overlays and stop
        // receiving raycasts; make-max is cleared and a batch of 50 or more drops to 1 through
        // SetCraftSize, which also redraws.
        if (GameData.furnaceUnlocked)
        {
            for (int i = 0; i < lowerMultiSetCG.Length; ++i)
            {
                lowerMultiSetCG[i].blocksRaycasts = true;
            }
            for (int i = 0; i < lowerMultiSetOverlay.Length; ++i)
            {
                lowerMultiSetOverlay[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < lowerMultiSetCG.Length; ++i)
            {
                lowerMultiSetCG[i].blocksRaycasts = false;
            }
            for (int i = 0; i < lowerMultiSetOverlay.Length; ++i)
            {
                lowerMultiSetOverlay[i].SetActive(true);
            }
            m_makeMax = false;
            if (m_multCount >= 50)
            {
                SetCraftSize(1);
            }

        }
	}

	protected override void Deactivate()
	{
		base.Deactivate();

		// Stops the tween from writing to the fill bar while closed; clearing the id lets the next
		// activation start a fresh one.
		if (m_tweenID != null)
		{
			LeanTween.cancel(m_tweenID.Value);
			m_tweenID = null;
		}
		m_progressBlockSet = false;

		FurnaceController.FurnaceTimerTick -= OnProgressTick;
		FurnaceController.FurnaceOpComplete -= OnProgressOpComplete;
        FurnaceController.FurnaceConversionDone -= OnProgressDone;
        FurnaceController.SelectedBlockChanged -= RefreshOutputBlock;
        FurnaceController.FurnaceBoostTimerTick -= RefreshAdBoostStatus;
        FurnaceController.FurnaceDupeEvent -= OnDupeEvent;
        FurnaceController.FurnaceAnimationEvent -= SpriteAnimation;

    }

    // writes to display data about selected output block to the local SubView
    public void RefreshOutputBlock()
    {
        SetupOutputBlock(FurnaceController.SelectedBlock);
    }
    /// <summary>
    /// Redraws icon, batch count, ingredient widgets scaled by m_multCount, craft time and button
    /// states for the selected block.
    /// </summary>
    private void SetupOutputBlock(BlockIndex block)
	{
        outputBlock = FurnaceController.SelectedBlock;
		OutputBlockImg.sprite = BlockLevelManager.BlockDataDict [outputBlock].Icon;
		var recipe = BlockLevelManager.BlockDataDict [outputBlock].FurnaceRecipe;

        if (m_makeMax)
        {
            m_multCount = FurnaceController.Instance.ConvertableQuantity(block);
            if (m_multCount < 1)
            {
                m_multCount = 1;
            }
        }
        outputCount.text = m_multCount.ToString();

		// Widgets are filled in recipe order until they run out, the rest hidden; i ends as the
		// shown count, from 1 to InputBlockImgs.Length, and indexes ConvertIconLocations, so that
		// array needs one more entry than there are widgets.
		if (recipe != null && recipe.Count > 0) {
			int i = 0;
			foreach (var ingredient in recipe) {
				InputBlockImgs [i].gameObject.SetActive (true);
				InputBlockImgs [i].SetRecipe (ingredient, m_multCount);
				i++;
				if (i >= InputBlockImgs.Length) {
					break;
				}
			}
			for (int j = i; j < InputBlockImgs.Length; j++) {
				InputBlockImgs [j].gameObject.SetActive (false);
			}
			ConvertIconArea.anchoredPosition = new Vector2 (ConvertIconLocations [i].x, ConvertIconLocations [i].y);



			// Per-unit duration times batch size, halved with integer division when boosted: 30 s
			// × 4 = 120, shown as "2m 00s", or 60 when boosted; 45 boosted gives 22.
			int duration = BlockLevelManager.BlockDataDict [outputBlock].FurnaceConvertDuration * m_multCount;
            if (FurnaceController.Instance.FurnaceAdBoosted)
            {
                duration /= 2;
            }

            craftTimeText.text = PrettyTimeSpan(duration);
        } 
        else 
        {
			// Without a recipe the first widget shows empty, the others hide, and craft time text
			// keeps its previous value.
			InputBlockImgs [0].gameObject.SetActive (true);
			InputBlockImgs [0].SetEmpty ();
			for (int i = 1; i < InputBlockImgs.Length; i++) 
            {
				InputBlockImgs [i].gameObject.SetActive (false);
			}
		}

        // Craft and cancel buttons are mutually exclusive: craft while idle, cancel while running.
        bool inactive = !FurnaceController.FurnaceActive;
         
        if (inactive)
        {
            setActiveCraftBtn.SetTargetActive();
            setActiveCancelBtn.SetTargetDisabled();
        } 
        else
        {
            setActiveCraftBtn.SetTargetDisabled();
            setActiveCancelBtn.SetTargetActive();
		}

        // Overlay covers the craft button when the furnace is busy or the batch cannot be
        // converted.
        bool available = FurnaceController.Instance.CanConvert(outputBlock, m_multCount) && inactive;
        CraftButtonOverlay.SetActive(!available);
	}

	private void OnProgressTick()
	{
		if (FurnaceController.FurnaceActive) 
        {
			// Icon and queue count are written once per showing; the count is CraftQueueSize + 1
			// so the running operation is included.
			if (!progressRoot.activeSelf || !m_progressBlockSet) 
            {
				progressRoot.SetActive(true);
				m_progressBlockSet = true;
				progressBlock.sprite = BlockLevelManager.BlockDataDict [FurnaceController.Instance.CurrentOperation.CraftedBlock].Icon;
				progressRemainingCount.text = (FurnaceController.CraftQueueSize + 1).ToString ();
			}
			if (m_tweenID == null) 
            {
				// Start value is the current progress fraction when under 0.6, otherwise 1; the
				// tween then moves it to 0 over the operation's remaining craft time.
				progressFill.fillAmount = FurnaceController.CurrentOpFloatProgress () < 0.6f ?
					FurnaceController.CurrentOpFloatProgress () : 1;
				m_tweenID = LeanTween.value (progressFill.fillAmount, 0f, FurnaceController.Instance.CurrentOperation.RemainingCraftTime)
					.setOnUpdate ((newVal) => {
						progressFill.fillAmount = newVal;
					}).uniqueId;
			}
			progressText.text = FurnaceController.CurrentOpSecondsString ();
		} 
        else 
        {
			if (progressRoot.activeSelf) 
            {
				progressRoot.SetActive (false);
			}
		}
	}

    private void OnProgressOpComplete()
    {
        // The duping skill swaps in a different completion sound.
        if (SkillController.IsSkillUnlocked(SkillType.FurnaceDuping))
		{
			AudioManager.Play(ResourceManager.AudioLabel.FurnaceCompleteAtomic, 0f);
        }
		else
		{
			AudioManager.Play(ResourceManager.AudioLabel.FurnaceComplete, 0f);
        }
        // Cancelling first lets the OnProgressTick call below start a fresh tween for the next
        // queued operation; the queue count is rewritten because the progress root stays active.
        if (m_tweenID != null)
        {
            LeanTween.cancel(m_tweenID.Value);
            m_tweenID = null;
        }
        OnProgressTick();
        progressRemainingCount.text = (FurnaceController.CraftQueueSize + 1).ToString();

    }

    private void OnDupeEvent()
    {
        AudioManager.Play(ResourceManager.AudioLabel.CheeseFinding, 0f);
    }

    /// <summary>
    /// Fires when all conversions finish: stop the tween, hide progress, and redraw so the craft
    /// button becomes available again.
    /// </summary>
    private void OnProgressDone()
	{
		if (m_tweenID != null) 
        {
			LeanTween.cancel (m_tweenID.Value);
			m_tweenID = null;
		}
		progressRoot.SetActive (false);
        RefreshOutputBlock();
    }

    private void SpriteAnimation(Sprite newFrame)
    {
        furnaceImg.sprite = newFrame;
    }

	/// <summary>
	/// Fixed batch size from the size buttons; turns off make-max before redrawing.
	/// </summary>
	public void SetCraftSize(int size)
	{
		m_multCount = size;
        m_makeMax = false;
        RefreshOutputBlock();
	}

    public void SetCraftSizeMax()
    {
        m_makeMax = true;
        RefreshOutputBlock();
    }

	public void CraftClicked()
	{
		if (FurnaceController.FurnaceActive) 
        {
			AudioManager.Play (ResourceManager.AudioLabel.GenericError, 0);
		} 
        else 
        {
			// ConvertNum reports whether conversion started; on success the redraw and tick run at
			// once so buttons swap and progress appears without waiting for a timer event.
			if (FurnaceController.Instance.ConvertNum(outputBlock, m_multCount)) {
				AudioManager.Play(GameData.ACTIVE_SEASON == SpecialEvent.Halloween ? ResourceManager.AudioLabel.FurnaceStartHalloween : ResourceManager.AudioLabel.FurnaceStart, 0);
				SetupOutputBlock (outputBlock);
				OnProgressTick ();
			} 
            else 
            {
				AudioManager.Play (ResourceManager.AudioLabel.GenericError, 0);
                craftErrorCount++;
                if (craftErrorCount >= 5)
                {
                    craftErrorCount = 0;
                    ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(
                    "Cannot Craft",
                    "Collect more resources!", 1),
                    false
                    );
                }
            }
		}
	}

	public void CancelClicked()
	{
		if (!FurnaceController.FurnaceActive) 
        {
			AudioManager.Play (ResourceManager.AudioLabel.GenericError, 0);
		} 
        else 
        {
			// Redraws buttons now; the progress root hides on the next OnProgressTick once the
			// furnace is inactive.
			FurnaceController.Instance.CancelOps ();
            RefreshOutputBlock();
		}
	}

    // AD BOOST
    void RefreshAdBoostStatus()
    {
        // Runs on each boost tick: while boosted it updates the remaining-time text and redraws so
        // halved craft times stay current; when the boost ends it restores styling and redraws
        // once.
        if (FurnaceController.Instance.FurnaceAdBoosted)
        {
            if (!m_furnaceBoostedUI)
            {
                TimerRoot.SetActive(true);
                BoostTxtRoot.SetActive(true);
                boostButtonLoc.SetTerm(refreshTerm);

                progressText.color = ResourceManager.skillOrange;
                craftTimeText.color = ResourceManager.skillOrange;
                m_furnaceBoostedUI = true;
            }
            boostTimerTxt.text = PrettyTimeSpan(FurnaceController.Instance.AdBoostDurationSec);
            RefreshOutputBlock();
        }
        else
        {
            if (m_furnaceBoostedUI)
            {
                TimerRoot.SetActive(false);
                BoostTxtRoot.SetActive(false);
                boostButtonLoc.SetTerm(boostTerm);

                progressText.color = Color.white;
                craftTimeText.color = Color.white;
                m_furnaceBoostedUI = false;
                RefreshOutputBlock();
            }

        }

        // Ad availability swaps the two button states by alpha only.
        if (AdsController.IsAdReady(AdsController.AdPlacements.FurnaceBoost))
        {
            BoostBtnAvailCG.alpha = 1;
            BoostBtnUnavailCG.alpha = 0;
        }
        else
        {
            BoostBtnAvailCG.alpha = 0;
            BoostBtnUnavailCG.alpha = 1;
        }
    }

    /// <summary>
    /// Handlers are removed before being added so repeated clicks never stack duplicate
    /// subscriptions.
    /// </summary>
    public void AdBoostClicked()
    {
        UIScreenManager.Instance.RegisterClickBlockSource("FurnaceAd");
        AdsController.AdCompletedEvent -= OnAdSuccess;
        AdsController.AdClosedEvent -= KillClickBlock;
        AdsController.AdFailedEvent -= AdCleanup;
        AdsController.AdCompletedEvent += OnAdSuccess;
        AdsController.AdClosedEvent += KillClickBlock;
        AdsController.AdFailedEvent += AdCleanup;
        AdsController.ShowAdForPlacement(AdsController.AdPlacements.FurnaceBoost);
    }

    /// <summary>
    /// Only the FurnaceBoost placement rewards; completions for other placements leave these
    /// handlers subscribed.
    /// </summary>
    void OnAdSuccess(AdsController.AdPlacements placement)
    {
        if (placement == AdsController.AdPlacements.FurnaceBoost)
        {
            AdCleanup();
            AdBoostReward();
        }
    }

    /// <summary>
    /// Closing an ad only lifts the click block; the handlers stay until completion or failure runs
    /// AdCleanup.
    /// </summary>
    void KillClickBlock()
    {
        UIScreenManager.Instance.UnregisterClickBlockSource("FurnaceAd");
    }

    void AdCleanup()
    {
        AdsController.AdCompletedEvent -= OnAdSuccess;
        AdsController.AdFailedEvent -= AdCleanup;
        AdsController.AdClosedEvent -= KillClickBlock;
        UIScreenManager.Instance.UnregisterClickBlockSource("FurnaceAd");
    }

    /// <summary>
    /// Reward player for watching a short ad.
    /// </summary>
    void AdBoostReward()
    {
        // prevent double-ups of the tick signal
        FurnaceController.FurnaceBoostTimerTick -= RefreshAdBoostStatus;
        FurnaceController.FurnaceBoostTimerTick += RefreshAdBoostStatus;
        FurnaceController.Instance.ActivateBoost(7200);
        AudioManager.Play(ResourceManager.AudioLabel.FurnaceBoost, 0f);
        RefreshAdBoostStatus();
    }


    /// <summary>
    /// Seconds to a short label, dropping seconds past an hour: 45 gives "45s", 125 gives "2m 05s",
    /// 3725 gives "1h 02m".
    /// </summary>
    public string PrettyTimeSpan(int seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(seconds);
        if (time.TotalMinutes < 1)
        {
            return string.Format("{0}s", time.Seconds);
        }
        if (time.TotalHours < 1)
        {
            return string.Format("{0}m {1:D2}s", time.Minutes, time.Seconds);
        }
        return string.Format("{0}h {1:D2}m", (int)time.TotalHours, time.Minutes);
    }


}
